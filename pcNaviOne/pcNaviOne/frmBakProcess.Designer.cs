namespace pcNaviOne
{
    partial class frmBakProcess
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.progressBarSetup = new System.Windows.Forms.ProgressBar();
            this.lblTitle = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.lblPcnt = new System.Windows.Forms.Label();
            this.continueBtn = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // progressBarSetup
            // 
            this.progressBarSetup.Location = new System.Drawing.Point(17, 82);
            this.progressBarSetup.Name = "progressBarSetup";
            this.progressBarSetup.Size = new System.Drawing.Size(264, 12);
            this.progressBarSetup.TabIndex = 16;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(16, 53);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(95, 12);
            this.lblTitle.TabIndex = 26;
            this.lblTitle.Text = "正在【还原】...";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.label1.Location = new System.Drawing.Point(51, 115);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(197, 12);
            this.label1.TabIndex = 27;
            this.label1.Text = "注意：还原期间请不要断开设备连接";
            // 
            // lblPcnt
            // 
            this.lblPcnt.AutoSize = true;
            this.lblPcnt.BackColor = System.Drawing.Color.FromArgb(200, 234, 204);
            this.lblPcnt.Location = new System.Drawing.Point(179, 66);
            this.lblPcnt.Name = "lblPcnt";
            this.lblPcnt.Size = new System.Drawing.Size(0, 12);
            this.lblPcnt.TabIndex = 25;
            this.lblPcnt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblPcnt.Visible = false;
            // 
            // continueBtn
            // 
            this.continueBtn.BackColor = System.Drawing.Color.Transparent;
            this.continueBtn.BackgroundImage = Resource1.clupdate_01;
            this.continueBtn.Cursor = System.Windows.Forms.Cursors.Hand;
            this.continueBtn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.continueBtn.FlatAppearance.BorderSize = 0;
            this.continueBtn.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.continueBtn.Font = new System.Drawing.Font("宋体", 10F);
            this.continueBtn.ForeColor = System.Drawing.Color.Green;
            this.continueBtn.Location = new System.Drawing.Point(133, 152);
            this.continueBtn.Name = "continueBtn";
            this.continueBtn.Size = new System.Drawing.Size(148, 22);
            this.continueBtn.TabIndex = 29;
            this.continueBtn.TabStop = false;
            this.continueBtn.Text = "取消还原，继续升级";
            this.continueBtn.UseVisualStyleBackColor = false;
            this.continueBtn.MouseLeave += new System.EventHandler(this.continueBtn_MouseLeave);
            this.continueBtn.Click += new System.EventHandler(this.continueBtn_Click);
            this.continueBtn.MouseDown += new System.Windows.Forms.MouseEventHandler(this.continueBtn_MouseDown);
            this.continueBtn.MouseEnter += new System.EventHandler(this.continueBtn_MouseEnter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = Resource1.icon_info;
            this.pictureBox1.Location = new System.Drawing.Point(18, 111);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(21, 21);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 30;
            this.pictureBox1.TabStop = false;
            // 
            // timer1
            // 
            this.timer1.Interval = 50;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmBakProcess
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(200, 234, 204);
            this.BackgroundImage = Resource1.cancel_Update_bg;
            this.ClientSize = new System.Drawing.Size(298, 186);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.continueBtn);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblPcnt);
            this.Controls.Add(this.progressBarSetup);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmBakProcess";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmBakProcess";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ProgressBar progressBarSetup;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblPcnt;
        private System.Windows.Forms.Button continueBtn;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Timer timer1;
    }
}
