using System.Windows.Forms;

namespace GarsaVex.Control
{
    /// <summary>
    /// 窗体基类
    /// </summary>
    public class NaviForm : Form
    {
    }
}
