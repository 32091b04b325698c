/*
 * Shows the status of the linked navigation device: a "not connected" guide, or device details
 * with a map-upgrade box and a box of SP cards. LoadData is the central refresh. It switches
 * panels, picks the device icon, registers and names the device through AddDevices, then calls
 * CheckDeviceStatus to choose texts, buttons and SP cards from Common.LinkDevice.upstatus.
 * LoadData runs on Load, on the refresh button, on the timer tick that follows a device-arrival
 * event, and on the update-ended and updating events. State is shared through the static
 * Common.LinkDevice, the addFlag and matchFlag fields, _SPVersions and linkurl, and btnMain1's
 * caption tells its click handler which action to take.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Fenrizo.Navione.Baseinfo;
using GarsaVex.NetWork;
using GarsaVex.Navione;

namespace pcNaviOne
{
    public partial class frmMacInfoNew : Form
    {
        /// <summary>
        /// Gate for timer-driven reloads: 0 until the Load handler sets it to 1. A tick that fires
        /// before Load only moves it to 2 and does not reload.
        /// </summary>
        private int _isFlag = 0;
        /// <summary>
        /// True when Common.MatchDevice found the linked device among the account's devices.
        /// Together with addFlag it decides whether the upgrade button is shown.
        /// </summary>
        private bool matchFlag = false;
        /// <summary>
        /// True only when the last upload in AddDevices returned flag "1" for the device. It keeps
        /// its old value when AddDevices skips the upload.
        /// </summary>
        private bool addFlag = false;
        /// <summary>
        /// Used with Invoke to move timer changes onto the UI thread.
        /// </summary>
        public delegate void SetTimeDelegate(bool Enabled);
        /// <summary>
        /// Used with Invoke so SP cards are always created on the UI thread.
        /// </summary>
        public delegate void addSPControlDelegate(VersionSP spInfo);
        /// <summary>
        /// Target of the version-notes link. CheckDeviceStatus replaces it with device.Verlink
        /// whenever version info is returned.
        /// </summary>
        private string linkurl = "www.navi-portal.example";
        /// <summary>
        /// Subscribes to static Common events. Those events outlive the form, so
        /// frmMacInfo_Disposed must remove every one of these handlers.
        /// </summary>
        public frmMacInfoNew()
        {
            AutoScaleMode = AutoScaleMode.Dpi;
            InitializeComponent();
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "frmMacInfoNew()");
            this.Disposed += frmMacInfo_Disposed;
            Common.OnInNavione += new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            Common.OnUpdateEnded += new EventUpdateEnded(Common_OnUpdateEnded);
            Common.OnUpdating += new EventUpdating(Common_OnUpdating);
            Common.SPUpdateEvent += new SPUpdateEventHandler(Common_SPUpdateEvent);
            // Sized to one 390-pixel panel. LoadData hides the other panel, and the visible one
            // then docks at the top.
            this.Height = 390;
        }

        /// <summary>
        /// SP升级事件处理
        /// </summary>
        /// <param name="flag">处理结果</param>
        private void Common_SPUpdateEvent(bool flag)
        {
            // Runs after an SP update. It refreshes the firmware and version labels from
            // Common.LinkDevice, and on success copies the new SP and camera versions into
            // checkNaviMain.linkDevice and saves them there.
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "Common_SPUpdateEvent()");
            //固件版本
            CameraVer = Common.LinkDevice.CameraVersion;

            // Appends "(SP n)" only when spVer is non-empty. For example, version V and spVer "3"
            // give "V(SP3)". Unlike AddDevices, an spVer of "0" still gets the suffix here.
            labDevVersion.Text = Common.LinkDevice.version + (Common.LinkDevice.spVer == "" ? "" : "(SP" + Common.LinkDevice.spVer + ")");

            readBase UpdateLinkDevice = checkNaviMain.linkDevice;
            // The backup record is only updated when the update reported success. A failed update
            // leaves the saved SP and camera versions unchanged.
            if (UpdateLinkDevice != null && flag == true)
            {
                UpdateLinkDevice.spVer = Common.LinkDevice.spVer;
                UpdateLinkDevice.CameraVersion = Common.LinkDevice.CameraVersion;
                UpdateLinkDevice.saveNavibackupTip();
            }
        }
        /// <summary>
        /// Write-only property that fills the camera-version label. A value of 0 clears the label,
        /// so a device that reports no camera version shows nothing instead of "0".
        /// </summary>
        int CameraVer
        {
            set
            {
                if (value == 0)
                    lblCamera.Text = "";
                else
                    lblCamera.Text = value.ToString();
            }
        }

        private void Inits()
        {
        }
        /// <summary>
        /// Rebuilds the whole view from Common.LinkDevice. Any exception is swallowed so that a
        /// refresh never breaks the form, and the panels may then show partly updated values.
        /// </summary>
        private void LoadData()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "LoadData Begin");
            try
            {
                if (Common.LinkDevice == null)
                {
                    // With no device, only the connection guide panel is shown.
                    plNoDevice.Visible = true;
                    plLink.Visible = false;
                    frmMain.isShowAd = true;
                }
                else
                {
                    plNoDevice.Visible = false;
                    plLink.Visible = true;
                    frmMain.isShowAd = true;
                    // Versions of 8 characters or fewer keep the current icon. ImageType is only
                    // asked about longer version strings.
                    if (Common.LinkDevice.version != null && Common.LinkDevice.version.Length > 8)
                    {
                        string DName = ImageType(Common.LinkDevice.version);
                        if (DName == "CAR")
                            piclogo.Image = Resource1.car;
                        else if (DName == "PHONE")
                            piclogo.Image = Resource1.phone;
                        else if (DName == "PND")
                            piclogo.Image = Resource1.pnd;
                    }
                    //若该机器是登录后接入或还所未有登录，则上传该设备
                    AddDevices();

                    // Asks Common to fetch the serial number and update status again when the SN
                    // is empty or the status is "0" or empty. CheckDeviceStatus depends on both
                    // values.
                    if (Common.LinkDevice.SN == "" || Common.LinkDevice.upstatus == "0" || Common.LinkDevice.upstatus == "")
                    {
                        Common.GetSNandUpdate();
                    }

                    //写入地区
                    if (Common.AutoVersion.allMapVersion != null && Common.AutoVersion.allMapVersion.Length > 5)
                    {
                        // Takes the area code from characters 3–4 of the full map version, only if
                        // none is set yet. For example, "ABC07DEFG" gives "07".
                        if (Common.AreaCode == "")
                            Common.AreaCode = Common.AutoVersion.allMapVersion.Substring(3, 2);
                    }
                    // Status "5" is checked again on the server for a device with a server id.
                    // When the call returns Result 1, the returned status replaces the local one
                    // before CheckDeviceStatus reads it.
                    if (Common.LinkDevice != null && Common.LinkDevice.upstatus == "5")//异网升级
                    {
                        try
                        {
                            if (Common.LinkDevice.id > 0)
                            {
                                DeviceInfo d = new DeviceInfo();
                                ResultInfo r = d.RetryCheckSN(Common.ApiUrl + "ac=checkstate&key=" + Common.loginuser.key, Common.LinkDevice.id.ToString());
                                if (r != null && r.Result == 1 && d != null)
                                {
                                    Common.LinkDevice.upstatus = d.upstatus;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Common.SaveLog(e);
                        }
                    }
                    // Must run after AddDevices, because it reads addFlag and matchFlag, which
                    // AddDevices sets.
                    CheckDeviceStatus();
                }
            }
            catch
            {
            }
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "LoadData End");
        }
        /// <summary>
        /// 获取设备信息并 上传
        /// </summary>
        private void AddDevices()
        {
            // Runs only for a logged-in user. It registers an unnamed device with the server and
            // then fills the device labels. Each stage has its own try, so a failed upload still
            // lets the labels and Common.AddDevice(0) run.
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "AddDevices()");
            try
            {
                if (Common.loginuser != null)
                {

                    try
                    {
                        //刷新设备列表
                        Common.RefreshDevice();
                        matchFlag = Common.MatchDevice();
                        // A device is uploaded only when it has no name or still carries the
                        // placeholder name that a failed upload gives it below. A device that
                        // failed before is therefore retried on every LoadData.
                        if (Common.LinkDevice.name == "" || Common.LinkDevice.name.IndexOf("移动设备") >= 0)
                        {
                            int devicecount = Common.DeviceCount;
                            if (devicecount > 0)
                            {
                                // Numbers the default name from the current device count. With 2
                                // devices, the suffix is "2".
                                Common.LinkDevice.name = "我的导航设备" + devicecount;
                            }
                            else
                            {
                                Common.LinkDevice.name = "我的导航设备";
                            }

                            DeviceInfo item = new DeviceInfo();
                            item.version = Common.LinkDevice.version;
                            item.spVer = Common.LinkDevice.spVer;
                            item.CameraVersion = Common.LinkDevice.CameraVersion;
                            item.allMapVersion = Common.LinkDevice.allMapVersion;
                            item.ASN = Common.LinkDevice.ASN;
                            item.name = Common.LinkDevice.name;
                            item.SN = Common.LinkDevice.SN;
                            item.Pixel = Common.LinkDevice.Pixel;
                            if (Common.AutoVersion != null)
                                item.VerNum = Common.AutoVersion.VerNum;
                            // IsRetail is decided from the device's own Pixel, before the config
                            // file may fill Pixel from the screen size below.
                            if (item.Pixel == "")
                            {
                                item.IsRetail = false;
                            }
                            else
                            {
                                item.IsRetail = true;
                            }

                            if (Common.AutoVersion != null && Common.AutoVersion.ConfigFilePath != "")
                            {
                                try
                                {
                                    // Reads GPS port, baud rate, encryption id and volume type
                                    // from the device config. It also builds Pixel as width x
                                    // height, for example "800x480", when both sizes are positive
                                    // and Pixel was empty.
                                    if (System.IO.File.Exists(Common.AutoVersion.ConfigFilePath) == true)
                                    {
                                        GarsaVex.Navione.LoadConfig.ConfigInfo obj = GarsaVex.Navione.LoadConfig.getConfigInfo(Common.AutoVersion.ConfigFilePath);
                                        item.Port = obj.GPS_Port == null ? "" : obj.GPS_Port;
                                        item.BaudRate = obj.GPS_BaudRate;
                                        item.EncryptID = obj.encryptID;
                                        item.VolumeType = obj.volumeType;
                                        if (item.Pixel == "" && obj.screenWidth > 0 && obj.screenHeight > 0)
                                            item.Pixel = obj.screenWidth.ToString() + "x" + obj.screenHeight.ToString();
                                    }
                                }
                                catch (Exception err)
                                {
                                    Common.SaveLog(err);
                                }
                            }
                            List<DeviceInfo> Devices = new List<DeviceInfo>();
                            Devices.Add(item);
                            // The server answers through the ref list. Success is read from the
                            // first entry's flag, not from the returned ResultInfo.
                            ResultInfo result = item.AddDevice(Common.ApiUrl + "ac=adddevice&key=" + Common.loginuser.key, Common.loginuser.id.ToString(), ref Devices);
                            // Flag "1" counts as registered: device info is fetched again and the
                            // main state is updated with the new name.
                            if (Devices != null && Devices.Count > 0 && Devices[0].flag == "1")
                            {
                                addFlag = true;
                                Common.GetDeviceIfno();
                                Common.ChangeState(0, Common.LinkDevice.name);
                            }
                            else
                            {
                                addFlag = false;
                                //收集设备上传反馈
                                picNoConn.Visible = false;
                                // On failure the device gets a placeholder name plus the first two
                                // characters of its program path. For example, a path starting
                                // with "E:" gives a name ending in "E:". The placeholder also
                                // makes the next LoadData retry the upload.
                                if (Common.LinkDevice.Path!=null &&  Common.LinkDevice.Path.Programpath.Length >= 2)
                                {
                                    Common.LinkDevice.name = "移动设备" + Common.LinkDevice.Path.Programpath.Substring(0, 2);
                                }
                                else
                                {
                                    Common.LinkDevice.name = "移动设备";
                                }
                            }
                            Common.Devices = Common.RefreshDevice();
                        }
                    }
                    catch (Exception e)
                    {
                        Common.SaveLog(e);
                    }
                    try
                    {
                        string Ver = "";
                        if (Common.LinkDevice != null)
                        {
                            // Null version and name become empty strings so the Length checks and
                            // concatenations below cannot throw.
                            if (Common.LinkDevice.version == null)
                                Common.LinkDevice.version = "";
                            if (Common.LinkDevice.name == null)
                                Common.LinkDevice.name = "";

                            // The old data version is the 7 characters after the last '-'. It is
                            // only read when the version has at least 19 characters and enough
                            // characters follow the dash. Without any '-', istart is 0 and the
                            // first 7 characters are used.
                            if (Common.LinkDevice.version.Length >= 19)
                            {
                                int istart = Common.LinkDevice.version.LastIndexOf("-") + 1;
                                if (Common.LinkDevice.version.Length >= istart + 7)
                                    Ver = Common.LinkDevice.version.Substring(Common.LinkDevice.version.LastIndexOf("-") + 1, 7);
                            }
                            string oldVer = Common.GetDataVerName(Ver);
                            labOldVerName.Text = oldVer;
                            // Here an spVer of "0" is treated like an empty one, so no "(SP0)"
                            // suffix is shown.
                            labDevVersion.Text = Common.LinkDevice.version + (Common.LinkDevice.spVer == "" || Common.LinkDevice.spVer == "0" ? "" : "(SP" + Common.LinkDevice.spVer + ")");
                            CameraVer = Common.LinkDevice.CameraVersion;
                            // An empty name clears the title. A named device is shown as
                            // "name/已连接", and the main state is updated with that name.
                            if (Common.LinkDevice.name == "")
                            {
                                labMacName.Text = "";
                            }
                            else
                            {
                                labMacName.Text = Common.LinkDevice.name + "/已连接";
                                Common.ChangeState(0, Common.LinkDevice.name);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Common.SaveLog(e);
                    }

                    Common.AddDevice(0);

                }
            }
            catch (Exception e)
            {
                Common.SaveLog("frmMacInfo->AddDevices()", "debug2：", e.Message + e.TargetSite + e.Source + e.StackTrace, e);
            }
        }
        /// <summary>
        /// 获取设备的升级状态，并更新面板内容
        /// </summary>
        private void CheckDeviceStatus()
        {
            // Builds the map-upgrade box and the SP box. The local flag starts true, and each
            // status branch can clear it. Only a true flag, a logged-in user and a suitable map
            // version lead to an SP lookup.
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "CheckDeviceStatus()");
            bool flag = true;
            // With no serial number the button switches to the outlet-info action, and the rest of
            // the view, including the SP box, is left as it was.
            if (Common.LinkDevice == null || Common.LinkDevice.SN == null || Common.LinkDevice.SN == "")
            {
                btnMain1.Text = "网点信息";
                btnMain1.Visible = true;
                flag = false;
            }
            else
            {
                //获取当前使用机器的主数据
                var device = new DeviceInfo();
                if (Common.loginuser != null)
                {
                    // The out argument replaces device, so device holds only what the server
                    // returned. When the user is not logged in, device is set to null and no
                    // version info is applied.
                    var result = device.GetUpdateVerInfo(Common.ApiUrl + "ac=newverinfo&key=" + Common.loginuser.key, Common.LinkDevice.version.ToString(), Common.LinkDevice.Pixel, Common.AutoVersion.SubjectFileVer.ToString(), out device);
                }
                else
                    device = null;
                if (device != null && Common.LinkDevice != null)
                {
                    Common.LinkDevice.newversion = device.Verno;
                    // An empty version name falls back to the version number, so the "upgrade to"
                    // text always has something to show.
                    if (device.Vername == "")
                        device.Vername = device.Verno;
                    Common.LinkDevice.newversionname = device.Vername;
                }
                //加载设备状态
                if (Common.LinkDevice.upstatus == "1")//未知状态
                {
                    labVerName.Text = "当前版本已是最新";
                    btnMain1.Visible = false;
                    linkLabVer.Visible = false;
                    labDevInfo.Visible = false;
                    if (Common.LinkDevice.newversion.Trim() != "" && Common.LinkDevice.version.Trim() != "" && Common.LinkDevice.newversion.Trim() != Common.LinkDevice.version.Trim())
                    {
                        linkLabVer.Visible = true;
                        labDevInfo.Text = "已连接设备有新版本可以升级";
                        labVerName.Text = "您可以升级到：" + (device == null ? "" : device.Vername);
                        if (device != null)
                            linkurl = device.Verlink;
                        labVerName.Visible = true;
                        labDevInfo.ForeColor = Color.FromArgb(77, 156, 29);
                    }
                }
                else if (Common.LinkDevice.upstatus == "2")//可更新状态
                {
                    //通过版本号后三位来确认版本是否最新
                    if (Common.LinkDevice.newversion.Trim() != "" && Common.LinkDevice.version.Trim() != "" && Common.LinkDevice.newversion.Trim().Substring(Common.LinkDevice.newversion.Trim().Length - 3, 3) == Common.LinkDevice.version.Trim().Substring(Common.LinkDevice.version.Trim().Length - 3, 3))
                        flag = true;
                    else
                        flag = false;

                    linkLabVer.Visible = true;
                    labDevInfo.Text = "已连接设备有新版本可以升级";
                    labVerName.Text = "您可以升级到：" + (device == null ? "" : device.Vername);
                    if (device != null)
                        linkurl = device.Verlink;
                    labVerName.Visible = true;
                    labDevInfo.ForeColor = Color.FromArgb(77, 156, 29);
                    btnMain1.Text = "开始升级";
                    // The start button is offered only when the device was uploaded now (addFlag)
                    // or matched an account device (matchFlag).
                    if (addFlag || matchFlag)
                    {
                        btnMain1.Visible = true;
                    }
                    else
                    {
                        btnMain1.Visible = false;
                    }

                }
                else if (Common.LinkDevice.upstatus == "3" || Common.LinkDevice.upstatus == "5")//禁止更新
                {
                    flag = false;
                    labDevInfo.Visible = false;
                    linkLabVer.Visible = false;
                    labVerName.ForeColor = Color.Red;
                    labVerName.Text = "无法进行升级，请到周边升级网点检查升级或拨打400-000-0000咨询。";
                    btnMain1.Text = "网点信息";
                    btnMain1.Visible = true;
                }
                else if (Common.LinkDevice.upstatus == "4")//正在更新
                {
                    flag = false;
                    labDevInfo.Visible = false;
                    linkLabVer.Visible = false;
                    if (device != null)
                        linkurl = device.Verlink;
                    linkLabVer.Visible = true;
                    labDevInfo.ForeColor = Color.FromArgb(77, 156, 29);
                    labVerName.Text = "已连接设备正在升级中.......";
                    btnMain1.Text = "继续升级";
                    if (addFlag || matchFlag)
                        btnMain1.Visible = true;
                    else
                        btnMain1.Visible = false;
                }
                else
                {
                    // Any other status: a version shorter than 18 characters shows "no upgrade
                    // available". A longer one shows the same red message as the blocked statuses.
                    if (Common.LinkDevice.version.Length < 18)
                    {
                        labDevInfo.Visible = false;
                        linkLabVer.Visible = false;
                        labVerName.Text = "暂无可升级版本";
                        btnMain1.Visible = false;
                    }
                    else
                    {
                        flag = false;
                        labDevInfo.Visible = false;
                        linkLabVer.Visible = false;
                        labVerName.ForeColor = Color.Red;
                        labVerName.Text = "无法进行升级，请到周边升级网点检查升级或\n拨打400-000-0000咨询。";
                        btnMain1.Text = "网点信息";
                        btnMain1.Visible = true;
                    }
                }
                // Old SP cards are cleared first, so repeated loads do not stack duplicate cards.
                plTh.Controls.Clear();
                // SP updates are only fetched when the map version is empty, or is exactly 16
                // characters with "00" at positions 3–4. For example, "ABC00…" of length 16
                // qualifies.
                if (flag && Common.loginuser != null && Common.LinkDevice != null && (Common.LinkDevice.allMapVersion == "" || (Common.LinkDevice.allMapVersion != "" && Common.LinkDevice.allMapVersion.Length == 16 && Common.LinkDevice.allMapVersion.Substring(3, 2) == "00")))
                {

                    shellNetWork.ApiUrl = Common.ApiUrl;
                    string errmsg = "";
                    // The result is kept in _SPVersions so the card click and the update-all
                    // button can work on the same list.
                    _SPVersions = shellNetWork.GetNewVersionForSP(Common.loginuser.key,
                        Common.LinkDevice.version, Common.LinkDevice.spVer,
                        Common.LinkDevice.CameraVersion.ToString(), ref errmsg);
                    if (_SPVersions != null && _SPVersions.Count > 0)
                    {
                        foreach (VersionSP tmp in _SPVersions)
                        {
                            // Each SP version becomes one card in plTh.
                            addSPControl(tmp);
                        }
                        plTh.Visible = true;
                        labSpecUpInfo.Visible = false;
                        btnSpec.Enabled = true;
                        btnSpec.BackgroundImage = Resource1.btn90x30_1;
                        btnSpec.ForeColor = Color.Green;
                    }
                    else
                    {
                        // With no SP versions, the update-all button is disabled and greyed.
                        // labSpecUpInfo is not shown in this case.
                        btnSpec.Enabled = false;
                        btnSpec.BackgroundImage = Resource1.btn90x30_4;
                        btnSpec.ForeColor = Color.Gray;
                    }
                }
                else
                {
                    btnSpec.Enabled = false;
                    btnSpec.BackgroundImage = Resource1.btn90x30_4;
                    btnSpec.ForeColor = Color.Gray;
                }
            }
        }

        /// <summary>
        /// Creates one clickable card for an SP version. When called off the UI thread it
        /// re-invokes itself through Invoke, because controls may only be created and added on the
        /// UI thread.
        /// </summary>
        public void addSPControl(VersionSP spInfo)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "addSPControl()");
            if (this.InvokeRequired)
            {
                addSPControlDelegate add = new addSPControlDelegate(addSPControl);
                this.Invoke(add, spInfo);
            }
            else
            {
                ucSPInfo uc = new ucSPInfo();
                uc.SPClickEvent += new SPClickEventHandler(uc_SPClickEvent);
                uc.type = spInfo.Type;
                uc.spInfo = spInfo;
                // The card is added before Dock and BringToFront. Bringing each new card to the
                // front makes it dock after the earlier ones, so the cards line up left to right
                // in list order.
                plTh.Controls.Add(uc);
                uc.Dock = DockStyle.Left;

                uc.BringToFront();
                uc.Visible = true;
            }
        }


        /// <summary>
        /// Turns timer1 on or off, marshalling to the UI thread when needed because a WinForms
        /// Timer must be changed on the thread that owns it.
        /// </summary>
        private void SetTimeVisible(bool inEnabled)
        {
            if (this.InvokeRequired)
            {
                SetTimeDelegate d = new SetTimeDelegate(SetTimeVisible);
                this.Invoke(d, inEnabled);
            }
            else
            {
                timer1.Enabled = inEnabled;
            }
        }

        /// <summary>
        /// 根据设备版本号获取想设备列表显示图标
        /// </summary>
        /// <param name="version">版本号</param>
        /// <returns></returns>
        public string ImageType(string version)
        {
            // Classifies a version by the first letter of its text before the first '-'. K and P
            // give PND, M gives PHONE, C and any other letter give CAR, and null or empty gives
            // PND.
            if (version == null || version == "") return "PND";
            try
            {
                switch (version.Split('-')[0].Substring(0, 1).ToUpper())
                {
                    case "K":
                        return "PND";
                    case "P":
                        // The nested switches return the same value for every second-segment
                        // letter, but they still read segment 1. A version starting with P, M or C
                        // that has no '-' throws there and falls to the catch, which returns PND.
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "X":
                            case "T":
                            case "M":
                            case "E":
                                return "PND";
                            default:
                                return "PND";
                        }
                    case "M":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                            case "N":
                            case "M":
                            case "E":
                                return "PHONE";
                            default: return "PHONE";
                        }
                    case "C":
                        switch (version.Split('-')[1].Substring(0, 1).ToUpper())
                        {
                            case "S":
                            case "N":
                            case "M":
                            case "E":
                                return "CAR";
                            default: return "CAR";
                        }
                    default:
                        return "CAR";
                }
            }
            catch
            {
                // Any parsing failure, such as a missing second segment or a version starting with
                // '-', yields PND.
                return "PND";
            }
        }

        #region "Event Deal"

        /// <summary>
        /// Removes the static subscriptions made in the constructor. Delegates compare equal by
        /// target and method, so the new delegate objects remove the originals, and Common no
        /// longer calls into this disposed form.
        /// </summary>
        private void frmMacInfo_Disposed(object sender, EventArgs e)
        {
            Common.OnInNavione -= new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
            Common.OnUpdateEnded -= new EventUpdateEnded(Common_OnUpdateEnded);
            Common.OnUpdating -= new EventUpdating(Common_OnUpdating);
            Common.SPUpdateEvent -= new SPUpdateEventHandler(Common_SPUpdateEvent);
        }

        /// <summary>
        /// This event may arrive on another thread, so instead of reloading here it only starts the
        /// timer. The tick then runs LoadData on the UI thread.
        /// </summary>
        private void Common_OnInNavione(DeviceInfo item)
        {
            try
            {
                SetTimeVisible(true);
            }
            catch (Exception e)
            {
                Common.SaveLog(e);
            }
        }

        private void Common_OnOutNavione(DeviceInfo item)
        {
            // When the device leaves, the guide panel is shown and the linked device is dropped
            // from Common.Devices.
            plNoDevice.Visible = true;
            plLink.Visible = false;
            Common.Devices.Remove(Common.LinkDevice);
        }

        private void Common_OnUpdateEnded()
        {
            try
            {
                Common.RefreshDevice();
                Common.GetSNandUpdate();
                // Status is forced to "1" before reloading, so CheckDeviceStatus takes the
                // latest-version branch after an update ends.
                Common.LinkDevice.upstatus = "1";
                LoadData();
            }
            catch (Exception e)
            {
                Common.SaveLog(e);
            }
        }

        private void Common_OnUpdating()
        {
            try
            {
                Common.RefreshDevice();
                Common.GetSNandUpdate();
                // The view is reloaded before the upgrade view is shown, so this form reflects the
                // fresh device state first.
                LoadData();
                Common.ShowUpgrade();
            }
            catch (Exception e)
            {
                Common.SaveLog(e);
            }
        }
        /// <summary>
        /// Handles a click on one SP card. It opens the single-SP dialog with just that version,
        /// and on OK removes the matching card and list entry.
        /// </summary>
        void uc_SPClickEvent(object sender, SPClickEventArgs item)
        {
            if (item != null && item.spInfo != null)
            {
                List<VersionSP> vers = new List<VersionSP>();
                vers.Add(item.spInfo);
                frmSPSingle frm = new frmSPSingle();
                frm.spVers = vers;
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    foreach (Control ctrl in plTh.Controls)
                    {
                        if (ctrl.GetType().Name == "ucSPInfo")
                        {
                            // Cards are matched by their key against the clicked version's
                            // spBtUrl.
                            if (((ucSPInfo)ctrl).key == item.spInfo.spBtUrl)
                            {
                                plTh.Controls.Remove(ctrl);
                                foreach (VersionSP tmp in _SPVersions)
                                {
                                    // The list entry is found by reference. The break right after
                                    // Remove avoids continuing a foreach over a changed list,
                                    // which would throw.
                                    if (tmp == item.spInfo)
                                    {
                                        _SPVersions.Remove(tmp);
                                        break;
                                    }
                                }
                                break;
                            }
                        }
                    }
                    // When the last card is gone, the latest-version text replaces the SP box and
                    // the update-all button is greyed.
                    if (plTh.Controls.Count < 1)
                    {
                        labSpecUpInfo.Visible = true;
                        plTh.Visible = false;
                        btnSpec.Enabled = false;
                        btnSpec.BackgroundImage = Resource1.btn90x30_4;
                        btnSpec.ForeColor = Color.Gray;
                    }
                    //固件版本
                    CameraVer = Common.LinkDevice.CameraVersion;

                    labDevVersion.Text = Common.LinkDevice.version + (Common.LinkDevice.spVer == "" ? "" : "(SP" + Common.LinkDevice.spVer + ")");
                }
            }
        }

        private void frmMacInfoNew_Load(object sender, EventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "frmMacInfoNew_Load()");
            Inits();
            // From here on, timer ticks are allowed to trigger LoadData.
            _isFlag = 1;
            LoadData();
        }

        private void cldbtnRe1_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        /// <summary>
        /// btnMain1's caption, set in CheckDeviceStatus, decides the action: the two upgrade
        /// captions start an update, and the outlet caption opens the outlet page.
        /// </summary>
        private void btnMain1_Click(object sender, EventArgs e)
        {
            if (btnMain1.Text.Trim() == "开始升级" || btnMain1.Text.Trim() == "继续升级")
            {
                // An upgrade needs a server id for the device and at least one known device.
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0 && Common.Devices.Count > 0)
                {
                    var flag = false;
                    //判断是否有正在升级的设备
                    DeviceInfo item = Common.isOtherUpdate(Common.LinkDevice);
                    if (item != null)
                    {

                        DialogResult result = DialogResult.None;
                        // The message box variant depends on whether the main window is minimised.
                        // Both ask whether to cancel the other device's update.
                        if (frmMain.isMin)
                        {
                            result = GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, item.name + "正在升级中，是否取消升级" + item.name + "，开始升级" + Common.LinkDevice.name + "？", "星途导航", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }
                        else
                        {
                            result = GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, item.name + "正在升级中，是否取消升级" + item.name + "，开始升级" + Common.LinkDevice.name + "？", "星途导航", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                        }

                        if (result == DialogResult.Yes)
                        {
                            var url = "";
                            // Builds a cancel request for the other device with user id, software
                            // version, device id and a timestamp, then sends it as a plain page
                            // request.
                            url = Common.updateUrl + "UID=" + Common.loginuser.id + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + item.id + "&OrderId=&CMD=cancel&CancelReason=&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                            Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getHtmlInfo(url);

                            Common.RefreshDevice();
                            flag = true;
                        }
                        else
                        {
                            // Declining sets this form's DialogResult to Cancel and starts no
                            // upgrade.
                            DialogResult = DialogResult.Cancel;
                            flag = false;
                        }

                    }
                    else
                    {
                        flag = true;
                    }
                    if (flag)
                    {
                        // frmUpdate.state selects the SelfUpdate arguments: a state of 0 or above
                        // 60 passes (false, true), and any other state passes (true, false).
                        if (frmUpdate.state == 0 || frmUpdate.state > 60)
                        {
                            Common.SelfUpdate(Common.LinkDevice.id, false, true);
                        }
                        else
                        {
                            Common.SelfUpdate(Common.LinkDevice.id, true, false);
                        }
                    }
                }
            }
            else if (btnMain1.Text.Trim() == "网点信息")
            {
                try
                {
                    System.Diagnostics.Process.Start("http://channel.navi-portal.example/");
                }
                catch (Exception err)
                {
                    Common.SaveLog(err);
                }
            }
        }

        /// <summary>
        /// The timer is switched off first, so each device-arrival event causes at most one reload.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMacInfoNew.cs", "timer1_Tick()");
            SetTimeVisible(false);
            if (_isFlag == 1)
                LoadData();
            else
                _isFlag = 2;
        }

        private void linkLabVer_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens linkurl, which CheckDeviceStatus may have replaced with the server's
                // version link. Failures to start a browser are logged, not shown.
                System.Diagnostics.Process.Start(linkurl);
            }
            catch (Exception err)
            {
                Common.SaveLog(err);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start("http://www.navi-portal.example/forum.php?mod=viewthread&tid=187153&extra=page%3D1");
            }
            catch (Exception err)
            {
                Common.SaveLog(err);
            }
        }
        /// <summary>
        /// SP versions from the last CheckDeviceStatus lookup. Card clicks remove single entries,
        /// and the update-all button passes the whole list to the dialog.
        /// </summary>
        private List<GarsaVex.NetWork.VersionSP> _SPVersions;
        private void btnSpec_Click(object sender, EventArgs e)
        {
            // Nothing happens when no SP versions were loaded.
            if (_SPVersions != null && _SPVersions.Count > 0)
            {
                frmSPSingle frm = new frmSPSingle();
                frm.spVers = _SPVersions;
                // On OK every card is removed at once and the SP box switches to the
                // latest-version text.
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    labSpecUpInfo.Visible = true;
                    plTh.Visible = false;
                    btnSpec.Enabled = false;
                    btnSpec.BackgroundImage = Resource1.btn90x30_4;
                    btnSpec.ForeColor = Color.Gray;
                    plTh.Controls.Clear();
                    //固件版本
                    CameraVer = Common.LinkDevice.CameraVersion;
                    labDevVersion.Text = Common.LinkDevice.version + (Common.LinkDevice.spVer == "" ? "" : "(SP" + Common.LinkDevice.spVer + ")");
                }
            }
        }
        #endregion

        private PictureBox picInfo;
        private Label labcoment1;
        private PictureBox picNoConn;
        private PictureBox piccoment2;
        private Label labcoment2;
    }
}
