/*
 * Runs one installation on a background thread in three stages. It registers every BT task with
 * DownManage and polls until all have downloaded, then extracts every ZIP task, then copies every
 * copy task to Windows or Android targets. Change updates Status and raises SetupStatusChange;
 * Done also raises SteupEvent, and Error also raises SteupErrEvent. A failing stage or a cancel
 * stops the chain, and an exception in any stage ends as 打开文件失败. SetupCancel sets a flag checked
 * between items and removes downloads under the lock the download stage uses for adding them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.Down;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 安装过程：在工作线程上依次下载（BT）、解压、拷贝，报告各项进度及结果
    /// </summary>
    public class SteupClass
    {
        /// <summary>
        /// At most one setup thread runs at a time; Setup refuses to start while this one is alive.
        /// </summary>
        private Thread _worker;
        /// <summary>
        /// volatile because SetupCancel and Status are used on threads other than the worker.
        /// </summary>
        private volatile bool _cancel;
        private volatile status _status = status.空闲;

        public SteupClass()
        {
            SetupTasks = new Fenrizo.Base.Update.Task.SetupInfo();
        }

        /// <summary>
        /// 安装任务：BTTask为setupTaskBT，ZipTask为setupTaskZIP，CopyTask为setupTaskCopy
        /// </summary>
        public Fenrizo.Base.Update.Task.SetupInfo SetupTasks { get; set; }

        public status Status
        {
            get { return _status; }
        }

        public event SetupProcessHandler SetupProcessEvent;
        public event SetupStatusChangeHandler SetupStatusChange;
        public event SteupErrorEventHandler SteupErrEvent;
        public event SteupEventHandler SteupEvent;
        public event SetupDownItemHandler SetupDownItemEvent;
        public event SetupCompressItemHandler SetupCompressItemEvent;
        public event ItemCopiedEventHandler ItemCopied;
        public event ItemCopiedEventHandler ItemFileCopied;

        /// <summary>
        /// 开始安装；正在安装或没有任务时返回false
        /// </summary>
        public bool Setup()
        {
            if (_worker != null && _worker.IsAlive) return false;
            // Counts all three task lists; for example, 0 BT, 1 ZIP and 0 copy tasks still starts,
            // and the download stage is skipped.
            if (SetupTasks.BTTask.Tasks.Count + SetupTasks.ZipTask.Tasks.Count + SetupTasks.CopyTask.Tasks.Count == 0) return false;
            _cancel = false;
            _worker = new Thread(Run) { IsBackground = true };
            _worker.Start();
            return true;
        }

        /// <summary>
        /// 取消安装：停止并删除下载任务
        /// </summary>
        public void SetupCancel()
        {
            _cancel = true;
            // Taking the lock here means a cancel either lands before Down's add, which then sees
            // _cancel, or after it, and the added download is removed here.
            lock (SetupTasks.BTTask)
                foreach (setupTaskBT task in SetupTasks.BTTask.Tasks.Values)
                    DownManage.Remove(task.key);
            // A finished setup keeps SteupSuccess; otherwise the status becomes 已终止, and
            // SetupStatusChange fires on the calling thread.
            if (_status != status.SteupSuccess) Change(status.已终止);
        }

        private void Change(status value)
        {
            _status = value;
            if (SetupStatusChange != null) SetupStatusChange(this, new SetupStatusEventArgs(value));
        }

        /// <summary>
        /// Done and Error both go through Change first, so every final report also raises
        /// SetupStatusChange.
        /// </summary>
        private void Done(status value)
        {
            Change(value);
            if (SteupEvent != null) SteupEvent(this, new SetupEventArgs(value));
        }

        private void Error(status value, string msg)
        {
            Change(value);
            if (SteupErrEvent != null) SteupErrEvent(this, new SetupErrEventArgs(value, msg));
        }

        private void Run()
        {
            try
            {
                // A stage returns false after reporting its own failure; a cancel seen here
                // returns with no further report, since SetupCancel has already reported 已终止.
                if (!Down() || _cancel) return;
                // Set once before extraction and copying; Unzip reports 解压完成 only if it has ZIP
                // tasks.
                Change(status.SteupStatusInstall);
                if (!Unzip() || _cancel) return;
                if (!Copy() || _cancel) return;
                // Reached only when all three stages succeed and no cancel has been seen.
                Done(status.SteupSuccess);
            }
            catch (Exception ex)
            {
                // Any exception from a stage is logged and reported as 打开文件失败 with its message.
                FileLog.SaveLog(ex);
                Error(status.打开文件失败, ex.Message);
            }
        }

        /// <summary>
        /// 下载全部BT任务，每秒报告一次进度
        /// </summary>
        private bool Down()
        {
            // A fixed copy of the tasks, so the polling loop sees a constant Count; a
            // non-setupTaskBT entry throws on the cast.
            List<setupTaskBT> tasks = SetupTasks.BTTask.Tasks.Values.Cast<setupTaskBT>().ToList();
            // With no BT tasks, neither 下载中 nor 下载完成 is reported.
            if (tasks.Count == 0) return true;
            Change(status.下载中);
            foreach (setupTaskBT task in tasks)
            {
                P2PDownInfo info = new P2PDownInfo();
                info.URL = task.btFileUrl;
                info.LocalFile = task.LocalFile;
                info.LocalBTFile = task.btLocalFile;
                info.httpUrlFile = task.httpUrlFile;
                info.Key = task.key;
                info.Caption = task.Caption;
                // A task is added whole or not at all beside a cancel, which removes what was added.
                int added;
                lock (SetupTasks.BTTask)
                {
                    if (_cancel) return false;
                    // An earlier download under the same key is removed first, so Add registers a
                    // fresh one.
                    DownManage.Remove(task.key);
                    added = DownManage.Add(info).Result;
                }
                // Only a result of 1 counts as added; otherwise setup ends with 打开文件失败 through
                // Done, so SteupEvent fires rather than SteupErrEvent.
                if (added != 1)
                {
                    Done(status.打开文件失败);
                    return false;
                }
            }
            // Polls once a second until every item is finished or seeding, or until a cancel is
            // set.
            while (!_cancel)
            {
                double progress = 0;
                bool ended = true;
                foreach (setupTaskBT task in tasks)
                {
                    BaseDownInfo info = DownManage.GetByKey(task.key, true);
                    // A missing or errored entry fails the whole download with 網络异常 being reported
                    // as status 网络异常 and the task caption as the message.
                    if (info == null || info.state == StateType.出错)
                    {
                        Error(status.网络异常, "下载失败：" + task.Caption);
                        return false;
                    }
                    if (SetupDownItemEvent != null) SetupDownItemEvent(this, new SetupDownItemEventArgs(task.key, info.Progress, info.Rate));
                    // An equal-weight average; for example, two items at 40 and 100 give 20 + 50 =
                    // 70.
                    progress += info.Progress / tasks.Count;
                    // Seeding (供种中) counts as complete, so the loop does not wait for seeding to
                    // end.
                    ended &= info.state == StateType.下载完成 || info.state == StateType.供种中;
                }
                if (SetupProcessEvent != null) SetupProcessEvent(this, new SetupProcessEventArgs(progress));
                if (ended) break;
                Thread.Sleep(1000);
            }
            // On cancel, removing the downloads is left to SetupCancel.
            if (_cancel) return false;
            // Finished downloads are removed from DownManage before success is reported.
            foreach (setupTaskBT task in tasks)
                DownManage.Remove(task.key);
            Done(status.下载完成);
            return true;
        }

        /// <summary>
        /// 解压全部ZIP任务
        /// </summary>
        private bool Unzip()
        {
            if (SetupTasks.ZipTask.Tasks.Count == 0) return true;
            foreach (setupTaskZIP task in SetupTasks.ZipTask.Tasks.Values)
            {
                string error = null;
                // Extraction is awaited through events: completion or an error sets this event,
                // and the thread waits on it below.
                ManualResetEvent end = new ManualResetEvent(false);
                Compress compress = new Compress();
                compress.Extracting += (s, e) => { if (SetupCompressItemEvent != null) SetupCompressItemEvent(this, new SetupCompressItemEventArgs(task.key, e.PercentDone)); };
                compress.ExtractionFinished += (s, e) => end.Set();
                // The message is stored before Set, so it is already visible once WaitOne returns.
                compress.ExtractError += (s, e) => { error = e.errMsg; end.Set(); };
                if (!System.IO.Directory.Exists(task.savePath)) System.IO.Directory.CreateDirectory(task.savePath);
                compress.Extract(task.zipFile, task.savePath);
                // The setup thread blocks here until the extractor raises its finished or error
                // event.
                end.WaitOne();
                if (error != null)
                {
                    Error(status.解压失败, error);
                    return false;
                }
                // A final 100 is sent per archive, whatever percentage the extractor last
                // reported.
                if (SetupCompressItemEvent != null) SetupCompressItemEvent(this, new SetupCompressItemEventArgs(task.key, 100));
                // A cancel is checked only after a whole archive has been extracted.
                if (_cancel) return false;
            }
            Done(status.解压完成);
            return true;
        }

        /// <summary>
        /// 执行全部拷贝任务
        /// </summary>
        private bool Copy()
        {
            foreach (setupTaskCopy task in SetupTasks.CopyTask.Tasks.Values)
            {
                string error = null;
                ACopyInterface copy;
                // Android tasks copy through AndroidFileCopy with the task's ADB object, and every
                // other copy type uses WindowFileCopy.
                if (task.copyProject == setupTaskCopy.copyType.android)
                {
                    AndroidFileCopy android = new AndroidFileCopy();
                    android.ADBMain = task.adbMain;
                    copy = android;
                }
                else
                    copy = new WindowFileCopy();
                copy.isThread = false;
                copy.key = task.key;
                copy.ItemCopied += (s, e) => { if (ItemCopied != null) ItemCopied(this, e); };
                copy.ItemFileCopied += (s, e) => { if (ItemFileCopied != null) ItemFileCopied(this, e); };
                // A copy error records only a fixed message, and the event details are dropped.
                copy.CopyError += (s, e) => error = "拷贝文件失败";
                if (copy is AndroidFileCopy) ((AndroidFileCopy)copy).CopyFiles(task.source, task.target);
                else ((WindowFileCopy)copy).CopyFiles(task.source, task.target);
                // The check reads what CopyError set during the CopyFiles call; a failed copy task
                // ends setup with 打开文件失败, and later copy tasks do not run.
                if (error != null)
                {
                    Error(status.打开文件失败, error);
                    return false;
                }
                // A cancel is checked only after a whole copy task has finished.
                if (_cancel) return false;
            }
            return true;
        }
    }
}
