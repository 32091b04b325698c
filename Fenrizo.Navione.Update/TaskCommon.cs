/*
 * Queues update-workflow jobs on a TaskManager: device checks, status notices, batch zip, BT and
 * HTTP downloads, unzips, Android ADB copies, WinCE copies and APK installs. Each job builds its
 * own parameter object, adds it, and attaches OnRunBefore, OnSuccess and OnError handlers that log
 * to FileLog and report to ReportManager. Most handlers report under the OrderID of the
 * TaskService given to the constructor. Shared state connects the steps: download handlers record
 * moved files in moveFileList, and a later status notice with code 1009 calls resMoveFile to move
 * those files back. Status code 1005 blocks in DownEndHandle until the expected device is
 * attached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Fenrizo.Base.Core;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.Update.Task;
using Fenrizo.Base.Update.Task.Interface;
using GarsaVex.ADB;
using GarsaVex.Control;
using Fenrizo.LiveUpdate.MsgBox;
using GarsaVex.Down;
using GarsaVex.NaviOneDetector;
using GarsaVex.NetWork;

namespace Fenrizo.Navione.Update {
    /// <summary>
    /// Holds the navigation paths and TaskService passed to the constructor, so the handlers can
    /// reach them when the TaskManager invokes them later, after the Task* methods that queued the
    /// work have returned.
    /// </summary>
    public class TaskCommon {
        /// <summary>
        /// Every Task* method adds to this manager. The BT and batch error handlers call BtToHttp
        /// on it, and DownEndHandle calls EditTask and DownManage.Clear once the correct device is
        /// attached.
        /// </summary>
        public TaskManager _TaskManager;
        /// <summary>
        /// Passed into the check task as NavionePath; the other task types do not use it.
        /// </summary>
        private string NaviPath;
        /// <summary>
        /// resMoveFile uses this path and NaviOneTempPath to find moved files. Batch downloads
        /// carry their own copy of both values in their parameters.
        /// </summary>
        private string NaviPathPath;
        private string NaviOneTempPath;
        /// <summary>
        /// Many methods declare a local variable also named taskPara that hides this field, so
        /// handlers must write this.taskPara.OrderID to reach the order ID stored here.
        /// </summary>
        private TaskService taskPara;
        /// <summary>
        /// Owner control for the blocking message box in DownEndHandle.
        /// </summary>
        private System.Windows.Forms.Control con;

        /// <summary>
        /// Files queued for later extraction. TaskDownBT adds every file it queues, while the
        /// model-based TaskDownHttp adds only app packages. Nothing in this class reads the list
        /// back.
        /// </summary>
        public List<ZipTaskModel> zipList = new List<ZipTaskModel>();
        /// <summary>
        /// Original paths of files moved into a navigation folder. MoveFileToNaviOne and MoveFile
        /// add to it, and resMoveFile later moves the files back. It is never cleared here, so
        /// repeated runs can add the same path twice.
        /// </summary>
        public List<string> moveFileList = new List<string>();

        /// <summary>
        /// Only stores its arguments; no task is queued until a Task* method is called.
        /// </summary>
        public TaskCommon(TaskManager taskManager, string NaviPath, TaskService TaskPara, System.Windows.Forms.Control con, string NaviOneTempPath, string NaviPathPath) {
            _TaskManager = taskManager;
            this.NaviPath = NaviPath;
            this.taskPara = TaskPara;
            this.NaviOneTempPath = NaviOneTempPath;
            this.NaviPathPath = NaviPathPath;
            this.con = con;
        }

        #region 添加任务
        /// <summary>
        /// 添加检测任务
        /// </summary>
        /// <param name="task"></param>
        public void TaskCheck(TaskBase task, string areaCode, string changeCard, Double NeedSize,
            string naviPathPath, string orderID, string NaviOneTempPath, string ver, System.Windows.Forms.Control form) {
            // The cast throws InvalidCastException if the task is not a TaskCheckModel. The other
            // Task* methods that take a TaskBase cast it the same way.
            TaskCheckModel taskCheck = (TaskCheckModel)task;
            setupTaskCheck taskPara = new setupTaskCheck();
            taskPara.Ver = ver;
            taskPara.NeedSize = NeedSize;
            taskPara.TempPath = NaviOneTempPath;
            taskPara.OrderID = orderID;
            // Reads the current user's ukey and the device flags below from CoreManager at queue
            // time, so a null CurrUser or LinkNavione throws here rather than when the task runs.
            taskPara.Ukey = CoreManager.CurrUser.ukey;
            taskPara.ParentForm = form;
            // NavionePath comes from the constructor's field, while the temp path and NaviPathPath
            // come from this call's arguments and can differ from the fields.
            taskPara.NavionePath = NaviPath;
            taskPara.NaviPathPath = naviPathPath;
            taskPara.AreaCode = areaCode;
            taskPara.ChangeCard = changeCard;
            taskPara.IsGALNOTEC = CoreManager.LinkNavione.IsGALNOTEC;
            taskPara.IsAndroid = CoreManager.LinkNavione.IsAndorid;
            taskPara.LocalCheck = taskCheck.LocalCheck;
            taskPara.NavioneCheck = taskCheck.NavioneCheck;
            taskPara.Caption = taskCheck.TaskName;
            // The task name is used as both Caption and Key, so two checks queued with the same
            // name share a Key.
            taskPara.Key = taskCheck.TaskName;

            // Handlers are attached after AddTask returns the TaskInfo. taskCheck_OnSuccess reads
            // this same setupTaskCheck back from t.TaskParameter.
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskCheck.TaskName;
            t.OnError += new TaskRunEventHandler(taskCheck_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskCheck_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskCheck_OnSuccess);
        }

        /// <summary>
        /// 添加状态通知
        /// </summary>
        /// <param name="task"></param>
        public void TaskStatusNotice(TaskBase task) {
            TaskStatusNoticeModel taskNotice = (TaskStatusNoticeModel)task;
            setupTaskStatus taskPara = new setupTaskStatus();
            // taskNotice_OnSuccess does not read this value. It branches on the TaskInfo's own
            // status field instead.
            taskPara.status = taskNotice.Status;
            taskPara.SleepSecond = 3000;
            taskPara.Caption = taskNotice.TaskName;
            taskPara.Key = taskNotice.TaskName;

            // Queues the notice. Its success handler carries out the side effects for the chosen
            // status code, such as uninstalling, clearing old data, restoring moved files or
            // waiting for the device swap.
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskNotice.TaskName;
            t.OnError += new TaskRunEventHandler(taskNotice_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskNotice_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskNotice_OnSuccess);
        }


        /// <summary>
        /// 添加批量下载zip任务
        /// </summary>
        /// <param name="task"></param>
        public string TaskDownBatch(TaskBase task, string NaviOneTempPath, string OrderID, string verName,
            string naviPathPath, bool bttoHttp, int lowspeedtime, int lowspeed) {
            TaskDownBatchModel DownTask = (TaskDownBatchModel)task;
            setupTaskBatchDown taskPara = new setupTaskBatchDown();
            taskPara.VerCode = verName;
            taskPara.NaviOneTempPath = NaviOneTempPath;
            taskPara.FilePath = DownTask.Url;
            // Stores an HTTP URL derived by DownConfig alongside the original URL, so the task has
            // a second source if it falls back to HTTP.
            taskPara.httpUrlFile = DownConfig.GetHttpUrl(DownTask.Url);
            // FileSize is a string. A value that cannot be parsed becomes 0 before the bytes-to-MB
            // conversion, so a bad size gives 0 instead of an exception.
            taskPara.fileSize = CommonUtil.FileSizeConvert(DataConvetUtil.TryParseDoble(DownTask.FileSize, 0),
                 FileSizeUnit.Bytes, FileSizeUnit.MB);
            taskPara.bttoHttp = bttoHttp;
            taskPara.Lowspeedtime = lowspeedtime;
            taskPara.Lowspeed = lowspeed;
            // The URL is the task Key, and the file is saved into FileLog.TempPath.
            taskPara.Key = DownTask.Url;
            taskPara.DownSavePath = FileLog.TempPath;
            taskPara.Caption = DownTask.TaskName;
            taskPara.FileMd5 = DownTask.FileMd5;
            taskPara.ConfigID = DownTask.ConfigID;
            // OrderID and NaviPathPath travel with the parameters because taskBatchDown_OnSuccess
            // passes them to MoveFileToNaviOne. If NaviOneTempPath is empty, no file is moved.
            taskPara.OrderID = OrderID;
            taskPara.NaviPathPath = naviPathPath;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.SaveDirectory = new DirectoryInfo(FileLog.TempPath);
            // Marked as ztorrent, while single BT downloads use torrent.
            t.TaskHandleTypes = TaskHandleType.ztorrent;
            t.Comment = DownTask.TaskName;
            // If bttoHttp was set, the error handler asks the manager to switch to HTTP by calling
            // BtToHttp.
            t.OnError += new TaskRunEventHandler(taskBatchDown_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskBatchDown_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskBatchDown_OnSuccess);
            // Returns a name computed from the temp path and URL at queue time, before anything
            // has been downloaded.
            return NetUtil.Get1406Name(FileLog.TempPath, DownTask.Url);
        }

        /// <summary>
        /// 添加按地图包下载BT
        /// </summary>
        /// <param name="task"></param>
        public string TaskDownBT(TaskBase task, string OrderID, string verCode, bool bttoHttp, int lowspeedtime, int lowspeed) {
            TaskDownBTModel downBtTask = (TaskDownBTModel)task;
            setupTaskBT taskPara = new setupTaskBT();
            taskPara.btFileUrl = downBtTask.Url;
            taskPara.httpUrlFile = DownConfig.GetHttpUrl(downBtTask.Url);
            taskPara.fileSize = CommonUtil.FileSizeConvert(DataConvetUtil.TryParseDoble(downBtTask.FileSize, 0),
                FileSizeUnit.Bytes, FileSizeUnit.MB);
            taskPara.Key = downBtTask.Url;
            taskPara.Caption = downBtTask.TaskName;
            taskPara.BttoHttp = bttoHttp;
            taskPara.Lowspeedtime = lowspeedtime;
            taskPara.Lowspeed = lowspeed;

            string filename = null;
            // App packages get a name derived from both the URL and verCode; other files use the
            // URL alone.
            if (downBtTask.IsApp)
                filename = NetUtil.GetFileName(downBtTask.Url, verCode);
            else
                filename = NetUtil.GetFileName(downBtTask.Url);
            // The torrent sits next to its payload in TempPath. For example, filename "a.zip"
            // gives "a.zip" and "a.zip.torrent".
            taskPara.LocalFile = Path.Combine(FileLog.TempPath, filename);
            taskPara.btLocalFile = Path.Combine(FileLog.TempPath, filename + ".torrent");
            taskPara.FileMd5 = downBtTask.FileMd5;

            taskPara.OrderID = OrderID;

            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.SaveDirectory = new DirectoryInfo(FileLog.TempPath);
            // Unlike the HTTP methods, this keeps bttoHttp in the parameters and does not set
            // TaskHandleStatus.
            t.TaskHandleTypes = TaskHandleType.torrent;
            t.Comment = downBtTask.TaskName;
            t.OnError += new TaskRunEventHandler(taskBt_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskBt_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskBt_OnSuccess);

            //添加zip解压
            zipList.Add(new ZipTaskModel() { FilePath = taskPara.LocalFile, IsApp = downBtTask.IsApp });

            // App packages get the 程序包 label before the line break; other files get only the line
            // break before the name. FileLog.ReqVarUpdate also receives IsApp.
            string msg = "";
            if (downBtTask.IsApp)
                msg = "程序包\r\n" + filename;
            else
                msg = "\r\n" + filename;
            FileLog.ReqVarUpdate(verCode, msg, downBtTask.IsApp);
            // Returns only the bare file name, not the full path under TempPath.
            return filename;
        }

        /// <summary>
        /// 下载按地图包，获取的http类型请求
        /// </summary>
        public string TaskDownHttp(TaskBase task, string OrderID, string verCode, bool bttoHttp) {
            TaskAppHttpModel downHttpTask = (TaskAppHttpModel)task;
            setupTaskHttp taskPara = new setupTaskHttp();
            // DownloadParameter carries the URL and the full destination path under TempPath.
            DownloadParameter downpara = new DownloadParameter();
            downpara.Url = downHttpTask.Url;
            string filename = null;
            if (downHttpTask.IsApp)
                filename = NetUtil.GetFileName(downHttpTask.Url, verCode);
            else
                filename = NetUtil.GetFileName(downHttpTask.Url);
            downpara.FilePath = Path.Combine(FileLog.TempPath, filename);
            taskPara.OrderID = OrderID;
            taskPara.HttpDownloadParameter = downpara;
            taskPara.Caption = "开始下载：" + filename;
            taskPara.Key = downHttpTask.Url;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = "开始下载：" + filename;
            t.OnError += new TaskRunEventHandler(taskHttpDown_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskHttpDown_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskHttpDown_OnSuccess);
            // The HTTP flag is set on the TaskInfo after it has been added, not in the parameters
            // as the BT methods do.
            if (bttoHttp) {
                t.TaskHandleStatus = TaskHandleStatus.NeedToHttp;
            }

            //添加zip解压
            if (downHttpTask.IsApp) {
                zipList.Add(new ZipTaskModel() { FilePath = downpara.FilePath, IsApp = downHttpTask.IsApp });
            }


            string msg = "";
            if (downHttpTask.IsApp)
                msg = "程序包\r\n" + filename;
            else
                msg = "\r\n" + filename;
            FileLog.ReqVarUpdate(verCode, msg, downHttpTask.IsApp);

            return filename;
        }

        /// <summary>
        /// 直接下载http任务（http文件MD5做为保存文件名称）
        /// </summary>
        public string TaskDownHttp(string url, string OrderID, string fileName,
            bool bttoHttp, bool isMove = false, string destFileName = null, bool IsInsert = false) {
            setupTaskHttp taskPara = new setupTaskHttp();
            DownloadParameter downpara = new DownloadParameter();
            downpara.Url = url;
            // Path.Combine returns fileName unchanged if it is rooted, so callers can give either
            // a name relative to TempPath or an absolute path.
            downpara.FilePath = Path.Combine(FileLog.TempPath, fileName);
            taskPara.OrderID = OrderID;
            taskPara.HttpDownloadParameter = downpara;
            taskPara.Caption = "开始下载：" + Path.GetFileName(fileName);
            taskPara.Key = url;
            taskPara.IsMove = isMove;
            taskPara.DestFileName = destFileName;
            // SourceFileName keeps fileName exactly as given. It is what MoveFile moves to
            // DestFileName on success, and only when isMove is true.
            taskPara.SourceFileName = fileName;
            TaskInfo t;
            // IsInsert uses InsertTask instead of AddTask; where the task lands in the queue is up
            // to the TaskManager.
            if (IsInsert)
                t = _TaskManager.InsertTask(taskPara);
            else
                t = _TaskManager.AddTask(taskPara);
            if (bttoHttp) {
                t.TaskHandleStatus = TaskHandleStatus.NeedToHttp;
            }
            t.Comment = "开始下载：" + Path.GetFileName(fileName);
            t.OnError += new TaskRunEventHandler(taskHttpDown_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskHttpDown_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskHttpDown_OnSuccess);
            // Returns fileName exactly as it was passed in.
            return fileName;
        }

        /// <summary>
        /// 根据批量下载地图配置包下载地图信息列表
        /// </summary>
        /// <param name="dataTask"></param>
        public List<string[,]> GetDataByConfig(TaskDataHttpModel dataTask, string OrderID, ref string msg) {
            List<string[,]> res = new List<string[,]>();
            List<MapConfiInfo> infoList = null;
            // The service fills infoList by reference for the given ConfigID.
            DownServiceProxy.Get1406MapData(dataTask.ConfigID, ref infoList, "");
            // Both a null and an empty list set msg and return null, not an empty list, so callers
            // must check for null.
            if (infoList == null || infoList.Count == 0) {
                msg = "获取要下载的文件错误";
                return null;
            }
            foreach (MapConfiInfo configInfo in infoList) {
                // Each entry is a 3×1 array: [0,0] is the file name, [1,0] the MD5 and [2,0] the
                // size string.
                string[,] item = new string[3, 1];
                item[0, 0] = configInfo.FileName;
                item[1, 0] = configInfo.FileMd5;
                item[2, 0] = configInfo.FileSize;
                res.Add(item);
            }
            return res;
        }
        /// <summary>
        /// 根据批量下载zip地图包下载地图信息列表
        /// </summary>
        /// <param name="dataTask"></param>
        public List<string[,]> GetDataByZip(string savePath, string zipUrl, string md5, ref string msg) {
            List<string[,]> res = new List<string[,]>();
            // The zip is saved in TempPath under the last segment of its URL. For example, a URL
            // ending in seeds.zip becomes TempPath\seeds.zip.
            string filename = Path.Combine(FileLog.TempPath, Path.GetFileName(zipUrl));
            FileLog.WriteLog("BatchDownTask", "开始下载zip：" + zipUrl + "。保存地址：" + filename);
            // Downloads synchronously. A failure sets msg and returns null before savePath is
            // touched.
            bool isDown = CommonUtil.DownFiles(zipUrl, filename);
            if (!isDown) {
                msg = "下载种子包错误";
                return null;
            }
            // Deletes only the old .torrent files in savePath, compared case-insensitively, so
            // torrents from an earlier run are not listed again. Other files are left in place.
            if (Directory.Exists(savePath)) {
                string[] oldFiles = Directory.GetFiles(savePath);
                foreach (string file in oldFiles) {
                    FileInfo oldFile = new FileInfo(file);
                    if (oldFile.Extension.ToLower() == ".torrent") {
                        oldFile.Delete();
                    }
                }

            }
            // If extraction fails, msg is set and null is returned, and the old torrents are
            // already gone.
            bool isUn = CommonUtil.unZipDirectory(filename, savePath);
            if (!isUn) {
                msg = "解压种子包错误";
                return null;
            }
            // Only top-level files are scanned, and anything that is not a .torrent is skipped.
            string[] files = Directory.GetFiles(savePath);
            foreach (string file in files) {
                FileInfo item = new FileInfo(file);
                if (item.Extension.ToLower() != ".torrent") continue;
                // Each entry is a 2×1 array: [0,0] is the name with the extension replaced by
                // .ndz, [1,0] the full torrent path. For example, map01.torrent gives "map01.ndz".
                string[,] torr = new string[2, 1];
                torr[1, 0] = file;
                torr[0, 0] = item.Name.Replace(item.Extension, ".ndz");
                res.Add(torr);
            }
            return res;
        }

        /// <summary>
        /// 添加解压任务
        /// </summary>
        /// <param name="zipPath">zip文件路径</param>
        /// <param name="savePath">解压出来的路径</param>
        /// <param name="taskName">任务名称</param>
        public void TaskZip(string zipPath, string savePath, string taskName) {
            //设置任务参数
            setupTaskZIP taskPara = new setupTaskZIP();
            //解压文件名称
            taskPara.zipFile = zipPath;
            //解压出来的绝对路径
            taskPara.savePath = savePath;
            taskPara.Caption = taskName;
            // The zip path is the task Key.
            taskPara.Key = zipPath;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskName;
            t.OnError += new TaskRunEventHandler(taskZip_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskZip_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskZip_OnSuccess);
        }


        /// <summary>
        /// 添加android拷贝任务
        /// </summary>
        public void TaskCopyAndroid(bool onlyApp, string sourcePath, bool isSp, string taskName) {
            setupTaskADBCopy taskPara = new setupTaskADBCopy();
            taskPara.OnlyAPP = onlyApp;
            taskPara.IsSp = isSp;
            // The setup type is set explicitly to ADBCopy, and the source path also serves as the
            // Key.
            taskPara.type = SetupType.ADBCopy;
            taskPara.sourcePath = sourcePath;
            taskPara.Key = sourcePath;
            taskPara.Caption = taskName;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskName;
            t.OnError += new TaskRunEventHandler(taskADBCopy_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskADBCopy_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskADBCopy_OnSuccess);
        }

        /// <summary>
        /// winCE拷贝任务
        /// </summary>
        public void TaskCopyWinCE(string sourcePath, string targetPath, string taskName, int type = 0) {
            setupTaskCopy taskPara = new setupTaskCopy();
            taskPara.copyProject = setupTaskCopy.copyType.winCE;
            taskPara.source = sourcePath;
            taskPara.target = targetPath;
            taskPara.Key = sourcePath;
            // CustomType defaults to 0. SN and Ver are read from the linked device at queue time.
            taskPara.CustomType = type;
            taskPara.SN = CoreManager.LinkNavione.SN;
            taskPara.Ver = CoreManager.LinkNavione.Ver;
            taskPara.Caption = taskName;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskName;
            t.OnError += new TaskRunEventHandler(taskWinCopy_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskWinCopy_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskWinCopy_OnSuccess);
        }
        #endregion

        #region 安装APK
        public void TaskInstallAPK(string sourcePath, string taskName, string naviName) {
            setupTaskAPK taskPara = new setupTaskAPK();
            // The APK's source path is also the task Key.
            taskPara.NaviName = naviName;
            taskPara.TempNaviPath = sourcePath;
            taskPara.Key = sourcePath;
            taskPara.Caption = taskName;
            TaskInfo t = _TaskManager.AddTask(taskPara);
            t.Comment = taskName;
            t.OnError += new TaskRunEventHandler(taskApk_OnError);
            t.OnRunBefore += new TaskRunBeforeHandler(taskApk_OnRunBefore);
            t.OnSuccess += new TaskRunEventHandler(taskApk_OnSuccess);
        }


        #region 安装apk
        private bool taskApk_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskAPK taskPara = (setupTaskAPK)t.TaskParameter;
            // Although the APK parameters are read into a local, only the field's OrderID is used
            // in the report.
            ReportManager.PutToMessage("安装APK", this.taskPara.OrderID);
            FileLog.WriteLog("InstallAPKTask", "安装APK完成");
            return true;
        }

        /// <summary>
        /// Returns YES without any checks, as every OnRunBefore handler in this class does.
        /// </summary>
        private RunBeforeEnums taskApk_OnRunBefore(object para) {
            ReportManager.PutToMessage("开始安装APK", taskPara.OrderID);
            FileLog.WriteLog("InstallAPKTask", "开始安装APK");
            return RunBeforeEnums.YES;
        }

        private bool taskApk_OnError(object para) {
            ReportManager.PutToMessage("安装APK出错", taskPara.OrderID);
            FileLog.WriteLog("CheckTask", "安装APK出错");
            return true;
        }
        #endregion

        #endregion

        #region 检测任务
        /// <summary>
        /// 检测任务完成
        /// </summary>
        private bool taskCheck_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskCheck taskPara = (setupTaskCheck)t.TaskParameter;
            // Runs before the completion report, so a FormatException from parsing ChangeCard
            // happens before "检测完成" is sent. TaskCheck itself never sets NewNavionePath.
            CheckSuccessHandle(taskPara);
            ReportManager.PutToMessage("检测完成", this.taskPara.OrderID);
            FileLog.WriteLog("CheckTask", "检测任务完成");
            return true;
        }

        /// <summary>
        /// 检测任务开始执行之前
        /// </summary>
        private RunBeforeEnums taskCheck_OnRunBefore(object para) {
            ReportManager.PutToMessage("开始检测任务", taskPara.OrderID);
            FileLog.WriteLog("CheckTask", "开始检测任务");
            return RunBeforeEnums.YES;
        }

        /// <summary>
        /// 检测任务出错
        /// </summary>
        private bool taskCheck_OnError(object para) {
            ReportManager.PutToMessage("检测任务出错", taskPara.OrderID);
            FileLog.WriteLog("CheckTask", "检测任务出错");
            return true;
        }
        #endregion

        #region 通知状态任务
        /// <summary>
        /// 通知状态任务完成
        /// </summary>
        private bool taskNotice_OnSuccess(object para) {
            // A null argument returns false, the only handler that does so.
            if (para == null) return false;
            TaskInfo t = (TaskInfo)para;
            // The checks are separate ifs on distinct codes, so besides the general branch at most
            // one special branch runs. For example, 1009 sets SetupStatus, reports, deletes the
            // device XML, runs resMoveFile and turns off ADB debugging on Android, while 1001 does
            // nothing.
            if ((int)t.status == 1024)//卸载
            {
                UpdateBuisHandle u = new UpdateBuisHandle();
                u.DeleteNaviOne(CoreManager.LinkNavione);
            }
            if ((int)t.status == 1010)//清除旧数据
            {
                UpdateBuisHandle u = new UpdateBuisHandle();
                u.DeleteOldData(CoreManager.LinkNavione);
            }
            // Every code except 1001 is stored in CoreManager.SetupStatus and reported. For 1024
            // and 1010 the deletion has already happened by this point.
            if ((int)t.status != 1001) {
                CoreManager.SetupStatus = t.status;
                ReportManager.PutToMessage("状态通知完成：" + t.status, taskPara.OrderID);
            }
            if ((int)t.status == 1009) {
                CommonUtil.DeleteXML(CoreManager.LinkNavione.SN);
                resMoveFile();
                if (CoreManager.LinkNavione.IsAndorid) {
                    ADBManage.RunAdbDebug(false);
                }
            }
            if ((int)t.status == 1005)//完成下载 交换设备
            {
                // Blocks until the expected device is connected; see DownEndHandle.
                DownEndHandle(t);
            }
            //假如状态是1022  删除bak文件夹
            if ((int)t.status == 1022) {
                // Deletes the backup folder for this DevId recursively, and only if it exists.
                string bakDir = Path.Combine(FileLog.UpdateBak, CoreManager.LinkNavione.DevId.ToString());
                if (Directory.Exists(bakDir))
                    Directory.Delete(bakDir, true);//将原来的bak文件夹全部删除
            }
            return true;
        }

        /// <summary>
        /// 通知状态任务开始执行之前
        /// </summary>
        private RunBeforeEnums taskNotice_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            // Logs the status carried in the parameters, which may differ from the TaskInfo status
            // that the success handler uses.
            FileLog.WriteLog("状态通知", "开始状态：" + ((setupTaskStatus)(t.TaskParameter)).status);
            return RunBeforeEnums.YES;
        }

        /// <summary>
        /// 通知状态任务出错
        /// </summary>
        private bool taskNotice_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            ReportManager.PutToMessage("任务通知出错：" + t.status, taskPara.OrderID);
            FileLog.WriteLog("任务通知出错：" + t.status, taskPara.OrderID);
            return true;
        }
        #endregion

        #region 批量下载zip任务

        private bool taskBatchDown_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBatchDown taskPara = (setupTaskBatchDown)t.TaskParameter;
            ReportManager.PutToMessage("批量下载完成", this.taskPara.OrderID);
            FileLog.WriteLog("BatchDownTask", "下载完成：" + taskPara.FilePath);
            // Moves the downloaded files only after the completion has been reported and logged.
            MoveFileToNaviOne(t);
            return true;
        }

        private RunBeforeEnums taskBatchDown_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBatchDown taskPara = (setupTaskBatchDown)t.TaskParameter;
            ReportManager.PutToMessage(1, 2);
            ReportManager.PutToMessage("zip下载开始：" + taskPara.FilePath, this.taskPara.OrderID);
            FileLog.WriteLog("BatchDownTask", "zip下载开始：" + taskPara.FilePath);
            return RunBeforeEnums.YES;
        }

        private bool taskBatchDown_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBatchDown taskPara = (setupTaskBatchDown)t.TaskParameter;
            ReportManager.PutToMessage("批量下载出错：" + taskPara.FilePath, this.taskPara.OrderID);
            FileLog.WriteLog("BatchDownTask", "下载出错：" + taskPara.FilePath);
            // The error is reported first; the HTTP switch is requested only if the task was
            // queued with bttoHttp.
            if (taskPara.bttoHttp) {
                _TaskManager.BtToHttp();
            }
            return true;
        }
        #endregion

        #region BT下载

        private bool taskBt_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBT taskPara = (setupTaskBT)t.TaskParameter;
            ReportManager.PutToMessage("BT下载完成", this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "下载完成：" + taskPara.btFileUrl);
            return true;
        }

        private RunBeforeEnums taskBt_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBT taskPara = (setupTaskBT)t.TaskParameter;
            ReportManager.PutToMessage(1, 2);
            ReportManager.PutToMessage("BT下载开始：" + taskPara.btFileUrl, this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "BT下载开始：" + taskPara.btFileUrl);
            return RunBeforeEnums.YES;
        }

        private bool taskBt_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskBT taskPara = (setupTaskBT)t.TaskParameter;
            ReportManager.PutToMessage("BT下载出错：" + taskPara.btFileUrl, this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "下载出错：" + taskPara.btFileUrl);
            // Same fallback as the batch handler, but read from the BT parameters' BttoHttp field.
            if (taskPara.BttoHttp) {
                _TaskManager.BtToHttp();
            }
            return true;
        }
        #endregion

        #region 下载按地图http
        private bool taskHttpDown_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskHttp taskPara = (setupTaskHttp)t.TaskParameter;
            ReportManager.PutToMessage("http下载完成", this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "下载完成：" + taskPara.HttpDownloadParameter.FilePath);
            // Only the URL overload of TaskDownHttp sets IsMove, so downloads queued from a model
            // are never moved here.
            if (taskPara.IsMove) {
                MoveFile(taskPara.SourceFileName, taskPara.DestFileName);
            }
            return true;
        }

        private RunBeforeEnums taskHttpDown_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskHttp taskPara = (setupTaskHttp)t.TaskParameter;

            ReportManager.PutToMessage(1, 2);
            ReportManager.PutToMessage("Http下载开始：" + taskPara.HttpDownloadParameter.FilePath, this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "Http下载开始：" + taskPara.HttpDownloadParameter.Url);
            return RunBeforeEnums.YES;
        }

        private bool taskHttpDown_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskHttp taskPara = (setupTaskHttp)t.TaskParameter;
            ReportManager.PutToMessage("Http下载出错：" + taskPara.HttpDownloadParameter.FilePath, this.taskPara.OrderID);
            FileLog.WriteLog("DownTask", "Http下载出错：" + taskPara.HttpDownloadParameter.Url);
            return true;
        }
        #endregion

        #region zip解压任务

        /// <summary>
        /// 解压任务成功
        /// </summary>
        private bool taskZip_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            // Reads the zip parameters only to put the archive path in the log.
            setupTaskZIP taskPara = (setupTaskZIP)t.TaskParameter;
            ReportManager.PutToMessage("解压完成", this.taskPara.OrderID);
            FileLog.WriteLog("zipTask", "解压完成：" + taskPara.zipFile);
            return true;
        }

        /// <summary>
        /// 解压任务开始执行之前
        /// </summary>
        private RunBeforeEnums taskZip_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskZIP taskPara = (setupTaskZIP)t.TaskParameter;
            ReportManager.PutToMessage("开始解压" + taskPara.zipFile, this.taskPara.OrderID);
            FileLog.WriteLog("zipTask", "开始解压：" + taskPara.zipFile + "。解压目录：" + taskPara.savePath);
            return RunBeforeEnums.YES;
        }

        /// <summary>
        /// 解压任务出错
        /// </summary>
        private bool taskZip_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskZIP taskPara = (setupTaskZIP)t.TaskParameter;
            ReportManager.PutToMessage("解压任务出错：" + taskPara.zipFile, this.taskPara.OrderID);
            FileLog.WriteLog("zipTask", this.taskPara.OrderID + " 解压出错：" + taskPara.zipFile);
            return true;
        }
        #endregion

        #region Android拷贝任务
        /// <summary>
        /// Android拷贝任务成功
        /// </summary>
        private bool taskADBCopy_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            // targetPath is logged but is never set by TaskCopyAndroid.
            setupTaskADBCopy taskPara = (setupTaskADBCopy)t.TaskParameter;
            ReportManager.PutToMessage("Android拷贝完成", this.taskPara.OrderID);
            FileLog.WriteLog("AndroidTask", "Android拷贝完成,sourcePath：" + taskPara.sourcePath + "targetPath：" + taskPara.targetPath);
            return true;
        }

        /// <summary>
        /// Android拷贝任务开始执行之前
        /// </summary>
        private RunBeforeEnums taskADBCopy_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskADBCopy taskPara = (setupTaskADBCopy)t.TaskParameter;
            // Android and WinCE copies send (1, 3) here, while the downloads send (1, 2).
            ReportManager.PutToMessage(1, 3);
            ReportManager.PutToMessage("Android开始拷贝", this.taskPara.OrderID);
            FileLog.WriteLog("AndroidTask", "Android开始拷贝,sourcePath：" + taskPara.sourcePath + "targetPath：" + taskPara.targetPath);
            return RunBeforeEnums.YES;
        }

        /// <summary>
        /// Android拷贝任务出错
        /// </summary>
        private bool taskADBCopy_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskADBCopy taskPara = (setupTaskADBCopy)t.TaskParameter;
            ReportManager.PutToMessage("Android拷贝出错：" + taskPara.sourcePath, this.taskPara.OrderID);
            FileLog.WriteLog("AndroidTask", "Android拷贝错误,sourcePath：" + taskPara.sourcePath + "targetPath：" + taskPara.targetPath);
            return true;
        }
        #endregion

        #region Windows任务

        /// <summary>
        /// WinCE拷贝任务成功
        /// </summary>
        private bool taskWinCopy_OnSuccess(object para) {
            TaskInfo t = (TaskInfo)para;
            // Source and target come from TaskCopyWinCE's arguments.
            setupTaskCopy taskPara = (setupTaskCopy)t.TaskParameter;
            ReportManager.PutToMessage("WinCE/OEM拷贝完成", this.taskPara.OrderID);
            FileLog.WriteLog("CopyTask", "WinCE/OEM拷贝完成,sourcePath：" + taskPara.source + "targetPath：" + taskPara.target);
            return true;
        }

        /// <summary>
        /// WinCE拷贝任务开始执行之前
        /// </summary>
        private RunBeforeEnums taskWinCopy_OnRunBefore(object para) {
            TaskInfo t = (TaskInfo)para;
            setupTaskCopy taskPara = (setupTaskCopy)t.TaskParameter;
            ReportManager.PutToMessage(1, 3);
            ReportManager.PutToMessage("WinCE/OEM开始拷贝", this.taskPara.OrderID);
            FileLog.WriteLog("CopyTask", "WinCE/OEM开始拷贝,sourcePath：" + taskPara.source + "targetPath：" + taskPara.target);
            return RunBeforeEnums.YES;
        }

        /// <summary>
        /// WinCE拷贝任务出错
        /// </summary>
        private bool taskWinCopy_OnError(object para) {
            TaskInfo t = (TaskInfo)para;
            // Reports only the source, while the log entry records both paths.
            setupTaskCopy taskPara = (setupTaskCopy)t.TaskParameter;
            ReportManager.PutToMessage("WinCE/OEM拷贝出错：" + taskPara.source, this.taskPara.OrderID);
            FileLog.WriteLog("CopyTask", "WinCE/OEM拷贝出错,sourcePath：" + taskPara.source + "targetPath：" + taskPara.target);
            return true;
        }
        #endregion

        #region WIndows下需要移动的文件

        /// <summary>
        /// For each recorded path, takes the file with the same name from
        /// NaviOneTempPath\NaviPathPath, deletes any file at the recorded path, then moves it
        /// there. For example, a recorded C:\Temp\a.ndz with folder D:\T\Maps moves D:\T\Maps\a.ndz
        /// back to C:\Temp\a.ndz. It uses the constructor's paths, not the paths stored with each
        /// task.
        /// </summary>
        public void resMoveFile() {
            foreach (string item in moveFileList) {
                try {
                    string source = Path.Combine(Path.Combine(NaviOneTempPath, NaviPathPath), Path.GetFileName(item));
                    // A missing source file is skipped, so running this twice is harmless.
                    if (!File.Exists(source)) {
                        continue;
                    }
                    if (File.Exists(item)) {
                        File.Delete(item);
                    }
                    File.Move(source, item);
                }
                catch (Exception) {
                    continue;
                }
            }
        }

        void MoveFileToNaviOne(TaskInfo taskInfo) {
            setupTaskBatchDown task = (setupTaskBatchDown)taskInfo.TaskParameter;
            // An empty temp path returns before anything is moved or recorded.
            if (string.IsNullOrEmpty(task.NaviOneTempPath)) return;
            string naviOnePath = Path.Combine(task.NaviOneTempPath, task.NaviPathPath);
            if (!Directory.Exists(naviOnePath))
                Directory.CreateDirectory(naviOnePath);
            // Goes through every file path the finished task reports, moving each into
            // NaviOneTempPath\NaviPathPath.
            foreach (string source in taskInfo.FilePath) {
                string destPath = Path.Combine(naviOnePath, Path.GetFileName(source));
                FileLog.WriteLog("MoveFileToNaviOne", "source：" + source + "；dest：" + destPath);
                // The source is recorded before the existence check, so resMoveFile will also try
                // files that were never moved.
                moveFileList.Add(source);
                // An existing destination is kept and the downloaded file stays where it is.
                // File.Move exceptions are not caught here.
                if (File.Exists(destPath))
                    continue;
                File.Move(source, destPath);
            }
        }

        void MoveFile(string sourceFile, string destFile) {
            // An empty source or destination returns before anything is recorded.
            if (string.IsNullOrEmpty(sourceFile)) return;
            if (string.IsNullOrEmpty(destFile)) return;
            // Creates the destination's parent folder so File.Move does not fail on a missing
            // directory.
            if (!Directory.Exists(new FileInfo(destFile).DirectoryName))
                Directory.CreateDirectory(new FileInfo(destFile).DirectoryName);
            // Recorded before the existence check, so a file that was not moved is still listed
            // for resMoveFile.
            moveFileList.Add(sourceFile);
            // An existing destination is never overwritten.
            if (File.Exists(destFile))
                return;
            File.Move(sourceFile, destFile);
        }
        #endregion

        #region 检测任务成功执行动作

        private void CheckSuccessHandle(setupTaskCheck item) {
            // All three conditions must hold: ChangeCard is non-empty, it parses to 1
            // (Convert.ToInt32 throws on non-numeric text) and NewNavionePath is set. For example,
            // ChangeCard "0" does nothing.
            if (!string.IsNullOrEmpty(item.ChangeCard) && Convert.ToInt32(item.ChangeCard) == 1 && !string.IsNullOrEmpty(item.NewNavionePath)) {
                //更新导航仪信息
                GlobalSettings.GetSettings().IsNaviOneDetector = false;
                string path = Path.Combine(item.NewNavionePath, item.NaviPathPath);
                if (!Directory.Exists(path)) {
                    Directory.CreateDirectory(path);
                }
                // Writes "0" into the new path, and LinkNavione is created if missing so that its
                // NaviPath can point there.
                CommonUtil.WirChangeCard("0", path);
                if (CoreManager.LinkNavione == null) CoreManager.LinkNavione = new NavioneInfo();
                CoreManager.LinkNavione.NaviPath = path;
                GlobalSettings.GetSettings().IsNaviOneDetector = true;
            }
        }
        #endregion

        #region 下载按地图设备选择

        private void DownEndHandle(TaskInfo task) {
            // Shows a modal box repeatedly until a device is linked and its SN matches
            // UpLinkNavione.SN. The loop has no other exit, and a null UpLinkNavione throws.
            while (CoreManager.LinkNavione == null || CoreManager.LinkNavione.SN != CoreManager.UpLinkNavione.SN) {
                OBDAREXMessageBoxCustom.Shows(string.Format("请接入设备{0}，安装版本", CoreManager.UpLinkNavione.DevName), "下载完成", "知道了", con);
            }
            // Only runs once the expected device is attached, so EditTask receives the navigation
            // path of the correct device.
            _TaskManager.EditTask(CoreManager.LinkNavione.NaviPath);
            DownManage.Clear();
        }
        #endregion
    }
}
