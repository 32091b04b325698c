/*
 * Runs the updater assembly's entry point inside the test process on the UI thread, with a User
 * that records message boxes and the update form's state label. Each test then checks what the run
 * left in the install folder. Release writes a host's version XML and release files into the
 * server data. The constructor deletes files that an earlier run may have left, so started.txt
 * appears only if this run launched the entry point. Offline runs use a Linux network namespace
 * through libc calls.
 */
extern alias NaviUpdate;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NaviUpdate::Fenrizo.LiveUpdate;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>
    /// NaviUpdate.exe as a user starts it: Program.Main with the app names, against the stand-in
    /// server. The install folder is the updater's own folder, this test output folder.
    /// </summary>
    [Collection("server")]
    public class NaviUpdateTests
    {
        static readonly string Install = AppDomain.CurrentDomain.BaseDirectory;
        readonly Server server;

        public NaviUpdateTests(Server server)
        {
            this.server = server;
            server.Clear();
            // File.Delete does not throw when a file is absent, so these deletions need no
            // existence check.
            foreach (string name in new[] { "App.exe", "started.txt", "system.ini", "broken.dat" })
                File.Delete(Path.Combine(Install, name));
            if (Directory.Exists(Path.Combine(Install, "data"))) Directory.Delete(Path.Combine(Install, "data"), true);
        }

        /// <summary>A client App on the host: App.exe (a program that leaves started.txt) and data\readme.txt.</summary>
        void Release(string host = "update.example", string entryPoint = "App.exe", string extra = "")
        {
            // The version XML; extra is inserted inside NewVersion to add KillApp, IgnoreFile or
            // Files elements.
            server.Put(host + "/getclient/App.xml", "<root><NewVersion><Description>新版本</Description>"
                + "<DownFileUrl>http://" + host + "/release/App/</DownFileUrl><UpdateTime>2026-12-01 10:00:00</UpdateTime>"
                + "<EntryPoint>" + entryPoint + "</EntryPoint><Version>2.0</Version>" + extra + "</NewVersion></root>");
            server.Put(host + "/release/App/data/readme.txt", "版本 2.0");
            // The released App.exe is a copy of EntryPoint.exe from the output folder, which
            // leaves started.txt when run.
            File.Copy(Path.Combine(Install, "EntryPoint.exe"), Path.Combine(server.Data, host, "release/App/App.exe"));
        }

        [DllImport("libc")]
        static extern int unshare(int flags);
        [DllImport("libc")]
        static extern int setns(int fd, int nstype);
        [DllImport("libc")]
        static extern int open(string path, int flags);
        [DllImport("libc")]
        static extern int close(int fd);
        /// <summary>
        /// Namespace type flag passed both to unshare and to setns.
        /// </summary>
        const int CLONE_NEWNET = 0x40000000;

        /// <summary>
        /// Starts the updater with these arguments; offline runs it in a network namespace where
        /// no interface is up.
        /// </summary>
        static User Run(string[] args, bool offline = false)
        {
            // Message boxes whose text holds the given string are answered with their left button;
            // all others are closed.
            User user = new User("继续升级");
            try
            {
                Ui.Run(() =>
                {
                    // A handle to the thread's current network namespace, taken before unshare, so
                    // the finally can return the shared UI thread to it. Later runs on that thread
                    // need the network.
                    int home = open("/proc/thread-self/ns/net", 0);
                    try
                    {
                        // A quit the last run's Application.Exit left behind would end this run's loop at once.
                        System.Windows.Forms.Application.DoEvents();
                        // unshare returns 0 on success; the thread is then in a namespace of its
                        // own.
                        if (offline) Assert.Equal(0, unshare(CLONE_NEWNET));
                        // args is passed as the single object parameter of Main.
                        typeof(NaviUpdate::Fenrizo.LiveUpdate.frmMain).Assembly.EntryPoint.Invoke(null, new object[] { args });
                    }
                    finally { setns(home, CLONE_NEWNET); close(home); }
                });
            }
            finally { user.Dispose(); }
            // Returned after Dispose: the watcher has stopped, but Seen still holds every text it
            // noted.
            return user;
        }

        static User Run(string app)
        {
            return Run(new[] { app });
        }

        /// <summary>A process of that name (a copy of sleep), running for a minute.</summary>
        Process RunningAs(string name)
        {
            // The file lands under server.Data/bin, which the next Clear removes. Its file name
            // becomes the process name.
            string program = Path.Combine(Directory.CreateDirectory(Path.Combine(server.Data, "bin")).FullName, name);
            File.Copy("/bin/sleep", program);
            return Process.Start(program, "60");
        }

        static bool Started()
        {
            // Up to 100 polls of 100 ms, about 10 s.
            for (int i = 0; i < 100 && !File.Exists(Path.Combine(Install, "started.txt")); i++) Thread.Sleep(100);
            return File.Exists(Path.Combine(Install, "started.txt"));
        }

        [Fact]
        public void UpToDateStartsTheEntryPointWithoutDownloading()
        {
            // system.ini Server=33 picks the test server.
            File.WriteAllText(Path.Combine(Install, "system.ini"), "[Config]\r\nServer=33\r\n");
            Release("test.update.example");
            // The installed App.exe and readme.txt are the release's own files. The backdated
            // readme keeping its time shows the updater did not rewrite it.
            File.Copy(Path.Combine(server.Data, "test.update.example/release/App/App.exe"), Path.Combine(Install, "App.exe"));
            Directory.CreateDirectory(Path.Combine(Install, "data"));
            File.Copy(Path.Combine(server.Data, "test.update.example/release/App/data/readme.txt"), Path.Combine(Install, "data/readme.txt"));
            DateTime old = new DateTime(2020, 1, 1);
            File.SetLastWriteTime(Path.Combine(Install, "data/readme.txt"), old);

            User user = Run("App");

            Assert.Equal(old, File.GetLastWriteTime(Path.Combine(Install, "data/readme.txt")));
            Assert.True(Started());
            Assert.Contains("更新成功！", user.Seen);
        }

        [Fact]
        public void ChangedFilesAreDownloadedAfterClosingKillApp()
        {
            Process running = RunningAs("Helper");
            Release(extra: "<KillApp>Helper.exe</KillApp>");
            Directory.CreateDirectory(Path.Combine(Install, "data"));
            File.WriteAllText(Path.Combine(Install, "data/readme.txt"), "版本 1.0");

            User user = Run("App");

            // The KillApp process must have been ended by the updater.
            Assert.True(running.WaitForExit(5000));
            Assert.Equal("版本 2.0", File.ReadAllText(Path.Combine(Install, "data/readme.txt")));
            Assert.Equal(File.ReadAllBytes(Path.Combine(server.Data, "update.example/release/App/App.exe")), File.ReadAllBytes(Path.Combine(Install, "App.exe")));
            Assert.Contains("更新成功！", user.Seen);
            Assert.True(Started());
        }

        [Fact]
        public void AFileThatFailsTwiceIsSkippedOnlyWhenIgnored()
        {
            // broken.dat is listed but not on the server: its download fails both times.
            Release(extra: "<IgnoreFile>Other.dat,BROKEN.dat</IgnoreFile><Files><File FileName=\"broken.dat\" FolderName=\"\" FileMD5=\"00\" /></Files>");
            User ignored = Run("App");
            Assert.True(Started());
            Assert.Contains("更新成功！", ignored.Seen);

            File.Delete(Path.Combine(Install, "started.txt"));
            // Drops BROKEN.dat from the ignore list. The first run passed with it despite the case
            // difference from broken.dat.
            server.Put("update.example/getclient/App.xml", File.ReadAllText(Path.Combine(server.Data, "update.example/getclient/App.xml")).Replace("BROKEN.dat", ""));
            User refused = Run("App");
            Assert.Contains("导航助手程序受损，请重新下载安装导航助手。", refused.Seen);
            Assert.DoesNotContain("更新成功！", refused.Seen);
            Assert.False(Started());
        }

        [Fact]
        public void AMissingEntryPointIsReported()
        {
            Release(entryPoint: "Lost.exe");
            User user = Run("App");
            Assert.Contains("没有找到启动程序【Lost.exe】", user.Seen);
        }

        [Fact]
        public void ASecondUpdaterStopsAtOnce()
        {
            // A process named NaviUpdate is taken as another updater running.
            Process running = RunningAs("NaviUpdate");
            try
            {
                Release();
                User user = Run("App");
                // Only this one message is seen, and nothing is installed.
                Assert.Equal(new[] { "自更新程序已经在运行！" }, user.Seen);
                Assert.False(File.Exists(Path.Combine(Install, "App.exe")));
            }
            finally
            {
                running.Kill();
            }
        }

        [Fact]
        public void WithoutANetworkTheUpdaterStops()
        {
            Release();
            User user = Run(new[] { "App" }, offline: true);
            Assert.Equal(new[] { "请连接网络后重试！" }, user.Seen);
            Assert.False(File.Exists(Path.Combine(Install, "App.exe")));
        }

        [Fact]
        public void AServerErrorIsShownAndTheUpdaterExits()
        {
            User user = Run("Unknown");
            // State label texts beginning with 正在 are filtered out, leaving the error message
            // alone.
            Assert.Equal(new[] { "没有找到程序【Unknown.exe】的版本信息" }, user.Seen.Where(s => !s.StartsWith("正在")));
        }
    }
}
