using System;
using System.Drawing;
using System.Windows.Forms;
using GarsaVex.Control;
using GarsaVex.NetWork;


namespace pcNaviOne
{
    public class frmIndex : System.Windows.Forms.Form
    {
        #region  UI代码
        private GarsaVex.Control.ObdarexWebBrowser indexpage;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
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
            this.indexpage = new GarsaVex.Control.ObdarexWebBrowser();
            this.SuspendLayout();
            // 
            // indexpage
            // 
            this.indexpage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.indexpage.isError = true;
            this.indexpage.Location = new System.Drawing.Point(0, 0);
            this.indexpage.MinimumSize = new System.Drawing.Size(20, 20);
            this.indexpage.Name = "indexpage";
            this.indexpage.ScrollBarsEnabled = false;
            this.indexpage.Size = new System.Drawing.Size(490, 273);
            this.indexpage.TabIndex = 2;
            // 
            // frmIndex
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(490, 273);
            this.Controls.Add(this.indexpage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmIndex";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmIndex";
            this.Load += new System.EventHandler(this.frmIndex_Load);
            this.ResumeLayout(false);
        }

        #endregion
        #region 变量定义
        private System.ComponentModel.IContainer components = null;
        private bool cancel = false;
        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public frmIndex(int wid, int hei)
        {
            this.InitializeComponent();
            
            this.Width = wid;
            this.Height = hei;
            this.indexpage.ScrollBarsEnabled = false;
        }
        #endregion

        private void frmIndex_Load(object sender, EventArgs e)
        {
            string indexpageurl = "";
            Random rd = new Random();
            if (Common.LinkDevice != null)
            {
                indexpageurl = Common.urlhead + "ac=homepage&deviceid=" + Common.LinkDevice.id + "&temp=" + rd.Next() + "&key=" + Common.loginuser.key;
            }
            else
            {
                indexpageurl = Common.urlhead + "ac=homepage&deviceid=0&temp=" + rd.Next() + "&key=" + Common.loginuser.key;
            }
            // 引导页修改为显示新帐号中心只在操作的网页
            indexpage.Navigate(indexpageurl);
            Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("frmIndex_Load", indexpageurl.Substring(0, indexpageurl.IndexOf("&key=") + 5));
            indexpage.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.obdarexWebBrowserSelect_Navigating);
        }

        private void indexpage_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Back)
            {
                cancel = true;
            }
            else
                cancel = false;
        }
        private void obdarexWebBrowserSelect_Navigating(Object sender, WebBrowserNavigatingEventArgs e)
        {
            try
            {
                string orgURL = e.Url.ToString() == null ? "" : e.Url.ToString();
                if (orgURL != null && orgURL != "")
                {
                    Fenrizo.Base.FileOperation.Util.FileLog.WriteLog("AnalyticUrl", orgURL);
                    int PosOBDAREX = orgURL.IndexOf("?OBDAREX://");
                    if (PosOBDAREX > 0)
                    {
                        orgURL = orgURL.Substring(PosOBDAREX + 11, orgURL.Length - PosOBDAREX - 11);
                        if (orgURL.Substring(0, 29) == "OperType=Device@@DataType=Add")
                        {
                            e.Cancel = true;
                            Common.AddDevice(0);
                        }
                        else if (orgURL.Substring(0, 31) == "OperType=Update@@DataType=Start")
                        {
                            e.Cancel = true;
                            orgURL = orgURL.Replace("@@", "@");
                            string[] strSpilt = orgURL.Split('@');
                            if (strSpilt.Length > 1)
                            {
                                if (strSpilt[strSpilt.Length - 1].Substring(0, 8) == "DeviceId")
                                {
                                    string[] arrUpdate = strSpilt[strSpilt.Length - 1].Split('=');
                                    if (arrUpdate.Length > 1)
                                    {
                                        Common.SelfUpdate(int.Parse(arrUpdate[arrUpdate.Length - 1]), true, true);
                                    }
                                    else
                                    {
                                        OBDAREXMessageBox.Show("无法获取设备ID");
                                    }
                                }
                                else
                                {
                                    OBDAREXMessageBox.Show("无法获取设备ID");
                                }
                            }
                            else
                            {
                                OBDAREXMessageBox.Show("无法获取设备ID");
                            }
                        }
                    }
                }
                else
                {
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog(ex);
            }
        }
    }
}
