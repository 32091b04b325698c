namespace Fenrizo.Navione.Add
{
    partial class frmAddress
    {
        private System.Windows.Forms.Panel plTop;
        private System.Windows.Forms.Label lblEye;
        private System.Windows.Forms.Label lblRute;
        private System.Windows.Forms.Label lblHis;
        private System.Windows.Forms.Label lblAdd;
        private System.Windows.Forms.Panel plAdd;
        private System.Windows.Forms.Panel plHis;
        private System.Windows.Forms.Panel plRute;
        private System.Windows.Forms.Panel plEye;
        private System.Windows.Forms.Panel plAddOp;
        private System.Windows.Forms.Panel plEyeOp;
        private System.Windows.Forms.Panel plRuteOp;
        private System.Windows.Forms.Panel plhisOp;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnUpHis;
        private System.Windows.Forms.Button btnDownHis;
        private System.Windows.Forms.Button btnDownRute;
        private System.Windows.Forms.Button btnUpRute;
        private System.Windows.Forms.Button btnDownEye;
        private System.Windows.Forms.Button btnUpEye;
        private System.Windows.Forms.Button btnDownAdd;
        private System.Windows.Forms.Button btnUpAdd;
        private System.Windows.Forms.PictureBox btnDelAllHis;
        private System.Windows.Forms.PictureBox btnDelAllRute;
        private System.Windows.Forms.PictureBox btnDelAllEye;
        private System.Windows.Forms.PictureBox btnDelAllAdd;

        private void InitializeComponent()
        {
            this.plEye = new System.Windows.Forms.Panel();
            this.plRute = new System.Windows.Forms.Panel();
            this.plHis = new System.Windows.Forms.Panel();
            this.plAdd = new System.Windows.Forms.Panel();
            this.plTop = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.lblEye = new System.Windows.Forms.Label();
            this.lblRute = new System.Windows.Forms.Label();
            this.lblHis = new System.Windows.Forms.Label();
            this.lblAdd = new System.Windows.Forms.Label();
            this.plhisOp = new System.Windows.Forms.Panel();
            this.btnDelAllHis = new System.Windows.Forms.PictureBox();
            this.btnDownHis = new System.Windows.Forms.Button();
            this.btnUpHis = new System.Windows.Forms.Button();
            this.plRuteOp = new System.Windows.Forms.Panel();
            this.btnDelAllRute = new System.Windows.Forms.PictureBox();
            this.btnDownRute = new System.Windows.Forms.Button();
            this.btnUpRute = new System.Windows.Forms.Button();
            this.plEyeOp = new System.Windows.Forms.Panel();
            this.btnDelAllEye = new System.Windows.Forms.PictureBox();
            this.btnDownEye = new System.Windows.Forms.Button();
            this.btnUpEye = new System.Windows.Forms.Button();
            this.plAddOp = new System.Windows.Forms.Panel();
            this.btnDelAllAdd = new System.Windows.Forms.PictureBox();
            this.btnDownAdd = new System.Windows.Forms.Button();
            this.btnUpAdd = new System.Windows.Forms.Button();
            this.plTop.SuspendLayout();
            this.plhisOp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllHis)).BeginInit();
            this.plRuteOp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllRute)).BeginInit();
            this.plEyeOp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllEye)).BeginInit();
            this.plAddOp.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllAdd)).BeginInit();
            this.SuspendLayout();

            this.plEye.AutoScroll = true;
            this.plEye.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.ItemList;
            this.plEye.Dock = System.Windows.Forms.DockStyle.Top;
            this.plEye.Location = new System.Drawing.Point(0, 151);
            this.plEye.Name = "plEye";
            this.plEye.Size = new System.Drawing.Size(755, 23);
            this.plEye.TabIndex = 11;
            this.plEye.Visible = false;

            this.plRute.AutoScroll = true;
            this.plRute.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.itemlist2;
            this.plRute.Dock = System.Windows.Forms.DockStyle.Top;
            this.plRute.Location = new System.Drawing.Point(0, 124);
            this.plRute.Name = "plRute";
            this.plRute.Size = new System.Drawing.Size(755, 27);
            this.plRute.TabIndex = 10;
            this.plRute.Visible = false;

            this.plHis.AutoScroll = true;
            this.plHis.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.ItemList;
            this.plHis.Dock = System.Windows.Forms.DockStyle.Top;
            this.plHis.Location = new System.Drawing.Point(0, 86);
            this.plHis.Name = "plHis";
            this.plHis.Size = new System.Drawing.Size(755, 38);
            this.plHis.TabIndex = 9;
            this.plHis.Visible = false;

            this.plAdd.AutoScroll = true;
            this.plAdd.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.itemlist2;
            this.plAdd.Dock = System.Windows.Forms.DockStyle.Top;
            this.plAdd.Location = new System.Drawing.Point(0, 59);
            this.plAdd.Name = "plAdd";
            this.plAdd.Size = new System.Drawing.Size(755, 27);
            this.plAdd.TabIndex = 8;

            this.plTop.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.top_add;
            this.plTop.Controls.Add(this.label1);
            this.plTop.Controls.Add(this.lblEye);
            this.plTop.Controls.Add(this.lblRute);
            this.plTop.Controls.Add(this.lblHis);
            this.plTop.Controls.Add(this.lblAdd);
            this.plTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.plTop.Location = new System.Drawing.Point(0, 0);
            this.plTop.Name = "plTop";
            this.plTop.Size = new System.Drawing.Size(755, 59);
            this.plTop.TabIndex = 6;

            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(255)))));
            this.label1.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.Location = new System.Drawing.Point(715, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(40, 16);
            this.label1.TabIndex = 57;
            this.label1.Text = "新版";
            this.label1.Visible = false;

            this.lblEye.BackColor = System.Drawing.Color.Transparent;
            this.lblEye.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblEye.Location = new System.Drawing.Point(417, 3);
            this.lblEye.Name = "lblEye";
            this.lblEye.Size = new System.Drawing.Size(101, 26);
            this.lblEye.TabIndex = 9;
            this.lblEye.Click += new System.EventHandler(this.lblEye_Click);

            this.lblRute.BackColor = System.Drawing.Color.Transparent;
            this.lblRute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblRute.Location = new System.Drawing.Point(293, 3);
            this.lblRute.Name = "lblRute";
            this.lblRute.Size = new System.Drawing.Size(101, 26);
            this.lblRute.TabIndex = 8;
            this.lblRute.Click += new System.EventHandler(this.lblRute_Click);

            this.lblHis.BackColor = System.Drawing.Color.Transparent;
            this.lblHis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblHis.Location = new System.Drawing.Point(168, 3);
            this.lblHis.Name = "lblHis";
            this.lblHis.Size = new System.Drawing.Size(101, 26);
            this.lblHis.TabIndex = 7;
            this.lblHis.Click += new System.EventHandler(this.lblHis_Click);

            this.lblAdd.BackColor = System.Drawing.Color.Transparent;
            this.lblAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblAdd.Location = new System.Drawing.Point(38, 3);
            this.lblAdd.Name = "lblAdd";
            this.lblAdd.Size = new System.Drawing.Size(98, 26);
            this.lblAdd.TabIndex = 6;
            this.lblAdd.Click += new System.EventHandler(this.lblAdd_Click);

            this.plhisOp.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.pic_bottom;
            this.plhisOp.Controls.Add(this.btnDelAllHis);
            this.plhisOp.Controls.Add(this.btnDownHis);
            this.plhisOp.Controls.Add(this.btnUpHis);
            this.plhisOp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plhisOp.Location = new System.Drawing.Point(0, 249);
            this.plhisOp.Name = "plhisOp";
            this.plhisOp.Size = new System.Drawing.Size(755, 36);
            this.plhisOp.TabIndex = 15;
            this.plhisOp.Visible = false;

            this.btnDelAllHis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelAllHis.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllhis;
            this.btnDelAllHis.Location = new System.Drawing.Point(12, 7);
            this.btnDelAllHis.Name = "btnDelAllHis";
            this.btnDelAllHis.Size = new System.Drawing.Size(110, 23);
            this.btnDelAllHis.TabIndex = 18;
            this.btnDelAllHis.TabStop = false;
            this.btnDelAllHis.EnabledChanged += new System.EventHandler(this.btnDelAllHis_EnabledChanged);
            this.btnDelAllHis.Click += new System.EventHandler(this.btnDelAllHis_Click);

            this.btnDownHis.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnDownHis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownHis.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDownHis.Location = new System.Drawing.Point(653, 6);
            this.btnDownHis.Name = "btnDownHis";
            this.btnDownHis.Size = new System.Drawing.Size(81, 24);
            this.btnDownHis.TabIndex = 17;
            this.btnDownHis.Text = "下载轨迹";
            this.btnDownHis.UseVisualStyleBackColor = true;
            this.btnDownHis.Click += new System.EventHandler(this.btnDownHis_Click);

            this.btnUpHis.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnUpHis.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUpHis.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUpHis.Location = new System.Drawing.Point(566, 6);
            this.btnUpHis.Name = "btnUpHis";
            this.btnUpHis.Size = new System.Drawing.Size(81, 24);
            this.btnUpHis.TabIndex = 16;
            this.btnUpHis.Text = "上传轨迹";
            this.btnUpHis.UseVisualStyleBackColor = true;
            this.btnUpHis.Click += new System.EventHandler(this.btnUpHis_Click);

            this.plRuteOp.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.pic_bottom;
            this.plRuteOp.Controls.Add(this.btnDelAllRute);
            this.plRuteOp.Controls.Add(this.btnDownRute);
            this.plRuteOp.Controls.Add(this.btnUpRute);
            this.plRuteOp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plRuteOp.Location = new System.Drawing.Point(0, 285);
            this.plRuteOp.Name = "plRuteOp";
            this.plRuteOp.Size = new System.Drawing.Size(755, 34);
            this.plRuteOp.TabIndex = 14;
            this.plRuteOp.Visible = false;

            this.btnDelAllRute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelAllRute.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllRute;
            this.btnDelAllRute.Location = new System.Drawing.Point(12, 7);
            this.btnDelAllRute.Name = "btnDelAllRute";
            this.btnDelAllRute.Size = new System.Drawing.Size(110, 23);
            this.btnDelAllRute.TabIndex = 19;
            this.btnDelAllRute.TabStop = false;
            this.btnDelAllRute.EnabledChanged += new System.EventHandler(this.btnDelAllRute_EnabledChanged);
            this.btnDelAllRute.Click += new System.EventHandler(this.btnDelAllRute_Click);

            this.btnDownRute.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnDownRute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownRute.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDownRute.Location = new System.Drawing.Point(653, 6);
            this.btnDownRute.Name = "btnDownRute";
            this.btnDownRute.Size = new System.Drawing.Size(81, 24);
            this.btnDownRute.TabIndex = 18;
            this.btnDownRute.Text = "下载路线";
            this.btnDownRute.UseVisualStyleBackColor = true;
            this.btnDownRute.Click += new System.EventHandler(this.btnDownRute_Click);

            this.btnUpRute.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnUpRute.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUpRute.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUpRute.Location = new System.Drawing.Point(566, 6);
            this.btnUpRute.Name = "btnUpRute";
            this.btnUpRute.Size = new System.Drawing.Size(81, 24);
            this.btnUpRute.TabIndex = 17;
            this.btnUpRute.Text = "上传路线";
            this.btnUpRute.UseVisualStyleBackColor = true;
            this.btnUpRute.Click += new System.EventHandler(this.btnUpRute_Click);

            this.plEyeOp.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.pic_bottom;
            this.plEyeOp.Controls.Add(this.btnDelAllEye);
            this.plEyeOp.Controls.Add(this.btnDownEye);
            this.plEyeOp.Controls.Add(this.btnUpEye);
            this.plEyeOp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plEyeOp.Location = new System.Drawing.Point(0, 319);
            this.plEyeOp.Name = "plEyeOp";
            this.plEyeOp.Size = new System.Drawing.Size(755, 34);
            this.plEyeOp.TabIndex = 13;
            this.plEyeOp.Visible = false;

            this.btnDelAllEye.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelAllEye.Image = global::Fenrizo.Navione.store.Properties.Resources.delAlleye;
            this.btnDelAllEye.Location = new System.Drawing.Point(12, 5);
            this.btnDelAllEye.Name = "btnDelAllEye";
            this.btnDelAllEye.Size = new System.Drawing.Size(110, 23);
            this.btnDelAllEye.TabIndex = 20;
            this.btnDelAllEye.TabStop = false;
            this.btnDelAllEye.EnabledChanged += new System.EventHandler(this.btnDelAllEye_EnabledChanged);
            this.btnDelAllEye.Click += new System.EventHandler(this.btnDelAllEye_Click);

            this.btnDownEye.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnDownEye.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownEye.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDownEye.Location = new System.Drawing.Point(653, 7);
            this.btnDownEye.Name = "btnDownEye";
            this.btnDownEye.Size = new System.Drawing.Size(81, 24);
            this.btnDownEye.TabIndex = 19;
            this.btnDownEye.Text = "下载电子眼";
            this.btnDownEye.UseVisualStyleBackColor = true;
            this.btnDownEye.Click += new System.EventHandler(this.btnDownEye_Click);

            this.btnUpEye.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnUpEye.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUpEye.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUpEye.Location = new System.Drawing.Point(566, 7);
            this.btnUpEye.Name = "btnUpEye";
            this.btnUpEye.Size = new System.Drawing.Size(81, 24);
            this.btnUpEye.TabIndex = 18;
            this.btnUpEye.Text = "上传电子眼";
            this.btnUpEye.UseVisualStyleBackColor = true;
            this.btnUpEye.Click += new System.EventHandler(this.btnUpEye_Click);

            this.plAddOp.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.pic_bottom;
            this.plAddOp.Controls.Add(this.btnDelAllAdd);
            this.plAddOp.Controls.Add(this.btnDownAdd);
            this.plAddOp.Controls.Add(this.btnUpAdd);
            this.plAddOp.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.plAddOp.Location = new System.Drawing.Point(0, 353);
            this.plAddOp.Name = "plAddOp";
            this.plAddOp.Size = new System.Drawing.Size(755, 34);
            this.plAddOp.TabIndex = 12;

            this.btnDelAllAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelAllAdd.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllAdd;
            this.btnDelAllAdd.Location = new System.Drawing.Point(12, 6);
            this.btnDelAllAdd.Name = "btnDelAllAdd";
            this.btnDelAllAdd.Size = new System.Drawing.Size(110, 23);
            this.btnDelAllAdd.TabIndex = 21;
            this.btnDelAllAdd.TabStop = false;
            this.btnDelAllAdd.EnabledChanged += new System.EventHandler(this.btnDelAllAdd_EnabledChanged);
            this.btnDelAllAdd.Click += new System.EventHandler(this.btnDelAllAdd_Click);

            this.btnDownAdd.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnDownAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDownAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnDownAdd.Location = new System.Drawing.Point(653, 5);
            this.btnDownAdd.Name = "btnDownAdd";
            this.btnDownAdd.Size = new System.Drawing.Size(81, 24);
            this.btnDownAdd.TabIndex = 20;
            this.btnDownAdd.Text = "下载地址簿";
            this.btnDownAdd.UseVisualStyleBackColor = true;
            this.btnDownAdd.Click += new System.EventHandler(this.btnDownAdd_Click);

            this.btnUpAdd.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.btnBackStyle3;
            this.btnUpAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnUpAdd.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.btnUpAdd.Location = new System.Drawing.Point(566, 5);
            this.btnUpAdd.Name = "btnUpAdd";
            this.btnUpAdd.Size = new System.Drawing.Size(81, 24);
            this.btnUpAdd.TabIndex = 19;
            this.btnUpAdd.Text = "上传地址簿";
            this.btnUpAdd.UseVisualStyleBackColor = true;
            this.btnUpAdd.Click += new System.EventHandler(this.btnUpAdd_Click);

            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(234)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
            this.ClientSize = new System.Drawing.Size(755, 387);
            this.Controls.Add(this.plEye);
            this.Controls.Add(this.plRute);
            this.Controls.Add(this.plHis);
            this.Controls.Add(this.plAdd);
            this.Controls.Add(this.plTop);
            this.Controls.Add(this.plhisOp);
            this.Controls.Add(this.plRuteOp);
            this.Controls.Add(this.plEyeOp);
            this.Controls.Add(this.plAddOp);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmAddress";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmAddress";
            this.Load += new System.EventHandler(this.frmAddress_Load);
            this.plTop.ResumeLayout(false);
            this.plTop.PerformLayout();
            this.plhisOp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllHis)).EndInit();
            this.plRuteOp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllRute)).EndInit();
            this.plEyeOp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllEye)).EndInit();
            this.plAddOp.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.btnDelAllAdd)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
