/*
 * Runs a borderless login dialog. Clicking the login picture or pressing Enter calls Loging, which
 * requires a password, transforms it with OBDAREXMethod.GetPassword and sends it with the user
 * name to UserInfo.Login. On success, unless isCheckUser is set, it drops stored navigation
 * entries whose id is not in Common.Devices and writes them with the user record to a file that is
 * encrypted and then deleted. It then saves checkbox state to system.ini, updates Common and
 * closes with DialogResult.OK. Setting username before showing the form locks the name box, and
 * dragging label1 moves the window.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarsaVex.NetWork;
using Fenrizo.Base.FileOperation.Operation;
using System.IO;
using System.Drawing.Imaging;
using GarsaVex.Navione;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Navione.Update;
using Fenrizo.Navione.Back;
using GarsaVex.Down;
using Fenrizo.Base.FileOperation;
using GarsaVex.Control;
using System.Web;

namespace pcNaviOne
{
    /// <summary>
    /// 登录界面
    /// </summary>
    public partial class frmLogin : Form
    {
        /// <summary>
        /// 记录鼠标拖动
        /// </summary>
        private Point mouseOffset;

        /// <summary>
        /// 是否开始拖动
        /// </summary>
        private bool isMouseDown = false;

        /// <summary>
        /// Loging replaces this object when it or its NaviInfo list is null, then prunes and
        /// serializes it on each successful login.
        /// </summary>
        MyNaviInfo info = new MyNaviInfo();
        /// <summary>
        /// enfilepath is the plain file written during login; denfilepath receives its encrypted
        /// form.
        /// </summary>
        string enfilepath = System.Windows.Forms.Application.StartupPath + "\\naviInfo.obdarex";
        string denfilepath = System.Windows.Forms.Application.StartupPath + "\\navi.obdarex";
        public frmLogin()
        {
            InitializeComponent();
        }

        string _username = "";
        /// <summary>
        /// Every read of this getter overwrites _username with the text box contents. frmLogin_Load
        /// and Loging test _username directly, so they see the value a caller set only until the
        /// getter has been read.
        /// </summary>
        public string username
        {
            get
            {
                _username = txtUserName.Text;
                return _username;
            }
            set { _username = value; }
        }

        bool _isMsg = false;
        /// <summary>
        /// When true, a successful full login also shows a success message before closing.
        /// </summary>
        public bool isMsg 
        {
            get { return _isMsg; }
            set { _isMsg = value; }
        }

        bool _isCheckUser = false;
        /// <summary>
        /// When true, a successful login only closes the form with OK, skipping the file writes,
        /// ini updates and Common calls.
        /// </summary>
        public bool isCheckUser 
        {
            get { return _isCheckUser; }
            set { _isCheckUser = value; }
        }

        /// <summary>
        /// 登录
        /// </summary>
        void Loging() 
        {
            // Only the password is checked for emptiness; an empty user name is still sent to the
            // server.
            if (txtPassWord.Text.Trim() == "") 
            {
                OBDAREXMessageBoxOk.Shows(true,false,0, "请输入密码！", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                string username = txtUserName.Text.Trim();
                string password = txtPassWord.Text.Trim();
                // The transformed password is only sent to the server; the saved user record and
                // userinfo.password keep the raw trimmed text.
                password = OBDAREXMethod.GetPassword(password, Common.urlhead);

                UserInfo userinfo = new UserInfo();

                // Result 1 is treated as success, 0 as rejected credentials, and any other value
                // as a server or network error.
                ResultInfo info = userinfo.Login(Common.ApiUrl+"ac=login", username, password);

                if (info.Result == 1)
                {
                    if(_isCheckUser == true)
                    {
                        DialogResult = DialogResult.OK;
                        Close();
                        return;
                    }

                    MyNaviInfo.tagUser_Info users = new MyNaviInfo.tagUser_Info();
                    users.strUserName = txtUserName.Text.Trim();
                    users.strPassWord = txtPassWord.Text.Trim();
                    // strCount is set to 20, the same capacity given to a fresh NaviInfo list
                    // below.
                    users.strCount = 20;
                    userinfo.password = txtPassWord.Text.Trim();
                    if (this.info == null || this.info.NaviInfo == null)
                    {
                        this.info = new MyNaviInfo();
                        this.info.NaviInfo = new List<MyNaviInfo.tagNAVI_Info>(20);
                    }

                    // Keeps only entries whose strID equals the id of some device in
                    // Common.Devices, using the list as it stands before the refresh below. After
                    // a removal, i-- makes the next entry, now shifted into slot i, get checked.
                    // For example, with A, B, C and only C known, A is removed at 0, B then sits
                    // at 0 and is removed, and C is kept.
                    for (int i = 0; i < this.info.NaviInfo.Count; i++)
                    {
                        bool isAdd = false;

                        for (int j = 0; j < Common.Devices.Count; j++)
                        {
                            if (this.info.NaviInfo[i].strID == Common.Devices[j].id)
                            {
                                isAdd = true;
                            }
                        }
                        if (!isAdd)
                        {
                            this.info.NaviInfo.Remove(this.info.NaviInfo[i]);
                            i--;
                        }
                    }

                    try
                    {
                        //进行每次登陆时创建数据
                        if (System.IO.File.Exists(System.Windows.Forms.Application.StartupPath + "\\naviInfo.obdarex"))
                            System.IO.File.Delete(System.Windows.Forms.Application.StartupPath + "\\naviInfo.obdarex");
                        System.IO.File.WriteAllBytes(System.Windows.Forms.Application.StartupPath + "\\naviInfo.obdarex", this.info.GetBytesByNaviInfo(this.info, users));
                        // Encrypts the plain file into denfilepath with MyNaviInfo._key and
                        // removes the plain copy. Any exception in these steps is logged and the
                        // login still continues.
                        MyNaviInfo.EncryptFile(enfilepath, denfilepath, MyNaviInfo._key);
                        System.IO.File.Delete(enfilepath);
                    }
                    catch (Exception ex)
                    {
                        Common.SaveLog(ex);
                    }

                    // Checked sets both issavePassWord and itemlogin to true; unchecked only
                    // writes issavePassWord false and leaves itemlogin as the auto-login handler
                    // last wrote it.
                    if (cbPwd.Checked)
                    {
                        IniFile.IniWriteValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "issavePassWord", "true");
                        IniFile.IniWriteValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "itemlogin", "true");
                    }
                    else
                    {
                        cbPwd.Checked = false;
                        IniFile.IniWriteValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "issavePassWord", "false");
                    }

                    // Common.loginuser is assigned before the device refresh and the following
                    // Common calls run.
                    Common.loginuser = userinfo;
                    Common.Devices = Common.RefreshDevice();

                    Common.ChangeForm("frmMacInfo");

                    Common.GetDeviceIfno();

                    Common.UserLogin();

                    if(_isMsg )OBDAREXMessageBox.Show("登录成功。", "提示", MessageBoxButtons.OK);
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else if (info.Result == 0)
                {
                    // The message depends on whether the caller preset a user name, which only the
                    // password could then be wrong for.
                    if (_username != "") OBDAREXMessageBoxOk.Shows(true,false,0, "密码错误，请重新输入.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    else OBDAREXMessageBoxOk.Shows(true,false,0, "帐号或密码错误，请重新输入.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    OBDAREXMessageBoxOk.Shows(true, false, 0, "服务器或网络异常，请稍后再试", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

            }
            catch (Exception ex)
            {
                // Any exception, including one thrown by the Login call itself, shows the same
                // message as an unknown result code.
                OBDAREXMessageBoxOk.Shows(true, false, 0, "服务器或网络异常，请稍后再试", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void frmLogin_Load(object sender, EventArgs e)
        {
            // A preset name is shown and locked; otherwise the box gets a 3D border with a white
            // border color.
            if (_username != "")
            {
                txtUserName.Text = _username;
                txtUserName.Enabled = false;
            }
            else 
            {
                txtUserName.BorderStyle = BorderStyle.Fixed3D;
                txtUserName.BorderColor = Color.White;
            }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            Common.stat("", "", "登录窗体", "登录");
            Loging();
        }

        private void label1_Click(object sender, EventArgs e)
        {

        }

        private void btnExit_MouseEnter(object sender, EventArgs e)
        {
            btnExit.Image = Resource1.C_ico2;
        }

        private void btnExit_MouseLeave(object sender, EventArgs e)
        {
            btnExit.Image = Resource1.C_ico;
        }

        private void btnMin_MouseEnter(object sender, EventArgs e)
        {
            btnMin.Image = Resource1.S_ico2;
        }

        private void btnMin_MouseLeave(object sender, EventArgs e)
        {
            btnMin.Image = Resource1.S_ico;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
           
        }

        private void llReg_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Common.stat("", "", "登录窗体", "注册");
            System.Diagnostics.Process.Start(Common.urlhead + "member.php?mod=register");
        }

        private void llRemerber_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Common.stat("", "", "登录窗体", "忘记密码");
            // The target page URL is encoded so it can travel as a single url query parameter of
            // the jump link.
            string url = Common.galnotecUrlHead + "?ac=profile&op=password";
            url = HttpUtility.UrlEncode(url);
            try
            {
                // With no preset name and a logged-in user, opens the jump link carrying that
                // user's key; otherwise opens the lost-password login page. Failures to start the
                // process are only logged.
                if (_username == "" && Common.loginuser != null)
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "?ac=jump&key=" + Common.loginuser.key + "&url=" + url);
                }
                else
                {
                    System.Diagnostics.Process.Start(Common.galnotecUrlHead + "?ac=login&viewlostpw");
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

        }

        private void label1_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                // The window origin becomes the screen cursor minus the press point inside the
                // label. For example, pressing at (50,10) stores (-50,-10), and a cursor at screen
                // (300,200) moves the form to (250,190).
                Point mousePos = Control.MousePosition;
                mousePos.Offset(mouseOffset.X, mouseOffset.Y);
                Location = mousePos;
            }
        }

        private void label1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                isMouseDown = false;
            }
        }

        private void label1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Stores the negated press position within label1 so that MouseMove can keep that
                // point under the cursor.
                int xOffset = -e.X;
                int yOffset = -e.Y;
                mouseOffset = new Point(xOffset, yOffset);
                isMouseDown = true;
            }
        }

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExit_Click_1(object sender, EventArgs e)
        {
            Common.stat("", "", "登录窗体", "关闭");
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Unchecking remember-password also unchecks auto-login, whose handler then writes
        /// itemlogin false.
        /// </summary>
        private void cbPwd_CheckedChanged(object sender, EventArgs e)
        {
            if (cbPwd.Checked)
            {
            }
            else
            {
                cbAutoLogin.Checked = false;
            }
        }

        /// <summary>
        /// Checking auto-login forces remember-password on and writes itemlogin true immediately,
        /// before any login succeeds.
        /// </summary>
        private void cbAutoLogin_CheckedChanged(object sender, EventArgs e)
        {
            if (cbAutoLogin.Checked)
            {
                cbPwd.Checked = true;
                IniFile.IniWriteValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "itemlogin", "true");
            }
            else
            {
                IniFile.IniWriteValue(System.Windows.Forms.Application.StartupPath + "\\system.ini", "Config", "itemlogin", "false");
            }
        }

        private void btnMin_Click(object sender, EventArgs e)
        {
            Common.stat("", "", "登录窗体", "最小化");
            this.WindowState = FormWindowState.Minimized;
            this.Visible = true;
        }

       
        #region 自定义按钮特效
        private void picLogin_Click(object sender, EventArgs e)
        {
            Common.stat("", "", "登录窗体", "登录");
            Loging();
        }

        private void picLogin_MouseDown(object sender, MouseEventArgs e)
        {
            // The pressed image stays until the pointer leaves, which restores the normal image.
            this.picLogin.BackgroundImage = Resource1.loginbtn03;
        }

        private void picLogin_MouseEnter(object sender, EventArgs e)
        {
            this.picLogin.BackgroundImage = Resource1.loginbtn02;
        }

        private void picLogin_MouseLeave(object sender, EventArgs e)
        {
            this.picLogin.BackgroundImage = Resource1.loginbtn01;
        }
        #endregion

        
        private void txtUserName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter in the name box logs in only if a password is already typed; otherwise it
            // moves focus to the password box.
            if (e.KeyChar == '\r')
            {
                if (txtPassWord.Text.Length > 0)
                {
                    Common.stat("", "", "登录窗体", "回车登录");
                    Loging();
                }
                else
                {
                    txtPassWord.Focus();
                }
            }
        }

        private void txtPassWord_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter here always attempts a login, and Loging reports an empty password itself.
            if (e.KeyChar == '\r')
            {
                Common.stat("", "", "登录窗体", "回车登录");
                Loging();
            }

        }

        /// <summary>
        /// Closes with Cancel like the exit button, but without recording a stat entry.
        /// </summary>
        private void picCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
