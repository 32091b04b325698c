namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate taking one text string, shaped like SetDeviceTextHandler.
    /// </summary>
    public delegate void SetLableStateHandler(string text);
}
