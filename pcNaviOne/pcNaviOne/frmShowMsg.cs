/*
 * Three notice windows. frmShowMsg is a topmost tool window at the bottom right of the primary
 * screen's working area, and it closes 5 seconds after it is shown. frmShowMsgWL puts two lines
 * under a fixed title. frmShowMsgOk is not topmost, is centred on its parent and waits for OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 屏幕右下角的提示，5秒后自动关闭
    /// </summary>
    public class frmShowMsg : Form
    {
        protected readonly Label lblTitle = new Label();
        protected readonly Label lblMsg = new Label();
        protected readonly Timer timerClose = new Timer();

        public frmShowMsg()
        {
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            TopMost = true;
            StartPosition = FormStartPosition.Manual;
            ClientSize = new Size(260, 110);
            lblTitle.SetBounds(10, 10, 240, 20);
            lblTitle.Font = new Font(Font, FontStyle.Bold);
            lblMsg.SetBounds(10, 38, 240, 60);
            Controls.AddRange(new Control[] { lblTitle, lblMsg });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            // Width and Height are read after ClientSize is set and include the border, so the
            // whole window sits in the corner of the working area.
            Location = new Point(area.Right - Width, area.Bottom - Height);
            timerClose.Interval = 5000;
            timerClose.Tick += (s, e) => { timerClose.Stop(); Close(); };
            // Counting starts from Shown, not construction, so the notice stays the full 5
            // seconds. The timer is not in Controls, so it is disposed here.
            Shown += (s, e) => timerClose.Start();
            Disposed += (s, e) => timerClose.Dispose();
        }

        public void ShowMsg(string title, string msg)
        {
            Text = title;
            lblTitle.Text = title;
            lblMsg.Text = msg;
        }
    }

    /// <summary>
    /// 两行的右下角提示（升级未完成、免费期）
    /// </summary>
    public class frmShowMsgWL : frmShowMsg
    {
        public void ShowMsgWL(string line1, string line2)
        {
            ShowMsg("星途提示", line1 + "\r\n" + line2);
        }
    }

    /// <summary>
    /// 要点确定的提示
    /// </summary>
    public class frmShowMsgOk : frmShowMsg
    {
        public frmShowMsgOk()
        {
            TopMost = false;
            StartPosition = FormStartPosition.CenterParent;
            // int.MaxValue milliseconds is about 24.8 days, so in practice only OK closes the
            // window.
            timerClose.Interval = int.MaxValue;
            Button btnOk = new Button();
            btnOk.SetBounds(90, 80, 80, 25);
            btnOk.Text = "确 定";
            btnOk.DialogResult = DialogResult.OK;
            // Starting at y=38, a 38-pixel label ends at 76, which is above the button at y=80.
            lblMsg.Height = 38;
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }
    }
}
