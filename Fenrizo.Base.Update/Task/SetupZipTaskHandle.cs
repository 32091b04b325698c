/*
 * Runs one archive-extraction step. ExecSetup reads a setupTaskZIP from TaskInfo.TaskParameter.
 * DoZip resolves the archive path, creates the target folder, starts a Compress extraction and
 * waits in a 5-second poll until bolZipEnd is set or the handle is cancelled. The Compress
 * callbacks carry the outcome: _compress_Extracting stores percent done and applies the cancel,
 * error and pause flags, _compress_ExtractionFinished ends the wait and raises OnSuccess, and
 * _compress_ExtractError reports the failure and raises OnError. bolZipEnd and bolZipFailed are
 * reset by each DoZip call and read after the wait to decide the result.
 */
using System;

using System.IO;
using System.Diagnostics;


using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;


using System.Threading;
using Fenrizo.Base.Update.Task.Interface;
using SevenZip;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// 解压任务执行器 
    /// </summary>
    public class SetupZipTaskHandle : SetupTaskHandle
    {
       
        /// <summary>
        /// Created by DoZip. Resume and the progress callback call it without a null check, so they
        /// rely on DoZip having run.
        /// </summary>
        private Compress _compress = null;
        private setupTaskZIP item = null;

        bool bolZipEnd = false;
        /// <summary>
        /// Set on an extraction error, or on an error or cancel seen in the progress callback; it
        /// makes DoZip return false.
        /// </summary>
        bool bolZipFailed = false;
        public SetupZipTaskHandle()
        { 
            curStepName = "解压";
        }
        #region 通用执行约定
        /// <summary>
        /// 任务执行代码
        /// </summary>
        public override bool ExecSetup()
        {
            bool retVal = true;

  
            // A suspended or cancelled handle returns true without extracting and leaves
            // bolCompleted false.
            if (_bolSuspend || _bolCancle)
            {

                msg = "暂停状态或取消则直接退出";
                Debug.WriteLine(msg);

                return retVal;
            }



            msg = "解压文件中!";
            Debug.WriteLine(msg);

           
            TipText(msg);
            // Progress here is a percentage: TotalLength stays 100 and _compress_Extracting writes
            // PercentDone into DoneBytes.
            TaskProgress.TotalLength = 100;
            TaskProgress.DoneBytes = 0;
            TaskInfo.Title = TaskInfo.Title + " " + curStepName;

            msg = "检查是否存在解压任务!";
            TipText(msg);

            item = TaskInfo.TaskParameter as setupTaskZIP;
          

            Thread.Sleep(100);

            if (item == null)
                return retVal;

            // Unlike the copy step, a cancelled extraction gives false here, so bolCompleted stays
            // false.
            if (!DoZip())
                return false;
              
            bolCompleted = true;
             Debug.WriteLine(msg);
            return retVal;
        }





        /// <summary>
        /// Blocks the calling thread and polls every 5 s until an end callback sets bolZipEnd or
        /// Stop sets the cancel flag. It returns false when extraction failed or was cancelled.
        /// </summary>
        public bool DoZip()
        {
            bool retVal = true;

            msg = "解压文件!";
            TipText(msg);
             

            if (item == null)
            {
               
                return retVal;
            }

            if (_bolCancle)
            {
                return retVal;
            }

            // Both flags are reset on each call so a later DoZip on the same instance waits again.
            bolZipEnd = false;
            bolZipFailed = false;
            _compress = new Compress();
            _compress.Extracting += new EventHandler<ProgressEventArgs >(_compress_Extracting);
            _compress.ExtractionFinished += new EventHandler<EventArgs>(_compress_ExtractionFinished);
            _compress.FileExists += new EventHandler<FileOverwriteEventArgs>(_compress_FileExists);
            _compress.FileExtractionFinished += new EventHandler<FileInfoEventArgs>(_compress_FileExtractionFinished);
            _compress.FileExtractionStarted += new EventHandler<FileInfoEventArgs>(_compress_FileExtractionStarted);
            _compress.ExtractError += new EventHandler<ExtractErrorEventArgs>(_compress_ExtractError); 

            setupTaskZIP it = item;
            // When the archive is missing, the path without its last five characters is used if
            // that file exists. This changes zipFile on the shared item, so later messages and
            // reports show the shorter path.
            if (!File.Exists(it.zipFile))
            {
                if (File.Exists(it.zipFile.Substring(0, it.zipFile.Length - 5)))
                    it.zipFile=it.zipFile.Substring(0, it.zipFile.Length - 5);
            }
             

            if (!Directory.Exists(it.savePath))
                 Directory.CreateDirectory(it.savePath);
            // If Extract raises ExtractionFinished or ExtractError before returning, bolZipEnd is
            // already true and the loop is skipped.
            _compress.Extract(it.zipFile, it.savePath);

            // The end flag is checked once per 5-second sleep, so a finished extraction may be
            // seen up to 5 s late.
            while (!bolZipEnd)
            {
                if (_bolCancle)
                {
                    break;
                }
                 
                if (!bolZipEnd)
                    Thread.Sleep(5000);
             }
            if (bolZipFailed || _bolCancle)
                retVal = false;
             

            return retVal;
        }

         

        private void _compress_FileExtractionStarted(object sender, FileInfoEventArgs e)
        {
            
        }

        private void _compress_FileExtractionFinished(object sender, FileInfoEventArgs e)
        {
           
        }

        private void _compress_FileExists(object sender, FileOverwriteEventArgs e)
        {
          
        }

        private void _compress_ExtractionFinished(object sender, EventArgs e)
        {
            bolZipEnd = true;
            msg = "解压完成";
            TipText(msg);
            // Success is not raised to subscribers while suspended or cancelled.
            if (!_bolSuspend && !_bolCancle) OnSuccessHandler(TaskInfo);
        }


        private void _compress_Extracting(object sender, ProgressEventArgs e)
        {
           
            // PercentDone is stored in the byte field, matching the TotalLength of 100 set in
            // ExecSetup.
            TaskProgress.DoneBytes = e.PercentDone;
            msg = "解压中 " + item.zipFile + "  "+ e.PercentDone;
            RefreshTaskHandleInfo();


            // Error or cancel: the status becomes 出现错误 for an Error state and 已经停止 otherwise. The
            // wait is ended as failed and the extractor is disposed.
            if (curSetupStatus == EnumSetupStatus.Error || curSetupStatus == EnumSetupStatus.Cancel || _bolCancle)
            {
                msg = "出错或取消退出解压 zipFile " + item.zipFile;

                if (curSetupStatus == EnumSetupStatus.Error)
                    TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                else
                    TaskInfo.TaskHandleStatus = TaskHandleStatus.已经停止;
                 TipText(msg);

                 bolZipFailed = true;
                 bolZipEnd = true;

                _compress.Dispose(); 
                return;
            }

            // _bolCancle is tested again here, but any cancel has already returned above, so only
            // _bolSuspend reaches this branch.
            if (_bolSuspend || _bolCancle)
            {
                if (curSetupExecStatus == EnumSetupExecStatus.Normal)
                {
                    msg = "暂停";
                    TipText(msg);
                    curSetupExecStatus = EnumSetupExecStatus.Suspend;
                    _compress.Suspend();
                }
            }
            else
            {
                if (curSetupExecStatus == EnumSetupExecStatus.Suspend)
                {
                    msg = "恢复";
                    TipText(msg);
                    curSetupExecStatus = EnumSetupExecStatus.Normal;
                    _compress.Resume();
                }
            }
           
        }

        private void _compress_ExtractError(object sender, ExtractErrorEventArgs e)
        {

            msg = "解压出错 " + e.errMsg;
            TipText(msg);
            AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.解压文件失败0011, OperationEnum = TaskErrorOperationEnum.请解压文件1006, msg = "解压出错" });
            
            try
            {
                ErrorDetail errDetail = new ErrorDetail()
                {
                     DoneSize = TaskProgress.DoneBytes.ToString(),
                    FileSize = TaskProgress.TotalLength.ToString(),
                    Speed = TaskProgress.Speed.ToString(),
                    SourceURL = item.zipFile,
                    LocalURL = item.savePath,
                    TaskKey = item.Key,
                    UpdateVersion ="", 
                    State = "解压出错",
                    Progress = this.TaskInfo.GetProgress().ToString()
                };
                AddTaskDetailReport(errDetail, TaskErrorDetailBusinessEnum.更新升级2002, TaskErrorDetailOperationEnum.文件解压3003, "解压失败");
            }
            catch (Exception ex)
            {

                FileLog.SaveLog(ex);
            }

            // Marking the run as failed before ending the wait makes DoZip return false.
            bolZipFailed = true;
            bolZipEnd = true;
            TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
            
                        
            // While suspended or cancelled, the error is recorded but OnError subscribers are not
            // called.
            if (!_bolSuspend && !_bolCancle) OnErrorHandler(TaskInfo);
        }
        /// <summary>
        /// 恢复
        /// </summary>
        public override void Resume()
        {
            _bolSuspend = false;
            Debug.WriteLine("恢复");
            // The extractor is resumed here directly, not on the next progress callback.
            if (curSetupExecStatus == EnumSetupExecStatus.Suspend)
            {
                msg = "恢复";
                TipText(msg);
                curSetupExecStatus = EnumSetupExecStatus.Normal;
                _compress.Resume();
            }
        }

        #endregion 通用执行约定

        

         
    }
}
