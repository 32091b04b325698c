namespace pcNaviOne
{
    partial class frmChoose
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChoose));
            this.lab1 = new System.Windows.Forms.Label();
            this.lab2 = new System.Windows.Forms.Label();
            this.lab3 = new System.Windows.Forms.Label();
            this.lab4 = new System.Windows.Forms.Label();
            this.btnOK = new GarsaVex.OBDAREXButton();
            this.obdarexButton1 = new GarsaVex.OBDAREXButton();
            this.lab5 = new System.Windows.Forms.Label();
            this.ckb1 = new System.Windows.Forms.CheckBox();
            this.ckb2 = new System.Windows.Forms.CheckBox();
            this.ckb3 = new System.Windows.Forms.CheckBox();
            this.ckb4 = new System.Windows.Forms.CheckBox();
            this.ckb5 = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // lab1
            // 
            this.lab1.AutoSize = true;
            this.lab1.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lab1.Font = new System.Drawing.Font("宋体", 9.5F);
            this.lab1.Location = new System.Drawing.Point(98, 80);
            this.lab1.Name = "lab1";
            this.lab1.Size = new System.Drawing.Size(66, 13);
            this.lab1.TabIndex = 9;
            this.lab1.Text = "可用空间:";
            // 
            // lab2
            // 
            this.lab2.AutoSize = true;
            this.lab2.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lab2.Font = new System.Drawing.Font("宋体", 9.5F);
            this.lab2.Location = new System.Drawing.Point(98, 100);
            this.lab2.Name = "lab2";
            this.lab2.Size = new System.Drawing.Size(66, 13);
            this.lab2.TabIndex = 10;
            this.lab2.Text = "可用空间:";
            // 
            // lab3
            // 
            this.lab3.AutoSize = true;
            this.lab3.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lab3.Font = new System.Drawing.Font("宋体", 9.5F);
            this.lab3.Location = new System.Drawing.Point(98, 120);
            this.lab3.Name = "lab3";
            this.lab3.Size = new System.Drawing.Size(66, 13);
            this.lab3.TabIndex = 11;
            this.lab3.Text = "可用空间:";
            this.lab3.Visible = false;
            // 
            // lab4
            // 
            this.lab4.AutoSize = true;
            this.lab4.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lab4.Font = new System.Drawing.Font("宋体", 9.5F);
            this.lab4.Location = new System.Drawing.Point(98, 140);
            this.lab4.Name = "lab4";
            this.lab4.Size = new System.Drawing.Size(66, 13);
            this.lab4.TabIndex = 12;
            this.lab4.Text = "可用空间:";
            this.lab4.Visible = false;
            // 
            // btnOK
            // 
            this.btnOK.Arrow = GarsaVex.OBDAREXButton.e_arrow.none;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.ColorBase = System.Drawing.Color.FromArgb(196, 232, 174);
            this.btnOK.ColorBaseStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.btnOK.ColorOn = System.Drawing.Color.FromArgb(155, 234, 51);
            this.btnOK.ColorOnStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.btnOK.ColorPress = System.Drawing.Color.FromArgb(148, 206, 68);
            this.btnOK.ColorPressStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.btnOK.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnOK.FadingSpeed = 20;
            this.btnOK.FlatAppearance.BorderSize = 0;
            this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOK.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
            this.btnOK.ForeColor = System.Drawing.Color.Green;
            this.btnOK.GroupPos = GarsaVex.OBDAREXButton.e_groupPos.None;
            this.btnOK.ImageLocation = GarsaVex.OBDAREXButton.e_imagelocation.Right;
            this.btnOK.ImageOffset = 2;
            this.btnOK.IsPressed = false;
            this.btnOK.KeepPress = false;
            this.btnOK.Location = new System.Drawing.Point(117, 187);
            this.btnOK.MaxImageSize = new System.Drawing.Point(0, 0);
            this.btnOK.MenuPos = new System.Drawing.Point(0, 0);
            this.btnOK.Name = "btnOK";
            this.btnOK.Radius = 4;
            this.btnOK.ShowBase = GarsaVex.OBDAREXButton.e_showbase.Yes;
            this.btnOK.Size = new System.Drawing.Size(61, 25);
            this.btnOK.SplitButton = GarsaVex.OBDAREXButton.e_splitbutton.No;
            this.btnOK.SplitDistance = 0;
            this.btnOK.TabIndex = 64;
            this.btnOK.Text = "  刷新";
            this.btnOK.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnOK.Title = "";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // obdarexButton1
            // 
            this.obdarexButton1.Arrow = GarsaVex.OBDAREXButton.e_arrow.none;
            this.obdarexButton1.BackColor = System.Drawing.Color.Transparent;
            this.obdarexButton1.ColorBase = System.Drawing.Color.FromArgb(196, 232, 174);
            this.obdarexButton1.ColorBaseStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.obdarexButton1.ColorOn = System.Drawing.Color.FromArgb(155, 234, 51);
            this.obdarexButton1.ColorOnStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.obdarexButton1.ColorPress = System.Drawing.Color.FromArgb(148, 206, 68);
            this.obdarexButton1.ColorPressStroke = System.Drawing.Color.FromArgb(85, 177, 119);
            this.obdarexButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.obdarexButton1.FadingSpeed = 20;
            this.obdarexButton1.FlatAppearance.BorderSize = 0;
            this.obdarexButton1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.obdarexButton1.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 134);
            this.obdarexButton1.ForeColor = System.Drawing.Color.Green;
            this.obdarexButton1.GroupPos = GarsaVex.OBDAREXButton.e_groupPos.None;
            this.obdarexButton1.ImageLocation = GarsaVex.OBDAREXButton.e_imagelocation.Right;
            this.obdarexButton1.ImageOffset = 2;
            this.obdarexButton1.IsPressed = false;
            this.obdarexButton1.KeepPress = false;
            this.obdarexButton1.Location = new System.Drawing.Point(198, 187);
            this.obdarexButton1.MaxImageSize = new System.Drawing.Point(0, 0);
            this.obdarexButton1.MenuPos = new System.Drawing.Point(0, 0);
            this.obdarexButton1.Name = "obdarexButton1";
            this.obdarexButton1.Radius = 4;
            this.obdarexButton1.ShowBase = GarsaVex.OBDAREXButton.e_showbase.Yes;
            this.obdarexButton1.Size = new System.Drawing.Size(93, 25);
            this.obdarexButton1.SplitButton = GarsaVex.OBDAREXButton.e_splitbutton.No;
            this.obdarexButton1.SplitDistance = 0;
            this.obdarexButton1.TabIndex = 65;
            this.obdarexButton1.Text = "  继续升级";
            this.obdarexButton1.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.obdarexButton1.Title = "";
            this.obdarexButton1.UseVisualStyleBackColor = true;
            this.obdarexButton1.Click += new System.EventHandler(this.obdarexButton1_Click);
            // 
            // lab5
            // 
            this.lab5.AutoSize = true;
            this.lab5.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.lab5.Font = new System.Drawing.Font("宋体", 9.5F);
            this.lab5.Location = new System.Drawing.Point(98, 160);
            this.lab5.Name = "lab5";
            this.lab5.Size = new System.Drawing.Size(66, 13);
            this.lab5.TabIndex = 67;
            this.lab5.Text = "可用空间:";
            this.lab5.Visible = false;
            // 
            // ckb1
            // 
            this.ckb1.AutoSize = true;
            this.ckb1.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ckb1.Location = new System.Drawing.Point(43, 80);
            this.ckb1.Name = "ckb1";
            this.ckb1.Size = new System.Drawing.Size(36, 16);
            this.ckb1.TabIndex = 68;
            this.ckb1.Text = "盘";
            this.ckb1.UseVisualStyleBackColor = false;
            this.ckb1.Click += new System.EventHandler(this.ckb1_Click);
            // 
            // ckb2
            // 
            this.ckb2.AutoSize = true;
            this.ckb2.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ckb2.Location = new System.Drawing.Point(43, 100);
            this.ckb2.Name = "ckb2";
            this.ckb2.Size = new System.Drawing.Size(36, 16);
            this.ckb2.TabIndex = 69;
            this.ckb2.Text = "盘";
            this.ckb2.UseVisualStyleBackColor = false;
            this.ckb2.Click += new System.EventHandler(this.ckb2_Click);
            // 
            // ckb3
            // 
            this.ckb3.AutoSize = true;
            this.ckb3.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ckb3.Location = new System.Drawing.Point(43, 120);
            this.ckb3.Name = "ckb3";
            this.ckb3.Size = new System.Drawing.Size(36, 16);
            this.ckb3.TabIndex = 70;
            this.ckb3.Text = "盘";
            this.ckb3.UseVisualStyleBackColor = false;
            this.ckb3.Visible = false;
            this.ckb3.Click += new System.EventHandler(this.ckb3_Click);
            // 
            // ckb4
            // 
            this.ckb4.AutoSize = true;
            this.ckb4.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ckb4.Location = new System.Drawing.Point(43, 140);
            this.ckb4.Name = "ckb4";
            this.ckb4.Size = new System.Drawing.Size(36, 16);
            this.ckb4.TabIndex = 71;
            this.ckb4.Text = "盘";
            this.ckb4.UseVisualStyleBackColor = false;
            this.ckb4.Visible = false;
            this.ckb4.Click += new System.EventHandler(this.ckb4_Click);
            // 
            // ckb5
            // 
            this.ckb5.AutoSize = true;
            this.ckb5.BackColor = System.Drawing.Color.FromArgb(230, 230, 230);
            this.ckb5.Location = new System.Drawing.Point(43, 160);
            this.ckb5.Name = "ckb5";
            this.ckb5.Size = new System.Drawing.Size(36, 16);
            this.ckb5.TabIndex = 72;
            this.ckb5.Text = "盘";
            this.ckb5.UseVisualStyleBackColor = false;
            this.ckb5.Visible = false;
            this.ckb5.Click += new System.EventHandler(this.ckb5_Click);
            // 
            // frmChoose
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(315, 226);
            this.Controls.Add(this.ckb5);
            this.Controls.Add(this.ckb4);
            this.Controls.Add(this.ckb3);
            this.Controls.Add(this.ckb2);
            this.Controls.Add(this.ckb1);
            this.Controls.Add(this.lab5);
            this.Controls.Add(this.obdarexButton1);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lab4);
            this.Controls.Add(this.lab3);
            this.Controls.Add(this.lab2);
            this.Controls.Add(this.lab1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmChoose";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmChoose";
            this.Load += new System.EventHandler(this.frmChoose_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lab1;
        private System.Windows.Forms.Label lab2;
        private System.Windows.Forms.Label lab3;
        private System.Windows.Forms.Label lab4;
        private GarsaVex.OBDAREXButton btnOK;
        private GarsaVex.OBDAREXButton obdarexButton1;
        private System.Windows.Forms.Label lab5;
        private System.Windows.Forms.CheckBox ckb1;
        private System.Windows.Forms.CheckBox ckb2;
        private System.Windows.Forms.CheckBox ckb3;
        private System.Windows.Forms.CheckBox ckb4;
        private System.Windows.Forms.CheckBox ckb5;
    }
}
