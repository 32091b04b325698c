/*
 * Holds the application's process-wide state and helpers as static members: the logged-in user,
 * the device list and the device marked as linked, local file names, and server addresses picked
 * by values read from system.ini. UI code subscribes to the many static events, and other code
 * raises them through small wrapper methods, so windows react to steps such as download, backup,
 * setup and cancel without holding references to each other. Web calls go through the user and
 * device info types, with URLs built from ApiUrl plus the login key, so most of them need
 * loginuser set first. Statistics and download requests pass through two locked queues, filled by
 * stat and AddDownload and drained by GetQueue and GetAddDownQueue. Diagnostic logging writes only
 * when isDebug finds the matching ini value, and appends to a file under TempPath.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Web.Mail;
using System.Text.RegularExpressions;
using System.Web;
using GarsaVex.Control;
using GarsaVex.NetWork;
using GarsaVex.Navione;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Down;
using Fenrizo.Navione.Back;
using ResultInfo = GarsaVex.NetWork.ResultInfo;


namespace pcNaviOne
{
    /// <summary>
    /// Every member is static, so all windows and worker threads share the same fields; the
    /// statistics and download queues are the only members this class guards with a lock.
    /// </summary>
    internal class Common
    {
        /// <summary>
        /// BackColor1 and BackColor2 hold the same RGB triple but are separate fields, so changing
        /// one leaves the other as it is.
        /// </summary>
        public static Color BackColor1 = Color.FromArgb(236, 234, 238);

        public static Color BackColor2 = Color.FromArgb(236, 234, 238);

        /// <summary>
        /// WriteNaviFile uses these two as a pair: denfilepath is the encrypted store, which is
        /// decrypted into enfilepath, rewritten there, encrypted back into denfilepath, and then
        /// the plain enfilepath copy is deleted.
        /// </summary>
        public static string enfilepath = Application.StartupPath + "\\naviInfo.obdarex";
        public static string denfilepath = Application.StartupPath + "\\navi.obdarex";
        /// <summary>
        /// pcNaviOne的版本号
        /// </summary>
        public const string _SOFTVER = "1.0.1.16_P";
        /// <summary>
        /// CopyTo checks this before each chunk, so setting it to true stops a running copy after
        /// the current chunk; CopyTo does not set it back to false.
        /// </summary>
        public static bool m_isBreakCopy = false;

        /// <summary>
        /// CopyTo sets this to false while it runs and back to true when it returns, including
        /// after an error, so it tells other code whether a copy is in progress.
        /// </summary>
        public static bool m_isFileClose = true;

        #region API方法
        /// <summary>
        /// Win32 connectivity check, called only by IsNetOK in this class.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        ///<summary>
        ///API声明：获取INI文件中指定项目的值
        ///</summary>
        ///<param name="section">段落名称</param>
        ///<param name="key">键名</param>
        ///<param name="def">缺省值</param>
        ///<param name="retVal">读取的文件返回值</param>
        ///<param name="size">返回值的最大尺寸</param>
        ///<param name="filePath">INI文件路径和文件名</param>
        [DllImport("kernel32")]
        private extern static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);
        /// <summary>
        /// API声明[获取磁盘大小]
        /// </summary>
        /// <param name="directoryName"></param>
        /// <param name="freeBytesAvailable"></param>
        /// <param name="totalBytes"></param>
        /// <param name="totalFreeBytes"></param>
        /// <returns></returns>
        [DllImport("Kernel32.dll")]
        static extern bool GetDiskFreeSpaceEx(string directoryName, out long freeBytesAvailable, out long totalBytes, out long totalFreeBytes);
        /// <summary>
        /// 定义磁盘空间信息结构体
        /// </summary>
        public struct DiskFreeSpace
        {
            /// <summary>
            /// Filled by GetDiskFreeSpaceEx through GetDiskFreeSpace; all three are byte counts and
            /// stay 0 when that method skips the call or the call fails.
            /// </summary>
            public long FreeBytesAvailable;
            public long TotalBytes;
            public long TotalFreeBytes;
        }
        #endregion



        #region 程序使用变量
        /// <summary>
        /// 当前登录用户
        /// </summary>
        private static UserInfo m_loginuser = null;
        /// <summary>
        /// Null until a login assigns it; userid, RefreshDevice and the logging methods test for
        /// null, while helpers such as GetUserInfo dereference it directly and rely on their catch
        /// blocks.
        /// </summary>
        public static UserInfo loginuser
        {
            get { return Common.m_loginuser; }
            set { Common.m_loginuser = value; }
        }

        /// <summary>
        /// Set by RefreshDevice: the number of devices the server returned on success, 0 when the
        /// server returned nothing, and the cached list's count after an exception.
        /// </summary>
        public static int DeviceCount = 0;
        /// <summary>
        /// 用户ID
        /// </summary>
        public static int userid
        {
            // Returns 0 when nobody is logged in, so an id of 0 from here means no login.
            get
            {
                if (loginuser != null)
                    return loginuser.id;
                return 0;
            }
        }

        /// <summary>
        /// Retry counter for failed P2P adds in AddDownloading; its value picks the wait before
        /// re-queuing, and re-queuing stops once it passes 10. This class only ever increments it.
        /// </summary>
        public static int addDownCount = 0;

        /// <summary>
        /// Replaced by GetIP, and only when IsNetOK reports a connection.
        /// </summary>
        public static OBDAREXNet.IPAddress ClientIP = new OBDAREXNet.IPAddress();

        public static string EndTime = "2011-10-08 18:00:00";

        public static string SOFTVER
        {
            get
            {
                try
                {
                    // The version comes from the first Version element anywhere in UpdateList.xml
                    // beside the executable; a missing file, a missing or empty element, or any
                    // load error falls back to _SOFTVER. The file is re-read on every access,
                    // which includes every SaveLog and every sent statistics record.
                    string configfile = Application.StartupPath + "\\UpdateList.xml";
                    string vs = "";
                    if (System.IO.File.Exists(configfile))
                    {
                        XmlDocument doc = new XmlDocument();
                        // With no resolver, XmlDocument does not fetch DTDs or other external
                        // resources the file refers to.
                        doc.XmlResolver = null;
                        doc.Load(configfile);
                        XmlNode XN = doc.SelectSingleNode("//Version");
                        if (XN != null && XN.InnerText != null && XN.InnerText != "")
                            vs = XN.InnerText;
                    }
                    if (vs == "")
                        vs = _SOFTVER;

                    return vs;
                }
                catch 
                {
                    return _SOFTVER;
                }
            }
        }


        public static bool isTestLocal
        {
            get
            {
                // The mode properties read system.ini on every access. When Server in section
                // Config holds the value tested here, urlhead, ApiUrl, galnotecUrlHead,
                // MyMachineUrl and updateUrl switch to localhost addresses; each getter tests this
                // local mode first, so it wins over the test-server value.
                if (IniFile.IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "Server") == "88") return true;
                return false;
            }
        }

        public static bool isDebug
        {
            get
            {
                // Logging turns on when either Server or isSaveLog in section Config holds this
                // value, so pointing the program at the test server also turns logging on.
                if (IniFile.IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "Server") == "33") return true;
                if (IniFile.IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "isSaveLog") == "33") return true;
                return false;
            }
        }

        public static bool isTestServer
        {
            get
            {
                // Tested after isTestLocal in every address getter, so it only matters when the
                // local value is absent.
                if (IniFile.IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "Server") == "33") return true;
                return false;
            }
        }

        /// <summary>
        /// Base addresses for the three modes. The getters below pick one on each read, so a
        /// changed system.ini takes effect at once, except for fields built at type initialisation
        /// such as m_apiUrl and m_hoturl.
        /// </summary>
        private static string _test_kldurlhead = "http://bbs.navisite.example/";

        private static string _kldurlhead = "http://www.mapshop.example/";

        static string _test_urlhead = "http://test.navisite.example/mapshop/www/index.php";
        static string _local_urlhead = "http://localhost/naviupdate/www/index.php";

        static string _urlhead = "http://navione.navisite.example/index.php";

        public static string galnotecUrlHead
        {
            get
            {
                // In local mode this returns the same head as urlhead, while the other two modes
                // use their own heads.
                if (isTestLocal) return _local_urlhead;
                if (isTestServer) return _test_kldurlhead;
                return _kldurlhead;
            }
        }

        public static string urlhead
        {
            get 
            {
                if (isTestLocal) return _local_urlhead;
                if (isTestServer) return _test_urlhead;
                return _urlhead;
            }
        }

        /// <summary>
        /// Built once from urlhead when the class initialises, so it reflects the mode found in
        /// system.ini at that moment; callers append ac=... and key=... to it.
        /// </summary>
        private static string m_apiUrl = urlhead + "?mod=pc_api&";
        public static string ApiUrl
        {
            get
            {
                // Local and test modes are checked on every read and bypass m_apiUrl, so the
                // setter changes the result only in production mode.
                if(isTestLocal) return _local_urlhead + "?mod=pc_api&";
                if(isTestServer) return _test_urlhead + "?mod=pc_api&";
                return m_apiUrl;
            }
            set { m_apiUrl = value; }
        }


        static string _updateUrl = "http://navione.navisite.example/index.php?mod=pc_upgrade&";
        static string _machineUrl = "http://navione.navisite.example/index.php?mod=pc_navigator&";

        static string _test_updateUrl = "http://test.navisite.example/mapshop/www/index.php?mod=pc_upgrade&";
        static string _test_machineUrl = "http://test.navisite.example/mapshop/www/index.php?mod=pc_navigator&";

        /// <summary>
        /// This test address has no production or local counterpart, and freeupdateUrl returns it
        /// in every mode, so GetMachTime always calls it.
        /// </summary>
        static string _test_freeupdateUrl = "http://test.navisite.example/mapshop/www?mod=pc_api&ac=getfreetip&";

        static string _local_updateUrl = "http://localhost/naviupdate/www/index.php?mod=pc_upgrade&";
        static string _local_machineUrl = "http://localhost/naviupdate/www/index.php?mod=pc_navigator&";

        public static string MyMachineUrl
        {
            get
            {
                // Same local-then-test-then-production order as urlhead.
                if (isTestLocal) return _local_machineUrl;
                if (isTestServer) return _test_machineUrl;
                return _machineUrl;
            }
        }

        public static string updateUrl
        {
            get
            {
                // Same selection order as MyMachineUrl; the pc_upgrade module is already in the
                // query string, so callers append only their own parameters.
                if (isTestLocal) return _local_updateUrl;
                if (isTestServer) return _test_updateUrl;
                return _updateUrl;
            }
        }

        public static string freeupdateUrl
        {
            get
            {
                return _test_freeupdateUrl;
            }
        }

        /// <summary>
        /// Empty until assigned; stat copies it into each queued record, while getCpid reads the
        /// ini value without storing it here.
        /// </summary>
        private static string m_cpid = "";

        public static string cpid
        {
            get { return Common.m_cpid; }
            set { Common.m_cpid = value; }
        }


        /// <summary>
        /// 获取子域名
        /// </summary>
        static string m_downUrl = "";

        public static string SubDownUrl
        {
            get { return m_downUrl; }
            set { m_downUrl = value; }
        }


        /// <summary>
        /// Like m_apiUrl, fixed from urlhead at type initialisation; later mode changes do not
        /// reach it unless the setter is used.
        /// </summary>
        private static string m_hoturl = urlhead + "?mod=pc_hot";

        public static string hoturl
        {
            get { return Common.m_hoturl; }
            set { Common.m_hoturl = value; }
        }

        private static string m_AreaCode = "";

        public static string AreaCode
        {
            get { return Common.m_AreaCode; }
            set { Common.m_AreaCode = value; }
        }

        /// <summary>
        /// The device list the user works with; RefreshDevice replaces it with the server's list,
        /// MatchDevice marks an entry as linked, and LinkDevice scans it for the first linked
        /// entry.
        /// </summary>
        private static List<DeviceInfo> m_Devices = new List<DeviceInfo>();

        public static List<DeviceInfo> Devices
        {
            get { return m_Devices; }
            set { m_Devices = value; }
        }
        private static List<UserMsgTypeInfo> m_userinfolist = new List<UserMsgTypeInfo>();

        public static List<UserMsgTypeInfo> Userinfolist
        {
            get { return m_userinfolist; }
            set { m_userinfolist = value; }
        }

          private static List<Fenrizo.Base.SeviceProxy.UserMachineFreetime> m_timelist = new List<Fenrizo.Base.SeviceProxy.UserMachineFreetime>();

        public static List<Fenrizo.Base.SeviceProxy.UserMachineFreetime> MTimelist
        {
            get { return m_timelist; }
            set { m_timelist = value; }
        }

        public static void GetUserInfo()
        {
            try
            {
                UserInfo info = new UserInfo();
                List<UserMsgTypeInfo> list = new List<UserMsgTypeInfo>();
                // Userinfolist takes whatever list GetMsgCount hands back through out. A null
                // loginuser makes the URL build throw, and the catch only logs it, leaving the old
                // list in place.
                ResultInfo r = info.GetMsgCount( Common.ApiUrl + "ac=messagetype&key=" + Common.loginuser.key ,Common.loginuser.id.ToString(), out list);
                Userinfolist = list;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
        }

        public static void GetMachTime()
        {
            try
            {
                UserInfo info = new UserInfo();
                List<Fenrizo.Base.SeviceProxy.UserMachineFreetime> list = new List<Fenrizo.Base.SeviceProxy.UserMachineFreetime>();
                // Uses freeupdateUrl with the key passed as a separate argument instead of being
                // appended to ApiUrl; any exception, including a null loginuser, is swallowed
                // without logging, and MTimelist keeps its previous value.
                ResultInfo r = info.GetFreeTime(freeupdateUrl, loginuser.key, out list);
                m_timelist = list;
            }
            catch { }
        }

        private static UserScoreInfo m_userscoreinfo = new UserScoreInfo();

        public static UserScoreInfo UserScoreInfo
        {
            get { return Common.m_userscoreinfo; }
            set { Common.m_userscoreinfo = value; }
        }

        public static void GetUserScoreInfo(string uid)
        {
            try
            {
                UserInfo info = new UserInfo();
                UserScoreInfo userinfo = new UserScoreInfo();
                // uid is sent as its own argument, while the key always comes from the logged-in
                // user; UserScoreInfo is only replaced when the call returns without throwing.
                ResultInfo r = info.GetUserScoreInfo( Common.ApiUrl + "ac=getuserinfo&key=" + Common.loginuser.key, uid, out userinfo);
                UserScoreInfo = userinfo;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
        }

        /// <summary>
        /// 获取导航器固件读写的变量
        /// </summary>
        private static readBase m_autoVersion = null;

        /// <summary>
        /// Reader for the connected navigator's firmware data; LinkDevice copies its paths into a
        /// linked device whose Programpath is empty, and GetSNandUpdate reads its SubjectFileVer.
        /// </summary>
        public static readBase AutoVersion
        {
            get { return Common.m_autoVersion; }
            set { Common.m_autoVersion = value; }
        }

        /// <summary>
        /// 获取当前用户选中的导航器
        /// </summary>
        public static DeviceInfo LinkDevice
        {
            get
            {
                if (m_Devices != null)
                {
                    // Returns the first device with Link set, so when several entries are linked,
                    // later ones are never returned. Each read rescans the list, so methods that
                    // read LinkDevice several times repeat the scan.
                    foreach (DeviceInfo info in m_Devices)
                    {
                        if (info.Link)
                        {
                            // Fills four paths from AutoVersion, which must then be non-null. The
                            // change is written to the shared object, so later reads see the
                            // filled paths unless AutoVersion.NaviPath is itself empty.
                            if (info.Path.Programpath == "")
                            {
                                info.Path.Programpath = AutoVersion.NaviPath;
                                info.Path.DataPath = AutoVersion.NaviPath;
                                info.Path.AddressBookFilePath = AutoVersion.AddFile;
                                info.Path.HistoryRouteFilePath = AutoVersion.HisTrackFile;
                            }
                            return info;
                        }
                    }
                }

                return null;
            }
        }


        private static List<DeviceInfo> m_UNKNOWNDevices = new List<DeviceInfo>();

        public static List<DeviceInfo> UNKNOWNDevices
        {
            get { return m_UNKNOWNDevices; }
            set { m_UNKNOWNDevices = value; }
        }


        /// <summary>
        /// 导航参数文件
        /// </summary>
        private static string m_pcNaviParamsFile = "navibackuptip.obdarex";

        public static string pcNaviParamsFile
        {
            get { return Common.m_pcNaviParamsFile; }
            set { Common.m_pcNaviParamsFile = value; }
        }


        /// <summary>
        /// 导航器SN码、导航器信息文件名
        /// </summary>
        private static string m_naviSubFile = "navisub.obdarex";

        public static string NaviSubFile
        {
            get { return Common.m_naviSubFile; }
            set { Common.m_naviSubFile = value; }
        }


        /// <summary>
        /// 导航器固件配置信息文件
        /// </summary>
        private static string m_NaviSysInfoFile = "NAVISYSINFO.txt";

        public static string NaviSysInfoFile
        {
            get { return Common.m_NaviSysInfoFile; }
            set { Common.m_NaviSysInfoFile = value; }
        }


        private static string m_NaviConfigFile = "NAVICONFIG.txt";

        public static string NaviConfigFile
        {
            get { return Common.m_NaviConfigFile; }
            set { Common.m_NaviConfigFile = value; }
        }


        /// <summary>
        /// 升级参数配置文件
        /// </summary>
        private static string m_SysCfgFile = "syscfg.obdarex";

        public static string SysCfgFile
        {
            get { return Common.m_SysCfgFile; }
            set { Common.m_SysCfgFile = value; }
        }


        private static string m_InsCfgFile = "inscfg.obdarex";

        public static string InsCfgFile
        {
            get { return Common.m_InsCfgFile; }
            set { Common.m_InsCfgFile = value; }
        }


        /// <summary>
        /// 服务器存储支持卡列表
        /// </summary>
        private static string m_SupCfgFile = "supcfg.txt";

        public static string SupCfgFile
        {
            get { return Common.m_SupCfgFile; }
            set { Common.m_SupCfgFile = value; }
        }


        private static Queue m_statinfo = new Queue();

        public static Queue StatInfoQueue
        {
            get { return Common.m_statinfo; }
            set { Common.m_statinfo = value; }
        }

        private static Queue m_addDownInfo = new Queue();

        public static Queue AddDownLoadInfoQueue
        {
            get { return m_addDownInfo; }
            set { m_addDownInfo = value; }
        }
        #endregion

        #region 全局事件
        public static event SPUpdateEventHandler SPUpdateEvent;
        /// <summary>
        /// 安装进度提示
        /// </summary>
        public static void OnSPUpdateEvent(bool e)
        {
            // Copying the event to a local first means a handler removed during the loop does not
            // turn the list null midway.
            SPUpdateEventHandler eh = SPUpdateEvent;
            if (eh != null)
            {
                foreach (SPUpdateEventHandler seh in eh.GetInvocationList())
                {
                    ISynchronizeInvoke synch = seh.Target as ISynchronizeInvoke;
                    try
                    {
                        // A handler whose target is a form or control needing Invoke is marshalled
                        // to its UI thread and the caller blocks until it finishes; other handlers
                        // run on the calling thread. Catching per handler means one failing
                        // subscriber is logged and the rest still run.
                        if (synch != null && synch.InvokeRequired)
                        {
                            synch.Invoke(seh, new object[] { e });
                        }
                        else
                        {
                            seh(e);
                        }
                    }
                    catch (Exception ex)
                    {
                        SaveLog(ex);
                    }
                }
            }
        }

        public static event EventGetDeviceIfno onGetDeviceInfo;     //检测设备信息
        public static void GetDeviceIfno()
        {
            // Like the other raisers in this class, this does nothing when no handler is attached;
            // handlers run synchronously on the calling thread, and their exceptions reach the
            // caller.
            if (onGetDeviceInfo != null)
            {
                onGetDeviceInfo();
            }
        }

        public static Hashtable DataVerName
        {
            get
            {
                // A new table is built on every read, and Hashtable.Add throws ArgumentException
                // on a repeated key, so each code added here must be unique; several codes share
                // one display name.
                Hashtable ht = new Hashtable();
                ht.Add("0931ZF4", "星途2009春季版");
                ht.Add("0931C04", "星途2009春季版");

                ht.Add("17B1J04", "星途2009夏季版");
                ht.Add("17B1ZF4", "星途2009夏季版");

                ht.Add("18I2J05", "星途2009秋季版");
                ht.Add("1931V05", "星途2009冬季版");

                ht.Add("2021J06", "星途2010春季版");
                ht.Add("2021V06", "星途2010春季版");

                ht.Add("2131J06", "星途2010夏季版");
                ht.Add("2131V06", "星途2010夏季版");

                ht.Add("2241J07", "星途2010秋季版");
                ht.Add("2242J07", "星途2010秋季版");
                ht.Add("2241V07", "星途2010秋季版");
                ht.Add("2241W07", "星途2010秋季版(3D)");

                ht.Add("2342J07", "星途2010冬季版");
                ht.Add("2342V07", "星途2010冬季版");
                ht.Add("2342W07", "星途2010冬季版(3D)");

                ht.Add("2431J08", "星途2011春季版");
                ht.Add("J07BJ08", "星途2011春季版");
                ht.Add("2431V08", "星途2011春季版");
                ht.Add("V07BV08", "星途2011春季版");
                ht.Add("2431W08", "星途2011春季版(3D)");
                ht.Add("W07BW08", "星途2011春季版(3D)");

                ht.Add("2521J08", "星途2011夏季版");
                ht.Add("2521V08", "星途2011夏季版");
                ht.Add("2521W08", "星途2011夏季版(3D)");

                ht.Add("2621J08", "星途2011秋季版");
                ht.Add("2621W08", "星途2011秋季版(3D)");

                ht.Add("2621J09", "星途2011秋季版");
                ht.Add("2621W09", "星途2011秋季版(3D)");

                ht.Add("2721J09", "星途2011冬季版");
                ht.Add("2721W09", "星途2011冬季版(3D)");

                ht.Add("2821J0A", "星途2012春季版");
                ht.Add("2821V0A", "星途2012春季版");

                ht.Add("2921J0B", "星途2012夏季版");
                ht.Add("2921V0B", "星途2012夏季版");

                ht.Add("2921D0B", "星途2012夏季系列K310专享版");
                ht.Add("2921T0B", "星途2012夏季系列K310专享版");

                ht.Add("2C21V0C", "2013春季版");
                ht.Add("2C21D0C", "2013春季版");
                ht.Add("2C21J0C", "2013春季版");
                ht.Add("2C21J0D", "2013春季版");

                ht.Add("2E21J0D", "2013夏季版");
                ht.Add("2E21D0D", "2013夏季版");
                ht.Add("2E21V0D", "2013夏季版");

                ht.Add("2E22J0D", "2013夏季版");
                ht.Add("2E22V0D", "2013夏季版");
                ht.Add("2E22D0D", "2013夏季版");

                ht.Add("2E23J0D", "2013夏季版");
                ht.Add("2E23D0D", "2013夏季版");
                ht.Add("2E23V0D", "2013夏季版");

                return ht;
            }
        }

        /// <summary>
        /// 省份及邻省区域[名称, 区域编码, 包含省份]
        /// </summary>
        public static List<string[]> ProvinceArea
        {
            get
            {
                // Each entry is a name, an area code and the text of covered provinces; 32 entries
                // share eight texts, and the code column matches the suffix of the text variable
                // used, for example 91 with area91. A new list is built on every read.
                string area91 = "黑龙江、吉林、辽宁、内蒙古、河北（北京、天津）、山西、陕西、山东、河南、甘肃、宁夏";
                string area92 = "内蒙古、河北（北京、天津）、山西、陕西、河南、湖北、甘肃、宁夏、四川（重庆）";
                string area93 = "河北（北京、天津）、山西、陕西、山东、河南、江苏（上海）、安徽、湖北";
                string area94 = "山东、河南、江苏（上海）、浙江、安徽、湖北、江西、福建";
                string area95 = "陕西、河南、安徽、湖北、湖南、江西、广东（香港、澳门）、广西、四川（重庆）、贵州";
                string area96 = "安徽、浙江、湖北、湖南、江西、福建、广东（香港、澳门）";
                string area97 = "湖南、江西、福建、广东（香港、澳门）、广西、海南、贵州、云南";
                string area98 = "内蒙古、陕西、湖北、湖南、广西、新疆、甘肃、宁夏、西藏、青海、四川（重庆）、贵州、云南";

                List<string[]> list = new List<string[]>();
                list.Add(new string[] { "北京及邻省", "91", area91 });
                list.Add(new string[] { "天津及邻省", "91", area91 });
                list.Add(new string[] { "上海及邻省", "94", area94 });
                list.Add(new string[] { "重庆及邻省", "98", area98 });
                list.Add(new string[] { "安徽及邻省", "94", area94 });
                list.Add(new string[] { "福建及邻省", "96", area96 });
                list.Add(new string[] { "甘肃及邻省", "98", area98 });
                list.Add(new string[] { "广东及邻省", "97", area97 });
                list.Add(new string[] { "广西及邻省", "97", area97 });
                list.Add(new string[] { "贵州及邻省", "98", area98 });
                list.Add(new string[] { "海南及邻省", "97", area97 });
                list.Add(new string[] { "河北及邻省", "91", area91 });
                list.Add(new string[] { "河南及邻省", "93", area93 });
                list.Add(new string[] { "黑龙江及邻省", "91", area91 });
                list.Add(new string[] { "湖北及邻省", "95", area95 });
                list.Add(new string[] { "湖南及邻省", "95", area95 });
                list.Add(new string[] { "吉林及邻省", "91", area91 });
                // This name ends with a space, so exact comparisons against it have to include
                // that space.
                list.Add(new string[] { "江苏及邻省 ", "94", area94 });
                list.Add(new string[] { "江西及邻省", "96", area96 });
                list.Add(new string[] { "辽宁及邻省", "91", area91 });
                list.Add(new string[] { "内蒙古及邻省", "91", area91 });
                list.Add(new string[] { "宁夏及邻省", "98", area98 });
                list.Add(new string[] { "山东及邻省", "93", area93 });
                list.Add(new string[] { "山西及邻省", "92", area92 });
                list.Add(new string[] { "陕西及邻省", "92", area92 });
                list.Add(new string[] { "四川及邻省", "98", area98 });
                list.Add(new string[] { "西藏及邻省", "98", area98 });
                list.Add(new string[] { "新疆及邻省", "98", area98 });
                list.Add(new string[] { "云南及邻省", "98", area98 });
                list.Add(new string[] { "浙江及邻省", "94", area94 });
                list.Add(new string[] { "香港及邻省", "97", area97 });
                list.Add(new string[] { "澳门及邻省", "97", area97 });
                return list;
            }
        }

        public static string GetDataVerName(string key)
        {
            try
            {
                string verName = "";
                // DataVerName is read twice here, so the table is built twice. An unknown key
                // gives an empty string, and a null key makes ContainsKey throw, which the catch
                // also turns into an empty string.
                if (DataVerName.ContainsKey(key))
                {
                    verName = (string)DataVerName[key];
                }

                if (verName == null) verName = "";
                return verName;
            }
            catch (Exception e)
            {
                return "";
            }
        }

        /// <summary>
        /// 读取系统配置文件cpid
        /// </summary>
        /// <returns></returns>
        public static string getCpid()
        {
            string _cpid = "";
            try
            {
                // Reads cpid from section System of system.ini beside the executable and trims it;
                // a failure is logged and gives an empty string. The result is not stored in the
                // cpid property.
                _cpid = IniFile.IniReadValue(System.AppDomain.CurrentDomain.BaseDirectory + "system.ini", "System", "cpid");
                _cpid = _cpid.Trim();
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
            return _cpid;
        }

        /// <summary>
        /// 设置IP
        /// </summary>
        public static void GetIP()
        {
            try
            {
                // IsNetOK shows an error dialog when offline, so calling this without a connection
                // brings up that dialog and leaves ClientIP unchanged.
                if (IsNetOK())
                    ClientIP = OBDAREXNet.GetIP();
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
        }

        /// <summary>
        /// 判断是否可以连接到互联网
        /// </summary>
        /// <returns></returns>
        public static bool IsNetOK()
        {
            bool isok = false;
            try
            {
                int Desc = 0;
                // A false result opens a modal error box from whatever thread called this;
                // exceptions, for example when wininet.dll cannot be loaded, are swallowed and
                // give false.
                isok = InternetGetConnectedState(out Desc, 0);
                if (!isok)
                    OBDAREXMessageBoxOk.Shows(true, false, 0, "无法访问互联网，请检查您网络是否正常!", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch
            {
            }
            return isok;
        }

        /// <summary>
        /// 读取系统配置文件setupstatflag
        /// </summary>
        /// <returns></returns>
        public static string getSetupStatFlag()
        {
            string _setupStatFlag = "";

            try
            {
                // Same pattern as getCpid, for key setupstatflag in section System.
                _setupStatFlag = IniFile.IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "System", "setupstatflag");
                _setupStatFlag = _setupStatFlag.Trim();
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
            return _setupStatFlag;
        }

        /// <summary>
        /// 保存备份记录
        /// </summary>
        /// <param name="dev"></param>
        /// <returns></returns>
        public static bool SaveNaviConfig(DeviceInfo dev, string fileName)
        {
            try
            {
                if (dev == null)
                    return false;
                SDCard zd = new SDCard();
                // getNavibackupTip loads the stored record first, so fields not set below keep
                // their saved values before the record is written to fileName.
                zd.getNavibackupTip();
                zd.SN = dev.SN;
                zd.Ver = dev.version;
                zd.ASN = dev.ASN;
                zd.UpdateTime = dev.UpdateTime;
                zd.AddTime = dev.AddTime;
                zd.HisTime = dev.HisTime;
                zd.DevId = dev.id;
                // Remark is cut to 128 bytes by GetChinaString; a null Remark makes that call
                // throw, which the catch turns into false.
                zd.Remark = GetChinaString(dev.Remark, 128);

                zd.saveNavibackupTip(fileName);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string GetChinaString(string str, int length)
        {
            string subStr = str;
            int byteLen = 0; // 记录字符串的字节数
            int count = 0;
            // CJK ideographs in the range U+4E00 to U+9FA5 count as two bytes and every other
            // character, including CJK punctuation, as one. The loop stops as soon as the running
            // byte count reaches length; if it never does, the whole string comes back. A null str
            // throws at the Length read.
            for (int i = 0; i < subStr.Length; i++)
            {
                if (Regex.IsMatch(subStr.Substring(i, 1), @"[\u4e00-\u9fa5]+"))  // 判断是否为汉字
                    byteLen += 2;
                else
                    byteLen += 1;

                // count grows only while the total still fits, and the check comes before the
                // return, so a two-byte character that would overshoot is left out. Example with
                // length 3 and "ab中": a gives 1, b gives 2, 中 gives 4, which exceeds 3, so "ab" is
                // returned; with length 4 the result is "ab中".
                if (byteLen <= length)
                {
                    count++;
                }

                if (byteLen >= length)  // 筛选出长度为length的字符串，函数返回
                {
                    return subStr.Substring(0, count);
                }
            }
            return subStr;
        }

        public static void MyNaviEquipment()
        {
            if (OnMyNaviEquipment != null) OnMyNaviEquipment();
        }

        public static void ChangeMessageState()
        {
            if (OnChangeMessage != null) OnChangeMessage();
        }

        /// <summary>
        /// 切换窗口大小
        /// </summary>
        /// <param name="max"></param>
        public static void FrmMainMaxMin(int max)
        {
            // max is passed straight to subscribers; this class gives its values no meaning.
            if (OnFrmMainMaxMin != null) OnFrmMainMaxMin(max);
        }

        /// <summary>
        /// 切换窗体
        /// </summary>
        /// <param name="formName"></param>
        public static void ChangeForm(string formName)
        {
            if (onChangeForm != null)
            {
                onChangeForm(formName);
            }
        }

        /// <summary>
        /// 修改状态
        /// </summary>
        /// <param name="state"></param>
        public static void ChangeState(int state, string text)
        {
            if (OnChangeState != null) OnChangeState(state, text);
        }

        public static void ChangeDownTypeSize(bool isMax)
        {
            if (OnChangeDownTypeSize != null)
            {
                OnChangeDownTypeSize(isMax);
            }
        }

        /// <summary>
        /// 添加到设备列表
        /// </summary>
        /// <param name="did"></param>
        public static void AddDevice(int did)
        {
            if (OnAddDevice != null) OnAddDevice(did);
        }

        public static event EventUserLogin onUserLogin;
        public static void UserLogin()
        {
            if (onUserLogin != null)
            {
                onUserLogin();
            }
        }
        /// <summary>
        /// A static event holds a reference to each subscriber's target until it unsubscribes, so
        /// forms that subscribe need to detach when they close or they stay reachable.
        /// </summary>
        public static event EventChangeForm onChangeForm;
        public static event EventStartCheck onStartCheck;
        public static event EventChangeMessageCountState OnChangeMessage;
        public static event EventAddDevice OnAddDevice;
        public static event EventMyNaviEquipment OnMyNaviEquipment;
        public static event EventShowUpgrade OnShowUpgrade;
        public static event EventIndex OnIndex;
        public static event EventSelfUpdate OnSelfUpdate;
        public static event EventNavigateUrl OnNavigateUrl;
        public static event EventShowDowning OnShowDowning;
        public static event EventShowChooseDown OnShowChooseDown;
        public static event EventShowImportData OnShowImportData;
        public static event EventDownLoadStartPause OnDownLoadStartPause;
        public static event EventShowSetuping OnShowSetuping;
        public static event EventShowCancelUpdate OnShowCancelUpdate;
        public static event EventChangeDowning OnChangeDowning;
        public static event EventChangeTimer OnChangeTimer;

        public static event EventDownAndBaking OnDownAndBaking;
        public static event EventSetuping OnSetuping;
        public static event EventCopyDataing OnCopyDataing;
        public static event EventDownBakEnded OnDownBakEnded;
        public static event EventSetupEnded OnSetupEnded;
        public static event EventUpdateEnded OnUpdateEnded;
        public static event EventUpdating OnUpdating;
        public static event EventImportEnded OnImportEnded;
        public static event EventDownDataCheck OnDownDataCheck;
        public static event EventCancelUpdating OnCancelUpdating;
        public static event EventShowDowning OnChangeDowningImg;
        public static event EventChangeDownTypeSize OnChangeDownTypeSize;
        public static event EventChangeState OnChangeState;
        public static event EventFrmMainMaxMin OnFrmMainMaxMin;
        public static event EventInNavione OnInNavione;
        public static event EventOutNavione OnOutNavione;
        #endregion


        #region 方法和函数
        public static void ShowUpgrade()
        {
            if (OnShowUpgrade != null) OnShowUpgrade();
        }

        public static void ShowIndex()
        {
            if (OnIndex != null) OnIndex();
        }

        /// <summary>
        /// 调用自动更新新界面
        /// </summary>
        /// <param name="did"></param>
        /// <param name="isContinue"></param>
        public static void SelfUpdate(int did, bool isContinue, bool isNewFrom)
        {
            // All three flags pass unchanged to the subscriber, which decides what they mean.
            if (OnSelfUpdate != null) OnSelfUpdate(did, isContinue, isNewFrom);
        }

        /// <summary>
        /// 打开新窗口
        /// </summary>
        /// <param name="url"></param>
        public static void NavigateUrl(string url)
        {
            if (OnNavigateUrl != null) OnNavigateUrl(url);
        }

        /// <summary>
        /// 调用下载图片
        /// </summary>
        public static void ShowDowning(bool isExists)
        {
            if (OnShowDowning != null) OnShowDowning(isExists);
        }

        /// <summary>
        /// 选择下载方式
        /// </summary>
        public static void ShowChooseDown(bool isExists)
        {
            if (OnShowChooseDown != null) OnShowChooseDown(isExists);
        }

        /// <summary>
        /// 显示导入数据
        /// </summary>
        public static void ShowImportData(bool isExists)
        {
            if (OnShowImportData != null) OnShowImportData(isExists);
        }

        /// <summary>
        /// 开始下载、暂停下载按钮
        /// </summary>
        /// <param name="isStart"></param>
        public static void DownLoadStartPause(bool isStart)
        {
            if (OnDownLoadStartPause != null) OnDownLoadStartPause(isStart);
        }

        public static void ShowSetuping(bool isExists)
        {
            if (OnShowSetuping != null) OnShowSetuping(isExists);
        }

        /// <summary>
        /// 显示停止服务按钮
        /// </summary>
        /// <param name="isShow"></param>
        public static void ShowCancelUpdate(bool isShow)
        {
            if (OnShowCancelUpdate != null) OnShowCancelUpdate(isShow);
        }

        /// <summary>
        /// timerName and Enabled go straight to the subscribers; this class does not check that the
        /// name matches any timer.
        /// </summary>
        public static void ChangeMainTimer(string timerName, bool Enabled)
        {
            if (OnChangeTimer != null) OnChangeTimer(timerName, Enabled);
        }
        /// <summary>
        /// 下载和备份
        /// </summary>
        /// <param name="info">设备信息</param>
        /// <param name="para">参数</param>
        public static void DownAndBaking(DeviceInfo info, SetupPara para)
        {
            if (OnDownAndBaking != null) OnDownAndBaking(info, para);
        }

        /// <summary>
        /// 显示安装中
        /// </summary>
        /// <param name="info">设备信息</param>
        /// <param name="para">参数</param>
        public static void Setuping(DeviceInfo info, SetupPara para)
        {
            if (OnSetuping != null) OnSetuping(info, para);
        }

        /// <summary>
        /// 复制文件中
        /// </summary>
        /// <param name="type">复制方式</param>
        public static void CopyDataing(int type, string srcPath, string reName)
        {
            if (OnCopyDataing != null) OnCopyDataing(type, srcPath, reName);
        }

        /// <summary>
        /// 下载和备份完成
        /// </summary>
        public static void DownBakEnded()
        {
            if (OnDownBakEnded != null) OnDownBakEnded();
        }

        /// <summary>
        /// 安装完成
        /// </summary>
        public static void SetupEnded()
        {
            if (OnSetupEnded != null) OnSetupEnded();
        }

        /// <summary>
        /// 更新完成
        /// </summary>
        public static void UpdateEnded()
        {
            if (OnUpdateEnded != null) OnUpdateEnded();
        }

        /// <summary>
        /// 更新中
        /// </summary>
        public static void Updating()
        {
            if (OnUpdating != null) OnUpdating();
        }

        /// <summary>
        /// 导入数据完成
        /// </summary>
        public static void ImportEnded()
        {
            if (OnImportEnded != null) OnImportEnded();
        }

        /// <summary>
        /// 判断是否需要先下载地图完整包
        /// </summary>
        public static void DownDataCheck()
        {
            if (OnDownDataCheck != null) OnDownDataCheck();
        }


        /// <summary>
        /// 停止服务
        /// </summary>
        /// <param name="para">功能参数</param>
        public static void CancelUpdating(SetupPara para, bool disableOpt)
        {
            if (OnCancelUpdating != null) OnCancelUpdating(para, disableOpt);
        }

        /// <summary>
        /// 判断是否指定id为当前连接设备
        /// </summary>
        /// <param name="deviceid"></param>
        /// <returns></returns>
        public static bool CheckLink(string deviceid)
        {
            // deviceid is compared with each id turned into text, so it must be in plain decimal
            // form; the first device with that id decides the result, and a device that is present
            // but not linked gives false.
            bool isLink = false;
            List<DeviceInfo> list = Devices;
            if (list != null)
            {
                foreach (DeviceInfo item in list)
                {
                    if (item.id.ToString() == deviceid)
                    {
                        isLink = item.Link;
                        break;
                    }
                }
            }
            return isLink;
        }

        public static void InNavione(DeviceInfo item)
        {
            if (OnInNavione != null) OnInNavione(item);
        }

        public static void StartCheck()
        {
            if (onStartCheck != null)
                onStartCheck();
        }

        public static void OutNavione(DeviceInfo item)
        {
            if (OnOutNavione != null)
                OnOutNavione(item);
        }

        /// <summary>
        /// 分析html得到订单号
        /// </summary>
        /// <param name="htmlcontent"></param>
        /// <returns></returns>
        public static string getOrderNo(string htmlcontent)
        {
            try
            {
                // Two passes: the first captures the href of the anchor whose id is downStartLink,
                // and the second takes the digits between @OrderId= and the next @ inside that
                // href, group 1 in each case. Example: an href containing @OrderId=1234@ yields
                // 1234.
                string por = "<a id=\"downStartLink\" href=\"([^\"]*)\" [^>]*>";
                string ordercontent = OBDAREXMethod.GetPatternContent(htmlcontent, por, 1);

                por = "@OrderId=(\\d+)@";
                string orderNo = OBDAREXMethod.GetPatternContent(ordercontent, por, 1);
                // A missing match leaves orderNo null, which becomes an empty string, the same as
                // the exception path.
                if (orderNo == null)
                    return "";

                return orderNo.Trim();
            }
            catch (Exception caException)
            {
                SaveLog(caException);
                return "";
            }
        }

        /// <summary>
        /// 是否连接PND设备
        /// </summary>
        /// <returns></returns>
        public static bool isLinkCLDPND()
        {
            bool isOBDAREXPnd = false;
            if (LinkDevice != null)
            {
                // A linked device counts when its version text holds a capital K anywhere;
                // LinkDevice is read twice here, each read rescanning Devices.
                if (LinkDevice.version.IndexOf("K") > -1)
                {
                    isOBDAREXPnd = true;
                }
            }
            return isOBDAREXPnd;
        }

        /// <summary>
        /// 刷新设备列表
        /// </summary>
        public static List<DeviceInfo> RefreshDevice()
        {
            try
            {
                // The linked device is captured before any list is replaced, because Devices is
                // reassigned below and the merge needs the old linked object.
                DeviceInfo linInfo = LinkDevice;
                List<DeviceInfo> devices = new List<DeviceInfo>();
                if (loginuser == null)
                    return Devices;

                // For this kind of device the server list is not fetched; only the linked device
                // is pushed to the server and the cached list returned.
                if (isLinkCLDPND())
                {
                    DeviceInfo.UpdateDevice(urlhead, loginuser.key, LinkDevice);
                    return Devices;
                }

                string url = ApiUrl + "ac=deviceinfo&key=" + loginuser.key;
                WriteLog("Common RefreshDevice()", ApiUrl + "ac=deviceinfo");
                DeviceInfo item = new DeviceInfo();
                // GetDevice returns the server's list through out; the merge below runs only when
                // that list is non-empty and r.Result is positive.
                ResultInfo r = item.GetDevice(url, loginuser.id.ToString(), out devices);
                bool isContain = false;
                if (devices != null && devices.Count > 0 && r.Result > 0)
                {
                    DeviceCount = devices.Count;
                    if (linInfo != null)
                    {
                        foreach (DeviceInfo info in devices)
                        {
                            DeviceInfo dev = info;
                            // A server entry matches the connected device when its id is positive
                            // and either the ids agree or both the ASN and SN agree; only the
                            // first match is merged because of the break below.
                            if (dev.id > 0 && (dev.id == linInfo.id || (dev.ASN == linInfo.ASN && dev.SN == linInfo.SN)))
                            {
                                LinkDevice.id = dev.id;
                                LinkDevice.name = dev.name;

                                bool isRefundInfo = false;
                                // The connected device's own SN and ASN, and its version when it
                                // is a full 19 characters, overwrite the server copy, so values
                                // read from the hardware take precedence over the stored ones.
                                if (linInfo.SN != dev.SN)
                                {
                                    dev.SN = linInfo.SN;
                                    isRefundInfo = true;
                                }
                                if (linInfo.ASN != dev.ASN)
                                {
                                    dev.ASN = linInfo.ASN;
                                    isRefundInfo = true;
                                }
                                if (linInfo.version.Length >= 19 && linInfo.version != dev.version)
                                {
                                    dev.version = linInfo.version;
                                    isRefundInfo = true;
                                }
                                if (LinkDevice.isGALNOTEC)
                                {
                                    dev.isGALNOTEC = LinkDevice.isGALNOTEC;
                                    dev.naviType = LinkDevice.naviType;
                                    dev.KLDPND_CheckVersion = LinkDevice.KLDPND_CheckVersion;
                                    dev.KLDPND_DevOSVer = LinkDevice.KLDPND_DevOSVer;
                                    dev.KLDPND_ReleaseTime = LinkDevice.KLDPND_ReleaseTime;
                                    dev.KLDPND_VerName = LinkDevice.KLDPND_VerName;
                                }

                                // Versions are reconciled by length: a local version shorter than
                                // 19 characters adopts a non-empty server value, and a short
                                // server value adopts a local one of exactly 19. Example: local 11
                                // characters, server 19, so LinkDevice takes the server's
                                // 19-character string.
                                if (dev.version != "" && linInfo.version.Length < 19)
                                {
                                    LinkDevice.version = dev.version;
                                }
                                else if (dev.version.Length < 19 && linInfo.version.Length == 19)
                                {
                                    dev.version = linInfo.version;
                                }

                                // Timestamps and the map, service pack and camera versions live
                                // only on the local object, so they are carried into the server
                                // entry that replaces it.
                                dev.HisTime = linInfo.HisTime;
                                dev.allMapVersion = linInfo.allMapVersion;
                                dev.spVer = linInfo.spVer;
                                dev.CameraVersion = linInfo.CameraVersion;
                                dev.AddTime = linInfo.AddTime;
                                dev.UpdateTime = linInfo.UpdateTime;
                                if (linInfo.Path != null && linInfo.Path.Programpath != null && linInfo.Path.Programpath.Length > 0)
                                {
                                    dev.Path = LinkDevice.Path;
                                }
                                // The server entry replaces the old linked object in the new list,
                                // so it must carry Link set to true for LinkDevice to keep finding
                                // a device after Devices is reassigned.
                                dev.Link = true;
                                isContain = true;

                                if (loginuser != null)
                                {
                                    DeviceInfo.UpdateDevice(urlhead, loginuser.key, dev);
                                }

                                /** 备份导航器信息文件
                                 *  SN、升级类型等
                                 */
                                SDCard zd = new SDCard();
                                // When the device's program path is known, the backup tip on the
                                // navigator is reloaded and saved again with the server id and the
                                // local version and ASN.
                                if (linInfo.Path != null && linInfo.Path.Programpath != null)
                                {
                                    zd.NaviPath = linInfo.Path.Programpath;
                                    bool result = zd.getByNavibackupTip();
                                    if (zd != null && result)
                                    {
                                        zd.DevId = dev.id;
                                        zd.Ver = linInfo.version;
                                        zd.ASN = linInfo.ASN;
                                        zd.saveNavibackupTip();
                                    }
                                }
                                break;
                            }
                        }
                        // A linked device the server does not know is still kept in the list;
                        // unless it has the isGALNOTEC flag its id becomes -1, which WriteNaviFile
                        // and CancelUpgrade treat as not connected because they need an id above
                        // 0.
                        if (!isContain)
                        {
                            if (!LinkDevice.isGALNOTEC)
                                LinkDevice.id = -1;
                            devices.Add(LinkDevice);
                        }
                    }
                    Devices = devices;
                    return Devices;
                }
                else
                {
                    // The server returned nothing: every unlinked entry is dropped and only the
                    // linked one stays. Iterating over the copy l lets Remove change Devices
                    // without altering the list being enumerated.
                    if (Devices != null && Devices.Count > 0)
                    {
                        List<DeviceInfo> l = new List<DeviceInfo>();
                        foreach (DeviceInfo info in Devices)
                        {
                            DeviceInfo dev = info;
                            l.Add(dev);
                        }
                        foreach (DeviceInfo info in l)
                        {
                            DeviceInfo dev = info;
                            if (!dev.Link) Devices.Remove(dev);
                        }
                    }
                    DeviceCount = 0;
                    return Devices;
                }
            }
            catch (Exception caException)
            {
                DeviceCount = Devices.Count;
                return Devices;
            }
        }

        /// <summary>
        /// 将SN码发送到服务器
        /// </summary>
        public static void GetSNandUpdate()
        {
            DeviceInfo linInfo = LinkDevice;
            // Runs only when the linked device has no SN or its upstatus is 0 or empty; LinkDevice
            // must be non-null, because it is dereferenced here, outside the try.
            if (linInfo.SN == "" || linInfo.upstatus == "0" || linInfo.upstatus == "")
            {
                DeviceInfo info = new DeviceInfo();

                try
                {
                    // codeName is static, so setting it here affects every later DeviceInfo
                    // request, not just this one.
                    DeviceInfo.codeName = "utf-8";
                    string subVer = "";
                    if (AutoVersion != null && AutoVersion.SubjectFileVer != 0) 
                    { 
                      subVer = AutoVersion.SubjectFileVer.ToString();
                    }
                    // subVer ends as the text of SubjectFileVer, including "0", or empty when
                    // AutoVersion is null.
                    subVer = AutoVersion == null ? "" : AutoVersion.SubjectFileVer.ToString();
                    ResultInfo r = info.GetSNandGetUpdate( Common.ApiUrl + "ac=getupinfo&key=" + Common.loginuser.key, "1", linInfo.version, linInfo.ASN, subVer);

                    if (r!=null&&r.Result == 1 && info != null)
                    {
                        LinkDevice.upstatus = info.upstatus;

                        if (info.version != "" && linInfo.version.Length < 19)
                        {
                            if (linInfo.version.Length >= 11)
                            {
                                // Builds a 19-character version from the first 11 local
                                // characters, a dash and 7 server characters starting at index 12:
                                // 11 + 1 + 7 = 19. A server version shorter than 19 makes
                                // Substring throw, which the catch logs, leaving the version as it
                                // was.
                                LinkDevice.version = linInfo.version.Substring(0, 11) + "-" + info.version.Substring(12, 7);
                            }
                            else
                            {
                                LinkDevice.version = info.version;
                            }
                        }

                        // The server's SN replaces the local one only when it is non-empty, so an
                        // empty answer never clears a known SN.
                        if (info.SN != "")
                        {
                            LinkDevice.SN = info.SN;
                        }
                    }
                }
                catch (Exception err)
                {
                    SaveLog("Common->GetSNandUpdate()",
                        "GetSNandUpdate：",
                        err.Message + err.TargetSite + err.Source + err.StackTrace, err);
                }
            }
        }

        /// <summary>
        /// 保存下载方式
        /// </summary>
        /// <param name="deviceid"></param>
        /// <param name="downType"></param>
        /// <returns></returns>
        public static bool UpdateDownType(string deviceid, string downType)
        {
            // deviceid and downType must be non-null, since this length check sits outside the
            // try; true comes back only when the server reports Result 1.
            if (deviceid.Length > 0 && downType.Length > 0)
            {

                DeviceInfo info = new DeviceInfo();
                try
                {
                    ResultInfo r = info.UpdateDownType( Common.ApiUrl + "ac=downmethod&key=" + Common.loginuser.key, deviceid, downType);
                    if (r != null && r.Result == 1)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception err)
                {
                    SaveLog("Common->UpdateDownType()",
                        "UpdateDownType：",
                        err.Message + err.TargetSite + err.Source + err.StackTrace, err);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 保存新机卡大小
        /// </summary>
        /// <param name="orderno"></param>
        /// <param name="cardsize"></param>
        /// <returns></returns>
        public static bool UpdateNewCardSize(string orderno, string cardsize)
        {
            // Same shape as UpdateDownType: both arguments must be non-null and non-empty, and
            // only a Result of 1 counts as success.
            if (orderno.Length > 0 && cardsize.Length > 0)
            {

                DeviceInfo info = new DeviceInfo();
                try
                {
                    ResultInfo r = info.UpdateNewCardSize( Common.ApiUrl + "ac=newcardsize&key=" + Common.loginuser.key, orderno, cardsize);
                    if (r != null && r.Result == 1)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception err)
                {
                    SaveLog("Common->UpdateNewCardSize()",
                        "UpdateNewCardSize：",
                        err.Message + err.TargetSite + err.Source + err.StackTrace, err);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 保存下载速度统计
        /// </summary>
        /// <param name="orderno"></param>
        /// <param name="ht"></param>
        /// <returns></returns>
        public static bool SaveDownloadSpeedDetail(string orderno, Hashtable ht)
        {
            // ht must hold at least one entry; exceptions are logged under the label
            // SaveDownRateTime, which is what to search for in the log.
            if (orderno.Length > 0 && ht != null && ht.Count > 0)
            {

                DeviceInfo info = new DeviceInfo();
                try
                {
                    ResultInfo r = info.SaveDownloadSpeedDetail( Common.ApiUrl + "ac=downloadspeeddetail&key=" + Common.loginuser.key, orderno, ht);
                    if (r != null && r.Result == 1)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception err)
                {
                    SaveLog("Common->SaveDownRateTime()",
                        "SaveDownRateTime：",
                        err.Message + err.TargetSite + err.Source + err.StackTrace, err);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 保存下载速度统计
        /// </summary>
        /// <param name="orderno"></param>
        /// <returns></returns>
        public static bool SaveDownloadSpeed(string orderno, double avgRate, double maxRate, double minRate, string ip, string nettype, string city)
        {
            // All three rates must be positive. They are turned into text with the current
            // culture, so the decimal separator sent depends on the machine's regional settings;
            // null ip, nettype and city become empty strings.
            if (orderno.Length > 0 && avgRate > 0 && maxRate > 0 && minRate > 0)
            {

                DeviceInfo info = new DeviceInfo();
                try
                {
                    ResultInfo r = info.SaveDownloadSpeed( Common.ApiUrl + "ac=downloadspeed&key=" + Common.loginuser.key, orderno, avgRate.ToString(), maxRate.ToString(), minRate.ToString(),
                        ip == null ? "" : ip.Trim(),
                        nettype == null ? "" : nettype.Trim(),
                        city == null ? "" : city.Trim());
                    if (r != null && r.Result == 1)
                    {
                        return true;
                    }
                    return false;
                }
                catch (Exception err)
                {
                    SaveLog("Common->SaveDownRate()",
                        "SaveDownRate：",
                        err.Message + err.TargetSite + err.Source + err.StackTrace, err);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 根据Asn跟SN码匹配是否已经存在该设备
        /// 如果存在则自动为该设备更新SN码
        /// </summary>
        public static bool MatchDevice()
        {
            try
            {
                // Pairs the connected device with an unlinked entry in the cached list, copying
                // the server id and name onto it and marking the entry linked.
                if (LinkDevice != null && Devices != null && Devices.Count > 0)
                {
                    foreach (DeviceInfo dv in Devices)
                    {
                        DeviceInfo item = dv;
                        // Entries already linked are skipped, so the connected device is never
                        // matched against itself.
                        if (item.Link)
                        {
                            continue;
                        }
                        else if ((item.id > 0 && item.id == LinkDevice.id)||
                          (item.ASN == LinkDevice.ASN && item.SN == LinkDevice.SN) ||
                          item.SN == LinkDevice.SN ||
                          item.ASN == LinkDevice.ASN)
                        {
                            // The match is looser than RefreshDevice's: a shared SN alone or a
                            // shared ASN alone is enough. Example: same SN with a new ASN matches,
                            // and the stored ASN is then replaced by the connected one.
                            if (item.id > 0)
                                LinkDevice.id = item.id;
                            LinkDevice.name = item.name;

                            bool isRefundInfo = false;
                            if (LinkDevice.SN != item.SN)
                            {
                                item.SN = LinkDevice.SN;
                                isRefundInfo = true;
                            }
                            if (LinkDevice.ASN != item.ASN)
                            {
                                item.ASN = LinkDevice.ASN;
                                isRefundInfo = true;
                            }
                            if (LinkDevice.version.Length >= 19 && LinkDevice.version != item.version)
                            {
                                item.version = LinkDevice.version;
                                isRefundInfo = true;
                            }

                            if (item.version != "" && LinkDevice.version.Length < 19)
                            {
                                LinkDevice.version = item.version;
                            }
                            else if (item.version.Length < 19 && LinkDevice.version.Length == 19)
                            {
                                item.version = LinkDevice.version;
                            }

                            // The server copy is updated only when SN, ASN or the full version
                            // actually changed.
                            if (isRefundInfo && loginuser != null)
                            {
                                DeviceInfo.UpdateDevice(urlhead, loginuser.key, item);
                            }

                            //保存UI路径
                            if (LinkDevice.Path != null && LinkDevice.Path.Programpath != null && LinkDevice.Path.Programpath.Length > 0)
                                item.Path = LinkDevice.Path;
                            item.Link = true;

                            return true;
                        }
                    }
                    // No unlinked entry matched, but a connected device that already has a server
                    // id still counts as matched.
                    if (LinkDevice != null && LinkDevice.id > 0) return true;
                }
            }
            catch { }
            return false;
        }
        /// <summary>
        /// 保存日志[存在指定方法/标题/信息/异常信息]
        /// </summary>
        /// <param name="Source"></param>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        /// <param name="ex"></param>
        public static void SaveLog(string Source, string title, string msg, Exception ex)
        {
            try
            {
                // isDebug re-reads system.ini on each call, so logging can be switched on or off
                // without a restart.
                if (isDebug)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("\r\n时间：" + DateTime.Now.ToString());
                    sb.Append("来源：" + Source);
                    // The suffix _2 is appended to the version text in these entries only.
                    sb.Append("版本：" + SOFTVER+"_2");
                    sb.Append("\r\n标题：" + title);
                    sb.Append("\r\n信息：" + msg);
                    if (loginuser != null)
                    {
                        sb.Append("\r\n用户名：" + loginuser.username);
                    }
                    if (ex != null)
                    {
                        sb.Append("\r\nMessage：" + ex.Message);
                        sb.Append("\r\nSource：" + ex.Source);
                        sb.Append("\r\nStackTrace：" + ex.StackTrace);
                    }
                    // AppendText creates the file when it is missing; any IO error, such as the
                    // file being held open elsewhere, lands in the empty catch, so this method
                    // never throws to its caller.
                    StreamWriter sw = File.AppendText(TempPath + "log_pcNaviOne.log");
                    sw.WriteLine(sb.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保存日志[存在指定方法/信息]
        /// </summary>
        /// <param name="source"></param>
        /// <param name="msg"></param>
        public static void WriteLog(string source, string msg)
        {
            try
            {
                if (isDebug)
                {
                    StringBuilder sb = new StringBuilder();
                    // An empty msg still appends an empty line, because the writer runs whether or
                    // not anything was added.
                    if (msg != "")
                    {
                        sb.Append("\r\n时间：" + DateTime.Now.ToString());
                        sb.Append("\r\n source：" + source);
                        sb.Append("\r\n msg：" + msg);
                    }
                    StreamWriter sw = File.AppendText(TempPath + "log_pcNaviOne.log");
                    sw.WriteLine(sb.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 按照固定格式保存异常信息
        /// </summary>
        /// <param name="ex"></param>
        public static void SaveLog(Exception ex)
        {
            try
            {
                if (isDebug)
                {
                    StringBuilder sb = new StringBuilder();
                    // A null ex likewise appends only an empty line.
                    if (ex != null)
                    {
                        sb.Append("\r\n时间：" + DateTime.Now.ToString());
                        sb.Append("\r\nMessage：" + ex.Message);
                        sb.Append("\r\nSource：" + ex.Source);
                        sb.Append("\r\nStackTrace：" + ex.StackTrace);
                    }
                    StreamWriter sw = File.AppendText(TempPath + "log_pcNaviOne.log");
                    sw.WriteLine(sb.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="Path">INI文件的路径</param>
        /// <param name="Section">INI段落名</param>
        /// <param name="Key">INI键</param>
        /// <returns>键值</returns>
        public static string IniReadValue(string Path, string Section, string Key)
        {
            // The API writes at most 254 characters plus a terminator into this 255-character
            // buffer, so longer values come back cut short; a missing key or file gives the
            // default, an empty string. Within this class only TempPath calls it.
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, Path);
            return temp.ToString();
        }

        private static string _TempPath = "";


        /// <summary>
        /// 获取临时文件[文件中包含log_pcNaviOne.log]路径
        /// </summary>
        public static string TempPath
        {
            get
            {
                // A non-empty value set through the setter is returned as it is, with no existence
                // check; otherwise the path is worked out again on every read.
                if (_TempPath != "") return _TempPath;
                string TemposPath = IniReadValue(AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "filedown");
                if (TemposPath != null && TemposPath.Length > 0)
                {
                    // Adds a trailing backslash when missing, so "D:\X" and "D:\X\" both lead to
                    // "D:\X\DownLoad\".
                    if (TemposPath.LastIndexOf('\\') != TemposPath.Length - 1)
                    {
                        TemposPath += "\\";
                    }
                }

                // DownLoad\ is appended even when the ini value is empty, giving a relative path
                // checked against the current directory; a missing folder falls back to the
                // application's base directory.
                TemposPath += "DownLoad\\";
                if (!Directory.Exists(TemposPath))
                {
                    TemposPath = AppDomain.CurrentDomain.BaseDirectory;
                }
                return TemposPath;
            }
            set
            {
                _TempPath = value;
            }
        }

        /// <summary>
        /// 发送报错信息到邮箱
        /// </summary>
        /// <param name="msg"></param>
        public static void SendEmail(string msg)
        {
            // Uses the System.Web.Mail classes with SMTP authentication fields; every failure is
            // swallowed, so callers get no sign of whether the message was sent.
            try
            {
                //创建邮件信息的实例
                MailMessage mailmessage = new MailMessage();
                //设置发送人地址
                mailmessage.From = "sender@navisite.example";
                //设置接收方地址，也可以使用逗号或分号“,”或“；”隔开实现多地址接收 
                mailmessage.To = "receiver@navisite.example";
                //设置邮件标题
                mailmessage.Subject = "星途导航助手-pcNaviOne";
                //设置邮件正文
                mailmessage.Body = msg;
                //SMTP要认证
                mailmessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                //认证用户名
                mailmessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", "SMTP_USER_PLACEHOLDER");
                //认证密码
                mailmessage.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", "SMTP_PASSWORD_PLACEHOLDER");
                //邮件内容编码为utf-8
                mailmessage.BodyEncoding = System.Text.Encoding.GetEncoding("UTF-8");
                //设置SMTP服务器
                SmtpMail.SmtpServer = "mail.navisite.example";

                //执行发送
                SmtpMail.Send(mailmessage);
            }
            catch (Exception exp)
            {

            }

        }


        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="uid"> 用户ID，未登录用户ID填""</param>
        /// <param name="deviceid">设备ID，未选择设备设备ID填""</param>
        /// <param name="optype">操作类型，按钮操作类型，必填</param>
        /// <param name="opbutton">操作按钮名称，必填</param>
        /// <returns></returns>
        public static bool stat(string uid, string deviceid, string optype, string opbutton)
        {
            // Nulls become empty strings, and a record needs an optype or an opbutton; the record
            // is only queued here, and the second overload performs the actual send.
            if (uid == null) uid = "";
            if (deviceid == null) deviceid = "";
            if (optype == null) optype = "";
            if (opbutton == null) opbutton = "";

            if (optype == "" && opbutton == "") return false;

            // StatThread.isStop is cleared before enqueuing, so each queued record comes with that
            // flag reset.
            StatThread.isStop = false;

            StatInfo q = new StatInfo();
            q.CpId = cpid;
            q.Uid = uid;
            q.DeviceId = deviceid;
            q.OpType = optype;
            q.OpButton = opbutton;
            PutToQueue(q);
           
            return true;
        }

        /// <summary>
        /// 统计
        /// </summary>
        /// <param name="info">统计信息</param>
        /// <returns></returns>
        public static bool stat(StatInfo info)
        {
            if (info != null)
            {
                string uid = info.Uid;
                string deviceid = info.DeviceId;
                string optype = info.OpType;
                string opbutton = info.OpButton;
                string cpid = info.CpId;

                if (uid == null) uid = "";
                if (deviceid == null) deviceid = "";
                if (optype == null) optype = "";
                if (opbutton == null) opbutton = "";

                if (optype == "" && opbutton == "") return false;

                string contents = "";
                try
                {
                    // Only optype and opbutton are URL-encoded as UTF-8; uid, deviceid, cpid and
                    // the version go into the query as they are, so characters such as & or = in
                    // them would split the query.
                    optype = HttpUtility.UrlEncode(optype, System.Text.Encoding.GetEncoding("utf-8"));
                    opbutton = HttpUtility.UrlEncode(opbutton, System.Text.Encoding.GetEncoding("utf-8"));
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(
                        urlhead + "?mod=pc_count&cpid=" + cpid + "&uid=" + uid + "&SoftVer=" + Common.SOFTVER + "&deviceid=" + deviceid + "&optype=" + optype + "&opbutton=" + opbutton);

                    request.Method = "GET";
                    request.UserAgent = "Opera/9.25 (Windows NT 6.0; U; en)";
                    // GetResponse throws WebException for error status codes, so those and any
                    // network failure give false; the body is read to the end and then not used.
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    Encoding encode = OBDAREXMethod.GetEncoding(response);
                    Stream stream = response.GetResponseStream();
                    using (StreamReader reader = new StreamReader(stream, encode))
                    {
                        contents = reader.ReadToEnd();
                    }

                    return true;
                }
                catch (Exception e)
                {
                    return false;
                }
            }
            else return false;
        }


        public static bool AddDownload(string url, string localFile, string localBtFile, string key, string name, string remark)
        {
            // Nulls become empty strings, and a request needs either a URL or a key. The record
            // stores url in Key, key in Name and name in Caption; AddDownloading builds the HTTP
            // fallback from Key, and isDownloading matches on Caption.
            if (url == null) url = "";
            if (localFile == null) localFile = "";
            if (localBtFile == null) localBtFile = "";
            if (key == null) key = "";

            if (url == "" && key == "") return false;

            // AddDownLoadThread.isStop is cleared before the record is queued.
            AddDownLoadThread.isStop = false;
            AddDownLoadInfo q = new AddDownLoadInfo();
            q.Url = url;
            q.LocalFile = localFile;
            q.LocalBtFile = localBtFile;
            q.Key = url;
            q.Name = key;
            q.Caption = name;
            q.Remark = remark;
            PutToAddDownQueue(q);

            return true;
        }

        /// <summary>
        /// 添加下载
        /// </summary>
        /// <param name="addDownInfo"></param>
        /// <returns></returns>
        public static bool AddDownloading(AddDownLoadInfo addDownInfo)
        {
            if (addDownInfo != null)
            {
                try
                {
                    //删除旧的下载
                    DownManage.Remove(addDownInfo.Url);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                // The P2P path is taken when LocalBtFile contains .torrent after its first
                // character; every other request becomes an FTP download.
                if (addDownInfo.LocalBtFile.IndexOf(".torrent") > 0)
                {
                    P2PDownInfo info = new P2PDownInfo();
                    info.URL = addDownInfo.Url;
                    info.LocalFile = addDownInfo.LocalFile;
                    info.LocalBTFile = addDownInfo.LocalBtFile;
                    // The HTTP fallback address is rebuilt from Key, which AddDownload fills with
                    // the URL.
                    info.httpUrlFile = GetHttpUrl(addDownInfo.Key);
                    info.Key = addDownInfo.Key;
                    info.Name = addDownInfo.Name;
                    info.Caption = addDownInfo.Caption;
                    info.Remark = addDownInfo.Remark;
                    GarsaVex.NetWork.ResultInfo r = DownManage.Add(info);

                    if (r.Result == 1)
                    {
                        return true;
                    }
                    else
                    {
                        try
                        {
                            // Retry schedule by counter value after increment: 1 to 2 wait 100 ms,
                            // 3 to 4 wait 5 s, 5 to 6 wait 10 s, 7 to 8 wait 20 s and 9 to 10 wait
                            // 60 s; above 10 the request is dropped. The counter is shared by
                            // every request, not kept per download.
                            if (addDownCount <= 10)
                            {
                                addDownCount++;

                                if (addDownCount >= 3 && addDownCount <= 4)
                                {
                                    System.Threading.Thread.Sleep(5 * 1000);
                                }
                                else if (addDownCount >= 5 && addDownCount <= 6)
                                {
                                    System.Threading.Thread.Sleep(10 * 1000);
                                }
                                else if (addDownCount >= 7 && addDownCount <= 8)
                                {
                                    System.Threading.Thread.Sleep(20 * 1000);
                                }
                                else if (addDownCount >= 9 && addDownCount <= 10)
                                {
                                    System.Threading.Thread.Sleep(1 * 60 * 1000);
                                }
                                else
                                {
                                    System.Threading.Thread.Sleep(100);
                                }

                                // The same object goes back onto the queue after the wait; since
                                // the sleep runs on the calling thread, it blocks whichever thread
                                // drains the queue.
                                PutToAddDownQueue(addDownInfo);
                            }
                        }
                        catch (Exception exp)
                        {
                            SaveLog(exp);
                        }
                        return false;
                    }
                }
                else
                {
                    FTPDownInfo info = new FTPDownInfo();
                    info.URL = addDownInfo.Url;
                    info.LocalFile = addDownInfo.LocalFile;
                    info.Key = addDownInfo.Key;
                    info.Name = addDownInfo.Name;
                    info.Caption = addDownInfo.Caption;
                    info.Remark = addDownInfo.Remark;
                    GarsaVex.NetWork.ResultInfo r = DownManage.Add(info);
                    if (r.Result == 1)
                    {
                        return true;
                    }
                    else
                    {
                        try
                        {
                            // One immediate second attempt for FTP downloads; this path returns
                            // false in any case.
                            r = DownManage.Add(info);
                        }
                        catch (Exception exp)
                        {
                            SaveLog(exp);
                        }
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

        }

        private static string GetHttpUrl(string btUrl)
        {
            try
            {
                btUrl = btUrl.Trim();
                // The head is fetched from the server on every call, so each P2P add makes an
                // extra web request; an empty head leaves only the path part.
                string httpUrl = GetHttpHead();
                string[] tempArray = btUrl.Split('/');
                for (int i = 4; i < tempArray.Length; i++)
                {
                    if (i < tempArray.Length - 1)
                        httpUrl += tempArray[i] + "/";
                    else
                        httpUrl += tempArray[i].Substring(0, tempArray[i].Length - 8);
                }
                return httpUrl;
            }
            catch
            {
                return "";
            }
        }
        /// <summary>
        /// 从服务器获取http头
        /// </summary>
        /// <returns></returns>
        private static string GetHttpHead()
        {
            try
            {
                XmlRequest request = new XmlRequest();
                request.Url = "http://www.mapshop.example/pcliveupdate/getHead.php";
                // A Result below 1 gives an empty head.
                ResultInfo result = request.RequestWeb("");
                string ma = "";
                if (result.Result < 1) return "";
                ma = result.Message;
                // The first two characters give a count n; the result keeps the n characters after
                // them, skips the next 32, and keeps everything after those. Example: a message of
                // length 50 with n = 5 keeps characters 2 to 6 plus the last 50 - 5 - 34 = 11
                // characters, and the joined text is Base64-decoded with the system default
                // encoding.
                int startFlag = Int32.Parse(ma.Substring(0, 2));
                string acStr = ma.Substring(2, startFlag) + ma.Substring(startFlag + 32 + 2, ma.Length - startFlag - 2 - 32);
                string action = DecodeBase64(Encoding.Default, acStr);
                return action;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        ///  Base64解码
        /// </summary>
        /// <param name="encode">系统编码</param>
        /// <param name="result">待解码字符</param>
        /// <returns></returns>
        public static string DecodeBase64(Encoding encode, string result)
        {
            string decodeStr = "";
            // FromBase64String sits outside the try, so invalid Base64 throws to the caller; only
            // a failure to turn the bytes into text falls back to returning the input.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decodeStr = encode.GetString(bytes);
            }
            catch
            {
                decodeStr = result;
            }
            return decodeStr;
        }

        /// <summary>
        /// 将激活号写入到SDcard
        /// </summary>
        /// <param name="ActiveCode"></param>
        /// <param name="NaviPath"></param>
        /// <returns></returns>
        public static bool CoypActiveCodeToNavi(string ActiveCode, string NaviPath)
        {
            // The activation code goes into the ASN field of a reader aimed at NaviPath, and
            // SaveASN's result is returned as is.
            readBase rb = new SDCard();
            rb.NaviPath = NaviPath;
            rb.ASN = ActiveCode;
            return rb.SaveASN();
        }

        /// <summary>
        /// 获取正在更新软件
        /// </summary>
        /// <returns></returns>
        public static DeviceInfo isOtherUpdate(DeviceInfo item)
        {
            DeviceInfo info = null;
            // Returns the first other device, by id, whose upstatus is "4", or null when there is
            // none or item is null.
            if (item == null) return null;
            if (Devices != null)
            {
                for (int i = 0; i < Devices.Count; i++)
                {
                    DeviceInfo dev = Devices[i];
                    if (item.id != dev.id)
                    {
                        if (dev.upstatus == "4")
                        {
                            info = dev;
                            break;
                        }
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// 清除制定文件[导航文件，library文件等]
        /// </summary>
        /// <param name="cNaviPath"></param>
        /// <param name="dbPath"></param>
        /// <param name="otherFolders"></param>
        /// <param name="otherfiles"></param>
        /// <returns></returns>
        public static bool ClearNaviFiles(string cNaviPath, string dbPath, string otherFolders, string otherfiles, string paraFilesPath)
        {
            try
            {
                // Deletes the program, data and parameter folders, then each '|'-separated folder
                // and file. A null list string throws and gives false, and everything deleted
                // before the exception stays deleted.
                OBDAREXMethod.DeleteFolder(cNaviPath);
                OBDAREXMethod.DeleteFolder(dbPath);
                OBDAREXMethod.DeleteFolder(paraFilesPath);

                if (otherFolders.Length > 0)
                {
                    string[] ofs = otherFolders.Split('|');
                    for (int i = 0; i < ofs.Length; i++)
                    {
                        OBDAREXMethod.DeleteFolder(ofs[i]);
                    }
                }
                if (otherfiles.Length > 0)
                {
                    string[] files = otherfiles.Split('|');
                    for (int i = 0; i < files.Length; i++)
                    {
                        OBDAREXMethod.DeleteFile(files[i]);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 入队[生成统计队列]
        /// </summary>
        /// <param name="info"></param>
        public static void PutToQueue(StatInfo info)
        {
            try
            {
                // The queue is shared between stat, which enqueues, and the draining thread, so
                // Enqueue and Dequeue each happen inside a lock on the queue object.
                lock (StatInfoQueue)
                {
                    if (StatInfoQueue == null) StatInfoQueue = new Queue();
                    StatInfoQueue.Enqueue(info);
                }
            }
            catch (Exception e)
            {
                SaveLog(e);
            }
        }

        /// <summary>
        /// 出队[获取统计队列]
        /// </summary>
        public static StatInfo GetQueue()
        {
            try
            {
                StatInfo info = null;
                if (StatInfoQueue != null && StatInfoQueue.Count > 0)
                {
                    lock (StatInfoQueue)
                    {
                        // Peek and Dequeue run inside one lock, so the head read is the one
                        // removed.
                        info = (StatInfo)StatInfoQueue.Peek();
                        StatInfoQueue.Dequeue();
                    }
                }
                return info;
            }
            catch (Exception e)
            {
                SaveLog(e);
                return null;
            }
        }

        /// <summary>
        /// 入队[生成下载队列]
        /// </summary>
        /// <param name="info"></param>
        public static void PutToAddDownQueue(AddDownLoadInfo info)
        {
            try
            {
                // Same locking as PutToQueue, for the download queue that AddDownload and the P2P
                // retry path feed.
                lock (AddDownLoadInfoQueue)
                {
                    if (AddDownLoadInfoQueue == null) AddDownLoadInfoQueue = new Queue();
                    AddDownLoadInfoQueue.Enqueue(info);
                }
            }
            catch (Exception e)
            {
                SaveLog(e);
            }
        }

        /// <summary>
        /// 出队[获取下载队列]
        /// </summary>
        public static AddDownLoadInfo GetAddDownQueue()
        {
            try
            {
                AddDownLoadInfo info = null;
                if (AddDownLoadInfoQueue != null && AddDownLoadInfoQueue.Count > 0)
                {
                    lock (AddDownLoadInfoQueue)
                    {
                        // Same Peek-then-Dequeue under one lock as GetQueue; null means the queue
                        // was empty.
                        info = (AddDownLoadInfo)AddDownLoadInfoQueue.Peek();
                        AddDownLoadInfoQueue.Dequeue();
                    }
                }
                return info;
            }
            catch (Exception e)
            {
                SaveLog(e);
                return null;
            }
        }

        /// <summary>
        /// 取消升级（下载、安装面板的取消）：暂停其工作线程，再由frmCancelReason确认取消（其“继续”恢复）；设备未连接时只提示
        /// </summary>
        public static void CancelUpgrade(Thread work, string step, Func<frmCancelReason> reason)
        {
            // Without a linked device that has a server id, only an error box is shown; nothing is
            // recorded and the worker is left running. loginuser must be non-null past this point.
            if (LinkDevice == null || LinkDevice.id <= 0)
            {
                OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            stat(loginuser.id.ToString(), LinkDevice.id.ToString(), "升级", "取消升级(" + step + ")");
            try
            {
                // The worker is suspended before the dialog opens, so it stays paused while the
                // user chooses; a thread that is not in a state that allows suspending raises
                // ThreadStateException, which is ignored.
                if (work != null && work.IsAlive) work.Suspend();
            }
            catch (ThreadStateException) { }
            // The factory is called only after suspension, and using disposes the dialog once it
            // closes.
            using (frmCancelReason form = reason())
                form.ShowDialog();
        }

        /// <summary>
        /// 释放线程
        /// </summary>
        public static void ReleaseThread(Thread th)
        {
            try
            {
                //中断线程
                try
                {
                    // Interrupt wakes a thread blocked in Sleep, Wait or Join, and Abort then
                    // raises ThreadAbortException inside it; each step has its own catch, so Abort
                    // is still attempted when Interrupt throws.
                    if (th != null)
                        th.Interrupt();
                }
                catch (Exception ex) { SaveLog(ex); }

                //终止线程
                try
                {
                    if (th != null)
                        th.Abort();
                }
                catch (Exception ex) { SaveLog(ex); }
                th = null;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// 初始化下载盘符,在匹配类型充足的情况下已最大的盘为下载盘，并将下载路径保存至system.ini
        /// </summary>
        public static bool InitFileDownPath()
        {
            try
            {
                // A configured download folder that exists is kept; otherwise one is chosen and
                // saved before the subfolders are created.
                string fileDown = IniFile.IniReadValue(System.AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "filedown");
                if (fileDown == "" || !Directory.Exists(fileDown))
                {
                    DataTable dt = new DataTable();
                    dt.Columns.Add("name", System.Type.GetType("System.String"));
                    dt.Columns.Add("freeSize", System.Type.GetType("System.Double"));
                    string[] drives = Environment.GetLogicalDrives();
                    for (int i = 0; i < drives.Length; i++)
                    {
                        // Floppy drive letters are skipped, so they are never queried.
                        if (drives[i] == "A:\\" || drives[i] == "B:\\") { continue; }
                        DriveInfo di = new DriveInfo(drives[i]);
                        if (di.DriveType == DriveType.Fixed)
                        {
                            DataRow dr = dt.NewRow();
                            dr["name"] = drives[i];
                            dr["freeSize"] = di.AvailableFreeSpace;
                            dt.Rows.Add(dr);
                        }

                    }

                    DataView dv = dt.DefaultView;
                    // Fixed drives are sorted by free space, largest first, and the first drive
                    // where the folder can be created wins and is written to filedown in
                    // system.ini.
                    dv.Sort = "freeSize desc";
                    DataTable dtnew = dv.ToTable();

                    foreach (DataRow dr in dtnew.Rows)
                    {
                        if (OBDAREXMethod.CreateDir(dr["name"].ToString() + "Fenrizo"))
                        {
                            fileDown = dr["name"].ToString() + "Fenrizo";
                            IniFile.IniWriteValue(System.AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "filedown", fileDown);
                            break;
                        }
                    }

                }
                // DownLoad, BackUp and UpdateBak are created under the chosen folder. If no drive
                // worked, fileDown stays empty, none are created, and the method still returns
                // true.
                if (fileDown != "" && !Directory.Exists(fileDown + "\\DownLoad"))
                {
                    OBDAREXMethod.CreateDir(fileDown + "\\DownLoad");
                }
                if (fileDown != "" && !Directory.Exists(fileDown + "\\BackUp"))
                {
                    OBDAREXMethod.CreateDir(fileDown + "\\BackUp");
                }
                if (fileDown != "" && !Directory.Exists(fileDown + "\\UpdateBak"))
                {
                    OBDAREXMethod.CreateDir(fileDown + "\\UpdateBak");
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 分解主程序传过来的参数
        /// </summary>
        /// <param name="contents"></param>
        /// <param name="DeviceId"></param>
        /// <param name="OrderId"></param>
        /// <param name="VerCode"></param>
        /// <param name="Pixel"></param>
        /// <param name="rarFileSize"></param>
        public static void getDownParas(string contents, ref string DeviceId, ref string OrderId,
                                        ref string VerCode, ref string Pixel, ref double rarFileSize,
                                        ref string appBtUrl,
                                        ref string appXlUrl,
                                        ref string dataBtUrl,
                                        ref string dataXlUrl,
                                        ref string mapBtUrl,
                                        ref string mapXlUrl
            )
        {
            try
            {
                string filetype = "", dataBtFile = "", dataUrl = "", mapBtFile = "", mapUrl = "", appBtFile = "", appUrl = "";
                string[] vals = (contents).Split('@');
                int len = vals.Length;
                // Positional format: the text is split on '@' and fields are read by index when
                // filetype= appears after the first character; otherwise fields are read by name
                // in the branch below.
                if (contents.ToLower().IndexOf("filetype=") > 0)
                {
                    if (len >= 2)
                    {
                        // Positions: 0 order id, 1 device id, 2 pixel, 3 file size, 4 file type, 5
                        // to 7 URL, version code and BT URL, 8 a second file type, 9 to 11 its
                        // URLs, 12 and 13 the two XL URLs. Each field is split on '=', and
                        // getArrayValue returns an empty string unless exactly two parts come out.
                        OrderId = getArrayValue((vals[0]).Split('='));
                        DeviceId = getArrayValue((vals[1]).Split('='));
                    }
                    if (len >= 3)
                    {
                        Pixel = getArrayValue((vals[2]).Split('='));
                    }
                    if (len >= 4)
                    {
                        string filesize = getArrayValue(vals[3].Split('='));
                        try
                        {
                            // double.Parse uses the current culture, so the decimal separator in
                            // the size must match the machine's settings; a bad value is logged
                            // and rarFileSize keeps its previous value.
                            double lf = double.Parse(filesize);
                            rarFileSize = AllocateSize(lf);
                        }
                        catch (Exception ex)
                        {
                            SaveLog(ex);
                        }
                    }
                    if (len >= 5)
                    {
                        filetype = getArrayValue((vals[4]).Split('='));
                    }
                    if (len >= 8)
                    {
                        // A type of 2 fills the data outputs and 1 the app outputs; any other
                        // value leaves both untouched.
                        if (filetype.ToLower() == "2"/*数据*/)
                        {
                            dataBtFile = "data";
                            dataUrl = getArrayValue((vals[5]).Split('='));
                            VerCode = getArrayValue((vals[6]).Split('='));
                            dataBtUrl = getArrayValue((vals[7]).Split('='));
                        }
                        else if (filetype.ToLower() == "1" /*程序*/)
                        {
                            appBtFile = "app";
                            appUrl = getArrayValue((vals[5]).Split('='));
                            VerCode = getArrayValue((vals[6]).Split('='));
                            appBtUrl = getArrayValue((vals[7]).Split('='));
                        }
                    }

                    if (len >= 9)
                    {
                        filetype = getArrayValue((vals[8]).Split('='));
                    }
                    if (len >= 12)
                    {
                        if (filetype.ToLower() == "2"/*数据*/)
                        {
                            dataBtFile = "data";
                            dataUrl = getArrayValue((vals[9]).Split('='));
                            mapBtFile = getArrayValue((vals[10]).Split('='));
                            dataBtUrl = getArrayValue((vals[11]).Split('='));

                        }
                        else if (filetype.ToLower() == "1" /*程序*/)
                        {
                            appBtFile = "app";
                            appUrl = getArrayValue((vals[9]).Split('='));
                            mapUrl = getArrayValue((vals[10]).Split('='));
                            appBtUrl = getArrayValue((vals[11]).Split('='));
                        }
                    }

                    if (len >= 13)
                    {
                        appXlUrl = getArrayValue((vals[12]).Split('='));
                        // Values use '~' where a URL needs '=', because '=' already separates
                        // field names from values; the swap restores the real URL.
                        appXlUrl = appXlUrl.Replace("~", "=");
                        // When field 12 is not named appxlurl, its value is also taken as the data
                        // XL URL, and field 13 below does the same in the other direction.
                        if (vals[12].Split('=')[0].ToLower() != "appxlurl")
                        {
                            dataXlUrl = appXlUrl;
                        }

                    }

                    if (len >= 14)
                    {
                        dataXlUrl = getArrayValue((vals[13]).Split('='));
                        dataXlUrl = dataXlUrl.Replace("~", "=");
                        try
                        {
                            if (vals[13].Split('=')[0].ToLower() != "dataxlurl")
                            {
                                appXlUrl = dataXlUrl;
                            }
                        }
                        catch (Exception e) { }
                    }
                }
                else
                {
                    // Named format: values are looked up by key, and this is the only branch that
                    // sets mapBtUrl and mapXlUrl.
                    Hashtable ht = OBDAREXMethod.paraseParameter(vals);
                    DeviceId = OBDAREXMethod.GetValueByHt(ht, "deviceid");
                    OrderId = OBDAREXMethod.GetValueByHt(ht, "orderid");
                    VerCode = OBDAREXMethod.GetValueByHt(ht, "vercode");
                    Pixel = OBDAREXMethod.GetValueByHt(ht, "pixel");

                    string filesize = OBDAREXMethod.GetValueByHt(ht, "filesize");
                    try
                    {
                        double lf = double.Parse(filesize);
                        rarFileSize = AllocateSize(lf);
                    }
                    catch (Exception ex)
                    {
                        SaveLog(ex);
                    }

                    appBtUrl = OBDAREXMethod.GetValueByHt(ht, "appbturl");
                    appXlUrl = OBDAREXMethod.GetValueByHt(ht, "appxlurl");

                    dataBtUrl = OBDAREXMethod.GetValueByHt(ht, "databturl");
                    dataXlUrl = OBDAREXMethod.GetValueByHt(ht, "dataxlurl");

                    mapBtUrl = OBDAREXMethod.GetValueByHt(ht, "mapbturl");
                    mapXlUrl = OBDAREXMethod.GetValueByHt(ht, "mapxlurl");

                    // Same '~' to '=' restoration as the positional branch.
                    appXlUrl = appXlUrl.Replace("~", "=");
                    dataXlUrl = dataXlUrl.Replace("~", "=");
                    mapXlUrl = mapXlUrl.Replace("~", "=");
                }
            }
            catch (Exception er)
            {
                // Ref outputs set before a failure keep their new values and the rest keep the
                // caller's.
                SaveLog("Common->getDownParas", "分解参数出错：",
                    er.Message + er.TargetSite + er.Source, er);
            }
        }

        /// <summary>
        /// 通过数据版本获取下载包的文件名
        /// </summary>
        /// <param name="VerCode"></param>
        /// <param name="appFileName"></param>
        /// <param name="dataFileName"></param>
        public static void getFileNameByVer(string VerCode, ref string appFileName, ref string dataFileName)
        {
            // Needs at least three '-'-separated parts. Example "AB-CD-12": appFileName "AB-CD",
            // first letters "A" and "C", dataFileName "AC12"; with fewer parts both outputs stay
            // as they were.
            string[] vers = VerCode.Split('-');
            if (vers != null && vers.Length >= 3)
            {
                string province = (vers[1] == null ? "" : vers[1]).Trim();
                string city = (vers[0] == null ? "" : vers[0]);

                appFileName = city + "-" + province;
                string first_city = "";
                string first_province = "";
                // A first letter is taken only when the trimmed part has more than one character,
                // so a one-letter part adds nothing to dataFileName.
                if (city.Trim().Length > 1) first_city = city.Substring(0, 1);
                if (province.Trim().Length > 1) first_province = province.Substring(0, 1);
                string first = first_city + first_province;

                dataFileName = first + (vers[2] == null ? "" : vers[2]);
            }
        }

        /// <summary>
        /// 从数组中获取数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string getArrayValue(string[] str)
        {
            // Example: "k=v" split on '=' gives "v"; "k" alone or "k=a=b" gives an empty string,
            // which is why getDownParas needs the '~' encoding for URLs.
            if (str != null && str.Length == 2)
            {
                string val = (str[1] == null ? "" : str[1]);
                return val.Trim();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 数据重新分配空间
        /// </summary>
        /// <param name="fsize"></param>
        /// <returns></returns>
        public static double AllocateSize(double fsize)
        {
            // Adds a fixed 0.05 to the parsed size; for example 1.2 becomes 1.25.
            double rsize = fsize;
            rsize = fsize + 0.05;
            return rsize;
        }

        public static event EventUploadFile UploadFile;

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="address">上传地址</param>
        /// <param name="fileNamePath">文件路径</param>
        /// <param name="saveName">上传文件名</param>
        /// <returns>1 上传成功 0 上传失败</returns>
        public static int UpLoadFile(string address, string fileNamePath, string saveName)
        {
            // Returns 1 only when the server's XML reply holds "1" at the expected spot; every
            // other outcome, including exceptions, gives 0.
            int result = 0;
            try
            {
                //读取文件
                FileStream FileStream = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                BinaryReader BinaryReader = new BinaryReader(FileStream);

                //输入域分割字符串
                string Boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                // This closing boundary is written after the file bytes, and its length counts
                // toward ContentLength.
                byte[] BoundaryStart = System.Text.Encoding.ASCII.GetBytes("\r\n--" + Boundary + "\r\n");

                //输入域信息
                StringBuilder sb = new StringBuilder();
                sb.Append("--");
                sb.Append(Boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("file");
                sb.Append("\"; filename=\"");
                sb.Append(saveName);
                sb.Append("\"");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/octet-stream");
                sb.Append("\r\n");
                sb.Append("\r\n");
                string strPostHeader = sb.ToString();
                byte[] PostHeader = System.Text.Encoding.UTF8.GetBytes(strPostHeader);

                //输入域成功入口
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(new Uri(address));


                //设置请求信息
                Request.Method = "POST";
                // With buffering off and no Expect: 100-continue, ContentLength must equal exactly
                // the bytes written: header, file and closing boundary.
                Request.ServicePoint.Expect100Continue = false;
                Request.AllowWriteStreamBuffering = false;
                Request.Timeout = 300000;
                Request.ContentType = "multipart/form-data; boundary=" + Boundary;


                //设置发送包的长度
                long LengthTotal = FileStream.Length + PostHeader.Length + BoundaryStart.Length;
                long LengthFile = FileStream.Length;
                Request.ContentLength = LengthTotal;


                //发送请求并写入文件与格式
                try
                {
                    int TransferSize = 4096;
                    byte[] TransferBuffer = new byte[TransferSize];
                    long TransferDataInTotal = 0;
                    DateTime TransferStart = DateTime.Now;
                    // The first chunk is read before the request stream opens, so an empty file
                    // writes only the header and trailer.
                    int TransferCount = BinaryReader.Read(TransferBuffer, 0, TransferSize);


                    //写入正文起始标记
                    Stream stream = Request.GetRequestStream();
                    stream.Write(PostHeader, 0, PostHeader.Length);


                    //写入请求文件数据
                    while (TransferCount > 0)
                    {
                        stream.Write(TransferBuffer, 0, TransferCount);
                        TransferDataInTotal += TransferCount;


                        //计算上传时间
                        TimeSpan TransferTimeSpan = DateTime.Now - TransferStart;
                        double TransferSeconds = TransferTimeSpan.TotalSeconds;

                        //触发动态显示
                        if (UploadFile != null)
                            UploadFile(TransferSeconds, ((long)TransferDataInTotal / 1024) / TransferSeconds,
                                LengthFile, TransferDataInTotal, System.Convert.ToDouble((((TransferDataInTotal * 100.0) / LengthTotal))));


                        //继续读取，填充缓冲
                        TransferCount = BinaryReader.Read(TransferBuffer, 0, TransferSize);
                    }
                    //添加信息的结尾数据
                    stream.Write(BoundaryStart, 0, BoundaryStart.Length);
                    stream.Close();


                    //接收返回的数据并解析，加入结果回传
                    System.Net.WebResponse WebResponse = Request.GetResponse();
                    Stream objWebResponseStream = WebResponse.GetResponseStream();
                    if (objWebResponseStream != null)
                    {
                        StreamReader objReader = new StreamReader(objWebResponseStream, System.Text.Encoding.GetEncoding("utf-8"));
                        string message = objReader.ReadToEnd();
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(message);
                        WebResponse.Close();
                        objWebResponseStream.Close();
                        objReader.Close();
                        // Reads the text of the first child of the first child of the document's
                        // second node, the one after the XML declaration, so the reply must have
                        // that shape or the read throws and gives 0.
                        if ((doc.ChildNodes[1].ChildNodes[0]).ChildNodes[0].InnerText == "1")
                        {
                            result = 1;
                        }
                        else
                        {
                            result = 0;
                        }
                    }
                    else
                    {
                        result = 0;
                    }
                }
                catch (Exception ex)
                {
                    Common.SaveLog("Common->upLoadAddress", "星途", "上传文件" + ex.Message + ex.Source + ex.StackTrace, ex);
                    result = 0;
                }
                finally
                {
                    // The finally aborts the request and closes the file on every path, including
                    // after a successful reply.
                    Request.Abort();
                    FileStream.Close();
                    BinaryReader.Close();
                }
                return result;
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        public static bool DownFile(string address, string downAddress, string localFile)
        {
            try
            {
                obdarexWebClient wc = new obdarexWebClient();
                //提前将汉字转化为编码，否则Web服务器返回“错误请求”错误。 
                string getPara = HttpUtility.UrlEncode(downAddress);
                string downStr = address + getPara;

                Stream WebStream = wc.GetStream(downStr, "");
                // Append mode keeps existing content and adds the new bytes after it. The stream
                // must report its Length, and Convert.ToInt32 overflows above 2 GB; either failure
                // gives false.
                FileStream objIS = new FileStream(localFile, FileMode.Append);
                BinaryReader wsBR = new BinaryReader(WebStream);
                objIS.Write(wsBR.ReadBytes(Convert.ToInt32(WebStream.Length)), 0, Convert.ToInt32(WebStream.Length));
                objIS.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 清空未完成的下载项
        /// </summary>
        public static void ClearFinishDownItem()
        {
            try
            {
                if (DownManage.Downloads.Count > 0)
                {
                    // Downloads are grouped by the linked device's id, or by an empty name when no
                    // device is linked.
                    string id = "";
                    if (LinkDevice != null) id = LinkDevice.id.ToString();
                    ArrayList downs = DownManage.GetDownloadsbyName(id);
                    for (int i = downs.Count - 1; i >= 0; i--)
                    {
                        BaseDownInfo d = (BaseDownInfo)downs[i];
                        // Finished downloads at 100 percent are kept and every other one is
                        // removed, walking backward with a 300 ms pause between removals.
                        if (d.Progress == 100) continue;   //不删除此任务
                        try
                        {
                            DownManage.Remove(d.URL);
                            Thread.Sleep(300);
                        }
                        catch (Exception exp)
                        {
                            SaveLog(exp);
                        }
                    }
                }
                try
                {
                    // The P2P list is saved even when nothing was removed, so the stored list
                    // matches the manager's state.
                    DownManage.SaveP2pXml();
                }
                catch (Exception e)
                {
                    SaveLog(e);
                }
            }
            catch (Exception e)
            {
                SaveLog(e);
            }
        }

        /// <summary>
        /// 清空所有下载项
        /// </summary>
        /// <param name="DeviceId"></param>
        public static void ClearDownItem(string DeviceId)
        {
            try
            {
                // Unlike ClearFinishDownItem, this removes every download for DeviceId, finished
                // or not.
                ArrayList downs = DownManage.GetDownloadsbyName(DeviceId);

                if (downs != null && downs.Count > 0)
                {
                    string fileDown = IniFile.IniReadValue(System.AppDomain.CurrentDomain.BaseDirectory + "system.ini", "Config", "filedown");
                    string TemposPath = "";
                    for (int i = downs.Count - 1; i >= 0; i--)
                    {
                        BaseDownInfo d = (BaseDownInfo)downs[i];

                        try
                        {
                            DownManage.Remove(d.URL);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex.Message);
                        }

                        if (fileDown.Length > 0)
                        {
                            // After each removal the three fixed .dlbt files under the DownLoad
                            // folder are deleted, so the same files are targeted on every pass.
                            fileDown = OBDAREXMethod.getDirPath(fileDown);
                            TemposPath = fileDown + "DownLoad\\";

                            OBDAREXMethod.DeleteFile(TemposPath + "data.rar.dlbt");
                            OBDAREXMethod.DeleteFile(TemposPath + "APP.ZIP.dlbt");
                            OBDAREXMethod.DeleteFile(TemposPath + "map.rar.dlbt");
                        }

                    }
                    try
                    {
                        DownManage.SaveP2pXml();
                    }
                    catch (Exception e)
                    {
                    }
                }
            }
            catch (Exception e)
            {
                SaveLog(e);
            }
        }

        /// <summary>
        /// 检查是否正在下载
        /// </summary>
        /// <param name="key"></param>
        public static bool isDownloading(string key, string name)
        {
            bool isd = false;
            // key selects the group and name is compared with each entry's Caption, which
            // AddDownload fills from its name argument.
            ArrayList downs = DownManage.GetDownloadsbyName(key);
            if (downs != null && downs.Count > 0)
            {
                for (int i = 0; i < downs.Count; i++)
                {
                    BaseDownInfo d = (BaseDownInfo)downs[i];
                    if (d.Caption == name)
                    {
                        isd = true;
                        break;
                    }
                }
            }
            else
            {
                isd = false;
            }
            return isd;
        }

        /// <summary>
        /// 调用迅雷下载
        /// </summary>
        /// <param name="Url"></param>
        /// <param name="Path"></param>
        /// <param name="ReferUrl"></param>
        /// <param name="Comments"></param>
        /// <returns></returns>
        public static bool AddTask(string Url, string Path, string ReferUrl, string Comments)
        {
            try
            {
                Type objMyType;
                object obj;
                //迅雷5/6
                objMyType = Type.GetTypeFromProgID("ThunderAgent.Agent.1");
                if (objMyType != null)
                {
                    obj = Activator.CreateInstance(objMyType);
                    objMyType.InvokeMember("AddTask", System.Reflection.BindingFlags.InvokeMethod, null, obj, new Object[] { Url, "", Path, Comments, ReferUrl, -1, 0, -1 });
                    objMyType.InvokeMember("CommitTasks", System.Reflection.BindingFlags.InvokeMethod, null, obj, null);
                    return true;
                }
                //过期的
                objMyType = Type.GetTypeFromProgID("ToolBarThunder.DownloadAgent.1");
                if (objMyType != null)
                {
                    obj = Activator.CreateInstance(objMyType);
                    objMyType.InvokeMember("SetDefaultDownloadPath", System.Reflection.BindingFlags.InvokeMethod, null, obj, new Object[] { Path });
                    objMyType.InvokeMember("AddTask", System.Reflection.BindingFlags.InvokeMethod, null, obj, new Object[] { Url, ReferUrl, Comments, "", "" });
                    return true;
                }
                //最新版本
                objMyType = Type.GetTypeFromProgID("THUNDERSERVER.WebThunder.1");
                if (objMyType != null)
                {
                    obj = Activator.CreateInstance(objMyType);
                    objMyType.InvokeMember("SetConfig", System.Reflection.BindingFlags.InvokeMethod, null, obj, new Object[] { "SavePath", "Path", Path });
                    objMyType.InvokeMember("CallAddTask", System.Reflection.BindingFlags.InvokeMethod, null, obj, new Object[] { Url, Comments, ReferUrl, 1, "", "" });
                    return true;
                }
                // No ProgID registered, so nothing is queued.
                return false;

            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// 调用api获取驱动磁盘剩余可用空间的大小
        /// </summary>
        /// <param name="directoryName"></param>
        /// <returns></returns>
        public static DiskFreeSpace GetDiskFreeSpace(string directoryName)
        {
            DiskFreeSpace result = new DiskFreeSpace();
            try
            {

                // A null or empty path returns a zeroed struct without calling the API.
                if (directoryName == null || directoryName == "")
                    return result;


                if (!GetDiskFreeSpaceEx(directoryName, out result.FreeBytesAvailable, out result.TotalBytes, out result.TotalFreeBytes))
                {
                    // The Win32 error code goes into the exception, which the catch logs; the
                    // caller then gets the struct as the failed call left it.
                    throw new Win32Exception(Marshal.GetLastWin32Error(), "Error retrieving free disk space");
                }

                return result;
            }
            catch (Exception err)
            {
                SaveLog(err);
                return result;
            }
        }

        /// <summary>
        /// 标示文件是否被关闭
        /// </summary>
        public static bool isFileClose
        {
            get { return m_isFileClose; }
            set { m_isFileClose = value; }
        }

        /// <summary>
        /// 标示拷贝文件是否终止
        /// </summary>
        public static bool isBreakCopy
        {
            get { return Common.m_isBreakCopy; }
            set { Common.m_isBreakCopy = value; }
        }

        /// <summary>
        /// 拷贝文件
        /// </summary>
        /// <param name="sourceFilePath"></param>
        /// <param name="destPath"></param>
        public static void CopyTo(string sourceFilePath, string destPath)
        {
            try
            {

                // Marks a copy as running, and any existing destination is deleted before the new
                // one is created.
                isFileClose = false;
                if (File.Exists(destPath))
                {
                    OBDAREXMethod.DeleteFile(destPath);
                }
                FileStream outFile = File.Create(destPath);
                try
                {
                    long DataInTotal = 0;
                    int TransferSize = 81920;          //初始缓冲[传送数据长度]
                    int TransferCount = 0;         //传送字节数       
                    byte[] TransferBuffer = new byte[81920];   //创建Byte类型缓冲区
                    FileStream destFile = new FileStream(sourceFilePath, FileMode.Open, FileAccess.Read);
                    long copyTotalData = destFile.Length;
                    //写入请求文件数据
                    while (!isBreakCopy)
                    {
                        TransferSize = destFile.Read(TransferBuffer, 0, TransferBuffer.Length);
                        DataInTotal += TransferSize;
                        if (TransferSize > 0)
                        {
                            outFile.Write(TransferBuffer, 0, TransferSize);
                        }
                        else
                        {
                            break;
                        }
                    }
                    destFile.Close();
                    destFile = null;
                    outFile.Close();
                }
                catch (Exception e)
                {
                    try
                    {
                        outFile.Close();
                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
                finally
                {
                    try
                    {
                        outFile.Close();
                    }
                    catch (Exception ex) { Console.WriteLine(ex.Message); }
                }
                outFile = null;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
            }
            // Runs after both catch paths, so the flag is reset whether the copy finished, stopped
            // or failed.
            isFileClose = true;
        }

        /// <summary>
        /// 获取下载文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getDownLocalFile(string path, string fileFlag)
        {
            string lf = "";
            try
            {
                path = OBDAREXMethod.getDirPath(path);
                DirectoryInfo theFolder = new DirectoryInfo(path);
                FileInfo[] files = theFolder.GetFiles();
                foreach (FileInfo nextFile in files)
                {
                    string name = nextFile.ToString();
                    name = (name == null ? "" : name);
                    // Names containing .dcld are skipped; the result is the first file named
                    // exactly fileFlag plus .zip or .rar, ignoring case. Example: fileFlag "data"
                    // accepts "DATA.ZIP" or "data.rar" but not "data1.zip".
                    if (name.Length == 0 || name.ToLower().IndexOf(".dcld") > 0)
                        continue;
                    if (name.ToLower().IndexOf(fileFlag.ToLower()) >= 0)
                    {
                        string zipFlag = fileFlag.ToLower() + ".zip";
                        string rarFlag = fileFlag.ToLower() + ".rar";
                        if (name.ToLower() == zipFlag || name.ToLower() == rarFlag)
                        {
                            lf = name;
                            break;
                        }
                    }
                }
                files = null;
                theFolder = null;
                return lf;
            }
            catch
            {
                return lf;
            }
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static long getFileSize(string filePath)
        {
            long localFileSize = 0;
            try
            {
                // FileInfo.Length throws for a missing file, which comes back as 0.
                FileInfo fi = new FileInfo(filePath);
                localFileSize = fi.Length;
                fi = null;
            }
            catch
            {
                return localFileSize;
            }
            return localFileSize;
        }

        public static double getNaviSpace(string NaviPath)
        {
            double freeDiskNum = 0.0;
            try
            {
                string diskPath = "";
                // The drive comes from a path shaped like "X:..."; any other path leaves the
                // result at 0.
                if (NaviPath.Length > 0 && NaviPath.IndexOf(':') == 1)
                {
                    diskPath = NaviPath.Substring(0, 2);
                }
                if (diskPath.Length > 0)
                {
                    long localTotalSpace = 0;
                    // With a linked device, its existing navigator files are added to the free
                    // space because they will be replaced. Path, Otherfloder and Otherfiles must
                    // be non-null, or the exception is logged and 0 returned.
                    if (LinkDevice != null && LinkDevice.Path.Programpath.Length > 0)
                    {
                        string naviPath = OBDAREXMethod.getDirPath(LinkDevice.Path.Programpath);
                        string dbFloder = LinkDevice.Path.DataPath;
                        string[] otherFolders = LinkDevice.Path.Otherfloder.Split('|');
                        string[] otherFiles = LinkDevice.Path.Otherfiles.Split('|');

                        localTotalSpace = GetNaviFileSize(naviPath, dbFloder, otherFolders, otherFiles, LinkDevice.Path.AddressBookPath);
                    }
                    else
                    {
                        localTotalSpace = OBDAREXMethod.GetDirectoryLength(NaviPath);
                    }

                    DiskFreeSpace diskFree = GetDiskFreeSpace(diskPath);

                    // Result in GB: 2147483648 free bytes plus 1073741824 existing bytes gives
                    // 3221225472 / 1024³ = 3.0.
                    freeDiskNum = (diskFree.TotalFreeBytes + localTotalSpace) / 1024.00 / 1024.00 / 1024.00;
                }

            }
            catch (Exception ex)
            {
                SaveLog("common->getNaviSpace", "根据导航路径获取可用空间大小：",
                    ex.Message + ex.TargetSite + ex.Source, ex);

            }

            return freeDiskNum;
        }

        /// <summary>
        /// 获取导航器中制定文件的空间大小
        /// </summary>
        /// <param name="naviPath">导航器main文件夹</param>
        /// <param name="dbPath">存放地图等数据的文件夹</param>
        /// <param name="otherFolders">其他文件夹[多个用|分隔]</param>
        /// <param name="oterFiles">其他文件</param>
        /// <param name="NaviParamsPath">导航器参数路径[不会用到]</param>
        /// <returns></returns>
        public static long GetNaviFileSize(string naviPath, string dbPath, string[] otherFolders, string[] oterFiles, string NaviParamsPath)
        {
            long existsFileSize = 0;
            try
            {
                naviPath = OBDAREXMethod.getDirPath(naviPath);
                dbPath = OBDAREXMethod.getDirPath(dbPath);
                // Sums the navigator folder, the extra folders and the extra files; dbPath itself
                // is counted only when it also appears in otherFolders.
                existsFileSize = OBDAREXMethod.GetDirectoryLength(naviPath);
                if (otherFolders != null && otherFolders.Length > 0)
                {
                    foreach (string folder in otherFolders)
                    {
                        if (folder != null && folder.Trim().Length > 0)
                        {
                            // The data folder is skipped when it lies inside the navigator folder,
                            // because GetDirectoryLength on the navigator folder has already
                            // counted it.
                            if (dbPath == folder && folder.IndexOf(naviPath) >= 0)
                                continue;
                            if (Directory.Exists(folder))
                                existsFileSize += OBDAREXMethod.GetDirectoryLength(folder);
                        }
                    }
                }
                if (oterFiles != null && oterFiles.Length > 0)
                {
                    foreach (string file in oterFiles)
                    {
                        if (file != null && file.Trim().Length > 0)
                        {
                            FileInfo fi = new FileInfo(file);
                            if (fi.Exists)
                            {
                                existsFileSize += fi.Length;
                            }
                        }
                    }
                }
                return existsFileSize;
            }
            catch (Exception e)
            {
                SaveLog(e);
                return 0;
            }
        }

        /// <summary>
        /// 进行备份时剩余空间不足时要复制备份文件的数据大小
        /// </summary>
        /// <param name="naviPath"></param>
        /// <param name="dbPath"></param>
        /// <param name="otherFolders"></param>
        /// <param name="oterFiles"></param>
        /// <returns></returns>
        public static long GetCopyBakToCardSize(string localBakPath, string naviPath, string dbPath, string[] otherFolders, string[] oterFiles)
        {
            long copySize = 0;
            try
            {
                naviPath = OBDAREXMethod.getDirPath(naviPath);
                localBakPath = OBDAREXMethod.getDirPath(localBakPath);
                dbPath = OBDAREXMethod.getDirPath(dbPath);
                string driverstr = "";

                // The drive root, such as "G:" normalised by getDirPath, is prefixed to backup
                // item names so they can be compared with the paths on the card.
                if (naviPath.IndexOf(":") == 1)
                {
                    driverstr = naviPath.Substring(0, 2);
                    driverstr = OBDAREXMethod.getDirPath(driverstr);
                }

                // Folder and file lists are joined with '|' after each item and upper-cased, so
                // lookups are case-insensitive and each entry ends with '|'.
                string ofolder = naviPath + "|" + dbPath + "|";
                string ofiles = "";

                if (Directory.Exists(localBakPath))
                {
                    if (otherFolders != null && otherFolders.Length > 0)
                    {
                        foreach (string folder in otherFolders)
                        {
                            if (folder != null && folder.Trim().Length > 0)
                            {
                                ofolder += folder + "|";
                            }
                        }
                    }

                    if (oterFiles != null && oterFiles.Length > 0)
                    {
                        foreach (string file in oterFiles)
                        {
                            if (file != null && file.Trim().Length > 0)
                            {
                                ofiles += file + "|";
                            }
                        }
                    }
                    ofolder = ofolder.ToUpper();
                    ofiles = ofiles.ToUpper();

                    DirectoryInfo folder_root = new DirectoryInfo(localBakPath);
                    //获取当前目录所有的文件
                    FileInfo[] fileList = folder_root.GetFiles();
                    foreach (FileInfo nextFile in fileList)
                    {
                        // Top-level backup files whose drive-prefixed name is on the file list are
                        // skipped; every other file adds its length.
                        string fileName = driverstr + nextFile.Name;

                        if (ofiles.IndexOf(fileName.ToUpper() + "|") >= 0)
                        {
                            copySize = copySize;
                        }
                        else
                        {
                            copySize += nextFile.Length;
                        }
                    }
                    //获取当前目录所有的文件夹
                    DirectoryInfo[] dirList = folder_root.GetDirectories();
                    foreach (DirectoryInfo di in dirList)
                    {
                        // Folders get a trailing backslash before lookup, matching entries such as
                        // "G:\NAVI\|"; unmatched folders add their full size.
                        string fileName = driverstr + di.Name + "\\";
                        if (ofolder.IndexOf(fileName.ToUpper() + "|") >= 0)
                        {
                            copySize = copySize;
                        }
                        else
                        {
                            copySize += OBDAREXMethod.GetDirectoryLength(di.FullName);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                SaveLog(exp);
            }
            return copySize;
        }

        /// <summary>
        /// 计算硬盘总大小
        /// </summary>
        /// <param name="str_HardDiskName">盘符名称</param>
        /// <returns></returns>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            long totalSize;
            try
            {
                totalSize = 0;
                // Expects a bare drive letter such as "C"; the comparison with DriveInfo.Name is
                // case-sensitive and nothing is upper-cased here, so "c" gives 0.
                str_HardDiskName += ":\\";

                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    try
                    {
                        // Reading TotalSize of a drive that is not ready throws, and the per-drive
                        // catch logs it and moves on.
                        if (drive.Name == str_HardDiskName)
                        {
                            totalSize = drive.TotalSize;
                            break;
                        }
                    }
                    catch (Exception exp)
                    {
                        SaveLog(exp);
                    }
                }//foreach

                drives = null;
                return totalSize;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
                return 0;
            }
        }

        /// <summary>
        /// 取得盘符
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getDriverName(string path)
        {
            string diskPath = "";
            if (path.Length > 0 && path.IndexOf(':') == 1)
            {
                // Returns only the letter, for example "G" from "G:\Navi", matching what the
                // GetHardDisk methods expect before they append ":\".
                diskPath = path.Substring(0, 1);
            }
            return diskPath;
        }

        /// <summary>
        /// 计算硬盘剩余空间大小
        /// </summary>
        /// <param name="str_HardDiskName">盘符名称</param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            try
            {
                long freeSpace = 0;
                // Upper-casing lets "c" and "C" both match. TotalFreeSpace ignores per-user disk
                // quotas, unlike AvailableFreeSpace.
                str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            freeSpace = drive.TotalFreeSpace;
                        }
                    }
                    catch
                    {
                    }
                }//foreach
                drives = null;
                return freeSpace;
            }
            catch (Exception exp)
            {
                SaveLog("Common->GetHardDiskFreeSpace", "星途",
                    "获取指定驱动器的剩余空间总大小", exp); return 0;
            }
        }

        public static long GetDriverSpace(string m_driver)
        {
            try
            {
                long space = 0;
                // Same lookup as GetHardDiskSpace, but errors on single drives are logged under
                // their own label.
                m_driver += ":\\";
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == m_driver)
                        {
                            space = drive.TotalSize;
                        }
                    }
                    catch (Exception ex)
                    {
                        SaveLog("Common->GetDriverSpace(获取卡空间出错)", "星途",
                            "获取指定驱动器的空间总大小", ex);
                    }
                }//foreach
                drives = null;
                return space;
            }
            catch (Exception exp)
            {
                SaveLog("Common->GetDriverSpace", "星途",
                    "获取指定驱动器的空间总大小", exp); return 0;
            }
        }

        /// <summary>
        /// 保存本次备份记录到导航信息文件
        /// </summary>
        /// <param name="timetype">备份时间类型</param>
        /// <returns></returns>
        public static bool WriteNaviFile(string timetype)
        {
            try
            {
                // Needs a linked device with a server id and an existing encrypted store;
                // otherwise nothing is written and false is returned.
                if (LinkDevice != null && LinkDevice.id > 0)
                {
                    if (File.Exists(denfilepath))
                    {
                        MyNaviInfo CfgFile = new MyNaviInfo();

                        CfgFile.NaviInfo = new List<MyNaviInfo.tagNAVI_Info>(20);

                        // Decrypts the store into the plain file that ReadCFGInfo reads next,
                        // which is the same path as enfilepath.
                        MyNaviInfo.DecryptFile(denfilepath, enfilepath, MyNaviInfo._key);

                        CfgFile = CfgFile.ReadCFGInfo(Application.StartupPath + "\\naviInfo.obdarex");
                        MyNaviInfo.tagNAVI_Info lclTagNavi_Info = new MyNaviInfo.tagNAVI_Info();
                        MyNaviInfo.tagUser_Info lclTagUser_Info = new MyNaviInfo.tagUser_Info();

                        MyNaviInfo.tagNAVI_Info lclTagNavi_Info1 = new MyNaviInfo.tagNAVI_Info();

                        if (CfgFile != null)
                            for (int i = 0; i < CfgFile.NaviInfo.Count; i++)
                            {
                                // The loop continues after a match, so the last entry with this id
                                // supplies the earlier timestamps.
                                if (CfgFile.NaviInfo[i].strID == LinkDevice.id)
                                {
                                    lclTagNavi_Info1 = CfgFile.NaviInfo[i];

                                }
                            }

                        lclTagUser_Info.strUserName = loginuser.username;
                        lclTagUser_Info.strPassWord = loginuser.password;
                        lclTagUser_Info.strCount = 20;
                        // updatetime stamps the update-backup time and keeps the old backup time;
                        // any other value does the opposite.
                        if (timetype == "updatetime")
                        {
                            lclTagNavi_Info.strBackTime = lclTagNavi_Info1.strBackTime;
                            lclTagNavi_Info.strUpdateBackTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        else
                        {
                            lclTagNavi_Info.strBackTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            lclTagNavi_Info.strUpdateBackTime = lclTagNavi_Info1.strUpdateBackTime;
                        }

                        lclTagNavi_Info.strID = LinkDevice.id;
                        lclTagNavi_Info.strCode = LinkDevice.ASN;
                        lclTagNavi_Info.strNaviName = LinkDevice.name;
                        lclTagNavi_Info.strVersion = LinkDevice.version;
                        lclTagNavi_Info.strNaviInfo = LinkDevice.Remark;

                        // Old entries for this device are removed before the fresh one is added,
                        // so the device is listed with its latest data.
                        for (int i = 0; i < CfgFile.NaviInfo.Count; i++)
                        {
                            if (CfgFile.NaviInfo[i].strID == LinkDevice.id)
                            {
                                CfgFile.NaviInfo.Remove(CfgFile.NaviInfo[i]);
                            }
                        }
                        CfgFile.NaviInfo.Add(lclTagNavi_Info);
                        // The plain bytes are written, encrypted back into the store, and the
                        // plain copy is deleted so only the encrypted file remains.
                        File.WriteAllBytes(enfilepath, CfgFile.GetBytesByNaviInfo(CfgFile, lclTagUser_Info));
                        MyNaviInfo.EncryptFile(enfilepath, denfilepath, MyNaviInfo._key);
                        File.Delete(enfilepath);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null loginuser when the user fields are filled, is
                // logged and gives false; the plain copy may then remain on disk.
                Common.SaveLog("Common.cs->WriteNaviFile", "星途", "保存备份记录出错", ex);
                return false;
            }
        }

        #endregion
    }
}
