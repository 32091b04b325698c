/*
 * Generates Windows batch files in a working folder that drive adb to push data and install
 * packages on a connected device, copies the adb tools beside them, runs a batch file and captures
 * its output, and checks whether expected data files or packages are present. The batch writers
 * either build commands inline or expand a template through ReadTemplate. CreateAdbEnv should run
 * before the batch files are executed, and CheckAdbEnv or CheckSPAdbEnv report whether everything
 * needed is in place. The three check methods share the static tables and counters at the end of
 * the class, so concurrent checks overwrite each other's results. Folder move and delete helpers
 * and a seconds formatter complete the set.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation;
using GarsaVex.ADB;

namespace Fenrizo.Base.Update
{
    /// <summary>
    /// All members are static, so the check tables and counters declared near the end hold one
    /// process-wide state that every caller shares.
    /// </summary>
    public  static class NavioneCommon
    {
        /// <summary>
        /// Writes installsp.bat into TempPath, runs adbEx.exe, pushes a subfolder of TempPath to
        /// /tflash on the device, and exits. Exceptions are swallowed, so callers see a failure
        /// only when CheckSPAdbEnv later finds no installsp.bat.
        /// </summary>
        public static void WriteSPBat(string TempPath)
        {
            try
            {
                StreamWriter sw;
                sw = null;
                StringBuilder cmdStr = new StringBuilder();
                sw = File.CreateText(Path.Combine(TempPath, "installsp.bat"));
                // "set path" replaces PATH for the batch session with TempPath alone, so adb and
                // adbEx must have been copied there, for example by CreateAdbEnv.
                cmdStr.AppendFormat("set path={0}", TempPath);

                cmdStr.Append("\r\nadbEx.exe");
                cmdStr.AppendFormat("\r\nadb push {0}/NaviOne /tflash/NaviOne/", TempPath);

                cmdStr.Append("\r\nexit");
                // cmdStr always holds at least the set line, so this check never skips the write.
                if (!string.IsNullOrEmpty(cmdStr.ToString())) sw.WriteLine(cmdStr);
                sw.Close();
                sw.Dispose();
                FileLog.WriteLog("WriteInstallSPBat", "\r\n\r\n执行批处理命令记录： \r\n\r\n" + cmdStr);
                
            }
            catch (Exception ex)
            {
            }
        }
        public static void WriteBat(string echo, string cmdStr, string TempPath)
        {
            try
            {
                StreamWriter sw;
                sw = null;
               
                string outStr = "";
                sw = File.CreateText(Path.Combine(TempPath, "install.bat"));
                outStr=ReadTemplate("install.temp", TempPath, cmdStr);
                if (!string.IsNullOrEmpty(echo)) sw.WriteLine("echo " + echo);
                if (!string.IsNullOrEmpty(outStr)) sw.WriteLine(outStr);
                sw.Close();
                sw.Dispose();
                FileLog.WriteLog("WriteInstallBat", "\r\n\r\n执行批处理命令记录： \r\n\r\n" + outStr);
            }
            catch (Exception ex)
            {
 
            }
        }

        /// <summary>
        /// Same steps as WriteBat but produces installApp.bat from installApp.temp. CheckAdbEnv
        /// requires this file instead of install.bat when onlyAPP is true.
        /// </summary>
        public static void WriteBatApp(string echo, string cmdStr, string TempPath)
        {
            try
            {
                StreamWriter sw;
                sw = null;

                string outStr = "";
                sw = File.CreateText(Path.Combine(TempPath, "installApp.bat"));
                outStr =outStr= ReadTemplate("installApp.temp", TempPath, cmdStr);
                if (!string.IsNullOrEmpty(echo)) sw.WriteLine("echo " + echo);
                if (!string.IsNullOrEmpty(outStr)) sw.WriteLine(outStr);
                sw.Close();
                sw.Dispose();
                FileLog.WriteLog("WriteInstallBatApp", "\r\n\r\n执行批处理命令记录： \r\n\r\n" + outStr);
            }
            catch (Exception ex)
            {

            }

        }


        /// <summary>
        /// The template is chosen by a case-sensitive search for "H650.apk" in cmdStr. A command
        /// naming ...\H650.apk uses 650installAPK.temp, while one naming h650.apk or any other
        /// package falls back to 530installAPK.temp. WriteH651APKBat writes the same
        /// installAPK.bat, so whichever runs last decides its content.
        /// </summary>
        public static void WriteAPKBat(string echo,string cmdStr, string TempPath)
        {
            try
            {
                StreamWriter sw;
                sw = null;
                string outStr = "";
                sw = File.CreateText(Path.Combine(TempPath, "installAPK.bat"));
                if (cmdStr.IndexOf("H650.apk") > -1)
                {
                    outStr = ReadTemplate("650installAPK.temp", TempPath, cmdStr);
                }
                else
                {
                    outStr = ReadTemplate("530installAPK.temp", TempPath, cmdStr);
                }
                if (!string.IsNullOrEmpty(echo)) sw.WriteLine("echo " + echo);
                if (!string.IsNullOrEmpty(outStr)) sw.WriteLine(outStr);
                sw.Close();
                sw.Dispose();
                FileLog.WriteLog("WriteAPKBat", "\r\n\r\n执行批处理命令记录： \r\n\r\n" + outStr);
            }
            catch (Exception ex)
            {
 
            }
        }
        /// <summary>
        /// Builds installAPK.bat inline without a template. It starts debug mode, uninstalls
        /// naviName, adds the NaviWatchDog commands between the two mount lines, appends cmdStr,
        /// starts two activities, and exits. Both builders are appended as they are, so each must
        /// end its commands with line breaks, or its last command runs into the next line.
        /// </summary>
        public static void WriteH651APKBat(string echo, StringBuilder cmdStr, string TempPath, StringBuilder NaviWatchDog, string naviName)
        {
            try
            {
                StreamWriter sw;
                sw = null;

                StringBuilder outStr = new StringBuilder();
                sw = File.CreateText(Path.Combine(TempPath, "installAPK.bat"));
                outStr.AppendLine("adb shell galnotec startdebug");
                outStr.AppendLine("adb uninstall " + naviName);
                outStr.AppendLine("adb shell # mount -o rw,remount -t yaffs2 /dev/block/mtdblock3 /system");
                outStr.Append(NaviWatchDog);
                outStr.AppendLine("adb shell # mount -o ro,remount -t yaffs2 /dev/block/mtdblock3 /system");
                outStr.Append(cmdStr);
                // The watchdog activity is started before the app. naviName must be a package
                // name, because it serves both as the uninstall target and as the prefix of the
                // component name.
                outStr.AppendLine("adb shell am start -n com.obdarex.naviwd/.view.mainActivity ");
                outStr.AppendLine("adb shell am start -n " + naviName + "/.NaviMainActivity");
                outStr.AppendLine("exit");
                if (!string.IsNullOrEmpty(echo)) sw.WriteLine("echo " + echo);
                // outStr always holds the fixed lines here, so it is always written.
                if (outStr.Length > 0) sw.WriteLine(outStr.ToString());
                sw.Close();
                sw.Dispose();
                FileLog.WriteLog("WriteAPKBat", "\r\n\r\n执行批处理命令记录： \r\n\r\n" + outStr.ToString());
            }
            catch (Exception ex)
            {
            }
        }
        private static  string ReadTemplate(string fileName,string tempPath,string cmdStr)
        {
            if (tempPath.Substring(tempPath.Length - 1, 1) != "\\" && tempPath.Substring(tempPath.Length - 1, 1) != "/")
            {
                tempPath = tempPath + "\\";
            }

            // The download folder comes from FileLog.TempPath and is read again on every call.
            string downPath = FileLog.TempPath;
            if (downPath.Substring(downPath.Length - 1, 1) != "\\" && downPath.Substring(downPath.Length - 1, 1) != "/")
            {
                downPath = downPath + "\\";
            }

            string s2 = "[@TempPath]";
            string file = Path.Combine(Path.Combine(Application.StartupPath, "Template"), fileName);
            StreamReader sr = new StreamReader(file);
            string outStr = sr.ReadToEnd();
            outStr = outStr.Replace(s2, tempPath);
            // A null cmdStr makes String.Replace remove the placeholder rather than throw.
            outStr = outStr.Replace("[@apkcmdstr]", cmdStr);
            outStr=outStr.Replace("[@DownPath]", downPath);
            return outStr;

        }

        /// <summary>
        /// Copies the four adb files from the application base directory into tagPath. Copies
        /// already present in tagPath are kept and not refreshed, and any file missing from the
        /// source is skipped silently.
        /// </summary>
        public static  void   CreateAdbEnv(string tagPath)
        {
            try
            {
                string srcPath = AppDomain.CurrentDomain.BaseDirectory;
                CopyFile(tagPath, srcPath, "adb.exe");
                CopyFile(tagPath, srcPath, "adbEx.exe");
                CopyFile(tagPath, srcPath, "AdbWinApi.dll");
                CopyFile(tagPath, srcPath, "AdbWinUsbApi.dll");
            }
            catch(Exception ex)            
            {
            }
        }

        /// <summary>
        /// Returns true only when tagPath holds the four adb files and installAPK.bat, plus
        /// install.bat when onlyAPP is false or installApp.bat when it is true. For example, with
        /// onlyAPP true, a folder containing install.bat but no installApp.bat yields false.
        /// </summary>
        public static bool CheckAdbEnv(string tagPath, bool onlyAPP)
        {
            bool res = true;
            try
            {
                string srcPath = AppDomain.CurrentDomain.BaseDirectory;
                if (!File.Exists(Path.Combine(tagPath, "adb.exe"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "adbEx.exe"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "AdbWinApi.dll"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "AdbWinUsbApi.dll"))) res = false;
                if (!onlyAPP && !File.Exists(Path.Combine(tagPath, "install.bat"))) res = false;
                if (onlyAPP && !File.Exists(Path.Combine(tagPath, "installApp.bat"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "installAPK.bat"))) res = false;
            }
            catch (Exception ex)
            {
                // A null tagPath makes Path.Combine throw, and that case is reported as false.
                res = false;
            }
            return res;
        }
        /// <summary>
        /// Checks for the same four adb files, and also for installsp.bat only when onlyAPP is
        /// false. With onlyAPP true, only the tools are checked.
        /// </summary>
        public static bool CheckSPAdbEnv(string tagPath, bool onlyAPP)
        {
            bool res = true;
            try
            {
                string srcPath = AppDomain.CurrentDomain.BaseDirectory;
                if (!File.Exists(Path.Combine(tagPath, "adb.exe"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "adbEx.exe"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "AdbWinApi.dll"))) res = false;
                if (!File.Exists(Path.Combine(tagPath, "AdbWinUsbApi.dll"))) res = false;
                if (!onlyAPP && !File.Exists(Path.Combine(tagPath, "installsp.bat"))) res = false;
                
            }
            catch (Exception ex)
            {
                res = false;
            }
            return res;
        }


        /// <summary>
        /// Copies only when the target is absent and the source exists. Per-file failures such as
        /// access errors are ignored.
        /// </summary>
        private static void CopyFile(string tagPath, string srcPath, string FileName)
        {
            try
            {
                string srcFile = Path.Combine(srcPath, FileName);
                string tagFile = Path.Combine(tagPath, FileName);
                if (!File.Exists(tagFile))
                {
                    if (File.Exists(srcFile))
                        File.Copy(srcFile, tagFile, true);
                }

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 移动文件夹及子文件夹
        /// </summary>
        /// <param name="sourcePath"></param>
        /// <param name="objectPath"></param>
        /// <returns></returns>
        public static bool MoveFolder(string sourcePath, string objectPath)        
        {
            // Moves each file to objectPath plus its path relative to sourcePath, recursing into
            // directories. A file whose target already exists stays in the source, and source
            // directories are never removed. It returns false only for an empty or missing
            // sourcePath or an exception outside the per-entry try blocks. Failed moves and failed
            // recursions still give true.
            try
            {

                FileLog.WriteLog("fileWindow.cs MoveFolder", sourcePath + " 移动文件夹及子文件 " + objectPath);
                if (sourcePath == "" || !Directory.Exists(sourcePath)) return false;
                            
                // Only a trailing backslash is stripped, because srcFile already starts with a
                // separator. For example, source "C:\a" with entry "C:\a\x.txt" gives srcFile
                // "\x.txt", and objectPath "D:\b\" becomes "D:\b", giving the target "D:\b\x.txt".
                // An empty objectPath throws and yields false.
                if (objectPath.Substring(objectPath.Length - 1, 1) == "\\")
                    objectPath = objectPath.Substring(0, objectPath.Length - 1);

                string file, targetFile, targetPath, srcFile;
                string[] fileOrDirArray = Directory.GetFileSystemEntries(sourcePath);

                foreach (string fileOrDir in fileOrDirArray)
                {
                    file = fileOrDir;
                    // The relative part is cut by length, so sourcePath must not end with a
                    // separator. With "C:\a\", the entry "C:\a\x.txt" gives "x.txt" and the target
                    // "D:\bx.txt".
                    srcFile = file.Substring(sourcePath.Length, file.Length - sourcePath.Length);

                    if (File.Exists(file))
                    {
                        targetFile = file;                      
                        targetPath = objectPath + srcFile;
                        FileLog.WriteLog("fileWindow.cs MoveFolder", file + " 移动文件 " + objectPath + srcFile);

                        if (!File.Exists(targetPath))
                        {
                            try
                            {
                                if(File.Exists(targetFile))File.Move(targetFile, targetPath);
                            }
                            catch
                            {
                            }
                        }

                    }
                    else
                    {
                        // The target subdirectory is created before recursing, so empty
                        // subdirectories are reproduced as well.
                        if (!Directory.Exists(objectPath + srcFile))
                            Directory.CreateDirectory(objectPath + srcFile);
                        try
                        {
                            MoveFolder(file, objectPath + srcFile);
                        }
                        catch
                        {                            
                        }

                    }

                }
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }
        /// <summary>
        /// 删除整个文件夹目录和里面文件
        /// </summary>
        /// <param name="dir">要删除的文件夹的目录</param>
        /// <param name="isdeleteFolder">是否删掉文件夹目录</param>
        /// <returns></returns>

        public static bool DeleteFolder(string dir, bool isdeleteFolder)
        {
            try
            {
                // Empties dir recursively. The flag is passed down, so dir and every subdirectory
                // are removed only when isdeleteFolder is true; with false, the empty directory
                // tree remains. Directory.Delete is not recursive, so a file that could not be
                // deleted makes it fail. That failure is ignored, and true is still returned.
                if (dir == "" || !Directory.Exists(dir)) return false;
                if (FileLog.isDebug || FileLog.isSaveLog) FileLog.WriteLog("NavioneFile.cs DeleteFolder", "删除文件夹目录及文件 " + dir);
                string file;
                string[] fileOrDirArray = Directory.GetFileSystemEntries(dir);
                foreach (string fileOrDir in fileOrDirArray)
                {
                    file = fileOrDir;
                    if (File.Exists(file))
                    {
                        try
                        {
                            // The false result of DeleteFile for a locked or vanished file is
                            // ignored here.
                            DeleteFile(file);
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        try
                        {
                            DeleteFolder(file, isdeleteFolder);
                        }
                        catch
                        {
                        }
                    }

                }
                if (isdeleteFolder)//删掉目录时为真
                {
                    try
                    {
                        Directory.Delete(dir);
                    }
                    catch
                    {
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }

        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool DeleteFile(string file)
        {
            try
            {
                // Returns false for a missing file or any failure, without logging, and true only
                // after deleting. Resetting the attributes to Normal first lets read-only files be
                // deleted.
                if (!File.Exists(file)) return false;
                FileInfo fileInfo = new FileInfo(file);
                fileInfo.Attributes = FileAttributes.Normal;
                File.Delete(file);
                if (FileLog.isDebug|| FileLog.isSaveLog) FileLog.WriteLog("NavioneFile.cs DeleteFile", "删除文件 " + file);
                return true;
            }
            catch(Exception ex)
            {
                return false;
            }
            
        }

        /// <summary>
        /// Runs batFile with no window and collects every non-empty stdout and stderr line,
        /// trimmed, in arrival order. It always waits for the process to exit before returning the
        /// collected text. A missing file or an exception returns an empty string.
        /// </summary>
        public static string RunCommand(string batFile, bool wait)
        {
            try
            {
                StringBuilder res = new StringBuilder();
                Process proc = new Process();
                wait = true;
                if (!File.Exists(batFile))
                    return "";
                if (string.IsNullOrEmpty(batFile)) return "";
                
                //把需要执行的命令放在一个.bat文件里，然后调用
                ProcessStartInfo startinfo = new ProcessStartInfo(batFile);
                Console.WriteLine("{0} {1}", Path.GetFileName(startinfo.FileName), startinfo.Arguments); 
                startinfo.CreateNoWindow = true;
                startinfo.ErrorDialog = false;
                // Redirecting output requires UseShellExecute to be false, and Windows still runs
                // a .bat started this way through cmd.
                startinfo.UseShellExecute = false;
                startinfo.RedirectStandardOutput = true;
                startinfo.RedirectStandardError = true;
                startinfo.WindowStyle = ProcessWindowStyle.Hidden;
                
                proc.StartInfo = startinfo;

                //程序显示过程处理代码
                proc.OutputDataReceived += (sender, e) =>
                {
                    Console.WriteLine(e.Data);
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        res.AppendLine(e.Data.Trim());
                        FileLog.WriteLog("NavioneCommon RunCommand proc.OutputDataReceived", e.Data.Trim());
                    }
                };
                proc.ErrorDataReceived += (sender, e) =>
                {
                    Console.WriteLine(e.Data);//输出程序的错误信息
                    if (e.Data != null)
                        FileLog.WriteLog("NavioneCommon RunCommand proc.ErrorDataReceived", e.Data.Trim());
                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        res.AppendLine(e.Data.Trim());
                    }
                };

                proc.Exited += (sender, e) => {

                    FileLog.WriteLog("NavioneCommon RunCommand proc.Exited", e.ToString().Trim());
                };

                proc.Start();
                proc.BeginOutputReadLine();
                proc.BeginErrorReadLine();

                if (wait)
                {
                    // The parameterless WaitForExit also waits until the redirected streams reach
                    // end of file, so res is complete when it is logged. It blocks with no
                    // timeout, which is why the generated batch files end with exit.
                    proc.WaitForExit(); //等待进程结束
                }

                FileLog.WriteLog("RunCommand", Path.GetFileName(startinfo.FileName) + " args " + startinfo.Arguments + "\r\n result " + res.ToString());

                return res.ToString();

            }
            catch (Exception ex)
            {
                FileLog.WriteLog("NavioneCommon.cs RunCommand Exception", batFile);
                FileLog.SaveLog(ex);
            }
            return string.Empty;
        }
        /// <summary>
        ///  将秒转换成XX:XX:XX形式
        /// </summary>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static string FormatSecondToStr(double seconds)
        {
            // Truncates to whole seconds and formats as hours:minutes:seconds. For example, 3725.9
            // becomes 3725, which gives 1 hour, a remainder of 125, then 2 minutes and 5 seconds,
            // so "01:02:05". Hours are not capped, so 360000 gives "100:00:00". Infinity, NaN and
            // negative values such as -5, which gives "00:00:-5", return "__:__:__".
            if (double.IsInfinity(seconds) || double.IsNaN(seconds))
                return "__:__:__";

            double junar = (int)seconds % 3600;
            string h = string.Format("{0:00}", (int)seconds / 3600) + ":" + string.Format("{0:00}", (int)junar / 60) + ":" + string.Format("{0:00}", (int)junar % 60);
            if (h.IndexOf("-") > -1) return "__:__:__";
            return h;
        }


        /// <summary>
        /// Built on first access through md5FileList and kept for the process lifetime.
        /// </summary>
        static Hashtable _md5FileList = null;

        /// <summary>
        /// Each read resets checkFileState to 0. The first read also sets checkTotalFileCount to
        /// the table's three entries. Only the keys, which are lowercase file names, are compared
        /// by the check methods.
        /// </summary>
        public static Hashtable md5FileList
        {
            get
            {
                checkFileState = 0;
                if (_md5FileList == null)
                {

                    _md5FileList = new Hashtable();
                    _md5FileList.Add("data1.ndz", "41AFE19EC210E4A0C485CDB23F55896B");
                    _md5FileList.Add("data2.ndz", "1EB8EB2DEF69D2A82E21C9F511595360");
                    _md5FileList.Add("data3.ndz", "2F3A6D6646293CF4C06DAFE2BF35F9A8");
                    checkFileState = 0;
                    checkTotalFileCount = _md5FileList.Count;
                }

                return _md5FileList;
            }
        }

        /// <summary>
        /// Built lazily through checkADBFileList, with each of the three data file names stored as
        /// both key and value.
        /// </summary>
        static Hashtable _checkADBFileList = null;

        /// <summary>
        /// Same reset behaviour as md5FileList. checkIsLossFileAndorid compares device listing
        /// lines against these keys exactly.
        /// </summary>
        public static Hashtable checkADBFileList
        {
            get
            {
                checkFileState = 0;
                if (_checkADBFileList == null)
                {

                    _checkADBFileList = new Hashtable();
                    _checkADBFileList.Add("data1.ndz", "data1.ndz");
                    _checkADBFileList.Add("data2.ndz", "data2.ndz");
                    _checkADBFileList.Add("data3.ndz", "data3.ndz");
                    checkFileState = 0;
                    checkTotalFileCount = _checkADBFileList.Count;
                }

                return _checkADBFileList;
            }
        }

        /// <summary>
        /// Built lazily through checkAPKFileList.
        /// </summary>
        static Hashtable _checkAPKFileList = null;

        /// <summary>
        /// Maps four package names to package file names. Like the other getters, it resets
        /// checkFileState, and on first build it sets checkTotalFileCount, here to 4. The count
        /// therefore reflects whichever table was built last.
        /// </summary>
        public static Hashtable checkAPKFileList
        {
            get
            {
                checkFileState = 0;
                if (_checkAPKFileList == null)
                {

                    _checkAPKFileList = new Hashtable();
                    _checkAPKFileList.Add("com.obdarex.navi", "com.obdarex.navi-1.apk");
                    _checkAPKFileList.Add("obdarex.navi.k5530.updata", "obdarex.navi.k5530.updata-1.apk");
                    _checkAPKFileList.Add("obdarex.navi.k5530.mainframe", "obdarex.navi.k5530.mainframe-1.apk");
                    _checkAPKFileList.Add("obdarex.navi.k6650.mainframe", "obdarex.navi.k6650.mainframe-1.apk");
                    checkFileState = 0;
                    checkTotalFileCount = _checkAPKFileList.Count;
                }

                return _checkAPKFileList;
            }
        }

        /// <summary>
        /// Names found by the latest check. It is cleared at the start of each WinCE or
        /// device-listing check and filled by CheckLoseFileByDir or checkIsLossFileAndorid.
        /// </summary>
        public static Hashtable checkFileList = new Hashtable();
        /// <summary>
        /// Starts at 26 until the first table getter replaces it with that table's count.
        /// </summary>
        public static int checkTotalFileCount = 26;
        /// <summary>
        /// Counts newly recorded files during a scan, then is reset and reused as the position
        /// counter of the comparison loop.
        /// </summary>
        public static int checkFileCount = 0;
        /// <summary>
        /// Set to 1 when a missing file is detected, and reset to 0 by every table getter and at
        /// the start of checkIsLossFileWinCE.
        /// </summary>
        public static int checkFileState = 0;

        /// <summary>
        /// Looks only at the files directly inside dir, without recursing. Each name is lowercased
        /// and recorded with its full path when it is an md5FileList key not yet recorded, so the
        /// first path found wins. For example, DATA1.NDZ in two folders is stored once as
        /// "data1.ndz". strMsg is always returned empty.
        /// </summary>
        public static void CheckLoseFileByDir(bool isCheck, string dir, out string strMsg)
        {
            strMsg = "";

            if (Directory.Exists(dir))
            {
                string file, strIpkFile;
                FileInfo fileInfo;
                string[] fileOrDirArray = Directory.GetFileSystemEntries(dir);
                foreach (string fileOrDir in fileOrDirArray)
                {
                    file = fileOrDir;
                    if (File.Exists(file))	// 检查是否为文件
                    {

                        fileInfo = new FileInfo(file);

                        string name = fileInfo.Name;
                        name = name.ToLower();
                        if (md5FileList.Contains(name))
                        {
                            if (!checkFileList.ContainsKey(name))
                            {
                                checkFileList.Add(name, file);
                                checkFileCount++;
                            }
                        }
                    }
                }
            }
        }


        //检查是否有文件遗漏
        public static bool checkIsLossFileWinCE(string LinkDeviceDataPath)
        {
            // Returns true when any md5FileList name is absent from LinkDeviceDataPath and its
            // immediate subdirectories. A missing path, or an exception before detection, returns
            // false. It stops at the first missing name, so only one is logged.
            string strPath = "";
            string strRes = "";
            string strMsg = "";
            bool clearHistory = true;
            bool isLoss = false;
            string missFile = "";
            FileLog.WriteLog("checkIsLossFileWinCE", "检查是否有遗漏文件");

            checkFileState = 0;

            strPath = LinkDeviceDataPath;


            // Clearing first keeps names left by an earlier call, or by checkIsLossFileAndorid,
            // from counting as found.
            checkFileList.Clear();

            try
            {
                checkFileCount = 0;

                strMsg = "Begin checkIsLossFile =========== " +
                         System.DateTime.Now.ToLongTimeString() + " ===========\r\n";
                strRes += strMsg;

                FileLog.WriteLog("检查是否有遗漏文件 checkIsLossFile", strMsg);

                if (!Directory.Exists(strPath))
                {
                    return isLoss;
                }

                // 检查
                CheckLoseFileByDir(clearHistory, strPath, out strMsg);

                if (checkFileState == 0)
                {
                    string[] pathArray = Directory.GetDirectories(strPath);
                    foreach (string strTempPath in pathArray)
                    {
                        CheckLoseFileByDir(clearHistory, strTempPath, out strMsg);
                    }
                }

                strMsg = "";
                checkFileCount = 0;
                
                // Hashtable order is unspecified, so which missing name is reported when several
                // are absent is not fixed.
                foreach (DictionaryEntry de in md5FileList)
                {
                    checkFileCount++;
                    missFile = de.Key.ToString();
                    if (!checkFileList.Contains(missFile))
                    {
                        strMsg = missFile + "\t文件遗漏";
                        FileLog.WriteLog("checkIsLossFile", strMsg);
                        checkFileState = 1;
                        isLoss = true;
                        FileLog.WriteLog("检查是否有遗漏文件 checkIsLossFile", "【检测导航】..." + missFile + " 文件缺失");
                       break;
                    }
                }

                if (strMsg!="")
                    strRes += strMsg + "\r\n";

                strRes += "End checkIsLossFile =========== " +
                          System.DateTime.Now.ToLongTimeString() + " ===========\r\n";

                FileLog.WriteLog("对连接设备文件进行是否丢失检查", strRes);
                
            }

            catch (Exception ex)
            {
                FileLog.WriteLog("对连接设备文件进行是否丢失检查 checkIsLossFileWinCE", ex.StackTrace.ToString());
                return isLoss;
            }
            return isLoss;
        }


        //检查是否有文件遗漏
        public static bool checkIsLossFileAndorid()
        {
            // Lists a device folder through adb. If the output mentions "No such file or
            // directory", the folder counts as absent and false is returned; empty output returns
            // true. Otherwise, listed names containing a dot are recorded, and true is returned if
            // any checkADBFileList key is missing. Names must match exactly and with the same
            // case.
            string strRes = "";
            bool isLoss = false;
            bool isDataX = false;
            FileLog.WriteLog("checkIsLossFileAndorid", "检查是否有遗漏文件");
            try
            {
                FileLog.WriteLog("checkIsLossFileAndorid ", "检查是否有遗漏文件");

                strRes = ADBManage.RunAdbCommand("adb.exe", " shell ls /tflash/NaviOne/", false);
                if (strRes.IndexOf("No such file or directory") > -1)
                {
                    isDataX = false;
                }
                else
                {
                    isDataX = true;
                    if (string.IsNullOrEmpty(strRes))
                        isLoss = true;
                    else
                    {
                        checkFileList.Clear();
                        TextReader tr = new StringReader(strRes);

                        string line = tr.ReadLine();

                        //数组应该为：data1.ndz\r\ndata2.ndz\r\ndata3.ndz\r\n
                        string[] ipk;
                        // Reading stops at the first empty line, not only at the end. For example,
                        // "data1.ndz\n\ndata2.ndz" records only data1.ndz.
                        while (!string.IsNullOrEmpty(line))
                        {
                            ipk = line.Split(new char[] { '.' });
                            // Names without a dot, such as subfolders, are skipped.
                            if (ipk.Length >= 2)
                            {
                                FileLog.WriteLog("checkIsLossFileAndorid ", "line " + line);
                                if (!checkFileList.ContainsKey(line))
                                {
                                    checkFileList.Add(line, line);
                                }
                            }
                            line = tr.ReadLine();
                        }

                        

                        string missFile = "";
                        checkFileCount = 0;

                        // Reading checkADBFileList resets checkFileState to 0 before the
                        // comparison, so the state reflects this check alone.
                        foreach (DictionaryEntry de in checkADBFileList)
                        {
                            checkFileCount++;
                            missFile = de.Key.ToString();
                            if (!checkFileList.Contains(missFile))
                            {
                                checkFileState = 1;
                                isLoss = true;
                                FileLog.WriteLog("checkIsLossFile", "【检测导航】..." + missFile + " 文件缺失");
                                break;
                            }
                        }

                    }
                }

            }

            catch (Exception ex)
            {
                FileLog.WriteLog("对连接设备文件进行是否丢失检查 checkIsLossFileAndorid", ex.StackTrace.ToString());
                return isLoss;
            }
            if (isLoss)
                FileLog.WriteLog("对连接设备文件进行是否丢失检查 checkIsLossFileAndorid", "res " + strRes);
            return isLoss;
        }

        /// <summary>
        /// Lists /data/app/ through adb. An answer containing "No such file or directory" returns
        /// false, and empty output returns true. Otherwise it returns true unless either mainframe
        /// package name appears anywhere in the text, as a substring. The checkAPKFileList table is
        /// not consulted.
        /// </summary>
        public static bool checkIsLossAPK()
        {
            string strRes = "";
            bool isLoss = false;
            bool isDataX = false;
            FileLog.WriteLog("checkIsLossAPK", "检查APK安装是否有遗漏");
            try
            {
                FileLog.WriteLog("checkIsLossAPK ", "检查APK安装是否有遗漏");

                strRes = ADBManage.RunAdbCommand("adb.exe", " shell ls /data/app/", false);
                if (strRes.IndexOf("No such file or directory") > -1)
                {
                    isDataX = false;
                }
                else
                {
                    isDataX = true;
                    if (string.IsNullOrEmpty(strRes))
                        isLoss = true;
                    else
                    {
                        // A listing holding either of the two names, for example only the 6650
                        // one, is enough to report nothing lost.
                        isDataX = (strRes.IndexOf("obdarex.navi.k5530.mainframe") > -1 || strRes.IndexOf("obdarex.navi.k6650.mainframe") > -1);
                        if (!isDataX) isLoss = true;
                    }
                }

            }

            catch (Exception ex)
            {
                FileLog.WriteLog("对连接设备文件进行APK安装是否有遗漏检查 checkIsLossAPK", ex.StackTrace.ToString());
                return isLoss;
            }
            if (isLoss)
                FileLog.WriteLog("对连接设备文件进行APK安装是否有遗漏检查 checkIsLossAPK", "res " + strRes);
            return isLoss;
        }

    }
}
