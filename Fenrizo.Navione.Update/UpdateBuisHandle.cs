/*
 * Runs the device-side steps of a navigation update: checking copied data against a staged source
 * tree, writing activation and backup-tip records, clearing old data and parameter files, and
 * installing on Android by running a staged batch file. Nearly every path branches on the device
 * system type. WinCE work goes straight to the file system under NaviPath, while Android work goes
 * through ADB and first requires ADBManage to report exactly the OK state. installAPK chains these
 * steps in order: an optional data-loss check, the ADB state check, the batch run, then an
 * optional APK-loss check. Failures are mostly caught, logged through FileLog and turned into a
 * false result or a silent return rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Core;
using Fenrizo.Base.Update;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.Model.Enums;
using GarsaVex.NaviOneDetector;
using GarsaVex.NetWork;
using GarsaVex.Control;
using GarsaVex.Down;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.ParaInfo;


using GarsaVex.ADB;
using GarsaVex.Navione;


namespace Fenrizo.Navione.Update
{
    /// <summary>
    /// The values start at 1001, so default(ProjectEnum), which is 0, matches none of the named
    /// members.
    /// </summary>
    public enum ProjectEnum
    {
        OnlyApp = 1001,//'纯导航应用升级
        OEMUpgrade = 1002, //'OEM定制升级
        KPNDUpgrade = 1003, //'KPND升级
        Sp = 1004,//定制点升级
    }

    public class UpdateBuisHandle
    {
        public string EmailMsg="";


        public string DevInfo = "";
        /// <summary>
        /// 活动码文本信息_附加
        /// </summary>
        public string DevKeyInfo = "";
        static EventHandler k;
        


        /// <summary>
        /// 体检 检查导航设备数据
        /// </summary>
        /// <param name="updateParameters"></param>
        /// <returns></returns>
        public bool Testing(UpdateTransferParameters updateParameters)
        {
            //检查是否是 安卓设备  如果是安卓设备不检查
            if (CoreManager.LinkNavione != null)
            {
                // An Android link passes at once and a null link fails before any path is built.
                // Only a non-Android link reaches the file comparison.
                if (CoreManager.LinkNavione.IsAndorid) return true;
            }
            else return false;
            //检查
            FileLog.WriteLog("FilesComparison 文件对比", "开始体检 ");
            // If NaviPathPath is an absolute path, Path.Combine returns it alone and drops
            // TempPath.
            string SourcePath = Path.Combine(updateParameters.TempPath, updateParameters.NaviPathPath);

            // Passing false means files lying directly in the navigation root are not compared.
            // Only subfolders, and every level below them, have their files checked.
            bool s = FilesComparison(CoreManager.LinkNavione.NaviPath, SourcePath, false);
            
            return s;
        }
        /// <summary>
        /// 体检 检测导航参数文件
        /// </summary>
        /// <param name="SavePath"></param>
        /// <param name="SourcePath"></param>
        /// <returns></returns>
        static bool FilesComparison(string SavePath, string SourcePath,bool isCompFile)
        {
            // A null or empty path on either side counts as a pass, so a missing setting never
            // fails the check.
            if (string.IsNullOrEmpty(SourcePath) || string.IsNullOrEmpty(SavePath)) return true;

            DirectoryInfo theFolder = new DirectoryInfo(SourcePath);
            // Files are judged only by existence and byte length. For example, a 1024-byte source
            // file matched by any 1024-byte target file passes, whatever its contents.
            if(isCompFile)
            {
                //遍历文件
                FileInfo[] fileInfo = theFolder.GetFiles();
                foreach (FileInfo NextFile in fileInfo)
                {
                    // The walk is driven by the source, so extra files or folders present only in
                    // the target are never looked at.
                    string strCurFile = Path.Combine(SavePath, NextFile.Name);
                    FileInfo fsi = new FileInfo(strCurFile);
                    if (!fsi.Exists)
                    {
                        FileLog.WriteLog("FilesComparison 文件对比", "体检失败 文件丢失 " + strCurFile);
                        // The first missing file ends the whole recursive walk, and its target
                        // path is logged.
                        return false;
                    }
                    else
                    {
                        if (!(NextFile.Length == fsi.Length))
                        {
                            FileLog.WriteLog("FilesComparison 文件对比", "体检失败 文件损坏 " + strCurFile);
                            return false;
                        }
                    }
                }
            }

            //遍历文件夹
            DirectoryInfo[] dirInfo = theFolder.GetDirectories();
            foreach (DirectoryInfo NextFolder in dirInfo)
            {
                // Each source subfolder name is mirrored under the target. For example, source
                // "T\N" with target "E:\NaviOne" and subfolder "Map" compares "T\N\Map" with
                // "E:\NaviOne\Map". Child calls pass true, so files are compared at every level
                // below the root.
                if (!FilesComparison(Path.Combine(SavePath, NextFolder.Name), Path.Combine(SourcePath, NextFolder.Name), true)) return false;

            }
            // Reached when nothing failed, which includes a source folder with no subfolders at
            // all.
            return true;
        }

        /// <summary>
        /// Takes the source path first, the reverse of FilesComparison's order. A missing target
        /// gives false, and a length mismatch also gives false. A missing source makes the Length
        /// read throw FileNotFoundException, which this method does not catch.
        /// </summary>
        static bool FileComparison(string SourcePath, string SavePath)
        {
          
            FileInfo fsiSource = new FileInfo(SourcePath);
            FileInfo fsiSave = new FileInfo(SavePath);

            if (!fsiSave.Exists) return false;

            if (!(fsiSource.Length == fsiSave.Length))
            {
                return false;
            }
            FileLog.WriteLog("FilesComparison 文件对比", "体检成功 ");
            return true;
        }

        public void SaveFile(UpdateBaseInfo updateNaviInfo)
        {
            if (updateNaviInfo == null) return;
            // A null info object is ignored. Otherwise its sn, ver and asn fields go to the string
            // overload in that order.
            SaveFile(updateNaviInfo.sn, updateNaviInfo.ver, updateNaviInfo.asn);
        }


        /// <summary>
        /// 回写 导航配置参数
        /// </summary>
        /// <param name="navione"></param>
        public void SaveNaviConfig(NavioneInfo navione)
        {
            if (navione == null) return;
            ANaviReader naviRead = null;
            // Only DeviceType_WinCE gets the WinCE reader. Android and any other value fall
            // through to the Android reader.
            if (navione.NaviSysType == EnumNaviSysType.DeviceType_WinCE)
                naviRead = new WinCEDeviceNaviReader();
            else
                naviRead = new AndriodDeviceNaviReader();
            naviRead.NaviDevice = navione;
            // The ASN is written first and the backup tip second, both through the same reader
            // instance bound to this device.
            naviRead.SaveASN();
            //save navibackuptip.obdarex
            //插入 backup 记录 
            naviRead.saveNavibackupTip();
        }
        /// <summary>
        /// 回写 激活信息
        /// </summary>
        public void SaveFile(string sn, string ver, string asn)
        {
            // The log line is written only when FileLog.isUpdateLog is set, and it is written
            // before either save runs.
            if (FileLog.isUpdateLog) FileLog.ReqLog("frmFenrizoUpdate.cs SaveFile", "回写激活码" + " sn " + sn + " ver " + ver + " asn " + asn);
            try
            {
                // An exception here skips SaveNavibackupTip. Any exception from either call is
                // logged and swallowed, so callers never see a failure.
                SaveASN(asn);
                SaveNavibackupTip(sn, ver, asn);

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }
        #region 导航端处理

        public void SaveNavibackupTip(NavioneInfo navione)
        {
            if (navione == null) return;
            ANaviReader naviRead = null;
            // Uses the same WinCE-or-else reader selection as SaveNaviConfig, but writes only the
            // backup tip.
            if (navione.NaviSysType == EnumNaviSysType.DeviceType_WinCE)
                naviRead = new WinCEDeviceNaviReader();
            else
                naviRead = new AndriodDeviceNaviReader();
            naviRead.NaviDevice = navione;
            naviRead.saveNavibackupTip();
        }
        public void SaveNavibackupTip(UpdateBaseInfo updateNaviInfo)
        {
            if (updateNaviInfo == null) return;
            // A null info object is ignored. Otherwise its fields are forwarded to the string
            // overload.
            SaveNavibackupTip(updateNaviInfo.sn, updateNaviInfo.ver, updateNaviInfo.asn);
        }
        public void SaveNavibackupTip(string sn, string ver, string asn)
        {
        }
        public void SaveASN(NavioneInfo navione)
        {
            if (navione == null) return;
            ANaviReader naviRead = null;
            // Uses the same reader selection as SaveNaviConfig, but writes only the ASN.
            if (navione.NaviSysType == EnumNaviSysType.DeviceType_WinCE)
                naviRead = new WinCEDeviceNaviReader();
            else
                naviRead = new AndriodDeviceNaviReader();
            naviRead.NaviDevice = navione;
            naviRead.SaveASN();
        }
        public void SaveASN(string asn)
        {
        }
        #endregion

        #region

        public void DeleteNaviOne(NavioneInfo navione)
        {
            try
            {
                if (navione != null)
                {
                    // Only a WinCE device has its whole NaviPath folder removed recursively.
                    // Android devices and a null device are left untouched.
                    if (navione.NaviSysType == Fenrizo.Base.Model.Enums.EnumNaviSysType.DeviceType_WinCE)
                    {
                        string path = navione.NaviPath;
                        Directory.Delete(path, true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors such as a missing folder, a locked file or a null path are logged here
                // instead of reaching the caller.
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
            }
        }

        public void DeleteOldData(NavioneInfo navione)
        {
            try
            {
                if (navione != null)
                {
                    if (navione.NaviSysType == Fenrizo.Base.Model.Enums.EnumNaviSysType.DeviceType_WinCE)
                    {
                        string path = navione.NaviPath;

                        // When CommonUtil.IsContinueUpdate returns true for this SN and Ver, the
                        // method returns before anything is deleted.
                        if (Fenrizo.Base.FileOperation.Util.CommonUtil.IsContinueUpdate(navione.SN, navione.Ver)) return;

                        if (FileLog.isUpdateLog) FileLog.ReqLog("DeleteOldData", "删除原来的导航数据" + path);
                        // FilterFile is a shared static list, so it is cleared before being
                        // refilled. Without the clear, names added by an earlier caller would
                        // still apply to the DeleteFolder calls below.
                        DeleteFileUtil.FilterFile.Clear();
                        DeleteFileUtil.FilterFile.Add("AddrParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("CustomCamera.obdarex");
                        DeleteFileUtil.FilterFile.Add("HisTrackParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("RPRouteSchemeParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("OffenUsedParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("HisPositionParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("KCloudParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("RPParams.obdarex");
                        DeleteFileUtil.FilterFile.Add("CurPos.obdarex");
                        DeleteFileUtil.FilterFile.Add("OldDest.obdarex");
                        DeleteFileUtil.FilterFile.Add("navibackuptip.obdarex");
                        DeleteFileUtil.FilterFile.Add("NaviUpdateInfo.obdarex");
                        DeleteFileUtil.FilterFile.Add("UIID.OBDAREX");
                        DeleteFileUtil.FilterFile.Add("Naviasn.obdarex");
                        DeleteFileUtil.FilterFile.Add("cldasn.obdarex");

                        // An empty path skips everything. A folder that does not exist is created
                        // empty. Only a folder that already exists is cleared.
                        if (!string.IsNullOrEmpty(path))
                        {
                            if(!Directory.Exists(path))
                                Directory.CreateDirectory(path);
                            else
                            {
                                DeleteFileUtil.DeleteFolder(path,false);
                                // Also clears a Games folder at the root of the same drive. For
                                // example, a path of "E:\NaviOne" gives "E:\Games".
                                DeleteFileUtil.DeleteFolder(Path.GetPathRoot(path) + "Games",false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// 针对 包含安卓和winds CE设备 统一处理APK安装
        /// </summary>
        /// <returns></returns>
        public bool installAPK(UpdateTransferParameters updateParameters)
        {
            // The result starts true and ends false if the loss check finds loss, ADB is not in
            // the OK state, or the APK check after install reports loss.
            bool isOK = true;
            #region 检查数据文件是否丢失
            NavioneInfo navione = updateParameters.DevItem;
            if (FileLog.isCheckLoss)
            {
                // CheckDataFileIsLoss reports true for a null device. So with isCheckLoss set, a
                // null DevItem gives false, while without it a null DevItem skips every step and
                // returns true.
                if (CheckDataFileIsLoss(navione))
                    isOK = false;
            }
            #endregion
            // WinCE devices skip the whole Android branch and simply return the loss-check result.
            if (navione != null && isOK)
            {

                if (navione.NaviSysType == Fenrizo.Base.Model.Enums.EnumNaviSysType.DeviceType_Andorid)
                {
                    //安卓APK的安装新方式
                    FileLog.WriteLog("frmFenrizoUpdate.cs installEnd", "安装完成-新方式apk的安装与参数文件统一采用bat一次性处理");
                    try
                    {
                        ADBConnectState devState = ADBConnectState.None;

                        // Any ADB state other than OK sets isOK to false, which blocks the batch
                        // run below.
                        isOK = IsADBExOK(ref devState);
                        if (!isOK)
                        {
                            string devStateInfo = "";
                            // The state-to-message mapping only feeds the log line. isOK stays
                            // false whatever the message is.
                            if (devState == ADBConnectState.ADB_OFFLINE || devState == ADBConnectState.ADB_DRIVER_ERROR)
                                devStateInfo = "导航设备ADB驱动异常，请重启电脑后重试。";
                            else if (devState == ADBConnectState.UN_FIND_DEVICE)
                                devStateInfo = "导航设备离线，请重启导航设备后重试。";
                            else if (devState == ADBConnectState.ADB_MULT_DEVICE)
                                devStateInfo = "存在多个安卓设备，请只保留VoyaraPND设备。";
                            else if (devState == ADBConnectState.ANDRIOD_DEVICE_WaitFor)
                                devStateInfo = "VoyaraKPNDAndroid设备异常。";
                            else
                                devStateInfo = "设备断开或异常，请重新插拔USB后重连设备。";
                            FileLog.WriteLog("frmFenrizoUpdate.cs installEnd", " 检查设备状态及ADBDebug状态 " + devState.ToString() + "。" + devStateInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }

                    #region  安装 apk 和参数文件
                    {
                        if (isOK)
                        {
                            try
                            {
                        

                                FileLog.WriteLog("frmFenrizoUpdate installAPK.bat", "开始执行批处理命令，实现安装APK。 " + DateTime.Now.ToLongDateString() + " " + DateTime.Now.ToLongTimeString());
                                // Runs installAPK.bat from TempPath and passes TempPath so it can
                                // be stripped from the captured output. The returned text is only
                                // logged, not inspected.
                                string rr = RunCommand(Path.Combine(updateParameters.TempPath, "installAPK.bat"), updateParameters.TempPath, true);
                                // The server log is posted as soon as the batch returns, whatever
                                // the batch printed.
                                DownServiceProxy.PostServerLog(updateParameters.UrlHead, "Update installAPK", "安装apk", "1", "");
                                FileLog.WriteLog("frmFenrizoUpdate installAPK.bat", "\r\n\r\n执行批处理命令，实现安装APK。返回信息： \r\n\r\n" + rr);
                                if (FileLog.isCheckLoss)
                                {
                                    // After installing, a reported APK loss flips the result to
                                    // false. An exception anywhere in this block is logged and
                                    // leaves isOK true.
                                    if (NavioneCommon.checkIsLossAPK())
                                        isOK = false;
                                }
                            }
                            catch (Exception ex)
                            {
                                FileLog.SaveLog(ex);
                            }
                        }
                    }
                    #endregion
                }
            }
            return isOK;
        }





        /// <summary>
        /// 针对 包含安卓和winds CE设备 删除不用的参数文件 例如账号同步 访问统计 等等文件
        /// </summary>
        /// <returns></returns>
        public bool DeleteParamFiles(NavioneInfo devItem)
        {
            // The flag is true only if a parameter file was matched or, on Android, a non-empty
            // name was processed. A null device or a missing folder returns false.
            bool chkFlag = false;
            try
            {
                if (devItem != null)
                {
                    FileLog.WriteLog("frmFenrizoUpdate.cs DeleteParamFiles", "删除不用的参数文件-- 在导航升级或恢复时将原有某些参数文件删除，避免版本不一至引起冲突");

                    // Android gets the ADB path. WinCE and any other system type take the local
                    // file-system branch.
                    if (devItem.NaviSysType == EnumNaviSysType.DeviceType_Andorid)
                    {
                        //安卓APK的安装新方式
                        chkFlag = DeleteAndoridParamFiles();
                    }
                    else
                    {
                        //winCE 设备
                        string path = devItem.NaviPath;
                        // NaviUpdateInfo.obdarex is always removed on WinCE devices, even when it is
                        // not on the configured delete list.
                        if (File.Exists(Path.Combine(path, "NaviUpdateInfo.obdarex")))
                        {
                            File.Delete(Path.Combine(path, "NaviUpdateInfo.obdarex"));
                        }

                        // This check comes after the NaviUpdateInfo delete. A null NaviPath makes
                        // Path.Combine throw, and the catch below turns that into a false result.
                        if (!Directory.Exists(path)) return chkFlag;

                        // A trailing backslash is added before listing files, so the paths
                        // returned by GetFiles begin with this folder.
                        chkFlag = DeleteWindowParamFiles(path + @"\");
                        
                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return chkFlag;
        }

        #endregion



        /// <summary>
        /// 检查数据文件是否有丢失
        /// </summary>
        private static bool CheckDataFileIsLoss(NavioneInfo devItem)
        {
            // The flag starts true, so a null device is reported as having lost files.
            bool flag = true;
            if (devItem != null)
            {
                FileLog.WriteLog("frmFenrizoUpdate.cs CheckDataFileIsLoss()", "检查数据文件是否有丢失");

                // Either the system type or the IsAndorid flag routes the device to the ADB check.
                if (devItem.NaviSysType == EnumNaviSysType.DeviceType_Andorid || devItem.IsAndorid)
                {
                    try
                    {
                        ADBConnectState devState = ADBConnectState.None;

                        // If ADB is not OK, the flag becomes false. That means "no loss reported",
                        // and the file check below is skipped.
                        flag = IsADBExOK(ref devState);
                        if (!flag)
                        {
                            string devStateInfo = "";
                            if (devState == ADBConnectState.ADB_OFFLINE || devState == ADBConnectState.ADB_DRIVER_ERROR)
                                devStateInfo = "导航设备ADB驱动异常，请重启电脑后重试。";
                            else if (devState == ADBConnectState.UN_FIND_DEVICE)
                                devStateInfo = "导航设备离线，请重启导航设备后重试。";
                            else if (devState == ADBConnectState.ADB_MULT_DEVICE)
                                devStateInfo = "存在多个安卓设备，请只保留VoyaraPND设备。";
                            else if (devState == ADBConnectState.ANDRIOD_DEVICE_WaitFor)
                                devStateInfo = "VoyaraKPNDAndroid设备异常。";
                            else
                                devStateInfo = "设备断开或异常，请重新插拔USB后重连设备。";
                            FileLog.WriteLog("frmFenrizoUpdate.cs CheckDataFileIsLoss()", " 检查设备状态及ADBDebug状态 " + devStateInfo +  devState.ToString() );
                        }

                        try
                        {
                            // An exception from this call is swallowed and leaves the flag true,
                            // which reports loss. For example: ADB is OK, so the flag is true; the
                            // check then throws, so true is returned.
                            if (flag)
                                flag = NavioneCommon.checkIsLossFileAndorid();
                        }
                        catch { }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }
                    return flag;
                }
                else
                {
                    try 
                    {

                        // Non-Android devices always report no loss.
                        return false; 
                    }
                    catch 
                    {
                      
                    }
                    
                }
            }
            return flag;
        }


        /// <summary>
        /// Returns true only when GetADBState returns OK. The state is written back through ref so
        /// callers can map it to a message. If GetADBState throws, devState keeps the caller's
        /// value (None for both callers) and the result is false.
        /// </summary>
        private static bool IsADBExOK(ref ADBConnectState devState)
        {
            bool flag = false;
            try
            {
                #region 设备状态
                devState = ADBManage.GetADBState();
                if (devState == ADBConnectState.OK)
                {
                    flag = true;
                }
                
                #endregion
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }

            return flag;
        }

     


        
        /// <summary>
        /// Runs a batch file through cmd.exe with stdout and stderr read asynchronously into one
        /// shared StringBuilder. Returns the collected lines, with the TempPath and
        /// application-folder prefixes removed.
        /// </summary>
        string RunCommand(string batFile, string TempPath, bool wait)
        {
            try
            {
                StringBuilder result = new StringBuilder();
                string AppPath = AppDomain.CurrentDomain.BaseDirectory;
                // Drops the trailing separator from the base directory. For example, "C:\App\"
                // becomes "C:\App", so "C:\App\adb.exe" in the output is logged as "\adb.exe".
                AppPath = AppPath.Remove(AppPath.Length - 1);

                string strCurCMD = "";
                Process proc = new Process();
                // The wait argument is overwritten, so every call blocks until the batch exits.
                // The parameterless WaitForExit also waits for the async output handlers to
                // finish, so the returned text is complete.
                wait = true;

                #region 执行批处理文件，返回信息
                // File.Exists returns false for null or empty input, so both of those, as well as
                // a missing file, return an empty string here.
                if (!File.Exists(batFile)) return "";
                if (string.IsNullOrEmpty(batFile)) return "";

                // Quoting the path keeps a batch path that contains spaces as one argument to cmd
                // /c.
                ProcessStartInfo psi = new ProcessStartInfo("cmd.exe", "/c \"" + batFile + "\"");
                psi.CreateNoWindow = true;
                psi.ErrorDialog = false;
                // Redirecting stdout and stderr requires UseShellExecute to be false.
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                psi.RedirectStandardError = true;
                psi.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = psi;

                // The stdout handler records in strCurCMD the last adb command it recognises, and
                // the stderr handler reads that value. The reset happens before the empty check,
                // so every stdout event, blank or not, clears the previous command.
                proc.OutputDataReceived += (sender, e) =>
                {
                    string progress = "";
                    strCurCMD = "";
                    if (string.IsNullOrEmpty(e.Data)) return;

                    // Path prefixes are stripped before matching and storing. For example, with
                    // TempPath "C:\T", "adb push C:\T\a.apk" becomes "adb push \a.apk".
                    string line = e.Data.Trim().Replace(TempPath, "").Replace(AppPath, "");
                    result.AppendLine(line);

                    if (line.IndexOf("adb pull") >= 0)
                    {
                        strCurCMD = "adb pull";
                        progress = "【APK安装】备份参数中...";
                    }
                    else if (line.IndexOf("adb uninstall") >= 0)
                    {
                        strCurCMD = "adb uninstall";
                        progress = "【APK安装】卸载程序中...";
                    }
                    else if (line.IndexOf("adb shell mkdir") >= 0)
                    {
                        strCurCMD = "adb shell mkdir";
                        progress = "【APK安装】创建目录中...";
                    }
                    else if (line.IndexOf("adb push") >= 0)
                    {
                        strCurCMD = "adb push";
                        progress = "【APK安装】拷贝文件中...";
                    }
                    else if (line.IndexOf("adb install") >= 0)
                    {
                        strCurCMD = "adb install";
                        progress = "【APK安装】安装程序中...";
                    }
                    else if (line.IndexOf("adb shell am") >= 0)
                    {
                        strCurCMD = "adb shell am";
                        progress = "【APK安装】启动程序中...";
                    }
                    else if (line.IndexOf("exit") >= 0)
                    {
                        // An "exit" line sets only the progress text, not a command. A line
                        // matching nothing is logged with empty progress.
                        progress = "【APK安装】完成";
                    }

                    FileLog.WriteLog("frmFenrizoUpdate RunCommand APK安装进度！", progress + " " + line);
                };

                proc.ErrorDataReceived += (sender, e) =>
                {
                    if (string.IsNullOrEmpty(e.Data)) return;

                    // The raw error line is logged first. Only the copy with paths stripped goes
                    // into the result.
                    string line = e.Data.Trim();
                    FileLog.WriteLog("frmFenrizoUpdate RunCommand proc.DataReceived", line);
                    line = line.Replace(TempPath, "").Replace(AppPath, "");
                    result.AppendLine(line);

                    string msg = "";
                    if (line.IndexOf("protocol failure") >= 0 || line.IndexOf("failed to copy") >= 0)
                        msg = "【APK安装失败】拷贝失败！";
                    else if (line.IndexOf("device not found") >= 0)
                        msg = "【APK安装失败】找不到设备！";
                    else if (line.IndexOf("device offline") >= 0)
                        msg = "【APK安装失败】设备已断开或离线！";
                    else if (line.IndexOf("Failure") >= 0 && strCurCMD == "adb install")
                        msg = "【APK安装失败】APK安装错误！";

                    // Failure messages are only logged. They do not change the returned text or
                    // signal the caller in any other way.
                    if (msg != "")
                    {
                        FileLog.WriteLog("frmFenrizoUpdate RunCommand proc.DataReceived", msg + " " + line);
                        FileLog.WriteLog("frmFenrizoUpdate RunCommand APK安装失败！", msg + " " + line);
                    }
                };

                proc.Exited += (sender, e) =>
                {
                    if (e != null)
                    {
                        FileLog.WriteLog("RunCommand proc.Exited", e.ToString().Trim());
                    }
                };

                // The asynchronous reads must begin after Start, and before waiting, so that
                // output is captured.
                proc.Start();
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                if (wait)
                {
                    proc.WaitForExit();
                }
                return result.ToString();
                #endregion
            }
            catch (Exception ex)
            {
                // A start failure or any other exception returns an empty string, the same as a
                // missing batch file.
                FileLog.SaveLog(ex);
                return string.Empty;
            }
        }

        #region 安装 安卓APK和参数文件


        /// <summary>
        /// 针对 包含安卓和winds CE设备 删除不用的参数文件 例如账号同步 访问统计 等等文件
        /// </summary>
        private static bool DeleteAndoridParamFiles()
        {
            // The flag becomes true as soon as any non-empty name is seen, even if that name is
            // then skipped or its rm fails. So true only means the delete list had a non-empty
            // entry.
            bool flag = false;
            string arg = "";
            string cmd = "adb.exe";
            string output = "";
            bool isOK = true;
            if (isOK)
            {
                foreach (String dispName in CoreManager.ConfigManager.m_lstDeleteParams)
                {
                    if (string.IsNullOrEmpty(dispName)) continue;
                    flag = true;
                    // Only names made of word characters, dots and hyphens go into the shell
                    // command. For example, "a b.obdarex" and "../x" are skipped.
                    if (!Regex.IsMatch(dispName, @"^[\w.\-]+$")) continue;
                    try
                    {
                        arg = "shell rm /tflash/NaviOne/NaviParamsFile/" + dispName;
                        // The adb output is ignored. An exception moves on to the next name.
                        output = ADBManage.RunAdbCommand(cmd, arg, false);
                    }
                    catch
                    {
                        continue;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 针对 包含安卓和winds CE设备 删除不用的参数文件 例如账号同步 访问统计 等等文件
        /// </summary>
        private static bool DeleteWindowParamFiles(string path)
        {
            // Returns true if any top-level file path contains any configured name, whether or not
            // its delete succeeded.
            bool flag = false;

            if (!Directory.Exists(path))
                return flag;

            FileLog.WriteLog("frmFenrizoUpdate.cs DeleteParamFiles", "删除不用的参数文件 " + path);

            // Only files directly in this folder are listed. Subfolders are not searched.
            string[] files = System.IO.Directory.GetFiles(path);
            foreach (string s in files)
            {
                foreach (String dispName in CoreManager.ConfigManager.m_lstDeleteParams)
                {
                    if (string.IsNullOrEmpty(dispName)) continue;
                    // This is a substring match on the whole path, not the file name, so a name
                    // such as "a.obdarex" also matches "data.obdarex".
                    if (s.ToLower().IndexOf(dispName.ToLower()) > -1)
                    {
                        flag = true;
                        try
                        {
                            FileLog.WriteLog("frmFenrizoUpdate.cs DeleteParamFiles", "删除不用的参数文件 " + s);
                            // Delete errors are swallowed, and the flag has already been set to
                            // true before the attempt.
                            WindowFileCopy.DeleteFile(s);

                        }
                        catch
                        {

                        }
                        // Stops at the first matching name, so each file gets at most one delete
                        // attempt.
                        break;
                    }
                }
            }

            return flag;
        }
        #endregion
        /// <summary>
        /// UIID.OBDAREX is read from the root of the drive that holds naviPath, not from the navigation
        /// folder. It is valid only if it decrypts and the text equals SN exactly; any exception
        /// also gives false.
        /// </summary>
        public bool GetExistUIID(string SN, string naviPath) //KPND(不包括安卓设备)的是否存在UIID.CLD或该文件的UIID有误
        {
            bool isOK = true;
            try
            {
                string uiid_sn = "";
                // For example, a naviPath of "E:\NaviOne" reads "E:\UIID.OBDAREX".
                string strDstPath = Path.GetPathRoot(naviPath) + "UIID.OBDAREX";
                if (!File.Exists(strDstPath)) isOK = false;
                else
                {
                    // The whole file is read into memory before it is decrypted.
                    BinaryReader b = new BinaryReader(File.OpenRead(strDstPath));
                    byte[] inbytes = b.ReadBytes((int)b.BaseStream.Length);
                    b.Close();
                    //解密
                    byte[] outbytes = new byte[inbytes.Length];
                    CLDDES des = new CLDDES();
                    // The output buffer has the same length as the input. A false return from the
                    // decryptor fails the check.
                    bool lnRet = des.cnv_hmi_DesBlockDec(outbytes, inbytes);
                    if (lnRet)
                    {
                        // The whole output buffer, including any trailing bytes, is decoded as
                        // ASCII. So SN must match the full decoded length, not just a prefix.
                        uiid_sn = System.Text.Encoding.ASCII.GetString(outbytes);//解密后的UIID
                        // An empty result, the value "UNKN0WN", and any text that differs from SN
                        // all fail the check.
                        if (string.IsNullOrEmpty(uiid_sn) || uiid_sn == "UNKN0WN" || SN != uiid_sn)
                            isOK = false;
                    }
                    else
                    {
                        isOK = false;
                    }
                }
                if (!isOK)
                {
                    // The log line is written only on failure and includes both the decoded value
                    // and the expected SN.
                    FileLog.WriteLog("KPND(不包括安卓设备)是否存在UIID.OBDAREX", "不存在UIID.CLD或UIID.CLD错误 UIID_SN"+uiid_sn + " SN "+SN );
                }
            }
            catch
            {
                isOK = false;
            }
            return isOK;
        }
    }
}
