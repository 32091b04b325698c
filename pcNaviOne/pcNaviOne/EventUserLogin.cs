namespace pcNaviOne
{
    /// <summary>
    /// Declares a parameterless void delegate, so handlers get no arguments.
    /// </summary>
    public delegate void EventUserLogin();
}
