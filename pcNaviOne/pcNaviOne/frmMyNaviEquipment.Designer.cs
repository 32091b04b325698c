namespace pcNaviOne
{
    partial class frmMyNaviEquipment
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.wbDevice = new GarsaVex.Control.ObdarexWebBrowser();
            this.SuspendLayout();
            // 
            // wbDevice
            // 
            this.wbDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wbDevice.isError = true;
            this.wbDevice.Location = new System.Drawing.Point(0, 0);
            this.wbDevice.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbDevice.Name = "wbDevice";
            this.wbDevice.ScrollBarsEnabled = false;
            this.wbDevice.Size = new System.Drawing.Size(783, 394);
            this.wbDevice.TabIndex = 0;
            this.wbDevice.NavigateError += new GarsaVex.Control.WebBrowserNavigateErrorEventHandler(this.wbDevice_NavigateError);
            this.wbDevice.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.wbDevice_Navigated);
            // 
            // frmMyNaviEquipment
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(783, 394);
            this.Controls.Add(this.wbDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMyNaviEquipment";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "我的设备";
            this.Load += new System.EventHandler(this.frmMyNaviEquipment_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private GarsaVex.Control.ObdarexWebBrowser wbDevice;
    }
}
