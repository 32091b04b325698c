namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate whose handlers receive one System.Drawing.Image.
    /// </summary>
    public delegate void SetDeviceImageHandler(System.Drawing.Image img);
}
