/*
 * Shows a dialog that asks why the user is cancelling an upgrade, then either resumes the paused
 * work or tears it down and reports the cancel. The three checkboxes and the reason box feed
 * changeState, which enables the confirm button only once some reason is given. The confirm
 * handler joins the chosen reasons, stops the static worker threads and copy jobs held by
 * frmDownload and frmSetuping, and sends a cancel request built from Common's user and device
 * data. It then takes one of three follow-up paths, chosen by isback and isDown. The cancel button
 * and the close image instead resume that work, depending on frmUpdate.state, while a
 * Common.OnOutNavione event closes the form.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GarsaVex.NetWork;
using System.Net.Sockets;
using System.Web;
using System.Threading;
using GarsaVex.Control;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Down;
using GarsaVex.Navione;

namespace pcNaviOne
{
    public partial class frmCancelReason : Form
    {
        /// <summary>
        /// Controls created and laid out by InitializeComponent in the designer part of this
        /// partial class; they are declared here rather than in that part.
        /// </summary>
        private Label label2;
        private Label label3;
        private CheckBox chbox1;
        private CheckBox chbox2;
        private CheckBox chbox3;
        private TextBox reason;
        private Label label1;
        private Button configSubtim;
        private Button button1;
        private PictureBox pictureBox1;
        private Label num;
        private PictureBox btnExit;
        private Label label4;
        private Label label5;
        private TextBox txtqq;
        private OBDAREXTextBox txtOther;
        private Panel panel1;
        private LinkLabel llShop;
        private Label label8;
        private Label label7;
        private Label label6;
        private string requrl = "";
        /// <summary>
        /// Upgrade parameters passed in by the caller and handed on unchanged to
        /// Common.CancelUpdating or frmBakProcess when the cancel is confirmed.
        /// </summary>
        private SetupPara para = null;
        /// <summary>
        /// Chooses both the wording of label1 and the first branch taken after confirming.
        /// </summary>
        private bool isback = false;
        /// <summary>
        /// Only the three-argument constructor sets this, so the two-argument one leaves it false
        /// and a confirmed non-rollback cancel goes to the backup-process branch.
        /// </summary>
        private bool isDown = false;
        #region 构造函数
        /// <summary>
        /// 新建窗口
        /// </summary>
        /// <param name="para1"></param>
        /// <param name="isback1">是否升级回退过程</param>
        public frmCancelReason(SetupPara para1, bool isback1)
        {
            // InitializeComponent must run first because the code below writes to label1, which it
            // creates.
            InitializeComponent();
            // Pairs with the static subscription on the next line: OnOutNavione is static, so
            // without removing the handler on dispose it would keep this form reachable and call
            // Close on a disposed form.
            this.Disposed += new EventHandler(frmCancelReason_Disposed);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            this.isback = isback1;
            this.para = para1;
            if (this.isback)
            {
                // The rollback wording is a longer, two-line message; the explicit newline splits
                // it because label1 has AutoSize on.
                this.label1.Text = "取消升级需要将设备进行还原，您的设备健康\n状态也将无法得到改善。确定取消升级吗？";
            }
            else
            {
                this.label1.Text = "取消升级，您的设备健康状态将无法得到改善。\n确定取消升级吗？";
            }
        }
        /// <summary>
        /// 新建窗口
        /// </summary>
        /// <param name="para1"></param>
        /// <param name="isback1">是否升级回退过程</param>
        /// <param name="isDown">是否下载过程</param>
        public frmCancelReason(SetupPara para1, bool isback1, bool isDown)
        {
            InitializeComponent();
            this.Disposed += new EventHandler(frmCancelReason_Disposed);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            this.isback = isback1;
            // The parameter shadows the field, so the this. prefix is what stores it.
            this.isDown = isDown;
            this.para = para1;
            if (this.isback)
            {
                this.label1.Text = "取消升级需要将设备进行还原，您的设备健康\n状态也将无法得到改善。确定取消升级吗？";
            }
            else
            {
                this.label1.Text = "取消升级，您的设备健康状态将无法得到改善。\n确定取消升级吗？";
            }
        }

        /// <summary>
        /// Any device-out notification closes the dialog regardless of which device is passed.
        /// </summary>
        private void Common_OnOutNavione(DeviceInfo item)
        {
            this.Close();
        }

        private void frmCancelReason_Disposed(object sender, EventArgs e)
        {
            // Removing a freshly created delegate works because delegate equality compares target
            // and method, so it matches the one added in the constructor.
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
        }
        #endregion

        #region 窗体加载
        private void frmCancelReason_Load(object sender, EventArgs e)
        {
        }
        #endregion

        #region 页面原件事件

        #region 确定按钮样式
        /// <summary>
        /// The confirm and cancel buttons share the same three background images for hover, normal
        /// and pressed.
        /// </summary>
        private void configSubtim_MouseEnter(object sender, EventArgs e)
        {
            this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.login_06;
        }

        private void configSubtim_MouseLeave(object sender, EventArgs e)
        {
            this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.login_03;
        }

        private void configSubtim_MouseDown(object sender, MouseEventArgs e)
        {
            this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.login_08;
        }
        #endregion

        #region 取消按钮
        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            this.button1.BackgroundImage = global::pcNaviOne.Resource1.login_08;
        }

        private void button1_MouseEnter(object sender, EventArgs e)
        {
            this.button1.BackgroundImage = global::pcNaviOne.Resource1.login_06;
        }

        private void button1_MouseLeave(object sender, EventArgs e)
        {
            this.button1.BackgroundImage = global::pcNaviOne.Resource1.login_03;
        }

        /// <summary>
        /// Leaves the upgrade running: depending on frmUpdate.state it wakes the suspended worker
        /// thread and restarts downloads or setup, then returns Cancel to the caller.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string deviceid = "";
            if (Common.LinkDevice != null)
            {
                // With no linked device the statistic is sent with an empty device id.
                deviceid = Common.LinkDevice.id.ToString();
            }
            Common.stat(Common.loginuser.id.ToString(), deviceid, "升级", "取消(frmCancelReason)");
            if (frmUpdate.state == 10)
            {
                try
                {
                    // Resume throws ThreadStateException when the thread is not suspended; it is
                    // caught and logged so the download manager is still resumed below.
                    if (frmDownload.bakTh != null)
                        frmDownload.bakTh.Resume();
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                this.ResumeDownload();
                // Resumes the download manager's own state in addition to the per-device resume
                // done by ResumeDownload.
                Common.DownLoadStartPause(true);
            }
            if (frmUpdate.state == 30)
            {
                try
                {
                    if (frmSetuping.setupth != null)
                        frmSetuping.setupth.Resume();
                    // Unlike the download branch, a Resume failure here is swallowed without
                    // logging, but isSetup is only set when Resume does not throw.
                    frmSetuping.isSetup = true;
                }
                catch (Exception exp)
                {
                }
            }
            DialogResult = DialogResult.Cancel;
            this.Close();
        }
        #endregion

        #region 确定按钮
        /// <summary>
        /// 取消升级按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void configSubtim_Click(object sender, EventArgs e)
        {
            // Confirms the cancel; requires at least one reason, the same condition changeState
            // uses to enable this button.
            string deviceid = "";
            if (Common.LinkDevice != null)
            {
                deviceid = Common.LinkDevice.id.ToString();
            }
            Common.stat(Common.loginuser.id.ToString(), deviceid, "升级", "确定(frmCancelReason)");
            // Whitespace-only text in the reason box does not count as a reason.
            if (this.chbox1.Checked || this.chbox2.Checked || this.chbox3.Checked || this.reason.Text.Trim().Length > 0)
            {
                // Reasons are joined with '^' in checkbox order, then the free text; e.g. chbox1
                // and chbox3 checked with "slow" typed gives "<chbox1 text>^<chbox3 text>^slow".
                string reasonstring = "";

                if (this.chbox1.Checked) reasonstring = this.chbox1.Text;
                if (this.chbox2.Checked)
                {
                    if (reasonstring.Length > 0) reasonstring = reasonstring + "^" + this.chbox2.Text; else reasonstring = this.chbox2.Text;
                }
                if (this.chbox3.Checked)
                {
                    if (reasonstring.Length > 0) reasonstring = reasonstring + "^" + this.chbox3.Text; else reasonstring = this.chbox3.Text;
                }
                if (this.reason.Text.Trim().Length > 0)
                {
                    if (reasonstring.Length > 0) reasonstring = reasonstring + "^" + this.reason.Text.Trim(); else reasonstring = this.reason.Text.Trim();
                }
                // Unless DownType in system.ini is "1", DownType and the three import-finished
                // flags are blanked so that the recorded download progress is cleared.
                string downType = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType");
                if (downType != "1")
                {
                    GarsaVex.Control.IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType", "");
                    GarsaVex.Control.IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "AppImportFinished", "");
                    GarsaVex.Control.IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DataImportFinished", "");
                    GarsaVex.Control.IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "MapImportFinished", "");
                }
                // Each stop step sits in its own try so one failure does not skip the rest; the
                // thread is resumed first so that a suspended thread can run for the copy cancel,
                // interrupt and abort that follow, with 800 ms pauses giving it time to react.
                try
                {
                    try
                    {
                        if (frmDownload.bakTh != null)
                            frmDownload.bakTh.Resume();
                    }
                    catch (Exception exp)
                    {
                        Common.SaveLog(exp);
                    }
                    // Sits inside the outer try, so a failure in CancelCopy is logged and the
                    // interrupt and abort steps still run.
                    frmDownload.bakCopyFile.CancelCopy();
                    Thread.Sleep(800);
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                try
                {
                    if (frmDownload.bakTh != null)
                    {
                        frmDownload.bakTh.Interrupt();
                        Thread.Sleep(800);
                    }
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                try
                {
                    if (frmDownload.bakTh != null)
                    {
                        // Abort is the last resort after Interrupt; a thread that already ended
                        // makes this a no-op or a logged exception.
                        frmDownload.bakTh.Abort();
                        Thread.Sleep(800);
                    }
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                // Same resume, cancel-copy, interrupt, abort sequence as above, applied to the
                // setup worker and its copy job.
                try
                {
                    try
                    {
                        if (frmSetuping.setupth != null)
                            frmSetuping.setupth.Resume();
                    }
                    catch (Exception exp)
                    {
                        Common.SaveLog(exp);
                    }
                    frmSetuping.obdarexCopyFile.CancelCopy();
                    Thread.Sleep(800);
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                try
                {
                    if (frmSetuping.setupth != null)
                    {
                        frmSetuping.setupth.Interrupt();
                        Thread.Sleep(800);
                    }
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                try
                {
                    if (frmSetuping.setupth != null)
                    {
                        frmSetuping.setupth.Abort();
                        Thread.Sleep(800);
                    }
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
                // Cleared only after both workers have been stopped, so setup is not reported as
                // running while being torn down.
                frmSetuping.isSetup = false;
                OBDAREXMethod.KillWinRar();
                // Only the free-text fields are URL-encoded as UTF-8 here and for contact; the QQ
                // number is sent as typed.
                reasonstring = HttpUtility.UrlEncode(reasonstring, Encoding.GetEncoding("utf-8"));
                // The cancel report carries CMD=cancel and an empty OrderId; time is a timestamp
                // formatted down to ten-millionths of a second, and the user key is appended last.
                string url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() +
                   "&SoftVer=" + Common.SOFTVER +
                   "&DeviceId=" + deviceid +"&OrderId=&CMD=cancel" +
                   "&CancelReason=" + reasonstring +
                   "&qq=" + this.txtqq.Text.Trim() +
                   "&contact=" + HttpUtility.UrlEncode(this.txtOther.Text.Trim(), Encoding.GetEncoding("utf-8")) +
                   "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") +
                   "&key=" + Common.loginuser.key;
                // Sent synchronously on the UI thread before any follow-up path starts.
                OBDAREXMethod.getHtmlInfo(url);
                // Reset before the branches so that a later dialog or handler no longer sees the
                // previous paused state.
                frmUpdate.state = 0;
                // Each branch hides, sets OK and closes this form first; the calls after Close
                // still run in this handler.
                if (isback)
                {
                    this.Hide();
                    DialogResult = DialogResult.OK;
                    this.Close();
                    // Rollback path: hands the stored parameters to CancelUpdating with true and
                    // then refreshes the upgrade view, ignoring any exception from that refresh.
                    Common.CancelUpdating(para, true);
                    try
                    {
                        Common.Updating();
                    }
                    catch (Exception exp)
                    {
                    }
                }
                else
                {
                    if (isDown)
                    {
                        // Cleared so the flag does not stay set on this instance after the cancel.
                        isDown = false;
                        this.Hide();
                        DialogResult = DialogResult.OK;
                        this.Close();
                        // CancelDownTask sleeps one and two seconds per download, so it runs on a
                        // background thread that will not keep the process alive on exit.
                        Thread thcancelDown = new Thread(new ThreadStart(CancelDownTask));
                        thcancelDown.IsBackground = true;
                        thcancelDown.Start();
                        Common.ShowDowning(false);
                        try
                        {
                            Common.Updating();
                        }
                        catch (Exception exp)
                        {
                        }
                        // Runs right after the thread starts, without waiting for the downloads to
                        // be removed.
                        Common.MyNaviEquipment();
                    }
                    else
                    {
                        this.Hide();
                        DialogResult = DialogResult.OK;
                        this.Close();
                        // Shown modally with this hidden form as owner, so the calls below wait
                        // until the backup process window closes.
                        frmBakProcess bakProcess = new frmBakProcess(para);
                        bakProcess.BringToFront();
                        bakProcess.ShowDialog(this);
                        Common.ShowSetuping(false);
                        // A second request, without CMD or CancelReason, that sends the device id
                        // as both DeviceId and LinkDeviceId and is opened through NavigateUrl
                        // rather than fetched.
                        url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() +
                           "&SoftVer=" + Common.SOFTVER +
                           "&DeviceId=" + deviceid +
                           "&LinkDeviceId=" + deviceid +
                           "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") +
                           "&key=" + Common.loginuser.key;
                        Common.NavigateUrl(url);
                        try
                        {
                            Common.Updating();
                        }
                        catch (Exception exp)
                        {
                        }
                    }
                }
            }
            else
            {
                // Normally unreachable because changeState keeps the button disabled without a
                // reason, but it guards the click if the button is enabled another way.
                MessageBox.Show("请选择取消原因");
            }
        }
        #endregion

        #endregion

        #region 取消下载
        /// <summary>
        /// Pauses and removes every download registered under the linked device's id, then saves
        /// the P2P state and deletes leftover partial files.
        /// </summary>
        private void CancelDownTask()
        {
            try
            {
                // Base path for downloads; when it is empty the removal still happens but no files
                // are deleted.
                string desfile = IniFile.IniReadValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "filedown");
                string downPath = "";
                string navid = "";
                if (Common.LinkDevice != null)
                    navid = Common.LinkDevice.id.ToString();
                System.Collections.ArrayList m_arr = new System.Collections.ArrayList();
                m_arr = DownManage.GetDownloadsbyName(navid);
                // Skipped entirely when the manager has no downloads, even if the name lookup
                // returned items.
                if (DownManage.Downloads.Count > 0)
                {
                    if (m_arr != null && m_arr.Count > 0)
                    {
                        for (int i = 0; i < m_arr.Count; i++)
                        {
                            BaseDownInfo d = (BaseDownInfo)m_arr[i];
                            try
                            {
                                // A pause failure is ignored so removal is still attempted, with a
                                // one-second wait between the two calls.
                                DownManage.PauseByName(d.Name);
                                Thread.Sleep(1000);
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                ResultInfo rs = DownManage.Remove(d.Key);                                
                                Thread.Sleep(2000);
                                try
                                {
                                    // Saved after each removal so the persisted list matches the
                                    // manager even if a later item fails.
                                    DownManage.SaveP2pXml();
                                }
                                catch (Exception)
                                {
                                }
                                // Partial files are deleted only when Remove reports 1; the same
                                // five fixed names are tried on each successful removal.
                                if (rs.Result == 1)
                                {
                                    string bakdown = d.LocalFile.Replace(".dcld", "");
                                    if (desfile.Length > 0)
                                    {
                                        desfile = OBDAREXMethod.getDirPath(desfile);
                                        downPath = desfile + "DownLoad\\";
                                        OBDAREXMethod.DeleteFile(downPath + "data.rar.dlbt");
                                        OBDAREXMethod.DeleteFile(downPath + "data.zip.dlbt");
                                        OBDAREXMethod.DeleteFile(downPath + "APP.ZIP.dlbt");
                                        OBDAREXMethod.DeleteFile(downPath + "map.rar.dlbt");
                                        OBDAREXMethod.DeleteFile(downPath + "map.zip.dlbt");
                                    }
                                }
                                
                            }
                            catch (Exception exp)
                            {
                                // Per-item errors go only to the console, so one bad download does
                                // not stop the loop.
                                Console.WriteLine(exp.Message);
                            }
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Common.SaveLog(this.Name + "->pictureBoxCancel_Click", "星途", "取消下载事件", exp);
            }
        }

        /// <summary>
        /// Resumes downloads registered under the linked device's id; with no device the name is
        /// empty.
        /// </summary>
        private void ResumeDownload()
        {
            string m_navid = "";
            if (Common.LinkDevice != null)
                m_navid = Common.LinkDevice.id.ToString();
            try
            {
                DownManage.ResumeByName(m_navid);
            }
            catch (Exception exp)
            {
                Common.SaveLog(this.Name + "->pictureBoxStart_Click", "星途", "开始下载按钮事件", exp);
            }
        }
        #endregion

        #region cancel
        private void chbox1_CheckedChanged(object sender, EventArgs e)
        {
            changeState();
        }
        /// <summary>
        /// Keeps the confirm button's enabled state and look in step with the reason inputs: green
        /// text and the normal image when any checkbox is checked or the trimmed reason is
        /// non-empty, grey and disabled otherwise.
        /// </summary>
        private void changeState(){
            if (this.chbox1.Checked || this.chbox2.Checked || this.chbox3.Checked || this.reason.Text.Trim().Length > 0)
            {
                this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.login_03;
                
                this.configSubtim.ForeColor = System.Drawing.Color.Green;
                this.configSubtim.Enabled = true;
            }else{
                this.configSubtim.Enabled = false;
                this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.btnBg70x25_04;
                this.configSubtim.ForeColor = System.Drawing.Color.FromArgb(163, 163, 163);
            }
        }

        private void chbox2_CheckedChanged(object sender, EventArgs e)
        {
            changeState();
        }

        private void chbox3_CheckedChanged(object sender, EventArgs e)
        {
            changeState();
        }

        private void chbox1_CheckStateChanged(object sender, EventArgs e)
        {
            // CheckedChanged and CheckStateChanged both fire on a click, so changeState runs
            // twice; it only sets state, so the repeat has no effect.
            changeState();
        }

        private void chbox2_CheckStateChanged(object sender, EventArgs e)
        {
            changeState();
        }

        private void chbox3_CheckStateChanged(object sender, EventArgs e)
        {
            changeState();
        }

        private void reason_TextChanged(object sender, EventArgs e)
        {
            changeState();
            // Shows remaining characters, e.g. 47 typed gives 3; longer text is cut to 50, and
            // that assignment raises TextChanged again, which takes the first branch.
            if (this.reason.Text.Length <= 50)
            {
                num.Text = (50 - this.reason.Text.Length).ToString();
                // Focus is pulled back to the box on every edit within the limit.
                this.reason.Focus();
            }else{
                this.reason.Text = this.reason.Text.Substring(0, 50);
                num.Text = "0";
            }
        }

        private void reason_KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        #endregion
        private void btnExit_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnExit.Image = global::pcNaviOne.Resource1.cr03;
        }

        private void btnExit_MouseEnter(object sender, EventArgs e)
        {
            this.btnExit.Image = global::pcNaviOne.Resource1.cr02;
        }

        private void btnExit_MouseLeave(object sender, EventArgs e)
        {
            this.btnExit.Image = global::pcNaviOne.Resource1.cr01;
        }

        /// <summary>
        /// Closing works like the cancel button but, when state is 10, only calls ResumeDownload,
        /// without resuming bakTh or calling DownLoadStartPause.
        /// </summary>
        private void btnExit_Click(object sender, EventArgs e)
        {
            string deviceid = "";
            if (Common.LinkDevice != null)
            {
                deviceid = Common.LinkDevice.id.ToString();
            }
            Common.stat(Common.loginuser.id.ToString(), deviceid, "升级", "关闭(frmCancelReason)");
            if (frmUpdate.state == 10)
            {
                this.ResumeDownload();
            }
            if (frmUpdate.state == 30)
            {
                try
                {
                    // There is no null check here, so a missing setup thread ends in the catch and
                    // is logged.
                    frmSetuping.setupth.Resume();
                }
                catch (Exception exp)
                {
                    Common.SaveLog(exp);
                }
            }
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Opens the shop page through the system handler for its address, passing the linked
        /// device's id, name, SN, current and new versions and the user key as query values;
        /// nothing happens when no device is linked.
        /// </summary>
        private void llShop_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // This sso jump address is built but not used by the call below.
                string url = Common.urlhead + "sso.php?ac=jump&key=" + Common.loginuser.key +"&url=";
                string nextUrl = "";
                if (Common.LinkDevice != null)
                {
                    nextUrl = "http://shop.navistore.example/goods.php?id=11&navigatorId=" + Common.LinkDevice.id +
                        "&navigator=" + Common.LinkDevice.name + "&tno=" + Common.LinkDevice.SN + "&oldver=" + Common.LinkDevice.version +
                        "&oldano=" + Common.LinkDevice.ASN + "&ver=" + Common.LinkDevice.newversion + "&vername=" + Common.LinkDevice.newversionname + "&key=" +
                        Common.loginuser.key;
                    System.Diagnostics.Process.Start(nextUrl);
                }
                else
                {
                    
                }
            }
            catch (Exception exp)
            {
                Common.SaveLog("frmChooseDownType->xl_linklbl1_LinkClicked", "出错：", "" + exp.Message + exp.TargetSite + exp.Source, exp);
            }
        }
    }
}
