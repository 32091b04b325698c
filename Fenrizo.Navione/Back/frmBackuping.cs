/*
 * Shows progress for a long file job. Once shown, the dialog runs Work on a background thread and
 * then closes itself by setting DialogResult on the UI thread: OK when Work returns true, Abort
 * otherwise. The base Work copies the source path to the target path and tracks failure through
 * the copy error and completion events. frmDeleteing replaces Work with deleting one folder and
 * shows a marquee bar.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;

namespace Fenrizo.Navione.Back
{
    /// <summary>
    /// 备份/还原进度：复制sourcePath到aimPath，完成返回OK，出错或取消返回Abort
    /// </summary>
    public class frmBackuping : Form
    {
        protected Label lblMsg = new Label();
        protected ProgressBar pbar = new ProgressBar();
        private string _Source;
        private string _Aim;
        /// <summary>
        /// Set by an error or a cancelled completion and never reset, so each dialog runs its job
        /// once.
        /// </summary>
        private bool _Failed = false;

        public frmBackuping(string title, string msg, string sourcePath, string aimPath)
        {
            this.Text = title;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ControlBox = false;
            this.ClientSize = new Size(420, 90);
            lblMsg.Text = msg;
            lblMsg.SetBounds(10, 10, 400, 36);
            pbar.SetBounds(10, 52, 400, 20);
            this.Controls.Add(lblMsg);
            this.Controls.Add(pbar);
            _Source = sourcePath;
            _Aim = aimPath;
            this.Shown += delegate
            {
                // Starting from Shown makes the dialog visible before work begins; the result is
                // posted back because setting DialogResult closes the modal form from the UI
                // thread.
                Thread th = new Thread(delegate() { bool ok = Work(); this.BeginInvoke(new MethodInvoker(delegate() { this.DialogResult = ok ? DialogResult.OK : DialogResult.Abort; })); });
                th.IsBackground = true;
                th.Start();
            };
        }

        protected virtual bool Work()
        {
            WindowFileCopy fw = new WindowFileCopy();
            fw.isThread = false;
            fw.ItemCopied += delegate(object sender, ItemCopiedEventArgs e)
            {
                // A zero total is skipped; 45 of 200 gives 22, and anything above 100 is clamped.
                if (e.TotlalFileSize > 0)
                    pbar.Value = (int)Math.Min(100, e.CopyFizeSize * 100 / e.TotlalFileSize);
            };
            fw.CopyError += delegate(object sender, CopyErrorEventArgs e) { _Failed = true; lblMsg.Text = e.Message; };
            // OR keeps an earlier error even if completion reports no cancel.
            fw.CopyComplete += delegate(object sender, CopyCompleteEventArgs e) { _Failed |= e.Cancelled; };
            fw.CopyFiles(_Source, _Aim);
            return !_Failed;
        }
    }

    /// <summary>
    /// 删除进度：删除path文件夹
    /// </summary>
    public class frmDeleteing : frmBackuping
    {
        private string _Path;

        public frmDeleteing(string title, string caption, string path)
            : base(title, caption, path, null)
        {
            _Path = path;
            // Marquee because the delete reports no progress.
            pbar.Style = ProgressBarStyle.Marquee;
        }

        protected override bool Work()
        {
            FileDelete del = new FileDelete();
            del.isThread = false;
            // The delete result alone decides between OK and Abort.
            return del.Delete(_Path);
        }
    }
}
