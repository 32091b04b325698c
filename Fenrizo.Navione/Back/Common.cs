/*
 * Holds the shared state of the backup module as static properties. shellBack.getParameter fills
 * the server, key, user, device and path settings, and frmBack reads them to build its request URL
 * and mark the linked device. The Devices list is replaced as a whole by frmBack after each device
 * query. The static constructor seeds configFile with entries, each mapping a "#root#"-prefixed
 * source file to a target path under \NaviParas\. All string settings start empty except SOFTVER
 * and Server until the shell copies parameters in.
 */
using System.Collections.Generic;
using GarsaVex.NetWork;
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;

namespace Fenrizo.Navione.Back
{
    static class Common
    {
        private static string m_UrlHead = "";
        private static string m_UrlApiHead = "";
        private static string m_linkDeviceId = "";
        private static string m_UserId = "";
        private static string m_SOFTVER = "1.0.0.74";
        private static string m_Key = "";
        private static string m_version = "";
        private static string m_Server = "navione";
        private static string _Programpath = "";
        private static string _NaviParamsPath = "";
        /// <summary>
        /// Starts as an empty list rather than null, so code can enumerate it before any device
        /// query has run.
        /// </summary>
        private static List<backDeviceInfo> m_Devices = new List<backDeviceInfo>();
        /// <summary>
        /// Source and target path pairs are filled once by the static constructor, which runs
        /// before any member of Common is first used.
        /// </summary>
        private static List<cfgFileInfo> _configFile = new List<cfgFileInfo>();

        /// <summary>
        /// Each entry is a fresh cfgFileInfo object, so later edits to one entry do not affect the
        /// others in the list.
        /// </summary>
        static Common()
        {
            cfgFileInfo cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\NAVISYSINFO.txt";
            cfgFile.aimPath = "\\NaviParas\\NAVISYSINFO.txt";
            _configFile.Add(cfgFile);

            cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\NAVICONFIG.txt";
            cfgFile.aimPath = "\\NaviParas\\NAVICONFIG.txt";
            _configFile.Add(cfgFile);

            cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\syscfg.txt";
            cfgFile.aimPath = "\\NaviParas\\syscfg.txt";
            _configFile.Add(cfgFile);

            cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\inscfg.txt";
            cfgFile.aimPath = "\\NaviParas\\inscfg.txt";
            _configFile.Add(cfgFile);

            cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\supcfg.txt";
            cfgFile.aimPath = "\\NaviParas\\supcfg.txt";
            _configFile.Add(cfgFile);

            cfgFile = new cfgFileInfo();
            cfgFile.fileType = fileType.File;
            cfgFile.sourcePath = "#root#\\supcfg.txt";
            cfgFile.aimPath = "\\NaviParas\\supcfg.txt";
            _configFile.Add(cfgFile);
        }

        /// <summary>
        /// 服务器地址
        /// </summary>
        public static string UrlHead
        {
            get { return m_UrlHead; }
            set { m_UrlHead = value; }
        }
        /// <summary>
        /// API接口服务器地址
        /// </summary>
        public static string UrlApiHead
        {
            // Uses the same rule as the add module: with Server "kldjy" it returns UrlHead as is;
            // otherwise it returns UrlHead followed by "?mod=pc_api&".
            get 
            {
                if (Server == "kldjy")
                    return UrlHead;
                else
                    return UrlHead+"?mod=pc_api&";
            }
            set { m_UrlApiHead = value; }
        }
        /// <summary>
        /// 设备ID
        /// </summary>
        public static string linkDeviceId
        {
            get { return m_linkDeviceId; }
            set { m_linkDeviceId = value; }
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public static string UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public static string SOFTVER
        {
            get { return m_SOFTVER; }
            set { m_SOFTVER = value; }
        }
        /// <summary>
        /// 注册码
        /// </summary>
        public static string Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }
        /// <summary>
        /// 版本号
        /// </summary>
        public static string version
        {
            get { return m_version; }
            set { m_version = value; }
        }
        /// <summary>
        /// 服务器类型（navione,kldjy）
        /// </summary>
        public static string Server
        {
            get { return m_Server; }
            set { m_Server = value; }
        }
        /// <summary>
        /// 程序路径
        /// </summary>
        public static string Programpath
        {
            get { return _Programpath; }
            set { _Programpath = value; }
        }
        /// <summary>
        /// Navi参数路径
        /// </summary>
        public static string NaviParamsPath{
            get { return _NaviParamsPath; }
            set { _NaviParamsPath = value; }
        }
        /// <summary>
        /// 导航仪列表
        /// </summary>
        public static List<backDeviceInfo> Devices
        {
            // The setter swaps in a whole list. Controls built from the previous list keep their
            // own references to its items.
            get { return m_Devices; }
            set { m_Devices = value; }
        }

        /// <summary>
        /// Seeded by the static constructor. The setter can replace the whole list.
        /// </summary>
        public static List<cfgFileInfo> configFile
        {
            get { return _configFile; }
            set { _configFile = value; }
        }

    }

    /// <summary>
    /// 配置文件信息
    /// </summary>
    public class cfgFileInfo
    {
        /// <summary>
        /// Describes one configuration file as a pair of paths plus a file kind. The static
        /// constructor only ever sets the kind to fileType.File.
        /// </summary>
        private string _sourcePath;	//设备原路径

        private string _aimPath;	//设备目标路径

        private fileType _fileType;	

        public string sourcePath
        {
            get { return _sourcePath; }
            set { _sourcePath = value; }
        }

        public string aimPath
        {
            get { return _aimPath; }
            set { _aimPath = value; }
        }

        public fileType fileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }
    }
}
