/*
 * Checks a remote update list against a local one and downloads the files that changed.
 * CheckUpdate takes the base URL from the local config file's Url node, or from ServerList when
 * that file is absent or unreadable. DownUpdateList then saves the server list into a temp folder,
 * and CheckForUpdateList compares it with the local list. The result is a Hashtable keyed by file
 * name, whose values are arrays of name, version and zip file name. The caller passes that table,
 * the base URL, the zip flag and the EntryPoint name to one of the DownFiles overloads. DownFiles
 * ends the running main program, then downloads each entry and raises DownFile to report progress.
 */
using System;
using System.IO;
using System.Collections;
using System.Diagnostics;
using System.Net;
using System.Windows.Forms;

namespace Navi.Control.Autoupdate
{
    public class AutoUpdate : IAutoUpdate
    {
        #region 变量

        /// <summary>
        /// Fallback base URL, used when the config file is missing or its Url node cannot be read.
        /// It is joined directly to file names, so it needs a trailing slash. When it is empty
        /// there is no fallback and CheckUpdate returns -1; when it is set, CheckForUpdateList also
        /// accepts a missing local list.
        /// </summary>
        private string m_ServerList = "";
        /// <summary>
        /// Name of the list file in two places: on the server, where it is appended to the base
        /// URL, and in the temp folder, where the downloaded copy is saved.
        /// </summary>
        private string m_UpdateFileName = "UpdateList.xml";
        /// <summary>
        /// Chunk size for the streaming DownFiles overload; the other overload allocates a buffer
        /// as large as the whole file.
        /// </summary>
        private const int buff_size = 50240;
        #endregion

        #region 属性

        /// <summary>
        /// 列表下载路径,服务器IP,最后是/
        /// </summary>
        public string ServerList
        {
            get
            {
                return m_ServerList;
            }
            set
            {
                m_ServerList = value;
            }
        }

        /// <summary>
        /// 升级列表文件名,一般不改动
        /// </summary>
        public string UpdateFileName
        {
            get
            {
                return m_UpdateFileName;
            }
            set
            {
                m_UpdateFileName = value;
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// Raised with the file count, the 1-based file number, a file name, a size and a
        /// percentage; what is passed as the size during progress differs between the two
        /// overloads.
        /// </summary>
        public event DownFileEvent DownFile;
        #endregion
        #region 构造函数
        public AutoUpdate()
        {
        }
        #endregion

        #region 公开方法

        /// <summary>
        /// 该函数用于检查更新列表文件
        /// </summary>
        /// <param name="configfile">本地升级设定文档</param>
        /// <returns>
        ///  0 有列表文件，没有更新
        /// 	1 发现没下载的文件
        /// -1 	检查本地文件有问题
        /// -2 	下载服务器文件有问题，并返回
        /// -3 	本地文件无
        /// -4 	服务器文件无
        /// -6未知错误
        /// 999 强制升级
        /// </returns>
        public int CheckUpdate(string configfile)
        {
            // Runs the full check but throws away every out value, so only the status code reaches
            // the caller.
            string updateUrl = "";
            string msg = "";
            string localpath = "";
            string serverLocalPath = "";
            bool blnzip = false;
            Hashtable htUpdateFile;
            return CheckUpdate(configfile, out localpath, out updateUrl, out htUpdateFile, out blnzip, out msg, out serverLocalPath);
        }

        /// <summary>
        /// 该函数用于检查更新列表文件
        /// </summary>
        /// <param name="configfile">本地升级设定文档</param>
        /// <returns>
        ///  0 有列表文件，没有更新
        /// 	1 发现没下载的文件
        /// -1 	检查本地文件有问题
        /// -2 	下载服务器文件有问题，并返回
        /// -3 	本地文件无
        /// -4 	服务器文件无
        /// -6未知错误
        /// 999 强制升级
        /// </returns>
        public int CheckUpdate(string configfile, out string updateUrl, out string serverLocalPath,out Hashtable htUpdateFile, out bool blnzip, out string appExe, out string msg) 
        {
            // Out values are set first so every early return leaves them defined; msg and
            // serverLocalPath are assigned on each path below.
            htUpdateFile = null;
            updateUrl = "";
            appExe = "";
            blnzip = false;
           

            //服务登陆器升级列表文件名
            string  serverXmlFile = "";
            string serverUpdateFile = "";
  
            if (File.Exists(configfile))
            {
                try
                {
                    // If XmlFile.GetNodeValue throws here, control moves to the ServerList
                    // fallback in the catch.
                    updateUrl = XmlFile.GetNodeValue(configfile, "//Url");
                    // When isDebug is set, the configured URL is replaced by a fixed test server.
                    if (pcNaviOne.Common.isDebug)
                    {
                        updateUrl = "http://update-server.example/pcliveupdate/";
                    }
                    // The list name is appended straight to the base URL, so the configured Url
                    // must end with a slash.
                    serverUpdateFile = updateUrl + m_UpdateFileName;

                }
                catch (Exception ex)
                {
                    pcNaviOne.Common.SaveLog(ex);
                    if (m_ServerList != "")
                    {
                        updateUrl = m_ServerList;
                        //退而求又次之
                        serverUpdateFile = m_ServerList + m_UpdateFileName;
                    }
                    else
                    {
                        msg = "本地更新配置文件错误或已损坏！";
                        serverLocalPath = "";
                        return -1;
                    }
                }
            }
            else
            {
                if (m_ServerList != "")
                {
                    updateUrl = m_ServerList;
                    serverUpdateFile = m_ServerList + m_UpdateFileName;
                }
                else
                {
                    msg = "本地更新配置文件错误或已损坏！";
                    serverLocalPath = "";
                    return -1;
                }
            }

            Console.WriteLine("downServerxml " + serverUpdateFile);
            //下载服务器更新列表文件
            serverXmlFile = DownUpdateList(serverUpdateFile,out serverLocalPath, out msg);

            // DownUpdateList returns "" on any failure and also when the server reports no
            // content. Both cases end here with -2, and the fixed message replaces whatever
            // message it set.
            if ((serverXmlFile == "") || (!File.Exists(serverXmlFile)))
            {
                msg = "服务器更新列表下载失败";
                serverLocalPath = "";
                return -2;
            }
            else
            {
                Console.WriteLine("serverxml " + serverXmlFile);

                if (serverXmlFile == "") return 0;
                else
                {
                    //return 0 没有更新,＞0 有更新
                    int result = CheckForUpdateList(serverXmlFile, configfile, out msg, out htUpdateFile, out blnzip, out appExe);
                    // Every branch returns the CheckForUpdateList result unchanged: negative for
                    // errors, 0 for nothing new, 999 for a forced update, otherwise the number of
                    // changed files.
                    if (result < 0)
                    {
                        //配置文件错误
                        return result;
                    }
                    //没有客户端需要更新
                    else if (result == 0)
                    {
                        return result;
                    }
                    else if (result == 999)
                    {
                        return result;
                    }
                    //有客户端需要更新
                    else
                    {

                        return result;
                    }
                }
            }
        }

        /// <summary>
        /// 该函数用于升级
        /// </summary>
        /// <param name="updateUrl">下载列表文件路径</param>
        /// <param name="tempUpdatePath">客户端保存路径 一般是：Application.StartupPath+"/AutoUpdate/"</param>
        /// <param name="htUpdateFile">更新文件的名称列表 </param>
        /// <param name="appExe">主程序的名称</param>
        /// <returns>
        /// </returns>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, string appExe, out string msg)
        {
            msg = "";

            // The main program is ended before any file is fetched, so it stays stopped even if
            // every download then fails.
            if (appExe != "")
            {
                KillMain(appExe);
            }
            // count and num are reported through DownFile; num is the 1-based position of the
            // current entry. Hashtable order is not the order of entries in the list file.
            int count = htUpdateFile.Count;
            int num = 1;
            foreach (DictionaryEntry pair in htUpdateFile)
            {
                try
                {
                    long length = 0;
                    string[] upfile = (string[])pair.Value;
                    string serverfile = updateUrl + upfile[0];
                    string SFile = GetLocalFilePath(tempUpdatePath, upfile[0]);

                    // Each file URL is the base URL plus the listed name, so names containing
                    // subfolders map to server subpaths.
                    WebRequest wreq = WebRequest.Create(serverfile);
                    WebResponse wrsp = wreq.GetResponse();

                    // ContentLength is -1 when the server sends no length. Both that and 0 take
                    // the skip branch, which reports 100 percent and writes no file.
                    length = wrsp.ContentLength;
                    if (DownFile != null)
                    {
                        DownFile(count, num, upfile[0], length, 0);
                    }
                    if (length <= 0)
                    {
                        if (DownFile != null)
                        {
                            DownFile(count, num, upfile[0], length, 100);
                        }
                        continue;
                    }
                    Stream ms = wrsp.GetResponseStream();
                    ms.ReadTimeout = 600000;
                    // The whole file is held in memory. A very large length makes this allocation
                    // fail, which lands in the catch and returns -1.
                    byte[] b = new byte[length];
                    int needsize = b.Length;
                    int count2 = 0;
                    while (needsize > 0)
                    {
                        // Each read fills the buffer starting at offset count2, until needsize
                        // reaches 0. A read of 0 bytes before then means the stream ended early,
                        // and nothing is written for that file.
                        int p = ms.Read(b, count2, needsize);
                        if (p <= 0)
                        {
                            ms.Close();
                            throw new IOException("下载的数据不完整: " + upfile[0]);
                        }
                        count2 = count2 + p;
                        needsize = needsize - p;
                        // Percent done; for example, 512 KB of a 2048 KB file gives (512 / 2048) *
                        // 100 = 25. In this overload the event gets p, the byte count of this
                        // read, as its size.
                        float t1 = (float)count2 / 1024;
                        float t2 = (float)b.Length / 1024;
                        int i = Convert.ToInt32((t1 / t2) * 100);
                        if (DownFile != null)
                        {
                            DownFile(count, num, upfile[0], p, i);
                        }
                    }
                    // File.Exists returns false for a directory, so CreateDirectory runs for every
                    // file; it does nothing when the folder already exists.
                    if (!File.Exists(tempUpdatePath))
                    {
                        Directory.CreateDirectory(tempUpdatePath);
                    }
                    // FileMode.Create overwrites any earlier copy of the same file in the temp
                    // folder.
                    FileStream fs = new FileStream(SFile, FileMode.Create, FileAccess.Write);
                    fs.Write(b, 0, b.Length);
                    ms.Close();
                    fs.Close();
                }
                catch (Exception e)
                {
                    pcNaviOne.Common.SaveLog(e);
                    msg = e.Message;
                    // The first failure stops the loop and returns -1; files saved before it stay
                    // in the temp folder.
                    return -1;
                }
                num++;
            }
            return 0;
        }

        /// <summary>
        ///该函数用于升级,支持ZIP下载
        /// </summary>
        /// <param name="updateUrl">下载列表文件路径</param>
        /// <param name="tempUpdatePath">客户端保存路径 一般是：Application.StartupPath+"/AutoUpdate/"</param>
        /// <param name="htUpdateFile">更新文件的名称列表 </param>
        /// <param name="appExe">主程序的名称</param>
        /// <returns>
        /// </returns>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, bool blnZip, string appExe, out string msg)
        {
            msg = "";
            if (appExe != "")
            {
                KillMain(appExe);
            }
            int count = htUpdateFile.Count;
            int num = 1;
            foreach (DictionaryEntry pair in htUpdateFile)
            {
                try
                {

                    long length = 0;
                    string[] upfile = (string[])pair.Value;
                    string serverfile = "";
                    // In zip mode, an entry that has a ZIPFILE name is fetched and saved under
                    // that name; entries without one use the plain file name.
                    if (blnZip && (upfile[2] != "")) serverfile = updateUrl + upfile[2];
                    else serverfile = updateUrl + upfile[0];

                    WebRequest wreq = WebRequest.Create(serverfile);
                    WebResponse wrsp = wreq.GetResponse();

                    length = wrsp.ContentLength;
                    if (DownFile != null)
                    {
                        if (blnZip && (upfile[2] != "")) DownFile(count, num, upfile[2], length, 0);
                        else DownFile(count, num, upfile[0], length, 0);
                    }
                    // The skip branch reports the plain name even in zip mode.
                    if (length <= 0)
                    {
                        if (DownFile != null)
                        {
                            DownFile(count, num, upfile[0], length, 100);
                        }
                        continue;
                    }
                    Stream ms = wrsp.GetResponseStream();
                    ms.ReadTimeout = 600000;
                    if (!File.Exists(tempUpdatePath))
                    {
                        Directory.CreateDirectory(tempUpdatePath);
                    }
                    string SFile = "";
                    if (blnZip && (upfile[2] != "")) SFile = GetLocalFilePath(tempUpdatePath, upfile[2]);
                    else SFile = GetLocalFilePath(tempUpdatePath, upfile[0]);

                    FileStream fs = new FileStream(SFile, FileMode.Create, FileAccess.Write);

                    // Data is written as it arrives, at most buff_size bytes at a time, so memory
                    // use does not grow with file size.
                    byte[] b = new byte[buff_size];
                    int needsize = (int)length;
                    int count2 = 0;
                    while (needsize > 0)
                    {
                        // If a read returns 0 before length bytes have arrived, both streams are
                        // closed and it throws, which leaves a partial file on disk. Progress in
                        // this overload passes the total length, not the size of the chunk.
                        int p = ms.Read(b, 0, b.Length);
                        if (p <= 0)
                        {
                            ms.Close();
                            fs.Close();
                            throw new IOException("下载的数据不完整: " + serverfile);
                        }
                        count2 = count2 + p;
                        needsize = needsize - p;
                        float t1 = (float)count2 / 1024;
                        float t2 = (float)length / 1024;
                        int i = Convert.ToInt32((t1 / t2) * 100);
                        if (DownFile != null)
                        {
                            if (blnZip && (upfile[2] != "")) DownFile(count, num, upfile[2], length, i);
                            else DownFile(count, num, upfile[0], length, i);
                        }
                        fs.Write(b, 0, p);
                    }
                    ms.Close();
                    fs.Close();
                }
                catch (Exception e)
                {
                    pcNaviOne.Common.SaveLog(e);
                    // Errors are shown to the user and the loop moves on to the next file, so this
                    // overload always returns 0. The message for an aborted thread is not shown.
                    if (e.Message != "Thread was being aborted.") MessageBox.Show(e.Message, "下载出错", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                num++;
            }
            return 0;
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 该函数用于下载更新列表文件
        /// </summary>
        /// <param name="serverXmlFile">连接更新列表文件路径</param>
        /// <param name="serverLocalFile">返回本地更新列表文件路径</param>
        /// <returns>
        /// ""不存在更新列表文件
        /// 其他更新列表文件存在所有路径
        /// </returns>
        private string DownUpdateList(string serverXmlFile, out string serverLocalFile, out string msg)
        {
            msg = "";
            serverLocalFile = "";
            try
            {
                //测试连接是否可用

                WebRequest wreq = WebRequest.Create(serverXmlFile);
                // This first request only checks that the list exists with a length above 0;
                // WebClient then fetches the file a second time.
                WebResponse wrsp = wreq.GetResponse();

                if (wrsp.ContentLength > 0)
                {
                    wrsp.Close();
                    wreq.Abort();
                    try
                    {

                        //创建临时目录用于存放将要下载的文件
                        serverLocalFile = System.Environment.GetEnvironmentVariable("Temp") + "\\_Fenrizo_PC_x_y_";
                        //建立临时文件夹
                        try
                        {
                            // The temp folder is cleared on every call. If the delete fails, the
                            // error is logged and the old folder is reused.
                            if (Directory.Exists(serverLocalFile))
                                Directory.Delete(serverLocalFile, true);
                        }
                        catch (Exception ex)
                        {
                            pcNaviOne.Common.SaveLog(ex);
                        }

                        Directory.CreateDirectory(serverLocalFile);
                        // The local copy keeps the configured list name, so from here
                        // serverLocalFile holds the file path, not the folder path.
                        serverLocalFile = serverLocalFile + "\\" + m_UpdateFileName;

                        if (File.Exists(serverLocalFile))
                            File.Delete(serverLocalFile);

                        WebClient wc = new WebClient();
                        wc.DownloadFile(serverXmlFile, serverLocalFile);
                        wc.Dispose();

                        return serverLocalFile;

                    }
                    catch (Exception e)
                    {
                        pcNaviOne.Common.SaveLog(e);
                        msg = e.Message;
                        serverLocalFile = "";
                        return "";
                    }
                }
                // Reached when ContentLength is 0 or -1: nothing is downloaded and the method
                // returns "".
                wrsp.Close();
                wreq.Abort();
            }
            catch (Exception e)
            {
                pcNaviOne.Common.SaveLog(e);
                msg = e.Message;
                return "";
            }
            return "";
        }

        /// <summary>
        /// 处理并返回更新文件列表
        /// </summary>
        /// <param name="serverXmlFile">服务器更新列表路径</param>
        /// <param name="localXmlFile">本地格式文件路径</param>
        /// <param name="outMsg">失败信息</param>
        /// <param name="updateFileList">更改的文件列表3项</param>
        /// <param name="blnzip">是否压缩下载</param>
        /// <param name="appExe">主程序名</param>
        /// <returns>
        /// 更改的文件个数：=0 为没更改  ＞0有更改
        /// 
        /// </returns>
        private int CheckForUpdateList(string serverXmlFile, string localXmlFile, out string outMsg, out Hashtable updateFileList, out bool blnzip,out string appExe)
        {
            //服务器更改的文件列表
            updateFileList = new Hashtable();
            //服务器
            Hashtable Sht = new Hashtable();
            //本机文件
            Hashtable Lht = new Hashtable();

            outMsg = "";
            appExe = "";
            blnzip = false;
            try
            {
                //如果文件不存在直接退出

                if ((!File.Exists(localXmlFile)) && (m_ServerList == ""))
                {
                    // A missing local list is an error only when ServerList is empty; otherwise
                    // every server entry is treated as new further down.
                    outMsg = "本地版本文件不存在";
                    return -3;
                }

                if (!File.Exists(serverXmlFile))
                {
                    outMsg = "服务器版本文件不存在";
                    return -4;
                }

                //读取是否压缩更新,1压缩
                string zip = "";
                try
                {
                    // The zip, Update and EntryPoint settings are each read in their own try. A
                    // read that throws is logged and leaves the value empty, which means no zip,
                    // no forced update and no EntryPoint.
                    zip = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/zip");

                }
                catch (Exception ex)
                {
                    pcNaviOne.Common.SaveLog(ex);
                }

                // Only the exact value "1" turns on zip mode here, and the same rule applies to
                // the forced update below.
                blnzip = (zip == "1" ? true : false);
                //是否需要更新=1立即更新

                string update="";
                try
                {
                     update = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/Update"); 
                }catch (Exception ex)
                {
                    pcNaviOne.Common.SaveLog(ex);                    
                }

                bool isForceNow = (update == "1" ? true : false);

                //获取程序文件名
                try
                {
                    appExe = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/EntryPoint");
                }
                catch (Exception ex)
                {
                    pcNaviOne.Common.SaveLog(ex);                    
                }
                //保存服务器上的文件
                int count = 0;
                System.Xml.XmlNodeList servern = XmlFile.GetNodeList(serverXmlFile, "AutoUpdater/Files");
                for (int i = 0; i < servern.Count; i++)
                {
                    string[] value = new string[3];
                    // Name and Ver are required. A missing attribute throws outside the inner try,
                    // so the whole method returns -6.
                    string arg = servern.Item(i).Attributes["Name"].Value.Trim();
                    string arg1 = servern.Item(i).Attributes["Ver"].Value.Trim();
                    string zipfile = "";
                    try
                    {
                         zipfile = servern.Item(i).Attributes["ZIPFILE"].Value.Trim();                    
                    }
                    catch (Exception ex)
                    {
                         
                        pcNaviOne.Common.SaveLog(ex);
                    }
                    
                    value[0] = arg;
                    value[1] = arg1;
                    value[2] = zipfile;
                    // A duplicate Name makes Hashtable.Add throw, which also ends the method with
                    // -6; the same holds for the local list.
                    Sht.Add(arg, value);
                }
                //保存本地的文件,检查更新
                if (File.Exists(localXmlFile))
                {
                    System.Xml.XmlNodeList locan = XmlFile.GetNodeList(localXmlFile, "AutoUpdater/Files");
                    for (int i = 0; i < locan.Count; i++)
                    {
                        string[] value = new string[3];
                        string arg = locan.Item(i).Attributes["Name"].Value.Trim();
                        string arg1 = locan.Item(i).Attributes["Ver"].Value.Trim();
                        string zipfile = "";
                        try
                        {
                             zipfile = locan.Item(i).Attributes["ZIPFILE"].Value.Trim();
                        }
                        catch (Exception ex)
                        {
                             
                            pcNaviOne.Common.SaveLog(ex);
                        }
                        value[0] = arg;
                        value[1] = arg1;
                        value[2] = zipfile;
                        Lht.Add(arg, value);
                    }
                }
                //检查更新
                foreach (DictionaryEntry de in Sht)
                {
                    string upver = "";
                    string loginver = "";
                    string[] Supdatev = (string[])de.Value;
                    upver = Supdatev[1];
                    Console.WriteLine(Supdatev[0]);

                    // Entries are matched by Name; files that appear only in the local list are
                    // ignored.
                    object objFromLogin = Lht[Supdatev[0]];
                    if (objFromLogin != null)
                    {
                        string[] Sloginv = (string[])objFromLogin;
                        loginver = Sloginv[1];

                        // Only a strictly newer server version is queued; an equal or older
                        // version is left out.
                        int i = CompareVersion(upver, loginver);
                        if (i > 0)
                        {
                            updateFileList.Add(Supdatev[0], Supdatev);
                            Console.WriteLine(Supdatev[0]);
                            count++;
                        }
                        else
                        {
                        }
                    }
                    else
                    {
                        // A server entry with no local counterpart is always queued.
                        updateFileList.Add(Supdatev[0], Supdatev);
                        Console.WriteLine(Supdatev[0]);

                        count++;
                    }
                }
                if (isForceNow)//如果强制升级
                {
                    // When Update is 1, any change is reported as 999 instead of the count; no
                    // change still returns 0.
                    if (count > 0) return 999;
                    else return count;
                }
                return count;
            }
            catch (Exception e)
            {
                pcNaviOne.Common.SaveLog(e);
                outMsg = e.Message;
                // Any other exception, including malformed list XML, ends the check with -6 and
                // the exception message in outMsg.
                return -6;
            }
        }

        /// <summary>
        /// 按数字逐段比较版本号,无法按数字解析时按字符串比较
        /// </summary>
        internal static int CompareVersion(string a, string b)
        {
            // Segments are compared as numbers, and a missing segment counts as 0. For example,
            // "1.10" against "1.9" compares 10 with 9 and gives 1, and "1.2" against "1.2.0" gives
            // 0.
            string[] pa = a.Split('.');
            string[] pb = b.Split('.');
            int n = Math.Max(pa.Length, pb.Length);
            for (int k = 0; k < n; k++)
            {
                int x = 0;
                int y = 0;
                // If any present segment is not an integer, the two whole strings are compared
                // with string.CompareTo instead, which is culture-sensitive.
                if ((k < pa.Length && !int.TryParse(pa[k], out x)) || (k < pb.Length && !int.TryParse(pb[k], out y)))
                {
                    return a.CompareTo(b);
                }
                if (x != y) return x.CompareTo(y);
            }
            return 0;
        }

        /// <summary>
        /// 返回更新文件在本地保存目录中的路径,路径必须位于保存目录之内
        /// </summary>
        /// <param name="basePath">本地保存目录</param>
        /// <param name="fileName">更新列表中的文件名</param>
        private static string GetLocalFilePath(string basePath, string fileName)
        {
            // Example: with base C:\A\Up, the name sub\x.dll resolves inside the folder and is
            // accepted. The name ..\x.dll resolves to C:\A\x.dll, which does not start with
            // C:\A\Up\, so it throws.
            string localFile = basePath + "\\" + fileName;
            string baseFull = Path.GetFullPath(basePath + "\\");
            string fileFull = Path.GetFullPath(localFile);
            // The trailing separator on baseFull stops a sibling folder such as Up2 from passing
            // the prefix test. The length test rejects a name that resolves to the folder itself.
            if (!fileFull.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase) || fileFull.Length == baseFull.Length)
            {
                throw new IOException("文件路径不在更新目录内: " + fileName);
            }
            // The combined path is returned without normalizing; the full form is used only for
            // the check.
            return localFile;
        }

        /// <summary>
        ///强制结束主程序
        /// </summary>
        /// <param name="mainAppExe">主程序文件名</param>
        private void KillMain(string mainAppExe)
        {
            try
            {

                //主程序处于运行状态,所以要先结束以进行更新
                Process[] pppp = Process.GetProcesses();

                foreach (Process p in pppp)
                {
                    // Compares the process name plus ".exe" with the EntryPoint name, ignoring
                    // case, and ends only the first match.
                    if (p.ProcessName.ToLower() + ".exe" == mainAppExe.ToLower())
                    {
                        Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("KillAppExe", "p.ProcessName" + p.ProcessName);

                        // Disposing the ProcessThread objects does not stop the threads; Kill is
                        // what ends the process, and any failure is only logged.
                        for (int i = 0; i < p.Threads.Count; i++)
                            p.Threads[i].Dispose();
                        p.Kill();
                        break;
                    }
                }

            }
            catch (Exception e)
            {
                pcNaviOne.Common.SaveLog(e);
            }
        }
        #endregion
    }
}
