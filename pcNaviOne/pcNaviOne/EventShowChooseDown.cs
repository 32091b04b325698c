namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate carrying a single isShow boolean to each handler.
    /// </summary>
    public delegate void EventShowChooseDown(bool isShow);
}
