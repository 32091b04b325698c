/*
 * A list row for one navigation device that backs up, restores and deletes the device's program
 * files and keeps their timestamps. Setting Device, link or back calls RefreshData, which fills in
 * the name, connection text, device icon and last backup time, and enables the three buttons from
 * the link state and from the time that matches BackType. The backup and restore buttons both run
 * CopyFiles. CopyFiles gets a per-device folder from GetPath and shows a progress dialog with the
 * source and target. On success it copies the configured extra items (backup only), stamps the
 * time into the navi.obdarex record and writes navibackuptip.obdarex through SaveNaviConfig. The
 * delete button asks MyNaviInfo._Delete to drop the record's entry, then hands the NaviOne backup
 * folder to a delete dialog. BackType chooses the BackUp or UpdateBak root and the time field, and
 * setting it does not refresh, so it should be set before Device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Navione.ResourceFile;
using Fenrizo.Base.FileOperation.Operation;
using System.IO;
using System.Text.RegularExpressions;
using GarsaVex.NetWork;
using GarsaVex.Navione;
using GarsaVex.Control;

using GarsaVex.OBDAREX;
using Newtonsoft.Json;

namespace Fenrizo.Navione.Back
{
    public partial class ucDeviceList : UserControl
    {
        /// <summary>
        /// Record file in the application folder; CopyFiles reads and writes it, and btnDel_Click
        /// deletes entries from it by device id.
        /// </summary>
        private string _denfilepath = Application.StartupPath + "\\navi.obdarex";
        /// <summary>
        /// Read once when the control is constructed; GetPath and btnDel_Click read the same ini
        /// key again on each call, so they see later changes to the setting.
        /// </summary>
        private string _backPath = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
        /// <summary>备份类型</summary>
        private embackType _BackType = embackType.手动;

        private string _ConfigFile = "";
        /// <summary>
        /// Only builds the designer controls, so the row shows the designer placeholders and three
        /// disabled buttons until Device is assigned.
        /// </summary>
        public ucDeviceList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 备份类型
        /// </summary>
        public embackType BackType
        {
            get
            {
                return _BackType;
            }
            set
            {
                _BackType = value;
                // Only the upgrade type hides the backup button, and switching back to
                // embackType.手动 leaves it hidden. Neither branch calls RefreshData, so the time
                // label keeps the previous type's value until the next refresh.
                if (_BackType == embackType.升级)
                {
                    btnBack.Visible = false;
                }
            }
        }

        #region 属性

        /// <summary>
        /// Setting Device refreshes the row at once, so a null value throws inside RefreshData; the
        /// reference is stored, so the link and back properties change the same object the caller
        /// passed in.
        /// </summary>
        public backDeviceInfo Device
        {
            get
            {
                return _Device;
            }

            set
            {
                _Device = value;
                RefreshData();
            }

        }

        /// <summary>
        /// Writes the flag on the shared device object, then refreshes so the buttons and icon
        /// follow the new state; using this before Device is set throws.
        /// </summary>
        public bool link
        {
            get { return _Device.device.Link; }

            set
            {
                _Device.device.Link = value;
                RefreshData();

            }

        }
        /// <summary>
        /// Unlike the other setters this one does not refresh; GetPath, CopyFiles and
        /// SaveNaviConfig read the path only when they run.
        /// </summary>
        public string Programpath
        {
            get { return _Device.device.Path.Programpath; }
            set
            {
                _Device.device.Path.Programpath = value;

            }

        }
        /// <summary>
        /// The saved record whose strBackTime or strUpdateBackTime RefreshData shows, depending on
        /// BackType.
        /// </summary>
        public MyNaviInfo.tagNAVI_Info back
        {
            get { return _Device.back; }

            set
            {
                _Device.back = value;
                RefreshData();

            }

        }
        public string ConfigFile
        {
            get { return _ConfigFile; }

            set
            {
                _ConfigFile = value;
            }

        }
        #endregion

        #region 方法

        /// <summary>刷新选项组件内容</summary>
        public void RefreshData()
        {
            labName.Text = _Device.device.name;
            // The backup button follows the connection alone; restore also needs a recorded time
            // for the current BackType, while delete needs only that time.
            btnBack.Enabled = _Device.device.Link;
            // Example: with BackType 手动, strBackTime set and Link false, delete is on and restore
            // is off; a null or empty time falls to the else branch and disables both.
            if (_BackType == embackType.手动 && _Device.back.strBackTime != null && _Device.back.strBackTime != "")
            {
                labBackTime.Text = _Device.back.strBackTime;
                btnDel.Enabled = true;
                btnRes.Enabled = _Device.device.Link;

            }
            else if (_BackType == embackType.升级 && _Device.back.strUpdateBackTime != null && _Device.back.strUpdateBackTime != "")
            {
                labBackTime.Text = _Device.back.strUpdateBackTime;
                btnDel.Enabled = true;
                btnRes.Enabled = _Device.device.Link;

            }
            else
            {
                labBackTime.Text = "";
                btnDel.Enabled = false;
                btnRes.Enabled = false;
            }

            // ImageType only returns CAR, PHONE or PND, so one of the three branches always
            // replaces the icon: connected devices get the images ending in 2, disconnected ones
            // those ending in 1.
            if (_Device.device.Link == true)
            {
                this.labConn.ForeColor = Color.Green;
                this.labConn.Text = "已连接";
                if (ImageType(_Device.device.version) == "CAR")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.car2;
                }
                else if (ImageType(_Device.device.version) == "PHONE")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.phone2;
                }
                else if (ImageType(_Device.device.version) == "PND")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.pnd2;
                }
            }
            else
            {
                // This grey is the same 234,234,234 that the designer gives the labels as their
                // back colour.
                this.labConn.ForeColor = Color.FromArgb(234, 234, 234);
                this.labConn.Text = "未连接";
                if (ImageType(_Device.device.version) == "CAR")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.car1;
                }
                else if (ImageType(_Device.device.version) == "PHONE")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.phone1;
                }
                else if (ImageType(_Device.device.version) == "PND")
                {
                    picContain.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.pnd1;
                }
            }
        }

        //导航包类型判断输出结果(CAR, PHONE, PND)
        private string ImageType(string version)
        {
            // Versions of 8 characters or fewer after trimming count as PND, and a null version
            // throws here. Longer ones are classed by the first letter of the text before the
            // first '-': P gives PND, M gives PHONE, and C or any other letter gives CAR. The
            // inner switches return the same value in every case but still index the second '-'
            // segment, so a P, M or C version with no '-' throws. Example: "C-S1234567" gives CAR.
            if (version.Trim().Length > 8)
            {
                switch (version.Split('-')[0].Substring(0, 1).ToUpper())
                {
                    case "P":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "X":
                                return "PND";
                            case "T":
                                return "PND";
                            case "M":
                                return "PND";
                            case "E":
                                return "PND";
                            default:
                                return "PND";
                        }
                    case "M":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                return "PHONE";
                            case "N":
                                return "PHONE";
                            case "M":
                                return "PHONE";
                            case "E":
                                return "PHONE";
                            default:
                                return "PHONE";
                        }
                    case "C":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                                return "CAR";
                            case "N":
                                return "CAR";
                            case "M":
                                return "CAR";
                            case "E":
                                return "CAR";
                            default:
                                return "CAR";
                        }
                    default:
                        return "CAR";
                }
            }
            else
                return "PND";
        }

        /// <summary>输出路径(含配置文件路径)</summary>
        private string GetPath(opType type)
        {
            // Reads the backup root again on each call. An empty or missing folder opens the
            // settings dialog and returns "", which CopyFiles treats as cancelled, as it does
            // every other "" return below.
            string tfile1 = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            if (tfile1 == "" || !Directory.Exists(tfile1))
            {
                OBDAREXMessageBox.Shows(true, false, false, "请设置备份文件的路径!", "凯立德提示", MessageBoxButtons.OK);
                NavioneCommon.ShowSet(Common.UserId, null, FormStartPosition.CenterScreen);
                return "";
            }
            else if (_Device == null || _Device.device == null || _Device.device.Path.Programpath == "" || !Directory.Exists(_Device.device.Path.Programpath))
            {
                OBDAREXMessageBox.Shows(true, false, false, "无法定位导航路径，请确认!", "凯立德提示", MessageBoxButtons.OK);
                return "";
            }
            else if (_Device.device.id < 1)
            {
                // Ids below 1 are rejected, so every folder and record below uses a positive id.
                OBDAREXMessageBox.Shows(true, false, false, "无法定位导航路径，请确认!", "凯立德提示", MessageBoxButtons.OK);
                return "";
            }
            else
            {
                // Manual backups go under BackUp and upgrade backups under UpdateBak, the same
                // roots btnDel_Click rebuilds. Example: root D:\bak, id 7 and a manual backup give
                // D:\bak\BackUp\7\, which ends in a backslash so callers append names directly.
                if (_BackType == embackType.手动)
                    tfile1 += "\\BackUp\\";
                else
                    tfile1 += "\\UpdateBak\\";
                if (!Directory.Exists(tfile1))
                    Directory.CreateDirectory(tfile1);
                string tfile = tfile1 + _Device.device.id.ToString() + "\\";
                // An existing id folder means an earlier backup. Only a backup asks before
                // overwriting, and answering No returns "". A restore with no folder creates an
                // empty one and still returns it.
                if (Directory.Exists(tfile))
                {
                    if (type == opType.备份)
                    {
                        if (OBDAREXMessageBox.Shows(true, false, false, "将覆盖之前已备份的程序文件，确定备份吗?", "再次备份提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return "";
                        }
                    }
                }
                else
                    Directory.CreateDirectory(tfile);
                return tfile;
            }
        }

        /// <summary>备份或还原</summary>
        private void CopyFiles(opType type)
        {
            string tfile = GetPath(type);
            if (tfile == "") return;

            // The three subfolders are created for restores too, before the dialog is shown.
            string AddrHisTrakBack = tfile + "\\AddrHisTrak\\";
            if (!Directory.Exists(AddrHisTrakBack))
                Directory.CreateDirectory(AddrHisTrakBack);
            string NaviParasBack = tfile + "\\NaviParas\\";
            if (!Directory.Exists(NaviParasBack))
                Directory.CreateDirectory(NaviParasBack);
            string NavioneBackParent = tfile + "NaviOne\\";
            if (!Directory.Exists(NavioneBackParent))
                Directory.CreateDirectory(NavioneBackParent);
            if (NavioneBackParent != "")
            {
                string message = "";
                string sourcePath = "";
                string aimPath = "";
                if (type == opType.备份)
                {

                    //先拷贝导航程序到备份目录
                    sourcePath = _Device.device.Path.Programpath + "\\";//导航盘文件路径
                    // The program folder is kept under its own name inside NaviOne; for example
                    // Programpath E:\Navi gives the aim ...\7\NaviOne\Navi\.
                    DirectoryInfo dinfo = new DirectoryInfo(_Device.device.Path.Programpath);
                    aimPath = NavioneBackParent + dinfo.Name + "\\";//目标备份文件路径
                    message = "备份";
                }
                else
                {

                    // A restore copies the whole NaviOne folder, which holds the program folder
                    // under its own name, to the path getUpPath returns for the program folder.
                    sourcePath = NavioneBackParent;//备份文件路径
                    aimPath = WindowFileCopy.getUpPath(_Device.device.Path.Programpath);//目标导航盘路径
                    message = "还原";
                }

                // The dialog gets both paths and its result decides the outcome: OK records
                // success, Abort reports failure, and any other result ends with no message and no
                // record change.
                frmBackuping frm = new frmBackuping(message, "正在" + message + "[" + _Device.device.name + "]，可能需要3-5分钟，请耐心等待...", sourcePath, aimPath);
                DialogResult result = frm.ShowDialog();
                if (result == DialogResult.OK)
                {
                    #region 复制文件

                    if (type == opType.备份)
                    {
                        List<cfgFileInfo> copyItems = new List<cfgFileInfo>(Common.configFile);
                        //判断NaviPara文件是否存在，存在就备份一份
                        string filePath = "";
                        // A usable Common.NaviParamsPath wins; otherwise NaviParamsFile under the
                        // program folder is tried. The item is added only if the chosen folder
                        // exists, and its aim is an absolute path into AddrHisTrak, so the rewrite
                        // below leaves it as it is.
                        if (Common.NaviParamsPath != "" && Directory.Exists(Common.NaviParamsPath))
                            filePath = Common.NaviParamsPath;
                        else
                            filePath = sourcePath + "NaviParamsFile\\";
                        if (Directory.Exists(filePath))
                        {
                            cfgFileInfo tempCfgFileInfo = new cfgFileInfo();
                            tempCfgFileInfo.fileType = fileType.Directory;
                            tempCfgFileInfo.sourcePath = filePath;
                            tempCfgFileInfo.aimPath = tfile + "AddrHisTrak\\";
                            // The params folder joins this backup's copy of the Common.configFile
                            // list, so it is copied with the configured items below.
                            copyItems.Add(tempCfgFileInfo);
                        }

                        //从配置文件里面获取需要备份的文件信息
                        WindowFileCopy fw = new WindowFileCopy();
                        ((ACopyInterface)fw).isThread = false;
                        // This loop runs only for backups; a restore runs no item copies here.
                        foreach (cfgFileInfo item in copyItems)
                        {
                            // #root# is the device's root, the parent of the program folder; an aim
                            // starting with "\" is inside the backup folder.
                            string source = item.sourcePath.Replace("#root#", WindowFileCopy.getUpPath(sourcePath).TrimEnd('\\'));
                            // Example: tfile D:\bak\BackUp\7\ with aim \NaviParas\ gives
                            // D:\bak\BackUp\7\NaviParas\; an aim without a leading backslash is
                            // used as written. The item's fileType picks a single-file copy or a
                            // whole-folder copy.
                            string aim = item.aimPath.StartsWith("\\") ? tfile + item.aimPath.Substring(1) : item.aimPath;
                            if (item.fileType == fileType.File)
                                fw.CopyFile(source, aim);
                            else
                                fw.CopyFiles(source, aim);
                        }
                    }

                    #endregion

                    // This one timestamp goes into the record and into labBackTime, so the label
                    // matches what RefreshData later shows from the record.
                    string dateStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    MyNaviInfo tnaviInfo = MyNaviInfo._ReadNaviFile(_denfilepath);
                    MyNaviInfo.tagNAVI_Info tnaviInfoItem = new MyNaviInfo.tagNAVI_Info();
                    if (tnaviInfo != null)
                    {
                        if (tnaviInfo.NaviInfo != null && tnaviInfo.NaviInfo.Count > 0)
                        {
                            // Finds the first entry whose strID equals the device id and copies it
                            // field by field into a new item. It then stamps dateStr into the
                            // field that the operation and BackType choose, and removes the old
                            // entry from the list.
                            for (int i = 0; i < tnaviInfo.NaviInfo.Count; i++)
                            {
                                if (tnaviInfo.NaviInfo[i].strID == _Device.device.id)
                                {
                                    tnaviInfoItem = new MyNaviInfo.tagNAVI_Info();
                                    tnaviInfoItem.strID = tnaviInfo.NaviInfo[i].strID;
                                    tnaviInfoItem.strNaviName = tnaviInfo.NaviInfo[i].strNaviName;
                                    tnaviInfoItem.strNaviInfo = tnaviInfo.NaviInfo[i].strNaviInfo;
                                    tnaviInfoItem.strVersion = tnaviInfo.NaviInfo[i].strVersion;
                                    tnaviInfoItem.strCode = tnaviInfo.NaviInfo[i].strCode;

                                    tnaviInfoItem.strBackTime = tnaviInfo.NaviInfo[i].strBackTime;
                                    tnaviInfoItem.strUpdateBackTime = tnaviInfo.NaviInfo[i].strUpdateBackTime;

                                    tnaviInfoItem.strRestoreTime = tnaviInfo.NaviInfo[i].strRestoreTime;

                                    if (type == opType.备份 && _BackType == embackType.手动)
                                    {
                                        tnaviInfoItem.strBackTime = dateStr;
                                    }
                                    else if (type == opType.备份 && _BackType == embackType.升级)
                                    {
                                        tnaviInfoItem.strUpdateBackTime = dateStr;
                                    }
                                    else if (type == opType.还原)
                                    {
                                        tnaviInfoItem.strRestoreTime = dateStr;
                                    }
                                    tnaviInfo.NaviInfo.Remove(tnaviInfo.NaviInfo[i]);
                                    break;
                                }
                            }
                        }
                    }
                    else
                        tnaviInfo = new MyNaviInfo();
                    // GetPath rejected ids below 1, so a matched item has a strID of at least 1
                    // and skips this block. Otherwise a new item is built from the device, with
                    // the time in strBackTime or strUpdateBackTime by BackType even for a restore,
                    // and the list is replaced by a new one holding only that item.
                    if (tnaviInfoItem.strID < 1)
                    {
                        tnaviInfoItem = new MyNaviInfo.tagNAVI_Info();
                        tnaviInfoItem.strID = _Device.device.id;
                        tnaviInfoItem.strNaviName = _Device.device.name;
                        tnaviInfoItem.strNaviInfo = _Device.device.SN;
                        tnaviInfoItem.strVersion = _Device.device.version;
                        tnaviInfoItem.strCode = _Device.device.ASN;
                        if (_BackType == embackType.手动)
                            tnaviInfoItem.strBackTime = dateStr;
                        else
                            tnaviInfoItem.strUpdateBackTime = dateStr;
                        tnaviInfoItem.strRestoreTime = "";
                        tnaviInfo.NaviInfo = new List<MyNaviInfo.tagNAVI_Info>();
                        tnaviInfo.NaviInfo.Add(tnaviInfoItem);
                    }
                    // Only the single item is passed to _WriteNaviFile, not the edited list.
                    MyNaviInfo._WriteNaviFile(_denfilepath, tnaviInfoItem);

                    // The tip file is written into the program folder after both backup and
                    // restore; the bool that SaveNaviConfig returns is not checked.
                    SaveNaviConfig(_Device.device, _Device.device.Path.Programpath + "\\" + "navibackuptip.obdarex");
                    // The label takes the new time after a restore as well, and the button states
                    // are not recomputed here.
                    labBackTime.Text = dateStr;
                    OBDAREXMessageBoxOk.Shows(true, false, 0, message + "成功!", message + "成功", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (result == DialogResult.Abort)
                {
                    OBDAREXMessageBox.Shows(true, false, false, message + "失败!", message + "失败", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        /// <summary>按规定长度截取字符（中文2个字符）</summary>
        private string GetChinaString(string str, int length)
        {
            // Counts width with characters in U+4E00–U+9FA5 as 2 and all others as 1, and cuts the
            // string as soon as the running width reaches or passes length, keeping only the
            // characters that fit. Example with length 4: "ab中文" reaches 4 on 中 and returns "ab中";
            // "abc中" jumps from 3 to 5, so 中 is dropped and "abc" is returned. A null str throws,
            // which the outer catch in SaveNaviConfig turns into false.
            string strArry = str;
            int j = 0;
            int intTemp = 0;
            for (int i = 0; i < strArry.Length; i++)
            {
                if (Regex.IsMatch(strArry.Substring(i, 1), "[\u4e00-\u9fa5]+"))
                {
                    j += 2;
                }
                else
                {
                    j += 1;
                }
                if (j <= length)
                {
                    intTemp += 1;
                }
                if (j >= length)
                {
                    return strArry.Substring(0, intTemp);
                }
            }
            return strArry;
        }

        #endregion

        #region 功能控件按钮操作相关函数

        /// <summary>
        /// Pressing, hovering and leaving swap between three background images; the three buttons
        /// share these helpers.
        /// </summary>
        private void Botton_MouseDown(Button btn)
        {
            btn.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.btnBack3;
        }
        private void Botton_MouseEnter(Button btn)
        {
            btn.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.btnBack2;
        }
        private void Botton_MouseLeave(Button btn)
        {
            btn.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.btnBack1;
        }
        private void Botton_EnabledChanged(Button btn)
        {
            // A disabled button shows the nothingDo image, so each Enabled change made by
            // RefreshData also resets the picture.
            if (!btn.Enabled)
                btn.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.nothingDo;
            else
                btn.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.btnBack1;
        }
        #endregion

        /// <summary>保存设备信息文件信息到导航盘下的navibackuptip.cld文件中</summary>
        public Boolean SaveNaviConfig(DeviceInfo dev, string fileName)
        {
            try
            {
                // A null device returns false before anything is built; any later exception also
                // returns false through the outer catch.
                if (dev == null) return false;
                pcNaviParams infoDownFile = new pcNaviParams();
                pcNaviParams.tagNaviInfo naviInfo = new pcNaviParams.tagNaviInfo();
                naviInfo.SN = dev.SN;
                naviInfo.Version = dev.version;
                naviInfo.ASN = dev.ASN.ToCharArray();
                naviInfo.Company = "Fenrizo PCTool";
                // Each date is stored as an integer in yyyyMMdd form, and NaviTime repeats
                // UpdateTime.
                naviInfo.UpdateTime = int.Parse(dev.UpdateTime.ToString("yyyyMMdd"));
                naviInfo.AddTime = int.Parse(dev.AddTime.ToString("yyyyMMdd"));
                naviInfo.HisTime = int.Parse(dev.HisTime.ToString("yyyyMMdd"));
                // Fixed header values; the magic number is parsed from its hex string.
                naviInfo.magicNumber = Convert.ToInt32("12F0A8F", 16);
                naviInfo.majorVersion = 1;
                naviInfo.minorVersion = 1;
                naviInfo.ID = dev.id;
                naviInfo.NaviTime = int.Parse(dev.UpdateTime.ToString("yyyyMMdd"));
                // dataLength holds the marshalled size of the struct, so the saved record states
                // its own length.
                int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(pcNaviParams.tagNaviInfo));
                naviInfo.dataLength = len;
                // Remark is cut to 128 width units, with CJK characters counting as two.
                naviInfo.Remark = GetChinaString(dev.Remark, 128);
                //先调用公共接口获取该设备信息，读PndIsSelect
                int tempPndIsSelect = 0;
                try
                {
                    // This block reads the control's own _Device rather than dev. Fetched Ver
                    // replaces the version only when it is longer than 18 characters, and fetched
                    // SN replaces the SN only when it is longer than 1. Any failure, including a
                    // null result from GetConfig, is swallowed and leaves PndIsSelect at 0 with
                    // the device's own SN and version.
                    if (_Device.device != null)
                    {
                        GarsaVex.Navione.autoVersion auto = new GarsaVex.Navione.autoVersion();
                        auto = auto.GetConfig(_Device.device.Path.Programpath, Common.UrlApiHead + "ac=getupinfo");
                        tempPndIsSelect = auto.PndIsSelect;
                        //防止版本号错误
                        if (auto.Ver != null && auto.Ver.Length > 18)
                            naviInfo.Version = auto.Ver;
                        if (auto.SN != null && auto.SN.Length > 1)
                            naviInfo.SN = auto.SN;
                    }
                }
                catch (Exception)
                {
                }
                naviInfo.PndIsSelect = tempPndIsSelect;

                // The file layout is left to pcNaviParams.SaveNaviInfo; true means only that no
                // exception was raised.
                infoDownFile.SaveNaviInfo(naviInfo, fileName);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Null until Device is set; RefreshData, the properties and all three click handlers
        /// dereference it.
        /// </summary>
        private backDeviceInfo _Device = null;

        /// <summary>
        /// These twelve handlers only forward each button's events to the shared image helpers
        /// above.
        /// </summary>
        private void btnBack_EnabledChanged(object sender, EventArgs e)
        {
            this.Botton_EnabledChanged(this.btnBack);
        }

        private void btnBack_MouseDown(object sender, MouseEventArgs e)
        {
            this.Botton_MouseDown(this.btnBack);
        }

        private void btnBack_MouseEnter(object sender, EventArgs e)
        {
            this.Botton_MouseEnter(this.btnBack);
        }

        private void btnBack_MouseLeave(object sender, EventArgs e)
        {
            this.Botton_MouseLeave(this.btnBack);
        }
        private void btnRes_MouseDown(object sender, MouseEventArgs e)
        {
            this.Botton_MouseDown(this.btnRes);
        }

        private void btnRes_MouseEnter(object sender, EventArgs e)
        {
            this.Botton_MouseEnter(this.btnRes);
        }

        private void btnRes_MouseLeave(object sender, EventArgs e)
        {
            this.Botton_MouseLeave(this.btnRes);
        }
        private void btnRes_EnabledChanged(object sender, EventArgs e)
        {
            this.Botton_EnabledChanged(this.btnRes);
        }

        private void btnDel_MouseDown(object sender, MouseEventArgs e)
        {
            this.Botton_MouseDown(this.btnDel);
        }

        private void btnDel_MouseEnter(object sender, EventArgs e)
        {
            this.Botton_MouseEnter(this.btnDel);
        }

        private void btnDel_MouseLeave(object sender, EventArgs e)
        {
            this.Botton_MouseLeave(this.btnDel);
        }
        private void btnDel_EnabledChanged(object sender, EventArgs e)
        {
            this.Botton_EnabledChanged(this.btnDel);
        }



        private void btnBack_Click(object sender, EventArgs e)
        {
            // Backup and restore share CopyFiles, and opType picks the direction.
            CopyFiles(opType.备份);
        }

        private void btnRes_Click(object sender, EventArgs e)
        {
            CopyFiles(opType.还原);

        }

        private void btnDel_Click(object sender, EventArgs e)
        {
            // The label text stands for whether a backup exists: empty or the placeholder means
            // there is nothing to delete.
            if (OBDAREXMessageBox.Shows(true, false, false, "是否确认要删除备份文件吗?", "凯立德提示", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
            {
                if (labBackTime.Text != "" && labBackTime.Text != "-- : -- : --")
                {
                    // The last argument picks the entry to delete: 0 for manual backups and 1 for
                    // upgrade backups.
                    if (MyNaviInfo._Delete(_denfilepath, _Device.device.id, _BackType == embackType.手动 ? 0 : 1))
                    {
                        try
                        {
                            string tfile1 = GarsaVex.Control.IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
                            string tfile = "";
                            // Only the NaviOne subfolder under the id folder is given to the
                            // delete dialog, and only if it exists.
                            if (_BackType == embackType.手动)
                                tfile = tfile1 + "\\BackUp\\" + _Device.device.id.ToString() + "\\NaviOne\\";
                            else
                                tfile = tfile1 + "\\UpdateBak\\" + _Device.device.id.ToString() + "\\NaviOne\\";
                            if (Directory.Exists(tfile))
                            {
                                frmDeleteing frm = new frmDeleteing("删除备份", "删除备份", tfile);
                                frm.ShowDialog();
                            }
                        }
                        catch
                        {

                        }
                        finally
                        {
                            // The finally block also runs when building the path or showing the
                            // dialog throws, so once the record delete has succeeded the row
                            // resets and reports success.
                            labBackTime.Text = "-- : -- : --";
                            btnDel.BackgroundImage = Fenrizo.Navione.ResourceFile.ResourceFile.nothingDo;
                            btnDel.Enabled = false;
                            OBDAREXMessageBox.Shows(true, false, false, "删除备份文件成功!", "凯立德提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }



                    }
                    else
                    {
                        OBDAREXMessageBox.Shows(true, false, false, "删除备份文件失败!", "凯立德提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
                else
                {
                    OBDAREXMessageBox.Shows(true, false, false, "该设备没有备份文件!", "凯立德提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
        }
    }
}
