namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate whose handlers receive a single text string.
    /// </summary>
    public delegate void SetDeviceTextHandler(string text);
}
