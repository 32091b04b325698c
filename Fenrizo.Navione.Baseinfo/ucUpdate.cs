/*
 * Shows one update package as a row. Each RefreshData overload turns download, unzip or copy event
 * data into a state text and a percentage, and SetupOver shows completion at 100. Every update
 * goes through Show, which moves the call to the UI thread and clamps the percent to 0..100.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 一个更新包的进度行：标题、当前步骤及进度条
    /// </summary>
    public class ucUpdate : UserControl
    {
        private readonly Label lblTitle = new Label();
        private readonly Label lblState = new Label();
        private readonly ProgressBar progress = new ProgressBar();

        public ucUpdate()
        {
            Name = "ucUpdate";
            Height = 74;
            lblTitle.SetBounds(10, 8, 200, 18);
            lblState.SetBounds(220, 8, 200, 18);
            progress.SetBounds(10, 34, 410, 18);
            Controls.AddRange(new Control[] { lblTitle, lblState, progress });
        }

        /// <summary>
        /// 对应安装任务的关键字
        /// </summary>
        public string key { get; set; }

        public string title
        {
            get { return lblTitle.Text; }
            set { lblTitle.Text = value; }
        }

        /// <summary>
        /// Callers may be on worker threads; the call is reposted to the UI thread and the value is
        /// clamped because ProgressBar.Value throws outside 0..100.
        /// </summary>
        private void Show(string state, double percent)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string, double>(Show), state, percent);
                return;
            }
            lblState.Text = state;
            progress.Value = (int)Math.Max(0, Math.Min(100, percent));
        }

        public void RefreshData(SetupDownItemEventArgs item)
        {
            // Rate is divided by 1024 and printed without decimals, so 153600 shows 150KB/s.
            Show("下载中 " + (item.Rate / 1024).ToString("0") + "KB/s", item.Progress);
        }

        public void RefreshData(SetupCompressItemEventArgs item)
        {
            Show("解压中", item.PercentDone);
        }

        public void RefreshData(ItemCopiedEventArgs item)
        {
            // A zero total gives 0 instead of dividing by zero; 30 of 120 gives 25.
            Show("拷贝中", item.TotlalFileSize > 0 ? item.CurrentCopyFileSize * 100.0 / item.TotlalFileSize : 0);
        }

        public void SetupOver()
        {
            Show("更新完成", 100);
        }
    }
}
