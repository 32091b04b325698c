/*
 * Downloads and installs an Android WinUSB driver on Windows. DriverOper reads the processor
 * address width through WMI, requires the matching DPInst executable in the Driver folder under
 * the application directory, and maps the Windows major version and width to a zip name. It then
 * downloads and unpacks that zip unless the driver INF is already present, and launches DPInst
 * through a hidden cmd.exe. The static FolderName is set by GetDownFileName and read by DownFiles
 * and DriverInstall, so GetDownFileName must run first. The static IsInstall flag turns later
 * DriverOper calls into no-ops once an install command has been launched.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Net;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.Navione
{
    public static class DriverDetect
    {
        /// <summary>
        /// The zip file name is appended with plain string concatenation, so this base must end
        /// with a slash.
        /// </summary>
        private static string downPath = "http://download.example/tools/k530/android_winusb_driver/";
        /// <summary>
        /// Ends with a backslash because folder and file names are concatenated onto it directly.
        /// </summary>
        private static string savePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Driver\\");
        /// <summary>
        /// Null until GetDownFileName matches a known system; it then keeps its last value across
        /// calls.
        /// </summary>
        private static string FolderName = null;
        /// <summary>
        /// Set to true only after DriverInstall returns true; nothing in this class sets it back to
        /// false.
        /// </summary>
        public static bool IsInstall = false;

        public static void ThreadDriverOper()
        {
            // The thread has just been created and not started, so the IsAlive check always passes
            // and the thread starts. As a background thread, it does not keep the process alive
            // when the application exits.
            Thread t = new Thread(new ThreadStart(DriverOper));
            t.IsBackground = true;
            if (!t.IsAlive)
                t.Start();
        }

        public static void DriverOper()
        {
            if (IsInstall)
                return;

            //检查系统位数
            int systemDigit = SystemDigitCheck();

            //检查DPInst32或devcon是否存在
            if (!DPInstCheck(systemDigit))
            {
                // A width other than 32 or 64 also ends here, including 0 when WMI reports no
                // processor, because no DPInst file name is chosen for it.
                if (FileLog.isSaveLog)
                    FileLog.WriteLog(@"驱动检测", @"DPInst32或devcon不存在。");
                return;
            }

            //检查系统版本
            int OSVersion = SystemVersionCheck();

            //获取下载的文件名
            string DownFileName = GetDownFileName(OSVersion, systemDigit);

            //下载驱动
            string savefile = DriverDownload(DownFileName);

            //安装驱动
            bool F_Install = DriverInstall(systemDigit, FolderName);

            // A true result only means the DPInst command was handed to cmd.exe. DPInst's own exit
            // code is never read.
            if (F_Install)
            {
                IsInstall = true;
                if (FileLog.isSaveLog)
                    FileLog.WriteLog(@"驱动检测", @"驱动安装成功。");
            }
            else
            {
                if (FileLog.isSaveLog)
                    FileLog.WriteLog(@"驱动检测", @"驱动安装失败。");
            }
        }

        /// <summary>
        /// 驱动检查
        /// </summary>
        /// <param name="PNPDeviceID"></param>
        /// <returns></returns>
        public static bool DriverCheck(string PNPDeviceID)
        {
            try
            {
                // The WQL LIKE pattern has "%" on both sides, so it matches the ID anywhere.
                // Backslashes and quotes become "_", which LIKE treats as any single character. So
                // "USB\VID_18D1" still matches, and a quote in the ID cannot end the string
                // literal.
                string selectClause = String.Format("SELECT * FROM Win32_PnPEntity WHERE PNPDeviceID LIKE '%{0}%'", PNPDeviceID.Replace('\\', '_').Replace('\'', '_'));
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(selectClause);

                if (searcher != null)
                {
                    ManagementObjectCollection queryCollection = searcher.Get();
                    if (queryCollection != null)
                    {
                        // Any match at all gives true; any exception during the query gives false.
                        return queryCollection.Count > 0;
                    }
                }
                return false;
            }
            catch (Exception) { return false; }
        }

        #region 驱动安装
        /// <summary>
        /// 驱动安装
        /// </summary>
        /// <returns></returns>
        private static bool DriverInstall(int SystemDigit, string FolderName)
        {
            // Installation requires the unpacked file Driver\<FolderName>\android_winusb.inf. If
            // FolderName is null, it concatenates as an empty string, so the check looks for
            // android_winusb.inf directly under the Driver folder.
            try
            {
                //解压成功检查驱动文件是否存在
                if (!File.Exists(savePath + FolderName + "\\android_winusb.inf"))
                {
                    FileLog.WriteLog("驱动安装", "android_winusb.inf 文件不存在，无法安装驱动。");
                    return false;
                }
                //安装驱动命令
                string CommandText = "\"";

                // The executable path and the /Path folder are both quoted so that spaces in the
                // application directory survive cmd.exe parsing. On a 64-bit system the command
                // starts with the quoted path of Driver\DPInst64.exe.
                switch (SystemDigit)
                {
                    case 32://运行32位安装驱动exe
                        CommandText += Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Concat("Driver", Path.DirectorySeparatorChar, "DPInst32.exe")) + "\"";
                        break;
                    case 64:
                        //运行64位安装驱动exe
                        CommandText += Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Concat("Driver", Path.DirectorySeparatorChar, "DPInst64.exe")) + "\"";
                        break;
                }

                //驱动安装参数
                CommandText += " /Path \"" + Path.Combine(savePath, FolderName) + "\" /LM /A /SW";
                if (FileLog.isSaveLog)
                    FileLog.WriteLog(@"驱动安装命令", CommandText);

                //安装驱动
                CMDExecute(CommandText);

                // Returns true as soon as the command is written to cmd.exe. CMDExecute does not
                // wait for DPInst, and it logs its own exceptions instead of passing them up.
                return true;

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 驱动卸载
        /// </summary>
        /// <returns></returns>
        private static bool DriverUninstall()
        {
            try
            {

                //驱动卸载命令
                string CommandText = "\"" + AppDomain.CurrentDomain.BaseDirectory + "\\Driver\\devcon.exe\" remove \"USB\\Vid_18d1&Pid_0003\"";

                // Runs devcon.exe from the Driver folder with the remove verb for the given ID. As
                // with installation, success only means the command was handed to cmd.exe.
                CMDExecute(CommandText);
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        } 
        #endregion

        #region 下载驱动
        /// <summary>
        /// 下载驱动
        /// </summary>
        /// <param name="DownFileName"></param>
        /// <returns></returns>
        private static string DriverDownload(string DownFileName)
        {
            // DownFiles also returns true without downloading when the INF is already unpacked.
            // The zip is still expected at savePath; if it is missing, unZipDirectory logs the
            // error and returns null.
            if (DownFiles(DownFileName, savePath))
            {
                // savePath already ends with a backslash, so the file name joins directly.
                string FilePath = savePath + DownFileName;

                string unZipPath = unZipDirectory(FilePath, savePath);

                return unZipPath;
            }
            else
                return null;
        }
        #endregion

        /// <summary>
        /// 执行CMD
        /// </summary>
        /// <param name="cmdText"></param>
        private static void CMDExecute(string cmdText)
        {
            try
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                // The command reaches cmd.exe through redirected standard input, followed by
                // "exit", so the shell runs the command and then quits. This method returns
                // without waiting for either to finish.
                p.StartInfo.FileName = "cmd.exe";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();
                p.StandardInput.WriteLine(cmdText);
                p.StandardInput.WriteLine("exit"); //结束cmd.exe 进程
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="TargetFile"></param>
        /// <param name="fileDir"></param>
        /// <returns></returns>
        public static string unZipDirectory(string TargetFile, string fileDir)
        {
            try
            {
                //读取压缩文件(zip文件)，准备解压缩
                ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
                ZipEntry theEntry;
                string path = fileDir;
                // Starts as a single space, so an archive with no entries returns " ".
                string rootDir = " ";
                while ((theEntry = s.GetNextEntry()) != null)
                {
                    // Only the first path segment is kept, with its trailing backslash: the entry
                    // "Xp_x86\sub\a.inf" gives "Xp_x86\". This runs for every entry, so the value
                    // returned is the one from the last entry.
                    rootDir = Path.GetDirectoryName(theEntry.Name);  //得到根目录文件夹名
                    if (rootDir.IndexOf("\\") >= 0)
                    {
                        rootDir = rootDir.Substring(0, rootDir.IndexOf("\\") + 1);
                    }
                    string directoryName = Path.GetDirectoryName(theEntry.Name);  //得到该文件所在的父级目录名
                    string fileName = Path.GetFileName(theEntry.Name);  // 得到文件名

                    if (directoryName != " ")
                    {
                        // Each entry's directory is created under fileDir before any file is
                        // written into it.
                        path = fileDir + "\\" + directoryName;
                        if (!Directory.Exists(path))
                        {
                            //建立文件夹
                            Directory.CreateDirectory(path);
                        }
                    }
                    else if (directoryName == " " && fileName != "")
                    {
                        path = fileDir;
                    }
                    else if (directoryName != " " && fileName != "")
                    {
                        if (directoryName.IndexOf("\\") > 0)
                        {
                            path = fileDir + "\\" + directoryName;
                        }
                    }
                    if (directoryName == rootDir)
                    {
                        path = fileDir + "\\" + rootDir;
                    }
                    if (fileName != String.Empty)
                    {
                        //解压文件到指定的目录
                        FileStream streamWriter = File.Create(path + "\\" + fileName);
                        // The entry is copied in 2048-byte chunks until Read returns 0, which
                        // marks the end of the current entry rather than the end of the archive.
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                                break;
                        }
                        streamWriter.Close();
                    }
                }
                s.Close();
                return rootDir;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing or corrupt archive, is logged and gives null.
                FileLog.SaveLog(ex);
                return null;
            }
        }

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="FileName"></param>
        /// <param name="SavePaht"></param>
        /// <returns></returns>
        public static bool DownFiles(string FileName, string SavePaht)
        {
            try
            {
                //检查驱动文件是否已经存在
                if (File.Exists(savePath + FolderName + "\\android_winusb.inf"))
                {
                    // This check uses the static savePath and FolderName rather than the SavePaht
                    // argument, so GetDownFileName must already have set FolderName.
                    FileLog.WriteLog("驱动安装", "驱动已经存在，无需下载。");
                    return true;
                }


                long fileSize = 0;
                string url = downPath + FileName;
                WebRequest wbRequest = WebRequest.Create(url);
                WebResponse responseGet = wbRequest.GetResponse();
                // The whole file is held in memory in a buffer sized by Content-Length. A response
                // without a length reports -1, so allocating the array throws, and the catch turns
                // that into false.
                fileSize = responseGet.ContentLength;
                Stream netStream = responseGet.GetResponseStream();
                // 600000 ms is ten minutes per read call.
                netStream.ReadTimeout = 600000;//设定数据传输运行的超时时间(10分钟)
                byte[] read = new byte[fileSize];
                int bufferSize = read.Length;//下载的流的长度
                long startPos = 0;//已下载的长度

                //向缓存buffer中写文件
                while (bufferSize > 0)
                {
                    //本次读取的长度
                    int result = netStream.Read(read, (int)startPos, (int)bufferSize);
                    // A read that returns 0 before the buffer is full means the stream ended
                    // early. The exception goes to the catch, which logs it and returns false.
                    if (result <= 0)
                    {
                        throw new IOException("Download ended before the expected length was received.");
                    }
                    // The offset and the remaining count move by the bytes read. With 10000 bytes
                    // expected and reads of 4096, 4096 and 1808, bufferSize goes 5904, 1808, 0.
                    startPos += result;
                    bufferSize -= result;

                    //计算下载进度
                    float downloadedKb = startPos / 1024f;
                    float totalKb = read.Length / 1024f;
                    int percent = Convert.ToInt32((downloadedKb / totalKb) * 100);
                }

                if (System.IO.File.Exists(SavePaht) == false)
                {
                    Directory.CreateDirectory(SavePaht);
                }

                //文件名
                String Exp = SavePaht + FileName;

                //文件流
                FileStream fs = new FileStream(Exp, FileMode.Create, FileAccess.Write);
                // The file is written only after the full download has arrived, so a failed
                // transfer creates no new file.
                fs.Write(read, 0, read.Length);
                netStream.Close();
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        #region 系统参数检查
        /// <summary>
        /// 系统版本检查
        /// </summary>
        /// <returns></returns>
        private static int SystemVersionCheck()
        {
            int OSVersion = 0;
            //判断操作系统
            System.OperatingSystem osInfo = System.Environment.OSVersion;
            System.PlatformID platform = osInfo.Platform;
            //非windows NT操作系统
            if (platform != System.PlatformID.Win32NT)
            {
                // Non-NT platforms and major version 5 give 0, and major version 6 gives 1. Any
                // other major version falls to default and also stays 0, which GetDownFileName
                // maps to the Xp packages.
                OSVersion = 0;
            }
            else
            {
                //获取在主、次版本中的标识，及兼容的操作系统。           
                switch (osInfo.Version.Major)
                {//操作系统主版本号，Windows 2000，XP，2003
                    case 5:
                        OSVersion = 0;
                        break;
                    case 6:
                        OSVersion = 1;
                        break;
                    default:
                        break;
                }
            }
            if (FileLog.isSaveLog)
                FileLog.WriteLog(@"系统版本", "0：XP，2000，2003；1：win7；win8；当前版本："+OSVersion);
            return OSVersion;
        }

        /// <summary>
        /// 系统位数检测
        /// </summary>
        /// <returns></returns>
        private static int SystemDigitCheck()
        {
            ConnectionOptions managementconnectionoption = new ConnectionOptions();
            //访问权限
            ManagementScope managementscope = new ManagementScope(@"\\localhost", managementconnectionoption);
            //依据类型生产一个类的实例
            ObjectQuery query = new ObjectQuery("select AddressWidth from Win32_Processor");
            //获取类中的数据
            ManagementObjectSearcher mos = new ManagementObjectSearcher(managementscope, query);
            // Each processor overwrites addressWidth, so the last one wins. If none is returned,
            // Convert.ToInt32 of null gives 0, which DPInstCheck then rejects.
            ManagementObjectCollection moc = mos.Get();

            String addressWidth = null;
            //根据集合中每个对象得到AddressWidth数据，32位系统为32，64位为64
            foreach (ManagementObject mo in moc)
            {
                addressWidth = mo["AddressWidth"].ToString();
            }
            if (FileLog.isSaveLog)
                FileLog.WriteLog(@"系统位数检测", addressWidth);
            return Convert.ToInt32(addressWidth);
        }
        #endregion

        /// <summary>
        /// 获取下载的文件名
        /// </summary>
        /// <param name="OSVersion"></param>
        /// <param name="SystemDigit"></param>
        /// <returns></returns>
        private static string GetDownFileName(int OSVersion,int SystemDigit)
        {
            string DownFileName = null;
            // Besides returning the zip name, this sets the static FolderName that later calls
            // read. For example, version 1 with width 64 gives "Win7OrHigher_amd64.zip" and the
            // folder "Win7OrHigher_amd64". Widths other than 32 or 64 return null and leave
            // FolderName unchanged.
            switch (OSVersion)
            {
                case 0:
                    switch (SystemDigit)
                    {
                        case 32:
                            DownFileName = "Xp_x86.zip"; 
                            FolderName = "Xp_x86";
                            break;
                        case 64:
                            DownFileName = "Xp_amd64.zip";  
                            FolderName = "Xp_amd64";
                            break;
                    }
                    break;

                case 1:
                    switch (SystemDigit)
                    {
                        case 32:
                            DownFileName = "Win7OrHigher_x86.zip";
                            FolderName = "Win7OrHigher_x86";
                            break;
                        case 64:
                            DownFileName = "Win7OrHigher_amd64.zip"; 
                            FolderName = "Win7OrHigher_amd64";
                            break;
                    }
                    break;
            }
            if (FileLog.isSaveLog)
                FileLog.WriteLog(@"驱动名称", DownFileName);

            return DownFileName;
        }

        /// <summary>
        /// 检查DPInst32或devcon是否存在
        /// </summary>
        /// <param name="SystemDigit"></param>
        /// <returns></returns>
        private static bool DPInstCheck(int SystemDigit)
        {
            //devcon路径
            string devconPath = AppDomain.CurrentDomain.BaseDirectory + "Driver\\devcon.exe";
            //安装驱动exe路径
            string DPInstPath = AppDomain.CurrentDomain.BaseDirectory + "Driver\\";
            // Only the DPInst executable decides the result. For a width other than 32 or 64 the
            // path stays the Driver folder itself, and File.Exists returns false for a directory.
            if (SystemDigit == 32)
                DPInstPath += "DPInst32.exe";
            else if (SystemDigit == 64)
                DPInstPath += "DPInst64.exe";

            #region 判断安装程序是否存在
            if (!File.Exists(DPInstPath))
                return false;
            else
                return true;
            #endregion
        }
    }
}
