namespace pcNaviOne
{
    /// <summary>
    /// Declares a void delegate taking DeviceInfo and SetupPara, shaped like EventDownAndBaking.
    /// </summary>
    public delegate void EventSetuping(GarsaVex.NetWork.DeviceInfo info,SetupPara para);
}
