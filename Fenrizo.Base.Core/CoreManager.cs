/*
 * Holds the application-wide state shared through static members and a lazily created single
 * CoreManager instance: startup path, configuration, current user, setup status, the connected
 * NaviOne devices and the local MAC and IP addresses. Creating the instance runs Initialize, which
 * loads settings, subscribes to NaviOneDetector change notifications and starts a background
 * thread that fills in the network addresses. Each detector notification is turned into one device
 * state, recorded in LinkNaviones keyed by serial number, and forwarded to OnDeviceChange
 * subscribers. The remaining public methods only raise their matching events, so nothing happens
 * unless a subscriber has been added to that instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Fenrizo.Base.Model.Enums;
using GarsaVex.NaviOneDetector;
using Fenrizo.Base.Update.Task;
using Fenrizo.Base.FileOperation.Env;
using System.Threading;


namespace Fenrizo.Base.Core
{
    /// <summary>
    /// 核心管理者
    /// </summary>
    public class CoreManager
    {
        #region 构造函数
        /// <summary>
        /// Both fields are volatile so the unlocked null checks in Instance and ConfigManager read
        /// the latest written reference from any thread.
        /// </summary>
        static volatile CoreManager instance;
        static volatile ConfigManager config;
        static object syncRoot = new Object();
        /// <summary>
        /// Private, so the only way to obtain an instance is Instance; construction immediately
        /// performs all initialization.
        /// </summary>
        private CoreManager()
        {
            Initialize();
        }
        #endregion

        #region 初始化相关
        /// <summary>
        /// 多线程安全单例实例
        /// </summary>
        public static CoreManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once an instance exists,
                // and the inner check stops a second thread that waited on the lock from building
                // another instance.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new CoreManager();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// 启动路径
        /// </summary>
        public static string StartupPath
        {
            get { return CoreManager._StartupPath; }
            set { CoreManager._StartupPath = value; }
        }

        /// <summary>
        /// 配置文件管理者
        /// </summary>
        public static ConfigManager ConfigManager
        {
            get
            {
                // The first read creates the configuration object and loads its settings; later
                // reads return that same object without reloading.
                if (config == null)
                {
                    config = new ConfigManager();
                    config.LoadSettings();
                }
                return config;
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public bool Initialize()
        {
            // Uses the application base directory, so the path does not depend on the process
            // working directory.
            StartupPath = AppDomain.CurrentDomain.BaseDirectory;
            // If config is still null, the getter creates it and loads settings before this call
            // loads them again.
            ConfigManager.LoadSettings();
            // Subscribes to detector changes once per instance; since Initialize is public, each
            // extra call adds one more subscription of the same handler.
            NaviOneDetector.OnNaviOneChangeEvent += new GarsaVex.NaviOneDetector.NaviOneDetectorEventHandler(NaviOneDetector_OnNaviOneChangeEvent);
            // The address lookups run on a thread, so construction and Initialize return before
            // MacAddress and IPAddress are set, and both stay null until Init finishes.
            Thread thegetMacAddress = new Thread(new ThreadStart(Init));
            try
            {
                // As a background thread it does not keep the process alive at exit.
                thegetMacAddress.IsBackground = true;
                thegetMacAddress.Start();
            }
            catch { }
            // Always returns true, even if starting the thread failed.
            return true;
        }
        void Init()
        {
            // The lookups read WMI, which Mono does not implement: a failure is logged, not left to end the process.
            try
            {
                // Checks the network state before the MAC and IP strings are read from
                // AppEnvironment.
                AppEnvironment.CheckNetState();
                _MacAddress = AppEnvironment.MacAddressStr;
                _IPAddress = Fenrizo.Base.FileOperation.Env.AppEnvironment.IPAddressStr;
            }
            catch (Exception ex)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
            }
        }
        #endregion


        #region 公共变量

        static string _StartupPath;

        /// <summary>
        /// 连接上的Navione(主机)
        /// </summary>
        public static NavioneInfo LinkNavione { get { return CoreManager._LinkNavione; } set { CoreManager._LinkNavione = value; } }
        static NavioneInfo _LinkNavione;

        /// <summary>
        /// 连接上的云端Navione（上行链路设备）
        /// </summary>
        public static NavioneInfo UpLinkNavione { get { return CoreManager._UpLinkNavione; } set { CoreManager._UpLinkNavione = value; } }
        static NavioneInfo _UpLinkNavione;

        /// <summary>
        /// 链接上的盘符
        /// </summary>
        public static Hashtable LinkDisks = new Hashtable();
        /// <summary>
        /// 链接上的NaviOne
        /// </summary>
        public static Hashtable LinkNaviones = new Hashtable();

        /// <summary>
        /// The getter below replaces a null value, so assigning null to CurrUser only leads to a
        /// fresh empty UserInfo on the next read.
        /// </summary>
        static Fenrizo.Base.SeviceProxy.UserInfo m_User = new Fenrizo.Base.SeviceProxy.UserInfo();
        /// <summary>
        /// 当前用户
        /// </summary>
        public static Fenrizo.Base.SeviceProxy.UserInfo CurrUser
        {
            get
            {
                if (m_User == null)
                    m_User = new Fenrizo.Base.SeviceProxy.UserInfo();
                return m_User;
            }
            set { m_User = value; }
        }

        /// <summary>
        /// 是否登录变化
        /// </summary>
        public static bool IsLoginChange = false;
        /// <summary>
        /// 设备是否转移
        /// </summary>
        public static bool IsDeviceShift = false;
        #endregion

        #region NaviOne检测者
        /// <summary>
        /// NaviOne检测者
        /// </summary>
        public static NaviOneDetector NaviOneDetector
        {
            // Returns NaviOneDetector.Instance; Initialize subscribes to its change event.
            get { return NaviOneDetector.Instance; }
        }
        #endregion


        #region 变化传递

        #region 设备链接变化传递
        DeviceChangeEventHandler OnDeviceChangeEvent;
        /// <summary>
        /// 设备链接变化传递
        /// </summary>
        public event DeviceChangeEventHandler OnDeviceChange
        {
            // The custom add and remove combine into the private delegate that the matching raise
            // method checks for null; removing a handler that was never added leaves the list
            // unchanged.
            add
            {
                OnDeviceChangeEvent = (DeviceChangeEventHandler)Delegate.Combine(OnDeviceChangeEvent, value);

            }
            remove
            {
                OnDeviceChangeEvent = (DeviceChangeEventHandler)Delegate.Remove(OnDeviceChangeEvent, value);

            }
        }
        #endregion

        #region 设备转移传递
        DeviceShiftEventHandler OnDeviceShiftEvent;
        /// <summary>
        /// 设备转移传递
        /// </summary>
        public event DeviceShiftEventHandler OnDeviceShift
        {
            add
            {
                OnDeviceShiftEvent = (DeviceShiftEventHandler)Delegate.Combine(OnDeviceShiftEvent, value);

            }
            remove
            {
                OnDeviceShiftEvent = (DeviceShiftEventHandler)Delegate.Remove(OnDeviceShiftEvent, value);

            }
        }
        #endregion

        #region 刷新manjiXX 主页
        DeviceRefreshWebHandler OnDeviceRefreshWebEvent;
        /// <summary>
        /// 刷新manjiXX 主页
        /// </summary>
        public event DeviceRefreshWebHandler OnDeviceRefreshWeb
        {
            add
            {
                OnDeviceRefreshWebEvent = (DeviceRefreshWebHandler)Delegate.Combine(OnDeviceRefreshWebEvent, value);

            }
            remove
            {
                OnDeviceRefreshWebEvent = (DeviceRefreshWebHandler)Delegate.Remove(OnDeviceRefreshWebEvent, value);

            }
        }
        #endregion

        #region 流程传递
        DocumentCompletedEventHandler OnDocumentCompletedEvent;
        /// <summary>
        /// 流程传递
        /// </summary>
        public event DocumentCompletedEventHandler OnDocumentCompleted
        {
            add
            {
                OnDocumentCompletedEvent = (DocumentCompletedEventHandler)Delegate.Combine(OnDocumentCompletedEvent, value);

            }
            remove
            {
                OnDocumentCompletedEvent = (DocumentCompletedEventHandler)Delegate.Remove(OnDocumentCompletedEvent, value);

            }
        }
        #endregion

        #region 退出登录传递
        LoginExitEventHandler OnLoginExitEvent;
        /// <summary>
        /// 退出登录传递
        /// </summary>
        public event LoginExitEventHandler OnLoginExit
        {
            add
            {
                OnLoginExitEvent = (LoginExitEventHandler)Delegate.Combine(OnLoginExitEvent, value);

            }
            remove
            {
                OnLoginExitEvent = (LoginExitEventHandler)Delegate.Remove(OnLoginExitEvent, value);

            }
        }
        #endregion

        #region 登录变化传递
        LoginChangeEventHandler OnLoginChangeEvent;
        /// <summary>
        /// 登录变化传递
        /// </summary>
        public event LoginChangeEventHandler OnLoginChange
        {
            add
            {
                OnLoginChangeEvent = (LoginChangeEventHandler)Delegate.Combine(OnLoginChangeEvent, value);

            }
            remove
            {
                OnLoginChangeEvent = (LoginChangeEventHandler)Delegate.Remove(OnLoginChangeEvent, value);

            }
        }
        #endregion

        #endregion

        #region 数据传递
        /// <summary>
        /// NaviOne变化
        /// </summary>
        private void NaviOneDetector_OnNaviOneChangeEvent(object sender, NaviOneDetectorEventArgs e)
        {
            // Any exception thrown while handling a notification is written to the log and not
            // passed back to the detector.
            try
            {
                // A null argument is ignored and no event is raised.
                if (e != null)
                {
                    #region 设备检测

                    // With no device connected, subscribers get a DisConnect state with a null
                    // device, and no log entry or LinkNaviones update is made.
                    if (e.mNotfiyType == NotfiyType.NoConectedDevice)
                    {
                        //无导航设备
                        if (OnDeviceChangeEvent != null)
                            OnDeviceChangeEvent(this, new DeviceStateChangeEventArgs(null, EnumDeviceState.DisConnect));

                        return;
                    }

                    string msg = "检测到设备" + Environment.NewLine;
                    msg += "NotfiyType " + Enum.GetName(typeof(NotfiyType), e.mNotfiyType) + Environment.NewLine;

                    // The removable disk names are collected only for the log message.
                    List<Fenrizo.Base.FileOperation.Util.DiskInfo> list = e.DeviceList;
                    foreach (var item in list)
                    {
                        msg += "移动盘 " + item.DiskName + Environment.NewLine;
                    }

                    List<NavioneInfo> linkNaviones = e.LinkNaviOneList;
                    // If the notification carries no NaviOne devices, the handler returns before
                    // logging and without notifying anyone.
                    if (linkNaviones == null || linkNaviones.Count == 0)
                        return;
                    

                    foreach (var item in linkNaviones)
                    {
                        msg += "导航设备特征码 " + item.SN + Environment.NewLine;
                        msg += " 版本号 " + item.Ver + Environment.NewLine;
                        msg += " 激活码 " + item.ASN + Environment.NewLine;
                        msg += " 类型 " + Enum.GetName(typeof(EnumNaviSysType), item.NaviSysType) + Environment.NewLine;
                    }

                    Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("CoreManager.cs", "OnNaviOneChangeEvent " + msg + Environment.NewLine + "数量 " + linkNaviones.Count);
                    NavioneInfo curNaviOne = null;

                    EnumDeviceState dstate = default(EnumDeviceState);

                    // For a change notification, every listed device is stored in LinkNaviones
                    // under its SN, replacing any earlier entry with the same SN, and the reported
                    // state is taken from the last device in the list.
                    if (e.mNotfiyType == NotfiyType.Changed)
                    {
                        foreach (var item in linkNaviones)
                        {
                            NavioneInfo oneNaviOne = item;
                            if (oneNaviOne.DeviceState == EnumDeviceState.Offline)
                            {
                                dstate = EnumDeviceState.Offline;
                                oneNaviOne.DeviceStateDescription = "设备已离线";
                            }
                            else
                            {
                                oneNaviOne.DeviceStateDescription = "设备已连接";
                            }

                            #region 保存可连接设备

                            // The shared table keeps one entry per serial number, so a device
                            // reported again overwrites its previous info.
                            if (!LinkNaviones.ContainsKey(oneNaviOne.SN))
                                LinkNaviones.Add(oneNaviOne.SN, oneNaviOne);
                            else
                                LinkNaviones[oneNaviOne.SN] = oneNaviOne;
                            #endregion

                            dstate = oneNaviOne.DeviceState;
                            curNaviOne = oneNaviOne;
                        }

                        #region 检查转移
                        // More than one device in the table overrides the state with Multiple, for
                        // example when A is already stored and B arrives.
                        if (LinkNaviones.Count > 1)
                        {
                            dstate = EnumDeviceState.Multiple;
                        }
                        #endregion
                        // A device that differs from the current LinkNavione overrides even
                        // Multiple: with LinkNavione A and B reported last, the state sent is
                        // DeviceChanged.
                        if (CoreManager.LinkNavione != null)
                        {
                            if (CoreManager.LinkNavione.SN != curNaviOne.SN)
                            {
                                dstate = EnumDeviceState.DeviceChanged;
                            }
                        }
                    }
                    else if (e.mNotfiyType == NotfiyType.Outing || e.mNotfiyType == NotfiyType.OffLine)
                    {
                        // IsNav records whether any listed device was actually present in
                        // LinkNaviones.
                        bool IsNav = false;
                        foreach (var item in linkNaviones)
                        {
                            NavioneInfo oneNaviOne = item;
                            curNaviOne = oneNaviOne;
                            // Every listed device is marked Offline or Outed according to the
                            // notification type, and its entry is removed from the shared table.
                            if (e.mNotfiyType == NotfiyType.OffLine)
                            {

                                dstate = EnumDeviceState.Offline;
                                curNaviOne.DeviceState = EnumDeviceState.Offline;
                                curNaviOne.DeviceStateDescription = "设备已离线";
                            }
                            else
                            {
                                dstate = EnumDeviceState.Outed;
                                curNaviOne.DeviceState = EnumDeviceState.Outed;
                                curNaviOne.DeviceStateDescription = "设备已拔出";
                            }
                            if (LinkNaviones.ContainsKey(oneNaviOne.SN))
                            {
                                LinkNaviones.Remove(oneNaviOne.SN);
                                IsNav = true;
                            }
                        }
                        // Devices that were never stored produce no notification, so unplugging an
                        // unknown device is silent.
                        if (!IsNav)
                            return;
                    }

                    //用户通知
                    if (OnDeviceChangeEvent != null)
                        OnDeviceChangeEvent(this, new DeviceStateChangeEventArgs(curNaviOne, dstate));


                    #endregion
                }
            }
            catch (Exception se)
            {
                // Writes the message to the log and also saves the full exception through SaveLog.
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("cs ", "OnNaviOneChangeEvent " + se.Message);
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(se);
            }
        }
        #endregion

        #region 后使用方法

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="reLogin"></param>
        public void LoginExit(bool reLogin)
        {
            // Passes reLogin through unchanged to every LoginExit subscriber.
            if (OnLoginExitEvent != null)
                OnLoginExitEvent(reLogin);
        }

        /// <summary>
        /// 设备转移
        /// </summary>
        public void DeviceShift(NavioneInfo linkNavione)
        {
            // A null device is ignored; otherwise subscribers receive the device together with
            // true.
            if (linkNavione == null) return;
            if (OnDeviceShiftEvent != null)
                OnDeviceShiftEvent(linkNavione, true);
        }

        /// <summary>
        /// 刷新Web
        /// </summary>
        /// <param name="status"></param>
        public void DeviceRefreshWeb(int status)
        {
            // The status value is forwarded as given; this code attaches no meaning to it.
            if (OnDeviceRefreshWebEvent != null)
                OnDeviceRefreshWebEvent(status);
        }

        /// <summary>
        /// 发送给流程 DocumentCompletedEventHandler
        /// </summary>
        /// <param name="flag"></param>
        public void DocumentCompleted(EnumUpdateUrlType flag = EnumUpdateUrlType.AutoDownload)
        {
            // When called without an argument, subscribers receive AutoDownload.
            if (OnDocumentCompletedEvent != null)
                OnDocumentCompletedEvent(flag);
        }

        /// <summary>
        /// 登录状态变化标志发送
        /// </summary>
        /// <param name="IsLogin">是否登录</param>
        public void LoginChange(bool IsLogin)
        {
            // Only forwards the flag; IsLoginChange is neither read nor set here.
            if (OnLoginChangeEvent != null)
                OnLoginChangeEvent(IsLogin);
        }
        #endregion



        #region 工作状态转化

        public WorkStatus GetWorkStatus()
        {
            // Maps SetupStatus to a work status: DOWNLOAD_PAUSE gives Pause, the five listed
            // download and install states give Download, and every other state gives None.
            WorkStatus work = WorkStatus.None;
            if (SetupStatus == EnumSetupStatus.DOWNLOAD_PAUSE)
            {
                work = WorkStatus.Pause;
            }
            else if (SetupStatus == EnumSetupStatus.DOWNLOAD_FAILED || SetupStatus == EnumSetupStatus.DOWNLOAD_IDLE || SetupStatus == EnumSetupStatus.NEDD_DOWNLOAD || SetupStatus == EnumSetupStatus.VERSION_DETAIL || SetupStatus == EnumSetupStatus.NEDD_INSTALL)
            {
                work = WorkStatus.Download;
            }

            return work;
        }
        #endregion


        #region 属性

        /// <summary>
        /// MAC
        /// </summary>
        public string MacAddress
        {
            // Null until the background Init thread has completed, and stays null if its lookup
            // throws.
            get { return _MacAddress; }
        }
        string _MacAddress;

        /// <summary>
        /// IP
        /// </summary>
        public string IPAddress
        {
            // Like MacAddress, null until Init has read the IP string, and null if that read
            // fails.
            get { return _IPAddress; }
        }
        string _IPAddress;

        /// <summary>
        /// Runs the same network state check that Init performs, here on the calling thread.
        /// </summary>
        public void CheckNetState() { AppEnvironment.CheckNetState(); }

        /// <summary>
        /// 状态
        /// </summary>
        public static EnumSetupStatus SetupStatus
        {
            get { return _SetupStatus; }
            set { _SetupStatus = value; }
        }
        /// <summary>
        /// Static, so every caller shares one setup status, initially NEDD_DOWNLOAD.
        /// </summary>
        static EnumSetupStatus _SetupStatus = EnumSetupStatus.NEDD_DOWNLOAD;
        
        #endregion


        #region 后使用方法

        #region 网络状态变化传递
        NetWorkEventHandler OnNetWorkEvent;
        /// <summary>
        /// 网络状态变化传递
        /// </summary>
        public event NetWorkEventHandler OnNetWork
        {
            add
            {
                OnNetWorkEvent = (NetWorkEventHandler)Delegate.Combine(OnNetWorkEvent, value);

            }
            remove
            {
                OnNetWorkEvent = (NetWorkEventHandler)Delegate.Remove(OnNetWorkEvent, value);

            }
        }
        #endregion

        /// <summary>
        /// Raises OnNetWork with the given flag; without subscribers the call does nothing.
        /// </summary>
        public void NetWorkChange(bool isNetWork)
        {
            if (OnNetWorkEvent != null)
                OnNetWorkEvent(isNetWork);
        }
        #endregion

    }
}
