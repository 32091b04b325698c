/*
 * A control hosting a WebBrowser that shows server pages and reacts to them. The public page
 * methods build a URL, record the pending flag or target, and go through NavigateUrl, which adds a
 * random parameter and the key and moves to the UI thread when needed. The Navigating handler
 * cancels URLs that WebDataInfo recognises and dispatches them to update start, device linking, or
 * relogin. DocumentCompleted inspects each loaded URL: it handles relogin, and on a login page it
 * passes the page's script result to LoginCommon.Login. After a successful login it opens the
 * pending target and reports the stored flag.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.Env;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.Core;
using GarsaVex.Navione;
using GarsaVex.ADB;
using GarsaVex.Control;
using Fenrizo.LiveUpdate.MsgBox;
using Fenrizo.Navione.Update;
using Fenrizo.Base.Update;
using Fenrizo.Base.Model.Enums;
namespace AppNavi.UIControl
{
    public partial class frmWeb : UserControl
    {
        /// <summary>
        /// Set only by LoginLink and not cleared after use, so every later completed login page
        /// navigates to it again.
        /// </summary>
        private string _TargetUrl;
        /// <summary>
        /// The value reported to DocumentCompleted after a successful login; whichever page method
        /// ran last decides it.
        /// </summary>
        private EnumUpdateUrlType _Flag;
        public frmWeb()
        {
            InitializeComponent();
            this.webDevice.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webDevice_DocumentCompleted);

            // The context menu and shortcuts follow IsEnableWeb. Script error dialogs,
            // drag-and-drop and scrollbars follow IsEnableTest, which overrides the designer's
            // scrollbar setting.
            bool IsEnableTest = SystemIniCacheManager.GetSystemIniConfigValue("IsEnableTest");
            bool IsEnableWeb = SystemIniCacheManager.GetSystemIniConfigValue("IsEnableWeb");
            webDevice.IsWebBrowserContextMenuEnabled = (IsEnableWeb);
            webDevice.WebBrowserShortcutsEnabled = (IsEnableWeb);
            webDevice.ScriptErrorsSuppressed = !IsEnableTest;
            webDevice.AllowWebBrowserDrop = IsEnableTest;
            webDevice.ScrollBarsEnabled = IsEnableTest;
            
        }
        private void webDevice_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // The handler reads only webDevice.Url, never its arguments, so RefreshWeb can call it
            // with nulls. When Url is null, the empty string matches none of the checks.
            string url = "";
            if (webDevice.Url != null)
            {
                url = webDevice.Url.ToString();
                FileLog.ReqLog("frmWeb.cs webMain_DocumentCompleted webMain.Url", "url " + url);
            }
            // While IsDeviceShift is set, every completed document reports Start, independently of
            // the checks that follow.
            if (CoreManager.IsDeviceShift)
                CoreManager.Instance.DocumentCompleted(EnumUpdateUrlType.Start);
            if (url.IndexOf("method=relogin") > -1)
            {
                CoreManager.Instance.LoginExit(false);
            }
           if(url.IndexOf("mod=nav&ctrl=user") > -1)
           {
                // This calls the page's loginResult script function. A null user from Login means
                // the login failed, and nothing more happens.
                object loginResult = webDevice.Document.InvokeScript("loginResult");
                FileLog.WriteLog("frmWeb.cs 服务端返回的登录信息", loginResult.ToString());
                UserInfo userTag = LoginCommon.Login(loginResult);
                if (userTag != null)//正常登录,没有出错
                {
                    if(userTag != null)
                    {
                        if (!string.IsNullOrEmpty(_TargetUrl))
                        {
                            // Navigate starts loading and returns, so the flag below is reported
                            // while the target page is still loading.
                            NavigateUrl(_TargetUrl);
                        }
                        CoreManager.Instance.DocumentCompleted(_Flag);
                    }
                }
           }
        }
        
        private void webDevice_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string url = "";
                if (webDevice.Url != null)
                {
                    url = webDevice.Url.ToString();
                    FileLog.ReqLog("frmWeb.cs", "url " + url);
                }
                // Every navigation passes through the parser. Exceptions are logged with source
                // and stack, and the navigation continues.
                AnalysisUpdateParameters(e);
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("frmWeb.cs", "ex.Source " + ex.Source + " StackTrace " + ex.StackTrace);
            }
        }
        /// <summary>
        /// 解析下载事件
        /// </summary>
        /// <param name="e"></param>
        private void AnalysisUpdateParameters(WebBrowserNavigatingEventArgs e)
        {
            // A null result means an ordinary URL that loads normally. Any recognised URL is
            // cancelled, even when none of the three cases below matches it.
            WebDataInfo webDataInfo = WebDataInfo.AnalyticUrl(e);
            if (webDataInfo != null)
            {
                FileLog.WriteLog("frmDevice.cs webMain_Navigating", webDataInfo + " OperType " + webDataInfo.OperType + " DataType " + webDataInfo.DataType);
                e.Cancel = true;
                // OperType is lowercased before comparing, but DataType is compared as given, so
                // only the lowercase forms match.
                if (webDataInfo.OperType.ToLower() == "update".ToLower() && webDataInfo.DataType == "start".ToLower())
                {
                    CoreManager.Instance.DocumentCompleted(EnumUpdateUrlType.Start);
                }
                else if (webDataInfo.OperType.ToLower() == "nav".ToLower() && webDataInfo.DataType == "link".ToLower())
                {
                    InvokeDelegate I = new InvokeDelegate(NaviLink);
                    // NaviLink runs on a thread-pool thread so its sleeps do not block the UI. The
                    // returned IAsyncResult is not used further.
                    IAsyncResult res = I.BeginInvoke(null, null);
                }
                else if (webDataInfo.OperType.ToLower() == "login".ToLower() && webDataInfo.DataType == "relogin".ToLower())
                {
                    CoreManager.Instance.LoginExit(true);
                }
            }
        }
        public delegate void InvokeDelegate();

        /// <summary>
        /// Runs off the UI thread, so every page change goes through BeginInvoke. The page's
        /// changeStep script receives 1002 at the start and 1003 if no device is linked after
        /// detection.
        /// </summary>
        public void NaviLink()
        {
            //导航认证
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                webDevice.Document.InvokeScript("changeStep", new object[] { 1002 });
            }));
            // Port handling and driver operation run only when DriverCheck returns true for this
            // hardware ID string.
            bool status = DriverDetect.DriverCheck("USB\\VID_18D1&PID_0003");
            if (status)
            {
                List<string[,]> portUsedList = null;
                portUsedList = ADBManage.CheckPort5037(false);
                if (portUsedList != null && portUsedList.Count > 0)
                {
                    // Cancel returns before link state is reset or detection runs, leaving the
                    // page on the step already sent.
                    if (OBDAREXMessageBoxCustom.Shows("端口被占用，是否关闭其他应用？", "端口占用", "关闭应用", "忽略", this) == MsgResult.Cancel)
                        return;

                    ADBManage.KillPort(portUsedList);
                }
                // After KillPort the list is still non-empty, so DriverOper and the 5-second wait
                // run only when the port was free from the start.
                if (portUsedList == null || portUsedList.Count == 0)
                {
                    DriverDetect.DriverOper();
                    Thread.Sleep(5000);
                }
            }

            // All link state is cleared first, so a non-null LinkNavione after the wait means a
            // device was found in this pass.
            // The clearing and this pass are one step: a detection pass of the timer's in between
            // would link a unit that the cleared detector then never reports gone.
            lock (CoreManager.NaviOneDetector)
            {
                CoreManager.LinkNavione = null;//为设备接入做准备
                CoreManager.UpLinkNavione = null;
                CoreManager.LinkNaviones.Clear();
                CoreManager.LinkDisks.Clear();
                CoreManager.NaviOneDetector.Clear();

                CoreManager.NaviOneDetector.CheckDeivceIn();
            }
            // The link check below runs on the UI thread after a fixed 2-second wait; a device
            // linked later than that still gets 1003.
            Thread.Sleep(2000);
            this.BeginInvoke(new MethodInvoker(delegate()
            {
                if (CoreManager.LinkNavione == null)
                {
                    webDevice.Document.InvokeScript("changeStep", new object[] { 1003 });
                }
            }));

        }
        /// <summary>
        /// 刷新页面
        /// </summary>
        public void RefreshWeb()
        {
            StringBuilder sb = null;
            // With no linked device this opens the link page at step 1001. Otherwise it reruns the
            // completion handler synchronously on the UI thread against the current Url.
            if (CoreManager.LinkNavione == null)
            {
                sb = GetNoLink();
                NavigateUrl(sb.ToString());
            }
            else if (this.InvokeRequired)
            {
                MethodInvoker mi = new MethodInvoker(delegate()
                {
                    this.webDevice_DocumentCompleted(null, null);
                });
                this.Invoke(mi);
            }
            else
            {
                webDevice_DocumentCompleted(null, null);
            }
        }
        /// <summary>
        /// 加载用户订单信息
        /// </summary>
        public void UserOrders(EnumUpdateUrlType flag = EnumUpdateUrlType.Start)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ApiConfig.urlhead);
            sb.Append(ApiConfig.NavStr("navigator", "myorders"));
            sb.Append("&cf=s");
            _Flag = flag;
            NavigateUrl(sb.ToString());
        }
        public void UserInfo(EnumUpdateUrlType flag = EnumUpdateUrlType.Start)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ApiConfig.urlhead);
            sb.Append(ApiConfig.NavStr("user", "userinfo"));
            _Flag = flag;
            NavigateUrl(sb.ToString());
        }
        public void LoginLink(string loginTargetUrl = "", EnumUpdateUrlType flag = EnumUpdateUrlType.Start)
        {
            // The username parameter is left empty.
            string url = ApiConfig.urlhead + ApiConfig.NavStr("user", null) + "&username=";
            _TargetUrl = loginTargetUrl;
            _Flag = flag;
            NavigateUrl(url);
        }
        /// <summary>
        /// 加载首页数据
        /// </summary>
        public void UpdateRemin(EnumUpdateUrlType flag = EnumUpdateUrlType.Start)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ApiConfig.urlhead);
            sb.Append(ApiConfig.NavStr("navigator", "navigators"));
            // DeviceId is always sent empty; LinkDeviceId is empty when no device is linked.
            sb.AppendFormat("&DeviceId={0}", "");
            string linkDeviceId = "";
            if (CoreManager.LinkNavione != null)
                linkDeviceId = CoreManager.LinkNavione.DevId.ToString();
            sb.AppendFormat("&LinkDeviceId={0}", linkDeviceId);
            sb.AppendFormat("&mac={0}", AppEnvironment.MacAddressStr);
            sb.AppendFormat("&key={0}", CoreManager.CurrUser.ukey);
            _Flag = flag;
            NavigateUrl(sb.ToString());
        }
        public void NavigateUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return ;
            Random rd = new Random();
            if (url.IndexOf('?', 0) < 0)
                url += "?temp=" + rd.Next();
            else
                url += "&temp=" + rd.Next();
            // The key text is appended exactly as returned, with no separator added here.
            url = url + SeviceProxyUtil.GetDKey(CoreManager.CurrUser.ukey);
            Debug.Print(url);
            if (webDevice.InvokeRequired)
                this.Invoke(new MethodInvoker(delegate() { NavigateUrl(url); }));
            else
                webDevice.Navigate(url.ToString());
        }


        /// <summary>
        /// Builds the link page URL with step 1001; the caller converts the builder to a string.
        /// </summary>
        private StringBuilder GetNoLink()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ApiConfig.urlhead);
            sb.Append(ApiConfig.NavStr("navigator", "link"));
            sb.AppendFormat("&step={0}", 1001);
           
            return sb;
        }
    }
}
