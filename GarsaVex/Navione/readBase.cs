/*
 * Abstract base for a navigation device reader whose device properties all read and write the
 * NavioneInfo held in NaviDevice. Swapping NaviDevice therefore changes every one of them at once;
 * only type is kept on the reader itself. Saving is left to subclasses, and SDCard and Android
 * give the WinCE and Android readers these older names.
 */
using System;
using GarsaVex.NaviOneDetector;

namespace GarsaVex.Navione
{
    /// <summary>
    /// 导航设备读取器（pcNaviOne 的旧接口）：设备的各项即所读设备信息 NaviDevice 的各项
    /// </summary>
    public abstract class readBase
    {
        /// <summary>
        /// 导航类型
        /// </summary>
        public enum naviType { SD, GALNOTEC, Android, IOS, HUD }

        /// <summary>
        /// Starts with an empty NavioneInfo so the forwarding properties work before any device is
        /// assigned; assigning null makes each of them throw NullReferenceException.
        /// </summary>
        private NavioneInfo m_NaviDevice = new NavioneInfo();
        /// <summary>
        /// 读到的导航设备信息
        /// </summary>
        public NavioneInfo NaviDevice
        {
            get { return m_NaviDevice; }
            set { m_NaviDevice = value; }
        }

        /// <summary>
        /// Independent of NaviDevice; it stays SD, the first enum member, until set, as
        /// checkNaviMain does from IsAndorid.
        /// </summary>
        public naviType type { get; set; }

        /// <summary>
        /// Each concrete reader decides where and how these are written.
        /// </summary>
        public abstract bool SaveASN();
        public abstract bool saveNavibackupTip();

        /// <summary>
        /// Setting NaviPath sets it on the shared NaviDevice, which is how autoVersion points its
        /// inherited readers at a folder.
        /// </summary>
        public string NaviPath { get { return NaviDevice.NaviPath; } set { NaviDevice.NaviPath = value; } }
        public string SN { get { return NaviDevice.SN; } set { NaviDevice.SN = value; } }
        public string Ver { get { return NaviDevice.Ver; } set { NaviDevice.Ver = value; } }
        public string ASN { get { return NaviDevice.ASN; } set { NaviDevice.ASN = value; } }
        public int DevId { get { return NaviDevice.DevId; } set { NaviDevice.DevId = value; } }
        public string Pixel { get { return NaviDevice.Pixel; } set { NaviDevice.Pixel = value; } }
        public int VerNum { get { return NaviDevice.VerNum; } set { NaviDevice.VerNum = value; } }
        public string allMapVersion { get { return NaviDevice.allMapVersion; } set { NaviDevice.allMapVersion = value; } }
        public string spVer { get { return NaviDevice.spVer; } set { NaviDevice.spVer = value; } }
        public int CameraVersion { get { return NaviDevice.CameraVersion; } set { NaviDevice.CameraVersion = value; } }
        public int SubjectFileVer { get { return NaviDevice.SubjectFileVer; } set { NaviDevice.SubjectFileVer = value; } }
        public string ConfigFilePath { get { return NaviDevice.ConfigFilePath; } set { NaviDevice.ConfigFilePath = value; } }
        public string Remark { get { return NaviDevice.Remark; } set { NaviDevice.Remark = value; } }
        public DateTime UpdateTime { get { return NaviDevice.UpdateTime; } set { NaviDevice.UpdateTime = value; } }
        public DateTime AddTime { get { return NaviDevice.AddTime; } set { NaviDevice.AddTime = value; } }
        public DateTime HisTime { get { return NaviDevice.HisTime; } set { NaviDevice.HisTime = value; } }
        /// <summary>
        /// Forwards to IsGALNOTEC, the differently cased member of NavioneInfo.
        /// </summary>
        public bool isGALNOTEC { get { return NaviDevice.IsGALNOTEC; } set { NaviDevice.IsGALNOTEC = value; } }
        public string KLDPND_DevOSVer { get { return NaviDevice.KLDPND_DevOSVer; } set { NaviDevice.KLDPND_DevOSVer = value; } }
        public string KLDPND_ReleaseTime { get { return NaviDevice.KLDPND_ReleaseTime; } set { NaviDevice.KLDPND_ReleaseTime = value; } }
        public string KLDPND_CheckVersion { get { return NaviDevice.KLDPND_CheckVersion; } set { NaviDevice.KLDPND_CheckVersion = value; } }
        public string KLDPND_VerName { get { return NaviDevice.KLDPND_VerName; } set { NaviDevice.KLDPND_VerName = value; } }
        /// <summary>
        /// These last four go one level deeper, through NaviDevice.NaviPathInfo, and so also need
        /// that object to be set.
        /// </summary>
        public string AddFile { get { return NaviDevice.NaviPathInfo.AddFile; } set { NaviDevice.NaviPathInfo.AddFile = value; } }
        public string HisTrackFile { get { return NaviDevice.NaviPathInfo.HisTrackFile; } set { NaviDevice.NaviPathInfo.HisTrackFile = value; } }
        public string CustomCameraFilePath { get { return NaviDevice.NaviPathInfo.CustomCameraFile; } set { NaviDevice.NaviPathInfo.CustomCameraFile = value; } }
        public string RPParamsFilePath { get { return NaviDevice.NaviPathInfo.RPParamsFile; } set { NaviDevice.NaviPathInfo.RPParamsFile = value; } }
    }

    /// <summary>
    /// 卡（WinCE）导航设备（旧名）
    /// </summary>
    public class SDCard : WinCEDeviceNaviReader
    {
    }

    /// <summary>
    /// 安卓导航设备（旧名）
    /// </summary>
    public class Android : AndriodDeviceNaviReader
    {
        /// <summary>
        /// 设备的ADB操作
        /// </summary>
        public GarsaVex.ADB.ADBManage adbMain = new GarsaVex.ADB.ADBManage();
    }
}
