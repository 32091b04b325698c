using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace pcNaviOne
{
    public class frmMain : Form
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

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.panel1 = new System.Windows.Forms.Panel();
            this.picTitle = new System.Windows.Forms.PictureBox();
            this.picLogin = new System.Windows.Forms.PictureBox();
            this.lblDevice = new System.Windows.Forms.Label();
            this.picDevice = new System.Windows.Forms.PictureBox();
            this.picMax = new System.Windows.Forms.PictureBox();
            this.picMin = new System.Windows.Forms.PictureBox();
            this.cmsSys = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiLogin = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiLiveUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiSet = new System.Windows.Forms.ToolStripMenuItem();
            this.notifyMain = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsNotify = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.打开ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.个人资料ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.设置ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.picIndex = new System.Windows.Forms.PictureBox();
            this.picUpgrade = new System.Windows.Forms.PictureBox();
            this.picBack = new System.Windows.Forms.PictureBox();
            this.picUpload = new System.Windows.Forms.PictureBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.picHomeMessage = new System.Windows.Forms.PictureBox();
            this.picPersonMessage = new System.Windows.Forms.PictureBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labHomeMsgNum = new System.Windows.Forms.LinkLabel();
            this.labPersonMsgNum = new System.Windows.Forms.LinkLabel();
            this.lblState = new System.Windows.Forms.Label();
            this.picMyDevice = new System.Windows.Forms.PictureBox();
            this.tsmiExit = new System.Windows.Forms.ToolStripMenuItem();
            this.wbBottom = new GarsaVex.Control.ObdarexWebBrowser();
            this.picFeedback = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.kmoney = new System.Windows.Forms.LinkLabel();
            this.PicBoxKb = new System.Windows.Forms.PictureBox();
            this.helpSys = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.help = new System.Windows.Forms.ToolStripMenuItem();
            this.feedBack = new System.Windows.Forms.ToolStripMenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.lblVer = new System.Windows.Forms.Label();
            this.lblDebug = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMin)).BeginInit();
            this.cmsSys.SuspendLayout();
            this.cmsNotify.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIndex)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUpgrade)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBack)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUpload)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHomeMessage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPersonMessage)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picMyDevice)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFeedback)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxKb)).BeginInit();
            this.helpSys.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(760, 395);
            this.panel1.TabIndex = 0;
            // 
            // picTitle
            // 
            this.picTitle.BackgroundImage = global::pcNaviOne.Resource1.置灰头像_03;
            this.picTitle.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picTitle.ErrorImage = ((System.Drawing.Image)(resources.GetObject("picTitle.ErrorImage")));
            this.picTitle.Location = new System.Drawing.Point(12, 47);
            this.picTitle.Name = "picTitle";
            this.picTitle.Size = new System.Drawing.Size(58, 58);
            this.picTitle.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picTitle.TabIndex = 31;
            this.picTitle.TabStop = false;
            this.picTitle.Click += new System.EventHandler(this.picTitle_Click);
            this.picTitle.MouseEnter += new System.EventHandler(this.picTitle_MouseEnter);
            this.picTitle.MouseLeave += new System.EventHandler(this.picTitle_MouseLeave);
            // 
            // picLogin
            // 
            this.picLogin.BackColor = System.Drawing.Color.Transparent;
            this.picLogin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picLogin.Enabled = false;
            this.picLogin.Image = global::pcNaviOne.Resource1.Menu_ico;
            this.picLogin.Location = new System.Drawing.Point(634, 0);
            this.picLogin.Name = "picLogin";
            this.picLogin.Size = new System.Drawing.Size(44, 24);
            this.picLogin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picLogin.TabIndex = 27;
            this.picLogin.TabStop = false;
            this.picLogin.Click += new System.EventHandler(this.picLogin_Click);
            this.picLogin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picLogin_MouseDown);
            this.picLogin.MouseEnter += new System.EventHandler(this.picLogin_MouseEnter);
            this.picLogin.MouseLeave += new System.EventHandler(this.picLogin_MouseLeave);
            // 
            // lblDevice
            // 
            this.lblDevice.BackColor = System.Drawing.Color.Transparent;
            this.lblDevice.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblDevice.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.lblDevice.Location = new System.Drawing.Point(106, 93);
            this.lblDevice.Name = "lblDevice";
            this.lblDevice.Size = new System.Drawing.Size(211, 27);
            this.lblDevice.TabIndex = 33;
            this.lblDevice.Text = "设备未连接";
            this.lblDevice.UseCompatibleTextRendering = true;
            // 
            // picDevice
            // 
            this.picDevice.BackColor = System.Drawing.Color.Transparent;
            this.picDevice.Image = global::pcNaviOne.Resource1.Device1;
            this.picDevice.Location = new System.Drawing.Point(84, 88);
            this.picDevice.Name = "picDevice";
            this.picDevice.Size = new System.Drawing.Size(19, 19);
            this.picDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picDevice.TabIndex = 32;
            this.picDevice.TabStop = false;
            // 
            // picMax
            // 
            this.picMax.BackColor = System.Drawing.Color.Transparent;
            this.picMax.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMax.Image = global::pcNaviOne.Resource1.C_ico;
            this.picMax.Location = new System.Drawing.Point(722, 0);
            this.picMax.Name = "picMax";
            this.picMax.Size = new System.Drawing.Size(44, 24);
            this.picMax.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMax.TabIndex = 35;
            this.picMax.TabStop = false;
            this.picMax.Click += new System.EventHandler(this.picMax_Click);
            this.picMax.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMax_MouseDown);
            this.picMax.MouseEnter += new System.EventHandler(this.picMax_MouseEnter);
            this.picMax.MouseLeave += new System.EventHandler(this.picMax_MouseLeave);
            // 
            // picMin
            // 
            this.picMin.BackColor = System.Drawing.Color.Transparent;
            this.picMin.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMin.Image = global::pcNaviOne.Resource1.S_ico21;
            this.picMin.Location = new System.Drawing.Point(678, 0);
            this.picMin.Name = "picMin";
            this.picMin.Size = new System.Drawing.Size(44, 24);
            this.picMin.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMin.TabIndex = 34;
            this.picMin.TabStop = false;
            this.picMin.Click += new System.EventHandler(this.picMin_Click);
            this.picMin.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMin_MouseDown);
            this.picMin.MouseEnter += new System.EventHandler(this.picMin_MouseEnter);
            this.picMin.MouseLeave += new System.EventHandler(this.picMin_MouseLeave);
            // 
            // cmsSys
            // 
            this.cmsSys.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(241)))), ((int)(((byte)(178)))));
            this.cmsSys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiLogin,
            this.tsmiDevice,
            this.toolStripSeparator1,
            this.tsmiInfo,
            this.tsmiLiveUpdate,
            this.tsmiUpdate,
            this.toolStripSeparator2,
            this.tsmiAbout,
            this.toolStripSeparator3,
            this.tsmiSet});
            this.cmsSys.Name = "cmsSys";
            this.cmsSys.ShowImageMargin = false;
            this.cmsSys.Size = new System.Drawing.Size(122, 176);
            // 
            // tsmiLogin
            // 
            this.tsmiLogin.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiLogin.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.tsmiLogin.Name = "tsmiLogin";
            this.tsmiLogin.Size = new System.Drawing.Size(121, 22);
            this.tsmiLogin.Text = "　　切换用户";
            this.tsmiLogin.Visible = false;
            // 
            // tsmiDevice
            // 
            this.tsmiDevice.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiDevice.Name = "tsmiDevice";
            this.tsmiDevice.Size = new System.Drawing.Size(121, 22);
            this.tsmiDevice.Text = "　　修改头像";
            this.tsmiDevice.Click += new System.EventHandler(this.tsmiDevice_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.ForeColor = System.Drawing.Color.DarkGreen;
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(118, 6);
            // 
            // tsmiInfo
            // 
            this.tsmiInfo.Font = new System.Drawing.Font("宋体", 9F);
            this.tsmiInfo.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiInfo.Name = "tsmiInfo";
            this.tsmiInfo.Size = new System.Drawing.Size(121, 22);
            this.tsmiInfo.Text = "　　个人资料";
            this.tsmiInfo.Click += new System.EventHandler(this.tsmiSet_Click);
            // 
            // tsmiLiveUpdate
            // 
            this.tsmiLiveUpdate.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiLiveUpdate.Name = "tsmiLiveUpdate";
            this.tsmiLiveUpdate.Size = new System.Drawing.Size(121, 22);
            this.tsmiLiveUpdate.Text = "　　密码安全";
            this.tsmiLiveUpdate.Click += new System.EventHandler(this.tsmiLiveUpdate_Click);
            // 
            // tsmiUpdate
            // 
            this.tsmiUpdate.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiUpdate.Name = "tsmiUpdate";
            this.tsmiUpdate.Size = new System.Drawing.Size(121, 22);
            this.tsmiUpdate.Text = "　　检查更新";
            this.tsmiUpdate.Click += new System.EventHandler(this.tsmiUpdate_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.ForeColor = System.Drawing.Color.DarkGreen;
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(118, 6);
            // 
            // tsmiAbout
            // 
            this.tsmiAbout.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiAbout.Name = "tsmiAbout";
            this.tsmiAbout.Size = new System.Drawing.Size(121, 22);
            this.tsmiAbout.Text = "　　关于软件";
            this.tsmiAbout.Click += new System.EventHandler(this.tsmiAbout_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.ForeColor = System.Drawing.Color.DarkGreen;
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(118, 6);
            // 
            // tsmiSet
            // 
            this.tsmiSet.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiSet.Name = "tsmiSet";
            this.tsmiSet.Size = new System.Drawing.Size(121, 22);
            this.tsmiSet.Text = "　　设置";
            this.tsmiSet.Click += new System.EventHandler(this.tsmiSet_Click_1);
            // 
            // notifyMain
            // 
            this.notifyMain.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.notifyMain.BalloonTipText = "凯立德导航助手";
            this.notifyMain.ContextMenuStrip = this.cmsNotify;
            this.notifyMain.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyMain.Icon")));
            this.notifyMain.Text = "凯立德导航助手";
            this.notifyMain.Visible = true;
            this.notifyMain.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyMain_MouseDoubleClick);
            // 
            // cmsNotify
            // 
            this.cmsNotify.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.打开ToolStripMenuItem,
            this.个人资料ToolStripMenuItem,
            this.设置ToolStripMenuItem,
            this.关于ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.cmsNotify.Name = "cmsNotify";
            this.cmsNotify.Size = new System.Drawing.Size(123, 114);
            // 
            // 打开ToolStripMenuItem
            // 
            this.打开ToolStripMenuItem.Name = "打开ToolStripMenuItem";
            this.打开ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.打开ToolStripMenuItem.Text = "打开";
            this.打开ToolStripMenuItem.Click += new System.EventHandler(this.打开ToolStripMenuItem_Click);
            // 
            // 个人资料ToolStripMenuItem
            // 
            this.个人资料ToolStripMenuItem.Name = "个人资料ToolStripMenuItem";
            this.个人资料ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.个人资料ToolStripMenuItem.Text = "个人资料";
            this.个人资料ToolStripMenuItem.Click += new System.EventHandler(this.个人资料ToolStripMenuItem_Click);
            // 
            // 设置ToolStripMenuItem
            // 
            this.设置ToolStripMenuItem.Name = "设置ToolStripMenuItem";
            this.设置ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.设置ToolStripMenuItem.Text = "设置";
            this.设置ToolStripMenuItem.Click += new System.EventHandler(this.设置ToolStripMenuItem_Click);
            // 
            // 关于ToolStripMenuItem
            // 
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.关于ToolStripMenuItem.Text = "关于";
            this.关于ToolStripMenuItem.Click += new System.EventHandler(this.关于ToolStripMenuItem_Click);
            // 
            // 退出ToolStripMenuItem
            // 
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(122, 22);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // picIndex
            // 
            this.picIndex.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picIndex.Image = global::pcNaviOne.Resource1.ico_index3;
            this.picIndex.Location = new System.Drawing.Point(323, 36);
            this.picIndex.Name = "picIndex";
            this.picIndex.Size = new System.Drawing.Size(82, 84);
            this.picIndex.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picIndex.TabIndex = 36;
            this.picIndex.TabStop = false;
            this.picIndex.EnabledChanged += new System.EventHandler(this.picIndex_EnabledChanged);
            this.picIndex.Click += new System.EventHandler(this.picIndex_Click);
            this.picIndex.DoubleClick += new System.EventHandler(this.picIndex_DoubleClick);
            this.picIndex.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picIndex_MouseDown);
            this.picIndex.MouseEnter += new System.EventHandler(this.picIndex_MouseEnter);
            this.picIndex.MouseLeave += new System.EventHandler(this.picIndex_MouseLeave);
            // 
            // picUpgrade
            // 
            this.picUpgrade.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picUpgrade.Enabled = false;
            this.picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
            this.picUpgrade.Location = new System.Drawing.Point(503, 36);
            this.picUpgrade.Name = "picUpgrade";
            this.picUpgrade.Size = new System.Drawing.Size(82, 84);
            this.picUpgrade.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picUpgrade.TabIndex = 38;
            this.picUpgrade.TabStop = false;
            this.picUpgrade.EnabledChanged += new System.EventHandler(this.picUpgrade_EnabledChanged);
            this.picUpgrade.Click += new System.EventHandler(this.picUpgrade_Click);
            this.picUpgrade.DoubleClick += new System.EventHandler(this.picUpgrade_DoubleClick);
            this.picUpgrade.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picUpgrade_MouseDown);
            this.picUpgrade.MouseEnter += new System.EventHandler(this.picUpgrade_MouseEnter);
            this.picUpgrade.MouseLeave += new System.EventHandler(this.picUpgrade_MouseLeave);
            // 
            // picBack
            // 
            this.picBack.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picBack.Enabled = false;
            this.picBack.Image = global::pcNaviOne.Resource1.ico_bf4;
            this.picBack.Location = new System.Drawing.Point(593, 36);
            this.picBack.Name = "picBack";
            this.picBack.Size = new System.Drawing.Size(82, 84);
            this.picBack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBack.TabIndex = 39;
            this.picBack.TabStop = false;
            this.picBack.EnabledChanged += new System.EventHandler(this.picBack_EnabledChanged);
            this.picBack.Click += new System.EventHandler(this.picBack_Click);
            this.picBack.DoubleClick += new System.EventHandler(this.picBack_DoubleClick);
            this.picBack.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picBack_MouseDown);
            this.picBack.MouseEnter += new System.EventHandler(this.picBack_MouseEnter);
            this.picBack.MouseLeave += new System.EventHandler(this.picBack_MouseLeave);
            // 
            // picUpload
            // 
            this.picUpload.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picUpload.Enabled = false;
            this.picUpload.Image = global::pcNaviOne.Resource1.ico_sc4;
            this.picUpload.Location = new System.Drawing.Point(683, 36);
            this.picUpload.Name = "picUpload";
            this.picUpload.Size = new System.Drawing.Size(82, 84);
            this.picUpload.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picUpload.TabIndex = 40;
            this.picUpload.TabStop = false;
            this.picUpload.EnabledChanged += new System.EventHandler(this.picUpload_EnabledChanged);
            this.picUpload.Click += new System.EventHandler(this.picUpload_Click);
            this.picUpload.DoubleClick += new System.EventHandler(this.picUpload_DoubleClick);
            this.picUpload.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picUpload_MouseDown);
            this.picUpload.MouseEnter += new System.EventHandler(this.picUpload_MouseEnter);
            this.picUpload.MouseLeave += new System.EventHandler(this.picUpload_MouseLeave);
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.BackColor = System.Drawing.Color.Transparent;
            this.lblUserName.Font = new System.Drawing.Font("宋体", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblUserName.ForeColor = System.Drawing.Color.Black;
            this.lblUserName.Location = new System.Drawing.Point(82, 44);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(72, 20);
            this.lblUserName.TabIndex = 41;
            this.lblUserName.Text = "请登录";
            this.lblUserName.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblUserName_MouseDown);
            this.lblUserName.MouseEnter += new System.EventHandler(this.lblUserName_MouseEnter);
            this.lblUserName.MouseLeave += new System.EventHandler(this.lblUserName_MouseLeave);
            // 
            // picHomeMessage
            // 
            this.picHomeMessage.BackColor = System.Drawing.Color.Transparent;
            this.picHomeMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picHomeMessage.Image = global::pcNaviOne.Resource1.msg;
            this.picHomeMessage.Location = new System.Drawing.Point(86, 67);
            this.picHomeMessage.Name = "picHomeMessage";
            this.picHomeMessage.Size = new System.Drawing.Size(17, 16);
            this.picHomeMessage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picHomeMessage.TabIndex = 44;
            this.picHomeMessage.TabStop = false;
            this.picHomeMessage.Click += new System.EventHandler(this.picHomeMessage_Click);
            this.picHomeMessage.MouseEnter += new System.EventHandler(this.picHomeMessage_MouseEnter);
            this.picHomeMessage.MouseLeave += new System.EventHandler(this.picHomeMessage_MouseLeave);
            // 
            // picPersonMessage
            // 
            this.picPersonMessage.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picPersonMessage.Image = global::pcNaviOne.Resource1.邮箱;
            this.picPersonMessage.Location = new System.Drawing.Point(126, 68);
            this.picPersonMessage.Name = "picPersonMessage";
            this.picPersonMessage.Size = new System.Drawing.Size(16, 13);
            this.picPersonMessage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picPersonMessage.TabIndex = 45;
            this.picPersonMessage.TabStop = false;
            this.picPersonMessage.Click += new System.EventHandler(this.picPersonMessage_Click);
            this.picPersonMessage.MouseEnter += new System.EventHandler(this.picPersonMessage_MouseEnter);
            this.picPersonMessage.MouseLeave += new System.EventHandler(this.picPersonMessage_MouseLeave);
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Transparent;
            this.splitContainer1.Location = new System.Drawing.Point(9, 127);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panel2);
            this.splitContainer1.Panel2Collapsed = true;
            this.splitContainer1.Size = new System.Drawing.Size(760, 395);
            this.splitContainer1.SplitterDistance = 364;
            this.splitContainer1.TabIndex = 49;
            // 
            // panel2
            // 
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(150, 46);
            this.panel2.TabIndex = 0;
            // 
            // labHomeMsgNum
            // 
            this.labHomeMsgNum.AutoSize = true;
            this.labHomeMsgNum.BackColor = System.Drawing.Color.Transparent;
            this.labHomeMsgNum.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.labHomeMsgNum.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labHomeMsgNum.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.labHomeMsgNum.Location = new System.Drawing.Point(105, 69);
            this.labHomeMsgNum.Name = "labHomeMsgNum";
            this.labHomeMsgNum.Size = new System.Drawing.Size(11, 12);
            this.labHomeMsgNum.TabIndex = 54;
            this.labHomeMsgNum.TabStop = true;
            this.labHomeMsgNum.Text = "0";
            this.labHomeMsgNum.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labHomeMsgNum_LinkClicked);
            this.labHomeMsgNum.MouseEnter += new System.EventHandler(this.labHomeMsgNum_MouseEnter);
            this.labHomeMsgNum.MouseLeave += new System.EventHandler(this.labHomeMsgNum_MouseLeave);
            // 
            // labPersonMsgNum
            // 
            this.labPersonMsgNum.AutoSize = true;
            this.labPersonMsgNum.BackColor = System.Drawing.Color.Transparent;
            this.labPersonMsgNum.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.labPersonMsgNum.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.labPersonMsgNum.Location = new System.Drawing.Point(145, 69);
            this.labPersonMsgNum.Name = "labPersonMsgNum";
            this.labPersonMsgNum.Size = new System.Drawing.Size(11, 12);
            this.labPersonMsgNum.TabIndex = 55;
            this.labPersonMsgNum.TabStop = true;
            this.labPersonMsgNum.Text = "0";
            this.labPersonMsgNum.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.labPersonMsgNum_LinkClicked);
            this.labPersonMsgNum.MouseEnter += new System.EventHandler(this.labPersonMsgNum_MouseEnter);
            this.labPersonMsgNum.MouseLeave += new System.EventHandler(this.labPersonMsgNum_MouseLeave);
            // 
            // lblState
            // 
            this.lblState.AutoSize = true;
            this.lblState.BackColor = System.Drawing.Color.Transparent;
            this.lblState.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblState.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.lblState.Location = new System.Drawing.Point(181, 36);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(35, 17);
            this.lblState.TabIndex = 58;
            this.lblState.Text = "11111";
            this.lblState.UseCompatibleTextRendering = true;
            // 
            // picMyDevice
            // 
            this.picMyDevice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picMyDevice.Enabled = false;
            this.picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb4;
            this.picMyDevice.Location = new System.Drawing.Point(413, 36);
            this.picMyDevice.Name = "picMyDevice";
            this.picMyDevice.Size = new System.Drawing.Size(82, 84);
            this.picMyDevice.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picMyDevice.TabIndex = 37;
            this.picMyDevice.TabStop = false;
            this.picMyDevice.EnabledChanged += new System.EventHandler(this.picMyNavi_EnabledChanged);
            this.picMyDevice.Click += new System.EventHandler(this.picMyNavi_Click);
            this.picMyDevice.DoubleClick += new System.EventHandler(this.picMyNavi_MouseEnter);
            this.picMyDevice.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picMyNavi_MouseDown);
            this.picMyDevice.MouseEnter += new System.EventHandler(this.picMyNavi_MouseEnter);
            this.picMyDevice.MouseLeave += new System.EventHandler(this.picMyNavi_MouseLeave);
            // 
            // tsmiExit
            // 
            this.tsmiExit.ForeColor = System.Drawing.Color.DarkGreen;
            this.tsmiExit.Name = "tsmiExit";
            this.tsmiExit.Size = new System.Drawing.Size(141, 22);
            this.tsmiExit.Text = "     退出";
            this.tsmiExit.Click += new System.EventHandler(this.tsmiExit_Click);
            // 
            // wbBottom
            // 
            this.wbBottom.isError = true;
            this.wbBottom.Location = new System.Drawing.Point(6, 528);
            this.wbBottom.MinimumSize = new System.Drawing.Size(20, 20);
            this.wbBottom.Name = "wbBottom";
            this.wbBottom.ScrollBarsEnabled = false;
            this.wbBottom.Size = new System.Drawing.Size(769, 27);
            this.wbBottom.TabIndex = 57;
            // 
            // picFeedback
            // 
            this.picFeedback.BackColor = System.Drawing.Color.Transparent;
            this.picFeedback.Cursor = System.Windows.Forms.Cursors.Hand;
            this.picFeedback.Enabled = false;
            this.picFeedback.Image = global::pcNaviOne.Resource1.feedback;
            this.picFeedback.Location = new System.Drawing.Point(590, 0);
            this.picFeedback.Name = "picFeedback";
            this.picFeedback.Size = new System.Drawing.Size(44, 24);
            this.picFeedback.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picFeedback.TabIndex = 60;
            this.picFeedback.TabStop = false;
            this.picFeedback.Click += new System.EventHandler(this.picFeedback_Click);
            this.picFeedback.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picFeedback_MouseDown);
            this.picFeedback.MouseEnter += new System.EventHandler(this.picFeedback_MouseEnter);
            this.picFeedback.MouseLeave += new System.EventHandler(this.picFeedback_MouseLeave);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // kmoney
            // 
            this.kmoney.AutoSize = true;
            this.kmoney.BackColor = System.Drawing.Color.Transparent;
            this.kmoney.LinkBehavior = System.Windows.Forms.LinkBehavior.HoverUnderline;
            this.kmoney.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(77)))), ((int)(((byte)(0)))));
            this.kmoney.Location = new System.Drawing.Point(181, 69);
            this.kmoney.Name = "kmoney";
            this.kmoney.Size = new System.Drawing.Size(35, 12);
            this.kmoney.TabIndex = 61;
            this.kmoney.TabStop = true;
            this.kmoney.Text = "K币:0";
            this.kmoney.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.kmoney_LinkClicked);
            this.kmoney.MouseEnter += new System.EventHandler(this.kmoney_MouseEnter);
            this.kmoney.MouseLeave += new System.EventHandler(this.kmoney_MouseLeave);
            // 
            // PicBoxKb
            // 
            this.PicBoxKb.BackColor = System.Drawing.Color.Transparent;
            this.PicBoxKb.Cursor = System.Windows.Forms.Cursors.Hand;
            this.PicBoxKb.Image = global::pcNaviOne.Resource1.kmoney;
            this.PicBoxKb.Location = new System.Drawing.Point(165, 69);
            this.PicBoxKb.Name = "PicBoxKb";
            this.PicBoxKb.Size = new System.Drawing.Size(14, 14);
            this.PicBoxKb.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.PicBoxKb.TabIndex = 62;
            this.PicBoxKb.TabStop = false;
            this.PicBoxKb.Click += new System.EventHandler(this.PicBoxKb_Click);
            this.PicBoxKb.MouseEnter += new System.EventHandler(this.PicBoxKb_MouseEnter);
            this.PicBoxKb.MouseLeave += new System.EventHandler(this.PicBoxKb_MouseLeave);
            // 
            // helpSys
            // 
            this.helpSys.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(241)))), ((int)(((byte)(178)))));
            this.helpSys.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.help,
            this.feedBack});
            this.helpSys.Name = "cmsSys";
            this.helpSys.ShowImageMargin = false;
            this.helpSys.Size = new System.Drawing.Size(98, 48);
            // 
            // help
            // 
            this.help.ForeColor = System.Drawing.Color.DarkGreen;
            this.help.ImageTransparentColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.help.Name = "help";
            this.help.Size = new System.Drawing.Size(97, 22);
            this.help.Text = "　　帮助";
            this.help.Click += new System.EventHandler(this.help_Click);
            // 
            // feedBack
            // 
            this.feedBack.ForeColor = System.Drawing.Color.DarkGreen;
            this.feedBack.Name = "feedBack";
            this.feedBack.Size = new System.Drawing.Size(97, 22);
            this.feedBack.Text = "　　反馈";
            this.feedBack.Click += new System.EventHandler(this.feedBack_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(276, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 63;
            this.label1.Text = "label1";
            // 
            // lblVer
            // 
            this.lblVer.AutoSize = true;
            this.lblVer.BackColor = System.Drawing.Color.Transparent;
            this.lblVer.ForeColor = System.Drawing.Color.Silver;
            this.lblVer.Location = new System.Drawing.Point(163, 9);
            this.lblVer.Name = "lblVer";
            this.lblVer.Size = new System.Drawing.Size(0, 12);
            this.lblVer.TabIndex = 64;
            // 
            // lblDebug
            // 
            this.lblDebug.AutoSize = true;
            this.lblDebug.BackColor = System.Drawing.Color.Transparent;
            this.lblDebug.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblDebug.ForeColor = System.Drawing.Color.White;
            this.lblDebug.Location = new System.Drawing.Point(512, 5);
            this.lblDebug.Name = "lblDebug";
            this.lblDebug.Size = new System.Drawing.Size(0, 16);
            this.lblDebug.TabIndex = 65;
            // 
            // frmMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.ClientSize = new System.Drawing.Size(780, 560);
            this.Controls.Add(this.lblVer);
            this.Controls.Add(this.PicBoxKb);
            this.Controls.Add(this.kmoney);
            this.Controls.Add(this.lblDebug);
            this.Controls.Add(this.picFeedback);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.wbBottom);
            this.Controls.Add(this.labPersonMsgNum);
            this.Controls.Add(this.labHomeMsgNum);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.picPersonMessage);
            this.Controls.Add(this.picHomeMessage);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblUserName);
            this.Controls.Add(this.picDevice);
            this.Controls.Add(this.picMax);
            this.Controls.Add(this.picBack);
            this.Controls.Add(this.picUpload);
            this.Controls.Add(this.picUpgrade);
            this.Controls.Add(this.picLogin);
            this.Controls.Add(this.picMin);
            this.Controls.Add(this.picTitle);
            this.Controls.Add(this.picIndex);
            this.Controls.Add(this.picMyDevice);
            this.Controls.Add(this.lblDevice);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "凯立德导航助手";
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseDown);
            this.Resize += new System.EventHandler(this.frmMain_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.picTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picLogin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picMin)).EndInit();
            this.cmsSys.ResumeLayout(false);
            this.cmsNotify.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picIndex)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUpgrade)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBack)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picUpload)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHomeMessage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picPersonMessage)).EndInit();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picMyDevice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picFeedback)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PicBoxKb)).EndInit();
            this.helpSys.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox picTitle;
        private System.Windows.Forms.PictureBox picLogin;
        private System.Windows.Forms.Label lblDevice;
        private System.Windows.Forms.PictureBox picDevice;
        private System.Windows.Forms.PictureBox picMax;
        private System.Windows.Forms.PictureBox picMin;
        private System.Windows.Forms.ContextMenuStrip cmsSys;
        private System.Windows.Forms.ToolStripMenuItem tsmiLogin;
        private System.Windows.Forms.ToolStripMenuItem tsmiDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiInfo;
        private System.Windows.Forms.ToolStripMenuItem tsmiLiveUpdate;
        private System.Windows.Forms.ToolStripMenuItem tsmiAbout;
        private System.Windows.Forms.NotifyIcon notifyMain;
        private System.Windows.Forms.ContextMenuStrip cmsNotify;
        private System.Windows.Forms.ToolStripMenuItem 打开ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 个人资料ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 关于ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 退出ToolStripMenuItem;
        private System.Windows.Forms.PictureBox picIndex;
        private System.Windows.Forms.PictureBox picUpgrade;
        private System.Windows.Forms.PictureBox picBack;
        private System.Windows.Forms.PictureBox picUpload;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.PictureBox picHomeMessage;
        private System.Windows.Forms.PictureBox picPersonMessage;
        private System.Windows.Forms.ToolStripMenuItem tsmiSet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem tsmiUpdate;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private GarsaVex.Control.ObdarexWebBrowser indexpage;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.LinkLabel labHomeMsgNum;
        private System.Windows.Forms.LinkLabel labPersonMsgNum;
        private System.Windows.Forms.Panel panel2;
        private GarsaVex.Control.ObdarexWebBrowser wbBottom;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.PictureBox picMyDevice;
        private System.Windows.Forms.ToolStripMenuItem tsmiExit;
        private System.Windows.Forms.PictureBox picFeedback;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.LinkLabel kmoney;
        private System.Windows.Forms.PictureBox PicBoxKb;
        private System.Windows.Forms.ContextMenuStrip helpSys;
        private System.Windows.Forms.ToolStripMenuItem help;
        private System.Windows.Forms.ToolStripMenuItem feedBack;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblVer;
        private System.Windows.Forms.Label lblDebug;

        Fenrizo.Navione.Add.shellAdd _shellAdd = new Fenrizo.Navione.Add.shellAdd();
        Fenrizo.Navione.Back.shellBack _shellBack = new Fenrizo.Navione.Back.shellBack();
        Fenrizo.Navione.Update.shellFenrizoUpdate _shellFenrizoUpdate = new Fenrizo.Navione.Update.shellFenrizoUpdate();
        Fenrizo.Navione.MyNavi.shellFenrizoDevice _shellFenrizoDevice = new Fenrizo.Navione.MyNavi.shellFenrizoDevice();
        string selectImage = "frmIndex";
        Hashtable hsHisDevices = new Hashtable();
        
        public static string devPath = "";
        public static string devNaviPath = "";
        public static bool isMin = false;
        public static bool isShowAd = false;
        
        private Fenrizo.Base.Model.OBDAREXShell.StatusInfo _status = new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmMain, "", false);

        bool isMouseDown = false;
        bool _inNavioneflag = false;

        #region  [系统设置]
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SendMessage(IntPtr hwnd, int wMsg, int wParam, int lParam);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hwnd, bool bInvert);

        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;
        #endregion
        #region "常量"
        // 设备状态改变消息，其wParam参数用以标示出具体发生了什么  
        private const int WM_DEVICECHANGE = 0x0219;

        //判断动作，动作类型，详见：http://msdn.microsoft.com/en-us/library/aa363480(VS.85).aspx  
        private const int WM_DEVICEARRVIAL = 0x8000;    //有设备添加  
        private const int WM_DEVICEMOVECOMPLETE = 0x8004;   //表示有设备被移除  

        private const int WS_CLIPCHILDREN = 0x02000000;
        private const int WS_MINIMIZEBOX = 0x00020000;
        private const int WS_MAXIMIZEBOX = 0x00010000;
        private const int WS_SYSMENU = 0x00080000;
        private const int CS_DBLCLKS = 0x8;
        #endregion

        #region "窗体变量设计"
        private List<string> m_hisDrivers = new List<string>();
        private List<Drivers> m_PrevDrivers = new List<Drivers>();
        private bool timer2IsEnable = true;
        #endregion

        [System.Runtime.InteropServices.DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        private  GarsaVex.Navione.checkNaviMain _checkNaviMain = new GarsaVex.Navione.checkNaviMain();

        //用于窗体计数
        int iTimes = 1;

        public frmMain()
        {
            InitializeComponent();
            this.FormClosed += new FormClosedEventHandler(frmMain_FormClosed);
            this.FormClosing += new FormClosingEventHandler(frmMain_FormClosing);
            GarsaVex.NetWork.DeviceInfo.codeName = "utf-8";
            if (!Common.isDebug)
            {
                label1.Visible = true;
                lblState.Visible = true;
            }
            try
            {
                CheckKLDDHZS();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        #region 窗体显示
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Style = 33554432 | 524288 | 131072 | 65536;  // Turn on WS_CLIPCHILDREN , WS_SYSMENU , WS_MINIMIZEBOX , WS_MAXIMIZEBOX
                cp.ClassStyle = 8;   // CS_DBLCLKS  
                return cp;
            }
        }
        #endregion

        #region 窗体事件

        private void lblMove_Click(object sender, EventArgs e)
        {
        }

        private void lblMove_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                Point point = Control.MousePosition;
                point.Offset(mouseOffset.X, mouseOffset.Y);
                this.Location = point;
            }
        }

        private void lblMove_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
            }
        }

        private void lblMove_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int xOffset = -e.X;
                int yOffset = -e.Y;
                mouseOffset = new Point(xOffset, yOffset);
                isMouseDown = true;
            }
        }
        Point mouseOffset;
        private void picMax_MouseEnter(object sender, EventArgs e)
        {
            picMax.Image = global::pcNaviOne.Resource1.C_ico2;

            toolTip1.UseAnimation = true;
            toolTip1.Show("关闭", picMax, 0, picMax.Height);
        }

        private void picMax_MouseLeave(object sender, EventArgs e)
        {
            picMax.Image = global::pcNaviOne.Resource1.C_ico;

            toolTip1.Hide(picMax);
        }

        private void picMax_MouseDown(object sender, MouseEventArgs e)
        {
            picMax.Image = global::pcNaviOne.Resource1.C_ico3;
            toolTip1.Hide(picMax);
        }

        private void picMin_MouseEnter(object sender, EventArgs e)
        {
            picMin.Image = global::pcNaviOne.Resource1.S_ico22;
            toolTip1.UseAnimation = true;
            toolTip1.Show("最小化", picMin, 0, picMin.Height);
        }

        private void picMin_MouseLeave(object sender, EventArgs e)
        {
            picMin.Image = global::pcNaviOne.Resource1.S_ico21;
            toolTip1.Hide(picMin);
        }

        private void picMin_MouseDown(object sender, MouseEventArgs e)
        {
            picMin.Image = global::pcNaviOne.Resource1.S_ico23;
            toolTip1.Hide(picMin);
        }

        private void picLogin_MouseEnter(object sender, EventArgs e)
        {
            picLogin.Image = global::pcNaviOne.Resource1.Menu_ico2;

            toolTip1.UseAnimation = true;
            toolTip1.Show("设置", picLogin, 0, picLogin.Height);

        }

        private void picLogin_MouseLeave(object sender, EventArgs e)
        {
            picLogin.Image = global::pcNaviOne.Resource1.Menu_ico;

            toolTip1.Hide(picLogin);
        }

        private void picLogin_MouseDown(object sender, MouseEventArgs e)
        {
            picLogin.Image = global::pcNaviOne.Resource1.Menu_ico3;
            toolTip1.Hide(picLogin);
        }

        private void lblUserName_MouseEnter(object sender, EventArgs e)
        {
            toolTip1.UseAnimation = true;
            if (Common.loginuser != null && Common.loginuser.username != "")
            {
                toolTip1.Show(Common.loginuser.username, lblUserName, 0, lblUserName.Height);
            }
            else
            {
                toolTip1.Show("请登录", lblUserName, 0, lblUserName.Height);
            }
        }
        private void lblUserName_MouseDown(object sender, MouseEventArgs e)
        {
            toolTip1.Hide(lblUserName);
        }
        private void lblUserName_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(lblUserName);
        }

        private void picFeedback_MouseLeave(object sender, EventArgs e)
        {
            picFeedback.Image = global::pcNaviOne.Resource1.feedback;
            toolTip1.Hide(picFeedback);
        }

        private void picFeedback_MouseEnter(object sender, EventArgs e)
        {
            picFeedback.Image = global::pcNaviOne.Resource1.feedback2;
            toolTip1.UseAnimation = true;
            toolTip1.Show("在线帮助", picFeedback, 0, picFeedback.Height);
        }

        private void picFeedback_MouseDown(object sender, MouseEventArgs e)
        {
            picFeedback.Image = global::pcNaviOne.Resource1.feedback3;
            toolTip1.Hide(picFeedback);
        }

        private void picHomeMessage_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("未读提醒", picHomeMessage, 0, picHomeMessage.Height);
            }
        }

        private void picHomeMessage_MouseLeave(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.Hide(picHomeMessage);
            }
        }

        private void picPersonMessage_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("私人消息", picPersonMessage, 0, picPersonMessage.Height);
            }
        }

        private void picPersonMessage_MouseLeave(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.Hide(picPersonMessage);
            }
        }

        private void PicBoxKb_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("我的K币", PicBoxKb, 0, PicBoxKb.Height);
            }
        }

        private void PicBoxKb_MouseLeave(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.Hide(PicBoxKb);
            }
        }

        private void kmoney_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("我的K币", kmoney, 0, kmoney.Height);
            }
        }

        private void kmoney_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(kmoney);
        }

        private void labPersonMsgNum_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("私人消息", labPersonMsgNum, 0, labPersonMsgNum.Height);
            }
        }

        private void labPersonMsgNum_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(labPersonMsgNum);
        }

        private void labHomeMsgNum_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("未读提醒", labHomeMsgNum, 0, labHomeMsgNum.Height);
            }
        }

        private void labHomeMsgNum_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(labHomeMsgNum);
        }

        private void picTitle_MouseEnter(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                toolTip1.UseAnimation = true;
                toolTip1.Show("我的个人空间", picTitle, 0, picTitle.Height);
            }
        }

        private void picTitle_MouseLeave(object sender, EventArgs e)
        {
            toolTip1.Hide(picTitle);
        }
        #endregion

        #region 系统菜单
        private void picFeedback_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(),"", "主窗体", "帮助");
            }
            helpSys.Show(this, picBack.Location.X - 4, picBack.Location.Y - 12);
        }

        private void 关于ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "状态栏菜单", "关于");
                Fenrizo.Navione.Baseinfo.NavioneCommon.ShowAbout(null, FormStartPosition.CenterScreen);
            }
        }

        private void 设置ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "状态栏菜单", "设置");
            }
            Fenrizo.Navione.Baseinfo.NavioneCommon.ShowSet(Common.userid.ToString(), null, FormStartPosition.CenterScreen);
        }

        private void 个人资料ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "状态栏菜单", "个人资料");
            }
            string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=profile";
            reurl = HttpUtility.UrlEncode(reurl);
            try
            {
                System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void 打开ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "状态栏菜单", "打开");
            }
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
            isMin = false;
        }
        private void tsmiSet_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "个人资料");
                string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=profile";
                reurl = HttpUtility.UrlEncode(reurl);
                try
                {

                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
        }

        private void tsmiLiveUpdate_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "密码安全");
            }
            string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=profile&op=password";
            reurl = HttpUtility.UrlEncode(reurl);
            try
            {
                if (Common.loginuser != null)
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                else
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "member.php?mod=logging&action=login&viewlostpw");
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void picMax_Click(object sender, EventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "关闭");
                }

                string strIsTip = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "istip");
                if (strIsTip == "" || strIsTip == "false")
                {
                    frmExit frmexit = new frmExit();
                    frmexit.ShowDialog();
                    if (frmexit.DialogResult != DialogResult.Yes)
                    {
                        return;
                    }
                }

                string IsClose = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "isclose");
                if (IsClose == "true")
                {
                    ExitForm();
                }
                else
                {
                    this.WindowState = FormWindowState.Minimized;

                    this.Visible = false;
                    notifyMain.Visible = true;
                    isMin = true;
                }

            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "状态栏菜单", "退出");
                }
                ExitForm();
            }
            catch (Exception exerr)
            {
                Common.SaveLog(exerr);
            }
        }

        private void tsmiAbout_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "关于软件");
            }
            Fenrizo.Navione.Baseinfo.NavioneCommon.ShowAbout(null, FormStartPosition.CenterScreen);
        }
        #endregion

        private void picMin_Click(object sender, EventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "最小化");
                }
                this.WindowState = FormWindowState.Minimized;
                this.Visible = true;
                isMin = true;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void notifyMain_Click(object sender, EventArgs e)
        {
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
        }

        private void notifyMain_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Visible = true;
            this.WindowState = FormWindowState.Normal;
        }

        private void tsmiUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "检查更新");
                }
                string strFile = Application.StartupPath + "\\UpdateList.xml";
                Navi.Control.Autoupdate.AutoUpdate obj = new Navi.Control.Autoupdate.AutoUpdate();
                obj.UpdateFileName = "UpdateList.xml";
                int i = obj.CheckUpdate(strFile);
                if (i > 0)
                {
                    GarsaVex.Control.OBDAREXMessageBox.Shows(true,false,false,  "凯立德导航助手存在新版本,请重启升级助手更新", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, "凯立德导航助手当前为最新版本！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void lblPersonMsgNum_Click(object sender, EventArgs e)
        {

            if (Common.loginuser != null)
            {
                string reurl = Common.galnotecUrlHead + "plugin.php?id=mynavi:mynavi&act=aa";
                reurl = HttpUtility.UrlEncode(reurl);

                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
        }

        private void picTitle_Click(object sender, EventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "查看个人空间");
                    string reurl = Common.galnotecUrlHead + "home.php?mod=space&uid=" + Common.loginuser.id;
                    reurl = HttpUtility.UrlEncode(reurl);
                    try
                    {
                        System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                }
                else
                {
                    GotoModule("frmIndex", true, false);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void kmoney_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (Common.loginuser != null)
                {
                    Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "查看K币");
                    string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=k";
                    reurl = HttpUtility.UrlEncode(reurl);
                    try
                    {
                        System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                }
                else
                {
                    GotoModule("frmIndex", true, false);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }
        private void PicBoxKb_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "查看K币");
                string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=k";
                reurl = HttpUtility.UrlEncode(reurl);
                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            else
            {
                GotoModule("frmIndex", true, false);
            }
        }
         private void help_Click(object sender, EventArgs e)
            {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "帮助");
                string reurl = Common.galnotecUrlHead + "forum.php?mod=viewthread&tid=70506&page=1&extra=#pid477698";
                reurl = HttpUtility.UrlEncode(reurl);
                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
        }

        private void feedBack_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "反馈");
                string reurl = Common.galnotecUrlHead + "forum.php?mod=viewthread&tid=82220&extra=page%3D1";
                reurl = HttpUtility.UrlEncode(reurl);
                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
        }
        private void tsmiSet_Click_1(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "设置");
            }
            Fenrizo.Navione.Baseinfo.NavioneCommon.ShowSet(Common.userid.ToString(), null, FormStartPosition.CenterScreen);
        }

        private void tsmiExit_Click(object sender, EventArgs e)
        {
            ExitForm();
        }

        private void labHomeMsgNum_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "家园消息");
                string reurl = Common.galnotecUrlHead + "home.php?mod=space&do=notice";
                reurl = HttpUtility.UrlEncode(reurl);

                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            else
            {
                GotoModule("frmIndex", true, false);
            }
        }

        private void picHomeMessage_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "家园消息");
                string reurl = Common.galnotecUrlHead + "home.php?mod=space&do=notice";
                reurl = HttpUtility.UrlEncode(reurl);

                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            else
            {
                GotoModule("frmIndex", true, false);
            }
        }

        private void labPersonMsgNum_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "家园短消息");
                string reurl = Common.galnotecUrlHead + "home.php?mod=space&do=pm";
                reurl = HttpUtility.UrlEncode(reurl);

                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            else
            {
                GotoModule("frmIndex", true, false);
            }
        }

        private void picPersonMessage_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "家园短消息");
                string reurl = Common.galnotecUrlHead + "home.php?mod=space&do=pm";
                reurl = HttpUtility.UrlEncode(reurl);

                try
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            else
            {
                GotoModule("frmIndex", true, false);
            }
        }
        private void picLogin_Click(object sender, EventArgs e)
        {
            if (Common.loginuser != null)
            {
                Common.stat(Common.loginuser.id.ToString(), "", "主窗体", "设置");
            }
            picLogin.Image = global::pcNaviOne.Resource1.Menu_ico3;
            cmsSys.Show(this, picBack.Location.X + 38, picBack.Location.Y - 12);
        }

        private void tsmiDevice_Click(object sender, EventArgs e)
        {
            Common.stat(Common.loginuser.id.ToString(), "", "系统菜单", "修改头像");
            string reurl = Common.galnotecUrlHead + "home.php?mod=spacecp&ac=avatar";
            reurl = HttpUtility.UrlEncode(reurl);

            try
            {
                System.Diagnostics.Process.Start(Common.galnotecUrlHead + "sso.php?ac=jump&key=" + Common.loginuser.key + "&url=" + reurl);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        //设备识别状态
        public Fenrizo.Base.Model.OBDAREXShell.StatusInfo status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// 初始化窗体
        /// </summary>
        private void Inits()
        {
            try
            {
                InitEvent();
                Common.InitFileDownPath();

                try
                {
                    System.Diagnostics.Process[] adbPro = System.Diagnostics.Process.GetProcessesByName("FenrizoHelper");
                    foreach (System.Diagnostics.Process adb in adbPro)
                    {
                        adb.Kill();
                    }
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                try
                {
                    StartPosition = FormStartPosition.CenterScreen;
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
                if (!Common.isDebug)
                {
                    label1.Visible = false;
                    lblState.Visible = false;
                    lblDebug.Visible = false;
                }
                else
                {
                    lblDebug.Text = "调试模式";
                    lblDebug.Visible = true;

                    label1.Visible = false;
                    lblState.Visible = false;
                    lblDebug.Visible = false;
                }

                if (Common.isTestServer)
                {
                    lblDebug.Text = "测试服务器";
                    lblDebug.Visible = true;
                }
                int count = 0;
                try
                {
                    count = GarsaVex.Down.DownManage.Downloads.Count;
                }
                catch (Exception ex)
                {
                    Common.SaveLog(ex);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        //初始化默认值
        private void InitEvent()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "InitEvent");

            GarsaVex.Down.DownManage.OnDownloadEnded += new GarsaVex.Down.EventDownloadEnded(DownManage_OnDownloadEnded);

            Common.onGetDeviceInfo += new EventGetDeviceIfno(Common_onGetDeviceInfo);

            Common.onUserLogin += new EventUserLogin(Common_onUserLogin);
            Common.OnChangeMessage +=new EventChangeMessageCountState(Common_OnChangeMessage);
            Common.OnChangeState += new EventChangeState(Common_OnChangeState);
            Common.OnAddDevice += new EventAddDevice(Common_OnAddDevice);
            Common.OnSelfUpdate += new EventSelfUpdate(Common_OnSelfUpdate);
            Common.OnMyNaviEquipment += new EventMyNaviEquipment(Common_OnMyNaviEquipment);
            Common.OnShowUpgrade += new EventShowUpgrade(Common_OnShowUpgrade);
            Common.OnIndex += new EventIndex(Common_OnIndex);
            Common.OnFrmMainMaxMin += new EventFrmMainMaxMin(Common_OnFrmMainMaxMin);
            Common.OnChangeTimer += new EventChangeTimer(Common_OnChangeTimer);

            Common.OnInNavione += new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            Common.onStartCheck += new EventStartCheck(Common_onStartCheck);

            _shellBack.onComponentEvent += new Fenrizo.Base.Model.OBDAREXShell.EventComponentEvent(_shell_onComponentEvent);
            _shellFenrizoDevice.onComponentEvent += new Fenrizo.Base.Model.OBDAREXShell.EventComponentEvent(_shell_onComponentEvent);
            _shellFenrizoDevice.onGotoModule += new Fenrizo.Base.Model.OBDAREXShell.EventGotoModule(_shell_onGotoModule);
            _shellFenrizoUpdate.onGotoModule += new Fenrizo.Base.Model.OBDAREXShell.EventGotoModule(_shell_onGotoModule);
            _shellFenrizoUpdate.onComponentEvent += new Fenrizo.Base.Model.OBDAREXShell.EventComponentEvent(_shell_onComponentEvent);
            _shellAdd.onGotoModule += new Fenrizo.Base.Model.OBDAREXShell.EventGotoModule(_shell_onGotoModule);
            _shellAdd.onComponentEvent += new Fenrizo.Base.Model.OBDAREXShell.EventComponentEvent(_shell_onComponentEvent);

            _checkNaviMain.onCheckNavione += new GarsaVex.Navione.CheckNavioneEventHandler(_checkNaviMain_onCheckNavione);
            _checkNaviMain.InNavioneEvent += new GarsaVex.Navione.NavioneInEventHandler(_checkNaviMain_InNavioneEvent);
            _checkNaviMain.OutNavioneEvent += new GarsaVex.Navione.NavioneOutEventHandler(_checkNaviMain_OutNavioneEvent);
            _checkNaviMain.StartCheck();
        }

        void Common_onStartCheck()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_onStartCheck");
            CheckMoveDiskForThread();
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                LoadVersion();
               LoadOther();
            }
            catch { }
        }

        private void LoadVersion()
        {
            lblVer.Text = Common.SOFTVER;
        }

        /// <summary>
        /// 加载网站皮肤
        /// </summary>
        private void LoadOther()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "LoadOther");

            try
            {
                GotoModule("frmIndex", true, false);

                wbBottom.ScrollBarsEnabled = false;
                wbBottom.Navigate(Common.hoturl);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private bool UserLogin(string username, bool isCheckUser)
        {
            frmLogin flogin = new frmLogin();
            flogin.isCheckUser = isCheckUser;
            flogin.username = username;
            flogin.isMsg = true;
            if (flogin.ShowDialog() == DialogResult.OK)
            {
                return true;
            }
            else
                return false;
        }

        private void _shell_onGotoModule(string shellAppName, Fenrizo.Base.Model.OBDAREXShell.parameterEventArgs Args)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "_shell_onGotoModule " + shellAppName);
            switch (shellAppName)
            {
                case "Login":
                    Args.Cancel = false;
                    string username = "";
                    if (Args.parameters["username"] == null || Args.parameters["username"].ToString() == "")
                        username = "";
                    else
                        username = Args.parameters["username"].ToString();

                    bool isCheckUser = false;
                    if (Args.parameters["ischeckuser"] != null && Args.parameters["ischeckuser"].ToString() != "" && Args.parameters["ischeckuser"].ToString() == "1")
                        isCheckUser = true;

                    bool IsLogin = UserLogin(username, isCheckUser);
                    if (IsLogin)
                    {
                        Args.Cancel = true;
                        string source = Args.parameters["Source"] != null ? Args.parameters["Source"].ToString() : "";
                        if (source == "shellFenrizoDevice")
                        {
                            _shellFenrizoDevice.AddParameter("linkDeviceId", Common.LinkDevice != null ? Common.LinkDevice.id : 0);
                            _shellFenrizoDevice.AddParameter("key", Common.loginuser.key);
                            _shellFenrizoDevice.AddParameter("userid", Common.loginuser.id);
                            _shellFenrizoDevice.ShellEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.LOGIN);
                        }
                    }
                    break;
                case "shellMyNavi":
                    GotoModule("frmMyNaviEquipment", true, true);
                    break;
                case "shellStore":
                    break;
                case "shellIndex":
                    GotoModule("frmIndex", true, true);
                    break;
                case "shellUpdate":
                    GotoModule("frmUpdate", true, true);
                    break;
                case "shellSPUpdate":
                    if (Args != null && Args.parameters["sps"] != null)
                    {
                        frmSPSingle frmsp = new frmSPSingle();
                        frmsp.spVers = (List<GarsaVex.NetWork.VersionSP>)Args.parameters["sps"];
                        if (frmsp.ShowDialog() == DialogResult.OK)
                        {
                            ;
                        }
                        else
                            Args.Cancel = true;
                    }
                    break;
                case "bindandbind":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 所有子窗体事件处理
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="parameters"></param>
        private void _shell_onComponentEvent(Fenrizo.Base.Model.OBDAREXShell.EventName eventName, Hashtable parameters, Fenrizo.Base.Model.OBDAREXShell.StatusInfo instatus)
        {
            string txt = "_shell_onComponentEvent " + eventName + " " + instatus.opCaption;

            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", txt);
            switch (eventName)
            {
                case Fenrizo.Base.Model.OBDAREXShell.EventName.BIND:
                    {
                        object binduid = parameters["binduid"];
                        object bindusername = parameters["bindusername"];
                        if (Common.LinkDevice != null)
                            Common.LinkDevice.binduid = binduid == null ? "" : binduid.ToString();
                        if (Common.LinkDevice != null)
                            Common.LinkDevice.bindusername = bindusername == null ? "" : bindusername.ToString();
                        break;
                    }
                case Fenrizo.Base.Model.OBDAREXShell.EventName.DEVICELOGOUT:
                    {
                        if (Common.LinkDevice != null)
                            Common.LinkDevice.binduid = "";
                        if (Common.LinkDevice != null)
                            Common.LinkDevice.bindusername = "";
                        break;
                    }
                case Fenrizo.Base.Model.OBDAREXShell.EventName.SELFUPDATE:
                    {
                        Common.LinkDevice.SN = parameters != null && parameters["sn"] != null ? parameters["sn"].ToString() : Common.LinkDevice.SN;
                        Common.LinkDevice.ASN = parameters != null && parameters["asn"] != null ? parameters["asn"].ToString() : Common.LinkDevice.ASN;
                        Common.LinkDevice.version = parameters != null && parameters["ver"] != null ? parameters["ver"].ToString() : Common.LinkDevice.version;
                        Common.LinkDevice.upstatus = parameters != null && parameters["upstatus"] != null ? parameters["upstatus"].ToString() : Common.LinkDevice.upstatus;
                        Common.LinkDevice.newversion = parameters != null && parameters["newversion"] != null ? parameters["newversion"].ToString() : Common.LinkDevice.newversion;
                        break;
                    }
            }

            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("_shell_onComponentEvent", "eventName " + eventName + " StatusInfo " + instatus.opStatus.ToString());
            status = instatus;
            SetLableState(instatus.opCaption);
        }

        /// <summary>
        /// 用户登陆
        /// </summary>
        private void Common_onUserLogin()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_onUserLogin ");

            if (Common.loginuser != null)
            {
                picLogin.Enabled = true;
             
                picFeedback.Enabled = true;

                picTitle.BackgroundImage = null;
                picTitle.ImageLocation = Common.loginuser.imageurl;


                //取用户名
                string userName1 = "";
                int len1;
                try
                {
                    len1 = Encoding.Default.GetBytes(Common.loginuser.username).Length;
                    if (len1 >= 12)
                    {
                        userName1 = Encoding.Default.GetString(Encoding.Default.GetBytes(Common.loginuser.username), 0, 12);
                    }
                    else
                    {
                        userName1 = Encoding.Default.GetString(Encoding.Default.GetBytes(Common.loginuser.username), 0, len1);
                    }
                }catch(Exception)
                {
                    userName1 = Common.loginuser.username; 
                }
                lblUserName.Text = userName1;

                Common.GetUserScoreInfo(Common.loginuser.id.ToString());
                Common.GetUserInfo();
                ChangeMessageCount();

                if (selectImage != "frmIndex")//判断当前窗体
                    GotoModule(selectImage, true, true);


                GarsaVex.NetWork.UserInfo user = new GarsaVex.NetWork.UserInfo();
                List<Fenrizo.Base.SeviceProxy.UserMachineFreetime> listFree = new List<Fenrizo.Base.SeviceProxy.UserMachineFreetime>();
                GarsaVex.NetWork.ResultInfo r = user.GetFreeTime(Common.freeupdateUrl, Common.loginuser.key, out listFree);
                if (listFree != null && listFree.Count > 0)
                {
                    string time = "";
                    string name = "";
                    int DeviceCount = 0;
                    foreach (Fenrizo.Base.SeviceProxy.UserMachineFreetime item in listFree)
                    {
                        DeviceCount = item.count;
                        time = item.time;
                        name = item.name;
                        break;//只取第一个
                    }
                    frmShowMsgWL frmw = new frmShowMsgWL();
                    if (DeviceCount == 1)
                        frmw.ShowMsgWL("设备" + name + "升级未完成。", "    该设备的升级免费期至" + time + "，");
                    else
                        frmw.ShowMsgWL("设备" + name + "等" + DeviceCount + "部设备升级未完成。", "该设备的升级免费期至" + time + "，");
                    frmw.Show(this);
                }
            }
            else
            {
                picLogin.Enabled = false;
                picFeedback.Enabled = false;
                picTitle.BackgroundImage = global::pcNaviOne.Resource1.置灰头像_03;
             
            }

            SetAuthority();
        }

        /// <summary>
        /// 检查权限
        /// </summary>
        private void SetAuthority()
        {
            //判断登录权限
			string linkDeviceStr = "";
			if(Common.LinkDevice != null){
				linkDeviceStr = " DevId " + Common.LinkDevice.id + " SN " + Common.LinkDevice.SN + " ASN " + Common.LinkDevice.ASN +" Ver " + Common.LinkDevice.Verno + " spVer " + Common.LinkDevice.spVer;
			}
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "SetAuthority " + linkDeviceStr);

            try
            {
                if (Common.LinkDevice == null && Common.loginuser == null)
                {
                    SetControlEnabled(picMyDevice, false);
                    SetControlEnabled(picUpgrade, false);
                    SetControlEnabled(picBack, false);
                    SetControlEnabled(picUpload, false);
                }
                else if (Common.loginuser != null && Common.LinkDevice == null)
                {
                    if (Common.Devices.Count > 0)
                        SetControlEnabled(picMyDevice, true);
                    else
                        SetControlEnabled(picMyDevice, false);
                    SetControlEnabled(picUpgrade, false);
                    SetControlEnabled(picBack, false);
                    SetControlEnabled(picUpload, false);
                }
                else if (Common.loginuser != null && Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
                {
                    SetControlEnabled(picBack, true);
                    SetControlEnabled(picUpgrade, Common.LinkDevice.newversion.Trim() != "");
                    SetControlEnabled(picMyDevice, true);
                    SetControlEnabled(picBack, !Common.LinkDevice.isGALNOTEC);
                    SetControlEnabled(picUpload, true);
                }
                else if (Common.loginuser != null && Common.LinkDevice != null && !Common.LinkDevice.isGALNOTEC)
                {
                    if (Common.LinkDevice.upstatus == "2" || Common.LinkDevice.upstatus == "4")
                        SetControlEnabled(picUpgrade, true);
                    else
                        SetControlEnabled(picUpgrade, false);

                    if (Common.Devices.Count > 0)
                        SetControlEnabled(picMyDevice, true);
                    else
                        SetControlEnabled(picMyDevice, false);
                    SetControlEnabled(picBack, !Common.LinkDevice.isGALNOTEC);
                    SetControlEnabled(picUpload, true);
                }
                else if (Common.loginuser == null && Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
                {
                    picLogin.Enabled = false;
                    picFeedback.Enabled = true;
                    picMyDevice.Enabled = true;
                    picUpgrade.Enabled = (Common.LinkDevice.newversion.Trim() != "" || Common.LinkDevice.upstatus == "2" || Common.LinkDevice.upstatus == "4");
                    picBack.Enabled = false;
                    picUpload.Enabled = true;
                }
                else if (Common.loginuser == null && Common.LinkDevice != null && !Common.LinkDevice.isGALNOTEC)
                {
                    picLogin.Enabled = false;
                    picFeedback.Enabled = true;
                    picMyDevice.Enabled = false;
                    picUpgrade.Enabled = false;
                    picBack.Enabled = false;
                    picUpload.Enabled = false;
                }

                if (Common.loginuser != null && Common.UserScoreInfo != null)
                {
                    kmoney.Text = "K币:"+ Common.UserScoreInfo.KMoney.ToString();
                }
            }
            catch (Exception ex)
            {
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("frmMain", "主窗体", "刷新权限失败", ex, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Exception));
            }
        }

        /// <summary>
        /// 跳转窗体
        /// </summary>
        /// <param name="ModuleName">窗体名称</param>
        /// <param name="visible">是否直接打开窗体</param>
        /// <param name="remove">是否移出已经存在的相同名称的窗体</param>
        private void GotoModule(string ModuleName, bool visible, bool remove)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "GotoModule Beigin " + ModuleName);
            if (frmUpdate.state == 0 || frmUpdate.state > 60)
            { }
            else
            {
                GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, "该设备正在进行升级，请稍候再试……", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (status.isLock)
            {
                if (selectImage != ModuleName)
                    GarsaVex.Control.OBDAREXMessageBox.Show("该设备正在进行【" + status.opCaption + "】,请稍后再试 . . .");
            }
            else
            {
                SetAuthority();
                selectImage = ModuleName;

                switch (ModuleName)
                {
                    case "frmIndex":
                        picIndex.Image = global::pcNaviOne.Resource1.ico_index3;
                        if (picMyDevice.Enabled)
                            picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
                        if (picUpgrade.Enabled)
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                        if (picBack.Enabled)
                            picBack.Image = global::pcNaviOne.Resource1.ico_bf;
                        if (picUpload.Enabled)
                            picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
                        break;
                    case "frmMyNaviEquipment":
                        picIndex.Image = global::pcNaviOne.Resource1.ico_index;
                        if (picMyDevice.Enabled)
                            picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb3;
                        if (picUpgrade.Enabled)
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                        if (picBack.Enabled)
                            picBack.Image = global::pcNaviOne.Resource1.ico_bf;
                        if (picUpload.Enabled)
                            picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
                        break;
                    case "frmUpdate":
                        picIndex.Image = global::pcNaviOne.Resource1.ico_index;
                        if (picMyDevice.Enabled)
                            picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
                        if (picUpgrade.Enabled)
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj3;
                        if (picBack.Enabled)
                            picBack.Image = global::pcNaviOne.Resource1.ico_bf;
                        if (picUpload.Enabled)
                            picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
                        break;
                    case "frmBack":
                        picIndex.Image = global::pcNaviOne.Resource1.ico_index;
                        if (picMyDevice.Enabled)
                            picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
                        if (picUpgrade.Enabled)
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                        if (picBack.Enabled)
                            picBack.Image = global::pcNaviOne.Resource1.ico_bf3;
                        if (picUpload.Enabled)
                            picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
                        break;
                    case "frmRestore":
                        picIndex.Image = global::pcNaviOne.Resource1.ico_index;
                        if (picMyDevice.Enabled)
                            picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
                        if (picUpgrade.Enabled)
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                        if (picBack.Enabled)
                            picBack.Image = global::pcNaviOne.Resource1.ico_bf;
                        if (picUpload.Enabled)
                            picUpload.Image = global::pcNaviOne.Resource1.ico_sc3;
                        break;
                }
                ShowForm_new(ModuleName, visible, remove);

                Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "GotoModule End " + ModuleName);
            }
        }

        /// <summary>
        /// 跳转前验证
        /// </summary>
        /// <param name="ModuleName"></param>
        /// <param name="visible"></param>
        /// <param name="remove"></param>
        /// <returns></returns>
        private bool GotoModule_Check(string ModuleName, bool visible, bool remove)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "GotoModule_Check " + ModuleName);

            switch (ModuleName)
            {
                case "frmIndex":
                    return true;
                case "frmMyNaviEquipment":
                    return true;
                case "frmUpdate":
                    return true;
                case "frmBack":
                    return true;
                case "frmRestore":
                    if (Common.loginuser == null && Common.LinkDevice == null)
                        return false;
                    break;
                default:
                    return true;
            }

            //判断登录权限
            if (Common.loginuser == null && Common.LinkDevice != null && !Common.LinkDevice.isGALNOTEC)
                return false;

            if (Common.LinkDevice != null && !Common.LinkDevice.isGALNOTEC)
            {
                if (Common.loginuser == null && Common.LinkDevice.bindusername != "")
                {
                    frmLogin flogin = new frmLogin();
                    flogin.username = Common.LinkDevice.bindusername;
                    if (flogin.ShowDialog() == DialogResult.OK)
                    {
                    }
                }
                else
                {
                    if (Common.loginuser != null && Common.loginuser.id.ToString() != Common.LinkDevice.binduid)
                    {
                        if (MessageBox.Show("您的绑定帐号不当前登录帐号不同，无法进行该操作，请先登录与设备绑定的帐号。", "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            frmLogin flogin = new frmLogin();
                            flogin.username = Common.LinkDevice.bindusername;
                            if (flogin.ShowDialog() == DialogResult.OK)
                            {
                            }
                        }
                    }
                }
            }

            return true;
        }
        /// <summary>
        /// 显示窗体控制
        /// </summary>
        /// <param name="formName">窗体名</param>
        /// <param name="visible">是否打开窗体</param>
        /// <param name="remove">是否移出相同窗体名的窗体</param>
        private void ShowForm_new(string formName, bool visible, bool remove)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "ShowForm_new " + formName);
            switch (formName)
            {
                case "frmIndex":

                    break;
                case "frmMyNaviEquipment":
                    if (!picMyDevice.Enabled)
                        return;
                    break;
                case "frmUpdate":
                    if (!picUpgrade.Enabled)
                        return;
                    break;
                case "frmBack":
                    if (!picBack.Enabled)
                        return;
                    break;
                case "frmRestore":
                    if (!picUpload.Enabled)
                        return;
                    break;
            }

            for (int i = 0; i < panel1.Controls.Count; i++)
            {
                if (panel1.Controls[i].Name == formName)
                {
                    if (!remove)
                    {
                        panel1.Controls[i].Visible = true;
                        panel1.Controls[i].BringToFront();
                        return;
                    }
                    else
                    {
                        Control tcontrol = panel1.Controls[i];
                        panel1.Controls.Remove(panel1.Controls[i]);
                        tcontrol.Dispose();
                        tcontrol = null;
                        GC.Collect();
                        break;
                    }
                }
            }

            AddForm_new(formName, visible);
        }

        /// <summary>
        /// 添加控制窗体
        /// </summary>
        /// <param name="formName"></param>
        /// <param name="visible"></param>
        private void AddForm_new(string formName, bool visible)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "AddForm_new " + formName);

            string filedown = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            switch (formName)
            {
                case "frmIndex":
                    frmLoginMain fm = new frmLoginMain();
                    fm.Name = "frmIndex";
                    fm.TopLevel = false;
                    fm.Dock = DockStyle.Fill;
                    panel1.Controls.Add(fm);
                    fm.Visible = visible;
                    fm.BringToFront();
                    fm.Show();
                    break;
                case "frmMyNaviEquipment":
                    if (Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
                    {
                        _shellFenrizoDevice.AddParameter("linkNavi", Common.AutoVersion);
                        _shellFenrizoDevice.AddParameter("urlhead", Common.urlhead);
                        _shellFenrizoDevice.AddParameter("urlapihead", Common.ApiUrl);
                        _shellFenrizoDevice.AddParameter("userid", Common.loginuser != null ? Common.loginuser.id.ToString() : "");
                        _shellFenrizoDevice.AddParameter("username", Common.loginuser != null ? Common.loginuser.username : "");
                        _shellFenrizoDevice.AddParameter("binduid", Common.LinkDevice != null ? Common.LinkDevice.binduid : "");
                        _shellFenrizoDevice.AddParameter("bindusername", Common.LinkDevice != null ? Common.LinkDevice.bindusername : "");
                        _shellFenrizoDevice.AddParameter("linkDeviceId", Common.LinkDevice != null ? Common.LinkDevice.id : 0);
                        _shellFenrizoDevice.AddParameter("key", Common.loginuser != null ? Common.loginuser.key : "");
                        _shellFenrizoDevice.AddParameter("name", formName);
                        _shellFenrizoDevice.AddParameter("sn", Common.LinkDevice != null ? Common.LinkDevice.SN : "");
                        _shellFenrizoDevice.AddParameter("ver", Common.LinkDevice != null ? Common.LinkDevice.version : "");
                        _shellFenrizoDevice.AddParameter("asn", Common.LinkDevice != null ? Common.LinkDevice.ASN : "");
                        _shellFenrizoDevice.AddParameter("appPath", Common.LinkDevice != null ? Common.LinkDevice.Path.Programpath : "");
                        _shellFenrizoDevice.AddParameter("DataPath", Common.LinkDevice != null ? Common.LinkDevice.Path.DataPath : "");
                        _shellFenrizoDevice.AddParameter("TempPath", filedown + "\\DownLoad\\");
                        _shellFenrizoDevice.Shell(panel1);
                    }
                    else
                    {
                        frmMyNaviEquipment flog = new frmMyNaviEquipment();
                        flog.PicEnable += new EventPicEnable(frmMyNaviEquipment_PicEnable);
                        flog.OnPicEnable += new EventOnPicEnable(frmMyNaviEquipment_OnPicEnable);
                        flog.Name = "frmMyNaviEquipment";
                        flog.TopLevel = false;
                        flog.Dock = DockStyle.Fill;
                        panel1.Controls.Add(flog);
                        flog.Visible = visible;
                        flog.BringToFront();
                        flog.Show();
                    }
                    break;
                case "frmUpdate":
                    if (Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
                    {
                        _shellFenrizoUpdate.AddParameter("linkNavi", Common.AutoVersion);
                        _shellFenrizoUpdate.AddParameter("urlhead", Common.urlhead);
                        _shellFenrizoUpdate.AddParameter("urlapihead", Common.ApiUrl);
                        _shellFenrizoUpdate.AddParameter("userid", Common.userid);
                        _shellFenrizoUpdate.AddParameter("linkDeviceId", Common.LinkDevice != null ? Common.LinkDevice.id : 0);
                        _shellFenrizoUpdate.AddParameter("key", Common.loginuser != null ? Common.loginuser.key : "");
                        _shellFenrizoUpdate.AddParameter("name", formName);
                        _shellFenrizoUpdate.AddParameter("sn", Common.LinkDevice != null ? Common.LinkDevice.SN : "");
                        _shellFenrizoUpdate.AddParameter("ver", Common.LinkDevice != null ? Common.LinkDevice.version : "");
                        _shellFenrizoUpdate.AddParameter("asn", Common.LinkDevice != null ? Common.LinkDevice.ASN : "");
                        _shellFenrizoUpdate.AddParameter("appPath", Common.LinkDevice != null ? Common.LinkDevice.Path.Programpath : "");
                        _shellFenrizoUpdate.AddParameter("DataPath", Common.LinkDevice != null ? Common.LinkDevice.Path.DataPath : "");
                        _shellFenrizoUpdate.AddParameter("TempPath", filedown + "\\DownLoad\\");
                        _shellFenrizoUpdate.Shell(panel1);
                    }
                    else
                    {
                        int linkdeviceid = 0;
                        if (Common.LinkDevice != null)
                            linkdeviceid = Common.LinkDevice.id;
                        frmUpdate fup = new frmUpdate(linkdeviceid, false);
                        if (fup.DialogResult == DialogResult.Cancel)
                            return;
                        fup.Name = "frmUpdate";
                        fup.TopLevel = false;
                        fup.Dock = DockStyle.Fill;
                        panel1.Controls.Add(fup);
                        fup.Visible = visible;
                        fup.BringToFront();
                        fup.Show();
                
                    }
                    break;
                case "frmBack":
                    _shellBack.AddParameter("linkNavi", Common.AutoVersion);
                    _shellBack.AddParameter("urlhead", Common.urlhead);
                    _shellBack.AddParameter("urlapihead", Common.ApiUrl);
                    _shellBack.AddParameter("userid", Common.userid);
                    _shellBack.AddParameter("linkDeviceId", Common.LinkDevice != null ? Common.LinkDevice.id : 0);
                    _shellBack.AddParameter("key", Common.loginuser != null ? Common.loginuser.key : "");
                    _shellBack.AddParameter("name", formName);
                    _shellBack.AddParameter("version", Common.LinkDevice != null ? Common.LinkDevice.version : "");
                    _shellBack.AddParameter("programpath", Common.LinkDevice != null ? Common.LinkDevice.Path.Programpath : "");
                    _shellBack.AddParameter("TempPath", filedown + "DownLoad\\");
                    _shellBack.Shell(panel1);
                    break;
                case "frmRestore":
                    _shellAdd.AddParameter("linkNavi", Common.AutoVersion);
                    _shellAdd.AddParameter("urlhead", Common.urlhead);
                    _shellAdd.AddParameter("urlapihead", Common.ApiUrl);
                    _shellAdd.AddParameter("userid", Common.loginuser != null ? Common.loginuser.id.ToString() : "");
                    _shellAdd.AddParameter("username", Common.loginuser != null ? Common.loginuser.username : "");
                    if (Common.LinkDevice.isGALNOTEC)
                    {
                        _shellAdd.AddParameter("linkNavi", Common.AutoVersion);
                        _shellAdd.AddParameter("binduid", Common.LinkDevice != null ? Common.LinkDevice.binduid : "");
                        _shellAdd.AddParameter("bindusername", Common.LinkDevice != null ? Common.LinkDevice.bindusername : "");
                    }
                    else
                    {
                        _shellAdd.AddParameter("binduid", Common.loginuser != null ? Common.loginuser.id.ToString() : "");
                        _shellAdd.AddParameter("bindusername", Common.loginuser != null ? Common.loginuser.username : "");
                    }
                    _shellAdd.AddParameter("linkDeviceId", Common.LinkDevice != null ? Common.LinkDevice.id : 0);
                    _shellAdd.AddParameter("sn", Common.LinkDevice != null ? Common.LinkDevice.SN : "");
                    _shellAdd.AddParameter("key", Common.loginuser != null ? Common.loginuser.key : "");
                    _shellAdd.AddParameter("name", formName);
                    _shellAdd.AddParameter("version", Common.LinkDevice != null ? Common.LinkDevice.version : "");
                    _shellAdd.AddParameter("AddressBookFilePath", Common.LinkDevice != null ? Common.LinkDevice.Path.AddressBookFilePath : "");
                    _shellAdd.AddParameter("HistoryRouteFilePath", Common.LinkDevice != null ? Common.LinkDevice.Path.HistoryRouteFilePath : "");
                    _shellAdd.AddParameter("CustomCameraFilePath", Common.LinkDevice != null ? Common.LinkDevice.Path.CustomCameraFilePath : "");//自定义摄像头文件
                    _shellAdd.AddParameter("RPParamsFilePath", Common.LinkDevice != null ? Common.LinkDevice.Path.RPParamsFilePath : "");//限速配置文件
                    _shellAdd.Shell(panel1);
                    break;
            }
        }

        #region"设置文字/图片"
        private void SetDeviceText(string text)
        {
            if (lblDevice.InvokeRequired == true)
            {
                SetDeviceTextHandler set = new SetDeviceTextHandler(SetDeviceText);
                this.Invoke(set, new object[] { text });
            }
            else
            {
                lblDevice.Text = text;
            }
        }

        private void SetLableState(string text)
        {
            if (lblDevice.InvokeRequired == true)
            {
                SetLableStateHandler set = new SetLableStateHandler(SetLableState);
                this.Invoke(set, new object[] { text });
            }
            else
            {
                lblState.Text = text;
            }
        }
        private void SetDeviceImage(Image img)
        {
            if (picDevice.InvokeRequired == true)
            {
                SetDeviceImageHandler set = new SetDeviceImageHandler(SetDeviceImage);
                this.Invoke(set, new object[] { img });
            }
            else
            {
                picDevice.Image = img;
            }
        }
        #endregion

        private void SetControlEnabled(Control con, bool Enabled)
        {
            if (con.InvokeRequired == true)
            {
                SetControlEnabledHandler set = new SetControlEnabledHandler(SetControlEnabled);
                this.Invoke(set, new object[] { con, Enabled });
            }
            else
            {
                con.Enabled = Enabled;
            }
        }

        private void frmMain_MouseDown(object sender, MouseEventArgs e)
        {
            ReleaseCapture();
            SendMessage(this.Handle, WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }

        /// <summary>
        /// 我的设备图标状态变化
        /// </summary>
        private void picMyNavi_EnabledChanged(object sender, EventArgs e)
        {
            if (picMyDevice.Enabled)
            {
                picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
            }
            else
            {
                picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb4;
            }
        }
        /// <summary>
        /// 我的设备图标单击
        /// </summary>
        private void picMyNavi_Click(object sender, EventArgs e)
        {
            GotoModule("frmMyNaviEquipment", true, true);
        }
        /// <summary>
        /// 我的设备图标双击
        /// </summary>
        private void picMyNavi_DoubleClick(object sender, EventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "picMyNavi_DoubleClick");
        }
        /// <summary>
        /// 我的设备图标鼠标按下
        /// </summary>
        private void picMyNavi_MouseDown(object sender, MouseEventArgs e)
        {
            if (picMyDevice.Enabled)
            {
                if (selectImage != "frmMyNaviEquipment")
                    picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb3;
            }
        }
        /// <summary>
        /// 我的设备图标鼠标离开
        /// </summary>
        private void picMyNavi_MouseLeave(object sender, EventArgs e)
        {
            if (picMyDevice.Enabled)
            {
                if (selectImage != "frmMyNaviEquipment")
                    picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb;
            }
            toolTip1.Hide(picMyDevice);
        }
        /// <summary>
        /// 我的设备图标鼠标获得
        /// </summary>
        private void picMyNavi_MouseEnter(object sender, EventArgs e)
        {
            if (picMyDevice.Enabled)
            {
                if (selectImage != "frmMyNaviEquipment")
                    picMyDevice.Image = global::pcNaviOne.Resource1.ico_sb2;
            }
            toolTip1.UseAnimation = true;
            toolTip1.Show("查看我的设备", picMyDevice, 0, picMyDevice.Height);
        }
        //---------------------------------
        /// <summary>
        /// 首页图标状态变化
        /// </summary>
        private void picIndex_EnabledChanged(object sender, EventArgs e)
        {
            if (picIndex.Enabled)
            {
                picIndex.Image = global::pcNaviOne.Resource1.ico_index;
            }
            else
            {
                picIndex.Image = global::pcNaviOne.Resource1.ico_index;
            }
        }
        /// <summary>
        /// 首页图标单击
        /// </summary>
        private void picIndex_Click(object sender, EventArgs e)
        {
            GotoModule("frmIndex", true, true);
        }
        /// <summary>
        /// 首页图标双击
        /// </summary>
        private void picIndex_DoubleClick(object sender, EventArgs e)
        {
            GotoModule("frmIndex", true, true);
        }
        /// <summary>
        /// 首页图标鼠标离开
        /// </summary>
        private void picIndex_MouseLeave(object sender, EventArgs e)
        {
            if (picIndex.Enabled)
            {
                if (selectImage != "frmIndex")
                    picIndex.Image = global::pcNaviOne.Resource1.ico_index;
            }
        }
        /// <summary>
        /// 首页图标鼠标按下
        /// </summary>
        private void picIndex_MouseDown(object sender, MouseEventArgs e)
        {
            if (picIndex.Enabled)
            {
                if (selectImage != "frmIndex")
                    picIndex.Image = global::pcNaviOne.Resource1.ico_index3;
            }
        }
        /// <summary>
        /// 首页图标鼠标获得
        /// </summary>
        private void picIndex_MouseEnter(object sender, EventArgs e)
        {
            if (picIndex.Enabled)
            {
                if (selectImage != "frmIndex")
                    picIndex.Image = global::pcNaviOne.Resource1.ico_index2;
            }
        }
        //-------------------------------

        /// <summary>
        /// 一键升级图标状态变化
        /// </summary>
        private void picUpgrade_EnabledChanged(object sender, EventArgs e)
        {
            if (picUpgrade.Enabled)
            {
                picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
            }
            else
            {
                picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
            }
        }
        /// <summary>
        /// 一键升级图标单击
        /// </summary>
        private void picUpgrade_Click(object sender, EventArgs e)
        {
            GotoModule("frmUpdate", true, true);
        }
        /// <summary>
        /// 一键升级图标双击
        /// </summary>
        private void picUpgrade_DoubleClick(object sender, EventArgs e)
        {
            GotoModule("frmUpdate", true, true);
        }
        /// <summary>
        /// 一键升级图标鼠标按下
        /// </summary>
        private void picUpgrade_MouseDown(object sender, MouseEventArgs e)
        {
            if (picUpgrade.Enabled)
            {
                if (selectImage != "frmUpdate")
                    picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
            }
        }
        /// <summary>
        /// 一键升级图标鼠标离开
        /// </summary>
        private void picUpgrade_MouseLeave(object sender, EventArgs e)
        {
            if (picUpgrade.Enabled)
            {
                if (selectImage != "frmUpdate")
                    picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
            }
            toolTip1.Hide(picUpgrade);
        }
        /// <summary>
        /// 一键升级图标鼠标获得
        /// </summary>
        private void picUpgrade_MouseEnter(object sender, EventArgs e)
        {
            if (picUpgrade.Enabled)
            {
                if (selectImage != "frmUpdate")
                    picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj2;
            }
            toolTip1.UseAnimation = true;
            toolTip1.Show("升级我的设备", picUpgrade, 0, picUpgrade.Height);
        }
        //--------------------------

        /// <summary>
        /// 备份资料图标状态变化
        /// </summary>
        private void picBack_EnabledChanged(object sender, EventArgs e)
        {
            {
                if (picBack.Enabled)
                {
                    picBack.Image = global::pcNaviOne.Resource1.ico_bf;
                }
                else
                {
                    picBack.Image = global::pcNaviOne.Resource1.ico_bf4;
                }
            }
        }
        /// <summary>
        /// 备份资料图标单击
        /// </summary>
        private void picBack_Click(object sender, EventArgs e)
        {
            GotoModule("frmBack", true, true);
        }
        /// <summary>
        /// 备份资料图标双击
        /// </summary>
        private void picBack_DoubleClick(object sender, EventArgs e)
        {
            GotoModule("frmBack", true, true);
        }
        /// <summary>
        /// 备份资料图标鼠标按下
        /// </summary>
        private void picBack_MouseDown(object sender, MouseEventArgs e)
        {
            if (picBack.Enabled)
            {
                if (selectImage != "frmBack")
                    picBack.Image = global::pcNaviOne.Resource1.ico_bf3;
            }
        }
        /// <summary>
        /// 备份资料图标鼠标离开
        /// </summary>
        private void picBack_MouseLeave(object sender, EventArgs e)
        {
            if (picBack.Enabled)
            {
                if (selectImage != "frmBack")
                    picBack.Image = global::pcNaviOne.Resource1.ico_bf;
            }
            toolTip1.Hide(picBack);
        }
        /// <summary>
        /// 备份资料图标鼠标获得
        /// </summary>
        private void picBack_MouseEnter(object sender, EventArgs e)
        {
            if (picBack.Enabled)
            {
                if (selectImage != "frmBack")
                    picBack.Image = global::pcNaviOne.Resource1.ico_bf2;
            }
            toolTip1.UseAnimation = true;
            toolTip1.Show("备份和还原导航程序", picBack, 0, picBack.Height);
        }
        //------------------------
        /// <summary>
        /// 上传资料图标状态变化
        /// </summary>
        private void picUpload_EnabledChanged(object sender, EventArgs e)
        {
            if (picUpload.Enabled)
            {
                picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
            }
            else
            {
                picUpload.Image = global::pcNaviOne.Resource1.ico_sc4;
            }
        }
        /// <summary>
        /// 上传资料图标单击
        /// </summary>
        private void picUpload_Click(object sender, EventArgs e)
        {
            GotoModule("frmRestore", true, true);
        }
        /// <summary>
        /// 上传资料图标双击
        /// </summary>
        private void picUpload_DoubleClick(object sender, EventArgs e)
        {
            GotoModule("frmRestore", true, true);
        }
        /// <summary>
        /// 上传资料图标鼠标离开
        /// </summary>
        private void picUpload_MouseLeave(object sender, EventArgs e)
        {
            if (picUpload.Enabled)
            {
                if (selectImage != "frmRestore")
                    picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
            }
            toolTip1.Hide(picUpload);
        }
        /// <summary>
        /// 上传资料图标鼠标获得
        /// </summary>
        private void picUpload_MouseEnter(object sender, EventArgs e)
        {
            if (picUpload.Enabled)
            {
                if (selectImage != "frmRestore")
                    picUpload.Image = global::pcNaviOne.Resource1.ico_sc2;
            }
            toolTip1.UseAnimation = true;
            toolTip1.Show("管理我的收藏", picUpload, 0, picUpload.Height);
        }
        /// <summary>
        /// 上传资料图标鼠标按下
        /// </summary>
        private void picUpload_MouseDown(object sender, MouseEventArgs e)
        {
            if (picUpload.Enabled)
            {
                if (selectImage != "frmRestore")
                    picUpload.Image = global::pcNaviOne.Resource1.ico_sc3;
            }
        }

        /// <summary>
        /// 刷新窗体
        /// </summary>

        private void frmMain_Resize(object sender, EventArgs e)
        {
            this.Region = null;
            SetWindowRegion();
            if (this.WindowState == FormWindowState.Minimized)
                isMin = true;
            else
                isMin = false;
        }
        /// <summary>
        /// 根据指定的窗体大小设置窗体绘制区域
        /// </summary>
        private void SetWindowRegion()
        {
            System.Drawing.Drawing2D.GraphicsPath FormPath;
            FormPath = new System.Drawing.Drawing2D.GraphicsPath();
            System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            FormPath = GetRoundedRectPath(rect, 4);
            this.Region = new Region(FormPath);
        }

        private System.Drawing.Drawing2D.GraphicsPath GetRoundedRectPath(Rectangle rect, int radius)
        {
            int diameter = radius;
            Rectangle arcRect = new Rectangle(rect.Location, new Size(diameter, diameter));
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            // 左上角
            path.AddArc(arcRect, 180, 90);

            // 右上角
            arcRect.X = rect.Right - diameter;
            path.AddArc(arcRect, 270, 90);

            // 右下角
            arcRect.Y = rect.Bottom - diameter;
            path.AddArc(arcRect, 0, 90);

            // 左下角
            arcRect.X = rect.Left;
            path.AddArc(arcRect, 90, 90);

            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// 执行检查导航机过程
        /// </summary>
        private static bool checkNavione = false;
        private void CheckMoveDiskForThread()
        {
            if (!checkNavione)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "CheckMoveDiskForThread");
                _checkNaviMain.StartCheck();
                checkNavione = true;
            }

        }

        #region 检测导航事件
        protected override void WndProc(ref Message m)
        {
            try
            {
                int iMessage = m.Msg;
                if (iMessage == WM_DEVICECHANGE)
                {
                    ShowDeviceChanged("WM_DEVICECHANGE");
                    if (m.WParam.ToInt32() == WM_DEVICEARRVIAL) //指示一个设备或设备媒体已被添加到系统中，并且现在可用。
                    {
                        ShowDeviceChanged("WM_DEVICEARRVIAL");
                    }
                    else if (m.WParam.ToInt32() == WM_DEVICEMOVECOMPLETE) //指示将设备从系统中删除
                    {
                        Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("导航检测", "主窗体", "收到拔出消息 WM_DEVICEMOVECOMPLETE", null, false, Fenrizo.Base.FileOperation.Util.ErrorLevel.DE));
                        ShowDeviceChanged("WM_DEVICEMOVECOMPLETE");
                    }
                }
                base.WndProc(ref m);
            }
            catch { }
        }

        private void ShowDeviceChanged(string message)
        {
        }

        private void Common_OnInNavione(GarsaVex.NetWork.DeviceInfo item)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnInNavione");
            try
            {
                Common.GetDeviceIfno();
                if (Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
                {
                    GarsaVex.NetWork.FenrizoDevice item1 = GarsaVex.NetWork.FenrizoDevice.GALNOTEC_CheckDevice(Common.urlhead + "?mod=cldpnd&ctrl=api&ac=get-navigator-info", Common.LinkDevice.name, Common.LinkDevice.SN, Common.LinkDevice.version, Common.LinkDevice.ASN, Common.LinkDevice.KLDPND_DevOSVer, Common.LinkDevice.spVer, Common.LinkDevice.CameraVersion.ToString());
                    if (item1 != null)
                    {
                        Common.LinkDevice.name = item1.name;
                        Common.LinkDevice.id = item1.id;
                        Common.LinkDevice.version = item1.version;
                        Common.LinkDevice.ASN = item1.ASN;
                        Common.LinkDevice.isGALNOTEC = item1.isGALNOTEC;
                        Common.LinkDevice.binduid = item1.binduid;
                        Common.LinkDevice.bindusername = item1.bindusername;
                        Common.LinkDevice.newversion = item1.newversion;
                        Common.LinkDevice.newversionname = item1.newversionname;
                        Common.LinkDevice.newversionurl = item1.newversionurl;
                    }
                    else
                    {
                        SetDeviceText(Common.LinkDevice.name + "已连接,后台未能识别");
                        Common.LinkDevice.isGALNOTEC = false;
                        Common.LinkDevice.Link = false;
                    }
                }

                if (Common.LinkDevice != null)
                {
                    if (Common.LinkDevice.name != "")
                    {
                        SetDeviceText(Common.LinkDevice.name + "已连接");
                    }
                    else
                    {
                        SetDeviceText("移动设备[" + Common.LinkDevice.Path.Programpath.Substring(0, 2) + "]已连接");
                    }

                    SetDeviceImage(global::pcNaviOne.Resource1.Device2);
                    frmShowMsg fshow = new frmShowMsg();

                    if (Common.LinkDevice.name == "")
                    {
                        fshow.ShowMsg("设备连接成功", "移动设备[ " + Common.LinkDevice.Path.Programpath.Substring(0, 2) + " ]已连接");
                    }
                    else
                    {
                        fshow.ShowMsg("设备连接成功", "[ " + Common.LinkDevice.name + " ]已连接");
                    }
                    fshow.Show(this);
                }
                SetAuthority();
                _inNavioneflag = true;
                timer1.Enabled = true;
            }
            catch (ObjectDisposedException ex)
            {
                Common.SaveLog(ex);
            }
            catch (ArgumentException ex)
            {
                Common.SaveLog(ex);
            }
            catch (Exception ex)
            {
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("frmMain->Common_OnInNavione", "导航检测", "插入导航事件", ex, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Error));
            }
        }

        private void Common_OnOutNavione(GarsaVex.NetWork.DeviceInfo item)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnOutNavione");
            try
            {
                if (item == null)
                    item = new GarsaVex.NetWork.DeviceInfo();
                    item.Link = false;
                    lblDevice.Text = "设备未连接";
                    picDevice.Image = global::pcNaviOne.Resource1.Device1;
                string text = "";
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                    text = Common.LinkDevice.name;
                else
                    text = item.name;
                frmShowMsg fshow = new frmShowMsg();
                fshow.ShowMsg("设备拔出", "[ " + text + " ]设备被拔出");
                fshow.Show(this);
                Common.GetDeviceIfno();

                status = new Fenrizo.Base.Model.OBDAREXShell.StatusInfo(Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmMain, "", false);
                if (item.isGALNOTEC)
                {
                    //判断当前窗体类型
                    string tempSelectImage = selectImage;
                    GotoModule("frmIndex", true, true);

                    switch (tempSelectImage)
                    {
                        case "frmIndex":
                            break;
                        case "frmMyNaviEquipment":
                            _shellFenrizoDevice.AddParameter("deviceid", "");
                            _shellFenrizoDevice.ShellEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.DEVICEREFRESH);
                            break;
                        case "frmUpdate":
                            _shellFenrizoUpdate.AddParameter("deviceid", "");
                            _shellFenrizoUpdate.ShellEvent(Fenrizo.Base.Model.OBDAREXShell.EventName.DEVICEREFRESH);
                            break;
                        case "frmBack":
                            break;
                        case "frmRestore":
                            break;
                    }
                }
                else
                {
                    GotoModule("frmIndex", true, false);
                }
                SetAuthority();

            }catch(System.BadImageFormatException ex)
            {
                Common.SaveLog(ex);
            }
            catch (System.ArgumentException ex)
            {
                Common.SaveLog(ex);
            }
            catch (System.ObjectDisposedException ex)
            {
                Common.SaveLog(ex);
            }
            catch (Exception ex)
            {
                Fenrizo.Navione.Baseinfo.NavioneError.SaveLog(new Fenrizo.Base.FileOperation.Util.ErrorArgs("frmMain->Common_OnOutNavione", "导航检测", "拔出导航事件", ex, true, Fenrizo.Base.FileOperation.Util.ErrorLevel.Error));
            }
        }
        /// <summary>
        /// frmMain触发拔出导航
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selItem"></param>
        private void _checkNaviMain_OutNavioneEvent(object sender, GarsaVex.Navione.ckNavioneEventArgs selItem)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "_checkNaviMain_OutNavioneEvent");
            Common.OutNavione(Common.LinkDevice);
        }

        /// <summary>
        /// frmMain触发插入事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="selItem"></param>
        private void _checkNaviMain_InNavioneEvent(object sender, GarsaVex.Navione.ckNavioneEventArgs selItem)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "_checkNaviMain_InNavioneEvent");
            //插入导航后发生的事件
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                GarsaVex.NetWork.DeviceInfo.UpdateDevice(Common.urlhead, "", Common.LinkDevice);
            }

            Common.InNavione(Common.LinkDevice);
        }

        /// <summary>
        /// frmMain触发匹配导航
        /// 匹配或者添加设备
        /// 设置相应云导航设备
        /// </summary>
        /// <param name="sourceItem">底层方法设置的导航</param>
        /// <param name="selAuNavione">外层方法是指的导航</param>
        private void _checkNaviMain_onCheckNavione(object sender, GarsaVex.Navione.readBase sourceItem, ref GarsaVex.Navione.readBase selAuNavione)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "_checkNaviMain_onCheckNavione");
            bool isFind = false;//是否匹配相应设备

            if (Common.Devices != null && Common.Devices.Count > 0)
            {
                foreach (GarsaVex.NetWork.DeviceInfo d in Common.Devices)
                {
                    //情况1,有设备ID,情况2,无设备ID,但是在KLD后台已经注册过该设备
                    //空的SN或ASN不算匹配
                    if (d.id == sourceItem.DevId || (d.SN != "" && d.SN == sourceItem.SN && d.ASN == sourceItem.ASN) || (d.SN != "" && d.SN == sourceItem.SN) || (d.ASN != "" && d.ASN == sourceItem.ASN))
                    {
                        if (sourceItem.SN == "" && sourceItem.ASN == "" && sourceItem.Ver == "")//通过设备ID匹配,只更新导航时间
                        {
                            d.Link = true;
                            sourceItem.AddTime = d.AddTime;
                            sourceItem.Ver = d.version;
                            sourceItem.allMapVersion = d.allMapVersion;
                            sourceItem.spVer = d.spVer;
                            sourceItem.CameraVersion = d.CameraVersion;
                            sourceItem.ASN = d.ASN;
                            sourceItem.Pixel = d.Pixel;
                            sourceItem.isGALNOTEC = d.isGALNOTEC;//是否凯立德盘符导航

                            //导航机信息 固件，校验版本信息 等   KLDPND_DevOSVERION  KLDPND_ReleaseTime  KLDPND_CheckVersion KLDPND_VerName  
                            sourceItem.KLDPND_DevOSVer = d.KLDPND_DevOSVer;
                            sourceItem.KLDPND_ReleaseTime = d.KLDPND_ReleaseTime;
                            sourceItem.KLDPND_CheckVersion = d.KLDPND_CheckVersion;
                            sourceItem.KLDPND_VerName = d.KLDPND_VerName;
                            
                            sourceItem.HisTime = d.HisTime;
                            //设备路径
                            sourceItem.SN = d.SN;
                            sourceItem.ASN = d.ASN;
                            sourceItem.Ver = d.version;
                            sourceItem.AddFile = d.Path.AddressBookFilePath;
                            sourceItem.HisTrackFile = d.Path.HistoryRouteFilePath;
                            sourceItem.CustomCameraFilePath = d.Path.CustomCameraFilePath;
                            sourceItem.RPParamsFilePath = d.Path.RPParamsFilePath;
                        }
                        else//如果之前绑定设备的SN ASN 和现在匹配不上，更新设备的SN ASN
                        {
                            d.Link = true;
                            d.AddTime = sourceItem.AddTime;
                            d.allMapVersion = sourceItem.allMapVersion;
                            d.spVer = sourceItem.spVer;
                            d.CameraVersion = sourceItem.CameraVersion;
                            d.Pixel = sourceItem.Pixel;
                            d.isGALNOTEC = sourceItem.isGALNOTEC;//是否凯立德盘符导航
                            d.naviType = (int)sourceItem.type;

                            //导航机信息 固件，校验版本信息 等   KLDPND_DevOSVERION  KLDPND_ReleaseTime  KLDPND_CheckVersion KLDPND_VerName  
                            d.KLDPND_DevOSVer = sourceItem.KLDPND_DevOSVer;
                            d.KLDPND_ReleaseTime = sourceItem.KLDPND_ReleaseTime;
                            d.KLDPND_CheckVersion = sourceItem.KLDPND_CheckVersion;
                            d.KLDPND_VerName = sourceItem.KLDPND_VerName;

                            d.HisTime = sourceItem.HisTime;
                            
                            if (sourceItem.SN != "" && sourceItem.ASN != "" && sourceItem.Ver != "")
                            {
                                d.SN = sourceItem.SN;
                                d.ASN = sourceItem.ASN;
                                d.version = sourceItem.Ver;
                            }
                            d.Path.AddressBookFilePath = sourceItem.AddFile;
                            d.Path.HistoryRouteFilePath = sourceItem.HisTrackFile;
                            d.Path.CustomCameraFilePath = sourceItem.CustomCameraFilePath;
                            d.Path.RPParamsFilePath = sourceItem.RPParamsFilePath;
                            d.Path.Programpath = sourceItem.NaviPath;
                            d.Path.DataPath = sourceItem.NaviPath;
                        }
                        sourceItem.DevId = d.id;
                        isFind = true;
                        break;
                    }
                }
            }

            if (!isFind)
            {//导航机不存在，直接写入到系统中，当登录时再做添加到云导航

                GarsaVex.NetWork.DeviceInfo item = new GarsaVex.NetWork.DeviceInfo();
                item.Link = true;
                item.AddTime = sourceItem.AddTime;
                item.version = sourceItem.Ver;
                item.SN = sourceItem.SN;
                item.spVer = sourceItem.spVer;
                item.CameraVersion = sourceItem.CameraVersion;
                item.allMapVersion = sourceItem.allMapVersion;
                item.isGALNOTEC = sourceItem.isGALNOTEC;
                item.KLDPND_DevOSVer = sourceItem.KLDPND_DevOSVer;
                item.KLDPND_ReleaseTime = sourceItem.KLDPND_ReleaseTime;
                item.KLDPND_CheckVersion = sourceItem.KLDPND_CheckVersion;
                item.KLDPND_VerName = sourceItem.KLDPND_VerName;
                item.ASN = sourceItem.ASN;
                item.Pixel = sourceItem.Pixel;
                item.Path.AddressBookFilePath = sourceItem.AddFile;
                item.Path.AddressBookPath = (sourceItem.AddFile != "" && System.IO.File.Exists(sourceItem.AddFile)) ? System.IO.Path.GetDirectoryName(sourceItem.AddFile) + "\\" : "";
                item.Path.ParasPath = item.Path.ParasPath == "" && sourceItem.AddFile != "" && System.IO.File.Exists(sourceItem.AddFile) ? System.IO.Path.GetDirectoryName(sourceItem.AddFile) + "\\" : "";

                item.Path.HistoryRouteFilePath = sourceItem.HisTrackFile;
                item.Path.HistoryRoutePath = (sourceItem.HisTrackFile != "" && System.IO.File.Exists(sourceItem.HisTrackFile)) ? System.IO.Path.GetDirectoryName(sourceItem.HisTrackFile) + "\\" : "";
                item.Path.ParasPath = item.Path.ParasPath == "" && sourceItem.AddFile != "" && System.IO.File.Exists(sourceItem.AddFile) ? System.IO.Path.GetDirectoryName(sourceItem.AddFile) + "\\" : "";

                item.Path.CustomCameraFilePath = sourceItem.CustomCameraFilePath;
                item.Path.RPParamsFilePath = sourceItem.RPParamsFilePath;

                item.HisTime = sourceItem.HisTime;
                item.Path.Programpath = sourceItem.NaviPath;
                item.Path.DataPath = sourceItem.NaviPath;


                if (sourceItem.DevId > 0)
                {
                    item.id = sourceItem.DevId;
                }

                if (sourceItem.isGALNOTEC)
                {

                    GarsaVex.NetWork.FenrizoDevice item1 = GarsaVex.NetWork.FenrizoDevice.GALNOTEC_CheckDevice(Common.urlhead + "?mod=cldpnd&ctrl=api&ac=get-navigator-info", "", sourceItem.SN, sourceItem.Ver, sourceItem.ASN,sourceItem.KLDPND_DevOSVer,sourceItem.spVer,sourceItem.CameraVersion.ToString());
                    if (item1 != null)
                    {
                        sourceItem.DevId = item1.id;
                        item.id = item1.id;
                        if (item.SN == "" || item.ASN == "" || item.version == "")
                        {
                            item.SN = sourceItem.SN;
                            item.ASN = item1.ASN;
                            sourceItem.ASN = item1.ASN;
                            item.version = item1.version;
                            sourceItem.Ver = item1.version;
                        }
                        else
                        {
                            item.SN = sourceItem.SN;
                            item.ASN = sourceItem.ASN;
                            item.version = sourceItem.Ver;
                        }
                        GarsaVex.NetWork.DeviceInfo.UpdateDevice(Common.urlhead, "", item);
                    }

                }
                if (Common.Devices == null)
                    Common.Devices = new List<GarsaVex.NetWork.DeviceInfo>();

                Common.Devices.Add(item);
            }

            selAuNavione = sourceItem;
            Common.AutoVersion = selAuNavione;
        }
        #endregion

        private bool CheckOtherUpdate()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "CheckOtherUpdate");
            bool falg = false;
            GarsaVex.NetWork.DeviceInfo item = Common.isOtherUpdate(Common.LinkDevice);

            if (item != null)
            {
                DialogResult dr = DialogResult.None;
                if (isMin)
                {
                    dr = GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, item.name + "正在升级中，是否取消升级" + item.name + "，开始升级" + Common.LinkDevice.name + "？", "凯立德", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                else
                {
                    dr = GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, item.name + "正在升级中，是否取消升级" + item.name + "，开始升级" + Common.LinkDevice.name + "？", "凯立德", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                if (dr == DialogResult.Yes)
                {
                    //发送取消升级命令
                    string ur = "";
                    ur = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + item.id + "&OrderId=&CMD=cancel&CancelReason=&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff");
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getHtmlInfo(ur);
                    Common.RefreshDevice();
                    falg = true;
                }
                else
                {
                    this.DialogResult = DialogResult.Cancel;
                    falg = false;
                }
            }
            else
            {
                falg = true;
            }
            return falg;
        }

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        private void ExitForm()
        {
            try
            {
                int temp = frmUpdate.state;
                if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmBack)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在下载，请先取消下载", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmRestore)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在恢复，请先取消恢复", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmUpdate)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在升级，请先取消升级", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (temp == 30)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在安装，请先取消安装", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
                else if (temp == 80)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在恢复,现在关闭可能导致设备异常运行，请稍候...", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }


                if (temp == 10 || temp == 50 || temp == 60 || temp == 70 || temp == 40)
                {
                    string name = "";
                    if (Common.LinkDevice != null)
                        name = Common.LinkDevice.name;
                    DialogResult dr = DialogResult.None;
                    dr = GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, name + "升级过程尚未完成，确定关闭升级助手？");
                    if (dr == DialogResult.OK)
                    {
                        Quit();
                    }
                    else
                        return;
                }
                else
                    Quit();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                Quit();
            }
        }

        private void Quit()
        {
            //处理zip文件和dlbt文件同时存在时问题
            try
            {
                Common.ClearFinishDownItem();
                string fileDown = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
                string downFilePath = "";
                if (fileDown.Length > 0)
                {
                    fileDown = Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getDirPath(fileDown);
                    downFilePath = fileDown + "DownLoad\\";
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(downFilePath + "data.rar.dlbt");
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(downFilePath + "data.zip.dlbt");
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(downFilePath + "APP.ZIP.dlbt");
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(downFilePath + "map.rar.dlbt");
                    Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(downFilePath + "map.zip.dlbt");
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

            //关闭程序相应的线程
            try
            {
                AddDownLoadThread.isStop = true;
                StatThread.isStop = true;

                GarsaVex.Down.DownManage.PreDispose();
                GarsaVex.Down.DownManage.Dispose();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

            try
            {
                notifyMain.Visible = false;
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

            try
            {
                CheckKLDDHZS();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

            try
            {
                KillMain("adb");
                KillMain("cmd");
                KillMain("conhost");//解决未析构的那个问题
                KillMain("NaviUpdate");
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

            try
            {
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("Quit", "先把相关进程关闭 " + System.Windows.Forms.Application.ProductName);
                System.Diagnostics.Process myproc = System.Diagnostics.Process.GetProcessById(System.Diagnostics.Process.GetCurrentProcess().Id);
                //进程结束前将该进程的所有线程氛围停止事件制空
                for (int i = 0; i < myproc.Threads.Count; i++)
                {
                    myproc.Threads[i].Dispose();
                }

                base.Dispose();
                this.Close();
                Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("Quit", "强行关闭进程，Process.GetCurrentProcess().Kill()");
                System.Diagnostics.Process.GetCurrentProcess().Kill();
              
                Environment.Exit(Environment.ExitCode);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private void KillMain(string mainAppExe)
        {
            try
            {
                System.Diagnostics.Process[] proArr = System.Diagnostics.Process.GetProcesses();
                foreach (System.Diagnostics.Process p in proArr)
                {
                    if (p.ProcessName.ToLower() + ".exe" == mainAppExe.ToLower())
                    {
                        Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("KillAppExe", "p.ProcessName" + p.ProcessName);

                        for (int j = 0; j < p.Threads.Count; j++)
                        {
                            p.Threads[j].Dispose();
                        }

                        p.Kill();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }


        /// <summary>
        /// 窗体载入事件
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "frmMain_Load");
            
            timer1.Enabled = true;
            Inits();//初始化窗体
            LoadData();
            try
            {
                //根据IP串获取IP地址信息
                System.Threading.Thread ptGetMyIP = new System.Threading.Thread(new System.Threading.ThreadStart(Common.GetIP));
                ptGetMyIP.Priority = System.Threading.ThreadPriority.Lowest;
                ptGetMyIP.IsBackground = true;
                ptGetMyIP.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 关闭窗体事件
        /// </summary>
        private void frmMain_FormClosed(object sender, FormClosedEventArgs e)
        {//主动关闭MainWindows
            Quit();
        }

        /// <summary>
        /// 关闭窗体事件
        /// </summary>
        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                int temp = frmUpdate.state;
                _checkNaviMain.StopCheck();
                if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmBack)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在下载，请先取消下载", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
                else if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmRestore)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在恢复，请先取消恢复", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
                else if (_status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmUpdate)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在升级，请先取消升级", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
                else if (temp == 30 || _status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmBack || _status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmUpdate)
                {
                    if (isMin)
                        GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在安装，请先取消安装", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else
                        GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, "正在安装，请先取消安装", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Cancel = true;
                    return;
                }
                else if (temp == 80 || _status.opStatus == Fenrizo.Base.Model.OBDAREXShell.StatusInfo.emStatus.FrmRestore)
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "正在恢复,现在关闭可能导致设备异常运行，请稍候...", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                if (temp == 10 || temp == 20 || temp == 50 || temp == 60 || temp == 70 || temp == 40)
                {
                    string name = "";
                    if (Common.LinkDevice != null)
                        name = Common.LinkDevice.name;

                    DialogResult dr = DialogResult.None;
                    if (isMin)
                        dr = GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, name + "升级过程尚未完成，确定关闭升级助手？");
                    else
                        dr = GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, name + "升级过程尚未完成，确定关闭升级助手？");
                    if (dr == DialogResult.OK)
                    {
                        Quit();
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                else
                    Quit();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                Quit();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            //用以新的升级助手窗体打开以显示之前升级助手打开窗体
            string AppIniFilePath = Application.StartupPath + "\\system.ini";
            string strFlag = GarsaVex.Control.IniFile.IniReadValue(AppIniFilePath, "SoftWare", "AppOpenFlag");
            if (strFlag != null && strFlag == "1")
            {
                GarsaVex.Control.IniFile.IniWriteValue(AppIniFilePath, "SoftWare", "AppOpenFlag", "0");
                if (this.WindowState == FormWindowState.Minimized)
                {
                    this.Visible = true;
                    this.WindowState = FormWindowState.Normal;
                }
                else
                {
                    this.TopMost = true;
                    this.TopMost = false;
                }
            }


            if (_inNavioneflag && Common.LinkDevice != null && Common.LinkDevice.isGALNOTEC)
            {
                _inNavioneflag = false;
                GotoModule("frmMyNaviEquipment", true, true);
            }
            else
                iTimes++;
        }
        /// <summary>
        /// 增加一台云设备后更新权限
        /// </summary>
        /// <param name="did"></param>
        private void Common_OnAddDevice(int did)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnAddDevice");
            //刷新功能权限
            SetAuthority();
        }
        /// <summary>
        /// 开启我的设备窗体
        /// </summary>
        private void Common_OnMyNaviEquipment()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnMyNaviEquipment");
            GotoModule("frmMyNaviEquipment", true, true);
        }

        /// <summary>
        /// 开启首页窗体
        /// </summary>
        private void Common_OnIndex()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnIndex");
            GotoModule("frmIndex", true, true);
        }

        /// <summary>
        /// 开启更新窗体
        /// </summary>
        /// <param name="did"></param>
        /// <param name="isContinue"></param>
        /// <param name="isNewForm"></param>
        private void Common_OnSelfUpdate(int did, bool isContinue, bool isNewForm)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnSelfUpdate");
            GotoModule("frmUpdate", true, false);
            frmUpdate update = panel1.Controls["frmUpdate"] as frmUpdate;
            if (isContinue && update != null)
                update.selfUpdate(did, true, isNewForm);
        }
        private void Common_OnChangeState(int state, string text)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnChangeState " + text);
        }

        private void frmMyNaviEquipment_OnPicEnable()
        {
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                picUpload.Enabled = true;
                picUpgrade.Enabled = true;
                picBack.Enabled = true;
                picUpload.Image = global::pcNaviOne.Resource1.ico_sc;
                picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                picBack.Image = global::pcNaviOne.Resource1.ico_bf;
            }
            Common.GetUserInfo();
            ChangeMessageCount();
        }

        private void frmMyNaviEquipment_PicEnable()
        {
            Common.GetUserInfo();
            ChangeMessageCount();
            SetAuthority();
        }

        private void Common_OnChangeTimer(string timerName, bool flag)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnChangeTimer");
            if (timerName == "timer1")
            {
            }
            else if (timerName == "timer2")
            {
                timer2IsEnable = flag;
                if (flag)
                    _checkNaviMain.StartCheck();//启动检测
                else
                    _checkNaviMain.StopCheck();//停止检测
            }
        }

        /// <summary>
        /// 获取设备参数成功后操作
        /// </summary>
        private void Common_onGetDeviceInfo()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_onGetDeviceInfo");
            try
            {
                Common.ChangeState(0, "正在同步设备");
                CheckKLDDHZS();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        private static void CheckKLDDHZS()
        {

            try
            {

                string[] logicalDrives = Environment.GetLogicalDrives();


                foreach (string driveLetter in logicalDrives)
                {
                    if (driveLetter == "A:\\" || driveLetter == "B:\\")
                        continue;

                    System.IO.DriveInfo driveInfo = new System.IO.DriveInfo(driveLetter);
                    if (driveInfo == null)
                        continue;
                    try
                    {
                        System.Console.WriteLine(driveInfo.VolumeLabel);
                        if (driveInfo.VolumeLabel.ToUpper() == "KLDDHZS")
                        {
                            //need Delete Folder
                            try
                            {
                                string deletePath = "";
                                if (driveLetter.IndexOf("\\") == -1)
                                {
                                    deletePath = System.IO.Path.Combine(driveLetter, "\\NaviOne");
                                }
                                else
                                    deletePath = System.IO.Path.Combine(driveLetter, "NaviOne");

                                Fenrizo.Base.FileOperation.Util.DeleteFileUtil.DeleteFolder(deletePath, true);
                            }
                            catch { }
                        }
                    }
                    catch { }

                }
            }
            catch { }
        }
        /// <summary>
        /// 开启用户中心窗体
        /// </summary>
        private void Common_OnShowUpgrade()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnShowUpgrade");
        }

        private void ChangeMessageCount()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "ChangeMessageCount");
            if (Common.Userinfolist != null && Common.Userinfolist.Count > 0)
            {
                labHomeMsgNum.Text = "0";
                labPersonMsgNum.Text = "0";

                foreach (GarsaVex.NetWork.UserMsgTypeInfo user in Common.Userinfolist)
                {
                    if (user.name == "system")
                    {
                        labHomeMsgNum.Text = user.count.ToString();
                    }
                    else if (user.name == "private")
                    {
                        labPersonMsgNum.Text = user.count.ToString();

                    }
                    else if (user.name == "updatecount")
                    {
                        if (user.count > 0)
                        {
                            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                            {
                                if (Common.LinkDevice.upstatus == "2" || Common.LinkDevice.upstatus == "4")
                                {
                                    picUpgrade.Enabled = true;
                                    picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj;
                                }
                                else
                                {
                                    picUpgrade.Enabled = false;
                                    picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
                                }
                            }
                            else
                            {
                                picUpgrade.Enabled = false;
                                picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
                            }
                        }
                        else
                        {
                            picUpgrade.Enabled = false;
                            picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
                        }
                    }
                }
            }
            else
            {
                picUpgrade.Enabled = false;
                picUpgrade.Image = global::pcNaviOne.Resource1.ico_sj4;
            }

            if (Common.loginuser != null && Common.UserScoreInfo != null)
            {
                    kmoney.Text = "K币:" + Common.UserScoreInfo.KMoney.ToString();
            }
        }

        private void Common_OnChangeMessage()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "Common_OnChangeMessage");
            GarsaVex.NetWork.UserInfo user = new GarsaVex.NetWork.UserInfo();
            List<GarsaVex.NetWork.UserMsgTypeInfo> list = new List<GarsaVex.NetWork.UserMsgTypeInfo>();
            GarsaVex.NetWork.ResultInfo r = user.GetMsgCount(Common.ApiUrl + "ac=messagetype&key=" + Common.loginuser.key, Common.loginuser.id.ToString(), out list);
            if (list != null && list.Count > 0)
            {
                labHomeMsgNum.Text = "0";
                labPersonMsgNum.Text = "0";
                foreach (GarsaVex.NetWork.UserMsgTypeInfo m in list)
                {
                    if (m.name == "system")
                    {
                        labHomeMsgNum.Text = m.count.ToString();
                    }
                    else if (m.name == "private")
                    {
                        labPersonMsgNum.Text = m.count.ToString();
                    }
                    else if (m.name == "updatecount")
                    {
                    }
                }
            }
            else
            {
            }
        }
        /// <summary>
        /// 主窗体最大化，最小化控制
        /// </summary>
        /// <param name="max"></param>
        private void Common_OnFrmMainMaxMin(int max)
        {
            if (max == 1)
            {
                this.Visible = true;
                this.WindowState = FormWindowState.Normal;
            }
            else
            {
                this.WindowState = FormWindowState.Minimized;
                this.Visible = false;
                notifyMain.Visible = true;
            }
        }
        /// <summary>
        /// 文件下载完成事件
        /// </summary>
        /// <param name="item"></param>
        private void DownManage_OnDownloadEnded(GarsaVex.Down.BaseDownInfo item)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMain.cs", "DownManage_OnDownloadEnded");
            try
            {
                string key = "";
                string name = "";
                string caption = "";
                string type = "";
                string remark = "";
                string sn = "";
                string asn = "";
                string localfile = "";
                string md5file = "";
                if (item.Progress >=100)
                {
                    key = item.Key == null ? "" : item.Key;
                    name = item.Name;
                    caption = item.Caption;
                    remark = item.Remark;
                    string[] sp = remark.Split('|');
                    if (sp != null)
                    {
                        if (sp.Length >= 2)
                            sn = sp[1];
                        if (sp.Length >= 3)
                            asn = sp[2];
                    }
                    localfile = item.LocalFile;


                    try
                    {
                        GarsaVex.Down.DownManage.Remove(item.Key);
                    }
                    catch (Exception ex2)
                    {
                        try
                        {
                            GarsaVex.Down.DownManage.Remove(item.Key);
                        }
                        catch (Exception ex)
                        {
                            Common.SaveLog(ex);
                        }
                        Common.SaveLog(this.Name + "->DownManage_OnDownloadEnded", "凯立德", "删除下载任务时出错", ex2);
                    }
                    try
                    {
                        string newlocalfile = "";
                        if (localfile.Length > 0 && localfile.IndexOf(".dcld") > 0)
                        {
                            newlocalfile = localfile.Replace(".dcld", "");

                            Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.DeleteFile(newlocalfile);
                            Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.ReName(localfile, newlocalfile);
                            item.LocalFile = newlocalfile;
                        }
                        //下载完成后加入到传输列表中
                        try
                        {
                            GarsaVex.Down.DownManage.Add((GarsaVex.Down.P2PDownInfo)item);
                        }
                        catch (Exception ex)
                        {
                            Common.SaveLog(ex);
                        }
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

    }
}
