namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate with one boolean parameter named isShow.
    /// </summary>
    public delegate void EventShowDowning(bool isShow);
}
