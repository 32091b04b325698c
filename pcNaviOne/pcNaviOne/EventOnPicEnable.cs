namespace pcNaviOne
{
    /// <summary>
    /// Declares a parameterless void delegate whose signature passes nothing to handlers.
    /// </summary>
    public delegate void EventOnPicEnable();
}
