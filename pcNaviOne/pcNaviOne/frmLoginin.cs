/*
 * Gives frmLogin no border, a manual position and the Name frmLoginin, which frmRegister passes to
 * Common.ChangeForm.
 */
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 首页左边的登录面板：与登录窗口相同，嵌在首页中，登录后首页换成设备列表
    /// </summary>
    public class frmLoginin : frmLogin
    {
        public frmLoginin()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Name = "frmLoginin";
        }
    }
}
