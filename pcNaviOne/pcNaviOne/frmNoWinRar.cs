/*
 * An OK-confirmed notice that the extractor for upgrade packages is missing.
 */
namespace pcNaviOne
{
    /// <summary>
    /// 解压组件缺失的提示
    /// </summary>
    public class frmNoWinRar : frmShowMsgOk
    {
        public frmNoWinRar()
        {
            ShowMsg("星途提示", "导航助手缺少解压组件，无法安装升级包，请重新下载安装导航助手。");
        }
    }
}
