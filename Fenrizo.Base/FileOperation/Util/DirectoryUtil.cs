/*
 * Chooses and prepares the application's default working folder and measures folder sizes.
 * CreateDefaultDirectory asks WMI for local fixed disks, skips drive C, and picks the one with the
 * most free bytes. It records the resulting Fenrizo folder as Config/filedown in system.ini beside
 * the executable, then creates that folder with BackUp, DownLoad and UpdateBak subfolders.
 * GetDirectoryLength sums file sizes through the whole tree.
 */
using System;
using System.IO;
using System.Management;

using GarsaVex.Control;
namespace Fenrizo.Base.FileOperation.Util
{
    public class DirectoryUtil
    {
        #region 建立目录
        /// <summary>
        /// 找到存储剩余空间最大的盘符如果没有D:\Fenrizo\目录则建立目录return路径
        /// </summary>
        /// <returns></returns>
        public static string CreateDefaultDirectory()
        {
            string Touchfile = "";
            string DefaultDire = ""; //默认的目录
            try
            {
                #region 找到存储剩余空间最大的盘符

                long MaxAvaislb = 0;//相应的值

                long AvaislbNum = 0;

                string strFileP = "";

                SelectQuery selectQuery = new SelectQuery("select * from win32_logicaldisk");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectQuery);
                foreach (ManagementObject disk in searcher.Get())
                {
                    // DriveType comes back boxed as uint32, and 3 is the WMI code for a local
                    // fixed disk.
                    if ((uint)disk["DriveType"] == 3)
                    {
                        //C盘不放
                        if (disk["name"].ToString() == "C:" || disk["name"].ToString() == "c:")
                        {
                            continue;
                        }

                        strFileP = disk["name"].ToString() + "\\";

                        AvaislbNum = DiskUtil.GetDiskFreeSpace(strFileP).TotalFreeBytes;

                        // The comparison is strict, so on a tie the first disk enumerated wins,
                        // and a disk with zero free bytes is never chosen.
                        if (AvaislbNum > MaxAvaislb)
                        {
                            MaxAvaislb = AvaislbNum;

                            Touchfile = strFileP;//load file dirve
                        }
                    }
                }
                #endregion

                // With D: at 10 GB free and E: at 50 GB, the result is "E:\Fenrizo\". With no
                // eligible disk it becomes "C:\Fenrizo\".
                if (MaxAvaislb > 0)
                {
                    DefaultDire = Touchfile + @"Fenrizo\";
                }
                else
                {
                    DefaultDire = @"C:\Fenrizo\";
                }

                // The ini value is written before any folder is created; if creation throws, the
                // catch overwrites it with the C path.
                IniFile.IniWriteValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown", DefaultDire);
                #region   如果没有就建立目录
                if (!Directory.Exists(DefaultDire)) Directory.CreateDirectory(DefaultDire);

                if (!Directory.Exists(DefaultDire + @"BackUp\")) Directory.CreateDirectory(DefaultDire + @"BackUp\");

                if (!Directory.Exists(DefaultDire + @"DownLoad\")) Directory.CreateDirectory(DefaultDire + @"DownLoad\");

                if (!Directory.Exists(DefaultDire + @"UpdateBak\")) Directory.CreateDirectory(DefaultDire + @"UpdateBak\");

                #endregion
            }
            catch (Exception ex)
            {
                // Any failure, including the WMI query, falls back to C:\Fenrizo\. This path
                // creates only the root, without the three subfolders.
                DefaultDire = @"C:\Fenrizo\";

                IniFile.IniWriteValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown", DefaultDire);
                if (!Directory.Exists(DefaultDire)) Directory.CreateDirectory(DefaultDire);

                FileLog.SaveLog(ex);
            }

            return DefaultDire;

        }
        #endregion

        /// <summary>
        /// 计算目录大小
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirectoryLength(string dirPath)
        {
            // A missing path counts as 0 bytes.
            if (!Directory.Exists(dirPath))
                return 0;

            long len = 0;
            try
            {
                DirectoryInfo di = new DirectoryInfo(dirPath);

                foreach (FileInfo fi in di.GetFiles())
                {
                    try
                    {
                        // Measuring also changes the disk: read-only flags are cleared. If
                        // clearing fails, the error is logged and the file is still counted.
                        if ((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            fi.Attributes &= ~FileAttributes.ReadOnly;
                        }

                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }

                    len += fi.Length;
                }

                // If listing throws, the outer catch returns the bytes summed so far rather than
                // 0. Failures inside subfolders are caught by their own recursive call, which
                // returns a partial total.
                DirectoryInfo[] dis = di.GetDirectories();

                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        len += GetDirectoryLength(dis[i].FullName);
                    }
                }
            }
            catch
            {
            }
            
            return len;
        }
    }
}
