/*
 * Copies a folder tree or a single file block by block and reports progress, completion and errors
 * through the events of ACopyInterface. It also holds static helpers that delete, move and create
 * folders and check drives. CopyFiles() checks the state, resets the counters and runs DoWork
 * either on a background thread or inline. DoWork indexes folders and files breadth first,
 * recreates the folders under _Destination, drops the files named by
 * CommonUtil.ReadUpateCompleteXML and copies each remaining file with the four-argument CopyFile.
 * The copy loops share the stream fields, the running byte count _copyAllFileSize and the
 * _CancelCopy flag, which Stop sets and each loop checks after passing the mUnique gate. The
 * two-argument CopyFile and CopyFile1406 copy one file outside DoWork and raise the completion
 * event themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.Util;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;

namespace Fenrizo.Base.FileOperation.Operation
{
    /// <summary>
    /// Runs one copy job at a time: _CopierStatus must be Stopped before CopyFiles() or the
    /// two-argument CopyFile will start, and every path out of DoWork sets it back to Stopped.
    /// </summary>
    public class WindowFileCopy : ACopyInterface
    {
        /// <summary>
        /// Worker thread started by CopyFiles() when _isThread is set; Stop aborts it and then sets
        /// it back to null.
        /// </summary>
        private Thread m_th;
        /// <summary>
        /// Streams of the file being copied, shared by both CopyFile overloads. Each copy replaces
        /// them, and each copy's finally block closes the reader and writer pairs it finds here,
        /// logging any exception on the way.
        /// </summary>
        private FileStream fsSource, fsAim;
        private BinaryReader bRead;
        private BinaryWriter bWrite;

        /// <summary>
        /// Names, not paths, of files that DoWork copied, or passed over because they were already
        /// present, while no cancel was in force. Nothing in this class clears the list, so names
        /// from earlier runs stay in it.
        /// </summary>
        public List<string> _FileCopyComplete = new List<string>();

        /// <summary>
        /// 设备编号
        /// </summary>
        private string _SN;
        /// <summary>
        /// 设备编号
        /// </summary>
        public string SN
        {
            // DoWork passes SN together with Ver to CommonUtil.ReadUpateCompleteXML, and the file
            // names it returns are left out of the copy.
            get { return _SN; }
            set { _SN = value; }
        }
        /// <summary>
        /// 软件版本
        /// </summary>
        private string _Ver;
        /// <summary>
        /// 软件版本
        /// </summary>
        public string Ver
        {
            get { return _Ver; }
            set { _Ver = value; }
        }

        /// <summary>
        /// 执行复制文件夹操作。
        /// </summary>
        public override void CopyFiles()
        {
            base.CopyFiles();
            // Each failed check throws into the catch below, which only logs it. No error or
            // completion event is raised, so a caller that waits for events hears nothing.
            try
            {
                if (_CopierStatus != CopyFileStatus.Stopped) throw new Exception("当前进程正在拷贝!");
                if (_Source == null) throw new ArgumentException("拷贝来源为空");
                if (_Destination == null) throw new ArgumentException("目标路径为空");
                if (!_Source.Exists) throw new IOException("拷贝来源不存在");

                // Every subfolder is indexed, and a null or empty filter list becomes the single
                // pattern "*" so that every file matches. The byte counters restart at zero for
                // the progress events.
                _FolderFilter = "*";
                if (_FileFilters == null) _FileFilters = new List<string>();
                if (_FileFilters.Count == 0) _FileFilters.Add("*");
                _copyAllFileSize = 0;
                _AllFileSize = 0;
                // _CancelCopy is cleared here as well as in DoWork, so a cancel left over from an
                // earlier run does not end this one at its first check.
                _CancelCopy = false;

                // With _isThread set, the call returns at once and results arrive only through
                // events. Otherwise DoWork runs on the caller's thread, and the call returns after
                // OnCopyComplete.
                if (_isThread)
                {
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
        /// 来源是文件夹则拷贝整个文件夹，否则拷贝单个文件
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="simDirectory"></param>
        public void CopyFiles(string sourceDirectory, string simDirectory)
        {
            try
            {
            SourceDirectory = sourceDirectory;
            AimDirectory = simDirectory;


            // The Directory flag in the attributes of this FileInfo chooses between the folder
            // branch and the single-file branch.
            FileInfo fi = new FileInfo(sourceDirectory);
            // Status is forced to Stopped so that the state checks in CopyFiles() and CopyFile
            // pass, even if an earlier job left another status.
            _CopierStatus = CopyFileStatus.Stopped;
            if ((fi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                    CopyFiles();
            }
            else
            {
                // Only the cancel flag is reset on this branch; CopyFile resets the byte counters
                // itself.
                _CancelCopy = false;
                CopyFile(sourceDirectory, simDirectory);
                }
            }
            catch (Exception ex)
            {
                saveLog(ex);
            }
        }
        /// <summary>
        /// 拷贝一个文件
        /// </summary>
        /// <param name="SourceFile"></param>
        /// <param name="AimFile"></param>
        public void CopyFile1406(string SourceFile, string AimFile)
        {

            // The source length becomes _AllFileSize, so the progress events of this single copy
            // report the file as the whole job. A missing SourceFile throws here, before any event
            // is raised.
            long leng = new FileInfo(SourceFile).Length;

            base.CopyFiles();
            _copyAllFileSize = 0;
            _AllFileSize = leng;
            _CancelCopy = false;//bug0001433:最近进度的重新生成，进度条显示不同步 20140323

            // No status check is made here, unlike in CopyFile(string, string). The copy runs on
            // the caller's thread with iterator 0.
            _CopierStatus = CopyFileStatus.CopyingFiles;
            CopyFile(SourceFile, AimFile, 0, 0);

            _CopierStatus = CopyFileStatus.Stopped;
            // Completion is raised whatever the copy did. A failure in the four-argument CopyFile,
            // or a missing source or target folder, has already set _CancelCopy, so the event then
            // carries true.
            OnCopyComplete(new CopyCompleteEventArgs(key, _CancelCopy));
        }

        /// <summary>
        /// Default存储器拷贝
        /// </summary>
        /// <param name="SourceFile"></param>
        /// <param name="AimFile"></param>
        public void CopyFile(string SourceFile, string AimFile)
        {
            byte[] b;
            try
            {
                // Rejects a call while another copy is running. SourceFile must be a non-empty
                // path to an existing file, and AimFile must be a non-empty path. A failed check
                // is only logged by the outer catch.
                if (_CopierStatus != CopyFileStatus.Stopped) throw new Exception("当前进程正在拷贝!");
                if (SourceFile == null || SourceFile == "") throw new ArgumentException("拷贝来源为空");
                if (AimFile == null || AimFile == "") throw new ArgumentException("目标路径为空");
                if (!File.Exists(SourceFile)) throw new IOException("拷贝来源不存在");

                _FolderFilter = "*";
                if (_FileFilters == null) _FileFilters = new List<string>();
                if (_FileFilters.Count == 0) _FileFilters.Add("*");
                _copyAllFileSize = 0;
                // _AllFileSize stays 0 on this path, so the progress events of this copy carry 0
                // as the job total.
                _AllFileSize = 0;

                try
                {
                    b = new byte[blocks];
                    long copiedsize = 0;
                    long totalsize = 0;
                    long fs = 0;

                    // Starting above blocks makes the while condition true on the first pass.
                    // After that the loop goes on only while a pass reads at least blocks bytes.
                    int readedsize = blocks + 1;//设置为耳边，为了不跳过while循环

                    FileInfo sourceFileinfo = new FileInfo(SourceFile);
                    string fName = sourceFileinfo.Name;//415_BAK C:\Mobile_Device\received\lastest\483#2N_ROM_20151109\bak
                    bool isBak = false;

                    //日志标记，找出是否 SourceFile 来源有错误
                    System.Console.WriteLine("fName " + fName);
                    // A lower-cased name that contains "_bak" anywhere except at its first
                    // character counts as already copied. For example "data_bak.bin" is skipped,
                    // while "_bak.bin" gives index 0 and is copied.
                    if (fName.ToLower().IndexOf("_bak") > 0)
                    {
                        isBak = true;
                        FileLog.WriteLog("CopyFile", "文件已复制，不需重复拷贝 AimFile " + AimFile);
                    }

                    if (isBak)
                    {
                        // The skip still sets Stopped and raises completion with the current
                        // cancel flag, the same as a finished copy. The finally below also runs on
                        // this return.
                        _CopierStatus = CopyFileStatus.Stopped;
                        OnCopyComplete(new CopyCompleteEventArgs(key, _CancelCopy));
                        return;
                    }

                    try
                    {
                        // The source is opened with FileShare.Read so other readers can still open
                        // it. An IOException here becomes an error event instead of reaching the
                        // outer handlers.
                        fsSource = new FileStream(SourceFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4);
                        bRead = new BinaryReader(fsSource);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            fsSource.Flush();
                            bRead.Close();
                            fsSource.Close();
                        }
                        catch (Exception e)
                        {
                            saveLog(e);
                        }
                        try
                        {
                            bWrite.Close();
                            fsAim.Close();
                        }
                        catch (Exception e)
                        {
                            saveLog(e);
                        }
                        OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "源文件读取出错，可能不存在或被其它程序占用！"));
                        return;
                    }//bug0000311 20131025

                    // Both the reader and the stream are set back to position 0 before the length
                    // is taken as totalsize.
                    bRead.BaseStream.Seek(0, SeekOrigin.Begin);
                    //bug1140 设置位置为 0 位
                    if (fsSource.Position > 0)
                        fsSource.Position = 0;

                    fs = 0;
                    if (fsSource != null && fsSource.CanRead) fs = fsSource.Length;

                    totalsize = fs;

                    // With _Overwrite the old target is deleted first, because the target is then
                    // opened with FileMode.CreateNew, which fails if the file exists. Without
                    // _Overwrite an existing target ends in the open-failure error below.
                    if (_Overwrite)
                    {
                        try
                        {
                            if (File.Exists(AimFile)) File.Delete(AimFile);
                        }
                        catch (IOException ex)
                        {
                            try
                            {
                                bRead.Close();
                                fsSource.Close();
                            }
                            catch (Exception e)
                            {
                                saveLog(e);
                            }
                            OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "目标文件删除失败，可能被其它程序占用！"));
                            return;
                        }
                    }

                    try
                    {
                        fsAim = new FileStream(AimFile, FileMode.CreateNew, FileAccess.Write, FileShare.Write, 4);
                        bWrite = new BinaryWriter(fsAim);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            bRead.Close();
                            fsSource.Close();
                        }
                        catch (Exception e)
                        {
                            saveLog(e);
                        }
                        try
                        {
                            bWrite.Close();
                            fsAim.Close();
                        }
                        catch (Exception e)
                        {
                            saveLog(e);
                        }
                        OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "目标文件读取出错，可能不存在或被其它程序占用！"));
                        return;
                    }
                    // Each pass waits on mUnique and releases it at once, so the loop stands still
                    // while mUnique is held elsewhere (Stop releases it when it ends a pause). The
                    // pass then checks _CancelCopy.
                    while (readedsize >= blocks)
                    {
                        mUnique.WaitOne();
                        mUnique.ReleaseMutex();
                        // A cancel closes the streams and returns without a completion or error
                        // event.
                        if (_CancelCopy)
                        {
                            try
                            {
                                bRead.Close();
                                fsSource.Close();
                            }
                            catch (Exception ex)
                            {
                                saveLog(ex);
                            }
                            try
                            {
                                bWrite.Close();
                                fsAim.Close();
                            }
                            catch (Exception ex)
                            {
                                saveLog(ex);
                            }
                            return;
                        }
                        // Worked example with blocks = 4096 and a 10000-byte file: the passes read
                        // 4096, 4096 and 1808 bytes, and the last read is under blocks, so the
                        // loop ends. For an 8192-byte file a third pass reads 0 bytes and ends the
                        // loop. A file shorter than the buffer is read in one pass of totalsize
                        // bytes.
                        if (totalsize < b.Length)
                        {
                            readedsize = bRead.Read(b, 0, (int)totalsize);
                            bWrite.Write(b, 0, (int)totalsize);
                        }
                        else
                        {
                            if (totalsize - copiedsize < blocks)
                            {
                                readedsize = bRead.Read(b, 0, (int)(totalsize - copiedsize));
                                bWrite.Write(b, 0, readedsize);
                            }
                            else
                            {
                                readedsize = bRead.Read(b, 0, b.Length);
                                bWrite.Write(b, 0, b.Length);
                            }
                        }
                        // copiedsize counts this file and _copyAllFileSize the whole job; both
                        // grow by the bytes read. Each pass raises OnItemCopied, with the bytes of
                        // that pass as its last value.
                        copiedsize += readedsize;
                        _copyAllFileSize += readedsize;

                        fs = 0;
                        if (fsSource != null && fsSource.CanRead) fs = fsSource.Length;

                        OnItemCopied(new ItemCopiedEventArgs(key, SourceFile, AimFile
                            , fs, 0, 1, true, copiedsize, _copyAllFileSize, _AllFileSize, readedsize));
                    }

                    bWrite.Flush();
                    bWrite.Close();
                    bRead.Close();
                    fsAim.Close();
                    fsSource.Close();
                    FileLog.WriteLog("CopyFile", "拷贝文件成功 SourceFile " + SourceFile + " AimFile " + AimFile);

                    //20150907 需要先等bWrite.Flush, bWrite.Close 形成完整的文件后进行备份 bug1843
                    _CopierStatus = CopyFileStatus.Stopped;
                    OnCopyComplete(new CopyCompleteEventArgs(key, _CancelCopy));
                }
                catch (ThreadAbortException ex)
                {
                    saveLog(ex);
                }
                catch (IOException exp)
                {
                    // The message text is matched to tell a full disk from other IO failures. If a
                    // system's messages use other wording, every IO failure gets the general text.
                    if (exp.Message.IndexOf("磁盘空间不足") >= 0)
                    {
                        OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                            , exp, "磁盘空间不足！"));
                    }
                    else
                    {
                        OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                            , exp, "文件拷贝出错！"));
                    }
                }
                catch (Exception exp)
                {
                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                        , exp, "文件拷贝出错"));
                }
                finally
                {
                    // Runs after every exit, including the returns above. A failure to close one
                    // pair is logged and does not stop the closing of the other.
                    try
                    {
                        bRead.Close();
                        fsSource.Close();
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                    try
                    {
                        bWrite.Close();
                        fsAim.Close();
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                saveLog(ex);
            }
        }

        /// <summary>
        /// 中断拷贝
        /// </summary>
        public void CancelCopy()
        {
            Stop();
        }

        /// <summary>
        /// 中断停止
        /// </summary>
        /// 
        public override void Stop()
        {
            // Clearing _Suspend and setting _CancelCopy before the abort lets loops that are not
            // aborted leave at their next cancel check. A pause is released first.
            if (_Suspend)
            {
                _Suspend = false;
                try { mUnique.ReleaseMutex(); }
                catch (ApplicationException ex) { saveLog(ex); }
            }
            // Setting Stopped here lets a new CopyFiles() pass its state check even before the
            // finally of DoWork has run.
            _CancelCopy = true;
            _CopierStatus = CopyFileStatus.Stopped;
            try
            {
                // Abort raises ThreadAbortException in the worker. The copy code logs it, and the
                // finally of DoWork still sets Stopped and raises OnCopyComplete with _CancelCopy
                // true.
                if (m_th != null)
                    m_th.Abort();
            }
            catch (ThreadStateException exp)
            {
                saveLog(exp);
            }
            catch (Exception exp)
            {
                saveLog(exp);
            }
            finally
            {
                // The thread reference is dropped whether Abort worked or threw, so a second Stop
                // does nothing to it.
                m_th = null;
            }

        }
        ///绝对路径
        public static void DeleteFolder(string dir)
        {
            // Files first lose read-only and other attributes so that File.Delete accepts them.
            // Entries that are not files are folders and are emptied by recursion. Nothing is
            // caught, so the first failure goes to the caller and leaves part of the tree in
            // place.
            if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
            {
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        File.SetAttributes(d, FileAttributes.Normal);
                        File.Delete(d);
                    }
                    else
                        DeleteFolder(d); //递归删除子文件夹 
                }

                Directory.Delete(dir, true); //删除已空文件夹
                    
            }

        }

        ///绝对路径
        public static void DeleteFile(string file)
        {
            // A missing file is not an error. A failed delete is logged and not rethrown.
            try
            {
                if (File.Exists(file))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }
        /// <summary>
        /// 移动目录，用于soft文件目录的规范处理
        /// </summary>
        /// <param name="sourcePath">原始路径</param>
        /// <param name="objectPath">移动方向</param>
        /// <returns>创建成功为true，否则false</returns>
        public static bool MoveFolder(string sourcePath, string objectPath)
        {
            try
            {
                FileLog.WriteLog("fileWindow.cs MoveFolder", sourcePath + " 移动文件夹及子文件 " + objectPath);
                // Returns false for an empty or missing source. Any exception, including a target
                // that already exists for File.Move, is logged and also gives false, and the
                // entries moved so far stay at their new place.
                if (sourcePath == "")
                    return false;
                if (!Directory.Exists(sourcePath))
                    return false;

                // A trailing backslash is cut from objectPath because each relative part below
                // starts with one. An empty objectPath makes Substring throw, so the method
                // returns false.
                if (objectPath.Substring(objectPath.Length - 1, 1) == @"\")
                    objectPath = objectPath.Substring(0, (objectPath.Length - 1));

                string sourceFile;
                string objectFile;
                string[] strDirectoryList = Directory.GetFileSystemEntries(sourcePath);
                foreach (string file in strDirectoryList)
                {
                    sourceFile = file;

                    // Example: sourcePath C:\s, entry C:\s\a.txt and objectPath D:\o give the
                    // relative part \a.txt and the target D:\o\a.txt.
                    objectFile = sourceFile.Substring((sourcePath.Length), (sourceFile.Length - sourcePath.Length));

                    //bug0000309 移动文件不生成备份功能 20131019
                    if (File.Exists(sourceFile))
                    {
                        FileLog.WriteLog("fileWindow.cs MoveFolder", sourceFile + " 移动文件 " + objectPath + objectFile);
                        string fName = sourceFile;
                        // Paths that contain ".apk" after their first character (compared in lower
                        // case) are left in the source folder. navionedaemon.apk only gets its own
                        // log line before being skipped the same way.
                        if (fName.ToLower().IndexOf("navionedaemon.apk") > 0)
                        {
                            FileLog.WriteLog("fileWindow.cs MoveFolder", "navionedaemon.apk pnd内嵌程序，不需要安装");
                            continue;
                        }
                        if (fName.ToLower().IndexOf(".apk") > 0)
                        {
                            continue;//不移动，安装格式
                        }
                        File.Move(sourceFile, objectPath + objectFile);
                    }
                    else//表明移动的是文件夹
                    {
                        // Subfolders are created at the target and filled by recursion. The source
                        // folders stay behind, emptied only of the files that could be moved.
                        if (!Directory.Exists(objectPath + objectFile))
                            Directory.CreateDirectory(objectPath + objectFile);
                        MoveFolder(sourceFile, objectPath + objectFile);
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
        /// 获取所指定盘的可用空间。
        /// </summary>
        /// <param name="str_HardDiskName">所指定的盘符。</param>
        /// <returns> 盘符的可用空间。</returns>
        public static long _GetHardDiskFreeSpace(string str_HardDiskName)
        {
            long totalFreeSpace = 0;
            try
            {
                // The value is upper-cased and gets ":\" appended so it matches DriveInfo.Name.
                // For example "c" finds C:\, while "C:" becomes C::\, matches nothing and gives 0.
                str_HardDiskName = str_HardDiskName.ToUpper() + ":\\";
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    // The try sits around each drive, so a drive that is not ready only logs and
                    // the loop goes on. With no match the result stays 0.
                    try
                    {
                        if (drive.Name == str_HardDiskName)
                        {
                            totalFreeSpace = drive.TotalFreeSpace;
                        }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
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
        /// 获取所指定盘的总空间。
        /// </summary>
        /// <param name="m_driver">所指定的盘符。</param>
        /// <returns> 盘符的总空间。</returns>
        public static long _GetHardDiskSpace(string m_driver)
        {
            long totalSize = 0;
            try
            {
                // Uses the same matching as _GetHardDiskFreeSpace. It returns DriveInfo.TotalSize
                // of the matching drive, or 0 when none matches or an error occurs.
                m_driver = m_driver.ToUpper() + ":\\";
                System.IO.DriveInfo[] drives = System.IO.DriveInfo.GetDrives();
                foreach (System.IO.DriveInfo drive in drives)
                {
                    try
                    {
                        if (drive.Name == m_driver)
                        {
                            totalSize = drive.TotalSize;
                        }
                    }
                    catch (Exception ex)
                    {
                        ACopyInterface._saveLog(ex);
                    }
                }
                drives = null;
                return totalSize;
            }
            catch (Exception ex)
            {
                ACopyInterface._saveLog(ex);
                return 0;
            }
        }

        /// <summary>
        /// 删除所有文件
        /// </summary>
        /// <param name="dir"></param>
        public static void _DeleteFolder(string dir)
        {
            try
            {
                // Unlike DeleteFolder, failed deletes of files and of the folder are silently
                // ignored, and other errors are logged instead of thrown. SetAttributes sits
                // outside the inner try, so its failure ends the loop of this call and the
                // remaining entries are skipped. Each recursive call has its own try, so a failure
                // in a subfolder does not stop the parent.
                if (Directory.Exists(dir)) //如果存在这个文件夹删除之 
                {
                    FileLog.WriteLog("fileWindow.cs _DeleteFolder", "删除文件夹及文件 " + dir);
                    foreach (string d in Directory.GetFileSystemEntries(dir))
                    {
                        if (File.Exists(d))
                        {
                            File.SetAttributes(d, FileAttributes.Normal);

                            try
                            {
                                File.Delete(d);
                            }
                            catch
                            {
                            }

                        }
                        else
                            _DeleteFolder(d); //递归删除子文件夹 
                    }
                    try
                    {
                        Directory.Delete(dir, true); //删除已空文件夹
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                ACopyInterface._saveLog(ex);
            }
        }

        //处理目录上级路径
        public static string getUpPath(string path)
        {
            try
            {
                // Paths of one character or fewer, including empty ones, come back unchanged. A
                // null path throws inside the try, is logged and is returned as null.
                if (path.Length > 1)
                {
                    // '/' separates folders as '\' does (a Mono path).
                    path = path.Replace('/', '\\');
                    if (path.LastIndexOf("\\") == path.Length - 1)
                    {
                        //去除最后的'\'
                        path = path.Substring(0, path.Length - 1);
                    }
                    // Example: C:\a\b\ becomes C:\a\b, then C:\a, and getDirPath makes it C:\a\.
                    // For C:\ the trimmed C: has no backslash left, so it is kept and returned as
                    // C:\.
                    if (path.LastIndexOf("\\") > 0)
                    {
                        path = path.Substring(0, path.LastIndexOf("\\"));
                    }
                    path = getDirPath(path);
                }
            }
            catch (Exception exp)
            {
                FileLog.SaveLog(exp);
            }
            return path;
        }

        /// <summary>
        /// 判断该盘是否可写
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckDiskIsWrite(string path)
        {
            try
            {
                FileLog.WriteLog("Fenrizo.Navione.NaviFile.fileWindow CheckDiskIsWrite", "path " + path);
                // An empty path, or one that is not an existing folder, counts as writable. Only
                // an exception along the way gives false.
                if (string.IsNullOrEmpty(path)) return true;
                if (!System.IO.Directory.Exists(path)) return true;
                //从path中取得盘符，创建测试文件
                string testfilepath = System.IO.Path.GetPathRoot(path) + @"\navitest.obdarex";

                //如果测试文件不存在，则重新创建测试文件
                if (!System.IO.File.Exists(testfilepath))
                {
                    FileStream testfs = new FileStream(testfilepath, System.IO.FileMode.Create);
                    StreamWriter testsw = new StreamWriter(testfs);
                    testsw.Write("Navione");
                    testsw.Flush();
                    testsw.Close();
                    testfs.Close();
                }

                File.Delete(testfilepath);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 判断该盘是否受损
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public static bool CheckDiskIsDamage(string path)
        {
            try
            {
                string fileDAM = "TestFile.dam";//为了判断是否受损设置的文件
                // Tests the drive by copying TestFile.dam from the application's base folder to
                // the root of path's drive, overwriting any copy there, and then deleting it.
                string filepath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, fileDAM);
                //从path中取得盘符，创建测试文件
                string testfilepath = System.IO.Path.GetPathRoot(path) + @"\" + fileDAM;

                FileLog.WriteLog("Fenrizo.Navione.NaviFile.fileWindow CheckDiskIsDamage", "path " + path);
                // An empty path, a missing folder and a missing TestFile.dam in the base folder
                // all count as undamaged. Only an exception from the copy, the delete or the
                // earlier lines gives false, after it is logged.
                if (string.IsNullOrEmpty(path)) return true;
                if (!System.IO.Directory.Exists(path)) return true;

                if (!System.IO.File.Exists(filepath)) return true;
                System.IO.File.Copy(filepath, testfilepath, true);//尝试复制测试文件

                File.Delete(testfilepath);

                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }




        /// <summary>
        /// 创建多级目录
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns></returns>
        public static bool CreatePath(string path)
        {
            try
            {
                // Example: D:\a\b splits into D:, a and b, and D:\a and then D:\a\b are created
                // when missing. A path with no backslash gives one part and returns false. A
                // trailing backslash adds an empty part whose step only rechecks the full path.
                string[] Temp = path.Split('\\');
                if (Temp.Length < 2) return false;
                string path_temp = Temp[0];
                for (int i = 1; i < Temp.Length; i++)
                {
                    path_temp = path_temp + "\\" + Temp[i];
                    if (!Directory.Exists(path_temp))
                    {
                        FileLog.WriteLog("fileWindow CreatePath", path_temp);
                        Directory.CreateDirectory(path_temp);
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


        #region thread work
        /// <summary>
        /// Runs one whole folder copy in three phases: index, create folders, copy files. All three
        /// phases check mUnique and _CancelCopy before each item. The finally always sets Stopped
        /// and raises OnCopyComplete, even after a cancel return or an abort.
        /// </summary>
        private void DoWork()
        {
            _CopierStatus = CopyFileStatus.Started;
            _CancelCopy = false;



            int i = 0;

            // Both lists are rebuilt for each run. They are fields, so the four-argument CopyFile
            // reads _FileSourceList.Count for its progress events.
            _FolderSourceList = new List<DirectoryInfo>();
            _FileSourceList = new List<FileInfo>();

            FileLog.WriteLog("fileWindow.cs", "DoWork Begin");

            try
            {
                _CopierStatus = CopyFileStatus.Indexing;

                _FolderSourceList.Add(_Source);//copy的文件夹

                //enumerate folders.
                for (; i < _FolderSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();
                    if (_CancelCopy)
                    {
                        FileLog.WriteLog("CopyFile", "中断拷贝");
                        return;
                    }


                    // With _FolderFilter set to "*", GetDirectories lists only the direct
                    // subfolders; deeper ones come from later passes.
                    foreach (DirectoryInfo directoryName in _FolderSourceList[i].GetDirectories(_FolderFilter))
                    {
                        mUnique.WaitOne();
                        mUnique.ReleaseMutex();
                        if (_CancelCopy)
                        {
                            FileLog.WriteLog("CopyFile", "中断拷贝");
                            return;
                        }

                        _FolderSourceList.Add(directoryName);
                        OnItemIndexed(new ItemIndexedEventArgs(
                            key, directoryName.FullName, 0, _FolderSourceList.Count, true));
                    }

                    //enumerate files.

                    foreach (string strFileFilter in _FileFilters)//匹配文件名
                    {
                        foreach (FileInfo fileName in _FolderSourceList[i].GetFiles(strFileFilter))
                        {
                            mUnique.WaitOne();
                            mUnique.ReleaseMutex();
                            if (_CancelCopy)
                            {
                                FileLog.WriteLog("CopyFile", "中断拷贝");
                                return;
                            }

                            _FileSourceList.Add(fileName);
                            OnItemIndexed(new ItemIndexedEventArgs(
                                key, fileName.FullName, fileName.Length, _FileSourceList.Count, false));
                            _AllFileSize += fileName.Length;
                        }
                    }
                }
                // The folder count includes the source root, and the file count is taken before
                // the incremental filter below removes any names.
                OnIndexComplete(new IndexCompleteEventArgs(key, _FolderSourceList.Count, _FileSourceList.Count));//索引完成

                _CopierStatus = CopyFileStatus.CopyingFolders;
                i = 0;
                string destDir;
                for (; i < _FolderSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();
                    if (_CancelCopy)
                    {
                        FileLog.WriteLog("CopyFile", "中断拷贝");
                        return;
                    }

                    if (_FolderSourceList[i].Exists)
                    {
                        // The target is _Destination.FullName, a separator, and the folder's path
                        // with the _Source.FullName prefix removed. For the source root that
                        // remainder is empty, so the root maps onto the destination folder.
                        DirectoryInfo newDirectory = new DirectoryInfo(
                            _Destination.FullName + System.IO.Path.DirectorySeparatorChar + _FolderSourceList[i].FullName.Remove(0, (_Source.FullName.Length))
                            );

                        try
                        {
                            destDir = _Destination.FullName;
                            // Folders are created only when _Destination has a non-empty path, but
                            // OnItemFileCopied is raised for each existing source folder either
                            // way.
                            if (destDir != "")
                            {
                                if (!newDirectory.Exists)
                                {
                                    newDirectory.Create();
                                }
                            }

                            OnItemFileCopied(new ItemCopiedEventArgs(key, _FolderSourceList[i].FullName, newDirectory.FullName
                                , 0, i, _FolderSourceList.Count, true, 0, _copyAllFileSize, _AllFileSize, 0));
                        }
                        catch (Exception exp)
                        {
                            // A failed folder creation sets _CancelCopy, so the next pass of this
                            // loop returns and no files are copied. The finally still raises
                            // OnCopyComplete with true.
                            _CancelCopy = true;
                            OnCopyError(new CopyErrorEventArgs(key, _FolderSourceList[i].FullName, newDirectory.FullName, exp, "创建文件夹出错！"));
                        }
                    }
                }
                _CopierStatus = CopyFileStatus.CopyingFiles;

                //处理增量升级文件逐个比较后，需要拷贝的文件列表
                List<string> lstFile = CommonUtil.ReadUpateCompleteXML(SN, Ver);
                // The names returned for SN and Ver are matched against file names only, without
                // folders. For each listed name, the first matching entry is removed and is then
                // neither copied nor added to _FileCopyComplete. A null or empty result leaves the
                // list whole.
                if (lstFile != null && lstFile.Count > 0)
                {
                    foreach (string file in lstFile)
                    {
                        FileInfo fileInfo = _FileSourceList.Find(s => s.Name == file);
                        if (fileInfo != null)
                        {
                            _FileSourceList.Remove(fileInfo);//不需要拷贝的文件项移除
                        }
                    }
                }

                for (i = 0; i < _FileSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();
                    if (_CancelCopy)
                    {
                        FileLog.WriteLog("CopyFile", "中断拷贝");
                        return;
                    }

                    // Files deleted since indexing are skipped without any event.
                    if (_FileSourceList[i].Exists)
                    {
                        FileInfo newFile = new FileInfo(
                            _Destination.FullName + System.IO.Path.DirectorySeparatorChar + _FileSourceList[i].FullName.Remove(0, (_Source.FullName.Length))
                            );
                        try
                        {
                            // With _Overwrite every file is copied. Without it, a file whose
                            // target already exists is left as it is, yet it still gets
                            // OnItemFileCopied and a place in _FileCopyComplete.
                            if (_Overwrite)
                            {
                                CopyFile(_FileSourceList[i].FullName, newFile.FullName, i,0);
                                FileLog.WriteLog("fileWindow.cs DoWork CopyFile", "aimPath " + newFile.FullName);
                            }
                            else
                            {
                                if (!newFile.Exists)
                                {
                                    CopyFile(_FileSourceList[i].FullName, newFile.FullName, i,0);
                                    FileLog.WriteLog("fileWindow.cs DoWork CopyFile", "aimPath " + newFile.FullName);
                                }
                            }

                            OnItemFileCopied(new ItemCopiedEventArgs(key, _FileSourceList[i].FullName, newFile.FullName
                                , _FileSourceList[i].Length, i, _FileSourceList.Count, false, 0, _copyAllFileSize, _AllFileSize, 0));

                            //判断不是取消的状态，才添加到完成文件列表里
                            if (!_CancelCopy)
                            {
                                _FileCopyComplete.Add(_FileSourceList[i].Name);
                            }
                        }
                        catch (ThreadAbortException exp)
                        {
                            // ThreadAbortException is logged here, and the runtime raises it again
                            // at the end of this catch, so the abort still ends DoWork through its
                            // finally.
                            saveLog(exp);
                        }
                        catch (Exception exp)
                        {
                            // Any other exception also stops the run at the next cancel check.
                            _CancelCopy = true;
                            OnCopyError(new CopyErrorEventArgs(key, _FileSourceList[i].FullName, newFile.FullName, exp, "拷贝文件出错！"));
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                saveLog(exp);
            }
            finally
            {
                FileLog.WriteLog("fileWindow.cs DoWork", "DoWork End " + _CancelCopy);
                _CopierStatus = CopyFileStatus.Stopped;
                OnCopyComplete(new CopyCompleteEventArgs(key, _CancelCopy));
            }

        }
        #endregion

        /// <summary>
        /// Default存储器拷贝
        /// </summary>
        /// <param name="SourceFile"></param>
        /// <param name="AimFile"></param>
        public void CopyFile(string SourceFile, string AimFile,int iterator,int times)
        {
            try
            {
                // Clears read-only and other attributes of the source and of an existing target so
                // the later delete and open are not refused. A failure here is ignored and the
                // copy goes on.
                if (File.Exists(SourceFile))
                {
                    if (File.GetAttributes(SourceFile) != FileAttributes.Normal)
                        File.SetAttributes(SourceFile, FileAttributes.Normal);
                }
                if (File.Exists(AimFile))
                {
                    if (File.GetAttributes(AimFile) != FileAttributes.Normal)
                        File.SetAttributes(AimFile, FileAttributes.Normal);
                }
            }
            catch (Exception ex)
            {
                //取消文件只读属性不成功，则不退出，继续执行
            }
            #region 执行文件拷贝
            try
            {
                byte[] b = new byte[blocks];
                long copiedsize = 0;
                long totalsize = 0;
                long fs = 0;

                int readedsize = blocks + 1;//设置为耳边，为了不跳过while循环

                FileLog.WriteLog("CopyFile", "拷贝文件开始 SourceFile " + SourceFile + " AimFile " + AimFile);
                // A cancel set by Stop, or by a failure on an earlier file, returns before any
                // stream is opened. The finally below still runs.
                if (_CancelCopy)
                {
                    FileLog.WriteLog("CopyFile", "中断拷贝");
                    return;
                }

                FileInfo sourceFileinfo = new FileInfo(SourceFile);
                bool sourceFileExist = File.Exists(SourceFile);//插拔后，重新连接上后，文件是存在的,但不能读到
                FileInfo aimFile = new FileInfo(AimFile);
                System.IO.DirectoryInfo aimDir = aimFile.Directory;
                bool aimDirExist = aimDir.Exists;
                // A missing source file or target folder ends this file without an error event and
                // sets _CancelCopy, so DoWork stops at its next check.
                if (false == sourceFileExist || false == aimDirExist)
                {
                    FileLog.WriteLog("CopyFile", "来源文件或目标文件夹不存在时-如USB被拔掉了，则中断拷贝" + aimDir.ToString());
                    _CancelCopy = true;
                    return;
                }
              
                string fName = sourceFileinfo.Name;//415_BAK C:\Mobile_Device\received\lastest\483#2N_ROM_20151109\bak
                bool isBak = false;

                //日志标记，找出是否 SourceFile 来源有错误
                System.Console.WriteLine("fName " + fName);
                // Uses the same "_bak" rule as the two-argument CopyFile. The skip raises one
                // OnItemCopied with 0 bytes copied, and fs is read from the shared fsSource field,
                // which may still hold the stream of an earlier copy.
                if (fName.ToLower().IndexOf("_bak") > 0)
                {
                    isBak = true;
                    FileLog.WriteLog("CopyFile", "文件已复制，不需重复拷贝 AimFile " + AimFile);
                }

                if (isBak)
                {
                    fs = 0;
                    if (fsSource != null && fsSource.CanRead) fs = fsSource.Length;

                    //为了跳过不需拷贝，不是个进度反馈的异样 20140318
                    OnItemCopied(new ItemCopiedEventArgs(key, SourceFile, AimFile
                        , fs, iterator, _FileSourceList.Count, true, 0, _copyAllFileSize, _AllFileSize, 0));
                    return;
                }
                // From here each failure closes what it opened, sets _CancelCopy so that DoWork
                // stops, and raises OnCopyError with its own message.
                try
                {
                    fsSource = new FileStream(SourceFile, FileMode.Open, FileAccess.Read, FileShare.Read, 4);
                    bRead = new BinaryReader(fsSource);
                }
                catch (IOException ex)
                {
                    try
                    {
                        bRead.Close();
                        fsSource.Close();
                    }
                    catch (Exception e)
                    {
                        saveLog(e);
                    }
                    try
                    {
                        bWrite.Close();
                        fsAim.Close();
                    }
                    catch (Exception e)
                    {
                        saveLog(e);
                    }
                    _CancelCopy = true;
                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "源文件读取出错，可能不存在或被其它程序占用！"));
                    return;
                }//bug0000311 20131025

                bRead.BaseStream.Seek(0, SeekOrigin.Begin);

                //bug1140 设置位置为 0 位
                if (fsSource.Position > 0)
                    fsSource.Position = 0;

                if (fsSource != null && fsSource.CanRead) fs = fsSource.Length;

                totalsize = fs;

                // The target is deleted first because it is opened with FileMode.CreateNew, which
                // refuses an existing file. DoWork only calls here with an existing target when
                // _Overwrite is set.
                if (_Overwrite)
                {
                    try
                    {
                        if (File.Exists(AimFile)) File.Delete(AimFile);
                    }
                    catch (IOException ex)
                    {
                        try
                        {
                            bRead.Close();
                            fsSource.Close();
                        }
                        catch (Exception e)
                        {
                            saveLog(e);
                        }
                        _CancelCopy = true;
                        OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "目标文件删除失败，可能被其它程序占用！"));
                        return;
                    }
                }

                try
                {
                    fsAim = new FileStream(AimFile, FileMode.CreateNew, FileAccess.Write, FileShare.Write, 4);
                    bWrite = new BinaryWriter(fsAim);
                }
                catch (IOException ex)
                {
                    try
                    {
                        bRead.Close();
                        fsSource.Close();
                    }
                    catch (Exception e)
                    {
                        saveLog(e);
                    }
                    try
                    {
                        bWrite.Close();
                        fsAim.Close();
                    }
                    catch (Exception e)
                    {
                        saveLog(e);
                    }
                    _CancelCopy = true;

                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile, ex, "目标文件读取出错，可能不存在或被其它程序占用！"));
                    return;
                }
                // Same loop as in the two-argument CopyFile: passes of blocks size, gated by
                // mUnique and a cancel check, ending after the first pass that reads fewer than
                // blocks bytes. Each pass reports with iterator and _FileSourceList.Count.
                while (readedsize >= blocks)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();
                    if (_CancelCopy)
                    {
                        System.Console.WriteLine("取消退出" + DateTime.Now.ToLongTimeString());
                        try
                        {
                            bRead.Close();
                            fsSource.Close();
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                        try
                        {
                            bWrite.Close();
                            fsAim.Close();
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                        _CancelCopy = true;
                        return;
                    }
                    // Worked example with blocks = 4096: a 3000-byte file takes the first branch,
                    // reads and writes 3000 bytes, and ends the loop. A 4096-byte file takes the
                    // full-block branch, then a second pass reads 0 bytes and stops.
                    if (totalsize < b.Length)
                    {
                        readedsize = bRead.Read(b, 0, (int)totalsize);
                        bWrite.Write(b, 0, (int)totalsize);
                    }
                    else
                    {
                        if (totalsize - copiedsize < blocks)
                        {
                            readedsize = bRead.Read(b, 0, (int)(totalsize - copiedsize));
                            bWrite.Write(b, 0, readedsize);
                        }
                        else
                        {
                            readedsize = bRead.Read(b, 0, b.Length);
                            // In full blocks reading goes on until the buffer is filled or the
                            // stream ends, and only the bytes read are written.
                            while (readedsize < b.Length)
                            {
                                int more = bRead.Read(b, readedsize, b.Length - readedsize);
                                if (more <= 0) break;
                                readedsize += more;
                            }
                            bWrite.Write(b, 0, readedsize);
                        }
                    }
                    copiedsize += readedsize;
                    _copyAllFileSize += readedsize;

                    fs = 0;
                    if (fsSource != null && fsSource.CanRead) fs = fsSource.Length;

                    OnItemCopied(new ItemCopiedEventArgs(key, SourceFile, AimFile
                        , fs, iterator, _FileSourceList.Count, true, copiedsize, _copyAllFileSize, _AllFileSize, readedsize));
                }

                bWrite.Flush();
                bWrite.Close();
                bRead.Close();
                fsAim.Close();
                fsSource.Close();
                FileLog.WriteLog("CopyFile", "拷贝文件成功 SourceFile " + SourceFile + " AimFile " + AimFile);
            }
            catch (ThreadAbortException ex)
            {
                // As in DoWork, the runtime raises the abort again after this catch, so the
                // caller's handlers and finally run next.
                saveLog(ex);
            }
            catch (IOException exp)
            {
                // An IO failure during the copy, such as a full disk, sets _CancelCopy before it
                // is reported, so DoWork copies nothing more.
                _CancelCopy = true;
                if (exp.Message.IndexOf("磁盘空间不足") >= 0)
                {
                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                        , exp, "磁盘空间不足！"));
                }
                else
                {
                    OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                        , exp, "文件拷贝出错IOException！"));
                }
            }
            catch (Exception exp)
            {
                _CancelCopy = true;
                OnCopyError(new CopyErrorEventArgs(key, SourceFile, AimFile
                    , exp, "文件拷贝出错"));
            }
            finally
            {
                // Runs on every exit, including the early returns, and closes the shared stream
                // fields. An exception from either pair, such as one that was never opened, is
                // logged and ignored.
                try
                {
                    bRead.Close();
                    fsSource.Close();
                }
                catch (Exception ex)
                {
                    saveLog(ex);
                }
                try
                {
                    bWrite.Close();
                    fsAim.Close();
                }
                catch (Exception ex)
                {
                    saveLog(ex);
                }
            }
            #endregion
        }
        /// <summary>
        /// 获取目录路径
        /// </summary>
        /// <param name="path">路径</param>
        /// <returns>目录路径</returns>
        public static string getDirPath(string path)
        { 
            // Null and empty strings come back unchanged. Otherwise a backslash is added unless
            // the path already ends with one, so C:\a becomes C:\a\ and C:\a\ stays as it is.
            if(path!=null)
                if (path.Length > 0)
                { 
                   if(!(path.LastIndexOf('\\')==path.Length-1))
                   {
                       path += @"\";                       
                   }
                }
            return path;
        }
    }
}
