/*
 * A TextBox with settable BorderColor and EmptyTextTip values; the shown code only stores them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GarsaVex.Control
{
    /// <summary>
    /// 文本框：边框颜色，为空时的提示文字
    /// </summary>
    public class OBDAREXTextBox : TextBox
    {
        public Color BorderColor { get; set; }

        public string EmptyTextTip { get; set; }
    }
}
