/*
 * Lists Common.Devices in a details view (name, SN, version) and moves the form to the
 * bottom-right of the screen's working area on load. The ignore link and the close picture return
 * Cancel; the register link calls Common.AddDevice and returns OK when fewer than five devices
 * exist. Each of these actions first records a stat event for the logged-in user.
 */
using System;
using System.Windows.Forms;

using GarsaVex.NetWork;
using GarsaVex.Control;

namespace pcNaviOne
{
    public partial class frmSelDevice : NaviForm
    {
        public frmSelDevice()
        {
            InitializeComponent();
        }

        string m_Driver = "";

        public string Driver
        {
            get { return m_Driver; }
            set
            {
                m_Driver = value;
            }
        }

        public event EventSelectDevice OnSelectDevice;

        /// <summary>
        /// Runs at load and turns off the maximize and minimize boxes, overriding the true values
        /// set by the designer.
        /// </summary>
        private void Inits()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        /// <summary>
        /// Clearing first means reloading does not duplicate rows; a null Devices gives an empty
        /// list. The position step means a working area 1920 wide and a form 390 wide give Left =
        /// 1530.
        /// </summary>
        private void LoadData()
        {
            lvData.Items.Clear();
            if(Common.Devices != null)
            {
                foreach(DeviceInfo tmpDevice in Common.Devices)
                {
                    ListViewItem tmpItem = lvData.Items.Add(tmpDevice.name, 0);
                    tmpItem.StateImageIndex = 0;
                    tmpItem.SubItems.Add(tmpDevice.SN);
                    tmpItem.SubItems.Add(tmpDevice.version);
                }

            }
            this.Left = SystemInformation.WorkingArea.Width - this.Width;
            this.Top = SystemInformation.WorkingArea.Height - this.Height;
        }
        private void frmSelDevice_Load(object sender, EventArgs e)
        {
            Inits();

            LoadData();
        }

        private void llCancel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Common.stat(Common.loginuser.id.ToString(), "", "选择设备窗体", "忽略");
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        private void llAddDevice_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Common.stat(Common.loginuser.id.ToString(), "", "选择设备窗体", "未登记，现在登记");
            // A null list or a count below five allows adding, e.g. Count 4 calls AddDevice(0) and
            // closes with OK; at five or more a limit message is shown and the form stays open.
            if (Common.Devices == null || Common.Devices.Count < 5)
            {
                Common.AddDevice(0);
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                OBDAREXMessageBox.Show("设备添加已达到上限。", "凯立德提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void lvData_DoubleClick(object sender, EventArgs e)
        {
            if(lvData.SelectedItems.Count > 0)
            {

            }
        }

        private void picClose_Click(object sender, EventArgs e)
        {
            Common.stat(Common.loginuser.id.ToString(), "", "选择设备窗体", "关闭");
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The three handlers swap the close image between its normal, hover and pressed states.
        /// </summary>
        private void picClose_MouseDown(object sender, MouseEventArgs e)
        {
            this.picClose.Image = Resource1.C_ico3;
        }

        private void picClose_MouseEnter(object sender, EventArgs e)
        {
            this.picClose.Image = Resource1.C_ico2;
        }

        private void picClose_MouseLeave(object sender, EventArgs e)
        {
            this.picClose.Image = Resource1.C_ico;
        }

        private void lblSel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            
        }

        private void lvData_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }
    }
}
