/*
 * Holds module-wide settings in static properties that any code here can read or write: server
 * addresses, numeric ids, folder paths and a few short strings, each string starting empty.
 * SOFTVER and isDebug have no setters and read straight through to FileLog, so they change only
 * when FileLog does.
 */
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 原厂设备升级模块的共享设置，由模块入口根据主窗体传来的参数设置
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string UrlHead { get; set; } = "";
        /// <summary>
        /// API接口服务器地址
        /// </summary>
        public static string UrlApiHead { get; set; } = "";
        public static string Key { get; set; } = "";
        /// <summary>
        /// UserId and linkDeviceId stay 0 until something assigns them.
        /// </summary>
        public static int UserId { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public static int linkDeviceId { get; set; }
        public static string sn { get; set; } = "";
        public static string ver { get; set; } = "";
        public static string asn { get; set; } = "";
        /// <summary>
        /// 导航程序目录
        /// </summary>
        public static string appPath { get; set; } = "";
        /// <summary>
        /// 导航数据目录
        /// </summary>
        public static string DataPath { get; set; } = "";
        /// <summary>
        /// 下载目录
        /// </summary>
        public static string TempPath { get; set; } = "";

        public static string SOFTVER
        {
            get { return FileLog.SOFTVER; }
        }

        public static bool isDebug
        {
            get { return FileLog.isDebug; }
        }
    }
}
