/*
 * Runs one HTTP download step and reports its progress. ExecSetup takes a setupTaskHttp from
 * TaskInfo.TaskParameter and registers the download with DownManage through DownStart, keyed by
 * URL. It then polls DownManage about once a second, passing suspend and resume requests on to the
 * download, copying progress into TaskProgress and collecting rate statistics. When the loop ends,
 * it reports average, maximum and minimum rates and removes the download entry. Unless the task
 * was suspended or cancelled, it raises success or error; on failure it also records detail and
 * error entries. Stop and the progress overrides read _DownloadParameter, which is set only once
 * ExecSetup runs.
 */
using System;
using System.Collections.Generic;
using GarsaVex.Down;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Update.Task.Interface;
using System.Diagnostics;
using GarsaVex.NetWork;
using GarsaVex.Control;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Model;

namespace Fenrizo.Base.Update.Task
{
    public class SetupHttpDownTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// The rate statistics are fields and are not reset in ExecSetup, so a second run on the
        /// same instance adds to the first run's sums and extremes.
        /// </summary>
        double maxRate = 0;
        double minRate = 0;
        double avgRate = 0;
        /// <summary>
        /// sunRate and sunCount sum every sample, zeros included. num counts only positive samples
        /// and throttles the periodic speed report.
        /// </summary>
        double sunRate = 0;
        int sunCount = 0;
        int num = 0;        
        setupTaskHttp item = null;
        /// <summary>
        /// Null until ExecSetup assigns it, so before that Stop does nothing and TotalLength,
        /// DoneBytes and LastTick return 0.
        /// </summary>
        private DownloadParameter _DownloadParameter = null;

        #region 覆盖

        public override Boolean ExecSetup()
        {
            Boolean iRet = true;
            // A suspended or cancelled task returns true here, so the caller sees success without
            // any download starting.
            if (this._bolSuspend || this._bolCancle)
            {
                msg = curStepName + "暂停状态则直接退出";
                Debug.WriteLine(msg);
                return iRet;
            }

            msg = "下载中!";
            this.TipText(msg);

            // The as cast yields null for any other parameter type, and the method then returns
            // true without downloading.
            item = TaskInfo.TaskParameter as setupTaskHttp;
            if (item == null)
                return iRet;

            if (item != null)
                _DownloadParameter = ((setupTaskHttp)item).HttpDownloadParameter;

            // If registration fails, DownStart has already recorded the error, and no statistics,
            // cleanup or handlers run.
            if (!DownStart())
            {
                return false;
            }
            else
            {
                // Set only on full download; when it is false the run is reported as failed.
                Boolean downloadCompleted = false;
                #region 开启下载线程 根据状态刷新进度
                Boolean isTasking = true;
                while (isTasking)
                {
                    // The URL is the key DownStart registered under, so this finds the entry added
                    // there.
                    HttpDownInfo info = (HttpDownInfo)DownManage.GetByKey(item.HttpDownloadParameter.Url, true);
                    // The exit check comes before the suspend check, so a cancel or error ends the
                    // loop even while suspended. An Error status maps to 出现错误; a cancel maps to
                    // 已经停止.
                    if (this.curSetupStatus == EnumSetupStatus.Error || this.curSetupStatus == EnumSetupStatus.Cancel || this._bolCancle)
                    {
                        if (this.curSetupStatus == EnumSetupStatus.Error)
                            this.TaskInfo.TaskHandleStatus = Fenrizo.Base.Update.Task.Interface.TaskHandleStatus.出现错误;
                        else
                            this.TaskInfo.TaskHandleStatus = Fenrizo.Base.Update.Task.Interface.TaskHandleStatus.已经停止;

                        isTasking = false;
                        if (info != null)
                        {
                            msg = "出错或取消退出下载 Key " + info.Key + " " + info.state.ToString();
                            this.TipText(msg);
                        }
                        break;
                    }

                    if (this._bolSuspend)
                    {
                        msg = "下载任务已暂停。";
                        // The Normal to Suspend transition happens once, so the pause and the
                        // status change are not repeated on later passes.
                        if (this.curSetupExecStatus == EnumSetupExecStatus.Normal)
                        {
                            this.curSetupExecStatus = EnumSetupExecStatus.Suspend;

                            if (info.state != StateType.暂停)
                            {
                                DownManage.Pause(info.Key);
                            }
                            this.TaskInfo.TaskHandleStatus = Fenrizo.Base.Update.Task.Interface.TaskHandleStatus.已经暂停;
                        }
                    }
                    else
                    {
                        // When the suspend flag clears, the state returns to Normal, and the
                        // download is resumed only if it is actually paused.
                        if (this.curSetupExecStatus == EnumSetupExecStatus.Suspend)
                        {
                            this.curSetupExecStatus = EnumSetupExecStatus.Normal;
                            if (info.state == StateType.暂停)
                            {
                                DownManage.Resume(info.Key);
                            }
                        }

                        this.TaskProgress.Speed = info.Rate;

                        msg = "下载信息 Key " + info.Key + " Progress " + info.Progress + " Rate " + info.Rate +" state "+info.state.ToString();
                        Console.WriteLine(msg);

                        this.TaskProgress.TotalLength = info.HttpDownloadParameter.TotalLength;
                        // A zero DoneBytes reading is not copied, so an early or reset zero does
                        // not overwrite progress already shown.
                        if (info.HttpDownloadParameter.DoneBytes != 0)
                            this.TaskProgress.DoneBytes = info.HttpDownloadParameter.DoneBytes; ;
                        RefreshTaskHandleInfo();

                        // Completion needs DoneBytes to equal a nonzero TotalLength. For example,
                        // 0 of 0 before the size is known does not count, while 5000 of 5000 does.
                        if (info.HttpDownloadParameter.DoneBytes == info.HttpDownloadParameter.TotalLength && info.HttpDownloadParameter.TotalLength != 0)
                        {
                            downloadCompleted = true;
                            isTasking = false;
                        }
                        else if (info.state == StateType.出错)
                        {
                            // An error state ends the loop with downloadCompleted still false,
                            // which leads to the failure path below.
                            isTasking = false;
                        }

                        #region 设置任务下载速度
                        double ft = info.Rate;
                        sunRate += ft;
                        sunCount++;

                        if (ft > 0)
                        {
                            // maxRate of 0 marks that no positive sample has been seen yet. The
                            // first positive rate seeds both extremes; zero rates never affect min
                            // or max. For rates 0, 200, 150 and 300: min 150, max 300, sunRate
                            // 650, sunCount 4.
                            if (maxRate == 0)
                            {
                                maxRate = ft;
                                minRate = ft;
                            }

                            if (ft < minRate)
                            {
                                minRate = ft;
                            }

                            if (ft > maxRate)
                            {
                                maxRate = ft;
                            }
                        }

                        if (ft > 0)
                            num++;
                        // Every 60th positive sample (about once a minute at one pass per second)
                        // reports the current rate as a string. Resetting num to 0 keeps the count
                        // small.
                        if (ft > 0 && num % 60 == 0)
                        {
                            num = 0;
                            DownSpeedReport(null, ft.ToString(), item.OrderID, null);
                        }

                        #endregion

                        //暂停1秒
                        if(!downloadCompleted || isTasking)
                            System.Threading.Thread.Sleep(1000);
                    }
                }
                #endregion

                #region 计算平均速度上报
                // Zero samples lower the average; with the rates above it is 650 / 4 = 162.5. If
                // the loop exits through the cancel or error branch before any sample, sunCount is
                // 0 and avgRate is NaN. NaN fails avgRate > 0, so nothing is reported.
                avgRate = sunRate / sunCount;
                if (maxRate>0 && minRate>0 && avgRate>0)
                {
                    DownSpeedReport(new DownSpeed()
                    {
                        AvgValue = avgRate,
                        MaxValue = maxRate,
                        MinValue = minRate
                    }, null, item.OrderID, null);
                }
                #endregion

                // The entry is removed on both success and failure, so a later run with the same
                // URL can register again.
                DownManage.Remove(item.HttpDownloadParameter.Url);

                #region 记录日志
                // Suspended or cancelled runs raise neither handler, but an incomplete one still
                // falls into the failure block below.
                if (!_bolSuspend && !_bolCancle)
                {
                    if (downloadCompleted)
                        OnSuccessHandler(this.TaskInfo);
                    else
                        OnErrorHandler(this.TaskInfo);
                }

                if (!downloadCompleted)
                {
                    ErrorDetail Detail = null;
                    // Building the detail is wrapped in a try block, so an exception there (for
                    // example from GetProgress) is logged and the error is still recorded.
                    try
                    {
                        Detail = new ErrorDetail()
                        {
                            DoneSize = this.TaskProgress.DoneBytes.ToString(),
                            FileSize = this.TaskProgress.TotalLength.ToString(),
                            Speed = this.TaskProgress.Speed.ToString(),
                            SourceURL = item.HttpDownloadParameter.Url,
                            LocalURL = item.HttpDownloadParameter.FilePath,
                            TaskKey = item.Key,
                            UpdateVersion = "",
                            State = "http下载出错",
                            Progress = TaskInfo.GetProgress().ToString()
                        };
                        AddTaskDetailReport(Detail, TaskErrorDetailBusinessEnum.下载文件, TaskErrorDetailOperationEnum.下载失败, "Http下载失败");
                    }
                    catch(Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }

                    msg = "HTTP下载失败!";
                    this.TipText(msg);

                    AddError("http下载失败", new TaskError() { ErrorEnum = TaskErrorErrorEnum.HTTP下载失败, msg = "HTTP下载失败", OperationEnum = TaskErrorOperationEnum.下载失败 });
                    return false;
                }
                else
                {
                    Debug.WriteLine(msg);
                    // bolCompleted is set only on this path, where DoneBytes reached TotalLength.
                    bolCompleted = true;

                    msg = "下载完成!";
                    this.TipText(msg);
                    return iRet;
                }
                #endregion
            }
        }

        /// <summary>
        /// 开始下载。
        /// </summary>
        public Boolean DownStart()
        {
            Boolean iRet = true;
            msg = "启动下载!";

            msg = "启动下载!";
            HttpDownInfo info = new HttpDownInfo();
            info.HttpDownloadParameter = this._DownloadParameter;
            info.URL = this._DownloadParameter.Url;
            info.LocalFile = this._DownloadParameter.FilePath;
            // The URL doubles as the key; ExecSetup's GetByKey and Remove rely on this.
            info.Key = this._DownloadParameter.Url;
            info.Name = item.Name;
            info.Caption = item.Caption;
            info.Remark = item.Remark;

            ResultInfo r = DownManage.Add(info);
            msg = "添加下载任务!";
            this.TipText(msg);
            // DownManage.Add reports success with a positive Result. Zero or negative sets the
            // error status and step messages, then records an HTTP-add failure.
            if (r.Result >0)
            {
                msg = "添加下载任务成功(" + _DownloadParameter.Url + ")";
            }
            else
            {
                msg = "添加下载任务失败(" + _DownloadParameter.Url + ")";
                this.curStepMessage = msg;
                this.curStepError = "失败原因(" + _DownloadParameter.Url + ")";
                this.TaskInfo.TaskHandleStatus = Fenrizo.Base.Update.Task.Interface.TaskHandleStatus.出现错误;
                iRet = false;
                AddError(msg, new TaskError() { ErrorEnum= TaskErrorErrorEnum.HTTP添加下载任务失败, OperationEnum = TaskErrorOperationEnum.下载失败, msg = "Http 添加下载任务失败："+ _DownloadParameter.Url });
                return iRet;
            }
            Debug.WriteLine("下载 " + msg);
            return iRet;
        }

        /// <summary>
        /// Only sets IsStop on the download parameter; the polling loop in ExecSetup exits on
        /// _bolCancle or the setup status, which are not changed here.
        /// </summary>
        public override void Stop()
        {
            if (_DownloadParameter != null)
            {
                _DownloadParameter.IsStop = true;
            }
        }

        /// <summary>
        /// 总数据量
        /// </summary>
        public override Int64 TotalLength
        {
            get
            {
                if (_DownloadParameter != null)
                {
                    return _DownloadParameter.TotalLength;
                }
                else
                {
                    return 0;
                }
            }
        }
        /// <summary>
        /// 已下载数据量
        /// </summary>
        public override Int64 DoneBytes
        {
            get
            {

                if (_DownloadParameter != null)
                {
                    return _DownloadParameter.DoneBytes;
                }
                else
                {
                    return 0;
                }
            }
        }

        public override Int64 LastTick
        {
            get
            {
                if (_DownloadParameter != null)
                {
                    // Reading LastTick has a side effect: it returns the previous baseline, then
                    // moves the baseline to the current DoneBytes. For example, with baseline 1000
                    // and DoneBytes 5000, the first read returns 1000 and the next returns 5000.
                    Int64 iLast = _DownloadParameter.LastTick;
                    _DownloadParameter.LastTick = _DownloadParameter.DoneBytes;
                    return iLast;
                }
                else
                {
                    return 0;
                }
            }
        }

        #endregion

    }
}
