/*
 * Holds one queued setup task: its parameter object, the status fields the runner updates, and
 * three optional callbacks. A new TaskInfo starts in 等待开始 with no handler. The task manager later
 * sets Handle, and GetProgress reads that handler's byte counters. RunBefore, Success and Error
 * pass decisions to subscribers, and each defaults to go-ahead or success when nobody has
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 任务信息：任务参数、执行状态及回调
    /// </summary>
    public class TaskInfo
    {
        public TaskInfo(setupTaskBase taskParameter)
        {
            TaskParameter = taskParameter;
            Title = taskParameter.Caption;
            TaskHandleStatus = TaskHandleStatus.等待开始;
            status = EnumSetupStatus.None;
            FilePath = new List<string>();
        }

        public setupTaskBase TaskParameter { get; private set; }
        public string Title { get; set; }
        public string Comment { get; set; }
        public DirectoryInfo SaveDirectory { get; set; }
        public TaskHandleType TaskHandleTypes { get; set; }
        public TaskHandleStatus TaskHandleStatus { get; set; }
        /// <summary>
        /// 状态通知任务设置的安装状态
        /// </summary>
        public EnumSetupStatus status { get; set; }
        public bool PartialFinished { get; set; }
        public string PartialFinishedDetail { get; set; }
        public Exception LastError { get; set; }
        public int PartCount { get; set; }
        public int CurrentPart { get; set; }
        /// <summary>
        /// 任务产生的文件
        /// </summary>
        public List<string> FilePath { get; private set; }
        /// <summary>
        /// 执行本任务的处理器
        /// </summary>
        public ITaskHandle Handle { get; internal set; }

        public event TaskRunBeforeHandler OnRunBefore;
        public event TaskRunEventHandler OnSuccess;
        public event TaskRunEventHandler OnError;

        /// <summary>
        /// 进度（百分比）
        /// </summary>
        public double GetProgress()
        {
            // Without a handler or a positive total length, progress is all or nothing: 100 once
            // the status is 执行完成, else 0.
            if (Handle == null || Handle.TotalLength <= 0) return TaskHandleStatus == TaskHandleStatus.执行完成 ? 100 : 0;
            // Capped at 100; for example, 250 done of 1000 gives 25, and 1200 of 1000 would give
            // 120, so 100 is shown.
            return Math.Min(100, Handle.DoneBytes * 100.0 / Handle.TotalLength);
        }

        internal RunBeforeEnums RunBefore()
        {
            // With no subscriber the task may run (YES); with several subscribers the multicast
            // call returns only the last one's result.
            return OnRunBefore == null ? RunBeforeEnums.YES : OnRunBefore(this);
        }

        internal bool Success(object para)
        {
            // No subscriber counts as success; with several, only the last subscriber's return
            // value decides.
            return OnSuccess == null || OnSuccess(para);
        }

        internal bool Error(object para)
        {
            return OnError == null || OnError(para);
        }
    }
}
