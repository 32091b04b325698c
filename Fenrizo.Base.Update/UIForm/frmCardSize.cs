/*
 * Shows a dialog reporting too little card space for an update and returns OK or Cancel to the
 * caller. In measuring mode it fetches the version's file list from JsonSeviceProxy and passes it
 * with NaviPath to DiskUtil.GetNaviSpace. It does this on Load and again on each OK click, then
 * compares the result with rarFileSize. In bigCard mode nothing is measured: the ShowMsg text
 * stays and OK closes at once.
 */
namespace Fenrizo.Base.Update.UIForm
{
    using Fenrizo.Base.FileOperation.Util;
    using Fenrizo.Base.SeviceProxy;
    using GarsaVex.Control;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Dialog shown when the card lacks room for an update. DialogResult OK means a recheck found
    /// enough space, and Cancel means the user gave up.
    /// </summary>
    public class frmCardSize : NaviForm
    {
        private IContainer components = null;
        private PictureBox btnExit;
        private Button btnLogin;
        private Button btnOk;
        /// <summary>
        /// Space the update needs, compared against each measurement in the same unit; AreaCode
        /// shows the difference.
        /// </summary>
        private double rarFileSize = 0.0;
        private Label lblMsg;
        private string NaviPath;
        private PictureBox picIco;
        private int retry;
        private string ver;
        /// <summary>
        /// True after the four-argument constructor, false after the bigCard one; while false, Load
        /// and the OK click never call the service or the disk check.
        /// </summary>
        private bool remeasure = true;

        public frmCardSize()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// retry selects the mode: 1 reports how much to delete and offers a retry, and 2 asks for
        /// a bigger card. Any other value keeps the designer's button text and shows no message.
        /// </summary>
        public frmCardSize(double m_rarFileSize, int retry, string NaviPath, string ver)
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, which turns MinimizeBox on, so this later value
            // is the one that holds.
            base.MinimizeBox = false;
            this.rarFileSize = m_rarFileSize;
            this.retry = retry;
            this.NaviPath = NaviPath;
            this.ver = ver;
            if (retry == 1)
            {
                this.btnOk.Text = "重 试";
            }
            else if (retry == 2)
            {
                this.btnOk.Text = "确 定";
            }
        }

        /// <summary>
        /// 升级页面检查出卡容量不足时：大于2G的卡删除文件后重试，否则换卡；消息由ShowMsg给出，
        /// 按钮返回OK，调用方继续升级
        /// </summary>
        public frmCardSize(double m_rarFileSize, bool bigCard) : this(m_rarFileSize, bigCard ? 1 : 2, null, null)
        {
            // The chained constructor passes null for path and version, so measuring must stay off
            // here or Load would call the service and disk check with those nulls.
            this.remeasure = false;
        }

        /// <summary>
        /// In measuring mode with retry 1 or 2, Load overwrites the label, so this text only lasts
        /// when remeasure is false or when it is called after the form has loaded.
        /// </summary>
        public void ShowMsg(string title, string msg)
        {
            this.Text = title;
            this.lblMsg.Text = msg;
        }

        private void AreaCode(double CardSize)
        {
            // The shortfall uses the same unit as both inputs and is shown with three decimals.
            // For example, 2.5 needed and 1.2 free shows "1.300".
            double num = this.rarFileSize - CardSize;
            string str = "您的存储卡可用空间不足，请先删除至少" + num.ToString("0.000") + "G与导航无关的文件再试。";
            this.lblMsg.Text = str;
        }

        private void btnBak_Click(object sender, EventArgs e)
        {
            if (!this.remeasure)
            {
                base.DialogResult = DialogResult.OK;
                base.Close();
                return;
            }
            // Each click refetches the version's file list and measures again, so space freed
            // after the dialog opened is counted.
            NaviOneFiles verFils = JsonSeviceProxy.GetVerFils("", this.ver);
            double naviSpace = DiskUtil.GetNaviSpace(this.NaviPath, verFils.file, verFils.folder);
            // The test is strictly greater, so free space exactly equal to the update size still
            // counts as too little.
            if (naviSpace > this.rarFileSize)
            {
                base.DialogResult = DialogResult.OK;
                base.Close();
            }
            else if (this.retry == 1)
            {
                this.AreaCode(naviSpace);
            }
            else if (this.retry == 2)
            {
                this.CardChange(naviSpace);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// The 取 消 button and the close picture both end with Cancel, so the caller sees one result
        /// for giving up.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// Shows a fixed request for another card; unlike AreaCode, its text includes no size.
        /// </summary>
        private void CardChange(double CardSize)
        {
            string str = "容量不足，请更换存储卡！";
            this.lblMsg.Text = str;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void frmCardSize_Load(object sender, EventArgs e)
        {
            // Returning here keeps the text set by ShowMsg in bigCard mode.
            if (!this.remeasure) return;
            // The first message uses the same measurement a retry would, so both report the same
            // figure.
            NaviOneFiles verFils = JsonSeviceProxy.GetVerFils("", this.ver);
            double naviSpace = DiskUtil.GetNaviSpace(this.NaviPath, verFils.file, verFils.folder);
            if (this.retry == 1)
            {
                this.AreaCode(naviSpace);
            }
            else if (this.retry == 2)
            {
                this.CardChange(naviSpace);
            }
        }

        /// <summary>
        /// Designer layout with a 274 by 184 client area and OK left of 取 消 on one row; the Load
        /// handler is wired here, so measuring starts when the form first shows.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(frmCardSize));
            this.lblMsg = new Label();
            this.btnLogin = new Button();
            this.picIco = new PictureBox();
            this.btnExit = new PictureBox();
            this.btnOk = new Button();
            ((ISupportInitialize) this.picIco).BeginInit();
            ((ISupportInitialize) this.btnExit).BeginInit();
            base.SuspendLayout();
            this.lblMsg.BackColor = Color.FromArgb(0xec, 0xea, 0xee);
            this.lblMsg.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.lblMsg.Location = new Point(0x30, 0x30);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new Size(0xd8, 80);
            this.lblMsg.TabIndex = 0x3d;
            this.btnLogin.BackgroundImage = (Image) manager.GetObject("btnLogin.BackgroundImage");
            this.btnLogin.BackgroundImageLayout = ImageLayout.None;
            this.btnLogin.Cursor = Cursors.Hand;
            this.btnLogin.FlatAppearance.BorderColor = Color.FromArgb(0x2a, 0x6c, 0x2f);
            this.btnLogin.FlatAppearance.BorderSize = 0;
            this.btnLogin.FlatStyle = FlatStyle.Flat;
            this.btnLogin.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.btnLogin.ForeColor = Color.FromArgb(0x2a, 0x6c, 0x2f);
            this.btnLogin.Location = new Point(0x9d, 0x92);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new Size(70, 0x19);
            this.btnLogin.TabIndex = 0x3e;
            this.btnLogin.TabStop = false;
            this.btnLogin.Text = "取 消";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new EventHandler(this.btnLogin_Click);
            this.picIco.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.picIco.BackColor = Color.FromArgb(0xec, 0xea, 0xee);
            this.picIco.Location = new Point(10, 0x2d);
            this.picIco.Name = "picIco";
            this.picIco.Size = new Size(0x1c, 0x1c);
            this.picIco.SizeMode = PictureBoxSizeMode.AutoSize;
            this.picIco.TabIndex = 0x3f;
            this.picIco.TabStop = false;
            this.btnExit.BackColor = Color.Transparent;
            this.btnExit.BackgroundImage = (Image) manager.GetObject("btnExit.BackgroundImage");
            this.btnExit.Cursor = Cursors.Hand;
            this.btnExit.Image = Fenrizo.Base.Update.Resource1.cr01;
            this.btnExit.Location = new Point(0xda, 0);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new Size(0x2a, 0x18);
            this.btnExit.SizeMode = PictureBoxSizeMode.AutoSize;
            this.btnExit.TabIndex = 0x41;
            this.btnExit.TabStop = false;
            this.btnExit.Click += new EventHandler(this.btnExit_Click);
            this.btnOk.BackgroundImage = (Image) manager.GetObject("btnOk.BackgroundImage");
            this.btnOk.BackgroundImageLayout = ImageLayout.None;
            this.btnOk.Cursor = Cursors.Hand;
            this.btnOk.FlatAppearance.BorderColor = Color.FromArgb(0x2a, 0x6c, 0x2f);
            this.btnOk.FlatAppearance.BorderSize = 0;
            this.btnOk.FlatStyle = FlatStyle.Flat;
            this.btnOk.Font = new Font("宋体", 9f, FontStyle.Bold, GraphicsUnit.Point, 0x86);
            this.btnOk.ForeColor = Color.FromArgb(0x2a, 0x6c, 0x2f);
            this.btnOk.Location = new Point(0x37, 0x92);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(70, 0x19);
            this.btnOk.TabIndex = 0x42;
            this.btnOk.TabStop = false;
            this.btnOk.Text = "重 试";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnBak_Click);
            base.AutoScaleMode = AutoScaleMode.None;
            base.ClientSize = new Size(0x112, 0xb8);
            base.Controls.Add(this.btnOk);
            base.Controls.Add(this.btnExit);
            base.Controls.Add(this.picIco);
            base.Controls.Add(this.btnLogin);
            base.Controls.Add(this.lblMsg);
            base.MaximizeBox = true;
            base.MinimizeBox = true;
            base.Name = "frmCardSize";
            base.ShowInTaskbar = false;
            this.Text = "星途提示";
            base.Load += new EventHandler(this.frmCardSize_Load);
            base.Controls.SetChildIndex(this.lblMsg, 0);
            base.Controls.SetChildIndex(this.btnLogin, 0);
            base.Controls.SetChildIndex(this.picIco, 0);
            base.Controls.SetChildIndex(this.btnExit, 0);
            base.Controls.SetChildIndex(this.btnOk, 0);
            ((ISupportInitialize) this.picIco).EndInit();
            ((ISupportInitialize) this.btnExit).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        /// <summary>
        /// Puts the form in the bottom-right corner of the working area by subtracting its size;
        /// for example, a 1024-wide area and a 280-wide form give Left 744.
        /// </summary>
        private void LoadData()
        {
            base.Left = SystemInformation.WorkingArea.Width - base.Width;
            base.Top = SystemInformation.WorkingArea.Height - base.Height;
        }
    }
}
