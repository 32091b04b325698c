namespace AppNavi.UIForm
{
    partial class formSelDevice
    {
        #region 组件设计器生成的代码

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
        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formSelDevice));
            this.label1 = new System.Windows.Forms.Label();
            this.pnlMany = new System.Windows.Forms.Panel();
            this.pnlDevices = new System.Windows.Forms.Panel();
            this.lbltip = new System.Windows.Forms.Label();
            this.pnlPictip = new System.Windows.Forms.Panel();
            this.pnlMany.SuspendLayout();
            this.pnlDevices.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("宋体", 20F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(205, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(147, 27);
            this.label1.TabIndex = 9;
            this.label1.Text = "请选择设备";
            // 
            // pnlMany
            // 
            this.pnlMany.Controls.Add(this.pnlDevices);
            this.pnlMany.Controls.Add(this.label1);
            this.pnlMany.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMany.Location = new System.Drawing.Point(0, 0);
            this.pnlMany.Name = "pnlMany";
            this.pnlMany.Size = new System.Drawing.Size(888, 626);
            this.pnlMany.TabIndex = 10;
            // 
            // pnlDevices
            // 
            this.pnlDevices.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.pnlDevices.BackgroundImage = global::AppNavi.Properties.Resources.manydevice_backgroud;
            this.pnlDevices.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlDevices.Controls.Add(this.lbltip);
            this.pnlDevices.Controls.Add(this.pnlPictip);
            this.pnlDevices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDevices.Location = new System.Drawing.Point(0, 0);
            this.pnlDevices.Name = "pnlDevices";
            this.pnlDevices.Size = new System.Drawing.Size(888, 626);
            this.pnlDevices.TabIndex = 8;
            // 
            // lbltip
            // 
            this.lbltip.AutoSize = true;
            this.lbltip.BackColor = System.Drawing.Color.Transparent;
            this.lbltip.Font = new System.Drawing.Font("宋体", 30F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lbltip.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(119)))), ((int)(((byte)(117)))), ((int)(((byte)(118)))));
            this.lbltip.Location = new System.Drawing.Point(387, 40);
            this.lbltip.Name = "lbltip";
            this.lbltip.Size = new System.Drawing.Size(168, 30);
            this.lbltip.TabIndex = 2;
            this.lbltip.Text = "请选择设备";
            // 
            // pnlPictip
            // 
            this.pnlPictip.BackColor = System.Drawing.Color.Transparent;
            this.pnlPictip.BackgroundImage = global::AppNavi.Properties.Resources.manydevice_tip;
            this.pnlPictip.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlPictip.Location = new System.Drawing.Point(350, 40);
            this.pnlPictip.Name = "pnlPictip";
            this.pnlPictip.Size = new System.Drawing.Size(34, 34);
            this.pnlPictip.TabIndex = 1;
            // 
            // formSelDevice
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(888, 626);
            this.Controls.Add(this.pnlMany);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "formSelDevice";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "请选择设备";
            this.Load += new System.EventHandler(this.frmDevice_Load);
            this.pnlMany.ResumeLayout(false);
            this.pnlMany.PerformLayout();
            this.pnlDevices.ResumeLayout(false);
            this.pnlDevices.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion


        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Panel pnlDevices;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel pnlMany;
        private System.Windows.Forms.Label lbltip;
        private System.Windows.Forms.Panel pnlPictip;
    }
}
