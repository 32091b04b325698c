/*
 * Replaces MessageBox with the program's own two-button dialog. Every Show and Shows overload ends
 * in the six-argument Show, which fills in default button texts and maps the user's choice back to
 * a DialogResult. The owner and the display options are accepted but not used.
 */
using System.Windows.Forms;
using Fenrizo.LiveUpdate.MsgBox;

namespace GarsaVex.Control
{
    /// <summary>
    /// 消息框：以程序自己的对话框（frmMessages）显示 MessageBox 的按钮组合，返回 DialogResult
    /// </summary>
    public class OBDAREXMessageBoxOk
    {
        public static DialogResult Show(string text)
        {
            // The one-argument form uses the default caption, an OK button and no icon.
            return Show(text, "提示", MessageBoxButtons.OK, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, MessageBoxIcon.None);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon, null, null);
        }

        /// <summary>
        /// 对话框的所有者不影响对话框
        /// </summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon);
        }

        /// <summary>
        /// left、right为左右按钮的文字，为null时用按钮组合的文字
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, string left, string right)
        {
            // 左按钮的结果、右按钮（或关闭）的结果及按钮文字
            switch (buttons)
            {
                case MessageBoxButtons.OKCancel:
                    // Example: YesNo with left and right both null shows 是 and 否, and picking the
                    // left button returns Yes.
                    return Ask(text, caption, left ?? "确定", DialogResult.OK, right ?? "取消", DialogResult.Cancel);
                case MessageBoxButtons.YesNo:
                    return Ask(text, caption, left ?? "是", DialogResult.Yes, right ?? "否", DialogResult.No);
                case MessageBoxButtons.RetryCancel:
                    // 调用方（升级页的【重新安装】）以 OK 读左按钮
                    return Ask(text, caption, left ?? "重试", DialogResult.OK, right ?? "取消", DialogResult.Cancel);
                // Every other combination, such as YesNoCancel or AbortRetryIgnore, is shown with
                // one button and reports OK whatever the user does.
                default:
                    OBDAREXMessageBoxCustom.Shows(text, caption, left ?? "确定");
                    return DialogResult.OK;
            }
        }

        /// <summary>
        /// 显示选项（isTop、isCenter、delay）不影响对话框
        /// </summary>
        public static DialogResult Shows(bool isTop, bool isCenter, int delay, string text)
        {
            return Show(text);
        }

        public static DialogResult Shows(bool isTop, bool isCenter, int delay, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return Show(text, caption, buttons, icon);
        }

        private static DialogResult Ask(string text, string caption, string left, DialogResult leftResult, string right, DialogResult rightResult)
        {
            // Any result other than MsgResult.Left yields rightResult, so only a left click
            // returns leftResult.
            return OBDAREXMessageBoxCustom.Shows(text, caption, left, right, null) == MsgResult.Left ? leftResult : rightResult;
        }
    }
}
