/*
 * Pairs one stored entry record with its DeviceInfo object for callers.
 */
using GarsaVex.NetWork;

namespace Fenrizo.Navione.Back
{
    public class backDeviceInfo
    {
        public MyNaviInfo.tagNAVI_Info back;
        public DeviceInfo device;
    }
}
