namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate passing only the boolean isShow to handlers.
    /// </summary>
    public delegate void EventShowImportData(bool isShow);
}
