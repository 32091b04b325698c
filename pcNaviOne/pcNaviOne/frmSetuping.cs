/*
 * Installs downloaded upgrade packages on a background thread. Common.OnSetuping supplies the
 * device and package names. Setup unpacks each package that is present into a fresh Setup folder,
 * then copies that folder onto the card with the shared static copier, whose events report
 * progress. Any failure clears the static isSetup flag, and Setup checks it after copying before
 * it cleans up and calls Common.SetupEnded.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Control;
using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 安装窗体：解压下载的程序、数据和地图包，再拷贝到导航卡
    /// </summary>
    public class frmSetuping : Form
    {
        /// <summary>
        /// 安装线程
        /// </summary>
        public static Thread setupth = null;
        /// <summary>
        /// 安装拷贝文件类
        /// </summary>
        public static WindowFileCopy obdarexCopyFile = new WindowFileCopy { isThread = false };
        /// <summary>
        /// 是否正在安装
        /// </summary>
        public static bool isSetup = false;
        /// <summary>
        /// 安装进度
        /// </summary>
        public static double pcnt = 0;

        private readonly Label lblTitle = new Label();
        private readonly Label lblPcnt = new Label();
        private readonly Button btnCancel = new Button { Text = "取消" };
        private readonly ProgressBar progressBarSetup = new ProgressBar();
        private DeviceInfo device;
        private SetupPara para;
        /// <summary>
        /// These hold the bytes in the unpacked folder and the bytes copied so far; ItemCopied
        /// turns them into the install percentage.
        /// </summary>
        private long totalFileSize = 0;
        private long copiedSize = 0;

        public frmSetuping()
        {
            FormBorderStyle = FormBorderStyle.None;
            lblTitle.SetBounds(20, 10, 400, 18);
            progressBarSetup.SetBounds(20, 34, 400, 18);
            lblPcnt.SetBounds(430, 34, 120, 18);
            btnCancel.SetBounds(560, 30, 75, 26);
            btnCancel.Click += btnCancel_Click;
            Controls.AddRange(new Control[] { lblTitle, progressBarSetup, lblPcnt, btnCancel });
            Common.OnSetuping += Common_OnSetuping;
            obdarexCopyFile.ItemCopied += obdarexCopyFile_ItemCopied;
            obdarexCopyFile.CopyError += obdarexCopyFile_CopyError;
            // The copier is static and outlives this form, so its handlers, like the
            // Common.OnSetuping one, are removed on dispose; otherwise a disposed form would still
            // get its events.
            Disposed += (s, e) =>
            {
                Common.OnSetuping -= Common_OnSetuping;
                obdarexCopyFile.ItemCopied -= obdarexCopyFile_ItemCopied;
                obdarexCopyFile.CopyError -= obdarexCopyFile_CopyError;
            };
        }

        private void Common_OnSetuping(DeviceInfo info, SetupPara para)
        {
            // device and para are overwritten even while an install runs, but a second thread is
            // not started while setupth is alive.
            device = info;
            this.para = para;
            if (setupth != null && setupth.IsAlive) return;
            isSetup = true;
            frmUpdate.state = 30;
            setupth = new Thread(Setup);
            setupth.IsBackground = true;
            setupth.Start();
        }

        /// <summary>
        /// 取消升级：暂停安装，由frmCancelReason确认取消（其“继续”恢复）
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The factory runs only if Common.CancelUpgrade invokes it, and it builds the
            // frmCancelReason from the current para.
            Common.CancelUpgrade(setupth, "frmSetuping", () =>
            {
                return new frmCancelReason(para, true);
            });
        }

        private void Show(string title, double percent)
        {
            // The value is clamped and stored before the handle check, so pcnt is kept up to date
            // even without a handle; for example 103.7 gives 100 and -2 gives 0.
            pcnt = Math.Max(0, Math.Min(100, percent));
            if (!IsHandleCreated) return;
            // BeginInvoke hands the update to the UI thread without blocking the worker; the bar
            // takes the integer part, so 57.25 shows as 57.
            BeginInvoke(new MethodInvoker(() =>
            {
                lblTitle.Text = title;
                progressBarSetup.Value = (int)pcnt;
                lblPcnt.Text = "已完成：" + pcnt.ToString("0.00") + "%";
            }));
        }

        /// <summary>
        /// 解压升级包并拷贝到导航卡
        /// </summary>
        private void Setup()
        {
            try
            {
                string filedown = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
                string download = OBDAREXMethod.getDirPath(filedown) + "DownLoad\\";
                string unpacked = download + "Setup\\";
                // Trailing separators are trimmed so Path.GetDirectoryName returns the parent of
                // the program folder rather than the folder itself.
                string card = OBDAREXMethod.getDirPath(Path.GetDirectoryName(OBDAREXMethod.getDirPath(device.Path.Programpath).TrimEnd('\\', '/')));
                // Recreating the folder empty keeps files from an earlier run off the card.
                OBDAREXMethod.DeleteFolder(unpacked);
                OBDAREXMethod.CreateDir(unpacked);
                foreach (string file in new[] { para.LocalAppFileName, para.LocalDataFileName, para.LocalMapFileName })
                {
                    // Packages that are unnamed or missing are skipped. A failed extraction ends
                    // Setup, with isSetup already cleared and the message already shown by
                    // Extract.
                    if (string.IsNullOrEmpty(file) || !File.Exists(download + file)) continue;
                    Show(" 正在【解压" + file + "】...", 0);
                    if (!Extract(download + file, unpacked)) return;
                }
                Show(" 正在【安装】...", 0);
                totalFileSize = OBDAREXMethod.GetDirectoryLength(unpacked);
                copiedSize = 0;
                obdarexCopyFile.Overwrite = true;
                obdarexCopyFile.CopyFiles(unpacked, card);
                // CopyError clears isSetup, so a failed copy skips the cleanup, the 100% report
                // and Common.SetupEnded.
                if (!isSetup) return;
                OBDAREXMethod.DeleteFolder(unpacked);
                Show(" 【安装】完成", 100);
                isSetup = false;
                Common.SetupEnded();
            }
            catch (ThreadAbortException) { }
            catch (ThreadInterruptedException) { }
            catch (Exception ex)
            {
                // An abort or interrupt ends the thread without logging and leaves isSetup as it
                // was; any other error clears it and is logged.
                isSetup = false;
                Common.SaveLog(Name + "->Setup", "示例导航", "安装出错", ex);
            }
        }

        private bool Extract(string archive, string folder)
        {
            string error = null;
            // A manual-reset event stays signalled, so WaitOne still returns if Compress fires its
            // end event before Extract returns. There is no timeout, so the thread waits until one
            // of the two events fires.
            ManualResetEvent end = new ManualResetEvent(false);
            Compress compress = new Compress();
            // Progress keeps the title already on the label, so only the percentage changes.
            compress.Extracting += (s, e) => Show(lblTitle.Text, e.PercentDone);
            compress.ExtractionFinished += (s, e) => end.Set();
            compress.ExtractError += (s, e) => { error = e.errMsg; end.Set(); };
            compress.Extract(archive, folder);
            end.WaitOne();
            if (error == null) return true;
            isSetup = false;
            OBDAREXMessageBoxOk.Show("升级包解压失败，请重新下载。\r\n" + error);
            return false;
        }

        /// <summary>
        /// 拷贝到导航卡出错：不再安装（不发送安装完成）
        /// </summary>
        private void obdarexCopyFile_CopyError(object sender, CopyErrorEventArgs e)
        {
            isSetup = false;
            Common.SaveLog(Name + "->Setup", "示例导航", "安装出错:" + e.Source + "（源文件）" + e.Destination + "（目标文件）" + e.Message, e.Exception);
            OBDAREXMessageBoxOk.Show("拷贝到导航卡失败，请重新安装。\r\n" + e.Message);
        }

        private void obdarexCopyFile_ItemCopied(object sender, ItemCopiedEventArgs e)
        {
            copiedSize += e.CurrentCopyFileSize;
            // The zero check covers an empty unpacked folder; for example, 30 MB copied of 120 MB
            // shows 25.00%.
            Show(" 正在【安装】...", totalFileSize == 0 ? 0 : copiedSize * 100.0 / totalFileSize);
        }
    }
}
