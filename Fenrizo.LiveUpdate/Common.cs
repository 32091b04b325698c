/*
 * Static helpers shared by the updater: settings from system.ini in the program directory, read
 * through the Win32 GetPrivateProfileString call; the choice of server address; append-only log
 * files; file MD5 hashing; and process helpers for elevation, killing and instance checks. The
 * ini-backed properties isDebug, isReqLog and TempPath re-read the file on each access, so urlhead
 * can switch servers between calls without a restart. TempPath caches nothing unless a value is
 * set explicitly. Each logging method swallows every exception, so a failed write never reaches
 * its caller.
 */
using System;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace Fenrizo.LiveUpdate
{
    public static class Common
    {
        /// <summary>
        /// The Win32 call returns the number of characters copied; IniReadValue ignores that count
        /// and reads the buffer instead.
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key,
   string def, StringBuilder retVal, int size, string filePath);

        //正式服务器地址
        private static string _urlhead = "http://update.example/index.php";
        //测试服务器地址
        private static string _test_urlhead = "http://test.update.example/www/index.php";
        /// <summary>
        /// Evaluated on each access through isDebug, which reads system.ini every time.
        /// </summary>
        public static string urlhead
        {
            get
            {
                if (isDebug)
                    return _test_urlhead;
                else
                    return _urlhead;
            }
        }


        /// <summary>
        /// A missing file, section or key yields the "" default. Values longer than the
        /// 255-character buffer come back truncated.
        /// </summary>
        public static string IniReadValue(string Path, string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, Path);
            return temp.ToString();
        }

        /// <summary>
        /// 是否保存日志
        /// </summary>
        public static bool isSaveLog
        {
            // A constant true, so every SaveLog overload writes regardless of isDebug.
            get { return true; }
        }

        public static bool isDebug
        {
            get
            {
                // True only when the Server key is exactly "33"; any other value, or a missing
                // key, selects the production address.
                if (IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "Server") == "33")
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 是否保存请求日志
        /// </summary>
        public static bool isReqLog
        {
            get
            {
                // Same exact comparison as isDebug, applied to the IsReqLog key; it gates ReqLog.
                if (IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "IsReqLog") == "33")
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// An empty string means no explicit value has been set, and the getter falls back to
        /// system.ini.
        /// </summary>
        private static string _TempPath = "";
        public static string TempPath
        {
            get
            {
                // Example: filedown = "D:\" gives "D:\DownLoad\". A missing key gives "DownLoad\",
                // which is relative to the current directory. Setting TempPath back to "" restores
                // the ini lookup.
                if (_TempPath != "")
                    return _TempPath;
                else
                {
                    string workDrive = Common.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown");
                    return Path.Combine(workDrive, "DownLoad\\");
                }
            }
            set
            {
                _TempPath = value;
            }
        }

        #region 保存本地log
        /// <summary>
        /// A null exception still appends a blank line to the file, because the empty builder is
        /// written anyway.
        /// </summary>
        public static void SaveLog(Exception ex)
        {
            try
            {
                if (isSaveLog || isDebug)
                {
                    StringBuilder str = new StringBuilder();
                    if (ex != null)
                    {
                        str.Append("\r\n" + "时间：" + DateTime.Now.ToString());
                        str.Append("\r\n" + "Message：" + ex.Message);
                        str.Append("\r\n" + "Source：" + ex.Source);
                        str.Append("\r\n" + "StackTrace：" + ex.StackTrace);
                    }
                    System.Diagnostics.Debug.WriteLine(str.ToString());
                    // File.AppendText creates the log file if it does not exist yet.
                    StreamWriter sw = File.AppendText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"log_AutoUpdate.log"));
                    sw.WriteLine(str.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes to the same .log file as the one-argument overload, but always records the time
        /// and source, even when ex is null.
        /// </summary>
        public static void SaveLog(string source, Exception ex)
        {
            try
            {
                if (isSaveLog || isDebug)
                {
                    StringBuilder str = new StringBuilder();
                    str.Append("\r\n" + "时间：" + DateTime.Now.ToString());
                    str.Append("\r\n" + "Source：" + source);
                    if (ex != null)
                    {
                        str.Append("\r\n" + "Message：" + ex.Message);
                        str.Append("\r\n" + "StackTrace：" + ex.StackTrace);
                    }
                    System.Diagnostics.Debug.WriteLine(str.ToString());
                    StreamWriter sw = File.AppendText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"log_AutoUpdate.log"));
                    sw.WriteLine(str.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// This overload writes to log_AutoUpdate.txt, a different file from the exception
        /// overloads. An empty msg appends only a blank line.
        /// </summary>
        public static void SaveLog(string source, string msg)
        {
            try
            {
                if (isSaveLog || isDebug)
                {
                    StringBuilder str = new StringBuilder();
                    if (msg != "")
                    {
                        str.Append("\r\n" + "时间：" + DateTime.Now.ToString());
                        str.Append("\r\n" + " source：" + source);
                        str.Append("\r\n" + " msg：" + msg);
                    }
                    System.Diagnostics.Debug.WriteLine(str.ToString());
                    StreamWriter sw = File.AppendText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"log_AutoUpdate.txt"));
                    sw.WriteLine(str.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Appends to log_ReqLog.xml only when isReqLog or isDebug is set, and skips null or empty
        /// text.
        /// </summary>
        public static void ReqLog(string source, string reqlog)
        {
            try
            {
                if (isReqLog || isDebug)
                {
                    if (!String.IsNullOrEmpty(reqlog))
                    {
                        StringBuilder str = new StringBuilder();
                        str.Append("\r\n" + " source：" + source + "  时间：" + DateTime.Now.ToString());
                        str.Append("\r\n" + reqlog);
                        System.Diagnostics.Debug.WriteLine(str.ToString());
                        StreamWriter sw = File.AppendText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"log_ReqLog.xml"));
                        sw.WriteLine(str.ToString());
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// 是否vista及更高版本
        /// </summary>
        /// <returns></returns>
        [System.Diagnostics.DebuggerNonUserCode]
        public static bool IsWindowsVistaOrHigher()
        {
            // Major version 6 is Vista; StartProcessByAdmin and GetIsAdmin use this to decide
            // whether elevation applies.
            if (System.Environment.OSVersion.Version.Major >= 6)//Vista   
                return true;
            return false;
        }

        /// <summary>
        /// 获取MD5值
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns></returns>
        public static string GetMD5Hash(string pathName)
        {
            // Returns null for a missing file or a read error. Otherwise it returns 32 uppercase
            // hex digits: BitConverter gives "AB-01-..." and removing the dashes gives "AB01...".
            // Callers compare it ignoring case.
            if (!System.IO.File.Exists(pathName))
            {
                return null;
            }
            string sReturn = "";
            string sTemp = "";
            byte[] hash;
            FileStream stream = null;
            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
            try
            {
                // FileShare.ReadWrite allows hashing a file that another process still has open
                // for writing.
                stream = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                hash = md5CSP.ComputeHash(stream);
                stream.Dispose();
                stream.Close();
                stream = null;
                sTemp = BitConverter.ToString(hash);
                // 替换-
                sTemp = sTemp.Replace("-", "");
                sReturn = sTemp;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
                return null;
            }
            finally
            {
                // Reached with a live stream only when ComputeHash or an earlier step threw before
                // the stream was set to null.
                try
                {
                    if (stream != null)
                    {
                        stream.Dispose();
                        stream.Close();
                    }
                }
                catch
                {
                }
            }
            return sReturn;
        }

        /// <summary> 
        /// 获得是否以Admin方式运行 
        /// </summary> 
        public static bool GetIsAdmin()
        {
            // Before Vista this reports admin without checking the current user's role.
            if (!IsWindowsVistaOrHigher())
                return true;
            bool isAdmin = false;
            WindowsIdentity user = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(user);
            isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            return isAdmin;
        }

        /// <summary>
        /// 启动一个应用程序
        /// </summary>
        /// <returns></returns>
        public static bool StartProcessByAdmin(string app, string[] args)
        {
            // Returns true once Process.Start accepts the request, without waiting for the program
            // to run. Arguments are joined with single spaces and are not quoted.
            bool returnValue = false;
            try
            {
                if ((app.IndexOf("http:") > -1)&&File.Exists(app))
                    return returnValue;
                System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo();
                startInfo.FileName = app;
                if (args != null && args.Length > 0)
                    startInfo.Arguments = string.Join(" ", args);
                //请求权限
                startInfo.Verb = "runas";
                if (!IsWindowsVistaOrHigher())
                    startInfo.Verb = "";
                System.Diagnostics.Process.Start(startInfo);
                returnValue = true;
            }
            catch (Exception e)
            {
                returnValue = false;
                SaveLog(e);
            }
            return returnValue;
        }

        /// <summary>
        /// 根据应用程序名，结束进程。返回 true/false
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static bool KillApp(string appName)
        {
            // Matches a process name with or without ".exe", ignoring case, and kills only the
            // first match. It returns true even when no process matched; false means an exception
            // was raised.
            try
            {
                System.Diagnostics.Process[] myProcess = System.Diagnostics.Process.GetProcesses();
                System.Text.StringBuilder sb;
                foreach (System.Diagnostics.Process p in myProcess)
                {
                    if (p.ProcessName.ToLower() + ".exe" == appName.ToLower() || p.ProcessName.ToLower() == appName.ToLower())
                    {
                        sb = new StringBuilder();
                        sb.Append("KillAppName " + "p.ProcessName" + p.ProcessName);
                        for (int i = 0; i < p.Threads.Count; i++)
                        {
                            if (p.Threads[i] == null) continue; // Mono lists another process's threads as empty entries
                            p.Threads[i].Dispose();
                            sb.Append("KillAppName " + i.ToString() + " p.Threads[i].Dispose())" + p.Threads[i].Id);
                        }

                        SaveLog("强制关闭进程", sb.ToString());
                        // Kill does not wait for the process to exit, so files it holds may still
                        // be locked right after this returns.
                        p.Kill();
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 检查应用程序是否正在运行
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public static bool GetRunningInstance(string appName)
        {
            // GetProcessesByName expects a name without the extension, so ".exe" is removed first.
            // Matches are then confirmed by main module name, and the current process is excluded,
            // so a second copy of the caller counts but the caller itself does not.
            appName = appName.Replace(".exe", "");
            Process currentProcess = Process.GetCurrentProcess();
            Process[] plist = Process.GetProcessesByName(appName);
            foreach (Process p in plist)
            {
                if (p.MainModule.ModuleName.Replace(".exe", "").ToUpper() == appName.Replace(".exe", "").ToUpper())
                {
                    if (p.Id != currentProcess.Id)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 运用互斥体的方式判断程序是否在运行:
        /// </summary>
        /// <param name="appName">应用名</param>
        /// <returns>true/false</returns>
        public static bool IsRun(string appName)
        {
            // The ".exe" suffix is removed so that "App" and "App.exe" use the same mutex name.
            appName = appName.Replace(".exe", "");
            System.Threading.Mutex instance = new System.Threading.Mutex(true, appName);
            bool returnValue = false;
            bool owned = false;
            try
            {
                // A zero timeout makes this a non-blocking test: failure to acquire means another
                // holder has the named mutex, reported as running (true).
                if (instance.WaitOne(0, false))
                {
                    owned = true;
                    returnValue = false;
                }
                else
                    returnValue = true;
            }
            catch (Exception ex)
            {
                instance.ReleaseMutex();
                SaveLog(ex);
            }
            finally
            {
                if (owned)
                    instance.ReleaseMutex();
            }
            return returnValue;
        }
    }
}
