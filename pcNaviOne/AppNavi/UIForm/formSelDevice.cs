/*
 * A borderless form for choosing one of several connected devices. On Load, Refresh removes old
 * tiles and lays out one DeviceControl per entry in CoreManager.LinkNaviones, spaced evenly across
 * pnlDevices. Clicking a tile hands its NavioneInfo to DeviceShift and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AppNavi.UIControl;
using GarsaVex.NaviOneDetector;
using Fenrizo.Base.Core;
using Fenrizo.Base.FileOperation.Util;

namespace AppNavi.UIForm
{
    /// <summary>
    /// 多设备时，进行一个设备连接选择
    /// </summary>
    public partial class formSelDevice : Form
    {
        NavioneInfo CurrNavione = null;
        bool bolHasLoaded = false;
        public formSelDevice()
        {
            InitializeComponent();
        }

        /// <summary>
        /// This overrides Control.Refresh, so any Refresh call rebuilds the tiles as well as
        /// repainting.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            FileLog.ReqLog("frmDevice.cs","Refresh");
            int i = 0;
            int dcspace = 5;
            ClearDevice();
            foreach (System.Collections.DictionaryEntry item in CoreManager.LinkNaviones)
            {
                NavioneInfo devItem = (NavioneInfo)item.Value;
                DeviceControl dc = new DeviceControl(devItem);
                dc.FormClick += new EventHandler(dc_FormClick);
                dc.Tag = devItem;

                if (i == 0)
                {
                    // The gap is computed once from the first tile's width, giving equal gaps
                    // around all tiles. For a panel 888 wide with two tiles 211 wide, the gap is
                    // (888-422)/3=155, so tiles sit at x=155 and x=521. When the tiles' total
                    // width exceeds the panel, the gap is negative and the tiles overlap.
                    dcspace = (this.pnlDevices.Width - CoreManager.LinkNaviones.Count * dc.Width) / (CoreManager.LinkNaviones.Count + 1);
                }
                int right = dc.Width * i + (i + 1) * dcspace;
                // Tiles are centred vertically: (626-212)/2=207 at the designer sizes.
                dc.Location = new Point(right, (this.pnlDevices.Height - dc.Height) / 2);
                this.pnlDevices.Controls.Add(dc);
                i++;
            }
            // When LinkNavione is null, CurrNavione keeps its previous value.
            if (CoreManager.LinkNavione != null)
                CurrNavione = CoreManager.LinkNavione;
        }
        private void ClearDevice()
        {
            List<Control> controls = new List<Control>();
            // Matching is by type name, and removal happens in a second loop because the Controls
            // collection cannot change while it is being enumerated.
            foreach (Control item in this.pnlDevices.Controls)
            {
                if (item.GetType().Name == "DeviceControl")
                {
                    controls.Add(item);
                }
            }
            foreach (Control item in controls)
            {
                this.pnlDevices.Controls.Remove(item);
            }
        }

        private void dc_FormClick(object sender, EventArgs e)
        {
            if (sender == null) return;
            // Tag was set to the tile's NavioneInfo in Refresh.
            NavioneInfo devItem = (NavioneInfo)((DeviceControl)sender).Tag;
            CoreManager.Instance.DeviceShift(devItem);
            this.Close();
        }
        private void frmDevice_Load(object sender, EventArgs e)
        {
            bolHasLoaded = true;
            Refresh();
        }
    }
}
