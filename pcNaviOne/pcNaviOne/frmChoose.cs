/*
 * Shows each drive in the supplied list as a check box, with its free space in whole gigabytes
 * beside it, and lets the user pick one. The pick is kept in the static frmMain.devPath, which
 * Inits clears and the check box handlers set to the drive's first two characters. The continue
 * button returns DialogResult.OK only once devPath is non-empty. The refresh button re-runs Inits
 * on the same list, so it updates the free-space figures but does not look for new drives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace pcNaviOne
{
	/// <summary>
	/// 存储卡选择窗口
	/// </summary>
	public partial class frmChoose : Form
    {
        /// <summary>
        /// 磁盘信息
        /// </summary>
        public List<DriveInfo> devlist =null;
        /// <summary>
        /// Leaves devlist null and does not call Inits, so the rows keep their designer text.
        /// </summary>
        public frmChoose()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Inits must run after InitializeComponent because it writes into the controls that call
        /// creates.
        /// </summary>
        public frmChoose(List<DriveInfo> list)
        {
            InitializeComponent();
            this.devlist = list;
            this.Inits(); 
        }
		/// <summary>
		/// 初始化
		/// </summary>
		public void Inits()
		{
            // UpgradeSize is read as gigabytes and may be fractional: "1.5" becomes 1.5 × 1024³ =
            // 1610612736 bytes.
            string spp = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "ContinueUpgrade", "UpgradeSize");
            long space = 0;
            try
            {
                // If the value is missing or does not parse, the exception is logged and space
                // stays 0.
                space = (long)(double.Parse(spp) * 1024 * 1024 * 1024);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
			// Clearing the shared selection makes any earlier pick void until the user ticks a box
			// again.
			frmMain.devPath = "";
            // Resetting every caption first keeps repeated calls from the refresh button from
            // stacking drive names and sizes onto old text.
            ckb1.Text = "盘";
            ckb2.Text = "盘";
            ckb3.Text = "盘";
            ckb4.Text = "盘";
            ckb5.Text = "盘";
            lab1.Text = "可用空间:";
            lab2.Text = "可用空间:";
            lab3.Text = "可用空间:";
            lab4.Text = "可用空间:";
            lab5.Text = "可用空间:";
            // Only counts from 2 to 5 fill the rows; any other count, or a null list, leaves the
            // reset captions as they are.
            if (devlist != null)
            {
               
                if (devlist.Count == 2)
                {
                    ckb1.Text = devlist[0].Name+ ckb1.Text;
                    // The division is whole-number, so the size is rounded down: 16,500,000,000
                    // free bytes shows as 15G.
                    lab1.Text =lab1.Text+ (devlist[0].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb2.Text = devlist[1].Name+ ckb2.Text;
                    lab2.Text = lab2.Text + (devlist[1].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";
                }
                // Rows 3 to 5 start hidden in the designer, so each larger count also has to make
                // its extra rows visible.
                if (devlist.Count == 3)
                {
                    ckb3.Visible = true;
                    lab3.Visible = true;
                    ckb1.Text = devlist[0].Name + ckb1.Text;
                    lab1.Text = lab1.Text + (devlist[0].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb2.Text = devlist[1].Name + ckb2.Text;
                    lab2.Text = lab2.Text + (devlist[1].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb3.Text = devlist[2].Name + ckb3.Text;
                    lab3.Text = lab3.Text + (devlist[2].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";
                }
                if (devlist.Count == 4)
                {
                    ckb3.Visible = true;
                    lab3.Visible = true;
                    ckb4.Visible = true;
                    lab4.Visible = true;
                    ckb1.Text = devlist[0].Name + ckb1.Text;
                    lab1.Text = lab1.Text + (devlist[0].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb2.Text = devlist[1].Name + ckb2.Text;
                    lab2.Text = lab2.Text + (devlist[1].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb3.Text = devlist[2].Name + ckb3.Text;
                    lab3.Text = lab3.Text + (devlist[2].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb4.Text = devlist[3].Name + ckb4.Text;
                    lab4.Text = lab4.Text + (devlist[3].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";
                }
                if (devlist.Count == 5)
                {
                    ckb3.Visible = true;
                    lab3.Visible = true;
                    ckb4.Visible = true;
                    lab4.Visible = true;
                    ckb5.Visible = true;
                    lab5.Visible = true;
                    ckb1.Text = devlist[0].Name + ckb1.Text;
                    lab1.Text = lab1.Text + (devlist[0].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb2.Text = devlist[1].Name + ckb2.Text;
                    lab2.Text = lab2.Text + (devlist[1].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb3.Text = devlist[2].Name + ckb3.Text;
                    lab3.Text = lab3.Text + (devlist[2].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb4.Text = devlist[3].Name + ckb4.Text;
                    lab4.Text = lab4.Text + (devlist[3].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";

                    ckb5.Text = devlist[4].Name + ckb5.Text;
                    lab5.Text = lab5.Text + (devlist[4].AvailableFreeSpace / (1024 * 1024 * 1024)) + "G";
                }


            }       
		}

        private void frmChoose_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Setting Checked from code does not raise Click, so the other boxes can be cleared here
        /// without calling their handlers. Together they act like a radio group.
        /// </summary>
        private void ckb1_Click(object sender, EventArgs e)
        {
            if (ckb1.Checked)
            {
                // A root such as "E:\" becomes "E:". Unticking the box leaves devPath as it was.
                frmMain.devPath = devlist[0].Name.Substring(0, 2);
                ckb2.Checked = false;
                ckb3.Checked = false;
                ckb4.Checked = false;
                ckb5.Checked = false;
            }

        }

        private void ckb2_Click(object sender, EventArgs e)
        {
            if (ckb2.Checked)
            {
                frmMain.devPath =devlist[1].Name.Substring(0, 2);
                ckb1.Checked = false;
                ckb3.Checked = false;
                ckb4.Checked = false;
                ckb5.Checked = false;
            }
        }

        private void ckb3_Click(object sender, EventArgs e)
        {
            if (ckb3.Checked)
            {
                frmMain.devPath =devlist[2].Name.Substring(0, 2);
                ckb1.Checked = false;
                ckb2.Checked = false;
                ckb4.Checked = false;
                ckb5.Checked = false;
            }
        }

        private void ckb4_Click(object sender, EventArgs e)
        {
            if (ckb4.Checked)
            {
                frmMain.devPath = devlist[3].Name.Substring(0, 2);
                ckb1.Checked = false;
                ckb3.Checked = false;
                ckb2.Checked = false;
                ckb5.Checked = false;
            }
        }

        private void ckb5_Click(object sender, EventArgs e)
        {
            if (ckb5.Checked)
            {
                frmMain.devPath = devlist[4].Name.Substring(0, 2);
                ckb1.Checked = false;
                ckb3.Checked = false;
                ckb4.Checked = false;
                ckb2.Checked = false;
            }
        }

        /// <summary>
        /// Without a selected drive the dialog stays open and shows a prompt instead.
        /// </summary>
        private void obdarexButton1_Click(object sender, EventArgs e)
        {
            if (frmMain.devPath != "")
            {
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                GarsaVex.Control.OBDAREXMessageBox.Show("请选择存储一张存储卡");
            }
        }

        /// <summary>
        /// Re-reads free space for the drives already held in devlist and clears the current
        /// selection.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            this.Inits();
        }
    }
}
