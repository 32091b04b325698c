/*
 * Drives the program's device-upgrade flows end to end against a file-backed server. Each test
 * writes the server's responses (device and version lists, zipped packages, order and install
 * pages) under server.Data, attaches a simulated card or Android unit, and then calls the forms'
 * event handlers by name. It waits for results to show up as files on the card, lines in the
 * server's kept report logs, or static status fields. OpenCardsOrder, OpenCardUpgrade, DownOnCard
 * and OpenUnitsPage set up the shared paths, and RemoveCard or a removal report ends each one.
 * app.User.Other must hold a dialog handler before the step that raises that dialog, and it is
 * cleared afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GarsaVex.Navione;
using GarsaVex.NaviOneDetector;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>My device and the map upgrade (frmMacInfoNew, frmUpdate), with a card attached.</summary>
    public partial class StartTests
    {
        /// <summary>
        /// An attached card that matches no stored device is added to the user's devices under the
        /// name frmMacInfoNew gives it. Once the server marks it upgradable, the same form offers
        /// the next version from versions.xml.
        /// </summary>
        [Fact]
        public void AnUnregisteredCardIsRegisteredAndItsUpgradeShown()
        {
            // The device list starts empty, so the attached card can only be known through the
            // registration this test waits for.
            server.Put("navione.navisite.example/pc_api/devices.xml", "<devices />");
            // The entry is keyed by the card's current version, P5301-A12B3. Its vername is the
            // text the version label shows later.
            server.Put("navione.navisite.example/pc_api/versions.xml", "<versions><version name=\"P5301-A12B3\" verno=\"P5301-A13B3\" vername=\"十三版\" verlink=\"http://navione.navisite.example/ver\" /></versions>");
            LogIn("demo", "secret");
            // The login must finish before the card is attached, so the card is checked against
            // the logged-in user's devices.
            Downloads.Until(() => LoginUser != null);
            NavioneInfo card = AttachCard(false);
            // frmMacInfoNew registers it through adddevice, under the name it gives.
            Downloads.Until(() => File.ReadAllText(Path.Combine(server.Data, "navione.navisite.example/pc_api/devices.xml")).Contains("<name>我的导航设备</name>"));
            Form info = app.Find<Form>("frmMacInfoNew");
            // The label joins the registered name and the connection state with a slash.
            Downloads.Until(() => app.On(() => info.Controls.Find("labMacName", true)[0].Text) == "我的导航设备/已连接");

            // Upgradable on the server: the new version and the upgrade button.
            server.Put("navione.navisite.example/pc_api/devices.xml", File.ReadAllText(Path.Combine(server.Data, "navione.navisite.example/pc_api/devices.xml")).Replace("<upstatus>0</upstatus>", "<upstatus>2</upstatus>"));
            // The refresh handler is called directly so the rewritten upstatus is picked up before
            // the label and button are checked.
            app.Call(info, "cldbtnRe1_Click", null, EventArgs.Empty);
            // The expected text is a fixed prefix followed by the vername from versions.xml.
            Assert.Equal("您可以升级到：十三版", app.On(() => info.Controls.Find("labVerName", true)[0].Text));
            Control upgrade = app.On(() => info.Controls.Find("btnMain1", true)[0]);
            Assert.Equal("开始升级", app.On(() => upgrade.Text));
            Assert.True(app.On(() => upgrade.Visible));

            // The test waits for the main window's device label, so the next test does not start
            // with this card still attached.
            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
        }

        /// <summary>
        /// A card's paid order in frmUpdate, to its choice of download: upgradable on the server
        /// (upstatus 2), the card at a root folder of two characters, as its drive
        /// (Programpath.Substring(0, 2)), and its two packages on the server, by BT (behind the
        /// licence check) with their HTTP seed.
        /// </summary>
        Form OpenCardsOrder(out NavioneInfo card, out Form choose)
        {
            // Each triple is: the package's file name on the server, the entry path inside the
            // zip, and the text that entry holds.
            foreach (string[] package in new[] { new[] { "app.zip", "NaviOne/NaviOne.exe", "新程序" }, new[] { "data.zip", "NaviOne/data1.ndz", "新数据" } })
            {
                MemoryStream zip = new MemoryStream();
                // The archive leaves the MemoryStream open, and disposing it writes the zip's
                // central directory. Only after that disposal does zip.ToArray return a complete
                // archive.
                using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry(package[1]).Open()))
                    writer.Write(package[2]);
                // server.Put returns the file's local path. The same bytes go to the BT host,
                // behind the order's .torrent links, and to the HTTP seed.
                File.WriteAllBytes(server.Put("bt.navi.example/torrent/map/card/" + package[0], ""), zip.ToArray());
                File.WriteAllBytes(server.Put("seed.navi.example/map/card/" + package[0], ""), zip.ToArray());
            }
            // gethead.txt gives the base address of the HTTP seed that serves the packages' data.
            server.Put("www.mapshop.example/gethead.txt", "http://seed.navi.example/");
            // The flag is cleared so the later wait on installed reflects this order's install
            // notice, not an earlier test's.
            installed = false;
            // The reports of this order only.
            File.Delete(Path.Combine(server.Data, "navione.navisite.example/kept/pc_upgrade.txt"));
            // Device id 5 is the one the order's deviceid=5 names and the one the UpdateBak/5
            // backup folder uses.
            PutDevice("5", "卡一号", "SN5", "P5301-A12B3");
            server.Put("navione.navisite.example/pc_api/devices.xml", File.ReadAllText(Path.Combine(server.Data, "navione.navisite.example/pc_api/devices.xml")).Replace("<upstatus>0</upstatus>", "<upstatus>2</upstatus>"));
            LogIn("demo", "secret");
            // The test waits for both the login and the upgradable device, so picUpgrade finds a
            // device with upstatus 2.
            Downloads.Until(() => LoginUser != null && Devices.Count == 1 && Devices[0].upstatus == "2");
            // The card is mounted at "/E", a two-character root. This gives the drive that the
            // summary's Substring(0, 2) takes.
            card = AttachCard(true, "P5301-A12B3", "", "/E");
            app.Click("picUpgrade");
            Form update = app.Find<Form>("frmUpdate");
            // The page's down link: down() takes the order, then stops at the download drive's
            // size (DriveInfo by letter); the test goes on behind it, as down() goes on after newOrder.
            string order = "deviceid=5@orderid=O5@vercode=P5301-A13B3-0800@pixel=48@filesize=1@appbturl=http://bt.navi.example/torrent/map/card/app.zip.torrent@databturl=http://bt.navi.example/torrent/map/card/data.zip.torrent";
            // In the URL's query, the command parts are separated by "@@" and the order's fields
            // by "@". The filesize and torrent links here are what the chooser reads later through
            // UrlContent.
            app.Call(update, "WebUpdate_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://navione.navisite.example/index.php?OBDAREX://cmd=update@@type=down@@" + order), ""));
            // frmChooseDownType is a control inside the update form, found recursively. It is
            // handed back through choose so tests can click its links.
            Form chosen = choose = app.On(() => (Form)update.Controls.Find("frmChooseDownType", true)[0]);
            // Everything inside app.On runs on the UI thread in this order: set the static state,
            // give the chooser the order string, then call Init. Init's return value is only
            // returned to satisfy app.On.
            app.On(() =>
            {
                UpdateState = 5;
                chosen.GetType().GetProperty("UrlContent").SetValue(chosen, order);
                return chosen.GetType().GetMethod("Init").Invoke(chosen, null);
            });
            return update;
        }

        /// <summary>
        /// The dialog handler is cleared first, so notices raised while the card is removed are not
        /// closed by a leftover handler. Deleting "/E" recursively leaves none of this card's files
        /// for a later test at the same root.
        /// </summary>
        void RemoveCard(NavioneInfo card)
        {
            app.User.Other = null;
            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
            Directory.Delete("/E", true);
        }

        /// <summary>The install's end, 下载安装已完成 (frmSetupNext), closed as the user closes it.</summary>
        volatile bool installed;

        /// <summary>Closes the notices of the install and the restore (frmSetupNext, 还原成功).</summary>
        void CloseNotices(Form form)
        {
            // Only frmShowMsg dialogs are closed. Because frmSetupNext is checked after this
            // return, it is counted only when it is also a frmShowMsg.
            if (!(form is frmShowMsg)) return;
            form.Close();
            // The flag is set only after the form is closed, so a wait on installed ends with the
            // notice already gone.
            if (form is frmSetupNext) installed = true;
        }

        /// <summary>
        /// Reads and writes frmUpdate's static field state by reflection, passing a null target. If
        /// the field did not exist, GetField would return null and the next call would throw
        /// NullReferenceException. Callers that need UI-thread access wrap it in app.On, as
        /// OpenCardsOrder does.
        /// </summary>
        static int UpdateState
        {
            get { return (int)typeof(frmUpdate).GetField("state").GetValue(null); }
            set { typeof(frmUpdate).GetField("state").SetValue(null, value); }
        }

        [Fact]
        public void ACardWithoutAnActivationCodeIsNotTakenForTheStoredDeviceWithoutOne()
        {
            // The one stored device has serial SN6 and an empty activatid, the same empty value
            // the card is attached with below.
            server.Put("navione.navisite.example/pc_api/devices.xml", "<devices><device uid=\"7\"><id>6</id><name>卡六号</name><feature>SN6</feature><version>P5301-A12B3</version><activatid></activatid><upstatus>0</upstatus></device></devices>");
            LogIn("demo", "secret");
            Downloads.Until(() => LoginUser != null && Devices.Count == 1);
            // Shown as a card of no device of the user's (its serial is another).
            NavioneInfo card = AttachCard(false, asn: "");
            // The user's only device still has serial SN6, so the card with no activation code was
            // not matched to it.
            Assert.Equal("SN6", Devices[0].SN);
            Report(card, NotfiyType.Remove);
        }

        [Fact]
        public void ACardsPaidMapUpgradeIsDownloadedBackedUpInstalledAndActivated()
        {
            NavioneInfo card;
            // choose is declared in the same statement and filled by OpenCardsOrder's out
            // parameter.
            Form choose, update = OpenCardsOrder(out card, out choose);
            try
            {
                bool ended = false;
                // OnUpdateEnded is looked up by name on common, and the handler is added with a
                // null target, so it is a static event. The handler only records that the update
                // ended.
                EventUpdateEnded onEnded = () => ended = true;
                common.GetEvent("OnUpdateEnded").AddEventHandler(null, onEnded);
                // The dialog handler closes the install and restore notices as they appear and
                // sets installed when frmSetupNext closes.
                app.User.Other = CloseNotices;
                // Clicking the download link starts the order's two package downloads, and
                // everything after runs without the test clicking further.
                app.Call(choose, "dl_linklbl_LinkClicked", null, null);
                // Downloaded, the card backed up (only then), unpacked and copied onto the card, installed.
                Downloads.Until(() => installed, 120);
                // The backup holds the card's content from before the upgrade ("program"), while
                // the card now holds the packages' entries.
                Assert.Equal("program", File.ReadAllText(Path.Combine(app.Folder, "UpdateBak", "5", "Card", "NaviOne", "NaviOne.exe")));
                Assert.Equal("新程序", File.ReadAllText("/E/NaviOne/NaviOne.exe"));
                Assert.Equal("新数据", File.ReadAllText("/E/NaviOne/data1.ndz"));
                string kept = Path.Combine(server.Data, "navione.navisite.example/kept/pc_upgrade.txt");
                // The server keeps each pc_upgrade report in pc_upgrade.txt. OpenCardsOrder
                // deleted that file, so both commands come from this order.
                Assert.Contains("CMD=down", File.ReadAllText(kept));
                Assert.Contains("CMD=install", File.ReadAllText(kept));

                // The activation page: unpaid, nothing is activated; paid, its code goes onto the card.
                string activation = "http://navione.navisite.example/index.php?mod=pc_upgrade&UID=7&DeviceId=5&CMD=install";
                // The first call finds no 5.html on the server, so the code on the card must stay
                // unchanged and the update must not count as ended.
                app.Call(update, "WebUpdate_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri(activation), ""));
                Assert.NotEqual("ACT5ACT5ACT5ACT5", new autoVersion().GetASN("/E/NaviOne/naviasn.obdarex"));
                Assert.False(ended);
                // The hidden field's value is a set of "~"-separated key=value pairs. Its ASN
                // value is what the second navigation writes to the card.
                server.Put("navione.navisite.example/pc_upgrade/5.html", "<html><title>安装</title><input type=\"hidden\" id=\"hiddenActivateInfoForPC\" value=\"LinkDeviceId=5~ASN=ACT5ACT5ACT5ACT5~Ver=P5301-A13B3~desid=1~mac=00\"/></html>");
                app.Call(update, "WebUpdate_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri(activation), ""));
                Assert.Equal("ACT5ACT5ACT5ACT5", new autoVersion().GetASN("/E/NaviOne/naviasn.obdarex"));
                // The update ends only once activation has succeeded, which is why ended was still
                // false after the unpaid visit.
                Assert.True(ended);
                // The handler is removed before the finally block, so later tests' update ends do
                // not reach this closure.
                common.GetEvent("OnUpdateEnded").RemoveEventHandler(null, onEnded);
            }
            finally
            {
                // The activation page is deleted so later orders for device 5 start unpaid.
                File.Delete(Path.Combine(server.Data, "navione.navisite.example/pc_upgrade/5.html"));
                RemoveCard(card);
            }
        }

        [Fact]
        public void ACardsUpgradePagesRetryOrCancelReinstallsOrRestoresTheCardFromItsBackup()
        {
            NavioneInfo card;
            Form choose, update = OpenCardsOrder(out card, out choose);
            try
            {
                app.User.Other = CloseNotices;
                app.Call(choose, "dl_linklbl_LinkClicked", null, null);
                Downloads.Until(() => installed, 120);
                string kept = Path.Combine(server.Data, "navione.navisite.example/kept/pc_upgrade.txt");
                // The same retryorcancel link is followed twice. Which choice it takes depends on
                // ClickLeftOn, which the dialog handling reads when the question appears.
                WebBrowserNavigatingEventArgs retryOrCancel = new WebBrowserNavigatingEventArgs(new Uri("http://navione.navisite.example/index.php?OBDAREX://cmd=update@@type=retryorcancel@@orderid=O5@deviceid=5@pixel=48@vercode=P5301-A13B3-0800"), "");
                // 重新安装: the order goes back a step (CMD=prev) and the upgrade page opens again.
                app.User.ClickLeftOn = "重新安装";
                app.Call(update, "WebUpdate_Navigating", null, retryOrCancel);
                // ClickLeftOn is cleared before the second navigation, which then takes the
                // restore path checked below.
                app.User.ClickLeftOn = null;
                Assert.Contains("CMD=prev", File.ReadAllText(kept));
                // Only the step back has been reported so far. A cancel would mean the first
                // choice restored the card.
                Assert.DoesNotContain("CMD=cancel", File.ReadAllText(kept));
                // 还原设备: frmCancelUpdate puts the card back from its backup, the address book too,
                // and then reports the cancel.
                File.WriteAllText(Directory.CreateDirectory(Path.Combine(app.Folder, "UpdateBak", "5", "AddrHisTrak")).FullName + "/book.txt", "地址簿");
                ((GarsaVex.NetWork.DeviceInfo)common.GetProperty("LinkDevice").GetValue(null)).Path.AddressBookPath = "/E/NaviOne/NaviParamsFile/";
                // frmUpdate is found again because the reinstall choice opened the upgrade page
                // anew.
                app.Call(app.Find<Form>("frmUpdate"), "WebUpdate_Navigating", null, retryOrCancel);
                // The cancel is reported only after the restore, so waiting for it means the card
                // and book are back.
                Downloads.Until(() => File.ReadAllText(kept).Contains("CMD=cancel"), 30);
                Assert.Equal("地址簿", File.ReadAllText("/E/NaviOne/NaviParamsFile/book.txt"));
                Assert.Equal("program", File.ReadAllText("/E/NaviOne/NaviOne.exe"));
                // After the restore and cancel, frmUpdate's static state is back at 0.
                Assert.Equal(0, UpdateState);
            }
            finally
            {
                RemoveCard(card);
            }
        }

        [Fact]
        public void ACardsPackagesImportedFromLocalFilesAreBackedUpAndInstalled()
        {
            NavioneInfo card;
            Form choose, update = OpenCardsOrder(out card, out choose);
            // pick is read by the dialog handler below. Each pass of the loop sets it before the
            // import link that opens the file dialog.
            string pick = null;
            try
            {
                app.User.Other = form =>
                {
                    CloseNotices(form);
                    // Only the Mono file dialog is handled. Every other form falls through after
                    // CloseNotices.
                    if (form.GetType().FullName != "System.Windows.Forms.CommonDialog+DialogForm") return;
                    // Mono's file dialog: the file's name typed, then its Open button.
                    form.Controls.OfType<ComboBox>().Last(c => c.GetType() == typeof(ComboBox)).Text = pick;
                    form.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
                };
                // The app's package, then the data's: each copied into the download folder; with both
                // there, the card is backed up and the same install follows. As a user does, the
                // data's is picked once the app's import has ended and its panel has closed (a new
                // import stops the one under way).
                Control importing = app.On(() => update.Controls.Find("panel4", true)[0]);
                foreach (string package in new[] { "app", "data" })
                {
                    // Each pass waits until panel4 is hidden, meaning the previous import has
                    // ended, because a new import stops one that is still running.
                    Downloads.Until(() => !app.On(() => importing.Visible));
                    pick = Path.Combine(server.Data, "seed.navi.example/map/card/" + package + ".zip");
                    // The handler name is built from the package, so the loop calls
                    // xl_import_app_LinkClicked and then xl_import_data_LinkClicked.
                    app.Call(choose, "xl_import_" + package + "_LinkClicked", null, null);
                }
                // No network download is involved, so the wait for the install notice is 60
                // seconds, shorter than the download tests'.
                Downloads.Until(() => installed, 60);
                Assert.Equal("program", File.ReadAllText(Path.Combine(app.Folder, "UpdateBak", "5", "Card", "NaviOne", "NaviOne.exe")));
                Assert.Equal("新程序", File.ReadAllText("/E/NaviOne/NaviOne.exe"));
                Assert.Equal("新数据", File.ReadAllText("/E/NaviOne/data1.ndz"));
            }
            finally
            {
                RemoveCard(card);
            }
        }

        [Fact]
        public void TheCardSizeDialogOfTheUpgradeGoesOnWithItsButtonAndStopsWithItsClose()
        {
            // down() goes on only on OK (its card size check stands behind the drive reads).
            DialogResult[] answers = app.On(() => new[] { "btnOk", "btnExit" }.Select(button =>
            {
                // The dialog is built with 2.0 and true and disposed after each click, so the
                // second button gets a fresh dialog.
                using (Fenrizo.Base.Update.UIForm.frmCardSize size = new Fenrizo.Base.Update.UIForm.frmCardSize(2.0, true))
                {
                    size.Show();
                    // Control.OnClick is protected, so it is called by reflection. This raises the
                    // click on whichever control has the button's name.
                    typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(size.Controls.Find(button, true)[0], new object[] { EventArgs.Empty });
                    return size.DialogResult;
                }
            }).ToArray());
            // btnOk sets OK and btnExit sets Cancel, in the order the names were listed.
            Assert.Equal(new[] { DialogResult.OK, DialogResult.Cancel }, answers);
        }

        [Fact]
        public void ACardsMapUpgradeCancelledWhileDownloadingAsksWhyAndStopsItsDownloads()
        {
            // A slow seed: still downloading when the user cancels.
            server.Put("seed.navi.example/speed.txt", "1");
            NavioneInfo card;
            // With the slow seed in place, the order's downloads are still running when the cancel
            // button is clicked.
            Form choose, update = OpenCardsOrder(out card, out choose);
            try
            {
                app.Call(choose, "dl_linklbl_LinkClicked", null, null);
                // The two package downloads are registered under the device id "5", so their count
                // shows both have started.
                Downloads.Until(() => GarsaVex.Down.DownManage.GetDownloadsbyName("5").Count == 2);
                bool refused = false;
                // The handler records whether the confirm button is disabled before a reason is
                // typed, then types a reason and confirms.
                app.User.Other = form =>
                {
                    if (!(form is frmCancelReason)) return;
                    Button confirm = (Button)form.Controls.Find("configSubtim", true)[0];
                    refused = !confirm.Enabled;
                    form.Controls.Find("reason", true)[0].Text = "太慢了";
                    confirm.PerformClick();
                };
                // The cancel handler belongs to the frmDownload control inside the update form. It
                // returns only after the reason dialog has been handled.
                app.Call(app.On(() => update.Controls.Find("frmDownload", true)[0]), "btnCancel_Click", null, EventArgs.Empty);
                Assert.True(refused);
                // The typed reason is sent with the cancel report, as the CancelReason field.
                Assert.Contains("CMD=cancel&CancelReason=太慢了", File.ReadAllText(Path.Combine(server.Data, "navione.navisite.example/kept/pc_upgrade.txt")));
                Assert.Equal(0, UpdateState);
                // The downloads registered under "5" are stopped after the cancel, within 30
                // seconds.
                Downloads.Until(() => GarsaVex.Down.DownManage.GetDownloadsbyName("5").Count == 0, 30);
            }
            finally
            {
                File.Delete(Path.Combine(server.Data, "seed.navi.example/speed.txt"));
                // The packages' partial downloads, which another upgrade would go on from.
                foreach (string partial in Directory.GetFiles(Path.Combine(app.Folder, "DownLoad"), "*.zip.*"))
                    File.Delete(partial);
                RemoveCard(card);
            }
        }

        [Fact]
        public void AGalnotecUnitsPageAsksForTheLoginAgainAndTurnsToTheUser()
        {
            // The current page is captured so the wait below can tell the page opened for the new
            // unit from the one shown before.
            Form earlier = app.Find<Form>("frmMyNaviEquipment");
            string unit = AttachAndroid("7");
            // Its device page, opened anew for it: frmDevice, through shellFenrizoDevice, showing frmWeb.
            Form page = null;
            // The assignment inside the condition keeps the found form in page once the condition
            // holds.
            Downloads.Until(() => (page = app.Find<Form>("frmMyNaviEquipment")) is Fenrizo.Navione.Update.frmDevice && page != earlier);
            Control web = app.On(() => page.Controls.OfType<AppNavi.UIControl.frmWeb>().First());
            bool asked = false;
            app.User.Other = form =>
            {
                if (!(form is frmLogin)) return;
                asked = true;
                form.Controls.Find("txtUserName", true)[0].Text = "demo";
                form.Controls.Find("txtPassWord", true)[0].Text = "secret";
                // picLogin_Click is private, so it is called by reflection with a null sender, as
                // a click on the login picture would.
                form.GetType().GetMethod("picLogin_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });
            };
            // Signed out, the page shows no unit.
            Fenrizo.Navione.Update.frmDevice device = (Fenrizo.Navione.Update.frmDevice)page;
            // linkDeviceId is zeroed on the UI thread, so the 1 checked later can only come from
            // the relogin.
            app.On(() => device._UpdateParameters.linkDeviceId = 0);
            // The user is signed out, so the relogin command has to ask for a login.
            LoginUser = null;
            app.Call(web, "webDevice_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://navione.navisite.example/index.php?OBDAREX://cmd=login@@type=relogin"), ""));
            // The handler is cleared right after the navigation returns. The login dialog was
            // therefore handled before that call came back, as the next assert confirms.
            app.User.Other = null;
            Assert.True(asked);
            Assert.Equal("demo", LoginUser.username);
            // The page was told of the login: it turns to the unit the user signed in with.
            Assert.Equal(1, app.On(() => device._UpdateParameters.linkDeviceId));

            DetachAndroid(unit);
        }

        [Fact]
        public void AGalnotecCardsPaidUpgradeIsDownloadedUnpackedAndActivated()
        {
            // Its packages on a BT host whose torrents name their HTTP seed, and its order's install page.
            string link = "http://navione.navisite.example/index.php?OBDAREX://cmd=update@@type=down@@vercode=K5301-A13B3@deviceid=5@filesize=0.01GB";
            server.Put("pnd.navi.example/webseed.txt", "");
            foreach (string package in new[] { "databturl=data/G530/data.zip=custom.dat", "mapbturl=map/G531/map.zip=map1.ndz", "appbturl=app/G5301/A13/app.zip=NaviOne/NaviOne.exe" })
            {
                string[] parts = package.Split('=');
                MemoryStream zip = new MemoryStream();
                using (System.IO.Compression.ZipArchive archive = new System.IO.Compression.ZipArchive(zip, System.IO.Compression.ZipArchiveMode.Create, true))
                using (StreamWriter writer = new StreamWriter(archive.CreateEntry(parts[2]).Open()))
                    writer.Write("新版本：" + parts[2]);
                File.WriteAllBytes(server.Put("pnd.navi.example/" + parts[1], ""), zip.ToArray());
                link += "@" + parts[0] + "=http://pnd.navi.example/" + parts[1] + ".torrent";
            }
            // The install page is named by the card's serial, SN5. Its hidden field gives the new
            // activation code and the full version code that the linked device takes on.
            server.Put("navione.navisite.example/upgrade/SN5.html", "<html><input type=\"hidden\" id=\"hiddenActivateInfoForPC\" value=\"升级完成~ActiveCode:NEWASN5NEWASN5XY~VerCode=K5301-A13B3-1234567\"/></html>");
            DownOnCard(link, upgrade =>
            {
                // Downloaded and unpacked, its install page's activation code is kept on the card and reaches the main window.
                GarsaVex.NetWork.DeviceInfo linked = (GarsaVex.NetWork.DeviceInfo)common.GetProperty("LinkDevice").GetValue(null);
                // The activation code reaches LinkDevice only after download, unpacking and the
                // install page are done, so the wait allows 60 seconds.
                Downloads.Until(() => linked.ASN == "NEWASN5NEWASN5XY", 60);
                Assert.Equal("K5301-A13B3-1234567", linked.version);
                Assert.True(Seen("升级成功"));
                Assert.Equal("NEWASN5NEWASN5XY", new autoVersion().GetASN(Path.Combine(app.Folder, "card", "NaviOne", "naviasn.obdarex")));
                // The new program's folder at the drive root is gone once the upgrade is done.
                Assert.False(Directory.Exists("/NewNavione"));
            });
        }

        [Fact]
        public void AGalnotecCardsUpgradeCancelledWhileDownloadingDropsItsDownloads()
        {
            // Its three packages on the BT host (no peer or HTTP seed serves their data here).
            string link = "http://navione.navisite.example/index.php?OBDAREX://cmd=update@@type=down@@vercode=K5301-A13B3@deviceid=5@filesize=0.01GB";
            foreach (string package in new[] { "databturl=data/K630/data.zip", "mapbturl=map/K631/map.zip", "appbturl=app/K6301/A13/app.zip" })
            {
                // Each torrent path holds a short text, not a real archive, so the downloads
                // cannot finish before the cancel.
                server.Put("bt.navi.example/torrent/" + package.Split('=')[1], "包");
                link += "@" + package.Replace("=", "=http://bt.navi.example/torrent/") + ".torrent";
            }
            DownOnCard(link, upgrade =>
            {
                // These are the names the fetched torrents take in the DownLoad folder. Waiting
                // for all three means every download of the order has started.
                string[] torrents = new[] { "K630.zip.torrent", "K631.zip.torrent", "K6301-A13.zip.torrent" }.Select(name => Path.Combine(app.Folder, "DownLoad", name)).ToArray();
                Downloads.Until(() => torrents.All(File.Exists));
                // The user cancels: the order's downloads are deleted and the bar is hidden.
                Control bar = app.On(() => upgrade.Controls.Find("ucSetup1", true)[0]);
                // The setup bar has exactly one button, clicked on the UI thread. app.On needs a
                // value, so 0 is returned.
                app.On(() => { bar.Controls.OfType<Button>().Single().PerformClick(); return 0; });
                Assert.DoesNotContain(torrents, File.Exists);
                Assert.False(app.On(() => bar.Visible));
            });
        }

        /// <summary>A GALNOTEC card with a new version on the server: 一键升级 opens frmFenrizoUpdate through shellFenrizoUpdate.</summary>
        Form OpenCardUpgrade(out NavioneInfo card)
        {
            // A user still logged in from an earlier test: the unit page takes the new version from pc_api too.
            server.Put("navione.navisite.example/pc_api/versions.xml", "<versions><version name=\"K5301-A12B3\" verno=\"K5301-A13B3\" /></versions>");
            // The card is attached with its current version and the new one the unit page offers,
            // so picUpgrade opens the upgrade form.
            card = AttachCard(true, "K5301-A12B3", "K5301-A13B3");
            app.Click("picUpgrade");
            Form upgrade = null;
            // The form is found by polling, because the upgrade form opens after the click has
            // returned.
            Downloads.Until(() => (upgrade = app.Find<Form>("frmFenrizoUpdate")) != null);
            return upgrade;
        }

        /// <summary>The card's upgrade page's down link followed and what follows checked; then the card is removed.</summary>
        void DownOnCard(string link, Action<Form> check)
        {
            NavioneInfo card;
            Form upgrade = OpenCardUpgrade(out card);
            try
            {
                // The link is passed straight to the page's navigating handler, as if the page had
                // followed it.
                app.Call(upgrade, "webMain_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri(link), ""));
                // check runs inside the try, so the new program's folder is removed even when an
                // assert in check fails.
                check(upgrade);
            }
            finally
            {
                // The new program's folder, made at the card's drive root: this machine's root here.
                if (Directory.Exists("/NewNavione")) Directory.Delete("/NewNavione", true);
            }

            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
        }

        [Fact]
        public void AGalnotecUnitsPageStartsTheUpgradeOfItsPaidOrderOntoTheUnit()
        {
            // The order's download service, paid: check, the map by BT, the order's unit awaited (1005), unpack, copy onto the unit.
            MemoryStream package = new MemoryStream();
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(package, System.IO.Compression.ZipArchiveMode.Create, true))
                foreach (string name in new[] { "NaviOne/data1.ndz", "安装包/K5301.apk" })
                    using (StreamWriter writer = new StreamWriter(zip.CreateEntry(name).Open()))
                        writer.Write("新版本：" + name);
            // The archive goes both to the BT host, behind the order's .torrent URL, and to the
            // HTTP seed that gethead.txt names for the api host.
            File.WriteAllBytes(server.Put("bt.navi.example/torrent/map/K530/data.zip", ""), package.ToArray());
            File.WriteAllBytes(server.Put("seed.navi.example/map/K530/data.zip", ""), package.ToArray());
            server.Put("api.navi.example/gethead.txt", "http://seed.navi.example/");
            // The order is keyed by the unit's serial, SN9. Its tasks are numbered 1 to 6 across
            // the check, BT and status lists, and NeedSize "0" asks for no free space.
            server.Put("api.navi.example/upgrade/SN9.json", "{\"OrderID\":\"O9\",\"VerCode\":\"K5301-A13B3\",\"NeedSize\":\"0\","
                + "\"TaskCheck\":[{\"Number\":1,\"TaskName\":\"升级检测\",\"NavioneCheck\":true}],"
                + "\"TaskDownBT\":[{\"Number\":2,\"TaskName\":\"下载地图\",\"Url\":\"http://bt.navi.example/torrent/map/K530/data.zip.torrent\"}],"
                + "\"TaskStatusNotice\":[{\"Number\":3,\"TaskName\":\"下载完成\",\"Status\":1005},{\"Number\":4,\"TaskName\":\"解压中\",\"Status\":1006},{\"Number\":5,\"TaskName\":\"拷贝中\",\"Status\":1008},{\"Number\":6,\"TaskName\":\"拷贝完成\",\"Status\":1009}]}");
            Form earlier = app.Find<Form>("frmMyNaviEquipment");
            string unit = AttachAndroid("7");
            Form page = null;
            Downloads.Until(() => (page = app.Find<Form>("frmMyNaviEquipment")) is Fenrizo.Navione.Update.frmDevice && page != earlier);
            Control web = app.On(() => page.Controls.OfType<AppNavi.UIControl.frmWeb>().First());

            // SetupStatus is reset to None so the wait for CopyEnd cannot be met by a value left
            // from an earlier upgrade.
            Fenrizo.Base.Core.CoreManager.SetupStatus = Fenrizo.Base.Update.Task.EnumSetupStatus.None;
            app.Call(web, "webDevice_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://api.navi.example/index.php?OBDAREX://cmd=update@@type=start"), ""));
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.SetupStatus == Fenrizo.Base.Update.Task.EnumSetupStatus.CopyEnd, 120);
            // The map data lands under the unit's tflash folder, keeping its NaviOne path from the
            // zip.
            Assert.Equal("新版本：NaviOne/data1.ndz", File.ReadAllText(Path.Combine(unit, "tflash", "NaviOne", "data1.ndz")));
            // The apk, packed under its own folder in the zip, ends up in the unit's data/app
            // folder.
            Assert.True(File.Exists(Path.Combine(unit, "data", "app", "K5301.apk")));

            DetachAndroid(unit);
        }

        /// <summary>The device page of the Android unit AttachAndroid gave: frmDevice and its frmWeb.</summary>
        Control OpenUnitsPage(Form earlier, out Fenrizo.Navione.Update.frmDevice device)
        {
            Form page = null;
            // The page is polled until it is a frmDevice and not the earlier page. Its frmWeb is
            // then read on the UI thread.
            Downloads.Until(() => (page = app.Find<Form>("frmMyNaviEquipment")) is Fenrizo.Navione.Update.frmDevice && page != earlier);
            device = (Fenrizo.Navione.Update.frmDevice)page;
            return app.On(() => page.Controls.OfType<AppNavi.UIControl.frmWeb>().First());
        }

        [Fact]
        public void AGalnotecUnitsPageLinkCommandLinksTheAttachedUnit()
        {
            Form earlier = app.Find<Form>("frmMyNaviEquipment");
            string unit = AttachAndroid("7");
            Fenrizo.Navione.Update.frmDevice device;
            Control web = OpenUnitsPage(earlier, out device);
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.LinkNavione != null);
            // The link made when the unit was attached is cleared, so the next wait only passes
            // through the page's link command.
            Fenrizo.Base.Core.CoreManager.LinkNavione = null;
            // The page's link command: a detection pass, and the unit it finds is the linked one.
            app.Call(web, "webDevice_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://api.navi.example/index.php?OBDAREX://cmd=nav@@type=link"), ""));
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.LinkNavione != null, 20);
            Assert.Equal("SN9", Fenrizo.Base.Core.CoreManager.LinkNavione.SN);
            // The page's parameters take the same unit, read on the UI thread.
            Assert.Equal("SN9", app.On(() => device._UpdateParameters.DevItem.SN));

            DetachAndroid(unit);
            // Detaching the unit clears the link, and the test waits for that before finishing.
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.LinkNavione == null);
        }

        [Fact]
        public void TwoUnitsOnTheDevicePageAskWhichToLinkAndTheChosenOnesPaidUpgradeStarts()
        {
            // SN8's order has one task, with status 1006. The test waits later for SetupStatus
            // Compressing to show this order started.
            server.Put("api.navi.example/upgrade/SN8.json", "{\"OrderID\":\"O8\",\"VerCode\":\"K5301-A13B3\",\"NeedSize\":\"0\",\"TaskStatusNotice\":[{\"Number\":1,\"TaskName\":\"解压中\",\"Status\":1006}]}");
            Form earlier = app.Find<Form>("frmMyNaviEquipment");
            string unit = AttachAndroid("7");
            Fenrizo.Navione.Update.frmDevice device;
            OpenUnitsPage(earlier, out device);
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.LinkNavione != null);
            string[] listed = null;
            app.User.Other = form =>
            {
                if (!(form is AppNavi.UIForm.formSelDevice)) return;
                AppNavi.UIControl.DeviceControl[] units = form.Controls.Find("pnlDevices", true)[0].Controls.OfType<AppNavi.UIControl.DeviceControl>().ToArray();
                // The serials are sorted so the check below does not depend on the order in which
                // the dialog lists its units.
                listed = units.Select(u => ((NavioneInfo)u.Tag).SN).OrderBy(sn => sn).ToArray();
                // control_MouseClick is private, so it is called by reflection on SN8's control
                // with null arguments, as a mouse click would.
                typeof(AppNavi.UIControl.DeviceControl).GetMethod("control_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(units.First(u => ((NavioneInfo)u.Tag).SN == "SN8"), new object[] { null, null });
            };
            Fenrizo.Base.Core.CoreManager.SetupStatus = Fenrizo.Base.Update.Task.EnumSetupStatus.None;
            // The second unit has its own serial and version and the same tflash path. A Changed
            // report for it puts two units on the page at once.
            NavioneInfo second = new NavioneInfo { SN = "SN8", Ver = "K5301-A12B3", IsAndorid = true, IsGALNOTEC = true, NaviPath = "/tflash/NaviOne/" };
            Report(second, NotfiyType.Changed);
            // The dialog appears only once the second unit has been reported, and its handler
            // fills listed.
            Downloads.Until(() => listed != null);
            app.User.Other = null;
            Assert.Equal(new[] { "SN8", "SN9" }, listed);
            // The pick is linked, and becomes the page's unit, once the dialog's handlers have run.
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.LinkNavione == second && app.On(() => device._UpdateParameters.DevItem) == second);
            // The shift starts the upgrade of SN8's paid order.
            Downloads.Until(() => Fenrizo.Base.Core.CoreManager.SetupStatus == Fenrizo.Base.Update.Task.EnumSetupStatus.Compressing, 20);

            // The second unit is reported as Outing before the first is detached, so both leave
            // the page.
            Report(second, NotfiyType.Outing);
            DetachAndroid(unit);
        }

        [Fact]
        public void AGalnotecCardsUpgradePageKeepsTheActivationCodeItGivesAndTurnsToMyDevice()
        {
            NavioneInfo card;
            Form upgrade = OpenCardUpgrade(out card);
            // The finish link carries the activation code in its activecode field, which the form
            // writes to the card's naviasn file.
            app.Call(upgrade, "webMain_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://navione.navisite.example/index.php?OBDAREX://cmd=update@@type=finish@@activecode=ACT5ACT5ACT5ACT5"), ""));
            // The page's finish link: the activation code it gives is kept on the card.
            Assert.Equal("ACT5ACT5ACT5ACT5", new autoVersion().GetASN(Path.Combine(app.Folder, "card", "NaviOne", "naviasn.obdarex")));

            app.Call(upgrade, "webMain_Navigating", null, new WebBrowserNavigatingEventArgs(new Uri("http://navione.navisite.example/index.php?OBDAREX://cmd=goto@@type=mynav"), ""));
            // The goto mynav link opens the unit's device page, a frmDevice, under the
            // frmMyNaviEquipment name.
            Assert.IsType<Fenrizo.Navione.Update.frmDevice>(app.Find<Form>("frmMyNaviEquipment"));

            Report(card, NotfiyType.Remove);
            Downloads.Until(() => app.Find<Label>("lblDevice").Text == "设备未连接");
        }

        [Fact]
        public void ACameraPackFromTheHomePageIsDownloadedUnpackedOntoTheUnitAndReported()
        {
            // The pack, its torrent made from it on the BT host and its data served by the seed.
            MemoryStream pack = new MemoryStream();
            using (System.IO.Compression.ZipArchive zip = new System.IO.Compression.ZipArchive(pack, System.IO.Compression.ZipArchiveMode.Create, true))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("camera.dat").Open()))
                writer.Write("电子眼数据");
            File.WriteAllBytes(server.Put("bt.navi.example/torrent/sp/K530/camera.zip", ""), pack.ToArray());
            File.WriteAllBytes(server.Put("seed.navi.example/sp/K530/camera.zip", ""), pack.ToArray());
            server.Put("api.navi.example/gethead.txt", "http://seed.navi.example/");
            // spsize is the pack's byte length, and spver 3 is the number the camera report later
            // sends as CameraNO=3.
            server.Put("navione.navisite.example/pc_api/sps.xml", "<sps><sp version=\"K5301-A12B3\" type=\"cameraver\" name=\"电子眼\" spbturl=\"http://bt.navi.example/torrent/sp/K530/camera.zip.torrent\" spsize=\"" + pack.Length + "\" spver=\"3\" /></sps>");
            string unit = AttachAndroid("7");
            Form info = app.Find<Form>("frmMacInfoNew");
            ucSPInfo card = null;
            // The camera pack's panel appears inside plTh once sps.xml has been read for the
            // attached unit. The test allows 40 seconds.
            Downloads.Until(() => (card = app.On(() => info.Controls.Find("plTh", true)[0].Controls.OfType<ucSPInfo>().FirstOrDefault())) != null, 40);

            // Its update button opens frmSPSingle; once it says it is done, the user clicks OK.
            app.Main.BeginInvoke(new MethodInvoker(() => card.Controls.OfType<Button>().First().PerformClick()));
            string reports = Path.Combine(server.Data, "navione.navisite.example/kept/cldpnd.txt");
            // The install report is sent before the success dialog is closed, so the report file
            // is polled first.
            Downloads.Until(() => File.Exists(reports) && File.ReadAllText(reports).Contains("CMD=camerainstalled"), 60);
            Form installer = null;
            // The dialog is found among the open forms by its title prefix, so it is matched only
            // after it reports success.
            Downloads.Until(() => (installer = app.On(() => Application.OpenForms.OfType<frmSPSingle>().FirstOrDefault(f => f.Text.StartsWith("更新成功")))) != null);
            app.Call(installer, "btnOk_Click", null, EventArgs.Empty);
            Assert.Contains("CameraNO=3", File.ReadAllText(reports));
            // The pack's entry lands somewhere under the unit's folder. Exactly one camera.dat
            // must exist there, holding the pack's text.
            Assert.Equal("电子眼数据", File.ReadAllText(Directory.GetFiles(unit, "camera.dat", SearchOption.AllDirectories).Single()));
            // After OK, the pack's panel leaves plTh, so no pending camera update is shown.
            Downloads.Until(() => app.On(() => info.Controls.Find("plTh", true)[0].Controls.Count) == 0);

            DetachAndroid(unit);
        }
    }
}
