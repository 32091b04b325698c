/*
 * Tests of the main window's backup, restore and favourites features, driven with a simulated
 * card. AttachCard builds a card folder with the program's own parameter writers and optionally
 * registers the device on the server through OwnDevice and PutDevice. It then announces the card
 * through Report, which raises the detector's private change event, and waits for the window's
 * device label. Each test ends by reporting its card removed and waiting for the label to show no
 * device. The reported list holds the cards still attached, so the test's Dispose can report them
 * gone.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrizo.Base.FileOperation.ParaInfo;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.Navione;
using GarsaVex.NaviOneDetector;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>Backup and favourites (005) from the main window's toolbar, with a card attached.</summary>
    public partial class StartTests
    {
        /// <summary>
        /// A card attached: its folder laid out as a card, reported as the WinCE detector reports
        /// a removable drive holding it (no removable drive can appear here).
        /// </summary>
        NavioneInfo AttachCard(bool registered = true, string version = "P5301-A12B3", string newversion = "", string card = null, string asn = "ASN5")
        {
            // With no card folder given, it goes under the app's folder, so every call without one
            // reuses the same card.
            card = card ?? Path.Combine(app.Folder, "card");
            string navi = Path.Combine(card, "NaviOne"), parameters = Path.Combine(navi, "NaviParamsFile");
            // Creating the deepest folder also creates the card and NaviOne folders above it,
            // which the later writes rely on.
            Directory.CreateDirectory(parameters);
            // The unit's favourites, written by the program's own writers (on a thread of theirs).
            AddrParams book = new AddrParams();
            // Two named entries are written, so the wait below knows the file is finished when it
            // reads back a count of two.
            book.adds = new List<AddrParams.AddrInfo> { new AddrParams.AddrInfo { name = "家", x = 1, y = 2, Address = "一号路" }, new AddrParams.AddrInfo { name = "公司", x = 3, y = 4, Address = "二号路" } };
            book.WriteFile(Path.Combine(parameters, "AddrParams.obdarex"));
            new HisTrackParams().WriteFile(Path.Combine(parameters, "HisTrackParams.obdarex"));
            new RPParams().WriteFile(Path.Combine(parameters, "RPParams.obdarex"));
            new CustomCamera().WriteFile(Path.Combine(parameters, "CustomCamera.obdarex"));
            // The writers work on their own thread, so the file is polled until both addresses can
            // be read back.
            Downloads.Until(() => Addresses(Path.Combine(parameters, "AddrParams.obdarex")).Length == 2);
            File.WriteAllText(Path.Combine(navi, "NaviOne.exe"), "program");
            File.WriteAllText(Path.Combine(navi, "NaviOne.dll"), "library");
            File.WriteAllText(Path.Combine(card, "NAVISYSINFO.txt"), "deviceID=SN5");
            // The ASN is padded with NUL characters to 16 chars; "ASN5" becomes those four letters
            // followed by twelve NULs.
            new pcNaviParams().SaveNaviInfo(new pcNaviParams.tagNaviInfo { SN = "SN5", Version = version, ASN = asn.PadRight(16, '\0').ToCharArray() },
                Path.Combine(navi, "navibackuptip.obdarex"));
            // An unregistered card skips the server and sign-in, which changes the device label
            // the wait below expects.
            if (registered)
                OwnDevice("5", "卡一号", "SN5", version, "", newversion);
            NavioneInfo unit = new WinCENaviDetector().GetNaviOne(card);
            Report(unit, NotfiyType.Add);
            // A registered card shows its server name before "已连接"; an unregistered one shows a
            // label ending in "]" before that suffix.
            Downloads.Until(() => app.Find<Label>("lblDevice").Text.EndsWith((registered ? "卡一号" : "]") + "已连接"));
            return unit;
        }

        /// <summary>
        /// Reads a favourites file with the program's reader and returns only the entry names, in
        /// file order.
        /// </summary>
        static string[] Addresses(string file)
        {
            AddrParams book = new AddrParams();
            book.readFile(file);
            return book.adds.Select(a => a.name).ToArray();
        }

        /// <summary>The units reported come and not yet gone: the test's Dispose reports them gone.</summary>
        readonly List<NavioneInfo> reported = new List<NavioneInfo>();

        /// <summary>The detector's report of a card that came or went.</summary>
        void Report(NavioneInfo unit, NotfiyType change)
        {
            // The list is updated before the event is raised, so Dispose still sees this card if a
            // handler throws.
            if (change == NotfiyType.Add) reported.Add(unit);
            else reported.Remove(unit);
            // The detector's event field is private, so it is fetched by reflection and its
            // delegate is invoked as the detector would invoke it. This needs a subscriber, which
            // the main window provides; with none, the value is null and the call throws.
            FieldInfo changes = typeof(NaviOneDetector).GetField("OnNaviOneChangeEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            ((NaviOneDetectorEventHandler)changes.GetValue(NaviOneDetector.Instance))(NaviOneDetector.Instance,
                new NaviOneDetectorEventArgs(new List<NavioneInfo> { unit }, new List<DiskInfo>(), change));
        }

        /// <summary>The user signed in with one device of theirs on the server.</summary>
        void OwnDevice(string id, string name, string sn, string version, string binduid = "", string newversion = "")
        {
            // The server's answer is replaced before any sign-in, so a sign-in below reads this
            // device.
            PutDevice(id, name, sn, version, binduid, newversion);
            // Signed in again unless the program holds this very device (another test may have left
            // the same SN with another name or new version).
            if (LoginUser == null || Devices.Count != 1 || Devices[0].SN != sn || Devices[0].name != name || Devices[0].newversion != newversion)
            {
                // Signing in again makes the program fetch the device list just put on the server.
                LogIn("demo", "secret");
                Downloads.Until(() => LoginUser != null && Devices.Count == 1 && Devices[0].SN == sn && Devices[0].name == name);
            }
        }

        /// <summary>The user's one device on the server.</summary>
        void PutDevice(string id, string name, string sn, string version, string binduid = "", string newversion = "")
        {
            server.Put("navione.navisite.example/pc_api/devices.xml", "<devices><device uid=\"7\"><id>" + id + "</id><name>" + name + "</name><feature>" + sn
                + "</feature><version>" + version + "</version><activatid>ASN" + id + "</activatid><upstatus>0</upstatus><binduid>" + binduid + "</binduid><newversion>" + newversion + "</newversion></device></devices>");
        }

        static List<GarsaVex.NetWork.DeviceInfo> Devices
        {
            // Devices is static, so the property is read with a null target.
            get { return (List<GarsaVex.NetWork.DeviceInfo>)common.GetProperty("Devices").GetValue(null); }
        }

        [Fact]
        public void ACardIsBackedUpRestoredAndItsBackupDeleted()
        {
            NavioneInfo card = AttachCard();
            string navi = card.NaviPath;
            app.Click("picBack");
            Control row = app.Find<Control>("local5");
            // The backup goes into a folder named by the device id given to OwnDevice, here "5".
            string backup = Path.Combine(app.Folder, "BackUp", "5");
            System.Collections.IList configured = (System.Collections.IList)typeof(Fenrizo.Navione.Back.MyNaviInfo).Assembly
                .GetType("Fenrizo.Navione.Back.Common").GetProperty("configFile").GetValue(null);
            // The count is taken before the backup so the assertion after it can show the
            // configured list was not extended.
            int items = configured.Count;

            // The handler is called directly, as a click on the row's button would call it.
            app.Call(row, "btnBack_Click", null, System.EventArgs.Empty);
            Assert.True(Seen("备份成功!"));
            // The params folder is copied with this backup's items, not added to the configured ones.
            Assert.Equal(items, configured.Count);
            Assert.Equal("program", File.ReadAllText(Path.Combine(backup, "NaviOne", "NaviOne", "NaviOne.exe")));
            Assert.Equal("deviceID=SN5", File.ReadAllText(Path.Combine(backup, "NaviParas", "NAVISYSINFO.txt")));
            Assert.NotEqual("-- : -- : --", app.On(() => row.Controls.Find("labBackTime", true)[0].Text));
            // The program's record in bin holds exactly one device, and its id is the 5 registered
            // by AttachCard.
            Assert.Equal(5, Assert.Single(Fenrizo.Navione.Back.MyNaviInfo._ReadNaviFile(Path.Combine(Running.Bin, "navi.obdarex")).NaviInfo).strID);

            // The exe is deleted so that only the restore can bring its content back.
            File.Delete(Path.Combine(navi, "NaviOne.exe"));
            app.Call(row, "btnRes_Click", null, System.EventArgs.Empty);
            Assert.True(Seen("还原成功!"));
            Assert.Equal("program", File.ReadAllText(Path.Combine(navi, "NaviOne.exe")));

            app.User.ClickLeftOn = "删除备份文件";
            app.Call(row, "btnDel_Click", null, System.EventArgs.Empty);
            // Cleared right after the call so no later dialog is answered with this caption.
            app.User.ClickLeftOn = null;
            Assert.True(Seen("删除备份文件成功!"));
            Assert.False(Directory.Exists(Path.Combine(backup, "NaviOne")));

            // No backup folder: the settings are opened.
            bool settings = false;
            app.User.Other = form => { if (form.Name == "frmSet") { settings = true; form.Close(); } };
            // The download folder is pointed at a folder that does not exist and is restored right
            // after the call, so later tests keep the real one.
            SetIni("Config", "filedown", Path.Combine(app.Folder, "gone"));
            app.Call(row, "btnBack_Click", null, System.EventArgs.Empty);
            SetIni("Config", "filedown", app.Folder);
            app.User.Other = null;
            Assert.True(Seen("请设置备份文件的路径!"));
            Assert.True(settings);
            // Reporting the removal takes the card off the reported list, so Dispose does not
            // report it again.
            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
        }

        [Fact]
        public void TheAddressBookIsUploadedClearedDownloadedRenamedAndDeleted()
        {
            NavioneInfo card = AttachCard();
            string file = Path.Combine(card.NaviPath, "NaviParamsFile", "AddrParams.obdarex");
            app.Click("picUpload");
            Form favourites = app.Find<Form>("frmRestore");
            // The upload comes before the clear, so the download below has a server copy to
            // restore both entries from.
            app.Call(favourites, "upLoadAddress");
            Assert.True(Seen("上传址簿成功."));

            app.User.ClickLeftOn = "删除";
            app.Call(favourites, "btnDelAllAdd_Click", null, System.EventArgs.Empty);
            // Clearing is written on the writers' thread, so the file is polled until it holds no
            // entries.
            Downloads.Until(() => Addresses(file).Length == 0);
            app.Call(favourites, "DownAddress");
            Downloads.Until(() => Addresses(file).SequenceEqual(new[] { "家", "公司" }));

            // A new name left empty is refused, then given.
            Control home = app.On(() => favourites.Controls.Find("0", true)[0]);
            // Runs for each dialog shown; only the name editor is handled, and both attempts
            // happen while it is open.
            app.User.Other = form =>
            {
                if (form.Name != "frmEditName") return;
                Control name = form.Controls.Find("tbName", true)[0];
                Button ok = (Button)form.Controls.Find("btnOk", true)[0];
                name.Text = "";
                // The empty name is submitted first so the refusal message asserted below is shown
                // before the real name is accepted.
                ok.PerformClick();
                name.Text = "老家";
                ok.PerformClick();
            };
            app.Call(home, "Edit");
            Assert.True(Seen("请输入名称"));
            Downloads.Until(() => Addresses(file).SequenceEqual(new[] { "老家", "公司" }));
            // The row named "1" is the second entry, "公司", so only "老家" is left.
            app.Call(app.On(() => favourites.Controls.Find("1", true)[0]), "Delete");
            Downloads.Until(() => Addresses(file).SequenceEqual(new[] { "老家" }));

            // Both user settings are reset before the removal so they do not carry into the next
            // test.
            app.User.ClickLeftOn = null;
            app.User.Other = null;
            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
        }
    }
}
