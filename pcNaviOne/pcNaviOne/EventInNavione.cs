using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 连接到NavioneII设备
    /// </summary>
    /// <param name="item"></param>
    public delegate void EventInNavione(DeviceInfo item);
}
