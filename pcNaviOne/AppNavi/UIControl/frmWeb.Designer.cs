namespace AppNavi.UIControl
{
    partial class frmWeb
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
            this.webDevice = new System.Windows.Forms.WebBrowser();

            this.SuspendLayout();

            // 
            // webDevice
            // 
            this.webDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webDevice.Location = new System.Drawing.Point(0, 0);
            this.webDevice.MinimumSize = new System.Drawing.Size(20, 20);
            this.webDevice.Name = "webDevice";
            this.webDevice.ScrollBarsEnabled = false;//关闭滚动条
            this.webDevice.Size = new System.Drawing.Size(495, 384);
            this.webDevice.TabIndex = 0;

            this.webDevice.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webDevice_Navigating);

            // 
            // frmWeb
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

            this.Controls.Add(this.webDevice);
            this.Name = "frmWeb";
            this.Size = new System.Drawing.Size(495, 384);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.WebBrowser webDevice;
    }
}
