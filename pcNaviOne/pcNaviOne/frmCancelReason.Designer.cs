namespace pcNaviOne
{
    partial class frmCancelReason
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCancelReason));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.chbox1 = new System.Windows.Forms.CheckBox();
            this.chbox2 = new System.Windows.Forms.CheckBox();
            this.chbox3 = new System.Windows.Forms.CheckBox();
            this.reason = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.configSubtim = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.num = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtqq = new System.Windows.Forms.TextBox();
            this.txtOther = new GarsaVex.Control.OBDAREXTextBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.llShop = new System.Windows.Forms.LinkLabel();
            this.label8 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Location = new System.Drawing.Point(43, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(197, 12);
            this.label2.TabIndex = 1;
            this.label2.Text = "·能告诉我们您取消升级的原因吗？";
            // 
            // label3
            // 
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.Location = new System.Drawing.Point(45, 146);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(379, 37);
            this.label3.TabIndex = 2;
            this.label3.Text = "·升级过程中遇到什么问题？请填写你的问题，并留下联系方式，我们来联系解决。(QQ/其他)";
            // 
            // chbox1
            // 
            this.chbox1.AutoSize = true;
            this.chbox1.BackColor = System.Drawing.Color.Transparent;
            this.chbox1.Location = new System.Drawing.Point(47, 117);
            this.chbox1.Name = "chbox1";
            this.chbox1.Size = new System.Drawing.Size(84, 16);
            this.chbox1.TabIndex = 3;
            this.chbox1.Text = "价格太贵了";
            this.chbox1.UseVisualStyleBackColor = false;
            this.chbox1.CheckStateChanged += new System.EventHandler(this.chbox1_CheckStateChanged);
            this.chbox1.CheckedChanged += new System.EventHandler(this.chbox1_CheckedChanged);
            // 
            // chbox2
            // 
            this.chbox2.AutoSize = true;
            this.chbox2.BackColor = System.Drawing.Color.Transparent;
            this.chbox2.Location = new System.Drawing.Point(155, 117);
            this.chbox2.Name = "chbox2";
            this.chbox2.Size = new System.Drawing.Size(108, 16);
            this.chbox2.TabIndex = 4;
            this.chbox2.Text = "下载时间太长了";
            this.chbox2.UseVisualStyleBackColor = false;
            this.chbox2.CheckStateChanged += new System.EventHandler(this.chbox2_CheckStateChanged);
            this.chbox2.CheckedChanged += new System.EventHandler(this.chbox2_CheckedChanged);
            // 
            // chbox3
            // 
            this.chbox3.AutoSize = true;
            this.chbox3.BackColor = System.Drawing.Color.Transparent;
            this.chbox3.Location = new System.Drawing.Point(298, 117);
            this.chbox3.Name = "chbox3";
            this.chbox3.Size = new System.Drawing.Size(120, 16);
            this.chbox3.TabIndex = 5;
            this.chbox3.Text = "操作过程太复杂了";
            this.chbox3.UseVisualStyleBackColor = false;
            this.chbox3.CheckStateChanged += new System.EventHandler(this.chbox3_CheckStateChanged);
            this.chbox3.CheckedChanged += new System.EventHandler(this.chbox3_CheckedChanged);
            // 
            // reason
            // 
            this.reason.Location = new System.Drawing.Point(47, 181);
            this.reason.MaxLength = 50;
            this.reason.Multiline = true;
            this.reason.Name = "reason";
            this.reason.Size = new System.Drawing.Size(356, 49);
            this.reason.TabIndex = 6;
            this.reason.TextChanged += new System.EventHandler(this.reason_TextChanged);
            this.reason.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.reason_KeyPress);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(64, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 8;
            this.label1.Text = " ";
            // 
            // configSubtim
            // 
            this.configSubtim.BackColor = System.Drawing.Color.Transparent;
            this.configSubtim.BackgroundImage = global::pcNaviOne.Resource1.btnBg70x25_04;
            this.configSubtim.Cursor = System.Windows.Forms.Cursors.Hand;
            this.configSubtim.Enabled = false;
            this.configSubtim.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.configSubtim.FlatAppearance.BorderSize = 0;
            this.configSubtim.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.configSubtim.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.configSubtim.ForeColor = System.Drawing.Color.FromArgb(163, 163, 163);
            this.configSubtim.Location = new System.Drawing.Point(251, 345);
            this.configSubtim.Name = "configSubtim";
            this.configSubtim.Size = new System.Drawing.Size(70, 25);
            this.configSubtim.TabIndex = 13;
            this.configSubtim.Text = "确定";
            this.configSubtim.UseVisualStyleBackColor = false;
            this.configSubtim.MouseLeave += new System.EventHandler(this.configSubtim_MouseLeave);
            this.configSubtim.Click += new System.EventHandler(this.configSubtim_Click);
            this.configSubtim.MouseDown += new System.Windows.Forms.MouseEventHandler(this.configSubtim_MouseDown);
            this.configSubtim.MouseEnter += new System.EventHandler(this.configSubtim_MouseEnter);
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.BackgroundImage = global::pcNaviOne.Resource1.login_03;
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.ForeColor = System.Drawing.Color.Green;
            this.button1.Location = new System.Drawing.Point(330, 345);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(70, 25);
            this.button1.TabIndex = 14;
            this.button1.Text = "取消";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.MouseLeave += new System.EventHandler(this.button1_MouseLeave);
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button1_MouseDown);
            this.button1.MouseEnter += new System.EventHandler(this.button1_MouseEnter);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.BackgroundImage = global::pcNaviOne.Resource1.BTN_206;
            this.pictureBox1.Location = new System.Drawing.Point(11, 34);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(42, 42);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pictureBox1.TabIndex = 7;
            this.pictureBox1.TabStop = false;
            // 
            // num
            // 
            this.num.AutoSize = true;
            this.num.BackColor = System.Drawing.Color.Transparent;
            this.num.Location = new System.Drawing.Point(404, 218);
            this.num.Name = "num";
            this.num.Size = new System.Drawing.Size(17, 12);
            this.num.TabIndex = 15;
            this.num.Text = "50";
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Image = global::pcNaviOne.Resource1.cr01;
            this.btnExit.Location = new System.Drawing.Point(379, 1);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(42, 24);
            this.btnExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnExit.TabIndex = 51;
            this.btnExit.TabStop = false;
            this.btnExit.MouseLeave += new System.EventHandler(this.btnExit_MouseLeave);
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.btnExit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnExit_MouseDown);
            this.btnExit.MouseEnter += new System.EventHandler(this.btnExit_MouseEnter);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Location = new System.Drawing.Point(45, 242);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(23, 12);
            this.label4.TabIndex = 52;
            this.label4.Text = "QQ:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Location = new System.Drawing.Point(214, 242);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 12);
            this.label5.TabIndex = 53;
            this.label5.Text = "其他:";
            // 
            // txtqq
            // 
            this.txtqq.Location = new System.Drawing.Point(69, 239);
            this.txtqq.MaxLength = 12;
            this.txtqq.Name = "txtqq";
            this.txtqq.Size = new System.Drawing.Size(127, 21);
            this.txtqq.TabIndex = 54;
            // 
            // txtOther
            // 
            this.txtOther.BorderColor = System.Drawing.Color.FromArgb(127, 157, 185);
            this.txtOther.EmptyTextTip = "手机号/邮箱";
            this.txtOther.Location = new System.Drawing.Point(254, 239);
            this.txtOther.MaxLength = 30;
            this.txtOther.Name = "txtOther";
            this.txtOther.Size = new System.Drawing.Size(149, 21);
            this.txtOther.TabIndex = 55;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(234, 225, 227);
            this.panel1.Controls.Add(this.llShop);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.label7);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Location = new System.Drawing.Point(45, 268);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(359, 62);
            this.panel1.TabIndex = 57;
            // 
            // llShop
            // 
            this.llShop.AutoSize = true;
            this.llShop.ForeColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.llShop.LinkColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.llShop.Location = new System.Drawing.Point(181, 43);
            this.llShop.Name = "llShop";
            this.llShop.Size = new System.Drawing.Size(77, 12);
            this.llShop.TabIndex = 58;
            this.llShop.TabStop = true;
            this.llShop.Text = "快递换卡升级";
            this.llShop.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llShop_LinkClicked);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.ForeColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.label8.Location = new System.Drawing.Point(28, 44);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(239, 12);
            this.label8.TabIndex = 59;
            this.label8.Text = "推荐您使用超便捷升级方式：            ?";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.BackColor = System.Drawing.Color.Transparent;
            this.label7.ForeColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.label7.Location = new System.Drawing.Point(27, 25);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(161, 12);
            this.label7.TabIndex = 57;
            this.label7.Text = "下载速度慢?操作过程太复杂?";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Font = new System.Drawing.Font("SimSun", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label6.ForeColor = System.Drawing.Color.FromArgb(255, 96, 0);
            this.label6.Location = new System.Drawing.Point(3, 6);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(97, 14);
            this.label6.TabIndex = 0;
            this.label6.Text = "·温馨提示：";
            // 
            // frmCancelReason
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::pcNaviOne.Resource1.back_cr;
            this.ClientSize = new System.Drawing.Size(430, 380);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.txtOther);
            this.Controls.Add(this.txtqq);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.num);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.configSubtim);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.reason);
            this.Controls.Add(this.chbox3);
            this.Controls.Add(this.chbox2);
            this.Controls.Add(this.chbox1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmCancelReason";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "取消升级原因";
            this.Load += new System.EventHandler(this.frmCancelReason_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
