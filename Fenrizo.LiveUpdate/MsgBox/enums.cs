namespace Fenrizo.LiveUpdate.MsgBox
{
    /// <summary>
    /// 对话框结果（frmMessages 由按钮 Tag 解析）
    /// </summary>
    public enum MsgResult
    {
        None,
        Left,
        Right,
        /// <summary>左按钮（是）</summary>
        Yes = Left,
        /// <summary>右按钮（取消、忽略）</summary>
        Cancel = Right
    }

    /// <summary>
    /// 按钮样式
    /// </summary>
    public enum MsgButtonsStyle
    {
        None,
        GreenButton,
        Yes = GreenButton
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
