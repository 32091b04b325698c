namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate whose handlers receive a single url string.
    /// </summary>
    public delegate void EventNavigateUrl(string url);
}
