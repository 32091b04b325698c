/*
 * Copies a local file or folder tree onto an Android device by running adb push for each file, and
 * reports progress through events inherited from ACopyInterface. A folder copy starts in
 * CopyFiles(), which resets the counters and runs DoWork either on a background thread kept in
 * m_th or inline. DoWork indexes folders and files breadth-first, walks the folders, and then
 * pushes each file through the private CopyFile overload. Each wait point in DoWork takes and
 * releases mUnique, so a paused copy blocks there, and then checks _CancelCopy, which Stop and
 * failed pushes set. The static helpers move and delete local folders, read drive sizes, probe
 * whether a drive can be written, and shape backslash-ended paths.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.ADB;

namespace Fenrizo.Base.FileOperation.Operation
{
    /// <summary>
    /// 文件拷贝操作
    /// </summary>
    public class AndroidFileCopy : ACopyInterface
    {
        /// <summary>
        /// Worker thread that CopyFiles() creates when _isThread is set. Stop aborts it and sets
        /// the field back to null.
        /// </summary>
        Thread m_th = null;
        private ADBManage _ADBMain = null;
        /// <summary>
        /// ADB操作类
        /// </summary>
        public ADBManage ADBMain
        {
            get { return _ADBMain; }
            set { _ADBMain = value; }
        }


        #region 事件定义

        /// <summary>
        /// 初始化进度
        /// </summary>
        public event ItemIndexedEventHandler Scaning;
        /// <summary>
        /// Calls each Scaning subscriber separately. A subscriber whose target is an
        /// ISynchronizeInvoke that needs marshaling, such as a WinForms control, is invoked
        /// synchronously on that target's thread; the others are called directly. An exception from
        /// one subscriber is logged, and the remaining subscribers still run.
        /// </summary>
        protected virtual void OnScaning(ItemIndexedEventArgs e)
        {
            if (Scaning != null)
            {
                ItemIndexedEventHandler handler;
                System.ComponentModel.ISynchronizeInvoke target;
                // The invocation list is an array snapshot, so handlers added or removed during
                // the loop do not affect this pass.
                Delegate[] listeners = Scaning.GetInvocationList();
                for (int i = 0; i < listeners.Length; i++)
                {
                    handler = (ItemIndexedEventHandler)listeners[i];
                    target = handler.Target as System.ComponentModel.ISynchronizeInvoke;
                    try
                    {
                        if (target != null && target.InvokeRequired)
                            target.Invoke(handler, new object[] { this, e });
                        else
                            handler(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }
        #endregion

        #region 拷贝操作
        /// <summary>
        /// 拷贝文件
        /// </summary>
        public override void CopyFiles()
        {
            // base.CopyFiles() runs before any guard. The guards below throw into this method's
            // own catch, so a busy copier or a null _Source is only logged and no work starts.
            base.CopyFiles();
            try
            {
                // Only a Stopped copier may start. DoWork always returns the status to Stopped in
                // its finally.
                if (_CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前进程正在拷贝!");

                if (_Source == null)
                    throw new ArgumentException("拷贝来源为空");

                // Folders are always enumerated with "*". A null or empty filter list becomes the
                // single filter "*", so GetFiles in DoWork matches every file.
                _FolderFilter = "*";
                if (object.ReferenceEquals(_FileFilters, null))
                    _FileFilters = new List<string>();
                if (_FileFilters.Count == 0)
                    _FileFilters.Add("*");
                // The progress counters start from zero for each run. DoWork later adds the number
                // of indexed files to _AllFileSize.
                _copyAllFileSize = 0;
                _AllFileSize = 0;
                _CancelCopy = false;
                if (_isThread)
                {
                    // A background thread does not keep the process alive. Without _isThread the
                    // caller blocks until DoWork finishes, including its CopyComplete event.
                    m_th = new Thread(DoWork);
                    m_th.IsBackground = true;
                    m_th.Start();

                }
                else
                    DoWork();
            }
            catch (Exception ex)
            {
                saveLog(ex);
            }
        }

        /// <summary>
        /// 拷贝目录或文件
        /// </summary>
        /// <param name="sourceDirectory">拷贝路径</param>
        /// <param name="simDirectory">目标路径</param>
        public void CopyFiles(string sourceDirectory, string simDirectory)
        {

            try
            {
                SourceDirectory = sourceDirectory;
                AimDirectory = simDirectory;
                System.IO.FileInfo info = new System.IO.FileInfo(sourceDirectory);

                // The status is forced to Stopped before either branch. This lets the busy guards
                // in CopyFiles() and CopyFile pass even if an earlier run left a different status.
                _CopierStatus = CopyFileStatus.Stopped;
                if ((info.Attributes & FileAttributes.Directory) != 0)
                {
                    CopyFiles();
                }
                else
                {
                    // Only the single-file branch resets _CancelCopy here, because the folder
                    // branch resets it inside CopyFiles().
                    _CancelCopy = false;
                    CopyFile(sourceDirectory, simDirectory);
                }
            }
            catch (Exception ex)
            {
                saveLog(ex);
                return;
            }
        }


         /// <summary>
         /// Pushes one file with adb and reports it as a complete one-item copy. Unlike the private
         /// overload used by DoWork, it checks both paths and that the source exists, resets the
         /// counters, and retries a failed push only once. Once those checks pass, ItemCopied is
         /// raised at the end even when the file was skipped or the push failed.
         /// </summary>
         public void CopyFile(string SourceFile, string AimFile)
        {
            try
            {
                if (_CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前进程正在拷贝!");
                
                if (SourceFile == null || SourceFile == "")
                    throw new ArgumentException("拷贝来源为空");

                if (AimFile == null || AimFile == "")
                    throw new ArgumentException("目标路径为空");

                // File.Exists is false for a folder, so only an existing local file gets past this
                // point.
                if (!System.IO.File.Exists(SourceFile))
                    throw new IOException("拷贝来源不存在");

                _FolderFilter = "*";
                if (object.ReferenceEquals(_FileFilters, null))
                    _FileFilters = new List<string>();


                if (_FileFilters.Count == 0)
                    _FileFilters.Add("*");

                _copyAllFileSize = 0;
                _AllFileSize = 0;
                Console.WriteLine("拷贝文件开始 SourceFile " + SourceFile + " AimFile " + AimFile);
                try
                {
                    System.IO.FileInfo src = new System.IO.FileInfo(SourceFile);
                    string fName = src.Name;
                    Console.WriteLine("fName " + fName);
                    
                    // A name that contains "_bak" after its first character counts as already
                    // copied and is not pushed. Because the test is IndexOf > 0, a name that
                    // starts with "_bak" is still pushed: "map_bak.dat" is skipped, but "_bak.dat"
                    // is pushed.
                    if (fName.ToLower().IndexOf("_bak") > 0)
                    {
                        Console.WriteLine("文件已复制，不需重复拷贝 AimFile " + AimFile);
                    }
                    else{
                        //apk文件不向手机拷贝
                       if (SourceFile.ToLower().IndexOf(".apk") > 0) { 
                           
                       }else{
   
                            // A source path containing ".apk" after its first character falls into
                            // the empty branch above and is never pushed. Here a doubled folder
                            // segment in the target is collapsed into one, and the match only
                            // counts past position 0.
                            if (AimFile.IndexOf("NaviOne/NaviOne") > 0)
                            {
                                AimFile = AimFile.Replace("NaviOne/NaviOne", "NaviOne");
                            }
                            // Both paths are quoted so that spaces survive. Success is judged only
                            // by searching the returned text for the four phrases below.
                            string cmdMsg = ADBManage.RunAdbCommand("adb.exe", " push \"" + SourceFile + "\" \"" + AimFile + "\"", false);
                            Console.WriteLine(cmdMsg);
                            FileLog.WriteLog("CopyFile1", " push " + SourceFile +
                                " RunPushCommand cmdMsg " + cmdMsg);
                            // Any of the four phrases triggers one more push. Its output replaces
                            // cmdMsg for the checks that follow.
                            if (cmdMsg.IndexOf("failed to copy") > -1 || cmdMsg.IndexOf("protocol failure") > -1
                                || cmdMsg.IndexOf("device not found") > -1 || cmdMsg.IndexOf("device offline") > -1)
                            {
                                //再拷贝一次
                                cmdMsg = ADBManage.RunAdbCommand("adb.exe", " push \"" + SourceFile + "\" \"" + AimFile + "\"", false);
                                FileLog.WriteLog("CopyFile1 如果第一次拷贝失败，则再拷贝一次", " push " + SourceFile +
                                    " RunPushCommand cmdMsg " + cmdMsg);  
                            }
                            // A failure that survives the retry sets _CancelCopy and raises
                            // CopyError. The user message depends on the phrase: one wording for a
                            // copy or protocol failure, another for a missing or offline device.
                            if (cmdMsg.IndexOf("failed to copy") > -1 || cmdMsg.IndexOf("protocol failure") > -1)
                            {
                                _CancelCopy = true;
                                cmdMsg = "文件拷贝失败，USB被拔出或adb通信中断！请重来连接设备或重启电脑后重试！";
                                OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, new Exception(cmdMsg), cmdMsg));
                            }
                            else if (cmdMsg.IndexOf("device not found") > -1 || cmdMsg.IndexOf("device offline") > -1)
                            {
                                _CancelCopy = true;
                                cmdMsg = "文件拷贝失败，设备已断开或设备已离线！请重启设备后重试！";
                                OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, new Exception(cmdMsg), cmdMsg));
                            }
                        }     
                    }
                }
                catch (Exception copyEx)
                {
                    // Any exception in the push block, such as FileInfo rejecting a malformed
                    // path, also sets _CancelCopy and is reported as CopyError. The progress event
                    // below still fires afterwards.
                    _CancelCopy = true;
                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, copyEx, "文件拷贝失败，目标文件可能被其它程序占用！" + AimFile));
                }

                Console.WriteLine("拷贝文件完成");
                long iterator = 0;
                // The one file counts as blocks + 1 units, and that same value fills the current,
                // copied and total figures of ItemCopied. For example, blocks 0 gives 1 for each
                // figure, because both counters were reset to 0 above.
                long copyIterator = (long)blocks + 1;
                iterator += copyIterator;
                _copyAllFileSize += copyIterator;
                _AllFileSize += copyIterator;               
                OnItemCopied(new ItemCopiedEventArgs(this.key, SourceFile, AimFile, copyIterator, 1, 1, false, iterator, _copyAllFileSize, _AllFileSize, copyIterator));
            }
            catch (Exception ex)
            {
                saveLog(ex);
            }
        }


        /// <summary>
        /// 取消拷贝操作
        /// </summary>
        public void CancelCopy()
        {
            // Behaves exactly like Stop().
            this.Stop();
        }

        /// <summary>
        /// 终止拷贝
        /// </summary>
        public override void Stop()
        {
            // The flags are cleared first, so a worker that checks _CancelCopy between files stops
            // even if the abort does not reach it. A pause is released first.
            if (_Suspend)
            {
                _Suspend = !true;
                // If the calling thread does not own mUnique, ReleaseMutex throws an
                // ApplicationException, which is only logged.
                try { mUnique.ReleaseMutex(); }
                catch (ApplicationException ex) { saveLog(ex); }
            }
            _CancelCopy = true;
            _CopierStatus = CopyFileStatus.Stopped;
            try
            {
                // Abort raises a ThreadAbortException in the worker. DoWork's finally block still
                // runs, so the status is reset and CopyComplete is raised.
                if (m_th != null)
                    m_th.Abort();
            }
            catch (ThreadStateException sex)
            {
                FileLog.SaveLog(sex);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            finally
            {
                // The field is cleared in every case, so a later CopyFiles() starts a fresh thread
                // and a second Stop has nothing to abort.
                m_th = null;
            }
             

        }
        #endregion

        #region 文件处理
        /// <summary>
        /// 整个文件目录移动
        /// </summary>
        /// <param name="sourcePath">源目录</param>
        /// <param name="objectPath">目标目录</param>
        public static bool MoveFolder(string sourcePath, string objectPath)
        {
            // Moves every entry of sourcePath into objectPath, recursing into subfolders and
            // creating each target subfolder first. The source folders stay in place but end up
            // empty. File.Move throws if a target file already exists; that exception is logged
            // and false is returned, and any entries already moved stay moved.
            try
            {
                // A null, empty or missing source returns false before anything is touched,
                // because Directory.Exists returns false for null.
                if (sourcePath == "" || !Directory.Exists(sourcePath))
                {
                    return false;
                }

                // One trailing backslash is dropped because each relative part appended below
                // starts with a backslash. An empty objectPath makes Substring throw, which
                // returns false.
                if (objectPath.Substring(objectPath.Length - 1, 1) == "\\")
                {
                    objectPath = objectPath.Substring(0, objectPath.Length - 1);
                }

                FileLog.WriteLog("MoveFolder", "sourcePath " + sourcePath + " objectPath " + objectPath);
                string objsName;
                string temp;
                string[] objs = Directory.GetFileSystemEntries(sourcePath);
                for (int i = 0; i < objs.Length; i++)
                {
                    objsName = objs[i];
                    // This is the entry's path relative to the source. With source "C:\a" and
                    // entry "C:\a\b.txt" it is "\b.txt". With source "C:\a\" it is "b.txt", and
                    // the next line turns that into "\b.txt".
                    temp = objsName.Substring(sourcePath.Length, objsName.Length - sourcePath.Length);
                    if (!temp.StartsWith("\\"))
                        temp = "\\" + temp;
                    if (File.Exists(objsName))
                    {
                        File.Move(objsName, objectPath + temp);
                    }
                    else
                    {
                        if (!Directory.Exists(objectPath + temp))
                        {
                            Directory.CreateDirectory(objectPath + temp);
                        }
                        // The recursion returns a bool that is not checked, so a failure inside a
                        // subfolder does not stop the remaining entries.
                        MoveFolder(objsName, objectPath + temp);
                    }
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
        /// 获取指定驱动器的剩余空间总大小(单位为B)
        /// </summary>
        /// <param name="str_HardDiskName">指定驱动器名</param>
        /// <returns>返回指定驱动器的剩余空间总大小(单位为B)</returns>
        public static long _GetHardDiskFreeSpace(string str_HardDiskName)
        {
            // Takes a drive letter: "d" becomes "D:\" and is compared with DriveInfo.Name. A drive
            // that throws while being read is skipped. No match, or an outer failure, returns 0.
            // TotalFreeSpace ignores per-user quotas.
            try
            {
                long totalFreeSpace = 0;
                str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            totalFreeSpace = drive.TotalFreeSpace;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                drives = null;
                return totalFreeSpace;

            }
            catch (Exception ex)
            {
                ACopyInterface._saveLog(ex);
                return 0;
            }
        }

        /// <summary>
        /// 获取指定驱动器的空间总大小(单位为B)
        /// </summary>
        /// <param name="m_driver">只需输入代表驱动器的字母即可 </param>
        /// <returns>指定驱动器的空间总大小(单位为B)</returns>
        public static long _GetHardDiskSpace(string m_driver)
        {
            try
            {
                long totalSize = 0;
                // Unlike the free-space helper, the letter is compared exactly as passed, with no
                // change of case. A letter that matches no DriveInfo.Name gives 0.
                m_driver = m_driver + ":\\";
                DriveInfo[] drives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == m_driver)
                        {
                            totalSize = drive.TotalSize;
                        }
                    }
                    catch (Exception e1)
                    {
                        ACopyInterface._saveLog(e1);
                    }
                }
                drives = null;
                return totalSize;
            }
            catch (Exception e2)
            {
                ACopyInterface._saveLog(e2);
                return 0;
            }
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="dir">文件夹路径</param>
        public static void _DeleteFolder(string dir)
        {
            // Clears the read-only flag and deletes each file, recursing into subfolders, and then
            // deletes the folder recursively. A file whose delete fails is skipped. If such a file
            // then makes Directory.Delete throw, the error is only logged.
            try
            {
                if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
                {
                    foreach (string d in Directory.GetFileSystemEntries(dir))
                    {
                        if (File.Exists(d))
                        {
                            File.SetAttributes(d, FileAttributes.Normal); //去掉文件只读属性
                            try
                            {
                                File.Delete(d);//直接删除其中的文件
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        else
                            _DeleteFolder(d);//递归删除子文件夹 
                    }
                    Directory.Delete(dir, true); //删除已空文件夹 

                }
            }
            catch (Exception ex)
            {
                ACopyInterface._saveLog(ex);
            }
        }
       
        /// <summary>
        /// 取得上一级的硬盘路径
        /// </summary>
        /// <param name="path">当前硬盘路径</param>
        /// <returns></returns>
        public static string getUpPath(string path)
        {

            // Returns the parent folder with a trailing backslash. Example: "C:\a\b\" becomes
            // "C:\a\b", then "C:\a", then "C:\a\". A root such as "C:\" comes back unchanged, and
            // a one-character path is returned as it is.
            try
            {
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
        /// 检查磁盘是否可写
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckDiskIsWrite(string path)
        {
            // Tests whether the root of path's drive can be written by creating a small probe file
            // there and deleting it. Any exception, such as from a read-only or missing drive,
            // returns false. An existing probe file is not rewritten, only deleted.
            try
            {
                if (path == "")
                    return false;
                string root = Path.GetPathRoot(path) + "\\navitest.obdarex";
                if (!File.Exists(root))
                {
                    FileStream fs = new FileStream(root, FileMode.Create);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.Write("Navione");
                    sw.Flush();
                    sw.Close();
                    fs.Close();
                }
                File.Delete(root);
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CreatePath(string path)
        {

            return false;
        }

        /// <summary>
        /// Runs the folder copy in three passes over the tree rooted at _Source: indexing, a pass
        /// over the indexed folders, and a push pass that sends each file through the private
        /// CopyFile. _FolderSourceList also serves as a breadth-first queue: index i walks it while
        /// subfolders are appended to its end, so indexing ends when no new folders appear. The
        /// finally block always sets the status back to Stopped and raises CopyComplete with the
        /// cancel flag, including after an early return or an abort.
        /// </summary>
        private void DoWork()
        {
            _CopierStatus = CopyFileStatus.Started;
            _CancelCopy = false;
            int i = 0;
            int fileIndex = 0;
            this._FolderSourceList = new List<DirectoryInfo>();
            this._FileSourceList = new List<System.IO.FileInfo>();
            FileLog.WriteLog("fileAndroid.cs", "DoWork Begin");

            try
            {
                //索引
                Console.WriteLine("第一步：开始建立索引");
                _CopierStatus = CopyFileStatus.Indexing;
                _FolderSourceList.Add(_Source);
                for (; i < this._FolderSourceList.Count; i++)
                {
                    // Taking and releasing mUnique at once makes this a pause point. While another
                    // thread holds the mutex, the worker waits here, and once released it checks
                    // _CancelCopy.
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    // An early return still runs the finally block, so CopyComplete reports the
                    // cancel.
                    if (_CancelCopy) return;
                    foreach (DirectoryInfo currentFolder in this._FolderSourceList[i].GetDirectories(this._FolderFilter))
                    {
                        mUnique.WaitOne();
                        mUnique.ReleaseMutex();

                        if (_CancelCopy) return;
                        FileLog.WriteLog("CopyFiles DoWork 1", "DirectoryInfo " + currentFolder.Name);
                        this._FolderSourceList.Add(currentFolder);
                        OnItemIndexed(new ItemIndexedEventArgs(this.key, currentFolder.FullName, 0, this._FolderSourceList.Count, true));

                    }
                    // Each filter runs its own GetFiles call, so a file that matches two filters
                    // is listed, and later pushed, twice.
                    foreach (string filter in this._FileFilters)
                    {
                        foreach (System.IO.FileInfo file in this._FolderSourceList[i].GetFiles(filter))
                        {
                            mUnique.WaitOne();
                            mUnique.ReleaseMutex();

                            if (_CancelCopy) return;
                            fileIndex++;
                            FileLog.WriteLog("CopyFiles DoWork 2", "FileInfo " + file.Name);
                            this._FileSourceList.Add(file);
                            // fileIndex and the list count grow together, so both carry the
                            // 1-based number of files found so far.
                            OnItemIndexed(new ItemIndexedEventArgs(this.key, file.FullName, fileIndex, this._FileSourceList.Count, false));
                        }
                    }
                }

                OnIndexComplete(new IndexCompleteEventArgs(this.key, this._FolderSourceList.Count, this._FileSourceList.Count));
                // _AllFileSize was reset to 0 in CopyFiles(), so from here it equals the number of
                // files to push. The private CopyFile reports its progress against this value.
                _AllFileSize += this._FileSourceList.Count;
                Console.WriteLine("第二步：目标文件夹创建");
                //创建文件夹
                _CopierStatus = CopyFileStatus.CopyingFolders;
                i = 0;
                for (; i < this._FolderSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    if (_CancelCopy) return;

                    if (this._FolderSourceList[i].Exists)
                    {
                        string src = _Source.FullName;
                        string srcTemp = this._FolderSourceList[i].FullName;

                        Console.WriteLine("src " + src + " srcTemp " + srcTemp);
                        // Builds the folder's path relative to _Source: the source prefix and the
                        // separator after it are removed, and backslashes become forward slashes.
                        // Example: source "C:\d" and folder "C:\d\maps\x" give "maps/x", and the
                        // root folder gives "".
                        string dirVal = this._FolderSourceList[i].FullName.Remove(0, this._Source.FullName.Length);
                        if (dirVal.Length > 0) dirVal = dirVal.Substring(1, dirVal.Length - 1);
                        dirVal = dirVal.Replace('\\', '/');

                        // _Destination's text is prefixed with no separator added, so it must end
                        // with "/" to form a well-formed device path.
                        string aimPath = this._Destination.ToString() + dirVal;
                        try
                        {
                            if (aimPath.IndexOf("install") > -1 || aimPath.IndexOf("安装包") > -1)
                                aimPath = "";
                            if (aimPath != "")
                            {
                                if (aimPath.IndexOf("NaviOne/NaviOne") > 0)
                                {
                                    aimPath = aimPath.Replace("NaviOne/NaviOne", "NaviOne");
                                }
                            }
                        }
                        catch (Exception Ex)
                        {
                            FileLog.WriteLog("CopyFiles DoWork _ADBMain.CreateDir", "aimPath " + aimPath);
                            FileLog.SaveLog(Ex);
                        }
                        
                    }
                }
                Console.WriteLine("第三步：拷贝文件");
                //拷贝文件
                _CopierStatus = CopyFileStatus.CopyingFiles;
                i = 0;
                for (; i < this._FileSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    if (_CancelCopy) return;
                    // Files that disappeared after indexing are skipped without any event.
                    if (this._FileSourceList[i].Exists)
                    {
                        //拷贝过滤，用这个来兼容不同路径.
                        string dirVal = this._FileSourceList[i].FullName.Remove(0, this._Source.FullName.Length);
                        // Uses the same relative mapping as the folder pass. Example:
                        // "C:\d\maps\a.dat" with destination "/sdcard/d/" becomes
                        // "/sdcard/d/maps/a.dat".
                        if (dirVal.Length > 0) dirVal = dirVal.Substring(1, dirVal.Length - 1);
                        dirVal = dirVal.Replace('\\', '/');
                        string aimPath = this._Destination.ToString() + dirVal;
                        if (aimPath.IndexOf("NaviOne/NaviOne") > 0)
                        {
                            aimPath = aimPath.Replace("NaviOne/NaviOne", "NaviOne");
                        }
                        
                        
                            try
                            {
                                if (_Overwrite)
                                {
                                    CopyFile(this._FileSourceList[i].FullName, aimPath, i,0);
                                }
                                else {
                                    CopyFile(this._FileSourceList[i].FullName, aimPath, i, 0);
                                }

                                // FileCopied is raised after every attempt, including skipped or
                                // failed pushes. The private CopyFile reports failures only
                                // through CopyError and _CancelCopy, which the next iteration
                                // checks.
                                OnItemFileCopied(new ItemCopiedEventArgs(this.key, this._FileSourceList[i].FullName, aimPath, 1, i, this._FileSourceList.Count, false, 0, _copyAllFileSize, _AllFileSize, 0));
                            }
                            catch (ThreadAbortException sex)
                            {
                                FileLog.SaveLog(sex);
                            }
                            catch (Exception Ex)
                            {
                                OnCopyError(new CopyErrorEventArgs(this.key, this._FileSourceList[i].FullName, aimPath, Ex, "拷贝文件出错！"));
                            }

                    }
                }
                Console.WriteLine("拷贝文件 完成");
            }
            catch (Exception Exception)
            {
                saveLog(Exception);
            }
            finally
            {
                FileLog.WriteLog("fileAndroid.cs", "DoWork End");
                _CopierStatus = CopyFileStatus.Stopped;
                OnCopyComplete(new CopyCompleteEventArgs(this.key, _CancelCopy));
            }
        }

        #endregion

        /// <summary>
        /// Pushes one indexed file for DoWork. It follows the same skip rules and path collapse as
        /// the public overload but allows up to three pushes in total. iterator is the file's
        /// 0-based index and _copyAllFileSize becomes iterator + 1, so the third of ten files
        /// reports 3 of 10. A failed push sets _CancelCopy and still raises ItemCopied; an
        /// exception raises CopyError only.
        /// </summary>
        private void CopyFile(string SourceFile, string AimFile, int iterator, int times)
        {
            Console.WriteLine("拷贝文件开始 SourceFile " + SourceFile + " AimFile " + AimFile);
            try
            {
                System.IO.FileInfo src = new System.IO.FileInfo(SourceFile);
                string fName = src.Name;
                Console.WriteLine("fName " + fName);

                if (fName.ToLower().IndexOf("_bak") > 0)
                {
                    Console.WriteLine("文件已复制，不需重复拷贝 AimFile " + AimFile);
                    FileLog.WriteLog("CopyFile", "文件已复制，不需重复拷贝 aimPath " + AimFile);
                }
                else {
                    //apk文件不向手机拷贝
                    if (SourceFile.ToLower().IndexOf(".apk") > 0)
                    {
                    }
                    else {

                        if (AimFile.IndexOf("NaviOne/NaviOne") > 0)
                        {
                            AimFile = AimFile.Replace("NaviOne/NaviOne", "NaviOne");
                        }
                        // Each retry's output replaces cmdMsg, so every later check sees only the
                        // most recent attempt.
                        string cmdMsg = ADBManage.RunAdbCommand("adb.exe", " push \"" + SourceFile + "\" \"" + AimFile + "\"", false);
                        FileLog.WriteLog("CopyFile", " push " + SourceFile +
                            " RunPushCommand cmdMsg " + cmdMsg);
                        if (cmdMsg.IndexOf("failed to copy") > -1 || cmdMsg.IndexOf("protocol failure") > -1
                            || cmdMsg.IndexOf("device not found") > -1 || cmdMsg.IndexOf("device offline") > -1)
                        {
                            //再拷贝一次
                            cmdMsg = ADBManage.RunAdbCommand("adb.exe", " push \"" + SourceFile + "\" \"" + AimFile + "\"", false);
                            FileLog.WriteLog("CopyFile 如果第一次拷贝失败，则再拷贝一次", " push " + SourceFile +
                                " RunPushCommand cmdMsg " + cmdMsg);
                        }
                        if (cmdMsg.IndexOf("failed to copy") > -1 || cmdMsg.IndexOf("protocol failure") > -1
                            || cmdMsg.IndexOf("device not found") > -1 || cmdMsg.IndexOf("device offline") > -1)
                        {
                            //再拷贝一次
                            cmdMsg = ADBManage.RunAdbCommand("adb.exe", " push \"" + SourceFile + "\" \"" + AimFile + "\"", false);
                            FileLog.WriteLog("CopyFile 如果第二次拷贝失败，则再拷贝一次", " push " + SourceFile +
                                " RunPushCommand cmdMsg " + cmdMsg);
                        }
                        // After three attempts, any remaining failure phrase cancels the run, and
                        // DoWork stops before the next file.
                        if (cmdMsg.IndexOf("failed to copy") > -1 || cmdMsg.IndexOf("protocol failure") > -1)
                        {
                            _CancelCopy = true;
                            cmdMsg = "文件拷贝失败，设备已断开或设备已离线！请重新连接设备后重试！";
                            OnCopyError(new CopyErrorEventArgs(this.key, SourceFile, AimFile, new Exception(cmdMsg), cmdMsg));
                        }
                        else if (cmdMsg.IndexOf("device not found") > -1 || cmdMsg.IndexOf("device offline") > -1)
                        {
                            _CancelCopy = true;
                            cmdMsg = "文件拷贝失败，设备已断开或设备已离线！请重启设备后重试！";
                            OnCopyError(new CopyErrorEventArgs(this.key, SourceFile, AimFile, new Exception(cmdMsg), cmdMsg));
                        }
                        
                    }
                    
                }
                _copyAllFileSize = iterator + 1;
                OnItemCopied(new ItemCopiedEventArgs(this.key, SourceFile, AimFile, 1, iterator, this._FileSourceList.Count, true,
                    _copyAllFileSize, _copyAllFileSize, _AllFileSize, 1));
            }
            catch (Exception ex)
            {
                _CancelCopy = true;
                OnCopyError(new CopyErrorEventArgs(this.key, SourceFile, AimFile, ex, "文件拷贝失败，目标文件可能被其它程序占用！！请重启设备后重试！"));
            }
        }

        /// <summary>
        /// Appends a backslash unless the path already ends with one, so "C:\a" becomes "C:\a\".
        /// Null and empty paths come back unchanged.
        /// </summary>
        public static string getDirPath(string path)
        {
            if (path != null && path.Length > 0)
            {
                if (path.LastIndexOf('\\') != path.Length - 1)
                {
                    path = path + "\\";
                }
            }
            return path;
        }
    }
}
