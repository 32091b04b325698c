/*
 * Carries device, user, server address, path and error values between update steps as settable
 * properties, with no checks of its own.
 */
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.Update.Task;
using GarsaVex.NaviOneDetector;

namespace Fenrizo.Base.Update
{
    /// <summary>
    /// 升级参数：设备、用户、服务器地址、路径及出错信息
    /// </summary>
    public class UpdateTransferParameters
    {
        public NavioneInfo DevItem { get; set; }
        public UserInfo CurrUser { get; set; }
        public string UrlHead { get; set; }
        public string UrlApiHead { get; set; }
        public int linkDeviceId { get; set; }
        public string TempPath { get; set; }
        public string NaviPathPath { get; set; }
        public string ErrorMsg { get; set; }
        /// <summary>
        /// Error state is kept in three parts: message text, first setup status and code.
        /// </summary>
        public EnumSetupStatus ErrorFirstStatus { get; set; }
        public string ErrorCode { get; set; }
    }
}
