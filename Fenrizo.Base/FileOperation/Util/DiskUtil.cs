/*
 * Queries local drives, files and folders for sizes and free space, and finds removable drives
 * that might hold a map card. The DriveInfo-based checks skip the A: and B: drive letters, drives
 * whose root does not exist, and non-removable drives. GetDiskFreeSpace is the shared space
 * reader: GetRemovableDiskInfo, GetNaviDiskInfo, GetNaviSpace and GetDefaultPath all rely on it,
 * and it returns a zeroed DiskInfo rather than throwing. GetDefaultPath and OnlyC_DownPath choose
 * the download folder, write it to Config/filedown in system.ini under the base directory, and
 * create the folder. Most failures are logged through FileLog and turned into 0, an empty value or
 * a fallback path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;

using GarsaVex.Control;
namespace Fenrizo.Base.FileOperation.Util
{
    public class DiskUtil
    {
        /// <summary>
        /// 获取驱动器名称
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string GetDriverName(string path)
        {
            // Returns only the letter when the colon is at index 1. For example, "D:\\maps" gives
            // "D", while "" or a relative path gives "".
            string DriverPath = "";
            if (path.Length > 0 && path.IndexOf(':') == 1)
            {
                DriverPath = path.Substring(0, 1);
            }
            return DriverPath;
        }

        /// <summary>
        /// 获取所有可移动磁盘
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.List<DiskInfo> GetRemovableDiskInfo()
        {
            System.Collections.Generic.List<DiskInfo> listDisk = new System.Collections.Generic.List<DiskInfo>();
            string[] logicalDrives = System.Environment.GetLogicalDrives();
            foreach (string driverName in logicalDrives)
            {
                // Skips the A and B letters before creating a DriveInfo, so the loop never touches
                // those drives.
                if (driverName.ToUpper() == "A:\\" || driverName.ToUpper() == "B:\\") continue;
                System.IO.DriveInfo drive = new System.IO.DriveInfo(driverName);

                if (drive != null && System.IO.Directory.Exists(driverName))
                {
                    if (drive.DriveType == System.IO.DriveType.Removable && drive.Name != null)
                    {
                        // Each match adds a zeroed DiskInfo at minimum, because GetDiskFreeSpace
                        // does not throw for a drive it cannot size.
                        DiskInfo diskInfo = GetDiskFreeSpace(driverName);
                        listDisk.Add(diskInfo);
                    }
                }
            }
            return listDisk;
        }
        
        /// <summary>
        /// 地图卡
        /// </summary>
        /// <returns></returns>
        public static List<DiskInfo> GetNaviDiskInfo()
        {
            List<DiskInfo> listDisk = new List<DiskInfo>();
            string[] logicalDrives = System.Environment.GetLogicalDrives();
            foreach (string driverName in logicalDrives)
            {
                // Unlike GetRemovableDiskInfo, this also requires a readable size of at least 1024
                // bytes, so a removable slot with no card is left out.
                bool isNavi = IsMeybeNavi(driverName);
                if (isNavi)
                {
                    DiskInfo diskInfo = GetDiskFreeSpace(driverName);
                    listDisk.Add(diskInfo);
                }
            }
            return listDisk;
        }


        /// <summary>
        /// 是否可能是地图卡（A,B盘符/光驱 不予考虑）
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public static bool IsMeybeNavi(string driverName)
        {
            // The checks run as a cascade: once isNavi turns false, each later test is skipped.
            // This keeps DriveInfo from being built for a missing or empty name and keeps drive
            // from being dereferenced while it is null.
            bool isNavi = true;
            if (string.IsNullOrEmpty(driverName) || !System.IO.Directory.Exists(driverName)) isNavi = false;

            if (isNavi && (driverName.ToUpper() == "A:\\" || driverName.ToUpper() == "B:\\")) isNavi = false;
            System.IO.DriveInfo drive = isNavi ? new System.IO.DriveInfo(driverName) : null;
            if (isNavi && drive == null ) isNavi = false;
            if (isNavi && (drive.DriveType != System.IO.DriveType.Removable || drive.Name == null)) isNavi = false;

            if (isNavi)
            {
                long size = 0;
                try
                {
                    size = drive.TotalSize;
                }
                catch { }
                // A size read that throws leaves size at 0, so an unreadable drive fails here
                // exactly like a tiny one.
                if (size < 1024) isNavi = false;
            }
            return isNavi;
        }


        /// <summary>
        /// Picks the removable drive with the most free space, not the largest capacity. The
        /// comparison is strict, so on a tie the drive listed first stays. Returns null when no
        /// removable drive passes the filters.
        /// </summary>
        public static DriveInfo GetMaxSizeUDisk(string FilterName)
        {
            DriveInfo udisk = null;
            string[] logicalDrives = System.Environment.GetLogicalDrives();
            foreach (string driverName in logicalDrives)
            {
                if (string.IsNullOrEmpty(driverName) || !System.IO.Directory.Exists(driverName)) continue;

                if (driverName.ToUpper() == "A:\\" || driverName.ToUpper() == "B:\\") continue;
                System.IO.DriveInfo drive = new System.IO.DriveInfo(driverName);
                if (drive == null) continue;
                if ((drive.DriveType != System.IO.DriveType.Removable || drive.Name == null)) continue;
                if (udisk != null)
                {
                    // TotalFreeSpace is read outside any try block, so an exception from a drive
                    // that is not ready leaves this method.
                    if (drive.TotalFreeSpace > udisk.TotalFreeSpace)
                    {
                        udisk = drive;
                    }
                }
                else
                {
                    udisk = drive;
                }
            }
            return udisk;
        }
        /// <summary>
        /// The Win32 call fills three byte counts through ref parameters and returns false on
        /// failure.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("Kernel32.dll")]
        private static extern bool GetDiskFreeSpaceEx(string directoryName, ref long freeBytesAvailable, ref long totalBytes, ref long totalFreeBytes);

        /// <summary>
        /// 获取指定驱动器的空间总大小(单位为B) 
        /// </summary>
        /// <param name="directoryName">只需输入代表驱动器的字母即可</param>
        /// <returns></returns>
        public static DiskInfo GetDiskFreeSpace(string directoryName)
        {
            // The fields start at zero so that every early return yields a DiskInfo whose byte
            // counts are all 0.
            DiskInfo di = new DiskInfo();
            di.DiskName = directoryName;
            di.TotalBytes = 0;
            di.TotalFreeBytes = 0;
            di.FreeBytesAvailable = 0;
            try
            {
                long driverSize = 0;
                System.IO.DriveInfo drv = new System.IO.DriveInfo(directoryName);
                if (string.IsNullOrEmpty(directoryName) || drv.Name == null) return di;
                try
                {
                    driverSize = drv.TotalSize;
                }
                catch { }
                // A drive whose TotalSize is 0 or cannot be read returns before the Win32 call,
                // which avoids querying an empty or absent medium.
                if (driverSize == 0) return di;
                try
                {
                    // Passes the struct's own fields by ref, so the Win32 call writes straight
                    // into di. If the call fails, the failure is logged and the fields keep
                    // whatever the call left in them.
                    if (!GetDiskFreeSpaceEx(directoryName, ref  di.FreeBytesAvailable, ref  di.TotalBytes, ref  di.TotalFreeBytes))
                    {
                        FileLog.WriteLog("GetDiskFreeSpaceEx", "获取磁盘空间失败");
                    }
                }
                catch{ }
                return di;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return di;
            }
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static long GetFileSize(string filePath)
        {
            // Returns 0 for a missing or unreadable file; any exception from FileInfo is logged
            // and swallowed.
            long flength = 0;
            try
            {
                FileInfo file = new FileInfo(filePath);
                flength = file.Length;
                file = null;
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }
            return flength;
        }

        /// <summary>
        ///  地图可用空间
        /// </summary>
        /// <param name="NaviPath"></param>
        public static double GetNaviSpace(string NaviPath, string files, string folders)
        {
            if (string.IsNullOrEmpty(NaviPath)) return 0;

            string PathRoot = System.IO.Path.GetPathRoot(NaviPath);
            double SpaceSize = 0;
            try
            {
                if (PathRoot.Length > 0)
                {
                    long SpaceLength = 0;
                    if (!string.IsNullOrEmpty(files))
                    {
                        // Names are split on commas and joined to the drive root without trimming,
                        // so "a.dat, b.dat" looks for " b.dat" with a leading space.
                        string[] FilesArray = files.Split(new char[] { ',' });
                        foreach (string FilesItme in FilesArray)
                        {
                            if (File.Exists(System.IO.Path.Combine(PathRoot, FilesItme)))
                                SpaceLength += GetFileLength(System.IO.Path.Combine(PathRoot, FilesItme));
                        }
                    }

                    if (!string.IsNullOrEmpty(folders))
                    {
                        string[] FolderArray = folders.Split(new char[] { ',' });
                        foreach (string FolderItme in FolderArray)
                        {
                            if (Directory.Exists(System.IO.Path.Combine(PathRoot, FolderItme)))
                                SpaceLength += DirectoryUtil.GetDirectoryLength(System.IO.Path.Combine(PathRoot, FolderItme));
                        }
                    }
                    DiskInfo disk = GetDiskFreeSpace(PathRoot);

                    // The sum stays a long until it is divided by 1024.0. For example, 2147483648
                    // free bytes plus a 1073741824-byte listed file gives 3.0.
                    SpaceSize = ((double)((disk.TotalFreeBytes + SpaceLength) / 1024.0 / 1024.0 / 1024.0));
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(
                 "common->getNaviSpace", "根据导航路径获取可用空间大小：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
            return SpaceSize;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="sFilePath"></param>
        public static long GetFileLength(string filePath)
        {
            // Checks existence first so that a missing file returns 0 without raising an
            // exception.
            if (!File.Exists(filePath)) return 0;
            long FileLength = 0;
            try
            {
                System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
                return fileInfo.Length;
            }
            catch (Exception ex)
            {
                return 0;
            }
        }

        /// <summary>
        /// 获取本地备份到卡中的总大小
        /// </summary>
        /// <returns>文件尺寸</returns>
        public static long GetCopyBakToCardSize(string localBakPath, string naviPath, string dbPath, string[] otherFolders, string[] oterFiles)
        {
            long size = 0;
            try
            {
                naviPath = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getDirPath(naviPath);
                localBakPath = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getDirPath(localBakPath);
                dbPath = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getDirPath(dbPath);
                string removeDirPath = "";   // 卡盘符
                if (naviPath.IndexOf(":") == 1)
                {
                    removeDirPath = naviPath.Substring(0, 2);
                    removeDirPath = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getDirPath(removeDirPath);
                }

                // The exclusion lists are "|"-separated and uppercased later, so matching ignores
                // case. The navi and db paths always go into the folder list, while the file list
                // comes only from oterFiles.
                string removeNaviPath = naviPath + "|" + dbPath + "|";
                string removerootFile = "";
                if (System.IO.Directory.Exists(localBakPath))
                {
                    //  不能去除卡上的目录
                    if (otherFolders != null && otherFolders.Length > 0)
                    {
                        foreach (string path in otherFolders)
                        {
                            if (path != null && path.Trim().Length > 0)
                            {
                                removeNaviPath = removeNaviPath + path + "|";
                            }
                        }
                    }

                    if (oterFiles != null && oterFiles.Length > 0)
                    {
                        foreach (string path in oterFiles)
                        {
                            if (path != null && path.Trim().Length > 0)
                            {
                                removerootFile = removerootFile + path + "|";
                            }
                        }
                    }

                    removeNaviPath = removeNaviPath.ToUpper();
                    removerootFile = removerootFile.ToUpper();

                    System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(localBakPath);
                    System.IO.FileInfo[] files = dir.GetFiles();//文件
                    foreach (System.IO.FileInfo file in files)
                    {
                        // Prefixes the card's drive part so that the key matches the full-path
                        // form used in the exclusion lists. For example, when removeDirPath is
                        // "E:\\", the file "x.db" is looked up as "E:\\X.DB|".
                        string fileName = removeDirPath + file.Name;
                        if (removerootFile.IndexOf(fileName.ToUpper() + "|") < 0)
                        {
                            size = size + file.Length;
                        }
                    }
                    System.IO.DirectoryInfo[] directorys = dir.GetDirectories();//文件夹

                    foreach (System.IO.DirectoryInfo directory in directorys)
                    {
                        // Folder keys end in the directory separator, so a folder is excluded only
                        // by an entry written as a path ending in "\\".
                        string foldeName = removeDirPath + directory.Name + Path.DirectorySeparatorChar.ToString();

                        if (removeNaviPath.IndexOf(foldeName.ToUpper() + "|") < 0)
                        {
                            // Subfolder sizes come from OBDAREXMethod.GetDirectoryLength, while
                            // loose files add their Length directly.
                            size += Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.GetDirectoryLength(directory.FullName);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }
            return size;
        }

        /// <summary>
        /// 获取总硬盘总空间大小
        /// </summary>
        /// <param name="str_HardDiskName"></param>
        /// <returns></returns>
        public static long GetHardDiskSpace(string str_HardDiskName)
        {
            try
            {
                long totalSize = 0;
                // Accepts either a bare letter or a root. For example, "D" becomes "D:\\", and
                // "D:\\" stays as it is.
                if (str_HardDiskName.IndexOf(":\\") == -1)
                    str_HardDiskName += ":\\";
                DriveInfo[] drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    // A drive that throws, such as one that is not ready, is logged and skipped,
                    // so the scan continues to the next drive.
                    try
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            totalSize = (long)drive.TotalSize;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        FileLog.SaveLog(e);
                    }
                }

                drives = null;
                return totalSize;
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
                return 0;
            }

        }
        /// <summary>
        /// 获取指定驱动器的剩余空间总大小(单位为B)
        /// </summary>
        /// <param name="str_HardDiskName">只需输入代表驱动器的字母即可 </param>
        /// <returns></returns>
        public static long GetHardDiskFreeSpace(string str_HardDiskName)
        {
            try
            {
                long freeSpace = 0;
                // Always appends ":\\", so this expects a bare letter. For example, "d" becomes
                // "D:\\", while "D:\\" would become "D:\\:\\" and match nothing, which returns 0.
                str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
                DriveInfo[] drives = DriveInfo.GetDrives();

                foreach (DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            freeSpace = (long)drive.TotalFreeSpace;
                        }
                    }
                    catch (Exception e)
                    {
                        FileLog.SaveLog(e);
                    }
                }

                drives = null;
                return freeSpace;
            }
            catch (Exception exp)
            {
                FileLog.SaveLog("Common->GetHardDiskFreeSpace", "示例导航", "获取指定驱动器的剩余空间总大小", exp);
                return 0;
            }
        }
        /// <summary>
        /// 返回设备识别码
        /// </summary>
        /// <param name="ver"></param>
        /// <param name="IsGALNOTEC"></param>
        /// <param name="DevType"></param>
        /// <param name="IsAndroid"></param>
        public static void GetDevTypeByVer(string ver, ref bool IsGALNOTEC, ref string DevType, ref bool IsAndroid)
        {
            if (!string.IsNullOrEmpty(ver))
            {
                if (ver.Substring(0, 1) == "K")
                {
                    IsGALNOTEC = true;
                    DevType = "KPND";

                    if (ver.Substring(0, 5) == "K5530" || ver.Substring(0, 5) == "K6650")
                    {
                        IsAndroid = true;
                    }
                }
                else if (ver.Substring(0, 1) == "C")
                {
                    IsGALNOTEC = false;
                    DevType = "C-Car";
                }
                else if (ver.Substring(0, 1) == "P")
                {
                    IsGALNOTEC = false;
                    DevType = "C-PND";
                }
            }
        }
        /// <summary>
        /// 检测系统下载目录配置
        /// </summary>
        public static void CheckLocalConfigAndDownPath(string SystemIniPath)
        {
            string downLoadPath = IniFile.IniReadValue(SystemIniPath, "Config", "filedown");
            if (string.IsNullOrEmpty(downLoadPath))
            {
                downLoadPath = GetDefaultPath();
            }
            else
            {
                try
                {
                    if (!Directory.Exists(downLoadPath))
                    {
                        DirectoryInfo downInfo = new DirectoryInfo(downLoadPath);
                        downInfo.Create();
                    }
                }
                catch
                {
                    GetDefaultPath();
                }
            }
        }

        /// <summary>
        /// 获取最大可用磁盘路径
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultPath()
        {
            string defaultPath = "";    //  其他路径
            string driverName = "";     
            try
            {
                long maxDiver = 0;
                long driversize = 0;
                string driver = "";
                // Create new SelectQuery object to query local hard drive
                System.Management.SelectQuery sq1 = new SelectQuery("select * from win32_logicaldisk");

                // Create new Management ObjectSearcher to search through local hard drive
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(sq1);
                // Get the resulting collection and loop through it
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    // In WMI's Win32_LogicalDisk, DriveType 3 means a local fixed disk, so
                    // removable, network and optical drives are skipped.
                    if ((uint)queryObj["DriveType"] == 3)
                    {
                        if (queryObj["name"].ToString() == "C:" || queryObj["name"].ToString() == "c:")
                        {
                            continue;
                        }

                        driver = queryObj["name"].ToString() + "\\";
                        // Free space comes from GetDiskFreeSpace, so a disk it cannot read counts
                        // as 0 and is never chosen.
                        driversize = DiskUtil.GetDiskFreeSpace(driver).TotalFreeBytes;
                        if (driversize > maxDiver)
                        {
                            maxDiver = driversize;
                            driverName = driver;
                        }
                    }
                }
                if (maxDiver >0 )
                {
                    defaultPath = driverName + "Fenrizo\\";
                }
                else
                {
                    defaultPath = "C:\\Fenrizo\\";
                }
                IniFile.IniWriteValue(
               Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown",
               defaultPath);
                if (!Directory.Exists(defaultPath))
                    Directory.CreateDirectory(defaultPath);
            }
            catch (Exception ex)
            {
                defaultPath = OnlyC_DownPath();
                FileLog.SaveLog(ex);
            }
            return defaultPath;
        }



        /// <summary>
        /// Fixed fallback to the Fenrizo folder on C, persisted like the normal choice; if writing
        /// the ini file or creating the folder fails, the path is still returned.
        /// </summary>
        private static string OnlyC_DownPath()
        {
            string defaultPath = "";
            try
            {
                defaultPath = "C:\\Fenrizo\\";
                IniFile.IniWriteValue(
                System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown",
                defaultPath);
                if (!Directory.Exists(defaultPath))
                    Directory.CreateDirectory(defaultPath);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return defaultPath;
        }

    }

    /// <summary>
    /// 磁盘信息
    /// </summary>
    public struct DiskInfo
    {
        /// <summary>
        /// These stay public mutable fields because GetDiskFreeSpace passes them by ref to
        /// GetDiskFreeSpaceEx, which properties would not allow.
        /// </summary>
        public string DiskName;		//磁盘名
        public long FreeBytesAvailable;	//可用空间
        public long TotalBytes;			//磁盘总容量
        public long TotalFreeBytes;		//总空闲	
    }
}
