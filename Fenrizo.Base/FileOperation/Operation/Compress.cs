/*
 * Runs a 7-Zip archive extraction on a background thread and passes the extractor's events on to
 * this class's own subscribers, with pause, resume and stop controls. Extract stores the paths and
 * starts dowork, which checks for 7z.dll and the input paths, then blocks in ExtractArchive while
 * the sZipExtr_ handlers fire. Each of these handlers takes mUnique and releases it at once.
 * Because Suspend holds that mutex, the worker pauses at its next callback until Resume releases
 * it. Stop sets _Stop so the callbacks cancel the extraction and set conStop, which Stop polls for
 * up to about five seconds.
 */
namespace Fenrizo.Base.FileOperation.Operation
{
    using SevenZip;
    using Fenrizo.Base.FileOperation.Util;
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Threading;

    public class Compress : IDisposable
    {
        /// <summary>
        /// Created anew by each dowork run, and Dispose uses it to detach the handlers from the
        /// most recent extractor.
        /// </summary>
        private SevenZipExtractor sZipExtr;
        /// <summary>
        /// Pause gate: held by the thread that called Suspend, and briefly taken by each extractor
        /// callback, so callbacks block while it is held. A Mutex belongs to the thread that
        /// acquired it, so Resume must run on the same thread as Suspend. On any other thread
        /// ReleaseMutex throws, and the exception is only logged.
        /// </summary>
        protected Mutex mUnique = new Mutex();
        protected bool _Suspend = false;
        /// <summary>
        /// Read by the callbacks and copied into e.Cancel, which asks the extractor to abandon the
        /// archive.
        /// </summary>
        protected bool _Stop = false;
        /// <summary>
        /// Worker thread. The callbacks forward events only while it is non-null and alive, so
        /// clearing it in Stop stops all forwarding.
        /// </summary>
        private Thread m_th;
        protected string _srcFileName;
        protected string _targetFolder;
        /// <summary>
        /// Each callback that observes _Stop sets a different marker here, and Extract clears it
        /// before each run.
        /// </summary>
        private string tempTest = "";
        /// <summary>
        /// Set by a callback once it has seen _Stop, or by the error callback, and Stop waits for
        /// it.
        /// </summary>
        private bool conStop = false;

        //Event
        public event EventHandler<ProgressEventArgs> Extracting;
        protected virtual void OnExtracting(ProgressEventArgs e)
        {
            if (Extracting != null)
            {
                foreach (EventHandler<ProgressEventArgs> @delegate in Extracting.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    // When the subscriber's target implements ISynchronizeInvoke and needs
                    // marshalling, as a Windows Forms control on another thread does, Invoke runs
                    // the handler on that thread and the worker waits until it returns. Otherwise
                    // the handler runs directly on the worker thread.
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        // Invoke is passed only @delegate, not the whole event delegate. The
                        // catch means that an exception thrown by one subscriber is logged and
                        // does not stop the others from being called.
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }
        public event EventHandler<ExtractErrorEventArgs> ExtractError;
        /// <summary>
        /// Raised from dowork when an input path is missing or an exception occurs, and from
        /// sZipExtr_ExtractionError, with the same per-subscriber dispatch as OnExtracting.
        /// </summary>
        protected virtual void OnExtractError(ExtractErrorEventArgs e)
        {
            if (ExtractError != null)
            {
                foreach (EventHandler<ExtractErrorEventArgs> @delegate in ExtractError.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }
        public event EventHandler<EventArgs> ExtractionFinished;
        protected virtual void OnExtractionFinished(EventArgs e)
        {
            if (ExtractionFinished != null)
            {
                foreach (EventHandler<EventArgs> @delegate in ExtractionFinished.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }
        public event EventHandler<FileOverwriteEventArgs> FileExists;
        /// <summary>
        /// Subscribers get the same FileOverwriteEventArgs the extractor passed in, after
        /// sZipExtr_FileExists has already deleted the existing file and set Cancel from _Stop.
        /// </summary>
        protected virtual void OnFileExists(FileOverwriteEventArgs e)
        {
            if (FileExists != null)
            {
                foreach (EventHandler<FileOverwriteEventArgs> @delegate in FileExists.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }
        public event EventHandler<FileInfoEventArgs> FileExtractionFinished;
        /// <summary>
        /// Reached only through sZipExtr_FileExtractionFinished while the worker thread is still
        /// set and alive.
        /// </summary>
        protected virtual void OnFileExtractionFinished(FileInfoEventArgs e)
        {
            if (FileExtractionFinished != null)
            {
                foreach (EventHandler<FileInfoEventArgs> @delegate in FileExtractionFinished.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }
        public event EventHandler<FileInfoEventArgs> FileExtractionStarted;
        protected virtual void OnFileExtractionStarted(FileInfoEventArgs e)
        {
            if (FileExtractionStarted != null)
            {
                foreach (EventHandler<FileInfoEventArgs> @delegate in FileExtractionStarted.GetInvocationList())
                {
                    if (@delegate == null) continue;
                    ISynchronizeInvoke syner = @delegate.Target as ISynchronizeInvoke;
                    try
                    {
                        if (syner != null && syner.InvokeRequired)
                            syner.Invoke(@delegate, new object[] { this, e });
                        else
                            @delegate(this, e);
                    }
                    catch (Exception ex)
                    {
                        saveLog(ex);
                    }
                }

            }
        }

        ///  <summary>  
        ///  得到压缩文件的原来文件大小  
        ///  </summary>  
        public static double getFileSize(string zipFile)
        {
            // Sums the uncompressed size of each archive entry. For example, entries of 100 and
            // 250 bytes give 350. An empty archive gives 0, and if a step fails the exception is
            // logged and the total reached so far is returned.
            double size = 0;
            try
            {
                    SevenZipExtractor extractor = new SevenZipExtractor(zipFile);
                    foreach (ArchiveFileInfo file in extractor.ArchiveFileData)
                        size += file.Size;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            finally
            {

            }
            return size;
        } 

        /// <summary>
        /// 解压文件
        /// </summary>
        /// <param name="srcFileName">均是绝对地址</param>
        /// <param name="targetFolder">均是绝对地址</param>
        public void Extract(string srcFileName, string targetFolder)
        {
            try
            {
                // Resetting the flags lets the same instance run another extraction after a Stop
                // or a finished run.
                _Suspend = false;
                _Stop = false;
                conStop = false;
                tempTest = "";
                _srcFileName = srcFileName;
                _targetFolder = targetFolder;
                // The call returns at once, so results arrive only through the events. As a
                // background thread, the worker does not keep the process alive.
                m_th = new Thread(new ThreadStart(dowork));
                m_th.IsBackground = true;
                m_th.Start();
            }
            catch (Exception ex)
            {             
                FileLog.SaveLog(ex);  
            }

        }

        //暂停解压
        public void Suspend()
        {
            // The guard stops a second Suspend from taking the mutex again, since a recursive
            // acquire would need two releases.
            if (!_Suspend)
            {
                _Suspend = true;
                // Blocks the caller briefly if a callback is inside its WaitOne/ReleaseMutex pair.
                // Once the mutex is held, the worker stops at its next callback.
                mUnique.WaitOne();
            }
        }

        //继续解压
        public void Resume()
        {
            if (_Suspend)
            {
                _Suspend = false;
                try
                {
                    mUnique.ReleaseMutex();
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);  
                }
            }
        }

        //停止解压
        public void Stop()
        {
            try
            {
                // A repeated Stop returns at once, so the Stop inside Dispose does nothing after
                // an explicit Stop.
                if (_Stop == true) return;
                FileLog.WriteLog("compress Stop", "停止开始");
                // Releasing the pause first lets a blocked callback run and see _Stop. Setting
                // _Suspend to true afterwards turns any later Suspend into a no-op, so the gate
                // cannot be taken again while the worker winds down.
                Resume();
                _Suspend = true;
                _Stop = true;
                // Polls conStop ten times with 500 ms between checks, so Stop waits at most about
                // five seconds. If no callback sets conStop in that time, Stop continues anyway.
                for (int i = 0; i < 10; i++)
                {
                    if (conStop)
                    {
                        break;
                    }
                    Thread.Sleep(500);
                }
                // With m_th null, every callback's IsAlive check fails, so no more events reach
                // subscribers. It also makes dowork return early if it has not yet opened the
                // archive.
                m_th = null;
                GC.Collect();
                try
                {
                    if (m_th != null && m_th.IsAlive) m_th.Abort();
                }
                catch { };
                FileLog.WriteLog("compress Stop", "停止完成");
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);  
            }

        }

        /// <summary>
        /// Detaches the progress, finish, file-exists and per-file handlers from the last
        /// extractor, then stops any running extraction. Exceptions from unsubscribing are
        /// swallowed so that Stop still runs.
        /// </summary>
        public void Dispose()
        {
            FileLog.WriteLog("compress Dispose", "释放资源开始");
            try
            {
                if (sZipExtr != null)
                {
                    FileLog.WriteLog("compress Dispose", "注销解压事件");
                    sZipExtr.Extracting -= new EventHandler<ProgressEventArgs>(sZipExtr_Extracting);
                    sZipExtr.ExtractionFinished -= new EventHandler<EventArgs>(sZipExtr_ExtractionFinished);
                    sZipExtr.FileExists -= new EventHandler<FileOverwriteEventArgs>(sZipExtr_FileExists);
                    sZipExtr.FileExtractionFinished -= new EventHandler<FileInfoEventArgs>(sZipExtr_FileExtractionFinished);
                    sZipExtr.FileExtractionStarted -= new EventHandler<FileInfoEventArgs>(sZipExtr_FileExtractionStarted);
                }
            }
            catch { }
            Stop();
            try
            {
                GC.SuppressFinalize(this);
            }
            catch { }
            FileLog.WriteLog("compress Dispose", "释放资源完成");
        }

        #region 私有方法
        /// <summary>
        /// 记录错误
        /// </summary>
        /// <param name="ex"></param>
        private void saveLog(Exception ex)
        {
            FileLog.SaveLog(ex);
        }

        /// <summary>
        /// 线程执行
        /// </summary>
        private void dowork()
        {
            try
            {
                // 7z.dll must be in the application base directory. Without it the worker returns
                // without raising any event.
                string strFilePath = AppDomain.CurrentDomain.BaseDirectory;//当前路径 
                string strDll = Path.Combine(strFilePath, "7z.dll");//加入7Z路径
                if (System.IO.File.Exists(strDll))
                {
                    //当前解压进程需要使用基础路径，防止前后影响
                    SevenZip.SevenZipCompressor.SetLibraryPath(strDll);
                }
                else
                    return;
                // Missing input is reported through ExtractError instead of an exception, and the
                // worker then ends.
                if (!System.IO.File.Exists(_srcFileName))
                {
                    //解压文件不存在
                    OnExtractError(new ExtractErrorEventArgs("解压文件不存在！"));
                    return;
                }
                if (!Directory.Exists(_targetFolder))
                {
                    //解压目录不存在
                    OnExtractError(new ExtractErrorEventArgs("解压目录不存在！"));
                    return;
                }
                // Returns when Stop has already cleared m_th, so a stop requested before the
                // archive is opened skips extraction.
                if (m_th == null || false == m_th.IsAlive) return;
                sZipExtr = new SevenZipExtractor(_srcFileName);
                sZipExtr.Extracting += new EventHandler<ProgressEventArgs>(sZipExtr_Extracting);
                sZipExtr.ExtractionError += new EventHandler<ExtractErrorEventArgs>(sZipExtr_ExtractionError);
                sZipExtr.ExtractionFinished += new EventHandler<EventArgs>(sZipExtr_ExtractionFinished);
                sZipExtr.FileExists += new EventHandler<FileOverwriteEventArgs>(sZipExtr_FileExists);
                sZipExtr.FileExtractionFinished += new EventHandler<FileInfoEventArgs>(sZipExtr_FileExtractionFinished);
                sZipExtr.FileExtractionStarted += new EventHandler<FileInfoEventArgs>(sZipExtr_FileExtractionStarted);
                // Blocks the worker until extraction ends or is cancelled. The handlers below run
                // during this call.
                sZipExtr.ExtractArchive(_targetFolder);
            }
            catch (ThreadAbortException e) { FileLog.SaveLog(e); }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                // Other failures, such as an unreadable archive, are logged and reported to
                // subscribers with the exception message.
                OnExtractError(new ExtractErrorEventArgs(ex.Message));
            }
        }

        /// <summary>
        /// Passes through the pause gate, then sets conStop so a waiting Stop can return, and
        /// forwards the message only while the worker is still set and alive.
        /// </summary>
        private void sZipExtr_ExtractionError(object sender, ExtractErrorEventArgs e)
        {
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            conStop = true;
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnExtractError(new ExtractErrorEventArgs(e.errMsg));
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress OnExtractError", "异常 " + ex.StackTrace);
            }
        }

        private void sZipExtr_FileExtractionStarted(object sender, FileInfoEventArgs e)
        {
            // Cancel is taken from _Stop before the pause gate, and the gate then blocks while
            // Suspend holds mUnique. A callback that sees _Stop sets conStop, which ends Stop's
            // polling.
            e.Cancel = _Stop;
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            if (_Stop) { tempTest = "debug1"; conStop = true; };
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnFileExtractionStarted(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress OnFileExtractionStarted", "异常 " + ex.StackTrace);
            }
        }

        private void sZipExtr_FileExtractionFinished(object sender, FileInfoEventArgs e)
        {
            // Same gate and stop handling as at the start of each file, applied when each file
            // completes.
            e.Cancel = _Stop;
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            if (_Stop) { tempTest = "debug2"; conStop = true; };
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnFileExtractionFinished(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress OnFileExtractionFinished", "异常 " + ex.StackTrace);
            }
        }

        private void sZipExtr_FileExists(object sender, FileOverwriteEventArgs e)
        {
            // The existing target file is deleted before the stop check, so it is removed even
            // when stopping.
            WindowFileCopy.DeleteFile(e.FileName); // 设计思路：避免文件被占用
            e.Cancel = _Stop;
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            if (_Stop) { tempTest = "debug3"; conStop = true; };
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnFileExists(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress OnFileExists", "异常 " + ex.StackTrace);
            }
        }

        /// <summary>
        /// No Cancel is set here because the whole extraction is over, but a pending stop is still
        /// acknowledged through conStop.
        /// </summary>
        private void sZipExtr_ExtractionFinished(object sender, EventArgs e)
        {
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            if (_Stop) { tempTest = "debug4"; conStop = true; };
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnExtractionFinished(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress OnExtractionFinished", "异常 " + ex.StackTrace);
            }
            

        }

        private void sZipExtr_Extracting(object sender, ProgressEventArgs e)
        {
            // Runs on each progress update, so a pause or stop takes effect between progress steps
            // and not only at file boundaries.
            e.Cancel = _Stop;
            mUnique.WaitOne();
            mUnique.ReleaseMutex();
            if (_Stop) { tempTest = "debug5"; conStop = true; };
            try
            {
                if (m_th != null && m_th.IsAlive)
                    OnExtracting(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("compress sZipExtr_Extracting", "异常 " + ex.StackTrace);
            }
        }
        #endregion

    }
}
