namespace pcNaviOne
{
    /// <summary>
    /// Declares a parameterless void delegate, with no arguments and no result.
    /// </summary>
    public delegate void EventStartCheck();
}
