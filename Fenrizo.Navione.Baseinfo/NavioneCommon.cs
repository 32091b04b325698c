/*
 * Helpers that show the settings and about dialogs, and measure a string's length in GB2312 bytes.
 */
using System.Text;
using System.Windows.Forms;
using GarsaVex.Control;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 公共窗口及字符串方法
    /// </summary>
    public static class NavioneCommon
    {
        /// <summary>
        /// 设置窗口
        /// </summary>
        public static void ShowSet(string userid, Form owner, FormStartPosition position)
        {
            // Shown modally over owner and disposed once it closes.
            using (frmSet set = new frmSet(userid, position))
                set.ShowDialog(owner);
        }

        /// <summary>
        /// 关于
        /// </summary>
        public static void ShowAbout(Form owner, FormStartPosition position)
        {
            // Name and version come from the application's assembly attributes.
            OBDAREXMessageBox.Show(Application.ProductName + "\r\n版本：" + Application.ProductVersion, "关于", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// 字符串长度：汉字计两个字符
        /// </summary>
        public static int GetStrLength(string str)
        {
            // ASCII characters count 1 and Chinese characters 2, so "ab中" gives 4; null counts as
            // 0.
            return Encoding.GetEncoding("GB2312").GetByteCount(str ?? "");
        }
    }
}
