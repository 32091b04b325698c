/*
 * Shows a borderless progress strip while files are copied onto or off a connected device. A copy
 * request arrives through Common's copy event with a type code. Codes up to 3 run ImportData on
 * the setupth background thread, which copies one file into the download folder. Any higher code
 * runs backup on bakth, which copies the device's drive root into a per-device backup folder. Both
 * paths go through CopyFiles and the shared static WindowFileCopy, whose ItemCopied event turns
 * byte counts into the static setup_pcnt and updates the label and bar through the invoke helpers.
 * Copy errors, device removal and failures inside CopyFiles all stop both worker threads.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GarsaVex.Control;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.FileOperation.Operation;
using GarsaVex.NetWork;
using System;
using System.Threading;

namespace pcNaviOne
{
    /// <summary>
    /// 导入数据窗体
    /// </summary>
    public class frmImportData : Form
    {
        /// <summary>
        /// 拷贝进度
        /// </summary>
        public static double setup_pcnt = 0;
        /// <summary>
        /// 是否正在拷贝数据
        /// </summary>
        public static bool isCopyDataing = false;
        /// <summary>
        /// 拷贝文件类
        /// </summary>
        public static WindowFileCopy dataCopyFile = new WindowFileCopy { isThread = false };

        /// <summary>
        /// 当前拷贝项信息
        /// </summary>
        private ItemCopiedEventArgs item;
        /// <summary>
        /// 源文件路径
        /// </summary>
        private string NaviPath = "";
        /// <summary>
        /// 保存文件夹路径
        /// </summary>
        private string BaseSavePath = "";
        /// <summary>
        /// 备份路径
        /// </summary>
        private string BakPath = "";
        /// <summary>
        /// 下载路径
        /// </summary>
        private string DownloadPath = "";
        /// <summary>
        /// 文件完整路径
        /// </summary>
        private string FilePath = "";
        /// <summary>
        /// 文件名称
        /// </summary>
        private string FileName = "";
        /// <summary>
        /// 文件总大小
        /// </summary>
        private long TotalFileSize = 0;
        /// <summary>
        /// 已拷贝文件大小
        /// </summary>
        private long CopiedSize = 0;
        /// <summary>
        /// 开机导入类型0：分区格式化后的第一次导入所有   1：导入导航程序  2：导入地图数据  4：备份导航
        /// </summary>
        private int type = 0;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.ProgressBar progressBarSetup;
        private System.Windows.Forms.Label lblPcnt;
        /// <summary>
        /// Read only by backup: when true and the device's backup folder already holds data, the
        /// copy is skipped and progress is reported as complete.
        /// </summary>
        private bool isBak = false;

        /// <summary>
        /// 设备导航程序弹性文件导入线程
        /// </summary>
        public Thread setupth = null;
        /// <summary>
        /// 设备导航程序弹性文件备份线程
        /// </summary>
        public Thread bakth = null;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 导入数据窗体构过函数
        /// </summary>
        public frmImportData()
        {
            // The controls must exist before any handler subscribed below can write to lblTitle,
            // lblPcnt or progressBarSetup.
            this.InitializeComponent();

            // Paths are read from system.ini once here, so a change to the filedown setting only
            // reaches a newly created form.
            Load();
            this.Disposed += new EventHandler(frmImportData_Disposed);
            Common.OnCopyDataing += new EventCopyDataing(Common_OnCopyDataing);
            Common.OnOutNavione += new EventOutNavione(Common_OnOutNavione);
            Common.OnInNavione += new EventInNavione(Common_OnInNavione);

            // dataCopyFile is static and shared, so each form instance adds its own handlers to
            // the same copier; frmImportData_Disposed removes them again so a disposed form stops
            // receiving copy events.
            dataCopyFile.CopyComplete += new CopyCompleteEventHandler(dataCopyFile_CopyComplete);
            dataCopyFile.CopyError += new CopyErrorEventHandler(dataCopyFile_CopyError);
            dataCopyFile.ItemIndexed += new ItemIndexedEventHandler(dataCopyFile_ItemIndexed);
            dataCopyFile.IndexComplete += new IndexCompleteEventHandler(dataCopyFile_IndexComplete);
            dataCopyFile.ItemCopied += new ItemCopiedEventHandler(dataCopyFile_ItemCopied);
            dataCopyFile.ItemFileCopied += new ItemCopiedEventHandler(dataCopyFile_ItemFileCopied);

        }
        private void frmImportData_Disposed(object sender, EventArgs e)
        {
            // Removing with a freshly built delegate works because delegates compare equal when
            // their target and method match.
            dataCopyFile.CopyComplete -= new CopyCompleteEventHandler(dataCopyFile_CopyComplete);
            dataCopyFile.CopyError -= new CopyErrorEventHandler(dataCopyFile_CopyError);
            dataCopyFile.ItemIndexed -= new ItemIndexedEventHandler(dataCopyFile_ItemIndexed);
            dataCopyFile.IndexComplete -= new IndexCompleteEventHandler(dataCopyFile_IndexComplete);
            dataCopyFile.ItemCopied -= new ItemCopiedEventHandler(dataCopyFile_ItemCopied);
            dataCopyFile.ItemFileCopied -= new ItemCopiedEventHandler(dataCopyFile_ItemFileCopied);

            Common.OnCopyDataing -= new EventCopyDataing(Common_OnCopyDataing);
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
            Common.OnInNavione -= new EventInNavione(Common_OnInNavione);
        }
        /// <summary>
        /// Handles a new copy request. stype selects the worker, srcPath is the source file for
        /// imports, and reName is the name that file gets in the download folder. Counters and the
        /// displayed percentage are reset before the thread starts, so a new run does not begin by
        /// showing the previous run's progress.
        /// </summary>
        private void Common_OnCopyDataing(int stype, string srcPath, string reName)
        {
            FilePath = srcPath;
            type = stype;
            FileName = reName;
            CopiedSize = 0;
            TotalFileSize = 0;
            frmImportData.setup_pcnt = 0;
            setLabelText(lblPcnt, "已完成:" + frmImportData.setup_pcnt + "%");
            setProgressValue(progressBarSetup, (int)frmImportData.setup_pcnt);
            // Example: stype 2 starts ImportData on setupth, while stype 4 starts backup on bakth.
            // An earlier worker of the same kind is aborted before its replacement is created.
            if (stype <= 3)
            {
                if (setupth != null)
                {
                    try
                    {
                        setupth.Abort();
                        setupth = null;
                    }
                    catch (Exception er) { }
                    try
                    {
                        setupth.Interrupt();
                        setupth = null;
                    }
                    catch (Exception err) { }

                }
                // IsBackground lets the process exit without waiting for a copy in progress.
                setupth = new Thread(ImportData);
                setupth.IsBackground = true;
                setupth.Start();
            }
            else
            {
                if (bakth != null)
                {
                    try
                    {
                        bakth.Abort();
                        bakth = null;
                    }
                    catch (Exception er) { }
                    try
                    {
                        bakth.Interrupt();
                        bakth = null;
                    }
                    catch (Exception err) { }
                }
                bakth = new Thread(backup);
                bakth.IsBackground = true;
                bakth.Start();
            }
        }
        private void Load()
        {
            getBasePath();
        }
        void Common_OnInNavione(DeviceInfo item)
        {
        }
        /// <summary>
        /// Runs when the device goes away: both workers are stopped, the shared percentage is reset
        /// to 0, and the import and download-choice windows are hidden. Each step is wrapped
        /// separately, so a failing Abort or Interrupt is logged without skipping the remaining
        /// steps.
        /// </summary>
        void Common_OnOutNavione(DeviceInfo item)
        {
            try
            {
                try
                {
                    if (setupth != null)
                        setupth.Abort();
                }
                catch (Exception er) { Common.SaveLog(er); }
                try
                {
                    if (setupth != null)
                        setupth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                setupth = null;
                try
                {
                    if (bakth != null)
                        bakth.Abort();
                }
                catch (Exception er) { Common.SaveLog(er); }
                try
                {
                    if (bakth != null)
                        bakth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                bakth = null;
                frmImportData.setup_pcnt = 0;
                Common.ShowImportData(false);
                Common.ShowChooseDown(false);
            }
            catch (Exception err) { Common.SaveLog(err); }
        }

        /// <summary>
        /// Removes the same three Common subscriptions that frmImportData_Disposed removes, leaving
        /// the copier handlers attached.
        /// </summary>
        private void frmSetuping_Disposed(object sender, EventArgs e)
        {
            Common.OnCopyDataing -= new EventCopyDataing(Common_OnCopyDataing);
            Common.OnOutNavione -= new EventOutNavione(Common_OnOutNavione);
            Common.OnInNavione -= new EventInNavione(Common_OnInNavione);
        }

        /// <summary>
        /// Reads the filedown entry under Config in system.ini next to the executable. When it is
        /// present, backups go under UpdateBak and imported files under DownLoad below that base
        /// directory. When it is empty, all three paths keep their initial values.
        /// </summary>
        private void getBasePath()
        {
            string str = IniFile.IniReadValue(Application.StartupPath + "\\system.ini", "Config", "filedown");
            if (str.Length > 0)
            {
                BaseSavePath = OBDAREXMethod.getDirPath(str);
                BakPath = BaseSavePath + "UpdateBak\\";
                DownloadPath = BaseSavePath + "DownLoad\\";
            }
        }
        /// <summary>
        /// 拷贝导入数据内部方法
        /// </summary>
        private void ImportData()
        {
            // Runs on setupth. It returns quietly when no device with a positive id is linked or
            // when the source file does not exist, so no progress is shown in either case.
            try
            {
                if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
                {
                    OBDAREXMethod.CreateDir(DownloadPath);
                    if (System.IO.File.Exists(FilePath))
                    {
                        FileInfo fif = new FileInfo(FilePath);
                        // TotalFileSize is the denominator for the percentage computed in
                        // dataCopyFile_ItemCopied, so it has to be set before copying begins.
                        TotalFileSize = fif.Length;
                        // The title follows the type: 1 is the navigation program, 2 is map
                        // configuration when DownFileNum is 3 and map data otherwise, 3 is map
                        // data, and anything else is generic data.
                        if (type == 1)
                        {
                            setLabelText(lblTitle, " 正在【导入导航程序】...");
                        }
                        else if (type == 2)
                        {
                            if (frmChooseDownType.DownFileNum == 3)
                                setLabelText(lblTitle, " 正在【导入地图配置】...");
                            else
                                setLabelText(lblTitle, " 正在【导入地图数据】...");
                        }
                        else if (type == 3)
                        {
                            setLabelText(lblTitle, " 正在【导入地图数据】...");
                        }
                        else
                        {
                            setLabelText(lblTitle, " 正在【导入数据】...");
                        }
                        // isCopyDataing is public static, so other code can see that an import is
                        // under way. It is cleared at completion below, or in CopyFiles when the
                        // copy throws.
                        isCopyDataing = true;
                        CopyFiles(FilePath, DownloadPath + FileName);
                        // Completion depends on ItemCopied having pushed setup_pcnt to exactly 100
                        // by the time CopyFiles returns; the clamp there makes any overshoot land
                        // on 100. If the copied total falls short, none of the completion calls
                        // run and isCopyDataing stays true.
                        if (frmImportData.setup_pcnt == 100)
                        {
                            isCopyDataing = false;
                            Common.ChangeDownTypeSize(true);
                            Common.ShowImportData(false);
                            Common.ImportEnded();
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }
            catch (Exception er)
            {
                Common.SaveLog(Name + "->setup", "示例导航", "安装出错", er);
            }
        }
        /// <summary>
        /// 备份导航内部方法
        /// </summary>
        private void backup()
        {
            // Runs on bakth. A Programpath shorter than two characters is rejected because the
            // drive prefix is taken with Substring(0, 2), which throws on a shorter string.
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                if (Common.LinkDevice.Path.Programpath.Length < 2)
                    return;
                // Each device gets its own folder, BakPath plus id plus Card; for id 7 that is
                // UpdateBak\7\Card\ under the base path.
                string destpath = BakPath + Common.LinkDevice.id.ToString() + "\\Card\\";
                setLabelText(lblTitle, " 正在【备份导航】...");
                if (isBak && OBDAREXMethod.GetDirectoryLength(destpath) > 0)
                {
                    frmImportData.setup_pcnt = 100;
                }
                else
                {
                    // The old backup folder is deleted and recreated so the new copy starts empty.
                    // Example: a Programpath of E:\Navi\navi.exe gives E: as the root whose size
                    // becomes TotalFileSize, and E:\ as the copy source, so the whole drive is
                    // backed up.
                    OBDAREXMethod.DeleteFolder(destpath);
                    OBDAREXMethod.CreateDir(destpath);
                    TotalFileSize = OBDAREXMethod.GetDirectoryLength(Common.LinkDevice.Path.Programpath.Substring(0, 2));

                    string srcpath = Common.LinkDevice.Path.Programpath.Substring(0, 2) + "\\";

                    frmImportData.setup_pcnt = 0;
                    CopiedSize = 0;
                    CopyFiles(srcpath, destpath);

                    // Progress is forced to 100 once CopyFiles returns, so the update time is
                    // written and DownBakEnded is called even when the byte count never reached
                    // the total.
                    frmImportData.setup_pcnt = 100;
                    Common.WriteNaviFile("updatetime");
                }
                if (frmImportData.setup_pcnt == 100)
                {
                    Common.DownBakEnded();
                }
            }

        }
        /// <summary>
        /// 拷贝文件方法
        /// </summary>
        /// <param name="srcDir">源文件路径</param>
        /// <param name="destDir">目标文件路径</param>
        public void CopyFiles(string srcDir, string destDir)
        {
            // Runs on the calling worker thread and returns when dataCopyFile.CopyFiles returns.
            // Abort and interrupt exceptions are swallowed, so a stopped worker ends without
            // logging. Any other failure clears isCopyDataing, is logged, and stops both workers.
            try
            {
                try
                {
                    // Overwrite is set on every call so that files already present at the
                    // destination are replaced.
                    dataCopyFile.Overwrite = true;
                }
                catch (Exception err) { Common.SaveLog(err); }
                dataCopyFile.CopyFiles(srcDir, destDir);
            }
            catch (ThreadAbortException er) { }
            catch (ThreadInterruptedException err) { }
            catch (Exception er)
            {
                // Logged first: the copy runs on setupth or bakth, and aborting it ends this catch.
                isCopyDataing = false;
                Common.SaveLog(Name + "->CopyFiles", "示例导航", "拷贝文件出错", er);
                try
                {
                    if (setupth != null)
                        setupth.Abort();
                }
                catch (Exception err) { Common.SaveLog(err); }
                try
                {
                    if (setupth != null)
                        setupth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                setupth = null;
                try
                {
                    if (bakth != null)
                        bakth.Abort();
                }
                catch (Exception err) { Common.SaveLog(err); }
                try
                {
                    if (bakth != null)
                        bakth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                bakth = null;
            }

        }
        void dataCopyFile_ItemFileCopied(object sender, ItemCopiedEventArgs e)
        {
        }

        /// <summary>
        /// Raised by the copier for each copied item. CurrentCopyFileSize is added to the running
        /// total, and the percentage is CopiedSize / TotalFileSize * 100. Example: 30 MB copied of
        /// 120 MB gives 25, shown as 25.00. A zero total yields 0 instead of the Infinity or NaN a
        /// double division would give. Values over 100 are clamped, so the progress bar, whose
        /// range stays at the default 0 to 100, is not given an out-of-range Value.
        /// </summary>
        void dataCopyFile_ItemCopied(object sender, ItemCopiedEventArgs e)
        {
            try
            {
                item = e;
                CopiedSize += item.CurrentCopyFileSize;
                if (TotalFileSize == 0)
                {
                    frmImportData.setup_pcnt = 0;
                }
                else
                {
                    frmImportData.setup_pcnt = (double)CopiedSize / (double)TotalFileSize * 100;
                }
                if (frmImportData.setup_pcnt > 100)
                    frmImportData.setup_pcnt = 100;
                // On reaching 100, the frmChooseDownType flag for the type is set: 1 sets
                // appImport, 2 sets dataImport, and 3 sets mapImport. Backups set no flag.
                if (frmImportData.setup_pcnt == 100)
                {
                    if (type == 1)
                    {
                        frmChooseDownType.appImport = true;
                    }
                    else if (type == 2)
                    {
                        frmChooseDownType.dataImport = true;
                    }
                    else if (type == 3)
                    {
                        frmChooseDownType.mapImport = true;
                    }
                }
                setProgressValue(progressBarSetup, (int)frmImportData.setup_pcnt);
                setLabelText(lblPcnt, " 已完成：" + frmImportData.setup_pcnt.ToString("0.00") + "% ");
            }
            catch (Exception err)
            {
                Common.SaveLog(Name + "->CopyFiles", "示例导航", "拷贝文件出错", err);
            }
        }

        void dataCopyFile_IndexComplete(object sender, IndexCompleteEventArgs e)
        {
            Console.WriteLine("开始拷贝......................");
        }

        void dataCopyFile_ItemIndexed(object sender, ItemIndexedEventArgs e)
        {
        }

        /// <summary>
        /// Logs the failed source, destination and message with a text that depends on type. Types
        /// 1 and 2 also clear their import flag in frmChooseDownType. Both workers are then
        /// stopped, so a single copy error ends the whole run.
        /// </summary>
        void dataCopyFile_CopyError(object sender, CopyErrorEventArgs e)
        {
            try
            {
                if (type == 1)
                {
                    frmChooseDownType.appImport = false;
                    Common.SaveLog(Name + "->CopyFiles", "示例导航", "导入导航程序出错:" + e.Source + "（源文件）" + e.Destination + "（目标文件）" + e.Message, e.Exception);
                }
                else if (type == 2)
                {
                    frmChooseDownType.dataImport = false;
                    Common.SaveLog(Name + "->CopyFiles", "示例导航", "导入地图数据出错(data.rar):" + e.Source + "（源文件）" + e.Destination + "（目标文件）" + e.Message, e.Exception);
                }
                else if (type == 3)
                {
                    Common.SaveLog(Name + "->CopyFiles", "示例导航", "导入地图数据出错(map.rar):" + e.Source + "（源文件）" + e.Destination + "（目标文件）" + e.Message, e.Exception);
                }
                else if (type == 4)
                {
                    Common.SaveLog(Name + "->CopyFiles", "示例导航", "备份导航出错:" + e.Source + "（源文件）" + e.Destination + "（目标文件）" + e.Message, e.Exception);
                }
                try
                {
                    if (setupth != null)
                        setupth.Abort();
                }
                catch (Exception er) { Common.SaveLog(er); }
                try
                {
                    if (setupth != null)
                        setupth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                setupth = null;
                try
                {
                    if (bakth != null)
                        bakth.Abort();
                }
                catch (Exception err) { Common.SaveLog(err); }
                try
                {
                    if (bakth != null)
                        bakth.Interrupt();
                }
                catch (Exception err) { Common.SaveLog(err); }
                bakth = null;
            }
            catch (Exception err) { Common.SaveLog(err); }
        }

        void dataCopyFile_CopyComplete(object sender, CopyCompleteEventArgs e)
        {
            Console.WriteLine("拷贝完成......................");
        }
        /// <summary>
        /// Copies src recursively into dest, overwriting existing files. Top-level files are copied
        /// first, then each subdirectory goes through CopyDirsAndFiles. Example: a src holding
        /// a.txt and a folder B with b.txt produces dest\a.txt and dest\B\b.txt. Any exception,
        /// including one from a deeper level, is logged here and ends the remaining copy.
        /// </summary>
        private void CopyFolder(string src, string dest)
        {
            try
            {
                // A trailing backslash is added so that file names can be joined by plain
                // concatenation.
                if (dest.LastIndexOf('\\') != dest.Length - 1)
                {
                    dest += "\\";
                }
                DirectoryInfo di = new DirectoryInfo(src);
                if (!Directory.Exists(dest)) Directory.CreateDirectory(dest);
                FileInfo[] files = di.GetFiles();
                foreach (FileInfo fi in files)
                {
                    fi.CopyTo(dest + fi.Name, true);
                }
                DirectoryInfo[] subDirs = di.GetDirectories();
                foreach (DirectoryInfo srcdir in subDirs)
                {
                    CopyDirsAndFiles(dest, srcdir);
                }
            }
            catch (Exception er)
            {
                Common.SaveLog(er);
            }
        }
        /// <summary>
        /// Recreates srcdir under dest with the same name, copies its files with overwrite, then
        /// recurses into each child. It has no catch of its own, so failures propagate up to
        /// CopyFolder.
        /// </summary>
        private void CopyDirsAndFiles(string dest, DirectoryInfo srcdir)
        {
            if (dest.LastIndexOf('\\') != dest.Length - 1)
            {
                dest += "\\";
            }
            string destdir = dest + srcdir.Name + "\\";
            if (!Directory.Exists(destdir))
            {
                Directory.CreateDirectory(destdir);
            }
            FileInfo[] files = srcdir.GetFiles();
            foreach (FileInfo fi in files)
            {
                fi.CopyTo(destdir + fi.Name, true);
            }
            DirectoryInfo[] subDirs = srcdir.GetDirectories();
            foreach (DirectoryInfo srcdir2 in subDirs)
            {
                CopyDirsAndFiles(destdir, srcdir2);
            }
        }
        /// <summary>
        /// These signatures are used by the helpers below to re-invoke themselves on the UI thread.
        /// </summary>
        public delegate void ChangeLabelText(Label lbl, string str);
        public delegate void ChangeProgressValue(ProgressBar pbr, int va);
        public delegate void ChangePictureBox(PictureBox pbox, bool Visible);
        private void Compression_OnUnProcess(long max, long value, int scale)
        {
        }
        /// <summary>
        /// Can be called from a worker thread. When InvokeRequired is true, the same method is
        /// re-run through the form's Invoke, which blocks the caller until the UI thread has run
        /// it; that second call then sets Text directly. setProgressValue and setPictureBoxVisible
        /// follow the same pattern.
        /// </summary>
        public void setLabelText(Label lbl, string str)
        {
            if (lbl.InvokeRequired)
            {
                ChangeLabelText v = new ChangeLabelText(setLabelText);
                Delegate d = v;
                this.Invoke(d, lbl, str);
            }
            else
            {
                lbl.Text = str;
            }
        }
        public void setProgressValue(ProgressBar pbar, int va)
        {
            if (pbar.InvokeRequired)
            {
                ChangeProgressValue v = new ChangeProgressValue(setProgressValue);
                Delegate d = v;
                this.Invoke(d, pbar, va);
            }
            else
            {
                pbar.Value = va;
            }
        }
        public void setPictureBoxVisible(PictureBox pbox, bool va)
        {
            if (pbox.InvokeRequired)
            {
                ChangePictureBox v = new ChangePictureBox(setPictureBoxVisible);
                Delegate d = v;
                this.Invoke(d, pbox, va);
            }
            else
            {
                pbox.Visible = va;
            }
        }

        /// <summary>
        /// Records a cancel statistic for the logged-in user and the device, then suspends setupth,
        /// trying a second time if the first Suspend throws; bakth is not touched. Without a linked
        /// device, only an error box is shown.
        /// </summary>
        private void picCancel_Click(object sender, EventArgs e)
        {
            if (Common.LinkDevice != null && Common.LinkDevice.id > 0)
            {
                string did = "";
                if (Common.LinkDevice != null)
                {
                    did = Common.LinkDevice.id.ToString();
                }
                Common.stat(Common.loginuser.id.ToString(), did, "升级", "取消升级(frmSetuping)");
                try
                {
                    if (setupth != null)
                        setupth.Suspend();
                }
                catch (Exception err)
                {
                    try
                    {
                        if (setupth != null)
                            setupth.Suspend();
                    }
                    catch (Exception er) { Console.WriteLine(er.Message); }
                }
            }
            else
            {
                OBDAREXMessageBox.Shows(true, false, false, "设备未连接，请先连接设备。", "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer layout: the progress bar keeps its default 0 to 100 range, which the clamp in
        /// dataCopyFile_ItemCopied relies on.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.progressBarSetup = new System.Windows.Forms.ProgressBar();
            this.lblPcnt = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.ForeColor = System.Drawing.Color.Green;
            this.lblTitle.Location = new System.Drawing.Point(34, 15);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(119, 12);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "正在【导入数据】...";
            // 
            // progressBarSetup
            // 
            this.progressBarSetup.Location = new System.Drawing.Point(34, 33);
            this.progressBarSetup.Name = "progressBarSetup";
            this.progressBarSetup.Size = new System.Drawing.Size(683, 14);
            this.progressBarSetup.TabIndex = 16;
            // 
            // lblPcnt
            // 
            this.lblPcnt.AutoSize = true;
            this.lblPcnt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(234)))), ((int)(((byte)(204)))));
            this.lblPcnt.Location = new System.Drawing.Point(566, 15);
            this.lblPcnt.Name = "lblPcnt";
            this.lblPcnt.Size = new System.Drawing.Size(65, 12);
            this.lblPcnt.TabIndex = 24;
            this.lblPcnt.Text = "已完成：0%";
            this.lblPcnt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmImportData
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(234)))), ((int)(((byte)(204)))));
            this.BackgroundImage = global::pcNaviOne.Resource1.下载安装背景;
            this.ClientSize = new System.Drawing.Size(766, 62);
            this.Controls.Add(this.lblPcnt);
            this.Controls.Add(this.progressBarSetup);
            this.Controls.Add(this.lblTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmImportData";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "frmSetuping";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
