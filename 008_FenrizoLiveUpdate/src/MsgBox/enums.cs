namespace Fenrizo.LiveUpdate.MsgBox
{
    /// <summary>
    /// 对话框结果（frmMessages 由按钮 Tag 解析）
    /// </summary>
    public enum MsgResult
    {
        None,
        Left,
        Right
    }

    /// <summary>
    /// 按钮样式
    /// </summary>
    public enum MsgButtonsStyle
    {
        None,
        GreenButton
    }

    /// <summary>
    /// 对话框图标
    /// </summary>
    public enum MsgImage
    {
        Error,
        Exclamation,
        Information,
        OK
    }
}
