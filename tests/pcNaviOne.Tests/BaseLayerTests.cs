/*
 * Exercises pcNaviOne's lower layers directly: INI reading and writing, the API address chosen
 * from system.ini, the HTTP calls for users, devices, models, torrents and pages, folder copying,
 * archive extraction, and the parameter files that pass between server XML and device files. Each
 * test first puts responses on the shared Server fixture under a host and path, then calls the
 * library with URLs built by PcApi and checks what comes back. xUnit builds a new instance per
 * test, so the constructor gives each one an emptied server, no system.ini beside the binaries and
 * a temp folder of its own. Restored and RoundTrip carry the parameter files through AnalyticXML,
 * WriteFile and readFile.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.SeviceProxy;
using GarsaVex.Control;
using GarsaVex.NetWork;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>pcNaviOne's base services, as its forms call them, against the stand-in server.</summary>
    [Collection("server")]
    public class BaseLayerTests
    {
        /// <summary>
        /// ApiConfig reads this file beside the test binaries, so a test that writes it changes the
        /// address every later PcApi call uses.
        /// </summary>
        static readonly string SystemIni = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini");
        readonly Server server;
        /// <summary>
        /// The GUID in the name keeps each test's files apart from other tests and earlier runs.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pcnavione-" + Guid.NewGuid().ToString("N"));

        public BaseLayerTests(Server server)
        {
            this.server = server;
            // Clearing the server and deleting system.ini keep responses and the server choice of
            // one test out of the next; ApiConfigPicksTheServerFromSystemIni needs there to be no
            // file when it starts.
            server.Clear();
            File.Delete(SystemIni);
            Directory.CreateDirectory(folder);
        }

        [Fact]
        public void IniValuesAreWrittenAndReadBack()
        {
            string ini = Path.Combine(folder, "system.ini");
            // Starts with a Config section whose Server line has spaces around the equals sign,
            // and a second section holding a Server key of its own.
            File.WriteAllText(ini, "[Config]\r\nServer = 33\r\nfiledown=D:\\down\r\n[Other]\r\nServer=1\r\n");
            // The section name differs in case from the file's, yet the value lands in the
            // existing Config section, and Other's Server is left at 1.
            IniFile.IniWriteValue(ini, "config", "Server", "88");
            IniFile.IniWriteValue(ini, "Config", "isSaveLog", "33");
            // A section absent from the file is created, and the non-ASCII value must survive the
            // write and the read.
            IniFile.IniWriteValue(ini, "New", "key", "值");

            // Key lookup ignores case too: server finds Server, whose old value 33 was replaced by
            // 88.
            Assert.Equal("88", IniFile.IniReadValue(ini, "Config", "server"));
            Assert.Equal("D:\\down", IniFile.IniReadValue(ini, "Config", "filedown"));
            Assert.Equal("33", IniFile.IniReadValue(ini, "Config", "isSaveLog"));
            Assert.Equal("1", IniFile.IniReadValue(ini, "Other", "Server"));
            Assert.Equal("值", IniFile.IniReadValue(ini, "New", "key"));
            // A missing key and a missing file both read as an empty string, not null and not an
            // exception.
            Assert.Equal("", IniFile.IniReadValue(ini, "Config", "missing"));
            Assert.Equal("", IniFile.IniReadValue(Path.Combine(folder, "none.ini"), "Config", "Server"));
        }

        [Fact]
        public void ApiConfigPicksTheServerFromSystemIni()
        {
            Assert.Equal("http://api.navi.example/index.php", ApiConfig.urlhead);
            // urlhead reflects the file at the time it is read: with no system.ini the default
            // head is used, Server 33 switches to the test host and 88 to localhost.
            IniFile.IniWriteValue(SystemIni, "Config", "Server", "33");
            Assert.Equal("http://test.navi.example/navapi/www/index.php", ApiConfig.urlhead);
            IniFile.IniWriteValue(SystemIni, "Config", "Server", "88");
            Assert.Equal("http://localhost/navapi/www/index.php", ApiConfig.urlhead);
        }

        static string PcApi(string ac)
        {
            return ApiConfig.urlhead + "?mod=pc_api&ac=" + ac;
        }

        [Fact]
        public void LoginAcceptsOnlyTheRightPassword()
        {
            // The user's ukey holds a plus and a slash, and the image head is percent-encoded, to
            // check how Login treats each.
            server.Put("api.navi.example/pc_api/users.xml", "<users><user uid=\"7\" name=\"张三\" password=\"secret\" ukey=\"k+1/2\" uimagehead=\"http%3A%2F%2Fimg%2F7.png\" /></users>");

            GarsaVex.NetWork.UserInfo user = new GarsaVex.NetWork.UserInfo();
            GarsaVex.NetWork.ResultInfo ok = user.Login(PcApi("login"), "张三", "secret");
            Assert.Equal(1, ok.Result);
            Assert.Equal(7, user.id);
            Assert.Equal("张三", user.username);
            // The key comes back URL-encoded with lowercase escapes, + as %2b and / as %2f, while
            // the image URL is decoded.
            Assert.Equal("k%2b1%2f2", user.key);
            Assert.Equal("http://img/7.png", user.imageurl);

            // A fresh UserInfo keeps the failed login from reading fields left by the successful
            // one.
            GarsaVex.NetWork.ResultInfo refused = new GarsaVex.NetWork.UserInfo().Login(PcApi("login"), "张三", "wrong");
            // A wrong password gives Result 0 and the server's message saying the user name or
            // password is wrong.
            Assert.Equal(0, refused.Result);
            Assert.Equal("用户名或密码错误", refused.Message);
        }

        [Fact]
        public void ADeviceIsAddedListedAndItsStateAndVersionsRead()
        {
            // The upgrade size and card capacity asserted below match this entry's upgradesize and
            // maxcapacity.
            server.Put("api.navi.example/pc_api/versions.xml", "<versions><version name=\"K530\" resolution=\"800x480\" verno=\"12\" vername=\"K530 春季版\" verlink=\"http://www.navi.example/k530\" maxcapacity=\"8\" upgradesize=\"4 GB\" /></versions>");
            List<DeviceInfo> added = new List<DeviceInfo> { new DeviceInfo { name = "我的导航", SN = "SN001", version = "K530", ASN = "ASN001", Pixel = "800x480", Port = "COM2" } };
            // AddDevice takes the list by ref and marks each added device with flag 1.
            Assert.Equal(1, new DeviceInfo().AddDevice(PcApi("adddevice"), "7", ref added).Result);
            Assert.Equal("1", added[0].flag);
            List<DeviceInfo> two = new List<DeviceInfo> { new DeviceInfo { name = "车一", SN = "SN101", version = "K530" }, new DeviceInfo { name = "车二", SN = "SN102", version = "K530" } };
            // A second user with two devices checks that every item in the list gets its flag, not
            // only the first.
            Assert.Equal(1, new DeviceInfo().AddDevice(PcApi("adddevice"), "9", ref two).Result);
            Assert.Equal(new[] { "1", "1" }, new[] { two[0].flag, two[1].flag });

            List<DeviceInfo> devices;
            // User 7 owns only the first device, so the two added for user 9 must not appear; user
            // 8, with none, gets an empty list rather than null.
            Assert.Equal(1, new DeviceInfo().GetDevice(PcApi("deviceinfo"), "7", out devices).Result);
            DeviceInfo device = Assert.Single(devices);
            Assert.Equal(new[] { "我的导航", "SN001", "K530", "ASN001" }, new[] { device.name, device.SN, device.version, device.ASN });
            new DeviceInfo().GetDevice(PcApi("deviceinfo"), "8", out devices);
            Assert.Empty(devices);

            DeviceInfo checker = new DeviceInfo();
            // The ASN must match a registered device of that user and model: ASN001 gives 1, an
            // unknown ASN gives 0.
            Assert.Equal(1, checker.GetSNandGetUpdate(PcApi("getupinfo"), "7", "K530", "ASN001").Result);
            Assert.Equal(0, checker.GetSNandGetUpdate(PcApi("getupinfo"), "7", "K530", "ASN404").Result);
            // device.id comes from the list GetDevice returned, so these calls address the device
            // by the id the server gave it.
            Assert.Equal(1, checker.UpdateDownType(PcApi("downmethod"), device.id.ToString(), "BT").Result);
            DeviceInfo config;
            Assert.Equal(1, checker.GetNaviConfigInfo(PcApi("getmachineinfo"), device.id.ToString(), out config).Result);
            Assert.Equal("800x480", config.Pixel);
            double size;
            Assert.Equal(1, checker.GetUpgradeSize(PcApi("getupfilesize"), device.id.ToString(), out size).Result);
            // The upgradesize text "4 GB" is read as the number 4.
            Assert.Equal(4, size);
            // Unlike the other calls this returns the capacity itself, 8 here, not a ResultInfo.
            Assert.Equal(8, checker.GetCardMaxCapacity(PcApi("getmaxcapacity"), "K530"));
            DeviceInfo newest;
            Assert.Equal(1, checker.GetUpdateVerInfo(PcApi("newverinfo"), "K530", "800x480", out newest).Result);

            device.SN = "SN002";
            // UpdateDevice is static and takes the bare head, not a PcApi URL; the changed SN is
            // then read back through GetDevice.
            Assert.Equal(1, DeviceInfo.UpdateDevice(ApiConfig.urlhead, "key", device).Result);
            new DeviceInfo().GetDevice(PcApi("deviceinfo"), "7", out devices);
            Assert.Equal("SN002", Assert.Single(devices).SN);
        }

        [Fact]
        public void AUsersScoreMessagesAndFreeUpgradesAreRead()
        {
            server.Put("api.navi.example/pc_api/users.xml", "<users><user uid=\"7\" name=\"张三\" ukey=\"k7\" group=\"会员\" score=\"120\" prestige=\"3\" kmoney=\"50\" gongxian=\"9\" /></users>");
            // User 8's message entry is there to check that only user 7's count is returned.
            server.Put("api.navi.example/pc_api/messages.xml", "<messages><message uid=\"7\" typename=\"系统消息\" count=\"2\" /><message uid=\"8\" typename=\"系统消息\" count=\"5\" /></messages>");
            server.Put("api.navi.example/pc_api/freetime.xml", "<machines><machine ukey=\"k7\" name=\"K530\" count=\"1\" time=\"2027-01-01\" /></machines>");
            GarsaVex.NetWork.UserInfo user = new GarsaVex.NetWork.UserInfo();

            GarsaVex.NetWork.UserScoreInfo score;
            Assert.Equal(1, user.GetUserScoreInfo(PcApi("getuserinfo"), "7", out score).Result);
            Assert.Equal("会员", score.Group);
            // Score and KMoney come back as numbers parsed from the score and kmoney attributes.
            Assert.Equal(120, score.Score);
            Assert.Equal(50, score.KMoney);
            List<UserMsgTypeInfo> messages;
            Assert.Equal(1, user.GetMsgCount(PcApi("messagetype"), "7", out messages).Result);
            Assert.Equal(2, Assert.Single(messages).count);
            List<UserMachineFreetime> free;
            // This URL already ends with &, and GetFreeTime is given the ukey k7, which matches
            // the machine entry, not the uid 7.
            Assert.Equal(1, user.GetFreeTime(ApiConfig.urlhead + "?mod=pc_api&ac=getfreetip&", "k7", out free).Result);
            Assert.Equal("2027-01-01", Assert.Single(free).time);
        }

        [Fact]
        public void TheModelOfADeviceIsFetched()
        {
            // The model is served as JSON under a path ending in its tno; a tno with nothing
            // served, X1 here, yields null.
            server.Put("api.navi.example/getmodel/K530.json", "{\"tno\":\"K530\",\"modelName\":\"凯立德K530\",\"modelType\":\"1\",\"image\":\"k530.png\"}");
            NaviModelInfo model = JsonSeviceProxy.GetNaviModelInfo("1.0", "K530", "key");
            Assert.Equal("凯立德K530", model.modelName);
            Assert.Equal("k530.png", model.image);
            Assert.Null(JsonSeviceProxy.GetNaviModelInfo("1.0", "X1", "key"));
        }

        [Fact]
        public void TheHttpSeedOfATorrentIsBuiltFromTheServersHead()
        {
            // The seed URL keeps the torrent's path after /torrent/ and drops the .torrent suffix,
            // appending map/K530/data.zip to the head.
            const string torrent = "http://bt.navi.example/torrent/map/K530/data.zip.torrent";
            server.Put("update.example/gethead.txt", "http://seed.update.example/");
            // With only update.example offering a head, that head is used.
            Assert.Equal("http://seed.update.example/map/K530/data.zip", DownConfig.GetHttpUrl(torrent));
            // The api server's own head comes first.
            server.Put("api.navi.example/gethead.txt", "http://seed.navi.example/");
            Assert.Equal("http://seed.navi.example/map/K530/data.zip", DownConfig.GetHttpUrl(torrent));
        }

        [Fact]
        public void APageIsRead()
        {
            server.Put("www.navi.example/notice.html", "<html>通知</html>");
            Assert.Equal("<html>通知</html>", OBDAREXMethod.getHtmlInfo("http://www.navi.example/notice.html"));
            // A missing page and a URL without a scheme both give an empty string instead of an
            // exception.
            Assert.Equal("", OBDAREXMethod.getHtmlInfo("http://www.navi.example/missing.html"));
            Assert.Equal("", OBDAREXMethod.getHtmlInfo("www.navi.example/notice.html"));
        }

        [Fact]
        public void AFolderIsCopiedWithProgressAndACopyErrorIsReported()
        {
            // Two levels up from CreateDirectory's result is the src folder, so the source holds
            // NaviOne/a.txt and NaviOne/sub/b.dat.
            string source = Directory.CreateDirectory(Path.Combine(folder, "src/NaviOne/sub")).Parent.Parent.FullName;
            File.WriteAllText(Path.Combine(source, "NaviOne/a.txt"), "a");
            File.WriteAllBytes(Path.Combine(source, "NaviOne/sub/b.dat"), new byte[200000]);
            string target = Path.Combine(folder, "dst");
            List<string> copied = new List<string>();
            List<long> progress = new List<long>();
            bool complete = false;
            // With isThread false, CopyFiles has finished and raised its events by the time it
            // returns, which the assertions right after it depend on.
            WindowFileCopy copy = new WindowFileCopy { isThread = false, Overwrite = true };
            // Each ItemCopied records the destination's file name and the running byte count.
            copy.ItemCopied += (s, e) => { copied.Add(Path.GetFileName(e.Destination)); progress.Add(e.CopyFizeSize); };
            copy.CopyComplete += (s, e) => complete = true;
            copy.CopyFiles(source, target);

            Assert.True(complete);
            Assert.Equal("a", File.ReadAllText(Path.Combine(target, "NaviOne/a.txt")));
            Assert.Equal(200000, new FileInfo(Path.Combine(target, "NaviOne/sub/b.dat")).Length);
            Assert.Contains("b.dat", copied);
            // The count is cumulative: 1 byte of a.txt plus 200000 of b.dat gives 200001 at the
            // end.
            Assert.Equal(200001, progress.Max());

            // A file where the copy needs a folder
            string blocked = Path.Combine(folder, "blocked");
            Directory.CreateDirectory(Path.Combine(blocked, "NaviOne"));
            // A file named sub sits where the copy must create the sub folder, so creating that
            // folder fails.
            File.WriteAllText(Path.Combine(blocked, "NaviOne/sub"), "");
            List<string> errors = new List<string>();
            // A new copier keeps the first copy's handlers from seeing this run.
            copy = new WindowFileCopy { isThread = false, Overwrite = true };
            copy.CopyError += (s, e) => errors.Add(e.Message);
            copy.CopyFiles(source, blocked);
            // Exactly one CopyError is raised, carrying the folder-creation message, rather than
            // an exception from CopyFiles.
            Assert.Equal(new[] { "创建文件夹出错！" }, errors);
        }

        [Fact]
        public void AnArchiveIsExtracted()
        {
            string archive = Path.Combine(folder, "update.zip");
            using (ZipArchive zip = ZipFile.Open(archive, ZipArchiveMode.Create))
            {
                // The map entry sits in a NaviOne folder, so extraction must create subfolders.
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("NaviOne/map.dat").Open())) w.Write("地图");
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("readme.txt").Open())) w.Write("说明");
            }
            string target = Directory.CreateDirectory(Path.Combine(folder, "out")).FullName;
            // Extract reports through events, so the test waits on this signal, up to 20 seconds,
            // for either finish or error.
            ManualResetEvent finished = new ManualResetEvent(false);
            List<string> errors = new List<string>();
            Compress compress = new Compress();
            compress.ExtractionFinished += (s, e) => finished.Set();
            compress.ExtractError += (s, e) => { errors.Add(e.errMsg); finished.Set(); };
            compress.Extract(archive, target);

            Assert.True(finished.WaitOne(20000));
            Assert.Empty(errors);
            Assert.Equal("地图", File.ReadAllText(Path.Combine(target, "NaviOne/map.dat")));
            // 12 matches the entries' unpacked lengths: each holds two Chinese characters written
            // as UTF-8 at 3 bytes apiece, so 6 + 6.
            Assert.Equal(12, Compress.getFileSize(archive));

            // Reset first, or the wait below would pass on the signal left by the first
            // extraction.
            finished.Reset();
            compress.Extract(Path.Combine(folder, "none.zip"), target);
            Assert.True(finished.WaitOne(20000));
            // A missing archive is reported through ExtractError, the only error in the list,
            // rather than thrown.
            Assert.Equal(new[] { "解压文件不存在！" }, errors);
        }

        /// <summary>
        /// A parameter file as a restore and a backup carry it: the server's XML read in, written
        /// to the device file and read back from it (WriteFile writes on a thread of its own).
        /// </summary>
        static T Restored<T>(string xml, string file, Func<T, bool> written) where T : FenrizoParams, new()
        {
            string msg;
            T restored = new T();
            // ToXML output has no results block, so one with status 1 is inserted after <root>
            // before AnalyticXML fills the object; on failure msg becomes the assertion message.
            Assert.True(restored.AnalyticXML(xml.Replace("<root>", "<root><results><status>1</status></results>"), out msg), msg);
            restored.WriteFile(file);
            T device = new T();
            // Polls up to 100 times at 100 ms, about 10 seconds, because the file may be missing,
            // locked or half written while WriteFile's thread runs; an IOException just means try
            // again.
            for (int i = 0; i < 100; i++)
            {
                Thread.Sleep(100);
                device = new T();
                try { device.readFile(file); } catch (IOException) { continue; }
                // The written check decides when the file is complete; if it never passes, the
                // last read is returned and the caller's assertion fails.
                if (written(device)) break;
            }
            return device;
        }

        /// <summary>The same, turned into XML again: it is the XML the server sent.</summary>
        static void RoundTrip<T>(T filled, string name, string file) where T : FenrizoParams, new()
        {
            // The same arguments go to every ToXML call so that both sides produce comparable
            // text.
            string xml = filled.ToXML("7", "1", "SN001", "utf-8");
            // Finding the entry's name confirms the data reached the XML before the comparison.
            Assert.Contains(name, xml);
            // The predicate waits until the device file yields exactly this XML, and the final
            // check requires it.
            Assert.Equal(xml, Restored<T>(xml, file, d => d.ToXML("7", "1", "SN001", "utf-8") == xml).ToXML("7", "1", "SN001", "utf-8"));
        }

        [Fact]
        public void ParameterFilesGoThroughXmlAndTheDeviceFile()
        {
            AddrParams book = new AddrParams();
            book.adds.Add(new AddrParams.AddrInfo { name = "公司", x = 113300000, y = 23100000, Phone = "020-1234", Address = "天河路1号", GroupCode = 1, typecode = 2 });
            book.adds.Add(new AddrParams.AddrInfo { name = "家", x = 113400000, y = 23200000, Phone = "", Address = "", GroupCode = 0 });
            book.Groups.Add(new AddrParams.GroupInfo { GroupCode = 1, GroupName = "工作" });
            RoundTrip(book, "公司", Path.Combine(folder, "addressbook.obdarex"));
            // The device file keeps 8 common-place slots; only the one in use is read back.
            book.commons.Add(new AddrParams.CommonInfo { x = 1, y = 2, AddressName = "家", AddressType = "1" });
            book.WriteFile(Path.Combine(folder, "commons.obdarex"));
            AddrParams withCommons = null;
            // The lambda rereads the file each time and reports success once a common place has
            // been read back.
            Downloads.Until(() => { withCommons = new AddrParams(); withCommons.readFile(Path.Combine(folder, "commons.obdarex")); return withCommons.commons.Count > 0; });
            Assert.Equal("家", Assert.Single(withCommons.commons).AddressName);

            CustomCamera cameras = new CustomCamera();
            cameras.Items.Add(new CustomCamera.CameraItem { type = 1, x = 113300000, y = 23100000, direction = 90, rate = 60, distance = 300, name = "测速点", tipdistance = 500 });
            RoundTrip(cameras, "测速点", Path.Combine(folder, "customcamera.obdarex"));

            HisTrackParams tracks = new HisTrackParams();
            HisTrackParams.HisTrackInfo track = new HisTrackParams.HisTrackInfo();
            HisTrackParams.HisTrackParamsInfo head = track.HisTrackParams;
            head.name = "上班";
            head.num = 2;
            // head is assigned back after editing; if HisTrackParams returns a copy, as a struct
            // property would, this is what keeps the edits.
            track.HisTrackParams = head;
            track.Points.Add(new HisTrackParams.HisTrackPoint { x = 1, y = 2 });
            track.Points.Add(new HisTrackParams.HisTrackPoint { x = 3, y = 4 });
            tracks.Hiss.Add(track);
            RoundTrip(tracks, "上班", Path.Combine(folder, "histrack.obdarex"));

            RPParams routes = new RPParams();
            RPParams.planInfo plan = new RPParams.planInfo();
            plan.Name = new RPParams.RPParamsName { name = "回家" };
            plan.start = new RPParams.RPParamsRouteplan { name = "公司", x = 1, y = 2, isSet = 1 };
            plan.end = new RPParams.RPParamsRouteplan { name = "家", x = 3, y = 4, isSet = 1 };
            // Through.Num and Avoid.Num match the number of points added to each list.
            plan.Through = new RPParams.RPParamsThrough { Num = 2 };
            plan.ThroughPoints.Add(new RPParams.RPParamsRouteplan { name = "学校", x = 5, y = 6, isSet = 1 });
            plan.ThroughPoints.Add(new RPParams.RPParamsRouteplan { name = "医院", x = 9, y = 10, isSet = 1 });
            plan.Avoid = new RPParams.RPParamsAvoid { Num = 1, SelType = 1, Distances = 500, Times = 2 };
            plan.AvoidPoints.Add(new RPParams.RPParamsRouteplan { name = "隧道", x = 7, y = 8, isSet = 1 });
            routes.plans.Add(plan);
            // The route file keeps 3 through and 5 avoid slots, filled or not.
            RPParams device = Restored<RPParams>(routes.ToXML("7", "1", "SN001", "utf-8"), Path.Combine(folder, "rpparams.obdarex"), d => d.plans.Count == 1);
            RPParams.planInfo read = Assert.Single(device.plans);
            Assert.Equal(new[] { "回家", "公司", "学校", "隧道", "家" }, new[] { read.Name.name, read.start.name, read.ThroughPoints[0].name, read.AvoidPoints[0].name, read.end.name });
            // 5 and 9 are the x of the first and second through points, 8 the y of the avoid point
            // and 500 its distance, so both through points keep their order and the avoid settings
            // survive.
            Assert.Equal(new[] { 5, 8, 500, 9 }, new[] { read.ThroughPoints[0].x, read.AvoidPoints[0].y, read.Avoid.Distances, read.ThroughPoints[1].x });
        }
    }
}
