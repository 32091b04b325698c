namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate whose handlers receive one isShow boolean value.
    /// </summary>
    public delegate void EventShowSetuping(bool isShow);
}
