namespace Fenrizo.Navione.Baseinfo
{
    partial class frmSet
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

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSet));
            this.dfurlselect = new System.Windows.Forms.FolderBrowserDialog();
            this.configSubtim = new System.Windows.Forms.Button();
            this.updatecatalog = new System.Windows.Forms.Button();
            this.urlname = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.openItemLogin = new System.Windows.Forms.CheckBox();
            this.openos = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.ischenkauto = new System.Windows.Forms.CheckBox();
            this.btnExit = new System.Windows.Forms.PictureBox();
            this.label4 = new System.Windows.Forms.Label();
            this.radbtnExit = new System.Windows.Forms.RadioButton();
            this.radbtnMin = new System.Windows.Forms.RadioButton();
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).BeginInit();
            this.SuspendLayout();
            // 
            // configSubtim
            // 
            this.configSubtim.BackColor = System.Drawing.Color.Transparent;
            this.configSubtim.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("configSubtim.BackgroundImage")));
            this.configSubtim.Cursor = System.Windows.Forms.Cursors.Hand;
            this.configSubtim.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(108)))), ((int)(((byte)(47)))));
            this.configSubtim.FlatAppearance.BorderSize = 0;
            this.configSubtim.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.configSubtim.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.configSubtim.ForeColor = System.Drawing.Color.Green;
            this.configSubtim.Location = new System.Drawing.Point(247, 277);
            this.configSubtim.Name = "configSubtim";
            this.configSubtim.Size = new System.Drawing.Size(70, 25);
            this.configSubtim.TabIndex = 12;
            this.configSubtim.Text = "确定";
            this.configSubtim.UseVisualStyleBackColor = false;
            this.configSubtim.Click += new System.EventHandler(this.configSubtim_Click_1);
            this.configSubtim.MouseDown += new System.Windows.Forms.MouseEventHandler(this.configSubtim_MouseDown);
            this.configSubtim.MouseEnter += new System.EventHandler(this.configSubtim_MouseEnter);
            this.configSubtim.MouseLeave += new System.EventHandler(this.configSubtim_MouseLeave);
            // 
            // updatecatalog
            // 
            this.updatecatalog.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("updatecatalog.BackgroundImage")));
            this.updatecatalog.Cursor = System.Windows.Forms.Cursors.Hand;
            this.updatecatalog.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(108)))), ((int)(((byte)(47)))));
            this.updatecatalog.FlatAppearance.BorderSize = 0;
            this.updatecatalog.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.updatecatalog.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(108)))), ((int)(((byte)(47)))));
            this.updatecatalog.Location = new System.Drawing.Point(287, 216);
            this.updatecatalog.Name = "updatecatalog";
            this.updatecatalog.Size = new System.Drawing.Size(70, 25);
            this.updatecatalog.TabIndex = 11;
            this.updatecatalog.Text = "更改目录";
            this.updatecatalog.UseVisualStyleBackColor = true;
            this.updatecatalog.Visible = false;
            this.updatecatalog.Click += new System.EventHandler(this.updatecatalog_Click_1);
            this.updatecatalog.MouseDown += new System.Windows.Forms.MouseEventHandler(this.updatecatalog_MouseDown);
            this.updatecatalog.MouseEnter += new System.EventHandler(this.updatecatalog_MouseEnter);
            this.updatecatalog.MouseLeave += new System.EventHandler(this.updatecatalog_MouseLeave);
            // 
            // urlname
            // 
            this.urlname.Enabled = false;
            this.urlname.Location = new System.Drawing.Point(53, 218);
            this.urlname.Name = "urlname";
            this.urlname.Size = new System.Drawing.Size(226, 21);
            this.urlname.TabIndex = 10;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.DimGray;
            this.label2.Location = new System.Drawing.Point(31, 198);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(122, 12);
            this.label2.TabIndex = 9;
            this.label2.Text = "升级文件存放目录：";
            // 
            // openItemLogin
            // 
            this.openItemLogin.AutoSize = true;
            this.openItemLogin.BackColor = System.Drawing.Color.Transparent;
            this.openItemLogin.ForeColor = System.Drawing.Color.DimGray;
            this.openItemLogin.Location = new System.Drawing.Point(209, 72);
            this.openItemLogin.Name = "openItemLogin";
            this.openItemLogin.Size = new System.Drawing.Size(96, 16);
            this.openItemLogin.TabIndex = 8;
            this.openItemLogin.Text = "记住登录状态";
            this.openItemLogin.UseVisualStyleBackColor = false;
            this.openItemLogin.CheckedChanged += new System.EventHandler(this.openItemLogin_CheckedChanged);
            // 
            // openos
            // 
            this.openos.AutoSize = true;
            this.openos.BackColor = System.Drawing.Color.Transparent;
            this.openos.ForeColor = System.Drawing.Color.DimGray;
            this.openos.Location = new System.Drawing.Point(53, 72);
            this.openos.Name = "openos";
            this.openos.Size = new System.Drawing.Size(108, 16);
            this.openos.TabIndex = 7;
            this.openos.Text = "开机后自动运行";
            this.openos.UseVisualStyleBackColor = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(90)))), ((int)(((byte)(90)))), ((int)(((byte)(90)))));
            this.label1.Location = new System.Drawing.Point(31, 52);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "开机启动：";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.Transparent;
            this.button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("button1.BackgroundImage")));
            this.button1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.button1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(108)))), ((int)(((byte)(47)))));
            this.button1.FlatAppearance.BorderSize = 0;
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.button1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.button1.ForeColor = System.Drawing.Color.Green;
            this.button1.Location = new System.Drawing.Point(327, 277);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(70, 25);
            this.button1.TabIndex = 12;
            this.button1.Text = "取消";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            this.button1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button1_MouseDown);
            this.button1.MouseEnter += new System.EventHandler(this.button1_MouseEnter);
            this.button1.MouseLeave += new System.EventHandler(this.button1_MouseLeave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.Transparent;
            this.label3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(96)))), ((int)(((byte)(0)))));
            this.label3.Location = new System.Drawing.Point(52, 245);
            this.label3.Name = "label3";
            this.label3.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.label3.Size = new System.Drawing.Size(305, 12);
            this.label3.TabIndex = 13;
            this.label3.Text = "升级文件至少6G以上存储空间，请选择适合的存储的目录";
            this.label3.Visible = false;
            // 
            // ischenkauto
            // 
            this.ischenkauto.AutoSize = true;
            this.ischenkauto.BackColor = System.Drawing.Color.Transparent;
            this.ischenkauto.ForeColor = System.Drawing.Color.DimGray;
            this.ischenkauto.Location = new System.Drawing.Point(53, 95);
            this.ischenkauto.Name = "ischenkauto";
            this.ischenkauto.Size = new System.Drawing.Size(252, 16);
            this.ischenkauto.TabIndex = 14;
            this.ischenkauto.Text = "设备连接到电脑时自动启动星帆导航助手";
            this.ischenkauto.UseVisualStyleBackColor = false;
            // 
            // btnExit
            // 
            this.btnExit.BackColor = System.Drawing.Color.Transparent;
            this.btnExit.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnExit.Image = ((System.Drawing.Image)(resources.GetObject("btnExit.Image")));
            this.btnExit.Location = new System.Drawing.Point(379, 1);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(42, 24);
            this.btnExit.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.btnExit.TabIndex = 49;
            this.btnExit.TabStop = false;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            this.btnExit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnExit_MouseDown);
            this.btnExit.MouseEnter += new System.EventHandler(this.btnExit_MouseEnter);
            this.btnExit.MouseLeave += new System.EventHandler(this.btnExit_MouseLeave);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.BackColor = System.Drawing.Color.Transparent;
            this.label4.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label4.ForeColor = System.Drawing.Color.DimGray;
            this.label4.Location = new System.Drawing.Point(31, 125);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(96, 12);
            this.label4.TabIndex = 50;
            this.label4.Text = "关闭主面板时：";
            // 
            // radbtnExit
            // 
            this.radbtnExit.AutoSize = true;
            this.radbtnExit.BackColor = System.Drawing.Color.Transparent;
            this.radbtnExit.ForeColor = System.Drawing.Color.DimGray;
            this.radbtnExit.Location = new System.Drawing.Point(52, 168);
            this.radbtnExit.Name = "radbtnExit";
            this.radbtnExit.Size = new System.Drawing.Size(71, 16);
            this.radbtnExit.TabIndex = 76;
            this.radbtnExit.TabStop = true;
            this.radbtnExit.Text = "退出程序";
            this.radbtnExit.UseVisualStyleBackColor = false;
            // 
            // radbtnMin
            // 
            this.radbtnMin.AutoSize = true;
            this.radbtnMin.BackColor = System.Drawing.Color.Transparent;
            this.radbtnMin.ForeColor = System.Drawing.Color.DimGray;
            this.radbtnMin.Location = new System.Drawing.Point(52, 145);
            this.radbtnMin.Name = "radbtnMin";
            this.radbtnMin.Size = new System.Drawing.Size(203, 16);
            this.radbtnMin.TabIndex = 75;
            this.radbtnMin.TabStop = true;
            this.radbtnMin.Text = "最小化到系统托盘区，不退出程序";
            this.radbtnMin.UseVisualStyleBackColor = false;
            // 
            // frmSet
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(430, 320);
            this.Controls.Add(this.radbtnExit);
            this.Controls.Add(this.radbtnMin);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.ischenkauto);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.updatecatalog);
            this.Controls.Add(this.urlname);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.openItemLogin);
            this.Controls.Add(this.openos);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.configSubtim);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmSet";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "设置";
            this.Load += new System.EventHandler(this.frmSet_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmSet_MouseDown);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.frmSet_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmSet_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(this.btnExit)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.FolderBrowserDialog dfurlselect;
        private System.Windows.Forms.Button configSubtim;
        private System.Windows.Forms.Button updatecatalog;
        private System.Windows.Forms.TextBox urlname;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox openItemLogin;
        private System.Windows.Forms.CheckBox openos;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox ischenkauto;
        private System.Windows.Forms.PictureBox btnExit;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton radbtnExit;
        private System.Windows.Forms.RadioButton radbtnMin;

    }
}
