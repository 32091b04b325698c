/*
 * Checks an update server for a newer build of one client program and downloads the files that
 * differ into the program's own directory. CheckNeedUpdateFiles fetches an XML manifest through
 * GetVersionDetail, then ComparisonMD5 keeps only entries whose local MD5 is missing or differs. A
 * caller can pass that list, with DownFileUrl and IgnoreFile, to the public DownLoadFiles. That
 * method fetches each file through the private DownLoadFiles overload, checks it in downFile
 * against the manifest MD5, and retries it once. Progress goes out through OnAutoUpdate, and
 * logging goes through Common.SaveLog.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Fenrizo.LiveUpdate.MsgBox;
using Fenrizo.LiveUpdate.ModelClass;
using GarsaVex.NetWork;

namespace Fenrizo.LiveUpdate
{
    public class AutoUpdate
    {
        /// <summary>
        /// Sent to the server as the entrypoint query value in GetVersionDetail.
        /// </summary>
        private string AppName = null;//EntryPoint
        /// <summary>
        /// Owner window for the message box that GetVersionDetail shows when the server request
        /// fails.
        /// </summary>
        private Form form = null;
        private string _UpdateXml = string.Empty;
        public AutoUpdate(string appName, Form form)
        {
            // Path.GetExtension returns "" when the name has no extension, so "Client" becomes
            // "Client.exe" while "Client.dll" is left as is.
            if (Path.GetExtension(appName) == "")
                appName += ".exe";
            AppName = appName;
            this.form = form;
        }

        #region 事件
        /// <summary>
        /// 事件参数对象
        /// </summary>
        public delegate void OnAutoUpdateHandle(string stateText, int Pro);

        /// <summary>
        /// 更新状态变更事件
        /// </summary>
        public event OnAutoUpdateHandle OnAutoUpdate;

        /// <summary>
        /// 检查自动更新状态
        /// </summary>
        private void AutoUpdateEvent(string stateText, int pro)
        {
            // The event field is null while nobody has subscribed, so invoking it without this
            // check would throw.
            if (OnAutoUpdate != null)
            {
                OnAutoUpdate(stateText, pro);
            }
        }

        #endregion



        //检测是否有新文件
        public VersionUpdate CheckNeedUpdateFiles()
        {
            AutoUpdateEvent("正在检测......", 10);
            VersionUpdate vUpdate = GetVersionDetail();
            // Null means the server request failed; GetVersionDetail has already shown its message
            // by then.
            if (vUpdate == null)
                return null;
            List<VersionUpdate_Detail> fileDetail = ComparisonMD5(vUpdate);
            // Both names refer to the same object, so its full manifest list is replaced by the
            // filtered list of files that need updating.
            VersionUpdate versionUpdate = vUpdate;
            versionUpdate.VersionDetail = fileDetail;
            return versionUpdate;
        }

        public string UpdateXml
        {
            get { return _UpdateXml; }
            set { _UpdateXml = value; }
        }


        /// <summary>
        /// Returns true at once for a null or empty list. Otherwise it returns false at the first
        /// failure of a file that is not ignored, and files already written before that point stay
        /// on disk.
        /// </summary>
        public bool DownLoadFiles(List<VersionUpdate_Detail> updateList, string DownFileUrl, string IgnoreFiles)
        {
            if (updateList == null || updateList.Count == 0)
                return true;
            int per = 20;
            // Progress trace: per starts at 20 and p = 90 / Count with integer division. With 4
            // files p = 22, so the events before each file report 20, 42, 64 and 86, then 100 at
            // the end. With more than 90 files p is 0, so progress stays at 20 until the final
            // 100.
            int p = 90 / updateList.Count;
            List<string> _IgnoreFileList = new List<string>();
            if (!String.IsNullOrEmpty(IgnoreFiles))
            {
                // The list is split on commas only, without trimming, so " a.dll" does not match
                // "a.dll".
                _IgnoreFileList.AddRange(IgnoreFiles.Split(new char[] { ',' }));
            }
            foreach (VersionUpdate_Detail detail in updateList)
            {
                // The same relative path serves twice: once joined to DownFileUrl to build the
                // request address, once joined to the base directory to build the save path.
                string FileRelativePath = Path.Combine(detail.FolderName, detail.FileName);
                string FileAbsolutePath = Path.Combine(DownFileUrl, FileRelativePath);
                string _LocalFile = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, FileRelativePath);//本地文件路径
                try
                {
                    // A FolderName containing ".." could resolve outside the program directory;
                    // such an entry fails the whole update rather than being skipped.
                    if (!IsUnderBaseDirectory(_LocalFile))
                    {
                        Common.SaveLog("DownLoadFiles", "文件路径超出程序目录：" + FileRelativePath);
                        AutoUpdateEvent("更新文件[" + detail.FileName + "]失败...", 0);
                        return false;
                    }
                    AutoUpdateEvent("正在更新......", per);
                    Common.SaveLog("更新文件地址，URL：", FileAbsolutePath + "；SavePath：" + _LocalFile);
                    bool b = downFile(detail.FileMD5, FileAbsolutePath, _LocalFile);
                    //若下载失败则进行第二次尝试
                    if (!b)
                    {
                        //若文件存在则先去掉只读等属性
                        if (File.Exists(_LocalFile))
                            File.SetAttributes(_LocalFile, FileAttributes.Normal);
                        // The second attempt follows the clearing of attributes such as read-only,
                        // so the File.Delete inside the download can succeed on the existing file.
                        b = downFile(detail.FileMD5, FileAbsolutePath, _LocalFile);
                    }
                    // per advances even for a file that later turns out to be ignored, so the
                    // progress steps stay even.
                    per += p;
                    if (per > 100)
                        per = 100;

                    if (!b)
                    {
                        // Only the bare file name is compared, case-insensitively, so an ignore
                        // entry matches that name in any folder. An ignored failure is logged and
                        // the loop moves on to the next file.
                        if (_IgnoreFileList.FindAll(s => s.ToLower() == detail.FileName.ToLower()).Count > 0)
                        {
                            Common.SaveLog("下载文件失败", "忽略此文件下载：" + detail.FileName);
                            continue;
                        }
                        AutoUpdateEvent("更新文件[" + detail.FileName + "]失败...", 0);
                        return false;
                    }
                }
                catch (Exception e)
                {
                    // Any exception, including one from SetAttributes or from the path check, ends
                    // the whole run with false.
                    AutoUpdateEvent("更新文件[" + detail.FileName + "]失败...", 0);
                    Common.SaveLog("DownLoadFiles", e);
                    return false;
                }
            }
            AutoUpdateEvent("正在更新......", 100);
            return true;
        }


        /// <summary>
        /// Both paths go through GetFullPath so ".." segments are resolved before comparing. The
        /// trailing separator stops a sibling such as C:\AppOther\x.dll from passing as under
        /// C:\App.
        /// </summary>
        private static bool IsUnderBaseDirectory(string path)
        {
            string baseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Succeeds only when the download completes and the file's MD5 equals fileMD5, ignoring
        /// case. A null hash from GetMD5Hash makes ToLower throw, and the catch turns that into
        /// false.
        /// </summary>
        private bool downFile(string fileMD5, string Url, string savePath)
        {
            try
            {
                bool b = DownLoadFiles(Url, savePath);
                if (!b)
                {
                    Common.SaveLog("DownLoadFiles", "文件下载失败：" + Url);
                    return false;
                }
                string curMd5 = Common.GetMD5Hash(savePath);
                b = fileMD5.ToLower() == curMd5.ToLower();
                if (!b)
                {
                    Common.SaveLog("DownLoadFiles", "MD5值不一致，本地：" + curMd5 + "；服务器：" + fileMD5);
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                Common.SaveLog(e);
                return false;
            }
        }

        #region 下载新文件


        /// <summary>
        /// Streams the response into savePath in 100 KB chunks until ContentLength bytes have been
        /// read or the stream ends. It succeeds only if the saved file's length equals
        /// ContentLength. Request errors are not caught here; they surface in downFile.
        /// </summary>
        private bool DownLoadFiles(string Url, string savePath)
        {
            long size = 0;

            WebRequest request = HttpWebRequest.Create(Url);
            using (WebResponse response = request.GetResponse())
            {
                size = response.ContentLength;
                using (Stream stream = response.GetResponseStream())
                {
                    // 600000 ms allows each read to wait up to ten minutes.
                    stream.ReadTimeout = 600000;
                    FileInfo f = new FileInfo(savePath);
                    if (!f.Directory.Exists)
                        f.Directory.Create();
                    // The old file is deleted before writing, so a shorter new file leaves no
                    // stale bytes behind.
                    if (File.Exists(savePath))
                        File.Delete(savePath);
                    using (FileStream filestream = new FileStream(savePath, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        byte[] nbytes = new byte[102400];
                        // When the server sends no length, ContentLength is -1: the loop never
                        // runs and the length check below returns false.
                        int total = (int)size; // 需要读入的字节总数
                        while (total > 0)
                        {
                            int nReadSize = stream.Read(nbytes, 0, nbytes.Length);
                            if (nReadSize <= 0)
                                break;
                            total -= nReadSize;
                            filestream.Write(nbytes, 0, nReadSize);
                        }
                        stream.Close();
                        filestream.Close();
                    }
                }
            }
            // For example, ContentLength 1048576 with a saved file of 1048576 bytes returns true;
            // a connection that drops early leaves a shorter file and returns false.
            if (File.Exists(savePath) && size == new FileInfo(savePath).Length) //判断文件长度  
                return true;
            else
                return false;
        }

        #endregion


        //比较远程服务器和本地的文件哈希值是否相等
        //不相等则返回需要更新的文件
        private List<VersionUpdate_Detail> ComparisonMD5(VersionUpdate versionUpdate)
        {
            // An entry is kept when the server MD5 is empty, when the local file is missing
            // (GetMD5Hash returns null), or when the two hashes differ ignoring case.
            List<VersionUpdate_Detail> UpdateList = new List<VersionUpdate_Detail>();
            foreach (var item in versionUpdate.VersionDetail)
            {
                string serverMd5 = item.FileMD5;

                // Built the same way as the save path in DownLoadFiles, so the hash is checked on
                // the file that a download would overwrite.
                string hashFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.Combine(item.FolderName, item.FileName));

                string localMd5 = Common.GetMD5Hash(hashFilePath);
                if (String.IsNullOrEmpty(serverMd5) || String.IsNullOrEmpty(localMd5) || (!(serverMd5.ToLower() == localMd5.ToLower())))
                {
                    Common.SaveLog("需更新的组件及MD5 " + item.FileName, "serverMd5 " + serverMd5 + " localMd5 " + localMd5);
                    UpdateList.Add(item);
                }
            }
            return UpdateList;
        }

        /// <summary>
        /// Expects XML with a /root/NewVersion element and matches its child names
        /// case-insensitively; unknown children are ignored. A reply without that element yields a
        /// VersionUpdate with default values rather than null.
        /// </summary>
        private VersionUpdate GetVersionDetail()
        {
            VersionUpdate vu = new VersionUpdate();
            StringBuilder sb = new StringBuilder();
            sb.Append(Common.urlhead);
            // For AppName "Client.exe" this appends
            // "?mod=nav&ctrl=api&ac=getclient&entrypoint=Client.exe" to urlhead, with no URL
            // escaping.
            sb.AppendFormat("?mod=nav&ctrl=api&ac=getclient&entrypoint={0}", AppName);
            ResultInfo Ret = new XmlRequest { Url = sb.ToString() }.RequestWeb("");
            // A Result below 1 counts as failure, and Message then holds the text shown to the
            // user; otherwise Message holds the XML body.
            if (Ret.Result < 1)
            {
                OBDAREXMessageBoxCustom.Shows(Ret.Message, "提示", "知道了", form);
                return null;
            }


            XmlDocument doc = new XmlDocument();
            // Malformed XML throws here, and nothing in this class catches it, so the exception
            // reaches the caller of CheckNeedUpdateFiles.
            doc.LoadXml(Ret.Message);
            XmlNode newnode = doc.SelectSingleNode(@"/root/" + "NewVersion");

            if (newnode != null)
            {
                foreach (XmlNode node in newnode.ChildNodes)//根节点下面一级节点
                {
                    switch (node.Name.ToLower())
                    {
                        case "description":
                            vu.Description = node.InnerText;
                            break;
                        case "downfileurl":
                            vu.DownFileUrl = node.InnerText;
                            break;
                        case "updatetime":
                            // Convert.ToDateTime parses with the current culture and throws on
                            // text it cannot parse.
                            vu.UpdateTime = Convert.ToDateTime(node.InnerText);
                            break;
                        case "entrypoint":
                            vu.EntryPoint = node.InnerText;
                            break;
                        case "version":
                            vu.Version = node.InnerText;
                            break;
                        case "killapp":
                            vu.KillApp = node.InnerText;
                            break;
                        case "affectapp":
                            vu.AffectApp = node.InnerText;
                            break;
                        case "ignorefile"://需忽略的文件列表
                            vu.IgnoreFile = node.InnerText;
                            break;
                        case "files":
                            VersionUpdate_Detail detail;
                            // Each child of the files element is one file entry. A missing
                            // attribute becomes "", and an empty FileMD5 later puts the file in
                            // the update list.
                            foreach (XmlNode item in node.ChildNodes)
                            {
                                detail = new VersionUpdate_Detail();
                                detail.FileName = item.Attributes["FileName"] == null ? "" : item.Attributes["FileName"].InnerText;
                                detail.FolderName = item.Attributes["FolderName"] == null ? "" : item.Attributes["FolderName"].InnerText;
                                detail.FileMD5 = item.Attributes["FileMD5"] == null ? "" : item.Attributes["FileMD5"].InnerText;
                                vu.VersionDetail.Add(detail);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return vu;
        }
    }


    /// <summary>
    /// Pairs a numeric result code with a message. GetVersionDetail treats a Result below 1 as
    /// failure.
    /// </summary>
    public class ResultInfo
    {
        private int m_Result = 0;

        private string m_Message = "";

        public ResultInfo(int Result, string Message)
        {
            m_Result = Result;
            m_Message = Message;
        }

        public int Result
        {
            get { return m_Result; }
            set { m_Result = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }
    }

}
