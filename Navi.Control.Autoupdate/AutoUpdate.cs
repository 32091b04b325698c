/*
 * Checks a server for newer versions of listed files and downloads them. CheckUpdate gets a base
 * URL from a local XML config, or from ServerList, and fetches the server's file list into a temp
 * folder. It then compares that list with the file versions in the same config and returns a table
 * that maps each name to a {name, version, zip name} array. DownFiles takes that table and the
 * same URL, kills the running entry program, and writes each file under a temp folder while
 * raising DownFile for progress.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Net;
using System.Xml;
using System.Windows.Forms;
using Navi.Control.IAutoupdate;

namespace Navi.Control.Autoupdate
{
	public class AutoUpdate:IAutoUpdate
	{
		/// <summary>
		/// Raised with the file count, a 1-based file index, the file name, a byte figure and a
		/// percent. The byte figure is the content length, except in the progress calls of the
		/// first DownFiles overload, where it is the chunk just read.
		/// </summary>
		public event DownFileEvent DownFile;
        /// <summary>
        /// Chunk size in bytes for the streaming DownFiles overload: each Read asks for at most
        /// this much, and each chunk is written to disk at once.
        /// </summary>
        private const int buff_size = 50240;
        /// <summary>
        /// Base URL used when the config file is missing or its Url can't be read. When it is set,
        /// a missing local file list makes every server entry count as new instead of failing.
        /// </summary>
        private string m_ServerList = "";
        
        

        /// <summary>
        /// Base name for both the remote list, fetched as &lt;url&gt;&lt;name&gt;.php, and its
        /// local copy, saved as &lt;name&gt;.xml.
        /// </summary>
        private string m_UpdateFileName = "UpdateList";
        public AutoUpdate()
        {
        }

        public string ServerList
        {
            set { this.m_ServerList = value; }
            get { return this.m_ServerList; }
        }

        public string UpdateFileName
        {
            set { this.m_UpdateFileName = value; }
            get { return this.m_UpdateFileName; }
        }

        #region IAutoUpdate 成员

        /// <summary>
        /// Runs the full check and throws away the URL, the file table and the other details, so
        /// only the return code reaches the caller; DownFiles needs the table and so needs the
        /// other overload.
        /// </summary>
        public int CheckUpdate(string configfile)
        {
            string msg = "";
            
            string updateUrl = "";
            string serverLocalPath = "";

            bool blnzip = false;

            string appExe = "";

            Hashtable htUpdateFile;




            return  CheckUpdate(configfile, out updateUrl, out serverLocalPath, out htUpdateFile, out blnzip, out appExe, out msg);
        }

        /// <summary>
        /// Return codes: -1 when no URL is usable, -2 when the list isn't downloaded, -3, -4 or -6
        /// from the comparison step, 0 when every file is current, otherwise the number of newer
        /// files, or 999 when the server list sets Update to 1 and something is newer. On success
        /// serverLocalPath holds the downloaded list's path.
        /// </summary>
        public int CheckUpdate(string configfile, out string updateUrl, out string serverLocalPath, out Hashtable htUpdateFile, out bool blnzip, out string appExe, out string msg)
        {
            htUpdateFile = null;

            updateUrl = "";
            appExe = "";

            blnzip = false;

            string serverLocalFile = "";
            string serverXmlFile = "";

            // The config file serves twice: its Url node gives the server address, and its
            // AutoUpdater/Files nodes are later read as the local versions.
            if (File.Exists(configfile))
            {
                try
                {
                    updateUrl = XmlFile.GetNodeValue(configfile, "//Url");
                    serverXmlFile = updateUrl + m_UpdateFileName + ".php";
                }
                catch (Exception ex)
                {
                    if (m_ServerList != "")
                    {
                        updateUrl = m_ServerList;
                        serverXmlFile = m_ServerList + m_UpdateFileName + ".php";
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
                    serverXmlFile = m_ServerList + m_UpdateFileName + ".php";
                }
                else
                {
                    msg = "本地更新配置文件错误或已损坏！";
                    serverLocalPath = "";
                    return -1;
                }
            }

            // DownUpdateList passes the saved path out through serverLocalPath and also returns
            // it, or returns "" on failure; the Exists test also catches a download that left no
            // file.
            serverLocalFile = DownUpdateList(serverXmlFile, out serverLocalPath, out msg);
            if ((serverLocalFile == "")||(File.Exists(serverLocalFile)==false))
            {
                msg = "服务器更新列表下载失败";
                serverLocalPath = "";
                return -2;
            }

          
            
            
            // configfile is passed as the local list, so when it is missing and ServerList is set
            // every server file counts as new.
            int resCheck = CheckForUpdateList(serverLocalFile, configfile, out msg, out htUpdateFile, out blnzip, out appExe);

            if (resCheck < 0)
            {
                return resCheck;
            }
            else if (resCheck == 0)
            {
                return resCheck;
            }
            else if (resCheck == 999)
            {
                return resCheck;
            }
            else
            {
                return resCheck;
            }
        }

        /// <summary>
        /// Downloads each entry by its plain name (files[0]) and holds the whole file in memory
        /// before writing it. The first failure stops the loop and returns -1 with the exception
        /// message; files already written stay in the temp folder.
        /// </summary>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, string appExe , out string msg)
        {
            msg = "";

            // appExe is "" when the server list had no EntryPoint, and then nothing is killed.
            if (appExe != "") KillMain(appExe);

            int Count = htUpdateFile.Count;
            int i = 1;
            foreach (DictionaryEntry dir in htUpdateFile)
            {
                try
                {
                    long currentBytes = 0;
                    string[] files = (string[])(dir.Value);

                    string fileUrl = updateUrl + files[0];
                    WebRequest wr = WebRequest.Create(fileUrl);
                    WebResponse response = wr.GetResponse();
                    // ContentLength is -1 when the server sends no length; that case, like 0,
                    // reports 100 percent below and writes no file.
                    currentBytes = response.ContentLength;

                    if(DownFile!=null)  DownFile(Count, i, files[0], currentBytes, 0);

                    if (currentBytes <= 0)
                    {
                        if (DownFile != null) DownFile(Count, i, files[0], currentBytes, 100);
                        continue;
                    }

                    Stream source = response.GetResponseStream();
                    source.ReadTimeout = 600000;

                    // The buffer is sized from ContentLength, and the loop reads into its unfilled
                    // tail until byteSize reaches zero.
                    byte[] bytes = new byte[currentBytes];
                    int byteSize = bytes.Length;

                    
                    int startPos = 0;
                    do
                    {
                        // Read may return fewer bytes than asked. A zero return before the buffer
                        // is full throws, and the catch turns that into -1.
                        int downBytes = source.Read(bytes, startPos, byteSize);
                        if (downBytes <= 0) throw new IOException("Download ended before all data was received: " + files[0]);
                        startPos += downBytes;
                        byteSize -= downBytes;

                        float downBytesValue = (float)startPos / (float)1024;
                        float bytesValue = (float)bytes.Length / (float)1024;
                        // Rounded bytes so far over total: 512 of 2048 bytes gives 25. Dividing
                        // both sides by 1024 cancels out.
                        int percent = System.Convert.ToInt32((downBytesValue / bytesValue) * 100f);

                        if (DownFile!=null)  DownFile(Count, i, files[0], downBytes, percent);
                    } while (byteSize > 0);

                    if (!System.IO.File.Exists(tempUpdatePath))
                    {
                        Directory.CreateDirectory(tempUpdatePath);
                    }
                    // Rejects names that resolve outside tempUpdatePath before anything is
                    // written.
                    string tfn = GetTargetPath(tempUpdatePath, files[0]);

                    FileStream fs = new FileStream(tfn, FileMode.Create, FileAccess.Write);
                    fs.Write(bytes, 0, bytes.Length);
                    
                    source.Close();
                    fs.Close();
                }
                catch (Exception ex)
                {
                    msg = ex.Message;
                    return -1;
                }
                i++;
            }


            return 0;
        }

        /// <summary>
        /// Streams each file to disk in buff_size chunks. With blnZip set, an entry whose third
        /// field names a zip file is fetched and saved under that name instead. Errors are shown in
        /// a message box and the loop goes on to the next entry, so the result is 0 even when some
        /// files failed.
        /// </summary>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, bool blnZip, string appExe, out string msg)
        {
            msg = "";
            if (appExe != "") KillMain(appExe);

            int Count = htUpdateFile.Count;
            int i = 1;
            foreach (DictionaryEntry dir in htUpdateFile)
            {
                try
                {
                    long currentBytes = 0;
                    string[] files = (string[])(dir.Value);

                    string fileUrl = "";
                    // files holds {name, version, zip name} from CheckForUpdateList; the zip name
                    // is "" when the server entry had no ZIPFILE attribute.
                    if (blnZip && (files[2] != ""))
                        fileUrl = updateUrl + files[2];
                    else
                        fileUrl = updateUrl + files[0];


                    WebRequest wr = WebRequest.Create(fileUrl);
                    WebResponse response = wr.GetResponse();
                    currentBytes = response.ContentLength;

                    if (DownFile != null)
                    {
                        if (blnZip && (files[2] != ""))
                            DownFile(Count, i, files[2], currentBytes, 0);
                        else
                            DownFile(Count, i, files[0], currentBytes, 0);
                    }

                    // A length of -1 or 0 is reported as finished, and the entry is skipped
                    // without creating a file.
                    if (currentBytes <= 0)
                    {
                        if(DownFile!=null) DownFile(Count, i, files[0], currentBytes, 100);
                        continue;
                    }

                    Stream source = response.GetResponseStream();
                    source.ReadTimeout = 600000;

                    if (!System.IO.File.Exists(tempUpdatePath))
                    {
                        Directory.CreateDirectory(tempUpdatePath);
                    }


                    string tfn = "";
                    if (blnZip && (files[2] != ""))
                        tfn = GetTargetPath(tempUpdatePath, files[2]);
                    else
                        tfn = GetTargetPath(tempUpdatePath, files[0]);
                    
                    
                    FileStream fs = new FileStream(tfn, FileMode.Create, FileAccess.Write);

                    // Memory use here stays at buff_size per file, whatever the file's size.
                    byte[] bytes = new byte[buff_size];

                    int contentLength = (int)currentBytes;
                    int totalRead = 0;
                    int reader;

                    // The loop stops once ContentLength bytes have been counted. A zero Read
                    // before that throws, and the catch moves on to the next entry.
                    do
                    {
                        reader = source.Read(bytes, 0, bytes.Length);
                        if (reader <= 0) throw new IOException("Download ended before all data was received: " + fileUrl);

                        totalRead += reader;
                        contentLength -= reader;

                        float count = (float)totalRead / 1024f;
                        float value = (float)currentBytes / 1024f;
                        // Here the byte figure sent is always the total length; 50240 of 100480
                        // bytes gives 50 percent.
                        int percent = System.Convert.ToInt32((count / value) * 100f);
                        if(DownFile!=null)
                        {
                            if (blnZip && (files[2] != ""))
                                DownFile(Count, i, files[2], currentBytes, percent);
                            else
                                DownFile(Count, i, files[0], currentBytes, percent);
                        }

                        fs.Write(bytes, 0, reader);

                    } while (contentLength > 0);


                    source.Close();

                    fs.Close();
                }
                catch(Exception ex)
                {
                    // The message test keeps a thread abort from showing a dialog; the runtime
                    // raises a ThreadAbortException again at the end of the catch anyway.
                    if(ex.Message != "Thread was being aborted.")
                        MessageBox.Show(ex.Message,"下载出错",MessageBoxButtons.OK , MessageBoxIcon.Hand);
                }
                i++;
            }

            return 0;
        }


        #endregion

        /// <summary>
        /// Saves the server list in a fixed folder under the Temp environment variable, deleted and
        /// recreated on each call. A failed delete is ignored, and CreateDirectory then reuses the
        /// folder. Returns the saved path, or "" with the exception message.
        /// </summary>
        private string DownUpdateList(string serverXmlFile, out string serverLocalFile, out string msg)
        {
            msg = "";
            serverLocalFile = "";
            try
            {
                serverLocalFile = System.Environment.GetEnvironmentVariable("Temp") + @"\_Fenrizo_PC_x_y_";

                try
                {
                    if (Directory.Exists(serverLocalFile))
                        Directory.Delete(serverLocalFile, true); ;
                }
                catch { }
                
                Directory.CreateDirectory(serverLocalFile);

                // With the default name the file becomes "%Temp%\_Fenrizo_PC_x_y_\UpdateList.xml",
                // even though it was served from a .php address.
                serverLocalFile = serverLocalFile + @"\"+this.m_UpdateFileName+".xml";
                if (File.Exists(serverLocalFile))
                    File.Delete(serverLocalFile);


                WebClient wc = new WebClient();
                wc.DownloadFile(serverXmlFile , serverLocalFile);

                return serverLocalFile;
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                return "";
            }
        }

        /// <summary>
        /// Builds the table of entries to download, keyed by file name with {name, version, zip
        /// name} values. It returns their count, 999 for a forced update, -3 or -4 when a list file
        /// is missing, and -6 on any parse error.
        /// </summary>
        private int CheckForUpdateList(string serverXmlFile, string localXmlFile, out string outMsg, out Hashtable updateFileList,out bool blnzip , out string appExe)
        {

            updateFileList = new Hashtable();

            Hashtable htServerList = new Hashtable();
            Hashtable htLocalList = new Hashtable();

            outMsg = "";
            appExe = "";
            blnzip = false;
            try
            {

                // -3 needs both no local list and no ServerList; with ServerList set, a missing
                // local list means every server entry is new.
                if ((File.Exists(localXmlFile) == false) && (this.m_ServerList==""))
                {
                    outMsg = "本地版本文件不存在";
                    return -3;
                }
                
               
                if (File.Exists(serverXmlFile) == false)
                {
                    outMsg = "服务器版本文件不存在";
                    return -4;
                }
               
                
                // zip, Update and EntryPoint are optional: a failed read leaves blnzip and the
                // update flag false and appExe "".
                string strzip = "";
                try
                {
                    strzip = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/zip");
                }
                catch { }
                blnzip = (strzip == "1") ? true : false;

                
                string strUpdate = "";
                try
                {
                    strUpdate = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/Update");
                }
                catch { }
                bool blnUpdate = (strUpdate == "1") ? true : false;
                
                try
                {
                    appExe = XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/EntryPoint");
                }
                catch { }

                int count = 0; 


                // Each node needs Name and Ver attributes, and a missing one throws, giving -6. A
                // repeated Name also throws from Hashtable.Add and gives -6, in either list.
                XmlNodeList xnlServer = XmlFile.GetNodeList(serverXmlFile, "AutoUpdater/Files");
                for (int i = 0; i < xnlServer.Count; i++)
                {
                    string[] tmp = new string[3];

                    string name = xnlServer.Item(i).Attributes["Name"].Value.Trim();
                    string ver = xnlServer.Item(i).Attributes["Ver"].Value.Trim();
                    string ZipFile = "";
                    try
                    {
                        ZipFile = xnlServer.Item(i).Attributes["ZIPFILE"].Value.Trim();
                    }
                    catch { }

                    tmp[0] = name;
                    tmp[1] = ver;
                    tmp[2] = ZipFile;

                    htServerList.Add(name, tmp);
                }
              
                if (File.Exists(localXmlFile))
                {
                    XmlNodeList xnlLocal = XmlFile.GetNodeList(localXmlFile, "AutoUpdater/Files");
                    for (int i = 0; i < xnlLocal.Count; i++)
                    {
                        string[] tmp = new string[3];

                        string name = xnlLocal.Item(i).Attributes["Name"].Value.Trim();
                        string ver = xnlLocal.Item(i).Attributes["Ver"].Value.Trim();
                        string ZipFile = "";
                        try
                        {
                            ZipFile = xnlLocal.Item(i).Attributes["ZIPFILE"].Value.Trim();
                        }
                        catch { }

                        tmp[0] = name;
                        tmp[1] = ver;
                        tmp[2] = ZipFile;

                        htLocalList.Add(name, tmp);
                    }
                }





                // Only server entries are checked, so local entries absent from the server are
                // ignored. Hashtable enumeration order isn't insertion order, so downloads need
                // not follow the list's order.
                foreach (DictionaryEntry dir in htServerList)
                {
                    string lver = "";
                    string sver = "";

                    string[] f = (string[])(dir.Value);

                    sver = f[1];
                    
                    Console.WriteLine(f[0]);

                    Object objs = htLocalList[f[0]];
                    if (objs != null)
                    {
                        string[] firstList = (string[])objs; //hashtable中的最新成员，如果与当前成员比较，有更新的，则插入最新成员
                        lver = firstList[1];


                        // An entry is queued only when the server version is strictly newer; equal
                        // or older versions are skipped.
                        int res = CompareVersion(sver, lver);
                        if (res > 0)
                        {
                            updateFileList.Add(f[0], f);
                            Console.WriteLine(f[0]);

                            count++;
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        updateFileList.Add(f[0], f);
                        Console.WriteLine(f[0]);

                        count++;
                    }


                    
                }

                // 999 replaces the count only when there is something to update; with Update set
                // and nothing newer the result is still 0.
                if (blnUpdate)
                {
                    if (count > 0)   return 999;
                    return count;
                }
                return count;
                

            }
            catch (Exception ex)
            {
                outMsg = ex.Message;
                return -6;
            }

        }

        /// <summary>
        /// Compares dotted versions part by part and pads the shorter one with "0" parts, so "1.0"
        /// equals "1". Parts that both parse as integers compare by value, so "1.10" beats "1.9".
        /// The first nonzero part result is returned, positive when a is newer.
        /// </summary>
        private static int CompareVersion(string a, string b)
        {
            string[] pa = a.Split('.');
            string[] pb = b.Split('.');
            for (int k = 0; k < Math.Max(pa.Length, pb.Length); k++)
            {
                string x = k < pa.Length ? pa[k] : "0";
                string y = k < pb.Length ? pb[k] : "0";
                long nx, ny;
                // Otherwise string.CompareTo compares the parts as culture-sensitive text, so "2a"
                // against "10" compares characters and not numbers.
                int c = (long.TryParse(x, out nx) && long.TryParse(y, out ny)) ? nx.CompareTo(ny) : x.CompareTo(y);
                if (c != 0) return c;
            }
            return 0;
        }

        /// <summary>
        /// Appending the separator makes the prefix test exact. With base "C:\t", "a\b.dll"
        /// resolves to "C:\t\a\b.dll" and passes, "..\b.dll" resolves to "C:\b.dll" and throws, and
        /// a sibling folder like "C:\t2" fails the "C:\t\" prefix.
        /// </summary>
        private static string GetTargetPath(string basePath, string fileName)
        {
            string baseFull = Path.GetFullPath(basePath + "\\");
            string target = Path.GetFullPath(basePath + "\\" + fileName);
            if (!target.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Invalid update file name: " + fileName);
            return target;
        }

        /// <summary>
        /// Matches the process name plus ".exe", ignoring case, so appExe "Navi.exe" matches a
        /// process named "navi". Only the first match is killed, and the method returns without
        /// waiting for it to exit.
        /// </summary>
        private void KillMain(string mainAppExe)
        {
            Process[] processes = Process.GetProcesses();
            foreach (Process p in processes)
            {
                if (p.ProcessName.ToLower()+".exe" == mainAppExe.ToLower())
                {
                    for (int i = 0; i < p.Threads.Count; i++)
                    {
                        // Disposing the ProcessThread objects only frees these wrappers; the Kill
                        // call below ends the process.
                        p.Threads  [ i ]  .Dispose() ; 
                    }
                    p.Kill();
                    return;
                }
            }
        }
	}


}
