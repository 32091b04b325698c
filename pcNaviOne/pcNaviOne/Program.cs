/*
 * Starts the desktop application. It installs crash handlers, clears leftover download lists and
 * reads setup values. It then allows only one running copy, stops any running NaviUpdate process,
 * pulls update files when the machine is online, and shows frmMain, starting itself again with
 * elevation when the user is not an administrator. Crash reports from both handlers and from
 * startup failures go through SendMsg, which matches the message text to show a help prompt, drop
 * the report, or email it with device details. GetLiveUpdateFile drives AutoUpdate to fetch
 * liveUpdate.xml and the files it lists, then unzips or copies each one into the program folder.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Principal;
using GarsaVex.Control;
using System.IO;
using Navi.Control.Autoupdate;
using Fenrizo.Base.FileOperation.Operation;
using System.Reflection;
using System.Net;
using System.Threading;

namespace pcNaviOne
{
    static class Program
    {
        /// <summary>
        /// Windows API that reports whether the machine has an internet connection. Main uses only
        /// its boolean result to decide whether to run GetLiveUpdateFile.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Both handlers are registered before any form exists. SetUnhandledExceptionMode
            // throws if it runs after the first window is created, and CatchException sends
            // UI-thread exceptions to UIThreadException instead of the default error dialog.
            Application.ThreadException += new ThreadExceptionEventHandler(UIThreadException);
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // Exceptions on other threads reach CurrentDomain_UnhandledException, which can report
            // them but cannot keep the process from ending.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            // Runs first, so stale p2pdown.xml and downloads.xml are deleted before the rest of
            // startup.
            Inits();
            // Mono refuses the call on a running thread; [STAThread] has set the apartment already.
            try { Thread.CurrentThread.TrySetApartmentState(ApartmentState.STA); } catch (ThreadStateException) { }
            string setUpStatFlag = "";
            try
            {
                string cpid = Common.getCpid();
                Common.cpid = cpid;
                setUpStatFlag = Common.getSetupStatFlag();
                // A null setup flag becomes an empty string, so the later comparison with "1"
                // simply fails.
                setUpStatFlag = setUpStatFlag == null ? "" : setUpStatFlag;
            }
            catch (Exception ex)
            {
                // A failure here is shown but does not stop startup. setUpStatFlag then stays
                // empty, so no install statistic is sent.
                MessageBox.Show(ex.Message + "\r\n" + ex.Source);
            }
        
            // The principal is built once and later decides whether frmMain runs in this process.
            WindowsIdentity current = WindowsIdentity.GetCurrent();
            Application.EnableVisualStyles();
            WindowsPrincipal principal = new WindowsPrincipal(current);
            if (args.Length >= 0)
            {

                // Exceptions below are split by the two catch clauses: a missing file is reported
                // through SendMsg, and anything else is shown and logged.
                try
                {
                    //获取同名的所有进程
                    Process[] pp = Process.GetProcessesByName(Application.ProductName);
                    //如果主程序大于等于2个则是多开了
                    string filePath = Application.StartupPath + @"\system.ini";
                    // GetProcessesByName includes this process itself, so a count above one means
                    // another copy is running. This copy then writes AppOpenFlag=1 under SoftWare
                    // in system.ini and returns without showing a window.
                    if (pp.Length > 1)
                    {
                        IniFile.IniWriteValue(filePath, "SoftWare", "AppOpenFlag", "1");
                        return;
                    }
                    else
                    {
                        try
                        {
                            // Running NaviUpdate processes are killed before updates are fetched.
                            // If killing one fails, the message is shown and startup carries on.
                            Process[] list = Process.GetProcessesByName("NaviUpdate");
                            foreach (Process p in list)
                            {
                                p.Kill();
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                    int flag = 0;
                    // flag receives the connection description but is never read. Only the boolean
                    // result gates the update check.
                    bool IsConnected = InternetGetConnectedState(out flag, 0);
                    if (IsConnected)
                    {
                        GetLiveUpdateFile();
                    }

                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    try
                    {
                        // Any error while starting StatThread is swallowed, so it cannot block
                        // startup.
                        StatThread statT = new StatThread();
                        statT.start();
                    }
                    catch
                    {
                    }
                    // When the flag read earlier is "1", one install statistic is sent and the
                    // setupstatflag key in system.ini is blanked.
                    if (setUpStatFlag == "1")
                    {
                        Common.stat("", "", "安装量统计", "1");
                        IniFile.IniWriteValue(filePath, "System", "setupstatflag", "");
                    }
                    // Writes the running SOFTVER to system.ini on every start.
                    IniFile.IniWriteValue(filePath, "SoftWare", "SoftVer", Common.SOFTVER);
                    // An administrator gets frmMain in this process. Otherwise the program starts
                    // itself again with the runas verb, which asks for elevation, and this process
                    // returns from Main without showing a window.
                    if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        Application.Run(new frmMain());
                    }
                    else
                    {
                        try
                        {
                            ProcessStartInfo pi = new ProcessStartInfo();
                            pi.FileName = Application.StartupPath + "\\pcNaviOne.exe";
                            pi.Arguments = string.Join(" ", args);

                            pi.Verb = "runas";
                            Process.Start(pi);
                        }
                        catch
                        {
                            // Process.Start throws when the user declines the elevation prompt, so
                            // the form then runs unelevated in this process.
                            Application.Run(new frmMain());
                        }

                    }
                }
                catch (FileNotFoundException ex)
                {
                    // Both background stop flags are set, then the report goes to SendMsg with the
                    // missing file's name as the second argument, which SendMsg matches against
                    // known load-failure texts.
                    string fileName = "";
                    fileName = ex.FileName;
                    StatThread.isStop = true;
                    AddDownLoadThread.isStop = true;
                    try
                    {
                        string str = "导航助手启动时出错,缺少必要的组件" + "\r\n";
                        str = GetSysInfo();
                        str = str +  ex.Message + "\r\n" + ex.StackTrace;
                        string strMessage = fileName;
                        SendMsg(str, strMessage);
                    }
                        
                    catch 
                    { }
                }
                catch (Exception ex)
                {
                    // Any other startup failure is shown, the background stop flags are set, and
                    // the error is logged with the server IP text from getSystemVer.
                    MessageBox.Show(ex.Message + "\r\n" + ex.Source);
                    StatThread.isStop = true;
                    AddDownLoadThread.isStop = true;
                    Common.SaveLog("Program.cs->Main_2", "星途", "主程序启动时出错\r\n" + getSystemVer(), ex);                        
                }
            }
            else
            {
                if (File.Exists(Application.StartupPath + @"\NaviUpdate.exe"))
                {
                    if (principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        Process.Start(Application.StartupPath + @"\NaviUpdate.exe");
                    }
                    else
                    {
                        ProcessStartInfo pi = new ProcessStartInfo();
                        pi.FileName = Application.StartupPath + "\\NaviUpdate.exe";
                        pi.Arguments = string.Join(" ", args);
                        pi.Verb = "runas";
                        Process.Start(pi);
                    }
                }
                else
                {
                    OBDAREXMessageBox.Show("星途提示", "没有足够的权限，请以管理员身份登录电脑，运行导航助手！", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Reports exceptions from non-UI threads. If SendMsg or anything else in the try block
        /// throws, the catch shows the exit message instead.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            string str = "=====================================================" + "\r\n";
            str = GetSysInfo();
            str += e.ExceptionObject.ToString();
            try
            {
                // ExceptionObject is typed as object, so an object that is not an Exception makes
                // this cast throw and falls to the catch.
                System.Exception error = (System.Exception)e.ExceptionObject;
                string strMessage = "非窗体线程异常 : \n\n";
                str += strMessage + error.Message + "\r\n" + error.StackTrace;
                // Reports that mention BufferedGraphicsContext are dropped without being sent.
                if (str.IndexOf("BufferedGraphicsContext") != -1) return;
                string expMessage = error.Message;
                // The full report goes first and the short exception message second. SendMsg
                // decides what to do from the second one.
                SendMsg(str, expMessage);
            }
            catch
            {
                MessageBox.Show("不可恢复的非Windows窗体线程异常，应用程序将退出！");
            }
        }

        /// <summary>
        /// Reports exceptions raised on the UI thread, with the same drop rule and argument order
        /// as the non-UI handler. Because CatchException mode is set, the application keeps running
        /// after this returns.
        /// </summary>
        private static void UIThreadException(object sender, ThreadExceptionEventArgs t)
        {
            try
            {
                string strMessage = "Windows窗体线程异常 : \n\n";
                strMessage = GetSysInfo();
                strMessage = strMessage + t.Exception.Message + "\r\n" + t.Exception.StackTrace;
                if (strMessage.IndexOf("BufferedGraphicsContext") != -1) return;
                string expMessage = t.Exception.Message;
                SendMsg(strMessage, expMessage);
            }
            catch
            {
                MessageBox.Show("不可恢复的Windows窗体异常，应用程序将退出！");
            }
        }
        /// <summary>
        /// 异常报错信息
        /// </summary>
        /// <param name="expMessage"></param>
        /// <param name="strMessage"></param>
        private static void SendMsg(string expMessage, string strMessage)
        {
            // expMessage receives the full report from every caller, and strMessage receives the
            // short message or a missing file name. A known assembly text shows a help prompt.
            // Memory-access and IOException texts are dropped. Anything else goes to CheckLoadDll
            // and, if that shows nothing, is emailed with the device summary prepended.
            string sys = "";
            // Device fields are added only when a device is linked, and the user name only when
            // someone is logged in, so sys can stay empty.
            if (Common.LinkDevice != null)
            {
                sys = Common.SOFTVER + " DevId " + Common.LinkDevice.id + " SN " + Common.LinkDevice.SN + " ASN " + Common.LinkDevice.ASN
                  + " Ver " + Common.LinkDevice.Verno + " spVer " + Common.LinkDevice.spVer;
            }
            if (Common.loginuser != null)
            {
                sys = sys + " username " + Common.loginuser.username.ToString();
            }
            // With isDebug set, the full report is also written to the local log.
            if(Common.isDebug)Common.SaveLog("pcNaviOne", "主程序崩溃"+sys, expMessage, null);
            string version = Environment.OSVersion.VersionString;
            // For this assembly text the OS version picks the prompt: a version string containing
            // 6.1.7601 gets an OK-only notice whose OK opens a forum page, and any other gets a
            // Yes/No prompt whose Yes opens a download page. No email is sent in either case.
            if (strMessage.IndexOf("Accessibility,Version=2.0.0.0，Culture=neutral,PublicKeyToken=b03f5f7f11d50a3a") > -1)
            {
                if (version.IndexOf("6.1.7601") > -1)
                {
                    if (MessageBox.Show("你安装的可能是Win7精简版操作系统！请参考官网导航助手论坛中关于Win7精简版的解决方案或联系客服(电话400-000-0000）！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK)
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", "http://forum.example/forum.php?mod=forumdisplay&fid=184");
                    }
                }
                else
                {
                    if (MessageBox.Show("导航助手需要微软.NET环境的支持，请从官网下载最新.NET版本恢复系统环境！是否从官网下载.NET？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start("iexplore.exe", "http://www.microsoft.com/zh-cn/download/details.aspx?id=25150");
                    }
                }
            }
            else if (strMessage.IndexOf("Attempted to read or write protected memory.") != -1) { }
            else if (strMessage.IndexOf("System.IO.IOException") != -1) { }
            else { if(!CheckLoadDll(strMessage))Common.SendEmail(sys + "\r\n" + expMessage); return; }
        }
        /// <summary>
        /// 获取系统相关信息
        /// </summary>
        /// <returns></returns>
        private static string GetSysInfo()
        {
            // Builds four CRLF-terminated lines: assembly version, executable path, OS version
            // string and bitness. IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one,
            // giving "64 bit mode" or "32 bit mode". Any other size gives "unknown mode".
            string str = "";
            str = str + "Application Version = " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString() + "\r\n";
            str = str + "Application Path = " + Application.ExecutablePath + "\r\n";
            str = str + "Windows Version = " + Environment.OSVersion.VersionString + "\r\n";
            str = str + ((IntPtr.Size == 8) ? "64 bit mode" : ((IntPtr.Size == 4) ? "32 bit mode" : "unknown mode")) + "\r\n";
            return str;
        }
        /// <summary>
        /// 加载Dll报错处理
        /// </summary>
        /// <returns></returns>
        private static bool CheckLoadDll(string strMessage)
        {
            // Matches missing-method, type-load and assembly-load texts in English and Chinese. On
            // a match it offers a download page and returns true, which keeps SendMsg from
            // emailing the report.
            if (strMessage.IndexOf("Method not found") > -1 || strMessage.IndexOf("System.MissingMethodException") > -1
                || strMessage.IndexOf("System.TypeLoadException") > -1 || strMessage.IndexOf("Culture=neutral, PublicKeyToken=null") > -1 
                || strMessage.IndexOf("未能加载文件或程序集") > -1 || strMessage.IndexOf("Could not load file or assembly") > -1)
            {
                if (MessageBox.Show("程序文件被破坏，请从官网下载最新版的导航助手重新安装以便恢复！是否从官网下载导航助手？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start("iexplore.exe", "http://shop.example/navupdate.php");
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// 取liveupdate文件
        /// </summary>
        /// <returns></returns>
        private static bool GetLiveUpdateFile()
        {
            // Returns false only when an exception escapes, after showing its message. A check
            // that finds nothing to update still returns true, and Main ignores the result.
            try
            {
                string SvrUrl = "";//服务器地址

                string RemotePath = "";//远程文件地址

                Hashtable FileList = new Hashtable();//需要下载的文件列表

                bool xmlDownFileIsZip = false;//压缩方式

                string msg = "";//消息

                string RemoteName = "";

                string LocalPath = Application.StartupPath + @"\liveUpdate.xml";//本地下载目录

                AutoUpdate au6 = new AutoUpdate();//实例一个自动更新的对象

                // isDebug selects which update server list the check uses.
                if (Common.isDebug) au6.ServerList = @"http://bbs.example/pcliveupdate/";
                else au6.ServerList = @"http://update.example/pcliveupdate/";//服务器地址

                au6.UpdateFileName = "liveUpdate.xml";//更新的XML文件

                int result = au6.CheckUpdate(LocalPath, out SvrUrl, out RemotePath, out FileList, out xmlDownFileIsZip, out RemoteName, out msg);//获取xml文件下需要更新的文件列表
                // RemoteName is overwritten after CheckUpdate, so DownFiles always receives
                // NaviUpdate.exe.
                RemoteName = "NaviUpdate.exe";
                // A positive result means files are to be fetched. Zero or less skips the whole
                // download and copy.
                if (result > 0)
                {
                    // RemotePath is cut to its directory part, and every downloaded file below is
                    // read from that directory.
                    RemotePath = Path.GetDirectoryName(RemotePath);
                    au6.DownFile += new DownFileEvent(au_DownFile);//追踪下载进度
                    au6.DownFiles(SvrUrl, RemotePath, FileList, xmlDownFileIsZip, RemoteName, out msg);//将需要更新的文件列表下载下来
                    string FilePath = RemotePath;
                    string objPath = Application.StartupPath;
                    // The downloaded liveUpdate.xml overwrites the copy in the program folder.
                    File.Copy(FilePath + @"\liveUpdate.xml", objPath + @"\liveUpdate.xml", true);
                    int all = FileList.Count;
                    int i = 1;

                    foreach (DictionaryEntry file in FileList)
                    {
                        // Each FileList value is a string array whose first element is the file's
                        // relative name. The same name locates both the download and its target in
                        // the program folder.
                        string[] fileArr = (string[])file.Value;//获取文件名
                        string FileName = "";
                        string SourcePath = "";
                        string FilePath2 = "";
                        SourcePath = FilePath + @"\" + fileArr[0];
                        FilePath2 =  Application.StartupPath + @"\" + fileArr[0];
                        // 只更新位于程序目录之内的文件
                        if (!Compression.IsWithinDirectory(Application.StartupPath + @"\", FilePath2))
                            continue;

                        // In zip mode the download carries the file's name with a .zip extension,
                        // so a.dll is read as a.zip and unpacked into the program folder.
                        // Otherwise the file is copied over its target.
                        if (xmlDownFileIsZip)
                        {
                            string zippath = FilePath + @"\" + Path.GetFileNameWithoutExtension(fileArr[0])+".zip";
                            Compression.unZipDirectory(zippath, Application.StartupPath);
                        }
                        else
                        {
                            Program.CopyFile(SourcePath, FilePath2, fileArr[0]);
                        }
                        i = i + 1;
                    }
                }
                else
                {
                }

                return true;
            }
            catch (Exception ex){ MessageBox.Show(ex.Message); return false; }
        }

        private static void au_DownFile(int MaxFile, int currFile, string FileName, long filesize, int scale)
        {
           
        }
        #region 自动更新 文件处理
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="SourcePath">原文件</param>
        /// <param name="objPath">目标文件</param>
        public static void CopyFile(string SourcePath, string objPath, string FileName)
        {
            // Deletes the target, then copies in 2 MB chunks, shrinking the buffer to the
            // remaining length for the last one. For example, a 5 MB file goes as 2 MB, 2 MB and 1
            // MB, and an empty source leaves an empty target. Errors are logged, not rethrown.
            try
            {

                if (File.Exists(objPath)) File.Delete(objPath);

                FileStream fileR = new FileStream(SourcePath, FileMode.Open);
                // Append creates the target, which is always missing at this point after the
                // delete above.
                FileStream fileW = new FileStream(objPath, FileMode.Append);

                int beginPos = 0;
                byte[] buffers = new byte[2 * 1024 * 1024];
                while (beginPos < fileR.Length)
                {
                    if (beginPos + buffers.Length >= fileR.Length)
                    {
                        buffers = new byte[fileR.Length - beginPos];
                    }
                    fileR.Seek(beginPos, SeekOrigin.Begin);
                    fileR.Read(buffers, 0, buffers.Length);

                    fileW.Seek(beginPos, SeekOrigin.Begin);
                    fileW.Write(buffers, 0, buffers.Length);
                    beginPos += buffers.Length;
                }
                fileR.Close();
                fileW.Close();



            }
            catch (Exception ex)
            {
                Common.SaveLog("Program.cs->CopyFile", "星途", "复制文件时出错", ex);
            }
        }
        #endregion
        public static void Inits()
        {
            ClearData();
        }


        #region 删除p2pdown和downloads文件
        /// <summary>
        /// 删除p2pdown和downloads文件
        /// </summary>
        private static void ClearData()
        {
            Fenrizo.Base.FileOperation.Operation.WindowFileCopy.DeleteFile(Application.StartupPath + "\\p2pdown.xml");
            Fenrizo.Base.FileOperation.Operation.WindowFileCopy.DeleteFile(Application.StartupPath + "\\downloads.xml");

        }
        #endregion

        /// <summary>
        /// 获取服务器IP信息
        /// </summary>
        /// <returns></returns>
        public static string getSystemVer()
        {
            // Resolves the update host and returns CRLF, the server-IP label and the first listed
            // address. The address is empty when none is listed, and the whole result is an empty
            // string if the lookup throws. Main adds this to the startup error log.
            try
            {
                string ip = "";
                IPHostEntry i = new IPHostEntry();
                i = Dns.GetHostEntry("navione.example");
                if (i != null && i.AddressList.Length > 0)
                    ip =i.AddressList[0].ToString();
                return "\r\n服务器IP："+ip;
            }
            catch
            {
                return "";
            }

        }

    }
}
