/*
 * Downloads a batch of files over BT for an update task and reports progress, speed and outcome.
 * DownStart calls Handle1406, which fetches a zip of .torrent files, unpacks it and picks which
 * torrents to use; each chosen torrent is then registered with DownManage, and its key is recorded
 * in successList. DownRuning then polls those keys about once a second until all are finished, one
 * fails, the task is cancelled, or speed stays too low. It handles pause and resume along the way
 * and finally removes every download. When item.bttoHttp is set, a failed BT download still
 * returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GarsaVex.Down;
using Fenrizo.Base.SeviceProxy;
using System.IO;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Update.Task.Interface;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;
using GarsaVex.NetWork;

namespace Fenrizo.Base.Update.Task
{
    public class SetupBatchDownTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// Per-second batch speed statistics. Min and max only track positive samples; sunRate and
        /// sunCount add up every sample, including zero ones.
        /// </summary>
        private double maxRate = 0;
        private double minRate = 0;
        private double avgRate = 0;
        private double sunRate = 0;
        private int sunCount = 0;

        /// <summary>
        /// num counts polling passes with a positive speed, for the periodic speed report; rateNum
        /// counts consecutive passes below item.Lowspeed.
        /// </summary>
        int num = 0;
        int rateNum = 0;

        setupTaskBatchDown item = null;

        /// <summary>
        /// Keys (torrent file paths) of the downloads added by DownStart; pause, resume, removal
        /// and progress polling all work through this list.
        /// </summary>
        List<String> successList = new List<string>();
        public SetupBatchDownTaskHandle()
        {
            curStepName = "下载";
        }

        public override bool ExecSetup()
        {
            bool result = true;

            // A suspended or cancelled task skips the step and reports success.
            if (_bolSuspend || _bolCancle)
            {
                msg = "暂停状态或取消则直接退出";
                System.Diagnostics.Debug.WriteLine(msg);
                return result;
            }

            msg = "下载中!";
            System.Diagnostics.Debug.WriteLine(msg);
            TipText(msg);
            // Placeholder 0/100 progress until DownRuning replaces it with real byte totals.
            TaskProgress.TotalLength = 100;
            TaskProgress.DoneBytes = 0;

            this.TaskInfo.Title = this.TaskInfo.Title + " " + curStepName;

            msg = "检查是否存在BT下载任务!";
            TipText(msg);
            item = TaskInfo.TaskParameter as setupTaskBatchDown;
            Thread.Sleep(100);
            if (item == null)
            {
                return result;
            }

            if (BeforeDowning() == false)
            {
                return false;
            }

            // With bttoHttp set, a failed start is reported through OnErrorHandler but still
            // returns true, the same as the BT-failure path at the end of DownRuning.
            if (DownStart() == false)
            {
                if (item.bttoHttp)
                {
                    OnErrorHandler(TaskInfo);
                    return true;
                }
                else
                {
                    AddError("批量下载", new TaskError()
                    {
                        ErrorEnum = TaskErrorErrorEnum.获取本次要下载的文件信息失败,
                        OperationEnum = TaskErrorOperationEnum.启动下载,
                        msg = msg
                    });
                    return false;
                }
            }

            // An exception while polling is treated like a failed download: the error handler
            // runs, and the result again depends on bttoHttp.
            try
            {
                return DownRuning(result);
            }
            catch (System.Exception)
            {
                OnErrorHandler(TaskInfo);
                if (item.bttoHttp)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Loops until bolno is cleared or a cancel during suspension returns early. Each normal
        /// pass sleeps about one second, so counts of passes act as counts of seconds. The loop can
        /// only end after at least one normal pass has incremented sunCount, so the average below
        /// never divides by zero.
        /// </summary>
        private bool DownRuning(bool success)
        {
            bool bolno = true;
            while (bolno)
            {
                if (_bolSuspend)
                {
                    if (_bolCancle)
                    {
                        this.msg = this.curStepName + "取消状态则直接退出";
                        System.Diagnostics.Debug.WriteLine(this.msg);
                        return success;
                    }

                    this.msg = "下载任务已暂停。";
                    // The Normal-to-Suspend transition pauses every download only once; later
                    // suspended passes just wait.
                    if (this.curSetupExecStatus == EnumSetupExecStatus.Normal)
                    {
                        this.curSetupExecStatus = EnumSetupExecStatus.Suspend;
                        BatchDownOper(0);
                        this.TaskInfo.TaskHandleStatus = TaskHandleStatus.已经暂停;
                    }

                    Thread.Sleep(1000);
                }
                else
                {
                    // Leaving suspension resumes every download once, before polling starts again.
                    if (this.curSetupExecStatus == EnumSetupExecStatus.Suspend)
                    {
                        this.curSetupExecStatus = EnumSetupExecStatus.Normal;
                        BatchDownOper(1);
                    }

                    // success is recomputed on every pass, so it reflects only the latest poll.
                    int successNum = 0;
                    success = true;
                    Int64 totalLength = 0;
                    Int64 downLength = 0;
                    double avgSpeed = 0;
                    foreach (string successKey in successList)
                    {
                        P2PDownInfo downInfo = (P2PDownInfo)DownManage.GetByKey(successKey, true);
                        // A missing download record, an error or cancel status, or the cancel flag
                        // stops polling. A cancel forces success to true, and the handle status is
                        // set to error or stopped.
                        if (this.curSetupStatus == EnumSetupStatus.Error || this.curSetupStatus == EnumSetupStatus.Cancel || _bolCancle || downInfo == null)
                        {
                            if (this.curSetupStatus == EnumSetupStatus.Error)
                                this.TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                            else
                                this.TaskInfo.TaskHandleStatus = TaskHandleStatus.已经停止;

                            bolno = false;
                            if (downInfo != null)
                            {
                                this.msg = "出错或取消退出下载 Key " + downInfo.Key + " " + downInfo.state.ToString();
                                TipText(msg);
                            }

                            if (this.curSetupStatus == EnumSetupStatus.Cancel || _bolCancle)
                                success = true;

                            break;
                        }

                        this.msg = "下载信息 Key " + downInfo.Key + " Progress " + downInfo.Progress + " Rate " + downInfo.Rate + " state " + downInfo.state.ToString();
                        Console.WriteLine(msg);
                        downLength = downLength + (long)downInfo.DownFileSize;
                        totalLength = totalLength + (long)downInfo.FileSize;

                        avgSpeed = avgSpeed + downInfo.Rate;

                        this.RefreshTaskHandleInfo();

                        // A download counts as finished only at 100% progress and in the completed
                        // or seeding state.
                        if (downInfo.Progress == 100 && (downInfo.state == StateType.下载完成 || downInfo.state == StateType.供种中))
                        {
                            successNum++;
                        }
                        else if (downInfo.state == StateType.出错)
                        {
                            success = false;
                            bolno = false;
                        }
                    }

                    TaskProgress.TotalLength = totalLength;
                    // All keys finished means success, regardless of any earlier pass.
                    if (successNum == successList.Count)
                    {
                        bolno = false;
                        success = true;
                    }

                    TaskProgress.DoneBytes = downLength;
                    TaskProgress.Speed = avgSpeed;
                    Console.WriteLine("TotalLength " + totalLength + "DoneBytes " + downLength);

                    //速率报告
                    double rate = avgSpeed;
                    sunRate = sunRate + rate;
                    sunCount++;
                    // The first positive sample sets both min and max, so a zero speed never
                    // becomes the minimum.
                    if (rate > 0)
                    {
                        if (maxRate == 0)
                        {
                            maxRate = rate;
                            minRate = rate;
                        }
                        if (rate < minRate)
                        {
                            minRate = rate;
                        }
                        if (rate > maxRate)
                        {
                            maxRate = rate;
                        }
                    }

                    if (avgSpeed > 0)
                        num++;

                    // Sends an interim speed report after every 60 passes with positive speed,
                    // roughly once a minute while data flows.
                    if (avgSpeed > 0 && num % 60 == 0)
                    {
                        num = 0;
                        DownSpeedReport(null, avgSpeed.ToString(), item.OrderID, null);
                    }

                    //处理低速问题
                    if (item.bttoHttp)
                    {
                        if (avgSpeed < item.Lowspeed)
                        {
                            rateNum++;
                        }
                        else
                        {
                            rateNum = 0;
                        }

                        if (rateNum > item.Lowspeedtime * 60)
                        {
                            bolno = false;
                        }
                    }
                    //处理低速问题

                    if ((!success || bolno))//有错或未下载完继续下载
                        Thread.Sleep(1000);
                }
            }

            // The average includes zero-speed passes. For samples 0, 200 and 100, avg = 300/3 =
            // 100, max = 200 and min = 100.
            avgRate = sunRate / sunCount;

            // The final summary is sent only when all three values are positive.
            if (maxRate > 0 && minRate > 0 && avgRate > 0)
            {
                DownSpeedReport(new DownSpeed()
                {
                    AvgValue = avgRate,
                    MaxValue = maxRate,
                    MinValue = minRate
                }, null, item.OrderID, null);
            }

            // Every download in the batch is removed, whatever the outcome.
            BatchDownOper(2);
            // Success and error handlers run only when the step was not suspended or cancelled.
            if (!_bolSuspend && !_bolCancle)
            {
                if (success)
                    OnSuccessHandler(TaskInfo);
                else
                    OnErrorHandler(TaskInfo);
            }

            if (!success)
            {
                // A failure sends a detail report; any exception while building or sending it is
                // logged and ignored.
                try
                {
                    ErrorDetail ed = new ErrorDetail()
                    {
                        DoneSize = TaskProgress.DoneBytes.ToString(),
                        FileSize = TaskProgress.TotalLength.ToString(),
                        Speed = TaskProgress.Speed.ToString(),
                        SourceURL = item.FilePath,
                        LocalURL = item.DownSavePath,
                        TaskKey = item.Key,
                        UpdateVersion = "",
                        State = "批量下载错误",
                        Progress = TaskInfo.GetProgress().ToString()
                    };
                    AddTaskDetailReport(ed, TaskErrorDetailBusinessEnum.更新升级操作, TaskErrorDetailOperationEnum.设置下载任务参数, "批量下载失败");
                }
                catch (System.Exception e)
                {
                    FileLog.SaveLog(e);
                }
                if (item.bttoHttp)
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
                System.Diagnostics.Debug.WriteLine(msg);
                bolCompleted = true;
                return success;
            }
        }

        /// <summary>
        /// Subscribes DownManage_OnDownloadEnded to the download-ended event before downloads are
        /// added.
        /// </summary>
        public bool BeforeDowning()
        {
            bool result = true;
            this.msg = "下载前预处理!";

            DownManage.OnDownloadEnded += new EventDownloadEnded(DownManage_OnDownloadEnded);
            return result;
        }

        /// <summary>
        /// Each entry from Handle1406 holds [0,0] the torrent path, [1,0] the target file name and
        /// [2,0] an md5 (null in all-download mode). If any add fails, the downloads already added
        /// are removed, TaskInfo.FilePath is cleared, and the step reports failure.
        /// </summary>
        public bool DownStart()
        {

            bool result = true;
            this.msg = "启动下载!";

            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "开始解析zip下载地址：" + item.FilePath);
            List<string[,]> list = null;
            try
            {
                list = Handle1406(item.FilePath, item.ConfigID, item.FileMd5, ref msg, item.IsAllDown, item.DownSavePath, item.VerCode);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            // A null or empty list means Handle1406 failed; msg then holds its reason.
            if (list == null || list.Count == 0)
            {
                curStepError = "失败原因(" + msg + ")";
                curStepMessage = msg;
                result = false;
                return result;
            }

            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "zip下载地址解析成功");

            Fenrizo.Base.FileOperation.Util.FileLog.ReqVarUpdate(item.VerCode, "\r\n本版本所需文件列表", false);
            foreach (string[,] s in list)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.ReqVarUpdate(item.VerCode, s[1, 0], false);
            }

            for (int i = 0; i < list.Count; i++)
            {
                string sourceAddress = list[i][0, 0];
                string fileName = list[i][1, 0];
                string md5 = list[i][2, 0];
                P2PDownInfo info = new P2PDownInfo();
                info.URL = sourceAddress;

                // The target file goes next to the torrent. For example, D:\pkg\x\a.torrent with
                // file name a.ndz gives D:\pkg\x\a.ndz.
                string localFile = Path.Combine(Path.GetDirectoryName(sourceAddress), fileName);
                info.LocalFile = localFile;

                info.LocalBTFile = sourceAddress;
                string httpUrlFile = "";
                string httpUrl = DownConfig.GetHttpUrl(sourceAddress);
                if (!String.IsNullOrEmpty(httpUrl))
                    httpUrlFile = httpUrl;

                info.httpUrlFile = httpUrlFile;

                // The torrent path serves as the download key, used later by GetByKey, Pause,
                // Resume and Remove.
                info.Key = sourceAddress;
                info.Name = item.Name;
                info.Caption = fileName;
                info.Remark = item.Remark;

                ResultInfo resultInfo = null;

                resultInfo = DownManage.AddBt(info);
                msg = "添加下载任务!";
                TipText(msg);
                if (resultInfo.Result > 0)
                {
                    msg = "添加下载任务成功(" + sourceAddress + ")";
                    successList.Add(sourceAddress);
                    this.TaskInfo.FilePath.Add(localFile);
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", msg);
                }
                else
                {
                    msg = "添加下载任务失败(" + sourceAddress + ")";

                    curStepMessage = msg;
                    curStepError = "失败原因(" + sourceAddress + ")";
                    result = false;

                    foreach (string s in successList)
                    {
                        DownManage.Remove(s);
                    }
                    this.TaskInfo.FilePath.Clear();
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", msg);
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null, with msg set, on download, unzip or mapping failure. Otherwise it returns
        /// one string[3,1] entry per chosen torrent. An empty configID forces all-download mode.
        /// </summary>
        private static List<string[,]> Handle1406(String zipUrl, String configID, String md5, ref String msg, bool isAllDown, String downPath, string verCode)
        {
            List<string[,]> list = new List<string[,]>();
            if (String.IsNullOrEmpty(configID))
                isAllDown = true;

            // Any earlier copy of the zip is deleted first, so the download writes a fresh file.
            string file = Path.Combine(downPath, Path.GetFileName(zipUrl));
            if (File.Exists(file))
                File.Delete(file);

            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "开始下载zip：" + zipUrl + "。保存地址：" + file);
            bool isOk = CommonUtil.DownFiles(zipUrl, file);
            if (!isOk)
            {
                msg = "下载种子包错误";
                return null;
            }

            string zName = NetUtil.Get1406Name(downPath, zipUrl);
            string totalPath = Path.GetDirectoryName(file) + "\\" + zName;
            Fenrizo.Base.FileOperation.Util.FileLog.ReqVarUpdate(verCode, "\r\n数据包\r\n" + zName, false);
            string[] files = null;
            // Old .torrent files in the extract folder are deleted before unzipping, so only
            // torrents from this zip are listed.
            if (Directory.Exists(totalPath))
            {
                files = Directory.GetFiles(totalPath);
                foreach (string f in files)
                {
                    FileInfo fi = new FileInfo(f);
                    if (fi.Extension.ToLower() == ".torrent")
                    {
                        fi.Delete();
                    }
                }
            }
            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "开始解压zip，解压目录：" + totalPath);
            bool unZipSuccess = CommonUtil.unZipDirectory(file, totalPath);
            if (!unZipSuccess)
            {
                msg = "解压种子包错误";
                return null;
            }
            files = Directory.GetFiles(totalPath);
            // All-download mode takes every .torrent and renames its extension, so a.torrent
            // becomes a.ndz with no md5.
            if (isAllDown)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "下载所有文件");
                foreach (string f in files)
                {
                    FileInfo fi = new FileInfo(f);
                    if (fi.Extension.ToLower() != ".torrent")
                        continue;
                    string[,] downInfo = new string[3, 1];
                    downInfo[0, 0] = f;
                    downInfo[1, 0] = fi.Name.Replace(fi.Extension, ".ndz");
                    downInfo[2, 0] = null;
                    list.Add(downInfo);
                }
                return list;
            }

            //choose needed list.
            List<MapConfiInfo> files1406 = null;
            DownServiceProxy.Get1406MapData(configID, ref files1406, "");
            if (files1406 == null || files1406.Count == 0)
            {
                msg = "获取要下载的文件错误";
                return null;
            }

            // Each mapped file must match a torrent, compared without case after stripping its
            // extension; torrent names lose .torrent and .ndz. For example, Data.ndz matches
            // data.ndz.torrent via "data". The first match wins, and any unmatched entry fails the
            // whole list.
            foreach (MapConfiInfo info in files1406)
            {
                FileInfo fi = new FileInfo(info.FileName);
                string fName = fi.Name.Replace(fi.Extension, "");
                bool isFounded = false;
                foreach (string f in files)
                {
                    FileInfo torrentFi = new FileInfo(f);
                    if (torrentFi.Extension.ToLower() != ".torrent")
                        continue;
                    string torrentName = torrentFi.Name.Replace(".torrent", "");
                    torrentName = torrentName.Replace(".ndz", "");
                    if (fName.ToLower() == torrentName.ToLower())
                    {
                        string[,] downInfo = new string[3, 1];
                        downInfo[0, 0] = f;
                        downInfo[1, 0] = info.FileName;
                        downInfo[2, 0] = info.FileMd5;
                        list.Add(downInfo);
                        isFounded = true;
                        break;
                    }
                }
                if (!isFounded)
                {
                    msg = "缺少文件：" + fName;
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("BatchDownTask", "缺少文件：" + fName);
                    return null;
                }

            }
            return list;
        }

        /// <summary>
        /// 0 pauses, 1 resumes and 2 removes every key in successList; any other value does
        /// nothing.
        /// </summary>
        private void BatchDownOper(int type)
        {
            foreach (string key in successList)
            {
                switch (type)
                {
                    case 0:
                        DownManage.Pause(key);
                        break;
                    case 1:
                        DownManage.Resume(key);
                        break;
                    case 2:
                        DownManage.Remove(key);
                        break;
                }
            }
        }

        /// <summary>
        /// Handler subscribed in BeforeDowning; it only formats a local message string.
        /// </summary>
        private void DownManage_OnDownloadEnded(BaseDownInfo item)
        {
            string msg = "完成下载 key:" + item.Key + "\r\nfile:" + item.LocalFile;
        }
    }
}
