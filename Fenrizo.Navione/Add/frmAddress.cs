/*
 * Shows four locally stored lists (address book, history tracks, routes and custom cameras) as
 * stacked item controls, and syncs each list with a remote API. Each list is read from its own
 * file in the constructor, shown as one user control per entry, and written back to that same file
 * after every item edit, item delete, clear-all or successful download. A tab strip of transparent
 * labels over the top panel chooses which list panel and which bottom button panel are visible.
 * Every action that changes data or talks to the server first goes through CheckUser, which stops
 * it unless a user is logged in and the device is bound to that same user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Base.Model.OBDAREXShell;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;
using System.Collections;
using GarsaVex.Control;

namespace Fenrizo.Navione.Add
{
    public partial class frmAddress : Form
    {
        #region Private Fields
        /// <summary>
        /// Container for designer components, disposed in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Address book data; LoadAdd fills it from Common.AddressBookFilePath, and the ucAddress
        /// controls share its adds list.
        /// </summary>
        private AddrParams _AddrParams = new AddrParams();     //地址薄

        /// <summary>
        /// History track data, read from and written to Common.HistoryRouteFilePath.
        /// </summary>
        private HisTrackParams _HisTrackParams = new HisTrackParams();  //历史轨迹
        
        /// <summary>
        /// Custom camera data, read from and written to Common.CustomCameraFile.
        /// </summary>
        private CustomCamera _CustomCamera = new CustomCamera();   //自定义电子眼

        /// <summary>
        /// Route plan data, read from and written to Common.RPParamsFile.
        /// </summary>
        private RPParams _RPParams = new RPParams();   //自定义路线
        /// <summary>
        /// Encoding name written into the XML declaration of each download request and passed to
        /// every ToXML call for uploads, so both directions use the same encoding name.
        /// </summary>
        private String _CodeName = "UTF-8"; //编码   避免页面编码格式转换错误

        #endregion

        public frmAddress()
        {
            // Builds the controls first; LoadData below adds item controls to the panels, so the
            // panels must exist before it runs.
            InitializeComponent();
            // The designer gives the four list panels Dock Top with small heights; switching them
            // to Fill lets whichever list is visible take all the space between the top panel and
            // the bottom button panels.
            plAdd.Dock = DockStyle.Fill;
            plHis.Dock = DockStyle.Fill;
            plRute.Dock = DockStyle.Fill;
            plEye.Dock = DockStyle.Fill;
            // Data is read and item controls are built here, in the constructor, before the Load
            // event fires.
            LoadData();
        }
        /// <summary>
        /// Standard dispose: managed components are released only when called with disposing true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    #region 自定义事件声明

        /// <summary>
        /// Raised with the module name "Login" and a parameter table when CheckUser sends the user
        /// to log in.
        /// </summary>
        public event EventGotoModule onGotoModule;
        /// <summary>
        /// Raised with EventName.BIND and the new bound user id and name after a successful device
        /// binding.
        /// </summary>
        public event EventComponentEvent onComponentEvent;
     
    #endregion
     
    #region 函数
        /// <summary>
        /// Stores the connected device id globally; binding and every upload or download request
        /// read it back from Common.linkDeviceId.
        /// </summary>
        public void InNavione(string deviceid)
        {
            Common.linkDeviceId = deviceid;
        }
        public void RefreshWeb()
        {
        }
        /// <summary>
        /// 加载数据
        /// </summary>
        private void LoadData()
        {
            // Each loader reads its file, disables its clear-all button when the list is empty,
            // and builds the panel's item controls.
            LoadAdd();
            LoadHis();
            LoadCustomCamera();
            LoadRute();
        }
        /// <summary>
        /// 用户检测
        /// </summary>
        /// <returns></returns>
        private bool CheckUser()
        {
            // Returns true only when a user is logged in and the device's bound user id equals the
            // logged-in user id; every other path returns false after possibly showing a prompt.
            try
            {
                Hashtable h;
                // An empty Key is taken as not logged in: the user is offered a login and the
                // action is refused either way.
                if (Common.Key == "")
                {

                    // The custom message box returns Yes when the user picks the first of the two
                    // supplied button captions.
                    if (GarsaVex.Control.OBDAREXMessageBox.Show("您尚未登录，无法进行该操作，请先登录。", "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, " 登 录", " 取 消") == DialogResult.Yes)
                    {
                        h = new Hashtable();
                        h.Add("Source", "shellAdd");
                        // The table carries Source "shellAdd" so the login module is told where
                        // the request came from.
                        if (onGotoModule != null) onGotoModule("Login", new parameterEventArgs(false, h));
                    }
                    return false;
                }
                else {
                    // Logged in but no bound user: offer to bind the device to the current
                    // account.
                    if (Common.binduid == "")
                    {
                        string sInformation = "您的设备尚未绑定，无法进行该操作，是否与当前帐号【" 
                            + Common.UserName + "】绑定？与帐号绑定后，可上传我的收藏到云端，并将这些内容下载到您的设备。";
                        if (GarsaVex.Control.OBDAREXMessageBox.Show(sInformation, "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, " 绑 定", " 取 消") == DialogResult.Yes)
                        {
                            // Asks the server to bind Common.linkDeviceId to the account
                            // identified by Common.Key; on success the local binding fields are
                            // updated to match the server.
                            if (GarsaVex.NetWork.FenrizoDevice.Bind_navigator(Common.UrlHead, Common.Key, Common.linkDeviceId.ToString(), true ))
                            {
                                // Updating binduid here makes the next CheckUser call pass without
                                // another prompt.
                                Common.binduid = Common.UserId;
                                Common.bindusername = Common.UserName;
                                h = new Hashtable();
                                h.Add("binduid", Common.UserId);
                                h.Add("bindusername", Common.UserName);
                                // Lets the host know the binding changed, passing the new user id
                                // and name in the table.
                                if (onComponentEvent != null) onComponentEvent(EventName.BIND, h, new StatusInfo(StatusInfo.emStatus.BindUser, "",false));
                                GarsaVex.Control.OBDAREXMessageBox.Show("设备与当前帐号【" + Common.UserName + "】绑定成功。！", "绑定成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                GarsaVex.Control.OBDAREXMessageBox.Show("绑定失败，请稍后再试！", "绑定失败", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }
                        // Even after a successful bind this returns false, so the user must start
                        // the action again.
                        return false;
                    }
                    else if (Common.binduid != "" && Common.UserId != Common.binduid)
                    {
                        // Bound to a different account than the one logged in: offer to log in as
                        // the bound account.
                        if (GarsaVex.Control.OBDAREXMessageBox.Show("您的绑定帐号与当前登录帐号不同，无法进行该操作，请先登录与设备绑定的帐号。", "温馨提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, " 绑 定", " 取 消") == DialogResult.Yes)
                        {
                            // The bound user name is passed so the login module can fill in that
                            // account.
                            h = new Hashtable();
                            h.Add("username", Common.bindusername);
                            if (onGotoModule != null) onGotoModule("Login", new parameterEventArgs(false, h));
                        }
                        return false;
                    }
                    else return true;
                }
            }
            catch (Exception ex)
            {
                // Any exception while checking or binding is logged and the action is refused.
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->CheckUser()", "我的收藏", "检测用户出错", ex, true, ErrorLevel.High));
              return false;
            }
        }

        /// <summary>
        /// 地址薄单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblAdd_Click(object sender, EventArgs e)
        {
            // The chosen tab's own label is hidden and the other three are shown, so only the
            // other tabs stay clickable over the background image.
            lblAdd.Visible = false;
            lblHis.Visible = true;
            lblRute.Visible = true;
            lblEye.Visible = true;

            // Exactly one list panel is visible at a time; the four tab handlers differ only in
            // which panel, button panel and header image they pick.
            plAdd.Visible = true;
            plHis.Visible = false;
            plEye.Visible = false;
            plRute.Visible = false;

            // The bottom button panel matches the visible list so upload, download and clear-all
            // act on the shown list.
            plAddOp.Visible = true;
            plhisOp.Visible = false;
            plRuteOp.Visible = false;
            plEyeOp.Visible = false;
            // The header image draws the selected tab, since the labels themselves are
            // transparent.
            plTop.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.top_add;
        }
        /// <summary>
        /// 历史轨迹单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblHis_Click(object sender, EventArgs e)
        {
            // Same pattern as lblAdd_Click with the history track tab selected.
            lblAdd.Visible = true;
            lblHis.Visible = false;
            lblRute.Visible = true;
            lblEye.Visible = true;

            plAdd.Visible = false;
            plHis.Visible = true;
            plEye.Visible = false;
            plRute.Visible = false;

            plAddOp.Visible = false;
            plhisOp.Visible = true;
            plRuteOp.Visible = false;
            plEyeOp.Visible = false;

            plTop.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.top_his;
        }
        /// <summary>
        /// 路线单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblRute_Click(object sender, EventArgs e)
        {
            // Same pattern as lblAdd_Click with the route tab selected.
            lblAdd.Visible = true;
            lblHis.Visible = true;
            lblRute.Visible = false;
            lblEye.Visible = true;

            plAdd.Visible = false;
            plHis.Visible = false;
            plEye.Visible = false;
            plRute.Visible = true;

            plAddOp.Visible = false;
            plhisOp.Visible = false;
            plRuteOp.Visible = true;
            plEyeOp.Visible = false;

            plTop.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.top_rute;
        }
        /// <summary>
        /// 电子眼单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lblEye_Click(object sender, EventArgs e)
        {
            // Same pattern as lblAdd_Click with the camera tab selected.
            lblAdd.Visible = true;
            lblHis.Visible = true;
            lblRute.Visible = true;
            lblEye.Visible = false;

            plAdd.Visible = false;
            plHis.Visible = false;
            plEye.Visible = true;
            plRute.Visible = false;

            plAddOp.Visible = false;
            plhisOp.Visible = false;
            plRuteOp.Visible = false;
            plEyeOp.Visible = true;

            plTop.BackgroundImage = global::Fenrizo.Navione.store.Properties.Resources.top_eye;
        }



        private void frmAddress_Load(object sender, EventArgs e)
        {

        }

    #endregion


    #region 地址薄

        /// <summary>
        /// 按可用状态切换清空按钮图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelAllAdd_EnabledChanged(object sender, EventArgs e)
        {
            // The four EnabledChanged handlers share this pattern: a disabled clear-all button
            // shows a gray copy made by SetImage, and an enabled one shows the original resource
            // image.
            if (!btnDelAllAdd.Enabled)
            {
                // SetImage builds a new bitmap on every call.
                btnDelAllAdd.Image = SetImage(global::Fenrizo.Navione.store.Properties.Resources.delAllAdd);
            }
            else
            {
                btnDelAllAdd.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllAdd;
            }
        }

        /// <summary>
        /// 加载地址薄
        /// </summary>
        private void LoadAdd()
        {
            try
            {
                // Fills the existing _AddrParams from the address book file.
                _AddrParams.readFile(Common.AddressBookFilePath);
                // An empty or missing list disables clear-all, which through
                // btnDelAllAdd_EnabledChanged also turns its image gray.
                if (_AddrParams == null || _AddrParams.adds == null || _AddrParams.adds.Count < 1) btnDelAllAdd.Enabled = false;
                // Any exception from reading or building is caught below and only logged, leaving
                // the panel as it was.
                RefreshAddress();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->LoadAdd()", "我的收藏", "加载地址薄", ex, true, ErrorLevel.High));
            }
        }

        /// <summary>
        /// 刷新地址薄
        /// </summary>
        private void RefreshAddress()
        {
            try
            {
                // Layout is suspended while controls are removed and added, so the panel lays out
                // once at ResumeLayout.
                this.plAdd.SuspendLayout();
                // All old item controls are removed before rebuilding, so a refresh after a
                // download fully replaces the shown list.
                this.plAdd.Controls.Clear();
                if (_AddrParams != null && _AddrParams.adds.Count > 0)
                {
                    // At most 100 entries get a control; with 150 addresses only indexes 0 to 99
                    // are shown, but all 150 stay in adds and are uploaded.
                    for (int i = 0; i < (_AddrParams.adds.Count > 100 ? 100 : _AddrParams.adds.Count); i++)
                    {
                        ucAddress ucAddressItem = new ucAddress();
                        // Edits and deletes made in the item come back through
                        // ucAddressItem_EventAddEdit, which updates the list and saves the file.
                        ucAddressItem.EventAddEdit += new EventAddEditHandler(ucAddressItem_EventAddEdit);
                        // Before any edit starts the item asks the form, and ucItem_EventEditStart
                        // may cancel it.
                        ucAddressItem.EventEditStart += new EventEditStartHandler(ucItem_EventEditStart);
                        // The control's Name is its index in adds; the edit handler parses it back
                        // to find the entry, and RemoveByKey finds the control by it.
                        ucAddressItem.Name = i.ToString();
                        // Every item gets the same Groups collection and the full adds list, not a
                        // copy made here.
                        ucAddressItem.Group = _AddrParams.Groups;
                        ucAddressItem.Address = _AddrParams.adds[i];
                        ucAddressItem.adds = _AddrParams.adds;
                        ucAddressItem.Dock = System.Windows.Forms.DockStyle.Top;
                        this.plAdd.Controls.Add(ucAddressItem);
                        // With Dock Top, bringing each new control to the front makes it dock
                        // after the earlier ones, so entry 0 stays at the top and later entries
                        // stack below it.
                        ucAddressItem.BringToFront();
                        ucAddressItem.Visible = true;
                    }
                }
                this.plAdd.ResumeLayout();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->RefreshAddress()", "我的收藏", "刷新地址薄", ex, true, ErrorLevel.High));
            }

        }

        private void ucItem_EventEditStart(string name, opType opType, ref bool cancel)
        {
            // Shared by all four item types: an edit or delete goes ahead only when CheckUser
            // passes; otherwise cancel is set to true.
            cancel = !CheckUser();
        }

        /// <summary>
        /// 地址薄事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="opType"></param>
        /// <param name="item"></param>
        private void ucAddressItem_EventAddEdit(string name, opType opType, AddrParams.AddrInfo item)
        {
            // Any opType other than edit is handled as a delete.
            if (opType == opType.edit)
            {
                // Replaces the entry at the index stored in the control's Name and saves the whole
                // list to the file.
                _AddrParams.adds[int.Parse(name)] = item;
                _AddrParams.WriteFile(Common.AddressBookFilePath);
            }
            else
            {
                // Removes the control whose Name equals the deleted index before the list entry,
                // then saves the shortened list.
                plAdd.Controls.RemoveByKey(name);
                _AddrParams.adds.RemoveAt(int.Parse(name));
                _AddrParams.WriteFile(Common.AddressBookFilePath);
                int mIndex = int.Parse(name);
                // Shifts the names of later controls down by one so each Name matches its new list
                // index. Example: with names 0 to 4 and "1" deleted, Count is 4, j runs 2 to 4,
                // and controls 2, 3, 4 become 1, 2, 3. Going upward, a renamed control is never
                // matched again.
                for (int j = mIndex + 1; j <= _AddrParams.adds.Count; j++)
                {
                    foreach (object oItem in plAdd.Controls)
                    {
                        // Matches on the runtime type name, so only ucAddress controls in the
                        // panel are renamed.
                        if (oItem.GetType().Name == "ucAddress")
                        {
                            if (int.Parse(((ucAddress)oItem).Name) == j)
                            {
                                ((ucAddress)oItem).Name = (j - 1).ToString();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 上载地址簿
        /// </summary>
        public void upLoadAddress()
        {
            // The login and binding check runs before anything else; if it fails nothing is
            // uploaded.
            if (!CheckUser()) return;
            try
            {
                // An empty in-memory list is reloaded from the file first, in case the file has
                // data.
                if (_AddrParams == null || _AddrParams.adds.Count == 0)
                {
                    LoadAdd();  //组织数据
                }
                if (_AddrParams != null && _AddrParams.adds.Count > 0)
                {
                    string url = "";
                    // The API key travels in the query string; the data goes in the posted XML.
                    url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=upload-address-book&key=" + Common.Key + "";
                    // The XML carries the user id, device id and Common.sn along with the entries,
                    // using the encoding in _CodeName.
                    string postRoute = _AddrParams.ToXML(Common.UserId.ToString(), Common.linkDeviceId, Common.sn, _CodeName);
                    // The upload result is only reported to the user; the local list and file are
                    // not changed.
                    bool result = GarsaVex.NetWork.DeviceInfo.UpLoadInfo(url, postRoute);
                    if (result) OBDAREXMessageBox.Shows(true, false, false, "上传址簿成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else OBDAREXMessageBox.Shows(true, false, false, "上传址簿失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    
                    RefreshWeb();
                }
                else
                {
                    // Nothing is sent when the list is still empty after reloading.
                    OBDAREXMessageBox.Shows(true, false, false, "址簿数据为空.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->upLoadAddress()", "我的收藏", "上传址簿", ex, true, ErrorLevel.High));
            }
        }
        /// <summary>
        /// 下载地址簿
        /// </summary>
        private void DownAddress()
        {
            // Download also requires a logged-in user bound to this device.
            if (!CheckUser()) return;
            try
            {
                // Same action style as upload, but with the download-address-book action.
                string url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=download-address-book&key=" + Common.Key;
                //发送
                StringBuilder sb = new StringBuilder();
                // The request body is built by string concatenation: an XML declaration with
                // _CodeName, then uid, deviceid and devicemark elements under root.
                sb.Append("<?xml version='1.0' encoding='" + this._CodeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + Common.UserId.ToString() + "</uid>");
                sb.Append("<deviceid>" + Common.linkDeviceId + "</deviceid>");
                sb.Append("<devicemark>" + Common.sn + "</devicemark>");
                sb.Append("</root>");
                // An empty reply is handled as a failed download.
                string result = GarsaVex.NetWork.DeviceInfo.DownLoadInfo(url, sb.ToString());
                if (result != "")
                {
                    string stemp = "";
                    // The reply is parsed into a new AddrParams, which replaces the current one
                    // only when parsing succeeds; otherwise the form keeps its current list.
                    AddrParams newAddrParams = new AddrParams();
                    if (newAddrParams.AnalyticXML(result, out stemp))
                    {
                        this._AddrParams = newAddrParams;
                        // The downloaded list is saved to the local file before the panel is
                        // rebuilt, so file and display match.
                        this._AddrParams.WriteFile(Common.AddressBookFilePath);
                        RefreshAddress();
                        OBDAREXMessageBox.Shows(true, false, false, "下载址簿成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else OBDAREXMessageBox.Shows(true, false, false, "下载址簿失败\r\n" + stemp, "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else OBDAREXMessageBox.Shows(true, false, false, "下载址簿失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Any exception shows the same failure box as an empty reply and is also logged.
                OBDAREXMessageBox.Shows(true, false, false, "下载址簿失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->DownAddress()", "我的收藏", "下载址簿", ex, true, ErrorLevel.High));
            }
        }


        /// <summary>
        /// 删除所有
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelAllAdd_Click(object sender, EventArgs e)
        {
            // Clearing is refused unless CheckUser passes; the user must also confirm.
            if (!CheckUser()) return;
            if (GarsaVex.Control.OBDAREXMessageBox.Show("确定是否删除所有地址簿?", "删除确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Controls, the in-memory list and the file are cleared together so all three stay
                // in step.
                plAdd.Controls.Clear();
                _AddrParams.adds.Clear();
                _AddrParams.WriteFile(Common.AddressBookFilePath);
            }
        }

        private void btnUpAdd_Click(object sender, EventArgs e)
        {
            // Goes through the public upload method, which does its own user check.
            upLoadAddress();
        }

        private void btnDownAdd_Click(object sender, EventArgs e)
        {
            DownAddress();
        }
    #endregion

    #region 历史轨迹

        /// <summary>
        /// Same gray-when-disabled swap as btnDelAllAdd_EnabledChanged, for the history clear-all
        /// button.
        /// </summary>
        private void btnDelAllHis_EnabledChanged(object sender, EventArgs e)
        {
            if (!btnDelAllHis.Enabled)
            {
                btnDelAllHis.Image = SetImage(global::Fenrizo.Navione.store.Properties.Resources.delAllhis);
            }
            else
            {
                btnDelAllHis.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllhis;
            }
        }
        /// <summary>
        /// 加载历史轨迹
        /// </summary>
        private void LoadHis()
        {
            try
            {
                // Fills _HisTrackParams from the history file; errors are logged by the catch
                // below.
                _HisTrackParams.readFile(Common.HistoryRouteFilePath);
                if (_HisTrackParams == null || _HisTrackParams.Hiss == null || _HisTrackParams.Hiss.Count < 1) btnDelAllHis.Enabled = false;
                // Builds one ucHis per history entry.
                RefreshHis();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->LoadHis()", "我的收藏", "加载轨迹", ex, true, ErrorLevel.High));
            }
        }

        /// <summary>
        /// 刷新历史轨迹
        /// </summary>
        private void RefreshHis()
        {
            try
            {
                this.plHis.SuspendLayout();
                this.plHis.Controls.Clear();
                if (this._HisTrackParams != null && _HisTrackParams.Hiss.Count > 0)
                {
                    // Unlike addresses and routes, history entries have no limit of 100; every
                    // entry gets a control.
                    for (int i = 0; i < _HisTrackParams.Hiss.Count; i++)
                    {
                        ucHis ucHisItem = new ucHis();
						ucHisItem.EventHisEdit += new EventHisEditHandler(ucHisItem_EventHisEdit);
						ucHisItem.EventEditStart += new EventEditStartHandler(ucItem_EventEditStart);
                        ucHisItem.Name = i.ToString();
                        // Each control gets its own entry and the shared Hiss list; its Name is
                        // its index, as with addresses.
                        ucHisItem.HisItem = _HisTrackParams.Hiss[i];
                        ucHisItem.hiss = _HisTrackParams.Hiss;
                        ucHisItem.Dock = System.Windows.Forms.DockStyle.Top;
                        this.plHis.Controls.Add(ucHisItem);
                        ucHisItem.BringToFront();
                        ucHisItem.Visible = true;
                    }
                }
                this.plHis.ResumeLayout();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->RefreshHis()", "我的收藏", "刷新轨迹", ex, true, ErrorLevel.High));
            }

        }

        /// <summary>
        /// 上载历史轨迹
        /// </summary>
        private void UpLoadHisTrack()
        {
            // Requires a logged-in, bound user before uploading.
            if (!CheckUser()) return;
            try
            {
                // Unlike the address upload, an empty list is not reloaded from the file before
                // the check.
                if (_HisTrackParams != null && _HisTrackParams.Hiss.Count > 0)
                {
                    string url = "";
                    url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=upload-history-tracks&key=" + Common.Key + "";
                    // The same user id, device id, Common.sn and encoding are sent as for the
                    // other lists.
                    string postRoute =_HisTrackParams.ToXML(Common.UserId.ToString(), Common.linkDeviceId, Common.sn, _CodeName);
                    bool result = GarsaVex.NetWork.DeviceInfo.UpLoadInfo(url, postRoute);
                    if (result) OBDAREXMessageBox.Shows(true, false, false, "上传轨迹成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else OBDAREXMessageBox.Shows(true, false, false, "上传轨迹失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    RefreshWeb();
                }
                else
                {                  
                    OBDAREXMessageBox.Shows(true, false, false, "轨迹数据为空.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->UpLoadHisTrack()", "我的收藏", "上传轨迹", ex, true, ErrorLevel.High));
            }
        }
        /// <summary>
        /// 下载历史
        /// </summary>
        private void DownLoadHisTrack()
        {
            if (!CheckUser()) return;
            try
            {
                // Same request body as the address download, sent with the download-history-tracks
                // action.
                string url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=download-history-tracks&key=" + Common.Key;
                //发送
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + this._CodeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + Common.UserId.ToString() + "</uid>");
                sb.Append("<deviceid>" + Common.linkDeviceId + "</deviceid>");
                sb.Append("<devicemark>" + Common.sn + "</devicemark>");
                sb.Append("</root>");
                string result = GarsaVex.NetWork.DeviceInfo.DownLoadInfo(url, sb.ToString());
                // An empty reply counts as failure and leaves the current list in place.
                if (result != "")
                {
                    string stemp = "";
                    HisTrackParams newHisTrackParams = new HisTrackParams();
                    // Parsing goes into a new object, and stemp receives a message that is shown
                    // to the user when parsing fails.
                    if (newHisTrackParams.AnalyticXML(result, out stemp))
                    {
                        // Only a successful parse replaces the list, then the file is rewritten
                        // and the panel rebuilt.
                        this._HisTrackParams = newHisTrackParams;
                        _HisTrackParams.WriteFile(Common.HistoryRouteFilePath);
                        RefreshHis();
                        OBDAREXMessageBox.Shows(true, false, false, "下载【轨迹】成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else OBDAREXMessageBox.Shows(true, false, false, "下载【轨迹】失败.\r\n" + stemp, "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else OBDAREXMessageBox.Shows(true, false, false, "下载【轨迹】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                OBDAREXMessageBox.Shows(true, false, false, "下载【轨迹】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->DownLoadHisTrack()", "我的收藏", "下载【轨迹】", ex, true, ErrorLevel.High));
            }

        }

        /// <summary>
        /// Same edit and delete handling as ucAddressItem_EventAddEdit, for history items and the
        /// history file.
        /// </summary>
        private void ucHisItem_EventHisEdit(string name, opType opType, HisTrackParams.HisTrackInfo item)
        {
            if (opType == opType.edit)
            {
                // The index comes from the control's Name, which the rename loop keeps equal to
                // the list index.
                _HisTrackParams.Hiss[int.Parse(name)] = item;
                _HisTrackParams.WriteFile(Common.HistoryRouteFilePath);
            }
            else
            {
                // Delete removes the control by key, removes the entry and saves the file before
                // renaming later controls.
                plHis.Controls.RemoveByKey(name);
                _HisTrackParams.Hiss.RemoveAt(int.Parse(name));
                _HisTrackParams.WriteFile(Common.HistoryRouteFilePath);
                int mIndex = int.Parse(name);
                // Renames ucHis controls after the deleted index down by one, as in the address
                // handler.
                for (int j = mIndex + 1; j <= _HisTrackParams.Hiss.Count; j++)
                {
                    foreach (object oItem in plHis.Controls)
                    {
                        if (oItem.GetType().Name == "ucHis")
                        {
                            if (int.Parse(((ucHis)oItem).Name) == j)
                            {
                                ((ucHis)oItem).Name = (j - 1).ToString();
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpHis_Click(object sender, EventArgs e)
        {
            UpLoadHisTrack();
        }
        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDownHis_Click(object sender, EventArgs e)
        {
            DownLoadHisTrack();
        }

        /// <summary>
        /// 清空全部
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelAllHis_Click(object sender, EventArgs e)
        {
            if (!CheckUser()) return;
            // After the user check, clear-all waits for a Yes answer before touching the panel,
            // list and file.
            if (OBDAREXMessageBox.Shows(true, false, false, "确定是否删除所有轨迹?", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                plHis.Controls.Clear();
                _HisTrackParams.Hiss.Clear();
                _HisTrackParams.WriteFile(Common.HistoryRouteFilePath);
            }
        }

    #endregion


    #region 路线

        /// <summary>
        /// Same gray-when-disabled swap for the route clear-all button.
        /// </summary>
        private void btnDelAllRute_EnabledChanged(object sender, EventArgs e)
        {
            if (!btnDelAllRute.Enabled)
            {
                btnDelAllRute.Image = SetImage(global::Fenrizo.Navione.store.Properties.Resources.delAllRute);
            }
            else
            {
                btnDelAllRute.Image = global::Fenrizo.Navione.store.Properties.Resources.delAllRute;
            }
        }
        /// <summary>
        /// 路线加载
        /// </summary>
        private void LoadRute()
        {
            // This loader has no try block, so an exception from reading the route file reaches
            // the constructor.
            _RPParams.readFile(Common.RPParamsFile);
            if (_RPParams == null || _RPParams.plans == null || _RPParams.plans.Count<1) btnDelAllRute.Enabled = false;
            RefreshRute();
        }

        /// <summary>
        /// 路线刷新
        /// </summary>
        private void RefreshRute()
        {
            try
            {
                this.plRute.SuspendLayout();
                this.plRute.Controls.Clear();
                if (_RPParams != null && _RPParams.plans.Count > 0)
                {
                    // As with addresses, at most 100 route plans get a control; the rest stay in
                    // plans.
                    for (int i = 0; i < (_RPParams.plans.Count > 100 ? 100 : _RPParams.plans.Count); i++)
                    {
                        ucRute ucRuteItem = new ucRute();
                        // Route edits and deletes come back through ucRuteItem_EventRRPEdit.
                        ucRuteItem.EventRRPEdit += new EventRPPEditHandler(ucRuteItem_EventRRPEdit);
						ucRuteItem.EventEditStart += new EventEditStartHandler(ucItem_EventEditStart);
                        ucRuteItem.Name = i.ToString();
                        ucRuteItem.RRPItem = _RPParams.plans[i];
                        // Each control holds its own plan and the shared plans list, with its
                        // index as Name.
                        ucRuteItem.rutes = _RPParams.plans;
                        ucRuteItem.Dock = System.Windows.Forms.DockStyle.Top;

                        this.plRute.Controls.Add(ucRuteItem);
                        ucRuteItem.BringToFront();
                        ucRuteItem.Visible = true;
                    }

                }
                this.plRute.ResumeLayout();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->RefreshRute()", "我的收藏", "刷新路径", ex, true, ErrorLevel.High));
            }

        }

        /// <summary>
        /// 上载路线
        /// </summary>
        private void upLoadRute()
        {
            // Requires a logged-in, bound user before uploading routes.
            if (!CheckUser()) return;
            try
            {
                if (_RPParams != null && _RPParams.plans.Count > 0)
                {
                    string url = "";
                    url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=upload-rutes&key=" + Common.Key + "";
                    string postRoute = _RPParams.ToXML(Common.UserId.ToString(), Common.linkDeviceId, Common.sn, _CodeName);
                    bool result = GarsaVex.NetWork.DeviceInfo.UpLoadInfo(url, postRoute);
                    if (result) OBDAREXMessageBox.Shows(true, false, false, "上传路线成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else OBDAREXMessageBox.Shows(true, false, false, "上传路线失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
               
                    RefreshWeb();
                }
                else
                {
                    OBDAREXMessageBox.Shows(true, false, false, "路线数据为空.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->UpLoadHisTrack()", "我的收藏", "上传路线", ex, true, ErrorLevel.High));
            }
        }
        /// <summary>
        /// 下载路线
        /// </summary>
        private void DownLoadRute()
        {
            if (!CheckUser()) return;
            try
            {
                // Same request body as the other downloads, sent with the download-rutes action.
                string url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=download-rutes&key=" + Common.Key;
                //发送
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + this._CodeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + Common.UserId.ToString() + "</uid>");
                sb.Append("<deviceid>" + Common.linkDeviceId + "</deviceid>");
                sb.Append("<devicemark>" + Common.sn + "</devicemark>");
                sb.Append("</root>");
                string result = GarsaVex.NetWork.DeviceInfo.DownLoadInfo(url, sb.ToString());
                if (result != "")
                {
                    string stemp = "";
                    this._RPParams = new RPParams();
                    if (_RPParams.AnalyticXML(result, out stemp))
                    {
                        // After a successful parse the route file is rewritten and the panel
                        // rebuilt from the new data.
                        this._RPParams.WriteFile(Common.RPParamsFile);
                        RefreshRute();
                        OBDAREXMessageBox.Shows(true, false, false, "下载【路线规划】成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else OBDAREXMessageBox.Shows(true, false, false, "下载【路线规划】失败.\r\n" + stemp, "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else OBDAREXMessageBox.Shows(true, false, false, "下载【路线规划】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                OBDAREXMessageBox.Shows(true, false, false, "下载【路线规划】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->DownLoadRute()", "我的收藏", "下载【路线规划】", ex, true, ErrorLevel.High));
            }
        }

        /// <summary>
        /// 路线编辑
        /// </summary>
        /// <param name="name"></param>
        /// <param name="opType"></param>
        /// <param name="item"></param>
        private void ucRuteItem_EventRRPEdit(string name, opType opType, RPParams.planInfo item)
        {
            // Same edit and delete handling as the address handler, for route plans and
            // Common.RPParamsFile.
            if (opType == opType.edit)
            {
                _RPParams.plans[int.Parse(name)] = item;
                _RPParams.WriteFile(Common.RPParamsFile);
            }
            else
            {
                plRute.Controls.RemoveByKey(name);
                _RPParams.plans.RemoveAt(int.Parse(name));
                _RPParams.WriteFile(Common.RPParamsFile);
                int mIndex = int.Parse(name);
                // Renames ucRute controls after the deleted index down by one so names keep
                // matching plan indexes.
                for (int j = mIndex + 1; j <= _RPParams.plans.Count; j++)
                {
                    foreach (object oItem in plRute.Controls)
                    {
                        if (oItem.GetType().Name == "ucRute")
                        {
                            if (int.Parse(((ucRute)oItem).Name) == j)
                            {
                                ((ucRute)oItem).Name = (j - 1).ToString();
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// 单个删除路线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelRute_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 清空所有路线
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDelAllRute_Click(object sender, EventArgs e)
        {
            // Clearing routes needs the user check and a Yes answer, then empties panel, list and
            // file together.
            if (!CheckUser()) return;
            if (GarsaVex.Control.OBDAREXMessageBox.Show("确定是否删除所有路线?", "删除确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                plRute.Controls.Clear();
                _RPParams.plans.Clear();
                _RPParams.WriteFile(Common.RPParamsFile);
            }
        }

        private void btnUpRute_Click(object sender, EventArgs e)
        {
            upLoadRute();
        }

        private void btnDownRute_Click(object sender, EventArgs e)
        {
            DownLoadRute();
        }
    #endregion

    #region 电子眼

        /// <summary>
        /// Same gray-when-disabled swap for the camera clear-all button.
        /// </summary>
        private void btnDelAllEye_EnabledChanged(object sender, EventArgs e)
        {
            if (!btnDelAllEye.Enabled)
            {
                btnDelAllEye.Image = SetImage(global::Fenrizo.Navione.store.Properties.Resources.delAlleye);
            }
            else
            {
                btnDelAllEye.Image = global::Fenrizo.Navione.store.Properties.Resources.delAlleye;
            }
        }
        private void LoadCustomCamera()
        {
            // Like LoadRute this has no try block, so a read error reaches the constructor.
            _CustomCamera.readFile(Common.CustomCameraFile);
            if (_CustomCamera == null || _CustomCamera.Items == null || _CustomCamera.Items.Count < 1) btnDelAllEye.Enabled = false;
            RefreshCustomCamera();
        }

        /// <summary>
        /// 电子眼刷新
        /// </summary>
        private void RefreshCustomCamera()
        {
            try
            {
                this.plEye.SuspendLayout();
                this.plEye.Controls.Clear();
                if (_CustomCamera != null && _CustomCamera.Items.Count > 0)
                {
                    // Every camera entry gets a control; there is no limit of 100 here.
                    for (int i = 0; i < _CustomCamera.Items.Count; i++)
                    {
                        ucEye ucEyeItem = new ucEye();
                        // Camera edits and deletes come back through ucEyeItem_CameraEdit.
                        ucEyeItem.CameraEdit += new EventCameraEditHandler(ucEyeItem_CameraEdit);
						ucEyeItem.EventEditStart += new EventEditStartHandler(ucItem_EventEditStart);
                        ucEyeItem.Name = i.ToString();
                        ucEyeItem.CameraItem = _CustomCamera.Items[i];
                        ucEyeItem.Cameras = _CustomCamera.Items;
                        ucEyeItem.Dock = System.Windows.Forms.DockStyle.Top;
                        this.plEye.Controls.Add(ucEyeItem);
                        ucEyeItem.BringToFront();
                        ucEyeItem.Visible = true;
                    }
                }
                this.plEye.ResumeLayout();
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->RefreshCustomCamera()", "我的收藏", "刷新电子眼", ex, true, ErrorLevel.High));
            }

        }
        /// <summary>
        /// 上载自定义电子眼
        /// </summary>
        private void upLoadCustomCamera()
        {
            // Requires a logged-in, bound user before uploading cameras.
            if (!CheckUser()) return;
            try
            {
                if (_CustomCamera != null && _CustomCamera.Items.Count > 0)
                {
                    string url = "";
                    url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=upload-custom-cameras&key=" + Common.Key + "";
                    string postRoute = _CustomCamera.ToXML(Common.UserId.ToString(), Common.linkDeviceId, Common.sn, _CodeName);
                    bool result = GarsaVex.NetWork.DeviceInfo.UpLoadInfo(url, postRoute);
                    if (result) OBDAREXMessageBox.Shows(true, false, false, "上传【自定义电子眼】成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    else OBDAREXMessageBox.Shows(true, false, false, "上传【自定义电子眼】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                   
                    RefreshWeb();
                }
                else
                {
                    OBDAREXMessageBox.Shows(true, false, false, "【自定义电子眼】数据为空.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->upLoadCustomCamera()", "我的收藏", "上传【自定义电子眼】", ex, true, ErrorLevel.High));
            }
        }

        /// <summary>
        /// 下载自定义电子眼
        /// </summary>
        private void DownLoadCustomCamera()
        {
            if (!CheckUser()) return;
            try
            {
                // Same request body as the other downloads, sent with the download-custom-cameras
                // action.
                string url = Common.UrlApiHead + "mod=cldpnd&ctrl=api&ac=download-custom-cameras&key=" + Common.Key;
                //发送
                StringBuilder sb = new StringBuilder();
                sb.Append("<?xml version='1.0' encoding='" + this._CodeName + "' ?>");
                sb.Append("<root>");
                sb.Append("<uid>" + Common.UserId.ToString() + "</uid>");
                sb.Append("<deviceid>" + Common.linkDeviceId + "</deviceid>");
                sb.Append("<devicemark>" + Common.sn + "</devicemark>");
                sb.Append("</root>");
                string result = GarsaVex.NetWork.DeviceInfo.DownLoadInfo(url, sb.ToString());
                if (result != "")
                {
                    string stemp = "";
                    this._CustomCamera = new CustomCamera();
                    if (_CustomCamera.AnalyticXML(result, out stemp))
                    {
                        this._CustomCamera.WriteFile(Common.CustomCameraFile);
                        RefreshCustomCamera();
                        OBDAREXMessageBox.Shows(true, false, false, "下载【自定义电子眼】成功.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else OBDAREXMessageBox.Shows(true, false, false, "下载【自定义电子眼】失败.\r\n" + stemp, "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else OBDAREXMessageBox.Shows(true, false, false, "下载【自定义电子眼】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                OBDAREXMessageBox.Shows(true, false, false, "下载【自定义电子眼】失败.", "星途提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Add->DownLoadCustomCamera()", "我的收藏", "下载【自定义电子眼】", ex, true, ErrorLevel.High));
            }
        }
        /// <summary>
        /// 电子眼事件
        /// </summary>
        /// <param name="name"></param>
        /// <param name="opType"></param>
        /// <param name="item"></param>
        private void ucEyeItem_CameraEdit(string name, opType opType, CustomCamera.CameraItem item)
        {
            // Same edit and delete handling as the address handler, for cameras and
            // Common.CustomCameraFile.
            if (opType == opType.edit)
            {
                _CustomCamera.Items[int.Parse(name)] = item;
                _CustomCamera.WriteFile(Common.CustomCameraFile);
            }
            else
            {
                plEye.Controls.RemoveByKey(name);
                _CustomCamera.Items.RemoveAt(int.Parse(name));
                _CustomCamera.WriteFile(Common.CustomCameraFile);
                int mIndex = int.Parse(name);
                for (int j = mIndex + 1; j <= _CustomCamera.Items.Count; j++)
                {
                    foreach (object oItem in plEye.Controls)
                    {
                        // Only ucEye controls are renamed after a delete, keeping Name equal to
                        // the list index.
                        if (oItem.GetType().Name == "ucEye")
                        {
                            if (int.Parse(((ucEye)oItem).Name) == j)
                            {
                                ((ucEye)oItem).Name = (j - 1).ToString();
                            }
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Clearing cameras needs the user check and a Yes answer, then empties panel, list and
        /// file together.
        /// </summary>
        private void btnDelAllEye_Click(object sender, EventArgs e)
        {
            if (!CheckUser()) return;
            if (GarsaVex.Control.OBDAREXMessageBox.Show("确定是否删除所有电子眼?", "删除确定", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                plEye.Controls.Clear();
                _CustomCamera.Items.Clear();
                _CustomCamera.WriteFile(Common.CustomCameraFile);
            }
        }

        private void btnUpEye_Click(object sender, EventArgs e)
        {
            upLoadCustomCamera();
        }

        private void btnDownEye_Click(object sender, EventArgs e)
        {
            DownLoadCustomCamera();
        }
    #endregion

        /// <summary>
        ///  将彩色图转为灰度图
        /// </summary>
        /// <param name="value">要转换灰度的位图实例</param>
        /// <returns>灰度后的位图</returns>
        private Bitmap SetImage(Bitmap value)
        {
            // Builds a new bitmap of the same size and fills it pixel by pixel; the source bitmap
            // is only read.
            int heigth = value.Height;
            int width = value.Width;
            Bitmap newbm = new Bitmap(width, heigth);
            Bitmap oldbm = value;
            // GetPixel and SetPixel are called once per pixel, so the cost grows with width times
            // height.
            for (int y = 0; y < heigth; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color pixel = oldbm.GetPixel(x, y);
                    int a, r, g, b;
                    int gray = 0;
                    // Alpha is copied unchanged, so transparent parts of the button image stay
                    // transparent.
                    a = pixel.A;
                    r = pixel.R;
                    g = pixel.G;
                    b = pixel.B;
                    // model is fixed at 2, so only the weighted branch runs; cases 0 and 1 are
                    // never reached.
                    int model = 2;
                    switch (model)
                    {
                        case 0:    // 求三分量的平均值
                            gray = (int)((r + g + b) / 3);
                            break;
                        case 1:    // 求出三分量的最大值
                            gray = r > g ? r : g;
                            gray = gray > b ? gray : b;
                            break;
                        case 2:    // 浮点加权平均值算法
                            // Each weighted part is truncated to int before adding. For white
                            // (255, 255, 255): 178 + 51 + 25 = 254. For pure red (255, 0, 0): 178.
                            gray = (int)(0.7 * r) + (int)(0.2 * g) + (int)(0.1 * b);
                            break;
                    }
                    // Equal red, green and blue make the pixel a shade of gray with the computed
                    // brightness.
                    newbm.SetPixel(x, y, Color.FromArgb(a, gray, gray, gray));
                }
            }
            // The caller stores the returned bitmap as the button's Image.
            return newbm;
        }

    }





}
