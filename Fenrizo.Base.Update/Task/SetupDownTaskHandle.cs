/*
 * Runs the download step of a setup task as a BT download through DownManage, then polls it about
 * once a second until it completes, fails, is cancelled or stays too slow. ExecSetup reads the
 * setupTaskBT parameter into the item field, then calls BeforeDowning, DownStart and DownRuning in
 * that order, and each of them relies on item being set. While polling, the loop mirrors the pause
 * and cancel flags onto the download, copies size and rate into TaskProgress, and collects rate
 * statistics in instance fields that nothing here resets. When BttoHttp is set, a failed BT
 * download returns true instead of false.
 */
using System;
using System.Collections.Generic;
using GarsaVex.NetWork;
using GarsaVex.Down;
using Fenrizo.Base.Update.Task.Interface;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Model;
using System.Diagnostics;

namespace Fenrizo.Base.Update.Task
{
    public class SetupDownTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// Rate statistics gathered on every poll of a running download. maxRate and minRate take
        /// only positive rates, and maxRate 0 means no positive sample yet. sunRate and sunCount
        /// also count zero rates, so for rates 0, 200, 100 max is 200, min is 100 and the average
        /// is 100.
        /// </summary>
        double maxRate = 0;
        double minRate = 0;
        double avgRate = 0;
        double sunRate = 0;
        int sunCount = 0;

        /// <summary>
        /// Counts positive-rate samples since the last interim speed report.
        /// </summary>
        int num = 0;

        /// <summary>
        /// Counts consecutive samples below item.Lowspeed; only used when BttoHttp is set.
        /// </summary>
        int rateNum = 0;

        /// <summary>
        /// Set by ExecSetup and read by every other method here; null means the task parameter is
        /// not a BT task.
        /// </summary>
        setupTaskBT item = null;

        public SetupDownTaskHandle()
            : base()
        {
            // ExecSetup appends this name to TaskInfo.Title, so each call adds it once more.
            curStepName = "下载";
        }
        public override bool ExecSetup()
        {
            bool success = true;

            // A task that is already paused or cancelled returns true without starting a download.
            if (_bolSuspend || _bolCancle)
            {
                msg = "暂停状态或取消则直接退出";
                System.Diagnostics.Debug.WriteLine(msg);
                return success;
            }
            msg = "下载中!";
            System.Diagnostics.Debug.WriteLine(msg);
            TipText(msg);
            // Progress starts on a 0..100 scale until the first poll replaces it with byte counts.
            TaskProgress.TotalLength = 100;
            TaskProgress.DoneBytes = 0;
            TaskInfo.Title = TaskInfo.Title + " " + curStepName;
            msg = "检查是否存在BT下载任务!";
            TipText(msg);
            item = TaskInfo.TaskParameter as setupTaskBT;
            System.Threading.Thread.Sleep(100);
            // A parameter that is not setupTaskBT counts as success with nothing downloaded.
            if (item == null) return success;
            if (!BeforeDowning()) return false;
            // If the add fails and BttoHttp is set, the error handler still runs but true is
            // returned.
            if (!DownStart())
            {
                if (item.BttoHttp)
                {
                    OnErrorHandler(TaskInfo);
                    return true;
                }
                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.DownloadFileFailed, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.Download, msg = "添加BT下载任务出错" });
                return false;
            }
            try
            {
                // An exception from the polling loop fires the error handler; the return value
                // then depends only on BttoHttp.
                return DownRuning(success);
            }
            catch (Exception ex)
            {
                OnErrorHandler(TaskInfo);
                if (item.BttoHttp)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        private bool DownRuning(bool success)
        {
            bool bolBTDown = false;
            bool bolDowning = true;
            while (bolDowning)
            {
                P2PDownInfo BTDown = DownManage.GetByKey(item.Key, true) as P2PDownInfo;
                // The download is looked up by key on every pass, so a removed entry (null) ends
                // the loop as stopped.
                if (curSetupStatus == EnumSetupStatus.Error || curSetupStatus == EnumSetupStatus.Cancel || _bolCancle || BTDown == null)
                {
                    if (curSetupStatus == EnumSetupStatus.Error)
                        TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                    else
                        TaskInfo.TaskHandleStatus = TaskHandleStatus.已经停止;
                    bolDowning = false;
                    if (BTDown != null)
                    {
                        msg = "出错或取消退出下载 Key " + BTDown.Key + " " + BTDown.state;
                        TipText(msg);
                    }
                    // Cancel sets bolBTDown so that after the loop it takes the completed branch;
                    // the success and error handlers are skipped because _bolCancle is set.
                    if (curSetupStatus == EnumSetupStatus.Cancel || _bolCancle)
                    {
                        bolBTDown = true;//取消返回 true
                    }
                    break;
                }

                // Pause is sent only on the Normal to Suspend transition, then the loop sleeps one
                // second per pass until resumed or cancelled.
                if (_bolSuspend)
                {
                    msg = "下载任务已暂停。";
                    if (curSetupExecStatus == EnumSetupExecStatus.Normal)
                    {
                        curSetupExecStatus = EnumSetupExecStatus.Suspend;
                        if (!(BTDown.state == StateType.暂停))
                        {
                            DownManage.Pause(BTDown.Key);
                        }
                        TaskInfo.TaskHandleStatus = TaskHandleStatus.已经暂停;
                    }
                    // Cancelling while paused returns at once, skipping the Remove, the speed
                    // report and the handlers that follow the loop.
                    if (_bolCancle)
                    {
                        msg = curStepName + "取消状态则直接退出";
                        System.Diagnostics.Debug.WriteLine(msg);
                        return success;
                    }
                    System.Threading.Thread.Sleep(1000);
                }
                else
                {
                    // Leaving suspend resumes the download only if it is still in the paused
                    // state.
                    if (curSetupExecStatus == EnumSetupExecStatus.Suspend)
                    {
                        curSetupExecStatus = EnumSetupExecStatus.Normal;
                        if (BTDown.state == StateType.暂停)
                        {
                            DownManage.Resume(BTDown.Key);
                        }
                    }
                    TaskProgress.Speed = BTDown.Rate;
                    msg = "下载信息 Key " + BTDown.Key + " Progress " + BTDown.Progress + " Rate " + BTDown.Rate + " state " + BTDown.state;
                    Console.WriteLine(msg);
                    TaskProgress.TotalLength = (long)BTDown.FileSize;
                    // A zero downloaded size keeps the previous DoneBytes instead of resetting
                    // progress to zero.
                    if (BTDown.DownFileSize != 0)
                    {
                        TaskProgress.DoneBytes = (long)BTDown.DownFileSize;
                    }
                    RefreshTaskHandleInfo();
                    // Success needs both Progress 100 and a completed or seeding state; the error
                    // state ends the loop with bolBTDown still false.
                    if (BTDown.Progress == 100 && (BTDown.state == StateType.下载完成 || BTDown.state == StateType.供种中))
                    {
                        bolBTDown = true;
                        bolDowning = false;
                    }
                    else if (BTDown.state == StateType.出错)
                    {
                        bolDowning = false;
                    }
                    double curentRate = BTDown.Rate;
                    sunRate += curentRate;
                    sunCount++;
                    if (curentRate > 0)//处理最大速度 最小速度，平均速度
                    {
                        if (maxRate == 0)
                        {
                            maxRate = curentRate;
                            minRate = curentRate;
                        }
                        if (curentRate < minRate)
                            minRate = curentRate;
                        if (curentRate > maxRate)
                            maxRate = curentRate;
                    }
                    if (curentRate > 0)
                        num++;
                    // num is checked after its increment and reset at 60, so an interim report
                    // goes out every 60 positive samples, about a minute at one poll per second.
                    if (curentRate > 0 && num % 60 == 0)
                    {
                        num = 0;
                        DownSpeedReport(null, curentRate.ToString(), item.OrderID);
                    }

                    // Any sample at or above Lowspeed resets the count. With Lowspeedtime 2, the
                    // loop ends after 121 consecutive slow samples, about two minutes, and the
                    // failure branch then returns true.
                    if (item.BttoHttp)
                    {
                        //低于 item.Lowspeed 持续一段时间则切换下载
                        if (curentRate < item.Lowspeed)
                        {
                            rateNum++;
                        }
                        else
                        {
                            rateNum = 0;
                        }
                        if (rateNum > item.Lowspeedtime * 60)
                        {
                            bolDowning = false;
                        }
                    }

                    // The sleep is skipped only on the pass that finished successfully.
                    if (bolBTDown == false || bolDowning == true)
                        System.Threading.Thread.Sleep(1000);
                }
            }

            // The average spans every sample, stalls included.
            avgRate = sunRate / (double)sunCount;

            // The summary report is sent only when at least one positive rate was seen.
            if (maxRate > 0 && minRate > 0 && avgRate > 0)//避免出现最大速度，最小速度，平均速度全部是空的上报数据
            {
                DownSpeedReport(new DownSpeed() { AvgValue = avgRate, MaxValue = maxRate, MinValue = minRate }, null, item.OrderID);
            }

            // The download entry is removed whatever the outcome.
            DownManage.Remove(item.Key);
            // Handlers run only when the task is neither paused nor cancelled.
            if (!_bolSuspend && !_bolCancle)
            {
                if (bolBTDown)
                    OnSuccessHandler(TaskInfo);
                else
                    OnErrorHandler(TaskInfo);
            }
            if (bolBTDown == false)
            {
                // Building or sending the failure detail must not hide the failure result, so
                // exceptions are only logged.
                try
                {
                    ErrorDetail _ErrorDetail = new ErrorDetail()
                    {
                        DoneSize = TaskProgress.DoneBytes.ToString(),
                        FileSize = TaskProgress.TotalLength.ToString(),
                        Speed = TaskProgress.Speed.ToString(),
                        SourceURL = item.btFileUrl,
                        LocalURL = item.LocalFile,
                        TaskKey = item.Key,
                        UpdateVersion = "",
                        State = "下载错误",
                        Progress = TaskInfo.GetProgress().ToString()
                    };
                    AddTaskDetailReport(_ErrorDetail, FileOperation.Enums.TaskErrorDetailBusinessEnum.Download, FileOperation.Enums.TaskErrorDetailOperationEnum.Download, "下载失败");
                }
                catch (Exception ex) { Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex); }
                if (item.BttoHttp)
                {
                    msg = "BT下载失败，转为Http下载！";
                    TipText(msg);
                    return true;
                }
                else
                {
                    msg = "下载失败！";
                    TipText(msg);
                    return false;
                }
            }
            else
            {
                // Reached on completion and on cancel; both return the success argument and set
                // bolCompleted.
                System.Diagnostics.Debug.WriteLine(msg);
                bolCompleted = true;
                return success;
            }
        }
        /// <summary>
        /// Subscribes to the end event on every call, so each ExecSetup that gets here adds another
        /// subscription.
        /// </summary>
        public bool BeforeDowning()
        {
            bool success = true;
            msg = "下载前预处理!";
            DownManage.OnDownloadEnded += new EventDownloadEnded(DownManage_OnDownloadEnded);
            return success;
        }
        /// <summary>
        /// Builds a P2PDownInfo from item and registers it under item.Key; returns false and marks
        /// the task as errored if the add fails.
        /// </summary>
        public bool DownStart()
        {
            bool success = true;
            msg = "启动下载!";
            msg = "启动下载!";
            P2PDownInfo BTDown = new P2PDownInfo();
            BTDown.URL = item.btFileUrl;
            BTDown.LocalFile = item.LocalFile;
            BTDown.LocalBTFile = item.btLocalFile;
            BTDown.httpUrlFile = item.httpUrlFile;
            BTDown.Key = item.Key;
            BTDown.Name = item.Name;
            BTDown.Caption = item.Caption;
            BTDown.Remark = item.Remark;
            // Any existing entry with the same key is removed first, so Add registers a new
            // download.
            GarsaVex.Down.DownManage.Remove(item.Key);
            ResultInfo result = DownManage.Add(BTDown);
            msg = "添加下载任务!";
            TipText(msg);
            // A positive Result means the download was added.
            if (result.Result > 0)
            {
                msg = "添加下载任务成功(" + item.btFileUrl + ")";
                FileOperation.Util.FileLog.WriteLog("DownTask", msg);
            }
            else
            {
                msg = "添加下载任务失败(" + item.btFileUrl + ")";
                curStepMessage = msg;
                curStepError = "失败原因(" + item.btFileUrl + ")";
                TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                success = false;
                FileOperation.Util.FileLog.WriteLog("DownTask", msg);
                return success;
            }
            // Re-reads the entry that DownManage stores under the key to see its current state;
            // the state only changes the message.
            BTDown = (P2PDownInfo)DownManage.Downloads[BTDown.Key];
            if (BTDown.state == StateType.下载完成 || BTDown.state == StateType.供种中)
            {
                msg = "下载完成(" + item.btFileUrl + ")";
            }
            else
            {
                msg = "下载中(" + item.btFileUrl + ")" + BTDown.Progress;
            }
            System.Diagnostics.Debug.WriteLine("下载 " + msg);
            return success;
        }

        /// <summary>
        /// Only builds a local message string from the ended download.
        /// </summary>
        private void DownManage_OnDownloadEnded(BaseDownInfo item)
        {
            string info = "完成下载 key:" + item.Key + "\r\nfile:" + item.LocalFile;
        }
    }
}
