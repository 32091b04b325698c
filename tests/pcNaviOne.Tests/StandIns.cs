using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace pcNaviOne.Tests
{
    /// <summary>One stand-in server for all tests: the proxy setting is read once per process.</summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<Server> { }

    /// <summary>The stand-in server (stubs/server) on a free port, reached as the README runs it: through http_proxy.</summary>
    public sealed class Server : IDisposable
    {
        public readonly string Data = Path.Combine(Path.GetTempPath(), "pcnavione-server-" + Guid.NewGuid().ToString("N"));
        readonly Process process;

        public Server()
        {
            Directory.CreateDirectory(Data);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            process = Process.Start(new ProcessStartInfo("mono", "server.exe \"" + Data + "\" " + port)
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            });
            process.StandardOutput.ReadLine();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + port);
            // Every request goes to this one proxy, and Mono's PictureBox never lets go of the
            // connection of a picture it loads from a URL (formSelDevice's units): more than the
            // two connections a client keeps by default.
            ServicePointManager.DefaultConnectionLimit = 1000;
        }

        /// <summary>Writes a file of the server's data: a host's page or release file.</summary>
        public string Put(string path, string text)
        {
            string file = Path.Combine(Data, path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, text);
            return file;
        }

        public void Clear()
        {
            Directory.Delete(Data, true);
            Directory.CreateDirectory(Data);
        }

        public void Dispose()
        {
            process.Kill();
            Directory.Delete(Data, true);
        }
    }

    /// <summary>
    /// The programs' UI thread, as a process has one: every window of the tests is made on it
    /// (Mono's WinForms hangs when windows come and go on several threads).
    /// </summary>
    static class Ui
    {
        static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() => { foreach (Action action in work.GetConsumingEnumerable()) action(); }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>Runs action on the UI thread and waits for it; its exception is thrown here.</summary>
        public static void Run(Action action)
        {
            Exception error = null;
            ManualResetEvent done = new ManualResetEvent(false);
            work.Add(() =>
            {
                try { action(); }
                catch (Exception ex) { error = ex is TargetInvocationException ? ex.InnerException : ex; }
                finally { done.Set(); }
            });
            done.WaitOne();
            if (error != null) throw error;
        }
    }

    /// <summary>
    /// The test process as a user starts bin/pcNaviOne.exe, until disposed: Application.StartupPath,
    /// which the program reads its files (Template\, system.ini …) beside, is the test output
    /// folder. The process then also counts as pcNaviOne, which the updater closes: the tests of the
    /// updater run without it.
    /// </summary>
    sealed class Program : IDisposable
    {
        [DllImport("__Internal")]
        static extern int mono_runtime_set_main_args(int argc, string[] argv);

        readonly string[] args = Environment.GetCommandLineArgs();

        public Program()
        {
            mono_runtime_set_main_args(1, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pcNaviOne.exe") });
        }

        public void Dispose()
        {
            mono_runtime_set_main_args(args.Length, args);
        }
    }

    /// <summary>
    /// Answers the program's message boxes as a user would, on a thread of its own: notes each
    /// one's text, clicks the left button of those whose text holds clickLeftOn and closes the
    /// others. Also notes what the update form's state label shows.
    /// </summary>
    public sealed class User : IDisposable
    {
        public readonly List<string> Seen = new List<string>();
        /// <summary>What the user does with a window that is no message box (a dialog to fill in).</summary>
        public Action<Form> Other;
        /// <summary>The message boxes whose text holds this are answered with their left button.</summary>
        public string ClickLeftOn;
        readonly HashSet<Form> known = new HashSet<Form>();
        readonly Thread thread;
        volatile bool stop;

        public User(string clickLeftOn = null)
        {
            ClickLeftOn = clickLeftOn;
            thread = new Thread(Watch) { IsBackground = true };
            thread.Start();
        }

        void Watch()
        {
            while (!stop)
            {
                Form[] forms;
                try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { continue; }
                foreach (Form form in forms.Where(f => f.IsHandleCreated && known.Add(f)))
                    form.BeginInvoke(new MethodInvoker(() => Answer(form)));
                Thread.Sleep(10);
            }
        }

        void Answer(Form form)
        {
            if (form.GetType().Name == "MessageBoxForm")
            {
                // A plain MessageBox.Show, as Mono draws it.
                Note((string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                form.Close();
                return;
            }
            // frmMessages, the one message box, is compiled into both programs.
            if (form.GetType().Name != "frmMessages")
            {
                if (Other != null) Other(form);
                Control state = form.Controls.Find("lblState", true).FirstOrDefault();
                if (state == null) return;
                Note(state.Text);
                state.TextChanged += (s, e) => Note(state.Text);
                return;
            }
            string text = (string)form.GetType().GetProperty("MsgText").GetValue(form);
            Note(text);
            Button left = form.Controls.OfType<Button>().FirstOrDefault(b => Convert.ToInt32(b.Tag) == 1); // MsgResult.Left
            if (left != null && ClickLeftOn != null && text.Contains(ClickLeftOn)) left.PerformClick();
            else form.Close();
        }

        void Note(string text)
        {
            lock (Seen) Seen.Add(text);
        }

        public void Dispose()
        {
            stop = true;
            thread.Join();
        }
    }
}
