/*
 * Deletes a single file or a whole folder tree, the tree optionally on a background thread. Delete
 * sends a file straight to DeleteFile and a folder through DeleteFolder, which checks its
 * preconditions and starts DoWork. DoWork indexes every subfolder breadth-first and every file
 * that matches the filters, then deletes the files, then deletes the folders deepest first,
 * raising events along the way. The progress status and the cancel flag are static, so all
 * instances share them, while a mutex lets Suspend pause the worker between items. Every event
 * goes through the same per-handler dispatch, which marshals calls to UI targets and logs handler
 * failures.
 */
using System;
using System.Collections.Generic;
using Fenrizo.Base.FileOperation.Util;
using System.IO;
using System.Threading;

namespace Fenrizo.Base.FileOperation.Operation
{
    public class FileDelete
    {
        /// <summary>
        /// Static, so every FileDelete instance shares both the cancel flag and the status; Stop on
        /// one instance also makes the loops of any other running worker return.
        /// </summary>
        protected static bool _CancelDelete = false;
        protected static CopyFileStatus _CopierStatus = CopyFileStatus.Stopped;

        /// <summary>
        /// Worker thread started by DeleteFolder when isThread is true; null before that and after
        /// Stop.
        /// </summary>
        private Thread m_th;
        /// <summary>
        /// Breadth-first folder list with the root first, rebuilt by each DoWork run; the
        /// folder-deleting pass walks it backwards.
        /// </summary>
        protected List<DirectoryInfo> _FolderSourceList = new List<DirectoryInfo>();
        protected List<FileInfo> _FileSourceList = new List<FileInfo>();
        /// <summary>
        /// Sum of the lengths of all indexed files, reset by DeleteFolder and passed to ItemDeled
        /// as the total.
        /// </summary>
        protected long _AllFileSize = 0;
        /// <summary>
        /// Reset by DeleteFolder and passed to ItemDeled as the bytes-done figure, from which
        /// OnItemDeled derives a rate.
        /// </summary>
        protected long _copyAllFileSize = 0;
        protected bool _Suspend = false;
        /// <summary>
        /// Pause gate: Suspend holds this mutex, and the worker's WaitOne/ReleaseMutex pairs block
        /// on it between items until Resume or Stop releases it.
        /// </summary>
        protected Mutex mUnique = new Mutex();
        protected DirectoryInfo _Source = null;
        protected string _FolderFilter = null;
        protected List<string> _FileFilters = new List<string>();
        /// <summary>
        /// True by default, which makes DeleteFolder run DoWork on a new thread; false runs it on
        /// the calling thread, so Delete returns only after DeleteComplete has been raised.
        /// </summary>
        protected bool _isThread = true;
        /// <summary>
        /// Set once in the constructor, not per run, so ConsumptionTime and the rate in ItemDeled
        /// are measured from when the instance was built.
        /// </summary>
        protected TimeSpan tsStart;

        public FileDelete()
        {
            tsStart = new TimeSpan(Convert.ToDateTime(DateTime.Now).Ticks);
        }

        public CopyFileStatus Status
        {
            // Reads the shared static status, so it reflects whichever instance set it last.
            get { return FileDelete._CopierStatus; }
        }

        protected string SourceDirectory
        {
            get { return _Source == null ? "" : _Source.FullName; }
            // A single trailing backslash is dropped, so a path ending in one becomes the same
            // path without it; null or empty clears _Source. A path that DirectoryInfo rejects is
            // logged and leaves _Source unchanged.
            set
            {
                try
                {
                    if (value != null && value != "")
                    {
                        if (value.Substring(value.Length - 1, 1) == "\\")
                            _Source = new DirectoryInfo(value.Substring(0, value.Length - 1));
                        else
                            _Source = new DirectoryInfo(value);
                    }
                    else
                    {
                        _Source = null;
                    }
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
            }
        }

        public virtual string FolderFilter
        {
            get { return _FolderFilter; }
            set
            {
                // Refused while the shared status is anything but Stopped, which includes a run
                // started by another instance.
                if (FileDelete._CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前正在拷贝，无法设置过滤条件");

                _FolderFilter = value;
            }
        }

        public List<string> FileFilters
        {
            get { return _FileFilters; }
            // Replaces the list reference itself; at the next DeleteFolder a null list is replaced
            // with an empty one, and an empty list gets a single "*" filter.
            set
            {
                if (FileDelete._CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前正在拷贝，无法设置过滤条件");

                _FileFilters = value;
            }
        }

        public bool isThread
        {
            get { return _isThread; }
            set { _isThread = value; }
        }

        public event DelIndexedEventHandler ItemIndexed;
        /// <summary>
        /// Each handler is called separately: if its target is an ISynchronizeInvoke that needs
        /// marshalling, such as a form, the call is made synchronously on that target's thread. An
        /// exception from one handler is logged and the remaining handlers still run. The other On
        /// methods repeat this dispatch.
        /// </summary>
        protected virtual void OnItemIndexed(delIndexedEventArgs e)
        {
            if (ItemIndexed != null)
            {
                foreach (DelIndexedEventHandler handle in ItemIndexed.GetInvocationList())
                {
                    try
                    {
                        if (handle.Target is System.ComponentModel.ISynchronizeInvoke && ((System.ComponentModel.ISynchronizeInvoke)handle.Target).InvokeRequired)
                        {
                            ((System.ComponentModel.ISynchronizeInvoke)handle.Target).Invoke(handle, new object[] { this, e });
                        }
                        else
                        {
                            handle(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }

        public event DelIndexCompleteEventHandler IndexComplete;
        protected virtual void OnIndexComplete(delIndexCompleteEventArgs e)
        {
            if (IndexComplete != null)
            {
                foreach (DelIndexCompleteEventHandler handle in IndexComplete.GetInvocationList())
                {
                    try
                    {
                        if (handle.Target is System.ComponentModel.ISynchronizeInvoke && ((System.ComponentModel.ISynchronizeInvoke)handle.Target).InvokeRequired)
                        {
                            ((System.ComponentModel.ISynchronizeInvoke)handle.Target).Invoke(handle, new object[] { this, e });
                        }
                        else
                        {
                            handle(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }

        public event DeleteCompleteEventHandler DeleteComplete;
        protected virtual void OnDeleteComplete(DeleteCompleteEventArgs e)
        {
            if (DeleteComplete != null)
            {
                foreach (DeleteCompleteEventHandler handle in DeleteComplete.GetInvocationList())
                {
                    try
                    {
                        if (handle.Target is System.ComponentModel.ISynchronizeInvoke && ((System.ComponentModel.ISynchronizeInvoke)handle.Target).InvokeRequired)
                        {
                            ((System.ComponentModel.ISynchronizeInvoke)handle.Target).Invoke(handle, new object[] { this, e });
                        }
                        else
                        {
                            handle(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }

        public event DeleteErrorEventHandler DeleteError;
        protected virtual void OnDeleteError(DeleteErrorEventArgs e)
        {
            if (DeleteError != null)
            {
                foreach (DeleteErrorEventHandler handle in DeleteError.GetInvocationList())
                {
                    try
                    {
                        if (handle.Target is System.ComponentModel.ISynchronizeInvoke && ((System.ComponentModel.ISynchronizeInvoke)handle.Target).InvokeRequired)
                        {
                            ((System.ComponentModel.ISynchronizeInvoke)handle.Target).Invoke(handle, new object[] { this, e });
                        }
                        else
                        {
                            handle(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }

        public event ItemDeledEventHandler ItemDeled;
        protected virtual void OnItemDeled(ItemDeledEventArgs e)
        {
            if (ItemDeled != null)
            {
                // Remaining seconds = bytes left / (bytes done / elapsed seconds). For example, a
                // total of 1000 with 250 done after 10 s gives 25 bytes/s, and 750 / 25 = 30 s.
                TimeSpan tnow = new TimeSpan(Convert.ToDateTime(DateTime.Now).Ticks);
                TimeSpan ts = tnow.Subtract(tsStart);
                double ok = ((double)(e.TotlalFileSize - e.CopyFizeSize)) / ((double)e.CopyFizeSize / ts.TotalSeconds);

                // With zero bytes done the rate is zero, which gives infinity, or NaN when nothing
                // is left either; both become zero, and the cast below drops any fraction of a
                // second.
                if (Double.IsInfinity(ok) || Double.IsNaN(ok))
                    ok = 0;

                TimeSpan tsRemain = new TimeSpan(0, 0, (int)ok);
                e.RemainTime = tsRemain;
                e.ConsumptionTime = ts;

                foreach (ItemDeledEventHandler handle in ItemDeled.GetInvocationList())
                {
                    try
                    {
                        if (handle.Target is System.ComponentModel.ISynchronizeInvoke && ((System.ComponentModel.ISynchronizeInvoke)handle.Target).InvokeRequired)
                        {
                            ((System.ComponentModel.ISynchronizeInvoke)handle.Target).Invoke(handle, new object[] { this, e });
                        }
                        else
                        {
                            handle(this, e);
                        }
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when the path is empty or names nothing, and true once the work has been
        /// dispatched, whatever happens to each item; it returns false only when an exception
        /// reaches this catch. In threaded mode the folder work may still be running when this
        /// returns.
        /// </summary>
        public bool Delete(string sourceDirectory)
        {
            try
            {
                if (sourceDirectory == "")
                    return true;
                if (!Directory.Exists(sourceDirectory) && !File.Exists(sourceDirectory))
                    return true;
                this.SourceDirectory = sourceDirectory;
                FileInfo fi = new FileInfo(sourceDirectory);
                // The shared status is reset first unless this instance's worker is still running,
                // or the guard in DeleteFolder would refuse to start after an earlier run.
                if (m_th == null || !m_th.IsAlive)
                    FileDelete._CopierStatus = CopyFileStatus.Stopped;
                // The directory attribute decides the branch; a single file is deleted directly,
                // with no events raised and its result discarded.
                if ((fi.Attributes & FileAttributes.Directory) != 0)
                    DeleteFolder();
                else
                {
                    // Clears a cancel flag left behind by an earlier Stop.
                    FileDelete._CancelDelete = false;
                    DeleteFile(sourceDirectory);
                }//end if
                return true;
            }
            catch (Exception ex)
            {
                saveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Clears attributes such as read-only first, since File.Delete fails on a read-only file;
        /// any exception yields false, and no event is raised.
        /// </summary>
        private bool DeleteFile(string file)
        {
            try
            {
                FileLog.WriteLog("fileDelete.cs DeleteFile", "删除文件 " + file);
                File.SetAttributes(file, FileAttributes.Normal);
                File.Delete(file);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Each failed check is logged rather than thrown, and the method returns true either way.
        /// </summary>
        private bool DeleteFolder()
        {
            try
            {
                // Because the status is shared, this refuses to start while a run by any instance
                // is active.
                if (FileDelete._CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前进程正在拷贝!");
                if (_Source == null)
                    throw new ArgumentException("拷贝来源为空");
                if (!_Source.Exists)
                    throw new IOException("拷贝来源不存在");

                // Overwrites any FolderFilter value, so every subfolder is indexed.
                _FolderFilter = "*";

                if (System.Object.ReferenceEquals(_FileFilters, null))
                    _FileFilters = new List<string>();

                // An empty filter list means every file is matched.
                if (_FileFilters.Count == 0)
                    _FileFilters.Add("*");

                _copyAllFileSize = 0;
                _AllFileSize = 0;

                FileDelete._CancelDelete = false;

                // A background thread does not keep the process alive once the foreground threads
                // end.
                if (this._isThread)
                {
                    m_th = new Thread(new ThreadStart(DoWork));
                    m_th.IsBackground = true;
                    m_th.Start();
                }
                else
                {
                    DoWork();
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return true;
        }

        protected void saveLog(Exception ex)
        {
            FileLog.SaveLog(ex);
        }

        private void DoWork()
        {
            FileDelete._CopierStatus = CopyFileStatus.Started;
            FileDelete._CancelDelete = false;
            int i = 0;
            _FolderSourceList = new List<DirectoryInfo>();
            _FileSourceList = new List<FileInfo>();
            try
            {
                //开始索引文件  
                _CopierStatus = CopyFileStatus.Indexing;
                //先将文件夹遍历
                _FolderSourceList.Add(_Source);
                // The loop bound is read again on each pass, so subfolders appended below are
                // visited in turn: a root A holding B and C, with D inside B, is listed as A, B,
                // C, D.
                for (; i < _FolderSourceList.Count; i++)
                {
                    // Pause gate: blocks here while Suspend holds the mutex, then releases it at
                    // once so the worker never keeps it.
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    // Returning from inside the try still runs the finally, which sets Stopped and
                    // raises DeleteComplete with Cancelled true.
                    if (FileDelete._CancelDelete)
                        return;
                    foreach (DirectoryInfo d in _FolderSourceList[i].GetDirectories(_FolderFilter))
                    {
                        mUnique.WaitOne();
                        mUnique.ReleaseMutex();

                        if (FileDelete._CancelDelete)
                            return;
                        _FolderSourceList.Add(d);
                        //触发ItemIndexed事件
                        OnItemIndexed(new delIndexedEventArgs(d.FullName, 0, _FolderSourceList.Count, true));
                    }
                    // A file that matches several filters is listed, counted and added to the
                    // total once for each match.
                    foreach (string filter in _FileFilters)
                    {
                        foreach (FileInfo f in _FolderSourceList[i].GetFiles(filter))
                        {
                            mUnique.WaitOne();
                            mUnique.ReleaseMutex();

                            if (FileDelete._CancelDelete)
                                return;
                            _FileSourceList.Add(f);
                            //触发ItemIndexed事件
                            OnItemIndexed(new delIndexedEventArgs(f.FullName, f.Length, _FileSourceList.Count, false));
                            _AllFileSize += f.Length;
                        }
                    }
                }

                //索引文件完成
                OnIndexComplete(new delIndexCompleteEventArgs(_FolderSourceList.Count, _FileSourceList.Count));

                _CopierStatus = CopyFileStatus.CopyingFiles;

                //删除文件
                i = 0;
                string destFile = null;
                for (; i < _FileSourceList.Count; i++)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    if (FileDelete._CancelDelete)
                        return;
 
                    // Files removed since indexing are skipped without an event.
                    if (_FileSourceList[i].Exists)
                    {
                        destFile = _FileSourceList[i].FullName;
                        try
                        {
                            FileLog.WriteLog("fileDelete.cs DoWork", "删除文件 " + destFile);
                            File.SetAttributes(destFile, FileAttributes.Normal);
                            // A failed File.Delete is skipped silently, while a failure in
                            // SetAttributes reaches the outer catch and raises DeleteError.
                            try
                            {
                                File.Delete(destFile);
                                // Index is zero-based; bytes done and the total come from the run
                                // counters.
                                OnItemDeled(new ItemDeledEventArgs(_FileSourceList[i].FullName
                                                , _FileSourceList[i].FullName
                                                , _FileSourceList[i].Length
                                                , i
                                                , _FileSourceList.Count
                                                , false
                                                , 0
                                                , _copyAllFileSize
                                                , _AllFileSize
                                                , 0));
                            }
                            catch
                            {
                                continue;
                            }
                        }
                        catch (Exception ex)
                        {
                            OnDeleteError(new DeleteErrorEventArgs(_FileSourceList[i].FullName, destFile, ex, "删除文件出错！"));
                        }
                    }//end if
                }//end for

                //删除文件夹
                _CopierStatus = CopyFileStatus.CopyingFolders;
                // Walking the breadth-first list backwards deletes deeper folders before their
                // parents: D, C, B, A in the earlier example.
                i = _FolderSourceList.Count - 1;
                for (; i >= 0; i--)
                {
                    mUnique.WaitOne();
                    mUnique.ReleaseMutex();

                    if (FileDelete._CancelDelete)
                        return;
                    if (_FolderSourceList[i].Exists)
                    {
                        FileLog.WriteLog("fileDelete.cs DoWork", "删除目录 " + _FolderSourceList[i].FullName);
                        // This throws if the folder still holds something; the error is reported
                        // and the remaining folders are still tried.
                        try
                        {
                        Directory.Delete(_FolderSourceList[i].FullName);//删除目录
                        OnItemDeled(new ItemDeledEventArgs(_FolderSourceList[i].FullName
                        , _FolderSourceList[i].FullName
                        , 0
                        , i
                        , _FolderSourceList.Count
                        , true
                        , 0
                        , _copyAllFileSize
                        , _AllFileSize
                        , 0));
                        }
                        catch (Exception ex)
                        {
                            OnDeleteError(new DeleteErrorEventArgs(_FolderSourceList[i].FullName, _FolderSourceList[i].FullName, ex, "删除目录出错！"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception outside the per-item catches, such as a folder that cannot be
                // listed during indexing, ends the run here; the finally still reports completion.
                saveLog(ex);
            }
            finally
            {
                // Runs on every exit path, including a cancel return, so handlers learn that the
                // run has ended.
                FileDelete._CopierStatus = CopyFileStatus.Stopped;
                //触发DeleteComplete事件
                OnDeleteComplete(new DeleteCompleteEventArgs(FileDelete._CancelDelete));
            }
        }

        public virtual void Suspend()
        {
            // Blocks the calling thread until it owns the mutex, which the worker holds only
            // between its WaitOne and ReleaseMutex. The calling thread then keeps ownership, so
            // Resume must be called from that same thread.
            if (!_Suspend && FileDelete._CopierStatus != CopyFileStatus.Stopped)
            {
                _Suspend = true;
                mUnique.WaitOne();
            }
        }

        public virtual void Resume()
        {
            if (_Suspend && FileDelete._CopierStatus != CopyFileStatus.Stopped)
            {
                _Suspend = false;
                // ReleaseMutex throws ApplicationException if the calling thread is not the one
                // that called Suspend.
                mUnique.ReleaseMutex();
            }
        }

        public virtual void Stop()
        {
            FileDelete._CancelDelete = true;
            // The status becomes Stopped at once, without waiting for the worker to end.
            FileDelete._CopierStatus = CopyFileStatus.Stopped;
            // Releasing a held pause lets a blocked worker reach its cancel check; if this thread
            // does not own the mutex, the ApplicationException is logged.
            if (_Suspend)
            {
                _Suspend = false;
                try { mUnique.ReleaseMutex(); }
                catch (ApplicationException ex) { FileLog.SaveLog(ex); }
            }
            try
            {
                // When no worker thread was started, m_th is null and the resulting exception is
                // logged by the general catch; the field is cleared either way.
                m_th.Abort();
            }
            catch (System.Threading.ThreadStateException ex)
            {
                FileLog.SaveLog(ex);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            finally
            {
                m_th = null;
            }
        }

    }
}
