using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using GarsaVex.Control;
using GarsaVex.Navione;
using GarsaVex.NaviOneDetector;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>
    /// pcNaviOne.exe started once, as a user starts it (Program.Main on the UI thread), for the
    /// tests of its main window. Closing it runs Quit, which ends the process, the test host here:
    /// the window is closed without it when the tests are done, and what it left listening (its
    /// device check, its download handler) is let go.
    /// </summary>
    public sealed class Running : IDisposable
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        // Not named …navione…: the unit's copy task takes every path holding that word for the map folder.
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "pcnavi-start-" + Guid.NewGuid().ToString("N"));
        public readonly User User = new User();
        public DateTime Started;
        public frmMain Main;
        Program program;
        Task run;

        public static void Serve(Server server)
        {
            server.Put("navione.navisite.example/pc_api/users.xml", "<users><user uid=\"7\" name=\"demo\" password=\"secret\" ukey=\"K7\" kmoney=\"5\" /></users>");
            server.Put("navione.navisite.example/pc_api/messages.xml", "<messages><message uid=\"7\" typename=\"system\" count=\"3\" /></messages>");
            server.Put("update.example/pcliveupdate/liveUpdate.xml", "<AutoUpdater><Url>http://update.example/pcliveupdate/</Url><Application><EntryPoint>NaviUpdate.exe</EntryPoint></Application><Files><File Name=\"NaviUpdate.exe\" Ver=\"2\" ZIPFILE=\"\" /></Files></AutoUpdater>");
            File.Copy(Path.Combine(Bin, "NaviUpdate.exe"), Path.Combine(server.Data, "update.example/pcliveupdate/NaviUpdate.exe"));
        }

        public void Start(Server server)
        {
            if (Main != null) return;
            server.Clear();
            Serve(server);
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Bin;
            Environment.SetEnvironmentVariable("ADB_DEVICES", Path.Combine(Folder, "devices"));
            // The folder Windows names in Temp, where the live update keeps its downloads.
            Environment.SetEnvironmentVariable("Temp", Folder);
            File.WriteAllText(Path.Combine(Bin, "system.ini"), "[Config]\r\nfiledown=" + Folder + "\r\n");
            foreach (string file in new[] { "liveUpdate.xml", "navi.obdarex" })
                File.Delete(Path.Combine(Bin, file));
            // DownManage's first use is the download tests' (the BT SDK's licence message).
            Assert.NotNull(Downloads.FirstUse);
            program = new Program();
            Started = DateTime.UtcNow.AddSeconds(-1);
            run = Task.Run(() => Ui.Run(() => typeof(frmMain).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] })));
            Downloads.Until(() => (Main = Application.OpenForms.OfType<frmMain>().FirstOrDefault(f => f.IsHandleCreated && f.Visible)) != null);
        }

        public T On<T>(Func<T> action)
        {
            return (T)Main.Invoke(action);
        }

        public object Call(object target, string method, params object[] args)
        {
            MethodInfo found = null;
            for (Type type = target.GetType(); found == null; type = type.BaseType)
                found = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return On(() => found.Invoke(target, args));
        }

        public T Find<T>(string name) where T : Control
        {
            return On(() => (T)Main.Controls.Find(name, true).FirstOrDefault());
        }

        /// <summary>A click on a control of the main window, as the mouse gives it.</summary>
        public void Click(string name)
        {
            Control control = Find<Control>(name);
            On(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty }));
        }

        /// <summary>Closes the dialogs open (a window the program shows modally, such as formSelDevice).</summary>
        public void CloseDialogs()
        {
            On(() =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToArray()) form.Close();
                return 0;
            });
        }

        public static Delegate Handler(Type type, object target, string method)
        {
            return Delegate.CreateDelegate(type, target, target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance));
        }

        public void Dispose()
        {
            if (Main == null) return;
            On(() =>
            {
                Main.FormClosing -= (FormClosingEventHandler)Handler(typeof(FormClosingEventHandler), Main, "frmMain_FormClosing");
                Main.FormClosed -= (FormClosedEventHandler)Handler(typeof(FormClosedEventHandler), Main, "frmMain_FormClosed");
                GarsaVex.Down.DownManage.OnDownloadEnded -= (GarsaVex.Down.EventDownloadEnded)Handler(typeof(GarsaVex.Down.EventDownloadEnded), Main, "DownManage_OnDownloadEnded");
                checkNaviMain check = (checkNaviMain)typeof(frmMain).GetField("_checkNaviMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Main);
                check.StopCheck();
                NaviOneDetector.Instance.OnNaviOneChangeEvent -= (NaviOneDetectorEventHandler)Handler(typeof(NaviOneDetectorEventHandler), check, "Detector_OnNaviOneChangeEvent");
                return 0;
            });
            // A dialog still open keeps the program's message loop running after its window closes.
            CloseDialogs();
            On(() => { Main.Close(); return 0; });
            run.Wait();
            NaviOneDetector.IsAdbRun = false;
            User.Dispose();
            program.Dispose();
        }
    }

    /// <summary>
    /// The jobs of pcNaviOne's start and main window: the start, login, the menus and a unit coming
    /// and going, with the stand-in server and the adb stand-in.
    /// </summary>
    [Collection("server")]
    public partial class StartTests : IClassFixture<Running>, IDisposable
    {
        readonly Running app;
        readonly Server server;
        static readonly Type common = typeof(frmMain).Assembly.GetType("pcNaviOne.Common");

        /// <summary>The signed-in user (Common, internal to the program).</summary>
        static GarsaVex.NetWork.UserInfo LoginUser
        {
            get { return (GarsaVex.NetWork.UserInfo)common.GetProperty("loginuser").GetValue(null); }
            set { common.GetProperty("loginuser").SetValue(null, value); }
        }

        public StartTests(Server server, Running app)
        {
            this.server = server;
            this.app = app;
            app.Start(server);
        }

        /// <summary>
        /// Whatever the test's outcome, what it attached is removed and what it left open is closed:
        /// the next test starts with no unit, card or dialog, and no upgrade under way.
        /// </summary>
        public void Dispose()
        {
            app.User.Other = null;
            app.User.ClickLeftOn = null;
            app.CloseDialogs();
            if (Directory.Exists(Unit)) Directory.Delete(Unit, true);
            foreach (NavioneInfo card in reported.ToArray()) Report(card, NotfiyType.Remove);
            if (Directory.Exists("/E")) Directory.Delete("/E", true);
            UpdateState = 0;
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接" && Fenrizo.Base.Core.CoreManager.LinkNaviones.Count == 0, 40);
        }

        string Ini(string section, string key)
        {
            return IniFile.IniReadValue(Path.Combine(Running.Bin, "system.ini"), section, key);
        }

        void SetIni(string section, string key, string value)
        {
            IniFile.IniWriteValue(Path.Combine(Running.Bin, "system.ini"), section, key, value);
        }

        bool Seen(string text)
        {
            lock (app.User.Seen) return app.User.Seen.Any(s => s != null && s.Contains(text));
        }

        /// <summary>Signs in (again) through the home page's login panel, as typed there.</summary>
        void LogIn(string name, string password)
        {
            LoginUser = null;
            app.Call(app.Main, "GotoModule", "frmIndex", true, true);
            frmLoginin panel = app.Find<frmLoginin>("frmLoginin");
            app.On(() => panel.Controls.Find("txtUserName", true)[0].Text = name);
            app.On(() => panel.Controls.Find("txtPassWord", true)[0].Text = password);
            app.Call(panel, "picLogin_Click", null, EventArgs.Empty);
        }

        [Fact]
        public void TheStartRefreshesTheUpdaterShowsTheHomePageAndASecondStartRaisesIt()
        {
            // NaviUpdate.exe and the list it came from, taken from the server's liveUpdate.xml.
            Assert.True(File.GetLastWriteTimeUtc(Path.Combine(Running.Bin, "NaviUpdate.exe")) >= app.Started);
            Assert.True(File.Exists(Path.Combine(Running.Bin, "liveUpdate.xml")));
            Assert.NotNull(app.Find<frmLoginMain>("frmIndex"));

            app.On(() => app.Main.WindowState = FormWindowState.Minimized);
            // A second start, while two processes go by the program's name (Mono names the first
            // one mono): it leaves the flag for the first to come forward, and ends.
            string copy = Path.Combine(app.Folder, "pcNaviOne");
            File.Copy("/bin/sleep", copy, true);
            Process[] running = { Process.Start(copy, "60"), Process.Start(copy, "60") };
            try
            {
                Process second = Process.Start(new ProcessStartInfo("mono", "pcNaviOne.exe") { WorkingDirectory = Running.Bin, UseShellExecute = false });
                Assert.True(second.WaitForExit(60000));
                Downloads.Until(() => Ini("SoftWare", "AppOpenFlag") == "0");
                Assert.Equal(FormWindowState.Normal, app.On(() => app.Main.WindowState));
            }
            finally
            {
                foreach (Process process in running) process.Kill();
            }
        }

        [Fact]
        public void LoginChecksItsFieldsShowsTheUserAndLogsInAgainByItself()
        {
            PutDevice("1", "车载一号", "SN9", "K5301-A12B3");
            LogIn("demo", "");
            Assert.True(Seen("请输入密码！"));
            LogIn("demo", "wrong");
            Assert.True(Seen("帐号或密码错误"));
            Assert.Null(LoginUser);

            LogIn("demo", "secret");
            Downloads.Until(() => app.Find<Label>("lblUserName").Text == "demo");
            Assert.Equal("K币:5", app.Find<Label>("kmoney").Text);
            Assert.Equal("3", app.Find<Label>("labHomeMsgNum").Text);
            Assert.Equal("车载一号", Assert.Single((System.Collections.Generic.List<GarsaVex.NetWork.DeviceInfo>)common.GetProperty("Devices").GetValue(null)).name);
            Assert.NotNull(app.Find<frmMacInfoNew>("frmMacInfoNew"));

            // Auto-login: the account kept in navi.obdarex signs in when the home page opens.
            SetIni("Config", "itemlogin", "true");
            LoginUser = null;
            app.Call(app.Main, "GotoModule", "frmIndex", true, true);
            Downloads.Until(() => LoginUser != null);
            Assert.Equal("demo", LoginUser.username);
            SetIni("Config", "itemlogin", "false");
        }

        [Fact]
        public void TheMenusSaveTheSettingsShowAboutCheckForUpdatesAndGoToTheTray()
        {
            app.User.Other = form =>
            {
                if (form.Name == "frmSet")
                {
                    ((CheckBox)form.Controls.Find("openItemLogin", true)[0]).Checked = true;
                    ((Button)form.Controls.Find("configSubtim", true)[0]).PerformClick();
                }
                if (form is frmExit)
                {
                    ((CheckBox)form.Controls[2]).Checked = true;
                    ((Button)form.Controls[3]).PerformClick();
                }
            };
            try
            {
                app.Call(app.Main, "tsmiSet_Click_1", null, EventArgs.Empty);
                Assert.Equal("true", Ini("Config", "itemlogin"));
                SetIni("Config", "itemlogin", "false");

                app.Call(app.Main, "tsmiAbout_Click", null, EventArgs.Empty);
                Assert.True(Seen("版本"));

                server.Put("update.example/pcliveupdate/UpdateList.xml", File.ReadAllText(Path.Combine(Running.Bin, "UpdateList.xml")));
                app.Call(app.Main, "tsmiUpdate_Click", null, EventArgs.Empty);
                Assert.True(Seen("当前为最新版本"));
                server.Put("update.example/pcliveupdate/UpdateList.xml", File.ReadAllText(Path.Combine(Running.Bin, "UpdateList.xml")).Replace("Ver=\"1.0.1.16\"", "Ver=\"1.0.1.17\""));
                app.Call(app.Main, "tsmiUpdate_Click", null, EventArgs.Empty);
                Assert.True(Seen("存在新版本"));

                // Closing asks first (frmExit): to the tray, and not again.
                SetIni("Config", "istip", "");
                app.Click("picMax");
                Assert.Equal(new[] { "false", "true" }, new[] { Ini("Config", "isclose"), Ini("Config", "istip") });
                Assert.False(app.On(() => app.Main.Visible));
                app.Call(app.Main, "notifyMain_MouseDoubleClick", null, null);
                Assert.True(app.On(() => app.Main.Visible));
            }
            finally
            {
                app.User.Other = null;
            }
        }

        /// <summary>The control a click at the middle of name's designer size lands on.</summary>
        static Control HitAtMiddle(Form form, string name, int width, int height)
        {
            Control control = form.Controls.Find(name, true)[0];
            Point middle = control.Parent.PointToScreen(control.Location + new Size(width / 2, height / 2));
            Control hit = form;
            for (Control child; (child = hit.GetChildAtPoint(hit.PointToClient(middle))) != null;) hit = child;
            Assert.Equal(name, hit.Name);
            return hit;
        }

        [Fact]
        public void AClickInTheMiddleOfTheMenuAndEachToolbarButtonReachesIt()
        {
            string unit = AttachAndroid("7");
            app.On(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(HitAtMiddle(app.Main, "picLogin", 44, 24), new object[] { EventArgs.Empty }));
            Assert.True(app.On(() => ((ContextMenuStrip)typeof(frmMain).GetField("cmsSys", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app.Main)).Visible));
            // 升级 and 备份 stay disabled for this unit (no upgrade is offered); the others open their screens.
            foreach (string[] button in new[] { new[] { "picMyDevice", "frmMyNaviEquipment" }, new[] { "picUpload", "frmRestore" }, new[] { "picIndex", "frmIndex" } })
            {
                app.On(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(HitAtMiddle(app.Main, button[0], 82, 84), new object[] { EventArgs.Empty }));
                Assert.True(app.Find<Form>(button[1]).Visible, button[1]);
            }
            foreach (string name in new[] { "picUpgrade", "picBack" })
                app.On(() => HitAtMiddle(app.Main, name, 82, 84));
            foreach (string name in new[] { "picFeedback", "picMin", "picMax" })
                app.On(() => HitAtMiddle(app.Main, name, 44, 24));
            DetachAndroid(unit);

            // The close buttons of the other windows.
            app.On(() =>
            {
                foreach (Form form in new Form[] { new frmLogin(), new frmSelDevice(), new Fenrizo.Navione.Baseinfo.frmSet(), new frmCancelReason(new SetupPara(), false) })
                    using (form)
                    {
                        form.Show();
                        HitAtMiddle(form, form is frmSelDevice ? "picClose" : "btnExit", form is frmSelDevice ? 44 : 42, form is frmLogin ? 23 : 24);
                    }
                return 0;
            });
        }

        /// <summary>The Android unit's folder, where the adb stand-in serves it.</summary>
        string Unit
        {
            get { return Path.Combine(app.Folder, "devices", "Fenrizo-0007"); }
        }

        /// <summary>The user's Android unit (bound to binduid) attached, as the adb stand-in serves it.</summary>
        string AttachAndroid(string binduid)
        {
            OwnDevice("1", "车载一号", "SN9", "K5301-A12B3", binduid);
            string unit = Unit, laid = Path.Combine(app.Folder, "Fenrizo-0007");
            Directory.CreateDirectory(Path.Combine(laid, "tflash", "NaviOne"));
            new pcNaviParams().SaveNaviInfo(new pcNaviParams.tagNaviInfo { SN = "SN9", Version = "K5301-A12B3", ASN = "ASN9".PadRight(16, '\0').ToCharArray() },
                Path.Combine(laid, "tflash", "NaviOne", "navibackuptip.obdarex"));
            // Plugged in whole, as a unit comes with its files: the detector's passes go on meanwhile.
            Directory.CreateDirectory(Path.GetDirectoryName(unit));
            Directory.Move(laid, unit);
            // WMI, where the program looks for the unit's USB driver, answers nothing here.
            NaviOneDetector.IsAdbRun = true;
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "车载一号已连接", 40);
            return unit;
        }

        /// <summary>
        /// The unit AttachAndroid gave, unplugged: the detector reports it gone (CoreManager lets go of
        /// it) and the main window says no device is connected.
        /// </summary>
        void DetachAndroid(string unit)
        {
            Directory.Delete(unit, true);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接" && !Fenrizo.Base.Core.CoreManager.LinkNaviones.ContainsKey("SN9"), 40);
        }

        [Fact]
        public void AnAndroidUnitIsAnnouncedEnablesTheToolbarAndItsRemovalGoesHome()
        {
            string unit = AttachAndroid("8");
            Assert.Contains(Application.OpenForms.OfType<frmShowMsg>().ToArray(), f => f.Text == "设备连接成功");
            Assert.True(app.Find<Control>("picMyDevice").Enabled);
            Assert.True(app.Find<Control>("picUpload").Enabled);

            // Its favourites: the unit is bound to another account; signed out, the login is asked for.
            app.Click("picUpload");
            app.Call(app.Find<Form>("frmRestore"), "upLoadAddress");
            Assert.True(Seen("您的绑定帐号与当前登录帐号不同"));
            bool login = false;
            app.User.Other = form => { if (form is frmLogin) { login = true; form.Close(); } };
            app.User.ClickLeftOn = "尚未登录";
            LoginUser = null;
            app.Click("picUpload");
            app.Call(app.Find<Form>("frmRestore"), "upLoadAddress");
            app.User.ClickLeftOn = null;
            app.User.Other = null;
            Assert.True(login);

            DetachAndroid(unit);
            Assert.Contains(Application.OpenForms.OfType<frmShowMsg>().ToArray(), f => f.Text == "设备拔出");
            Assert.NotNull(app.Find<frmLoginMain>("frmIndex"));
            Assert.False(app.Find<Control>("picUpload").Enabled);
        }
    }
}
