namespace Fenrizo.Navione.Back
{
    partial class ucDeviceList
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

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucDeviceList));
            this.picList1 = new System.Windows.Forms.PictureBox();
            this.labBackTime = new System.Windows.Forms.Label();
            this.labConn = new System.Windows.Forms.Label();
            this.labName = new System.Windows.Forms.Label();
            this.picContain = new System.Windows.Forms.PictureBox();
            this.picList5 = new System.Windows.Forms.PictureBox();
            this.btnBack = new System.Windows.Forms.Button();
            this.btnRes = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picContain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picList5)).BeginInit();
            this.SuspendLayout();
            // 
            // picList1
            // 
            this.picList1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picList1.BackgroundImage")));
            this.picList1.Location = new System.Drawing.Point(0, 0);
            this.picList1.Name = "picList1";
            this.picList1.Size = new System.Drawing.Size(763, 63);
            this.picList1.TabIndex = 51;
            this.picList1.TabStop = false;
            // 
            // labBackTime
            // 
            this.labBackTime.AutoSize = true;
            this.labBackTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.labBackTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(96)))), ((int)(((byte)(0)))));
            this.labBackTime.Location = new System.Drawing.Point(316, 31);
            this.labBackTime.Name = "labBackTime";
            this.labBackTime.Size = new System.Drawing.Size(77, 12);
            this.labBackTime.TabIndex = 93;
            this.labBackTime.Text = "-- : -- : --";
            // 
            // labConn
            // 
            this.labConn.AutoSize = true;
            this.labConn.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.labConn.ForeColor = System.Drawing.SystemColors.AppWorkspace;
            this.labConn.Location = new System.Drawing.Point(69, 40);
            this.labConn.Name = "labConn";
            this.labConn.Size = new System.Drawing.Size(41, 12);
            this.labConn.TabIndex = 92;
            this.labConn.Text = "未连接";
            // 
            // labName
            // 
            this.labName.AutoSize = true;
            this.labName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.labName.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(7)))), ((int)(((byte)(103)))), ((int)(((byte)(18)))));
            this.labName.Location = new System.Drawing.Point(69, 20);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(71, 16);
            this.labName.TabIndex = 91;
            this.labName.Text = "label15";
            // 
            // picContain
            // 
            this.picContain.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.picContain.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("picContain.BackgroundImage")));
            this.picContain.Location = new System.Drawing.Point(11, 11);
            this.picContain.Name = "picContain";
            this.picContain.Size = new System.Drawing.Size(52, 44);
            this.picContain.TabIndex = 90;
            this.picContain.TabStop = false;
            // 
            // picList5
            // 
            this.picList5.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.ItemBack_short;
            this.picList5.Location = new System.Drawing.Point(0, 0);
            this.picList5.Name = "picList5";
            this.picList5.Size = new System.Drawing.Size(763, 60);
            this.picList5.TabIndex = 89;
            this.picList5.TabStop = false;
            // 
            // btnBack
            // 
            this.btnBack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnBack.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.btnBack.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnBack.BackgroundImage")));
            this.btnBack.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnBack.Enabled = false;
            this.btnBack.FlatAppearance.BorderSize = 0;
            this.btnBack.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBack.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnBack.ForeColor = System.Drawing.Color.Black;
            this.btnBack.Location = new System.Drawing.Point(546, 37);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(62, 22);
            this.btnBack.TabIndex = 94;
            this.btnBack.Text = "备  份";
            this.btnBack.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnBack.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.btnBack.UseCompatibleTextRendering = true;
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.EnabledChanged += new System.EventHandler(this.btnBack_EnabledChanged);
            this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
            this.btnBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBack_MouseDown);
            this.btnBack.MouseEnter += new System.EventHandler(this.btnBack_MouseEnter);
            this.btnBack.MouseLeave += new System.EventHandler(this.btnBack_MouseLeave);
            // 
            // btnRes
            // 
            this.btnRes.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnRes.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.btnRes.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnRes.BackgroundImage")));
            this.btnRes.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnRes.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnRes.Enabled = false;
            this.btnRes.FlatAppearance.BorderSize = 0;
            this.btnRes.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRes.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnRes.ForeColor = System.Drawing.Color.Black;
            this.btnRes.Location = new System.Drawing.Point(614, 37);
            this.btnRes.Name = "btnRes";
            this.btnRes.Size = new System.Drawing.Size(62, 22);
            this.btnRes.TabIndex = 95;
            this.btnRes.Text = "还  原";
            this.btnRes.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnRes.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.btnRes.UseCompatibleTextRendering = true;
            this.btnRes.UseVisualStyleBackColor = true;
            this.btnRes.EnabledChanged += new System.EventHandler(this.btnRes_EnabledChanged);
            this.btnRes.Click += new System.EventHandler(this.btnRes_Click);
            this.btnRes.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRes_MouseDown);
            this.btnRes.MouseEnter += new System.EventHandler(this.btnRes_MouseEnter);
            this.btnRes.MouseLeave += new System.EventHandler(this.btnRes_MouseLeave);
            // 
            // btnDel
            // 
            this.btnDel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.btnDel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.btnDel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnDel.BackgroundImage")));
            this.btnDel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnDel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDel.Enabled = false;
            this.btnDel.FlatAppearance.BorderSize = 0;
            this.btnDel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDel.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnDel.ForeColor = System.Drawing.Color.Black;
            this.btnDel.Location = new System.Drawing.Point(682, 37);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(62, 22);
            this.btnDel.TabIndex = 96;
            this.btnDel.Text = "删  除";
            this.btnDel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnDel.TextImageRelation = System.Windows.Forms.TextImageRelation.TextAboveImage;
            this.btnDel.UseCompatibleTextRendering = true;
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.EnabledChanged += new System.EventHandler(this.btnDel_EnabledChanged);
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            this.btnDel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnDel_MouseDown);
            this.btnDel.MouseEnter += new System.EventHandler(this.btnDel_MouseEnter);
            this.btnDel.MouseLeave += new System.EventHandler(this.btnDel_MouseLeave);
            // 
            // ucDeviceList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.btnRes);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.labBackTime);
            this.Controls.Add(this.labConn);
            this.Controls.Add(this.labName);
            this.Controls.Add(this.picContain);
            this.Controls.Add(this.picList5);
            this.Controls.Add(this.picList1);
            this.Name = "ucDeviceList";
            this.Size = new System.Drawing.Size(763, 63);
            ((System.ComponentModel.ISupportInitialize)(this.picList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picContain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picList5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.PictureBox picList1;
        private System.Windows.Forms.Label labBackTime;
        private System.Windows.Forms.Label labConn;
        private System.Windows.Forms.Label labName;
        private System.Windows.Forms.PictureBox picContain;
        private System.Windows.Forms.PictureBox picList5;
        private System.Windows.Forms.Button btnBack;
        private System.Windows.Forms.Button btnRes;
        private System.Windows.Forms.Button btnDel;
    }
}
