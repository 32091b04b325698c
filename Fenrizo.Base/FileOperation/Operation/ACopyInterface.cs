/*
 * Serves as the shared base for copy operations: it holds the source and destination folders, the
 * filter and option settings, a progress clock and the current status, while subclasses do the
 * copying and call the protected On… raisers to report progress. The status and cancel flag are
 * static, so every instance reads and writes the same values. Filters and overwrite can only be
 * changed while that shared status is Stopped. Each raiser passes the event to every subscriber in
 * turn, marshalling onto the subscriber's thread when that is required and logging handler
 * failures instead of rethrowing them. CopyFiles has to run before progress is reported, because
 * it starts the clock that OnItemCopied uses for elapsed and remaining time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Security;
using sys = System.Security.Cryptography;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation.Operation
{
    public abstract class ACopyInterface
    {

        #region Protected Var

        protected List<DirectoryInfo> _FolderSourceList = new List<DirectoryInfo>();
        protected List<FileInfo> _FileSourceList = new List<FileInfo>();

        protected Int64 _AllFileSize = 0;
        protected Int64 _copyAllFileSize = 0;

        protected Int32 blocks = 60 * 1024;

        /// <summary>
        /// Records whether Suspend currently holds mUnique, so repeated Suspend or Resume calls act
        /// only once until the other one is called.
        /// </summary>
        protected Boolean _Suspend = false;

        /// <summary>
        /// Pause gate: Suspend acquires it and Resume releases it. A Mutex belongs to the thread
        /// that acquired it, so Resume has to run on the same thread that called Suspend, or
        /// ReleaseMutex throws.
        /// </summary>
        protected Mutex mUnique = new Mutex();

        /// <summary>
        /// Both fields are static, so a status change or cancel request made through one instance
        /// is seen by every instance of every subclass.
        /// </summary>
        protected static Boolean _CancelCopy = false; 
        protected static CopyFileStatus _CopierStatus = CopyFileStatus.Stopped;

        /// <summary>
        /// Start moment stored as ticks since DateTime.MinValue; elapsed time is a fresh tick count
        /// minus this one.
        /// </summary>
        protected TimeSpan tsStart;
        #endregion

        #region Protected Properties 
        protected String SourceDirectory
        {
            get
            {
                if (_Source != null)
                    return _Source.FullName;
                else
                    return "";
            }
            set
            {

                try
                {
                    // Null or empty clears the source. One trailing backslash is removed before
                    // the DirectoryInfo is built, so "C:\Data\" and "C:\Data" give the same
                    // folder.
                    if (value != null && value != "")
                    {
                        if (value.Substring(value.Length - 1, 1) == "\\")
                            _Source = new DirectoryInfo(value.Substring(0, value.Length - 1));
                        else
                            _Source = new DirectoryInfo(value);
                    }
                    else
                        _Source = null;
                }
                catch (Exception ex)
                { 
                    // An invalid path is logged and the previous _Source stays in place, so this
                    // setter never throws.
                    Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
                }
            }
        }

        protected String AimDirectory
        {
            get
            {
                if (_Destination != null)
                    return _Destination.FullName;
                else
                    return "";
            }

            set
            {

                try
                { 
                    // Same rules as SourceDirectory: null or empty clears the destination, one
                    // trailing backslash is dropped, and a path DirectoryInfo rejects is logged
                    // with _Destination left unchanged.
                    if (value != null && value != "")
                    {
                         _Destination = new DirectoryInfo(value);
                        if (value.Substring(value.Length - 1, 1) == "\\")
                            _Destination = new DirectoryInfo(value.Substring(0, value.Length - 1));
                        else
                            _Destination = new DirectoryInfo(value);
                    }
                    else
                        _Destination = null;
                }
                catch (Exception ex)
                {
                    Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
                }

            }
        }
 
        public CopyFileStatus Status
        {
            get
            {
                return _CopierStatus;
            }
        }

        public String StatusName
        {
            get
            {
                // Maps the shared status to a Chinese display label; any value not listed here
                // gets the unknown-status label.
                switch (_CopierStatus)
                {
                    case CopyFileStatus.Stopped:
                        return "停止";
                    case CopyFileStatus.Started:
                        return "开始";
                    case CopyFileStatus.Indexing:
                        return "准备索引中";
                    case CopyFileStatus.CopyingFolders:
                        return "正在拷贝文件夹";
                    case CopyFileStatus.CopyingFiles:
                        return "拷贝文件";
                    default:
                        {
                            return "状态未知";
                        }
                }
            }
        }


        /// <summary>
        /// 文件类型过滤器
        /// </summary>
        public List<String> FileFilters
        {
            get
            {
                return _FileFilters;
            }

            set
            {
                // A new list is refused with a plain Exception unless the shared status is
                // Stopped, so filters cannot be swapped while a copy is running.
                if (_CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前正在拷贝，无法设置过滤条件");
                _FileFilters = value; 
            }
        }


        /// <summary>
        /// 文件夹过虑器
        /// </summary>
        public virtual String FolderFilter
        {
            get
            {
                return _FolderFilter;
            }

            set
            {
                // Same guard as FileFilters: the folder filter only changes while the status is
                // Stopped.
                if (_CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前正在拷贝，无法设置过滤条件");
                _FolderFilter = value;
            }
        }

        public Boolean Overwrite
        {
            get
            {
                return _Overwrite;
            }
            set
            {
                // Overwrite follows the same Stopped-only rule as the filters.
                if (_CopierStatus != CopyFileStatus.Stopped)
                    throw new Exception("当前正在拷贝，无法设置属性");
                _Overwrite = value;
            }
        }

        public Boolean isThread
        {
            get
            {
                return _isThread;
            }
            // Unlike the filter and overwrite settings, isThread, isMD5 and key have no status
            // check and can be changed at any time.
            set
            {
                _isThread = value;
            }
        }

        public Boolean isMD5
        {
            get
            {
                return _isMD5;
            }
            set
            {
                _isMD5 = value;
            }
        }

        public String key
        {
            get
            {
                return _key;
            }
            set
            {
                _key = value;
            }
        }

        #endregion

        #region Protected fields 
        protected DirectoryInfo _Source = null;
        protected DirectoryInfo _Destination = null;

        protected List<String> _FileFilters = new List<String>();

        protected String _FolderFilter = null;

        protected Boolean _Overwrite = true;

        protected Boolean _isThread = true;

        protected Boolean _isMD5 = true;

        protected String _key = "";

        #endregion

        #region Events

        public event ItemIndexedEventHandler ItemIndexed;
        /// <summary> 
        /// Raise the ItemIndexed event.
        /// </summary>
        protected virtual void OnItemIndexed(ItemIndexedEventArgs e)
        {
            // Each subscriber is called separately through GetInvocationList rather than invoking
            // the whole delegate at once, so one subscriber's exception cannot skip the rest.
            if (this.ItemIndexed != null)
            {
                foreach (ItemIndexedEventHandler invokerEventHandler in this.ItemIndexed.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        // A handler whose target implements ISynchronizeInvoke and reports
                        // InvokeRequired, such as a form, is run through Invoke on that object's
                        // thread; Invoke blocks the raising thread until the handler returns.
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            // A failing handler is logged and the loop continues with the next
                            // subscriber.
                            saveLog(ex);
                        }
                    }
                }
            }
        }

        public event IndexCompleteEventHandler IndexComplete;
        /// <summary>
        /// Raise the IndexComplete event.
        /// </summary>
        protected virtual void OnIndexComplete(IndexCompleteEventArgs e)
        {
            // Same per-subscriber dispatch and logging as OnItemIndexed.
            if (this.IndexComplete != null)
            {
                foreach (IndexCompleteEventHandler invokerEventHandler in this.IndexComplete.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                    }
                }
            }
        }
        public event ItemCopiedEventHandler ItemCopied;
        /// <summary>
        /// Raise the ItemCopied event.
        /// </summary>
        protected virtual void OnItemCopied(ItemCopiedEventArgs e)
        {
            if (this.ItemCopied != null)
            {  
                // Elapsed time is now minus tsStart. In this class only CopyFiles sets tsStart, so
                // without that call elapsed time would count from DateTime.MinValue.
                System.TimeSpan tsNow = new TimeSpan(Convert.ToDateTime(DateTime.Now).Ticks);

                System.TimeSpan tsResult = tsNow.Subtract(tsStart);
                // Remaining seconds are the bytes left divided by the average rate so far.
                // Example: total 1000, copied 250 after 5 s gives a rate of 50 per second, and 750
                // / 50 = 15 s.
                double remain = ((e.TotlalFileSize - e.CopyFizeSize) / (e.CopyFizeSize / tsResult.TotalSeconds));

                // With nothing copied yet the rate is zero and the division yields infinity, which
                // is reported as zero time remaining.
                if (Double.IsInfinity(remain))
                    remain = 0;

                // The cast truncates toward zero, so 15.9 s becomes 15 s.
                TimeSpan ttemp = new TimeSpan(0, 0, (int)remain);

                e.RemainTime = ttemp;
                e.ConsumptionTime = tsResult;

                foreach (ItemCopiedEventHandler invokerEventHandler in this.ItemCopied.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                    }
                }
            }
        }

        public event ItemCopiedEventHandler ItemFileCopied;
        /// <summary>
        /// Raise the ItemFileCopied event.
        /// </summary>
        protected virtual void OnItemFileCopied(ItemCopiedEventArgs e)
        {
            // Same dispatch as OnItemCopied, but RemainTime and ConsumptionTime are not filled in,
            // so handlers get e exactly as the caller built it.
            if (this.ItemFileCopied != null)
            {
                foreach (ItemCopiedEventHandler invokerEventHandler in this.ItemFileCopied.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                    }
                }
            }
        }

        public event CopyCompleteEventHandler CopyComplete;
        /// <summary>
        /// Raise the CopyComplete event.
        /// </summary>
        protected virtual void OnCopyComplete(CopyCompleteEventArgs e)
        {
            if (this.CopyComplete != null)
            {
                foreach (CopyCompleteEventHandler invokerEventHandler in this.CopyComplete.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                    }
                }
            }
        }
        public event CopyErrorEventHandler CopyError;
        /// <summary>
        /// Raise the CopyError event.
        /// </summary>
        protected virtual void OnCopyError(CopyErrorEventArgs e)
        {
            if (this.CopyError != null)
            {
                foreach (CopyErrorEventHandler invokerEventHandler in this.CopyError.GetInvocationList())
                {
                    if (invokerEventHandler != null)
                    {
                        ISynchronizeInvoke invoker = invokerEventHandler.Target as ISynchronizeInvoke;
                        try
                        {
                            if (invoker != null && invoker.InvokeRequired)
                                invoker.Invoke(invokerEventHandler, new object[] { this, e });
                            else
                                invokerEventHandler(this, e);
                        }
                        catch (Exception ex)
                        {
                            saveLog(ex);
                        }
                    }
                }
            }
        }
        #endregion

        #region Methods 
        /// <summary>
        /// An override that reports progress through OnItemCopied needs this base call first, since
        /// it is the only place in this class that sets tsStart.
        /// </summary>
        public virtual void CopyFiles()
        {
            tsStart = new TimeSpan(Convert.ToDateTime(DateTime.Now).Ticks);
        }

        public abstract void Stop();

        public virtual void Suspend()
        {
            // Does nothing when already suspended or when the shared status is Stopped; otherwise
            // WaitOne blocks the caller until mUnique is free.
            if (!_Suspend && _CopierStatus != CopyFileStatus.Stopped)
            {
                _Suspend = true;
                mUnique.WaitOne();
            }
        }

        public virtual void Resume()
        {
            // Releases mUnique only while a Suspend is outstanding and the shared status is not
            // Stopped.
            if (_Suspend && _CopierStatus != CopyFileStatus.Stopped)
            {
                _Suspend = false;
                mUnique.ReleaseMutex();
            }
        }


        protected void saveLog(System.Exception ex)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
        }

        /// <summary>
        /// Static counterpart of saveLog for callers without an instance.
        /// </summary>
        protected static void _saveLog(System.Exception ex)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
        }

        protected String getMD5Hash(String pathName)
        {
            string sReturn = "";
            string sTemp = "";
            byte[] bHash;
            try
            {
                // FileShare.ReadWrite lets a file still open for writing by another process be
                // hashed.
                FileStream fileStream = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                sys.MD5CryptoServiceProvider md5Hasher = new sys.MD5CryptoServiceProvider();
                bHash = md5Hasher.ComputeHash(fileStream);
                fileStream.Close();
                //需转成字符串
                sTemp = BitConverter.ToString(bHash);
                // BitConverter gives text like "0A-1B-…"; removing the dashes leaves 32 uppercase
                // hex characters for the 16-byte MD5.
                sTemp = sTemp.Replace("-", "");
                sReturn = sTemp;
            }
            catch (Exception ex)
            {
                saveLog(ex);
                // On any failure the result is a random non-negative integer as decimal text, at
                // most 10 characters, so it never equals a real 32-character hash.
                Random rd = new Random();
                return rd.Next().ToString();
            }
            return sReturn;
        }


        #endregion

        #region IDisposable Members

        /// <summary>
        /// Only suppresses finalization, and swallows any exception from that call.
        /// </summary>
        protected virtual void Dispose()
        {
            try{
                GC.SuppressFinalize(this);
            }
            catch
            {}
        }

        #endregion
    }
}
