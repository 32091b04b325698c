namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate carrying one boolean argument named flag.
    /// </summary>
    public delegate void SPUpdateEventHandler(bool flag);
}
