namespace pcNaviOne
{
    /// <summary>
    /// 下载安装完成后的提示
    /// </summary>
    public class frmSetupNext : frmShowMsgOk
    {
    }
}
