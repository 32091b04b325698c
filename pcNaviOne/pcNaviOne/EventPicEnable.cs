namespace pcNaviOne
{
    /// <summary>
    /// Declares a parameterless void delegate, the same shape as EventOnPicEnable.
    /// </summary>
    public delegate void EventPicEnable();
}
