using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GarsaVex.Control;
using Fenrizo.Navione.Update;
using System.Threading;
using GarsaVex.NetWork;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Down;
using System.IO;
using System.Web;
using Fenrizo.Navione.Back;
using GarsaVex.Navione;
using Fenrizo.Base.Update.UIForm;

namespace pcNaviOne
{
    /// <summary>
    /// Borderless form that shows the upgrade web pages and hosts the download, setup,
    /// download-type and import forms as docked children. Most of its work is triggered by Common's
    /// static events and by browser navigations, not by direct calls from outside.
    /// </summary>
    public class frmUpdate : Form
    {
        private System.Windows.Forms.WebBrowser WebUpdate;
        /// <summary>
        /// Hosts frmSetuping. It is shown by Common_OnShowSetuping(true) and hidden when a download
        /// or the download-type choice is shown.
        /// </summary>
        private System.Windows.Forms.Panel panel2;
        /// <summary>
        /// Hosts frmDownload. It is shown by Common_OnShowDowning(true) and hidden by the setup and
        /// download-type handlers.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Hosts frmChooseDownType and is docked to the top. Common_OnChangeDownTypeSize switches
        /// its height between 333 and 395.
        /// </summary>
        private System.Windows.Forms.Panel panel3;
        /// <summary>
        /// Hosts frmImportData. Only Common_OnShowImportData and Common_OnShowSetuping change its
        /// visibility.
        /// </summary>
        private System.Windows.Forms.Panel panel4;
        /// <summary>
        /// Created once in Inits and never recreated. Hiding or showing panel1 is how it appears
        /// and disappears.
        /// </summary>
        private frmDownload m_frmDownload;
        private frmSetuping m_frmSetuping;
        /// <summary>
        /// Assigned each time Common_OnCancelUpdating runs. Common_OnShowCancelUpdate instead uses
        /// a local variable of the same name, so it does not touch this field.
        /// </summary>
        private frmCancelUpdate m_frmCancelUpdate;
        /// <summary>
        /// down() gives this form the raw parameter string through UrlContent and then calls Init,
        /// in that order, before panel3 is shown.
        /// </summary>
        private frmChooseDownType m_frmChooseDownType;
        private frmImportData m_frmImportData;

        private System.ComponentModel.IContainer components = null;
        private string areaCode = "";
        /// <summary>
        /// Set by getBasePath to BaseSavePath plus "DownLoad\\". It stays empty until a non-empty
        /// Config/filedown value is read. checkDiskSpace uses it to pick the drive to check, and
        /// Common_OnDownBakEnded uses it to build the expected package file paths.
        /// </summary>
        private string DownloadPath = "";
        /// <summary>
        /// Set from OBDAREXMethod.getDirPath of the configured folder. "UpdateBak\\" and
        /// "DownLoad\\" are appended to it with no separator of their own.
        /// </summary>
        private string BaseSavePath = "";
        /// <summary>
        /// Set by getBasePath to BaseSavePath plus "UpdateBak\\". WriteContinueUpgrade builds its
        /// own per-device path under the same folder.
        /// </summary>
        private string BakPath = "";
        /// <summary>
        /// Path of the ini file that WriteContinueUpgrade and ClearContinueUpgrade write to. The
        /// constructor sets it again. Other methods build the same path inline rather than reading
        /// this field.
        /// </summary>
        private string FILELO = Application.StartupPath + "\\system.ini";
        /// <summary>
        /// Id of the logged-in user, or 0 when nobody is logged in. It is refreshed in Inits and
        /// selfUpdate and sent as UID in several URLs.
        /// </summary>
        private int uid = 0;
        /// <summary>
        /// Free space for the navigation program, from Common.getNaviSpace. It is compared with
        /// NaviFileSize, so it uses the same unit, and it is sent as SDSize. When no device is
        /// linked it keeps its previous value.
        /// </summary>
        private double freeG = 0;
        /// <summary>
        /// Set to IsChangeCard()'s result in Common_OnSetupEnded: 1 when the ini's ContinueUpgrade
        /// DeviceId matches the linked device, otherwise 0. It is sent as the ChangeCard query
        /// value.
        /// </summary>
        private int ChangeCard = 0;
        /// <summary>
        /// Shared upgrade parameters. They are filled by down and by the retryorcancel,
        /// updatenewversion and cancel commands, then read by the cancel dialogs, by
        /// Common_OnDownBakEnded's file checks and by Common.Setuping. Each command overwrites only
        /// the fields it sets.
        /// </summary>
        private SetupPara para = new SetupPara();
        /// <summary>
        /// Size in bytes of the drive holding the device program, from Common.GetDriverSpace. It is
        /// divided by 1024 three times to get GB, so 8589934592 bytes becomes 8. It stays 0 when
        /// the program path is too short to yield a drive letter.
        /// </summary>
        private long CardSize = 0;
        /// <summary>
        /// Worker started at the end of Inits. It is stopped only through the static
        /// AddDownLoadThread.isStop flag set on form closing and closed.
        /// </summary>
        private AddDownLoadThread addDownTh = null;

        public event AddDowning OnAddDowning;

        /// <summary>
        /// Static upgrade stage shared by every instance and by other code through frmUpdate.state.
        /// It uses the numbers of SelfUpdateState: 5 after a download is prepared, 60 after
        /// activation is handled, 70 after install is reported, and 0 when an update ends. The
        /// updatenewversion command reads it, as the ranges 1–29 and 30–59, to decide which worker
        /// to stop.
        /// </summary>
        public static int state = 0;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. All four panels start hidden, so only the browser shows until a Common
        /// event reveals a panel. WebUpdate fills what the docked panels leave free.
        /// </summary>
        private void InitializeComponent()
        {
            this.WebUpdate = new System.Windows.Forms.WebBrowser();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // WebUpdate
            // 
            this.WebUpdate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.WebUpdate.Location = new System.Drawing.Point(0, 333);
            this.WebUpdate.MinimumSize = new System.Drawing.Size(20, 20);
            this.WebUpdate.Name = "WebUpdate";
            this.WebUpdate.ScrollBarsEnabled = false;
            this.WebUpdate.Size = new System.Drawing.Size(757, 20);
            this.WebUpdate.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 146);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(757, 62);
            this.panel2.TabIndex = 19;
            this.panel2.Visible = false;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(757, 333);
            this.panel3.TabIndex = 20;
            this.panel3.Visible = false;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 208);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(757, 62);
            this.panel1.TabIndex = 18;
            this.panel1.Visible = false;
            // 
            // panel4
            // 
            this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel4.Location = new System.Drawing.Point(0, 270);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(757, 62);
            this.panel4.TabIndex = 21;
            this.panel4.Visible = false;
            // 
            // frmUpdate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(244, 244, 244);
            this.ClientSize = new System.Drawing.Size(757, 332);
            this.Controls.Add(this.WebUpdate);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel3);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmUpdate";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmUpdate";
            this.Load += new System.EventHandler(this.frmUpdate_Load);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// deviceid is sent as the DeviceId query value. isContinue true makes selfUpdate fetch the
        /// page and possibly start a download at once; false only displays the page.
        /// InitializeComponent must come before Inits, because Inits hooks WebUpdate and adds child
        /// forms to the panels. getBasePath must come before selfUpdate, so that down's disk check
        /// sees DownloadPath.
        /// </summary>
        public frmUpdate(int deviceid, bool isContinue)
        {
            FILELO = Application.StartupPath + "\\system.ini";
            InitializeComponent();
            Inits();
            // Common's events are static, so their handlers would keep this form alive and fire on
            // it after disposal unless they are removed here.
            this.Disposed += new EventHandler(frmUpdate_Disposed);
            getBasePath();
            selfUpdate(deviceid, isContinue, true);
        }

        /// <summary>
        /// Removes each of the twelve Common subscriptions and both browser subscriptions that
        /// Inits added. A new delegate for the same target and method compares equal, so the -=
        /// finds and removes the original.
        /// </summary>
        void frmUpdate_Disposed(object sender, EventArgs e)
        {
            Common.OnInNavione -= new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
            Common.OnShowDowning -= new EventShowDowning(Common_OnShowDowning);
            Common.OnShowChooseDown -= new EventShowChooseDown(Common_OnShowChooseDown);
            Common.OnShowImportData -= new EventShowImportData(Common_OnShowImportData);
            Common.OnShowSetuping -= new EventShowSetuping(Common_OnShowSetuping);
            Common.OnSetupEnded -= new EventSetupEnded(Common_OnSetupEnded);
            Common.OnShowCancelUpdate -= new EventShowCancelUpdate(Common_OnShowCancelUpdate);
            Common.OnNavigateUrl -= new EventNavigateUrl(Common_OnNavigateUrl);
            Common.OnCancelUpdating -= new EventCancelUpdating(Common_OnCancelUpdating);
            Common.OnDownBakEnded -= new EventDownBakEnded(Common_OnDownBakEnded);
            Common.OnChangeDownTypeSize -= new EventChangeDownTypeSize(Common_OnChangeDownTypeSize);

            this.WebUpdate.Navigating -= new WebBrowserNavigatingEventHandler(WebUpdate_Navigating);
            this.WebUpdate.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(WebUpdate_DocumentCompleted);
        }

        /// <summary>
        /// Lets ChangeControlState re-invoke itself on the UI thread with its two arguments.
        /// </summary>
        public delegate void ChangePanelControl(string panel, bool flag);

        private void frmUpdate_Load(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Wires every event handler and builds the four hosted child forms. It then resumes the
        /// linked device's downloads and starts the add-download worker. Calling it twice would
        /// subscribe each handler twice, so each event would run its handler twice.
        /// </summary>
        public void Inits()
        {
            // With no login user, uid keeps its value, which is 0 for a fresh form.
            if (Common.loginuser != null)
                uid = Common.loginuser.id;
            #region 
            Common.OnInNavione += new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            Common.OnShowChooseDown += new EventShowChooseDown(Common_OnShowChooseDown);
            Common.OnShowImportData += new EventShowImportData(Common_OnShowImportData);
            Common.OnShowDowning += new EventShowDowning(Common_OnShowDowning);
            Common.OnShowSetuping += new EventShowSetuping(Common_OnShowSetuping);
            Common.OnSetupEnded += new EventSetupEnded(Common_OnSetupEnded);
            Common.OnShowCancelUpdate += new EventShowCancelUpdate(Common_OnShowCancelUpdate);
            Common.OnNavigateUrl += new EventNavigateUrl(Common_OnNavigateUrl);
            Common.OnCancelUpdating += new EventCancelUpdating(Common_OnCancelUpdating);
            Common.OnDownBakEnded += new EventDownBakEnded(Common_OnDownBakEnded);
            Common.OnChangeDownTypeSize += new EventChangeDownTypeSize(Common_OnChangeDownTypeSize);

            this.WebUpdate.Navigating += new WebBrowserNavigatingEventHandler(WebUpdate_Navigating);
            this.WebUpdate.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(WebUpdate_DocumentCompleted);
            this.FormClosed += new FormClosedEventHandler(frmUpdate_FormClosed);
            this.FormClosing += new FormClosingEventHandler(frmUpdate_FormClosing);
            #endregion

            m_frmDownload = new frmDownload();
            m_frmDownload.Name = "frmDownload";
            // A Form must have TopLevel set to false before it can be added to another control's
            // Controls collection. Adding it while it is still top-level throws.
            m_frmDownload.TopLevel = false;
            m_frmDownload.Dock = DockStyle.Fill;
            this.panel1.Controls.Add(m_frmDownload);
            // Each child is shown once here. After that only the hosting panel's Visible flag
            // decides whether the user sees it.
            m_frmDownload.Show();

            m_frmSetuping = new frmSetuping();
            m_frmSetuping.Name = "frmSetuping";
            m_frmSetuping.TopLevel = false;
            m_frmSetuping.Dock = DockStyle.Fill;
            this.panel2.Controls.Add(m_frmSetuping);
            m_frmSetuping.Show();

            m_frmChooseDownType = new frmChooseDownType();
            m_frmChooseDownType.Name = "frmChooseDownType";
            m_frmChooseDownType.TopLevel = false;
            m_frmChooseDownType.Dock = DockStyle.Fill;
            this.panel3.Controls.Add(m_frmChooseDownType);
            m_frmChooseDownType.Show();

            m_frmImportData = new frmImportData();
            m_frmImportData.Name = "frmImportData";
            m_frmImportData.TopLevel = false;
            m_frmImportData.Dock = DockStyle.Fill;
            this.panel4.Controls.Add(m_frmImportData);
            m_frmImportData.Show();


            // Download entries are grouped under the device id as a string. Common.ClearDownItem
            // in the updatenewversion command later clears entries by the same key.
            if (Common.LinkDevice != null)
            {
                GarsaVex.Down.DownManage.ResumeByName(Common.LinkDevice.id.ToString());
            }
            // A new worker is started for each form instance. Its stop flag is static, so closing
            // any form sets it for every worker that reads it.
            addDownTh = new AddDownLoadThread();
            addDownTh.start();

        }

        /// <summary>
        /// Sets the static stop flag as soon as closing begins. frmUpdate_FormClosed sets it again,
        /// so the flag is set even if closing runs only partly.
        /// </summary>
        void frmUpdate_FormClosing(object sender, FormClosingEventArgs e)
        {
            AddDownLoadThread.isStop = true;
        }

        /// <summary>
        /// Same flag as in FormClosing. Setting it twice has no further effect.
        /// </summary>
        void frmUpdate_FormClosed(object sender, FormClosedEventArgs e)
        {
            AddDownLoadThread.isStop = true;
        }

        /// <summary>
        /// Builds the upgrade page query from the user, card size, software version, area code,
        /// device ids, navigation free space, current time and login key. It then either processes
        /// the page (doUrl) or only shows it. did becomes DeviceId, while LinkDeviceId comes from
        /// Common.LinkDevice and is empty when no device is linked or its id is not positive.
        /// </summary>
        public void selfUpdate(int did,bool isContinue,bool isSeleDownType)
        {
            try
            {
                string lid = "";
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                    lid = Common.LinkDevice.id.ToString();
                if (Common.LinkDevice != null && Common.LinkDevice.Path!=null && Common.LinkDevice.Path.Programpath != null && Common.LinkDevice.Path.Programpath.Length > 1)
                {
                    // Only the first character of the program path is passed, so "E:\\Navi" asks
                    // for the size of drive "E".
                    CardSize = Common.GetDriverSpace(Common.LinkDevice.Path.Programpath.Substring(0, 1));
                }
                if (Common.LinkDevice != null)
                    freeG = Common.getNaviSpace(Common.LinkDevice.Path.Programpath);
                string url = "";
                double cardM = 0;
                if (Common.loginuser != null)
                    uid = Common.loginuser.id;
                // Converts bytes to GB. For example, 7945689497 bytes becomes about 7.4, and a
                // card size of 0 gives 0.
                cardM = (double)CardSize / 1024 / 1024 / 1024;
                // The time value uses the pattern yyyyMMddhhmmssfffffff, so repeated calls produce
                // different URLs. Any key=value in the URL is later swapped for the current key in
                // WebUpdate_Navigating.
                url = Common.updateUrl + "UID=" + uid + "&CardSize=" + cardM.ToString() + "&SoftVer=" + Common.SOFTVER + "&AreaCode=" + Common.AreaCode + "&DeviceId=" + did + "&LinkDeviceId=" + lid + "&SDSize=" + freeG + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                // doUrl navigates to the page as well, so both branches show the page. Only the
                // doUrl branch can start a download on its own.
                if (isContinue)
                {
                    doUrl(url, isSeleDownType);
                }
                else
                {
                    NavigateUrl(url);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell whether the page was
                // shown.
                Common.SaveLog(this.Name + "->selfUpdate", "rendavio", "升级入口", ex);
            }
        }

        /// <summary>
        /// Shows the page in the browser, then fetches the same URL separately as HTML text to read
        /// the href of the anchor with id downStartLink. If that link carries a command of type
        /// update with key down, the download starts directly through down, without waiting for the
        /// user to click. Every other command in the link is ignored here.
        /// </summary>
        private void doUrl(string fromUrl, bool isSeleDownType)
        {
            try
            {
                NavigateUrl(fromUrl);
                //获取需下载的url
                string patStart = "<a id=\"downStartLink\" href=\"([^\"]*)\" [^>]*>";
                
                // A separate HTTP fetch, not the browser's document, is used, so the link can be
                // read before the browser has finished loading.
                string htmlStr = OBDAREXMethod.getHtmlInfo(fromUrl);

                string value = OBDAREXMethod.GetPatternContent(htmlStr, patStart, 1);

                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("AnalyticUrl",value);
                // Here a match at position 0 is accepted (> -1). WebUpdate_Navigating requires the
                // marker to appear after position 0.
                int index = value.IndexOf("?OBDAREX://");
                if (index > -1)
                {
                    getBasePath();
                    value = value.Substring(index + 11, value.Length - index - 11);
                    string[] cmd;
                    string cmdType, cmdKeys, cmdKeyValues, str1, str2;
                    string[] strArray;
                    // The tail splits on "@@" into type, key and value parts. Missing parts stay
                    // "". In the example the value part is "A=1@B=2", which is passed to down
                    // unsplit.
                    cmd = value.Split(new string[] { "@@" }, StringSplitOptions.None);
                    cmdType = "";
                    if (cmd.Length >= 1)
                        cmdType = cmd[0];
                    cmdKeys = "";
                    if (cmd.Length >= 2)
                        cmdKeys = cmd[1];
                    cmdKeyValues = "";
                    if (cmd.Length >= 3)
                        cmdKeyValues = cmd[2];
                    int len = 0;

                    // getArrayValue keeps only the text after a single '='. So "t=update" yields
                    // "update", while "t" or "t=a=b" yields "", which matches no command.
                    str1 = getArrayValue(cmdType.Split('='));
                    str2 = getArrayValue(cmdKeys.Split('='));

                    strArray = cmdKeyValues.Split('@');
                    if (strArray != null)
                        len = strArray.Length;

                    // The comparisons are case-insensitive because both sides are lowercased, so
                    // "Update" and "DOWN" also match.
                    if (str1.ToLower() == "update" && str2.ToLower() == "down")
                    {
                        down(cmdKeyValues, isSeleDownType);
                    }

                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(this.Name + "->doUrl", "rendavio", "升级页面出错", ex);
            }
        }

        /// <summary>
        /// Checks every precondition for a new upgrade and stops at the first one that fails. The
        /// checks are the device values, device match, local disk space, card space, clsWinrar and
        /// the write-protect probe. It then places an order with the server, confirms the reply
        /// page and hands the parameters to the download-type chooser. Each failure shows a message
        /// or dialog and returns without throwing.
        /// </summary>
        private void down(string contents, bool isSeleDownType)
        {
            try
            {
                #region
                //解析升级参数
                Common.addDownCount = 0;
                String OrderStr = "";
                string DeviceID = "";
                string OpenAd = "";
                string NewVer = "";
                string Pixel = "";
                string AppFileName = "";
                string DatFileName = "";
                string AppFileInfo = "";
                string DatFileInfo = "";
                string DatFileSize = "";
                string MapFileInfo = "";
                string MapFileSize = "";
                double NaviFileSize = 0;
                //解析传入参数
                Common.getDownParas(contents, ref DeviceID, ref OrderStr, ref NewVer, ref Pixel, ref NaviFileSize,ref AppFileInfo,ref OpenAd,ref DatFileInfo,ref DatFileSize, ref MapFileInfo, ref MapFileSize);
                //获取APP和Data文件名
                Common.getFileNameByVer(NewVer, ref AppFileName, ref DatFileName);
                // The data file name gets the pixel value as a suffix, so the local data file name
                // depends on both the version and the pixel value.
                DatFileName += Pixel;
                string urlPixel = "";
                // The map file base name is the four characters at offsets 12 to 15 of the version
                // code, taken only when the code has at least 19 characters. For a shorter code
                // the map name is just the extension.
                if (NewVer.Length >= 19)
                    urlPixel = NewVer.Substring(12, 4);
                // With no map info and no map size only the app and data packages are expected
                // (2). Otherwise a map package is expected too (3), and Common_OnDownBakEnded
                // checks for the map file only in that case.
                if (MapFileInfo == "" && MapFileSize == "")
                    para.DownFileCount = 2;
                else
                    para.DownFileCount = 3;

                para.DeviceId = DeviceID;
                para.OrderId = OrderStr;
                para.VerCode = NewVer;
                para.Pixel = Pixel;
                para.CancelReason = "";
                para.QQ = "";
                para.Contact = "";
                para.NaviFreeSize = freeG;
                para.FileSize = NaviFileSize;
                // The extension depends only on whether the info text mentions ".zip", ignoring
                // case. "pkg.ZIP" gives ".zip", and anything else, including an empty info, gives
                // ".rar".
                para.LocalAppFileName = AppFileName + (AppFileInfo.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");
                para.LocalDataFileName = DatFileName + (DatFileInfo.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");
                para.LocalMapFileName = urlPixel + (MapFileInfo.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");
                #endregion

                // Records the start of the upgrade before any validation, so a start is logged
                // even for runs that stop at the checks below.
                Common.stat(uid.ToString(), DeviceID, "升级", "开始升级");
                // The device id, new version and pixel value are all required. If any is empty,
                // the user is sent back to the device screen through Common.MyNaviEquipment.
                if (DeviceID == "" || NewVer == "" || Pixel == "")
                {
                    // frmMain.isMin selects which of the two message box classes is used. The same
                    // choice is repeated before every message in this file.
                    if (frmMain.isMin)
                    {
                        OBDAREXMessageBoxOk.Shows(true, false, 0, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        OBDAREXMessageBox.Shows(true, false, false, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    Common.MyNaviEquipment();
                    return;
                }
                // The empty branch means "continue". Any case other than a linked device whose
                // positive id equals the page's DeviceID stops here.
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.LinkDevice.id.ToString() == DeviceID)
                {
                }
                else
                {
                    if (frmMain.isMin)
                    {
                        OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;
                }

                // checkDiskSpace requires at least 6 GB free on DownloadPath's drive. The message
                // names BaseSavePath as the place to free up.
                if (!checkDiskSpace())
                {
                    if (frmMain.isMin)
                    {
                        OBDAREXMessageBoxOk.Shows(true, false, 0, "升级文件至少需要6G以上存储空间，请确保" + BaseSavePath + "的空间足够。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        OBDAREXMessageBox.Shows(true, false, false, "升级文件至少需要6G以上存储空间，请确保" + BaseSavePath + "的空间足够。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    return;

                }
                // Card size is read again here because the device may have changed since
                // selfUpdate ran.
                if (Common.LinkDevice.Path != null && Common.LinkDevice.Path.Programpath != null && Common.LinkDevice.Path.Programpath.Length > 1)
                {
                    CardSize = Common.GetDriverSpace(Common.LinkDevice.Path.Programpath.Substring(0, 1));
                }
                // freeBuy is how much more space the card needs, clamped at 0. For example,
                // NaviFileSize 3.5 and freeG 1.2 give 2.3, shown as "2.300" in the delete-files
                // tip.
                double freeBuy = 0;
                if (Common.LinkDevice != null)
                {
                    freeG = Common.getNaviSpace(Common.LinkDevice.Path.Programpath);
                    freeBuy = (NaviFileSize - freeG);
                    if (freeBuy < 0)
                    {
                        freeBuy = 0;
                    }
                }
                // With a card size of 0, the upgrade stops with no message.
                if (CardSize > 0)
                {
                    // Resume data is written and a space dialog is shown only when the free space
                    // is below the required size.
                    if (freeG < NaviFileSize)
                    {
                        // The cast to long comes before the multiplication. Otherwise
                        // 2*1024*1024*1024 (2147483648) would be computed in int, which cannot
                        // hold it.
                        long bigCardSize = (long)2 * 1024 * 1024 * 1024; //存储卡大于2G
                        double cardM = (double)CardSize / 1024 / 1024 / 1024;
                        string tip = "";

                        // Resume data, including card and upgrade sizes with three decimals, is
                        // written before any dialog, so it stays in the ini even if the user then
                        // cancels.
                        WriteContinueUpgrade(Common.LinkDevice.id.ToString(), NewVer, true, cardM.ToString("0.000"), NaviFileSize.ToString("0.000"));

                        // A card of at most 2 GiB gets the "replace the card" tip and may trigger
                        // the region purchase path. A larger card gets the "delete files" tip with
                        // the freeBuy amount.
                        if (CardSize <= bigCardSize)
                        {
                            tip = "最新导航版本的数据大小已超出您的存储卡容量，请更换更大容量存储卡后重新升级。";
                            bool isMoreGUser = false;
                            DeviceInfo device = new DeviceInfo();
                            // Asks the server for the largest card capacity that fits this device
                            // version. A result of 2 or less marks the user for the region path
                            // below.
                            double CardMaxCapacity = device.GetCardMaxCapacity(Common.ApiUrl + "ac=getmaxcapacity&key=" + Common.loginuser.key, Common.LinkDevice.version);
                            if (CardMaxCapacity <= 2)
                                isMoreGUser = true;
                            else
                                isMoreGUser = false;
                            // Empty, "00" or "CM" area codes, together with a small maximum
                            // capacity, open the region selector instead of the card dialog. Its
                            // OK result reruns selfUpdate with isSeleDownType false, which leads
                            // through doUrl back into down with the new area code. The method
                            // returns either way.
                            if (isMoreGUser && (Common.AreaCode == "" || Common.AreaCode == "00" || Common.AreaCode == "CM"))
                            {
                                frmSelProvArea m_frmBuyArea = new frmSelProvArea();
                                m_frmBuyArea.BringToFront();
                                m_frmBuyArea.ShowDialog(this);
                                if (m_frmBuyArea.DialogResult == DialogResult.OK)
                                {
                                    selfUpdate(Common.LinkDevice.id, true, false);//URL地址中新增AreaCode参数
                                }
                                return;
                            }
                        }
                        else
                        {
                            tip = "您的存储卡可用空间不足，请先删除至少" + freeBuy.ToString("0.000") + "G与导航无关的文件再试。";
                        }
                        // The second argument tells frmCardSize whether the card is larger than 2
                        // GiB. Any result other than OK ends the upgrade here.
                        frmCardSize frmcardsize = new frmCardSize(NaviFileSize, CardSize > bigCardSize);
                        frmcardsize.ShowMsg("凯立德提示", tip);
                        frmcardsize.ShowDialog(this);
                        if (frmcardsize.DialogResult != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                else
                {
                    return;
                }

                //判断是否安装winrar软件
                if (!clsWinrar.Exists())
                {
                    // When clsWinrar.Exists reports false, the dialog is shown modally and the
                    // upgrade stops.
                    frmNoWinRar m_frmNoWinRar = new frmNoWinRar();
                    m_frmNoWinRar.ShowDialog();
                    return;
                }

                // Probes the device program folder with a test file. When
                // OBDAREXMethod.WritePprotection returns true, the write-protect dialog ends the
                // upgrade. Otherwise the probe file is deleted.
                if (Common.LinkDevice.Path.Programpath != "")
                {
                    
                    //判断是否要写密保
                    if (OBDAREXMethod.WritePprotection(Common.LinkDevice.Path.Programpath + "\\navitest.obdarex"))
                    {
                        frmWriteProtect m_frmWriteProtect = new frmWriteProtect();
                        m_frmWriteProtect.ShowDialog();
                        return;
                    }
                    else
                        //非写密保时删除文件
                        OBDAREXMethod.DeleteFile(Common.LinkDevice.Path.Programpath + "\\navitest.obdarex");
                }

                // Current card size in GB, used to fill OldCardSize and CardSize in the order URL.
                double cpCardSize = (double)CardSize / 1024 / 1024 / 1024;
                //非赠点插卡中断时，初始化存储卡大小。
                string DeviceId = "";
                if (Common.LinkDevice != null)
                    DeviceId = Common.LinkDevice.id.ToString();
                // If the ini's resume record belongs to this device and has a stored capacity, the
                // stored value is sent as OldCardSize and the current one as CardSize. For
                // example, stored "3.700" and a current 7.4 GB give OldCardSize=3.700 and
                // CardSize=7.400. Otherwise the current size is sent as OldCardSize and CardSize
                // is empty.
                string cpId = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "ContinueUpgrade", "DeviceId");
                string oldCardCapacity = "";
                string upgradeSize = "";
                if (cpId == DeviceId)
                {
                    string val = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "ContinueUpgrade", "CardCapacity");
                    if (val != "")
                    {
                        oldCardCapacity = val;
                        upgradeSize = string.Format("{0:N3}", cpCardSize);
                    }
                    else
                    {
                        oldCardCapacity = string.Format("{0:N3}", cpCardSize);
                    }
                }
                else
                {
                    oldCardCapacity = string.Format("{0:N3}", cpCardSize);
                }

                //提交订单
                string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&AreaCode=" + Common.AreaCode + "&DeviceId=" + DeviceId + "&LinkDeviceId=" + DeviceId + "&CMD=newOrder" + "&SDSize=" + freeG + "&OldCardSize=" + oldCardCapacity + "&CardSize=" + upgradeSize + "&key=" + Common.loginuser.key;
                NavigateUrl(url);


                // The order reply is accepted only when its page title is one of the three listed
                // titles (download, install or confirm signature code). Otherwise the URL is
                // fetched once more, and a second mismatch ends the upgrade without a message.
                string htmlStr = OBDAREXMethod.getHtmlInfo(url);
                string title = OBDAREXMethod.GetTitle(htmlStr);

                if (title == "下载" || title == "安装" || title == "确认特征码")
                {
                    //不作任何处理。
                }
                else
                {
                    htmlStr = OBDAREXMethod.getHtmlInfo(url);
                    title = OBDAREXMethod.GetTitle(htmlStr);
                    if (title == "下载" || title == "安装" || title == "确认特征码")
                    {
                        //不作任何处理。
                    }
                    else
                        return;
                }

                try
                {
                    // Any exception from Common.Updating is swallowed, so it never stops the steps
                    // that follow.
                    Common.Updating();
                }
                catch (Exception)
                {
                }

                NavigateUrl(url);
                // When the parameters came without an order number, it is taken from the order
                // reply and patched into the parameter text. For example,
                // "...@OrderId=@DeviceId=5" becomes "...@OrderId=A1@DeviceId=5" for order A1, so
                // the chooser form receives it.
                if (OrderStr == "")
                {
                    OrderStr = Common.getOrderNo(htmlStr);
                    para.OrderId = OrderStr;
                    contents = contents.Replace("OrderId=@", "OrderId=" + OrderStr + "@");
                }

                // When the caller asked to skip choosing, "2" is stored as DownLoad/DownType in
                // system.ini instead.
                if (!isSeleDownType)
                {
                    IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType", "2");
                }
                // 5 is DownLoadInit in SelfUpdateState, which later falls in the download range
                // (1–29) for updatenewversion.
                state = 5;
                // UrlContent must be set before Init so the chooser builds from this run's
                // parameters. The panel is enlarged and shown before DownDataCheck runs.
                m_frmChooseDownType.UrlContent = contents;
                m_frmChooseDownType.Init();
                Common.ChangeDownTypeSize(true);
                Common.ShowChooseDown(true);
                Common.DownDataCheck();
               
            }
            catch (Exception ex)
            {
                Common.SaveLog(this.Name + "->down()", "rendavio", "开始升级出错：", ex);
            }
        }

        /// <summary>
        /// Returns the trimmed text after '=' only when the split produced exactly two parts. For
        /// example, "OrderId= 12 " gives "12", while "OrderId", "a=b=c" or a null array give "".
        /// </summary>
        private string getArrayValue(string[] str)
        {
            if (str != null && str.Length == 2)
            {
                string strOut = str[1] == null ? "" : str[1];
                return strOut.Trim();
            }
            return "";
        }

        /// <summary>
        /// Looks through the downloads grouped under key and returns true as soon as one has the
        /// given name as its Caption. A null or empty group returns false.
        /// </summary>
        private bool isDownloading(string key, string name)
        {
            bool rtn = false;
            ArrayList alDowning = DownManage.GetDownloadsbyName(key);
            if (alDowning != null && alDowning.Count > 0)
            {
                for (int i = 0; i < alDowning.Count; i++)
                {
                    BaseDownInfo m_BaseDownInfo = (BaseDownInfo)(alDowning[i]);
                    if (m_BaseDownInfo.Caption == name)
                    {
                        rtn = true;
                        break;
                    }
                }
            }
            else
            {
                rtn = false;
            }
            return rtn;
        }

        /// <summary>
        /// Deletes files in path whose full path contains "(1).dcld" after position 0.
        /// GetFileSystemEntries also returns folders, and the File.Exists check skips them. Each
        /// delete failure is swallowed, so one locked file does not stop the rest.
        /// </summary>
        private void DelFiles(string path)
        {
            if (Directory.Exists(path))
            {
                string[] files = Directory.GetFileSystemEntries(path);
                for (int i = 0; i < files.Length; i++)
                {
                    string file = files[i];
                    if (file.IndexOf("(1).dcld") > 0)
                    {
                        if (File.Exists(file))
                        {
                            FileInfo fileInfo = new FileInfo(file);
                            if (fileInfo.Attributes.ToString().IndexOf("Readonly") != 1)
                            {
                                // Setting the attributes to Normal clears read-only and similar
                                // flags, which would otherwise make File.Delete throw.
                                fileInfo.Attributes = FileAttributes.Normal;
                            }
                            try {File.Delete(file);} catch (Exception) { }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each ".dcld" file in path that no active download's LocalFile refers to. A file
        /// is kept as soon as one download's LocalFile contains its name after position 0, so
        /// "D:\\DownLoad\\app.rar.dcld" keeps app.rar.dcld. With no active downloads, every ".dcld"
        /// file is deleted.
        /// </summary>
        private void ClearDcldFiles(string path)
        {
            if (Directory.Exists(path))
            {
                DirectoryInfo dir = new DirectoryInfo(path);
                FileInfo[] files = dir.GetFiles();
                foreach (FileInfo file in files)
                {
                    if (file.Name.IndexOf(".dcld") > 0)
                    {
                        //正在下载的升级文件不能删除
                        bool isDelFile = false;
                        // The loop sets isDelFile to true for each non-matching download and stops
                        // at the first match with false. The final value therefore means that no
                        // download matched.
                        if (DownManage.Downloads != null && DownManage.Downloads.Count>0)
                        {
                            for (int i = 0; i < DownManage.Downloads.Count; i++)
                            {
                                BaseDownInfo bdi = (BaseDownInfo)DownManage.Downloads[i];
                                if (bdi.LocalFile.IndexOf(file.Name) > 0)
                                {
                                    isDelFile = false;
                                    break;
                                }
                                else
                                {
                                    isDelFile = true;
                                }
                            }
                        }
                        else
                        {
                            isDelFile = true;
                        }

                        if (isDelFile)
                        {
                            if (file.Attributes.ToString().IndexOf("Readonly") != 1)
                            {
                                file.Attributes = FileAttributes.Normal;
                            }
                            try
                            {
                                file.Delete();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the download root from the Config/filedown ini key and makes sure the root and its
        /// UpdateBak and DownLoad subfolders exist. With an empty setting, Common.InitFileDownPath
        /// is called, and this form's three path fields keep their current values, which are empty
        /// on the first call.
        /// </summary>
        private void getBasePath()
        {
            string filePath = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            if (filePath.Length > 0)
            {
                OBDAREXMethod.CreateDir(filePath);
                BaseSavePath = OBDAREXMethod.getDirPath(filePath);
                BakPath = BaseSavePath + "UpdateBak\\";
                DownloadPath = BaseSavePath + "DownLoad\\";
                OBDAREXMethod.CreateDir(BakPath);
                OBDAREXMethod.CreateDir(DownloadPath);
            }
            else
            {
                Common.InitFileDownPath();
            }
        }

        /// <summary>
        /// Returns false when the drive holding DownloadPath has less than 6 GB free. For example,
        /// 5905580032 bytes is 5.5 GB and fails, while 6442450944 bytes is exactly 6 and passes.
        /// </summary>
        private bool checkDiskSpace()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("frmUpdate.cs 硬盘空间是否够用 checkDiskSpace", this.DownloadPath);
            long freespace = Common.GetHardDiskFreeSpace(Common.getDriverName(DownloadPath));//下载分区剩余空间
            if ((double)freespace / 1024 / 1024 / 1024 < 6)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// 写续升级参数文件
        /// </summary>
        private bool WriteContinueUpgrade(string DeviceId, string UpdateVersion, bool Continue, string CardSize, string UpgradeSize)
        {
            string BakNaviConfigFilePath;
            try
            {
                BakNaviConfigFilePath = BaseSavePath + "UpdateBak\\" + Common.LinkDevice.id.ToString() + "\\NaviParas\\";

                OBDAREXMethod.CreateDir(BakNaviConfigFilePath);
                // Copying needs at least a drive part such as "E:". The system and install config
                // files are read from the drive root made from the first two characters, and the
                // other three from the program folder itself.
                if (Common.LinkDevice.Path.Programpath.Length >= 2)
                {
                    //备份System参数文件夹
                    OBDAREXMethod.CopyFileTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath.Substring(0, 2)) + Common.SysCfgFile, BakNaviConfigFilePath + Common.SysCfgFile);
                    OBDAREXMethod.CopyFileTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath.Substring(0, 2)) + Common.InsCfgFile, BakNaviConfigFilePath + Common.InsCfgFile);
                    OBDAREXMethod.CopyFileTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath) + Common.SupCfgFile, BakNaviConfigFilePath + Common.SupCfgFile);

                    //导航参数文件备份
                    OBDAREXMethod.CopyFileTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath) + Common.NaviSysInfoFile, BakNaviConfigFilePath + Common.NaviSysInfoFile);
                    OBDAREXMethod.CopyFileTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath) + Common.NaviConfigFile, BakNaviConfigFilePath + Common.NaviConfigFile);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }


            try
            {
                string val = "true";
                if (Continue)
                    val = "true";
                else
                    val = "false";
                string NaviDir = "";
                if (Common.LinkDevice.Path.Programpath != null)
                {
                    // NaviDir is the program path without its drive and without any backslashes.
                    // For example, "E:\\Navi\\" has ':' at index 1, becomes "\\Navi\\" and then
                    // "Navi". Paths of three characters or fewer, or paths with no drive letter,
                    // leave it empty.
                    if (Common.LinkDevice.Path.Programpath.Length > 3 && Common.LinkDevice.Path.Programpath.IndexOf(':') == 1)
                    {
                        NaviDir = Common.LinkDevice.Path.Programpath.Substring(2, Common.LinkDevice.Path.Programpath.Length - 2);
                        NaviDir = NaviDir.Replace("\\", "");
                    }
                }
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "DeviceId", DeviceId);
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "NaviDir", NaviDir);
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "UpdateVersion", UpdateVersion);
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "Continue", val);
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "CardCapacity", CardSize);
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "UpgradeSize", UpgradeSize);
                return true;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Blanks the same six keys that WriteContinueUpgrade writes. After this, IsChangeCard
        /// returns 0 and down treats the device as having no saved card capacity.
        /// </summary>
        private bool ClearContinueUpgrade()
        {
            try
            {
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "DeviceId", "");
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "NaviDir", "");
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "UpdateVersion", "");
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "Continue", "");
                //更新存储卡大小参数
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "CardCapacity", "");
                //更新大小参数
                IniFile.IniWriteValue(FILELO, "ContinueUpgrade", "UpgradeSize", "");
                return true;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                return false;
            }
        }
        /// <summary>
        /// 0:没有换卡 1：换卡
        /// </summary>
        private int IsChangeCard()
        {
            try
            {
                string cpId = "";
                try
                {
                    cpId = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "ContinueUpgrade", "DeviceId");
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                var linkDeviceID = 0;
                if (Common.LinkDevice != null)
                    linkDeviceID = Common.LinkDevice.id;
                if (linkDeviceID > 0 && linkDeviceID.ToString() == cpId)
                    return 1;
                else
                    return 0;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                return 0;
            }
        }

        /// <summary>
        /// Safe to call from any thread. Off the UI thread it calls itself again through Invoke,
        /// which blocks the calling thread until the browser has started the navigation.
        /// </summary>
        public void NavigateUrl(string url)
        {
            if (WebUpdate.InvokeRequired)
            {
                DelUserHandler dh = new DelUserHandler(NavigateUrl);
                this.Invoke(dh, url);
            }
            else
            {
                WebUpdate.Navigate(url);
            }
        }

        private void WebUpdate_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string url = e.Url == null ? "" : e.Url.ToString();
                // Swaps the key value up to the next '&' for the current login key. For example,
                // "...&key=old&x=1" becomes "...&key=NEW&x=1". This changes only the local string
                // that is parsed and refetched, not the browser's target.
                url = OBDAREXMethod.ReplaceContent(url, "key=[^&]*", "key=" + Common.loginuser.key);
                // The key value is replaced with *** before the URL is written to the log.
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("AnalyticUrl", OBDAREXMethod.ReplaceContent(url, "key=[^&]*", "key=***"));
                int index = url.IndexOf("?OBDAREX://");
                // Requiring the marker after position 0 means a URL that starts with the marker is
                // not treated as a command.
                if (index > 0)
                {
                    // Every command needs a positive linked device id. Without one, the else
                    // branch at the end cancels the navigation and shows the device-not-connected
                    // message.
                    if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                    {
                        getBasePath();
                        url = url.Substring(index + 11, url.Length - index - 11);
                        string[] cmd;
                        string cmdType, cmdKeys, cmdKeyValues, str1, str2;
                        string[] strArray;
                        cmd = url.Split(new string[] { "@@" }, StringSplitOptions.None);
                        cmdType = "";
                        if (cmd.Length >= 1)
                            cmdType = cmd[0];
                        cmdKeys = "";
                        if (cmd.Length >= 2)
                            cmdKeys = cmd[1];
                        cmdKeyValues = "";
                        if (cmd.Length >= 3)
                            cmdKeyValues = cmd[2];
                        int len = 0;

                        str1 = getArrayValue(cmdType.Split('='));
                        str2 = getArrayValue(cmdKeys.Split('='));

                        strArray = cmdKeyValues.Split('@');
                        if (strArray != null)
                            len = strArray.Length;
                        #region
                        // Cancelling keeps the browser on the current page while down runs. Here
                        // the caller always lets the user choose the download type (true).
                        if (str1.ToLower() == "update" && str2.ToLower() == "down")
                        {
                            //开始升级
                            e.Cancel = true;
                            down(cmdKeyValues, true);
                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "downlater")
                        {
                            // downlater is only suppressed: the navigation is cancelled and
                            // nothing else is done.
                            e.Cancel = true;
                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "setup")
                        {
                            // setup is handled like downlater: the navigation is cancelled and
                            // nothing else happens.
                            e.Cancel = true;
                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "retryorcancel")
                        {
                            // Values are read by position, not by key name: order id, device id,
                            // pixel, then version. "A=9@B=5@C=800@D=X" gives order 9, device 5,
                            // pixel 800 and version X, whatever the key names are.
                            e.Cancel = true;
                            string orderId = "";
                            string deviceId = "";
                            string curVer = "";
                            string pixel = "";
                            if (strArray.Length >= 1)
                            {
                                orderId = getArrayValue(strArray[0].Split('='));
                            }
                            if (strArray.Length >= 2)
                            {
                                deviceId = getArrayValue(strArray[1].Split('='));
                            }
                            if (strArray.Length >= 3)
                            {
                                pixel = getArrayValue(strArray[2].Split('='));
                            }
                            if (strArray.Length >= 4)
                            {
                                curVer = getArrayValue(strArray[3].Split('='));
                            }
                            Common.stat(uid.ToString(), deviceId, "升级", "未能看到激活信息页面");
                            // Device id, version and pixel are all required, and the device must
                            // match the linked one, before the retry dialog is offered.
                            if (deviceId == "" || curVer == "" || pixel == "")
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.LinkDevice.id.ToString() == deviceId)
                            {

                            }
                            else
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            para.DeviceId = deviceId;
                            para.OrderId = orderId;
                            para.VerCode = curVer;
                            para.Pixel = pixel;
                            para.CancelReason = "";
                            para.NaviFreeSize = freeG;
                            // The dialog result picks the action. OK sends a background CMD=prev
                            // request and restarts the self-update through Common.SelfUpdate.
                            // Cancel starts the cancel flow through Common.CancelUpdating with
                            // para and then shows the CMD=prev page. No does nothing.
                            DialogResult drflag = DialogResult.None;
                            if (frmMain.isMin)
                            {
                                drflag = OBDAREXMessageBoxOk.Shows(true, false, 0, "您可以尝试【重新安装】或【还原设备】操作。还原设备后，导航设备将恢复到升级前状态。", "提示", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information);
                            }
                            else
                            {
                                drflag = OBDAREXMessageBox.Shows(true, false, false, "您可以尝试【重新安装】或【还原设备】操作。还原设备后，导航设备将恢复到升级前状态。", "提示", MessageBoxButtons.RetryCancel, MessageBoxIcon.Information);
                            }
                            //重新安装
                            if (drflag == DialogResult.OK)
                            {
                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + deviceId + "&OrderId=" + orderId + "&CMD=prev&LinkDeviceId=" + deviceId + "&SDSize=" + freeG + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                OBDAREXMethod.getHtmlInfo(url);
                                Common.SelfUpdate(Common.LinkDevice.id, true, true);
                            }
                            else if (drflag == DialogResult.Cancel)//还原设备
                            {
                                Common.CancelUpdating(para, false);
                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + deviceId + "&OrderId=" + orderId + "&CMD=prev&LinkDeviceId=" + deviceId + "&SDSize=" + freeG + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                NavigateUrl(url);
                            }
                            else if (drflag == DialogResult.No)//取消
                            {
                            }

                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "updatenewversion")
                        {
                            // updatenewversion cancels the current order because a newer version
                            // exists. It stops whatever worker matches the current state, reports
                            // the cancel (or uses the cancel dialog for orders whose state is
                            // already 10 or more), and restarts selfUpdate. Its values come by key
                            // name, not by position, through OBDAREXMethod.paraseParameter.
                            e.Cancel = true;

                            string orderId = "";
                            string deviceId = "";
                            string curVer = "";
                            string pixel = "";
                            string strOrderState = "";
                            Hashtable deviceKeyPair = OBDAREXMethod.paraseParameter(strArray);
                            deviceId = OBDAREXMethod.GetValueByHt(deviceKeyPair, "deviceid");
                            orderId = OBDAREXMethod.GetValueByHt(deviceKeyPair, "orderid");
                            curVer = OBDAREXMethod.GetValueByHt(deviceKeyPair, "vercode");
                            pixel = OBDAREXMethod.GetValueByHt(deviceKeyPair, "pixel");
                            strOrderState = OBDAREXMethod.GetValueByHt(deviceKeyPair, "orderstate");
                            int orderState = 0;
                            // A missing or non-numeric orderstate leaves orderState at 0 after
                            // logging. The empty-string check below stops the empty case before it
                            // is used.
                            try
                            {
                                orderState = int.Parse(strOrderState);
                            }
                            catch (Exception ex)
                            {
                                Common.SaveLog(ex);
                            }

                            Common.stat(uid.ToString(), deviceId, "升级", "未能看到激活信息页面");
                            if (deviceId == "" || strOrderState == "")
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.LinkDevice.id.ToString() == deviceId)
                            {

                            }
                            else
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            para.DeviceId = deviceId;
                            para.OrderId = orderId;
                            para.VerCode = curVer;
                            para.Pixel = pixel;
                            // This fixed reason is URL-encoded later and sent as CancelReason when
                            // the order state is below 10.
                            para.CancelReason = "有更新的版本可升级";
                            para.QQ = "";
                            para.Contact = "";
                            para.NaviFreeSize = freeG;

                            //取消下载或安装
                            if (state > 0 && state < 60)
                            {
                                if (state > 0 && state < 30)
                                {
                                    try
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // The backup thread is resumed first because a
                                                // suspended thread cannot act on the cancel. Then
                                                // the copy is cancelled, and the thread is
                                                // interrupted and aborted, with an 800 ms pause
                                                // after each step. Each step has its own try, so one
                                                // failure does not skip the next. Together the
                                                // pauses can hold the handler for about 2.4 s.
                                                if (frmDownload.bakTh != null) frmDownload.bakTh.Resume();
                                            }
                                            catch (Exception ex)
                                            {
                                                Common.SaveLog(ex);
                                            }
                                            frmDownload.bakCopyFile.CancelCopy();
                                            Thread.Sleep(800);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                        try
                                        {
                                            if (frmDownload.bakTh != null)
                                            {
                                                frmDownload.bakTh.Interrupt();
                                                Thread.Sleep(800);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                        try
                                        {
                                            if (frmDownload.bakTh != null)
                                            {
                                                frmDownload.bakTh.Abort();
                                                Thread.Sleep(800);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Common.SaveLog(ex);
                                    }

                                    // Download entries grouped under the device id are cleared and
                                    // the download panel is hidden. This runs even if the thread
                                    // teardown above logged errors.
                                    Common.ClearDownItem(Common.LinkDevice.id.ToString());
                                    Common.ShowDowning(false);
                                }
                                else
                                {
                                    try
                                    {
                                        try
                                        {
                                            try
                                            {
                                                // Same resume, cancel, interrupt and abort sequence
                                                // as for the backup thread, applied to the setup
                                                // thread. isSetup is then cleared so frmSetuping no
                                                // longer counts as installing.
                                                if (frmSetuping.setupth != null) frmSetuping.setupth.Resume();
                                            }
                                            catch (Exception ex)
                                            {
                                                Common.SaveLog(ex);
                                            }
                                            frmSetuping.obdarexCopyFile.CancelCopy();
                                            Thread.Sleep(800);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                        try
                                        {
                                            if (frmSetuping.setupth != null)
                                            {
                                                frmSetuping.setupth.Interrupt();
                                                Thread.Sleep(800);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                        try
                                        {
                                            if (frmSetuping.setupth != null)
                                            {
                                                frmSetuping.setupth.Abort();
                                                Thread.Sleep(800);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }
                                        frmSetuping.isSetup = false;
                                    }
                                    catch (Exception ex)
                                    {
                                        Common.SaveLog(ex);
                                    }
                                    // Ends extraction processes through OBDAREXMethod.KillWinRar
                                    // before the setup panel is hidden.
                                    OBDAREXMethod.KillWinRar();
                                    Common.ShowSetuping(false);
                                }
                            }
                            //已取消
                            if (orderState >= 10)
                            {
                                Common.CancelUpdating(para, false);
                            }
                            else
                            {
                                // UTF-8 URL encoding turns each non-ASCII character of the reason
                                // into %XX byte sequences, so the text survives as one query
                                // value.
                                string reason = HttpUtility.UrlEncode(para.CancelReason, System.Text.Encoding.GetEncoding("utf-8"));
                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&DeviceId=" + Common.LinkDevice.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&OrderId=" + "&CMD=cancel&LinkDeviceId=" + Common.LinkDevice.id.ToString() + "&CancelReason=" + reason + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                OBDAREXMethod.getHtmlInfo(url);

                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + deviceId + "&OrderId=" + orderId + "&LinkDeviceId=" + deviceId + "&SDSize=" + freeG + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                NavigateUrl(url);
                            }

                            // Restarting with isContinue true goes through doUrl, which can start
                            // a new download straight away when the new page links one.
                            selfUpdate(Common.LinkDevice.id, true, true);

                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "cancel")
                        {
                            #region "选择取消"
                            // The cancel command's values are read by position: order id, device
                            // id, operation number, reason, qq, contact. A non-numeric operation
                            // leaves operationId at 0 after writing the error to the console.
                            string DeviceId = "";
                            string OrderId = "";
                            string opertion = "";
                            int operationId = 0;
                            string reason = "";
                            string qq = "";
                            string contact = "";
                            if (strArray.Length >= 1)
                            {
                                OrderId = getArrayValue(strArray[0].Split('='));
                            }
                            if (strArray.Length >= 2)
                            {
                                DeviceId = getArrayValue(strArray[1].Split('='));
                            }
                            if (strArray.Length >= 3)
                            {
                                opertion = getArrayValue(strArray[2].Split('='));
                                try { operationId = Convert.ToInt32(opertion); }
                                catch (Exception ex) { Console.WriteLine(ex.Message); }
                            }
                            if (strArray.Length >= 4)
                            {
                                reason = getArrayValue(strArray[3].Split('='));
                            }
                            if (strArray.Length >= 5)
                            {
                                qq = getArrayValue(strArray[4].Split('='));
                            }
                            if (strArray.Length >= 6)
                            {
                                contact = getArrayValue(strArray[5].Split('='));
                                contact = contact.Replace("~~", "@");
                            }
                            para.DeviceId = DeviceId;
                            para.OrderId = OrderId;
                            para.VerCode = "";
                            para.Pixel = "";
                            para.CancelReason = reason;
                            para.QQ = qq;
                            para.Contact = contact;
                            para.NaviFreeSize = freeG;
                            try
                            {
                                string reason1 = HttpUtility.UrlEncode(para.CancelReason, System.Text.Encoding.GetEncoding("utf-8"));
                                // The DeviceId here comes from the linked device, not the one
                                // parsed from the command. The request is sent in the background
                                // and its reply is not read.
                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + Common.LinkDevice.id.ToString() + "&OrderId=" + "&CMD=cancel&CancelReason=" + reason1 + "&qq= " + para.QQ + "&contact=" + para.Contact + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                OBDAREXMethod.getHtmlInfo(url);
                            }
                            catch (Exception ex)
                            {
                                Common.SaveLog(ex);
                            }
                            // selfUpdate with isContinue false only shows the updated page, so a
                            // cancel never restarts a download by itself.
                            selfUpdate(Common.LinkDevice.id, false, false);
                            e.Cancel = true;
                            #endregion
                        }
                        else if (str1.ToLower() == "update" && str2.ToLower() == "finish")
                        {
                            // finish takes, by position, the order id, device id, ASN and version.
                            // It saves the ASN and version on checkNaviMain.linkDevice, then
                            // checks the device and values and returns to the device screen.
                            e.Cancel = true;
                            string orderId = "";
                            string deviceId = "";
                            string name = "";
                            string val = "";
                            if (strArray.Length >= 1)
                            {
                                orderId = getArrayValue(strArray[0].Split('='));
                            }
                            if (strArray.Length >= 2)
                            {
                                deviceId = getArrayValue(strArray[1].Split('='));
                            }
                            if (strArray.Length >= 3)
                            {
                                name = getArrayValue(strArray[2].Split('='));
                            }
                            if (strArray.Length >= 4)
                            {
                                val = getArrayValue(strArray[3].Split('='));
                            }
                            // The ASN and version are saved before the device and empty-value
                            // checks below, so they are stored even when those checks then show a
                            // message and return.
                            if (GarsaVex.Navione.checkNaviMain.linkDevice != null)
                            {
                                GarsaVex.Navione.checkNaviMain.linkDevice.ASN = name;
                                GarsaVex.Navione.checkNaviMain.linkDevice.Ver = val;
                                GarsaVex.Navione.checkNaviMain.linkDevice.SaveASN();
                                GarsaVex.Navione.checkNaviMain.linkDevice.saveNavibackupTip();
                            }
                            if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.LinkDevice.id.ToString() == deviceId)
                            {

                            }
                            else
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            Common.stat(Common.loginuser.id.ToString(), deviceId, "升级", "完成升级");
                            if (deviceId == "" || val == "" || name == "")
                            {
                                if (frmMain.isMin)
                                {
                                    OBDAREXMessageBoxOk.Shows(true, false, 0, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                else
                                {
                                    OBDAREXMessageBox.Shows(true, false, false, "无法获取设备版本信息，请重新连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                return;
                            }
                            Common.MyNaviEquipment();
                        }
                        #endregion
                    }
                    else
                    {
                        // A command URL with no linked device is still cancelled, so the browser
                        // never loads a command URL.
                        e.Cancel = true;
                        if (frmMain.isMin)
                        {
                            OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;
                    }
                }
                else
                {
                    #region "本地插卡升级"
                    // Plain pages that carry no CMD=, FreeBuy= or write= are checked for card
                    // space. If the server's upgrade size is positive and larger than the
                    // navigation free space, a resume record with an empty version is written. For
                    // example, 3.2 needed against 1.0 free records CardCapacity and UpgradeSize.
                    if (url.IndexOf("CMD=") < 0 && url.IndexOf("FreeBuy=") < 0 && url.IndexOf("write=") < 0)
                    {
                        double navispace = 0;
                        if (Common.LinkDevice != null)
                        {
                            navispace = Common.getNaviSpace(Common.LinkDevice.Path.Programpath);
                        }
                        // The program path is used without a null check on LinkDevice here, so
                        // this branch expects a linked device whenever it reaches this line.
                        if (Common.LinkDevice.Path != null && Common.LinkDevice.Path.Programpath != null && Common.LinkDevice.Path.Programpath.Length > 1)
                        {
                            CardSize = Common.GetDriverSpace(Common.LinkDevice.Path.Programpath.Substring(0, 1));
                        }
                        if (CardSize > 0)
                        {
                            //非赠点拔卡时将升级数据写入配置文件
                            DeviceInfo di = new DeviceInfo();
                            double upgradeSize = 0;
                            di.GetUpgradeSize(Common.ApiUrl + "ac=getupfilesize&key=" + Common.loginuser.key, Common.LinkDevice.id.ToString(), out upgradeSize);
                            if (upgradeSize > 0 && navispace < upgradeSize)
                            {
                                double cpCardSize = (double)CardSize / 1024 / 1024 / 1024;
                                WriteContinueUpgrade(Common.LinkDevice.id.ToString(), "", true, cpCardSize.ToString("0.000"), upgradeSize.ToString("0.000"));
                            }
                        }
                    }
                    #endregion
                    #region ""
                    // Pages other than CMD=prev are examined for activation data. URLs with
                    // FreeBuy=1 after position 0 are also fetched once in the background.
                    int cpindex = url.IndexOf("CMD=prev");
                    if (cpindex < 0)
                    {
                        if (url.IndexOf("FreeBuy=1") > 0)
                            OBDAREXMethod.getHtmlInfo(url);
                        // Without "write", the text "CMD=" is removed and its value is left. For
                        // example, "&CMD=over" becomes "&over". The CMD=over URLs built below all
                        // contain write=, so they keep CMD=over and are skipped by the check
                        // further down, which stops this handler from looping on its own reports.
                        if (url.IndexOf("write") < 0)
                        {
                            url = url.Replace("CMD=", "");
                        }
                        string urlText = "";
                        if (url.IndexOf("url=") >= 0)
                            urlText = url.Substring(url.IndexOf("url=") + 4, url.Length - (url.IndexOf("url=") + 4));
                        else
                            urlText = url;
                        string htmlStr = OBDAREXMethod.getHtmlInfo(urlText + "&oper=false");
                        // The activation data is the value of the hidden input with id
                        // hiddenActivateInfoForPC. When that input is absent, the result is empty
                        // and the activation block is skipped.
                        string activateInfoForPC = OBDAREXMethod.GetPatternContent(htmlStr, "<input\\s*?type=\"hidden\"\\s*?id=\"hiddenActivateInfoForPC\"\\s*?value=\"(.*?)\"\\s*?/>", 1);

                        if (activateInfoForPC.Length > 0 && url.IndexOf("CMD=over") < 0)
                        {
                            //主要取设备id，方便获取设备对象，判断是否是当前升级设备
                            string linkDeviceId = "";
                            string name = "";
                            string val = "";
                            string macAddr = "";
                            string desid = "";
                            // The activation value is '~'-separated and read by position: device
                            // id, ASN, version, then two further fields. Only the first three
                            // decide what happens below.
                            string[] strInfoArr = activateInfoForPC.Split('~');
                            int Len = 0;
                            if (strInfoArr != null)
                                Len = strInfoArr.Length;
                            if (Len >= 1)
                            {
                                linkDeviceId = getArrayValue(strInfoArr[0].Split('='));
                            }
                            if(Len>=2)
                            {
                                name = getArrayValue(strInfoArr[1].Split('='));
                            }
                            if (Len >= 3)
                            {
                                val = getArrayValue(strInfoArr[2].Split('='));
                            }
                            if (Len >= 4)
                            {
                                desid = getArrayValue(strInfoArr[3].Split('='));
                            }
                            if (Len >= 5)
                            {
                                macAddr = getArrayValue(strInfoArr[4].Split('='));
                            }

                            

                            // Only a positive linked device matching the page's device id gets the
                            // activation code. Any other case is reported with write=0 and an
                            // empty LinkDeviceId.
                            if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.LinkDevice.id.ToString() == linkDeviceId)
                            {
                                e.Cancel = true;
                                var deviceId = linkDeviceId;
                                Common.stat(Common.loginuser.id.ToString(), linkDeviceId, "升级", "自动写激活码到设备");
                                // A random number from 0 to 999 is appended to the timestamp, so
                                // two reports sent in the same tick still differ.
                                Random rnd = new Random();
                                // Missing ASN, version or device id is reported as write=0 without
                                // touching the device or the resume record.
                                if (linkDeviceId == "" || val == "" || name == "")
                                {
                                    url = Common.updateUrl + "UID=" + uid + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=" + deviceId + "&DeviceId=" +linkDeviceId + "&CMD=over&write=0&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + rnd.Next(1000).ToString() + "&key=" + Common.loginuser.key;
                                    NavigateUrl(url);
                                    state = 60;
                                }
                                else
                                {
                                    // With complete activation data, the resume record is cleared
                                    // first. The ASN and version are then stored on both device
                                    // objects before the code is copied. write=1 or write=0
                                    // reports whether Common.CoypActiveCodeToNavi succeeded.
                                    ClearContinueUpgrade();
                                    if (GarsaVex.Navione.checkNaviMain.linkDevice != null)
                                    {
                                        GarsaVex.Navione.checkNaviMain.linkDevice.ASN = name;
                                        GarsaVex.Navione.checkNaviMain.linkDevice.Ver = val;
                                        GarsaVex.Navione.checkNaviMain.linkDevice.SaveASN();
                                        GarsaVex.Navione.checkNaviMain.linkDevice.saveNavibackupTip();
                                    }
                                    Common.LinkDevice.version = val;
                                    Common.LinkDevice.ASN = name;
                                    bool isActive = Common.CoypActiveCodeToNavi(name, Common.LinkDevice.Path.Programpath);
                                    if (isActive)
                                    {
                                        //写入密文与MAC地址
                                        url = Common.updateUrl + "UID=" + uid + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=" + deviceId + "&DeviceId=" +linkDeviceId + "&CMD=over&write=1&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + rnd.Next(1000).ToString() + "&key=" + Common.loginuser.key;
                                        NavigateUrl(url);
                                    }
                                    else
                                    {
                                        //无法写入密文与MAC地址
                                        url = Common.updateUrl + "UID=" + uid + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=" + deviceId + "&DeviceId=" +linkDeviceId+ "&CMD=over&write=0&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + rnd.Next(1000).ToString() + "&key=" + Common.loginuser.key;
                                        NavigateUrl(url);
                                    }
                                    state = 60;
                                }
                            }
                            else
                            {
                                Random rnd = new Random();
                                //无法写入密文与MAC地址
                                e.Cancel = true;
                                url = Common.updateUrl + "UID=" + uid + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=&" + "DeviceId=" + linkDeviceId + "&CMD=over&write=0&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + rnd.Next(1000).ToString() + "&key=" + Common.loginuser.key;
                                NavigateUrl(url);
                                state = 60;
                            }
                            // state is set to 60 in every branch above and then reset to 0 here
                            // before Common.UpdateEnded, so after an activation page the stored
                            // stage is 0.
                            if (uid > 0)
                                Common.GetUserScoreInfo(uid.ToString());
                            state = 0;
                            Common.UpdateEnded();
                        }
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(this.Name + "->WebUpdate_Navigating", "rendavio", "升级页面出错", ex);
            }
        }

        private void WebUpdate_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            
        }

        private void WebUpdate_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
           
        }

        /// <summary>
        /// Marshals to the UI thread when needed and shows or hides one panel by name, bringing it
        /// to the front when shown. Names other than panel1 to panel4 are ignored.
        /// </summary>
        private void ChangeControlState(string panel, bool flag)
        {
            if (this.InvokeRequired)
            {
                ChangePanelControl ch = new ChangePanelControl(this.ChangeControlState);
                this.Invoke(ch, new object[] { panel, flag });
            }
            else
            {
                if (panel == "panel1")
                {
                    this.panel1.Visible = flag;
                    if (flag)
                        panel1.BringToFront();
                }
                else if (panel == "panel2")
                {
                    this.panel2.Visible = flag;
                    if (flag)
                        panel2.BringToFront();
                }
                else if (panel == "panel3")
                {
                    this.panel3.Visible = flag;
                    if (flag)
                        panel3.BringToFront();
                }
                else if (panel == "panel4")
                {
                    this.panel4.Visible = flag;
                    if (flag)
                        panel4.BringToFront();
                }
            }
        }
        /// <summary>
        /// Lets other code navigate this form's browser through Common.NavigateUrl, which reaches
        /// this handler through OnNavigateUrl.
        /// </summary>
        private void Common_OnNavigateUrl(string url)
        {
            NavigateUrl(url);
        }
        #region 事件
        //机器接入
        private void Common_OnInNavione(DeviceInfo item)
        {
        }
        //机器拔出
        private void Common_OnOutNavione(DeviceInfo item)
        {
        }
        //显示取消框
        private void Common_OnShowCancelUpdate(bool isShow)
        {
            // The dialog uses a local variable, not the field, and is modal with no owner. A false
            // value does nothing.
            if (isShow)
            {
                frmCancelUpdate m_frmCancelUpdate = new frmCancelUpdate(para, false);
                m_frmCancelUpdate.Activate();
                m_frmCancelUpdate.ShowDialog();
            }
            else
            {
            }
        }
        //正在安装
        private void Common_OnShowSetuping(bool isShow)
        {
            // Setup hides the download, download-type and import panels, so the setup panel is the
            // only one visible.
            if (isShow)
            {
                ChangeControlState("panel1", false);
                ChangeControlState("panel3", false);
                ChangeControlState("panel4", false);
                ChangeControlState("panel2", true);
                panel2.BringToFront();
            }
            else
            {
                ChangeControlState("panel2", false);
            }
        }
        //正在下载
        private void Common_OnShowDowning(bool isShow)
        {
            // Showing the download panel hides setup and download-type but leaves the import
            // panel's visibility as it was.
            if (isShow)
            {
                ChangeControlState("panel2", false);
                ChangeControlState("panel3", false);
                ChangeControlState("panel1", true);
                panel1.BringToFront();
            }
            else
            {
                ChangeControlState("panel1", false);
            }
        }
        //选择下载方式
        private void Common_OnShowChooseDown(bool isShow)
        {
            // Showing the download-type panel hides download and setup but leaves the import
            // panel's visibility as it was.
            if (isShow)
            {
                ChangeControlState("panel1", false);
                ChangeControlState("panel2", false);
                ChangeControlState("panel3", true);

                panel3.BringToFront();
            }
            else
            {
                ChangeControlState("panel3", false);
            }
        }
        //上传文件
        private void Common_OnShowImportData(bool isShow)
        {
            // Only the import panel is toggled. Because it is brought to the front, it can cover
            // whichever other panel is showing.
            if (isShow)
            {
                ChangeControlState("panel4", true);
                panel4.BringToFront();
            }
            else
            {
                ChangeControlState("panel4", false);
            }
        }
        /// <summary>
        /// true gives panel3 a height of 395 for the download-type form, and false restores the 333
        /// set in the designer. The width stays 757.
        /// </summary>
        private void Common_OnChangeDownTypeSize(bool isMax)
        {
            try
            {
                if (isMax)
                {
                    panel3.Size = new Size(757, 395);
                }
                else
                {
                    panel3.Size = new Size(757, 333);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        /// <summary>
        /// Reacts to a finished download item (progress of 100 or more). It parses the item's
        /// Remark, works out whether every item with the same name is complete, and takes the item
        /// out of DownManage. It then renames its ".dcld" file to the final name and adds the item
        /// back as a P2PDownInfo.
        /// </summary>
        private void DownManage_OnDownloadEnded(BaseDownInfo item)
        {
            try
            {
                string key = "", url = "", name = "", filePath = "", savepath = "", filedesc = "", localFile = "", destFile = "";
                string[] descs;
                if (item.Progress >= 100)
                {
                    key = (item.Key == null ? "" : item.Key);
                    name = item.Name;
                    url = item.Caption;
                    savepath = item.Remark;
                    // Remark holds '|'-separated parts. For example, "x|desc|dest" gives filedesc
                    // "desc" and destFile "dest". Missing parts stay "".
                    string[] vals = savepath.Split('|');
                    if (vals != null)
                    {
                        if (vals.Length >= 2) filedesc = vals[1];
                        if (vals.Length >= 3) destFile = vals[2];
                    }
                    localFile = item.LocalFile;
                    bool isAllDowned = false;
                    ArrayList alDowning = DownManage.GetDownloadsbyName(name);

                    // The loop stops with false at the first unfinished item. An empty or missing
                    // group counts as all downloaded.
                    if (alDowning != null && alDowning.Count > 0)
                    {
                        for (int i = 0; i < alDowning.Count; i++)
                        {
                            BaseDownInfo m_BaseDownInfo = (BaseDownInfo)(alDowning[i]);
                            if (m_BaseDownInfo.Progress >= 100)
                            {
                                isAllDowned = true;
                            }
                            else
                            {
                                isAllDowned = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isAllDowned = true;
                    }

                    // If Remove throws, it is tried once more. The second error and the first are
                    // both logged, and processing continues.
                    try
                    {
                        DownManage.Remove(item.Key);
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            DownManage.Remove(item.Key);
                        }
                        catch (Exception ex1)
                        {
                            Common.SaveLog(ex1);
                        }
                        Common.SaveLog(this.Name + "->DownManage_OnDownloadEnded", "rendavio", "删除下载任务时出错", ex);
                    }
                    try
                    {
                        string name1 = "";
                        if (localFile.Length > 0 && localFile.IndexOf(".dcld") > 0)
                        {
                            // Every ".dcld" is removed from the name. For example,
                            // "D:\\DownLoad\\app.rar.dcld" becomes "D:\\DownLoad\\app.rar". Any
                            // existing file with that name is deleted first so the rename can
                            // succeed.
                            name1 = localFile.Replace(".dcld", "");
                            OBDAREXMethod.DeleteFile(name1);
                            OBDAREXMethod.ReName(localFile, name1);
                            item.LocalFile = name1;
                        }

                        try
                        {
                            // The cast requires the item to be a P2PDownInfo. If it is not, or the
                            // add fails, the exception is swallowed and the item stays out of
                            // DownManage.
                            DownManage.Add((P2PDownInfo)item);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                    if (isAllDowned)
                    {
                        string deviceId = "";
                        if (Common.LinkDevice != null)
                        {
                            try
                            {
                                deviceId = Common.LinkDevice.id.ToString();
                            }
                            catch (Exception ex)
                            {
                                Common.SaveLog(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        //备份文件下载完成
        private void Common_OnDownBakEnded()
        {
            // Runs when the backup download has finished. If para names both packages and they
            // exist under DownloadPath (plus the map package when three files are expected), it
            // reports CMD=down to the server and starts the setup stage. If a named package is
            // missing, it shows a download-incomplete message. If para has no package names,
            // nothing happens.
            string deviceId = "";
            if (Common.LinkDevice != null)
            {
                try
                {
                    deviceId = Common.LinkDevice.id.ToString();
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            //检查升级包
            if (para != null && para.LocalAppFileName.Length > 0 && para.LocalDataFileName.Length > 0)
            {
                if (File.Exists(DownloadPath + para.LocalAppFileName) && File.Exists(DownloadPath + para.LocalDataFileName))
                {
                    bool isValid = false;
                    // The map file is checked only for three-file downloads, as set in down from
                    // the map info.
                    if (para.DownFileCount == 3)
                    {
                        if (File.Exists(DownloadPath + para.LocalMapFileName))
                            isValid = true;
                        else
                            isValid = false;
                    }
                    else
                        isValid = true;
                    if (isValid)
                    {
                        Common.stat(Common.loginuser.id.ToString(), deviceId, "升级", "下载完成");
                        // SDSize is sent as 0 here, unlike the other requests, which send freeG.
                        string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=" + deviceId + "&DeviceId=" + deviceId + "&OrderId=" + "&CMD=down" + "&SDSize=" + 0 + "&time=" + System.DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                        string shtml = OBDAREXMethod.getHtmlInfo(url);
                        // If the reply's title is the install or confirm-signature-code page, the
                        // page itself handles the next step. Otherwise the same request is fetched
                        // once more before setup starts.
                        string title = OBDAREXMethod.GetTitle(shtml);
                        //渠道用户安装
                        if (title == "安装" || title == "确认特征码")
                        {
                            //有安装页面判断特征码
                        }
                        else
                        {
                            //不用安装页面直接安装
                            OBDAREXMethod.getHtmlInfo(url);
                        }
                        // The browser shows the CMD=down page, and the setup panel is shown before
                        // setup starts. pcnt is reset so frmSetuping counts progress from 0 for
                        // this run.
                        NavigateUrl(url);
                        Common.ShowSetuping(true);
                        frmSetuping.pcnt = 0;
                        Common.Setuping(Common.LinkDevice, para);
                    }
                }
                else
                {
                    //下载失败
                    OBDAREXMessageBoxOk.Shows(true, false, 0, "文件下载未完成，请重新下载。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        //安装完成
        private void Common_OnSetupEnded()
        {
            // Runs after installation. It reports a card change and the install to the server and
            // raises the main window if it is minimised. For VerNum of 1 or less it writes the
            // server's GPS port and baud rate into the navigation config. It then shows a
            // completion dialog, and finally reshows a page and hides the setup panel.
            try
            {
                string deviceId = "";
                ChangeCard = IsChangeCard();
                double cardM = (double)CardSize / 1024 / 1024 / 1024;
                // A resume record for this device counts as a card change. The new size is sent
                // with three decimals, so 7945689497 bytes is sent as "7.400".
                if (ChangeCard == 1)
                {
                    Common.UpdateNewCardSize(para.OrderId, cardM.ToString("0.000"));
                }
                if (Common.LinkDevice != null)
                    deviceId = Common.LinkDevice.id.ToString();
                string SN = "";
                if (Common.LinkDevice != null)
                    SN = Common.LinkDevice.SN == null ? "" : Common.LinkDevice.SN;
                string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + deviceId + "&LinkDeviceId=" + deviceId + "&OrderId=" + "&CMD=install&SDSize=" + freeG + "&ChangeCard=" + ChangeCard + "&SN=" + SN + "&key=" + Common.loginuser.key;
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("pcNaviOne.frmUpdate.Common_OnSetupEnded()", OBDAREXMethod.ReplaceContent(url, "key=[^&]*", "key=***"));
                DevicePath devicePath = null;
                if (Common.LinkDevice != null && Common.LinkDevice.Path != null) devicePath = Common.LinkDevice.Path;
                string shtml = OBDAREXMethod.getHtmlInfo(url);
                string title = OBDAREXMethod.GetTitle(shtml);
                // Any title other than the confirm-signature-code page causes the install request
                // to be fetched a second time.
                if (title == "确认特征码")
                {
                    //有安装页面判断特征码
                }
                else
                {
                    shtml = OBDAREXMethod.getHtmlInfo(url);
                }
                // 70 is Buying in SelfUpdateState. This value stays until something else changes
                // it.
                frmUpdate.state = 70;
                if (frmMain.isMin)
                {
                    try
                    {
                        Common.FrmMainMaxMin(1);
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                }
                #region 保存导航的数据与配置
                if (Common.AutoVersion.VerNum <= 1)//新导航-
                {
                    try
                    {
                        // If the known config file is missing, the navigation info is rebuilt from
                        // the SD card's backup tip. It replaces Common.AutoVersion only when that
                        // read succeeds.
                        if (Common.AutoVersion.ConfigFilePath == "" || !(File.Exists(Common.AutoVersion.ConfigFilePath)))
                        {
                            SDCard sd = new SDCard();
                            if (devicePath != null) sd.NaviPath = devicePath.Programpath;
                            if (sd.getByNavibackupTip()) Common.AutoVersion = sd;
                        }
                        var dev = new GarsaVex.NetWork.DeviceInfo();
                        url = Common.ApiUrl + "ac=getmachineinfo&key=" + Common.loginuser.key;

                        if (Common.LinkDevice != null)
                            dev.GetNaviConfigInfo(url, Common.LinkDevice.id.ToString(), out dev);
                        else
                            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("pcNaviOne.frmUpdate.Common_OnSetupEnded()", "Common.LinkDevice == null");
                        Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("pcNaviOne.frmUpdate.Common_OnSetupEnded()", OBDAREXMethod.ReplaceContent(url, "key=[^&]*", "key=***"));
                        // A null answer, or one with baud rate -1, encrypt id -1 and an empty
                        // port, means there are no server settings, and nothing is written.
                        if (dev == null || (dev.BaudRate == -1 && dev.EncryptID == -1 && dev.Port == ""))
                        {
                            // 进入不处理   
                        }
                        else
                        {
                            if (Common.AutoVersion.ConfigFilePath != "" && File.Exists(Common.AutoVersion.ConfigFilePath))
                            {
                                // Every field starts at -1 or "-1". Only the GPS port and baud
                                // rate are replaced from dev, when the port is non-empty and not
                                // "-1" and the baud rate is not -1. For example, COM6 and 115200
                                // set those two fields only.
                                var navConfigInfo = new LoadConfig.ConfigInfo();
                                navConfigInfo.screenHeight = -1;
                                navConfigInfo.screenWidth = -1;
                                navConfigInfo.GPS_Port = "-1";
                                navConfigInfo.encryptID = -1;
                                navConfigInfo.GPS_BaudRate = -1;
                                navConfigInfo.volumeType = -1;
                                if (dev.Port != "" && dev.Port != "-1" && dev.Port != navConfigInfo.GPS_Port)
                                    navConfigInfo.GPS_Port = dev.Port;
                                if (dev.BaudRate != -1 && dev.BaudRate != navConfigInfo.GPS_BaudRate)
                                    navConfigInfo.GPS_BaudRate = dev.BaudRate;
                                GarsaVex.Navione.LoadConfig.SetConfigInfo(Common.AutoVersion.ConfigFilePath, navConfigInfo);
                            }

                            if (Common.LinkDevice != null)
                            {
                                if (Common.LinkDevice != null && Common.LinkDevice.Path != null) devicePath = Common.LinkDevice.Path;
                                if (devicePath != null)
                                {
                                    // The device's own navigation config file is overwritten with
                                    // the port and baud rate only when no backup copy of it exists
                                    // under UpdateBak\<device id>\NaviParas\. The port is trimmed,
                                    // so " COM6 " is written as "COMMPORT=COM6".
                                    string BakNaviConfigFilePath = BaseSavePath + "UpdateBak\\" + Common.LinkDevice.id.ToString() + "\\NaviParas\\";
                                    if (!File.Exists(BakNaviConfigFilePath + Common.NaviConfigFile))
                                    {
                                        if (File.Exists(OBDAREXMethod.getDirPath(devicePath.Programpath) + Common.NaviConfigFile))
                                        {
                                            // COMMPORT=COM6
                                            // BAUDRATE=115200
                                            OBDAREXMethod.WriteFile(OBDAREXMethod.getDirPath(devicePath.Programpath) + Common.NaviConfigFile, "COMMPORT=" + dev.Port.Trim() + "\r\nBAUDRATE=" + dev.BaudRate + "\r\n");
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(this.Name + "->Common_OnSetupEnded-保存导航配置参数失败", "rendavio", "安装完成事件", ex);
                    }
                }
                #endregion
                //下载完成
                try
                {
                    // The completion dialog is modal and owned by this form. Its failures are
                    // ignored so the finally block below always runs.
                    frmSetupNext fn = new frmSetupNext();
                    fn.ShowMsg("凯立德提示", "下载安装已完成。");
                    fn.ShowDialog(this);
                }
                catch
                { }
                finally
                {
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("frmUpdate.Common_OnSetupEnded() finally", OBDAREXMethod.ReplaceContent(url, "key=[^&]*", "key=***"));
                    // url holds the install URL unless the config block above replaced it with the
                    // ApiUrl machine-info query. The page is reshown only when url does not
                    // contain that query text.
                    if (url.IndexOf("mod=pc_api&ac=getmachineinfo") == -1)
                        Common.NavigateUrl(url);
                    // The setup panel is hidden whether or not the dialog or navigation succeeded.
                    Common.ShowSetuping(false);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(this.Name + "->Common_OnSetupEnded", "rendavio", "安装完成事件", ex);
            }
        }

        //显示升级取消对话框
        private void Common_OnCancelUpdating(SetupPara para1, bool disableOpt)
        {
            // Modal cancel dialog owned by this form and kept in the field until the next cancel
            // replaces it. disableOpt is passed through to the dialog.
            m_frmCancelUpdate = new frmCancelUpdate(para, disableOpt);
            m_frmCancelUpdate.BringToFront();
            m_frmCancelUpdate.ShowDialog(this);
        }
        #endregion

        #region 
        /// <summary>
        /// Numbered upgrade stages stored as plain ints in the static state field. The code sets 0,
        /// 5, 60 and 70 directly, and updatenewversion treats 1–29 as download stages and 30–59 as
        /// setup stages.
        /// </summary>
        public enum SelfUpdateState
        {
            NeedToPrepare = 0,
            DownLoadInit = 5,
            DownLoading = 10,
            DownLoadFinish = 20,
            Setuping = 30,
            SetupErrorResore = 40,
            CancelSetuping = 50,
            SetupFinished = 60,
            Buying = 70,
            CancelSelfUpdating = 80,
            Finished = 100,
        }
        #endregion
    }
}
