/*
 * Supplies the reading flow shared by card and Android device readers. Subclasses implement the
 * abstract lookups and the raw ReadFile and WriteFile calls. This base class orders those calls in
 * getAll, parses raw file bytes into records and builds the bytes it writes back. Device facts
 * land in the shared NaviDevice state. The merge helpers mostly fill only fields that are still
 * empty or zero, so for those fields whichever source is applied first wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NaviOneDetector;

namespace GarsaVex.Navione
{
    /// <summary>
    /// 导航设备读取器基类：读卡（WinCE）与安卓设备的读取器共用的读取流程与设备文件的解析
    /// </summary>
    public abstract class ANaviReader : readBase
    {

        //参数文件名
        protected List<string> m_lstAdd = new List<string>();
        protected List<string> m_lstHisTrack = new List<string>();
        protected List<string> m_lstCustomCameras = new List<string>();
        protected List<string> m_lstRPParams = new List<string>();
        /// <summary>
        /// 系统信息文件（每行 名称=值，deviceID 为设备序列号）
        /// </summary>
        protected string m_sysInfoFile = "sysinfo.obdarex";

        public abstract string getNavibackupTipFilePath();
        public abstract string getASNPath();
        public abstract pcNaviParams.tagNaviInfo GetNavibackupTip();
        public abstract bool GetByNavibackupTip();
        public abstract double GetCardCapacity();
        public abstract string GetSN();
        public abstract string GetMapVer();
        public abstract string GetASN();
        public abstract string GetAppVer();
        public abstract int GetAppVer(out List<string> appvers);
        public abstract string GetConFile();
        public abstract string GetConFile(string path);
        public abstract bool GetParamsPath();
        public abstract bool GetParamsPath(string path);
        public abstract SysCFGInfo GetSYSCFG();
        public abstract SysInfo GetSysInfo();
        public abstract UpdateinfoParam GetUpdateInfo();
        public abstract UpdateinfoParamK530 GetByUpdateInfoK530();
        public abstract bool GetByUpdateInfo();
        /// <summary>
        /// Subclasses do the device I/O here; every write this class makes goes through WriteFile,
        /// and its result is passed back to the caller.
        /// </summary>
        protected abstract bool ReadFile(string file, out byte[] fileData);
        protected abstract bool WriteFile(string file, byte[] fileData);

        /// <summary>
        /// 初始化参数文件列表
        /// </summary>
        public virtual void Inits()
        {
        }

        /// <summary>
        /// 目录下有设备文件时返回该目录，否则返回空
        /// </summary>
        public virtual string ScanBaseFile(string path)
        {
            // Any one of these four marker files is enough, and the first one found returns the
            // directory unchanged.
            foreach (string file in new[] { "UIID.OBDAREX", "navibackuptip.obdarex", "NaviUpdateInfo.obdarex", "Naviasn.obdarex" })
                if (File.Exists(Path.Combine(path, file)))
                    return path;
            return "";
        }

        /// <summary>
        /// 在目录下（至多4层）找导航程序目录，找不到时返回空
        /// </summary>
        public virtual string ScanPath(string path)
        {
            return ScanPath(path, 4);
        }

        /// <summary>
        /// Depth counts how many levels may still be searched below path. The public call with 4
        /// checks the start folder and then folders up to four levels beneath it, and at depth 0
        /// only the folder itself is checked. The search is depth-first and returns the first hit
        /// in Directory.GetDirectories order.
        /// </summary>
        private string ScanPath(string path, int depth)
        {
            try
            {
                string found = ScanBaseFile(path);
                if (found != "" || depth == 0)
                    return found;
                foreach (string dir in Directory.GetDirectories(path))
                {
                    found = ScanPath(dir, depth - 1);
                    if (found != "")
                        return found;
                }
            }
            catch (Exception e)
            {
                // An unreadable folder is logged and yields empty, so the caller moves on to its
                // next sibling instead of abandoning the whole search.
                FileLog.SaveLog(e);
            }
            return "";
        }

        /// <summary>
        /// 读取设备的全部信息：设备自己的文件为先，navibackuptip 补上其余
        /// </summary>
        public void getAll()
        {
            // The reader is used for unit after unit: what the last one told is cleared first.
            NaviDevice.SN = NaviDevice.Ver = NaviDevice.ASN = NaviDevice.MapVersion = NaviDevice.allMapVersion = NaviDevice.spVer = NaviDevice.Pixel = "";
            NaviDevice.CameraVersion = NaviDevice.VerNum = NaviDevice.DevId = 0;
            // Inits runs before any read so that subclasses can set up their file lists first.
            Inits();
            GetByUpdateInfo();
            GetMapVer();
            GetASN();
            string sn = GetSN();
            // A direct read that comes back empty leaves whatever an earlier step stored, instead
            // of blanking it.
            if (!string.IsNullOrEmpty(sn)) NaviDevice.SN = sn;
            string ver = GetAppVer();
            if (!string.IsNullOrEmpty(ver)) NaviDevice.Ver = ver;
            GetByNavibackupTip();
            GetCardCapacity();
            GetParamsPath();
        }

        /// <summary>
        /// 把激活码写入设备的 Naviasn.obdarex
        /// </summary>
        public override bool SaveASN()
        {
            byte[] asn = Encoding.Default.GetBytes(NaviDevice.ASN ?? "");
            AsnInfo head = new AsnInfo();
            head.strFlag = "Naviasn";
            // The file is a 54-byte header followed by the raw code bytes in the system default
            // encoding: a 16-byte code gives FileSize 70 and asnlen 16.
            head.FileSize = 54 + asn.Length;
            head.asnlen = (ushort)asn.Length;
            byte[] data = new byte[54 + asn.Length];
            Array.Copy(new pcNaviParams().StructToBytes(head, 54), data, 54);
            Array.Copy(asn, 0, data, 54, asn.Length);
            return WriteFile(getASNPath(), data);
        }

        public override bool saveNavibackupTip()
        {
            return saveNavibackupTip(getNavibackupTipFilePath());
        }

        /// <summary>
        /// 把设备信息写入 navibackuptip 文件（MD5 覆盖其后的内容）
        /// </summary>
        public bool saveNavibackupTip(string file)
        {
            pcNaviParams.tagNaviInfo tip = GetNavibackupTip();
            tip.SN = NaviDevice.SN;
            tip.Version = NaviDevice.Ver;
            // The code is forced to exactly 16 chars: "AB12" gains 12 NUL chars, a 20-char code
            // loses its last 4, and null becomes 16 NULs.
            tip.ASN = (NaviDevice.ASN ?? "").PadRight(16, '\0').Substring(0, 16).ToCharArray();
            tip.MapVersion = NaviDevice.MapVersion;
            tip.Pixel = NaviDevice.Pixel;
            tip.VerNum = NaviDevice.VerNum;
            tip.ConfigFilePath = NaviDevice.ConfigFilePath;
            tip.SubjectFileVer = NaviDevice.SubjectFileVer;
            tip.Remark = NaviDevice.Remark;
            tip.ID = NaviDevice.DevId;
            tip.PndIsSelect = NaviDevice.PndIsSelect;
            // Each date is written as its year, month and day digits read as one integer, so
            // ordering by value matches ordering by date.
            tip.UpdateTime = int.Parse(NaviDevice.UpdateTime.ToString("yyyyMMdd"));
            tip.AddTime = int.Parse(NaviDevice.AddTime.ToString("yyyyMMdd"));
            tip.HisTime = int.Parse(NaviDevice.HisTime.ToString("yyyyMMdd"));
            // The first serialization only measures the record. dataLength is then the size minus
            // the 16-byte hash slot, and the record is serialized again with that value in place,
            // so a 300-byte record gets dataLength 284.
            byte[] data = tip.ToBytes(tip);
            tip.dataLength = data.Length - 16;
            data = tip.ToBytes(tip);
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                Array.Copy(md5.ComputeHash(data, 16, data.Length - 16), data, 16);
            return WriteFile(file, data);
        }

        /// <summary>
        /// 读取 navibackuptip（旧名）
        /// </summary>
        public pcNaviParams.tagNaviInfo getNavibackupTip()
        {
            return GetNavibackupTip();
        }

        /// <summary>
        /// 以 navibackuptip 填写设备信息（旧名）
        /// </summary>
        public bool getByNavibackupTip()
        {
            return GetByNavibackupTip();
        }

        protected pcNaviParams.tagNaviInfo getNavibackupTip(byte[] data)
        {
            // The first 16 bytes hold the raw MD5 over the rest, not text: they are not read.
            byte[] record = (byte[])data.Clone();
            // Zeroing a copy keeps the caller's buffer intact, and Math.Min keeps arrays shorter
            // than 16 bytes from throwing.
            Array.Clear(record, 0, Math.Min(16, record.Length));
            return new pcNaviParams.tagNaviInfo().GetStruct(record);
        }

        /// <summary>
        /// 以 navibackuptip 的内容填写设备信息中尚空的项
        /// </summary>
        protected pcNaviParams.tagNaviInfo SetNaviDeviceByBackupTip(NavioneInfo device, pcNaviParams.tagNaviInfo tip)
        {
            // The fixed 16-char code is turned back into text by making NULs into spaces and
            // trimming, so "AB12" plus 12 NULs becomes "AB12".
            string asn = tip.ASN == null ? "" : new string(tip.ASN).Replace('\0', ' ').Trim();
            // Each field is taken from the tip only when the device's value is still empty or 0;
            // PndIsSelect is the exception and is always overwritten.
            if (string.IsNullOrEmpty(device.SN)) device.SN = tip.SN ?? "";
            if (string.IsNullOrEmpty(device.Ver)) device.Ver = tip.Version ?? "";
            if (string.IsNullOrEmpty(device.ASN)) device.ASN = asn;
            if (string.IsNullOrEmpty(device.MapVersion)) device.MapVersion = tip.MapVersion ?? "";
            if (string.IsNullOrEmpty(device.Pixel)) device.Pixel = tip.Pixel ?? "";
            if (device.VerNum == 0) device.VerNum = tip.VerNum;
            if (string.IsNullOrEmpty(device.ConfigFilePath)) device.ConfigFilePath = tip.ConfigFilePath ?? "";
            if (device.SubjectFileVer == 0) device.SubjectFileVer = tip.SubjectFileVer;
            if (device.DevId == 0) device.DevId = tip.ID;
            device.PndIsSelect = tip.PndIsSelect;
            return tip;
        }

        /// <summary>
        /// 以 NaviUpdateInfo 的内容填写设备信息
        /// </summary>
        protected void SetNaviDeviceInfo(NavioneInfo device, UpdateinfoParam updateinfo)
        {
            // SN and Ver are filled only when they are empty, but a non-empty asn here always
            // replaces the device's code.
            if (string.IsNullOrEmpty(device.SN) && !string.IsNullOrEmpty(updateinfo.Updateinfo.sn))
                device.SN = updateinfo.Updateinfo.sn;
            if (!string.IsNullOrEmpty(updateinfo.Updateinfo.asn))
                device.ASN = updateinfo.Updateinfo.asn;
            if (string.IsNullOrEmpty(device.Ver) && !string.IsNullOrEmpty(updateinfo.Updateinfo.allVersion))
                device.Ver = updateinfo.Updateinfo.allVersion.Length >= 19 ? updateinfo.Updateinfo.allVersion.Substring(0, 19) : updateinfo.Updateinfo.allVersion;
            device.spVer = GetSpVer(updateinfo.Updateinfo.PatchNo.ToString(), updateinfo);
            if (device.CameraVersion == 0)
                device.CameraVersion = updateinfo.Updateinfo.CameraVersion;
            // Pixel is always rewritten as width*height, for example 800*480.
            device.Pixel = updateinfo.Updateinfo.width + "*" + updateinfo.Updateinfo.height;
        }

        /// <summary>
        /// 副版本号：补丁号为空或0时取 GALNOTEC 记录的补丁号
        /// </summary>
        protected string GetSpVer(string spVer, UpdateinfoParam updateinfo)
        {
            // Example: a patch number of 0 with 5 in the second record gives "5"; with a null
            // updateinfo an empty value still becomes "0".
            if ((string.IsNullOrEmpty(spVer) || spVer == "0") && updateinfo != null)
                spVer = updateinfo.Updateinfo_galnotec.PatchNo.ToString();
            return string.IsNullOrEmpty(spVer) ? "0" : spVer;
        }

        /// <summary>
        /// 由旧版本号与激活码推出序列号：没有对照表，推不出
        /// </summary>
        protected bool getSNForASN(string ver, string asn, out string sn, out string snVer)
        {
            sn = "";
            snVer = "";
            return false;
        }

        /// <summary>
        /// 程序文件中的版本号（如 K5301-A12B3），ASCII 或 Unicode
        /// </summary>
        protected string getAppVer(byte[] data)
        {
            // ASCII is tried first. UTF-16 text decoded as ASCII has NULs between its letters and
            // fails the pattern, so the Unicode pass then finds it.
            foreach (Encoding encoding in new[] { Encoding.ASCII, Encoding.Unicode })
            {
                // The pattern wants a capital letter, four digits, a hyphen, a capital and four
                // digits or capitals, then any run of letters, digits, dots, hyphens, underscores
                // or plus signs; X1234-B00C1.2_r matches whole.
                Match m = Regex.Match(encoding.GetString(data), @"[A-Z]\d{4}\-[A-Z][0-9A-Z]{4}[0-9A-Za-z.\-_+]*");
                if (m.Success)
                    return m.Value;
            }
            return "";
        }

        protected SysCFGInfo getSYSCFG(byte[] data)
        {
            return new SysCFGInfo();
        }

        protected SysInfo getsysInfo(byte[] data)
        {
            SysInfo info = new SysInfo();
            foreach (string line in Encoding.UTF8.GetString(data).Split('\r', '\n'))
            {
                // Lines are split on both CR and LF, so a CRLF file gives empty lines that simply
                // fail the test below.
                int eq = line.IndexOf('=');
                // The key is trimmed and compared case-insensitively, a line that starts with = is
                // skipped, and a later deviceID line overrides an earlier one: "DeviceID = 12AB"
                // stores "12AB".
                if (eq > 0 && line.Substring(0, eq).Trim().ToLower() == "deviceid")
                    info.deviceID = line.Substring(eq + 1).Trim();
            }
            return info;
        }

    }

    /// <summary>
    /// 系统信息（sysinfo 文件）
    /// </summary>
    public class SysInfo
    {
        /// <summary>
        /// Starts empty, so a file without a deviceID line still gives a non-null value.
        /// </summary>
        public string deviceID = "";
    }

    /// <summary>
    /// 系统配置（sysinfo 文件）
    /// </summary>
    public class SysCFGInfo
    {
    }
}
