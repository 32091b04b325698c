namespace pcNaviOne
{
    /// <summary>
    /// 获取设备完成事件
    /// </summary>
    public delegate void EventGetDeviceIfno();
}
