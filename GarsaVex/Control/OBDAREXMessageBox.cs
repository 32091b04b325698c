/*
 * Keeps the Shows overloads that take a bool delay. All three display flags are ignored and each
 * overload forwards to the inherited Show, so a call without a caption gets the default caption
 * and an OK button.
 */
using System.Windows.Forms;

namespace GarsaVex.Control
{
    /// <summary>
    /// 消息框，与 OBDAREXMessageBoxOk 相同，第三个显示选项为 bool
    /// </summary>
    public class OBDAREXMessageBox : OBDAREXMessageBoxOk
    {
        public static DialogResult Shows(bool isTop, bool isCenter, bool isDelay, string text)
        {
            return Show(text);
        }

        public static DialogResult Shows(bool isTop, bool isCenter, bool isDelay, string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons);
        }

        public static DialogResult Shows(bool isTop, bool isCenter, bool isDelay, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon);
        }
    }
}
