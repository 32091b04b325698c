/*
 * These tests queue update tasks through TaskCommon onto one TaskManager, start it, and wait until
 * it stops running. They then check each task's status and the files left on the card or the
 * Android unit's folder. The constructor clears the shared server's data and creates the card
 * folder. It also points system.ini's downloads at this test's folder, serves the head and file
 * list, puts one zip package on both the torrent and seed hosts, and links a WinCE unit in
 * CoreManager. Tasks run in queue order, and the failure tests expect an error to leave the tasks
 * queued after it waiting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Fenrizo.Base.Core;
using Fenrizo.Base.FileOperation.Enums;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.Update.Task;
using Fenrizo.Base.Update.Task.Interface;
using Fenrizo.Navione.Update;
using GarsaVex.Down;
using GarsaVex.NaviOneDetector;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>
    /// The update pipeline as 006 TaskCommon builds it: tasks queued on a TaskManager, each run by
    /// its 003 handle, against the stand-in server and a device folder. The BT downloads run behind
    /// the BT SDK's licence check (see Downloads).
    /// </summary>
    [Collection("server")]
    public class PipelineTests : IDisposable
    {
        /// <summary>
        /// The constructor writes the package at this path without ".torrent" under bt.navi.example
        /// and again under seed.navi.example; AFailedBtDownloadFallsBackToHttp deletes the seed
        /// copy to make the BT download fail.
        /// </summary>
        const string Torrent = "http://bt.navi.example/torrent/map/K530/data.zip.torrent";
        readonly Server server;
        /// <summary>
        /// Unique per test instance and ending in a slash, so the other paths are built by plain
        /// concatenation, such as folder + "card/NaviOne".
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pipeline-" + Guid.NewGuid().ToString("N")) + "/";
        readonly string card, temp;
        /// <summary>
        /// xUnit makes a new instance per test, so manager.Tasks holds only this test's tasks,
        /// indexed in the order they were queued.
        /// </summary>
        readonly TaskManager manager = new TaskManager();
        /// <summary>
        /// Filled from the manager's TipText delegate, which can be raised off the test thread,
        /// hence the lock.
        /// </summary>
        readonly List<string> seen = new List<string>();
        /// <summary>
        /// Created per test and disposed in Dispose, so the process's main arguments name
        /// pcNaviOne.exe only while a test runs.
        /// </summary>
        readonly Program program = new Program();

        public PipelineTests(Server server)
        {
            this.server = server;
            // The server is shared by the collection; clearing it drops files an earlier test
            // wrote or deleted, such as the removed seed copy.
            server.Clear();
            // Read before DownManage.Clear so that DownManage's first use, with the BT SDK's
            // licence message, goes through Downloads.
            Assert.NotNull(Downloads.FirstUse);
            DownManage.Clear();
            card = folder + "card/NaviOne";
            temp = folder + "unpacked/";
            Directory.CreateDirectory(card);
            File.WriteAllText(card + "/old.dat", "旧数据");
            // Rewritten on each test because folder differs per instance; filedown names the
            // download folder.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "[Config]\r\nfiledown=" + folder + "\r\n");
            server.Put("api.navi.example/gethead.txt", "http://seed.navi.example/");
            server.Put("api.navi.example/getnavionefiles/K5301-A12B3.json", "{\"file\":\"\",\"folder\":\"NaviOne\"}");
            byte[] map = MapPackage();
            // Put only takes text, so it writes an empty file and returns its path, which is then
            // overwritten with the zip bytes.
            File.WriteAllBytes(server.Put("bt.navi.example/torrent/map/K530/data.zip", ""), map);
            File.WriteAllBytes(server.Put("seed.navi.example/map/K530/data.zip", ""), map);
            // Tests that need an Android unit replace this link with their own.
            CoreManager.LinkNavione = new NavioneInfo { SN = "SN0001", Ver = "K5301-A12B3", NaviPath = card, NaviSysType = EnumNaviSysType.DeviceType_WinCE };
            CoreManager.CurrUser.ukey = "key1";
            manager.Delegates.TipText += p => { lock (seen) seen.Add(((ParaTipText)p).TipText); };
        }

        public void Dispose()
        {
            // The unit these tests link by hand is not left linked for the tests after them.
            CoreManager.LinkNavione = null;
            program.Dispose();
        }

        /// <summary>A map package: the program's NaviOne folder with its new data.</summary>
        static byte[] MapPackage(params string[] more)
        {
            // The archive is opened with leaveOpen true and disposed before ToArray, so the bytes
            // include the zip's central directory.
            MemoryStream zip = new MemoryStream();
            using (ZipArchive archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            {
                // Each entry holds the prefix plus its own name, so "NaviOne/data1.ndz" holds
                // "新版本：NaviOne/data1.ndz", the text the assertions compare.
                foreach (string name in new[] { "NaviOne/data1.ndz", "NaviOne/NaviConfig.dll" }.Concat(more))
                    using (StreamWriter writer = new StreamWriter(archive.CreateEntry(name).Open()))
                        writer.Write("新版本：" + name);
            }
            return zip.ToArray();
        }

        TaskCommon Common(string orderId)
        {
            // Every TaskCommon queues onto this test's single manager, so several calls build one
            // pipeline.
            return new TaskCommon(manager, card, new TaskService { OrderID = orderId }, null, temp, "NaviOne");
        }

        void Run()
        {
            // Start returns before the tasks finish; Until polls IsRunning, with a limit of 120,
            // so assertions see the final statuses.
            manager.Start();
            Downloads.Until(() => !manager.IsRunning, 120);
        }

        [Fact]
        public void AMapPackageIsCheckedDownloadedUnpackedAndCopiedOntoTheCard()
        {
            TaskCommon common = Common("O1");
            // The required space 0.001 passes the space check, while the cancel test's 1e9 makes
            // it ask for the card.
            common.TaskCheck(new TaskCheckModel { TaskName = "升级检测", NavioneCheck = true }, "", "0", 0.001, "NaviOne", "O1", temp, "K5301-A12B3", null);
            // Returns a file name only; later steps combine it with FileLog.TempPath.
            string file = common.TaskDownBT(new TaskDownBTModel { TaskName = "下载地图", Url = Torrent, FileSize = "1024" }, "O1", "K5301-A12B3", false, 2, 0);
            common.TaskZip(Path.Combine(FileLog.TempPath, file), temp, "解压地图");
            // The package's entries sit under NaviOne/, so the copy source is temp + "NaviOne" and
            // its files land directly in card.
            common.TaskCopyWinCE(temp + "NaviOne", card, "拷贝地图");
            common.TaskStatusNotice(new TaskStatusNoticeModel { TaskName = "拷贝完成", Status = EnumSetupStatus.CopyEnd });
            Run();

            Assert.All(manager.Tasks, t => Assert.Equal(TaskHandleStatus.执行完成, t.TaskHandleStatus));
            Assert.Equal("新版本：NaviOne/data1.ndz", File.ReadAllText(card + "/data1.ndz"));
            Assert.Equal("新版本：NaviOne/NaviConfig.dll", File.ReadAllText(card + "/NaviConfig.dll"));
            // The final notice task is what sets CoreManager.SetupStatus to CopyEnd.
            Assert.Equal(EnumSetupStatus.CopyEnd, CoreManager.SetupStatus);
        }

        [Fact]
        public void AnAndroidUnitGetsTheMapThroughAdbAndItsApps()
        {
            // A device folder under the ADB_DEVICES folder set below.
            string unit = folder + "devices/Fenrizo-0001/";
            Directory.CreateDirectory(unit + "tflash/NaviOne/NaviParamsFile");
            Directory.CreateDirectory(unit + "system/app");
            // An existing address book on the unit, which must come through the map copy
            // unchanged.
            File.WriteAllText(unit + "tflash/NaviOne/NaviParamsFile/addr.obdarex", "地址簿");
            Environment.SetEnvironmentVariable("ADB_DEVICES", folder + "devices");
            // cmd.exe and adb.exe are looked for in the working folder, as the program runs from bin/.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            CoreManager.LinkNavione = new NavioneInfo { SN = "SN1001", Ver = "K6631-B12C3", IsAndorid = true, IsGALNOTEC = true, NaviSysType = EnumNaviSysType.DeviceType_Andorid };
            // The package carries the program's apps beside the map data.
            byte[] package = MapPackage("安装包/K6631.apk", "安装包/NaviService.apk");
            // The files already exist from the constructor, so they are overwritten through
            // server.Data instead of Put.
            File.WriteAllBytes(Path.Combine(server.Data, "bt.navi.example/torrent/map/K530/data.zip"), package);
            File.WriteAllBytes(Path.Combine(server.Data, "seed.navi.example/map/K530/data.zip"), package);
            TaskCommon common = Common("O2");
            common.TaskCheck(new TaskCheckModel { TaskName = "升级检测", NavioneCheck = true }, "", "0", 0.001, "NaviOne", "O2", temp, "K6631-B12C3", null);
            string file = Path.Combine(FileLog.TempPath, common.TaskDownBT(new TaskDownBTModel { TaskName = "下载地图", Url = Torrent }, "O2", "K6631-B12C3", false, 2, 0));
            common.TaskZip(file, temp, "解压地图");
            common.TaskCopyAndroid(false, temp, false, "拷贝地图");
            // The same package is unzipped a second time into apps/, whose 安装包 folder the install
            // step reads.
            common.TaskZip(file, folder + "apps/", "解压程序");
            common.TaskInstallAPK(folder + "apps/", "安装程序", "com.obdarex.navi");
            common.TaskStatusNotice(new TaskStatusNoticeModel { TaskName = "拷贝完成", Status = EnumSetupStatus.CopyEnd });
            Run();

            Assert.All(manager.Tasks, t => Assert.Equal(TaskHandleStatus.执行完成, t.TaskHandleStatus));
            Assert.Equal("新版本：NaviOne/data1.ndz", File.ReadAllText(unit + "tflash/NaviOne/data1.ndz"));
            Assert.Equal("地址簿", File.ReadAllText(unit + "tflash/NaviOne/NaviParamsFile/addr.obdarex"));
            Assert.True(File.Exists(unit + "data/app/K6631.apk"));
            Assert.Contains("【拷贝安装】拷贝文件中...", seen);
            Assert.True(File.Exists(unit + "system/app/NaviService.apk"));
        }

        [Fact]
        public void AnAppInstallWithNoUnitAttachedFailsItsStep()
        {
            Directory.CreateDirectory(folder + "apps/NaviOne");
            // An apk is present, but no folder exists under devices, so no unit answers the
            // install.
            File.WriteAllText(Directory.CreateDirectory(folder + "apps/安装包").FullName + "/K6631.apk", "apk");
            Environment.SetEnvironmentVariable("ADB_DEVICES", folder + "devices");
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            Common("O7").TaskInstallAPK(folder + "apps/", "安装程序", "com.obdarex.navi");
            Run();

            Assert.Equal(TaskHandleStatus.出现错误, manager.Tasks[0].TaskHandleStatus);
        }

        [Fact]
        public void TooLittleSpaceAsksForTheCardAndCancelStopsTheUpgrade()
        {
            List<string> asked = new List<string>();
            HashSet<Form> answered = new HashSet<Form>();
            // A background thread plays the user: it answers each frmCardSize dialog once and
            // stops after the first answer is recorded.
            Thread answer = new Thread(() =>
            {
                while (asked.Count == 0)
                {
                    // Each dialog answered once, as a user clicks it once.
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Name == "frmCardSize" && f.IsHandleCreated && answered.Add(f)).ToArray())
                        form.BeginInvoke(new MethodInvoker(() =>
                        {
                            // The message is recorded before the click, and the test expects that
                            // click to stop the upgrade.
                            lock (asked) asked.Add(form.Controls["lblMsg"].Text);
                            ((Button)form.Controls["btnLogin"]).PerformClick();
                        }));
                    Thread.Sleep(50);
                }
            }) { IsBackground = true };
            answer.Start();
            TaskCommon common = Common("O3");
            common.TaskCheck(new TaskCheckModel { TaskName = "升级检测", NavioneCheck = true }, "44", "0", 1e9, "NaviOne", "O3", temp, "K5301-A12B3", null);
            common.TaskStatusNotice(new TaskStatusNoticeModel { TaskName = "拷贝完成", Status = EnumSetupStatus.CopyEnd });
            Run();

            Assert.StartsWith("您的存储卡可用空间不足，请先删除至少", Assert.Single(asked));
            // The check fails and the notice queued after it never starts.
            Assert.Equal(new[] { TaskHandleStatus.出现错误, TaskHandleStatus.等待开始 }, manager.Tasks.Select(t => t.TaskHandleStatus).ToArray());
        }

        [Fact]
        public void AFailedBtDownloadFallsBackToHttp()
        {
            File.Delete(Path.Combine(server.Data, "seed.navi.example/map/K530/data.zip"));
            File.WriteAllBytes(server.Put("www.navi.example/map/K530/data.zip", ""), MapPackage());
            TaskCommon common = Common("O4");
            string file = common.TaskDownBT(new TaskDownBTModel { TaskName = "下载地图", Url = Torrent }, "O4", "K5301-A12B3", true, 2, 0);
            common.TaskDownHttp("http://www.navi.example/map/K530/data.zip", "O4", file, true);
            Run();

            Assert.Contains("BT下载失败，转为Http下载！", seen);
            Assert.Equal(TaskHandleStatus.执行完成, manager.Tasks[1].TaskHandleStatus);
            // Only the length is compared with a freshly built package.
            Assert.Equal(MapPackage().Length, new FileInfo(Path.Combine(FileLog.TempPath, file)).Length);
        }

        [Fact]
        public void AHandlesErrorReachesTheTaskWithItsTaskError()
        {
            List<TaskError> errors = new List<TaskError>();
            manager.Delegates.Error += p => errors.Add(((ParaError)p).TaskError);
            // none.zip doesn't exist, so the unzip's handle reports an error.
            Common("O5").TaskZip(folder + "none.zip", temp, "解压地图");
            bool failed = false;
            // Tasks[0] exists once queued, so its OnError can be attached before Run.
            manager.Tasks[0].OnError += p => failed = true;
            Run();

            Assert.True(failed);
            Assert.Equal(TaskErrorErrorEnum.解压文件失败0011, Assert.Single(errors).ErrorEnum);
            Assert.Equal(TaskHandleStatus.出现错误, manager.Tasks[0].TaskHandleStatus);
        }

        [Fact]
        public void ACopyErrorStopsTheUpgradeBeforeItsNextStep()
        {
            File.WriteAllText(Directory.CreateDirectory(temp + "NaviOne/sub").FullName + "/a.dat", "a");
            // A file where the copy needs a folder
            File.WriteAllText(card + "/sub", "");
            TaskCommon common = Common("O6");
            common.TaskCopyWinCE(temp + "NaviOne", card, "拷贝地图");
            common.TaskStatusNotice(new TaskStatusNoticeModel { TaskName = "拷贝完成", Status = EnumSetupStatus.CopyEnd });
            Run();

            Assert.Equal(new[] { TaskHandleStatus.出现错误, TaskHandleStatus.等待开始 }, manager.Tasks.Select(t => t.TaskHandleStatus).ToArray());
        }
    }
}
