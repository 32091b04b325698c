/*
 * Hosts a server-driven upgrade page in a WebBrowser and turns the page's link clicks into install
 * work for the ucSetup1 control. webMain_Navigating parses each navigation with
 * WebDataInfo.AnalyticUrl and cancels it. Depending on the operation, it queues download and unzip
 * tasks (Update), stores an activation code, or asks the shell to switch modules. ucSetup1 reports
 * progress through SteupEvent and SteupErrEvent, and each stage is reported back to the server by
 * navigating to a command URL (newOrder, down, install, over, cancel). Shared static values in
 * Common (device id, serial, keys, paths) feed every URL and file path, and _SelfRefresh lets the
 * form's own navigations through while an install is busy.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;
using GarsaVex.Navione;
using GarsaVex.Control;
using Fenrizo.Base.FileOperation.Operation;
using System.Text.RegularExpressions;
using System.Drawing.Printing;
using System.Net.NetworkInformation;



namespace Fenrizo.Navione.Update
{
    public class frmFenrizoUpdate : System.Windows.Forms.Form
    {
        /// <summary>
        /// Filled from the activecode item when the page sends an update/finish request.
        /// </summary>
        private string _asn = "";/// 最新的版本号（导航的）
        /// <summary>
        /// Set just before this form calls webMain.Navigate, so webMain_Navigating lets that one
        /// navigation through even while ucSetup1 is busy; the handler resets it to false.
        /// </summary>
        private bool _SelfRefresh = false;
        /// <summary>
        /// Result of the most recent AnalyticUrl parse. It is overwritten on every navigation that
        /// passes the busy check, including this form's own command navigations, and CancelOrder
        /// reads it to locate the downloaded package files.
        /// </summary>
        private Fenrizo.Base.Update.WebDataInfo _AnalyticItem = null;
        /// <summary>
        /// Starts as Navi. It decides the folder layout in Update and whether CopyNewNavione moves
        /// anything.
        /// </summary>
        private Fenrizo.Navione.Baseinfo.enProject _ProjectType = Fenrizo.Navione.Baseinfo.enProject.Navi;
        public event Fenrizo.Base.Model.OBDAREXShell.EventGotoModule onGotoModule;
        public event Fenrizo.Base.Model.OBDAREXShell.EventComponentEvent onComponentEvent;
        private System.Windows.Forms.WebBrowser webMain;
        private System.ComponentModel.IContainer components = null;//必需的设计器变量。
        private Fenrizo.Navione.Baseinfo.ucSetup ucSetup1;
        private Label label1;



        /// <summary>
        /// Wires the setup control's progress and error events before loading the upgrade page, so
        /// no status raised by ucSetup1 is missed. RefreshWeb runs here with whatever
        /// Common.linkDeviceId holds at construction.
        /// </summary>
        public frmFenrizoUpdate()
        {
            InitializeComponent();
            ucSetup1.SteupEvent += new Fenrizo.Navione.Baseinfo.SteupEventHandler(ucSetup1_SteupEvent);
            ucSetup1.SteupErrEvent += new Fenrizo.Navione.Baseinfo.SteupErrorEventHandler(ucSetup1_SteupErrEvent);
            ucSetup1.Title = "升级";
            RefreshWeb();
        }

        /// <summary>
        /// Turns a setup error into a warning box and an aborted upgrade. Only 网络异常 and 解压失败 add a
        /// prefix; other statuses show just item.msg. Nothing is shown when ucSetup1 is already 空闲,
        /// 已终止 or 空间不足, since the run has stopped by then.
        /// </summary>
        void ucSetup1_SteupErrEvent(object sender, Fenrizo.Navione.Baseinfo.SetupErrEventArgs item)
        {
            string temMsg = "";
            if (item.status == Fenrizo.Navione.Baseinfo.status.网络异常)
            {
                temMsg = "网络异常，无法完成升级，请稍后再试！";
            }
            else if (item.status == Fenrizo.Navione.Baseinfo.status.解压失败)
            {
                temMsg = "升级解压发生异常,请稍后再试";
            }
            if (ucSetup1.Status == Fenrizo.Navione.Baseinfo.status.空闲 || ucSetup1.Status == Fenrizo.Navione.Baseinfo.status.已终止 || ucSetup1.Status == Fenrizo.Navione.Baseinfo.status.空间不足)
            {

            }
            else
            {
                GarsaVex.Control.OBDAREXMessageBox.Show(temMsg + "\r\n" + item.msg, "导航升级失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                UpdateErr();
            }
        }

        /// <summary>
        /// Maps each ucSetup1 stage to the matching server report or cleanup. Statuses not listed
        /// here are ignored.
        /// </summary>
        void ucSetup1_SteupEvent(object sender, Fenrizo.Navione.Baseinfo.SetupEventArgs item)
        {
            switch (item.SetupStatus)
            {
                // Download finished: tell the server with CMD=down.
                case Fenrizo.Navione.Baseinfo.status.下载完成:
                    DownEnd();
                    break;
                // Unzip finished: move the staged files into place and report the install; see
                // installEnd.
                case Fenrizo.Navione.Baseinfo.status.解压完成:
                    installEnd();
                    break;
                // Stopped by the user or the control: hide the bar, report 升级地图 as failed, delete
                // the temp packages and send CMD=cancel.
                case Fenrizo.Navione.Baseinfo.status.已终止:
                    ucSetup1.Visible = false;
                    if (onComponentEvent != null) onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.升级地图, null, new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.Fail, "", false));
                    CancelOrder();
                    break;
                case Fenrizo.Navione.Baseinfo.status.打开文件失败:
                    UpdateErr();
                    break;
                // Out of space: hides the bar and raises SELFUPDATE as failed, without sending a
                // cancel command to the server.
                case Fenrizo.Navione.Baseinfo.status.空间不足:
                    ucSetup1.Visible = false;
                    if (onComponentEvent != null) onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.SELFUPDATE, null, new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.Fail, "", false));
                    break;
            }

        }
        /// <summary>
        /// Called by the shell when this module is entered. On 返回当前位置 it aborts any running upgrade
        /// first. It then stores the device id that every later command URL carries.
        /// </summary>
        public void InNavione(Fenrizo.Base.Model.OBDAREXShell.EventName eventName, int deviceid)
        {
            if (eventName == Fenrizo.Base.Model.OBDAREXShell.EventName.返回当前位置)
            {
                UpdateErr();
            }
            Fenrizo.Navione.Baseinfo.Common.linkDeviceId = deviceid;
        }

        #region webMain_Handle
        /// <summary>
        /// Reloads the upgrade page without a CMD parameter. The mcu parameter carries the same asn
        /// value as ano.
        /// </summary>
        public void RefreshWeb()
        {

            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            Navigate(url);
        }
        /// <summary>
        /// Present for callers but has no body.
        /// </summary>
        public void CancelRestore()//取消恢复
        {

        }
        /// <summary>
        /// Adds SoftVer and a random temp value to every URL, so repeated commands give distinct
        /// addresses. A URL without '?' gets one first, so "page" becomes
        /// "page?&amp;SoftVer=…&amp;temp=…". Off the UI thread it re-enters itself through Invoke
        /// before touching the browser.
        /// </summary>
        private void Navigate(string url)
        {
            System.Random r = new System.Random();
            if (url.IndexOf('?', 0) < 0)
            {
                url = url + "?";
            }
            url = url + "&SoftVer=" + Fenrizo.Navione.Baseinfo.Common.SOFTVER + "&temp=" + r.Next();
            if (this.webMain.InvokeRequired)
            {
                NavigateHandler m = new NavigateHandler(Navigate);
                this.Invoke(m, url);
            }
            else
            {
                // Must be set before Navigate, because webMain_Navigating runs during that call
                // and checks the flag.
                _SelfRefresh = true;
                webMain.Navigate(url);
            }
        }
        /// <summary>
        /// Gate checked by Update before any tasks are queued; it returns true.
        /// </summary>
        private bool UpdateCheck()
        {
            return true;
        }
        #endregion
        #region 更新程序时使用
        /// <summary>
        /// Queues a BitTorrent download and an unzip task for each package URL in the page request,
        /// then starts ucSetup1. Any exception (a bad filesize, a URL with too few '/' segments, a
        /// last segment with no '.', a name rejected by CheckFileName, or a duplicate key in the
        /// task tables) ends in the catch. That catch shows the message, logs it and hides the bar.
        /// </summary>
        private void Update(Fenrizo.Base.Update.WebDataInfo webData)
        {
            try
            {
                if (onComponentEvent != null) onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.升级地图, null, new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.Succeeded, "升级", true));
                if (!UpdateCheck()) return;
                ucSetup1.Init();
                string[] paths;
                string fileName = "";
                string fileLocalPath = "";
                string NaviPath = "";//升级目录
                string DataPath = "";
                // Fenrizopnd and Data unpack data straight into Common.DataPath. Other project
                // types besides Navi leave both paths empty.
                if (_ProjectType == Fenrizo.Navione.Baseinfo.enProject.Fenrizopnd || _ProjectType == Fenrizo.Navione.Baseinfo.enProject.Data)
                {
                    NaviPath = System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.DataPath);
                    DataPath = Fenrizo.Navione.Baseinfo.Common.DataPath;
                }
                else if (_ProjectType == Fenrizo.Navione.Baseinfo.enProject.Navi)
                {
                    // Navi stages everything in a fresh folder on the program's drive. With
                    // appPath "D:\App", NaviPath is "D:\NewNavione\" and DataPath is
                    // "D:\NewNavione\Navione\". CopyNewNavione later moves this folder over the
                    // live one.
                    NaviPath = System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.appPath) + "NewNavione\\";
                    DataPath = System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.appPath) + "NewNavione\\" + "Navione\\";
                    try
                    {
                        // Clears leftovers from an earlier attempt. A failure here is ignored, and
                        // the folders are recreated below.
                        Fenrizo.Base.FileOperation.Util.DeleteFileUtil.DeleteFolder(NaviPath, true);
                    }
                    catch
                    {
                    }
                    if (!Directory.Exists(NaviPath))
                        Directory.CreateDirectory(NaviPath);
                    if (!Directory.Exists(DataPath))
                        Directory.CreateDirectory(DataPath);
                }
                string Vercode = webData.Items["vercode"] != null ? webData.Items["vercode"].ToString() : "";
                string Pixel = webData.Items["pixel"] != null ? webData.Items["pixel"].ToString() : "";
                string deviceId = webData.Items["deviceid"] != null ? webData.Items["deviceid"].ToString() : "";
                string dataBTUrl = webData.Items["databturl"] != null ? webData.Items["databturl"].ToString() : "";
                // Strips a "GB" suffix before parsing, so "1.5GB" gives 1.5. A missing key gives
                // 0, and a value Double.Parse rejects throws into the outer catch.
                double filesize = webData.Items["filesize"] != null ? Double.Parse(webData.Items["filesize"].ToString().Replace("GB", "")) : 0;
                if (dataBTUrl != "")
                {
                    // Local name = second-to-last URL segment + "." + the text after the first dot
                    // of the last segment. For ".../pkg123/data.zip" that gives "pkg123.zip".
                    paths = dataBTUrl.Split('/');
                    string[] fILEName = paths[paths.Length - 1].Split('.');
                    fileName = CheckFileName(paths[paths.Length - 2] + "." + fILEName[1]);
                    fileLocalPath = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName;
                    // Uses the plain name if a finished file is already in TempPath; otherwise the
                    // download target gets the .kcld suffix.
                    if (!File.Exists(fileLocalPath))
                        fileLocalPath += ".kcld";
                    setupTaskBT setupBT = new setupTaskBT();
                    setupBT.btFileUrl = dataBTUrl;
                    setupBT.fileSize = filesize;
                    setupBT.key = dataBTUrl;
                    setupBT.Caption = "客户定制数据";
                    setupBT.LocalFile = fileLocalPath;
                    setupBT.btLocalFile = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName + ".torrent";
                    // BT tasks are keyed by URL and unzip tasks by local file. Hashtable.Add
                    // throws on a repeated key.
                    ucSetup1.SetupTasks.btTask.Add(setupBT.btFileUrl, setupBT);

                    setupTaskZIP setupZip = new setupTaskZIP();
                    // The unzip task reads the same local file the download writes, which links
                    // the two stages.
                    setupZip.key = setupBT.LocalFile;
                    setupZip.zipFile = setupBT.LocalFile;
                    setupZip.savePath = DataPath;
                    setupZip.Name = "客户定制数据";
                    setupZip.Caption = "客户定制数据";
                    ucSetup1.SetupTasks.ZipTask.Add(setupZip.key, setupZip);


                }
                // The map package is optional and follows the same naming as the data package.
                string mapbturl = webData.Items["mapbturl"] != null ? webData.Items["mapbturl"].ToString() : "";
                if (mapbturl != "")
                {
                    paths = mapbturl.Split('/');
                    string[] fILEName = paths[paths.Length - 1].Split('.');
                    fileName = CheckFileName(paths[paths.Length - 2] + "." + fILEName[1]);
                    fileLocalPath = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName;
                    if (!File.Exists(fileLocalPath))
                        fileLocalPath += ".kcld";
                    setupTaskBT setupBT = new setupTaskBT();
                    setupBT.btFileUrl = mapbturl;
                    setupBT.key = mapbturl;
                    setupBT.Caption = "基础数据";
                    setupBT.LocalFile = fileLocalPath;
                    setupBT.btLocalFile = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName + ".torrent";
                    ucSetup1.SetupTasks.btTask.Add(setupBT.btFileUrl, setupBT);

                    setupTaskZIP setupZip = new setupTaskZIP();
                    setupZip.key = setupBT.LocalFile;
                    setupZip.zipFile = setupBT.LocalFile;
                    setupZip.savePath = DataPath;
                    setupZip.Name = "基础数据";
                    setupZip.Caption = "基础数据";
                    ucSetup1.SetupTasks.ZipTask.Add(setupZip.key, setupZip);
                }
                string appbturl = webData.Items["appbturl"] != null ? webData.Items["appbturl"].ToString() : "";
                if (appbturl != "")
                {
                    paths = appbturl.Split('/');
                    string[] fILEName = paths[paths.Length - 1].Split('.');
                    // The program package name joins the third- and second-to-last segments. For
                    // ".../app/v2/nav.zip" that gives "app-v2.zip", and it unpacks into NaviPath
                    // instead of DataPath.
                    fileName = CheckFileName(paths[paths.Length - 3] + "-" + paths[paths.Length - 2] + "." + fILEName[1]);
                    fileLocalPath = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName;
                    if (!File.Exists(fileLocalPath))
                        fileLocalPath += ".kcld";
                    setupTaskBT setupBT = new setupTaskBT();
                    setupBT.btFileUrl = appbturl;
                    setupBT.key = appbturl;
                    setupBT.Caption = "导航程序";
                    setupBT.LocalFile = fileLocalPath;
                    setupBT.btLocalFile = Fenrizo.Navione.Baseinfo.Common.TempPath + fileName + ".torrent";
                    ucSetup1.SetupTasks.btTask.Add(setupBT.btFileUrl, setupBT);

                    setupTaskZIP setupZip = new setupTaskZIP();
                    setupZip.key = setupBT.LocalFile;
                    setupZip.zipFile = setupBT.LocalFile;
                    setupZip.savePath = NaviPath;
                    setupZip.Name = "导航程序";
                    setupZip.Caption = "导航程序";
                    ucSetup1.SetupTasks.ZipTask.Add(setupZip.key, setupZip);
                }
                // The program and data URLs are both required. Without either, the method returns
                // before Setup is called, so the bar stays hidden and no order is opened.
                if (appbturl == "" || dataBTUrl == "")
                {
                    GarsaVex.Control.OBDAREXMessageBox.Show("缺少必要参数,请联系示例科技工作人员！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                ucSetup1.SetupProject = _ProjectType;
                // Setup's result decides whether the progress bar shows. The server is told of a
                // new order only when it does.
                ucSetup1.Visible = ucSetup1.Setup();
                ucSetup1.BringToFront();
                if (ucSetup1.Visible)
                {
                    NewOrder();
                }
                

            }
            catch (Exception er)
            {
                MessageBox.Show(er.Message, "升级出错", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("Fenrizo.Navione.Update->Update()", "导航设备", "升级事件", er, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Middle));
                ucSetup1.Visible = false;
            }

        }
        /// <summary>
        /// Rejects names that contain invalid file-name characters (which include path separators)
        /// and names made only of dots, such as "..". This keeps each derived name a single entry
        /// directly under TempPath, and the ArgumentException surfaces in the caller's catch.
        /// </summary>
        private static string CheckFileName(string name)
        {
            if (name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || name.Trim('.') == "")
                throw new ArgumentException("无效的文件名: " + name);
            return name;
        }
        /// <summary>
        /// Reports to the server that an upgrade order has started (CMD=newOrder).
        /// </summary>
        private void NewOrder()
        {
            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&CMD=newOrder&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            Navigate(url);
        }
        /// <summary>
        /// Deletes the temp files for every package named in _AnalyticItem, then always sends
        /// CMD=cancel, even if the deletes fail. Nothing is deleted when _AnalyticItem is null or
        /// Common.isDebug is set.
        /// </summary>
        private void CancelOrder()
        {
            try
            {
                string path = "";
                string pathFileName = "";
                if (_AnalyticItem != null)
                {

                    if (!Fenrizo.Navione.Baseinfo.Common.isDebug)
                    {
                        // p2pdown.xml in the startup folder is removed together with the package
                        // files.
                        WindowFileCopy.DeleteFile(Application.StartupPath + "\\p2pdown.xml");
                        //删除客户定制数据包
                        string dataBTUrl = _AnalyticItem.Items["databturl"] != null ? _AnalyticItem.Items["databturl"].ToString() : "";
                        if (dataBTUrl != "")
                        {
                            string[] databtUrlArr = dataBTUrl.Split('/');
                            string[] dataFILEName = databtUrlArr[databtUrlArr.Length - 1].Split('.');
                            // Rebuilds the same file name that Update derived, so the files it
                            // queued are the ones found.
                            pathFileName = CheckFileName(databtUrlArr[databtUrlArr.Length - 2] + "." + dataFILEName[1]);
                            path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName;
                            // Picks the first of name, name.dcld, name.kcld that exists. If none
                            // exists the .kcld path is used anyway, so the delete call still runs.
                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dcld";
                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".kcld";
                            WindowFileCopy.DeleteFile(path);
                            // The .torrent and .dlbt companions share the base name and are
                            // deleted in every case.
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".torrent");
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dlbt");
                        }
                        //删除基础包
                        string mapbturl = _AnalyticItem.Items["mapbturl"] != null ? _AnalyticItem.Items["mapbturl"].ToString() : "";
                        if (mapbturl != "")
                        {
                            string[] mapbtUrlArr = mapbturl.Split('/');
                            string[] mapFILEName = mapbtUrlArr[mapbtUrlArr.Length - 1].Split('.');
                            pathFileName = CheckFileName(mapbtUrlArr[mapbtUrlArr.Length - 2] + "." + mapFILEName[1]);
                            path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName;

                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dcld";
                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".kcld";
                            WindowFileCopy.DeleteFile(path);
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".torrent");
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dlbt");

                        }
                        //删除程序包
                        string appbturl = _AnalyticItem.Items["appbturl"] != null ? _AnalyticItem.Items["appbturl"].ToString() : "";
                        if (appbturl != "")
                        {
                            string[] appbtUrlArr = appbturl.Split('/');
                            string[] appFILEName = appbtUrlArr[appbtUrlArr.Length - 1].Split('.');
                            // The program package uses the two-segment "a-b" form, as in Update.
                            pathFileName = CheckFileName(appbtUrlArr[appbtUrlArr.Length - 3] + "-" + appbtUrlArr[appbtUrlArr.Length - 2] + "." + appFILEName[1]);
                            path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName;

                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dcld";
                            if (!System.IO.File.Exists(path))
                                path = Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".kcld";
                            WindowFileCopy.DeleteFile(path);
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".torrent");
                            WindowFileCopy.DeleteFile(Fenrizo.Navione.Baseinfo.Common.TempPath + pathFileName + ".dlbt");
                        }
                    }
                }
            }
            catch
            {

            }
            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&CMD=cancel&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            Navigate(url);
        }
        /// <summary>
        /// 升级失败
        /// </summary>
        private void UpdateErr()
        {
            // Common abort path: reports 升级地图 as failed, hides and cancels ucSetup1, and reloads
            // the current page.
            if (onComponentEvent != null) onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.升级地图, null, new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.Fail, "", false));
            ucSetup1.Visible = false;
            ucSetup1.Cancel();
            webMain.Refresh();
        }
        /// <summary>
        /// 下载结束
        /// </summary>
        private void DownEnd()
        {
            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&CMD=down&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            Navigate(url);

        }
        /// <summary>
        /// Final report (CMD=over), sent after the activation info was read or the page asked to
        /// finish.
        /// </summary>
        private void Orderover()
        {
            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&CMD=over&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            Navigate(url);
        }
        /// <summary>
        /// 安装（更新）结束
        /// </summary>
        private void installEnd()
        {
            if (!CopyNewNavione()) return;
            string url = Fenrizo.Navione.Baseinfo.Common.UrlHead + "?mod=cldpnd&ctrl=upgrade&CMD=install&deviceId=" + Fenrizo.Navione.Baseinfo.Common.linkDeviceId + "&tno=" + Fenrizo.Navione.Baseinfo.Common.sn + "&ver=" + Fenrizo.Navione.Baseinfo.Common.ver + "&ano=" + Fenrizo.Navione.Baseinfo.Common.asn + "&mcu=" + Fenrizo.Navione.Baseinfo.Common.asn + "&key=" + Fenrizo.Navione.Baseinfo.Common.Key;
            string htmlTxt = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getHtmlInfo(url);
            // Reads the value attribute of the hidden input hiddenActivateInfoForPC. Its items are
            // separated by '~'.
            string strTmp = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.GetPatternContent(htmlTxt, "<input\\s*?type=\"hidden\"\\s*?id=\"hiddenActivateInfoForPC\"\\s*?value=\"(.*?)\"\\s*?/>", 1);

            if (strTmp != "")
            {
                string[] arr = strTmp.Split('~');

                string asn = "";
                string vercode = "";
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i].IndexOf("ActiveCode") > -1)
                    {
                        // Keeps the last 16 characters of the trimmed item. "
                        // ActiveCode=ABCDEFGHIJKLMNOP " trims to 27 characters, and Substring(11,
                        // 16) gives "ABCDEFGHIJKLMNOP". An item that contains both markers counts
                        // as ActiveCode, since that test comes first.
                        asn = arr[i].Trim().Substring(arr[i].Trim().Length - 16, 16);
                    }
                    else if (arr[i].IndexOf("VerCode=") > -1)
                    {
                        // The version code is the last 19 characters of its item.
                        vercode = arr[i].Trim().Substring(arr[i].Trim().Length - 19, 19);
                    }
                }
                // The ASN and version are saved only when an ActiveCode item was found. Orderover
                // is sent in either case.
                if (asn != "")
                    SaveFile(Fenrizo.Navione.Baseinfo.Common.sn, vercode, asn);
                Orderover();
            }
        }
        /// <summary>
        /// 导航升级成功后,需将新文件夹中的文件全部拷贝到Navione目录
        /// </summary>
        /// <returns></returns>
        private bool CopyNewNavione()
        {
            try
            {
                if (_ProjectType != Fenrizo.Navione.Baseinfo.enProject.Navi) return true;
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("AddrParams.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("CurPos.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("CustomCamera.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("HisTrackParams.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("MutiRoutes.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("NaviParams.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("OldDest.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("QueryHistory.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("RouteTemp.obdarex");
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.FilterFile.Add("RPParams.obdarex");
                // The filter entries above are added before this delete, and the folder is
                // recreated below if the delete removed it.
                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.DeleteFolder(Fenrizo.Navione.Baseinfo.Common.DataPath,false);
                if (!Directory.Exists(Fenrizo.Navione.Baseinfo.Common.DataPath))
                    Directory.CreateDirectory(Fenrizo.Navione.Baseinfo.Common.DataPath);
                WindowFileCopy.MoveFolder(System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.DataPath) + "NewNavione", System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.DataPath));
                try
                {
                    // The staging folder is deleted after the move. Errors here are ignored, since
                    // the new files are already in place.
                    WindowFileCopy.DeleteFolder(System.IO.Path.GetPathRoot(Fenrizo.Navione.Baseinfo.Common.DataPath) + "NewNavione");
                }
                catch (Exception er)
                {
                   
                }
                return true;
            }
            catch (Exception er)
            {
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("frmFenrizoUpdate", "升级出错", "移动文件出错", er, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Low));
                GarsaVex.Control.OBDAREXMessageBox.Show("移动文件出错", "升级出错", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                UpdateErr();
                return false;
            }
        }

        /// <summary>
        /// Returns the trimmed text of group groupN from the first match. With no match that group
        /// is empty, so the result is "". A pattern that fails to compile also gives "".
        /// </summary>
        public static string GetPatternContent(string html, string reg, int groupN)
        {
            try
            {
                Regex r = new Regex(reg);
                Match m = r.Match(html);
                return m.Groups[groupN].ToString().Trim();
            }
            catch (Exception er)
            {
                return "";
            }

        }
        /// <summary>
        /// 成功升级后，应保存ASN号，Ver
        /// </summary>
        private void SaveFile(string sn, string vercode, string asn)
        {
            try
            {
                autoVersion a = new autoVersion();
                if (a.GetASN(Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex") != asn)
                {
                    // The old file is removed before SaveASN writes the new value.
                    if (File.Exists(Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex"))
                        File.Delete(Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex");
                    a.SaveASN(asn, Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex");
                    GarsaVex.Control.OBDAREXMessageBox.Show(this,"升级成功！", "提示",MessageBoxButtons.OK,MessageBoxIcon.Information);

                }

                // GetConfig returns the object used from here on, and the fields are set on that
                // object before SaveConfig.
                a = a.GetConfig(Fenrizo.Navione.Baseinfo.Common.appPath,Fenrizo.Navione.Baseinfo.Common.UrlApiHead + "ac=getupinfo");
               a.ASN = asn;
                a.Ver = vercode;
                a.PndIsSelect = 0;
                a.SaveConfig(a, Fenrizo.Navione.Baseinfo.Common.appPath);

                Hashtable sItem = new Hashtable();
                sItem.Add("sn", sn);
                sItem.Add("asn", asn);
                sItem.Add("ver", vercode);
                sItem.Add("upstatus", "0");
                sItem.Add("newversion", "");
                if (onComponentEvent != null) onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.SELFUPDATE, sItem, new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.Fail, "", false));
            }
            catch
            {

            }
        }


        #endregion
        /// <summary>
        /// Filters and interprets every browser navigation. While ucSetup1 is mid-run (any status
        /// but 空闲, 已终止, 空间不足, 打开文件失败), page-started navigations are cancelled and only this form's
        /// own ones pass. Recognised requests are cancelled and handled in code instead of loading.
        /// </summary>
        private void webMain_Navigating(object sender, System.Windows.Forms.WebBrowserNavigatingEventArgs e)
        {
            try
            {
                if (!_SelfRefresh)
                {
                    if (ucSetup1.Status != Fenrizo.Navione.Baseinfo.status.空闲 && ucSetup1.Status != Fenrizo.Navione.Baseinfo.status.已终止 && ucSetup1.Status != Fenrizo.Navione.Baseinfo.status.空间不足 && ucSetup1.Status != Fenrizo.Navione.Baseinfo.status.打开文件失败)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                    _SelfRefresh = false;
                _AnalyticItem = Fenrizo.Base.Update.WebDataInfo.AnalyticUrl(e);

                if (_AnalyticItem != null)
                {
                    e.Cancel = true;
                    // Comparisons are case-sensitive against the lower-case literals, so OperType
                    // must arrive as "update" and DataType as "down".
                    if (_AnalyticItem.OperType == "update".ToLower() && _AnalyticItem.DataType == "down".ToLower())
                    {
                        this.Update(_AnalyticItem);
                    }
                    else if (_AnalyticItem.OperType == "Update".ToLower() && _AnalyticItem.DataType == "Finish".ToLower())
                    {
                        #region 设置ASN
                        // A missing activecode item makes ToString throw here. The outer catch
                        // logs it, and Orderover is then not sent.
                        string activecode = _AnalyticItem.Items["activecode"].ToString();
                        if (activecode != null && activecode != "")
                        {
                            _asn = activecode;
                            autoVersion a = new autoVersion();
                            if (a.GetASN(Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex") != _asn)
                            {
                                a.SaveASN(_asn, Fenrizo.Navione.Baseinfo.Common.appPath + "\\naviasn.obdarex");
                            }
                        }
                        #endregion
                        // Reports completion whether or not a new activation code was stored.
                        Orderover();
                    }
                    else if (_AnalyticItem.OperType == "goto".ToLower() && _AnalyticItem.DataType == "mynav".ToLower())
                    {
                        // Asks the shell to open shellMyNavi, naming this module as the source.
                        Hashtable myitem = new Hashtable();
                        myitem.Add("Source", "shellFenrizoUpdate");
                        if (onGotoModule != null) onGotoModule("shellMyNavi", new Fenrizo.Base.Model.OBDAREXShell.parameterEventArgs(false, myitem));
                    }
                }
            }
            catch (Exception er)
            {
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("Fenrizo.Navione.Update->webMain_Navigating()", "导航设备", "浏览器事件", er, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Middle));
            }
        }

        /// <summary>
        /// Parses the same hidden activation field on every page the browser finishes loading.
        /// Whenever a page carries an ActiveCode item, SaveFile runs. Errors, such as items shorter
        /// than 16 or 19 characters, are swallowed.
        /// </summary>
        private void webMain_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                string strTmp = webMain.DocumentText;
                strTmp = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.GetPatternContent(strTmp, "<input\\s*?type=\"hidden\"\\s*?id=\"hiddenActivateInfoForPC\"\\s*?value=\"(.*?)\"\\s*?/>", 1);
                if (strTmp != "")
                {
                    string[] arr = strTmp.Split('~');

                    string asn = "";
                    string vercode = "";
                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (arr[i].IndexOf("ActiveCode") > -1)
                        {
                            asn = arr[i].Trim().Substring(arr[i].Trim().Length - 16, 16);
                        }
                        else if (arr[i].IndexOf("VerCode=") > -1)
                        {
                            vercode = arr[i].Trim().Substring(arr[i].Trim().Length - 19, 19);
                        }
                    }
                    if (asn != "")
                        SaveFile(Fenrizo.Navione.Baseinfo.Common.sn, vercode, asn);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components holds designer-created components and is null when none were added.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 
        /// <summary>
        /// Builds the layout: the browser fills the form, the progress bar docks at the bottom and
        /// starts hidden, and a label sits at the top-right corner. It also hooks the two browser
        /// events, and loads ucSetup1's task tables from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            Fenrizo.Navione.Baseinfo.SetupInfo setupInfo1 = new Fenrizo.Navione.Baseinfo.SetupInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFenrizoUpdate));
            this.webMain = new System.Windows.Forms.WebBrowser();
            this.ucSetup1 = new Fenrizo.Navione.Baseinfo.ucSetup();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // webMain
            // 
            this.webMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webMain.Location = new System.Drawing.Point(0, 0);
            this.webMain.MinimumSize = new System.Drawing.Size(20, 20);
            this.webMain.Name = "webMain";
            this.webMain.ScrollBarsEnabled = false;
            this.webMain.Size = new System.Drawing.Size(592, 345);
            this.webMain.TabIndex = 2;
            this.webMain.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webMain_DocumentCompleted);
            this.webMain.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webMain_Navigating);
            // 
            // ucSetup1
            // 
            this.ucSetup1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(214)))), ((int)(((byte)(238)))), ((int)(((byte)(212)))));
            this.ucSetup1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.ucSetup1.Location = new System.Drawing.Point(0, 345);
            this.ucSetup1.Name = "ucSetup1";
            setupInfo1.btTask = ((System.Collections.Hashtable)(resources.GetObject("setupInfo1.btTask")));
            setupInfo1.copyTask = ((System.Collections.Hashtable)(resources.GetObject("setupInfo1.copyTask")));
            setupInfo1.ZipTask = ((System.Collections.Hashtable)(resources.GetObject("setupInfo1.ZipTask")));
            this.ucSetup1.SetupTasks = setupInfo1;
            this.ucSetup1.Size = new System.Drawing.Size(592, 48);
            this.ucSetup1.TabIndex = 3;
            this.ucSetup1.Title = "";
            this.ucSetup1.Visible = false;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(552, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 58;
            this.label1.Text = "新版";
            // 
            // frmFenrizoUpdate
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(592, 393);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.webMain);
            this.Controls.Add(this.ucSetup1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmFenrizoUpdate";
            this.Text = "frmFenrizoUpdate";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


    }
}
