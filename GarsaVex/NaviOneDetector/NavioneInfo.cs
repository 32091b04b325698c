/*
 * Holds a detected navigation device's identity, versions, paths and state, plus two
 * event-argument types that carry device lists and state changes. In NavioneInfo, the ASN getter
 * strips NUL padding, IsValid requires SN, ASN and Ver to be non-empty, and Clear empties just
 * those three. Clone returns a copy whose version list is separate, while the path and model
 * objects stay shared. NaviPathInfo lets the app and data directories stand in for each other when
 * one is unset. The event-argument types take their data in constructors and expose it without
 * setters, except the public notification-type field.
 */
using System;
using System.Collections.Generic;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.SeviceProxy;

namespace GarsaVex.NaviOneDetector
{
    public class NavioneInfo : ICloneable
    {
        /// <summary>
        /// New instances use the KLDDHZS system type until NaviSysType is set.
        /// </summary>
        private EnumNaviSysType _type = EnumNaviSysType.KLDDHZS;

        /// <summary>
        /// 导航机类别
        /// </summary>
        public EnumNaviSysType NaviSysType
        {
            get { return _type; }
            set { _type = value; }
        }

        private bool _isGALNOTEC = false;

        /// <summary>
        /// 是否原厂设备
        /// </summary>
        public bool IsGALNOTEC
        {
            get { return _isGALNOTEC; }
            set { _isGALNOTEC = value; }
        }

        private bool _isAndorid = false;

        /// <summary>
        /// 是否是Android
        /// </summary>
        public bool IsAndorid
        {
            get { return _isAndorid; }
            set { _isAndorid = value; }
        }

        /// <summary>
        /// SN, ASN and Ver start as empty strings, which IsValid treats as missing, so a fresh
        /// instance is invalid until all three are set.
        /// </summary>
        private string m_SN = "";

        public string SN
        {
            get { return m_SN; }
            set { m_SN = value; }
        }

        private string m_ASN = "";
        /// <summary>
        /// 机器编号
        /// </summary>
        public string ASN
        {
            get
            {
                // Each read turns NUL characters into spaces, trims the result and stores it back.
                // So "AB\0\0" reads as "AB", and a value made only of NULs reads as empty.
                m_ASN = m_ASN.Replace('\0', ' ').Trim();
                return m_ASN;
            }
            set { m_ASN = value; }
        }

        /// <summary>
        /// 导航机版本
        /// </summary>
        private string m_Ver = "";

        /// <summary>
        /// 当前版本
        /// </summary>
        public string Ver
        {
            get { return m_Ver; }
            set { m_Ver = value; }
        }

        private string _spVer = "";

        /// <summary>
        /// 特殊版本
        /// </summary>
        public string spVer
        {
            get { return _spVer; }
            set { _spVer = value; }
        }

        private string m_Pixel = "";

        /// <summary>
        /// 导航地图的分辨率
        /// </summary>
        public string Pixel
        {
            get { return m_Pixel; }
            set { m_Pixel = value; }
        }       

        private int m_VerNum = 0;

        public int VerNum
        {
            get { return m_VerNum; }
            set { m_VerNum = value; }
        }

        /// <summary>
        /// The list is created with the instance, so Vers is non-null unless a caller assigns null,
        /// which would make Clone throw when it enumerates the list.
        /// </summary>
        private List<string> _Vers = new List<string>();

        /// <summary>
        /// 版本列表
        /// </summary>
        public List<string> Vers
        {
            get { return _Vers; }
            set { _Vers = value; }
        }

        /// <summary>
        /// 导航机的地图版本
        /// </summary>
        private string m_MapVersion = "";

        /// <summary>
        /// 导航机的地图版本
        /// </summary>
        public string MapVersion
        {
            get { return m_MapVersion; }
            set { m_MapVersion = value; }
        }

        private string _allMapVersion="";

        /// <summary>
        /// 导航机的地图版本
        /// </summary>
        public string allMapVersion
        {
            get { return _allMapVersion; }
            set { _allMapVersion = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        private string m_Remark = "";

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark
        {
            get { return m_Remark; }
            set { m_Remark = value; }
        }

        private int _CameraVersion = 0;

        public int CameraVersion
        {
            get { return _CameraVersion; }
            set { _CameraVersion = value; }
        }

        /// <summary>
        /// Unlike most string fields here, this one starts as null. So do _DevName, _DevType, the
        /// four KLDPND fields and _OrderId, so code reading them must allow for null.
        /// </summary>
        private string _CardCapacity;

        /// <summary>
        /// 内存容量
        /// </summary>
        public string CardCapacity
        {
            get { return _CardCapacity; }
            set { _CardCapacity = value; }
        }

        private int m_DevId = 0;

        /// <summary>
        /// 产品类别
        /// </summary>
        public int DevId
        {
            get { return m_DevId; }
            set { m_DevId = value; }
        }

        private string _DevName;

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DevName
        {
            get { return _DevName; }
            set { _DevName = value; }
        }

        private string _DevType;

        /// <summary>
        /// 设备型号
        /// </summary>
        public string DevType
        {
            get { return _DevType; }
            set { _DevType = value; }
        }

        private int m_UpdateState = 0;

        /// <summary>
        /// 更新服务的状态
        /// </summary>
        public int UpdateState
        {
            get { return m_UpdateState; }
            set { m_UpdateState = value; }
        }

        private string _NaviPath = "";

        /// <summary>
        /// 导航路径
        /// </summary>
        public string NaviPath
        {
            get { return _NaviPath; }
            set { _NaviPath = value; }
        }

        private EnumDeviceState m_DevState = EnumDeviceState.Normal;

        /// <summary>
        /// 导航机状态
        /// </summary>
        public EnumDeviceState DeviceState
        {
            get { return m_DevState; }
            set { m_DevState = value; }
        }

        private string _DeviceStateDescription = "";

        public string DeviceStateDescription
        {
            get { return _DeviceStateDescription; }
            set { _DeviceStateDescription = value; }
        }

        /// <summary>
        /// Kept as an int rather than a bool; the shown code puts no range on it.
        /// </summary>
        private int m_isExistsSubject = 0;

        public int ExistsSubject
        {
            get { return m_isExistsSubject; }
            set { m_isExistsSubject = value; }
        }

        private int m_SubjectFileVer = 0;

        /// <summary>
        /// 专题版本号
        /// </summary>
        public int SubjectFileVer
        {
            get { return m_SubjectFileVer; }
            set { m_SubjectFileVer = value; }
        }

        private bool _noSN = false;

        /// <summary>
        /// 强制升级标识
        /// </summary>
        public bool noSN
        {
            get { return _noSN; }
            set { _noSN = value; }
        }

        private string m_ConfigFilePath = "";

        /// <summary>
        /// configure.xml文件路径
        /// </summary>
        public string ConfigFilePath
        {
            get { return m_ConfigFilePath; }
            set { m_ConfigFilePath = value; }
        }

        private int m_SubjectDate = 0;

        /// <summary>
        /// 专题年月日
        /// </summary>
        public int SubjectDate
        {
            get { return m_SubjectDate; }
            set { m_SubjectDate = value; }
        }

        private string _DevOSVer;

        /// <summary>
        /// KPND的导航机操作系统版本
        /// </summary>
        public string KLDPND_DevOSVer
        {
            get { return _DevOSVer; }
            set { _DevOSVer = value; }
        }

        private string _ReleaseTime;

        /// <summary>
        /// KPND的发布时间
        /// </summary>
        public string KLDPND_ReleaseTime
        {
            get { return _ReleaseTime; }
            set { _ReleaseTime = value; }
        }

        private string _CheckVersion;

        /// <summary>
        /// KPND的校验版本
        /// </summary>
        public string KLDPND_CheckVersion
        {
            get { return _CheckVersion; }
            set { _CheckVersion = value; }
        }

        private string _VerName;

        /// <summary>
        /// KPND的导航机前端界面显示的版本
        /// </summary>
        public string KLDPND_VerName
        {
            get { return _VerName; }
            set { _VerName = value; }
        }

        private int m_PndIsSelect = 0;

        /// <summary>
        /// 是否是商业品种
        /// </summary>
        public int PndIsSelect
        {
            get { return m_PndIsSelect; }
            set { m_PndIsSelect = value; }
        }


        /// <summary>
        /// The three timestamps are taken when the instance is constructed. Clone copies them, so a
        /// clone keeps the original's times rather than getting new ones.
        /// </summary>
        private DateTime m_UpdateTime = DateTime.Now;

        public DateTime UpdateTime
        {
            get { return m_UpdateTime; }
            set { m_UpdateTime = value; }
        }

        private DateTime m_AddTime = DateTime.Now;

        public DateTime AddTime
        {
            get { return m_AddTime; }
            set { m_AddTime = value; }
        }

        private DateTime m_HisTime = DateTime.Now;

        public DateTime HisTime
        {
            get { return m_HisTime; }
            set { m_HisTime = value; }
        }

        /// <summary>
        /// Both nested info objects are created with the instance, so these properties start
        /// non-null. Clone gives the copy references to these same objects, so changes made through
        /// either instance show in both.
        /// </summary>
        private NaviPathInfo _NaviPathInfo = new NaviPathInfo();

        public NaviPathInfo NaviPathInfo
        {
            get { return _NaviPathInfo; }
            set { _NaviPathInfo = value; }
        }

        private NaviModelInfo _NaviModelInfo=new NaviModelInfo();

        /// <summary>
        /// 型号配置信息
        /// </summary>
        public NaviModelInfo NaviModelInfo
        {
            get { return _NaviModelInfo; }
            set { _NaviModelInfo = value; }
        }

        private string _OrderId;
        public string OrderId
        {
            get { return _OrderId; }
            set { _OrderId = value; }
        }

        /// <summary>
        /// ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // ASN here goes through its getter, so NUL padding is already stripped in the text.
            return " SN " + SN + " ASN " + ASN + " Ver " + Ver + " spVer " + spVer + " CameraVersion " + CameraVersion;
        }

        /// <summary>
        /// 检查导航机信息是否有效
        /// </summary>
        /// <returns>是否有效</returns>
        public bool IsValid()
        {
            // An ASN made only of NULs or spaces counts as empty, because the getter trims it
            // before the check.
            return !(string.IsNullOrEmpty(SN) || string.IsNullOrEmpty(ASN) || string.IsNullOrEmpty(Ver));
        }

        /// <summary>
        /// 实例Clone实现
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone copies each field's value or reference. Strings, enums, ints and
            // dates end up independent, but reference fields such as NaviPathInfo and
            // NaviModelInfo point to the same objects as the original.
            NavioneInfo NaviClone = (NavioneInfo)this.MemberwiseClone();
            //Vers
            List<string> VersTemp = new List<string>();
            // A fresh list is built so that adding to or removing from the clone's Vers leaves the
            // original's list unchanged. The strings themselves are shared, but strings are
            // immutable.
            foreach (string item in Vers)
            {
                VersTemp.Add(item);
            }
            NaviClone.Vers = VersTemp;
            NaviClone.DeviceState = this.DeviceState;
            return NaviClone;
        }

        public bool Clear()
        {
            // Only the three fields that IsValid checks are reset, so IsValid returns false
            // afterwards while every other field keeps its value. The return value is always true.
            SN = "";
            ASN = "";
            Ver = "";
            return true;
        }
    }

    /// <summary>
    /// nd文件的路径数据信息
    /// </summary>
    public class NaviPathInfo
    {
        public NaviPathInfo()
        { }

        private string _TempPath = "";

        /// <summary>
        /// 临时目录
        /// </summary>
        public string TempPath
        {
            get { return _TempPath; }
            set { _TempPath = value; }
        }

        private string _appPath = "";
        /// <summary>
        /// app目录
        /// </summary>
        public string AppPath
        {
            get
            {
                // AppPath and DataPath fall back to each other: with only DataPath set to "D",
                // both return "D", and with both empty, both return "". Setting one never writes
                // the other's field.
                if (_appPath != "")
                    return _appPath;
                else
                    return _DataPath;
            }
            set { _appPath = value; }
        }

        private string _DataPath = "";
        /// <summary>
        /// .data目录
        /// </summary>
        public string DataPath
        {
            get
            {
                // The fallback happens only when _DataPath is exactly "". A null assigned here is
                // not equal to "", so null is returned rather than the app path.
                if (_DataPath != "")
                    return _DataPath;
                else
                    return _appPath;
            }
            set { _DataPath = value; }
        }

        private string _ApkPath = "";
        /// <summary>
        /// apk目录
        /// </summary>
        public string ApkPath
        {
            get
            {
                if (_ApkPath != "")
                    return _ApkPath;
                else
                    return _ApkPath;
            }
            set { _ApkPath = value; }
        }

        private int m_id = 0;
        /// <summary>
        /// 机型代码
        /// </summary>
        public int MachineID
        {
            get { return m_id; }
            set { m_id = value; }
        }

        private string m_customer = "";
        /// <summary>
        /// 订单文件夹
        /// </summary>
        public string Customer
        {
            get { return m_customer; }
            set { m_customer = value; }
        }

        private string m_Machinetype = "";
        /// <summary>
        /// 机型目录名称
        /// </summary>
        public string Machinetype
        {
            get { return m_Machinetype; }
            set { m_Machinetype = value; }
        }

        private string m_ParasPath = "";
        /// <summary>
        /// 参数文件
        /// </summary>
        public string ParasPath
        {
            get { return m_ParasPath; }
            set { m_ParasPath = value; }
        }

        private string m_AddressBookFilePath = "";
        /// <summary>
        /// 地址簿文件
        /// </summary>
        public string AddFile
        {
            get { return m_AddressBookFilePath; }
            set { m_AddressBookFilePath = value; }
        }

        private string m_HistoryRouteFilePath = "";
        /// <summary>
        /// 历史轨迹文件
        /// </summary>
        public string HisTrackFile
        {
            get { return m_HistoryRouteFilePath; }
            set { m_HistoryRouteFilePath = value; }
        }
        private string m_CustomCameraPath = "";
        /// <summary>
        /// 自定义摄像头文件
        /// </summary>
        public string CustomCameraFile
        {
            get { return m_CustomCameraPath; }
            set { m_CustomCameraPath = value; }
        }

        private string m_RPParamsFilePath = "";
        /// <summary>
        /// RP参数文件
        /// </summary>
        public string RPParamsFile
        {
            get { return m_RPParamsFilePath; }
            set { m_RPParamsFilePath = value; }
        }
    }

    /// <summary>
    /// NaviOne检测事件参数
    /// </summary>
    public class NaviOneDetectorEventArgs : EventArgs
    {
        /// <summary>
        /// Only the three-argument constructor sets the NaviOne list; after the two-argument
        /// constructor, LinkNaviOneList is null.
        /// </summary>
        private List<Fenrizo.Base.FileOperation.Util.DiskInfo> mDeviceList;

        private List<NavioneInfo> mLinkNaviOneList;

        /// <summary>
        /// 通知类型
        /// </summary>
        public NotfiyType mNotfiyType;

        /// <summary>
        /// The lists are stored as given, not copied, so later changes the sender makes to them
        /// show through DeviceList and LinkNaviOneList.
        /// </summary>
        public NaviOneDetectorEventArgs(List<Fenrizo.Base.FileOperation.Util.DiskInfo> deviceList, NotfiyType notfiyType)
        {
            mDeviceList = deviceList;
            mNotfiyType = notfiyType;
        }

        public NaviOneDetectorEventArgs(List<NavioneInfo> linkNaviOneList, List<Fenrizo.Base.FileOperation.Util.DiskInfo> deviceList, NotfiyType notfiyType)
        {
            mNotfiyType = notfiyType;
            mDeviceList = deviceList;
            mLinkNaviOneList = linkNaviOneList;
        }

        public List<Fenrizo.Base.FileOperation.Util.DiskInfo> DeviceList
        {
            get { return mDeviceList; }
        }

        public List<NavioneInfo> LinkNaviOneList
        {
            get { return mLinkNaviOneList; }
        }
    }

    /// <summary>
    /// 导航机状态改变()
    /// </summary>
    public class DeviceStateChangeEventArgs : EventArgs
    {
        private EnumDeviceState mDeviceState;

        private NavioneInfo mLinkNaviOne;

        /// <summary>
        /// Both values are fixed here, because the properties have no setters.
        /// </summary>
        public DeviceStateChangeEventArgs(NavioneInfo linkNaviOne,EnumDeviceState deviceState)
        {
            mDeviceState = deviceState;
            mLinkNaviOne = linkNaviOne;
        }

        /// <summary>
        /// 导航机状态
        /// </summary>
        public EnumDeviceState DeviceState
        {
            get { return mDeviceState; }
        }

        /// <summary>
        /// 当前查询的Navione
        /// </summary>
        public NavioneInfo LinkNaviOne
        {
            get { return mLinkNaviOne; }
        }
    }
}
