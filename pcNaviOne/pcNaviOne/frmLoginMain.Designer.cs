namespace pcNaviOne
{
    partial class frmLoginMain
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region UI代码

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.labT2 = new System.Windows.Forms.Label();
            this.labT1 = new System.Windows.Forms.Label();
            this.lblTime = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labT3 = new System.Windows.Forms.Label();
            this.labT4 = new System.Windows.Forms.Label();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timerImageViewer = new System.Windows.Forms.Timer(this.components);
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            this.SuspendLayout();
            // 
            // panelMain
            // 
            this.panelMain.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelMain.Location = new System.Drawing.Point(349, -2);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(425, 398);
            this.panelMain.TabIndex = 1;
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.panelLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelLeft.Controls.Add(this.labT2);
            this.panelLeft.Controls.Add(this.labT1);
            this.panelLeft.Controls.Add(this.lblTime);
            this.panelLeft.Controls.Add(this.label4);
            this.panelLeft.Controls.Add(this.label2);
            this.panelLeft.Controls.Add(this.label1);
            this.panelLeft.Controls.Add(this.labT3);
            this.panelLeft.Controls.Add(this.labT4);
            this.panelLeft.Controls.Add(this.pictureBox3);
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(395, 395);
            this.panelLeft.TabIndex = 2;
            // 
            // labT2
            // 
            this.labT2.BackColor = System.Drawing.Color.Gray;
            this.labT2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labT2.ForeColor = System.Drawing.Color.White;
            this.labT2.Location = new System.Drawing.Point(289, 268);
            this.labT2.Name = "labT2";
            this.labT2.Size = new System.Drawing.Size(20, 15);
            this.labT2.TabIndex = 15;
            this.labT2.Text = "2";
            this.labT2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labT2.MouseLeave += new System.EventHandler(this.labT2_MouseLeave);
            this.labT2.Click += new System.EventHandler(this.labT2_Click);
            this.labT2.MouseEnter += new System.EventHandler(this.labT2_MouseEnter);
            // 
            // labT1
            // 
            this.labT1.BackColor = System.Drawing.Color.Green;
            this.labT1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labT1.ForeColor = System.Drawing.Color.White;
            this.labT1.Location = new System.Drawing.Point(263, 268);
            this.labT1.Name = "labT1";
            this.labT1.Size = new System.Drawing.Size(20, 15);
            this.labT1.TabIndex = 14;
            this.labT1.Text = "1";
            this.labT1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labT1.MouseLeave += new System.EventHandler(this.labT1_MouseLeave);
            this.labT1.Click += new System.EventHandler(this.labT1_Click);
            this.labT1.MouseEnter += new System.EventHandler(this.labT1_MouseEnter);
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.ForeColor = System.Drawing.Color.FromArgb(204, 102, 0);
            this.lblTime.Location = new System.Drawing.Point(373, 322);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(11, 12);
            this.lblTime.TabIndex = 13;
            this.lblTime.Text = " ";
            this.lblTime.Visible = false;
            // 
            // label4
            // 
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("宋体", 9F);
            this.label4.ForeColor = System.Drawing.Color.Gray;
            this.label4.Location = new System.Drawing.Point(12, 361);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(307, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = ".升级过程需进行在线支付";
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("宋体", 9F);
            this.label2.ForeColor = System.Drawing.Color.Gray;
            this.label2.Location = new System.Drawing.Point(12, 341);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(280, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = ".您还可以注册一个帐号，并以此登录";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F);
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Location = new System.Drawing.Point(12, 321);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(307, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = ".您可以使用示例导航网站帐号直接登录";
            // 
            // labT3
            // 
            this.labT3.BackColor = System.Drawing.Color.Gray;
            this.labT3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labT3.ForeColor = System.Drawing.Color.White;
            this.labT3.Location = new System.Drawing.Point(315, 268);
            this.labT3.Name = "labT3";
            this.labT3.Size = new System.Drawing.Size(20, 15);
            this.labT3.TabIndex = 16;
            this.labT3.Text = "3";
            this.labT3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labT3.MouseLeave += new System.EventHandler(this.labT3_MouseLeave);
            this.labT3.Click += new System.EventHandler(this.labT3_Click);
            this.labT3.MouseEnter += new System.EventHandler(this.labT3_MouseEnter);
            // 
            // labT4
            // 
            this.labT4.BackColor = System.Drawing.Color.Gray;
            this.labT4.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labT4.ForeColor = System.Drawing.Color.White;
            this.labT4.Location = new System.Drawing.Point(341, 268);
            this.labT4.Name = "labT4";
            this.labT4.Size = new System.Drawing.Size(20, 15);
            this.labT4.TabIndex = 17;
            this.labT4.Text = "4";
            this.labT4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labT4.MouseLeave += new System.EventHandler(this.labT4_MouseLeave);
            this.labT4.Click += new System.EventHandler(this.labT4_Click);
            this.labT4.MouseEnter += new System.EventHandler(this.labT4_MouseEnter);
            // 
            // pictureBox3
            // 
            this.pictureBox3.BackColor = System.Drawing.Color.FromArgb(243, 243, 243);
            this.pictureBox3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox3.Location = new System.Drawing.Point(15, 32);
            this.pictureBox3.Margin = new System.Windows.Forms.Padding(0);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(360, 260);
            this.pictureBox3.TabIndex = 12;
            this.pictureBox3.TabStop = false;
            this.pictureBox3.Click += new System.EventHandler(this.pictureBox3_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // timerImageViewer
            // 
            this.timerImageViewer.Interval = 4000;
            this.timerImageViewer.Tick += new System.EventHandler(this.timerImageViewer_Tick);
            // 
            // frmLoginMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(767, 395);
            this.Controls.Add(this.panelLeft);
            this.Controls.Add(this.panelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmLoginMain";
            this.Text = "frmLoginMain";
            this.Load += new System.EventHandler(this.frmLoginMain_Load);
            this.panelLeft.ResumeLayout(false);
            this.panelLeft.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel panelMain;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Label lblTime;
        private System.Windows.Forms.Timer timerImageViewer;
        private System.Windows.Forms.Label labT1;
        private System.Windows.Forms.Label labT4;
        private System.Windows.Forms.Label labT3;
        private System.Windows.Forms.Label labT2;
    }
}
