/*
 * Hosts an embedded browser page that lists the user's navigation devices, and turns special links
 * clicked in that page into desktop actions such as device upgrades and map or camera data
 * updates. The page address is built from Common.MyMachineUrl plus the login user's id and key,
 * the software version and the linked device id. Each such load goes through Navigate, which adds
 * a random value and moves the call onto the UI thread. The default constructor subscribes to
 * Common's connect, disconnect and update events so the page reloads when they fire, and the
 * Disposed handler removes those subscriptions. Load attaches the link interceptor before the
 * first page is requested, and each finished navigation refreshes the device list and raises one
 * of the two picture events.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarsaVex.NetWork;
using GarsaVex.Control;

namespace pcNaviOne
{
    public partial class frmMyNaviEquipment : Form
    {



        /// <summary>
        /// 设备升级URL
        /// </summary>
        private string gotoUrl = "";

        /// <summary>
        /// 默认构造函数
        /// </summary>
        public frmMyNaviEquipment()
        {
            // InitializeComponent must run first, because it creates wbDevice, which the handlers
            // subscribed below read when Common raises its events.
            InitializeComponent();

            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs" ,"frmMyNaviEquipment()");

            this.Disposed += new EventHandler(frmMyNaviEquipment_Disposed);
            // These static subscriptions keep this form reachable from Common until
            // frmMyNaviEquipment_Disposed removes them, so the Disposed hook above is what
            // releases the form.
            Common.OnInNavione += new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            Common.OnUpdateEnded += new EventUpdateEnded(Common_OnUpdateEnded);
            Common.OnUpdating += new EventUpdating(Common_OnUpdating);
            Common.SPUpdateEvent += new SPUpdateEventHandler(Common_SPUpdateEvent);
        }

        /// <summary>
        /// 带自定义URL的构造函数 
        /// </summary>
        /// <param name="tourl"></param>
        public frmMyNaviEquipment(string tourl)
        {
            // This constructor only stores the address and hooks Disposed. It does not subscribe
            // to Common's device events, so a form built this way does not reload on connect,
            // disconnect or update notifications.
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","frmMyNaviEquipment()" + tourl);
            gotoUrl = tourl;
            InitializeComponent();

            this.Disposed += new EventHandler(frmMyNaviEquipment_Disposed);
        }

        /// <summary>
        /// 类销毁
        /// </summary>
        private void frmMyNaviEquipment_Disposed(object sender, EventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs", "frmMyNaviEquipment_Disposed");

            // Removing a handler with a new delegate instance works because delegates compare
            // equal by target and method. Removing one that was never added, as with the Common
            // events for a form made by the URL constructor, does nothing.
            this.wbDevice.Navigating -= new WebBrowserNavigatingEventHandler(obdarexWebBrowserSelect_Navigating);
            Common.OnInNavione -= new EventInNavione(Common_OnInNavione);
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
            Common.OnUpdateEnded -= new EventUpdateEnded(Common_OnUpdateEnded);
            Common.OnUpdating -= new EventUpdating(Common_OnUpdating);
            Common.SPUpdateEvent -= new SPUpdateEventHandler(Common_SPUpdateEvent);

            this.Disposed -= new EventHandler(frmMyNaviEquipment_Disposed);
            wbDevice.NavigateError -= new WebBrowserNavigateErrorEventHandler(wbDevice_NavigateError);
        }

        #region events

        /// <summary>
        /// Raised from wbDevice_Navigated when no device is known after the refresh
        /// (Common.DeviceCount is zero).
        /// </summary>
        public event EventPicEnable PicEnable;

        /// <summary>
        /// Raised from wbDevice_Navigated when at least one device is known after the refresh.
        /// </summary>
        public event EventOnPicEnable OnPicEnable;
        #endregion

        /// <summary>
        /// 隐藏地址中的登录密钥
        /// </summary>
        /// <param name="url"></param>
        private static string MaskKey(string url)
        {
            if (string.IsNullOrEmpty(url))
                return url;
            // Only a key parameter that follows '?' or '&' is masked, in any letter case, up to
            // the next '&'. For example "p?x=1&KEY=abc&y=2" becomes "p?x=1&KEY=***&y=2".
            return Regex.Replace(url, "([?&]key=)[^&]*", "$1***", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// 页面导航
        /// </summary>
        /// <param name="url"></param>
        private void Navigate(string url)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","Navigate");
            Random rd = new Random();

            if (url.IndexOf('?',0) < 0)
            {
                url += "?";
            }
            // The random temp value gives each request a different address, so the browser does
            // not serve an earlier copy of the page from its cache.
            url = url + "&SoftVer=" + Common.SOFTVER+"&temp=" + rd.Next();

            // The full address carries the user's key, so it is logged only through MaskKey.
            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("frmMyNaviEquipment.cs Navigate", MaskKey(url));

            // Common's events may reach this form off the UI thread. In that case the call is
            // repeated through Invoke, so the browser control is only touched on its own thread.
            if (wbDevice.InvokeRequired)
            {
                NavigateHandler d = new NavigateHandler(Navigate);
                this.Invoke(d, new object[]{url});
            }
            else
            {
                wbDevice.Navigate(url);
            }
            
        }
        /// <summary>
        /// 初始化页面
        /// </summary>
        private void Inits()
        {
            // Attached here rather than in the constructor, so that link interception starts only
            // once the form loads.
            this.wbDevice.Navigating += new WebBrowserNavigatingEventHandler(obdarexWebBrowserSelect_Navigating);
        }

        /// <summary>
        /// 设备断开事件
        /// </summary>
        /// <param name="item"></param>
        private void Common_OnOutNavione(DeviceInfo item)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","Common_OnOutNavione");
            try
            {
                // The current Common.LinkDevice is removed from the shared list, not the item
                // passed in. The page is then reloaded, and LinkDeviceId stays empty if no linked
                // device remains.
                Common.Devices.Remove(Common.LinkDevice);

                if (wbDevice != null && Common.loginuser != null)
                {
                    string id = "";

                    if (Common.LinkDevice != null)
                        id = Common.LinkDevice.id.ToString();

                    Navigate(Common.MyMachineUrl + "UID=" + Common.loginuser.id
                        + "&SoftVer=" + Common.SOFTVER + "&LinkDeviceId=" + id + "&key=" + Common.loginuser.key);
                }
            }
            catch (AccessViolationException ex)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// 设备连接事件
        /// </summary>
        /// <param name="item"></param>
        private void Common_OnInNavione(DeviceInfo item)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs", "Common_OnInNavione");
            try
            {
                if (Common.loginuser != null)
                {
                    if (this.wbDevice != null)
                    {
                        string id = "";

                        if (Common.LinkDevice != null)
                            id = Common.LinkDevice.id.ToString();

                        // Reloads the device page so it shows the newly connected device. The id
                        // is empty when Common.LinkDevice is null, and nothing happens without a
                        // logged-in user.
                        Navigate(Common.MyMachineUrl + "UID=" + Common.loginuser.id
                            + "&SoftVer=" + Common.SOFTVER
                            + "&LinkDeviceId=" + id + "&key=" + Common.loginuser.key);
                    }
                }
            }
            catch (Exception ex)
            {
                Fenrizo.Base.FileOperation.Util.FileLog.SaveLog(ex);
            }
        }

        /// <summary>
        /// 更新状态完成通知页面
        /// </summary>
        private void Common_OnUpdateEnded()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","Common_OnUpdateEnded");
            if (Common.loginuser != null)
            {
                if (this.wbDevice != null)
                {
                    string id = "";

                    if (Common.LinkDevice != null)
                        id = Common.LinkDevice.id.ToString();

                    // Same reload as on connect, so the page shows the state after an update has
                    // finished.
                    Navigate(Common.MyMachineUrl + "UID=" + Common.loginuser.id
                        + "&SoftVer=" + Common.SOFTVER
                        + "&LinkDeviceId=" + id + "&key=" + Common.loginuser.key);
                }
            }
        }

        /// <summary>
        /// 地图更新通知
        /// </summary>
        /// <param name="flag"></param>
        private void Common_SPUpdateEvent(bool flag)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","Common_SPUpdateEvent()");
            GarsaVex.Navione.readBase b= GarsaVex.Navione.checkNaviMain.linkDevice;

            // Copies the map and camera data versions of Common.LinkDevice onto the device object
            // held by checkNaviMain, then has it save them. This runs only when flag is true, and
            // it needs Common.LinkDevice to be set at that point.
            if (b != null && flag)
            {
                b.spVer = Common.LinkDevice.spVer;
                b.CameraVersion = Common.LinkDevice.CameraVersion;
                b.saveNavibackupTip();
            }
        }

        /// <summary>
        /// 设备更新通知
        /// </summary>
        private void Common_OnUpdating()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","Common_OnUpdating");
            if (Common.loginuser != null)
            {
                if (this.wbDevice != null)
                {
                    string id = "";

                    if (Common.LinkDevice != null)
                        id = Common.LinkDevice.id.ToString();

                    // Unlike the other reloads, this address adds "ac=machine&" before UID while
                    // an update is running.
                    Navigate(Common.MyMachineUrl + "ac=machine&UID=" + Common.loginuser.id
                        + "&SoftVer=" + Common.SOFTVER
                        + "&LinkDeviceId=" + id + "&key=" + Common.loginuser.key);
                }
            }
        }
        /// <summary>
        /// 装载数据显示页面
        /// </summary>
        private void LoadData()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","LoadData");
            // Builds the first page address. A linked device adds LinkDeviceId and an extra temp
            // value. Otherwise the address carries only the user, version and key.
            // Common.loginuser must be set before the form loads, because neither branch checks
            // it.
            if (Common.LinkDevice != null)
            {
                Random rd = new Random();

                if (this.wbDevice != null)
                {
                    string id="";
                    if (Common.LinkDevice != null)
                        id=Common.LinkDevice.id.ToString();

                    string url = Common.MyMachineUrl + "UID=" + Common.loginuser.id
                        + "&key=" + Common.loginuser.key
                        + "&SoftVer=" + Common.SOFTVER
                        + "&LinkDeviceId=" + id
                        + "&temp=" + rd.Next().ToString();

                    Navigate(url);
                }
            }
            else
            {
                if (this.wbDevice != null)
                {
                    Navigate(Common.MyMachineUrl + "UID=" + Common.loginuser.id
                        + "&SoftVer=" + Common.SOFTVER + "&key=" + Common.loginuser.key);
                }
            }
        }

        /// <summary>
        /// 装载页面
        /// </summary>
        private void frmMyNaviEquipment_Load(object sender, EventArgs e)
        {
            // Inits must come before LoadData so the Navigating handler is already attached when
            // the first page, and any link in it, navigates.
            Inits();

            this.LoadData();
        }
        /// <summary>
        /// 页面将要导航
        /// </summary>
        private void obdarexWebBrowserSelect_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs", "obdarexWebBrowserSelect_Navigating");
            try
            {
                string baseurl = e.Url.ToString() == null ? "" : e.Url.ToString();

                if (baseurl != null && baseurl != "")
                {
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("AnalyticUrl", MaskKey(baseurl));

                    // Links meant for the desktop are recognised by this marker inside the query.
                    // Other addresses pass through untouched and load normally.
                    int in_use = baseurl.IndexOf("?OBDAREX://");

                    if (in_use >= 0)
                    {

                        string[] array = { "@@" };
                        // The marker is 11 characters long, so this keeps only the text after it.
                        // For example "page?<marker>cls=update@@type=start@@DeviceId=5" becomes
                        // "cls=update@@type=start@@DeviceId=5".
                        baseurl = baseurl.Substring(in_use + 11, baseurl.Length - in_use - 11);

                        // The command is split on "@@" into up to three parts. Parts that are
                        // missing stay empty strings, so the comparisons below never see null.
                        string[] urlargs = baseurl.Split(array, StringSplitOptions.None);

                        string str1 = "";
                        if (urlargs.Length > 0)
                            str1 = urlargs[0];

                        string str2 = "";
                        if (urlargs.Length > 1)
                            str2 = urlargs[1];

                        string str3 = "";
                        if (urlargs.Length > 2)
                            str3 = urlargs[2];

                        string opencls;
                        string opentype;
                        string[] param3;

                        // The action class and action type come from the first two parts after
                        // splitting each on '=' and passing the pieces to Common.getArrayValue.
                        // Only the class "update" is acted on, compared without regard to case.
                        opencls = Common.getArrayValue(str1.Split('='));
                        opentype = Common.getArrayValue(str2.Split('='));
                        param3 = str3.Split('@');

                        int pam3len = 0;

                        if (param3 != null)
                            pam3len = param3.Length;

                        // The browser is stopped for every marker link, even one whose action
                        // matches no branch below, so such links never load as pages.
                        e.Cancel = true;

                        if (opencls.ToLower() == "update" && opentype.ToLower() == "start")
                        {
                            string deviceId = "";
                            if (Common.LinkDevice != null)
                                deviceId = Common.LinkDevice.id.ToString();

                            // Collapsing "@@" to "@" lets the last '@' piece be the device part.
                            // For example "cls=update@type=start@DeviceId=5" splits into three
                            // pieces, the last is "DeviceId=5", and the number after its last '='
                            // gives updateDeviceId 5.
                            baseurl = baseurl.Replace("@@", "@");
                            string[] an = baseurl.Split('@');

                            if (an.Length > 1 && an[an.Length - 1].Substring(0, 8) == "DeviceId")
                            {
                                string[] deviceIdParam = an[an.Length - 1].Split('=');

                                if (deviceIdParam.Length > 1)
                                {
                                    int updateDeviceId = 0;

                                    try
                                    {
                                        // If the number cannot be parsed, the error is logged and
                                        // updateDeviceId stays 0, which then has to match the
                                        // linked device id for the upgrade to go on.
                                        updateDeviceId = Int32.Parse(deviceIdParam[deviceIdParam.Length - 1]);
                                    }
                                    catch (Exception ex)
                                    {
                                        Common.SaveLog(ex);
                                    }

                                    // An upgrade starts only for the device that is linked right
                                    // now. A link for any other id shows the "device not
                                    // connected" message instead.
                                    if (Common.LinkDevice != null && Common.LinkDevice.id == updateDeviceId)
                                    {
                                        bool startupdate = false;

                                        //其他设备升级中
                                        DeviceInfo otheritem = Common.isOtherUpdate(Common.LinkDevice);

                                        if (otheritem != null)
                                        {
                                            DialogResult dr = DialogResult.None;

                                            // The question uses one of two message box classes,
                                            // chosen by whether the main window is minimised.
                                            if (frmMain.isMin)
                                            {
                                                dr = OBDAREXMessageBoxOk.Shows(true, false, 0, otheritem.name + "正在升级中，是否取消升级" + otheritem.name + "，开始升级" + Common.LinkDevice.name + "？", "rendavio", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                            }
                                            else
                                            {
                                                dr = OBDAREXMessageBox.Shows(true, false, false, otheritem.name + "正在升级中，是否取消升级" + otheritem.name + "，开始升级" + Common.LinkDevice.name + "？", "rendavio", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                            }

                                            if (dr == DialogResult.Yes)
                                            {
                                                //取消已更新设备
                                                string url = "";
                                                // Yes sends a cancel command (CMD=cancel) for the
                                                // other device's id to the update service, with a
                                                // time stamp in the query, and then refreshes the
                                                // device list before this upgrade starts.
                                                url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + otheritem.id.ToString() + "&OrderId=&CMD=cancel&CancelReason=&time=" + DateTime.Now.ToString("yyyyMMddhhmmssfffffff") + "&key=" + Common.loginuser.key;
                                                Fenrizo.Base.FileOperation.Operation.OBDAREXMethod.getHtmlInfo(url);

                                                Common.RefreshDevice();
                                                startupdate = true;
                                            }
                                            else
                                            {
                                                // If this form is shown modally, setting its
                                                // DialogResult closes it. The other device's upgrade
                                                // keeps running.
                                                this.DialogResult = DialogResult.Cancel;

                                                startupdate = false;
                                            }
                                        }
                                        else
                                        {
                                            startupdate = true;
                                        }

                                        if (startupdate)
                                        {


                                            // frmUpdate.state 0 or above 60 leads to a fresh start
                                            // with flags (false, true). Any other state calls
                                            // SelfUpdate for the same device with flags (true,
                                            // false).
                                            if (frmUpdate.state == 0 || frmUpdate.state > 60)
                                            {
                                                //开始更新


                                                Common.SelfUpdate(updateDeviceId, false, true);
                                            }
                                            else
                                            {
                                                if (updateDeviceId == Common.LinkDevice.id)
                                                {
                                                    Common.SelfUpdate(updateDeviceId, true, false);
                                                }
                                                else
                                                {
                                                    OBDAREXMessageBox.Show("设备升级中,请稍后再试…", "提示", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                                }
                                            }
                                            
                                        }
                                    }
                                    else
                                    {
                                        OBDAREXMessageBox.Show("设备未连接,请先连接设备。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    }
                                }
                                else
                                {
                                    OBDAREXMessageBox.Show("无法获取设备ID", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                            }
                            else
                            {
                                OBDAREXMessageBox.Show("无法获取设备ID", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            }

                        }
                        else if (opencls.ToLower() == "update" && opentype.ToLower() == "updatesub")
                        {
                            // Opened modally with this form as owner, so the device page waits
                            // until that window is closed.
                            frmUpdateSpec fus = new frmUpdateSpec();
                            fus.BringToFront();
                            fus.ShowDialog(this);
                        }

                        else if (opencls.ToLower() == "update" && opentype.ToLower() == "cameraver")/*电子眼*/
                        {
                            if (Common.loginuser != null && Common.LinkDevice != null)
                            {
                                // Camera data, incremental map and full map links all follow the
                                // same steps: fetch the matching versions, show them in
                                // frmSPSingle, and reload the page only if the user confirms with
                                // OK. Without a logged-in user and a linked device, nothing
                                // happens.
                                List<VersionSP> lista = getSP("cameraver");
                                if (lista != null && lista.Count > 0)
                                {
                                    frmSPSingle fss = new frmSPSingle();
                                    fss.spVers = lista;

                                    if (fss.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                                    {
                                        this.wbDevice.Refresh();
                                    }
                                }
                                else
                                {
                                    OBDAREXMessageBoxOk.Show("请确定是否存在电子眼更新", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }

                            }
                        }
                        else if (opencls.ToLower() == "update" && opentype.ToLower() == "spike")/*增量地图*/
                        {
                            if (Common.loginuser != null && Common.LinkDevice != null)
                            {
                                List<VersionSP> lista = getSP("spike");
                                if (lista != null && lista.Count > 0)
                                {
                                    frmSPSingle fss = new frmSPSingle();
                                    fss.spVers = lista;

                                    if (fss.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                                    {
                                        this.wbDevice.Refresh();
                                    }
                                }
                                else
                                {
                                    OBDAREXMessageBoxOk.Show("请确定是否存在增量地图更新", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }

                            }
                        }
                        else if (opencls.ToLower() == "update" && opentype.ToLower() == "sp")/*整体地图*/
                        {
                            if (Common.loginuser != null && Common.LinkDevice != null)
                            {
                                List<VersionSP> lista = getSP("sp");
                                if(lista!=null && lista.Count >0)
                                    {
                                        frmSPSingle fss =new frmSPSingle();
                                        fss.spVers = lista;

                                        if (fss.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                                        {
                                            this.wbDevice.Refresh();
                                        }
                                    }
                                else
                                {
                                    // The full map branch shows the same "no incremental map
                                    // update" text as the incremental branch.
                                    OBDAREXMessageBoxOk.Show("请确定是否存在增量地图更新", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                }
                                
                            }
                        }
                    }
                    else
                    {
                    }
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                // Any exception from the parsing or the actions above is logged here, under the
                // label "->Inits", and the browser's navigation stays cancelled if it was already
                // set.
                Common.SaveLog(this.Name + "->Inits", "rendavio", "我的设备", ex);
            }
        }


        /// <summary>
        /// Returns the versions offered for the linked device, filtered by type. "sp" returns the
        /// whole list from the service, "spike" and "cameraver" return at most the first item of
        /// that kind, and any other type or a missing user or device gives an empty list.
        /// </summary>
        private List<VersionSP> getSP(string type)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","getSP");
            List<VersionSP> lvsp = new List<VersionSP>();

            if (Common.loginuser != null && Common.LinkDevice != null)
            {
                string state = "";

                // ApiUrl is set on the static network helper before each request, so the call goes
                // to the address currently held in Common.ApiUrl.
                shellNetWork.ApiUrl = Common.ApiUrl;
                List<VersionSP> lista = shellNetWork.GetNewVersionForSP(Common.loginuser.key, Common.LinkDevice.version, Common.LinkDevice.spVer, Common.LinkDevice.CameraVersion.ToString(), ref state);

                if (type == "sp")
                    lvsp = lista;
                else if (type == "spike")
                {
                    foreach (VersionSP vsp in lista)
                    {
                        if (vsp.Type == VersionSP.spType.spike)
                        {
                            lvsp.Add(vsp);
                            break;
                        }
                    }
                }
                else if (type == "cameraver")
                {
                    foreach (VersionSP vsp in lista)
                    {
                        if (vsp.Type == VersionSP.spType.cameraver)
                        {
                            lvsp.Add(vsp);
                            break;
                        }
                    }
                }
            }

            return lvsp;
        }

        /// <summary>
        /// 导航完成
        /// </summary>
        private void wbDevice_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","wbDevice_Navigated");
            try
            {
                // Each finished navigation reloads the shared device list, so the count and
                // lookups below reflect the state after the page has loaded.
                Common.Devices = Common.RefreshDevice();

               if (Common.DeviceCount > 0)
                {
                    if (OnPicEnable != null)
                    {
                        OnPicEnable();
                    }

                    // A linked device with a positive id is reported as connected under its name
                    // from the refreshed list. Id 0 is treated as not connected, and the index
                    // view is shown only when exactly one device is known.
                    if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                    {
                        foreach (DeviceInfo item in Common.Devices)
                        {
                            if (item.id == Common.LinkDevice.id)
                            {
                                Common.ChangeState(1, "[" + item.name + "]已连接");
                                break;
                            }
                        }
                    }
                    else if (Common.LinkDevice != null && Common.LinkDevice.id == 0)//未连接
                    {
                        if (Common.Devices.Count == 1)
                           Common.ShowIndex();
                    }
                   
                }
                else
                {
                    // With no devices, PicEnable is raised and the index view is shown.
                    if (PicEnable != null)
                    {
                        PicEnable();
                    }
                    
                   Common.ShowIndex();
                }
            }
            catch { }
        }

        private void wbDevice_NavigateError(object sender, WebBrowserNavigateErrorEventArgs e)
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("frmMyNaviEquipment.cs","wbDevice_NavigateError");

            // Failed page loads are only logged, with the status code and the masked address. No
            // retry or other page is tried.
            Common.SaveLog("我的导航地址出错",
                "wbDevice_NavigateError", "e.StatusCode " + e.StatusCode + " e.Url" + MaskKey(e.Url.ToString()),null);
        }
    }

}
