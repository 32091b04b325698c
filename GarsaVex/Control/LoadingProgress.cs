/*
 * A plain control that enables SupportsTransparentBackColor so its BackColor may be transparent,
 * and stores a BaseColor value.
 */
using System.Drawing;

namespace GarsaVex.Control
{
    /// <summary>
    /// 加载进度控件
    /// </summary>
    public class LoadingProgress : System.Windows.Forms.Control
    {
        public LoadingProgress()
        {
            SetStyle(System.Windows.Forms.ControlStyles.SupportsTransparentBackColor, true);
        }

        public Color BaseColor { get; set; }
    }
}
