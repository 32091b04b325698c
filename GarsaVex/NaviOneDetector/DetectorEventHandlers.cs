/*
 * Delegate types for device, page, login and network notifications. The detectors shown raise
 * events only through NaviOneDetectorEventHandler. DeviceShiftEventHandler and
 * DocumentCompletedEventHandler have parameters with default values that callers may leave out.
 */
using Fenrizo.Base.Model.Enums;

namespace GarsaVex.NaviOneDetector
{
    public delegate void DeviceChangeEventHandler(object sender, DeviceStateChangeEventArgs e);

    public delegate void DeviceRefreshWebHandler(int status);

    public delegate void DeviceShiftEventHandler(NavioneInfo linkInfo, bool isValidate = true);

    public delegate void DocumentCompletedEventHandler(EnumUpdateUrlType flag = default(EnumUpdateUrlType));

    public delegate void LoginChangeEventHandler(bool IsLogin);

    public delegate void LoginExitEventHandler(bool reLogin);

    public delegate void NaviOneDetectorEventHandler(object sender, NaviOneDetectorEventArgs e);

    public delegate void NetWorkEventHandler(bool IsNetWork);
}
