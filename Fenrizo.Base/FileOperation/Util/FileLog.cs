/*
 * Serves as a shared hub for logging and settings. Static properties read flags and folder paths
 * from system.ini, mostly through SystemIniCacheManager and partly straight through IniFile.
 * Logging methods append text blocks to files under TempPath, and each one catches its own
 * exceptions, so logging failures do not reach the caller. SaveErrorLog formats an ErrorArgs,
 * hands it to WriteLog, and, for severe levels or on request, starts a background thread that
 * mails the same text.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using GarsaVex.Control;
namespace Fenrizo.Base.FileOperation.Util
{
    public class FileLog
    {
        private static bool _AutoLogin;
        /// <summary>
        /// Absolute path of system.ini in the application folder, fixed when the class is first
        /// used; the getters below that read the ini through IniFile build the same path inline.
        /// </summary>
        public static String g_SystemIniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini");
        /// <summary>
        /// Once a non-empty value has been set, it is returned as is. Until then every read reloads
        /// UpdateList.xml from the application folder and takes the text of the first Version
        /// element. It falls back to the stored value, empty by default, when the file, the element
        /// or its text is missing or the load fails. What is read is never stored, so the file is
        /// parsed on each read.
        /// </summary>
        public static String SOFTVER
        {
            get
            {
                if (!String.IsNullOrEmpty(_SOFTVER))
                {
                    return _SOFTVER;
                }
                else
                {
                    try
                    {
                        string filepath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateList.xml");
                        string verstr = "";
                        if (File.Exists(filepath))
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.Load(filepath);
                            // "//Version" matches at any depth; for example
                            // <Update><Version>X</Version></Update> gives X.
                            XmlNode nwid = doc.SelectSingleNode("//Version");
                            if (nwid != null && nwid.InnerText != null && nwid.InnerText != "") { verstr = nwid.InnerText; }
                        }

                        if (verstr == "")
                        {
                            verstr = _SOFTVER;
                        }

                        return verstr;
                    }
                    catch
                    {
                        return _SOFTVER;
                    }
                }
            }
            set { _SOFTVER = value; }
        }
        private static string _SOFTVER = String.Empty;

        /// <summary>
        /// 是否测试配置文件
        /// </summary>
        public static bool isTestLocal
        {
            // Looked up on every read; together with isTestServer it decides isServer, which is
            // true only when both are false.
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isTestLocal"); }
        }

        /// <summary>
        /// 是否测试服务器
        /// 这儿是通集到过配置文件的值
        /// </summary>
        public static Boolean isTestServer
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isTestServer"); }
        }

        /// <summary>
        /// 是否与服务器相连
        /// </summary>
        public static bool isServer { get { return !isTestLocal && !isTestServer; } }

        /// <summary>
        /// 数据通信记录
        /// </summary>
        /// <param name="source"></param>
        public static void ReqLog(String source, String url, String xml, String result)
        {
            // Writes only when isSaveLog or isDebug is on and url is non-empty. Each call opens
            // the file, appends one timestamped block and closes it again. Despite the .xml name,
            // the entries are plain text blocks.
            try
            {
                if (isSaveLog || isDebug)
                {
                    if (!String.IsNullOrEmpty(url))
                    {
                        System.Text.StringBuilder msg = new System.Text.StringBuilder();
                        msg.Append("\r\n时间：" + DateTime.Now.ToString());
                        msg.Append("\r\n source：" + source);
                        msg.Append("\r\n url：" + url);
                        msg.Append("\r\n xml：" + xml);
                        msg.Append("\r\n result：" + result);

                        System.Diagnostics.Debug.WriteLine(msg.ToString());
                        StreamWriter sw = File.AppendText(Path.Combine(TempPath, "log_ReqLog.xml"));
                        sw.WriteLine(msg.ToString());
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            catch { }
        }
        public static void ReqLog(String source, String reqlog)
        {
            // This overload is for text that is already formatted. It is gated by isReqLog,
            // isDebug or isUpdateLog, and because isUpdateLog returns true, it writes whenever
            // reqlog is non-empty. Output goes to log_ReqLog.txt, a different file from the one
            // the four-argument overload uses.
            try
            {
                if (isReqLog || isDebug || isUpdateLog)
                {
                    if (!String.IsNullOrEmpty(reqlog))
                    {
                        System.Text.StringBuilder msg = new System.Text.StringBuilder();
                        msg.Append("\r\n source：" + source + "  时间：" + DateTime.Now.ToString());
                        msg.Append("\r\n" + reqlog);

                        System.Diagnostics.Debug.WriteLine(msg.ToString());
                        StreamWriter sw = File.AppendText(Path.Combine(TempPath, "log_ReqLog.txt"));
                        sw.WriteLine(msg.ToString());
                        sw.Close();
                        sw.Dispose();
                    }
                }
            }
            catch { }
        }

        public static string UpdateDeviceSN = null;
        public static int UpdateState = 0;

        /// <summary>
        /// 客户端升级日志处理
        /// </summary>
        /// <param name="verName"></param>
        /// <param name="content"></param>
        public static void ReqVarUpdate(String verName, String content, bool isClearContent = false)
        {
            // Keeps one log file per version name under TempPath; for example verName "v2" gives
            // "...\DownLoad\v2.txt". With isClearContent the old file is deleted first, so the log
            // starts again with this content. Unlike the other loggers here, it ignores the debug
            // and save-log flags.
            try
            {
                String logpath = Path.Combine(TempPath, verName + ".txt");
                if (isClearContent && File.Exists(logpath)) { File.Delete(logpath); }

                if (!String.IsNullOrEmpty(verName))
                {
                    System.Text.StringBuilder msg = new System.Text.StringBuilder();
                    // The content is written verbatim, with no timestamp or source header added.
                    msg.Append(content);

                    System.Diagnostics.Debug.WriteLine(msg.ToString());
                    StreamWriter sw = File.AppendText(logpath);
                    sw.WriteLine(msg.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// 状态保存
        /// </summary>
        public static bool isDebug
        {
            // Together with isSaveLog, this decides whether WriteLog and the four-argument ReqLog
            // write anything.
            get { return  SystemIniCacheManager.GetSystemIniConfigValue("isDebug"); }
        }

        /// <summary>
        /// 系统状态
        /// </summary>
        public static bool isAppDLLFileCheck
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("IsFileTest"); }
        }
        /// <summary>
        /// 是否是删除文件dll
        /// </summary>
        public static bool isDelOldFile
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isDelOldFile"); }
        }
        /// <summary>
        /// 是否是隧道
        /// </summary>
        public static bool isInOut
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isInOut"); }
        }
        /// <summary>
        /// 是否结束功能
        /// </summary>
        public static bool isCloseFunc
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isCloseFunc"); }
        }
        /// <summary>
        /// 是否检测升级包遗失
        /// </summary>
        public static bool isCheckLoss
        {
            // A constant, not read from the ini, so callers that check it always go ahead.
            get { return true; }
        }
        /// <summary>
        /// 是否打开升级记录
        /// </summary>
        public static bool isUpdateLog
        {
            // A constant true; because of it, the two-argument ReqLog writes regardless of
            // isReqLog and isDebug.
            get { return true; }
        }
        /// <summary>
        /// 是否检测UIID
        /// </summary>
        public static bool isCheckUIID
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isCheckUIID"); }
        }
        /// <summary>
        /// 是否删除数据
        /// </summary>
        public static bool isDelData
        {
            get
            {

                // Read straight from the ini file on every access, bypassing
                // SystemIniCacheManager; only the exact text "1" counts as true, so "true" or " 1"
                // gives false.
                if (IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "isDelData") == "1")
                    return true;
                else
                    return false;
            }
        }
        /// <summary>
        /// 是否保存日志
        /// </summary>
        public static bool isSaveLog
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isSaveLog"); }
        }
        /// <summary>
        /// 是否保存网络数据
        /// </summary>
        public static bool isReqLog
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("isReqLog"); }
        }
        /// <summary>
        /// 是否兼容Android
        /// </summary>
        public static bool isAndoridSupport
        {
            get
            {
                // The default is the opposite of isDelData's: only the exact text "0" turns this
                // off, and any other value reads as true.
                if (IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "isAndoridSupport") == "0")
                    return false;
                else
                    return true;
            }
            set { _isAndoridSupport = value; }
        }
        public static bool isAllowWebBrowserDrop
        {
            get { return SystemIniCacheManager.GetSystemIniConfigValue("AllowWebBrowserDrop"); }
        }

        private static bool _isAndoridSupport = true;

        #region 异常处理器（保存日志到文件；发送异常邮件）

        /// <summary>
        /// A null exception is ignored; otherwise time, message, source and stack trace go to
        /// log_NetWork.log. Unlike WriteLog, this write is not gated by isSaveLog or isDebug, and
        /// it uses the .log file rather than log_NetWork.txt.
        /// </summary>
        public static void SaveLog(Exception ex)
        {
            try
            {
                if (ex != null)
                {
                    System.Text.StringBuilder msg = new System.Text.StringBuilder();
                    msg.Append("\r\n时间：" + DateTime.Now.ToString());
                    msg.Append("\r\nMessage：" + ex.Message);
                    msg.Append("\r\nSource：" + ex.Source);
                    msg.Append("\r\nStackTrace：" + ex.StackTrace);

                    System.Diagnostics.Debug.WriteLine(msg.ToString());

                    StreamWriter sw = File.AppendText(Path.Combine(TempPath, "log_NetWork.log"));
                    sw.WriteLine(msg.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds one framed block with version, source, title, message and any exception details,
        /// then passes it to WriteLog. WriteLog adds its own time and source header and writes only
        /// when isSaveLog or isDebug is on. Mail goes out when SendMail is set or the level is
        /// A_VeryHigh, B_VeryHigh or C_High; the aliases Exception, Error and error mail too, while
        /// D_Medium, E_Low and F_Debug mail only on request. A null value throws inside the try and
        /// is reported only on the console.
        /// </summary>
        public static void SaveErrorLog(ErrorArgs value)
        {
            try
            {
                System.Text.StringBuilder msg = new System.Text.StringBuilder();
                msg.Append("=========================================================");
                msg.Append("\r\n时间：" + DateTime.Now.ToString());
                msg.Append("\r\n版本：" + SOFTVER);
                msg.Append("\r\n来源：" + value.Source);
                msg.Append("\r\n标题：" + value.title);
                msg.Append("\r\n信息：" + value.msg);
                if (value.ex != null)
                {
                    msg.Append("\r\nType：" + value.ex.GetType().Name);
                    msg.Append("\r\nMessage：" + value.ex.Message);
                    msg.Append("\r\nSource：" + value.ex.Source);
                    msg.Append("\r\nStackTrace：" + value.ex.StackTrace);
                }

                msg.Append("\r\n=========================================================\r\n");

                System.Diagnostics.Debug.WriteLine(msg.ToString());
                WriteLog(value.Source, msg.ToString());

                if (value.SendMail || value.Level == ErrorLevel.A_VeryHigh || value.Level == ErrorLevel.B_VeryHigh || value.Level == ErrorLevel.C_High)
                {
                    SendEmail(msg.ToString());
                }

            }
            catch (Exception e)
            {
                System.Console.WriteLine("ex.Source " + e.Source + "ex.Message " + e.Message + " ex.StackTrace" + e.StackTrace);
            }
        }
        /// <summary>
        /// Returns at once: each message gets its own background thread, so the caller is not
        /// blocked, no failure is reported back, and a send still pending when the process exits is
        /// dropped.
        /// </summary>
        public static void SendEmail(String msg)
        {
            try
            {
                if (String.IsNullOrEmpty(msg)) return;
                System.Threading.Thread th = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(SendEmailThread));
                th.IsBackground = true;
                th.Start(msg);
            }
            catch { }
        }

        public static void SendEmailThread(object obj)
        {
            try
            {
                string msg = (string)obj;
                string title = "";
                if (String.IsNullOrEmpty(msg)) return;
                // One tag is added to the subject when the text contains a marker. They are
                // checked in the order 【重要】, 【紧急】, 【特例】, so a message holding several gets only
                // the first of them in that order.
                if (msg.IndexOf("【重要】") >= 0) { title = "【重要】"; }
                else if (msg.IndexOf("【紧急】") >= 0) { title = "【紧急】"; }
                else if (msg.IndexOf("【特例】") >= 0) { title = "【特例】"; }

                // Sends once over SSL through a fixed SMTP host and account; any failure,
                // including a timeout, is caught and dropped.
                System.Net.Mail.SmtpClient sc = new System.Net.Mail.SmtpClient("smtp.mail.example");
                System.Net.Mail.MailMessage mm = new System.Net.Mail.MailMessage("errors@mail.example", "errors@mail.example", "导航助手-NavioneError-" + SOFTVER + title, msg);
                sc.Credentials = new System.Net.NetworkCredential("errors@mail.example", "<SMTP_PASSWORD>");
                sc.EnableSsl = true;
                sc.Send(mm);

                // The three-second pause runs only after a successful send and only delays the end
                // of this background thread.
                System.Threading.Thread.Sleep(3000);//等待三秒
            }
            catch { }
        }

        /// <summary>
        /// Appends to log_NetWork.txt only when isSaveLog or isDebug is on. An empty msg still
        /// writes, but only as a blank line, because the header is added just for non-empty text; a
        /// null msg is not equal to "" and so is written with its header.
        /// </summary>
        public static void WriteLog(String source, String msg)
        {
            try
            {
                if (isSaveLog || isDebug)
                {
                    System.Text.StringBuilder str = new System.Text.StringBuilder();
                    if (msg != "")
                    {
                        str.Append("\r\n时间：" + DateTime.Now.ToString());
                        str.Append("\r\n source：" + source);
                        str.Append("\r\n msg：" + msg);
                    }

                    StreamWriter sw = File.AppendText(Path.Combine(TempPath, "log_NetWork.txt"));
                    sw.WriteLine(str.ToString());
                    sw.Close();
                    sw.Dispose();
                }
            }
            catch { }
        }

        /// <summary>
        /// Uses the same framing as SaveErrorLog but with no version, exception type or mail. The
        /// banner, time and source are joined with no line breaks, so they run together on one
        /// line. Whether anything is written depends on WriteLog's flags.
        /// </summary>
        public static void SaveLog(String Source, String title, String msg, Exception ex)
        {
            try
            {
                System.Text.StringBuilder str = new System.Text.StringBuilder();
                str.Append("=========================================================");
                str.Append("时间：" + DateTime.Now.ToString());
                str.Append("来源：" + Source);
                str.Append("\r\n标题：" + title);
                str.Append("\r\n信息：" + msg);
                if (ex != null)
                {
                    str.Append("\r\nMessage：" + ex.Message);
                    str.Append("\r\nSource：" + ex.Source);
                    str.Append("\r\nStackTrace：" + ex.StackTrace);
                }
                str.Append("=========================================================");
                System.Diagnostics.Debug.WriteLine(str.ToString());
                WriteLog(Source, str.ToString());
            }
            catch { }

        }

        #endregion

        #region Path

        /// <summary>
        /// An empty string means no override; a non-empty value assigned through the matching
        /// setter is returned unchanged by its getter.
        /// </summary>
        private static string _BackUp = "";
        private static string _UpdateBak = "";
        private static string _TempPath = "";
         
        /// <summary>
        /// 备份路径
        /// </summary>
        public static String BackUp
        {
            // Builds the folder from the filedown key in the Config section plus "BackUp", creates
            // it if absent, and makes sure it ends with a backslash; for example filedown "D:\Nav"
            // gives "D:\Nav\BackUp\". The result is not stored, so every read goes back to the ini
            // file and the directory check.
            get
            {
                if (_BackUp != "")
                {

                    return _BackUp;
                }
                String dldir = IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown");
                // If filedown is empty, Path.Combine returns the relative "BackUp", which resolves
                // against the current working directory rather than the application folder.
                dldir = Path.Combine(dldir, "BackUp");

                if (!Directory.Exists(dldir))
                {
                    Directory.CreateDirectory(dldir);
                }

                if (dldir != null && dldir.Length > 0)
                {
                    if (dldir.LastIndexOf('\\') != (dldir.Length - 1))
                    {
                        dldir = dldir + "\\";
                    }
                }
                return dldir;
            }
            set { _BackUp = value; }
        }

        public static String UpdateBak
        {
            // Built the same way as BackUp, with the subfolder UpdateBak; for example
            // "D:\Nav\UpdateBak\".
            get
            {
                if (_UpdateBak != "")
                {

                    return _UpdateBak;
                }
                String dldir = IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown");
                dldir = Path.Combine(dldir, "UpdateBak");

                if (!Directory.Exists(dldir))
                {
                    Directory.CreateDirectory(dldir);
                }

                if (dldir != null && dldir.Length > 0)
                {
                    if (dldir.LastIndexOf('\\') != (dldir.Length - 1))
                    {
                        dldir = dldir + "\\";
                    }
                }

                return dldir;
            }
            set { _UpdateBak = value; }
        }

        public static String TempPath
        {
            // Built the same way, with the subfolder DownLoad. Every log file in this class lives
            // here, so unless a value has been assigned, each log call also re-reads the ini and
            // checks or creates the directory.
            get
            {
                if (_TempPath != "")
                {

                    return _TempPath;
                }
                String dldir = IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "filedown");
                dldir = Path.Combine(dldir, "DownLoad");

                if (!Directory.Exists(dldir))
                {
                    Directory.CreateDirectory(dldir);
                }

                if (dldir != null && dldir.Length > 0)
                {
                    if (dldir.LastIndexOf('\\') != (dldir.Length - 1))
                    {
                        dldir = dldir + "\\";
                    }
                }

                return dldir;
            }
            set { _TempPath = value; }
        }

        #endregion


        public static bool AutoLogin
        {
            get
            {
                // Reads itemlogin on every access. Convert.ToBoolean accepts "True" or "false" in
                // any letter case. When the text cannot be parsed, for example "1", the exception
                // is swallowed and the value already in _AutoLogin is returned: false at first, or
                // whatever was last set or parsed.
                String _sautologin = IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "itemlogin");
                try
                {
                    _AutoLogin = Convert.ToBoolean(_sautologin);
                }
                catch (Exception)
                {
                }
                return _AutoLogin;
            }
            set { _AutoLogin = value; }
        }
    }
}
