/*
 * Drives DownManage, the download manager, through its public calls against the HTTP server
 * fixture. It checks peer-to-peer tasks fed from an HTTP seed, plain HTTP tasks, pausing and
 * resuming by device name, saving and reloading, and failing downloads. The static Downloads class
 * runs DownManage's static constructor once on the UI thread while a User records its messages. It
 * then starts the private "Downloading" and "AddPeerSource" loops on background threads. Each
 * test's constructor clears the server data and DownManage's tasks, and tests watch progress by
 * polling with Downloads.Until.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using GarsaVex.Down;
using GarsaVex.NetWork;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>
    /// DownManage's first use, as the program makes it: the BT SDK refuses its licence check and
    /// P2PInit shows its message and returns. The P2P tests begin behind that check: this starts
    /// what P2PInit starts after a successful startup (the refresh and peer-source loops).
    /// </summary>
    static class Downloads
    {
        /// <summary>
        /// Texts of the message boxes shown while DownManage's type initializer ran; the
        /// DownloadTests constructor asserts that the startup failure message is among them.
        /// </summary>
        public static readonly List<string> FirstUse;

        static Downloads()
        {
            using (User user = new User())
            {
                // RunClassConstructor makes the static constructor run now, on the UI thread, so
                // any window it opens is made there and answered by the watching User. A later
                // call does not run it again.
                Ui.Run(() => RuntimeHelpers.RunClassConstructor(typeof(DownManage).TypeHandle));
                // Copied inside the using, so the list holds only what was seen before the watcher
                // thread stopped.
                FirstUse = user.Seen.ToList();
            }
            // The static constructor runs once per process, so each loop is started once;
            // IsBackground lets the test process exit while they still loop.
            new Thread(() => Call("Downloading")) { IsBackground = true }.Start();
            new Thread(() => Call("AddPeerSource")) { IsBackground = true }.Start();
        }

        /// <summary>A private step of DownManage's startup.</summary>
        public static void Call(string method)
        {
            // If the name matches no private static method, GetMethod returns null and Invoke
            // throws. An exception inside the method arrives wrapped in TargetInvocationException.
            typeof(DownManage).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
        }

        /// <summary>Polls until done says so, for at most that many seconds.</summary>
        public static void Until(Func<bool> done, int seconds = 20)
        {
            // Checks every 100 ms, so seconds * 10 tries; the default 20 gives up to 200 sleeps,
            // about 20 s. The Assert calls done once more, so a condition that turns true during
            // the last sleep still passes.
            for (int i = 0; i < seconds * 10 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }
    }

    [Collection("server")]
    public class DownloadTests
    {
        const string Torrent = "http://bt.navi.example/torrent/map/K530/data.zip.torrent";
        const string Seed = "http://seed.navi.example/map/K530/data.zip";
        readonly Server server;
        /// <summary>
        /// xUnit makes a new instance per test, so each test gets its own folder. The trailing
        /// slash is there because the paths below are built by string concatenation.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pcnavione-down-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// 600 KB; at the default 200 KB a second, a slowed seed needs about three seconds, long
        /// enough for in-progress samples.
        /// </summary>
        readonly byte[] map = new byte[600 * 1024];

        public DownloadTests(Server server)
        {
            this.server = server;
            server.Clear();
            Directory.CreateDirectory(folder);
            // Reading Downloads.FirstUse is what first runs Downloads' static constructor.
            Assert.Contains("启动P2P下载服务失败！", Downloads.FirstUse);
            // Empties the task list, so a task left by an earlier test cannot answer GetByKey or
            // GetState here.
            DownManage.Clear();
            // The fixed seed 7 gives the same bytes on every run.
            new Random(7).NextBytes(map);
            // The torrent is made from the file on the BT host; its data comes from the seed host.
            Put("bt.navi.example/torrent/map/K530/data.zip", map);
            Put("seed.navi.example/map/K530/data.zip", map);
        }

        void Put(string path, byte[] data)
        {
            // server.Put creates the file and its folders with empty text and returns its path,
            // which is then overwritten with the binary data.
            File.WriteAllBytes(server.Put(path, ""), data);
        }

        /// <summary>Makes a host send that many bytes a second (200 KB unless told).</summary>
        void Slow(string host, int speed = 200 * 1024)
        {
            // A speed.txt in the host's data folder sets the limit; deleting it, as the pause test
            // does, lifts it.
            server.Put(host + "/speed.txt", speed.ToString());
        }

        P2PDownInfo MapTask(string name)
        {
            // Key is the torrent URL, which GetByKey and GetState look up. httpUrlFile is the HTTP
            // seed the data comes from.
            return new P2PDownInfo { URL = Torrent, Key = Torrent, LocalFile = folder + "data.zip.dcld", httpUrlFile = Seed, Name = name, Caption = "data.zip" };
        }

        [Fact]
        public void APeerToPeerTaskArrivesFromItsHttpSeedAndEndsOnce()
        {
            // Slowed so that the polling below can catch samples taken mid-download.
            Slow("seed.navi.example");
            int ended = 0;
            // Counts only this task's key; Interlocked because the event may be raised on a
            // download thread.
            EventDownloadEnded count = item => { if (item.Key == Torrent) Interlocked.Increment(ref ended); };
            DownManage.OnDownloadEnded += count;
            try
            {
                Assert.Equal(1, DownManage.Add(MapTask("dev1")).Result);
                List<BaseDownInfo> seen = new List<BaseDownInfo>();
                Downloads.Until(() =>
                {
                    P2PDownInfo now = (P2PDownInfo)DownManage.GetByKey(Torrent, true);
                    // Copies the values on each poll because the live task object keeps changing.
                    seen.Add(new BaseDownInfo { Progress = now.Progress, Rate = now.Rate, state = now.state });
                    return now.state == StateType.下载完成;
                });
                Assert.Contains(seen, s => s.Progress > 0 && s.Progress < 100 && s.state == StateType.下载中);
                Assert.Contains(seen, s => s.Rate > 0);
                Assert.Equal(100, seen.Last().Progress);
                Assert.Equal(map, File.ReadAllBytes(folder + "data.zip.dcld"));
                Assert.Equal(map.Length, ((P2PDownInfo)DownManage.GetByKey(Torrent, true)).FileSize);
                Downloads.Until(() => ended > 0);
                // Waits 2.5 s more, so that a second ended event, if raised, is counted before the
                // check for exactly one.
                Thread.Sleep(2500);
                Assert.Equal(1, ended);
            }
            finally
            {
                DownManage.OnDownloadEnded -= count;
            }
        }

        [Fact]
        public void ADevicesTasksArePausedAndResumedByNameAndRemoved()
        {
            // Ten bytes a second until the tasks are paused: none can end before the pause, however
            // late one of them starts.
            foreach (string host in new[] { "seed.navi.example", "www.navi.example" })
                Slow(host, 10);
            Put("www.navi.example/app/APP.ZIP", map);
            DownManage.Add(MapTask("dev2"));
            // Same device name as the P2P task. The dev3 task has the same URL but another key and
            // file, so the test can check that pausing by name leaves other names running.
            DownManage.Add(new FTPDownInfo { URL = "http://www.navi.example/app/APP.ZIP", Key = "app", LocalFile = folder + "APP.ZIP", Name = "dev2" });
            DownManage.Add(new FTPDownInfo { URL = "http://www.navi.example/app/APP.ZIP", Key = "other", LocalFile = folder + "other.ZIP", Name = "dev3" });
            ArrayList tasks = DownManage.GetDownloadsbyName("dev2");
            Assert.Equal(new[] { "app", Torrent }, tasks.Cast<BaseDownInfo>().Select(t => t.Key).OrderBy(k => k));
            // Both tasks must have bytes before the pause, so that the frozen sizes compared below
            // are nonzero.
            Downloads.Until(() => DownManage.GetByKey(Torrent, true).DownFileSize > 0 && DownManage.GetByKey("app", true).DownFileSize > 0);

            Assert.Equal(1, DownManage.PauseByName("dev2").Result);
            Thread.Sleep(500);
            // The first snapshot is taken 500 ms after the pause so in-flight writes can settle; a
            // second one, a second later, must equal it.
            double[] paused = { DownManage.GetByKey(Torrent, true).DownFileSize, DownManage.GetByKey("app", true).DownFileSize };
            Thread.Sleep(1000);
            Assert.Equal(paused, new[] { DownManage.GetByKey(Torrent, true).DownFileSize, DownManage.GetByKey("app", true).DownFileSize });
            Assert.All(new[] { Torrent, "app" }, k => Assert.Equal(StateType.暂停, DownManage.GetState(k)));
            Assert.NotEqual(StateType.暂停, DownManage.GetState("other"));
            Assert.Equal(1, DownManage.PauseByName("dev3").Result);

            // Resumed, they ask for the rest at the hosts' full speed.
            foreach (string host in new[] { "seed.navi.example", "www.navi.example" })
                File.Delete(Path.Combine(server.Data, host, "speed.txt"));
            // The speed limits were deleted just above, so the resumed tasks fetch the rest at
            // full speed.
            Assert.Equal(1, DownManage.ResumeByName("dev2").Result);
            Downloads.Until(() => DownManage.GetState(Torrent) == StateType.下载完成 && DownManage.GetState("app") == StateType.下载完成);
            Assert.Equal(map, File.ReadAllBytes(folder + "data.zip.dcld"));
            Assert.Equal(map, File.ReadAllBytes(folder + "APP.ZIP"));

            Assert.Equal(1, DownManage.Remove(Torrent).Result);
            Assert.Null(DownManage.GetByKey(Torrent, true));
            // Remove returns 1 while the key exists and 0 once it is gone.
            Assert.Equal(0, DownManage.Remove(Torrent).Result);
        }

        [Fact]
        public void SavedTasksAreReloadedAndGoOnFromTheirFiles()
        {
            // SaveP2pXml writes p2pdown.xml into the current directory, as the File.Exists check
            // below shows.
            Environment.CurrentDirectory = folder;
            DownManage.Add(MapTask("dev4"));
            Downloads.Until(() => DownManage.GetState(Torrent) == StateType.下载完成);
            Slow("seed.navi.example");
            Put("bt.navi.example/torrent/nav/app.zip", map);
            const string app = "http://bt.navi.example/torrent/nav/app.zip.torrent";
            // The torrent is made from app.zip while the seed URL points at data.zip. Both files
            // hold the same bytes, so the seed still serves matching content.
            DownManage.Add(new P2PDownInfo { URL = app, Key = app, LocalFile = folder + "app.zip", httpUrlFile = "http://seed.navi.example/map/K530/data.zip", Name = "dev4" });
            Downloads.Until(() => DownManage.GetByKey(app, true).DownFileSize > 0);
            DownManage.Pause(app);
            Thread.Sleep(300);
            // Length of the partial file after the pause; after reloading, DownFileSize must equal
            // it.
            long part = new FileInfo(folder + "app.zip").Length;

            DownManage.SaveP2pXml();
            Assert.True(File.Exists(folder + "p2pdown.xml"));
            DownManage.Clear();
            Assert.Empty(DownManage.Downloads);
            // Rebuilds the task list from the saved XML, as DownManage does on startup.
            Downloads.Call("LoadXMLData");

            Assert.Equal(new[] { Torrent, app }, DownManage.GetDownloadsbyName("dev4").Cast<BaseDownInfo>().Select(t => t.Key).OrderBy(k => k));
            BaseDownInfo done = DownManage.GetByKey(Torrent, true), partial = DownManage.GetByKey(app, true);
            Assert.Equal(folder + "data.zip.dcld", done.LocalFile);
            // A complete file is checked against the torrent and seeded; a partial one goes on from its length.
            Assert.Equal(StateType.供种中, done.state);
            Assert.Equal(part, partial.DownFileSize);
            Assert.Equal(StateType.下载中, partial.state);
        }

        [Fact]
        public void HttpTasksRunThroughTheSegmentedDownloader()
        {
            Put("www.navi.example/app/APP.ZIP", map);
            // Segment = 3 makes FTPDownInfo fetch the file in three parts.
            DownManage.Add(new FTPDownInfo { URL = "http://www.navi.example/app/APP.ZIP", Key = "app", LocalFile = folder + "ftp/APP.ZIP", Segment = 3 });
            DownloadParameter parameter = new DownloadParameter { Url = "http://www.navi.example/app/APP.ZIP", FilePath = folder + "http/APP.ZIP" };
            Assert.Equal(1, DownManage.Add(new HttpDownInfo { HttpDownloadParameter = parameter, URL = parameter.Url, LocalFile = parameter.FilePath, Key = parameter.Url }).Result);

            Downloads.Until(() => DownManage.GetState("app") == StateType.下载完成 && DownManage.GetByKey(parameter.Url, true).state == StateType.下载完成);
            Assert.Equal(map, File.ReadAllBytes(folder + "ftp/APP.ZIP"));
            Assert.Equal(map, File.ReadAllBytes(folder + "http/APP.ZIP"));
            // DoneBytes and TotalLength both must be 614400, that is 600 * 1024.
            Assert.Equal(new long[] { map.Length, map.Length }, new[] { parameter.DoneBytes, parameter.TotalLength });
            // An HTTP task is removed, so its URL can be added again.
            Assert.Equal(1, DownManage.Remove(parameter.Url).Result);
            Assert.Null(DownManage.GetByKey(parameter.Url, false));
        }

        [Fact]
        public void AMissingFileEndsInTheErrorState()
        {
            // Nothing is put at this URL, so the server has no such file.
            DownloadParameter parameter = new DownloadParameter { Url = "http://www.navi.example/app/none.zip", FilePath = folder + "none.zip" };
            DownManage.Add(new HttpDownInfo { HttpDownloadParameter = parameter, URL = parameter.Url, LocalFile = parameter.FilePath, Key = parameter.Url });
            Put("bt.navi.example/torrent/map/K530/lost.zip", map);
            const string lost = "http://bt.navi.example/torrent/map/K530/lost.zip.torrent";
            // The torrent exists but lost.zip is absent from the seed host: Add still returns 1,
            // and the task reaches the error state later.
            Assert.Equal(1, DownManage.Add(new P2PDownInfo { URL = lost, Key = lost, LocalFile = folder + "lost.zip", httpUrlFile = "http://seed.navi.example/map/K530/lost.zip" }).Result);
            Downloads.Until(() => DownManage.GetState(parameter.Url) == StateType.出错 && DownManage.GetState(lost) == StateType.出错);
            const string gone = "http://bt.navi.example/torrent/map/K530/gone.zip.torrent";
            // With no torrent file on the server, Add returns 0 at once.
            Assert.Equal(0, DownManage.Add(new P2PDownInfo { URL = gone, Key = gone, LocalFile = folder + "gone.zip" }).Result);
        }
    }
}
