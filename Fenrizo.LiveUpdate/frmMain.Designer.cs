namespace Fenrizo.LiveUpdate
{
    partial class frmMain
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.lblState = new System.Windows.Forms.Label();
            this.picComplete = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picComplete)).BeginInit();
            this.SuspendLayout();
            // 
            // lblState
            // 
            this.lblState.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.lblState.AutoSize = true;
            this.lblState.BackColor = System.Drawing.Color.Transparent;
            this.lblState.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(134)));
            this.lblState.ForeColor = System.Drawing.Color.FromArgb(105, 107, 128);
            this.lblState.Location = new System.Drawing.Point(351, 416);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(90, 17);
            this.lblState.TabIndex = 0;
            this.lblState.Text = "正在更新...20%";
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // picComplete
            // 
            this.picComplete.BackColor = System.Drawing.Color.Transparent;
            this.picComplete.Image = global::Fenrizo.LiveUpdate.Properties.Resources.auto_ok;
            this.picComplete.Location = new System.Drawing.Point(327, 417);
            this.picComplete.Name = "picComplete";
            this.picComplete.Size = new System.Drawing.Size(18, 18);
            this.picComplete.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picComplete.TabIndex = 1;
            this.picComplete.TabStop = false;
            this.picComplete.Visible = false;
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = global::Fenrizo.LiveUpdate.Properties.Resources.auto_background;
            this.ClientSize = new System.Drawing.Size(770, 522);
            this.Controls.Add(this.picComplete);
            this.Controls.Add(this.lblState);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动升级";
            this.Load += new System.EventHandler(this.frmMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picComplete)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.PictureBox picComplete;
    }
}
