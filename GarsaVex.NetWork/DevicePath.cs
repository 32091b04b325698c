/*
 * Holds one navigation device's directory and file paths as plain settable values. Every string
 * starts as empty rather than null, so callers can test or join them without null checks, and
 * MachineID starts at 0. Otherfloder and Otherfiles each pack several entries into one string,
 * split on the pipe character.
 */
namespace GarsaVex.NetWork
{
    /// <summary>
    /// 导航设备的路径信息
    /// </summary>
    public class DevicePath
    {
        public int MachineID { get; set; }
        /// <summary>程序目录</summary>
        public string Programpath { get; set; } = "";
        /// <summary>数据目录</summary>
        public string DataPath { get; set; } = "";
        /// <summary>参数目录</summary>
        public string ParasPath { get; set; } = "";
        /// <summary>地址簿文件</summary>
        public string AddressBookFilePath { get; set; } = "";
        public string AddressBookPath { get; set; } = "";
        /// <summary>历史轨迹文件</summary>
        public string HistoryRouteFilePath { get; set; } = "";
        public string HistoryRoutePath { get; set; } = "";
        /// <summary>自定义电子眼文件</summary>
        public string CustomCameraFilePath { get; set; } = "";
        /// <summary>路线规划文件</summary>
        public string RPParamsFilePath { get; set; } = "";
        /// <summary>其它目录，以|分隔</summary>
        public string Otherfloder { get; set; } = "";
        /// <summary>其它文件，以|分隔</summary>
        public string Otherfiles { get; set; } = "";
    }
}
