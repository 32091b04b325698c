namespace pcNaviOne
{
    /// <summary>
    /// Declares a parameterless void delegate, leaving handlers no arguments to inspect.
    /// </summary>
    public delegate void EventSetupEnded();
}
