/*
 * Shows progress while one or more packs are downloaded, unpacked and, for Android devices, copied
 * to the linked device. The caller sets spVers before the form loads. On Load the form grows by
 * one row per pack, and LoadData builds a download task, an unzip task and sometimes a copy task
 * per pack in the shared SteupClass, adds a ucUpdate row for each pack, and starts setup. Progress
 * events find their row by the pack's spBtUrl key. On success the form reports each hud or camera
 * version to the server, saves the new versions on the linked device and leaves only OK visible.
 * Any other close goes through FormClosing, which can cancel the setup or refuse to close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GarsaVex.Control;
using Fenrizo.Navione.Baseinfo;
using ICSharpCode.SharpZipLib.Zip;



namespace pcNaviOne
{
    /// <summary>
    /// Each instance holds one SteupClass for its whole lifetime and calls Setup once, from Load.
    /// </summary>
    public class  frmSPSingle : NaviForm
    {
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.PictureBox picTip;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button btnOk;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Holds every task list and raises the progress, status and error events handled below.
        /// FormClosing cancels it.
        /// </summary>
        SteupClass _steup = new SteupClass();
        /// <summary>
        /// True when a close should cancel setup without asking. It is set by OK and when Setup
        /// fails to start.
        /// </summary>
        private bool _exit = false;

        /// <summary>
        /// Starts empty, so a form shown without setting spVers adds no rows and never calls Setup.
        /// If spVers is set to null, Inits skips the resize and LoadData's loop throws, which its
        /// catch only logs.
        /// </summary>
        List<GarsaVex.NetWork.VersionSP> _spVers = new List<GarsaVex.NetWork.VersionSP>();
        public frmSPSingle()
        {
            InitializeComponent();
            // The handlers are attached here, before Load calls Setup.
            _steup.SetupProcessEvent += new SetupProcessHandler(steup_SetupProcessEvent);
            _steup.SetupStatusChange += new SetupStatusChangeHandler(steup_SetupStatusChange);
            _steup.SteupErrEvent += new SteupErrorEventHandler(steup_SteupErrEvent);
            _steup.SteupEvent += new SteupEventHandler(steup_SteupEvent);
            _steup.SetupDownItemEvent += new SetupDownItemHandler(steup_SetupDownItemEvent);
            _steup.SetupCompressItemEvent += new SetupCompressItemHandler(steup_SetupCompressItemEvent);

            // Both copy events carry the pack key in e.key.
            _steup.ItemCopied += new Fenrizo.Base.FileOperation.ItemCopiedEventHandler(_steup_ItemCopied);
            _steup.ItemFileCopied += new Fenrizo.Base.FileOperation.ItemCopiedEventHandler(_steup_ItemFileCopied);
        }


        /// <summary>
        /// Set this before the form loads, because Inits and LoadData read the list in the Load
        /// handler.
        /// </summary>
        public List<GarsaVex.NetWork.VersionSP> spVers
        {
            get { return _spVers; }
            set { _spVers = value; }
        }

        private void Inits()
        {
            // A null or empty list leaves the designer sizes unchanged, and a single pack adds
            // nothing.
            if (_spVers != null && _spVers.Count > 0)
            {
                // The designer sizes panel1 for one 74 px row, so each pack after the first adds
                // 74 px to both the form and the panel. For example, 3 packs add 148 px.
                this.Height = this.Height + ((_spVers.Count - 1) * 74);
                panel1.Height = panel1.Height + ((_spVers.Count - 1) * 74);
            }
        }

        /// <summary>
        /// Every task and row built here is keyed by spBtUrl. The download task's key is btFileUrl,
        /// which holds the same value.
        /// </summary>
        private void LoadData()
        {
            try
            {
                //SP文件下载地址 system.ini/Config/filedown
                string spPath = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
                // Each pack gets a BT download task, then an unzip task and, on Android, a copy
                // task. All of them are added before Setup runs.
                foreach (GarsaVex.NetWork.VersionSP info in _spVers)
                {
                    #region

                    //创建BT任务 文件下载完成后会改变名称加 .galnotec 下面的解压要用到
                    setupTaskBT btTask = new setupTaskBT();
                    // The pack's BT URL serves as the download source, the key and, through
                    // GetFileName, the base of the local file names.
                    btTask.btFileUrl = info.spBtUrl;
                    btTask.httpUrlFile = Fenrizo.Base.SeviceProxy.DownConfig.GetHttpUrl(info.spBtUrl);
                    // Dividing by 1024.0 first keeps the maths in floating point, so the size in
                    // bytes becomes GB. For example, 536870912 bytes gives 0.5.
                    btTask.fileSize = info.spSize / 1024.0 / 1024 / 1024;
                    // spBtUrl is the key shared by the download, unzip and copy tasks and by the
                    // pack's ucUpdate row. Progress events find their row by this key.
                    btTask.key = info.spBtUrl;
                    btTask.Caption = info.name;

                    //bt文件的下载路径
                    btTask.LocalFile = spPath + "\\DownLoad\\" + GarsaVex.NetWork.NetUtil.GetFileName(info.spBtUrl) + ".zip.galnotec";
                    // For a URL whose file name is a, the download is DownLoad\a.zip.galnotec and
                    // the torrent sits beside it as DownLoad\a.zip.galnotec.torrent.
                    btTask.btLocalFile = spPath + "\\DownLoad\\" + GarsaVex.NetWork.NetUtil.GetFileName(info.spBtUrl) + ".zip.galnotec.torrent";
                    _steup.SetupTasks.BTTask.Tasks.Add(btTask.btFileUrl, btTask);

                    //清空
                    GarsaVex.Down.DownManage.Clear();
                    //删除上次可能遗留下来的文件
                    Fenrizo.Base.FileOperation.Operation.WindowFileCopy.DeleteFile(btTask.btLocalFile);
                    //删除上次可能遗留下来的文件
                    Fenrizo.Base.FileOperation.Operation.WindowFileCopy.DeleteFile(btTask.LocalFile); 
                    #endregion

                    #region 解压安装保存路径

                    //兼容4x4 C卡
                    if (Common.AutoVersion.type == GarsaVex.Navione.readBase.naviType.HUD)
                    {
                        //创建解压文件任务 将文件解压保存U盘
                        setupTaskZIP zipTask = new setupTaskZIP();
                        //文件保存地址
                        zipTask.zipFile = spPath + "\\DownLoad\\" + GarsaVex.NetWork.NetUtil.GetFileName(info.spBtUrl) + ".zip.galnotec";
                        // HUD packs unpack straight onto the device data path, so no copy task is
                        // added for them.
                        zipTask.savePath = Common.LinkDevice.Path.DataPath;
                        zipTask.key = info.spBtUrl;
                        // The unzip task reads the same .zip.galnotec path that the download task
                        // writes.
                        _steup.SetupTasks.ZipTask.Tasks.Add(zipTask.key, zipTask);
                    }
                    else if (Common.AutoVersion.type == GarsaVex.Navione.readBase.naviType.Android || Common.AutoVersion.type == GarsaVex.Navione.readBase.naviType.HUD)
                    {
                        //兼容普通的安卓导航

                        //解压路径
                        System.Random random = new Random();
                        // random.Next(10000, 99999) gives a folder name from 10000 to 99998. Each
                        // pack gets its own folder under temp.
                        string tempPath = random.Next(10000, 99999).ToString();
                        // The temp folder is created before the tasks that use it are added.
                        Fenrizo.Base.FileOperation.Operation.WindowFileCopy.CreatePath(spPath + "\\temp\\" + tempPath);

                        //创建解压文件任务 将文件解压保存临时存放文件夹
                        setupTaskZIP zipTask = new setupTaskZIP();
                        zipTask.zipFile = spPath + "\\DownLoad\\" + GarsaVex.NetWork.NetUtil.GetFileName(info.spBtUrl) + ".zip.galnotec";
                        zipTask.savePath = spPath + "\\temp\\" + tempPath;
                        zipTask.key = info.spBtUrl;
                        _steup.SetupTasks.ZipTask.Tasks.Add(zipTask.key, zipTask);

                        //拷贝文件任务
                        setupTaskCopy copyTask = new setupTaskCopy();
                        copyTask.copyProject = setupTaskCopy.copyType.android;
                        // This cast only works if AutoVersion is a GarsaVex.Navione.Android. Any
                        // other type throws here, and the catch below only logs the error.
                        copyTask.adbMain = ((GarsaVex.Navione.Android)Common.AutoVersion).adbMain;
                        copyTask.source = spPath + "\\temp\\" + tempPath;
                        // The copy target is the same device data path that the HUD branch unzips
                        // into directly.
                        copyTask.target = Common.LinkDevice.Path.DataPath;
                        copyTask.key = info.spBtUrl;
                        _steup.SetupTasks.CopyTask.Tasks.Add(info.spBtUrl, copyTask);
                    }
                    #endregion

                    #region UI界面显示
                    // One progress row is added per pack. Its key must match the task keys above,
                    // or no progress reaches it.
                    ucUpdate _uc = new ucUpdate();
                    _uc.key = info.spBtUrl;
                    // The row shows the pack type name, while the task Caption holds the pack
                    // name.
                    _uc.title = info.Type.ToString();
                    _uc.Dock = DockStyle.Top;
                    // With DockStyle.Top, each new row docks above the rows added before it, so
                    // rows appear in reverse list order.
                    panel1.Controls.Add(_uc);
                    _uc.Visible = true;
                    #endregion
                }

                if (_spVers.Count > 0)
                {
                    // Setup runs only after all tasks and rows are in place. A true return leaves
                    // the form to follow progress events.
                    if (_steup.Setup())
                    {

                    }
                    else
                    {
                        // _exit is set before Close, so FormClosing skips the confirm prompt and
                        // cancels the setup directly.
                        _exit = true;
                        this.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the form stays open with any rows already added.
                Common.SaveLog(ex);
            }

        }

        /// <summary>
        /// Unzip progress: each ucUpdate row whose key matches the event key receives the event
        /// args.
        /// </summary>
        private void steup_SetupCompressItemEvent(object sender, SetupCompressItemEventArgs item)
        {
            #region 遍历所有的控件，查找ucUpdate更新解压进度
            foreach (Control obj in panel1.Controls)
            {
                // Rows are matched by type name, so any other control in panel1 is ignored.
                if (obj.GetType().Name == "ucUpdate")
                {
                    if (item.key == ((ucUpdate)obj).key)
                    {
                        ((ucUpdate)obj).RefreshData(item);
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Copy progress is routed to rows by e.key in the same way.
        /// </summary>
        private void _steup_ItemCopied(object sender, Fenrizo.Base.FileOperation.ItemCopiedEventArgs e)
        {
            #region 遍历所有的控件，查找ucUpdate更新文件拷贝进度
            foreach (Control obj in panel1.Controls)
            {
                if (obj.GetType().Name == "ucUpdate")
                {
                    if (e.key == ((ucUpdate)obj).key)
                    {
                        ((ucUpdate)obj).RefreshData(e);
                    }
                }
            }
            #endregion
        }
        private void _steup_ItemFileCopied(object sender, Fenrizo.Base.FileOperation.ItemCopiedEventArgs e)
        {
            foreach (Control obj in panel1.Controls)
            {
                if (obj.GetType().Name == "ucUpdate")
                {
                    if (e.key == ((ucUpdate)obj).key)
                    {
                    }
                }
            }
        }

        private void steup_SetupDownItemEvent(object sender, SetupDownItemEventArgs item)
        {
            #region 遍历所有的控件，查找ucUpdate更新下载进度
            foreach (Control obj in panel1.Controls)
            {
                if (obj.Name == "ucUpdate")
                {
                    if (item.key == ((ucUpdate)obj).key)
                    {
                        ((ucUpdate)obj).RefreshData(item);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Acts only on SteupSuccess and ignores every other status.
        /// </summary>
        private void steup_SteupEvent(object sender, SetupEventArgs item)
        {
            try
            {
                if (item.SetupStatus == status.SteupSuccess)
                {
                    #region
                    // Every row is marked finished, whatever its key.
                    foreach (Control obj in panel1.Controls)
                    {
                        if (obj.GetType().Name == "ucUpdate")
                        {
                            ((ucUpdate)obj).SetupOver();
                        }
                    }
                    string cmd = "";
                    string spver = "";
                    // A hud pack stores its version as text in spVer, and a camera pack stores it
                    // in CameraVersion. Each of them then sends one completion URL.
                    foreach (GarsaVex.NetWork.VersionSP info in _spVers)
                    {
                        // cmd is reset for each pack, so a pack that is neither hud nor camera
                        // sends nothing to the server.
                        cmd = "";
                        //判断是哪个SP更新
                        if (info.Type == GarsaVex.NetWork.VersionSP.spType.hud)
                        {
                            cmd = "spikeinstalled";
                            spver = "&SpverNO=" + info.SpVer;
                            Common.LinkDevice.spVer = info.SpVer.ToString();
                        }
                        else if (info.Type == GarsaVex.NetWork.VersionSP.spType.camera)
                        {
                            cmd = "camerainstalled";
                            spver = "&CameraNO=" + info.SpVer;
                            // The version is cast to int, so any fractional part is dropped.
                            Common.LinkDevice.CameraVersion = (int)info.SpVer;
                        }

                        if (cmd != "")
                        {
                            //上传更新完成命令
                            string _uid = Common.loginuser !=null? Common.loginuser.id.ToString():"0";
                            string _key = Common.loginuser != null ? Common.loginuser.key : "";
                            // The URL is Common.updateUrl followed by query pairs. DeviceId and
                            // LinkDeviceId carry the same device id.
                            string url = Common.updateUrl + "UID=" + _uid + "&SoftVer=" + Common.SOFTVER + spver + "&AreaCode=" + Common.AreaCode + "&DeviceId=" + Common.LinkDevice.id + "&LinkDeviceId=" + Common.LinkDevice.id + "&CMD=" + cmd + "&key=" + _key;

                            if (Common.LinkDevice.isGALNOTEC)
                            {
                                // GALNOTEC devices report to a different module, use a lowercase
                                // deviceId parameter name and need an extra ctrl parameter.
                                url = url.Replace("mod=pc_upgrade", "mod=cldpnd");
                                url = url.Replace("DeviceId=", "deviceId=");
                                url += "&ctrl=upgrade";
                            }
                                // The key is masked before the URL is written to the log.
                                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("frmSPSingle", "OrderOverForSP " + url.Replace("&key=" + _key, "&key=***"));
                            GarsaVex.NetWork.shellNetWork.OrderOverForSP(url);
                        }
                    }

                    //事件
                    Common.OnSPUpdateEvent(true);

                    // The versions set on Common.LinkDevice in the loop above are copied onto the
                    // linked device record and saved.
                    GarsaVex.Navione.readBase readbase = GarsaVex.Navione.checkNaviMain.linkDevice;
                    // When no device record is linked, the new versions stay only on
                    // Common.LinkDevice.
                    if (readbase != null)
                    {
                        readbase.spVer = Common.LinkDevice.spVer;
                        readbase.CameraVersion = Common.LinkDevice.CameraVersion;

                        readbase.saveNavibackupTip();
                    }

                    //更新成功
                    this.Text = "更新成功！重启设备后生效！";
                    // Only OK stays visible. btnOk_Click sets _exit, so closing after success asks
                    // no question.
                    btnCancel.Visible = false;
                    btnOk.Visible = true;

                    // The warning about keeping the device connected is hidden once the update is
                    // done.
                    this.lblTip.Visible = false;
                    this.picTip.Visible = false;

                    #endregion
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged. If one comes before the button change, Cancel stays the
                // only way out.
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLogEx(ex);
            }
        }
        private void steup_SteupErrEvent(object sender, SetupErrEventArgs item)
        {
            // The form is hidden before the error box is shown. Close then runs FormClosing with
            // _exit still false.
            this.Hide();

            // The message box blocks until it is dismissed, so Close runs only after that.
            OBDAREXMessageBoxOk.Show(item.msg);
            this.Close();
        }
        private void steup_SetupStatusChange(object sender, SetupStatusEventArgs item)
        {
        }

        private void steup_SetupProcessEvent(object sender, SetupProcessEventArgs item)
        {
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // FormClosing can still set e.Cancel, and then the form stays open even though
            // DialogResult is Cancel.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void frmSPSingle_Load(object sender, EventArgs e)
        {
            // The form and panel are resized before LoadData adds one row per pack.
            Inits();
            LoadData();
        }

        /// <summary>
        /// Shown only after success. _exit makes FormClosing cancel without asking, and
        /// DialogResult is set to OK.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            _exit = true;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void picMax_Click(object sender, EventArgs e)
        {
            // The title-bar button goes through the same cancel path, including the confirm
            // prompt.
            this.btnCancel_Click(null, null);
        }

        /// <summary>
        /// Three outcomes: with _exit set, setup is cancelled at once; during install the close is
        /// refused; otherwise the user confirms, and No keeps the form open.
        /// </summary>
        private void frmSPSingle_FormClosing(object sender, FormClosingEventArgs e)
        {
            //取消正在安装的任务
            if (_exit)
            {
                // Hiding first means the wait after SetupCancel happens with no window shown.
                this.Hide();
                _steup.SetupCancel();
                System.Threading.Thread.Sleep(500);
            }
            else
            {
                // The close is refused while the setup is in its install stage.
                if (_steup.Status == status.SteupStatusInstall)
                {
                    OBDAREXMessageBoxOk.Show("当前正在【安装】,不能取消更新","提示",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
                    e.Cancel = true;
                }
                else if (OBDAREXMessageBoxOk.Show("确定要取消本次更新?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    this.Hide();
                    _steup.SetupCancel();

                    // The UI thread is blocked for 800 ms after the cancel request, before the
                    // form closes.
                    System.Threading.Thread.Sleep(800);
                }
                else
                {
                    // Answering No cancels the close, so setup keeps running.
                    e.Cancel = true;
                }
            }

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The buttons and tip are anchored to the bottom, so they move down when
        /// Inits grows the form. panel1 has no bottom anchor, so Inits grows it itself. btnOk
        /// starts hidden, and panel1 scrolls when its rows overflow.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnCancel = new System.Windows.Forms.Button();
            this.picTip = new System.Windows.Forms.PictureBox();
            this.lblTip = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picTip)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImage = Resource1.login_03;
            this.btnCancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnCancel.FlatAppearance.BorderSize = 0;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Font = new System.Drawing.Font("宋体", 9.5F);
            this.btnCancel.ForeColor = System.Drawing.Color.Green;
            this.btnCancel.Location = new System.Drawing.Point(396, 210);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(70, 25);
            this.btnCancel.TabIndex = 61;
            this.btnCancel.TabStop = false;
            this.btnCancel.Text = "取消更新";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // picTip
            // 
            this.picTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.picTip.Image = Resource1.BTN_206;
            this.picTip.Location = new System.Drawing.Point(24, 158);
            this.picTip.Name = "picTip";
            this.picTip.Size = new System.Drawing.Size(19, 19);
            this.picTip.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picTip.TabIndex = 60;
            this.picTip.TabStop = false;
            // 
            // lblTip
            // 
            this.lblTip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblTip.AutoSize = true;
            this.lblTip.BackColor = System.Drawing.Color.FromArgb(234, 232, 236);
            this.lblTip.Font = new System.Drawing.Font("宋体", 10F);
            this.lblTip.ForeColor = System.Drawing.Color.Red;
            this.lblTip.Location = new System.Drawing.Point(45, 162);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(273, 14);
            this.lblTip.TabIndex = 59;
            this.lblTip.Text = "更新期间请不要断开设备连接（拔掉SD卡）";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.FromArgb(234, 234, 234);
            this.panel1.Location = new System.Drawing.Point(27, 62);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(439, 74);
            this.panel1.TabIndex = 62;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.BackColor = System.Drawing.Color.Transparent;
            this.btnOk.BackgroundImage = Resource1.login_03;
            this.btnOk.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOk.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOk.Font = new System.Drawing.Font("宋体", 9.5F);
            this.btnOk.ForeColor = System.Drawing.Color.Green;
            this.btnOk.Location = new System.Drawing.Point(194, 210);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(70, 25);
            this.btnOk.TabIndex = 63;
            this.btnOk.TabStop = false;
            this.btnOk.Text = "确   定";
            this.btnOk.UseVisualStyleBackColor = false;
            this.btnOk.Visible = false;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // frmSPSingle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(498, 247);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.picTip);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "frmSPSingle";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "正在更新";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmSPSingle_FormClosing);
            this.Load += new System.EventHandler(this.frmSPSingle_Load);
            this.Controls.SetChildIndex(this.btnCancel, 0);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.lblTip, 0);
            this.Controls.SetChildIndex(this.picTip, 0);
            this.Controls.SetChildIndex(this.btnOk, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picTip)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
