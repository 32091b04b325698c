using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 选中当前设备
    /// </summary>
    /// <param name="item"></param>
    public delegate void EventSelectDevice(DeviceInfo item);
}
