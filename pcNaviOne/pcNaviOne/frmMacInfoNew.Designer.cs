namespace pcNaviOne
{
    partial class frmMacInfoNew
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMacInfoNew));
            this.plNoDevice = new System.Windows.Forms.Panel();
            this.piccoment2 = new System.Windows.Forms.PictureBox();
            this.labcoment2 = new System.Windows.Forms.Label();
            this.picInfo = new System.Windows.Forms.PictureBox();
            this.labcoment1 = new System.Windows.Forms.Label();
            this.picNoConn = new System.Windows.Forms.PictureBox();
            this.labline = new System.Windows.Forms.Label();
            this.cldbtnRe1 = new System.Windows.Forms.Button();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.labtop = new System.Windows.Forms.Label();
            this.picTop = new System.Windows.Forms.PictureBox();
            this.plLink = new System.Windows.Forms.Panel();
            this.lblCamera = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.mapGroupBox = new System.Windows.Forms.GroupBox();
            this.linkLabVer = new System.Windows.Forms.LinkLabel();
            this.picMap = new System.Windows.Forms.PictureBox();
            this.lblMap = new System.Windows.Forms.Label();
            this.labVerName = new System.Windows.Forms.Label();
            this.labDevInfo = new System.Windows.Forms.Label();
            this.btnMain1 = new System.Windows.Forms.Button();
            this.labDevVersion = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.labOldVerName = new System.Windows.Forms.Label();
            this.labVersion = new System.Windows.Forms.Label();
            this.labDveName = new System.Windows.Forms.Label();
            this.labInfo = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.labMacName = new System.Windows.Forms.Label();
            this.piclogo = new System.Windows.Forms.PictureBox();
            this.specGroupBox = new System.Windows.Forms.GroupBox();
            this.plTh = new System.Windows.Forms.Panel();
            this.picSpec = new System.Windows.Forms.PictureBox();
            this.lblSpec = new System.Windows.Forms.Label();
            this.linkLabSpec = new System.Windows.Forms.LinkLabel();
            this.btnSpec = new System.Windows.Forms.Button();
            this.labSpecUpInfo = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.plNoDevice.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.piccoment2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInfo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picNoConn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTop)).BeginInit();
            this.plLink.SuspendLayout();
            this.mapGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.piclogo)).BeginInit();
            this.specGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSpec)).BeginInit();
            this.SuspendLayout();
            // 
            // plNoDevice
            // 
            this.plNoDevice.Controls.Add(this.piccoment2);
            this.plNoDevice.Controls.Add(this.labcoment2);
            this.plNoDevice.Controls.Add(this.picInfo);
            this.plNoDevice.Controls.Add(this.labcoment1);
            this.plNoDevice.Controls.Add(this.picNoConn);
            this.plNoDevice.Controls.Add(this.labline);
            this.plNoDevice.Controls.Add(this.cldbtnRe1);
            this.plNoDevice.Controls.Add(this.linkLabel1);
            this.plNoDevice.Controls.Add(this.labtop);
            this.plNoDevice.Controls.Add(this.picTop);
            this.plNoDevice.Dock = System.Windows.Forms.DockStyle.Top;
            this.plNoDevice.Location = new System.Drawing.Point(0, 0);
            this.plNoDevice.Name = "plNoDevice";
            this.plNoDevice.Size = new System.Drawing.Size(423, 390);
            this.plNoDevice.TabIndex = 0;
            // 
            // piccoment2
            // 
            this.piccoment2.BackColor = System.Drawing.SystemColors.Control;
            this.piccoment2.Image = ((System.Drawing.Image)(resources.GetObject("piccoment2.Image")));
            this.piccoment2.Location = new System.Drawing.Point(161, 269);
            this.piccoment2.Name = "piccoment2";
            this.piccoment2.Size = new System.Drawing.Size(138, 104);
            this.piccoment2.TabIndex = 94;
            this.piccoment2.TabStop = false;
            // 
            // labcoment2
            // 
            this.labcoment2.AutoSize = true;
            this.labcoment2.BackColor = System.Drawing.Color.White;
            this.labcoment2.Font = new System.Drawing.Font("宋体", 10F);
            this.labcoment2.ForeColor = System.Drawing.Color.Gray;
            this.labcoment2.Location = new System.Drawing.Point(98, 248);
            this.labcoment2.Name = "labcoment2";
            this.labcoment2.Size = new System.Drawing.Size(280, 14);
            this.labcoment2.TabIndex = 95;
            this.labcoment2.Text = "方法二：使用USB数据线将设备连接至电脑。";
            // 
            // picInfo
            // 
            this.picInfo.BackgroundImage = Resource1.navi_info;
            this.picInfo.Location = new System.Drawing.Point(76, 98);
            this.picInfo.Name = "picInfo";
            this.picInfo.Size = new System.Drawing.Size(17, 17);
            this.picInfo.TabIndex = 93;
            this.picInfo.TabStop = false;
            // 
            // labcoment1
            // 
            this.labcoment1.AutoSize = true;
            this.labcoment1.BackColor = System.Drawing.Color.White;
            this.labcoment1.Font = new System.Drawing.Font("宋体", 10F);
            this.labcoment1.ForeColor = System.Drawing.Color.Gray;
            this.labcoment1.Location = new System.Drawing.Point(98, 98);
            this.labcoment1.Name = "labcoment1";
            this.labcoment1.Size = new System.Drawing.Size(273, 14);
            this.labcoment1.TabIndex = 92;
            this.labcoment1.Text = "方法一：使用读卡器将存储卡连接至电脑。";
            // 
            // picNoConn
            // 
            this.picNoConn.Image = ((System.Drawing.Image)(resources.GetObject("picNoConn.Image")));
            this.picNoConn.Location = new System.Drawing.Point(161, 126);
            this.picNoConn.Name = "picNoConn";
            this.picNoConn.Size = new System.Drawing.Size(138, 104);
            this.picNoConn.TabIndex = 91;
            this.picNoConn.TabStop = false;
            // 
            // labline
            // 
            this.labline.AutoSize = true;
            this.labline.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.labline.Location = new System.Drawing.Point(-19, 69);
            this.labline.Name = "labline";
            this.labline.Size = new System.Drawing.Size(437, 12);
            this.labline.TabIndex = 87;
            this.labline.Text = "________________________________________________________________________";
            // 
            // cldbtnRe1
            // 
            this.cldbtnRe1.BackColor = System.Drawing.Color.Transparent;
            this.cldbtnRe1.BackgroundImage = Resource1.login_03;
            this.cldbtnRe1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cldbtnRe1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.cldbtnRe1.FlatAppearance.BorderSize = 0;
            this.cldbtnRe1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cldbtnRe1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.cldbtnRe1.ForeColor = System.Drawing.Color.Green;
            this.cldbtnRe1.Location = new System.Drawing.Point(323, 42);
            this.cldbtnRe1.Name = "cldbtnRe1";
            this.cldbtnRe1.Size = new System.Drawing.Size(70, 25);
            this.cldbtnRe1.TabIndex = 86;
            this.cldbtnRe1.Text = "刷新";
            this.cldbtnRe1.UseVisualStyleBackColor = false;
            this.cldbtnRe1.Click += new System.EventHandler(this.cldbtnRe1_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Font = new System.Drawing.Font("宋体", 9F);
            this.linkLabel1.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.linkLabel1.Location = new System.Drawing.Point(210, 49);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(89, 12);
            this.linkLabel1.TabIndex = 85;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "无法连接设备？";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // labtop
            // 
            this.labtop.AutoSize = true;
            this.labtop.Font = new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labtop.ForeColor = System.Drawing.Color.FromArgb(249, 94, 0);
            this.labtop.Location = new System.Drawing.Point(101, 24);
            this.labtop.Name = "labtop";
            this.labtop.Size = new System.Drawing.Size(277, 14);
            this.labtop.TabIndex = 84;
            this.labtop.Text = "设备未连接！请按照以下方法连接设备。";
            // 
            // picTop
            // 
            this.picTop.Image = ((System.Drawing.Image)(resources.GetObject("picTop.Image")));
            this.picTop.Location = new System.Drawing.Point(65, 17);
            this.picTop.Name = "picTop";
            this.picTop.Size = new System.Drawing.Size(29, 32);
            this.picTop.TabIndex = 83;
            this.picTop.TabStop = false;
            // 
            // plLink
            // 
            this.plLink.Controls.Add(this.lblCamera);
            this.plLink.Controls.Add(this.label3);
            this.plLink.Controls.Add(this.mapGroupBox);
            this.plLink.Controls.Add(this.labDevVersion);
            this.plLink.Controls.Add(this.pictureBox1);
            this.plLink.Controls.Add(this.labOldVerName);
            this.plLink.Controls.Add(this.labVersion);
            this.plLink.Controls.Add(this.labDveName);
            this.plLink.Controls.Add(this.labInfo);
            this.plLink.Controls.Add(this.label1);
            this.plLink.Controls.Add(this.labMacName);
            this.plLink.Controls.Add(this.piclogo);
            this.plLink.Controls.Add(this.specGroupBox);
            this.plLink.Dock = System.Windows.Forms.DockStyle.Top;
            this.plLink.Location = new System.Drawing.Point(0, 390);
            this.plLink.Name = "plLink";
            this.plLink.Size = new System.Drawing.Size(423, 390);
            this.plLink.TabIndex = 1;
            // 
            // lblCamera
            // 
            this.lblCamera.BackColor = System.Drawing.Color.White;
            this.lblCamera.Font = new System.Drawing.Font("宋体", 9F);
            this.lblCamera.ForeColor = System.Drawing.Color.Gray;
            this.lblCamera.Location = new System.Drawing.Point(156, 144);
            this.lblCamera.Name = "lblCamera";
            this.lblCamera.Size = new System.Drawing.Size(147, 14);
            this.lblCamera.TabIndex = 99;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.BackColor = System.Drawing.Color.White;
            this.label3.Font = new System.Drawing.Font("宋体", 9F);
            this.label3.ForeColor = System.Drawing.Color.Gray;
            this.label3.Location = new System.Drawing.Point(79, 145);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(77, 12);
            this.label3.TabIndex = 98;
            this.label3.Text = "电子眼版本：";
            // 
            // mapGroupBox
            // 
            this.mapGroupBox.BackColor = System.Drawing.Color.White;
            this.mapGroupBox.Controls.Add(this.linkLabVer);
            this.mapGroupBox.Controls.Add(this.picMap);
            this.mapGroupBox.Controls.Add(this.lblMap);
            this.mapGroupBox.Controls.Add(this.labVerName);
            this.mapGroupBox.Controls.Add(this.labDevInfo);
            this.mapGroupBox.Controls.Add(this.btnMain1);
            this.mapGroupBox.Location = new System.Drawing.Point(52, 158);
            this.mapGroupBox.Name = "mapGroupBox";
            this.mapGroupBox.Size = new System.Drawing.Size(359, 93);
            this.mapGroupBox.TabIndex = 97;
            this.mapGroupBox.TabStop = false;
            // 
            // linkLabVer
            // 
            this.linkLabVer.AutoSize = true;
            this.linkLabVer.LinkColor = System.Drawing.Color.FromArgb(6, 128, 9);
            this.linkLabVer.Location = new System.Drawing.Point(175, 66);
            this.linkLabVer.Name = "linkLabVer";
            this.linkLabVer.Size = new System.Drawing.Size(77, 12);
            this.linkLabVer.TabIndex = 74;
            this.linkLabVer.TabStop = true;
            this.linkLabVer.Text = "查看版本介绍";
            this.linkLabVer.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabVer_LinkClicked);
            // 
            // picMap
            // 
            this.picMap.BackgroundImage = Resource1.navi_map;
            this.picMap.Location = new System.Drawing.Point(8, 18);
            this.picMap.Name = "picMap";
            this.picMap.Size = new System.Drawing.Size(17, 17);
            this.picMap.TabIndex = 85;
            this.picMap.TabStop = false;
            // 
            // lblMap
            // 
            this.lblMap.AutoSize = true;
            this.lblMap.BackColor = System.Drawing.Color.Transparent;
            this.lblMap.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.lblMap.ForeColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.lblMap.Location = new System.Drawing.Point(28, 18);
            this.lblMap.Name = "lblMap";
            this.lblMap.Size = new System.Drawing.Size(71, 15);
            this.lblMap.TabIndex = 84;
            this.lblMap.Text = "地图升级";
            // 
            // labVerName
            // 
            this.labVerName.BackColor = System.Drawing.Color.Transparent;
            this.labVerName.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labVerName.ForeColor = System.Drawing.Color.Gray;
            this.labVerName.Location = new System.Drawing.Point(27, 42);
            this.labVerName.Name = "labVerName";
            this.labVerName.Size = new System.Drawing.Size(220, 36);
            this.labVerName.TabIndex = 73;
            this.labVerName.Text = "新版本名称：";
            // 
            // labDevInfo
            // 
            this.labDevInfo.AutoSize = true;
            this.labDevInfo.BackColor = System.Drawing.Color.Transparent;
            this.labDevInfo.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labDevInfo.ForeColor = System.Drawing.Color.FromArgb(77, 156, 29);
            this.labDevInfo.Location = new System.Drawing.Point(97, 19);
            this.labDevInfo.Name = "labDevInfo";
            this.labDevInfo.Size = new System.Drawing.Size(164, 13);
            this.labDevInfo.TabIndex = 5;
            this.labDevInfo.Text = "(已连接设备有可升级版本)";
            // 
            // btnMain1
            // 
            this.btnMain1.BackColor = System.Drawing.Color.Transparent;
            this.btnMain1.BackgroundImage = Resource1.btn90x30_1;
            this.btnMain1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnMain1.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnMain1.FlatAppearance.BorderSize = 0;
            this.btnMain1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnMain1.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.btnMain1.ForeColor = System.Drawing.Color.Green;
            this.btnMain1.Location = new System.Drawing.Point(258, 48);
            this.btnMain1.Name = "btnMain1";
            this.btnMain1.Size = new System.Drawing.Size(90, 30);
            this.btnMain1.TabIndex = 81;
            this.btnMain1.Text = "开始升级";
            this.btnMain1.UseVisualStyleBackColor = false;
            this.btnMain1.Click += new System.EventHandler(this.btnMain1_Click);
            // 
            // labDevVersion
            // 
            this.labDevVersion.BackColor = System.Drawing.Color.White;
            this.labDevVersion.Font = new System.Drawing.Font("宋体", 9F);
            this.labDevVersion.ForeColor = System.Drawing.Color.Gray;
            this.labDevVersion.Location = new System.Drawing.Point(156, 122);
            this.labDevVersion.Name = "labDevVersion";
            this.labDevVersion.Size = new System.Drawing.Size(245, 14);
            this.labDevVersion.TabIndex = 94;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImage = Resource1.navi_info;
            this.pictureBox1.Location = new System.Drawing.Point(60, 81);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(17, 17);
            this.pictureBox1.TabIndex = 96;
            this.pictureBox1.TabStop = false;
            // 
            // labOldVerName
            // 
            this.labOldVerName.BackColor = System.Drawing.Color.White;
            this.labOldVerName.Font = new System.Drawing.Font("宋体", 9F);
            this.labOldVerName.ForeColor = System.Drawing.Color.Gray;
            this.labOldVerName.Location = new System.Drawing.Point(156, 100);
            this.labOldVerName.Name = "labOldVerName";
            this.labOldVerName.Size = new System.Drawing.Size(247, 14);
            this.labOldVerName.TabIndex = 95;
            // 
            // labVersion
            // 
            this.labVersion.AutoSize = true;
            this.labVersion.BackColor = System.Drawing.Color.White;
            this.labVersion.Font = new System.Drawing.Font("宋体", 9F);
            this.labVersion.ForeColor = System.Drawing.Color.Gray;
            this.labVersion.Location = new System.Drawing.Point(91, 123);
            this.labVersion.Name = "labVersion";
            this.labVersion.Size = new System.Drawing.Size(65, 12);
            this.labVersion.TabIndex = 93;
            this.labVersion.Text = "版 本 号：";
            // 
            // labDveName
            // 
            this.labDveName.AutoSize = true;
            this.labDveName.BackColor = System.Drawing.Color.White;
            this.labDveName.Font = new System.Drawing.Font("宋体", 9F);
            this.labDveName.ForeColor = System.Drawing.Color.Gray;
            this.labDveName.Location = new System.Drawing.Point(91, 101);
            this.labDveName.Name = "labDveName";
            this.labDveName.Size = new System.Drawing.Size(65, 12);
            this.labDveName.TabIndex = 92;
            this.labDveName.Text = "版本名称：";
            // 
            // labInfo
            // 
            this.labInfo.AutoSize = true;
            this.labInfo.BackColor = System.Drawing.Color.White;
            this.labInfo.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.labInfo.ForeColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.labInfo.Location = new System.Drawing.Point(80, 81);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(71, 15);
            this.labInfo.TabIndex = 91;
            this.labInfo.Text = "设备信息";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.label1.Location = new System.Drawing.Point(-19, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(437, 12);
            this.label1.TabIndex = 88;
            this.label1.Text = "________________________________________________________________________";
            // 
            // labMacName
            // 
            this.labMacName.BackColor = System.Drawing.Color.White;
            this.labMacName.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.labMacName.ForeColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.labMacName.Location = new System.Drawing.Point(129, 35);
            this.labMacName.Name = "labMacName";
            this.labMacName.Size = new System.Drawing.Size(264, 33);
            this.labMacName.TabIndex = 6;
            this.labMacName.Text = "/已连接";
            // 
            // piclogo
            // 
            this.piclogo.Image = Resource1.car;
            this.piclogo.Location = new System.Drawing.Point(51, 11);
            this.piclogo.Name = "piclogo";
            this.piclogo.Size = new System.Drawing.Size(72, 63);
            this.piclogo.TabIndex = 5;
            this.piclogo.TabStop = false;
            // 
            // specGroupBox
            // 
            this.specGroupBox.BackColor = System.Drawing.Color.White;
            this.specGroupBox.Controls.Add(this.plTh);
            this.specGroupBox.Controls.Add(this.picSpec);
            this.specGroupBox.Controls.Add(this.lblSpec);
            this.specGroupBox.Controls.Add(this.linkLabSpec);
            this.specGroupBox.Controls.Add(this.btnSpec);
            this.specGroupBox.Controls.Add(this.labSpecUpInfo);
            this.specGroupBox.Location = new System.Drawing.Point(52, 247);
            this.specGroupBox.Name = "specGroupBox";
            this.specGroupBox.Size = new System.Drawing.Size(359, 140);
            this.specGroupBox.TabIndex = 100;
            this.specGroupBox.TabStop = false;
            // 
            // plTh
            // 
            this.plTh.Location = new System.Drawing.Point(11, 43);
            this.plTh.Name = "plTh";
            this.plTh.Size = new System.Drawing.Size(341, 94);
            this.plTh.TabIndex = 89;
            // 
            // picSpec
            // 
            this.picSpec.BackgroundImage = Resource1.navi_spec;
            this.picSpec.Location = new System.Drawing.Point(8, 16);
            this.picSpec.Name = "picSpec";
            this.picSpec.Size = new System.Drawing.Size(17, 17);
            this.picSpec.TabIndex = 88;
            this.picSpec.TabStop = false;
            // 
            // lblSpec
            // 
            this.lblSpec.AutoSize = true;
            this.lblSpec.BackColor = System.Drawing.Color.Transparent;
            this.lblSpec.Font = new System.Drawing.Font("宋体", 11F, System.Drawing.FontStyle.Bold);
            this.lblSpec.ForeColor = System.Drawing.Color.FromArgb(90, 90, 90);
            this.lblSpec.Location = new System.Drawing.Point(31, 16);
            this.lblSpec.Name = "lblSpec";
            this.lblSpec.Size = new System.Drawing.Size(71, 15);
            this.lblSpec.TabIndex = 85;
            this.lblSpec.Text = "月度精选";
            // 
            // linkLabSpec
            // 
            this.linkLabSpec.AutoSize = true;
            this.linkLabSpec.LinkColor = System.Drawing.Color.FromArgb(6, 128, 9);
            this.linkLabSpec.Location = new System.Drawing.Point(160, 40);
            this.linkLabSpec.Name = "linkLabSpec";
            this.linkLabSpec.Size = new System.Drawing.Size(77, 12);
            this.linkLabSpec.TabIndex = 87;
            this.linkLabSpec.TabStop = true;
            this.linkLabSpec.Text = "查看专题介绍";
            this.linkLabSpec.Visible = false;
            // 
            // btnSpec
            // 
            this.btnSpec.BackColor = System.Drawing.Color.Transparent;
            this.btnSpec.BackgroundImage = Resource1.btn90x30_4;
            this.btnSpec.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnSpec.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(42, 108, 47);
            this.btnSpec.FlatAppearance.BorderSize = 0;
            this.btnSpec.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSpec.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.btnSpec.ForeColor = System.Drawing.Color.Gray;
            this.btnSpec.Location = new System.Drawing.Point(259, 10);
            this.btnSpec.Name = "btnSpec";
            this.btnSpec.Size = new System.Drawing.Size(90, 30);
            this.btnSpec.TabIndex = 83;
            this.btnSpec.Text = "全部更新";
            this.btnSpec.UseVisualStyleBackColor = false;
            this.btnSpec.Click += new System.EventHandler(this.btnSpec_Click);
            // 
            // labSpecUpInfo
            // 
            this.labSpecUpInfo.AutoSize = true;
            this.labSpecUpInfo.BackColor = System.Drawing.Color.Transparent;
            this.labSpecUpInfo.Font = new System.Drawing.Font("宋体", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.labSpecUpInfo.ForeColor = System.Drawing.Color.Gray;
            this.labSpecUpInfo.Location = new System.Drawing.Point(30, 40);
            this.labSpecUpInfo.Name = "labSpecUpInfo";
            this.labSpecUpInfo.Size = new System.Drawing.Size(111, 13);
            this.labSpecUpInfo.TabIndex = 86;
            this.labSpecUpInfo.Text = "当前版本已是最新";
            this.labSpecUpInfo.Visible = false;
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmMacInfoNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(423, 780);
            this.Controls.Add(this.plLink);
            this.Controls.Add(this.plNoDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmMacInfoNew";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "frmMacInfoNew";
            this.Load += new System.EventHandler(this.frmMacInfoNew_Load);
            this.plNoDevice.ResumeLayout(false);
            this.plNoDevice.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.piccoment2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picInfo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picNoConn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picTop)).EndInit();
            this.plLink.ResumeLayout(false);
            this.plLink.PerformLayout();
            this.mapGroupBox.ResumeLayout(false);
            this.mapGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.piclogo)).EndInit();
            this.specGroupBox.ResumeLayout(false);
            this.specGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picSpec)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel plNoDevice;
        private System.Windows.Forms.Button cldbtnRe1;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private System.Windows.Forms.Label labtop;
        private System.Windows.Forms.PictureBox picTop;
        private System.Windows.Forms.Label labline;
        private System.Windows.Forms.Panel plLink;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labMacName;
        private System.Windows.Forms.PictureBox piclogo;
        private System.Windows.Forms.Label labDevVersion;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label labOldVerName;
        private System.Windows.Forms.Label labVersion;
        private System.Windows.Forms.Label labDveName;
        private System.Windows.Forms.Label labInfo;
        private System.Windows.Forms.Label lblCamera;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox mapGroupBox;
        private System.Windows.Forms.PictureBox picMap;
        private System.Windows.Forms.Label lblMap;
        private System.Windows.Forms.Label labVerName;
        private System.Windows.Forms.LinkLabel linkLabVer;
        private System.Windows.Forms.Label labDevInfo;
        private System.Windows.Forms.Button btnMain1;
        private System.Windows.Forms.GroupBox specGroupBox;
        private System.Windows.Forms.PictureBox picSpec;
        private System.Windows.Forms.Label lblSpec;
        private System.Windows.Forms.LinkLabel linkLabSpec;
        private System.Windows.Forms.Button btnSpec;
        private System.Windows.Forms.Label labSpecUpInfo;
        private System.Windows.Forms.Panel plTh;
        private System.Windows.Forms.Timer timer1;
    }
}
