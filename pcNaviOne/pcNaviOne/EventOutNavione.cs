using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 断开到NavioneII设备
    /// </summary>
    /// <param name="item"></param>
    public delegate void EventOutNavione(DeviceInfo item);
}
