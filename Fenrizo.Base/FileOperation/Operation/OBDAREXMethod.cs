/*
 * Static helpers for file, folder, process, text and HTTP chores; the methods share no state, and
 * most catch exceptions, log them through FileLog.SaveLog and return a neutral value such as "",
 * false or the input instead of throwing. The file helpers build on one another: CopyFileTo clears
 * the target with DeleteFile, CopyFolderFileTo and getUpPath rely on the trailing-backslash form
 * from getDirPath, and FormatNaviPath checks isRemovable before it runs the format command.
 * Process helpers stop processes by name or run a console command and collect its redirected
 * output. Text helpers parse key=value entries, cut strings by a width where CJK characters count
 * double, and pull values out of HTML with regular expressions, while getHtmlInfo fetches a page
 * in up to three attempts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using Fenrizo.Base.FileOperation.Util;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections;
using System.Management;
using System.Threading;
using System.Diagnostics;


namespace Fenrizo.Base.FileOperation.Operation
{
    public class OBDAREXMethod
    {
        private static System.EventHandler ar;
        private static System.EventHandler at;

        /// <summary>
        /// Returns the trimmed second element only when the array has exactly two entries, e.g.
        /// {"a", " b "} gives "b"; a null array, any other length or a null second entry gives "".
        /// </summary>
        public static string getArrayValue(string[] str)
        {
            if (str != null && str.Length == 2)
            {
                string ret = str[1] == null ? "" : str[1];
                return ret.Trim();
            }
            else
                return "";
        }

        /// <summary>
        /// Stops the first running process whose name matches AppExe case-insensitively, with or
        /// without a ".exe" suffix, so both "notepad" and "NOTEPAD.EXE" match a process named
        /// notepad. The loop breaks after the first match, and failures are logged rather than
        /// thrown.
        /// </summary>
        public static void KillProcess(string AppExe)
        {
            Process[] process;
            try
            {
                process = Process.GetProcesses();
                foreach (Process p in process)
                {
                    if (p.ProcessName.ToLower() + ".exe" == AppExe.ToLower() || p.ProcessName.ToLower() == AppExe.ToLower())
                    {
                        FileLog.WriteLog("KillMain", "p.ProcessName " + p.ProcessName);
                        try
                        {
                            for (int threadsn = 0; threadsn < p.Threads.Count; threadsn++)
                            {
                                p.Threads[threadsn].Dispose();
                            }
                        }
                        catch (Exception thead_ex)
                        {
                            FileLog.SaveLog(thead_ex);
                        }
                        try
                        {
                            if (!p.HasExited)
                            {
                                // A responsive process is first asked to close its main window,
                                // and Kill is used when that request is not delivered; a process
                                // that is not responding is killed at once.
                                if (p.Responding)
                                {
                                    if (!p.CloseMainWindow()) p.Kill();
                                }
                                else
                                {
                                    p.Kill();
                                }
                            }
                        }
                        catch (Exception proclose_ex)
                        {
                            // If the close attempt threw, a kill is tried here; an exception from
                            // this Kill leaves the catch and is logged by the outer handler.
                            if (p != null) p.Kill();
                            FileLog.SaveLog(proclose_ex);
                        }
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// Cuts str to a display width of at most length, counting each character in U+4E00 to
        /// U+9FA5 as 2 and every other character as 1, and returns str unchanged when it fits.
        /// chargb counts the characters that still fit, and the loop returns as soon as the running
        /// width reaches or passes the limit. With length 3, "ab中" reaches width 4 at 中 and returns
        /// "ab", while "中文ab" reaches 4 at 文 and returns "中".
        /// </summary>
        public static string GetChinaString(string str, int length)
        {
            string temp = str;
            int charlength = 0;
            int chargb = 0;
            for (int i = 0; i < temp.Length; i++)
            {
                if (Regex.IsMatch(temp.Substring(i, 1), @"[\u4e00-\u9fa5]+"))
                    charlength += 2;
                else
                    charlength += 1;

                if (!(charlength > length))
                {
                    chargb++;
                }
                if (charlength >= length)
                {
                    return temp.Substring(0, chargb);
                }
            }
            return temp;

        }

        /// <summary>
        /// Adds a fixed 0.05 to the size, so 1.20 becomes 1.25.
        /// </summary>
        public static double AllocateSize(double fsize)
        {
            double fFinalSize = fsize;
            fFinalSize = fsize + 0.05;
            return fFinalSize;
        }

        public static string GetPassword(string pwd, string urlhead)
        {
            try
            {
                // Builds the lowercase hex MD5 of the UTF-8 bytes of pwd, 32 characters long.
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] pwdb = Encoding.GetEncoding("utf-8").GetBytes(pwd);
                byte[] hash = md5.ComputeHash(pwdb);
                string md5pwd = "";
                for (int i = 0; i < hash.Length; i++)
                {
                    md5pwd += hash[i].ToString("x2");
                }
                // When urlhead contains any of the three listed host markers, the bare digest is
                // returned; a null urlhead throws here, and the method then returns "".
                if (urlhead.IndexOf("localhost") > -1 || urlhead.IndexOf("navione") > -1 || urlhead.IndexOf("navservice.example") > -1)
                    return md5pwd;

                // Otherwise the result is the two-digit position followed by the digest with "AA"
                // inserted before that position; with ranNum set to 1, this is "01AA" plus the 32
                // hex digits, 36 characters in all.
                Random ran = new Random();
                int ranNum = ran.Next(1, 32);
                ranNum = 1;
                string chars = "AA";
                md5pwd = md5pwd.Insert(ranNum - 1, chars);
                return ranNum.ToString("00") + md5pwd;
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获得网页标题
        /// </summary>
        /// <param name="html">网页源文件</param>
        /// <returns></returns>
        public static string GetTitle(string html)
        {
            try
            {
                // Singleline mode lets the title span lines, and the ignore-case flag also matches
                // <TITLE>; quoted attribute values may contain '>' without ending the tag. The
                // lazy group stops at the first closing tag, and with no match the group value is
                // empty, so "" is returned.
                string structs = @"(?si)<title(?:\s+(?:""[^""]*""|'[^']*'|[^""'>])*)?>(?<title>.*?)</title>";
                return Regex.Match(html, structs).Groups["title"].Value.Trim();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return "";
            }
        }

        public static string ReplaceContent(string content, string reg, string newstr)
        {
            try
            {
                // An invalid pattern makes Regex.Replace throw, and the original content is then
                // returned unchanged.
                return Regex.Replace(content, reg, newstr);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return content;
            }
        }

        /// <summary>
        /// 获得编码方式
        /// </summary>
        /// <param name="response"></param>
        /// <returns></returns>
        public static Encoding GetEncoding(HttpWebResponse response)
        {
            // The system default encoding is kept whenever no usable charset is found.
            Encoding myEncoding = System.Text.Encoding.Default;
            string charset = null;
            string str = response.Headers["content-type"];
            string str1 = response.Headers["Content-Type"];
            string str2 = "";
            if (!string.IsNullOrEmpty(str))
                str2 = str;

            if (!string.IsNullOrEmpty(str1))
                str2 = str1;

            // The charset is everything after "charset=", lowercased, so "text/html;
            // charset=UTF-8" gives "utf-8".
            if (str2 != null)
            {
                int index = str2.IndexOf("charset=");
                if (index != -1)
                {
                    charset = str2.ToLower().Substring(index + 8);
                }
            }

            // With no charset in the header, charset stays null, GetEncoding(null) throws, and the
            // empty catch keeps the default; an unknown charset name ends the same way.
            if (charset != "")
            {
                try
                {
                    myEncoding = System.Text.Encoding.GetEncoding(charset);
                }
                catch
                {
                }
            }
            return myEncoding;
        }

        public static string GetPatternContent(string html, string reg, int groupN)
        {
            try
            {
                // No match, or a groupN beyond the pattern's groups, yields an empty group and so
                // ""; an invalid pattern is logged and also returns "".
                return Regex.Match(html, reg).Groups[groupN].ToString().Trim();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return "";
            }
        }


        public static Hashtable paraseParameter(string[] str)
        {
            // Turns entries like " Name = Value " into a Hashtable keyed by the trimmed,
            // lowercased name. Only the first two parts of the split on '=' are used, so "a=b=c"
            // stores "b". A null entry or one without '=' stores an empty value, and entries with
            // an empty key are skipped.
            Hashtable hash = new Hashtable();
            try
            {
                if (str != null && str.Length > 0)
                {
                    for (int i = 0; i < str.Length; i++)
                    {
                        string datastr = str[i] == null ? "" : str[i];
                        string[] keyv = datastr.Split(new char[] { '=' });
                        string key = "";
                        string v = "";

                        if (keyv.Length >= 1)
                            key = keyv[0] == null ? "" : keyv[0];

                        if (keyv.Length >= 2)
                            v = keyv[1] == null ? "" : keyv[1];
                        key = key.Trim();
                        v = v.Trim();

                        if (key.Length > 0)
                        {
                            // Hashtable.Add throws on a repeated key, e.g. "A=1" followed by
                            // "a=2"; the outer catch logs it, and only the entries added before
                            // the duplicate are returned.
                            hash.Add(key.ToLower(), v);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return hash;
        }

        public static string GetNaviType(string version)
        {
            // Classifies by the first letter of the first '-' separated part: P gives "PND", M
            // gives "PHONE", and C or any other letter gives "CAR". A trimmed length of 8 or less
            // gives "PND", and "M-S1234567" gives "PHONE".
            if (version.Trim().Length > 8)
            {
                switch (version.Split(new char[] { '-' })[0].Substring(0, 1).ToUpper())
                {
                    case "P":
                        // Each inner case returns the same value as its default, so the letter
                        // after '-' does not change the result. That part must still exist,
                        // because without a '-' followed by at least one character the indexing or
                        // Substring throws, and nothing here catches it.
                        switch (version.Split(new char[] { '-' })[1].Substring(0, 1).ToUpper())
                        {
                            case "X":
                                return "PND";
                            case "T":
                                return "PND";
                            case "M":
                                return "PND";
                            case "E":
                                return "PND";
                            default:
                                return "PND";
                        }
                    case "M":
                        switch (version.Split(new char[] { '-' })[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                return "PHONE";
                            case "N":
                                return "PHONE";
                            case "M":
                                return "PHONE";
                            case "E":
                                return "PHONE";
                            default:
                                return "PHONE";
                        }
                    case "C":
                        switch (version.Split(new char[] { '-' })[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                return "CAR";
                            case "N":
                                return "CAR";
                            case "M":
                                return "CAR";
                            case "E":
                                return "CAR";
                            default:
                                return "CAR";
                        }
                }
                return "CAR";
            }
            else
                return "PND";
        }

        /// <summary>
        /// Get Md5 Code
        /// </summary>
        public static string GetFileMD5(string path)
        {
            try
            {
                // The file is hashed as a stream, opened read-only while allowing other readers,
                // so it is never loaded whole.
                FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                MD5 MD5 = new MD5CryptoServiceProvider();

                byte[] retVal = MD5.ComputeHash(file);
                file.Close();
                // BitConverter gives "AB-CD-..."; removing the dashes leaves 32 uppercase hex
                // digits, unlike the lowercase form GetPassword builds. Any failure, such as a
                // missing file, returns "".
                string fmd5 = BitConverter.ToString(retVal);
                fmd5 = fmd5.Replace("-", "");
                return fmd5;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return "";
            }
        }

        /// <summary>
        /// 读取文件内容
        /// </summary>
        public static string ReadFile(string filepath)
        {
            try
            {
                // A null path throws at Trim and, like an empty or missing path, leads to "".
                if (string.IsNullOrEmpty(filepath.Trim()))
                    return "";

                if (!File.Exists(filepath))
                    return "";

                StreamReader sr = new StreamReader(filepath);
                string code = "";
                string total = "";
                // Lines are joined with no separator and blank lines are dropped, so a file
                // holding "a", "", "b" returns "ab".
                while (code != null)
                {
                    code = sr.ReadLine();
                    if (code != null && !code.Equals(""))
                        total += code;
                }
                sr.Close();
                return total;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return "";
            }
        }


        public static bool WriteFile(string filepath, string content)
        {
            try
            {
                // Only an existing file is written: a missing file returns false and is not
                // created.
                if (string.IsNullOrEmpty(filepath.Trim()))
                    return false;

                if (!File.Exists(filepath))
                    return false;

                FileStream file = null;
                // FileMode.Create truncates the existing file, so content replaces all of the old
                // contents.
                if (!File.Exists(filepath))
                {
                    file = new FileStream(filepath, FileMode.Create);
                }
                else
                {
                    file = new FileStream(filepath, FileMode.Create);
                }
                StreamWriter fw = new StreamWriter(file);
                fw.Write(content);
                fw.Flush();
                fw.Close();
                file.Close();
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }

        }

        public static string GetValueByHt(Hashtable hash, string key)
        {
            // Returns the ToString of the value stored under key, trimmed. A null table, a missing
            // key or a null value gives "", and a null key makes the indexer throw, which is
            // logged and also gives "".
            string value = "";
            try
            {
                if (hash == null)
                    return "";
                value = hash[key] == null ? "" : hash[key].ToString();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            return value.Trim();
        }

        public static string getHtmlInfo(string url)
        {

            // Downloads the body of a URL as text, decoded as UTF-8 whatever charset the server
            // declares.
            string info = "";
            if (string.IsNullOrEmpty(url))
                return info;

            if (url.IndexOf("http://") <= -1 && url.IndexOf("https://") <= -1 && url.IndexOf("ftp://") <= -1)
                return info;

            // Up to three attempts are made: trycnt reaches 4 on the fourth pass and the loop
            // ends, with info still empty if no attempt read a body.
            int trycnt = 0;
            FileLog.WriteLog("getHtmlInfo", "url " + url);
            while (true)
            {
                trycnt++;
                if (trycnt > 3)
                {
                    break;
                }
                try
                {
                    HttpWebRequest httpwr = (HttpWebRequest)WebRequest.Create(url);
                    httpwr.Method = "GET";
                    httpwr.UserAgent = "Opera/9.25 (Windows NT 6.0; U; en)";
                    // GetResponse throws WebException for most error statuses, and the catch below
                    // turns that into another attempt.
                    HttpWebResponse httpwrp = (HttpWebResponse)httpwr.GetResponse();
                    httpwr.KeepAlive = true;
                    httpwr.Timeout = 600000;
                    Encoding myEncoding = System.Text.Encoding.GetEncoding("utf-8");
                    try
                    {
                        if (httpwrp.StatusCode != HttpStatusCode.OK)
                        {
                            FileLog.WriteLog("getHtmlInfo url " + url, httpwrp.StatusCode.ToString());
                            // continue returns to the top of the loop, so this counts as a used
                            // attempt.
                            continue;
                        }
                    }
                    catch (System.Exception exc1)
                    {
                        FileLog.SaveLog(exc1);
                    }

                    // A failure while reading the body is logged here, and the loop still reaches
                    // the final break, so it is not retried.
                    try
                    {
                        using (Stream myStreamer = httpwrp.GetResponseStream())
                        {
                            using (StreamReader sr = new System.IO.StreamReader(myStreamer, myEncoding))
                            {
                                info = sr.ReadToEnd();
                            }
                        }
                        httpwrp.Close();
                    }
                    catch (System.Exception exc1)
                    {
                        FileLog.SaveLog(exc1);
                    }
                }
                catch (WebException ex)
                {
                    FileLog.SaveLog(ex);
                    continue;
                }
                catch (System.Exception exc1)
                {
                    FileLog.SaveLog(exc1);
                    continue;
                }
                break;
            }
            return info;
        }




        public static bool FormatNaviPath(string Path)
        {
            // Formats the whole drive holding Path as FAT32, which erases everything on it, not
            // just the folder. Path must be an existing directory in drive-letter form, so
            // "E:\maps" gives the target "E:", and the drive must be removable. Otherwise, or on
            // any error including a null Path, false is returned.
            string link = "";
            bool f = false;
            try
            {
                if (string.IsNullOrEmpty(Path.Trim()))
                    return false;

                if (!Directory.Exists(Path))
                    return false;

                if (Path != null && Path.Length > 0 && Path.IndexOf(':') == 1)
                {
                    link = Path.Substring(0, 2);
                }
                else
                {
                    return f;
                }
                // Fixed, network and other non-removable drives return false without running
                // anything.
                if (OBDAREXMethod.isRemovable(Path))
                {
                    System.Diagnostics.DataReceivedEventHandler formatDataReceivedEventHandle = null;
                    System.Diagnostics.DataReceivedEventHandler formatErrorDataReceivedEventHandle = null;


                    string fs = "FAT32";
                    StringBuilder result = new StringBuilder();
                    string msg = "";
                    try
                    {
                        Process p = new Process();
                        p.StartInfo.FileName = "cmd.exe";
                        p.StartInfo.UseShellExecute = false;
                        p.StartInfo.RedirectStandardInput = true;
                        p.StartInfo.RedirectStandardOutput = true;
                        p.StartInfo.RedirectStandardError = true;
                        p.StartInfo.CreateNoWindow = true;

                        // Standard output and error lines go to the same buffer, and msg takes a
                        // snapshot of it after each non-empty line.
                        p.OutputDataReceived +=
                             formatDataReceivedEventHandle ?? (formatDataReceivedEventHandle = new DataReceivedEventHandler((object sender, DataReceivedEventArgs e) =>
                            {
                                if (!String.IsNullOrEmpty(e.Data))
                                {
                                    result.AppendLine(e.Data.Trim());
                                    msg = result.ToString();
                                }
                            }));
                        p.ErrorDataReceived += formatErrorDataReceivedEventHandle ?? (formatErrorDataReceivedEventHandle = new DataReceivedEventHandler((object sender, DataReceivedEventArgs e) =>
                        {
                            if (!String.IsNullOrEmpty(e.Data))
                            {
                                result.AppendLine(e.Data.Trim());
                                msg = result.ToString();
                            }
                        }));

                        p.Exited += (sender, e) =>
                        {

                        };

                        // Asynchronous reading must start after Start. The command goes to the
                        // shell's standard input, then "exit" ends cmd once format finishes; /y
                        // skips the confirmation, /x dismounts the volume first and /q does a
                        // quick format.
                        p.Start();
                        p.BeginOutputReadLine();
                        p.BeginErrorReadLine();
                        p.StandardInput.WriteLine(string.Format("format {0}  /fs:{1}  /y /x /q", link, fs));
                        p.StandardInput.WriteLine("exit");
                        // WaitForExit with no timeout also waits for the redirected asynchronous
                        // output to be delivered, so msg is complete before it is checked.
                        p.WaitForExit();
                        if (p.HasExited)
                        {
                            f = true;
                        }
                        p.Close();
                        // Success is judged from the text, not the exit code: output that contains
                        // the Chinese phrases for "cannot format" or either write-protection
                        // wording gives false, and anything else gives true.
                        if (msg.IndexOf("无法格式化") >= 0 || msg.IndexOf("这个卷有写入保护") >= 0 || msg.IndexOf("此卷受写保护") >= 0)
                        {
                            f = false;
                        }
                        else
                        {
                            f = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                        f = false;
                    }
                }
                else
                {
                    f = false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                f = false;
            }

            return f;
        }






        /// <summary>
        /// 运行CMD
        /// </summary>
        /// <param name="cmdexe"></param>
        /// <param name="args"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        public static string RunCommand(string cmdexe, string args, bool wait)
        {
            // Runs cmdexe, or cmd.exe when it is empty, with args as its command line, and also
            // writes args and then "exit" to its standard input. It blocks until the process exits
            // and returns every non-empty stdout and stderr line, trimmed, in arrival order. A
            // null args becomes "exit", and the call and its output are logged.
            Process process;
            try
            {
                StringBuilder result = new StringBuilder();
                ProcessStartInfo procStartInfo;

                process = new Process();

                wait = true;

                if (cmdexe == "") cmdexe = "cmd.exe";
                if (args == null) args = "exit";
                procStartInfo = new ProcessStartInfo(cmdexe, args.ToString());

                procStartInfo.CreateNoWindow = true; //do not display a windows
                procStartInfo.ErrorDialog = false;
                procStartInfo.UseShellExecute = false;
                procStartInfo.RedirectStandardInput = true;
                procStartInfo.RedirectStandardOutput = true;
                procStartInfo.RedirectStandardError = true;
                procStartInfo.WindowStyle = ProcessWindowStyle.Hidden;

                process.StartInfo = procStartInfo;

                process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        result.AppendLine(e.Data.Trim());
                    }
                };
                process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs e)
                {
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        result.AppendLine(e.Data.Trim());
                    }
                };

                process.Exited += delegate(object sender, EventArgs e)
                {
                };

                try
                {
                    // Writing to standard input before the asynchronous readers start is allowed,
                    // because the reader calls only have to follow Start. A start or I/O failure
                    // is logged, and the output gathered so far, usually empty, is still returned.
                    process.Start();
                    process.StandardInput.WriteLine(args);
                    process.StandardInput.WriteLine("exit");

                    process.BeginOutputReadLine();
                    process.BeginErrorReadLine();
                    process.WaitForExit();
                    process.Close();
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
                FileLog.WriteLog("RunCommand", Path.GetFileName(procStartInfo.FileName) + " args " + procStartInfo.Arguments + "\r\n result " + result.ToString());
                return result.ToString();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// 判断目录是否可移动设备
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool isRemovable(string path)
        {
            // True only when DriveInfo reports a removable drive for the drive of path; any
            // exception while building or querying DriveInfo gives false.
            bool isremov = false;
            // Grab the drive’s information
            try
            {
                DriveInfo d = new DriveInfo(path);
                if (d.DriveType == DriveType.Removable)
                    isremov = true;
                else
                    isremov = false;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                isremov = false;
            }
            return isremov;
        }

        /// <summary>
        /// 检测写保护，写入失败返回 true
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public static bool WritePprotection(string filepath)
        {
            // Tests writability by writing a short marker string to filepath: a missing file is
            // created, and an existing one is opened without truncation, so only its first bytes
            // are overwritten. The file is left in place. Returns false when the write succeeds
            // and true when any exception occurs, such as write protection or denied access.
            try
            {
                FileStream file = null;
                if (!File.Exists(filepath))
                {
                    file = new FileStream(filepath, FileMode.Create);
                }
                else
                {
                    file = new FileStream(filepath, FileMode.Open);
                }
                StreamWriter fw = new StreamWriter(file);
                fw.Write("Navione");
                fw.Flush();
                fw.Close();
                file.Close();
                return false;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return true;
            }
        }
        /// <summary>
        /// 杀死 WinRar 进程
        /// </summary>
        public static void KillWinRar()
        {

            // Kills every process named winrar, matched case-insensitively; ProcessName has no
            // ".exe" suffix, so that is the full name. A Kill that throws ends the loop, and any
            // later matches keep running.
            try
            {
                Process[] process = Process.GetProcesses();
                foreach (Process p in process)
                {
                    if (p.ProcessName.ToLower().Equals("winrar"))
                    {
                        p.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }


        /// <summary>
        /// 获取文件夹大小
        /// </summary>
        /// <param name="dirPath"></param>
        /// <returns></returns>
        public static long GetDirectoryLength(string dirPath)
        {
            // Gives the total size in bytes of all files under dirPath by recursing into each
            // subfolder, so a 100-byte file plus a subfolder holding 50 bytes gives 150. A missing
            // directory counts as 0, and nothing is caught, so an access error reaches the caller.
            if (!Directory.Exists(dirPath)) return 0;
            long len = 0;

            DirectoryInfo di = new DirectoryInfo(dirPath);

            foreach (FileInfo fileInfo in di.GetFiles())
            {
                if (fileInfo.Exists)
                    len += fileInfo.Length;
            }

            DirectoryInfo[] dis = di.GetDirectories();
            if (dis.Length > 0)
            {
                for (int i = 0; i < dis.Length; i++)
                {
                    len += GetDirectoryLength(dis[i].FullName);
                }
            }

            return len;
        }

        public static void DeleteFolder(string dir)
        {
            // Deletes the contents of dir depth-first, then dir itself, resetting each file's
            // attributes to Normal so a read-only flag does not block File.Delete. A file that
            // cannot be deleted is logged and skipped; the folder is then not empty, so
            // Directory.Delete throws and is logged, and each parent's delete fails the same way.
            try
            {
                if (string.IsNullOrEmpty(dir.Trim()))
                    return;

                if (!Directory.Exists(dir))
                    return;

                string[] FileOrDir = Directory.GetFileSystemEntries(dir);
                foreach (string path in FileOrDir)
                {
                    if (File.Exists(path))
                    {
                        FileInfo file = new FileInfo(path);
                        if (file.Attributes.ToString().IndexOf("Readonly") != 1)
                        {
                            file.Attributes = FileAttributes.Normal;
                        }
                        try
                        {
                            File.Delete(path);
                        }
                        catch (Exception ex)
                        {
                            FileLog.SaveLog(ex);
                        }
                        file = null;
                    }
                    else
                    {
                        // Any entry that is not a file is treated as a subfolder and removed by
                        // recursion.
                        DeleteFolder(path);
                    }
                }
                Directory.Delete(dir);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }

        public static void ReName(string oldFileName, string newFileName)
        {
            // Resets the attributes of oldFileName to Normal and moves it to newFileName, and does
            // nothing when the source is missing. File.Move throws if newFileName already exists,
            // and that is logged with both names.
            try
            {
                if (File.Exists(oldFileName))
                {
                    FileInfo file = new FileInfo(oldFileName);
                    if (file.Attributes.ToString().IndexOf("Readonly") != 1)
                    {
                        file.Attributes = FileAttributes.Normal;
                    }

                    FileLog.WriteLog("OBDAREXMethod.cs ReName", oldFileName + " 文件重命名 " + newFileName);
                    File.Move(oldFileName, newFileName); //文件重命名
                    File.Delete(oldFileName);
                    file = null;
                }
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("OBDAREXMethod.cs ReName Error", oldFileName + " 文件重命名 " + newFileName); 
                FileLog.SaveLog(ex);
            }
        }


        /// <summary>
        /// 复制文件夹以及目录下的所有文件和子目录
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="destPath"></param>
        public static void CopyFolderFileTo(string srcPath, string destPath)
        {
            try
            {
                // Copies the files and subfolders of srcPath recursively into destPath, creating
                // it if needed and overwriting files of the same name.
                FileLog.WriteLog("OBDAREXMethod.cs CopyFolderFileTo", srcPath + " 复制目录 " + destPath);
                // The trailing backslash lets destPath + name form child paths: "D:\out" becomes
                // "D:\out\", and a.txt goes to "D:\out\a.txt".
                destPath = getDirPath(destPath);
                DirectoryInfo dir = new DirectoryInfo(srcPath);
                if (!Directory.Exists(destPath))
                    Directory.CreateDirectory(destPath);

                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo f in files)
                {
                    File.Copy(f.FullName, destPath + f.Name, true);
                }

                DirectoryInfo[] dirs = dir.GetDirectories();
                foreach (DirectoryInfo d in dirs)
                {
                    // Each call has its own try, so a failure inside a subfolder stops only that
                    // subtree, while a failure at this level skips the rest of its files and
                    // folders.
                    CopyFolderFileTo(d.FullName, destPath + d.Name);
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="sourceFilePath">原始文件名全路径</param>
        /// <param name="destFilePath">目标文件名全路径</param>
        public static bool CopyFileTo(string sourceFilePath, string destFilePath)
        {
            try
            {
                // Returns false when the source is missing or the copy throws. The destination is
                // first removed through DeleteFile, which resets its attributes so a read-only
                // target does not block the overwrite.
                if (File.Exists(sourceFilePath))
                {
                    DeleteFile(destFilePath);
                    FileInfo fi = new FileInfo(sourceFilePath);
                    DeleteFile(destFilePath);
                    fi.CopyTo(destFilePath, true);  //强制覆盖
                    fi = null;
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 强行删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public static bool DeleteFile(string fileName)
        {
            try
            {
                // Resets the attributes to Normal and deletes. Returns true both when the file was
                // deleted and when it did not exist, and false only when an exception occurs.
                if (File.Exists(fileName))
                {
                    FileInfo file = new FileInfo(fileName);
                    if (file.Attributes.ToString().IndexOf("Readonly") != 1)
                    {
                        file.Attributes = FileAttributes.Normal;
                    }
                    file = null;
                    File.Delete(fileName);
                }
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        /// <param name="path"></param>
        public static bool CreateDir(string path)
        {
            try
            {
                // DirectoryInfo.Create also creates any missing parent folders, so true means the
                // directory exists afterwards or already did.
                if (!Directory.Exists(path))
                {
                    FileLog.WriteLog("OBDAREXMethod.cs CreateDir", " 创建目录 " + path);
                    DirectoryInfo di = new DirectoryInfo(path);
                    di.Create();

                }
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        public static string getDirPath(string path)
        {
            // Appends a backslash unless the path already ends with one, so "C:\a" becomes
            // "C:\a\"; null or empty input is returned unchanged.
            if (path != null && path.Length > 0)
            {
                if (!(path.LastIndexOf('\\') == path.Length - 1))
                {
                    path += "\\";
                }
            }
            return path;
        }

        /// <summary>
        /// 获得上层目录
        /// /空或长度小于2
        /// /root/a/
        /// \ch_garmin_mu.img
        /// 切换到上一层目录操作
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static string getUpPath(string path)
        {
            try
            {
                // Drops a trailing backslash, cuts from the last remaining backslash, then adds a
                // trailing one again: "C:\a\b\" gives "C:\a\", "C:\a\" gives "C:\", and "C:\"
                // stays "C:\". A backslash at index 0 is not cut, so "\x.img" becomes "\x.img\".
                // Paths of length 0 or 1 come back unchanged, and a null path is logged and
                // returned as null.
                if (path.Length > 1)
                {
                    if (path.LastIndexOf("\\") == path.Length - 1)
                    {
                        path = path.Substring(0, path.Length - 1);
                    }

                    if (path.LastIndexOf("\\") > 0)
                    {
                        path = path.Substring(0, path.LastIndexOf("\\"));
                    }
                    path = getDirPath(path);
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return path;
        }




        /// <summary>
        /// 修改目录下所有文件的属性
        /// </summary>
        /// <param name="dirPath"></param>
        public static void ChangeDirAttributes(string dirPath)
        {
            try
            {
                // Walks dirPath recursively and sets the attributes of each read-only file to
                // Normal, which also clears flags such as hidden or system on those files; other
                // files are left as they are. Each level has its own try, so an exception ends
                // only the folder being processed and its remaining entries.
                if (!System.IO.Directory.Exists(dirPath)) return;
                System.IO.DirectoryInfo di = new DirectoryInfo(dirPath);
                if (di == null) return;
                foreach (System.IO.FileInfo fileInfo in di.GetFiles())
                {
                    if (fileInfo == null) continue;
                    if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                    {
                        fileInfo.Attributes = System.IO.FileAttributes.Normal;
                    }
                }
                DirectoryInfo[] dis = di.GetDirectories();
                if (dis.Length > 0)
                {
                    for (int i = 0; i < dis.Length; i++)
                    {
                        ChangeDirAttributes(dis[i].FullName);
                    }
                }
                dis = null;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }


        /// <summary>
        /// 修改文件属性
        /// </summary>
        /// <param name="filePath"></param>
        public static void ChangeFileAttributes(string filePath)
        {
            try
            {
                // Applies the same read-only reset to a single file; a missing file is ignored.
                if (!System.IO.File.Exists(filePath)) return;
                System.IO.FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo == null) return;
                if (fileInfo.Attributes.ToString().IndexOf("ReadOnly") != -1)
                {
                    fileInfo.Attributes = System.IO.FileAttributes.Normal;
                }
                fileInfo = null;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }

    }
}
