/*
 * Loads the Config section of system.ini in the startup folder into check boxes, radio buttons and
 * a folder box, writing defaults back for keys that are empty. When the user confirms, it saves
 * those settings and adds or removes a Run entry under HKEY_LOCAL_MACHINE. Both constructors call
 * InitializeComponent and then LoadConfig before the Load event runs LoadData, so LoadData sees
 * any filedown value LoadConfig has just seeded. The borderless form is dragged by its three mouse
 * handlers, which share _mouseOffset and _isMouseDown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using GarsaVex.Control;
using Fenrizo.Navione.ResourceFile;

namespace Fenrizo.Navione.Baseinfo
{
    public partial class frmSet : Form
    {
        /// <summary>
        /// Path of the ini file that every read and write in this form targets.
        /// </summary>
        string _FILELO = Application.StartupPath + @"\system.ini";
        /// <summary>
        /// Full path registered for startup; the text after its last backslash, "NaviUpdate.exe",
        /// also serves as the registry value name.
        /// </summary>
        string _SOFTNAME = Application.StartupPath + @"\NaviUpdate.exe";

        /// <summary>
        /// Negated client-area position of the left click that started a drag, added to the
        /// cursor's screen position to place the form.
        /// </summary>
        Point _mouseOffset;
        /// <summary>
        /// Set by a left button press and cleared on release; MouseMove moves the form only while
        /// this is true.
        /// </summary>
        bool _isMouseDown = false;

        /// <summary>
        /// Passed to every stat call; stays empty when the parameterless constructor is used.
        /// </summary>
        string _userid = "";
        #region 与窗体设计有关的函数
        public frmSet()
        {
            InitializeComponent();
            // LoadConfig must follow InitializeComponent because it assigns to controls created
            // there.
            LoadConfig();
        }
        public frmSet(string userid, FormStartPosition inStartPosition)
        {
            InitializeComponent();
            LoadConfig();
            _userid = userid;
            // Assigned after InitializeComponent, so it replaces the designer's CenterParent.
            this.StartPosition = inStartPosition;
        }
        #endregion
        #region  开机自动启动函数

        private void osopens()//开机启动项
        {
            try
            {
                // Opened writable; if the Run key is missing, it is created, so pregkey is
                // non-null before SetValue.
                Microsoft.Win32.RegistryKey pregkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                if (null == pregkey)
                    pregkey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                // For "...\NaviUpdate.exe", LastIndexOf finds the final backslash and +1 leaves
                // "NaviUpdate.exe" as the value name, with the full path as data.
                pregkey.SetValue(_SOFTNAME.Substring(_SOFTNAME.LastIndexOf(@"\") + 1), _SOFTNAME);
            }
            catch (Exception ex)
            {
                // Any failure, such as lacking write access to HKLM, only shows this box; the
                // confirm handler still goes on to close with OK.
                OBDAREXMessageBox.Show("注册表写入有误!", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// 关闭自启动
        /// </summary>
        private void oscloses()//关闭启动项
        {
            try
            {
                Microsoft.Win32.RegistryKey pregkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                // checkExe returns false for a null key or a missing value, so DeleteValue only
                // runs when there is a value to delete.
                bool isChk = checkExe(pregkey);
                if (isChk)
                    pregkey.DeleteValue(_SOFTNAME.Substring(_SOFTNAME.LastIndexOf(@"\") + 1));
            }
            catch (Exception ex)
            {
                // Unlike osopens, a failure here is only logged and the user sees nothing.
                NavioneError.SaveLog(this.Name + "->oscloses", "星帆", "取消开机启动项", ex);
            }
        }
       
        #endregion



        private void LoadConfig()
        {
            try
            {
                // Each key follows the same rule: a non-empty value sets its control, and an empty
                // value is written back as a default.
                string openos = IniFile.IniReadValue(_FILELO, "Config", "osopen");
                string openItemLogin = IniFile.IniReadValue(_FILELO, "Config", "itemlogin");
                string strfiledown = IniFile.IniReadValue(_FILELO, "Config", "filedown");
                string ischeckinautorun = IniFile.IniReadValue(_FILELO, "Config", "ischeckinautorun");
                string isclose = IniFile.IniReadValue(_FILELO, "Config", "isclose");
                if (null != ischeckinautorun && "" != ischeckinautorun)
                {
                    // bool.Parse throws on anything but true/false in any case; the catch then
                    // skips every later key, leaving their controls at designer defaults.
                    this.ischenkauto.Checked = bool.Parse(ischeckinautorun);
                }
                else
                {
                    IniFile.IniWriteValue(_FILELO, "Config", "ischeckinautorun", "false");
                }
                if (null != openos && "" != openos)
                {
                    this.openos.Checked = bool.Parse(openos);
                }
                else
                {
                    IniFile.IniWriteValue(_FILELO, "Config", "osopen", "false");
                }

                if (null != openItemLogin && "" != openItemLogin)
                {
                    // Changing this to true raises openItemLogin_CheckedChanged, which writes
                    // itemlogin back to the ini at once.
                    this.openItemLogin.Checked = bool.Parse(openItemLogin);
                }
                else
                {
                    IniFile.IniWriteValue(_FILELO, "Config", "itemlogin", "false");
                }
                if (null != strfiledown && "" != strfiledown)
                {
                    this.urlname.Text = strfiledown;
                }
                else
                {
                    // Seeds the largest-free-space drive folder as the download folder.
                    string defaultPath = GetDefaultPath();
                    IniFile.IniWriteValue(_FILELO, "Config", "filedown", defaultPath);
                    this.urlname.Text = defaultPath;
                }

                // Compared case-insensitively; any other value, including a missing one, selects
                // minimize, and a missing isclose is not written back.
                if (null != isclose && "" != isclose && isclose.ToLower() == "true")
                {
                    this.radbtnExit.Checked = true;
                }
                else
                {
                    this.radbtnMin.Checked = true;
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(this.Name+ "->LoadConfig", "星帆", "加载配置信息", ex);
            }
        }

        /// <summary>
        /// 检测exe程序是否存在
        /// </summary>
        private bool checkExe(Microsoft.Win32.RegistryKey pregkey)
        {
            try
            {
                if (null != pregkey)
                {
                    // Checks the fixed name "NaviUpdate.exe", the same name osopens and oscloses
                    // derive from _SOFTNAME.
                    if (null == pregkey.GetValue("NaviUpdate.exe"))
                        return false;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception counts as not registered.
                return false;
            }
        }   

        /// <summary>
        /// 控件初始化
        /// </summary>
        private void Inits()//界面初始化
        {
        }
        /// <summary>
        /// Picks the drive with the most free space, skipping drive type 2 and 5, and creates an
        /// "Fenrizo\" folder on it; returns "" if no drive reports free space or anything throws.
        /// </summary>
        private string GetDefaultPath()
        {
            try
            {
                long iSpace = 0, iTempSpace = 0;
                string iPath = "", iTempPath = "", pathName = "";
                System.Management.ManagementObjectSearcher _MOS =
                               new System.Management.ManagementObjectSearcher("SELECT * FROM win32_logicaldisk ");
                foreach (System.Management.ManagementBaseObject _MB in _MOS.Get())
                {
                    // Holds the WMI drivetype value, not a drive letter; drives of type 2 or 5 are
                    // not considered.
                    string iDriverletter = _MB["drivetype"].ToString();
                    if (iDriverletter == "2")
                    {
                        continue;
                    }
                    if (iDriverletter == "5")
                    {
                        continue;
                    }
                    pathName = _MB["name"].ToString() + @"\";
                    iTempSpace = Fenrizo.Base.FileOperation.Util.DiskUtil.GetDiskFreeSpace(pathName + @"\").TotalFreeBytes;
                    // Strict comparison, so on a tie the first drive listed wins and a drive with
                    // zero free bytes is never chosen. E.g. C: 10 GB and D: 50 GB gives "D:\", and
                    // later "D:\Fenrizo\".
                    if (iTempSpace > iSpace)
                    {
                        iSpace = iTempSpace;
                        iTempPath = pathName;
                    }
                }
                //采集客户端自动计算出当前最大的剩余内存控件
                if ((iSpace > 0)
                  && (iTempPath.Length > 0))
                {
                    // pathName already ends in a backslash, so this gives e.g. "C:\Fenrizo\".
                    iPath = iTempPath + @"Fenrizo\";
                    if (!System.IO.Directory.Exists(iPath))
                    {
                        System.IO.Directory.CreateDirectory(iPath);
                    }
                }
                // Stays "" when no drive reported free space.
                return iPath;
            }
            catch (Exception ex) 
            {
                // Callers treat "" as no folder, which later blocks the confirm button.
                return "";
            }
        }

        private void LoadData()
        {
            // Only runs when "filedown" is still empty, which after LoadConfig's default seeding
            // happens only if that write failed or no default folder was found.
            if (IniFile.IniReadValue(_FILELO, "Config", "filedown") == "")
            {
                // May again be "", leaving the box empty so confirming is refused.
                this.urlname.Text = GetDefaultPath();
            }
        }

        private void configSubtim_Click_1(object sender, EventArgs e)//确定
        {
            // Recorded before validation, so refused attempts are counted too.
            pcNaviOne.Common.stat(_userid, "", "设置窗体", "确定");
            try
            {
                // The folder box is disabled in the designer, so it is filled only from the ini,
                // the default or the folder dialog.
                if (urlname.Text == "")
                {
                    MessageBox.Show("请升级文件存放目录！", "星帆提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    urlname.Focus();
                    return;
                }
                // These four writes happen before the registry change; an exception from any of
                // them is shown by the catch and the dialog stays open.
                IniFile.IniWriteValue(_FILELO, "Config", "osopen", openos.Checked ? "true" : "false");
                IniFile.IniWriteValue(_FILELO, "Config", "itemlogin", openItemLogin.Checked ? "true" : "false");
                IniFile.IniWriteValue(_FILELO, "Config", "ischeckinautorun", ischenkauto.Checked ? "true" : "false");
                IniFile.IniWriteValue(_FILELO, "Config", "filedown", urlname.Text);
                if (openos.Checked)
                {
                    osopens();
                }
                else
                {
                    oscloses();
                }
                if (radbtnExit.Checked)
                {
                    // Same file as _FILELO, with the path built again.
                    IniFile.IniWriteValue(Application.StartupPath+@"\system.ini","Config","isclose","true");
                }
                else
                {
                    IniFile.IniWriteValue(Application.StartupPath+@"\system.ini","Config","isclose","false");
                }
                // Reached only when every ini write succeeded.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void button1_Click(object sender, EventArgs e)//取消
        {
            pcNaviOne.Common.stat(_userid, "", "设置窗体", "取消");
            // Checks the saved ini value, not the text box, so a seeded default lets Cancel close;
            // itemlogin has already been saved by its CheckedChanged handler.
            if (IniFile.IniReadValue(_FILELO, "Config", "filedown") == "")
            {
                OBDAREXMessageBox.Show("必须设置[升级文件存放目录]！", "星帆提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }


        private void updatecatalog_Click_1(object sender, EventArgs e)//选择更改目录
        {
            pcNaviOne.Common.stat(_userid, "", "设置窗体", "更改目录");
            // The dialog result is ignored; only a non-empty SelectedPath replaces the text, so
            // cancelling the first time leaves it unchanged.
            dfurlselect.ShowDialog();
            if (!("" == dfurlselect.SelectedPath.ToString() || null == dfurlselect.SelectedPath.ToString()))
            {
                this.urlname.Text = dfurlselect.SelectedPath.ToString();
            }
        }

        private void frmSet_MouseDown(object sender, MouseEventArgs e)
        {
           
            if (e.Button == MouseButtons.Left)
            {
                int xOffset;
                int yOffset;

                // A click at client (30,10) stores (-30,-10); with the cursor at screen (500,300),
                // MouseMove puts the form at (470,290), keeping the grab point under the cursor.
                xOffset = -e.X;
                yOffset = -e.Y;
                _mouseOffset = new Point(xOffset, yOffset);
                _isMouseDown = true;
            }
        }

        private void frmSet_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isMouseDown)
            {
                // Screen coordinates, unlike e.X/e.Y; the form has no border, so its client origin
                // is its top-left.
                Point mousePos = Control.MousePosition;
                mousePos.Offset(_mouseOffset.X, _mouseOffset.Y);
                Location = mousePos;
            }
        }

        private void frmSet_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                _isMouseDown = false;
            }
        }

        private void openItemLogin_CheckedChanged(object sender, EventArgs e)
        {
            // Saves on every toggle, independent of the confirm and cancel buttons.
            if (openItemLogin.Checked)
            {
                IniFile.IniWriteValue(Application.StartupPath + @"\system.ini", "Config", "itemlogin", "true");
            }
            else
            {
                IniFile.IniWriteValue(Application.StartupPath + @"\system.ini", "Config", "itemlogin", "false");
            }
        }

        private void frmSet_Load(object sender, EventArgs e)
        {
            // Runs after the constructor's LoadConfig, so LoadData finds filedown already seeded
            // when a default folder was found.
            openos.Focus();
            Inits();
            LoadData();
        }

        private void configSubtim_MouseEnter(object sender, EventArgs e)
        {
            // Each of the three buttons uses the same images: login_06 on hover, login_08 when
            // pressed, login_03 when the mouse leaves.
            this.configSubtim.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_06;
        }

        private void configSubtim_MouseDown(object sender, MouseEventArgs e)
        {
            this.configSubtim.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_08;
        }

        private void configSubtim_MouseLeave(object sender, EventArgs e)
        {
            this.configSubtim.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_03;
        }

        private void updatecatalog_MouseEnter(object sender, EventArgs e)
        {
            this.updatecatalog.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_06;
        }

        private void updatecatalog_MouseDown(object sender, MouseEventArgs e)
        {
            this.updatecatalog.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_08;
        }

        private void updatecatalog_MouseLeave(object sender, EventArgs e)
        {
            this.updatecatalog.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_03;
        }

        private void button1_MouseEnter(object sender, EventArgs e)
        {
            this.button1.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_06;
        }

        private void button1_MouseDown(object sender, MouseEventArgs e)
        {
            this.button1.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_08;
        }

        private void button1_MouseLeave(object sender, EventArgs e)
        {
            this.button1.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.login_03;
        }

        private void btnExit_MouseEnter(object sender, EventArgs e)
        {
            // The close image uses cr02 on hover, cr03 when pressed and cr01 after the mouse
            // leaves.
            this.btnExit.Image = ResourceFile.ResourceFile.cr02;
        }

        private void btnExit_MouseLeave(object sender, EventArgs e)
        {
            this.btnExit.Image = ResourceFile.ResourceFile.cr01;
        }

        private void btnExit_MouseDown(object sender, MouseEventArgs e)
        {
            this.btnExit.Image = ResourceFile.ResourceFile.cr03;
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            // Closes without the filedown check that the cancel button applies.
            Close();
        }
    }
}
