/*
 * Update window that runs the whole update on a background thread started from Load. For each name
 * in AppNames, it builds an AutoUpdate, sends that updater's progress events to the status label
 * and asks it which files need updating. It then handles the target program already running,
 * processes to kill, processes to warn about, the download and finally the launch of the entry
 * point. Label and picture changes from the worker go through controlText and controlVisible,
 * which marshal them onto the UI thread. Most early stops call Application.Exit and return, which
 * skips any remaining names; a failed download only prompts and moves on.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Fenrizo.LiveUpdate.ModelClass;
using System.IO;
using System.Diagnostics; 
using Fenrizo.LiveUpdate.MsgBox;


namespace Fenrizo.LiveUpdate
{
    /// <summary>
    /// 窗体:升级窗体
    /// </summary>
    public partial class frmMain : Form
    {

        #region Properties

        /// <summary>
        /// 系统包选择
        /// </summary>
        public string[] AppNames = null;
        /// <summary>
        /// 升级对象
        /// </summary>
        private AutoUpdate autoUpdate = null;
        #endregion
        #region Construct
        /// <summary>
        /// 构造函数
        /// </summary>
        public frmMain(string[] appName)
        {
            InitializeComponent();
            // Program always passes at least one name, since it substitutes a default when started
            // without arguments.
            AppNames = appName;
        }
        #endregion
        #region "Events
        /// <summary>
        /// 窗体装载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmMain_Load(object sender, EventArgs e)
        {
            Thread tdownload = new Thread(new ThreadStart(CheckAutoUpdate));
            // As a background thread, it does not keep the process alive once the application
            // exits.
            tdownload.IsBackground = true;
            tdownload.Start();
            BringToFront();
        }

        /// <summary>
        /// 检查自动升级
        /// </summary>
        private void CheckAutoUpdate()
        {
            foreach (string appName in AppNames)
            {
                stateRefresh("正在启动系统...");
                // The field is replaced on each pass, so it refers to the updater for the current
                // name.
                autoUpdate = new AutoUpdate(appName,this);
                autoUpdate.OnAutoUpdate += new AutoUpdate.OnAutoUpdateHandle(AutoUpdate_OnAutoUpdate);
                VersionUpdate versionUpdate = autoUpdate.CheckNeedUpdateFiles();
                //资料空
                if (versionUpdate == null)
                {
                    // A null result ends the whole run, including any names not yet processed.
                    Common.SaveLog("获取最新版本数据", "结果为空！");
                    Application.Exit();
                    return;
                }
                // An update is needed only when at least one file is listed; an empty list still
                // goes on to launch the program.
                bool isupdate = versionUpdate.VersionDetail.Count > 0;//是否更新
                if (Common.GetRunningInstance(versionUpdate.EntryPoint))//已经在运行
                {
                    if (isupdate)
                    {
                        // Left is the continue choice; any other result exits.
                        if (OBDAREXMessageBoxCustom.Shows("程序已经在运行，是否继续更新？", "提示", "继续升级", "退出", this) != MsgResult.Left)//退出
                        {
                            Application.Exit();
                            return;
                        }
                    }
                    else
                    {
                        OBDAREXMessageBoxCustom.Shows("程序已经运行，请查看是否最小化到任务栏！", "提示", "知道了", this);
                        Application.Exit();
                        return;
                    }
                }
                // Processes are killed only when files will actually be downloaded.
                if (isupdate && !string.IsNullOrEmpty(versionUpdate.KillApp))
                {
                    // Split keeps empty pieces, e.g. "a,,b" gives three entries, and the empty
                    // middle one is skipped below.
                    string[] appString = versionUpdate.KillApp.Split(',');
                    foreach (string app in appString)
                    {
                        if (string.IsNullOrEmpty(app)) continue;
                        bool kill = Common.KillApp(app);
                        Common.SaveLog("关闭进程", "关闭进程【" + app + "】");
                        // A single failed kill ends the run before any download starts.
                        if (!kill)
                        {
                            OBDAREXMessageBoxCustom.Shows("关闭进程【" + app + "】失败，请手动关闭后重试",
                                "提示", "知道了", this);
                            Application.Exit();
                            return;
                        }
                    }
                }
                // Unlike KillApp, these are only reported, and the check runs even when nothing
                // needs updating.
                if (!string.IsNullOrEmpty(versionUpdate.AffectApp))
                {
                    string affectApps = null;
                    string[] affectString = versionUpdate.AffectApp.Split(',');
                    foreach (string affect in affectString)
                    {
                        if (string.IsNullOrEmpty(affect)) continue;
                        bool affectApp = Common.GetRunningInstance(affect);
                        if (affectApp)
                        {
                            // Names are joined with a full-width semicolon: if a and b are both
                            // running, affectApps becomes "a；b". It stays null when none is
                            // running, so no message appears.
                            affectApps += affectApps == null ? affect : "；" + affect;
                        }
                    }
                    if (!string.IsNullOrEmpty(affectApps))
                    {
                        OBDAREXMessageBoxCustom.Shows("以下进程可能影响导航助手运行，请关闭：\r\n" + affectApps, "提示", "知道了", this);
                    }
                }

                // Starts true, so the no-update path counts as success and still launches the
                // program.
                bool downok = true;
                if (isupdate)
                    downok = autoUpdate.DownLoadFiles(versionUpdate.VersionDetail, versionUpdate.DownFileUrl,versionUpdate.IgnoreFile);
                if (downok)
                {
                    controlVisible(picComplete, true);
                    stateRefresh("更新成功！");
                    InitApp(versionUpdate);
                }
                else
                {
                    Common.SaveLog("下载文件","下载文件失败。");
                    // Left is the download choice; after either answer, the loop moves on to the
                    // next name instead of exiting here.
                    if (OBDAREXMessageBoxCustom.Shows("导航助手程序受损，请重新下载安装导航助手。", "提示", "下载", "退出", this) == MsgResult.Left)
                    {
                        System.Diagnostics.Process.Start("http://www.navi-download.example/portal.php?mod=topic&topicid=46");
                    }
                }
            }
            // Reached after all names are processed; the worker closes the application itself.
            Application.Exit();
            return;
        }

        /// <summary>
        /// 初始化程序
        /// </summary>
        /// <param name="versionUpdate"></param>
        private void InitApp(VersionUpdate versionUpdate)
        {
            string baseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
            // The trailing separator makes the prefix test exact; without it, a base of C:\App
            // would also accept C:\App2\x.exe.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            string exeFile = Path.GetFullPath(Path.Combine(baseDir, versionUpdate.EntryPoint));
            // EntryPoint must resolve to a path under the base directory. With base C:\App\,
            // "tool.exe" gives C:\App\tool.exe and passes, while "..\tool.exe" gives C:\tool.exe
            // and is reported as not found.
            bool inBaseDir = exeFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            if (inBaseDir && File.Exists(exeFile))
            {
                // The launched program gets no arguments.
                Common.StartProcessByAdmin(exeFile,null);//以管理员启动新进程
            }
            else
            {
                Common.SaveLog("启动主程序","没有找到启动程序【"+versionUpdate.EntryPoint+"】");
                OBDAREXMessageBoxCustom.Shows("没有找到启动程序【" + versionUpdate.EntryPoint + "】", "提示", "知道了", this);
            }
        }

        /// <summary>
        /// 升级信息
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="Pro"></param>
        private void AutoUpdate_OnAutoUpdate(string Text, int Pro)
        {
            // A progress of 0 shows only the text; otherwise the percentage is appended, e.g. Text
            // "Downloading " with Pro 35 shows "Downloading 35%".
            string tt = Text + (Pro == 0 ? "" : Pro + "%");
            stateRefresh(tt);
        }
        #endregion

        #region Control
        /// <summary>
        /// 进度刷新
        /// </summary>
        private void stateRefresh(string stateText)
        {
            controlText(lblState, stateText);
        }

        /// <summary>
        /// 设置控件文一（跨线程）
        /// </summary>
        /// <param name="control"></param>
        /// <param name="text"></param>
        private void controlText(Control control, string text)
        {
            // Invoke is synchronous, so the worker waits until the UI thread has applied the text.
            if (control.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    control.Text = text;
                }));
            }
            else
            {
                control.Text = text;
            }
        }

        /// <summary>
        /// 设置控件可见（跨线程）
        /// </summary>
        /// <param name="control"></param>
        /// <param name="visible"></param>
        private void controlVisible(Control control, bool visible)
        {
            // Same pattern as controlText; the worker uses it to reveal the completion tick.
            if (control.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    control.Visible = visible;
                }));
            }
            else
            {
                control.Visible = visible;
            }
        }
        #endregion
    }

}
