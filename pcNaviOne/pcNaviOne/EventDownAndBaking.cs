/*
 * Declares a void delegate taking a GarsaVex.NetWork.DeviceInfo and a SetupPara value.
 */
namespace pcNaviOne
{
    public delegate void EventDownAndBaking(GarsaVex.NetWork.DeviceInfo info,SetupPara para);
}
