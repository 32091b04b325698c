/*
 * Static helpers for program startup and environment checks. GetRunningInstance finds another copy
 * by matching the full executable path. AutoUpdate and AppDLLFileCheck both read the
 * FileLog.isAppDLLFileCheck flag: when it is set, the self-update and the component check are both
 * skipped and only a log line is written. AutoUpdate also removes leftover files through
 * DelOldFile when FileLog.isDelOldFile is set. The remaining methods report the updater's version
 * detail, whether the current user is an administrator, and the browser's major version from the
 * registry.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NetWork;

namespace AppNavi
{
    /// <summary>
    /// 程序公共方法
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 是否已有同一程序的其他实例在运行
        /// </summary>
        public static bool GetRunningInstance()
        {
            // Matching on the full main-module path means a process with the same name started
            // from another folder does not count as a running instance.
            Process current = Process.GetCurrentProcess();
            string fileName = current.MainModule.FileName;
            // The returned array includes the current process, which is excluded by the Id
            // comparison below.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);
            foreach (Process process in processes)
            {
                string processFile;
                try
                {
                    processFile = process.MainModule.FileName;
                }
                catch (Exception)
                {
                    // Reading another process's MainModule can throw, for example on access
                    // denial; such processes are skipped rather than treated as matches.
                    continue;
                }
                if (processFile == fileName)
                {
                    if (process.Id != current.Id)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 自动更新
        /// </summary>
        public static void AutoUpdate()
        {
            if (FileLog.isDelOldFile)
            {
                DelOldFile();
                // After cleanup, "1" is written to the isDelOldFile key of the Config section.
                SystemIniCacheManager.IniWriteValue("Config", "isDelOldFile", "1");
            }
            if (FileLog.isAppDLLFileCheck)
            {
                FileLog.WriteLog("Common.cs AutoUpdate", "内部测试不执行更新自更新程序");
            }
            else
            {
                AppAutoUdpate autoUpdate = new AppAutoUdpate();
                // The updater receives a one-element array naming NaviUpdate.exe.
                autoUpdate.AutoUpdate(new string[] { "NaviUpdate.exe" });
            }
        }

        /// <summary>
        /// 删除旧版本遗留的文件
        /// </summary>
        public static void DelOldFile()
        {
            // Every path is relative to the application base directory: each entry in dirs is
            // deleted recursively and each entry in files is deleted on its own.
            List<string> dirs = new List<string>();
            dirs.Add("mis");
            List<string> files = new List<string>();
            files.Add("AxInterop.ShockwaveFlashObjects.dll");
            files.Add("mis\\farmshow\\adlist.xml");
            files.Add("mis\\farmshow\\top01.jpg");
            files.Add("mis\\farmshow\\top02.jpg");
            files.Add("mis\\farmshow\\top03.jpg");
            files.Add("mis\\farmshow\\top04.jpg");
            files.Add("AxInterop.ShockwaveFlashObjects.dll");
            files.Add("Fenrizo.Navione.MyNavi.dll");
            files.Add("Fenrizo.Navione.NaviFile.dll");
            files.Add("ADBLib.dll");
            files.Add("Fenrizo.Navione.ResourceFile.dll");
            files.Add("FenrizoHelper.exe");
            files.Add("delyjsj.bat");
            files.Add("DLBT.dht");
            files.Add("dotnetfx.exe");
            files.Add("Interop.SHDocVw.dll");
            files.Add("Interop.ShockwaveFlashObjects.dll");
            files.Add("liveUpdate.xml");
            files.Add("LoadConfigx.dll");
            files.Add("log_AutoUpdate.log");
            files.Add("log_Down.txt");
            files.Add("log_NetWork.txt");
            files.Add("logo2.ico");
            files.Add("msyh.ttf");
            files.Add("GarsaVex.Button.dll");
            files.Add("GarsaVex.OBDAREX.dll");
            files.Add("GarsaVex.CopyFile.dll");
            files.Add("GarsaVex.Method.dll");
            files.Add("GarsaVex.Navione.dll");
            files.Add("Navi.Control.Autoupdate.dll");
            files.Add("Navi.Control.IAutoupdate.dll");
            files.Add("SetupIcon.ico");
            files.Add("Uninstall.exe");
            files.Add("Uninstalled.exe");
            files.Add("UpdateList.xml");
            foreach (string dir in dirs)
            {
                try
                {
                    // Directory failures, such as a missing folder or a locked file, are swallowed
                    // without logging, unlike file failures. Because "mis" is removed first, the
                    // mis\farmshow entries are usually already gone and are skipped by the
                    // existence check.
                    Directory.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), true);
                }
                catch (Exception)
                {
                }
            }
            foreach (string file in files)
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                try
                {
                    // Missing files are skipped silently, so only an existing file that fails to
                    // delete reaches the logging catch.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
                catch (Exception)
                {
                    FileLog.WriteLog("Common.cs DelOldFile", "删除旧助手文件出错：" + path);
                }
            }
        }

        /// <summary>
        /// 获取程序的版本信息
        /// </summary>
        public static VersionUpdate GetVersion(string AppName)
        {
            // A new updater instance is created on each call, and its GetVersionDetail result is
            // returned unchanged.
            AppAutoUdpate autoUpdate = new AppAutoUdpate();
            VersionUpdate version = autoUpdate.GetVersionDetail(AppName);
            return version;
        }

        /// <summary>
        /// 检查程序组件文件是否完整
        /// </summary>
        public static bool AppDLLFileCheck()
        {
            // The result is false only when the check actually ran and failed.
            bool result = true;
            if (FileLog.isAppDLLFileCheck)
            {
                FileLog.WriteLog("Program.cs AppDLLFileCheck", "内部测试组件包文件不进行MD5对比");
            }
            else
            {
                SystemCheck systemCheck = new SystemCheck();
                if (!systemCheck.Check())
                {
                    MessageBox.Show("程序文件被破坏，请从官网下载最新版的导航助手重新安装以便恢复！", "提示", MessageBoxButtons.OK, MessageBoxIcon.Question);
                    Process.Start("http://www.navi-helper.example/portal.php?mod=topic&topicid=46");
                    // Application.Exit returns to the caller instead of stopping the process at
                    // once, so callers must act on the false result.
                    Application.Exit();
                    result = false;
                }
            }
            return result;
        }

        /// <summary>
        /// 当前用户是否为管理员
        /// </summary>
        public static bool IsAdministrator()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            WindowsPrincipal principal = new WindowsPrincipal(identity);
            // Under UAC, a non-elevated process of an administrator account reports false here.
            return principal.IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// 获取IE主版本号
        /// </summary>
        public static int GetIEVersion()
        {
            try
            {
                int version = 0;
                RegistryKey key = Registry.LocalMachine;
                key = key.OpenSubKey("software\\Microsoft\\Internet Explorer");
                // If the key is absent, 0 is returned, the same value as any failure.
                if (key == null)
                    return 0;
                string ver = (string)key.GetValue("Version");
                string svcVer = (string)key.GetValue("svcVersion");
                key.Close();
                // Each value's part before the first dot is parsed and the larger one wins. For
                // example, Version "9.11" and svcVersion "11.0" give 9, then 11, so 11 is
                // returned.
                if (!string.IsNullOrEmpty(ver))
                    version = Convert.ToInt32(ver.Substring(0, ver.IndexOf('.')));
                if (!string.IsNullOrEmpty(svcVer))
                {
                    int svcVersion = Convert.ToInt32(svcVer.Substring(0, svcVer.IndexOf('.')));
                    if (svcVersion > version)
                        version = svcVersion;
                }
                return version;
            }
            catch (Exception)
            {
                // A value with no dot makes Substring throw, as does a non-string registry value
                // in the cast. Both end here as 0.
                return 0;
            }
        }
    }
}
