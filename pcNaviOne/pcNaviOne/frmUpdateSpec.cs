/*
 * A dialog whose browser opens Common.updateUrl with the logged-in user's id and key, the software
 * version, the linked device's id (sent as both DeviceId and LinkDeviceId) and CMD=updatesub.
 */
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 设备的特别升级说明页
    /// </summary>
    public class frmUpdateSpec : Form
    {
        public frmUpdateSpec()
        {
            Text = "升级说明";
            ClientSize = new System.Drawing.Size(500, 360);
            StartPosition = FormStartPosition.CenterParent;
            WebBrowser web = new WebBrowser();
            web.Dock = DockStyle.Fill;
            Controls.Add(web);
            // The values are read once at construction; a missing user or device sends an empty
            // parameter.
            string uid = Common.loginuser != null ? Common.loginuser.id.ToString() : "";
            string key = Common.loginuser != null ? Common.loginuser.key : "";
            string device = Common.LinkDevice != null ? Common.LinkDevice.id.ToString() : "";
            Load += (s, e) => web.Navigate(Common.updateUrl + "UID=" + uid + "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + device + "&LinkDeviceId=" + device + "&CMD=updatesub&key=" + key);
        }
    }
}
