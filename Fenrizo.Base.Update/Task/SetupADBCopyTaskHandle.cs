/*
 * Copies a downloaded update onto an Android navigation device over ADB, as one step of a setup
 * task. ExecSetup reads the setupTaskADBCopy parameter and runs one of two pairs: PrepADBCopy then
 * DoADBCopy, or PrepSPADBCopy then DoSPADBCopy when IsSp is set. Each Prep method rearranges the
 * unpacked folders under sourcePath, writes batch scripts through NavioneCommon, and checks the
 * ADB environment and the device state. Each Do method runs one script through RunCommand while
 * RefreshTaskProgress advances an estimated progress figure on a pool thread. The methods share
 * state through the item field, TaskProgress, curSetupExecStatus, msg and bolCompleted, so a Prep
 * method must run before its Do method.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;

using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Update.Task;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.Update.Task.Interface;
using GarsaVex.ADB;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// ADB 文件拷贝
    /// </summary>
    public class SetupADBCopyTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// Task parameter assigned by ExecSetup. Every other method reads sourcePath, targetPath,
        /// OnlyAPP or IsSp from it and assumes ExecSetup has already set it.
        /// </summary>
        setupTaskADBCopy item = null;
        /// <summary>
        /// Signature used to start RefreshTaskProgress with BeginInvoke and to wait for it with
        /// EndInvoke.
        /// </summary>
        private delegate void RefreshTaskProgressDelegate(long TotalLength);
        public SetupADBCopyTaskHandle()
        {
            this.curStepName = "Andriod文件拷贝";
        }
        /// <summary>
        /// 执行ADB文件拷贝
        /// </summary>
        /// <returns></returns>
        public override bool ExecSetup()
        {
            bool success = true;
            // A suspended or cancelled task returns true before it reads the parameter, so no
            // handler runs and bolCompleted is left unchanged.
            if (this._bolSuspend || this._bolCancle)
            {
                this.msg = this.curStepName + "暂停状态则直接退出";
                System.Diagnostics.Debug.WriteLine(this.msg);
                return success;
            }

            this.msg = "检查是否存在setupTaskADBCopy任务!";
            TipText(this.msg);

            // The as cast yields null both for a missing parameter and for one of another type;
            // either way the step ends with true and nothing is copied.
            item = this.TaskInfo.TaskParameter as setupTaskADBCopy;
            Thread.Sleep(100);
            if (item == null)
                return success;


            // Progress starts with a total of 1 byte, not 0, so the total stays above zero even
            // when no data files are counted. DoADBCopy reads a total of 0 as failure, and only
            // RunCommand sets that value.
            this.TaskProgress.TotalLength = 1;
            this.TaskProgress.DoneBytes = 0;

            this.TaskInfo.Title = this.TaskInfo.Title + " " + this.curStepName;
            Thread.Sleep(100);

            //检查文件系统，预置ADB文件，生成拷贝、安装等脚本
            if (item.IsSp)
            {
                // The copy runs only if its Prep method returns true. A false result skips the Do
                // call and goes straight to the error handler below.
                if (!this.PrepSPADBCopy())
                    success = false;
                //存在文件系统，执行文件拷贝
                if (success)
                    success = DoSPADBCopy();
            }
            else
            {
                if (!this.PrepADBCopy())
                    success = false;
                //存在文件系统，执行文件拷贝
                if (success)
                    success = DoADBCopy();
            }

            // Handlers fire only if the task was not suspended or cancelled in the meantime.
            // Otherwise the result is still returned and bolCompleted is still set, but neither
            // handler runs.
            if (!this._bolSuspend && !this._bolCancle)
            {
                if (success)
                    OnSuccessHandler(this.TaskInfo);
                else
                    OnErrorHandler(this.TaskInfo);
            }
            this.bolCompleted = true;
            return success;
        }

        #region 预置ADB文件，生成拷贝、安装等脚本
        /// <summary>
        /// 预置ADB文件，生成拷贝、安装等脚本
        /// </summary>
        /// <returns></returns>
        private bool PrepADBCopy()
        {
            // Works in stages, each in its own try block: find APKs, prepare the ADB folders, move
            // the unpacked folders, write the scripts, check the environment, check the device. A
            // checking stage that finds a problem adds a TaskError, sets curSetupExecStatus to
            // Error and returns false. An exception is only logged, and the next stage still runs.
            bool success = true;
            string batCmds = "";
            string source = "";
            string target = "";
            // The source folder doubles as the ADB working folder: the scripts, the Navione data
            // folder and the moved install folders all end up under it.
            string ADBPath = item.sourcePath;
            string ADBRootFolderPath = System.IO.Path.Combine(item.sourcePath, "Navione\\");//download文件夹

            bool setup = false;
            bool dataListInfoFlag = true;//下载到的数据信息文件完备性检查
            bool blnADBDir = true;//判断ADB环境文件是否存在

            try
            {

                //检查安装包
                //检查是否 APK
                source = item.sourcePath;
                target = item.targetPath;
                if (System.IO.Directory.Exists(source))
                {
                    string[] filelist = System.IO.Directory.GetFileSystemEntries(source);
                    // A missing sourcePath, or one with fewer than two entries, leaves batCmds
                    // empty and setup false. The next stage turns that into the no-APK error.
                    if (filelist.Length >= 2)//至少2个文件
                    {
                        System.Text.StringBuilder apkAdb = new StringBuilder();
                        for (int i = 0; i < filelist.Length; i++)
                        {
                            source = filelist[i];
                            // Any entry without "navione" in its name counts as an install folder,
                            // so the earlier name tests only add cases where the name also holds
                            // "navione". Plain files are passed over, since only folders are
                            // searched for APKs.
                            if (System.IO.Directory.Exists(source) && (source.IndexOf("安装包") >= 0 || source.ToLower().IndexOf("安装文件") >= 0 || source.ToLower().IndexOf("install") >= 0 || source.ToLower().IndexOf("navione") == -1))
                            {
                                //APK 安装，只安装地图APK，不自动安装 NaviServeice.apk
                                string[] apklist = System.IO.Directory.GetFiles(source);
                                foreach (string apk in apklist)
                                {
                                    if (apk.IndexOf("NaviService.apk") > -1)
                                    {
                                        //NaviService.apk 不用这个，走旧框架，新的有下载类框架NaviOneCmd 有下载逻辑，不需要处理
                                    }
                                    else if (apk.IndexOf(".apk") > -1)
                                    {
                                        setup = true;
                                        FileInfo df = new FileInfo(apk);
                                        // The install line names the APK directly under ADBPath
                                        // rather than in its subfolder, because ADBPath is the
                                        // destination the move stage gives install folders. Each
                                        // APK adds one line that starts with CRLF; for example,
                                        // two APKs give two adb install -r lines.
                                        apkAdb.Append("\r\nadb install -r " + System.IO.Path.Combine(ADBPath, df.Name));
                                    }
                                }
                            }
                        }
                        if (apkAdb.Length > 0)
                            batCmds = apkAdb.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception during the scan is only logged, so APKs found before it still count
                // toward setup and batCmds.
                FileLog.SaveLog(ex);
            }

            // setup is false when sourcePath is missing, has fewer than two entries, or holds no
            // matching .apk file, or when the scan threw before it found one.
            try
            {
                //APK不存在直接返回
                if (!setup)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy 没有APK安装包");
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "没有APK安装包";
                    this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = "没有APK安装包" });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }


            //创建下载环境
            try
            {
                // Prepares the ADB tools in ADBPath and the Navione folder that receives the map
                // data. It then removes any existing install scripts before new ones are written
                // further down.
                NavioneCommon.CreateAdbEnv(ADBPath);
                //创建NaviOne目录
                if (!System.IO.Directory.Exists(ADBRootFolderPath))
                    System.IO.Directory.CreateDirectory(ADBRootFolderPath);
                try
                {
                    NavioneCommon.DeleteFile(System.IO.Path.Combine(ADBPath, "install.bat"));
                    NavioneCommon.DeleteFile(System.IO.Path.Combine(ADBPath, "installApp.bat"));
                    NavioneCommon.DeleteFile(System.IO.Path.Combine(ADBPath, "installAPK.bat"));
                }
                catch (Exception exi)
                {
                    FileLog.SaveLog(exi);
                }
                string Navione_O_FolderPath = System.IO.Path.Combine(ADBPath, "NavioneOld\\");
                if (!System.IO.Directory.Exists(Navione_O_FolderPath))
                    System.IO.Directory.CreateDirectory(Navione_O_FolderPath);
                string NaviOneOldParamsFilePath = System.IO.Path.Combine(Navione_O_FolderPath, "NaviParamsFile");
                if (!System.IO.Directory.Exists(NaviOneOldParamsFilePath))
                    System.IO.Directory.CreateDirectory(NaviOneOldParamsFilePath);

                NavioneCommon.DeleteFolder(Navione_O_FolderPath, false);

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            //移动目标文件到指定的目录
            try
            {
                // The Navione folder created above sits under sourcePath. The rescan therefore
                // counts it toward the two-entry minimum, and its name also passes the navione
                // test.
                source = item.sourcePath;
                target = item.targetPath;

                //检查文件内是否存在 NaviOne文件夹
                if (System.IO.Directory.Exists(source))
                {
                    string[] filelist = System.IO.Directory.GetFileSystemEntries(source);
                    if (filelist.Length >= 2)//至少2个文件
                    {
                        for (int i = 0; i < filelist.Length; i++)
                        {
                            source = filelist[i];
                            if (source.ToLower().IndexOf("navione") >= 0)
                            {
                                //移动Navione_folder 1.文件夹路径   2.目标路径
                                NavioneCommon.MoveFolder(source, ADBRootFolderPath);
                                FileLog.WriteLog("ucSetup SetupStartCopy", "将解压后的目标文件，移动到NaviOne文件夹 sourcePath " + source + " NavionePath " + ADBRootFolderPath);


                                //开始计算文件传输数据量
                                string[] dataList = System.IO.Directory.GetFileSystemEntries(ADBRootFolderPath);
                                for (int j = 0; j < dataList.Length; j++)
                                {
                                    string file = dataList[j];
                                    if (System.IO.File.Exists(file))
                                    {
                                        FileInfo df = new FileInfo(file);
                                        this.TaskProgress.TotalLength += df.Length;
                                    }
                                }
                                //假设预置操作 占用 10 M 进度
                                this.TaskProgress.DoneBytes = 10;
                                this.RefreshTaskHandleInfo();
                            }
                            else if (source.IndexOf("安装包") >= 0 || source.IndexOf("安装文件") >= 0 || source.ToLower().IndexOf("install") >= 0 || source.ToLower().IndexOf("navione") == -1)
                            {
                                // Install folders go to ADBPath, which is where the adb install
                                // lines in batCmds already point.
                                NavioneCommon.MoveFolder(source, ADBPath);
                                FileLog.WriteLog("ucSetup SetupStartCopy", "将解压后的APK移动到temp文件夹 sourcePath " + source + " NavionePath " + ADBPath);
                            }
                        }
                    }
                    else
                    {
                        // Reached only when sourcePath exists but has fewer than two entries; a
                        // missing sourcePath leaves the flag true.
                        dataListInfoFlag = false;
                        FileLog.WriteLog("ucSetup SetupStartCopy", "没文件或只有1个文件-说明解压有问题 " + source);
                    }
                }

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }


            try
            {
                if (!dataListInfoFlag)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy 数据不完整");
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "数据不完整";
                    this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = "ADBCopy 数据不完整" });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }


            // OnlyAPP picks WriteBatApp or WriteBat, and DoADBCopy picks installApp.bat or
            // install.bat by the same flag, so the two choices have to agree. WriteAPKBat runs in
            // both cases.
            try
            {
                //创建执行拷贝的脚本（refresh is add） RDC 升级文件
                if (item.OnlyAPP)
                {
                    NavioneCommon.WriteBatApp("", batCmds, ADBPath);

                }
                else
                {
                    NavioneCommon.WriteBat("", batCmds, ADBPath);
                }
                NavioneCommon.WriteAPKBat("", batCmds, ADBPath);
            }
            catch (Exception ex)
            {
                // A failed write adds an error but does not return. The CheckAdbEnv stage below
                // decides whether the step stops.
                this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.预置更新包资源, msg = "创建批处理命令的脚本" });
                FileLog.SaveLog(ex);
            }

            try
            {
                // Checked with the same OnlyAPP flag that chose the script writer.
                blnADBDir = NavioneCommon.CheckAdbEnv(ADBPath, item.OnlyAPP);
                if (!blnADBDir)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy ADB执行环境和批处理文件异常");
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "ADB执行环境和批处理文件异常";
                    this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = "ADB执行环境和批处理文件异常" });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }




            //检查ADB设备状态
            try
            {
                // Only ADBDebug passes. Every other state, NA included, is mapped to a user
                // message and fails the step; several attached devices get a message of their own.
                // An exception from GetADBState is only logged, so the method goes on and returns
                // true.
                ADBConnectState adbConnectState = ADBConnectState.NA;
                adbConnectState = GarsaVex.ADB.ADBManage.GetADBState();
                if (adbConnectState != ADBConnectState.ADBDebug)
                {
                    string connectStateMsg = "";
                    if (adbConnectState == ADBConnectState.EmulationDriverException || adbConnectState == ADBConnectState.NaviONEDriverException)
                        connectStateMsg = "导航设备ADB驱动异常，请重启电脑后重试。";
                    else if (adbConnectState == ADBConnectState.OffLine)
                        connectStateMsg = "导航设备离线，请重启导航设备后重试。";
                    else if (adbConnectState == ADBConnectState.Multiple)
                        connectStateMsg = "存在多个安卓设备，请只保留星途PND设备。";
                    else if (adbConnectState == ADBConnectState.KPND_OTHER)
                        connectStateMsg = "星途KPNDAndroid设备异常。";
                    else
                        connectStateMsg = "设备断开或异常，请重新插拔USB后重连设备。";
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy 检查设备状态及ADBDebug状态 " + adbConnectState.ToString() + " 拷贝安装失败！" + connectStateMsg);
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;

                    this.AddError(connectStateMsg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = connectStateMsg });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            // Progress restarts at 1 byte before the copy, and RefreshTaskProgress counts up from
            // here toward the total gathered above.
            this.TaskProgress.DoneBytes = 1;
            // Nothing in this method sets success to false, so every path that reaches this line
            // returns true.
            return success;
        }

        /// <summary>
        /// 执行ADB文件拷贝
        /// </summary>
        /// <returns></returns>
        private bool DoADBCopy()
        {
            // Starts the progress thread, runs the script and blocks until it ends, then waits for
            // the progress thread. Failure is read only from the state RunCommand leaves behind,
            // not from the script output text.
            string path = item.sourcePath;
            bool success = true;
            string result = "";
            //异步执行，刷新进度条
            RefreshTaskProgressDelegate updateProgress = RefreshTaskProgress;
            // The total is passed by value at this moment. Later changes to TotalLength, such as
            // RunCommand setting it to zero on failure, do not move the loop's target.
            IAsyncResult asyncResult1 = updateProgress.BeginInvoke(this.TaskProgress.TotalLength, null, null);

            FileLog.WriteLog("ucSetup SetupStartCopy", "开始执行批处理命令，实现将下载数据拷贝到设备中。 " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            if (item.OnlyAPP)
                result = this.RunCommand(System.IO.Path.Combine(path, "installApp.bat"), true);
            else
                result = this.RunCommand(System.IO.Path.Combine(path, "install.bat"), true);

            FileLog.WriteLog("ucSetup SetupStartCopy", "\r\n\r\n RunCommand install.bat 执行批处理命令返回信息： \r\n\r\n" + result);
            // A missing script makes RunCommand return an empty string without touching progress
            // or status, so this check still sees success.
            if (this.TaskProgress.TotalLength == 0 || this.curSetupExecStatus == EnumSetupExecStatus.Error)
                success = false;


            FileLog.WriteLog("ucSetup SetupStartCopy", "结束执行批处理命令，实现将下载数据拷贝到设备中" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            // Blocks until the progress loop ends. The loop stops when DoneBytes reaches the
            // snapshot total, which RunCommand sets on success, or when IsCompleted, suspend or
            // cancel is seen. Waiting can take up to one more 5-second sleep.
            updateProgress.EndInvoke(asyncResult1);
            Console.WriteLine("taskDelegate.EndInvoke 完成");
            // Returns false when RunCommand reported a script failure through the progress total
            // or the error status.
            return success;
        }
        #endregion

        #region 预置ADB文件，生成拷贝、安装等脚本
        /// <summary>
        /// 预置ADB文件，生成拷贝、安装等脚本
        /// </summary>
        /// <returns></returns>
        private bool PrepSPADBCopy()
        {
            // Follows the same staged flow as PrepADBCopy, but without the APK search, the
            // old-script cleanup and the NavioneOld folders. It writes one script with WriteSPBat
            // and checks it with CheckSPAdbEnv.
            bool success = true;
            string ADBPath = item.sourcePath;
            string ADBRootFolderPath = System.IO.Path.Combine(item.sourcePath, "Navione\\");//download文件夹

            bool blnADBDir = true;//判断ADB环境文件是否存在

            string source = "";
            string target = "";
            bool dataListInfoFlag = true;//下载到的数据信息文件完备性检查

            try
            {

                //创建下载环境
                NavioneCommon.CreateAdbEnv(ADBPath);
                if (!System.IO.Directory.Exists(ADBRootFolderPath))
                    System.IO.Directory.CreateDirectory(ADBRootFolderPath);

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            //移动目标文件到指定的目录
            try
            {
                // No APK check runs before this stage, so a missing sourcePath passes every file
                // stage: dataListInfoFlag stays true and TotalLength stays at 1.
                source = item.sourcePath;
                target = item.targetPath;

                //检查文件内是否存在 NaviOne文件夹
                if (System.IO.Directory.Exists(source))
                {
                    string[] filelist = System.IO.Directory.GetFileSystemEntries(source);
                    if (filelist.Length >= 2)//至少2个文件
                    {
                        for (int i = 0; i < filelist.Length; i++)
                        {
                            source = filelist[i];
                            if (source.ToLower().IndexOf("navione") >= 0)
                            {
                                //移动Navione_folder 1.文件夹路径   2.目标路径
                                NavioneCommon.MoveFolder(source, ADBRootFolderPath);
                                FileLog.WriteLog("ucSetup SetupStartCopy", "将解压后的目标文件，移动到NaviOne文件夹 sourcePath " + source + " NavionePath " + ADBRootFolderPath);


                                //开始计算文件传输数据量
                                string[] dataList = System.IO.Directory.GetFileSystemEntries(ADBRootFolderPath);
                                for (int j = 0; j < dataList.Length; j++)
                                {
                                    string file = dataList[j];
                                    if (System.IO.File.Exists(file))
                                    {
                                        FileInfo df = new FileInfo(file);
                                        this.TaskProgress.TotalLength += df.Length;
                                    }
                                }
                                //假设预置操作 占用 10 M 进度
                                this.TaskProgress.DoneBytes = 10;
                                this.RefreshTaskHandleInfo();
                            }
                            else if (source.IndexOf("安装包") >= 0 || source.IndexOf("安装文件") >= 0 || source.ToLower().IndexOf("install") >= 0 || source.ToLower().IndexOf("navione") == -1)
                            {
                                NavioneCommon.MoveFolder(source, ADBPath);
                                FileLog.WriteLog("ucSetup SetupStartCopy", "将解压后的APK移动到temp文件夹 sourcePath " + source + " NavionePath " + ADBPath);
                            }
                        }
                    }
                    else
                    {
                        dataListInfoFlag = false;
                        FileLog.WriteLog("ucSetup SetupStartCopy", "没文件或只有1个文件-说明解压有问题 " + source);
                    }
                }

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }


            try
            {
                if (!dataListInfoFlag)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy 数据不完整");
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "数据不完整";
                    this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = "ADBCopy 数据不完整" });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }


            try
            {
                //创建执行拷贝的脚本（refresh is add） RDC 升级文件
                NavioneCommon.WriteSPBat(ADBPath);
            }
            catch (Exception ex)
            {
                this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.预置更新包资源, msg = "创建批处理命令的脚本" });
                FileLog.SaveLog(ex);
            }

            try
            {
                blnADBDir = NavioneCommon.CheckSPAdbEnv(ADBPath, item.OnlyAPP);
                if (!blnADBDir)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy ADB执行环境和批处理文件异常");
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "ADB执行环境和批处理文件异常";
                    this.AddError(msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = "ADB执行环境和批处理文件异常" });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }




            //检查ADB设备状态
            try
            {
                // Same device gate as PrepADBCopy: any state other than ADBDebug fails the step
                // with a message for that state.
                ADBConnectState adbConnectState = ADBConnectState.NA;
                adbConnectState = GarsaVex.ADB.ADBManage.GetADBState();
                if (adbConnectState != ADBConnectState.ADBDebug)
                {
                    string connectStateMsg = "";
                    if (adbConnectState == ADBConnectState.EmulationDriverException || adbConnectState == ADBConnectState.NaviONEDriverException)
                        connectStateMsg = "导航设备ADB驱动异常，请重启电脑后重试。";
                    else if (adbConnectState == ADBConnectState.OffLine)
                        connectStateMsg = "导航设备离线，请重启导航设备后重试。";
                    else if (adbConnectState == ADBConnectState.Multiple)
                        connectStateMsg = "存在多个安卓设备，请只保留星途PND设备。";
                    else if (adbConnectState == ADBConnectState.KPND_OTHER)
                        connectStateMsg = "星途KPNDAndroid设备异常。";
                    else
                        connectStateMsg = "设备断开或异常，请重新插拔USB后重连设备。";
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy 检查设备状态及ADBDebug状态 " + adbConnectState.ToString() + " 拷贝安装失败！" + connectStateMsg);
                    this.curSetupExecStatus = EnumSetupExecStatus.Error;

                    this.AddError(connectStateMsg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.执行更新操作, msg = connectStateMsg });
                    return false;
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            this.TaskProgress.DoneBytes = 1;
            return success;
        }

        /// <summary>
        /// 执行ADB文件拷贝
        /// </summary>
        /// <returns></returns>
        private bool DoSPADBCopy()
        {
            // Runs installsp.bat whatever OnlyAPP is set to, with the same progress thread and the
            // same result rules as DoADBCopy.
            string path = item.sourcePath;
            bool success = true;
            string result = "";
            //异步执行，刷新进度条
            RefreshTaskProgressDelegate updateProgress = RefreshTaskProgress;
            IAsyncResult asyncResult1 = updateProgress.BeginInvoke(this.TaskProgress.TotalLength, null, null);

            FileLog.WriteLog("ucSetup SetupStartCopy", "开始执行批处理命令，实现将下载数据拷贝到设备中。 " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            result = this.RunCommand(System.IO.Path.Combine(path, "installsp.bat"), true);
            FileLog.WriteLog("ucSetup SetupStartCopy", "\r\n\r\n RunCommand installsp.bat 执行批处理命令返回信息： \r\n\r\n" + result);
            if (this.TaskProgress.TotalLength == 0 || this.curSetupExecStatus == EnumSetupExecStatus.Error)
                success = false;


            FileLog.WriteLog("ucSetup SetupStartCopy", "结束执行批处理命令，实现将下载数据拷贝到设备中" + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
            updateProgress.EndInvoke(asyncResult1);
            Console.WriteLine("taskDelegate.EndInvoke 完成");
            return success;
        }
        #endregion

        /// <summary>
        ///刷新任务进度(异步线程功能)
        /// </summary>
        /// <param name="TotalLength">文件总大小</param>
        private void RefreshTaskProgress(long TotalLength)
        {
            // Estimates progress: every 5 seconds DoneBytes grows by 15 MiB (15,728,640 bytes)
            // until it reaches the total passed in. For example, a total of 104,857,601 reached
            // from 1 needs 7 rounds, about 35 seconds, because 6 rounds reach only 94,371,841.
            Console.WriteLine("异步开始");
            while (this.TaskProgress.DoneBytes < TotalLength)
            {
                // The stop checks come before the sleep, so the increment after the sleep still
                // runs once the script has finished. DoneBytes can then end above the total by up
                // to one step.
                if (this._bolSuspend || this._bolCancle || this.IsCompleted)
                {
                    break;
                }
                System.Threading.Thread.Sleep(5000);

                this.TaskProgress.DoneBytes += 15 * 1024 * 1024;
                this.RefreshTaskHandleInfo();
            }
            Console.WriteLine("异步完成");


        }


        #region 执行Windows系统命令
        private string RunCommand(string batFile, bool wait)
        {
            try
            {
                // Runs a batch file hidden through cmd.exe, gathers its stdout and stderr lines
                // into one string and turns recognised adb lines into status text. The outcome is
                // reported through TaskProgress: on success DoneBytes equals TotalLength, on
                // failure TotalLength becomes 0.
                StringBuilder result = new StringBuilder();
                string TempPath = FileLog.TempPath;
                string AppPath = AppDomain.CurrentDomain.BaseDirectory;
                // Drops the trailing character of BaseDirectory so that the folder path can be cut
                // out of output lines.
                AppPath = AppPath.Remove(AppPath.Length - 1);
                Process proc = new Process();
                // A missing script returns an empty string at once and leaves progress, status and
                // bolCompleted untouched.
                if (!System.IO.File.Exists(batFile))
                {
                    return  "";
                }
                if (string.IsNullOrEmpty(batFile))
                {
                    return  "";
                }
                // /c makes cmd.exe exit when the script ends, so WaitForExit below can return. The
                // quotes keep paths with spaces intact.
                ProcessStartInfo startInfo = new ProcessStartInfo("cmd.exe", "/c \"" + batFile + "\"");
                bool success = true;//命令行是否成功
                startInfo.CreateNoWindow = true;
                startInfo.ErrorDialog = false;
                // UseShellExecute has to be false for the stream redirection set here.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = startInfo;
                // Called once for each output line; e.Data is null at the end of the stream, and
                // the empty check skips it.
                proc.OutputDataReceived += (sender, e) =>
                {
                    Console.WriteLine(e.Data);
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        string reModel = e.Data.Trim();
                        FileLog.WriteLog("ucSetup RunCommand proc.OutputDataReceived", reModel);

                        // Strips the temp and application folder paths, so result holds shorter,
                        // relative-looking lines.
                        reModel = reModel.Replace(TempPath, "");
                        reModel = reModel.Replace(AppPath, "");
                        result.AppendLine(reModel);

                        // The first keyword that matches sets the status text, so the order of the
                        // tests matters; for example, an "adb push" line yields the copying
                        // message. A line that matches none still calls TipText, with an empty
                        // msg.
                        msg = "";
                        if (reModel.IndexOf("adb pull") >= 0)
                        {
                            msg = "【拷贝安装】备份数据中...";
                        }
                        else if (reModel.IndexOf("adb uninstall") >= 0)
                        {
                            msg = "【拷贝安装】卸载程序中...";
                        }
                        else if (reModel.IndexOf("adb shell mkdir") >= 0)
                        {
                            msg = "【拷贝安装】创建目录中...";
                        }
                        else if (reModel.IndexOf("adb push") >= 0)
                        {
                            msg = "【拷贝安装】拷贝文件中...";
                        }
                        else if (reModel.IndexOf("adb install") >= 0)
                        {
                            msg = "【拷贝安装】安装程序中...";
                        }
                        else if (reModel.IndexOf("adb shell am") >= 0)
                        {
                            msg = "【拷贝安装】启动程序中...";
                        }
                        else if (reModel.IndexOf("exit") >= 0)
                        {
                            msg = "【拷贝安装】完成";
                        }

                        TipText(msg);
                    }
                };

                // stderr decides failure: any of four adb error phrases ends the run as failed,
                // and one exact push summary marks the copy as done early.
                proc.ErrorDataReceived += (sender, e) =>
                {
                    bool checkFlag = true;
                    string msgerror = "";
                    Console.WriteLine(e.Data);
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        string reModel = e.Data.Trim();
                        FileLog.WriteLog("ucSetup RunCommand proc.DataReceived", reModel);

                        reModel = reModel.Replace(TempPath, "");
                        reModel = reModel.Replace(AppPath, "");
                        result.AppendLine(reModel);

                        checkFlag = true;
                        if (reModel.IndexOf("protocol failure") >= 0 || reModel.IndexOf("failed to copy") >= 0)
                        {
                            //拷贝失败
                            this.msg = msgerror = "【拷贝安装失败】拷贝失败！";
                            TipText(this.msg);
                            FileLog.WriteLog("ucSetup RunCommand proc.DataReceived", msgerror + " " + reModel);
                            checkFlag = false;
                        }
                        else if (reModel.IndexOf("device not found") >= 0)
                        {
                            //找不到设备
                            this.msg = msgerror = "【拷贝安装失败】找不到设备！";
                            TipText(this.msg);
                            FileLog.WriteLog("ucSetup RunCommand proc.DataReceived", msgerror + " " + reModel);
                            checkFlag = false;
                        }
                        else if (reModel.IndexOf("device offline") >= 0)
                        {
                            //设备离线
                            this.msg = msgerror = "【拷贝安装失败】设备已断开或离线！";
                            TipText(this.msg);
                            FileLog.WriteLog("ucSetup RunCommand proc.DataReceived", msgerror + " " + reModel);
                            checkFlag = false;
                        }
                        else
                        {
                            //只有成功的标记存在才会成功
                            if (reModel.IndexOf("17 files pushed. 0 files skipped.") >= 0)
                                this.TaskProgress.DoneBytes = this.TaskProgress.TotalLength;
                        }


                        // On failure, the TaskInfo status is updated, a server log is posted, the
                        // process handle is closed and the captured success flag is cleared. The
                        // code after WaitForExit reads that flag.
                        if (!checkFlag)
                        {
                            FileLog.WriteLog("ucSetup RunCommand 文件拷贝失败！", msgerror + " " + reModel);
                            this.TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                            DownServiceProxy.PostServerLog("", "frmFenrizoUpdate RunCommand", msgerror + " " + reModel, "2", "");
                            try
                            {
                                proc.Close();
                            }
                            catch { }
                            this.bolCompleted = true;
                            success = false;

                            //同步错误任务日志
                            this.curSetupExecStatus = EnumSetupExecStatus.Error;
                            this.AddError(this.msg, new TaskError() { ErrorEnum = TaskErrorErrorEnum.ADB文件拷贝失败, OperationEnum = TaskErrorOperationEnum.文件安装与拷贝, msg = msgerror });
                        }
                    }
                };
                proc.Exited += new EventHandler((sender, e) =>
                {
                    this.bolCompleted = true;
                    if (e != null)
                    {
                        FileLog.WriteLog("ucSetup RunCommand proc.Exited", "退出批处理 " + e.ToString().Trim());
                    }
                    else
                        FileLog.WriteLog("ucSetup RunCommand proc.Exited", "退出批处理");
                });
                // The handlers are attached before Start and the async reads begin right after it,
                // so no line is missed.
                proc.Start();


                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                // Both callers pass true. With false, the method goes on after half a second and
                // reports success unless stderr has already failed the run.
                if (wait)
                {
                    // WaitForExit without a timeout also waits for the redirected streams to
                    // drain, so result and success are final when it returns.
                    proc.WaitForExit();
                }
                else
                    Thread.Sleep(500);

                // This is the only way the outcome leaves the method: DoADBCopy and DoSPADBCopy
                // read a TotalLength of zero as failure.
                if (success)
                    this.TaskProgress.DoneBytes = this.TaskProgress.TotalLength;
                else
                    this.TaskProgress.TotalLength = 0;
                this.bolCompleted = true;

                return result.ToString();
                
            }
            catch (Exception ex)
            {
                // An exception marks only TaskInfo as errored and returns an empty string;
                // progress and curSetupExecStatus are left as they were.
                this.TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                FileLog.SaveLog(ex);
            }
            return string.Empty;
        }
        #endregion

    }
}
