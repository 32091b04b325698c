namespace pcNaviOne
{
    partial class frmSelDevice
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
            this.label1 = new System.Windows.Forms.Label();
            this.llCancel = new System.Windows.Forms.LinkLabel();
            this.llAddDevice = new System.Windows.Forms.LinkLabel();
            this.lvData = new System.Windows.Forms.ListView();
            this.设备名称 = new System.Windows.Forms.ColumnHeader();
            this.设备特征码 = new System.Windows.Forms.ColumnHeader();
            this.版本号 = new System.Windows.Forms.ColumnHeader();
            this.lblSel = new System.Windows.Forms.LinkLabel();
            this.picClose = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(236, 234, 238);
            this.label1.Location = new System.Drawing.Point(14, 53);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(167, 12);
            this.label1.TabIndex = 60;
            this.label1.Text = "请选择已连接设备的登记名称:";
            // 
            // llCancel
            // 
            this.llCancel.AutoSize = true;
            this.llCancel.BackColor = System.Drawing.Color.FromArgb(192, 229, 173);
            this.llCancel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.llCancel.Location = new System.Drawing.Point(300, 214);
            this.llCancel.Name = "llCancel";
            this.llCancel.Size = new System.Drawing.Size(56, 16);
            this.llCancel.TabIndex = 62;
            this.llCancel.TabStop = true;
            this.llCancel.Text = "忽  略";
            this.llCancel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llCancel_LinkClicked);
            // 
            // llAddDevice
            // 
            this.llAddDevice.AutoSize = true;
            this.llAddDevice.BackColor = System.Drawing.Color.FromArgb(192, 229, 173);
            this.llAddDevice.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.llAddDevice.Location = new System.Drawing.Point(14, 214);
            this.llAddDevice.Name = "llAddDevice";
            this.llAddDevice.Size = new System.Drawing.Size(136, 16);
            this.llAddDevice.TabIndex = 63;
            this.llAddDevice.TabStop = true;
            this.llAddDevice.Text = "未登记，现在登记";
            this.llAddDevice.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llAddDevice_LinkClicked);
            // 
            // lvData
            // 
            this.lvData.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.设备名称,
            this.设备特征码,
            this.版本号});
            this.lvData.FullRowSelect = true;
            this.lvData.GridLines = true;
            this.lvData.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lvData.Location = new System.Drawing.Point(16, 68);
            this.lvData.Name = "lvData";
            this.lvData.Size = new System.Drawing.Size(362, 122);
            this.lvData.TabIndex = 64;
            this.lvData.UseCompatibleStateImageBehavior = false;
            this.lvData.View = System.Windows.Forms.View.Details;
            this.lvData.SelectedIndexChanged += new System.EventHandler(this.lvData_SelectedIndexChanged);
            this.lvData.DoubleClick += new System.EventHandler(this.lvData_DoubleClick);
            // 
            // 设备名称
            // 
            this.设备名称.Text = "设备名称";
            this.设备名称.Width = 117;
            // 
            // 设备特征码
            // 
            this.设备特征码.Text = "设备特征码";
            this.设备特征码.Width = 111;
            // 
            // 版本号
            // 
            this.版本号.Text = "版本号";
            this.版本号.Width = 130;
            // 
            // lblSel
            // 
            this.lblSel.AutoSize = true;
            this.lblSel.BackColor = System.Drawing.Color.FromArgb(192, 229, 173);
            this.lblSel.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblSel.Location = new System.Drawing.Point(223, 214);
            this.lblSel.Name = "lblSel";
            this.lblSel.Size = new System.Drawing.Size(72, 16);
            this.lblSel.TabIndex = 65;
            this.lblSel.TabStop = true;
            this.lblSel.Text = "选择设备";
            this.lblSel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblSel_LinkClicked);
            // 
            // picClose
            // 
            this.picClose.BackColor = System.Drawing.Color.Transparent;
            this.picClose.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picClose.Image = Resource1.C_ico;
            this.picClose.Location = new System.Drawing.Point(335, 0);
            this.picClose.Name = "picClose";
            this.picClose.Size = new System.Drawing.Size(44, 24);
            this.picClose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picClose.TabIndex = 66;
            this.picClose.TabStop = false;
            this.picClose.Click += new System.EventHandler(this.picClose_Click);
            this.picClose.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picClose_MouseDown);
            this.picClose.MouseEnter += new System.EventHandler(this.picClose_MouseEnter);
            this.picClose.MouseLeave += new System.EventHandler(this.picClose_MouseLeave);
            // 
            // frmSelDevice
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(390, 249);
            this.Controls.Add(this.picClose);
            this.Controls.Add(this.lblSel);
            this.Controls.Add(this.lvData);
            this.Controls.Add(this.llAddDevice);
            this.Controls.Add(this.llCancel);
            this.Controls.Add(this.label1);
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "frmSelDevice";
            this.ShowInTaskbar = false;
            this.Text = "选择设备";
            this.Load += new System.EventHandler(this.frmSelDevice_Load);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.llCancel, 0);
            this.Controls.SetChildIndex(this.llAddDevice, 0);
            this.Controls.SetChildIndex(this.lvData, 0);
            this.Controls.SetChildIndex(this.lblSel, 0);
            this.Controls.SetChildIndex(this.picClose, 0);
            ((System.ComponentModel.ISupportInitialize)(this.picClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.LinkLabel llCancel;
        private System.Windows.Forms.LinkLabel llAddDevice;
        private System.Windows.Forms.ListView lvData;
        private System.Windows.Forms.ColumnHeader 设备名称;
        private System.Windows.Forms.ColumnHeader 设备特征码;
        private System.Windows.Forms.ColumnHeader 版本号;
        private System.Windows.Forms.LinkLabel lblSel;
        private System.Windows.Forms.PictureBox picClose;
    }
}
