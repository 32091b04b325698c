/*
 * Tests of how navigation units are found and read: a card folder through WinCEDeviceNaviReader
 * and NaviDetectUtil, and Android units laid out as folders under the ADB_DEVICES path. The
 * constructor gives each test its own temp folder, points the working folder at bin and writes the
 * system.ini the program reads its download folder from. The Android tests turn on IsAdbRun, start
 * the detector and call CheckDeivceIn themselves, then delete a unit's folder to remove it. The
 * last test runs the older polling checkNaviMain on its own thread and waits on its events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenrizo.Base.Core;
using Fenrizo.Base.Model.Enums;
using GarsaVex.ADB;
using GarsaVex.Navione;
using GarsaVex.NaviOneDetector;
using Xunit;

namespace pcNaviOne.Tests
{
    /// <summary>
    /// Navigation units: a card read from its folder (no removable drive can appear here) and an
    /// Android unit served by the adb stand-in, found by the detector as CoreManager hears it.
    /// </summary>
    [Collection("server")]
    public class DeviceTests
    {
        /// <summary>
        /// A new GUID per instance keeps each test's folder separate, since xUnit builds a new
        /// instance for each test.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "pcnavione-device-" + Guid.NewGuid().ToString("N"));

        public DeviceTests()
        {
            Directory.CreateDirectory(folder);
            // adb.exe and cmd.exe are looked for in the working folder, as the program runs from bin/.
            Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
            // The tests put each Android unit in its own subfolder of this path, with its files
            // under tflash/NaviOne.
            Environment.SetEnvironmentVariable("ADB_DEVICES", Path.Combine(folder, "devices"));
            // The folder the program copies device files through (FileLog.TempPath).
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "[Config]\r\nfiledown=" + folder + "/\r\n");
        }

        /// <summary>A unit's navibackuptip.obdarex, written by the program's own writer.</summary>
        static void BackupTip(string naviFolder, string sn, string version, string asn)
        {
            Directory.CreateDirectory(naviFolder);
            pcNaviParams.tagNaviInfo tip = new pcNaviParams.tagNaviInfo { SN = sn, Version = version, ASN = asn.PadRight(16, '\0').ToCharArray(), MapVersion = "10.05" };
            // The assertion makes a failed write stop the test here, not later at a read.
            Assert.True(new pcNaviParams().SaveNaviInfo(tip, Path.Combine(naviFolder, "navibackuptip.obdarex")));
        }

        [Fact]
        public void ACardIsReadAndWhatIsSavedIsReadAgain()
        {
            // The path ends in "/" so file names are appended to it by plain concatenation;
            // ScanPath's answer is compared without that slash.
            string navi = Path.Combine(folder, "card", "NaviOne") + "/";
            BackupTip(navi, "SN0001", "K5301-A12B3", "ASN0001");
            File.WriteAllText(navi + "manifest.obdarex", "KLD2015X11A09231\r\n");
            WinCEDeviceNaviReader reader = new WinCEDeviceNaviReader();
            Assert.Equal(navi.TrimEnd('/'), reader.ScanPath(Path.Combine(folder, "card")));

            // The card is read as a card: no Android connection state, and false as the third
            // argument.
            NavioneInfo card = NaviDetectUtil.GetCurrNavione(reader, AndriodDeviceConnectState.None, false, navi);
            Assert.Equal(new[] { "SN0001", "K5301-A12B3", "ASN0001" }, new[] { card.SN, card.Ver, card.ASN });
            Assert.EndsWith("GB", card.CardCapacity);
            // The map version comes from the manifest through the maker's MANIFEST.dll.
            Assert.Equal("KLD2015X11A09231", card.allMapVersion);
            Assert.Equal("KLDX11A", card.MapVersion);

            // Changing the reader's own device record is what SaveASN and saveNavibackupTip write
            // back to the card.
            reader.NaviDevice.SN = "SN0002";
            reader.NaviDevice.ASN = "ASN0002";
            Assert.True(reader.SaveASN());
            Assert.True(reader.saveNavibackupTip());
            // A fresh reader is used so the values come from the files and not from the first
            // reader's memory.
            NavioneInfo again = NaviDetectUtil.GetCurrNavione(new WinCEDeviceNaviReader(), AndriodDeviceConnectState.None, false, navi);
            Assert.Equal(new[] { "SN0002", "ASN0002" }, new[] { again.SN, again.ASN });
        }

        [Fact]
        public void AFolderWithoutDeviceFilesIsNoDevice()
        {
            Directory.CreateDirectory(Path.Combine(folder, "stick", "music"));
            // A folder with no device files yields an empty path, not null.
            Assert.Equal("", new WinCEDeviceNaviReader().ScanPath(Path.Combine(folder, "stick")));
        }

        [Fact]
        public void AnAndroidUnitIsFoundAndItsRemovalReported()
        {
            string unit = Path.Combine(folder, "devices", "Fenrizo-0001");
            BackupTip(Path.Combine(unit, "tflash", "NaviOne"), "SN1001", "K6631-B12C3", "ASN1001");
            // WMI, where the program looks for the unit's USB driver, answers nothing here.
            NaviOneDetector.IsAdbRun = true;
            NaviOneDetector.Instance.StartCheck();
            List<DeviceStateChangeEventArgs> seen = new List<DeviceStateChangeEventArgs>();
            DeviceChangeEventHandler note = (s, e) => seen.Add(e);
            CoreManager.Instance.OnDeviceChange += note;
            try
            {
                // Called directly, so the change is raised before the call returns and the list
                // can be checked at once.
                NaviOneDetector.Instance.CheckDeivceIn();
                DeviceStateChangeEventArgs attached = Assert.Single(seen);
                Assert.Equal("SN1001", attached.LinkNaviOne.SN);
                Assert.Equal("ASN1001", attached.LinkNaviOne.ASN);
                Assert.Equal("K6631-B12C3", attached.LinkNaviOne.Ver);
                Assert.NotEqual("", attached.LinkNaviOne.CardCapacity);
                // CoreManager keys attached units by SN, so SN1001 must be present while the unit
                // is attached.
                Assert.True(CoreManager.LinkNaviones.ContainsKey("SN1001"));
                AndriodDeviceNaviReader reader = new AndriodDeviceNaviReader();
                reader.NaviDevice.ASN = "ASN1002";
                // A new reader pushes to the unit now attached, so the save succeeds.
                Assert.True(reader.SaveASN());

                // Deleting the unit's folder is how a unit is removed here; the next check then
                // reports it gone.
                Directory.Delete(unit, true);
                NaviOneDetector.Instance.CheckDeivceIn();
                // Only the removal is added, so the attach remains the first entry and the removal
                // the second.
                Assert.Equal(2, seen.Count);
                Assert.Equal(EnumDeviceState.Outed, seen[1].DeviceState);
                Assert.False(CoreManager.LinkNaviones.ContainsKey("SN1001"));
                // A push to a unit that is gone fails.
                Assert.False(reader.SaveASN());
            }
            finally
            {
                CoreManager.Instance.OnDeviceChange -= note;
            }
        }

        [Fact]
        public void TwoAndroidUnitsTakeTheMultiPath()
        {
            BackupTip(Path.Combine(folder, "devices", "Fenrizo-0001", "tflash", "NaviOne"), "SN1001", "K6631-B12C3", "ASN1001");
            BackupTip(Path.Combine(folder, "devices", "Fenrizo-0002", "tflash", "NaviOne"), "SN1002", "K6631-B12C3", "ASN1002");
            NaviOneDetector.IsAdbRun = true;
            NaviOneDetector.Instance.StartCheck();
            List<NotfiyType> seen = new List<NotfiyType>();
            NaviOneDetectorEventHandler note = (s, e) => seen.Add(e.mNotfiyType);
            // The detector's own event is watched here, since two units are reported as Multi and
            // not passed on as a single attached unit.
            NaviOneDetector.Instance.OnNaviOneChangeEvent += note;
            try
            {
                NaviOneDetector.Instance.CheckDeivceIn();
                Assert.Contains(NotfiyType.Multi, seen);
                Assert.DoesNotContain(NotfiyType.Add, seen);
            }
            finally
            {
                NaviOneDetector.Instance.OnNaviOneChangeEvent -= note;
            }
        }

        [Fact]
        public void TheOldDetectorPollsAndPassesTheUnitOnAsLinkDevice()
        {
            string unit = Path.Combine(folder, "devices", "Fenrizo-0003");
            BackupTip(Path.Combine(unit, "tflash", "NaviOne"), "SN3001", "K6631-B12C3", "ASN3001");
            NaviOneDetector.IsAdbRun = true;
            checkNaviMain check = new checkNaviMain();
            readBase offered = null;
            // Both events start unset and are set by the handlers below, which run on the
            // checker's thread.
            System.Threading.ManualResetEvent attached = new System.Threading.ManualResetEvent(false), detached = new System.Threading.ManualResetEvent(false);
            // The handler records which reader the checker offered; the test leaves the selection
            // argument as it is.
            check.onCheckNavione += (object sender, readBase source, ref readBase sel) => offered = source;
            check.InNavioneEvent += (sender, e) => attached.Set();
            check.OutNavioneEvent += (sender, e) => detached.Set();
            check.StartCheck();
            try
            {
                // The checker polls on its own, so the test waits up to 30 seconds and fails if no
                // attach is raised.
                Assert.True(attached.WaitOne(30000));
                Assert.IsType<Android>(offered);
                Assert.Equal("SN3001", checkNaviMain.linkDevice.SN);
                Assert.Equal(readBase.naviType.Android, checkNaviMain.linkDevice.type);

                Directory.Delete(unit, true);
                // Removal is also found by polling, so the same 30-second wait applies.
                Assert.True(detached.WaitOne(30000));
                Assert.Null(checkNaviMain.linkDevice);
            }
            finally
            {
                check.StopCheck();
                // The checker subscribed its own private handler to the shared detector; a
                // delegate to the same target and method compares equal, so this removes it and
                // later tests do not call into a stopped checker.
                NaviOneDetector.Instance.OnNaviOneChangeEvent -= (NaviOneDetectorEventHandler)Running.Handler(typeof(NaviOneDetectorEventHandler), check, "Detector_OnNaviOneChangeEvent");
            }
        }
    }
}
