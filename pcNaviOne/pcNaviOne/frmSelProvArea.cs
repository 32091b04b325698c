/*
 * A fixed dialog that lists the first field of each Common.ProvinceArea entry and shows the chosen
 * entry's third field below the list. On OK it stores that entry's second field in Common.AreaCode
 * and closes with DialogResult.OK. Cancel leaves Common.AreaCode unchanged.
 */
using System;
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 选择省份区域（2G卡装不下全国数据时按区域升级）：设置Common.AreaCode
    /// </summary>
    public class frmSelProvArea : Form
    {
        public frmSelProvArea()
        {
            Text = "选择升级区域";
            ClientSize = new System.Drawing.Size(360, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Label lblTip = new Label();
            lblTip.SetBounds(15, 12, 330, 36);
            lblTip.Text = "您的存储卡容量较小，请选择常用的省份，将升级该省份及邻省的地图数据：";
            ComboBox cboArea = new ComboBox();
            cboArea.SetBounds(15, 55, 330, 21);
            cboArea.DropDownStyle = ComboBoxStyle.DropDownList;
            Label lblArea = new Label();
            lblArea.SetBounds(15, 85, 330, 60);
            // Items follow the array's order, so SelectedIndex is also the entry's index in
            // Common.ProvinceArea, which both handlers rely on.
            foreach (string[] area in Common.ProvinceArea) cboArea.Items.Add(area[0]);
            cboArea.SelectedIndexChanged += (s, e) => lblArea.Text = "包含：" + Common.ProvinceArea[cboArea.SelectedIndex][2];
            // This is set after the handler is attached, so the description is filled before the
            // dialog shows; an empty Common.ProvinceArea makes this assignment throw.
            cboArea.SelectedIndex = 0;
            Button btnOk = new Button();
            btnOk.SetBounds(170, 160, 80, 25);
            btnOk.Text = "确 定";
            btnOk.Click += (s, e) =>
            {
                Common.AreaCode = Common.ProvinceArea[cboArea.SelectedIndex][1];
                DialogResult = DialogResult.OK;
                Close();
            };
            Button btnCancel = new Button();
            btnCancel.SetBounds(265, 160, 80, 25);
            btnCancel.Text = "取 消";
            btnCancel.DialogResult = DialogResult.Cancel;
            Controls.AddRange(new Control[] { lblTip, cboArea, lblArea, btnOk, btnCancel });
        }
    }
}
