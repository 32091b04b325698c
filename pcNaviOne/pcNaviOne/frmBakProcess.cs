/*
 * Shows a restore progress dialog for the linked device whose bar is driven only by a 50 ms timer
 * that adds one percent per tick, not by any copy work. When the bar reaches 100 it sends a cancel
 * request to Common.updateUrl, sets frmUpdate.state to 0, shows a success message and closes.
 * While open it listens to Common.OnOutNavione, from construction until disposal, and hands
 * cancelUpdateTh to Common.ReleaseThread when that fires. continueBtn ends that thread, then
 * either restarts setup with the stored SetupPara or reports the cancel and returns to the device
 * list.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using GarsaVex.NetWork;
using Fenrizo.Navione.Back;
using Fenrizo.Base.FileOperation;
using GarsaVex.Navione;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Control;

namespace pcNaviOne
{
    public partial class frmBakProcess : Form
    {
        #region declare

        private string BaseSavePath = "";
        private string BakPath = "";
        private string DownloadPath = "";
        private long TotalFileSize = 0;
        private long CopiedSize = 0;
        private double setup_pcnt = 0;
        public delegate void ChangeLabelText(Label lbl, string str);
        private SetupPara para = null;

        /// <summary>
        /// 取消升级
        /// </summary>
        private Thread cancelUpdateTh = null;
        private WindowFileCopy cancelCopyFile = new WindowFileCopy();
        
        private ItemCopiedEventArgs item;

        private bool isOpt = false;
        #endregion
        /// <summary>
        /// Common.LinkDevice must be non-null when the form is built, because the title reads its
        /// name. para is kept for continueBtn_Click, which passes it back to Common.Setuping.
        /// </summary>
        public frmBakProcess(SetupPara para1)
        {
            this.InitializeComponent();
            para = para1;
            // Subscribes here and unsubscribes in frmBakProcess_Disposed, so both use the same
            // handler and Common stops referencing the form once it is disposed.
            this.Load();
            this.Disposed += new EventHandler(frmBakProcess_Disposed);
            this.lblTitle.Text = "正在还原【" + Common.LinkDevice.name + "】...";
            // Progress starts at once: at 50 ms per tick and +1 per tick, the bar reaches 100
            // after about 100 ticks, roughly five seconds.
            this.timer1.Enabled = true;
            continueBtn.Visible = false;
            continueBtn.BackgroundImage = Resource1.clupdate_04;
        }

       


        void frmBakProcess_Disposed(object sender, EventArgs e)
        {
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
        }




        /// <summary>
        /// This method is the only place the device-out handler is added; its removal is in
        /// frmBakProcess_Disposed.
        /// </summary>
        private void Load()
        {
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
        }

        void Common_OnOutNavione(DeviceInfo item)
        {
            Common.ReleaseThread(this.cancelUpdateTh);
        }

        void Common_OnCancelUpdating(DeviceInfo info, SetupPara para1)
        {
        }

        #region function

        /// <summary>
        /// Called from a non-UI thread, the method re-invokes itself through the delegate on the
        /// form's thread, where InvokeRequired is false and the text is set directly.
        /// </summary>
        public void setLabelText(Label lbl, string str)
        {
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
        public delegate void ChangeProgressValue(ProgressBar pbr, int va);
        /// <summary>
        /// Uses the same marshalling pattern as setLabelText; va must lie within the bar's
        /// Minimum..Maximum (0..100 by default) or setting Value throws.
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
        #endregion
        private void continueBtn_Click(object sender, EventArgs e)
        {
            // Only a linked device with a positive id records a stat and stops the thread;
            // otherwise the setup view is hidden and the device list is shown.
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                #region 统计
                string devid = "";
                if (Common.LinkDevice != null)
                {
                    devid = Common.LinkDevice.id.ToString();
                }
                Common.stat(Common.loginuser.id.ToString(), devid, "升级", "取消还原，继续升级(frmBakProcess)");
                #endregion
                try
                {
                    // Interrupt and Abort each have their own try, so a failure in one is logged
                    // without skipping the other, and the reference is cleared either way.
                    try
                    {
                        if (cancelUpdateTh != null)
                            cancelUpdateTh.Interrupt();
                    }
                    catch (Exception ex1)
                    {
                        Common.SaveLog(ex1);
                    }
                    try
                    {
                        if (cancelUpdateTh != null)
                            cancelUpdateTh.Abort();
                    }
                    catch (Exception ex2)
                    {
                        Common.SaveLog(ex2);
                    }
                    cancelUpdateTh = null;
                }
                catch { }
                // isOpt picks the path: true restarts setup from zero with the stored para; false
                // tells the server the update is cancelled.
                if (this.isOpt)
                {
                    // Progress is reset before the setup view is shown so it does not resume at an
                    // old percentage.
                    frmSetuping.pcnt = 0;
                    Common.ShowSetuping(true);
                    Common.Setuping(Common.LinkDevice, para);
                    this.Close();
                }
                else
                {
                    // The request carries user id, software version, device id, CMD=cancel, SDSize
                    // 0, a timestamp and the user key; getHtmlInfo sends it.
                    string postDataStr = Common.updateUrl + "UID=" + Common.loginuser.id.ToString()
                        + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + Common.LinkDevice.id.ToString() + "&OrderId=&CMD=cancel&LinkDeviceId=" + Common.LinkDevice.id.ToString() + "&SDSize=" + 0
                        + "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                    OBDAREXMethod.getHtmlInfo(postDataStr);
                    Common.MyNaviEquipment();
                    this.Close();
                }
            }
            else
            {
                Common.ShowSetuping(false);
                Common.MyNaviEquipment();
                this.Close();
            }
        }

        private void continueBtn_MouseEnter(object sender, EventArgs e)
        {
            this.continueBtn.BackgroundImage = Resource1.clupdate_02;
        }

        private void continueBtn_MouseLeave(object sender, EventArgs e)
        {
            this.continueBtn.BackgroundImage = Resource1.clupdate_01;
        }

        private void continueBtn_MouseDown(object sender, MouseEventArgs e)
        {
            this.continueBtn.BackgroundImage = Resource1.clupdate_03;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Clamped at 100: after 100 ticks the value is 100 and the finish branch below
                // runs.
                setup_pcnt += 1;
                if (this.setup_pcnt > 100)
                    setup_pcnt = 100;
                setProgressValue(this.progressBarSetup, (int)setup_pcnt);
                // Because the step is whole, the "0.00" format always ends in .00, e.g. "
                // 已完成：37.00%".
                setLabelText(this.lblPcnt, " 已完成：" + setup_pcnt.ToString("0.00") + "%");
                if (this.setup_pcnt >= 100)
                {
                    // The counter is reset and the timer disabled before the network call and
                    // message, so later ticks cannot repeat the finish branch.
                    this.setup_pcnt = 0;
                    this.timer1.Enabled = false;
                    frmUpdate.state = 0;
                    #region siti
                    string postDataStr = Common.updateUrl + "UID=" + Common.loginuser.id.ToString()
                            + "&DeviceId=" + Common.LinkDevice.id.ToString()
                            + "&SoftVer=" + Common.SOFTVER + "&OrderId=&CMD=cancel&LinkDeviceId=" + Common.LinkDevice.id.ToString() + "&SDSize=" + 0
                            + "&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                    OBDAREXMethod.getHtmlInfo(postDataStr);
                    #endregion
                    // The message is a separate non-modal form, so it stays up after this form
                    // closes.
                    frmShowMsg frmShowMsg = new frmShowMsg();
                    frmShowMsg.ShowMsg("还原", "还原成功");
                    frmShowMsg.Show();
                    this.timer1.Enabled = false;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged. The timer keeps ticking afterwards unless the restore had
                // already finished, in which case the form is closed.
                Common.SaveLog("frmBakProcess->timer_tick()", "rendavio", "frmBakProcess", ex);
                if (!this.timer1.Enabled)
                    this.Close();
            }
        }
    }
}
