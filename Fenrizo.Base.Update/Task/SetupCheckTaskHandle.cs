/*
 * Pre-update checks run as one setup step. Start calls ExecSetup, which reads the setupTaskCheck
 * parameter into the item field and then runs the unpack-library check and the disk check in that
 * order. The disk check relies on item, so it can only run after ExecSetup has set it. Any failed
 * check records a TaskError through AddError and makes ExecSetup return false, and Start then
 * fires the error handler. During a card swap, BackupParams and the recursive CopyFile first move
 * parameter files from the card into a local backup folder and then restore them onto the new
 * card. Stop sets the cancel flag, which ExecSetup polls.
 */
using System;
using System.IO;
using System.Windows.Forms;
using GarsaVex.Control;
using Fenrizo.LiveUpdate.MsgBox;
using GarsaVex.NetWork;
using Fenrizo.Base.SeviceProxy;
using System.Drawing;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Model;
using System.Diagnostics;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// Pre-update checks. They confirm the unpack library is present, the temp drive has at least 8
    /// GB free, and the navigation card or device exists, is writable, healthy and large enough. A
    /// swap or larger-card dialog is offered when space is short.
    /// </summary>
    public class SetupCheckTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// Stays null until ExecSetup assigns it from TaskInfo.TaskParameter.
        /// CheckDiskSpaceIsNotEnough reads it without a null check, so it must not run before that
        /// assignment.
        /// </summary>
        setupTaskCheck item = null;
        public SetupCheckTaskHandle()
            : base()
        {
            // The step name is appended to TaskInfo.Title, and it also appears in Start's tip text
            // and in the cancel message of the suspend wait.
            curStepName = "检测";
        }

        /// <summary>
        /// Returns true when the checks pass or are skipped (suspended, cancelled, or no
        /// setupTaskCheck). Progress counts five units, from 0 to 5.
        /// </summary>
        public override bool ExecSetup()
        {
            bool success = true;
            // This runs before any progress or title change. A suspended or cancelled task
            // therefore passes the step untouched.
            if (_bolSuspend || _bolCancle)
            {
                msg = "暂停状态或取消则直接退出";
                System.Diagnostics.Debug.WriteLine(msg);
                return success;
            }
            msg = "升级前检测!";
            TipText(msg);
            System.Diagnostics.Debug.WriteLine(msg);
            msg = "检查是否存在检测任务!";
            TipText(msg);
            // The `as` cast gives null when the parameter is missing or is another task type. The
            // step then returns true with no checks run.
            item = TaskInfo.TaskParameter as setupTaskCheck;
            System.Threading.Thread.Sleep(100);
            if (item == null) return success;
            // DoneBytes moves to 1 after the library check, to 2 before the temp-space test, and
            // to 5 after the card checks. The values 3 and 4 are never set here.
            TaskProgress.TotalLength = 5;
            TaskProgress.DoneBytes = 0;
            // Adds a space and the step name to the task's current title.
            TaskInfo.Title = TaskInfo.Title + " " + curStepName;
            System.Threading.Thread.Sleep(100);

            // The unpack component is checked first, because later steps cannot extract packages
            // without it.
            if (CheckZipDllIsNotExists())
            {
                // The error status is set before returning false, so Start's error handler sees a
                // task already marked as failed.
                TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                return false;
            }

            if (CheckDiskSpaceIsNotEnough())
            {
                TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                return false;
            }

            // bolCompleted is set only on this path, which is reached after both checks have
            // passed.
            bolCompleted = true;
            return success;
        }

        /// <summary>
        /// Returns true when the library is missing, meaning the check failed. The Is...NotExists
        /// and Is...NotEnough names read in that same inverted sense.
        /// </summary>
        private bool CheckZipDllIsNotExists()
        {
            bool bln = false;
            msg = "检测是否存在解压组件!";
            TipText(msg);
            // The library is looked for only in the application domain's base directory, which
            // means it must sit beside the running program.
            string appDir = AppDomain.CurrentDomain.BaseDirectory;
            string dll = Path.Combine(appDir, "7z.dll");
            if (!File.Exists(dll))
            {
                msg = "导航助手程序受损，请重新下载安装导航助手!";
                // The error is tagged ZipFileNotExists with the UnZipFile operation, so reports
                // can tell this failure apart from the disk failures.
                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.ZipFileNotExists, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.UnZipFile, msg = "7z.dll文件不存在" });
                Trace.WriteLine(msg, "CheckZipDllIsNotExists");
                bln = true;
            }
            // On success msg still holds the checking message. On failure it holds the
            // damaged-install message.
            System.Diagnostics.Debug.WriteLine(msg);
            // Progress reaches 1 whether or not the library was found.
            TaskProgress.DoneBytes = 1;
            RefreshTaskHandleInfo();
            return bln;
        }
        /// <summary>
        /// Returns true when a check fails and an error has been added. Failures return at once, so
        /// only the first problem is reported.
        /// </summary>
        private bool CheckDiskSpaceIsNotEnough()
        {
            bool bln = false;
            // This local folder under item.TempPath is the staging place for a card swap. It
            // receives the backup from the old card and is the restore source for the new card.
            string backupsrc = Path.Combine(item.TempPath, "NaviOneBackups");
            //检查空间是否充足
            string navioneDrive = "";
            string tempDrive = "";
            long tempFreeSpace = 0;

            // The temp folder must exist even when LocalCheck is false. A missing folder fails the
            // check before any other test runs.
            DirectoryInfo diTemp = new DirectoryInfo(Fenrizo.Base.FileOperation.Util.FileLog.TempPath);

            if (diTemp.Exists)
            {
                DriveInfo tempdi = new DriveInfo(Fenrizo.Base.FileOperation.Util.FileLog.TempPath);
                // TotalFreeSpace is the drive's whole free space. Unlike AvailableFreeSpace, it
                // ignores per-user quotas.
                tempFreeSpace = tempdi.TotalFreeSpace;
                // Name is the drive's root name, for example "C:\", and it is shown inside the
                // space message.
                tempDrive = tempdi.Name;
            }
            else
            {
                msg = "临时下载目录不存在!";
                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.CopyFileFailed, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "临时下载目录不存在" });
                bln = true;
                return bln;
            }

            // When LocalCheck is false, neither the 8 GB test nor progress 2 happens.
            if (item.LocalCheck)
            {
                msg = "检测临时下载目录空间是否足够!";
                TaskProgress.DoneBytes = 2;
                RefreshTaskHandleInfo();
                // Bytes are turned into GiB. For example, 8,589,934,592 free bytes is exactly 8.0
                // and passes.
                if ((double)tempFreeSpace / 1024 / 1024 / 1024 < 8)
                {
                    msg = "导航文件至少需要8G以上存储空间，\r\n请确保【" + tempDrive + "盘】的空间足够。";
                    Trace.WriteLine(msg, "CheckDiskSpaceIsNotEnough");
                    AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.SpaceNoEnough, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "本地磁盘空间不足：" + tempDrive + "" });
                    bln = true;
                    return bln;
                }

            }
            // When NavioneCheck is false, every card and device check is skipped and progress
            // never reaches 5.
            if (item.NavioneCheck)
            {
                //检测导航盘是否只读
                msg = "获取导航所在盘，检查是否只读!";
                // The existence, write-protect and damage checks run only for non-Android targets.
                // Android targets go straight to the space checks.
                if (!item.IsAndroid)
                {
                    tempDrive = "";
                    // tempDrive is reused to hold the card's drive letter. Later messages and the
                    // write and damage checks all use it.
                    tempDrive = DiskUtil.GetDriverName(item.NavionePath);
                    // navioneDrive holds the full card path, not just the drive. That path is
                    // later used as the backup source for a card swap.
                    navioneDrive = item.NavionePath;
                    bool bll = true;
                    if (!string.IsNullOrEmpty(navioneDrive))
                    {
                        DirectoryInfo di = new DirectoryInfo(navioneDrive);
                        // A null or empty NavionePath counts as a missing card.
                        bll = di.Exists;
                    }
                    else bll = false;
                    if (!bll)
                    {
                        msg = "找不到导航存储盘，请检查【" + tempDrive + "】是否存在。";                    
                        AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.NaviNotExists, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "导航盘不存在：" + tempDrive + "" });
                        bln = true;
                        return bln;
                    }

                    //判断导航盘硬盘是否被写保护
                    if (!FileOperation.Operation.WindowFileCopy.CheckDiskIsWrite(tempDrive + ":"))
                    {
                        msg = "导航存储卡被写保护,请按照箭头所示方向将写保护钮拨到另一侧。";
                        AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.NaviWrited, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "导航盘写保护：" + tempDrive + "" });
                        bln = true;
                        return bln;
                    }

                    //磁盘检测
                    if (item.IsGALNOTEC && !FileOperation.Operation.WindowFileCopy.CheckDiskIsDamage(tempDrive + ":"))
                    {
                        msg = "导航盘损坏，请联系客服返厂维修。";
                        AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.NaviWrited, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "导航盘损坏：" + tempDrive + "" });
                        bln = true;
                        return bln;
                    }


                }
                msg = "检测空间是否充足！";
                // Without IsGALNOTEC a shortfall can open a card-size or card-swap dialog. With
                // IsGALNOTEC the branch below checks an Android device or the card folder and
                // offers no dialog.
                if (!item.IsGALNOTEC)
                {
                    string localPath = item.NavionePath;
                    // The file and folder lists for item.Ver come from the service and are passed
                    // to DiskUtil.GetNaviSpace together with the card path. The figure it returns
                    // is what NeedSize is compared against.
                    NaviOneFiles naviOneFiles = JsonSeviceProxy.GetVerFils("", item.Ver);
                    double navioneFreeSpace = DiskUtil.GetNaviSpace(localPath, naviOneFiles.file, naviOneFiles.folder);
                    // Holds the free space of tempDrive in GB. For non-Android targets tempDrive
                    // is the card's letter by this point. The value is used only in the final else
                    // branch, against a threshold of 4.
                    double _tempFreeSpace = CommonUtil.FileSizeConvert(DiskUtil.GetHardDiskSpace(tempDrive), FileSizeUnit.Bytes, FileSizeUnit.GB);
                    // !bln is always true here, since every earlier failure has already returned.
                    if (item.NeedSize > navioneFreeSpace && !bln)//容量不足再次显示
                    {
                        // An area code takes priority and shows the cloud card-size dialog.
                        // Cancelling that dialog fails the check.
                        if (!string.IsNullOrEmpty(item.AreaCode))
                        {
                            //云端换卡
                            UIForm.frmCardSize _frmCardSize = null;
                            _frmCardSize = new UIForm.frmCardSize(item.NeedSize, 1, localPath, item.Ver);
                            // TopMost keeps the card-size dialog above the other windows while it
                            // runs modally.
                            _frmCardSize.TopMost = true;                           
                            _frmCardSize.ShowDialog();
                            if (_frmCardSize.DialogResult != DialogResult.OK)
                            {
                                bln = true;
                                return bln;
                            }                           
                        }
                        else if (!string.IsNullOrEmpty(item.ChangeCard) && Convert.ToInt32(item.ChangeCard) == 1)
                        {
                            msg = "备份参数文件到本地";
                            try
                            {
                                // Parameter files are copied off the card before the swap. A
                                // failed backup is only logged and the swap still goes ahead.
                                BackupParams(navioneDrive, backupsrc);
                            }
                            catch (Exception err)
                            {
                                FileLog.SaveLog(err);
                            }
                            //换卡
                            GlobalSettings.GetSettings().IsNaviOneDetector = false;
                            // The first argument is the opposite of LocalCheck. The other
                            // arguments are the required size, the measured card space and the
                            // card path.
                            UIForm.frmChangeCard _frmChangeCard = new UIForm.frmChangeCard(!item.LocalCheck, item.NeedSize, navioneFreeSpace, localPath);
                            // Places the dialog 111 and 129 pixels from the form three parent
                            // levels above ParentForm. That chain must exist, otherwise this line
                            // throws.
                            _frmChangeCard.Location = new System.Drawing.Point(item.ParentForm.Parent.Parent.Parent.Location.X + 111, item.ParentForm.Parent.Parent.Parent.Location.Y + 129);
                            _frmChangeCard.ShowDialog(item.ParentForm.Parent.Parent.Parent);
                            if (_frmChangeCard.DialogResult == DialogResult.OK)
                            {
                                // The new card path is stored on the parameter object, so it
                                // travels with the task after this step.
                                item.NewNavionePath = _frmChangeCard.NewNaviPath;
                                try
                                {
                                    // The old navigation folder on the new card is wiped before
                                    // the backed-up parameters are restored into it. The local
                                    // backup is then deleted, and errors in this sequence are
                                    // ignored.
                                    navioneDrive = item.NewNavionePath.Substring(0, 1) + "://" + item.NaviPathPath;
                                    if (Directory.Exists(navioneDrive))
                                        Directory.Delete(navioneDrive, true);
                                    if (!Directory.Exists(Path.Combine(navioneDrive, "NaviParamsFile")))
                                        Directory.CreateDirectory(Path.Combine(navioneDrive, "NaviParamsFile"));
                                    BackupParams(backupsrc, navioneDrive);
                                    if (Directory.Exists(backupsrc))
                                        Directory.Delete(backupsrc, true);
                                }
                                catch (Exception err)
                                {
                                }
                                // Runs only after OK. For example, NewNeedSize 32 and NeedSize 16
                                // send "32GB" and "16GB" along with the key and order id.
                                JsonSeviceProxy.updateOrderSize(item.Ukey, _frmChangeCard.NewNeedSize + "GB", item.NeedSize + "GB", item.OrderID, "");
                            }
                            // A cancelled swap dialog does not fail the check. Execution falls
                            // through to progress 5 and a pass.
                            GlobalSettings.GetSettings().IsNaviOneDetector = true;
                        }
                        else
                        {
                            // A temp drive with more than 4 GB free gets the plain "not enough
                            // space" message. Otherwise the user is told to choose a partition or
                            // card upgrade.
                            if (_tempFreeSpace>4)
                            {
                                msg = "导航存储卡至少需要" + item.NeedSize + "G以上存储空间，\r\n请确保【" + tempDrive + "盘】的空间足够。";                           
                                FileOperation.Util.FileLog.WriteLog("CheckTask", msg);
                                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.SpaceNoEnough, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = msg});
                                bln = true;
                                return bln;
                            }
                            else
                            {                                                              
                                msg = "卡容量不足时必须选择分区升级或换卡升级！请联系客服处理！";
                                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.SpaceNoEnough, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "卡容量不足，没有选择分区升级或换卡升级！" });
                                bln = true;
                                return bln;                            
                            }                           
                        }
                    }

                }
                else
                {
                    // Android devices are queried over ADB. Other IsGALNOTEC targets are checked
                    // directly on the card folder.
                    if (item.IsAndroid)
                    {
                        string log = "frmFenrizoUpdate 导航升级时 检查是否使用了一键升级进行升级";
                        FileLog.WriteLog("对连接安卓设备文件进行检查", log);
                        // The percentage of the on-device one-key update, which decides whether
                        // the user is asked to stop it.
                        int YJSJPercentage = GarsaVex.ADB.ADBOperation.GetYJSJProgress();
                        // Only an update that is partway done (1–99%) prompts. Declining to stop
                        // it fails the check.
                        if (YJSJPercentage > 0 && YJSJPercentage < 100)
                        {
                            string msg = string.Format("检测到设备正在一键升级【已完成{0}%】，是否结束当\r\n前下载，使用导航助手重新升级？", YJSJPercentage);
                            MsgResult mrlt = OBDAREXMessageBoxCustom.Shows(msg, "提示", "是", MsgButtonsStyle.Yes, "否", MsgButtonsStyle.Yes, item.ParentForm);
                            if (mrlt == MsgResult.Yes)
                            {
                                // After the on-device update is stopped, checking carries on to
                                // the space test.
                                GarsaVex.ADB.ADBOperation.KillObdarexNaviUpdata();
                            }
                            else
                            {
                                bln = true;
                                return bln;
                            }
                        }

                        //是否跳过设备空间检查
                        bool isSkipAndroidSize = SystemIniCacheManager.GetSystemIniConfigValue("isSkipAndroidSize");
                        // Despite the setting's name, the device space check runs only when it is
                        // true.
                        if (isSkipAndroidSize)
                        {
                            // The NaviOne size and the device space are added together as bytes
                            // and converted to GB before both comparisons below.
                            double iNaviOneSize = GarsaVex.ADB.ADBOperation.GetNaviOneSize();
                            string iAndroidSize = GarsaVex.ADB.ADBOperation.GetAndroidSpaceSize();
                            if (!string.IsNullOrEmpty(iAndroidSize)) iNaviOneSize = iNaviOneSize + CommonUtil.FileSizeConvert(iAndroidSize, FileSizeUnit.Bytes);
                            iNaviOneSize = CommonUtil.FileSizeConvert(iNaviOneSize, FileSizeUnit.Bytes, FileSizeUnit.GB);
                            // A total of 0 is taken to mean the device did not answer, not that it
                            // is full.
                            if (iNaviOneSize == 0)
                            {
                                msg = "检测空间失败，设备离线或已断开，请重启设备！";
                                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.ZipFileNotExists, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "检测空间失败，设备离线或已断开，请重启设备" });
                                bln = true;
                                return bln;
                            }
                            // Any total below the required size fails the check. The error message
                            // reports both the required size and the total that was found.
                            if (iNaviOneSize < item.NeedSize)
                            {
                                msg = "剩余可用空间不足！";
                                AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.SpaceNoEnough, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = "剩余可用空间不足，升级文件大小：" + item.NeedSize + "GB，卡剩余：" + iNaviOneSize });
                                bln = true;
                                return bln;
                            }
                        }
                    }
                    else
                    {
                        string localPath = item.NavionePath;
                        // Both folders sit directly under NavionePath and are deleted recursively.
                        // A locked file makes Directory.Delete throw, which ends the step through
                        // Start.
                        string aUpgrade = System.IO.Path.Combine(item.NavionePath, "upgrade");
                        string aDownload = System.IO.Path.Combine(item.NavionePath, "download");
                        // Leftover upgrade and download folders are deleted before measuring free
                        // space, so their size counts as available.
                        if (Directory.Exists(aUpgrade))
                            Directory.Delete(aUpgrade, true);
                        if (Directory.Exists(aDownload))
                            Directory.Delete(aDownload, true);
                        // Free space is measured as in the branch above, but a shortfall here
                        // always fails and offers no dialog.
                        NaviOneFiles naviOneFiles = JsonSeviceProxy.GetVerFils("", item.Ver);
                        double navioneFreeSpace = DiskUtil.GetNaviSpace(localPath, naviOneFiles.file, naviOneFiles.folder);
                        if (item.NeedSize > navioneFreeSpace && !bln)//容量不足再次显示
                        {
                            msg = "导航存储卡至少需要" + item.NeedSize + "G以上存储空间，\r\n请确保【" + tempDrive + "盘】的空间足够。";
                            FileOperation.Util.FileLog.WriteLog("CheckTask", msg);
                            AddError(msg, new TaskError { ErrorEnum = FileOperation.Enums.TaskErrorErrorEnum.SpaceNoEnough, OperationEnum = FileOperation.Enums.TaskErrorOperationEnum.DisKCheck, msg = msg });
                            bln = true;
                            return bln;                            
                        }
                    }
                }
                // Reached only when NavioneCheck is set and no card or device check failed.
                TaskProgress.DoneBytes = 5;
                RefreshTaskHandleInfo();
            }

            // The method blocks here while the task is suspended, and returns as soon as it is
            // cancelled.
            while (_bolSuspend)
            {
                if (_bolCancle)
                {
                    // bln is still false here. A cancel during suspension therefore reports the
                    // disk check as passed, and ExecSetup marks the step completed.
                    msg = curStepName + "取消状态则直接退出";
                    System.Diagnostics.Debug.WriteLine(msg);
                    return bln;
                }
                System.Threading.Thread.Sleep(500);
            }
            System.Diagnostics.Debug.WriteLine(msg);
            return bln;
        }
        /// <summary>
        /// Copies three top-level parameter files and the NaviParamsFile tree from src to aim,
        /// overwriting existing copies. Nothing happens when src is missing.
        /// </summary>
        private static void BackupParams(string src, string aim)
        {         
            // With no source folder nothing is created at the target either, not even its
            // NaviParamsFile folder.
            if (!Directory.Exists(src))
                return;
            // CreateDirectory also creates aim itself, so a fresh target path can be given.
            if (!Directory.Exists(Path.Combine(aim, "NaviParamsFile")))
                Directory.CreateDirectory(Path.Combine(aim, "NaviParamsFile"));
            // Each of the three files is copied only if it exists, and existing copies at the
            // target are overwritten.
            string file = Path.Combine(src, "NaviUpdateInfo.obdarex");
            if (File.Exists(file))
                File.Copy(file, Path.Combine(aim, "NaviUpdateInfo.obdarex"), true);
            file = Path.Combine(src, "navibackuptip.obdarex");
            if (File.Exists(file))
                File.Copy(file, Path.Combine(aim, "navibackuptip.obdarex"), true);
            file = Path.Combine(src, "Naviasn.obdarex");
            if (File.Exists(file))
                File.Copy(file, Path.Combine(aim, "Naviasn.obdarex"), true);

            string sPath = Path.Combine(src, "NaviParamsFile");           
            string aPath = Path.Combine(aim, "NaviParamsFile");

            // CopyFile then copies the NaviParamsFile subtree recursively.
            CopyFile(sPath, aPath);                    
        }

        //递归文件夹
        private static void CopyFile(string srcPath, string aimPath)
        {
            // Adds a trailing separator so that plain concatenation forms child paths. For example
            // "D:\x" becomes "D:\x\".
            if (aimPath[aimPath.Length - 1] != Path.DirectorySeparatorChar)
                aimPath += Path.DirectorySeparatorChar;
            // The target folder is created before the source is checked. A missing source
            // therefore still leaves an empty target folder.
            if (!Directory.Exists(aimPath))
                Directory.CreateDirectory(aimPath);
            if (!Directory.Exists(srcPath))
                return;

            // Returns the full paths of both the files and the subfolders in srcPath.
            string[] fileList = Directory.GetFileSystemEntries(srcPath);
            foreach (string file in fileList)
            {
                // The name is taken after the last backslash, which matches Path.GetFileName for
                // Windows paths.
                int idex = file.LastIndexOf("\\");
                string fileName2 = file.Substring(idex + 1);
                // Any entry whose name matches the running executable's file name, ignoring case,
                // is skipped.
                if (fileName2.ToLower() != Path.GetFileName(Application.ExecutablePath).ToLower())
                {
                    // Subfolders recurse with the same target naming, so the tree structure is
                    // kept.
                    if (Directory.Exists(file))
                                CopyFile(file, aimPath + Path.GetFileName(file));
                    else
                    {
                        try
                        {
                            // A failed file copy is logged and skipped so the remaining files are
                            // still copied. Errors on folders are not caught here.
                            File.Copy(file, aimPath + Path.GetFileName(file), true);
                        }
                        catch (Exception ex)
                        {
                            FileLog.WriteLog("换卡升级备份参数", "备份文件失败：" + file + ex.Message);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs the checks and fires the success or error handler. Exceptions fire the error
        /// handler and are rethrown.
        /// </summary>
        public override bool Start()
        {
            bool e = false;
            // When no delegates are attached, the tip is skipped.
            if (delegates != null)
                delegates.TipText(new ParaTipText(TaskInfo, "正在执行" + curStepName));
            try
            {
                // ExecSetup also returns true when the step is skipped, so the success handler
                // fires for skipped steps too.
                e = ExecSetup();
                if (e)
                    OnSuccessHandler(TaskInfo);
                else
                    OnErrorHandler(TaskInfo);
            }
            catch (Exception ex)
            {
                OnErrorHandler(TaskInfo);
                // The error handler has already fired by the time the exception reaches the
                // caller.
                throw ex;
            }
            return e;
        }

        /// <summary>
        /// Stopping is always a cancel, and ExecSetup polls the flag to exit.
        /// </summary>
        public override void Stop()
        {
            // Only a Normal status moves to Suspend. Any other status is left unchanged.
            if (curSetupExecStatus == EnumSetupExecStatus.Normal)
            {
                curSetupExecStatus = EnumSetupExecStatus.Suspend;
            }
            // ExecSetup reads _bolCancle at its start and again inside the suspend wait of the
            // disk check.
            _bolCancle = true;
        }
    }
}
