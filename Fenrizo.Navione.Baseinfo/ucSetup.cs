/*
 * Runs an upgrade and shows its progress. Setup copies the BT and ZIP tasks from SetupTasks into a
 * new SteupClass run. It then compares the summed BT file sizes with the free space in the first
 * BT task's folder, and on success wires the run's progress into the label and bar and re-raises
 * its status and error events with this control as sender. Init cancels any run, replaces the task
 * set and resets the display, and Status reads 空闲 whenever no run exists.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 升级进度栏：先下载SetupTasks中的BT任务，再解压ZIP任务，报告状态
    /// </summary>
    public class ucSetup : UserControl
    {
        private readonly Label lblTitle = new Label();
        private readonly ProgressBar progress = new ProgressBar();
        private readonly Button btnCancel = new Button();
        /// <summary>
        /// Current run; null until Setup and again after Init, which Status reports as 空闲.
        /// </summary>
        private SteupClass _steup;

        public ucSetup()
        {
            lblTitle.SetBounds(10, 6, 480, 16);
            progress.SetBounds(10, 26, 480, 16);
            btnCancel.SetBounds(500, 12, 80, 26);
            btnCancel.Text = "取消";
            btnCancel.Click += btnCancel_Click;
            Controls.AddRange(new Control[] { lblTitle, progress, btnCancel });
            SetupTasks = new SetupInfo();
        }

        public event SteupEventHandler SteupEvent;
        public event SteupErrorEventHandler SteupErrEvent;

        public string Title { get; set; } = "";
        public SetupInfo SetupTasks { get; set; }
        public enProject SetupProject { get; set; }

        public status Status
        {
            get { return _steup == null ? status.空闲 : _steup.Status; }
        }

        /// <summary>
        /// 清空上次的任务
        /// </summary>
        public void Init()
        {
            Cancel();
            SetupTasks = new SetupInfo();
            _steup = null;
            Show(Title, 0);
        }

        /// <summary>
        /// 开始升级；下载目录的空间不足或没有任务时返回false
        /// </summary>
        public bool Setup()
        {
            _steup = new SteupClass();
            foreach (setupTaskBT task in SetupTasks.btTask.Values) _steup.SetupTasks.BTTask.Tasks.Add(task.key, task);
            foreach (setupTaskZIP task in SetupTasks.ZipTask.Values) _steup.SetupTasks.ZipTask.Tasks.Add(task.key, task);
            // need is compared with free space converted to GB, so fileSize is taken in GB: tasks
            // of 1.5 and 2.0 give 3.5, and with 3 GB free the run stops with 空间不足 before any
            // handler is wired.
            double need = SetupTasks.btTask.Values.Cast<setupTaskBT>().Sum(t => t.fileSize);
            // Only the first BT task's directory is checked; with no BT tasks folder is null and
            // the space check is skipped.
            string folder = SetupTasks.btTask.Values.Cast<setupTaskBT>().Select(t => Path.GetDirectoryName(t.LocalFile)).FirstOrDefault();
            if (folder != null && need > CommonUtil.FileSizeConvert(DiskUtil.GetDiskFreeSpace(folder).FreeBytesAvailable, FileSizeUnit.Bytes, FileSizeUnit.GB))
            {
                if (SteupEvent != null) SteupEvent(this, new SetupEventArgs(status.空间不足));
                return false;
            }
            _steup.SetupProcessEvent += (s, e) => Show(Title + " 下载中", e.Progress);
            _steup.SetupCompressItemEvent += (s, e) => Show(Title + " 解压中", e.PercentDone);
            // Re-raised with this control as sender, so listeners never see the inner run.
            _steup.SteupEvent += (s, e) => { if (SteupEvent != null) SteupEvent(this, e); };
            _steup.SteupErrEvent += (s, e) => { if (SteupErrEvent != null) SteupErrEvent(this, e); };
            return _steup.Setup();
        }

        public void Cancel()
        {
            // A run that is idle is left alone, so Init before any Setup does nothing here.
            if (_steup != null && _steup.Status != status.空闲) _steup.SetupCancel();
        }

        /// <summary>
        /// 用户取消下载：停止任务并报告已终止
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Clicks outside 下载中 are ignored, so the button cannot stop unzipping.
            if (Status != status.下载中) return;
            Cancel();
            if (SteupEvent != null) SteupEvent(this, new SetupEventArgs(status.已终止));
        }

        private void Show(string text, double percent)
        {
            // Run events can arrive off the UI thread; BeginInvoke reposts the same call onto it
            // without waiting.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, double>(Show), text, percent);
                return;
            }
            lblTitle.Text = text;
            // ProgressBar.Value throws outside 0..100, so the percent is clamped: 104.2 shows 100
            // and -1 shows 0.
            progress.Value = (int)Math.Max(0, Math.Min(100, percent));
        }
    }
}
