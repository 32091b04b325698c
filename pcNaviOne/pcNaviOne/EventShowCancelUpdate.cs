namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate whose only argument is the boolean isShow.
    /// </summary>
    public delegate void EventShowCancelUpdate(bool isShow);
}
