/*
 * The login host form: on load it fills the right panel with an embedded child form (login, device
 * list, or an automatic login from a saved encrypted credentials file), and it runs a four-slot
 * image carousel on the left. A background thread fetches an ad list xml and its files into
 * mis\farmshow, then raises picDownOk; the next carousel tick reloads folderFile from that xml.
 * Common.onChangeForm swaps the panel's child form by name, and the subscription is dropped when
 * the form is disposed. Hovering a numbered label pauses the carousel and leaving it resumes it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using GarsaVex.Control;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.NetWork;
using Fenrizo.Base.FileOperation;
using Navi.Control.Autoupdate;
using Fenrizo.Navione.Back;
using GarsaVex.Down;

namespace pcNaviOne
{
    public partial class frmLoginMain : Form
    {
        #region 变量定义
        /// <summary>
        /// Saved credentials and device records: Inits fills it from the decrypted file, and Loging
        /// prunes it and writes it back.
        /// </summary>
        MyNaviInfo info = new MyNaviInfo();
        /// <summary>
        /// enfilepath holds the decrypted copy and denfilepath the encrypted one. Inits decrypts
        /// den into en, reads it and deletes en. Loging writes en, encrypts it into den and deletes
        /// en, so the decrypted file exists only between those steps.
        /// </summary>
        String enfilepath = Application.StartupPath + @"\naviInfo.obdarex";
        String denfilepath = Application.StartupPath + @"\navi.obdarex";
        String username = "";
        String password = "";

        /// <summary>
        /// Current carousel slot, 0 to 3: both the row read from folderFile and the labT label
        /// shown in green.
        /// </summary>
        private int selected = 0;
        private bool isExpired = true;
        /// <summary>
        /// Windows API that reports whether the machine has an internet connection; Inits uses its
        /// result only to decide whether to try an automatic login.
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);
        /// <summary>
        /// Row i holds the local image path in column 0 and the click-through URL in column 1.
        /// Until initAdlist runs, every cell is empty, so showImage finds no file and a click opens
        /// nothing.
        /// </summary>
        string[,] folderFile = new string[4,2] 
        {
            {"",""},
            {"",""},
            {"",""},
            {"",""}
        };
        /// <summary>
        /// Written by the download thread through CheckUpdate's out parameter, and by initAdlist on
        /// the UI thread.
        /// </summary>
        Hashtable m_hsList = null;
        DateTime dt2;
        string curtime="";
        /// <summary>
        /// Set by GetXmlFile when it ends, whether or not the download succeeded;
        /// timerImageViewer_Tick reads it and clears it.
        /// </summary>
        bool picDownOk = false;

        #endregion

        #region 构造函数
        /// <summary>
        /// 改变窗口以达到完美显示给用户的效果
        /// </summary>
        public frmLoginMain()
        {
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            InitializeComponent();
            this.Disposed += new EventHandler(frmLoginMain_Disposed);
            // Common's event is static and keeps a reference to this form, so the handler is
            // removed again in frmLoginMain_Disposed.
            Common.onChangeForm += new EventChangeForm(Common_onChangeForm);
        }

        void frmLoginMain_Disposed(object sender, EventArgs e)
        {
            // A new delegate over the same target and method compares equal, so this removes the
            // subscription added in the constructor.
            Common.onChangeForm -= new EventChangeForm(Common_onChangeForm);
        }
        #region 加载数据
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            try
            {
                // Both folders must exist before the download thread starts, because it copies and
                // unzips into mis\farmshow.
                OBDAREXMethod.CreateDir(Application.StartupPath + "\\mis");
                OBDAREXMethod.CreateDir(Application.StartupPath + "\\mis\\farmshow");
                // The network check and download run off the UI thread. IsBackground lets the
                // process exit without waiting for the thread.
                Thread t = new Thread(GetXmlFile);
                t.IsBackground = true;
                t.Start();

                // folderFile is still empty here, because only the timer tick calls initAdlist.
                // This call only sets the label colours for slot 0.
                showImage(folderFile[selected, 0]);
                timerImageViewer.Start();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        #endregion
        
        #region 启动窗口，判断左边或右边加载什么界面

        /// <summary>
        /// 判断
        /// </summary>
        private void Inits()
        {
            try
            {
                // The itemlogin key in system.ini picks the branch. "true" tries an automatic
                // login from the saved file. Any other value shows the device list if
                // Common.loginuser is already set, and otherwise the login form.
                string c = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "itemlogin");
                if (c == "true")
                {
                    //加载的是登录界面
                    int connectionDescription = 0;
                    // The description flags come back in connectionDescription and are not read;
                    // only the returned bool matters.
                    bool returnValue = InternetGetConnectedState(out connectionDescription, 0);
                    if (File.Exists(denfilepath))
                    {
                        MyNaviInfo.DecryptFile(denfilepath, enfilepath, MyNaviInfo._key);
                        info = info.ReadCFGInfo(enfilepath);
                        File.Delete(enfilepath);
                    }
                    // If the encrypted file is absent, info is still the instance from the field
                    // initializer and is not null, so this test passes whenever a connection is
                    // reported.
                    if (returnValue && info != null)
                    {
                        password = info.password;
                        username = info.username;
                        Loging();
                    }
                    else
                    {
                        //加载的是登录界面
                        frmLoginin Login = new frmLoginin();
                        // A Form must have TopLevel set to false before it can be added to another
                        // control's Controls; otherwise WinForms throws.
                        Login.TopLevel = false;
                        panelMain.Controls.Add(Login);
                        Login.Show();
                    }
                }
                else
                {
                    if (Common.loginuser != null)
                    {
                        //加载的是设备列表绑定界面
                        frmMacInfoNew MacInfo = new frmMacInfoNew();
                        MacInfo.TopLevel = false;
                        panelMain.Controls.Add(MacInfo);
                        MacInfo.Show();
                    }
                    else
                    {
                        //加载的是登录界面
                        frmLoginin Login = new frmLoginin();
                        Login.TopLevel = false;
                        panelMain.Controls.Add(Login);
                        Login.Show();
                    }
                }
                // Runs after whichever branch was taken, but is skipped when an exception jumps to
                // the catch.
                Common.StartCheck();
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                // Any failure during the decision falls back to the login form through
                // Common.ChangeForm.
                Common.ChangeForm("frmLoginin");
            }
        }
        #endregion

        /// <summary>
        /// Rebuilds folderFile from the adlist.xml already on disk. Each entry value is a string
        /// array with the file name at index 0 and the URL at index 3. Only the first four entries
        /// enumerated are used; array keeps counting past 4 with no further effect. Hashtable
        /// enumeration order is not insertion order, so the slot each ad gets follows the table's
        /// internal order. Exceptions are swallowed, which can leave folderFile only partly
        /// updated.
        /// </summary>
        private void initAdlist()
        {
            try
            {
                XmlUpdate xmlUpdate = new XmlUpdate();
                m_hsList = xmlUpdate.getXmlContent(Application.StartupPath + "\\mis\\farmshow\\adlist.xml");
                int array = 0;
                foreach (DictionaryEntry deTItem in m_hsList)
                {
                    string[] st = (string[])deTItem.Value;
                    if (array < 4)
                    {
                        string strNewName = st[0];
                        string url = st[3];
                        folderFile[array, 0] = Application.StartupPath + "\\mis\\farmshow\\" + strNewName;
                        folderFile[array, 1] = url;
                    }
                    array++;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the background thread. XmlUpdate compares the local adlist.xml with the server
        /// copy. When it reports files to fetch, they are downloaded into the folder of strOldPath,
        /// and the xml and each listed file are copied or unzipped into mis\farmshow.
        /// </summary>
        private void GetXmlFile()
        {
            bool success = false;
            try
            {
                string strNewPath = "";
                string strOldPath = "";
                bool needunzip;
                string strMessage = "";

                // 设置下载目录
                string saveXmlPath = Application.StartupPath + "\\mis\\farmshow\\adlist.xml";
                XmlUpdate xmlUpdate = new XmlUpdate();
                // Common.isDebug chooses which update server list is used.
                if (Common.isDebug)
                    strNewPath = @"http://bbs.navi.example/pcliveupdate/";
                else
                    strNewPath = @"http://www.navi.example/pcliveupdate/";
                xmlUpdate.ServerList = strNewPath;
                xmlUpdate.UpdateFileName = "adlist.xml";
                // A positive return value is what sends the code into the download and copy steps.
                // Otherwise nothing on disk changes.
                int currFile = xmlUpdate.CheckUpdate(saveXmlPath, out strNewPath, out strOldPath, out m_hsList, out needunzip, out strMessage);
                if (currFile > 0)
                {
                    // Only the directory part is kept; it serves as both the download target and
                    // the source for the copies below.
                    strOldPath = Path.GetDirectoryName(strOldPath);

                    // 下载完毕后触发下载完成文件事件
                    xmlUpdate.DownFile += new DownFileEvent(au_DownFile);

                    // 下载更新文件
                    xmlUpdate.DownFiles(strNewPath, strOldPath, m_hsList, needunzip, out strMessage);

                    string Backrsc = strOldPath;
                    string Dest = Application.StartupPath + "\\mis\\farmshow";

                    // The third argument true overwrites the existing adlist.xml that initAdlist
                    // reads.
                    File.Copy(
                        Backrsc + @"\adlist.xml",
                        Dest + @"\adlist.xml", true);
                    int key = m_hsList.Count;
                    int curkey = 1;
                    foreach (DictionaryEntry deTItem in m_hsList)
                    {
                        string[] st = (string[])deTItem.Value;
                        string item = "";
                        string dest = "";

                        // Entries whose name is empty, ".", "..", or contains path separators or
                        // other invalid characters are skipped, so every copy stays a single file
                        // name inside Backrsc and Dest.
                        if (!IsPlainFileName(st[0]))
                        {
                            curkey++;
                            continue;
                        }

                        item = Backrsc + @"\" + st[0];
                        dest = Dest + @"\" + st[0];

                        if (needunzip)//压缩文件且是更新
                        {
                            // In zip mode each entry is fetched as a zip with the same base name,
                            // for example "ad1.jpg" becomes "ad1.zip", and it is extracted into
                            // Dest.
                            string filePath = Backrsc + @"\" + Path.GetFileNameWithoutExtension(st[0]) + ".zip";
                            Compression.unZipDirectory(filePath, Dest);
                        }
                        else
                        {
                            CopyFile(item, dest, st[0]);
                        }
                        curkey++;
                    }
                }
                else
                {
                }
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
            }

            // Set outside the try, so even after a failure the next tick reloads whatever
            // adlist.xml is on disk.
            picDownOk = true;
        }

        private static void au_DownFile(int MaxFile, int currFile, string FileName, long filesize, int scale)
        {
        }

        private static bool IsPlainFileName(string name)
        {
            // For example "ad1.jpg" passes, while "..\ad1.jpg" fails because '\' is among the
            // invalid file-name characters.
            return !string.IsNullOrEmpty(name) && name != "." && name != ".."
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="SourcePath">复制源</param>
        /// <param name="objPath">复制到哪里</param>
        /// <param name="FileName">文件名称</param>
        private void CopyFile(string SourcePath, string objPath, string FileName)
        {
            // Deletes the target, then copies in 2 MiB blocks, seeking both streams to the same
            // offset. For a 5 MiB source the blocks are 2, 2 and then 1 MiB. Any error is
            // swallowed.
            try
            {
                if (File.Exists(objPath))
                    File.Delete(objPath);
                FileStream streamSource = new FileStream(SourcePath, FileMode.Open);
                FileStream streamDestination = new FileStream(objPath, FileMode.Append);
                int spot = 0;
                byte[] by = new byte[1024 * 1024 * 2];//以2M为块下载
                while (spot < streamSource.Length)
                {
                    // When fewer than a full buffer's worth of bytes remain, the buffer is
                    // replaced by one exactly the size of the remainder. For example, at offset 4
                    // MiB of 5 MiB it becomes 1 MiB.
                    if (!(spot + by.Length < streamSource.Length))
                    {
                        by = new byte[streamSource.Length - spot];
                    }
                    streamSource.Seek(spot, SeekOrigin.Begin);
                    streamSource.Read(by, 0, by.Length);

                    streamDestination.Seek(spot, SeekOrigin.Begin);
                    streamDestination.Write(by, 0, by.Length);
                    spot = spot + by.Length;
                }
                streamSource.Close();
                streamDestination.Close();
            }
            catch (System.Exception)
            {

            }
        }

        #region 显示当前时间
        //显示当前时间
        private void getNetWorkCurTime()
        {
            try
            {
                // An empty string leaves dt2 unchanged. A string that cannot be parsed makes
                // Convert.ToDateTime throw, and the error is logged.
                curtime = OBDAREXNet.getNetTime();
                if (curtime != "")
                {
                    dt2 = Convert.ToDateTime(curtime);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

        }

        /// <summary>
        /// 改变窗口以达到完美显示给用户的效果
        /// </summary>
        private void Common_onChangeForm(string formName)
        {
            // The panel is emptied first, so an unrecognised name leaves it blank. Controls.Clear
            // removes the old child forms without disposing them.
            panelMain.Controls.Clear();
            if (formName == "frmRegister")
            {
                frmRegister Register = new frmRegister();
                Register.TopLevel = false;
                panelMain.Controls.Add(Register);
                Register.Show();
            }
            if (formName == "frmMacInfo")
            {
                frmMacInfoNew MacInfo = new frmMacInfoNew();
                MacInfo.TopLevel = false;
                panelMain.Controls.Add(MacInfo);
                MacInfo.Show();
            }
            if (formName == "frmLoginin")
            {
                frmLoginin Login = new frmLoginin();
                Login.TopLevel = false;
                panelMain.Controls.Add(Login);
                Login.Show();
            }
        }

        private void Loging()
        {
            try
            {
                // Only the transformed password is sent to the login API. The file written later
                // stores info.password.
                password = OBDAREXMethod.GetPassword(password, Common.urlhead);
                UserInfo loginuser = new UserInfo();
                ResultInfo meginfo = loginuser.Login(Common.ApiUrl + "ac=login", username, password);

                // Result 1 means success. Every other result, and every exception, returns to the
                // login form.
                if (meginfo.Result == 1)
                {
                    Common.Devices = Common.RefreshDevice();
                    MyNaviInfo.tagUser_Info m_user_info = default(MyNaviInfo.tagUser_Info);
                    m_user_info.strUserName = info.username;
                    m_user_info.strPassWord = info.password;
                    // 20 matches the capacity given to a newly created NaviInfo list below.
                    m_user_info.strCount = 20;
                    loginuser.password = info.password;
                    //选择记住密码皮自动登录保存文件
                    if (info == null || info.NaviInfo == null)
                    {
                        info = new MyNaviInfo();
                        info.NaviInfo = new List<MyNaviInfo.tagNAVI_Info>(20);
                    }
                    //检查本地记录的数据是否匹配为帐号绑定的设备解决同一个帐户在不同设备上登录导致本地配置文件出现问题的BUG
                    for (int i = 0; i < info.NaviInfo.Count; i++)
                    {
                        bool IsExist = false;
                        for (int j = 0; j < Common.Devices.Count; j++)
                        {
                            if (info.NaviInfo[i].strID == Common.Devices[j].id)
                            {
                                IsExist = true;
                            }
                        }
                        if (!IsExist)
                        {
                            info.NaviInfo.Remove(info.NaviInfo[i]);
                            // After Remove the following record shifts into slot i, so i steps
                            // back to examine it. For example, with records A, B, C where only A
                            // and C are bound, B is removed at i=1 and C is checked next at i=1.
                            i--;
                        }
                    }
                    // Same path as enfilepath: the decrypted bytes are written there, encrypted
                    // into denfilepath and then deleted.
                    File.WriteAllBytes(Application.StartupPath + "\\naviInfo.obdarex", info.GetBytesByNaviInfo(info, m_user_info));
                    MyNaviInfo.EncryptFile(enfilepath, denfilepath, MyNaviInfo._key);
                    File.Delete(enfilepath);
                    //设置当前在线用户对象
                    Common.loginuser = loginuser;
                    //更新在线设备列表
                    Common.GetDeviceIfno();
                    //检查自动更新导航包
                    Common.UserLogin();
                    //切换窗体
                    Common.ChangeForm("frmMacInfo");
                }
                else if (meginfo.Result == 0)
                {
                    Common.ChangeForm("frmLoginin");
                }
                else
                {
                    Common.ChangeForm("frmLoginin");
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
                Common.ChangeForm("frmLoginin");
            }
        }
        private void frmLoginMain_Load(object sender, EventArgs e)
        {
            // The panel content is chosen before the carousel starts.
            Inits();
            LoadData();
        }
        #endregion
        #endregion

        #region 显示当前时间
        private void timer1_Tick(object sender, EventArgs e)
        {
        }
        #endregion

        #region picBox3点击事件
        private void pictureBox3_Click(object sender, EventArgs e)
        {
            try
            {
                // Only an absolute http or https URL is passed to Process.Start, which opens it
                // with the shell's default handler. Empty, relative or other-scheme values such as
                // file paths are ignored.
                string orgURL = folderFile[selected, 1].ToString();
                Uri adUri;
                if (orgURL != "" && Uri.TryCreate(orgURL, UriKind.Absolute, out adUri)
                    && (adUri.Scheme == Uri.UriSchemeHttp || adUri.Scheme == Uri.UriSchemeHttps))
                    System.Diagnostics.Process.Start(orgURL);
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }

        }
        #endregion

        #region 加载指定图片函数

        private void showImage(string path)
        {
            try
            {
                // Highlights the label for selected whatever path was passed, then loads
                // folderFile[selected, 0] only if that file exists. Errors are swallowed.
                if (selected == 0)
                {
                    labT1.BackColor = Color.Green;
                    labT2.BackColor = Color.Gray;
                    labT3.BackColor = Color.Gray;
                    labT4.BackColor = Color.Gray;
                }
                if (selected == 1)
                {
                    labT1.BackColor = Color.Gray;
                    labT2.BackColor = Color.Green;
                    labT3.BackColor = Color.Gray;
                    labT4.BackColor = Color.Gray;
                }
                if (selected == 2)
                {
                    labT1.BackColor = Color.Gray;
                    labT2.BackColor = Color.Gray;
                    labT3.BackColor = Color.Green;
                    labT4.BackColor = Color.Gray;
                }
                if (selected == 3)
                {
                    labT1.BackColor = Color.Gray;
                    labT2.BackColor = Color.Gray;
                    labT3.BackColor = Color.Gray;
                    labT4.BackColor = Color.Green;
                }
                if (File.Exists(folderFile[selected, 0]))
                {
                    Image curImg = Image.FromFile(folderFile[selected, 0]);
                    // Reapplies the 360×260 size set in InitializeComponent before the new image
                    // is assigned.
                    pictureBox3.Width = 360;
                    pictureBox3.Height = 260;
                    pictureBox3.Image = curImg;
                }
            }
            catch { }
        }

        private void nextImage()
        {
            // Steps through 0, 1, 2, 3 and wraps from 3 back to 0.
            if (selected == 3)
            {
                selected = 0;
                showImage(folderFile[selected, 0].ToString());
            }
            else
            {
                selected = selected + 1;
                showImage(folderFile[selected, 0].ToString());
            }
        }
        private void timerImageViewer_Tick(object sender, EventArgs e)
        {
            // Fires every 4000 ms. After a download finishes, the list is reloaded once and the
            // flag cleared, and then the carousel advances.
            if (picDownOk)
            {
                initAdlist();
                picDownOk = false;
            }
            nextImage();
        }
        
        #endregion

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Jumps straight to a fixed slot. These four handlers differ only in the index.
            selected = 1;
            showImage(folderFile[1,0].ToString());
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            selected = 0;
            showImage(folderFile[0, 0].ToString());
        }

        private void pictureBox4_Click(object sender, EventArgs e)
        {
            selected = 2;
            showImage(folderFile[2, 0].ToString());
        }

        private void pictureBox5_Click(object sender, EventArgs e)
        {
            selected = 3;
            showImage(folderFile[3, 0].ToString());
        }

        private void labT1_Click(object sender, EventArgs e)
        {
            // Selects slot 0. The colours repeat what showImage already set for that slot.
            selected = 0;
            showImage(folderFile[0, 0].ToString());
            labT1.BackColor = Color.Green;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Gray;
        }

        private void labT2_Click(object sender, EventArgs e)
        {
            selected = 1;
            showImage(folderFile[1, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Green;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Gray;
        }

        private void labT3_Click(object sender, EventArgs e)
        {
            selected = 2;
            showImage(folderFile[2, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Green;
            labT4.BackColor = Color.Gray;
        }

        private void labT4_Click(object sender, EventArgs e)
        {
            selected = 3;
            showImage(folderFile[3, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Green;
        }

        private void labT1_MouseEnter(object sender, EventArgs e)
        {
            selected = 0;
            showImage(folderFile[0, 0].ToString());
            labT1.BackColor = Color.Green;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Gray;
            // Stopping the timer keeps the hovered slot on screen until the mouse leaves.
            timerImageViewer.Stop();
        }

        private void labT2_MouseEnter(object sender, EventArgs e)
        {
            selected = 1;
            showImage(folderFile[1, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Green;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Gray;
            timerImageViewer.Stop();
        }

        private void labT3_MouseEnter(object sender, EventArgs e)
        {
            selected = 2;
            showImage(folderFile[2, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Green;
            labT4.BackColor = Color.Gray;
            timerImageViewer.Stop();
        }

        private void labT4_MouseEnter(object sender, EventArgs e)
        {
            selected = 3;
            showImage(folderFile[3, 0].ToString());
            labT1.BackColor = Color.Gray;
            labT2.BackColor = Color.Gray;
            labT3.BackColor = Color.Gray;
            labT4.BackColor = Color.Green;
            timerImageViewer.Stop();
        }

        private void labT1_MouseLeave(object sender, EventArgs e)
        {
            // Restarting after a Stop means the next automatic advance comes a full interval after
            // the mouse leaves.
            timerImageViewer.Start();
        }

        private void labT2_MouseLeave(object sender, EventArgs e)
        {
            timerImageViewer.Start();
        }

        private void labT3_MouseLeave(object sender, EventArgs e)
        {
            timerImageViewer.Start();
        }

        private void labT4_MouseLeave(object sender, EventArgs e)
        {
            timerImageViewer.Start();
        }

    }
}
