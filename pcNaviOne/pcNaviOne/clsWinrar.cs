/*
 * Reports whether 7z.dll sits in the application's startup folder; only its presence is checked.
 */
using System.IO;
using System.Windows.Forms;

namespace pcNaviOne
{
    /// <summary>
    /// 安装用的解压组件是否存在
    /// </summary>
    public static class clsWinrar
    {
        public static bool Exists()
        {
            return File.Exists(Path.Combine(Application.StartupPath, "7z.dll"));
        }
    }
}
