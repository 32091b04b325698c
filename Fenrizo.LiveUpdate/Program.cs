/*
 * Entry point of the updater. It installs handlers that log unhandled exceptions, then stops if
 * there is no network connection or another updater instance is running, and finally opens frmMain
 * with the application names from the command line. When the process lacks administrator rights,
 * it first tries to relaunch itself elevated with the same arguments, and shows the window itself
 * only if that relaunch fails.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using Fenrizo.LiveUpdate.MsgBox;

namespace Fenrizo.LiveUpdate
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            //UI线程未捕获异常处理事件（UI主线程）
            Application.ThreadException += new System.Threading.ThreadExceptionEventHandler(UIThreadException);
            //非UI线程未捕获异常处理事件(例如自己创建的一个子线程)
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // SetUnhandledExceptionMode must be called before any window is created, which is why
            // this setup comes before the first message box.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            if (!Network.GetNetworkState())
            {
                OBDAREXMessageBoxCustom.Shows("请连接网络后重试！", "提示", "知道了");
                Common.SaveLog("检查网络", "网络连接错误。");
                return;
            }
            if (Common.GetRunningInstance("NaviUpdate"))
            {
                OBDAREXMessageBoxCustom.Shows("自更新程序已经在运行！","提示","知道了");
                Common.SaveLog("自更新","自更新程序已经在运行。");
                return;
            }
            // With no arguments, a single default name is used, so frmMain's loop still runs
            // exactly once.
            if (args.Length == 0) args = new string[] { "pcNaviOne" };//为兼容历史
            if (Common.GetIsAdmin())
            {
                Application.Run(new frmMain(args));
            }
            else
            {
                //以管理员身份启动
                if (!Common.StartProcessByAdmin(Application.ExecutablePath,args))
                {
                    // Reached only when the elevated relaunch did not start; on success, this
                    // process simply returns and the elevated copy does the work.
                    Application.Run(new frmMain(args));
                }
            }
        }

        /// <summary>
        /// 其它线程异常弹出（非UI）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                string strError = e.ExceptionObject.ToString();
                // If the thrown object is not an Exception, this cast throws and the catch shows
                // the message box instead of logging.
                Exception ep = (Exception)e.ExceptionObject;
                strError += ep.Message + Environment.NewLine + ep.StackTrace;
                Common.SaveLog("非窗体线程异常",strError);
            }
            catch
            {
                OBDAREXMessageBoxCustom.Shows("不可恢复的非Windows窗体线程异常，应用程序将退出！", "提示", "知道了");
            }
        }

        /// <summary>
        /// UI异常弹出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="t"></param>
        private static void UIThreadException(object sender, System.Threading.ThreadExceptionEventArgs t)
        {
            try
            {
                // Only the message and stack trace are logged here, not the exception's full
                // ToString text.
                string strErr = t.Exception.Message + Environment.NewLine + t.Exception.StackTrace;
                Common.SaveLog("非窗体线程异常", strErr);
            }
            catch
            {
                OBDAREXMessageBoxCustom.Shows("不可恢复的非Windows窗体线程异常，应用程序将退出！", "提示", "知道了");
            }
        }
    }
}
