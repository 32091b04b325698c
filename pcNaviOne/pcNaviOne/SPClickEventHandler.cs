namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate taking a sender object and an SPClickEventArgs item.
    /// </summary>
    public delegate void SPClickEventHandler(object sender, SPClickEventArgs item);
}
