namespace Fenrizo.Navione.Back
{
    partial class frmBack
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBack));
            this.picTop = new System.Windows.Forms.PictureBox();
            this.labControl1 = new System.Windows.Forms.Label();
            this.labControl2 = new System.Windows.Forms.Label();
            this.toolTipTitle = new System.Windows.Forms.ToolTip(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.lblMsg = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picTop)).BeginInit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // picTop
            // 
            this.picTop.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picTop.BackgroundImage")));
            this.picTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picTop.Location = new System.Drawing.Point(0, 0);
            this.picTop.Name = "picTop";
            this.picTop.Size = new System.Drawing.Size(763, 59);
            this.picTop.TabIndex = 0;
            this.picTop.TabStop = false;
            // 
            // labControl1
            // 
            this.labControl1.AutoSize = true;
            this.labControl1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labControl1.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labControl1.Image = ((System.Drawing.Image)(resources.GetObject("labControl1.Image")));
            this.labControl1.Location = new System.Drawing.Point(26, 7);
            this.labControl1.Name = "labControl1";
            this.labControl1.Size = new System.Drawing.Size(119, 19);
            this.labControl1.TabIndex = 1;
            this.labControl1.Text = "           ";
            this.labControl1.Click += new System.EventHandler(this.labControl1_Click);
            // 
            // labControl2
            // 
            this.labControl2.AutoSize = true;
            this.labControl2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.labControl2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labControl2.Image = ((System.Drawing.Image)(resources.GetObject("labControl2.Image")));
            this.labControl2.Location = new System.Drawing.Point(160, 7);
            this.labControl2.Name = "labControl2";
            this.labControl2.Size = new System.Drawing.Size(119, 19);
            this.labControl2.TabIndex = 2;
            this.labControl2.Text = "           ";
            this.labControl2.Click += new System.EventHandler(this.labControl2_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.labControl2);
            this.panel1.Controls.Add(this.labControl1);
            this.panel1.Controls.Add(this.picTop);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(763, 59);
            this.panel1.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(720, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 56;
            this.label1.Text = "新版";
            this.label1.Visible = false;
            // 
            // panel2
            // 
            this.panel2.AutoScroll = true;
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 59);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(763, 355);
            this.panel2.TabIndex = 4;
            this.panel2.Scroll += new System.Windows.Forms.ScrollEventHandler(this.panel2_Scroll);
            // 
            // panel3
            // 
            this.panel3.AutoScroll = true;
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 59);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(763, 355);
            this.panel3.TabIndex = 5;
            this.panel3.Visible = false;
            // 
            // lblMsg
            // 
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(349, 201);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(65, 12);
            this.lblMsg.TabIndex = 6;
            this.lblMsg.Text = "未登记设备";
            // 
            // frmBack
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.ClientSize = new System.Drawing.Size(763, 414);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmBack";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmBack";
            this.Load += new System.EventHandler(this.frmBack_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTop)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox picTop;
        private System.Windows.Forms.Label labControl1;
        private System.Windows.Forms.Label labControl2;
        private System.Windows.Forms.ToolTip toolTipTitle;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Label lblMsg;
        private System.Windows.Forms.Label label1;
    }
}
