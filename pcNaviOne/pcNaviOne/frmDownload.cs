/*
 * Shows the progress of one device's upgrade. When Common.OnDownAndBaking fires, a background
 * thread polls the download queue once a second until every package file exists in the download
 * folder, then backs the navigation card up and calls Common.DownBakEnded. Progress goes through
 * Show, which clamps it, stores it in the static pcnt and updates the controls on the UI thread.
 * The thread, the copier and pcnt are static, so all instances share them.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.Control;
using GarsaVex.Down;
using GarsaVex.NetWork;

namespace pcNaviOne
{
    /// <summary>
    /// 下载备份窗体：等设备的升级包下载完成，再把导航卡备份到UpdateBak\设备ID\（Card、NaviParas、AddrHisTrak）
    /// </summary>
    public class frmDownload : Form
    {
        /// <summary>
        /// 下载备份线程
        /// </summary>
        public static Thread bakTh = null;
        /// <summary>
        /// 备份拷贝文件类
        /// </summary>
        public static WindowFileCopy bakCopyFile = new WindowFileCopy { isThread = false };
        /// <summary>
        /// 进度
        /// </summary>
        public static double pcnt = 0;

        private readonly Label lblTitle = new Label();
        private readonly Label lblPcnt = new Label();
        private readonly Button btnCancel = new Button { Text = "取消" };
        private readonly ProgressBar progressBarDown = new ProgressBar();
        /// <summary>
        /// Set by Common_OnDownAndBaking before the worker starts, and read by the worker
        /// throughout DownAndBak and Backup.
        /// </summary>
        private DeviceInfo device;
        private SetupPara para;
        private long totalFileSize = 0;
        private long copiedSize = 0;

        public frmDownload()
        {
            FormBorderStyle = FormBorderStyle.None;
            lblTitle.SetBounds(20, 10, 400, 18);
            progressBarDown.SetBounds(20, 34, 400, 18);
            lblPcnt.SetBounds(430, 34, 120, 18);
            btnCancel.SetBounds(560, 30, 75, 26);
            btnCancel.Click += btnCancel_Click;
            Controls.AddRange(new Control[] { lblTitle, progressBarDown, lblPcnt, btnCancel });
            Common.OnDownAndBaking += Common_OnDownAndBaking;
            Common.OnDownLoadStartPause += Common_OnDownLoadStartPause;
            bakCopyFile.ItemCopied += bakCopyFile_ItemCopied;
            // The handlers are removed on dispose because the events live on static objects and
            // would otherwise keep calling into a disposed form.
            Disposed += (s, e) =>
            {
                Common.OnDownAndBaking -= Common_OnDownAndBaking;
                Common.OnDownLoadStartPause -= Common_OnDownLoadStartPause;
                bakCopyFile.ItemCopied -= bakCopyFile_ItemCopied;
            };
        }

        private void Common_OnDownLoadStartPause(bool isStart)
        {
            // Downloads are grouped under the device id as their name, so pause and resume act on
            // all of that device's packages.
            if (device == null) return;
            if (isStart)
                DownManage.ResumeByName(device.id.ToString());
            else
                DownManage.PauseByName(device.id.ToString());
        }

        private void Common_OnDownAndBaking(DeviceInfo info, SetupPara para)
        {
            // device and para are replaced even while a worker is running; that worker then reads
            // the new values and no second thread starts.
            device = info;
            this.para = para;
            if (bakTh != null && bakTh.IsAlive) return;
            bakTh = new Thread(DownAndBak);
            bakTh.IsBackground = true;
            bakTh.Start();
        }

        /// <summary>
        /// 取消升级：暂停下载和备份，由frmCancelReason确认取消（其“继续”恢复）
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The lambda pauses the downloads and builds the cancel-reason form; it is handed to
            // Common.CancelUpgrade together with the backup thread.
            Common.CancelUpgrade(bakTh, "frmDownload", () =>
            {
                Common.DownLoadStartPause(false);
                return new frmCancelReason(para, false, true);
            });
        }

        private void Show(string title, double percent)
        {
            // Clamping keeps ProgressBar.Value within its default 0 to 100 range, outside which it
            // throws; for example 104.3 becomes 100.
            pcnt = Math.Max(0, Math.Min(100, percent));
            // Before the window has a handle BeginInvoke cannot be used, so only pcnt is updated.
            if (!IsHandleCreated) return;
            BeginInvoke(new MethodInvoker(() =>
            {
                lblTitle.Text = title;
                progressBarDown.Value = (int)pcnt;
                lblPcnt.Text = "已完成：" + pcnt.ToString("0.00") + "%";
            }));
        }

        /// <summary>
        /// 下载完成后备份：frmChooseDownType把升级包排入下载队列（每秒加入一个），等每个包都下载到下载目录
        /// </summary>
        private void DownAndBak()
        {
            try
            {
                string download = OBDAREXMethod.getDirPath(IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown")) + "DownLoad\\";
                // Three packages when DownFileCount is 3, the map as well; otherwise only the app
                // and data packages.
                string[] packages = para.DownFileCount == 3 ? new[] { para.LocalAppFileName, para.LocalDataFileName, para.LocalMapFileName } : new[] { para.LocalAppFileName, para.LocalDataFileName };
                while (true)
                {
                    ArrayList downs = DownManage.GetDownloadsbyName(device.id.ToString());
                    // Downloads that GetByKey no longer finds count as 100, so one at 40 and one
                    // gone average to 70; with no downloads listed the progress is 0.
                    double progress = downs.Count == 0 ? 0 : downs.Cast<BaseDownInfo>().Average(d => DownManage.GetByKey(d.Key, true) == null ? 100 : d.Progress);
                    if (packages.All(p => File.Exists(download + p))) break;
                    Show(" 正在【下载升级包】...", progress);
                    Thread.Sleep(1000);
                }
                Backup();
                Common.DownBakEnded();
            }
            catch (ThreadAbortException) { }
            catch (ThreadInterruptedException) { }
            catch (Exception ex)
            {
                // Other errors are logged, and DownBakEnded is then not called.
                Common.SaveLog(Name + "->DownAndBak", "示例导航", "下载备份出错", ex);
            }
        }

        /// <summary>
        /// 备份导航卡、导航参数和地址簿轨迹
        /// </summary>
        private void Backup()
        {
            string filedown = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            string bak = OBDAREXMethod.getDirPath(filedown) + "UpdateBak\\" + device.id + "\\";
            string program = OBDAREXMethod.getDirPath(device.Path.Programpath);
            // The card is the folder that holds the program folder (the drive root of a card).
            string card = OBDAREXMethod.getDirPath(Path.GetDirectoryName(program.TrimEnd('\\', '/')));
            Show(" 正在【备份导航】...", 0);
            // This device's previous backup is deleted first, so files from an earlier run never
            // mix in.
            OBDAREXMethod.DeleteFolder(bak);
            OBDAREXMethod.CreateDir(bak + "NaviParas\\");
            foreach (string file in new[] { Common.pcNaviParamsFile, Common.NaviSubFile, Common.NaviSysInfoFile, Common.NaviConfigFile, Common.SupCfgFile })
                OBDAREXMethod.CopyFileTo(program + file, bak + "NaviParas\\" + file);
            // Measured before copying so ItemCopied can report a share of it; the address-book
            // copy below also adds to copiedSize, and Show's clamp keeps the result at 100 or
            // below.
            totalFileSize = OBDAREXMethod.GetDirectoryLength(card);
            copiedSize = 0;
            bakCopyFile.Overwrite = true;
            bakCopyFile.CopyFiles(card, bak + "Card\\");
            if (!string.IsNullOrEmpty(device.Path.AddressBookPath) && Directory.Exists(device.Path.AddressBookPath))
                bakCopyFile.CopyFiles(device.Path.AddressBookPath, bak + "AddrHisTrak\\");
            Show(" 【备份导航】完成", 100);
        }

        private void bakCopyFile_ItemCopied(object sender, ItemCopiedEventArgs e)
        {
            copiedSize += e.CurrentCopyFileSize;
            // A card of zero length shows 0 instead of dividing by zero; 50 MB copied of 200 MB
            // shows 25.
            Show(" 正在【备份导航】...", totalFileSize == 0 ? 0 : copiedSize * 100.0 / totalFileSize);
        }
    }
}
