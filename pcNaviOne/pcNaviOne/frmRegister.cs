/*
 * A borderless form showing the site's register page in a browser without scroll bars, with a
 * bottom link back to frmLoginin.
 */
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 首页左边的注册面板：显示网站的注册页，可回到登录
    /// </summary>
    public class frmRegister : Form
    {
        public frmRegister()
        {
            FormBorderStyle = FormBorderStyle.None;
            WebBrowser web = new WebBrowser();
            web.Dock = DockStyle.Fill;
            web.ScrollBarsEnabled = false;
            LinkLabel llLogin = new LinkLabel();
            llLogin.Text = "已有帐号，登录";
            llLogin.Dock = DockStyle.Bottom;
            llLogin.LinkClicked += (s, e) => Common.ChangeForm("frmLoginin");
            // The browser is added before the link because WinForms docks the last-added control
            // first, so the link takes the bottom and the browser fills the rest.
            Controls.Add(web);
            Controls.Add(llLogin);
            Load += (s, e) => web.Navigate(Common.urlhead + "member.php?mod=register");
        }
    }
}
