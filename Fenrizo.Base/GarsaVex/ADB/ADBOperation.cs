/*
 * Controls an attached Android device over adb, running shell commands through
 * ADBManage.RunAdbCommand, or ProcessExcuter.Run for installs, and reading their text output for
 * sizes, process ids, directory listings and an id string. The class has no fields, so each call
 * stands alone; several methods call ADBManage.RunAdbDebug(true) before their commands.
 * GetYJSJProgress reads a parameter file from the device and passes its bytes to
 * GetNaviUpdataParams, which maps them onto the NaviUpdataParams struct and logs the fields
 * through SaveNaviUpdataParamsLog. Output parsers read line by line and stop at the first empty
 * line.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;
using System.Text.RegularExpressions;
using System.Management;
using System.Runtime.InteropServices;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Util;
namespace GarsaVex.ADB
{
    /// <summary>
    /// Every member is static except InstallApkFile, which is the only one that needs an instance.
    /// </summary>
    public class ADBOperation
    {
        /// <summary>
        /// 获取降级数据的下载数据结果
        /// </summary>
        /// <param name="fileData"></param>
        /// <param name="Progress"></param>
        /// <returns></returns>
        static NaviUpdataParams GetNaviUpdataParams(byte[] fileData, out int Progress)
        {
            NaviUpdataParams naviUpdataParams = new NaviUpdataParams();
            Progress = 0;
            try
            {
                byte[] fileBytes = fileData;
                byte[] structBytes = new byte[Marshal.SizeOf(typeof(NaviUpdataParams))];
                // Only 23 bytes are copied into a buffer sized to the marshalled struct, and any
                // struct bytes past 23 stay zero. If the source or the buffer is shorter than 23
                // bytes, Array.Copy throws and the catch below returns Progress 0.
                Array.Copy(fileBytes, 0, structBytes, 0, 23);
                // The struct layout must match the bytes of NaviUpdataParams.obdarex on the unit.
                naviUpdataParams = naviUpdataParams.GetStruct(structBytes);
                Progress = naviUpdataParams.progress;
                SaveNaviUpdataParamsLog(naviUpdataParams);
            }
            catch
            {
                Progress = 0;
            }
            return naviUpdataParams;
        }

        /// <summary>
        /// Appends one framed block with a timestamp and six struct fields to log_NetWork.txt under
        /// FileLog.TempPath; File.AppendText creates the file if it is missing. Every error is
        /// caught here, so logging cannot make the progress read fail.
        /// </summary>
        static void SaveNaviUpdataParamsLog(NaviUpdataParams naviUpdataParams)
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                sb.Append("=========================================================");
                // The hh specifier gives a 12-hour hour with no AM/PM marker, so morning and
                // evening entries print the same hour.
                sb.Append("\r\n时间：" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
                sb.Append("\r\n用于存放当前升级信息条数：" + naviUpdataParams.count);
                sb.Append("\r\n用于存放第一条升级版本的所占空间的大小：" + naviUpdataParams.size);
                sb.Append("\r\n用于存放当前的下载进度，取值范围为0--100：" + naviUpdataParams.progress);
                sb.Append("\r\n用于存放当前下载偏移ID：" + naviUpdataParams.id);
                sb.Append("\r\n用于存放当前下载便宜的大小：" + naviUpdataParams.psize);
                sb.Append("\r\n用于存放升级版本的描述信息的长度：" + naviUpdataParams.length);
                sb.Append("\r\n=========================================================");
                StreamWriter stream = File.AppendText(Path.Combine(FileLog.TempPath, "log_NetWork.txt"));
                stream.WriteLine(sb.ToString());
                stream.Close();
                stream.Dispose();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 根据NaviUpdataParams获取下载进度
        /// </summary>
        /// <returns></returns>
        public static int GetYJSJProgress()
        {
            int Progress = 0;
            byte[] fileBytes = new byte[0];
            string Value = null; ;
            if (ADBFileManager.ReadAdbFile("tflash/NaviUpdata/NaviUpdataParams.obdarex", out fileBytes, out Value))
            {
                if (fileBytes.Length > 10 )
                {
                    if (Value.Contains("季版"))
                    {
                        GetNaviUpdataParams(fileBytes, out Progress);
                    }
                }
            }
            return Progress;
        }

        /// <summary>
        /// Enables adb debugging, then sends an Android broadcast through am with the integer extra
        /// MSGID set to 204. The command output is not checked, so the caller gets no sign of
        /// whether anything received it.
        /// </summary>
        public static void KillObdarexNaviUpdata()
        {
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";
            ADBManage.RunAdbDebug(true);
            sArguments = "shell am broadcast -a android.intent.action.ACTION_FROMSERVICE --ei MSGID 204";
            result = ADBManage.RunAdbCommand(Message, sArguments, false);
        }

        /// <summary>
        ///  检测机卡狗是否挂死
        /// </summary>
        /// <returns></returns>
        public static bool CheckIsDead()
        {
            string result = "";
            result = ADBManage.RunAdbDebug(true);
            if (result.IndexOf("/system/bin/sh") > -1)
                return true;

            result = ADBManage.RunAdbCommand("adb.exe", "shell cd /tflash/NaviOne", false);
            if (result.IndexOf("I/O error") > -1)
                return true;
            result = ADBManage.RunAdbCommand("adb.exe", "shell cd /tflash/NaviUpdata", false);
            if (result.IndexOf("I/O error") > -1)
                return true;
            return false;
        }

        /// <summary>
        /// 获取TFcard中Nvaione目录大小
        /// </summary>
        /// <returns></returns>
        public static double GetNaviOneSize()
        {
            double navionesize = 0.0;
            string[] touchfolder = new string[4];
            touchfolder[0] = "NaviOne";
            touchfolder[1] = "download";
            touchfolder[2] = "NaviUpdata";
            touchfolder[3] = "lost+found";
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";
            ADBManage.RunAdbDebug(true);
            foreach (string item in touchfolder)
            {
                sArguments = "shell ls -l /tflash/" + item;
                result = ADBManage.RunAdbCommand(Message, sArguments, false);
                TextReader reader0 = new StringReader(result);
                string line = reader0.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    // Split(' ') keeps an empty token for every extra space, so the field is
                    // counted from the end: the fourth token from the last, which for a line
                    // ending in date, time and name is the size. For example, a line that splits
                    // into nine tokens contributes token 5. 0d is passed as the fallback for a
                    // token that does not parse.
                    string[] files = line.Split(' ');
                    if (files.Length >= 4)
                        navionesize = navionesize + DataConvetUtil.TryParseDoble(files[files.Length - 4], 0d);
                    line = reader0.ReadLine();
                }
            }
            return navionesize;
        }

        /// <summary>
        /// 获得机卡狗的TFCARD总可用空间
        /// </summary>
        /// <returns></returns>
        public static string GetAndroidSpaceSize()
        {
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";
            ADBManage.RunAdbDebug(true);
            sArguments = "shell ls -l /tflash/NaviOne";
            result = ADBManage.RunAdbCommand(Message, sArguments, false);

            string spaceSize = null;
            sArguments = "shell df /tflash";
            result = ADBManage.RunAdbCommand(Message, sArguments, false);
            TextReader ContentReader = new StringReader(result);
            string line3 = ContentReader.ReadLine();
            while (!string.IsNullOrEmpty(line3))
            {
                // RemoveEmptyEntries collapses the column padding, so Files2[3] is the fourth
                // printed column whatever the spacing, unlike the Split(' ') used in the other
                // parsers here.
                string[] Files2 = line3.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (Files2[0] == "/tflash")
                {
                    if (Files2.Length >= 4)
                        spaceSize = Files2[3];
                }
                line3 = ContentReader.ReadLine();
            }
            return spaceSize;
        }
        /// <summary>
        /// 获得机卡狗/system /data /storage /tflash  的Android 可用大小
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAndroidSize()
        {
            List<string> SizeList = new List<string>();
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";
            ADBManage.RunAdbDebug(true);
            sArguments = "shell df";
            result = ADBManage.RunAdbCommand(Message, sArguments, false);
            TextReader ContentReader = new StringReader(result);
            string line3 = ContentReader.ReadLine();
            int i = 0;
            while (!string.IsNullOrEmpty(line3))
            {
                // The i flag skips only the first line, which is the column header.
                if (i == 0)
                {
                    i = 1;
                    line3 = ContentReader.ReadLine();
                    continue;
                }
                string[] Files2 = line3.Split(' ');
                List<string> sizeList2 = new List<string>();
                foreach (string item in Files2)
                {
                    if (!string.IsNullOrEmpty(item))
                        sizeList2.Add(item);
                }
                if (sizeList2.Count >= 2)
                {
                    SizeList.Add(sizeList2[1]);
                }
                line3 = ContentReader.ReadLine();
            }
            return SizeList;
        }

        /// <summary>
        /// Finds the first ps line whose first token contains "app_" and which names one of the two
        /// mainframe packages, kills that pid and waits 250 ms. Returns false only when ps prints
        /// nothing; with no match it still returns true, so the result means ps answered, not that
        /// a process was killed.
        /// </summary>
        public static bool KillObdarexNaviMainframe()
        {
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";

            result = ADBManage.RunAdbCommand("adbEx.exe", "", false);
            sArguments = "shell ps";
            result = ADBManage.RunAdbCommand(Message, sArguments, false);
            string id = "";
            bool isShell = false;
            TextReader reader0 = new StringReader(result);
            string line = reader0.ReadLine();
            if (string.IsNullOrEmpty(line))
                return false;
            while (!string.IsNullOrEmpty(line))
            {
                string[] lines = line.Split(' ');
                if (lines.Length >= 2)
                {
                    if (lines[0].IndexOf("app_") > -1)
                    {
                        if (line.IndexOf("obdarex.navi.k5530.mainframe") > -1 || line.IndexOf("obdarex.navi.k6650.mainframe") > -1)
                        {
                            isShell = true;
                            // The pid is taken from token 4, falling back to tokens 3, 5 and 6 in
                            // that order while the pick is empty. Split(' ') leaves an empty token
                            // for each extra space, so the pid's index depends on column padding.
                            // For example, "app_17" followed by four spaces and "1234" splits into
                            // "app_17", three empty tokens, and "1234" at index 4.
                            id = lines[4];
                            if (string.IsNullOrEmpty(id))
                                id = lines[3];
                            if (string.IsNullOrEmpty(id))
                                id = lines[5];
                            if (string.IsNullOrEmpty(id))
                                id = lines[6];
                            break;
                        }
                    }
                }
                line = reader0.ReadLine();
            }
            if (isShell && !string.IsNullOrEmpty(id))
            {
                sArguments = "shell kill " + id;
                result = ADBManage.RunAdbCommand("adb.exe", sArguments, false);
                Thread.Sleep(250);
            }
            return true;
        }

        /// <summary>
        /// 检测CLD.Navi.K5530.Mainframe进程是否存在
        /// </summary>
        /// <returns></returns>
        public static bool CheckObdarexNaviMainframe()
        {
            bool bret = false;
            try
            {
                string Message = "adb.exe";
                string sArguments = "";
                string result = "";

                sArguments = "shell ps";
                result = ADBManage.RunAdbCommand(Message, sArguments, false);
                string id = "";
                bool isShell = false;
                TextReader reader0 = new StringReader(result);
                string line = reader0.ReadLine();
                while (!string.IsNullOrEmpty(line))
                {
                    string[] lines = line.Split(' ');
                    if (lines.Length >= 2)
                    {
                        if (lines[0].IndexOf("app_") > -1)
                        {
                            // Same matching and pid lookup as in KillObdarexNaviMainframe.
                            if (line.IndexOf("obdarex.navi.k5530.mainframe") > -1 || line.IndexOf("obdarex.navi.k6650.mainframe") > -1)
                            {
                                isShell = true;
                                id = lines[4];
                                if (string.IsNullOrEmpty(id))
                                    id = lines[3];
                                if (string.IsNullOrEmpty(id))
                                    id = lines[5];
                                if (string.IsNullOrEmpty(id))
                                    id = lines[6];
                                break;
                            }
                        }

                    }
                    line = reader0.ReadLine();
                }
                if (isShell && !string.IsNullOrEmpty(id))
                {
                    bret = true;
                }
            }
            catch
            {
                bret = true;
            }

            return bret;
        }

        /// <summary>
        /// 删除一键升级数据
        /// </summary>
        public static void DeleteYJSJData()
        {
            try
            {
                string Result = "";
                ADBManage.RunAdbDebug(true);
                FileLog.WriteLog("frmMain.cs DeleteYJSJData ", "删除一键升级数据");

                Result = ADBManage.RunAdbCommand("adb.exe", " shell rm -r /tflash/download/", false);
                Result = ADBManage.RunAdbCommand("adb.exe", " shell rm -r /tflash/bt/", false);
                Result = ADBManage.RunAdbCommand("adb.exe", " shell rm -r /tflash/NaviUpdata/", false);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 检测是否已经下载好升级数据
        /// </summary>
        /// <returns></returns>
        static bool CheckYJSJState()
        {
            bool bCompelet = false;
            bool torrent3File = false;
            bool ndzFile = false;
            bool NaviUpdataStateFile = false;
            try
            {
                FileLog.WriteLog("frmMain.cs CheckYJSJState ", "检测一键升级状态");

                string Result = ADBManage.RunAdbDebug(true);
                // Any non-empty RunAdbDebug output counts as an error and is logged; only an empty
                // string lets the check continue.
                if (!string.IsNullOrEmpty(Result))
                {
                    FileLog.WriteLog("Debug出错", Result);
                    bCompelet = false;
                    return bCompelet;
                }

                Result = "";
                Result = ADBManage.RunAdbCommand("adb.exe", " shell ls /tflash/download/", false);
                if (Result.IndexOf("No such file or directory") >= 0)
                {
                    bCompelet = false;
                    return bCompelet;
                }

                // Matching is by substring over the whole listing text, so any entry containing
                // ".ndz" anywhere in its name sets the flag.
                if ((Result.IndexOf(".ndz")) >= 0)
                {
                    ndzFile = true;
                }

                Result = ADBManage.RunAdbCommand("adb.exe", " shell ls /tflash/bt/", false);
                if (Result.IndexOf("No such file or directory") >= 0)
                {
                    bCompelet = false;
                    return bCompelet;
                }

                if (Result.IndexOf("Updata_pak0.torrent") >= 0 && Result.IndexOf("Updata_pak1.torrent") >= 0 && Result.IndexOf("Updata_pak2.torrent") >= 0)
                {
                    torrent3File = true;
                }
                Result = ADBManage.RunAdbCommand("adb.exe", " shell ls /tflash/NaviUpdata/", false);
                if (Result.IndexOf("No such file or directory") >= 0)
                {
                    bCompelet = false;
                    return bCompelet;
                }
                if (Result.IndexOf("NaviUpdataParams.obdarex") >= 0)
                    NaviUpdataStateFile = true;
                // For example, download holding a.ndz plus empty bt and NaviUpdata folders gives
                // true. Torrents 0 and 1 with the params file but no pak2 and no .ndz gives false.
                if ((NaviUpdataStateFile && torrent3File) || ndzFile)
                {
                    bCompelet = true;
                }
            }
            catch
            {
                bCompelet = false;
            }
            return bCompelet;
        }

        /// <summary>
        /// 获取ua安卓机UUID
        /// </summary>
        /// <returns></returns>
        public static string GetAndoridUUID()
        {
            string Message = "";
            string Result = "";

            Message = "shell cat uuid";
            Result = ADBManage.RunAdbCommand("adb.exe", Message, false);
            Result = Result.Replace("\r\n", "");
            Regex RegularFrom = new Regex(@"^\d{16,20}$");
            if (!RegularFrom.IsMatch(Result))
                Result = "";
            return Result;
        }

        /// <summary>
        /// 重启机卡狗
        /// </summary>
        public static void RebootAndriod()
        {
            string Message = "adb.exe";
            string sArguments = "";
            string result = "";
            sArguments = "shell reboot";
            result = ADBManage.RunAdbCommand("adb.exe", sArguments, false);
            Thread.Sleep(250);
        }

        /// <summary>
        /// 强制安装apk安装包
        /// </summary>
        /// <param name="apkFile"></param>
        /// <returns></returns>
        public bool InstallApkFile(string apkFile)
        {
            try
            {
                string ret, error;
                ProcessExcuter.Run("adb.exe", "install \"" + (apkFile ?? "").Replace("\"", "") + "\"", out ret, out error);
                // No output, any error output or a "Failure" report counts as failure and is logged.
                if (String.IsNullOrEmpty(ret) || !String.IsNullOrEmpty(error) || ret.IndexOf("Failure") > -1)
                {
                    FileLog.WriteLog("InstallApkFile install " + apkFile, ret + error);
                    return false;
                }
                else
                {
                    TextReader reader0 = new StringReader(ret);
                    if (reader0 != null)
                    {
                        string line = reader0.ReadLine();
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                FileLog.WriteLog("InstallApkFile", "Exception:" + e.Message);
                return false;
            }
        }
    }
}
