/*
 * Installs Android packages on a device through adb as one setup step. ExecSetup takes the
 * setupTaskAPK parameter. PrepAPK then scans the unpacked subfolders of TempNaviPath, gathers adb
 * commands, moves every package up into that folder and has installAPK.bat written there.
 * DoAPKInstall runs the script through cmd.exe via RunCommand and checks the collected output.
 * Most exceptions are logged and the flow goes on; the step fails only when no package is found,
 * when the script is missing after preparation, or when the output contains error:.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Update.Task.Interface;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// Installs Android packages: writes installAPK.bat from the unpacked package folders, then
    /// runs it.
    /// </summary>
    public class SetupAPKTaskHandle : SetupTaskHandle
    {
        /// <summary>
        /// Set by ExecSetup and read by PrepAPK and DoAPKInstall, so DoAPKInstall, though public,
        /// needs ExecSetup to have assigned it first.
        /// </summary>
        private setupTaskAPK item = null;

        public SetupAPKTaskHandle()
        {
            curStepName = "Android安装APK";
        }

        public override bool ExecSetup()
        {
            bool result = true;


            // Paused or cancelled before starting counts as success without touching the device.
            if (_bolSuspend || _bolCancle)
            {
                msg = curStepName + "暂停状态则直接退出";
                System.Diagnostics.Debug.WriteLine(msg);
                return result;
            }

            msg = "检查是否存在SetupAPK任务!";
            TipText(msg);
            // A task whose parameter is not a setupTaskAPK ends here with true and changes neither
            // progress nor title.
            item = TaskInfo.TaskParameter as setupTaskAPK;
            Thread.Sleep(100);
            if (item == null)
            {
                return result;
            }

            // Progress has only two states here: DoneBytes 0 before preparation, then 1 (or
            // TotalLength) once the script is written or run.
            TaskProgress.TotalLength = 1;
            TaskProgress.DoneBytes = 0;

            // The step name is appended on every call, so running ExecSetup twice on one task adds
            // it twice.
            TaskInfo.Title = TaskInfo.Title + " " + curStepName;
            Thread.Sleep(100);

            // The install script runs only if preparation produced installAPK.bat.
            if (PrepAPK(item.NaviName) == false)
            {
                result = false;
            }

            if (result)
            {
                result = DoAPKInstall();
            }

            // Handlers are skipped on pause or cancel, but the step is still marked completed.
            if (!_bolSuspend && !_bolCancle)
            {
                if (result)
                    OnSuccessHandler(TaskInfo);
                else
                    OnErrorHandler(TaskInfo);
            }

            // The step is marked completed on every path past the parameter check, whether it
            // succeeded, failed or was paused.
            bolCompleted = true;
            return result;
        }

        /// <summary>
        /// Builds the install commands from subfolders, moves the packages up into tempNaviPath,
        /// and writes the script; the commands point at the moved locations.
        /// </summary>
        private bool PrepAPK(String naviName)
        {
            String tempNaviPath = item.TempNaviPath;

            bool result = true;
            bool hasApk = false;
            // sIni collects the adb install lines and sBat the push and chmod lines for the
            // service packages. Both reach WriteH651APKBat only after the packages have been
            // moved.
            StringBuilder sIni = new StringBuilder();
            StringBuilder sBat = new StringBuilder();

            bool ret = true;

            try
            {
                if (Directory.Exists(tempNaviPath))
                {
                    // Only direct subfolders are listed; packages nested deeper are neither used
                    // nor moved.
                    string[] adirs = Directory.GetDirectories(tempNaviPath);
                    // Subfolders are scanned only when there are at least two of them; with fewer,
                    // no APK is found and preparation fails.
                    if (adirs.Length >= 2)
                    {
                        // The test runs on the full path, so the parent counts too. With
                        // tempNaviPath "C:\navione\tmp", every subfolder contains navione, and
                        // only those naming 安装包, 安装文件 or install are used.
                        foreach (string adir in adirs)
                        {
                            // A folder counts if it looks like an install folder or does not
                            // contain navione in its name.
                            if (adir.IndexOf("安装包") >= 0 ||
                                adir.ToLower().IndexOf("安装文件") >= 0 ||
                                adir.ToLower().IndexOf("install") >= 0 ||
                                adir.ToLower().IndexOf("navione") == -1)
                            {
                                string[] afiles = Directory.GetFiles(adir);
                                foreach (string afile in afiles)
                                {
                                    //in k550 service need to update.
                                    if (afile.IndexOf("NaviService.apk") > -1 || afile.IndexOf("NaviWatchDog.apk") > -1 || afile.IndexOf("NaviWatchDogK550.apk") > -1)
                                    {
                                        sBat.AppendLine("adb push " + Path.Combine(tempNaviPath, new FileInfo(afile).Name) + " system/app");
                                        sBat.AppendLine("adb shell chmod 644 /system/app/" + new FileInfo(afile).Name);
                                    }
                                    else if (afile.IndexOf(".apk") > -1)
                                    {
                                        hasApk = true;
                                        FileInfo fi = new FileInfo(afile);
                                        // -r reinstalls over an existing package so data stays on
                                        // the device.
                                        sIni.AppendLine("\r\nadb install -r " + Path.Combine(tempNaviPath, fi.Name));
                                        
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An exception here leaves hasApk as it was, so a scan that fails before any
                // package is seen leads to the no-APK error below.
                FileLog.SaveLog(e);
            }

            try
            {
                //如果遍历后未发现apk安装包，则返回false
                if (!hasApk)
                {
                    FileLog.WriteLog("ucSteup.cs", "PrepAPK 没有APK安装包");

                    // The step status is set to Error before returning, so the caller sees the
                    // reason along with the false result.
                    curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "没有APK安装包";
                    AddError(msg, new TaskError()
                    {
                        ErrorEnum = TaskErrorErrorEnum.升级任务已经存在,
                        OperationEnum = TaskErrorOperationEnum.检查安装环境,
                        msg = "没有APK安装包"
                    });

                    return false;
                }
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }
            

            try
            {
                //启动环境
                NavioneCommon.CreateAdbEnv(tempNaviPath);

                try
                {
                    // The old script is deleted first so its presence later proves WriteH651APKBat
                    // wrote a new one.
                    NavioneCommon.DeleteFile(Path.Combine(tempNaviPath, "installAPK.bat"));
                }
                catch (Exception e)
                {
                    FileLog.SaveLog(e);
                }
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }

            try
            {
                if (Directory.Exists(tempNaviPath))
                {
                    // Repeats the same folder filter as the first pass, so every package that got
                    // a command line is among the files moved here.
                    string[] adirs = Directory.GetDirectories(tempNaviPath);
                    if (adirs.Length >= 2)
                    {
                        foreach (string adir in adirs)
                        {
                            if (adir.IndexOf("安装包") >= 0 ||
                                adir.ToLower().IndexOf("安装文件") >= 0 ||
                                adir.ToLower().IndexOf("install") >= 0 ||
                                adir.ToLower().IndexOf("navione") == -1)
                            {
                                string[] afiles = Directory.GetFiles(adir);
                                foreach (string afile in afiles)
                                {
                                    // Every .apk is moved, service packages included, which is
                                    // where the sBat push lines expect them.
                                    if (afile.IndexOf(".apk") > -1)
                                    {
                                        FileInfo fi = new FileInfo(afile);
                                        //移动安装包文件
                                        File.Move(afile, Path.Combine(tempNaviPath, fi.Name));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }

            try
            {
                NavioneCommon.WriteH651APKBat("", sIni, tempNaviPath, sBat, naviName);
            }
            catch (Exception e)
            {
                AddError(msg, new TaskError()
                {
                    ErrorEnum = TaskErrorErrorEnum.升级任务已经存在,
                    OperationEnum = TaskErrorOperationEnum.创建批处理命令的脚本,
                    msg = "创建批处理命令的脚本"
                });
                FileLog.SaveLog(e);
            }

            try
            {
                // A missing script fails the step even when WriteH651APKBat threw, since that
                // error is only logged.
                if (!File.Exists(Path.Combine(tempNaviPath, "installAPK.bat")))
                    ret = false;

                if (!ret)
                {
                    FileLog.WriteLog("ucSteup.cs", "SetupStartCopy ADB执行环境和批处理文件异常");

                    curSetupExecStatus = EnumSetupExecStatus.Error;
                    msg = "ADB执行环境和批处理文件异常";
                    AddError(msg, new TaskError()
                    {
                        ErrorEnum = TaskErrorErrorEnum.升级任务已经存在,
                        OperationEnum = TaskErrorOperationEnum.检查安装环境,
                        msg = "ADB执行环境和批处理文件异常"
                    });

                    return false;
                }
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
            }
            // This equals the TotalLength of 1 set in ExecSetup, so progress shows full before the
            // script has run.
            TaskProgress.DoneBytes = 1;
            // result is never cleared in this method, so reaching this line always means true.
            return result;
        }

        /// <summary>
        /// 用按进度条来表示进度
        /// </summary>
        /// <param name="TotalLength"></param>
        private void RefreshTaskProgress(long TotalLength)
        {
            // Each pass waits 5 s and adds 15728640 bytes until DoneBytes reaches TotalLength.
            // With TotalLength 31457280 and a start at 0, it takes two passes; suspend, cancel or
            // completion end it sooner.
            Console.WriteLine("异步开始");
            while (TaskProgress.DoneBytes < TotalLength)
            {
                if (_bolSuspend || _bolCancle || IsCompleted)
                {
                    break;
                }
                Thread.Sleep(5000);
                TaskProgress.DoneBytes += 15728640;
                RefreshTaskHandleInfo();
            }
            Console.WriteLine("异步完成");
        }

        /// <summary>
        /// Waits for the script to end. Returns false when adb reported an error (no unit, more than
        /// one); the script's exit code is never checked.
        /// </summary>
        public bool DoAPKInstall()
        {
            string tempNaviPath = item.TempNaviPath;

            bool result = true;
            string strtrmp = "";

            FileLog.WriteLog("ucSetup SetupStartCopy", "开始执行批处理命令，实现将下载数据拷贝到设备中。 " + System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToLongTimeString());
            // Runs with wait set, so the whole output is collected before it is checked.
            strtrmp = RunCommand(Path.Combine(tempNaviPath, "installAPK.bat"), true);
            FileLog.WriteLog("ucSetup SetupStartCopy", "\r\n\r\n RunCommand install.bat 执行批处理命令返回信息： \r\n\r\n" + strtrmp);
            // The match is a case-sensitive substring over stdout and stderr together. A line such
            // as "error: closed" fails the step, while "Error:" does not.
            if (strtrmp.IndexOf("error:") >= 0)
                result = false;
            FileLog.WriteLog("ucSetup SetupStartCopy", "结束执行批处理命令，实现将下载数据拷贝到设备中" + System.DateTime.Now.ToLongDateString() + " " + System.DateTime.Now.ToLongTimeString());

            Console.WriteLine("taskDelegate.EndInvoke 完成");
            return result;
        }

        /// <summary>
        /// 执行Cmd命令，实现下载文件到设备。
        /// </summary>
        /// <param name="batFile"></param>
        /// <param name="wait"></param>
        /// <returns></returns>
        private string RunCommand(string batFile, bool wait)
        {
            string strOutput = string.Empty;
            StringBuilder sBuilder = new StringBuilder();

            try
            {
                string tempPath = FileLog.TempPath;
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                // Drops the trailing character of the base directory, usually the separator, so
                // the replacement below also hits the folder path written without it.
                appPath = appPath.Remove(appPath.Length - 1);

                Process proc = new Process();


                // A missing script gives empty output and no progress change.
                if (!File.Exists(batFile))
                    return "";
                if (String.IsNullOrEmpty(batFile))
                    return "";
                
                // The quotes keep a script path containing spaces as one argument to cmd /c.
                ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c \"" + batFile + "\"");

                bool runStatus = true;

                psi.CreateNoWindow = true;
                psi.ErrorDialog = false;
                // Shell execute must be off for stdout and stderr to be redirected.
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                proc.StartInfo = psi;
                // Both handlers append to the same builder as lines arrive, so stdout and stderr
                // lines interleave in arrival order. Each line is logged in full before the two
                // paths are stripped.
                proc.OutputDataReceived += new System.Diagnostics.DataReceivedEventHandler(
                    delegate(object sender, System.Diagnostics.DataReceivedEventArgs e)
                    {
                        Console.WriteLine(e.Data);
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            string Info = e.Data.Trim();
                            FileLog.WriteLog("ucSetup RunCommand proc.OutputDataReceived", Info);
                            // Strips the temp and application folders from the returned text. For
                            // example, a line containing tempPath followed by \a.apk keeps only
                            // \a.apk.
                            Info = Info.Replace(tempPath, "");
                            Info = Info.Replace(appPath, "");
                            sBuilder.AppendLine(Info);
                        }
                    }
                 );
                proc.ErrorDataReceived += new System.Diagnostics.DataReceivedEventHandler(
                    delegate(object sender, System.Diagnostics.DataReceivedEventArgs e)
                    {
                        string Info = "";

                        Console.WriteLine(e.Data);
                        if (!String.IsNullOrEmpty(e.Data))
                        {
                            Info = e.Data.Trim();
                            FileLog.WriteLog("ucSetup RunCommand proc.DataReceived", Info);
                            Info = Info.Replace(tempPath, "");
                            Info = Info.Replace(appPath, "");
                            sBuilder.AppendLine(Info);
                        }
                    }
                 );
 
                // Exited fires only when EnableRaisingEvents is true, which is never set here.
                proc.Exited += (sender, e) =>
                {
                    bolCompleted = true;
                    if (e != null)
                    {
                        FileLog.WriteLog("ucSetup RunCommand proc.Exited", "退出批处理 " + e.ToString().Trim());
                    }
                    else
                        FileLog.WriteLog("ucSetup RunCommand proc.Exited", "退出批处理");

                };


                proc.Start();
                // Asynchronous reading can start only after Start; the events then fill sBuilder
                // on other threads.
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();
                // Without wait, the script runs on in the background and progress is set full
                // after 500 ms, before adb finishes.
                if (wait)
                {
                    // The parameterless wait also waits for the redirected streams to reach their
                    // end, so sBuilder holds every line when it is read below.
                    proc.WaitForExit();
                }
                else
                    Thread.Sleep(500);
                // runStatus is never changed, so progress is always set to full here.
                if (runStatus)
                {
                    TaskProgress.DoneBytes = TaskProgress.TotalLength;
                }
                else
                {
                    TaskProgress.TotalLength = 0;
                }
                // Completion is set here and again in ExecSetup, whatever the script's output
                // said.
                bolCompleted = true;
                strOutput = sBuilder.ToString();
            }
            catch (System.Exception ex)
            {
                TaskInfo.TaskHandleStatus = TaskHandleStatus.出现错误;
                FileLog.SaveLog(ex);
                // An empty string contains no error:, so DoAPKInstall reports success after an
                // exception here; the error shows only in TaskHandleStatus and the log.
                return string.Empty;
            }

            return strOutput;
        }

        /// <summary>
        /// Same signature as RefreshTaskProgress, so that method can be invoked through this
        /// delegate.
        /// </summary>
        private delegate void RefreshTaskProgressDelegate(long TotalLength);
    }
}
