/*
 * A fixed-size dialog that asks whether closing should minimize to the tray or exit, and records
 * the choice in system.ini under Config. OK writes isclose and istip and returns DialogResult.Yes;
 * Cancel writes nothing and returns DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using GarsaVex.Control;

namespace pcNaviOne
{
    /// <summary>
    /// 关闭提示：最小化到托盘或退出程序，可选不再提示（写入system.ini的isclose、istip）
    /// </summary>
    public class frmExit : Form
    {
        private readonly RadioButton rbMin = new RadioButton();
        private readonly RadioButton rbExit = new RadioButton();
        private readonly CheckBox cbTip = new CheckBox();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();

        public frmExit()
        {
            Text = "关闭提示";
            ClientSize = new System.Drawing.Size(300, 150);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            rbMin.SetBounds(20, 15, 260, 20);
            rbMin.Text = "最小化到系统托盘，不退出程序";
            rbExit.SetBounds(20, 40, 260, 20);
            rbExit.Text = "退出导航助手";
            cbTip.SetBounds(20, 70, 260, 20);
            cbTip.Text = "不再提示";
            btnOk.SetBounds(110, 110, 80, 25);
            btnOk.Text = "确 定";
            btnCancel.SetBounds(200, 110, 80, 25);
            btnCancel.Text = "取 消";
            string ini = Application.StartupPath + "\\system.ini";
            // Only the exact string "true" preselects exit; a missing or any other value
            // preselects minimize.
            if (IniFile.IniReadValue(ini, "Config", "isclose") == "true") rbExit.Checked = true;
            else rbMin.Checked = true;
            btnOk.Click += (s, e) =>
            {
                IniFile.IniWriteValue(ini, "Config", "isclose", rbExit.Checked ? "true" : "false");
                // cbTip always starts unchecked whatever istip holds, so OK writes "false" unless
                // the user ticks it this time.
                IniFile.IniWriteValue(ini, "Config", "istip", cbTip.Checked ? "true" : "false");
                DialogResult = DialogResult.Yes;
                Close();
            };
            btnCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            Controls.AddRange(new Control[] { rbMin, rbExit, cbTip, btnOk, btnCancel });
        }
    }
}
