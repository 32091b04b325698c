/*
 * Checks a remote update list against a local one and downloads the entries that changed.
 * CheckUpdate picks the update base URL from Common.isDebug. DownUpdateList saves the list under a
 * fixed Temp subfolder, and CheckForUpdateList reads both lists through getXmlContent into tables
 * keyed by file path. It returns a count or status code plus a table of string arrays. A caller
 * passes that table and the zip flag to a DownFiles overload, which fetches each entry from the
 * same base URL into a folder it checks with GetTargetPath. DownFile reports progress during the
 * download.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Xml;
using System.Diagnostics;
using System.Windows.Forms;
using pcNaviOne;
namespace Navi.Control.Autoupdate
{
	public class XmlUpdate{
        /// <summary>
        /// Chunk size in bytes for the streaming DownFiles overload; one buffer of this size is
        /// reused for each read.
        /// </summary>
        private const int  buff_size=50240;//检测的更新的配置文件
        private string m_ServerList="";
        /// <summary>
        /// Name of the update list; appended to the update base URL and also used as the local file
        /// name in the Temp subfolder.
        /// </summary>
        private string m_UpdateFileName = "adList.xml";
        public XmlUpdate(){}
        public string ServerList{
			get{ return m_ServerList;}
			set{ m_ServerList = value;}
		} 
        public string UpdateFileName
        {
            get { return m_UpdateFileName; }
            set { m_UpdateFileName = value; }
        }
        /// <summary>
        /// Raised with total file count, 1-based file index, file name, a size value and a
        /// percentage from 0 to 100.
        /// </summary>
        public event DownFileEvent DownFile;
        /// <summary>
        ///  检测更新文件 1.检查网上情况 2.情况更新文件配置文件
        /// </summary>
        /// <param name="configfile"></param>
        /// <returns></returns>
        public int CheckUpdate(string configfile)
        {
            string serverXmlFile = "";
            string serverLocalPath = "";
            string outMsg = "";
            string strServerUrl = "";
            Hashtable htFileList = null;
            string strAppCurVer = "";
            bool blnzip=false;
            return this.CheckUpdate(configfile, out strAppCurVer, out serverXmlFile, out htFileList, out blnzip, out outMsg);
        }
        /// <summary>
        /// 首先查询服务器更新配置文件list.xml
		/// 比较服务器和本地的版本号
        /// 发现需要更新文件
        /// </summary>
        /// <param name="configfile"></param>
        /// <returns></returns>
        public int CheckUpdate(string configfile,  out string updateUrl,out string serverLocalPath, out Hashtable htUpdateFile, out bool blnzip,out string msg)
        {
            htUpdateFile = null;
            updateUrl = "";
            blnzip = false;
            string serverXmlFile = "";
            string serverFile = "";
            // The base URL ends in a slash so that list and file names can be appended directly.
            if (Common.isDebug) updateUrl = @"http://update-test.example/pcliveupdate/";
            else updateUrl = @"http://update.example/pcliveupdate/";
            serverFile = updateUrl + this.m_UpdateFileName;

            serverXmlFile = this.DownUpdateList(serverFile, out serverLocalPath, out msg);
            // A failed or empty list download returns 0, the same code as "nothing to update"; the
            // reason is left in msg.
            if (serverXmlFile == "") return 0;
            int k = CheckForUpdateList(serverXmlFile, configfile, out msg, out htUpdateFile, out blnzip);

            // Every branch returns k unchanged: -6 for an exception while comparing, 0 for no
            // changes, 999 for a forced update, otherwise the number of entries to download.
            if (k < 0)
            {
                return k;
            }
            else if (k == 0)
            {
                return k;
            }
            else if (k == 999)
            {
                return k;
            }
            else
            {
                return k;
            }
            
        }
        /// <summary>
        /// Downloads each entry's files[0] by holding the whole response in memory before writing
        /// it to disk.
        /// </summary>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile, out string msg)
        {
            msg = "";
            int num_files = htUpdateFile.Count;
            int cur_num = 1;
            foreach (DictionaryEntry de in htUpdateFile)
            {
                try
                {
                    long total_size = 0;
                    string[] files = (string[])de.Value;
                    string serverFile = updateUrl + files[0];
                    System.Net.WebRequest myRequest = System.Net.WebRequest.Create(serverFile);
                    System.Net.WebResponse myResponse = myRequest.GetResponse();
                    total_size = myResponse.ContentLength;
                    if (DownFile != null) DownFile(num_files, cur_num, files[0], total_size, 0);
                    // ContentLength is -1 when the server sends no length and 0 for an empty body;
                    // either way 100% is reported and no file is written.
                    if (total_size <= 0)
                    {
                        if (DownFile != null) DownFile(num_files, cur_num, files[0], total_size, 100);
                        continue;
                    }

                    System.IO.Stream stream = myResponse.GetResponseStream();
                    stream.ReadTimeout = 600 * 1000;

                    // The buffer is sized from ContentLength, so the whole file must fit in memory
                    // as one byte array.
                    byte[] buffer = new byte[total_size];

                    int remaining_buf_size = buffer.Length;
                    int read_pos = 0;

                    while (remaining_buf_size > 0)
                    {
                        int read_num = stream.Read(buffer, read_pos, remaining_buf_size);
                        // A zero read means the stream ended early; the loop stops and the buffer
                        // is written anyway, with any unread tail left as zero bytes.
                        if (read_num <= 0) break;
                        read_pos += read_num;
                        remaining_buf_size -= read_num;
                        float current_has_read_size = read_pos / 1024f;
                        float buf_size_float = buffer.Length / 1024f;
                        // Percent of the expected length read so far; for example 128 KB read of a
                        // 512 KB file gives 128 / 512 * 100 = 25.
                        int sizeless = Convert.ToInt32(current_has_read_size / buf_size_float * 100);
                        // In this overload the size value passed to DownFile is the byte count of
                        // the latest chunk, not the file size.
                        if (DownFile != null) DownFile(num_files, cur_num, files[0], read_num, sizeless);
                    }

                    // File.Exists returns false for a directory, so CreateDirectory runs for every
                    // file; it does nothing when the folder already exists.
                    if (!File.Exists(tempUpdatePath))
                    {
                        System.IO.Directory.CreateDirectory(tempUpdatePath);
                    }

                    // GetTargetPath throws when the name resolves outside tempUpdatePath; the
                    // catch below then returns -1.
                    string url = GetTargetPath(tempUpdatePath, tempUpdatePath + "\\" + files[0]);
                    FileStream fs = new FileStream(url, FileMode.Create, FileAccess.Write);
                    fs.Write(buffer, 0, buffer.Length);
                    stream.Close();
                    fs.Close();
                }
                catch (System.Exception ex)
                {
                    // The first failure stops the whole loop; files already written stay in the
                    // folder.
                    Common.SaveLog(ex);
                    msg = ex.Message;
                    return -1;
                }
                cur_num++;
            }

            return 0;
        }
        /// <summary>
        /// Streams each entry straight to disk in buff_size chunks. When blnZip is set it uses
        /// files[2] for both URL and local name, falling back to files[0] when files[2] is empty.
        /// </summary>
        public int DownFiles(string updateUrl, string tempUpdatePath, Hashtable htUpdateFile,bool blnZip, out string msg)
        {
            msg = "";
            int num_files = htUpdateFile.Count;
            int cur_num = 1;
            foreach (DictionaryEntry de in htUpdateFile)
            {
                try
                {
                    long total_size = 0;
                    string[] files = (string[])de.Value;
                    string serverFile="";
                    if (blnZip)//压缩
                    {
                       if(files[2]=="") serverFile = updateUrl + files[0];
                       else serverFile = updateUrl + files[2];
                    }
                    else serverFile = updateUrl + files[0];
                    System.Net.WebRequest myRequest = System.Net.WebRequest.Create(serverFile);
                    System.Net.WebResponse myResponse = myRequest.GetResponse();
                    total_size = myResponse.ContentLength;
                    if (DownFile != null)
                        if (blnZip)//压缩
                        {
                            if (files[2] == "") DownFile(num_files, cur_num, files[0], total_size, 0);
                            else DownFile(num_files, cur_num, files[2], total_size, 0);
                        }
                        else DownFile(num_files, cur_num, files[0], total_size, 0);
                    if (total_size <= 0)
                    {
                        if (DownFile != null) DownFile(num_files, cur_num, files[0], total_size, 100);
                        continue;
                    }
                    
                    System.IO.Stream stream = myResponse.GetResponseStream();
                    stream.ReadTimeout = 600 * 1000;
                    if (!File.Exists(tempUpdatePath))
                    {
                        System.IO.Directory.CreateDirectory(tempUpdatePath);
                    }
                    System.IO.FileStream fs;
                    string url="";
                    if (blnZip)//压缩
                    {
                        if (files[2] == "") url = tempUpdatePath + "\\" + files[0];
                        else url = tempUpdatePath + "\\" + files[2];
                        
                    }
                    else url = tempUpdatePath + "\\" + files[0];
                    url = GetTargetPath(tempUpdatePath, url);
                    fs = new FileStream(url, FileMode.Create, FileAccess.Write);
                    // Only read_num bytes of each chunk are written, so a short final read never
                    // adds stale bytes from an earlier chunk.
                    byte[] buffer=new byte[buff_size];

                    // ContentLength is narrowed to int here, and the loop also ends on a zero
                    // read.
                    int remaining_buf_size = (int)total_size;
                    int read_pos = 0;

                    while (remaining_buf_size > 0)
                    {
                        //读取数据流
                        int read_num = stream.Read(buffer, 0, buffer.Length);
                        if (read_num <= 0) break;
                        read_pos += read_num;
                        remaining_buf_size -= read_num;
                        float current_has_read_size = read_pos / 1024f;
                        float buf_size_float = total_size / 1024f;
                        // For example, after the first 50240-byte chunk of a 100480-byte file the
                        // percentage is 50.
                        int sizeless = Convert.ToInt32(current_has_read_size / buf_size_float * 100);
                        if (DownFile != null)
                            if (blnZip )//压缩
                            {
                                if (files[2] == "") DownFile(num_files, cur_num, files[0], total_size, sizeless);
                                else DownFile(num_files, cur_num, files[2], total_size, sizeless);
                            }
                            else DownFile(num_files, cur_num, files[0], total_size, sizeless);
                        fs.Write(buffer, 0, read_num);
                        
                    }

                    stream.Close();
                    fs.Close();
                }
                catch (System.Exception ex)
                {
                    Common.SaveLog(ex);
                    // The message text is compared literally, so only that exact wording skips the
                    // dialog; in every case the exception is logged and -1 returned.
                    if (ex.Message != "Thread was being aborted.")
                        MessageBox.Show(ex.Message, "下载出错", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    msg = ex.Message;
                    return -1;
                }
                cur_num++;
            }

            return 0;
        }
        /// <summary>
        /// 保存版本文件到临时文件
        /// </summary>
        /// <param name="serverXmlFile"></param>
        /// <param name="serverLocalFile"></param>
        /// <returns></returns>
        private string DownUpdateList(string serverXmlFile, out string serverLocalFile,out string msg)
        {
            msg = "";
            serverLocalFile = "";
            try
            {
                WebRequest myRequest = WebRequest.Create(serverXmlFile);
                WebResponse myResponse = myRequest.GetResponse();
                // The first request only reads ContentLength; it is closed and aborted before
                // WebClient fetches the file with a second request.
                if (myResponse.ContentLength > 0)
                {
                    myResponse.Close();
                    myRequest.Abort();
                    try
                    {

                        // Fixed subfolder of the Temp directory; the list file itself is placed
                        // inside it below.
                        serverLocalFile = System.Environment.GetEnvironmentVariable("Temp") + "\\_Fenrizo_PC_x_y_";
                        try
                        {
                            // The whole folder is deleted first, which also removes anything left
                            // there earlier; a failed delete is logged and the code carries on.
                            if (Directory.Exists(serverLocalFile))
                                Directory.Delete(serverLocalFile,true);
                        }
                        catch (Exception ex) 
                        { Common.SaveLog(ex); }
                        System.IO.Directory.CreateDirectory(serverLocalFile);
                        
                        serverLocalFile = serverLocalFile + "\\"+m_UpdateFileName;
                        if (System.IO.File.Exists(serverLocalFile)) System.IO.File.Delete(serverLocalFile);
                        WebClient wc = new WebClient();
                        wc.DownloadFile(serverXmlFile, serverLocalFile);
                        wc.Dispose();
                        return serverLocalFile;
                    }
                    catch (Exception ex)
                    {                        
                        msg = ex.Message;
                        serverLocalFile = "";
                        Common.SaveLog(ex);
                        return "";
                    }
                }
                // Reached when ContentLength is 0 or -1; the connection is released and ""
                // returned with no message.
                myResponse.Close();
                myRequest.Abort();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);                
                msg = ex.Message;
                return "";
            }
            return "";
        }

        /// <summary>
        /// Builds the table of server entries that are missing locally or have a newer version, and
        /// sets blnzip from the server list.
        /// </summary>
        private int CheckForUpdateList(string serverXmlFile,  string localXmlFile,out string outMsg, out Hashtable updateFileList,out bool blnzip)
        {
            updateFileList = new Hashtable();
            Hashtable xmlFile = new Hashtable();
            Hashtable localXmlFiles = new Hashtable();
            outMsg = "";
            blnzip = false;
            try
            {   //检测是否压缩

                string zip="";                
                try
                {
                    // A missing zip node makes GetNodeValue throw; that is logged and zip stays
                    // "", so only the exact text "1" turns compression on.
                    zip=XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/zip");
                }
                catch(Exception ex)
                {Common.SaveLog(ex);}
                blnzip = (zip == "1" ? true : false);
                string Update="";
                try
                {
                    // Same pattern for the forced-update flag: only "1" makes blnUpdate true.
                    Update=XmlFile.GetNodeValue(serverXmlFile, "AutoUpdater/Application/Update");
                }
                catch(Exception ex)
                {Common.SaveLog(ex);}
                bool blnUpdate = (Update == "1" ? true : false);
                //设置标志为强制更新
                int num_version = 0;

                if (File.Exists(serverXmlFile))
                {
                    xmlFile =getXmlContent(serverXmlFile);//更新文件列表
                }
                if (File.Exists(localXmlFile))
                {
                    localXmlFiles =getXmlContent(localXmlFile);//更新文件列表
                }
                if (File.Exists(serverXmlFile))//如果服务器这个文件还在就比较版本                
                {                    
                    if (File.Exists(localXmlFile))
                    {
                        // Each server entry is looked up by its pic path; an entry absent from the
                        // local list is always queued, and a present one only when CompareVersion
                        // returns a positive value.
                        foreach (DictionaryEntry de in xmlFile)
                        {
                            string updateVersion = "";
                            string localVersion = "";
                            string[] updatestrings = (string[])de.Value;
                            updateVersion = updatestrings[1];
                            Console.WriteLine(updatestrings[0]);
                            object obj = localXmlFiles[updatestrings[0]];
                            if(obj!=null)
                            {
                                string[] localstrings=(string[])obj;
                                localVersion = localstrings[1];
                                // Example: server "a.jpg" version 2 against local "a.jpg" version
                                // 1 is queued only if CompareVersion("2","1") is positive; equal
                                // or lower results skip it.
                                int result = AutoUpdate.CompareVersion(updateVersion, localVersion);
                                if (result > 0)
                                {
                                    updateFileList.Add(updatestrings[0], updatestrings);
                                    Console.WriteLine(updatestrings[0]);
                                    num_version++;
                                }
                            }
                            else
                            {
                                updateFileList.Add(updatestrings[0], updatestrings);
                                Console.WriteLine(updatestrings[0]);
                                num_version++;
                            }
                            
                        }

                    }
                    else
                    {
                        // With no local list every server entry is queued, and the returned table
                        // is the same one getXmlContent built.
                        updateFileList = xmlFile;
                        num_version = updateFileList.Count;
                    }
                }
                else
                {
                    // Without the downloaded server list both branches give 0, whatever the local
                    // state.
                    if (File.Exists(localXmlFile))
                    {
                        num_version = 0;
                    }
                    else
                    {
                        num_version = 0;
                    }
                }
                // Example: Update "1" with 3 queued entries returns 999 instead of 3; with 0
                // queued it still returns 0.
                if (blnUpdate)
                {
                    if(num_version>0)return 999;
                    else return num_version;
                }
                else
                    return num_version;
            }
            catch (System.Exception err)
            {
                outMsg = err.Message;
                Common.SaveLog(err);

                // Any other exception in the comparison yields -6, with the message in outMsg.
                return -6;
            }

        }

        /// <summary>
        /// Reads the children of AutoUpdater/Files into a table keyed by the pic attribute. Each
        /// value is a four-item array: pic path, Ver, pic path again, and linkurl. Errors are
        /// logged and whatever was read so far is returned, possibly an empty table.
        /// </summary>
        public Hashtable getXmlContent(string localXmlFile)
        {
            Hashtable updateFileList = new Hashtable();
            try
            {
                if (File.Exists(localXmlFile))
                {
                    // GetNodeList throws when AutoUpdater/Files is absent; the catch then returns
                    // an empty table.
                    XmlNodeList Nl = XmlFile.GetNodeList(localXmlFile, "AutoUpdater/Files");
                    for (int i = 0; i < Nl.Count; i++)
                    {
                        
                        //更新列表保存Pic文件
                        string[] updatestrings = new string[4];
                        // Each child must be an element with pic and Ver attributes; a missing one
                        // throws, and the outer catch drops that entry and all later ones.
                        string path = Nl.Item(i).Attributes["pic"].Value.Trim();
                        string ver = Nl.Item(i).Attributes["Ver"].Value.Trim();
                        string link = "";
                        try
                        {
                            // linkurl is optional; when it is missing the exception is logged and
                            // link stays "".
                            link = Nl.Item(i).Attributes["linkurl"].Value.Trim();
                        }
                        catch (Exception ex)
                        { Common.SaveLog(ex); }
                        updatestrings[0] = path;
                        updatestrings[1] = ver;
                        // Slot 2 repeats the pic path; the zip branch of DownFiles reads its name
                        // from this slot.
                        updatestrings[2] = path;
                        updatestrings[3] = link;
                        // Hashtable.Add throws on a repeated pic value, which ends reading at that
                        // entry through the outer catch.
                        updateFileList.Add(path, updatestrings);

                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex); 
            }

            return updateFileList;
        }
     
        /// <summary>
        /// Resolves basePath to a full path that ends in exactly one separator and throws
        /// IOException unless target resolves to a path under it; an empty basePath means the root
        /// of the current drive.
        /// </summary>
        private static string GetTargetPath(string basePath, string target)
        {
            string root = Path.GetFullPath(basePath.Length == 0 ? "\\" : basePath).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            if (!Path.GetFullPath(target).StartsWith(root, StringComparison.OrdinalIgnoreCase))
                throw new IOException("Invalid file name: " + target);
            // The caller gets target exactly as passed, not the resolved full path.
            return target;
        }

        /// <summary>
        /// Ends the first running process whose name plus ".exe" equals mainAppExe, ignoring case;
        /// failures are passed to Common.SaveLog.
        /// </summary>
        private void KillMain(string mainAppExe)
        {
            try
            {
                Process[] WinWords = Process.GetProcesses();
                foreach (Process p in WinWords)
                {
                    // ProcessName has no extension, so ".exe" is appended before comparing.
                    if (p.ProcessName.ToLower() + ".exe" == mainAppExe.ToLower())
                    {
                        Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("KillAppExe", "p.ProcessName" + p.ProcessName);
                        for (int j = 0; j < p.Threads.Count; j++)
                            p.Threads[j].Dispose();
                        p.Kill();
                        break;
                    }
                }
            }
            catch (Exception ex)
            { 
                Common.SaveLog(ex); 
            }
            

        }
	}
}
