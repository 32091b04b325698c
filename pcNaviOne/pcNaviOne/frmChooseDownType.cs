/*
 * Lets the user choose how the update archives for a connected device are obtained, then drives
 * either an in-app P2P download or a manual download-and-import flow. In rdBtdl mode, Down
 * registers the program, data and map archives with Common.AddDownload and hands a filled
 * SetupPara to Common.DownAndBaking. In rdBtxl mode, link handlers queue tasks with
 * Common.AddTask, and import handlers either rename a chosen archive inside DownloadPath or start
 * Common.CopyDataing. Afterwards the OnImportEnded and OnDownDataCheck events call goBakNaviOne,
 * which stores per-file import flags in system.ini and launches CopyDataing step 4 once every
 * required archive is present and flagged. The constructor runs Init before any caller can set
 * UrlContent, so Init must run again after UrlContent is assigned for the file names and URLs to
 * be filled.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarsaVex.NetWork;
using Fenrizo.Base.FileOperation.Operation;
using IniFile = GarsaVex.Control.IniFile;

namespace pcNaviOne
{
    /// <summary>
    /// Borderless form centred on its parent; all state below lives per instance except the static
    /// import flags and DownFileNum, which every instance shares.
    /// </summary>
    public class frmChooseDownType : Form
    {
        /// <summary>
        /// Designer container released in Dispose only when it is not null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// True once the program archive counts as imported. The import handler sets it after an
        /// in-place rename, Common_OnDownDataCheck restores it from AppImportFinished, and
        /// goBakNaviOne reads it to show the tick and decide on step 4.
        /// </summary>
        public static bool appImport = false;
        /// <summary>
        /// Same role as appImport for the data archive, persisted as DataImportFinished in
        /// system.ini.
        /// </summary>
        public static bool dataImport = false;
        /// <summary>
        /// Same role as appImport for the map archive. It only matters when para.DownFileCount is
        /// 3; in 2-file mode goBakNaviOne keeps the map tick hidden even when this is true.
        /// </summary>
        public static bool mapImport = false;

        /// <summary>
        /// Directory prefix taken from Config/filedown by getBasePath; the sub-folder names are
        /// appended to it directly.
        /// </summary>
        private string BaseSavePath = "";
        private string BakPath = "";
        /// <summary>
        /// Every archive, partial-download and side-file path in this form is this prefix plus a
        /// file name. It stays empty when getBasePath takes its else branch.
        /// </summary>
        private string DownloadPath = "";

        /// <summary>
        /// Filled by reference through Common.getDownParas from UrlContent, together with the
        /// fields that follow.
        /// </summary>
        private string OrderId = "";
        private string DeviceId = "";
        private string Pixel = "";
        private string Ftype = "";

        /// <summary>
        /// Only ever concatenated: it is the first "|"-separated part of the description passed to
        /// AddDownload. Down appends 公共数据 to it before building the map task.
        /// </summary>
        private string dataFileName = "";
        /// <summary>
        /// Base file name of the data archive. It comes from Common.getFileNameByVer, with Pixel
        /// then appended to it.
        /// </summary>
        private string dataVerCode = "";
        private string dataBtUrl = "";
        private string dataXlUrl = "";

        /// <summary>
        /// Four characters taken from VerCode starting at index 12, only when VerCode has at least
        /// 19 characters; for VerCode "ABCDEFGHIJKLMNOPQRS" this gives "MNOP". It is used as the
        /// base name of the map archive.
        /// </summary>
        private string mapVer = "";

        /// <summary>
        /// Description prefix for the program download task, used the same way as dataFileName.
        /// </summary>
        private string appFileName = "";
        private string appVerCode = "";
        private string appBtUrl = "";
        private string appXlUrl = "";

        /// <summary>
        /// Archive extension used for imported file names and dialog filters. getParaValues sets
        /// each of these three to ".zip" when its BT URL contains ".zip" in any letter case,
        /// otherwise ".rar".
        /// </summary>
        private string _exappName = ".rar";
        private string _exdataName = ".rar";
        private string _exmapName = ".rar";

        /// <summary>
        /// When both map URLs are empty the form works with two files (program and data); otherwise
        /// it works with three.
        /// </summary>
        private string mapBtUrl = "";
        private string mapXlUrl = "";

        /// <summary>
        /// Version string parsed from UrlContent. It feeds the file names and the map version and
        /// is forwarded in para and in task descriptions.
        /// </summary>
        private string VerCode = "";
        /// <summary>
        /// Size parsed from UrlContent and passed to DownAndBaking as para.FileSize.
        /// </summary>
        private double rarFileSize = 0;

        /// <summary>
        /// Static copy of para.DownFileCount (2 or 3), refreshed by each Init.
        /// </summary>
        public static int DownFileNum = 2;

        /// <summary>
        /// Only changes the wording of the busy message shown while frmImportData.setup_pcnt is
        /// strictly between 0 and 100. A value of 1 gives the program text, 2 or 3 the map-data
        /// text, and 0 the generic text.
        /// </summary>
        int curCopyType = 0;             //导入文件类型 1:app 2.data 3.map

        /// <summary>
        /// DownFileCount is set by Init and read by several handlers to switch between the 2-file
        /// and 3-file layout; Down fills the remaining fields before DownAndBaking.
        /// </summary>
        SetupPara para = new SetupPara();

        /// <summary>
        /// Raw parameter string parsed by getParaValues; an empty value makes getParaValues do
        /// nothing.
        /// </summary>
        public string UrlContent
        {
            get { return m_UrlContent; }
            set { m_UrlContent = value; }
        }

        private string m_UrlContent = "";

        /// <summary>
        /// InitializeComponent must run before Init because Init reads and sets the radio buttons
        /// and link labels it creates.
        /// </summary>
        public frmChooseDownType() 
        {
            InitializeComponent();
            // Disposed removes two of the static Common subscriptions added below, so those events
            // stop calling into this form after disposal.
            this.Disposed += new EventHandler(frmChooseDownType_Disposed);

            Common.OnImportEnded += new EventImportEnded(Common_OnImportEnded);
            Common.OnDownDataCheck += new EventDownDataCheck(Common_OnDownDataCheck);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);

            // At this point UrlContent is still empty, so getParaValues inside Init leaves every
            // URL and file name empty.
            Init();         
        }

        /// <summary>
        /// Subscribed in the constructor; the body does nothing when the event fires.
        /// </summary>
        private void Common_OnOutNavione(DeviceInfo item)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // Any exception skips the rest of the layout work and is only logged, leaving controls
            // as the previous steps left them.
            try
            {
                try
                {
                    // Both radios are re-enabled here because the import paths disable them while
                    // a copy runs.
                    rdBtdl.Enabled = true;
                    rdBtxl.Enabled = true;
                }
                catch (Exception)
                {

                }


                // DownType "2" selects rdBtdl and any other non-empty value selects rdBtxl. A
                // missing value defaults to "2" and is written back so later reads, such as
                // Common_OnDownDataCheck, see it.
                string ss = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType");
                if (ss == "")
                {
                    ss = "2";
                    IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType", "2");

                }


                // Setting Checked raises the CheckedChanged handlers, and the radios uncheck each
                // other, so both handlers can run here. The designer starts with rdBtxl checked,
                // so with DownType "2" both handlers fire before getBasePath and getParaValues
                // have filled the paths.
                if (ss == "2")
                {
                    rdBtdl.Checked = true;
                    rdBtxl.Checked = false;

                }
                else
                {
                    rdBtdl.Checked = false;
                    rdBtxl.Checked = true;

                }

                // Paths must exist before the layout code, and getParaValues must run before
                // DownFileCount is chosen, because the choice depends on the map URLs it fills.
                getBasePath();

                getParaValues();

                // Example: both map URLs empty gives DownFileCount 2 (program and data rows); a
                // map BT URL alone is enough for 3.
                if (mapBtUrl == "" && mapXlUrl == "")
                {
                    para.DownFileCount = 2;
                }
                else
                {
                    para.DownFileCount = 3;
                }

                // Published statically so code outside this instance can read the file count.
                DownFileNum = para.DownFileCount;

                // The left-hand guide picture differs between 3-file and 2-file mode.
                if (para.DownFileCount == 3)
                    picBox_xl_02.Image = global::pcNaviOne.Resource1.down_info_01;
                else
                    picBox_xl_02.Image = global::pcNaviOne.Resource1.down_info_01_1;


                // rdBtxl layout: shows the shop labels, guide pictures and the program and data
                // download and import links.
                if (rdBtxl.Checked)
                {
                    lblShop1.Visible = true;
                    lblShop2.Visible = true;
                    lblShop3.Visible = true;

                    picBox_xl_02.Visible = true;
                    picBox_xl_03.Visible = true;

                    picBox_xl_item1.Visible = true;
                    picBox_xl_item2.Visible = true;
                    picBox_xl_item3.Visible = true;
                    picBox_xl_mid_line.Visible = true;

                    xl_linklbl1.Visible = true;
                    xl_down_app.Visible = true;
                    xl_down_data.Visible = true;
                    xl_import_app.Visible = true;
                    xl_import_data.Visible = true;

                    // In 3-file mode the data row is relabelled as map configuration and the map
                    // row is shown; in 2-file mode the data row carries the map data and the map
                    // row is hidden.
                    if (para.DownFileCount == 3)
                    {
                        xl_down_data.Text = "下载地图配置(data.rar/data.zip)";
                        xl_down_map.Text = "下载地图数据(map.rar/map.zip)";
                        xl_import_data.Text = "导入地图配置(data.rar/data.zip)";
                        xl_import_map.Text = "导入地图数据(map.rar/map.zip)";

                        xl_down_map.Visible = true;
                        xl_import_map.Visible = true;
                    }
                    else
                    {
                        xl_down_data.Text = "下载地图数据(data.rar/data.zip)";
                        xl_import_data.Text = "导入地图数据(data.rar/data.zip)";

                        xl_down_map.Visible = false;
                        xl_import_map.Visible = false;

                    }
                }
                else
                {
                    // Hides the rdBtxl layout, except the map links, which keep their previous
                    // visibility.
                    lblShop1.Visible = false;
                    lblShop2.Visible = false;
                    lblShop3.Visible = false;


                    picBox_xl_02.Visible = false;
                    picBox_xl_03.Visible = false;

                    xl_linklbl1.Visible = false;

                    xl_down_app.Visible = false;
                    xl_down_data.Visible = false;
                    xl_import_app.Visible = false;
                    xl_import_data.Visible = false;

                    picBox_xl_item1.Visible = false;
                    picBox_xl_item2.Visible = false;
                    picBox_xl_item3.Visible = false;
                    picBox_xl_mid_line.Visible = false;
                }

                // The single rdBtdl picture and its download link are visible only in rdBtdl mode.
                if (rdBtdl.Checked)
                {
                    picBox_dl_01.Visible = true;
                    dl_linklbl.Visible = true;
                }
                else
                {
                    picBox_dl_01.Visible = false;
                    dl_linklbl.Visible = false;
                }

                // Ticks start hidden; only goBakNaviOne and rdBtxl_CheckedChanged show them again.
                picboxApp.Visible = false;
                picboxData.Visible = false;
                picboxMap.Visible = false;

            }
            catch(Exception ex)
            {
                Common.SaveLog(ex);
            }
        }

        /// <summary>
        /// 获取基础路径
        /// </summary>
        private void getBasePath()
        {
            // Reads Config/filedown from system.ini next to the executable.
            string path = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");

            // Creates the base folder and its UpdateBak and DownLoad sub-folders before any
            // download or import writes into them.
            if (path.Length > 0)
            {
                OBDAREXMethod.CreateDir(path);
                BaseSavePath = OBDAREXMethod.getDirPath(path);

                BakPath = BaseSavePath + "UpdateBak\\";
                DownloadPath = BaseSavePath + "DownLoad\\";

                OBDAREXMethod.CreateDir(BakPath);
                OBDAREXMethod.CreateDir(DownloadPath);
            }
            else
            {
                // With no configured folder the path setup is left to Common.InitFileDownPath;
                // BaseSavePath, BakPath and DownloadPath are not changed here.
                Common.InitFileDownPath();
            }
        }

        /// <summary>
        /// 生成导航文件
        /// </summary>
        private void goBakNaviOne()
        {
            // For each of program, data and map, when its archive exists in DownloadPath as .zip
            // or .rar, the import flag is mirrored into its tick and into system.ini; a missing
            // archive leaves both untouched. When every required archive is present and flagged,
            // the user is told, the form switches to the import view and Common.CopyDataing(4, "",
            // "") starts.
            try
            {
                try
                {
                    // Enabled again on every call; only the success branch below disables the
                    // radios. Exceptions from setting Enabled are swallowed so the checks still
                    // run.
                    rdBtdl.Enabled = true;
                    rdBtxl.Enabled = true;
                }
                catch (Exception)
                {
                }

                // Either extension counts here, even though the import handler saves under
                // _exappName.
                if (System.IO.File.Exists(DownloadPath + appVerCode + ".zip") || System.IO.File.Exists(DownloadPath + appVerCode + ".rar"))
                {
                    if (appImport)
                    {
                        setPictureBoxVisible(picboxApp, true);
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "AppImportFinished", "true");
                    }
                    else
                    {
                        setPictureBoxVisible(picboxApp, false);
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "AppImportFinished", "false");
                    }
                }


                // Data archive check, mirroring the program check with the DataImportFinished key.
                if (System.IO.File.Exists(DownloadPath + dataVerCode + ".rar") || System.IO.File.Exists(DownloadPath + dataVerCode + ".zip"))
                {
                    if (dataImport)
                    {
                        setPictureBoxVisible(picboxData, true);
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DataImportFinished", "true");
                    }
                    else
                    {
                        setPictureBoxVisible(picboxData, false);
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DataImportFinished", "false");
                    }
                }

                // In 2-file mode an imported map archive still keeps its tick hidden and
                // MapImportFinished is not written as true.
                if (System.IO.File.Exists(DownloadPath + mapVer + ".rar") || System.IO.File.Exists(DownloadPath + mapVer + ".zip"))
                {
                    if (mapImport)
                    {
                        // Map state is written as true only in 3-file mode.
                        if (para.DownFileCount == 3)
                        {
                            setPictureBoxVisible(picboxMap, true);
                            IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "MapImportFinished", "true");
                        }
                        else
                        {
                            setPictureBoxVisible(picboxMap, false);
                        }

                    }
                    else
                    {
                        setPictureBoxVisible(picboxMap, false);
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "MapImportFinished", "false");
                    }
                }



                // Gate for the final step. Example: in 2-file mode, with appImport and dataImport
                // true and both archives present, ll becomes true; in 3-file mode mapImport and
                // the map archive are also needed.
                if (appImport && dataImport)
                {
                    if ((System.IO.File.Exists(DownloadPath + appVerCode + ".zip") || System.IO.File.Exists(DownloadPath + appVerCode + ".rar")) && (System.IO.File.Exists(DownloadPath + dataVerCode + ".rar") || System.IO.File.Exists(DownloadPath + dataVerCode + ".zip")))
                    {
                        // ll holds whether the map requirement is met, or is true outright in
                        // 2-file mode.
                        bool ll = false;
                        if (para.DownFileCount == 3)
                        {
                            if (mapImport && (System.IO.File.Exists(DownloadPath + mapVer + ".rar") || System.IO.File.Exists(DownloadPath + mapVer + ".zip")))
                                ll = true;
                            else
                                ll = false;
                        }
                        else
                        {
                            ll = true;
                        }
                        if (ll)
                        {
                            // ShowDialog is modal, so the switch of views and the copy step below
                            // start only after the user closes the message.
                            frmShowMsgOk fs = new frmShowMsgOk();
                            fs.ShowMsg("星途提示", "升级文件导入成功，导航助手将自动为您安装！");
                            fs.BringToFront();
                            fs.ShowDialog(this);

                            // Switches the main window to the import view before the copy starts,
                            // and the radios are locked so the layout cannot change mid-copy.
                            Common.ChangeDownTypeSize(false);
                            Common.ShowImportData(true);
                            try
                            {
                                rdBtdl.Enabled = false;
                                rdBtxl.Enabled = false;
                            }
                            catch (Exception)
                            {
                            }


                            // Step 4 is called with no source or target name, unlike the per-file
                            // steps 1 to 3 used by the import handlers.
                            Common.CopyDataing(4, "", "");
                        }
                    }
                }

            }
            catch (System.Exception ex)
            {
                Common.SaveLog("frmChooseDownType->goBakNaviOne", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 获取参数数据
        /// </summary>
        private void getParaValues()
        {
            // Nothing is parsed when UrlContent is empty, so all URL and name fields keep their
            // previous values.
            if (UrlContent.Length > 0)
            {
                Common.getDownParas(UrlContent, ref DeviceId, ref OrderId, ref VerCode, ref Pixel, ref rarFileSize, ref appBtUrl, ref appXlUrl, ref dataBtUrl, ref dataXlUrl
                    ,ref mapBtUrl,ref mapXlUrl
                    );

                // Derives the program and data base names from VerCode.
                Common.getFileNameByVer(VerCode, ref appVerCode, ref dataVerCode);
                // Example: a data base name "D10" with Pixel "480" becomes "D10480", and every
                // data path uses that name.
                dataVerCode += Pixel;

                // The length check guards Substring(12, 4), which itself needs only 16 characters;
                // shorter VerCode values leave mapVer empty.
                if (VerCode.Length >= 19)
                    mapVer = VerCode.Substring(12, 4);

                // Example: a BT URL ending in "APP.ZIP.torrent" lowercases to contain ".zip" and
                // gives ".zip"; a URL with neither extension gives ".rar".
                _exappName = appBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar";
                _exdataName = dataBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar";
                _exmapName = mapBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar";
            }
        }

        /// <summary>
        /// 获取P2P
        /// </summary>
        private void Down()
        {
            try
            {
                // Pending items for this device are cleared first, so the tasks added below
                // replace rather than stack on earlier ones.
                Common.ClearDownItem(DeviceId);

                // A map URL alone does not start this path; at least a program or data BT URL is
                // required.
                if (appBtUrl.Length > 0 || dataBtUrl.Length > 0)
                {
                    bool appDow, dataDow;

                    // Each flag ends true whenever its block runs, because every branch in that
                    // block either adds a task or found one running.
                    appDow = dataDow = false;

                    // Contact and cancel fields are reset, and the free size is zeroed before para
                    // is handed to DownAndBaking.
                    para.DeviceId = DeviceId;
                    para.OrderId = OrderId;
                    para.VerCode = VerCode;
                    para.Pixel = Pixel;
                    para.CancelReason = "";
                    para.QQ = "";
                    para.Contact = "";
                    para.NaviFreeSize = 0;
                    para.FileSize = rarFileSize;

                    // Same rule as mapVer: four characters from index 12 when VerCode has at least
                    // 19 characters, otherwise empty.
                    var mapver = "";
                    if (VerCode.Length >= 19)
                        mapver = VerCode.Substring(12, 4);

                    // These names test for ".zip" and default to ".rar", while the task paths
                    // below test for ".rar" and default to ".zip". A URL that contains neither
                    // therefore gets ".rar" here but ".zip" in the task path.
                    para.LocalAppFileName = appVerCode + (appBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");
                    para.LocalDataFileName = dataVerCode + (dataBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");
                    para.LocalMapFileName = mapver + (mapBtUrl.ToLower().IndexOf(".zip") > -1 ? ".zip" : ".rar");

                    // Three cases per archive. If the finished archive exists, the task is
                    // re-added with it as the target. If only the .dcld partial file exists, a
                    // task is added only when none is running. If neither exists, a new task
                    // writes to the .dcld file.
                    if (dataBtUrl.Length > 0)
                    {
                        var exn = ".zip";
                        if (dataBtUrl.ToLower().IndexOf(".rar") > 0)
                            exn = ".rar";

                        var pn = "";
                        // Example: dataVerCode "V" with a URL containing ".rar" and ".torrent"
                        // gives dFile "V.rar.dcld", retFile "V.rar" and savePath "V.rar.torrent",
                        // each under DownloadPath.
                        if (dataBtUrl.ToLower().IndexOf(".torrent") > 0)
                            pn = ".torrent";

                        var dFile = DownloadPath + dataVerCode + exn + ".dcld";
                        var retFile = DownloadPath + dataVerCode + exn;
                        var md5File = DownloadPath + dataVerCode + ".md5";
                        var savePath = retFile + pn;

                        // Checks whether a task keyed by this device and file name is already
                        // running, so a resumed partial download is not queued twice.
                        dataDow = Common.isDownloading(DeviceId, dataVerCode);

                        // The finished archive takes precedence over a leftover partial file.
                        if (!System.IO.File.Exists(retFile))
                        {
                            if (System.IO.File.Exists(dFile))
                            {
                                if (!dataDow)
                                {
                                    Common.AddDownload(dataBtUrl, dFile, savePath, DeviceId, dataVerCode, dataFileName + "|" + VerCode + "|" + Pixel);
                                    dataDow = true;
                                }
                            }
                            else
                            {
                                Common.AddDownload(dataBtUrl, dFile, savePath, DeviceId, dataVerCode, dataFileName + "|" + VerCode + "|" + Pixel);
                                dataDow = true;
                            }
                        }
                        else
                        {
                            // An existing archive is still registered, with the finished file as
                            // target, so the task list covers every file.
                            Common.AddDownload(dataBtUrl, retFile, savePath, DeviceId, dataVerCode, dataFileName + "|" + VerCode + "|" + Pixel);
                            dataDow = true;
                        }
                    }

                    // The map task follows the data logic keyed by mver, and reassigns dataDow
                    // from its own isDownloading check.
                    if (mapBtUrl.Length > 0)
                    {
                        var exn = ".zip";
                        if (mapBtUrl.ToLower().IndexOf(".rar") > 0)
                            exn = ".rar";

                        var pn = "";
                        if (mapBtUrl.ToLower().IndexOf(".torrent") > 0)
                            pn = ".torrent";

                        var mver = mapver;

                        var dFile = DownloadPath + mver + exn + ".dcld";
                        var retFile = DownloadPath + mver + exn;
                        var md5File = DownloadPath + mver + ".md5";
                        var savePath = retFile + pn;

                        // The suffix is appended to the field itself, so the map description and
                        // any later use of dataFileName carry it.
                        dataFileName = dataFileName + "公共数据";

                        // The data result is overwritten here, and the map block also ends with
                        // dataDow true.
                        dataDow = Common.isDownloading(DeviceId, mver);

                        if (!System.IO.File.Exists(retFile))
                        {
                            if (System.IO.File.Exists(dFile))
                            {
                                if (!dataDow)
                                {
                                    Common.AddDownload(mapBtUrl, dFile, savePath, DeviceId, mver, dataFileName + "|" + VerCode + "|" + Pixel);
                                    dataDow = true;
                                }
                            }
                            else
                            {
                                Common.AddDownload(mapBtUrl, dFile, savePath, DeviceId, mver, dataFileName + "|" + VerCode + "|" + Pixel);
                                dataDow = true;
                            }
                        }
                        else
                        {
                            Common.AddDownload(mapBtUrl, retFile, savePath, DeviceId, mver, dataFileName + "|" + VerCode + "|" + Pixel);
                            dataDow = true;

                        }

                    }

                    // Program archive, same three-case logic keyed by appVerCode and described
                    // with appFileName.
                    if (appBtUrl.Length > 0)
                    {
                        var exn = ".zip";
                        var pn = "";
                        if (appBtUrl.ToLower().IndexOf(".rar") > 0)
                            exn = ".rar";

                        if (appBtUrl.ToLower().IndexOf(".torrent") > 0)
                            pn = ".torrent";

                        var dFile = DownloadPath + appVerCode + exn + ".dcld";
                        var retFile = DownloadPath + appVerCode + exn;
                        var md5File = DownloadPath + appVerCode + ".md5";
                        var savePath = retFile + pn;

                        appDow = Common.isDownloading(DeviceId, appVerCode);

                        if (!System.IO.File.Exists(retFile))
                        {
                            if (System.IO.File.Exists(dFile))
                            {
                                if (!appDow)
                                {
                                    Common.AddDownload(appBtUrl, dFile, savePath, DeviceId, appVerCode, appFileName + "|" + VerCode + "|" + Pixel);
                                    appDow = true;
                                }
                            }
                            else
                            {
                                Common.AddDownload(appBtUrl, dFile, savePath, DeviceId, appVerCode, appFileName + "|" + VerCode + "|" + Pixel);
                                appDow = true;
                            }
                        }
                        else
                        {
                            Common.AddDownload(appBtUrl, retFile, savePath, DeviceId, appVerCode, appFileName + "|" + VerCode + "|" + Pixel);
                            appDow = true;
                        }


                    }

                    // frmUpdate.state is set to 10 when any task was added or found running.
                    if (appDow || dataDow)
                    {
                        frmUpdate.state = 10;                        
                    }
                    else
                    {
                        frmUpdate.state = 20;

                        // The else branch sets state 20 and sends a "down" command to
                        // Common.updateUrl. The query passes the linked device id as both DeviceId
                        // and LinkDeviceId, an empty OrderId, and the login key.
                        var url = Common.updateUrl + "UID=" + Common.loginuser.id.ToString() +
                            "&SoftVer=" + Common.SOFTVER + "&DeviceId=" + Common.LinkDevice.id.ToString() +
                            "&LinkDeviceId=" + Common.LinkDevice.id.ToString() +
                            "&OrderId=&CMD=down&SDSize=0" + "&key=" + Common.loginuser.key;

                        OBDAREXMethod.getHtmlInfo(url);
                    }

                    // Order matters: show the downloading view, start the queue, then pass the
                    // device and the filled para to DownAndBaking.
                    Common.ShowDowning(true);

                    Common.DownLoadStartPause(true);

                    Common.DownAndBaking(Common.LinkDevice, para);


                }
                else
                {
                    // With no program or data URL there is nothing to download, so the main window
                    // returns to the device view and this chooser is hidden.
                    Common.MyNaviEquipment();
                    Common.ShowChooseDown(false);
                }

            }
            catch (System.Exception ex)
            {
                Common.SaveLog("frmChooseDownType->down", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 下载组建销毁
        /// </summary>
        private void frmChooseDownType_Disposed(object sender, EventArgs e)
        {
            // OnOutNavione is not removed here and keeps the subscription made in the constructor.
            Common.OnImportEnded -= new EventImportEnded(Common_OnImportEnded);
            Common.OnDownDataCheck -= new EventDownDataCheck(Common_OnDownDataCheck);
        }

        /// <summary>
        /// 文件导入成功
        /// </summary>
        private void Common_OnImportEnded()
        {
            // After any import finishes, the ticks, the INI flags and the final-step gate are
            // re-evaluated.
            goBakNaviOne();
        }

        /// <summary>
        /// 文件下载进度
        /// </summary>
        private void Common_OnDownDataCheck()
        {
            // Branches on the stored DownType. For "1", the flags are restored from system.ini
            // only while their archives still exist, and then goBakNaviOne runs. For "2", the body
            // does nothing. Any other value clears the program and data flags and re-runs Init.
            try
            {
                string ss = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType");

                // "1" is the value rdBtdl_CheckedChanged writes when rdBtxl is the checked radio.
                if (ss == "1")
                {
                    string sss = "";
                    string sss1 = "";
                    string sss2 = "";

                    // A stored "true" alone is not enough; example: AppImportFinished "true" with
                    // both archives deleted leaves appImport false.
                    sss = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "AppImportFinished");
                    sss1 = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "DataImportFinished");
                    sss2 = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "DownLoad", "MapImportFinished");

                    // Here the program archive counts as either ".zip" or ".rar", as in
                    // goBakNaviOne.
                    if (sss == "true" && (System.IO.File.Exists(DownloadPath + appVerCode + ".zip") || System.IO.File.Exists(DownloadPath + appVerCode + ".rar")))
                    {
                        appImport = true;
                    }
                    else
                    {
                        appImport = false;
                    }

                    // Data flag, restored by the same rule with DataImportFinished.
                    if (sss1 == "true" && (System.IO.File.Exists(DownloadPath + dataVerCode + ".rar") || System.IO.File.Exists(DownloadPath + dataVerCode + ".zip")))
                    {
                        dataImport = true;
                    }
                    else
                    {
                        dataImport = false;
                    }

                    // Map flag, restored by the same rule with MapImportFinished and the mapVer
                    // base name.
                    if (sss2 == "true" && (System.IO.File.Exists(DownloadPath + mapVer + ".rar") || System.IO.File.Exists(DownloadPath + mapVer + ".zip")))
                    {
                        mapImport = true;

                    }
                    else
                    {
                        mapImport = false;
                    }
                    goBakNaviOne();
                }
                else if (ss == "2")
                {
                    if (System.IO.File.Exists(DownloadPath + appVerCode + ".zip") || System.IO.File.Exists(DownloadPath + dataVerCode + ".rar"))
                    {
                    }
                }
                else
                {
                    // mapImport keeps its value in this branch; Init then rebuilds the layout from
                    // the stored DownType.
                    appImport = false;
                    dataImport = false;

                    Init();
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->Common_OnDownDataCheck", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }

        }

        /// <summary>
        /// Matches setPictureBoxVisible so the call can be marshalled to the UI thread.
        /// </summary>
        public delegate void ChangePictureBox(PictureBox pbox, bool Visible);
        /// <summary>
        /// Lets Common event handlers, which may run on another thread, toggle a tick safely.
        /// </summary>
        public void setPictureBoxVisible(PictureBox pbox, bool va)
        {
            // When called off the UI thread, the method re-invokes itself through this.Invoke,
            // which blocks until the UI thread has applied the change.
            if (pbox.InvokeRequired)
            {
                ChangePictureBox d = new ChangePictureBox(setPictureBoxVisible);
                this.Invoke(d, new object[] { pbox, va });
            }
            else
            {
                pbox.Visible = va;
            }
        }

        /// <summary>
        /// 迅雷下载选择
        /// </summary>
        private void rdBtxl_CheckedChanged(object sender, EventArgs e)
        {
            // Fires on both check and uncheck, including when rdBtdl is checked and rdBtxl
            // unchecks. DownType itself is written by rdBtdl_CheckedChanged.
            try
            {
                if (rdBtxl.Checked)
                {
                    lblShop1.Visible = true;
                    lblShop2.Visible = true;
                    lblShop3.Visible = true;

                    picBox_xl_02.Visible = true;
                    picBox_xl_03.Visible = true;

                    xl_linklbl1.Visible = true;
                    xl_down_app.Visible = true;
                    xl_down_data.Visible = true;
                    xl_import_app.Visible = true;
                    xl_import_data.Visible = true;

                    picBox_xl_item1.Visible = true;
                    picBox_xl_item2.Visible = true;
                    picBox_xl_item3.Visible = true;
                    picBox_xl_mid_line.Visible = true;

                    // Same 2-file/3-file relabelling as in Init; only the 3-file branch refreshes
                    // the map tick.
                    if (para.DownFileCount == 3)
                    {
                        xl_down_data.Text = "下载地图配置(data.rar/data.zip)";
                        xl_down_map.Text = "下载地图数据(map.rar/map.zip)";
                        xl_import_data.Text = "导入地图配置(data.rar/data.zip)";
                        xl_import_map.Text = "导入地图数据(map.rar/map.zip)";

                        xl_down_map.Visible = true;
                        xl_import_map.Visible = true;

                        // Here the map tick is refreshed only when the .rar exists.
                        if (System.IO.File.Exists(DownloadPath + mapVer + ".rar"))
                        {
                            if (mapImport)
                            {
                                setPictureBoxVisible(picboxMap, true);
                            }
                            else
                            {
                                setPictureBoxVisible(picboxMap, false);
                            }
                        }
                    }
                    else
                    {
                        xl_down_data.Text = "下载地图数据(data.rar/data.zip)";
                        xl_import_data.Text = "导入地图数据(data.rar/data.zip)";

                        xl_down_map.Visible = false;
                        xl_import_map.Visible = false;
                    }



                    // Here the program tick is refreshed only when the .zip exists, while the data
                    // tick accepts either extension.
                    if (System.IO.File.Exists(DownloadPath + appVerCode + ".zip"))
                    {
                        if (appImport)
                        {
                            setPictureBoxVisible(picboxApp, true);
                        }
                        else
                        {
                            setPictureBoxVisible(picboxApp, false);
                        }
                    }

                    if (System.IO.File.Exists(DownloadPath + dataVerCode + ".rar") || System.IO.File.Exists(DownloadPath + dataVerCode + ".zip"))
                    {
                        if (dataImport)
                        {
                            setPictureBoxVisible(picboxData, true);
                        }
                        else
                        {
                            setPictureBoxVisible(picboxData, false);
                        }
                    }

                    // The layout and ticks are updated before Common.DownDataCheck is requested.
                    Common.DownDataCheck();
                }
                else
                {
                    // Unchecked: every rdBtxl control is hidden, including the map row and all
                    // three ticks.
                    lblShop1.Visible = false;
                    lblShop2.Visible = false;
                    lblShop3.Visible = false;

                    picBox_xl_02.Visible = false;
                    picBox_xl_03.Visible = false;
                    picBox_xl_item1.Visible = false;
                    picBox_xl_item2.Visible = false;
                    picBox_xl_item3.Visible = false;
                    picBox_xl_mid_line.Visible = false;
                    xl_linklbl1.Visible = false;
                    xl_down_app.Visible = false;
                    xl_down_data.Visible = false;
                    xl_down_map.Visible = false;
                    xl_import_app.Visible = false;
                    xl_import_data.Visible = false;
                    xl_import_map.Visible = false;

                    picboxApp.Visible = false;
                    picboxData.Visible = false;
                    picboxMap.Visible = false;
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->rdBtxl_CheckedChanged", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// P2P下载选项
        /// </summary>
        private void rdBtdl_CheckedChanged(object sender, EventArgs e)
        {
            // Persists the choice for both radios. This handler also runs when rdBtxl becomes
            // checked, because rdBtdl then unchecks, so both outcomes reach system.ini. Write
            // failures are swallowed so the layout update still happens.
            try
            {
                try
                {
                    // "2" stands for rdBtdl and "1" for rdBtxl, matching what Init and
                    // Common_OnDownDataCheck read.
                    if (rdBtdl.Checked)
                    {
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType", "2");
                    }

                    if (rdBtxl.Checked)
                    {
                        IniFile.IniWriteValue(Application.StartupPath + "\\system.ini", "DownLoad", "DownType", "1");

                    }
                }
                catch (Exception)
                {
                }


                // The rdBtdl picture and its download link are shown only in rdBtdl mode.
                if (rdBtdl.Checked)
                {

                    picBox_dl_01.Visible = true;
                    dl_linklbl.Visible = true;
                }
                else
                {
                    picBox_dl_01.Visible = false;
                    dl_linklbl.Visible = false;
                }

                // Hides the program and data ticks when they are imported, without changing the
                // flags; the program check looks only for the .zip.
                if (System.IO.File.Exists(DownloadPath + appVerCode + ".zip"))
                {
                    if (appImport)
                        setPictureBoxVisible(picboxApp, false);
                }

                if (System.IO.File.Exists(DownloadPath + dataVerCode + ".rar") || System.IO.File.Exists(DownloadPath + dataVerCode + ".zip"))
                {
                    if (dataImport)
                        setPictureBoxVisible(picboxData, false);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->rdBtdl_CheckedChanged", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 点击下载
        /// </summary>
        private void dl_linklbl_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Requires a linked device with a positive id; otherwise an error box is shown and
            // nothing is queued.
            try
            {
                // Records the click statistic and the BT download type before Down runs, so both
                // are set even if Down fails.
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                {
                    var uid = "";
                    if (Common.loginuser != null)
                        uid = Common.loginuser.id.ToString();

                    Common.stat(uid, OrderId, "下载", "点击下载(助手)");
                    // Marks this device's download type as BT.
                    Common.UpdateDownType(DeviceId, "BT");

                    Down();
                }
                else
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->dl_linklbl_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 下载导航程序
        /// </summary>
        private void xl_down_app_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // While an import copy is in progress, new downloads are refused with a message
                // chosen by curCopyType.
                if (pcNaviOne.frmImportData.setup_pcnt > 0 && pcNaviOne.frmImportData.setup_pcnt < 100)
                {
                    var stri = "正在导入数据,请稍后再试……";
                    if (curCopyType == 1)
                    {
                        stri = "正在导入导航程序,请稍后再试……";
                    }
                    else if (curCopyType == 2 || curCopyType == 3)
                    {
                        stri = "正在导入地图数据,请稍后再试……";
                    }

                    GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // A URL of 10 characters or fewer is treated as absent, and the click does
                    // nothing.
                    if (appBtUrl.Length > 10)
                    {
                        var uid = "";
                        if (Common.loginuser != null)
                            uid = Common.loginuser.id.ToString();

                        Common.stat(uid, OrderId, "下载", "下载导航程序(迅雷)");
                        // The task saves into DownloadPath, where the import handlers and
                        // goBakNaviOne look for the archive.
                        Common.AddTask(appBtUrl, DownloadPath, "", "");
                        Common.UpdateDownType(DeviceId, "迅雷");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_down_app_LinkClicked", "出错：", appXlUrl + ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 下载地图数据
        /// </summary>
        private void xl_down_data_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Data download link; same busy check, length threshold and task target as the program
            // link.
            try
            {
                if (pcNaviOne.frmImportData.setup_pcnt > 0 && pcNaviOne.frmImportData.setup_pcnt < 100)
                {
                    var stri = "正在导入数据,请稍后再试……";
                    if (curCopyType == 1)
                    {
                        stri = "正在导入导航程序,请稍后再试……";
                    }
                    else if (curCopyType == 2 || curCopyType == 3)
                    {
                        stri = "正在导入地图数据,请稍后再试……";
                    }

                    GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Records the statistic, queues the data BT URL into DownloadPath, and updates
                    // this device's download type.
                    if (dataBtUrl.Length > 10)
                    {
                        var uid = "";
                        if (Common.loginuser != null)
                            uid = Common.loginuser.id.ToString();

                        Common.stat(uid, OrderId, "下载", "下载地图数据(迅雷)");
                        Common.AddTask(dataBtUrl, DownloadPath, "", "");
                        Common.UpdateDownType(DeviceId, "迅雷");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_down_data_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// 下载迅雷
        /// </summary>
        private void xl_linklbl1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Process.Start opens the address through the shell, normally in the default
                // browser; failures are logged.
                System.Diagnostics.Process.Start("http://dl.xunlei.com/xl7.html");
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_linklbl1_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }

        }

        /// <summary>
        /// 导入导航程序
        /// </summary>
        private void xl_import_app_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Import of the program archive. A linked device and no copy in progress are
                // required. The chosen file becomes DownloadPath plus appVerCode and the
                // extension; any existing file there is cleared first, along with its P2P entry
                // and side files.
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                {
                    // Same busy check as the download links, so two copies cannot run at once.
                    if (pcNaviOne.frmImportData.setup_pcnt > 0 && pcNaviOne.frmImportData.setup_pcnt < 100)
                    {
                        var stri = "正在导入数据,请稍后再试……";
                        if (curCopyType == 1)
                        {
                            stri = "正在导入导航程序,请稍后再试……";
                        }
                        else if (curCopyType == 2 || curCopyType == 3)
                        {
                            stri = "正在导入地图数据,请稍后再试……";
                        }

                        GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // The designer filter limits the dialog to files named app.zip; this
                        // handler does not replace it.
                        if (appOpenFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            string fname = appOpenFileDialog.FileName;

                            // Guard for an OK result that returned an empty name.
                            if (fname.Length < 1)
                            {
                                GarsaVex.Control.OBDAREXMessageBox.Show("请选择导航程序文件！");
                            }
                            else
                            {
                                if (System.IO.File.Exists(fname))
                                {
                                    var uid = "";
                                    if (Common.loginuser != null)
                                        uid = Common.loginuser.id.ToString();

                                    // Example: appVerCode "A1" with _exappName ".zip" gives
                                    // saveFile "A1.zip" and itemFile DownloadPath plus "A1.zip".
                                    var saveFile = appVerCode + (_exappName != "" ? _exappName : ".rar");

                                    var itemFile = DownloadPath + saveFile;

                                    bool operAb = false;

                                    //delete file 
                                    //1:删除p2p相关数据
                                    //2：删除现存的文件
                                    if (System.IO.File.Exists(itemFile))
                                    {
                                        //删除p2p点信息
                                        try
                                        {
                                            // The P2P entry for the BT URL is removed and saved
                                            // before the file is deleted. A failure here is
                                            // logged, and deletion continues.
                                            GarsaVex.Down.DownManage.Remove(appBtUrl);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }

                                        //save p2p xml
                                        try
                                        {
                                            // Persists the P2P list; any exception is ignored.
                                            GarsaVex.Down.DownManage.SaveP2pXml();
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        //del APP.rar.dlbt
                                        OBDAREXMethod.DeleteFile(DownloadPath + "APP" + (_exappName != "" ? _exappName : ".rar") + ".dlbt");
                                        //del .torrent
                                        OBDAREXMethod.DeleteFile(itemFile + ".torrent");

                                        //del file
                                        operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        // One retry after a 2 second pause if the delete fails.
                                        if (!operAb)
                                        {
                                            System.Threading.Thread.Sleep(2000);
                                            operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        }

                                        // If the file still cannot be deleted, a message shows the
                                        // blocked path and the import stops, because operAb stays
                                        // false.
                                        if (!operAb)
                                        {
                                            GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "删除文件失败，文件占用(" + itemFile + ")。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        }
                                    }
                                    else
                                    {
                                        operAb = true;
                                    }

                                    // Reached when the old file was deleted or never existed.
                                    if (operAb)
                                    {
                                        Common.stat(uid, OrderId, "下载", "导入导航程序");

                                        var finfo = new System.IO.FileInfo(fname);
                                        var filePath = finfo.DirectoryName;

                                        filePath = OBDAREXMethod.getDirPath(filePath);

                                        // Case-insensitive comparison of the chosen file's folder
                                        // with DownloadPath. A file already in that folder is
                                        // renamed in place rather than copied.
                                        if (DownloadPath.ToLower() == filePath.ToLower())
                                        {
                                            OBDAREXMethod.ReName(fname, itemFile);

                                            appImport = true;

                                            // The in-place path marks the flag first, so whatever
                                            // ImportEnded triggers sees the program as imported.
                                            Common.ImportEnded();
                                        }
                                        else
                                        {
                                            // A file from elsewhere is copied by
                                            // Common.CopyDataing step 1 with the source path and
                                            // target name. The radios stay disabled until
                                            // goBakNaviOne or Init enables them.
                                            Common.ChangeDownTypeSize(false);
                                            Common.ShowImportData(true);

                                            rdBtdl.Enabled = false;
                                            rdBtxl.Enabled = false;

                                            curCopyType = 1;

                                            Common.CopyDataing(1, fname, saveFile);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_import_app_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);

            }
        }

        /// <summary>
        /// 导入地图数据
        /// </summary>
        private void xl_import_data_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                {
                    if (pcNaviOne.frmImportData.setup_pcnt > 0 && pcNaviOne.frmImportData.setup_pcnt < 100)
                    {
                        var stri = "正在导入数据,请稍后再试……";
                        if (curCopyType == 1)
                        {
                            stri = "正在导入导航程序,请稍后再试……";
                        }
                        else if (curCopyType == 2 || curCopyType == 3)
                        {
                            stri = "正在导入地图数据,请稍后再试……";
                        }

                        GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Replaces the designer filter at run time. Example: _exdataName ".zip"
                        // gives "data file (data.zip)|data.zip", so only files named exactly
                        // data.zip are listed.
                        dataOpenFileDialog.Filter = "data file (data" + (_exdataName != "" ? _exdataName : ".rar") + ")|data" + (_exdataName != "" ? _exdataName : ".rar");

                        if (dataOpenFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            string fname = dataOpenFileDialog.FileName;

                            if (fname.Length < 1)
                            {
                                GarsaVex.Control.OBDAREXMessageBox.Show("请选择地图数据文件！");
                            }
                            else
                            {
                                if (System.IO.File.Exists(fname))
                                {
                                    var uid = "";
                                    if (Common.loginuser != null)
                                        uid = Common.loginuser.id.ToString();

                                    // Target name is dataVerCode plus the extension, so it
                                    // includes the Pixel suffix added in getParaValues.
                                    var saveFile = dataVerCode + (_exdataName != "" ? _exdataName : ".rar");

                                    var itemFile = DownloadPath + saveFile;

                                    bool operAb = false;

                                    //delete file 
                                    //1:删除p2p相关数据
                                    //2：删除现存的文件

                                    if (System.IO.File.Exists(itemFile))
                                    {
                                        //删除p2p点信息
                                        try
                                        {
                                            // Same cleanup order as the program import, using the
                                            // data BT URL and the fixed "data" side-file name.
                                            GarsaVex.Down.DownManage.Remove(dataBtUrl);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }

                                        //save p2p xml
                                        try
                                        {
                                            GarsaVex.Down.DownManage.SaveP2pXml();
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        //del data.rar.dlbt
                                        OBDAREXMethod.DeleteFile(DownloadPath + "data" + (_exdataName != "" ? _exdataName : ".rar") + ".dlbt");
                                        //del data.rar.torrent
                                        OBDAREXMethod.DeleteFile(itemFile + ".torrent");

                                        //del data.rar
                                        operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        // One retry after 2 seconds before the locked-file
                                        // message.
                                        if (!operAb)
                                        {
                                            System.Threading.Thread.Sleep(2000);
                                            operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        }

                                        if (!operAb)
                                        {
                                            GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "删除文件失败，文件占用(" + itemFile + ")。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        }


                                    }
                                    else
                                    {
                                        operAb = true;
                                    }

                                    if (operAb)
                                    {
                                        Common.stat(uid, DeviceId, "下载", "导入地图数据");

                                        var finfo = new System.IO.FileInfo(fname);
                                        var filePath = finfo.DirectoryName;

                                        filePath = OBDAREXMethod.getDirPath(filePath);

                                        // Rename when the file is already in DownloadPath,
                                        // otherwise CopyDataing step 2.
                                        if (DownloadPath.ToLower() == filePath.ToLower())
                                        {
                                            OBDAREXMethod.ReName(fname, itemFile);
                                            dataImport = true;
                                            Common.ImportEnded();
                                        }
                                        else
                                        {
                                            Common.ChangeDownTypeSize(false);
                                            Common.ShowImportData(true);
                                            rdBtdl.Enabled = false;
                                            rdBtxl.Enabled = false;
                                            // Marks a data copy so the busy message reads as map
                                            // data.
                                            curCopyType = 2;
                                            Common.CopyDataing(2, fname, saveFile);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_import_data_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);

            }
        }

        /// <summary>
        /// 导入地图
        /// </summary>
        private void xl_import_map_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                {
                    if (frmImportData.setup_pcnt > 0 && frmImportData.setup_pcnt < 100)
                    {
                        var stri = "正在导入数据,请稍后再试……";
                        if (curCopyType == 1)
                        {
                            stri = "正在导入导航程序,请稍后再试……";
                        }
                        else if (curCopyType == 2 || curCopyType == 3)
                        {
                            stri = "正在导入地图数据,请稍后再试……";
                        }

                        GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    else
                    {
                        // Filter built like the data filter; example: ".rar" gives "map file
                        // (map.rar)|map.rar".
                        mapOpenFileDialog.Filter = "map file (map" + (_exmapName != "" ? _exmapName : ".rar") + ")|map" + (_exmapName != "" ? _exmapName : ".rar");

                        if (mapOpenFileDialog.ShowDialog() == DialogResult.OK)
                        {
                            string fname = mapOpenFileDialog.FileName;

                            if (fname.Length < 1)
                            {
                                GarsaVex.Control.OBDAREXMessageBox.Show("请选择地图数据文件！");
                            }
                            else
                            {
                                if (System.IO.File.Exists(fname))
                                {
                                    var uid = "";
                                    if (Common.loginuser != null)
                                        uid = Common.loginuser.id.ToString();

                                    // Example: mapVer "MNOP" with ".rar" gives saveFile
                                    // "MNOP.rar", the same name goBakNaviOne checks for.
                                    var saveFile = mapVer + (_exmapName != "" ? _exmapName : ".rar");

                                    var itemFile = DownloadPath + saveFile;

                                    bool operAb = false;

                                    //delete file 
                                    //1:删除p2p相关数据
                                    //2：删除现存的文件

                                    if (System.IO.File.Exists(itemFile))
                                    {
                                        //删除p2p点信息
                                        try
                                        {
                                            // Same cleanup as the other imports, with the map BT
                                            // URL and the fixed "map" side-file name.
                                            GarsaVex.Down.DownManage.Remove(mapBtUrl);
                                        }
                                        catch (Exception ex)
                                        {
                                            Common.SaveLog(ex);
                                        }

                                        //save p2p xml
                                        try
                                        {
                                            GarsaVex.Down.DownManage.SaveP2pXml();
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        //del map.rar.dlbt
                                        OBDAREXMethod.DeleteFile(DownloadPath + "map" + (_exmapName != "" ? _exmapName : ".rar") + ".dlbt");
                                        //del map.rar.torrent
                                        OBDAREXMethod.DeleteFile(itemFile + ".torrent");

                                        //del map.rar
                                        operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        if (!operAb)
                                        {
                                            System.Threading.Thread.Sleep(2000);
                                            operAb = OBDAREXMethod.DeleteFile(itemFile);
                                        }

                                        if (!operAb)
                                        {
                                            GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "删除文件失败，文件占用(" + itemFile + ")。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                        }


                                    }
                                    else
                                    {
                                        operAb = true;
                                    }

                                    if (operAb)
                                    {
                                        Common.stat(uid, DeviceId, "下载", "导入地图数据");

                                        var finfo = new System.IO.FileInfo(fname);
                                        var filePath = finfo.DirectoryName;

                                        filePath = OBDAREXMethod.getDirPath(filePath);

                                        // Rename in place or CopyDataing step 3, following the
                                        // same rule as the other imports.
                                        if (DownloadPath.ToLower() == filePath.ToLower())
                                        {
                                            OBDAREXMethod.ReName(fname, itemFile);
                                            mapImport = true;
                                            Common.ImportEnded();
                                        }
                                        else
                                        {
                                            Common.ChangeDownTypeSize(false);
                                            Common.ShowImportData(true);
                                            rdBtdl.Enabled = false;
                                            rdBtxl.Enabled = false;
                                            // Value 3 shares the map-data busy message with value
                                            // 2.
                                            curCopyType = 3;
                                            Common.CopyDataing(3, fname, saveFile);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    GarsaVex.Control.OBDAREXMessageBoxOk.Shows(true, false, 0, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_import_map_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);

            }

        }

        /// <summary>
        /// Map download link, same busy check and 10-character threshold, queuing the map BT URL
        /// into DownloadPath.
        /// </summary>
        private void xl_down_map_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                if (frmImportData.setup_pcnt > 0 && frmImportData.setup_pcnt < 100)
                {
                    var stri = "正在导入数据,请稍后再试……";
                    if (curCopyType == 1)
                    {
                        stri = "正在导入导航程序,请稍后再试……";
                    }
                    else if (curCopyType == 2 || curCopyType == 3)
                    {
                        stri = "正在导入地图数据,请稍后再试……";
                    }

                    GarsaVex.Control.OBDAREXMessageBox.Shows(true, false, false, stri, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Queues the map BT URL into DownloadPath after recording the statistic.
                    if (mapBtUrl.Length > 10)
                    {
                        var uid = "";
                        if (Common.loginuser != null)
                            uid = Common.loginuser.id.ToString();

                        Common.stat(uid, OrderId, "下载", "下载地图数据map.rar(迅雷)");

                        Common.AddTask(mapBtUrl, DownloadPath, "", "");
                        Common.UpdateDownType(DeviceId, "迅雷");
                    }
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_down_data2_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }
        }

        /// <summary>
        /// Opens the shop page for the linked device, with its id, name, serial, current and new
        /// versions and the login key in the query string. Nothing happens when no device is
        /// linked.
        /// </summary>
        private void lblShop3_Click(object sender, EventArgs e)
        {
            try
            {
                string url = "";
                // loginuser is read without a null check; any exception is caught and logged.
                if (Common.LinkDevice != null)
                {
                    url = "http://shop.xingtu.example/goods.php?id=11"
                            + "&navigatorId=" + Common.LinkDevice.id + "&navigator=" + Common.LinkDevice.name + "&tno=" + Common.LinkDevice.SN + ""
                            + "&oldver=" + Common.LinkDevice.version + "&oldano=" + Common.LinkDevice.ASN + ""
                            + "&ver=" + Common.LinkDevice.newversion + "&vername=" + Common.LinkDevice.newversionname + "&key=" + Common.loginuser.key;

                    System.Diagnostics.Process.Start(url);
                }
            }
            catch (Exception ex)
            {
                Common.SaveLog("frmChooseDownType->xl_linklbl1_LinkClicked", "出错：", ex.Message + ex.TargetSite + ex.Source, ex);
            }

        }

        /// <summary>
        /// Runs after the constructor's Init, when the form loads. It hides and disables rdBtxl and
        /// checks rdBtdl, so the form always opens in rdBtdl mode whatever DownType held. A change
        /// of Checked here also runs the handlers, which write DownType "2".
        /// </summary>
        private void frmChooseDownType_Load(object sender, EventArgs e)
        {
            rdBtxl.Visible = false;
            rdBtdl.Checked = true;
            rdBtxl.Enabled = false;
        }

        /// <summary>
        /// Releases the designer container and then the form's own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: positions, images and event wiring for every control. rdBtxl starts
        /// checked, which is why Init's assignments to Checked raise the CheckedChanged handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.rdBtdl = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this.rdBtxl = new System.Windows.Forms.RadioButton();
            this.dl_linklbl = new System.Windows.Forms.LinkLabel();
            this.xl_linklbl1 = new System.Windows.Forms.LinkLabel();
            this.xl_down_app = new System.Windows.Forms.LinkLabel();
            this.xl_import_app = new System.Windows.Forms.LinkLabel();
            this.xl_down_data = new System.Windows.Forms.LinkLabel();
            this.xl_import_data = new System.Windows.Forms.LinkLabel();
            this.appOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.dataOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.picboxApp = new System.Windows.Forms.PictureBox();
            this.picboxData = new System.Windows.Forms.PictureBox();
            this.picBox_01 = new System.Windows.Forms.PictureBox();
            this.picBox_xl_02 = new System.Windows.Forms.PictureBox();
            this.picBox_xl_03 = new System.Windows.Forms.PictureBox();
            this.picBox_dl_01 = new System.Windows.Forms.PictureBox();
            this.xl_down_map = new System.Windows.Forms.LinkLabel();
            this.picboxMap = new System.Windows.Forms.PictureBox();
            this.xl_import_map = new System.Windows.Forms.LinkLabel();
            this.mapOpenFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.picBox_xl_mid_line = new System.Windows.Forms.PictureBox();
            this.picBox_xl_item1 = new System.Windows.Forms.PictureBox();
            this.picBox_xl_item2 = new System.Windows.Forms.PictureBox();
            this.picBox_xl_item3 = new System.Windows.Forms.PictureBox();
            this.lblShop1 = new System.Windows.Forms.Label();
            this.lblShop2 = new System.Windows.Forms.Label();
            this.lblShop3 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.picboxApp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_01)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_02)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_03)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_dl_01)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxMap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_mid_line)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item3)).BeginInit();
            this.SuspendLayout();
            // 
            // rdBtdl
            // 
            this.rdBtdl.AutoSize = true;
            this.rdBtdl.BackColor = System.Drawing.Color.Transparent;
            this.rdBtdl.Location = new System.Drawing.Point(124, 54);
            this.rdBtdl.Name = "rdBtdl";
            this.rdBtdl.Size = new System.Drawing.Size(143, 16);
            this.rdBtdl.TabIndex = 0;
            this.rdBtdl.Text = "使用导航助手直接下载";
            this.rdBtdl.UseVisualStyleBackColor = false;
            this.rdBtdl.CheckedChanged += new System.EventHandler(this.rdBtdl_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Location = new System.Drawing.Point(26, 57);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(89, 12);
            this.label1.TabIndex = 1;
            this.label1.Text = "选择下载方式：";
            // 
            // rdBtxl
            // 
            this.rdBtxl.AutoSize = true;
            this.rdBtxl.BackColor = System.Drawing.Color.Transparent;
            this.rdBtxl.Checked = true;
            this.rdBtxl.Location = new System.Drawing.Point(316, 54);
            this.rdBtxl.Name = "rdBtxl";
            this.rdBtxl.Size = new System.Drawing.Size(95, 16);
            this.rdBtxl.TabIndex = 2;
            this.rdBtxl.TabStop = true;
            this.rdBtxl.Text = "使用迅雷下载";
            this.rdBtxl.UseVisualStyleBackColor = false;
            this.rdBtxl.CheckedChanged += new System.EventHandler(this.rdBtxl_CheckedChanged);
            // 
            // dl_linklbl
            // 
            this.dl_linklbl.AutoSize = true;
            this.dl_linklbl.BackColor = System.Drawing.Color.Transparent;
            this.dl_linklbl.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.dl_linklbl.Location = new System.Drawing.Point(649, 282);
            this.dl_linklbl.Name = "dl_linklbl";
            this.dl_linklbl.Size = new System.Drawing.Size(53, 12);
            this.dl_linklbl.TabIndex = 6;
            this.dl_linklbl.TabStop = true;
            this.dl_linklbl.Text = "点击下载";
            this.dl_linklbl.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.dl_linklbl_LinkClicked);
            // 
            // xl_linklbl1
            // 
            this.xl_linklbl1.AutoSize = true;
            this.xl_linklbl1.BackColor = System.Drawing.Color.Transparent;
            this.xl_linklbl1.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_linklbl1.Location = new System.Drawing.Point(241, 145);
            this.xl_linklbl1.Name = "xl_linklbl1";
            this.xl_linklbl1.Size = new System.Drawing.Size(29, 12);
            this.xl_linklbl1.TabIndex = 12;
            this.xl_linklbl1.TabStop = true;
            this.xl_linklbl1.Text = "迅雷";
            this.xl_linklbl1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_linklbl1_LinkClicked);
            // 
            // xl_down_app
            // 
            this.xl_down_app.AutoSize = true;
            this.xl_down_app.BackColor = System.Drawing.Color.Transparent;
            this.xl_down_app.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_down_app.Location = new System.Drawing.Point(471, 142);
            this.xl_down_app.Name = "xl_down_app";
            this.xl_down_app.Size = new System.Drawing.Size(131, 12);
            this.xl_down_app.TabIndex = 13;
            this.xl_down_app.TabStop = true;
            this.xl_down_app.Text = "下载导航程序(APP.ZIP)";
            this.xl_down_app.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_down_app_LinkClicked);
            // 
            // xl_import_app
            // 
            this.xl_import_app.AutoSize = true;
            this.xl_import_app.BackColor = System.Drawing.Color.Transparent;
            this.xl_import_app.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_import_app.Location = new System.Drawing.Point(470, 237);
            this.xl_import_app.Name = "xl_import_app";
            this.xl_import_app.Size = new System.Drawing.Size(131, 12);
            this.xl_import_app.TabIndex = 14;
            this.xl_import_app.TabStop = true;
            this.xl_import_app.Text = "导入导航程序(APP.ZIP)";
            this.xl_import_app.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_import_app_LinkClicked);
            // 
            // xl_down_data
            // 
            this.xl_down_data.AutoSize = true;
            this.xl_down_data.BackColor = System.Drawing.Color.Transparent;
            this.xl_down_data.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_down_data.Location = new System.Drawing.Point(471, 164);
            this.xl_down_data.Name = "xl_down_data";
            this.xl_down_data.Size = new System.Drawing.Size(137, 12);
            this.xl_down_data.TabIndex = 15;
            this.xl_down_data.TabStop = true;
            this.xl_down_data.Text = "下载地图数据(data.rar)";
            this.xl_down_data.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_down_data_LinkClicked);
            // 
            // xl_import_data
            // 
            this.xl_import_data.AutoSize = true;
            this.xl_import_data.BackColor = System.Drawing.Color.Transparent;
            this.xl_import_data.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_import_data.Location = new System.Drawing.Point(470, 259);
            this.xl_import_data.Name = "xl_import_data";
            this.xl_import_data.Size = new System.Drawing.Size(191, 12);
            this.xl_import_data.TabIndex = 16;
            this.xl_import_data.TabStop = true;
            this.xl_import_data.Text = "导入地图数据(data.rar/data.zip)";
            this.xl_import_data.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_import_data_LinkClicked);
            // 
            // appOpenFileDialog
            // 
            this.appOpenFileDialog.Filter = "zip file (app.zip)|app.zip";
            // 
            // dataOpenFileDialog
            // 
            this.dataOpenFileDialog.FileName = "data";
            this.dataOpenFileDialog.Filter = "all file|*.*|rar file (data.rar)|data.rar|rar file (data.zip)|data.zip";
            // 
            // picboxApp
            // 
            this.picboxApp.BackColor = System.Drawing.Color.Transparent;
            this.picboxApp.Image = global::pcNaviOne.Resource1.Device2;
            this.picboxApp.Location = new System.Drawing.Point(659, 234);
            this.picboxApp.Name = "picboxApp";
            this.picboxApp.Size = new System.Drawing.Size(19, 19);
            this.picboxApp.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picboxApp.TabIndex = 17;
            this.picboxApp.TabStop = false;
            this.picboxApp.Visible = false;
            // 
            // picboxData
            // 
            this.picboxData.BackColor = System.Drawing.Color.Transparent;
            this.picboxData.Image = global::pcNaviOne.Resource1.Device2;
            this.picboxData.Location = new System.Drawing.Point(660, 256);
            this.picboxData.Name = "picboxData";
            this.picboxData.Size = new System.Drawing.Size(19, 19);
            this.picboxData.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picboxData.TabIndex = 18;
            this.picboxData.TabStop = false;
            this.picboxData.Visible = false;
            // 
            // picBox_01
            // 
            this.picBox_01.BackColor = System.Drawing.Color.Transparent;
            this.picBox_01.Image = global::pcNaviOne.Resource1.down_info_ts;
            this.picBox_01.Location = new System.Drawing.Point(33, 91);
            this.picBox_01.Name = "picBox_01";
            this.picBox_01.Size = new System.Drawing.Size(71, 17);
            this.picBox_01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_01.TabIndex = 19;
            this.picBox_01.TabStop = false;
            // 
            // picBox_xl_02
            // 
            this.picBox_xl_02.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_02.Image = global::pcNaviOne.Resource1.down_info_01;
            this.picBox_xl_02.Location = new System.Drawing.Point(53, 142);
            this.picBox_xl_02.Name = "picBox_xl_02";
            this.picBox_xl_02.Size = new System.Drawing.Size(300, 88);
            this.picBox_xl_02.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_02.TabIndex = 20;
            this.picBox_xl_02.TabStop = false;
            // 
            // picBox_xl_03
            // 
            this.picBox_xl_03.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_03.Image = global::pcNaviOne.Resource1.down_info_02;
            this.picBox_xl_03.Location = new System.Drawing.Point(394, 91);
            this.picBox_xl_03.Name = "picBox_xl_03";
            this.picBox_xl_03.Size = new System.Drawing.Size(71, 17);
            this.picBox_xl_03.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_03.TabIndex = 21;
            this.picBox_xl_03.TabStop = false;
            // 
            // picBox_dl_01
            // 
            this.picBox_dl_01.BackColor = System.Drawing.Color.Transparent;
            this.picBox_dl_01.Image = global::pcNaviOne.Resource1.down_info_03;
            this.picBox_dl_01.Location = new System.Drawing.Point(67, 173);
            this.picBox_dl_01.Name = "picBox_dl_01";
            this.picBox_dl_01.Size = new System.Drawing.Size(624, 48);
            this.picBox_dl_01.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_dl_01.TabIndex = 22;
            this.picBox_dl_01.TabStop = false;
            // 
            // xl_down_map
            // 
            this.xl_down_map.AutoSize = true;
            this.xl_down_map.BackColor = System.Drawing.Color.Transparent;
            this.xl_down_map.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_down_map.Location = new System.Drawing.Point(471, 186);
            this.xl_down_map.Name = "xl_down_map";
            this.xl_down_map.Size = new System.Drawing.Size(131, 12);
            this.xl_down_map.TabIndex = 23;
            this.xl_down_map.TabStop = true;
            this.xl_down_map.Text = "下载地图数据(map.rar)";
            this.xl_down_map.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_down_map_LinkClicked);
            // 
            // picboxMap
            // 
            this.picboxMap.BackColor = System.Drawing.Color.Transparent;
            this.picboxMap.Image = global::pcNaviOne.Resource1.Device2;
            this.picboxMap.Location = new System.Drawing.Point(660, 279);
            this.picboxMap.Name = "picboxMap";
            this.picboxMap.Size = new System.Drawing.Size(19, 19);
            this.picboxMap.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picboxMap.TabIndex = 25;
            this.picboxMap.TabStop = false;
            this.picboxMap.Visible = false;
            // 
            // xl_import_map
            // 
            this.xl_import_map.AutoSize = true;
            this.xl_import_map.BackColor = System.Drawing.Color.Transparent;
            this.xl_import_map.LinkColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.xl_import_map.Location = new System.Drawing.Point(470, 282);
            this.xl_import_map.Name = "xl_import_map";
            this.xl_import_map.Size = new System.Drawing.Size(179, 12);
            this.xl_import_map.TabIndex = 24;
            this.xl_import_map.TabStop = true;
            this.xl_import_map.Text = "导入地图数据(map.rar/map.zip)";
            this.xl_import_map.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xl_import_map_LinkClicked);
            // 
            // mapOpenFileDialog
            // 
            this.mapOpenFileDialog.FileName = "map";
            this.mapOpenFileDialog.Filter = "all file|*.*|rar file (map.rar)|map.rar|rar file (map.zip)|map.zip";
            // 
            // picBox_xl_mid_line
            // 
            this.picBox_xl_mid_line.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_mid_line.Image = global::pcNaviOne.Resource1.bg_line;
            this.picBox_xl_mid_line.Location = new System.Drawing.Point(368, 94);
            this.picBox_xl_mid_line.Name = "picBox_xl_mid_line";
            this.picBox_xl_mid_line.Size = new System.Drawing.Size(1, 227);
            this.picBox_xl_mid_line.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_mid_line.TabIndex = 26;
            this.picBox_xl_mid_line.TabStop = false;
            // 
            // picBox_xl_item1
            // 
            this.picBox_xl_item1.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_item1.Image = global::pcNaviOne.Resource1.down_info_02_01;
            this.picBox_xl_item1.Location = new System.Drawing.Point(467, 114);
            this.picBox_xl_item1.Name = "picBox_xl_item1";
            this.picBox_xl_item1.Size = new System.Drawing.Size(178, 18);
            this.picBox_xl_item1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_item1.TabIndex = 27;
            this.picBox_xl_item1.TabStop = false;
            // 
            // picBox_xl_item2
            // 
            this.picBox_xl_item2.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_item2.Image = global::pcNaviOne.Resource1.down_info_02_02;
            this.picBox_xl_item2.Location = new System.Drawing.Point(467, 211);
            this.picBox_xl_item2.Name = "picBox_xl_item2";
            this.picBox_xl_item2.Size = new System.Drawing.Size(168, 18);
            this.picBox_xl_item2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_item2.TabIndex = 28;
            this.picBox_xl_item2.TabStop = false;
            // 
            // picBox_xl_item3
            // 
            this.picBox_xl_item3.BackColor = System.Drawing.Color.Transparent;
            this.picBox_xl_item3.Image = global::pcNaviOne.Resource1.down_info_02_03;
            this.picBox_xl_item3.Location = new System.Drawing.Point(467, 308);
            this.picBox_xl_item3.Name = "picBox_xl_item3";
            this.picBox_xl_item3.Size = new System.Drawing.Size(201, 18);
            this.picBox_xl_item3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.picBox_xl_item3.TabIndex = 29;
            this.picBox_xl_item3.TabStop = false;
            // 
            // lblShop1
            // 
            this.lblShop1.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.lblShop1.ForeColor = System.Drawing.Color.Gray;
            this.lblShop1.Location = new System.Drawing.Point(51, 241);
            this.lblShop1.Name = "lblShop1";
            this.lblShop1.Size = new System.Drawing.Size(302, 12);
            this.lblShop1.TabIndex = 30;
            this.lblShop1.Text = "·下载速度慢?操作过程太复杂?推荐您使用超便捷升级";
            // 
            // lblShop2
            // 
            this.lblShop2.AutoSize = true;
            this.lblShop2.BackColor = System.Drawing.Color.FromArgb(242, 242, 242);
            this.lblShop2.ForeColor = System.Drawing.Color.Gray;
            this.lblShop2.Location = new System.Drawing.Point(64, 261);
            this.lblShop2.Name = "lblShop2";
            this.lblShop2.Size = new System.Drawing.Size(41, 12);
            this.lblShop2.TabIndex = 31;
            this.lblShop2.Text = "方式：";
            // 
            // lblShop3
            // 
            this.lblShop3.AutoSize = true;
            this.lblShop3.BackColor = System.Drawing.Color.Transparent;
            this.lblShop3.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblShop3.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblShop3.ForeColor = System.Drawing.Color.FromArgb(9, 128, 6);
            this.lblShop3.Location = new System.Drawing.Point(103, 261);
            this.lblShop3.Name = "lblShop3";
            this.lblShop3.Size = new System.Drawing.Size(77, 12);
            this.lblShop3.TabIndex = 33;
            this.lblShop3.Text = "快递寄卡升级";
            this.lblShop3.Click += new System.EventHandler(this.lblShop3_Click);
            // 
            // frmChooseDownType
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.BackgroundImage = global::pcNaviOne.Resource1.down_bg;
            this.ClientSize = new System.Drawing.Size(767, 395);
            this.Controls.Add(this.lblShop3);
            this.Controls.Add(this.lblShop2);
            this.Controls.Add(this.lblShop1);
            this.Controls.Add(this.picBox_xl_item3);
            this.Controls.Add(this.picBox_xl_item2);
            this.Controls.Add(this.picBox_xl_item1);
            this.Controls.Add(this.picBox_xl_mid_line);
            this.Controls.Add(this.picboxMap);
            this.Controls.Add(this.xl_import_map);
            this.Controls.Add(this.xl_down_map);
            this.Controls.Add(this.picboxApp);
            this.Controls.Add(this.picboxData);
            this.Controls.Add(this.picBox_01);
            this.Controls.Add(this.xl_import_data);
            this.Controls.Add(this.xl_down_data);
            this.Controls.Add(this.xl_import_app);
            this.Controls.Add(this.xl_down_app);
            this.Controls.Add(this.xl_linklbl1);
            this.Controls.Add(this.dl_linklbl);
            this.Controls.Add(this.rdBtxl);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.rdBtdl);
            this.Controls.Add(this.picBox_xl_02);
            this.Controls.Add(this.picBox_xl_03);
            this.Controls.Add(this.picBox_dl_01);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmChooseDownType";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmChooseDownType";
            this.Load += new System.EventHandler(this.frmChooseDownType_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picboxApp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_01)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_02)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_03)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_dl_01)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picboxMap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_mid_line)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picBox_xl_item3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Controls prefixed xl_ belong to the rdBtxl layout and those prefixed dl_ to rdBtdl.
        /// picboxApp, picboxData and picboxMap are the per-file import ticks.
        /// </summary>
        private System.Windows.Forms.RadioButton rdBtdl;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rdBtxl;
        private System.Windows.Forms.LinkLabel dl_linklbl;
        private System.Windows.Forms.LinkLabel xl_linklbl1;
        private System.Windows.Forms.LinkLabel xl_down_app;
        private System.Windows.Forms.LinkLabel xl_import_app;
        private System.Windows.Forms.LinkLabel xl_down_data;
        private System.Windows.Forms.LinkLabel xl_import_data;
        private System.Windows.Forms.OpenFileDialog appOpenFileDialog;
        private System.Windows.Forms.OpenFileDialog dataOpenFileDialog;
        private System.Windows.Forms.PictureBox picboxApp;
        private System.Windows.Forms.PictureBox picboxData;
        private System.Windows.Forms.PictureBox picBox_01;
        private System.Windows.Forms.PictureBox picBox_xl_02;
        private System.Windows.Forms.PictureBox picBox_xl_03;
        private System.Windows.Forms.PictureBox picBox_dl_01;
        private System.Windows.Forms.LinkLabel xl_down_map;
        private System.Windows.Forms.PictureBox picboxMap;
        private System.Windows.Forms.LinkLabel xl_import_map;
        private System.Windows.Forms.OpenFileDialog mapOpenFileDialog;
        private System.Windows.Forms.PictureBox picBox_xl_mid_line;
        private System.Windows.Forms.PictureBox picBox_xl_item1;
        private System.Windows.Forms.PictureBox picBox_xl_item2;
        private System.Windows.Forms.PictureBox picBox_xl_item3;
        private System.Windows.Forms.Label lblShop1;
        private System.Windows.Forms.Label lblShop2;
        private System.Windows.Forms.Label lblShop3;
    }
}
