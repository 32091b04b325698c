/*
 * Form that lists the user's registered devices for backup and restore. On Load, GetDevice queries
 * the server and builds two stacks of ucDeviceList controls: manual backup in panel2, with names
 * "local"+id, and upgrade backup in panel3, with names "update"+id. GetBackinfo then reads the
 * local navi.obdarex record file and attaches each matching backup record to those controls, so it
 * must run after GetDevice. InNavione is called from the shell when a device is linked or unlinked
 * and flags the controls by those names. The two header labels switch which panel is visible.
 */
using Fenrizo.Navione.Add;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Fenrizo.Navione.ResourceFile;
using GarsaVex.Control;
using GarsaVex.NetWork;
using Fenrizo.Navione.Back;
using Fenrizo.Navione.Baseinfo;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.Navione;
using GarsaVex.OBDAREX;

namespace Fenrizo.Navione.Back
{
    public partial class frmBack : Form
    {
        /// <summary>
        /// Backup record file in the program's startup folder, read by GetBackinfo on every load.
        /// </summary>
        string _denfilepath = Application.StartupPath + "\\navi.obdarex";
        /// <summary>
        /// Read once when the form is constructed, from the "filedown" key in the Config section of
        /// system.ini in the startup folder.
        /// </summary>
        string _backPath = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
        /// <summary>
        /// Replaced by GetBackinfo's read result, which may be null if the file could not be read.
        /// </summary>
        MyNaviInfo _naviInfo = new MyNaviInfo();
        public frmBack()
        {
            InitializeComponent();

            // Forces the vertical scrollbar of the manual backup panel to show even before the
            // list overflows.
            panel2.VerticalScroll.Visible = true;
        }
        void GetDevice()
        {
            try
            {
                DeviceInfo device = new DeviceInfo();
                List<DeviceInfo> devices;
                String url = "";
                // Chosen by server type: "kldjy" uses gb2312 and a pcinfo.php URL, while any other
                // server uses utf-8 and the key-based URL. For example, with UrlHead "H" and key
                // "K" the second form gives "H?mod=pc_api&ac=deviceinfo&key=K".
                String codeType = "utf-8";
                if (Common.Server == "kldjy")
                {
                    codeType = "gb2312";
                    url = Common.UrlApiHead + "pcinfo.php?mod=deviceinfo&obdarex_pc=1";
                }
                else
                {
                    codeType = "utf-8";
                    url = Common.UrlApiHead + "ac=deviceinfo&key=" + Common.Key;

                }
                // Set on the static field before the request so that the GetDevice call sees the
                // chosen encoding name.
                DeviceInfo.codeName = codeType;
                ResultInfo ret = device.GetDevice(url, Common.UserId, out devices);
                List<backDeviceInfo> listDevice;
                backDeviceInfo backDevice;
                if (ret.Result > 0 && devices != null && devices.Count > 0)
                {
                    listDevice = new List<backDeviceInfo>();
                    foreach (DeviceInfo item in devices)
                    {
                        // Ids are compared as strings. For the linked device, a missing Path is
                        // created and an empty Programpath is filled from Common, so the control
                        // has a program path to show.
                        if (item.id.ToString() == Common.linkDeviceId)
                        {
                            item.Link = true;
                            if(item.Path==null)item.Path=new DevicePath();
                            if (item.Path.Programpath == "") item.Path.Programpath = Common.Programpath;
                        }
                        backDevice = new backDeviceInfo();
                        backDevice.device = item;

                        listDevice.Add(backDevice);
                    }
                    Common.Devices = listDevice;
                    lblMsg.Visible = false;
                }
                else
                {
                    // When the request fails or returns no devices, the "未登记设备" label is shown and
                    // Devices is emptied, so the loop below adds no controls.
                    lblMsg.Visible = true;
                    Common.Devices = new List<backDeviceInfo>();
                }
                // Clearing first keeps a repeated call from stacking duplicate controls under the
                // same names.
                panel2.Controls.Clear();
                panel3.Controls.Clear();
                ucDeviceList deviceList;
                ucDeviceList upDeviceList;
                foreach (backDeviceInfo item in Common.Devices)
                {
                    deviceList = new ucDeviceList();
                    deviceList.Name = "local" + item.device.id.ToString();
                    deviceList.BackType = embackType.手动;
                    deviceList.Dock = DockStyle.Top;
                    deviceList.Device = item;
                    panel2.Controls.Add(deviceList);
                    // With DockStyle.Top, WinForms docks controls in reverse z-order. Bringing
                    // each new control to the front therefore places it below the earlier ones, so
                    // the stack reads top to bottom in Devices order.
                    deviceList.BringToFront();
                    deviceList.Visible = true;

                    upDeviceList = new ucDeviceList();
                    upDeviceList.BackType = embackType.升级;
                    // The "update" and "local" name prefixes are what InNavione later searches
                    // for, so they must stay in step with it.
                    upDeviceList.Name = "update" + item.device.id.ToString();
                    upDeviceList.Device = item;
                    upDeviceList.Dock = DockStyle.Top;
                    panel3.Controls.Add(upDeviceList);
                    upDeviceList.BringToFront();
                    upDeviceList.Visible = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the form stays open with whatever
                // controls were built before the failure.
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Back->GetDevice()", "备份还原", "获取设备信息", ex, true, ErrorLevel.error));
            }

        }
        void GetBackinfo()
        {
            try
            {
                // If the file cannot be read and null comes back, the method returns and no
                // control receives a backup record.
                _naviInfo = MyNaviInfo._ReadNaviFile(_denfilepath);
                if (_naviInfo == null) return;
                Control item;
                ucDeviceList ucDevice;
                MyNaviInfo.tagNAVI_Info backinfo;
                foreach (Object obj in panel2.Controls)
                {
                    item = (Control)obj;
                    if (item.GetType().Name == "ucDeviceList")
                    {
                        ucDevice = (ucDeviceList)item;
                        foreach (MyNaviInfo.tagNAVI_Info back in _naviInfo.NaviInfo)
                        {
                            backinfo = back;
                            // A record matches when its strID equals the device id, or when SN,
                            // ASN and version all match. Every record is checked, so when several
                            // match, the last one in the file is the one left on the control.
                            if (ucDevice.Device.device.id == backinfo.strID || (ucDevice.Device.device.SN == backinfo.strNaviInfo && ucDevice.Device.device.ASN == backinfo.strCode && ucDevice.Device.device.version == backinfo.strVersion))
                            {
                                ucDevice.back = backinfo;
                            }
                        }
                    }
                }
                foreach (Object obj in panel3.Controls)
                {
                    item = (Control)obj;
                    if (item.GetType().Name == "ucDeviceList")
                    {
                        ucDevice = (ucDeviceList)item;
                        foreach (MyNaviInfo.tagNAVI_Info back in _naviInfo.NaviInfo)
                        {
                            backinfo = back;
                            // Same matching rule as the manual panel, applied to the upgrade
                            // controls so that both views show the same record.
                            if (ucDevice.Device.device.id == backinfo.strID || (ucDevice.Device.device.SN == backinfo.strNaviInfo && ucDevice.Device.device.ASN == backinfo.strCode && ucDevice.Device.device.version == backinfo.strVersion))
                            {
                                ucDevice.back = backinfo;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Back->GetBackinfo()", "备份还原", "获取备份信息", ex, true, ErrorLevel.error));
            }
        }
        /// <summary>
        /// Stores the id in Common first so that later requests and clicks see the new link.
        /// </summary>
        public void InNavione(string deviceid)
        {
            try
            {
                Common.linkDeviceId = deviceid;
                string localName = "local" + deviceid;
                Control item;
                foreach (Object obj in panel2.Controls)
                {
                    item = (Control)obj;
                    // A null or empty id clears the link flag on every device control. A non-empty
                    // id changes only the control named "local"+id, which is marked linked and
                    // given Common.Programpath.
                    if (item.GetType().Name == "ucDeviceList" && (deviceid == null || deviceid == ""))
                        (item as ucDeviceList).link = false;
                    else if (item.Name == localName)
                    {
                        (item as ucDeviceList).link = true;
                        (item as ucDeviceList).Programpath = Common.Programpath;
                    }
                }
                string upName = "update" + deviceid;
                foreach (Object obj in panel3.Controls)
                {
                    item = (Control)obj;
                    // The upgrade panel follows the same rule using the "update" name prefix, but
                    // no program path is pushed to it.
                    if (item.GetType().Name == "ucDeviceList" && (deviceid == null || deviceid == ""))
                        (item as ucDeviceList).link = false;
                    else if (item.Name == upName)
                    {
                        (item as ucDeviceList).link = true;
                    }
                }
            }
            catch (Exception ex)
            {
                NavioneError.SaveLog(new ErrorArgs("Fenrizo.Navione.Back->InNavione()", "备份还原", "插卡或拔卡", ex, true, ErrorLevel.error));
            }
        }
        private void labControl1_Click(object sender, EventArgs e)
        {
            // Sends a usage statistic before switching to the manual backup view: the header image
            // and label images are swapped, and panel2 is shown while panel3 is hidden.
            pcNaviOne.Common.stat(Common.UserId, Common.linkDeviceId, "备份窗体", "手动备份");
            labControl2.Image = ResourceFile.ResourceFile.autoUpdateBackHui;
            labControl1.Image = ResourceFile.ResourceFile.Myback;
            labControl1.Left=picTop.Left+17;
            picTop.Image = ResourceFile.ResourceFile.备份TOP选中1;
            panel2.Visible = true;
            panel3.Visible = false;
        }

        private void labControl2_Click(object sender, EventArgs e)
        {
            pcNaviOne.Common.stat(Common.UserId, Common.linkDeviceId, "备份窗体", "手动备份");
            // Switches to the upgrade backup view by swapping the images and showing panel3 in
            // place of panel2.
            labControl2.Image = ResourceFile.ResourceFile.autoUpdateBack;
            labControl1.Image = ResourceFile.ResourceFile.MybackHui;
            picTop.Image = ResourceFile.ResourceFile.升级备份top选中;
            labControl1.Left = picTop.Left + 16;
            panel2.Visible = false;
            panel3.Visible = true;
        }

        private void frmBack_Load(object sender, EventArgs e)
        {
            // GetBackinfo walks the controls that GetDevice creates, so the order of these two
            // calls matters.
            GetDevice();
            GetBackinfo();
        }

        private void panel2_Scroll(object sender, ScrollEventArgs e)
        {

        }

        private void button1_Click(object sender, EventArgs e)
        {
            MyNaviInfo info = MyNaviInfo._ReadNaviFile(@"D:\Documents and Settings\Administrator\桌面\新建文件夹 (2)\navi.obdarex");
            MyNaviInfo.tagNAVI_Info naviInfo = info.NaviInfo[0];
            naviInfo.strBackTime = DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss");
            MyNaviInfo._WriteNaviFile(@"D:\Documents and Settings\Administrator\桌面\新建文件夹 (2)\navi.obdarex", naviInfo);
        }

        private void button2_Click(object sender, EventArgs e)
        {
            if (panel2.VerticalScroll.Value > 1)
                panel2.VerticalScroll.Value -= 1;
        }

        private void button3_Click(object sender, EventArgs e)
        {
            if (panel2.VerticalScroll.Value < panel2.VerticalScroll.Maximum - 1)
                panel2.VerticalScroll.Value += 1;
        }

    }
}
