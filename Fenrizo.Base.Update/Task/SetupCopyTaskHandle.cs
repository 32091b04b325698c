/*
 * Runs one file-copy step of an update. ExecSetup reads a setupTaskCopy from
 * TaskInfo.TaskParameter. DoCopy then gives its source, target, SN, Ver and Key to a
 * WindowFileCopy and waits in a 5-second polling loop until bolCopyEnd is set or the handle is
 * cancelled. The copier's callbacks carry the rest: fw_ItemCopied updates TaskProgress and a
 * per-second speed and applies the cancel, error and pause flags to the copier; fw_CopyComplete
 * ends the wait and raises OnSuccess; fw_CopyError saves the completed-file list, reports the
 * failure and raises OnError. Stop, Pause and Resume share curSetupExecStatus, _bolSuspend and
 * _bolCancle with those callbacks.
 */
using System;
using System.Collections.Generic;

using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;




 
using System.Diagnostics;
using System.Threading;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{  
    /// <summary>
    /// 文件拷贝执行器
    /// </summary>
    public class SetupCopyTaskHandle : SetupTaskHandle
    {
        
        /// <summary>
        /// Filled only by fw_CopyError, which appends the list read back for this SN and Ver and
        /// then the copier's own list, and saves the combined list.
        /// </summary>
        public List<string> _FileCopyComplete = new List<string>();
        /// <summary>
        /// Created by DoCopy and set to null by Stop; Stop and Resume null-check it, while Pause
        /// and the pause branch of fw_ItemCopied call it directly.
        /// </summary>
        WindowFileCopy fw = null;
        /// <summary>
        /// Null when TaskParameter is not a setupTaskCopy; in that case ExecSetup and DoCopy return
        /// true without copying.
        /// </summary>
        setupTaskCopy item = null;

        /// <summary>
        /// Set true by fw_CopyComplete or fw_CopyError to end DoCopy's wait; nothing in this class
        /// sets it back to false.
        /// </summary>
        bool bolCopyEnd = false;
        public SetupCopyTaskHandle()
        {
          
            // The base constructor has already reset the flags and states; only the step name used
            // in titles and tips is set here.
            curStepName = "拷贝";
        } 

        #region 通用执行约定

        /// <summary>
        /// 任务执行代码
        /// </summary>
        public override bool ExecSetup()
        {
            bool retVal = true;

           

            // A suspended or cancelled handle returns true without copying and leaves bolCompleted
            // false.
            if (_bolSuspend || _bolCancle)
            {

                msg = "暂停状态或取消则直接退出";
                Debug.WriteLine(msg);

                return retVal;
            }

            msg = "文件拷贝中!";
            Debug.WriteLine(msg);

          
            msg = "检查是否存在拷贝任务!";
            TipText(msg);
            
            // Progress reads 0 of 100 until the first fw_ItemCopied replaces both values with byte
            // counts.
            TaskProgress.TotalLength = 100;
            TaskProgress.DoneBytes = 0;
            // Each ExecSetup call appends the step name to the title again.
            TaskInfo.Title = TaskInfo.Title + " " + curStepName;
           
             item = TaskInfo.TaskParameter as setupTaskCopy;

            if (item == null)
                return retVal;

            // Only an 出现错误 status makes DoCopy return false, so a cancelled copy still reaches
            // bolCompleted = true.
            if (!DoCopy())
                return false;
          
            bolCompleted = true;
            Debug.WriteLine(msg);
            return retVal;
        }
        /// <summary>
        /// Elapsed copy time, in seconds, at which the current one-second speed window began.
        /// </summary>
        double UpTotalSeconds = 0;   //上一次拷贝时间
        /// <summary>
        /// Bytes summed in the current window; published as TaskProgress.Speed when the window
        /// closes.
        /// </summary>
        long secondsCopySize = 0;   //一秒之内拷贝的数据量

        /// <summary>
        /// Runs the copier on this thread's call (isThread false), then polls every 5 s for the end
        /// or a cancel. It returns false when the copier reported a copy error.
        /// </summary>
        public bool DoCopy()
        {
            bool retVal = true;
            
            msg = "执行文件拷贝!";
            TipText(msg);
            
            if (item == null)
            {

                return retVal;
            }

            if (_bolCancle)
            {
                return retVal;
            }


            // A new copier is made on each call, and all handlers are attached before CopyFiles
            // starts.
            fw = new WindowFileCopy();
            fw.ItemCopied += new ItemCopiedEventHandler(fw_ItemCopied);
            fw.ItemFileCopied += new ItemCopiedEventHandler(fw_ItemFileCopied);
            fw.ItemIndexed += new ItemIndexedEventHandler(fw_ItemIndexed);
            fw.IndexComplete += new IndexCompleteEventHandler(fw_IndexComplete);
            fw.CopyComplete += new CopyCompleteEventHandler(fw_CopyComplete);
            fw.CopyError += new CopyErrorEventHandler(fw_CopyError);

            fw.isThread = false;
            fw.SN = item.SN;
            fw.Ver = item.Ver;
            fw.key = item.Key;
            // If CopyFiles has already raised CopyComplete or CopyError before returning,
            // bolCopyEnd is true and the loop below is skipped.
            fw.CopyFiles(item.source, item.target);
            

            // The end flag and cancel flag are checked once per 5-second sleep, so the end of a
            // copy may be seen up to 5 s late.
            while (!bolCopyEnd )
            {
                if (_bolCancle)
                {
                    break;
                }
                if (!bolCopyEnd)
                    Thread.Sleep(5000);
             }
            // This status is set by fw_CopyError or by the error branch of fw_ItemCopied; a plain
            // cancel leaves retVal true.
            if (TaskInfo.TaskHandleStatus == TaskHandleStatus.出现错误)
                retVal = false;
             

            return retVal;
        }

        void fw_CopyError(object sender, CopyErrorEventArgs e)
        {
            // The completed-file list is merged and saved only when both SN and Ver are non-empty.
            if (!string.IsNullOrEmpty(item.SN) && (!string.IsNullOrEmpty(item.Ver)))
     
            {
                List<string> fileCopyComplete = CommonUtil.ReadUpateCompleteXML(item.SN, item.Ver);
                if (fileCopyComplete != null && fileCopyComplete.Count > 0)
                {
                    _FileCopyComplete.AddRange(fileCopyComplete);
                }
                if (fw._FileCopyComplete != null && fw._FileCopyComplete.Count > 0)
                {
                    //刷新CompleteXML
                    _FileCopyComplete.AddRange(fw._FileCopyComplete);

                }

                CommonUtil.SaveUpateCompleteToXML(_FileCopyComplete, item.SN, item.Ver);
            }


             
            msg = e.Message;
           
            // AddError marks TaskInfo as partly finished and sends the error with these
            // copy-failure codes.
            AddError(msg, new TaskError(){ ErrorEnum = TaskErrorErrorEnum.拷贝文件失败0002, OperationEnum = TaskErrorOperationEnum.请拷贝文件1007, msg = "拷贝出错" });
            
            // Any exception while the detail report is built or sent is logged, and the flag and
            // status steps below still run.
            try
            {
                ErrorDetail errDetail = new ErrorDetail()
                {
                    
                    DoneSize = TaskProgress.DoneBytes.ToString(),
                    FileSize = TaskProgress.TotalLength.ToString(),
                    Speed = TaskProgress.Speed.ToString(),
                    SourceURL = item.source,
                    LocalURL = item.target,
                    TaskKey = item.Key,
                    UpdateVersion ="", 
                    State = "拷贝错误",
                    Progress = this.TaskInfo.GetProgress().ToString()
                };
                AddTaskDetailReport(errDetail, TaskErrorDetailBusinessEnum.更新升级2002, TaskErrorDetailOperationEnum.文件拷贝3002, "拷贝失败");
            }
            catch (Exception ex)
            {

                FileLog.SaveLog(ex);
            }

            bolCopyEnd = true;
            TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
            
            
            // While suspended or cancelled, the error is recorded and the wait ended, but OnError
            // subscribers are not called.
            if (!_bolSuspend && !_bolCancle) OnErrorHandler(TaskInfo);
        }

        void fw_CopyComplete(object sender, CopyCompleteEventArgs e)
        {
            msg = " 拷贝完成 " +e.key;
            TipText(msg);
            bolCopyEnd = true;
             
            // Like the error path, success is not raised to subscribers while suspended or
            // cancelled.
            if (!_bolSuspend && !_bolCancle) OnSuccessHandler(TaskInfo);
        }

        void fw_IndexComplete(object sender, IndexCompleteEventArgs e)
        {
            
        }

        void fw_ItemIndexed(object sender, ItemIndexedEventArgs e)
        {
           
        }

        void fw_ItemFileCopied(object sender, ItemCopiedEventArgs e)
        {
             
        }

        void fw_ItemCopied(object sender, ItemCopiedEventArgs e)
        {
            // A zero byte count marks a fresh window, so its start is taken from this callback's
            // elapsed time.
            if (secondsCopySize == 0) UpTotalSeconds = e.ConsumptionTime.TotalSeconds;
            // Elapsed time is rounded to whole seconds before the window start is subtracted.
            // Example: start 3.2 s, a callback at 4.3 s gives 4 − 3.2 = 0.8 (still inside the
            // window), and one at 4.6 s gives 5 − 3.2 = 1.8.
            double Interval = Convert.ToInt32(e.ConsumptionTime.TotalSeconds) - UpTotalSeconds;
            //计算速度
            if (Interval >= 1)
            {
                // Only a gap from 1 s up to under 2 s publishes Speed, using the bytes of the
                // closed window without this callback's chunk. A longer gap just restarts the
                // window.
                if (Interval < 2)
                {
                    TaskProgress.DoneBytes = e.CopyFizeSize;
                    TaskProgress.TotalLength = e.TotlalFileSize;
                    TaskProgress.Speed = secondsCopySize;
                }
                UpTotalSeconds = e.ConsumptionTime.TotalSeconds;
                // After this reset, the zero check above restarts the window at the next
                // callback's time.
                secondsCopySize = 0;
            }
            else
            {
                secondsCopySize += e.CurrentCopyFileSize;
            }

            // These run on every callback, so the progress shown in the window branch is rewritten
            // with the same values.
            TaskProgress.TotalLength = e.TotlalFileSize;
            TaskProgress.DoneBytes = e.CopyFizeSize;
            
            RefreshTaskHandleInfo();

             
            msg = e.Destination + " 文件 " + e.CopyFizeSize;
            Console.WriteLine(msg);
            // Error or cancel: the status becomes 出现错误 for an Error state and 已经停止 otherwise, and
            // the copier is stopped.
            if (curSetupStatus == EnumSetupStatus.Error  ||curSetupStatus == EnumSetupStatus.Cancel || _bolCancle)
            {
                    string msg2 = "出错或取消退出拷贝 来源 " + e.Source + " 目标 " + e.Destination;

                    if (curSetupStatus == EnumSetupStatus.Error)
                        TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                    else
                        TaskInfo.TaskHandleStatus = TaskHandleStatus.已经停止;
                   TipText(msg2);
                  

                    // fw is copied to a local and null-checked because Stop on this handle sets fw
                    // to null.
                    WindowFileCopy copier = fw;
                    if (copier != null)
                        copier.Stop();
                    return;
                }
            

            // The base Suspend only sets _bolSuspend; the next progress callback moves Normal to
            // Suspend and suspends the copier. When the flag is clear, a Suspend state is resumed
            // here.
            if (_bolSuspend)
            {
                if (curSetupExecStatus == EnumSetupExecStatus.Normal)
                {
                    curSetupExecStatus = EnumSetupExecStatus.Suspend;
                     fw.Suspend();
                     TaskInfo.TaskHandleStatus = TaskHandleStatus.已经暂停;
                     

                }
            }
            else
            {
                if (curSetupExecStatus == EnumSetupExecStatus.Suspend)
                {
                    curSetupExecStatus = EnumSetupExecStatus.Normal;
                    fw.Resume();
                }

            }
            
        }

         

        /// <summary>
        /// 停止
        /// </summary>
        public override void Stop()
        {
            // Only a copier in the Normal state is stopped. In either state _bolCancle is set and
            // fw cleared, which ends DoCopy's wait at its next poll.
            if (curSetupExecStatus == EnumSetupExecStatus.Normal)
            {
               
                curSetupExecStatus = EnumSetupExecStatus.Suspend;
                if (fw != null)
                    fw.Stop();
            }
            _bolCancle = true;
            
            fw = null;
        }

          
        /// <summary>
        /// 暂停
        /// </summary>
        public void Pause()
        {

            Debug.WriteLine("暂停");
            // This suspends the copier without setting _bolSuspend, so the next fw_ItemCopied sees
            // the flag clear while the state is Suspend and resumes the copier.
            if (curSetupExecStatus == EnumSetupExecStatus.Normal)
            {

                curSetupExecStatus = EnumSetupExecStatus.Suspend;
                fw.Suspend();  //暂停
            }
        }
        /// <summary>
        /// 恢复
        /// </summary>
        public override void Resume()
        {
            // The copier is resumed directly here, not left to the next progress callback as with
            // the flag alone.
            _bolSuspend = false;
            Debug.WriteLine("恢复");
            if (curSetupExecStatus == EnumSetupExecStatus.Suspend)
            {
                 curSetupExecStatus = EnumSetupExecStatus.Normal;
                if (fw != null)
                    fw.Resume();
            }
        }

        #endregion 通用执行约定
    }

}
