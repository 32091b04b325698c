using System.Drawing;

namespace GarsaVex.Control
{
    /// <summary>
    /// 加载进度控件
    /// </summary>
    public class LoadingProgress : System.Windows.Forms.Control
    {
        public Color BaseColor { get; set; }
    }
}
