namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate taking one url string, shaped like EventNavigateUrl.
    /// </summary>
    public delegate void NavigateHandler(string url);
}
