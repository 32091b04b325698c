/*
 * Finds a navigation install on a drive and reads its device facts: serial number, map version,
 * ASN, program version, card capacity and parameter file paths. ScanPath walks folders from a
 * root. It first asks ScanBaseFile whether a folder holds one of the marker files, then matches
 * the program file sets that Inits fills, and a marker hit stores the folder in
 * NaviDevice.NaviPath. The other readers build file paths under NaviPath, read them through
 * ReadFile and write what they find into the shared NaviDevice, so the navigation folder must be
 * known before they run. GetSN and GetAppVer read MapVersion and ASN, so GetMapVer and GetASN
 * should be called before them. Most methods catch exceptions, log them with FileLog and return an
 * empty or default result instead of throwing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Management;
using System.Text.RegularExpressions;

using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;

using GarsaVex.NaviOneDetector;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

using Fenrizo.Base.Model.Enums;


namespace GarsaVex.Navione { 
	/// <summary>
	/// WinCE版本一车一机的导航设备读取器
	/// </summary>
	public class WinCEDeviceNaviReader : ANaviReader
	{
        #region 一车一机
        /// <summary>
        /// Name of the file that GetUUID looks for in the parent of NaviPath and that ScanBaseFile
        /// looks for in the scanned folder and the drive root. Finding it sets
        /// NaviDevice.IsGALNOTEC.
        /// </summary>
        private const string KLDPNDFile = "UIID.OBDAREX";
        #endregion

        /// <summary>
        /// Tip file read by GetNavibackupTip and both GetByNavibackupTip overloads. ScanBaseFile
        /// also treats it as a marker of the navigation folder. The string is lower case, so the
        /// IndexOf test on a lowered path in GetByNavibackupTip(string) matches any casing of the
        /// name.
        /// </summary>
        private const string CostNavibackuptip = "navibackuptip.obdarex";

        /// <summary>
        /// Update info file read by GetUpdateInfo and GetByUpdateInfo. ScanBaseFile also accepts it
        /// as a marker of the navigation folder.
        /// </summary>
        private const string CostNaviUpdateInfo = "NaviUpdateInfo.obdarex";


        /// <summary>
        /// Each entry is a set of file names that must all be present in one folder for ScanPath to
        /// accept that folder as the program folder. Inits fills the list in a fixed order, and the
        /// first set that matches ends the search.
        /// </summary>
        protected List<String[]> m_lstAppCheck = new List<String[]>();//应用程序特征
        /// <summary>
        /// Sets of file names that mark a map data folder. ScanPath only tests them after a program
        /// set has matched. Inits also uses a non-empty list as its sign that it has already run.
        /// </summary>
        protected List<String[]> m_lstMapCheck = new List<String[]>();//地图数据特征		


        /// <summary>
        /// Marks the device as WinCE. Driver and DriverTotalSize stay at "" and 0 until they are
        /// set through their properties.
        /// </summary>
        public WinCEDeviceNaviReader()
            : base()
        {
            NaviDevice.NaviSysType = EnumNaviSysType.WinCE;
        }
        /// <summary>
        /// Marks the device as WinCE and keeps the drive and its total size that the caller passes
        /// in. The base constructor runs first, so NaviDevice is ready to set.
        /// </summary>
        public WinCEDeviceNaviReader(string inDriver, long DriverTotalSize)
            : base()
        {
            NaviDevice.NaviSysType = EnumNaviSysType.WinCE;
            _driver = inDriver;
            _driverTotalSize = DriverTotalSize;
        }

        /// <summary>
        /// Backing field for Driver. It starts as "" so it is never null unless a caller assigns
        /// null.
        /// </summary>
        private string _driver = "";
        /// <summary>
        /// 要读取的盘符
        /// </summary>
        public string Driver
        {
            get { return _driver; }
            set { _driver = value; }
        }
        /// <summary>
        /// Backing field for DriverTotalSize. It is 0 until set by the constructor or the property.
        /// </summary>
        private long _driverTotalSize = 0;
        /// <summary>
        /// 传入的要读取的盘符的总大小
        /// </summary>
        public long DriverTotalSize
        {
            get { return _driverTotalSize; }
            set { _driverTotalSize = value; }
        }

        /// <summary>
        /// Only builds the path and does not check that the file exists. With an empty NaviPath,
        /// Path.Combine returns just the bare file name, which is then relative to the current
        /// directory.
        /// </summary>
        public override string getNavibackupTipFilePath()
        {
            return Path.Combine(NaviDevice.NaviPath, CostNavibackuptip);
        }

        /// <summary>
        /// Same shape of path as the one GetASN reads, so both always point at the same
        /// Naviasn.obdarex under NaviPath.
        /// </summary>
        public override string getASNPath()
        {
            return Path.Combine(NaviDevice.NaviPath, "Naviasn.obdarex");
        }

		/// <summary>
		/// Parses the tip file under NaviPath with getNavibackupTip. A missing file, a failed read
		/// or any exception gives a default tagNaviInfo, so callers must test its fields, as GetSN
		/// does with SN. Unlike GetByNavibackupTip(), nothing is copied into NaviDevice.
		/// </summary>
		public override pcNaviParams.tagNaviInfo GetNavibackupTip()
		{
			try
			{
				byte[] data;
				string strFile = Path.Combine(NaviDevice.NaviPath, CostNavibackuptip); 
				// ReadFile itself returns false for a missing file, so no File.Exists test is
				// needed before this call.
				if (ReadFile(strFile, out data))
				{
					return getNavibackupTip(data);
				}
				return new pcNaviParams.tagNaviInfo();
			}
			catch (System.Exception e)
			{
				FileLog.SaveLog(e);
				return new pcNaviParams.tagNaviInfo();
			}
		}

        /// <summary>
        /// Parses a tip file at any path the caller gives, not only the one under NaviPath, for
        /// example a copy kept elsewhere. The result is returned and is never copied into
        /// NaviDevice.
        /// </summary>
        public pcNaviParams.tagNaviInfo GetByNavibackupTip(string NavibackupTipFile)
        {
            try
            {
                // The file name must contain "navibackuptip.obdarex", in any case, or an empty tip is
                // returned without reading the file.
                if (string.IsNullOrEmpty(NavibackupTipFile) || NavibackupTipFile.ToLower().IndexOf(CostNavibackuptip)==-1)
                    return new pcNaviParams.tagNaviInfo();
                byte[] data;
                string strFile = NavibackupTipFile;
                // The name test above has passed, so the only remaining ways to get an empty tip
                // are a read failure or a parse exception.
                if (ReadFile(strFile, out data))
                {
                    return getNavibackupTip(data);
                }
                return new pcNaviParams.tagNaviInfo();
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return new pcNaviParams.tagNaviInfo();
            }
        }        
        /// <summary>
        /// 获取导航版本以及设备序列号信息
        /// </summary>
        public override bool GetByNavibackupTip()
        {
            try
            {
                byte[] data;
                string strFile =
                    Path.Combine(NaviDevice.NaviPath, CostNavibackuptip);
                // The path is built the same way as in GetNavibackupTip, so both overloads read
                // the same file under NaviPath.
                if (ReadFile(strFile, out data))
                {
                    // SetNaviDeviceByBackupTip writes the parsed values into NaviDevice. This side
                    // effect is what separates this overload from GetNavibackupTip, which only
                    // returns them.
                    pcNaviParams.tagNaviInfo navibackuptip = getNavibackupTip(data);
                    SetNaviDeviceByBackupTip(NaviDevice, navibackuptip);
                    // A missing navibackuptip.obdarex still returns true. Only an exception returns
                    // false.
                    return true;
                }
                else
                    return true; 
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return false;
            }
        }

        /// <summary>
        /// 获取存储区域容量
        /// </summary>
        public override double GetCardCapacity()
        {
            // The raw byte count is returned, and only the formatted text is stored in
            // NaviDevice.CardCapacity. The result stays 0, and CardCapacity keeps its old text,
            // when NaviPath is empty or the disk query throws.
            double dblCapacity = 0;
            try
            {
                if (!string.IsNullOrEmpty(NaviDevice.NaviPath))
                {
                    // Measures the whole drive that holds NaviPath, not the folder. For example
                    // "E:\Navione" is measured as "E:\".
                    dblCapacity = DiskUtil.GetHardDiskSpace(Path.GetPathRoot
                                                            (NaviDevice.NaviPath));
                    // FileSizeConvert turns bytes into GB, and the value is formatted with two
                    // decimals. A converted value of 3.7 is stored as "3.70GB".
                    NaviDevice.CardCapacity = CommonUtil.FileSizeConvert(dblCapacity, Fenrizo.Base.FileOperation.Util.FileSizeUnit.Bytes, Fenrizo.Base.FileOperation.Util.FileSizeUnit.GB).ToString("0.00") + "GB";
                }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
            // Reached both after success and after a logged exception, which is why dblCapacity is
            // set to 0 before the try.
            return dblCapacity;
        }

        /// <summary>
        /// 获取设备序列号
        /// </summary>
        public override string GetSN()
        {
            try
            {
                //先从uiid获取
                if (NaviDevice.SN == "UNKN0WN")
                    NaviDevice.SN = "";
                // A cached serial number ends the search before any file is read, so a value set
                // by an earlier call or by another reader method wins. "UNKN0WN", spelled with a
                // zero, is cleared first so that it counts as missing.
                if (!string.IsNullOrEmpty(NaviDevice.SN))
                    return NaviDevice.SN;
                // Lookup order for the serial number: the cached value, then UIID.OBDAREX, then
                // NaviUpdateInfo.obdarex, then navibackuptip.obdarex, then the sys info file, and last the
                // ASN mapping for each program version.
                GetUUID();
                // GetUUID stores its result in NaviDevice.SN, so the cache is checked again here
                // instead of using the call's return value.
                if (NaviDevice.SN == "UNKN0WN")
                    NaviDevice.SN = "";
                if (!string.IsNullOrEmpty(NaviDevice.SN))
                    return NaviDevice.SN;


                {
                    // GetUpdateInfo also copies the parsed file into NaviDevice through
                    // SetNaviDeviceInfo, even when its sn ends up not being used here.
                    UpdateinfoParam updateinfo = GetUpdateInfo(); //读取 读NaviUpdateInfo.obdarex
                    if (updateinfo != null && !string.IsNullOrEmpty(updateinfo.Updateinfo.sn) && updateinfo.Updateinfo.sn != "UNKN0WN")
                    {
                        // An update info file that parses returns its sn when it is neither
                        // empty nor "UNKN0WN". Otherwise the later sources are tried.
                        return updateinfo.Updateinfo.sn;
                    }
                    // The tip's SN is returned as read. Unlike the update info value, it is not
                    // compared with "UNKN0WN".
                    pcNaviParams.tagNaviInfo ret = GetNavibackupTip();//读取 navibackuptip.obdarex
                    if (!string.IsNullOrEmpty(ret.SN))
                    {
                        return ret.SN;
                    }
                    // GetSysInfo may itself copy deviceID into an empty NaviDevice.SN before this
                    // test runs.
                    SysInfo sysinfoParam = GetSysInfo();
                    if (!string.IsNullOrEmpty(sysinfoParam.deviceID))
                    {
                        // A deviceID of "UNKN0WN" makes GetSN return "" at this point, so the ASN
                        // fallback below is not tried for it.
                        if (sysinfoParam.deviceID == "UNKN0WN")
                            sysinfoParam.deviceID = "";
                        return sysinfoParam.deviceID;
                    }


                    //处理1041007以前的导航版本
                    List<string> lstVer;
                    // lstVer receives the distinct program versions found in DLL files directly
                    // inside NaviPath. The count is 0 if the folder has none or the scan throws.
                    int verCount = GetAppVer(out lstVer);
                    // The ASN fallback needs GetMapVer and GetASN to have run first. With an empty
                    // MapVersion or ASN it is skipped.
                    if (verCount > 0 && NaviDevice.MapVersion != "" && NaviDevice.ASN != "")
                    {
                        // Versions are tried in the order GetAppVer found them, which is the order
                        // Directory.GetFiles returned the DLLs.
                        foreach (var sourceVer in lstVer)
                        {
                            string snForAsn = "";
                            string verForAsn = "";

                            // Only snForAsn decides the outcome. The returned flag and verForAsn
                            // are not used on this path.
                            bool ret1 = getSNForASN(sourceVer, NaviDevice.ASN, out snForAsn, out verForAsn);
                            // A result shorter than 4 characters is treated as no serial number,
                            // and the next version is tried.
                            if (snForAsn != null && snForAsn.Length >= 4)
                            {
                                // The mapped serial number goes into the cache only when
                                // NaviDevice.SN is still empty. The value returned below is always
                                // snForAsn itself.
                                if (string.IsNullOrEmpty(NaviDevice.SN))
                                    NaviDevice.SN = snForAsn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";

                                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("NavioneCheck.cs getSN() ", "读取配置文件 SN " + NaviDevice.SN);
                                // The log records the cached SN, while the caller receives
                                // snForAsn. The two can differ when the cache already held a
                                // value.
                                return snForAsn;
                            }
                        }
                        // If no version mapped to a serial number, this returns "" at once without
                        // falling through.
                        return "";
                    }
                }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
            // Also reached when verCount is 0 or MapVersion or ASN is empty, because control falls
            // out of the block without returning.
            return "";
        }

        /// <summary>
        /// 获取地图版本
        /// </summary>
        public override string GetMapVer()
        {
            // Works in three steps. It unpacks a map description file from data1.ndz when needed,
            // then tries manifest.obdarex through the native reader, then tries navimap.obdarex
            // when the first source gave nothing. The first source that yields text wins.
            try
            {
                // Despite its name, strASN holds the map version being built here. It stays ""
                // until one of the sources yields text.
                string strASN = "";
                    //处理壳里压缩的数据文件.
                    ZipData1ForMapFile();
                // ZipData1ForMapFile has just run, so this file may have been extracted from
                // data1.ndz a moment ago.
                string mainifestFile = Path.Combine(NaviDevice.NaviPath, "manifest.obdarex");
                // strASN is still "" at this point, so only whether the manifest file exists
                // decides this branch.
                if(strASN==""&&File.Exists(mainifestFile))
                {
                    // The native LoadConfig.GetManifest takes the path as UTF-16 bytes and writes
                    // its answer into the 256-byte asndata buffer. Its returned length is not
                    // used.
                    byte[] pathdata = System.Text.Encoding.Unicode.GetBytes(mainifestFile);
                    byte[] asndata = new byte[256];
                    // The native reader fills a 256-byte buffer with UTF-16 text, so it holds at
                    // most 128 characters. Trailing NUL characters are removed from strValue, so
                    // the length test below counts real text.
                    long len = Fenrizo.Base.FileOperation.ParaInfo.LoadConfig.GetManifest(pathdata, asndata);
                    string strValue = System.Text.Encoding.Unicode.GetString(asndata).TrimEnd('\0');
                    // Under 16 characters the Substring calls would throw, so a short value gives
                    // no map version and the navimap.obdarex fallback is tried.
                    if (strValue.Length >= 16)
                    {
                        // allMapVersion keeps the whole manifest text, with inner NUL characters
                        // turned into spaces. MapVersion later receives only the seven-character
                        // cut.
                        NaviDevice.allMapVersion = strValue.Replace('\0', ' ').Trim(); 
                        // The 16-character map version is shortened to seven characters:
                        // characters 0-2, then 7, then 8-10. For example "ABCDEFGHIJKLMNOP" gives
                        // "ABCHIJK". The same cut is used for navimap.obdarex, so both sources yield
                        // the same shape.
                        strASN = strValue.Substring(0, 3)
                            + strValue.Substring(7, 1)
                            + strValue.Substring(8, 3);
                    }
                    else
                        strASN = "";
                }
                //1-1 新增的计算mapversion的方法
                string strFile = Path.Combine(NaviDevice.NaviPath, "navimap.obdarex");

                // Only read when manifest.obdarex gave nothing. manifest.obdarex takes precedence over
                // navimap.obdarex.
                if (strASN == "" && File.Exists(strFile))
                {
                    // The file is opened read-only and read whole into memory, since the version
                    // sits at a fixed offset within it.
                    FileStream fm_file2 = new FileStream(strFile, FileMode.Open, FileAccess.Read);
                    BinaryReader br_file2 = new BinaryReader(fm_file2);

                    // The cast to int limits this read to files under 2 GB, the same limit that
                    // ReadFile has.
                    byte[] data = br_file2.ReadBytes((int)fm_file2.Length);
                    // The version field is 16 bytes long, the same length that the seven-character
                    // cut below expects.
                    byte[] asndata = new byte[16];
                    // Returning here leaves fm_file2 open and NaviDevice.MapVersion untouched.
                    if (data.Length < 16)
                        return strASN;
                    // The 16 version bytes are taken from offset 192. A file of 16 to 207 bytes
                    // passes the length test above but throws here, and the catch then returns an
                    // empty version.
                    Array.Copy(data, 192, asndata, 0, 16);
                    // Decoded with the system default code page, so the number of characters
                    // depends on the machine's locale settings.
                    strASN = System.Text.Encoding.Default.GetString(asndata);
                    fm_file2.Close();
                    // Default-encoding decoding can return fewer than 16 characters when multibyte
                    // characters are present. In that case the full text is stored uncut as the
                    // version.
                    if (strASN.Length == 16)
                    {
                        // allMapVersion is only set when the decoded text is exactly 16 characters
                        // long, the same condition that guards the cut.
                        NaviDevice.allMapVersion = strASN;
                        strASN = strASN.Substring(0, 3)
                            + strASN.Substring(7, 1)
                            + strASN.Substring(8, 3);
                    }
                }


                // Stored even when empty, so when neither file exists an earlier MapVersion is
                // cleared. An exception returns "" and leaves MapVersion as it was.
                NaviDevice.MapVersion = strASN;

                FileLog.WriteLog("NavioneCheck.cs getMapVer ",
                                    "读取配置文件 getMapVer " + NaviDevice.MapVersion);

                return strASN;
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return "";
            }
        }

        public override string GetASN()
        {
            try
            {
                // Stays "" when Naviasn.obdarex is missing or cannot be read, and that empty value
                // is then stored in NaviDevice.ASN.
                string strASN = "";

                byte[] data;
                // The same path that getASNPath returns. ScanBaseFile also treats this file as a
                // folder marker.
                string strFile = Path.Combine(NaviDevice.NaviPath, "Naviasn.obdarex");

                if (File.Exists(strFile))
                {
                    if (ReadFile(strFile, out data))
                    {
                        // Naviasn.obdarex starts with a 54-byte header whose asnlen field gives the
                        // length of the ASN text that follows it.
                        byte[] newData = new byte[54];
                        int count = 0;
                        AsnInfo asninfo = new AsnInfo();
                        // A file shorter than the header returns "" at once and does not update
                        // NaviDevice.ASN.
                        if (data.Length < 54)
                            return "";
                        // count is always 0, so the header is always the first 54 bytes of the
                        // file.
                        Array.Copy(data, count, newData, 0, 54);
                        // AsnInfo.GetStruct lays the 54 header bytes out as a struct. Only its
                        // asnlen field is used here.
                        asninfo = asninfo.GetStruct(newData);
                        // The text buffer is sized by asnlen. An asnlen of 0 gives an empty ASN.
                        newData = new byte[asninfo.asnlen];
                        // This only checks asnlen against the whole file length, not against 54 +
                        // asnlen. A file shorter than 54 + asnlen makes the copy throw, and the
                        // catch returns "".
                        if (data.Length < asninfo.asnlen)
                            return "";
                        Array.Copy(data, 54, newData, 0, asninfo.asnlen);
                        // Decoded with the system default code page, like the map version in
                        // GetMapVer.
                        strASN = System.Text.Encoding.Default.GetString(newData);
                    }
                }

                // NUL padding is turned into spaces and trimmed, so a fixed-width field yields
                // just its text.
                strASN = strASN.Replace('\0', ' ').Trim();

                // GetSN and GetAppVer read this field. An empty ASN turns off their ASN lookup
                // paths.
                NaviDevice.ASN = strASN;

                FileLog.WriteLog("NavioneCheck.cs getASN ",
                                    "读取配置文件 getASN " + NaviDevice.ASN);

                return strASN;
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return "";
            }
        }

        /// <summary>
        ///  处理数据文件被压缩了,分析数据版本需要不压缩.
        /// </summary>
        private void ZipData1ForMapFile()
        {
            try
            { //分析版本时需要先解压缩数据文件, 目的是为了获取数据文件的版本
                // Without a NaviPath there is no folder to look in or extract into, so the method
                // returns without doing anything.
                string mapDataPath = NaviDevice.NaviPath;
                if (string.IsNullOrEmpty(mapDataPath))
                    return; 
                // The archive is read only when it sits directly inside NaviPath.
                string strData1NdzFile = Path.Combine(NaviDevice.NaviPath, "data1.ndz");
                if (File.Exists(strData1NdzFile))
                {
                    // Either of these files is enough to block extraction. The test checks that
                    // neither exists.
                    string f1 = Path.Combine(NaviDevice.NaviPath, "manifest.obdarex");
                    string f2 = Path.Combine(NaviDevice.NaviPath, "navimap.obdarex");

                    // The archive is only unpacked when neither file exists yet. An existing copy
                    // is never overwritten.
                    if (!File.Exists(f1) && !File.Exists(f2))
                    {

                        //读取data1.ndz文件 //解压只针对需求的两个文件.
                        ZipInputStream zipInputStream = new ZipInputStream(File.OpenRead(strData1NdzFile));
                        ZipEntry zipEntry;
                        // Entries are read in archive order, and GetNextEntry returns null after
                        // the last one.
                        while ((zipEntry = zipInputStream.GetNextEntry()) != null)
                        {
                            // GetFileName drops any folder part of the entry name. A folder entry
                            // ends with a separator, so it gives "" and is skipped by the next
                            // test.
                            string name = Path.GetFileName(zipEntry.Name);
                            // Each entry name is written to the console as it is read, which has
                            // no effect on the result.
                            Console.WriteLine(name);
                            if (name != "")
                                if (name == "manifest.obdarex" || name == "navimap.obdarex")
                                {
                                    // The extracted file is written into NaviPath under its bare
                                    // file name, so any folders stored in the archive entry are
                                    // dropped.
                                    name = mapDataPath + "\\" + name;
                                    // The target file is created, or emptied if it exists, before
                                    // any data is read.
                                    FileStream myOutFile = File.Create(name);
                                    // Only one Read of at most 10240 bytes is made. A larger entry
                                    // is written truncated, since a stream read may also return
                                    // fewer bytes than asked for.
                                    int size = 2048 * 5;
                                    byte[] data = new byte[size];
                                    // size is set to the number of bytes that this Read actually
                                    // returned, so only those bytes are written.
                                    size = zipInputStream.Read(data, 0, size);
                                    myOutFile.Write(data, 0, size);
                                    myOutFile.Close();
                                    // The loop stops after the first matching entry. Only one of
                                    // manifest.obdarex and navimap.obdarex is ever extracted per call.
                                    break;
                                }
                        }
                        // Closing the zip stream here also releases the archive file opened by
                        // File.OpenRead.
                        zipInputStream.Close();
                    }
                }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
        }

        public override string GetAppVer()
        {
            // Builds "program version-map version" text. It stays "" when no program version is
            // found or an exception occurs.
            string strVer = "";
            try
            {
                List<string> vers = new List<string>();                

                // The overload scans NaviPath for DLL program versions and returns how many
                // distinct ones it found.
                int count = GetAppVer(out vers);

                // With no program version, the result is "" and NaviDevice.Ver is left unchanged.
                if (count == 0)
                {
                    strVer = "";
                }
                else if (count == 1)
                {
                    //10-30 add 多个地图ver对应
                    strVer = vers[0] + "-" + NaviDevice.MapVersion;
                }
                else if (count > 1)
                {
                    //1041007之前的.
                    string asn = "";
                    // With an empty MapVersion the ASN lookup is skipped, asn stays "", and the
                    // first found version is used below.
                    if (NaviDevice.MapVersion != "")
                    {
                        foreach (var sourceVer in vers)
                        {
                            string snForAsn = "";
                            string verForAsn = "";

                            // Uses NaviDevice.ASN, so GetASN must have run first for the lookup to
                            // have an ASN to match.
                            bool ret = getSNForASN(sourceVer, NaviDevice.ASN, out snForAsn, out verForAsn);
                            // The first version that maps to a serial number sets the ASN version.
                            // The other versions are not checked.
                            if (snForAsn != null && snForAsn.Length >= 4)
                            {
                                if (string.IsNullOrEmpty(NaviDevice.SN))
                                    NaviDevice.SN = snForAsn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";

                                // Only a mapped version of at least 19 characters is used. Its
                                // first 11 characters, the length of an app version such as
                                // "A1234-B5678", become asn.
                                if (verForAsn.Length >= 19)
                                {
                                    // For example, a mapped version starting "A1234-B5678" gives
                                    // asn "A1234-B5678", the same shape as the versions that
                                    // GetAppVer(out) accepts.
                                    asn = verForAsn.Substring(0, 11);
                                }
                                break;
                            }
                        }

                        // asn is either "" or exactly 11 characters here, so this test means that
                        // a mapped version was found.
                        if (asn.Length == 11)
                        {
                            //10-30 add 多个地图ver对应
                            foreach (var tmp in vers)
                            {
                                string subtmp = "";
                                // Versions shorter than 5 characters keep subtmp as "", which
                                // never equals the five-character prefix of asn.
                                if (tmp.Length >= 5)
                                    subtmp = tmp.Substring(0, 5);
                                // This compares the first 5 characters, such as "A1234", to
                                // confirm that asn belongs to one of the found program versions.
                                // The result is the same as the unconditional assignment below.
                                if (asn.Substring(0, 5) == subtmp)
                                {
                                    NaviDevice.Ver = asn + "-" + NaviDevice.MapVersion;
                                    strVer = asn + "-" + NaviDevice.MapVersion;
                                }
                            }

                        }
                    }

                    //版本信息替换asn
                    if (asn != "")
                    {
                        // For example, asn "A1234-B5678" and MapVersion "ABCHIJK" give
                        // "A1234-B5678-ABCHIJK".
                        NaviDevice.Ver = asn + "-" + NaviDevice.MapVersion;
                        strVer = asn + "-" + NaviDevice.MapVersion;
                    }
                    else
                    {
                        // When no ASN match is found, the first DLL version in directory order is
                        // used.
                        NaviDevice.Ver = vers[0] + "-" + NaviDevice.MapVersion;
                        // vers holds at least two entries in this branch, so vers[0] is always
                        // present.
                        strVer = vers[0] + "-" + NaviDevice.MapVersion;
                    }
                }
               
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                strVer = "";
            }
            // The log line is written on every path, including after an exception, when strVer is
            // "".
            FileLog.WriteLog("NavioneCheck.cs getAppVer ",
                                    "读取配置文件 getAppVer " + strVer);
            return strVer;
        }

        public override int GetAppVer(out List<string> appvers)
        {   
            // appvers is assigned before the try, so callers get an empty list rather than null
            // even when the scan throws.
            appvers = new List<string>();

            try
            {      
                // The hash table holds the trimmed versions already added, so each distinct
                // version is listed once. The match is case-sensitive.
                Hashtable hashTable = new Hashtable();              
                // Only files directly inside NaviPath are scanned, not those in its subfolders. An
                // empty NaviPath throws, and the method then returns 0.
                string[] fileNames = Directory.GetFiles(NaviDevice.NaviPath);
                if (fileNames != null && fileNames.Length > 0)
                {
                    foreach (string fileName in fileNames)                    
                    {                        
                        string name = Path.GetFileName(fileName);
                        // Only files ending in "dll" with names longer than 4 characters are read.
                        // Each one is read whole into memory.
                        if (name.Length > 4 && name.Substring(name.Length - 3, 3).ToLower() == "dll")
                        {
                            byte[] data;

                            if (ReadFile(fileName, out data))
                            {
                                // getAppVer pulls the version text out of the DLL's bytes. Files
                                // that yield null or fewer than 11 characters are skipped.
                                string strVer = getAppVer(data);
                                if (strVer != null && strVer.Length >= 11)
                                {
                                    //是否为品牌版本

                                    // 字符串是否匹配正则表达式
                                    if (System.Text.RegularExpressions.Regex.IsMatch(strVer.Trim(),
                                        "[A-Z]\\d{4}\\-[A-Z][0-9A-Z]{4}"))
                                    {
                                        //判断是否有相同的ver加入
                                        if (hashTable[strVer.Trim()] == null)
                                        {
                                            // IsMatch is not anchored, so the whole trimmed text
                                            // is stored as long as the pattern appears somewhere
                                            // in it. "A1234-B5678" matches: a capital letter, four
                                            // digits, a hyphen, a capital letter, then four
                                            // capitals or digits.
                                            appvers.Add(strVer.Trim());
                                            hashTable.Add(strVer.Trim(), strVer.Trim());
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // The count equals the number of distinct versions that were added, and it is 0 if
                // no DLL matched.
                return appvers.Count;
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return 0;
            }            
        }


        public override string GetConFile()
        {
            // Searches from NaviPath. An empty NaviPath gives "" through the check in the
            // overload.
            return GetConFile(NaviDevice.NaviPath);
        }
        
        public override string GetConFile(string path)
        {
            try 
	        {
                // Stops the recursion from reaching a folder with an empty or null path.
                if (string.IsNullOrEmpty(path))
                    return "";
                // Created before the file test, but only used to list subfolders after that test
                // fails.
                DirectoryInfo DirectoryInfo = new DirectoryInfo(path);

                // NaviConfig.dll is checked in the folder itself before any subfolder, so the
                // shallowest match is returned, searching depth-first.
                if (File.Exists(Path.Combine(path, "NaviConfig.dll")))
                {
                    // Returns the full path of the DLL, not the folder that holds it.
                    return Path.Combine(path, "NaviConfig.dll");
                }
                 
                if (DirectoryInfo.Exists)
                {
                    // Subfolders are visited in the order GetDirectories returns them, and the
                    // first one that holds a match anywhere below it wins.
                    DirectoryInfo[] direct = DirectoryInfo.GetDirectories();
                    foreach (DirectoryInfo dir in direct)
                    {
                        if (dir.Exists)
                        {
                            // The recursion has no depth limit and walks the whole tree below path
                            // until it finds a match.
                            string strConfigDll = GetConFile(dir.FullName);
                            if (strConfigDll != "")
                                return strConfigDll;
                        }
                    }
                }
	        }
	        catch (Exception ex)
	        {
                FileLog.SaveLog(ex);
	        }
            // An exception in one subfolder is logged inside that subfolder's own call, which
            // returns "", so the search goes on with the next sibling.
            return "";
        }


        public override bool GetParamsPath()
        {
            // Starts the search at NaviPath. An empty NaviPath returns false through the overload.
            return GetParamsPath(NaviDevice.NaviPath);
        }
        public override bool GetParamsPath(string path)
        {
            try
            {
              // Stops the recursion from reaching a folder with an empty or null path.
              if (string.IsNullOrEmpty(path))
                    return false;
                DirectoryInfo DirectoryInfo = new DirectoryInfo(path);
                           
                // Only this folder's own files are matched here. Subfolders are searched below
                // only if the set of four is not yet complete.
                FileInfo[] filesInfo = DirectoryInfo.GetFiles();
                foreach (FileInfo fileInfo in filesInfo)
                {
                    // Names are compared case-insensitively. When a folder holds more than one
                    // name from a list, such as the three AddFile names, the last one in directory
                    // order wins.
                    foreach (string strFileName in m_lstHisTrack)
                    {
                        if (fileInfo.Name.ToLower() == strFileName.ToLower())
                        {
                            NaviDevice.NaviPathInfo.HisTrackFile = fileInfo.FullName;
                        }
                    }

                    foreach (string strFileName in m_lstAdd)
                    {
                        if (fileInfo.Name.ToLower() == strFileName.ToLower())
                        {
                            NaviDevice.NaviPathInfo.AddFile = fileInfo.FullName;
                        }
                    }

                    foreach (string strFileName in m_lstCustomCameras)
                    {
                        if (fileInfo.Name.ToLower() == strFileName.ToLower())
                        {
                            NaviDevice.NaviPathInfo.CustomCameraFile = fileInfo.FullName;
                        }
                    }

                    foreach (string strFileName in m_lstRPParams)
                    {
                        if (fileInfo.Name.ToLower() == strFileName.ToLower())
                        {
                            NaviDevice.NaviPathInfo.RPParamsFile = fileInfo.FullName; 
                        }
                    }
                } 

                // The parameter folder counts as found only when all four file kinds were seen in
                // this folder, or were already set from an earlier call.
                if (NaviDevice.NaviPathInfo.RPParamsFile != ""
                    && NaviDevice.NaviPathInfo.CustomCameraFile != ""
                    && NaviDevice.NaviPathInfo.AddFile != ""
                    && NaviDevice.NaviPathInfo.HisTrackFile != "")
                {
                    // AppPath and DataPath are set to NaviPath, not to the folder where the files
                    // were found. ParasPath is the folder of AddFile.
                    NaviDevice.NaviPathInfo.AppPath = NaviDevice.NaviPath;
                    NaviDevice.NaviPathInfo.DataPath = NaviDevice.NaviPath;
                    
                    NaviDevice.NaviPathInfo.ParasPath =
                            Path.GetDirectoryName(NaviDevice.NaviPathInfo.AddFile);
                    return true;
                }

                // A subfolder search sees the fields its parent already filled. The four files may
                // therefore be spread over a folder and its descendants, and ParasPath is then
                // wherever AddFile was last set.
                DirectoryInfo[] direct = DirectoryInfo.GetDirectories();
                foreach (DirectoryInfo dir in direct)
                {
                    if (GetParamsPath(dir.FullName))
                        return true;
                }
                 
                // On false, any fields filled during the search stay in NaviPathInfo.
                return false;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        public override SysCFGInfo GetSYSCFG()
        {
            byte[] data;
            string fileSysInfo;
            try
            {
                // m_sysInfoFile comes from the base class. It is the same file that GetSysInfo
                // reads, and getSYSCFG parses it in a different way.
                fileSysInfo = Path.Combine(NaviDevice.NaviPath, m_sysInfoFile);
                if (File.Exists(fileSysInfo))
                    if (ReadFile(fileSysInfo, out data))
                        return getSYSCFG(data);
            }             
            catch (System.Exception e) 
            {
                FileLog.SaveLog(e); 
            }
            // A missing file, a failed read or an exception all give a default SysCFGInfo rather
            // than null.
            return new SysCFGInfo();             
        }

        public override SysInfo GetSysInfo()
        {
            byte[] data;
            string fileSysInfo;
            try
            {
                // Reads the same file as GetSYSCFG but parses it with getsysInfo.
                fileSysInfo = Path.Combine(NaviDevice.NaviPath, m_sysInfoFile);
                if (File.Exists(fileSysInfo))
                    if (ReadFile(fileSysInfo, out data))
                    {
                        SysInfo sysinfoParam = getsysInfo(data);
                        // The sys info deviceID only fills an empty SN and never replaces one
                        // already found.
                        if (sysinfoParam.deviceID!="" && NaviDevice.SN=="")
                            NaviDevice.SN = sysinfoParam.deviceID;
                        return sysinfoParam;
                    }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
            // The default SysInfo returned here leaves NaviDevice.SN untouched.
            return new SysInfo();

        }

        public override UpdateinfoParam GetUpdateInfo()
        {
            try
            {
                byte[] data;
                // ReadFile returns false for a missing file, which gives null with nothing copied
                // into NaviDevice.
                if (ReadFile(Path.Combine(NaviDevice.NaviPath, CostNaviUpdateInfo), out data))
                {
                    UpdateinfoParam updateinfo = new UpdateinfoParam();
                    // Read parses the bytes. When parsing fails, null is returned and NaviDevice
                    // is not changed.
                    if (updateinfo.Read(data))
                    {
                        // SetNaviDeviceInfo copies the parsed values into NaviDevice before the
                        // object is returned, so callers that only want the object still update
                        // the device.
                        SetNaviDeviceInfo(NaviDevice, updateinfo);
                        return updateinfo;
                    }
                    else
                        return null;
                }
                else
                    return null;
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return null;
            }
        }

        public override UpdateinfoParamK530 GetByUpdateInfoK530()
        {
            // This reader has no K530 update info to offer and always returns null.
            return null;
        }

        /// <summary>
        /// 获取导航版本以及设备序列号信息
        /// </summary>
        public override bool GetByUpdateInfo()
        {
            try
            {
                byte[] data;
                // Follows the same steps as GetUpdateInfo, including copying the values into
                // NaviDevice, but reports only whether parsing succeeded.
                if (ReadFile(Path.Combine(NaviDevice.NaviPath, CostNaviUpdateInfo), out data))
                {
                    UpdateinfoParam updateinfo = new UpdateinfoParam();
                    if (updateinfo.Read(data))
                    {
                        SetNaviDeviceInfo(NaviDevice, updateinfo);
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;

            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return false;
            }

        }

        /// <summary>
        /// 获取设备UUID(兼容以前的设备)
        /// </summary>
        public string GetUUID()
        {
            try
            {
                // NaviPath is used as the reference point, and UIID.OBDAREX is looked for one
                // folder above it.
                string path = NaviDevice.NaviPath;
                // Splitting on backslash gives "E:", "Navi", "" for "E:\Navi\" and "E:", "Navi"
                // for "E:\Navi". That is why the two loops below stop two parts short and one part
                // short.
                string[] paths = path.Split(new char[] { '\\' });
                //带\\结尾\\XXX,不带\\结尾XXX
                string driver = "";
                // This builds the parent of the navi folder, with a trailing backslash. "E:\Navi\"
                // and "E:\Navi" both give "E:\", where UIID.OBDAREX is looked for. An empty NaviPath
                // throws here and returns "".
                if (NaviDevice.NaviPath.Substring(NaviDevice.NaviPath.Length - 1, 1) == "\\")
                {
                    for (int i = 0; i < paths.Length - 2; i++)
                    {
                        driver = driver + paths[i] + "\\";
                    }

                }
                else
                {
                    for (int i = 0; i < paths.Length - 1; i++)
                    {
                        driver = driver + paths[i] + "\\";
                    }
                }

                // Looks only in that parent folder. Other folders are not searched.
                if (File.Exists(driver + KLDPNDFile))
                {
                    // When CLDDES.Read succeeds, its sn field is taken as the serial number.
                    if (CLDDES.Read(driver + KLDPNDFile))
                    {
                        // IsGALNOTEC is set only when the file both exists and reads successfully.
                        NaviDevice.IsGALNOTEC = true;
                        NaviDevice.SN = CLDDES.sn;
                        // Both spellings, with a zero and with a letter O, are cleared so that
                        // either counts as no serial number.
                        if (NaviDevice.SN == "UNKN0WN" ||
                            NaviDevice.SN == "UNKNOWN")
                            NaviDevice.SN = "";

                        Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("NavioneCheck.cs GetUUID ", "读取配置文件 GetUUID " + NaviDevice.SN);
                        return NaviDevice.SN;
                    }
                }
                // A missing or unreadable file returns "" and leaves NaviDevice.SN unchanged.
                return "";
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return "";
            }
        }

        /// <summary>
        /// 初始化程序特征及参数文件列表
        /// </summary>
        public override void Inits()
        {
            // Base initialisation runs on every call, before the early return, so the base class
            // state is always refreshed.
            base.Inits();
            // A non-empty map check list marks the lists as already filled, so a second call does
            // not append duplicate entries.
            if (m_lstMapCheck.Count > 0)
                return;

            // The only map check is an empty set. The i > 0 test in ScanPath therefore never
            // passes, and data paths are never found that way.
            m_lstMapCheck.Add(new string[0]);

            // Each entry lists the files that must all be present in one folder for it to count as
            // the program folder. Order matters because the first full match wins.
            m_lstAppCheck.Add(new string[] { "galnotec.dll", "galnotec.exe" });
            // Entries are checked in list order, and a folder can contain the files of more than
            // one set. The earlier set then decides the match, although the outcome, AppPath set
            // to the folder, is the same for any set.
            m_lstAppCheck.Add(new string[] { "NaviOne.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N1.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "NaviOne(tts).dll", "NaviOne(tts).exe" });
            m_lstAppCheck.Add(new string[] { "N3.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "navigation.dll", "navigation.exe" });
            m_lstAppCheck.Add(new string[] { "MioMap.dll", "MioMap.exe" });
            m_lstAppCheck.Add(new string[] { "startup.dll", "startup.exe" });
            m_lstAppCheck.Add(new string[] { "N5D010G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D011G011.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D005G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D001G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_16B.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_24B.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N6.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "audiogps.dll", "audiogps.exe" });
            m_lstAppCheck.Add(new string[] { "N516BIT.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N532BIT.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "MobileNavigator.dll", "MobileNavigator.exe" });
            m_lstAppCheck.Add(new string[] { "Navi.dll", "Navi.exe" });
            m_lstAppCheck.Add(new string[] { "N5COLOR_16.dll", "N5COLOR_16.exe" });
            m_lstAppCheck.Add(new string[] { "N5COLOR_32.dll", "N5COLOR_32.exe" });
            m_lstAppCheck.Add(new string[] { "N2.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "WP_NAVI.dll", "WP_NAVI.exe" });
            m_lstAppCheck.Add(new string[] { "N5D004G008.dll", "N5D004G008.exe" });
            m_lstAppCheck.Add(new string[] { "Fenrizo.dll", "Fenrizo.exe" });
            m_lstAppCheck.Add(new string[] { "RtNavi.dll", "RtNavi.exe" });
            m_lstAppCheck.Add(new string[] { "N5D019G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D003G005.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "gps.dll", "gps.exe" });
            m_lstAppCheck.Add(new string[] { "NV400x234.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "NV480x234.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "NV800x480.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "NV400x234.dll", "NV400x234.exe" });
            m_lstAppCheck.Add(new string[] { "NV480x234.dll", "NV480x234.exe" });
            m_lstAppCheck.Add(new string[] { "NV800x480.dll", "NV800x480.exe" });
            m_lstAppCheck.Add(new string[] { "NV480x272.dll", "NV480x272.exe" });
            m_lstAppCheck.Add(new string[] { "StartUp.dll", "StartUp.exe" });
            m_lstAppCheck.Add(new string[] { "NV3.dll", "NV3.exe" });
            m_lstAppCheck.Add(new string[] { "NV1.dll", "NV1.exe" });
            m_lstAppCheck.Add(new string[] { "NV2.dll", "NV2.exe" });
            m_lstAppCheck.Add(new string[] { "Navigator.dll", "Navigator.exe" });
            m_lstAppCheck.Add(new string[] { "GPS导航.dll", "GPS导航.exe" });
            m_lstAppCheck.Add(new string[] { "Standard.dll", "Standard.exe" });
            m_lstAppCheck.Add(new string[] { "Special.dll", "Special.exe" });
            m_lstAppCheck.Add(new string[] { "SmartGuider.dll", "SmartGuider.exe" });
            m_lstAppCheck.Add(new string[] { "guider.dll", "guider.exe" });
            // This is a single-file entry, so a folder containing just this file matches.
            m_lstAppCheck.Add(new string[] { "navione_shell" });
            m_lstAppCheck.Add(new string[] { "N5D003G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D024G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D024G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D025G009.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_2066.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_FTHG.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_6410.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_6450.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_8268_6035.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_D005G025.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_DV8919.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_G233.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D001G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G006.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D001G004.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G019.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G019.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D001G004.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D006G003.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D017G018.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D018G001.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D018G002.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D020G021.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D021G022.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D023G023.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D06G03.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D2450.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D2451.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D026G009.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5JMR_T10.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5JMR_T9.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "YFMap.dll", "YFMap.exe" });
            m_lstAppCheck.Add(new string[] { "YFMap.dll", "YFMap.exe" });
            m_lstAppCheck.Add(new string[] { "TOYOTA.dll", "TOYOTA.exe" });
            m_lstAppCheck.Add(new string[] { "NaviOneShell.dll", "NaviOneShell.exe" });
            m_lstAppCheck.Add(new string[] { "N5_ZD8915.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_ZD8919.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "wince_gps.dll", "wince_gps.exe" });
            m_lstAppCheck.Add(new string[] { "YFMap.dll", "YFMap.exe" });
            m_lstAppCheck.Add(new string[] { "Rousen.dll", "Rousen.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G0060.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "NaviOne800x480.dll", "NaviOne800x480.exe" });
            m_lstAppCheck.Add(new string[] { "Benz.dll", "Benz.exe" });
            m_lstAppCheck.Add(new string[] { "N5_A5.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5_KS800.dll", "NaviOne.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G001.dll", "N5D002G001.exe" });
            m_lstAppCheck.Add(new string[] { "N5D002G002.dll", "N5D002G002.exe" });

            // These are the names GetParamsPath matches, case-insensitively. Any one of the three
            // address file names is enough to fill AddFile.
            m_lstAdd.Add("AddrParams.obdarex");
            m_lstAdd.Add("ADDRBOOK.CFG");
            m_lstAdd.Add("AddrBooks.obdarex");
            // The track, camera and route parameter kinds each accept just one file name.
            m_lstHisTrack.Add("HisTrackParams.obdarex");
            m_lstCustomCameras.Add("CustomCamera.obdarex");
            m_lstRPParams.Add("RPParams.obdarex");
        }

        #region 私有方法

        /// <summary>
        /// 基类中扫描的地图区域
        /// </summary>
        /// <param name="path"></param>
        public override string ScanBaseFile(string path)
        {
            try
            {
                // A KLDDHZS folder is skipped entirely and not treated as a unit folder.
                if (GarsaVex.NaviOneDetector.NaviDetectUtil.IsKLDDHZS(path, "KLDDHZS"))  //增加了容错性
                    return "";
                // First candidate: UIID.OBDAREX inside the scanned folder itself.
                string uid = Path.Combine(path, KLDPNDFile);
                // Second candidate: UIID.OBDAREX in the drive root. "E:\a\b" gives the root "E:\",
                // so the file is found from any depth on that drive.
                string uiid = Path.Combine(Path.GetPathRoot(path), KLDPNDFile);
                // When UIID.OBDAREX is present, the result is always "<drive root>\Navione", which is
                // created if missing, whatever path was scanned.
                if (File.Exists(uid)|| File.Exists(uiid))
                {
                    // Because the result is fixed to the root's Navione folder, ScanPath then uses
                    // that folder as NaviPath rather than the folder it was scanning.
                    string targetPath = Path.Combine(Path.GetPathRoot(path), "Navione");
                    NaviDevice.IsGALNOTEC = true;                    
                    if ( !Directory.Exists(targetPath))
                        Directory.CreateDirectory(targetPath);

                    return targetPath;
                }
                // Without UIID.OBDAREX, the folder itself counts as the navigation folder if it
                // holds any one of these three files, tested in this order.
                if (File.Exists(Path.Combine(path, CostNavibackuptip)))
                {
                    return path;
                } 

                if (File.Exists(Path.Combine(path, CostNaviUpdateInfo)))
                {
                    return path;
                } 

                if (File.Exists(Path.Combine(path, "Naviasn.obdarex")))
                {
                    return path;
                }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
            // "" means this folder is not a base folder, and ScanPath then goes on to check the
            // program file sets.
            return "";
        }

        /// <summary>
        /// 扫描地图路径根路径为Path
        /// </summary>
        /// <param name="path"></param>
        public override string ScanPath(string path)
        {
            try
            {
                // A missing path ends this branch of the search without logging anything.
                if (!Directory.Exists(path))
                    return "";
                DirectoryInfo DirectoryInfo = new DirectoryInfo(path);

                bool bIsFind = false;
                int count = 0;

                // 1. 是否是基础文件路径
                string strBaseFile = ScanBaseFile(path);
                // A base-file hit ends the whole scan. NaviPath becomes the ScanBaseFile result,
                // which may be the root's Navione folder rather than path.
                if (!string.IsNullOrEmpty(strBaseFile))
                {
                    NaviDevice.NaviPath = strBaseFile;
                    return strBaseFile;
                }

                // Inits is called lazily so the check lists are filled before the program scan.
                if (m_lstMapCheck.Count < 1)
                    Inits();
                // Only this folder's own files are compared with the program sets.
                string[] files = Directory.GetFiles(path);

                // 2. 是否是程序路径
                foreach (var appCheck in m_lstAppCheck)
                {
                    // count is reset for each set, so matches from different sets never add up.
                    count = 0;
                    foreach (string fileName in files)
                    {
                        foreach (string strFileName in appCheck)
                        {
                            // For example, a folder holding "nv1.DLL" and "NV1.exe" gives count 2
                            // for the set { "NV1.dll", "NV1.exe" }, which equals the set's length,
                            // so the set matches.
                            if (Path.GetFileName(fileName).ToLower() == strFileName.ToLower())
                            {
                                count++;
                                break;
                            }
                        }
                    }
                    // count > 0 keeps an empty entry from matching every folder. Each entry's file
                    // names are counted once per present file.
                    if (count > 0 && count == appCheck.Length)
                    {
                        bIsFind = true;
                        // AppPath is recorded here, but NaviPath is not set. If no map set
                        // matches, the scan still goes on into subfolders.
                        NaviDevice.NaviPathInfo.AppPath = path;
                        break;
                    }
                }

                //3. 读data 是否是地图路径
                if (bIsFind)
                {
                    // i counts, for one map set, how many of the folder's files match a name in
                    // that set.
                    int i = 0;
                    foreach (var mapCheck in m_lstMapCheck)
                    {
                        i = 0;
                        // The file list is read again for each map set instead of reusing the
                        // files array.
                        FileInfo[] filesInfo = DirectoryInfo.GetFiles();
                        foreach (FileInfo fileInfo in filesInfo)
                        {
                            foreach (string strFile in mapCheck)
                            {
                                if (fileInfo.Name.ToLower() == strFile.ToLower())
                                {
                                    i++;
                                    break;
                                }
                            }
                        }
                        if (i > 0 && i == mapCheck.Length)
                        {
                            // This path is returned as the result, but unlike the base-file case
                            // NaviPath is not set here.
                            NaviDevice.NaviPathInfo.DataPath = path;
                            return path;
                        }
                    }
                }
                string[] direct = Directory.GetDirectories(path);
                if (direct != null && direct.Length > 0)
                {
                    // Folders are sorted and then walked from last to first, so higher-sorting
                    // names are searched first.
                    Array.Sort(direct);

                    // Walking from the end of the sorted list means, for example, that "E:\b" is
                    // scanned before "E:\a".
                    for (int j = direct.Length - 1; j >= 0; j--)
                    {
                        // "E:\a\b\c" splits into 4 parts and is scanned. "E:\a\b\c\d" gives 5
                        // parts and stops the loop.
                        string[] values = direct[j].Split(new char[] { '\\' });
                        // Paths with more than 4 backslash-separated parts are not scanned. Since
                        // the list is sorted, the break also skips the remaining siblings.
                        if (values.Length > 4)	//过深的目录不扫描
                            break;

                        // The search is depth-first, and the first non-empty result from any
                        // subfolder is returned at once.
                        string strTemp = ScanPath(direct[j]);
                        if (strTemp != "")
                            return strTemp;
                    }
                }
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
            }
            return "";
        }
        #endregion

        #region  文件读取及写入
        /// <summary>
        /// 读取文件
        /// </summary>
        /// <param name="file"></param>
        /// <param name="fileData"></param>
        protected override bool ReadFile(string file, out byte[] fileData)
        {
            // fileData is an empty array, never null, on every false return, so callers can read
            // its Length safely.
            fileData = new byte[0];
            try
            {
                if (!File.Exists(file))
                    return false;
                // The file is opened read-only. The length is read from this stream so that the
                // whole file is read in one call.
                FileStream fm_file = new FileStream(file, FileMode.Open, FileAccess.Read);
                BinaryReader br_file = new BinaryReader(fm_file);
                // This buffer is replaced by the array that ReadBytes returns on the next step.
                fileData = new byte[fm_file.Length];

                // The cast to int limits this to files under 2 GB. The streams are left open if
                // the read throws.
                fileData = br_file.ReadBytes((int)fm_file.Length);
                // Closing the reader and the stream releases the file before true is returned.
                br_file.Close();
                fm_file.Close();
                return true;
            }
            catch (System.Exception e)
            {
                FileLog.SaveLog(e);
                return false;
            }
        }

        /// <summary>
        /// 写文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="fileData"></param>
        protected override bool WriteFile(string fileName, byte[] fileData)
        {
            try
            {
                // A failure to delete is only logged. WriteAllBytes below still overwrites an
                // existing file.
                try
                {
                    //已经存在则删除
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (System.Exception e)
                {
                    FileLog.SaveLog(e);
                }

                // directory stays null when the FileInfo lookup throws, and the test below then
                // returns false.
                DirectoryInfo directory = null;
                try
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    directory = fileInfo.Directory;
                    // Create also makes any missing parent folders along the path.
                    if (!directory.Exists)
                        directory.Create();
                }
                catch (System.Exception e)
                {

                    FileLog.SaveLog(e);
                }

                // If the directory could not be created, nothing is written and false is
                // returned.
                if (directory == null || !Directory.Exists(directory.FullName))
                    return false;
                // WriteAllBytes creates the file or overwrites it, and writes all of fileData.
                File.WriteAllBytes(fileName, fileData);
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("NavioneCheck.cs WriteFile ", fileName);
                return true;
            }
            catch (System.Exception e)
            {
                // A failed write deletes whatever was written, so no partial file is left behind.
                FileLog.SaveLog(e);
                try
                {
                    //已经存在则删除
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    // A failure during this cleanup is only written to the console, and false is
                    // still returned.
                    Console.WriteLine(ex.Message);
                }

                return false;
            }
        }
        #endregion
    }
}
