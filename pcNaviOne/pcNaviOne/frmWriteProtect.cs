/*
 * Shows a fixed-size message dialog, built on NaviForm, with a text label, an icon, a picture and
 * two clickable controls that both close it. InitializeComponent builds every control and wires
 * the handlers, and Load then turns off the maximize and minimize boxes that it had turned on.
 * Both closing controls swap their images from Resource1 on mouse enter, press and leave.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using GarsaVex.NetWork;

namespace pcNaviOne
{
    public class frmWriteProtect : GarsaVex.Control.NaviForm
    {
        private DeviceInfo m_inDevice;
        private Label lblMsg;
        private Button btnLogin;
        private System.Windows.Forms.Timer Msgtimer;
        private PictureBox picIco;
        private PictureBox btnExit;
        private Label label1;
        private PictureBox pictureBox1;
        private IContainer components = null;

        public frmWriteProtect()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Passing true disables the one-second Msgtimer, which InitializeComponent starts enabled.
        /// </summary>
        public frmWriteProtect(bool hiddenAutoClose)
        {
            InitializeComponent();
            if (hiddenAutoClose)
                Msgtimer.Enabled = false;
        }

        public DeviceInfo inDevice
        {
            get { return m_inDevice; }
            set { m_inDevice = value; }
        }

        /// <summary>
        /// Overwrites the title and label text set in InitializeComponent, so call it after
        /// construction. The label is 258 by 13 pixels, so text needing more than one line does not
        /// fit.
        /// </summary>
        public void ShowMsg(string title, string msg)
        {

            this.Text = title;
            lblMsg.Text = msg;
        }

        private int m_Times = 3;

        private void Inits()
        {
            this.MaximizeBox = false;
            this.MinimizeBox = false;
        }

        private void LoadData()
        {
            // Puts the form's bottom-right corner at the working area's width and height. For
            // example, a 1024-pixel-wide working area and a 338-pixel-wide form give Left = 686.
            this.Left = SystemInformation.WorkingArea.Width - this.Width;
            this.Top = SystemInformation.WorkingArea.Height - this.Height;
        }

        private void frmWriteProtect_Load(object sender, EventArgs e)
        {
            // Load runs after InitializeComponent, so these false values replace the true ones set
            // there.
            Inits();
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void Msgtimer_Tick(object sender, EventArgs e)
        {
        }

        private void btnLogin_MouseEnter(object sender, EventArgs e)
        {
            btnLogin.BackgroundImage = Resource1.login_06;
        }

        private void btnLogin_MouseDown(object sender, MouseEventArgs e)
        {
            btnLogin.BackgroundImage = Resource1.login_08;
        }

        private void btnLogin_MouseLeave(object sender, EventArgs e)
        {
            btnLogin.BackgroundImage = Resource1.login_03;
        }

        private void btnExit_MouseDown(object sender, MouseEventArgs e)
        {
            btnExit.Image = Resource1.cr03;
        }

        private void btnExit_MouseEnter(object sender, EventArgs e)
        {
            btnExit.Image = Resource1.cr02;
        }

        private void btnExit_MouseLeave(object sender, EventArgs e)
        {
            btnExit.Image = Resource1.cr01;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns Msgtimer, so disposing it also frees the timer.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each SetChildIndex call below moves a control to the front, so label1, set last, ends up
        /// topmost and lblMsg lowest.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.lblMsg = new Label();
            this.btnLogin = new Button();
            this.Msgtimer = new System.Windows.Forms.Timer(this.components);
            this.picIco = new PictureBox();
            this.btnExit = new PictureBox();
            this.label1 = new Label();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.picIco)).BeginInit();
            ((ISupportInitialize)(this.btnExit)).BeginInit();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.BackColor = Color.FromArgb(236, 234, 238);
            this.lblMsg.Font = new Font("宋体", 9F);
            this.lblMsg.Location = new Point(71, 48);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(258, 13);
            this.lblMsg.TabIndex = 61;
            this.lblMsg.Text = "存储卡被写保护，请按照箭头所示方向将写保";
            // 
            // btnLogin
            // 
            this.btnLogin.BackgroundImage = Resource1.login_03;
            this.btnLogin.BackgroundImageLayout = ImageLayout.None;
            this.btnLogin.Cursor = Cursors.Hand;
            this.btnLogin.FlatAppearance.BorderColor = Color.FromArgb(42, 108, 47);
            this.btnLogin.FlatAppearance.BorderSize = 0;
            this.btnLogin.FlatStyle = FlatStyle.Flat;
            this.btnLogin.Font = new Font("宋体", 9F, FontStyle.Bold, GraphicsUnit.Point, 134);
            this.btnLogin.ForeColor = Color.FromArgb(42, 108, 47);
            this.btnLogin.Location = new Point(236, 188);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(70, 25);
            this.btnLogin.TabIndex = 62;
            this.btnLogin.TabStop = false;
            this.btnLogin.Text = "关 闭(&C)";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.MouseLeave += new EventHandler(this.btnLogin_MouseLeave);
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.btnLogin.MouseDown += new MouseEventHandler(this.btnLogin_MouseDown);
            this.btnLogin.MouseEnter += new EventHandler(this.btnLogin_MouseEnter);
            // 
            // Msgtimer
            // 
            this.Msgtimer.Enabled = true;
            this.Msgtimer.Interval = 1000;
            this.Msgtimer.Tick += new EventHandler(this.Msgtimer_Tick);
            // 
            // picIco
            // 
            this.picIco.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.picIco.BackColor = Color.FromArgb(236, 234, 238);
            this.picIco.BackgroundImage = Resource1.ico_info;
            this.picIco.Location = new Point(12, 41);
            this.picIco.Name = "picIco";
            this.picIco.Size = new Size(28, 28);
            this.picIco.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picIco.TabIndex = 63;
            this.picIco.TabStop = false;
            // 
            // btnExit
            // 
            this.btnExit.BackColor = Color.Transparent;
            this.btnExit.Cursor = Cursors.Hand;
            this.btnExit.Image = Resource1.cr01;
            this.btnExit.Location = new Point(283, 0);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(42, 24);
            this.btnExit.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnExit.TabIndex = 65;
            this.btnExit.TabStop = false;
            this.btnExit.MouseLeave += new EventHandler(this.btnExit_MouseLeave);
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            this.btnExit.MouseDown += new MouseEventHandler(this.btnExit_MouseDown);
            this.btnExit.MouseEnter += new EventHandler(this.btnExit_MouseEnter);
            // 
            // label1
            // 
            this.label1.BackColor = Color.FromArgb(236, 234, 238);
            this.label1.Font = new Font("宋体", 9F);
            this.label1.Location = new Point(49, 69);
            this.label1.Name = "label1";
            this.label1.Size = new Size(102, 18);
            this.label1.TabIndex = 66;
            this.label1.Text = "护钮拨到另一侧。";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.pictureBox1.BackColor = Color.FromArgb(236, 234, 238);
            this.pictureBox1.BackgroundImage = Resource1.sd_unlock;
            this.pictureBox1.Location = new Point(140, 64);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(170, 107);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 67;
            this.pictureBox1.TabStop = false;
            // 
            // frmWriteProtect
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(338, 225);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.picIco);
            this.Controls.Add(this.btnLogin);
            this.Controls.Add(this.lblMsg);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "frmWriteProtect";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "显示消息";
            this.Load += new EventHandler(this.frmWriteProtect_Load);
            this.Controls.SetChildIndex(this.lblMsg, 0);
            this.Controls.SetChildIndex(this.btnLogin, 0);
            this.Controls.SetChildIndex(this.picIco, 0);
            this.Controls.SetChildIndex(this.btnExit, 0);
            this.Controls.SetChildIndex(this.pictureBox1, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            ((ISupportInitialize)(this.picIco)).EndInit();
            ((ISupportInitialize)(this.btnExit)).EndInit();
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
