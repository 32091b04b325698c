/*
 * Restores a linked navigation device from a local backup and shows the progress in a small
 * borderless dialog. The constructor reads the backup paths and hooks up the copier's events. It
 * then starts a background thread that clears the device's navigation files and puts back the
 * parameter files. Next the thread copies the backed-up Card and AddrHisTrak folders through the
 * shared WindowFileCopy. ItemCopied events move the progress bar and percent label through Invoke,
 * while a CopyError drops the copier, stops the thread and reports failure. On success the thread
 * sends a cancel request to the update server and shows the result, which closes the form; the
 * button stops the restore and then resumes or cancels the update.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Control;
using Fenrizo.Base.FileOperation;
namespace pcNaviOne
{
    public class frmCancelUpdate : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ProgressBar progressBarSetup;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPcnt;
        private System.Windows.Forms.Button continueBtn;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Holds the last ItemCopiedEventArgs seen; it is read only inside
        /// cancelCopyFile_ItemCopied.
        /// </summary>
        private ItemCopiedEventArgs item;

        /// <summary>
        /// getBasePath fills these three paths from system.ini, and the worker builds its backup
        /// source paths from BakPath.
        /// </summary>
        private string BaseSavePath = "";
        private string BakPath = "";
        private string DownloadPath = "";
        /// <summary>
        /// CancelUpdating resets both counters to zero. The worker first sets TotalFileSize from
        /// the backup folder's size, and then each ItemCopied event overwrites it.
        /// </summary>
        private Int64 TotalFileSize = 0, CopiedSize = 0;
        /// <summary>
        /// Percentage shown in the UI, clamped to at most 100 before it reaches the progress bar.
        /// </summary>
        private double setup_pcnt = 0;
        /// <summary>
        /// SetupPara saved by CancelUpdating. It supplies the cancel reason and contact fields, and
        /// it is passed to Common.Setuping when the update resumes.
        /// </summary>
        private SetupPara para = null;
        /// <summary>
        /// The restore worker. BakError, CopyError and the button each interrupt it, abort it and
        /// set it to null.
        /// </summary>
        private Thread cancelUpdateTh = null;
        /// <summary>
        /// One copier instance serves both CopyFiles calls on the worker. CopyError sets it to
        /// null, which the worker's success check and Disposed both test.
        /// </summary>
        WindowFileCopy cancelCopyFile = new WindowFileCopy { isThread = false };
        /// <summary>
        /// Copy of the constructor's disableOpt. It decides whether the button is shown and whether
        /// clicking it resumes setup or reports a cancel.
        /// </summary>
        private bool isOpt = false;
        /// <summary>
        /// The two delegates match setLabelText and setProgressValue so those methods can pass
        /// themselves to Invoke.
        /// </summary>
        public delegate void ChangeLabelText(Label lbl,string str);
        public delegate void ChangeProgressValue(ProgressBar pbr, int va);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. lblPcnt starts hidden, so its percentage text is updated but not
        /// displayed. The constructor overrides the button's visibility and image afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBarSetup = new System.Windows.Forms.ProgressBar();
            this.lblTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPcnt = new System.Windows.Forms.Label();
            this.continueBtn = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBarSetup
            // 
            this.progressBarSetup.Location = new System.Drawing.Point(17, 82);
            this.progressBarSetup.Name = "progressBarSetup";
            this.progressBarSetup.Size = new System.Drawing.Size(264, 12);
            this.progressBarSetup.TabIndex = 16;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(16, 53);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(95, 12);
            this.lblTitle.TabIndex = 26;
            this.lblTitle.Text = "正在【还原】...";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(96)))), ((int)(((byte)(0)))));
            this.label1.Location = new System.Drawing.Point(51, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 12);
            this.label1.TabIndex = 27;
            this.label1.Text = "注意：还原期间请不要断开设备连接";
            // 
            // lblPcnt
            // 
            this.lblPcnt.AutoSize = true;
            this.lblPcnt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(234)))), ((int)(((byte)(204)))));
            this.lblPcnt.Location = new System.Drawing.Point(179, 66);
            this.lblPcnt.Name = "lblPcnt";
            this.lblPcnt.Size = new System.Drawing.Size(0, 12);
            this.lblPcnt.TabIndex = 25;
            this.lblPcnt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPcnt.Visible = false;
            // 
            // continueBtn
            // 
            this.continueBtn.BackColor = System.Drawing.Color.Transparent;
            this.continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_01;
            this.continueBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.continueBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(108)))), ((int)(((byte)(47)))));
            this.continueBtn.FlatAppearance.BorderSize = 0;
            this.continueBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.continueBtn.Font = new System.Drawing.Font("宋体", 10F);
            this.continueBtn.ForeColor = System.Drawing.Color.Green;
            this.continueBtn.Location = new System.Drawing.Point(133, 152);
            this.continueBtn.Name = "continueBtn";
            this.continueBtn.Size = new System.Drawing.Size(148, 22);
            this.continueBtn.TabIndex = 29;
            this.continueBtn.TabStop = false;
            this.continueBtn.Text = "取消还原，继续升级";
            this.continueBtn.UseVisualStyleBackColor = false;
            this.continueBtn.MouseLeave += new System.EventHandler(this.continueBtn_MouseLeave);
            this.continueBtn.Click += new System.EventHandler(this.continueBtn_Click);
            this.continueBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.continueBtn_MouseDown);
            this.continueBtn.MouseEnter += new System.EventHandler(this.continueBtn_MouseEnter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = pcNaviOne.Resource1.icon_info;
            this.pictureBox1.Location = new System.Drawing.Point(18, 111);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(21, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 30;
            this.pictureBox1.TabStop = false;
            // 
            // frmCancelUpdate
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(234)))), ((int)(((byte)(204)))));
            this.BackgroundImage = pcNaviOne.Resource1.cancel_Update_bg;
            this.ClientSize = new System.Drawing.Size(298, 186);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.continueBtn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblPcnt);
            this.Controls.Add(this.progressBarSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmCancelUpdate";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmCancelUpdate";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Sets up the form, starts the restore at once, and then sets the device title and the
        /// button state from disableOpt.
        /// </summary>
        public frmCancelUpdate(SetupPara para1, bool disableOpt)
        {
            isOpt = disableOpt;
            InitializeComponent();
            // The copy handlers must be attached before CancelUpdating starts the worker thread,
            // or its first progress and error events would go unhandled.
            Load();
            // Disposed detaches the static Common.OnOutNavione handler, which would otherwise keep
            // this form reachable and call it after it closes.
            this.Disposed += new EventHandler(frmCancelUpdate_Disposed);
            // With the handle made before the restore thread starts, the copier's events, and the
            // result the thread hands on through Invoke, all run on this thread.
            CreateHandle();
            // The worker is already running when the title is set, but any progress update it
            // makes is marshalled onto this thread.
            CancelUpdating(para1);
            lblTitle.Text = "正在还原【" + Common.LinkDevice.name+"】...";
            // The continue button is shown only when disableOpt is true.
            if (disableOpt)
            {
                continueBtn.Visible = true;
                continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_01;
            }
            else
            {
                continueBtn.Visible = false;
                continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_04;
            }
        }

        /// <summary>
        /// Undoes every subscription made in Load, so neither Common nor the copier keeps calling a
        /// closed form.
        /// </summary>
        void frmCancelUpdate_Disposed(object sender, EventArgs e)
        {
            // Removing through a new delegate instance works because delegates compare equal when
            // their target and method match.
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);

            // CopyError sets cancelCopyFile to null, so the copy events are only detached if the
            // copy never failed.
            if (cancelCopyFile == null)
                return;
            cancelCopyFile.CopyComplete -= new CopyCompleteEventHandler(cancelCopyFile_CopyComplete);
            cancelCopyFile.CopyError -= new CopyErrorEventHandler(cancelCopyFile_CopyError);
            cancelCopyFile.ItemIndexed -= new ItemIndexedEventHandler(cancelCopyFile_ItemIndexed);
            cancelCopyFile.IndexComplete -= new IndexCompleteEventHandler(cancelCopyFile_IndexComplete);
            cancelCopyFile.ItemCopied -= new ItemCopiedEventHandler(cancelCopyFile_ItemCopied);
            cancelCopyFile.ItemFileCopied -= new ItemCopiedEventHandler(cancelCopyFile_ItemFileCopied);
        }
        //载入
        private void Load()
        {
            // The paths are read first so BakPath is set before the worker thread starts and reads
            // it.
            getBasePath();
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);

            cancelCopyFile.CopyComplete += new CopyCompleteEventHandler(cancelCopyFile_CopyComplete);
            cancelCopyFile.CopyError += new CopyErrorEventHandler(cancelCopyFile_CopyError);
            cancelCopyFile.ItemIndexed += new ItemIndexedEventHandler(cancelCopyFile_ItemIndexed);
            cancelCopyFile.IndexComplete += new IndexCompleteEventHandler(cancelCopyFile_IndexComplete);
            cancelCopyFile.ItemCopied += new ItemCopiedEventHandler(cancelCopyFile_ItemCopied);
            cancelCopyFile.ItemFileCopied += new ItemCopiedEventHandler(cancelCopyFile_ItemFileCopied);
        }
        /// <summary>
        /// Runs when Common raises OnOutNavione and hands the restore thread to
        /// Common.ReleaseThread; the device argument is not used.
        /// </summary>
        void Common_OnOutNavione(GarsaVex.NetWork.DeviceInfo item)
        {
            Common.ReleaseThread(cancelUpdateTh);
        }
        void Common_OnCancelUpdating(GarsaVex.NetWork.DeviceInfo info, SetupPara para1)
        {
            
        }
        //还原升级
        private void CancelUpdating(SetupPara para1)
        {
            // state is set to 80 while restoring and set back to 0 only when the restore
            // succeeds.
            frmUpdate.state = 80;
            // Stored before the thread starts, so the worker and the button handler both see this
            // SetupPara.
            para = para1;
            CopiedSize = 0;
            TotalFileSize = 0;
            // Runs on the constructor's thread, so these setters update the controls directly
            // without Invoke.
            setLabelText(lblPcnt,"已完成:0");
            setProgressValue(progressBarSetup,0);
            cancelUpdateTh = new Thread(new ThreadStart(CancelUpdate));
            // This is a background thread, so it does not keep the process alive if the
            // application exits mid-restore.
            cancelUpdateTh.IsBackground = true;
            cancelUpdateTh.Start();
        }
        private void getBasePath()
        {
            // Reads the filedown key from the Config section of system.ini in the application's
            // startup folder.
            string sBasePath = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            if (sBasePath.Length > 0)
            {
                BaseSavePath = OBDAREXMethod.getDirPath(sBasePath);
                // The backup layout is BakPath\<device id>\ with NaviParas, Card and AddrHisTrak
                // subfolders. If the filedown key is empty, all three paths stay empty.
                BakPath = BaseSavePath + "UpdateBak\\";
                DownloadPath = BaseSavePath + "DownLoad\\";
            }
        }
        /// <summary>
        /// 还原备份错误
        /// </summary>
        private void BakError()
        {
            // Stops the worker, reports a cancel with an SDSize of 0 and no cancel reason, then
            // opens the device list and closes this form.
            try
            {
                // Interrupt and Abort each have their own try, so a failure in one still lets the
                // other run and the thread reference still gets cleared.
                try
                {
                    if (cancelUpdateTh != null)
                        cancelUpdateTh.Interrupt();
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                try
                {
                    if (cancelUpdateTh != null)
                        cancelUpdateTh.Abort();
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                // Cleared so that later stop attempts see no thread to act on.
                cancelUpdateTh = null;
            }
            catch (Exception ex)
            {
            }
            string deviceId = "";
            // deviceId stays empty when no device is linked or its id is not positive.
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                deviceId = Common.LinkDevice.id.ToString();
            // The time value is 21 digits. hh is the 12-hour clock, so 14:05 is sent as 02, and
            // fffffff is the fractional second to seven places.
            string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() +
                "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + deviceId +
                "&OrderId=&CMD=cancel&LinkDeviceId=" + deviceId +
                 "&SDSize=" + 0 + "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") +
                "&key=" + Common.loginuser.key;
            // Sends the request as a plain GET-style URL; this method makes no use of what comes
            // back.
            OBDAREXMethod.getHtmlInfo(url);
            // Opens the device list view before this dialog closes.
            Common.MyNaviEquipment();
            this.Close();
        }
        //取消
        private void CancelUpdate()
        {
            // The worker body. It clears the device, restores the parameter files, copies the Card
            // and AddrHisTrak backups, and reports success if the copier survived. A
            // ThreadAbortException from a stop request is swallowed so that no result is shown,
            // while any other exception is logged and reported as a failure.
            try
            {
                //清空此次升级的地图数据
                try
                {
                   // Clearing failures are only logged, so the restore still runs on a partly
                   // cleared device.
                   Common.ClearNaviFiles(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath),
                       Common.LinkDevice.Path.DataPath,
                       Common.LinkDevice.Path.Otherfloder,
                       Common.LinkDevice.Path.Otherfiles,Common.LinkDevice.Path.HistoryRoutePath);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                //新建导航文件夹
                OBDAREXMethod.CreateDir(Common.LinkDevice.Path.Programpath);
                //还原导航参数文件
                try
                {
                    // The parameter file is copied only if its backup exists, and it overwrites
                    // any copy on the device. The sub file is copied with no existence check, and
                    // any failure there is only logged.
                    if (File.Exists(BakPath + Common.LinkDevice.id.ToString() + "\\NaviParas\\" + Common.pcNaviParamsFile))
                    {
                        FileInfo fi_pna = new FileInfo(BakPath + Common.LinkDevice.id.ToString() + "\\NaviParas\\" + Common.pcNaviParamsFile);
                        fi_pna.CopyTo(OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath) + Common.pcNaviParamsFile, true);
                    }
                    //还原导航子文件
                    OBDAREXMethod.CopyFileTo(BakPath + Common.LinkDevice.id.ToString() + "\\NaviParas\\" + Common.NaviSubFile,
                        OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath) + Common.NaviSubFile);
                }
                catch (Exception ex)
                {
                    // A failed parameter restore is logged and the folder copies still go ahead.
                    Common.SaveLog(ex);
                }
                //计算备份的文件
                TotalFileSize = OBDAREXMethod.GetDirectoryLength(BakPath + Common.LinkDevice.id.ToString());
                // Programpath.Substring(0, 2) takes the drive part, so "E:\Navi\" restores the
                // Card backup to the root of "E:". Shorter paths skip the card copy.
                if (Common.LinkDevice.Path.Programpath.Length >= 2)
                {
                    //复制导航图文件
                    CopyFiles(BakPath + Common.LinkDevice.id.ToString() + "\\Card\\", OBDAREXMethod.getDirPath(Common.LinkDevice.Path.Programpath.Substring(0, 2)));
                }
                //还原地址簿
                CopyFiles(BakPath + Common.LinkDevice.id.ToString() + "\\AddrHisTrak\\", Common.LinkDevice.Path.AddressBookPath);
                // Success is reported once both copies have ended; CopyError drops the copier.
                if (cancelCopyFile != null)
                {
                    // Hides the setup progress view before the server request and the result
                    // message.
                    Common.ShowSetuping(false);//关闭进度条
                    frmUpdate.state = 0;
                    string CancelReason = "";
                    string qq = "";
                    string contact = "";
                    // With no SetupPara, all three of CancelReason, qq and contact are sent empty.
                    if (para != null)
                    {
                        // A null SetupPara or null fields are sent as empty values.
                        CancelReason = para.CancelReason == null ? "" : para.CancelReason;
                        qq = para.QQ == null ? "" : para.QQ;
                        contact = para.Contact == null ? "" : para.Contact;
                    }
                    // Only CancelReason is URL-encoded; qq and contact are appended as they are.
                    CancelReason = System.Web.HttpUtility.UrlEncode(CancelReason, Encoding.GetEncoding("utf-8"));
                    // Same cancel request as BakError, but it carries the cancel reason and
                    // contact fields in place of SDSize.
                    string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString()  +
             "&DeviceId=" + Common.LinkDevice.id.ToString() + "&SoftVer=" + Common.SOFTVER +
             "&OrderId=&CMD=cancel&LinkDeviceId=" + Common.LinkDevice.id.ToString() + "&CancelReason=" + CancelReason +
             "&qq= " + qq + "&contact=" + contact +
              "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") +
             "&key=" + Common.loginuser.key;
                    OBDAREXMethod.getHtmlInfo(url);
                    // Closes this form on the UI thread after showing the message.
                    ShowResult("还原成功");
                }
            }
            catch (System.Threading.ThreadAbortException ex)
            {
            }
            catch (Exception ex)
            {
                // Any failure that is not an abort, such as a missing LinkDevice path, is logged
                // and shown as a failed restore.
                Common.SaveLog(ex);
                ShowResult("还原失败");
            }
        }
        /// <summary>
        /// 复制目录
        /// </summary>
        public void CopyFiles(string srcDir, string destDir)
        {
            // Turns on overwriting and runs the copier over the whole folder. Every exception is
            // swallowed, so the worker goes on to its next step. For example, after a CopyError
            // has set cancelCopyFile to null, the NullReferenceException from this call ends up in
            // the last catch.
            try
            {
                try
                {
                    // Lets restored files replace files of the same name that are already on the
                    // device.
                    cancelCopyFile.Overwrite = true;
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                cancelCopyFile.CopyFiles(srcDir, destDir);
            }
            catch (System.Threading.ThreadAbortException ex)
            {
            }
            catch (System.Threading.ThreadInterruptedException ex)
            {
            }
            catch (Exception ex)
            {
            }
        }

        void cancelCopyFile_ItemFileCopied(object sender, ItemCopiedEventArgs e)
        {
            
        }

        /// <summary>
        /// Adds the size of each copied file to a running total and turns it into a percentage for
        /// the bar and label.
        /// </summary>
        void cancelCopyFile_ItemCopied(object sender, ItemCopiedEventArgs e)
        {
            try
            {
                
                item = e;
                // CurrentCopyFileSize is added on every event, so the sum keeps growing from the
                // Card copy into the address book copy.
                CopiedSize += item.CurrentCopyFileSize;
                TotalFileSize = item.TotlalFileSize;

                // A zero total would divide by zero, so the percentage stays at 0 until a total is
                // known.
                if (TotalFileSize == 0)
                {
                    setup_pcnt = 0;
                }
                else
                {
                    // CopiedSize adds up across both CopyFiles calls, while TotalFileSize is
                    // replaced by each event's own total. For example, 30 MB copied of 120 MB
                    // shows 25.00%.
                    setup_pcnt = (double)CopiedSize / (double)TotalFileSize * 100;
                }
                // This is clamped because the running CopiedSize can pass the total reported by
                // the current copy.
                if (setup_pcnt > 100) setup_pcnt = 100;
                
                // The cast truncates, so 25.99 shows as 25 on the bar. The clamp keeps the value
                // inside the bar's default 0–100 range, where a larger value would throw.
                setProgressValue(progressBarSetup, (int)setup_pcnt);
                // The label shows two decimals, so 30 MB of 120 MB reads " 已完成：25.00%".
                setLabelText(lblPcnt," 已完成：" + setup_pcnt.ToString("0.00") + "%");
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        void cancelCopyFile_IndexComplete(object sender, IndexCompleteEventArgs e)
        {
            
        }

        void cancelCopyFile_ItemIndexed(object sender, ItemIndexedEventArgs e)
        {
            
        }

        /// <summary>
        /// Runs on a failed copy. It drops the copier, stops the restore thread, hides the setup
        /// view, logs the failed item and shows a failure message.
        /// </summary>
        void cancelCopyFile_CopyError(object sender, CopyErrorEventArgs e)
        {
            try
            {
                // After a copy error the copier is dropped, so Disposed skips detaching its
                // handlers.
                cancelCopyFile = null;
            }
            catch (Exception ex)
            {
                cancelCopyFile = null;
            }
            try
            {
                try
                {
                    if (cancelUpdateTh != null)
                        cancelUpdateTh.Interrupt();
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                try
                {
                    if (cancelUpdateTh != null)
                        cancelUpdateTh.Abort();
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                cancelUpdateTh = null;
                // The setup progress view is hidden here, since the worker's success path, which
                // would normally hide it, no longer runs.
                Common.ShowSetuping(false);
            }
            catch (Exception ex)
            {
            }
            // The source and destination of the failed item are logged before the failure message
            // is shown.
            Common.SaveLog(this.Name + "->CopyFiles", "rendavio", "还原复制文件失败：" + e.Source + "（源文件）"
                + e.Destination + "（目标文件）" + e.Message, e.Exception);


            // Goes through Invoke, so the message and the close happen on the form's thread.
            ShowResult("还原失败");
        }

        /// <summary>
        /// Shows the restore's result and closes this window, on its own thread (the restore's end
        /// runs on another).
        /// </summary>
        private void ShowResult(string result)
        {
            // Invoke blocks the calling thread until the message form is shown and this form has
            // started closing.
            this.Invoke(new MethodInvoker(() =>
            {
                // A separate frmShowMsg window is shown modelessly, so it stays open after this
                // dialog closes.
                frmShowMsg fs = new frmShowMsg();
                fs.ShowMsg("还原", result);
                fs.Show();
                this.Close();
            }));
        }

        void cancelCopyFile_CopyComplete(object sender, CopyCompleteEventArgs e)
        {
            
        }
        /// <summary>
        /// Called from the constructor on the UI thread and from copy events that may arrive on the
        /// worker thread.
        /// </summary>
        public void setLabelText(Label lbl, string str)
        {
            // The setter calls itself through Invoke on the UI thread, and Invoke blocks the copy
            // thread until the control is updated.
            if (lbl.InvokeRequired)
            {
                ChangeLabelText d = new ChangeLabelText(setLabelText);
                this.Invoke(d, new object[] { lbl, str });
            }
            else
            {
                lbl.Text = str;
            }

        }
        /// <summary>
        /// Follows the same self-invoking pattern as setLabelText, but for the progress bar's
        /// Value.
        /// </summary>
        public void setProgressValue(ProgressBar pbar, int va)
        {
            if (pbar.InvokeRequired)
            {
                ChangeProgressValue d = new ChangeProgressValue(setProgressValue);
                this.Invoke(d, new object[] { pbar, va });
            }
            else
            {
                pbar.Value = va;
            }
        }

        /// <summary>
        /// With a valid device, it records the click, stops the restore thread, and then resumes or
        /// cancels the update according to isOpt.
        /// </summary>
        private void continueBtn_Click(object sender, EventArgs e)
        {
            // Without a valid linked device, nothing is reported; the setup view is hidden and the
            // device list is shown.
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                string sValue = "";
                if (Common.LinkDevice != null)
                {
                    sValue = Common.LinkDevice.id.ToString();
                }
                // Logs the click with the user id and device id before any thread is stopped.
                Common.stat(Common.loginuser.id.ToString(), sValue, "升级", "取消还原，继续升级(frmCancelUpdate)");
                try
                {
                    // The restore thread is stopped before the update is resumed or cancelled, so
                    // the restore copy and the new setup never run at the same time.
                    try
                    {
                        if (cancelUpdateTh != null)
                            cancelUpdateTh.Interrupt();
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                    try
                    {
                        if (cancelUpdateTh != null)
                            cancelUpdateTh.Abort();
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                    cancelUpdateTh = null;
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }

                //继续升级
                if (isOpt == true)
                {
                    // Resets the setup percentage and shows the setup view, then restarts the
                    // setup for the same device with the saved SetupPara.
                    frmSetuping.pcnt = 0;
                    Common.ShowSetuping(true);
                    Common.Setuping(Common.LinkDevice, para);
                    this.Close();
                }
                else
                {
                    // When the update is not resumed, sends the cancel request with an SDSize of 0
                    // and no cancel reason, then shows the device list.
                    string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER +
                        "&DeviceId=" + Common.LinkDevice.id.ToString() + "&OrderId=&CMD=cancel&LinkDeviceId=" + Common.LinkDevice.id.ToString() +
                       "&SDSize=" + 0 + "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") +
                        "&key=" + Common.loginuser.key;
                    OBDAREXMethod.getHtmlInfo(url);
                    Common.MyNaviEquipment();
                    this.Close();
                }
            }
            else
            {
                // Hides the setup view before showing the device list, since no update can
                // continue without a device.
                Common.ShowSetuping(false);
                Common.MyNaviEquipment();
                this.Close();
            }
            
        }

        private void continueBtn_MouseEnter(object sender, EventArgs e)
        {
            // Hover image; MouseDown switches to clupdate_03 and MouseLeave restores clupdate_01.
            continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_02;
        }

        private void continueBtn_MouseLeave(object sender, EventArgs e)
        {
            // On leave the button always returns to clupdate_01, even when the constructor had set
            // clupdate_04.
            continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_01;
        }
        private void continueBtn_MouseDown(object sender, MouseEventArgs e)
        {
            continueBtn.BackgroundImage = pcNaviOne.Resource1.clupdate_03;
        }
    }
}
