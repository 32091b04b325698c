/*
 * A clickable tile showing one connected device. The constructor looks up the device's model
 * information, stores it on the passed NavioneInfo, and chooses the label text and image from it.
 * When there is no model information or IsGALNOTEC is false, it falls back to DevType and a
 * default logo. Clicks on the picture or the label raise FormClick with the tile as sender.
 */
using System;
using System.Windows.Forms;
using Fenrizo.Base.Core;
using GarsaVex.NaviOneDetector;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.FileOperation.Util;

namespace AppNavi.UIControl
{
    public partial class DeviceControl : UserControl
    {
        public DeviceControl(NavioneInfo devItem)
        {
            InitializeComponent();
            NaviModelInfo modelInfo = JsonSeviceProxy.GetNaviModelInfo(devItem.Ver, devItem.SN, CoreManager.CurrUser.ukey);
            // The lookup result is stored on devItem even when it is null, replacing any earlier
            // value.
            devItem.NaviModelInfo = modelInfo;
            if (modelInfo != null && devItem.IsGALNOTEC)
            {
                this.lblName.Text = modelInfo.modelType;
                if (string.IsNullOrEmpty(modelInfo.image))
                    this.picImage.ImageLocation = ApiConfig.ImageUrl + "/images/cldpnd/pndlogo.png";
                else
                {
                    if (modelInfo.image.IndexOf("http://") == -1)
                        this.picImage.ImageLocation = ApiConfig.ImageUrl + "/images/cldpnd/" + modelInfo.image;
                    else
                        this.picImage.ImageLocation = modelInfo.image;
                }
            }
            else
            {
                this.lblName.Text = devItem.DevType;
                this.picImage.ImageLocation = ApiConfig.ImageUrl + "/images/cldpnd/pndlogo.png";
            }
            // Only the child controls are wired, so a click on the tile's own background outside
            // them raises nothing.
            this.picImage.MouseClick += new MouseEventHandler(control_MouseClick);
            this.lblName.MouseClick += new MouseEventHandler(control_MouseClick);
        }

        private void control_MouseClick(object sender, MouseEventArgs e)
        {
            // The tile itself is passed as sender, not the clicked child, so handlers can read the
            // tile's Tag.
            if (FormClick != null)
                this.FormClick(this, e);
        }

        public event EventHandler FormClick;
    }
}
