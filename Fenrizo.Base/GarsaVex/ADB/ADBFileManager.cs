/*
 * Runs adb commands for file work on a connected Android device. It pulls device files to a local
 * path or into memory, pushes bytes or local files, changes permissions, and reads folder sizes
 * and free space from shell output. Every method except CopyFile goes through the static
 * ADBManage.RunAdbCommand, and the read and write methods judge success by searching its returned
 * text for known error phrases. The in-memory read and write stage data in a file under
 * FileLog.TempPath and delete it afterwards. CopyFile instead runs adb through ProcessExcuter and
 * checks the standard output and error texts.
 */
using System;
using System.IO;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.ADB
{
    public class ADBFileManager
    {
        /// <summary>
        /// Recursively grants read, write and execute to everyone on the device path through chmod
        /// -R 777. The output is not checked, and a null or empty path does nothing.
        /// </summary>
        public static void ChangeAdbFileRoot(string file)
        {
            if (string.IsNullOrEmpty(file))
                return;
            string Argument = "";
            string retStr = "";
            Argument = "shell chmod -R 777 " + file;
            retStr = ADBManage.RunAdbCommand("adb.exe", Argument, false);
            Console.WriteLine("adb shell chmod 777 " + file);
        }

        public static bool ReadAdbFile(string file, string SavePath)
        {
            string _File = Path.GetFileName(file);
            // SavePath becomes adb pull's local target, so it can be a folder or a full file name.
            string Argument = "pull \"" + file + "\" \"" + SavePath + "\"";
            string retStr = "";
            try
            {
                // Only "does not exist" and "device not found" count as failure. Any other output
                // returns true; an exception is logged and returns false.
                retStr = ADBManage.RunAdbCommand("adb.exe", Argument, true);
                if (retStr.IndexOf("does not exist") > -1)
                {
                    FileLog.WriteLog("ADBLib FileLog.cs  ReadAdbFile ", "文件不存在 args " + Argument + " retStr " + retStr);
                    return false;
                }
                if (retStr.IndexOf("device not found") > -1)
                {
                    FileLog.WriteLog("ADBLib FileLog.cs  ReadAdbFile ", "没有设备 args " + Argument + " retStr " + retStr);
                    return false;
                }
            }
            catch (Exception sex)
            {
                FileLog.SaveLog(sex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 读设备文件
        /// 文件大小不大
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool ReadAdbFile(string file, out byte[] fileData, out string mark)
        {
            // Both outputs get defined values up front, so every false return leaves them set.
            mark = null;
            fileData = new byte[0];
            try
            {
                string _File = Path.GetFileName(file);
                // The device file is pulled to FileLog.TempPath followed by its file name.
                // TempPath is joined by plain concatenation, so it must end with a separator.
                string Argument = "pull \"" + file + "\" \"" + FileLog.TempPath + _File + "\"";
                string retStr = "";
                try
                {
                    retStr = ADBManage.RunAdbCommand("adb.exe", Argument, true);
                    if (retStr.IndexOf("does not exist") > -1)
                    {
                        FileLog.WriteLog("ADBLib FileLog.cs  ReadAdbFile ", "文件不存在 args " + Argument + " retStr " + retStr);
                        return false;
                    }
                    if (retStr.IndexOf("device not found") > -1)
                    {
                        FileLog.WriteLog("ADBLib FileLog.cs  ReadAdbFile ", "没有设备 args " + Argument + " retStr " + retStr);
                        return false;
                    }
                }
                catch (Exception sex)
                {
                    // An exception from the pull is only logged. The outcome then depends on
                    // whether a staged file with that name exists.
                    FileLog.SaveLog(sex);
                }

                file = FileLog.TempPath + _File;
                if (!File.Exists(file))
                    return false;
                FileStream markFile = new FileStream(file, FileMode.Open, FileAccess.Read);
                StreamReader fsReader = new StreamReader(markFile);
                // mark is the file's first text line, or null for an empty file. It is read
                // through its own stream before the whole file is read again as bytes.
                mark = fsReader.ReadLine();
                fsReader.Close();
                markFile.Close();
                FileStream fileStream = new FileStream(file, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fileStream);
                fileData = new byte[fileStream.Length];
                // ReadBytes replaces the preallocated array. The int cast covers only files below
                // 2 GB.
                fileData = br.ReadBytes((int)fileStream.Length);
                br.Close();
                fileStream.Close();

                // The staged copy is removed only on the success path. A failed delete is logged
                // and does not change the result.
                try
                {
                    if (File.Exists(file))
                        File.Delete(file);
                }
                catch (Exception sex)
                {
                    FileLog.SaveLog(sex);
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
        /// 写设备文件
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        public static bool WriteAdbFile(string file, byte[] fileData)
        {
            try
            {
                FileLog.WriteLog("ADBLib FileLog.cs  WriteAdbFile", "写文件 " + file);
                string _File = Path.GetFileName(file);
                // The bytes are staged as a local file with the same name under FileLog.TempPath,
                // replacing any earlier one, and that file is then pushed to the device.
                _File = FileLog.TempPath + _File;
                try
                {
                    if (File.Exists(_File))
                        File.Delete(_File);
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
                File.WriteAllBytes(_File, fileData);
                if (!File.Exists(_File))
                    return false;
                string Argument = "push \"" + _File + "\" \"" + file + "\"";
                string tool = "adb.exe";
                bool pushOk = false;
                string retStr = "";
                try
                {
                    // A device-side process is stopped before the push. If that fails, the failure
                    // is logged and the push still runs.
                    ADBOperation.KillObdarexNaviMainframe();
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
                try
                {
                    Argument = "push \"" + _File + "\" \"" + file + "\"";
                    retStr = ADBManage.RunAdbCommand(tool, Argument, true);
                    // The output must be non-null and contain neither "device not found" nor
                    // "error:".
                    pushOk = retStr != null && retStr.IndexOf("device not found") < 0 && retStr.IndexOf("error:") < 0;
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
                try
                {
                    // There is a short pause before the staged file is deleted. The result is
                    // true only when the push ran and reported no error.
                    System.Threading.Thread.Sleep(250);
                    //保证读写文件不冲突
                    if (File.Exists(_File))
                        File.Delete(_File);
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }
                return pushOk;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 复制文件
        /// </summary>
        /// <param name="srcFile">原文件路径</param>
        /// <param name="tagPath">目标文件路径</param>
        /// <returns>复制成功true,失败false</returns>
        public bool CopyFile(string srcFile, string tagPath)
        {
            // Success means adb wrote something to standard output and nothing to standard error;
            // the output text is otherwise not inspected. Any exception logs its message and
            // returns false.
            try
            {
                string resultData;
                string errData;
                ProcessExcuter.Run("adb.exe", "push \"" + srcFile + "\" \"" + tagPath + "\"", out resultData, out errData);

                if (string.IsNullOrEmpty(resultData) || !string.IsNullOrEmpty(errData))
                {
                    FileLog.WriteLog("CopyFile", "push " + srcFile + " " + tagPath+ resultData+ errData);
                    return false;                   
                }

                TextReader tr = new StringReader(resultData);
                if (tr != null)
                {
                    string readStr = tr.ReadLine();
                    
                }
                return true;
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("CopyFile", "Exception:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取设备中NaviOne目录大小
        /// </summary>
        /// <returns></returns>
        public static double GetNaviOneSize()
        {
            // Sums the size column of ls -l for the two folders under /tflash listed here and
            // returns bytes as a double. Each line is split on single spaces, and the size is
            // taken as the fourth field from the end, which comes before the date, time and name
            // fields. Lines with fewer than four fields are skipped. Reading a listing stops at
            // its first empty line.
            string[] dir = { "NaviOne", "download" };
            string execuabelPath = "adb.exe";
            string Argument = "";
            string retStr = "";
            ADBManage.RunAdbDebug(true);
            double Total = 0;
            foreach (string itemSex in dir)
            {
                Argument = "shell ls -l /tflash/" + itemSex;
                retStr = ADBManage.RunAdbCommand(execuabelPath, Argument, false);
                TextReader tr = new StringReader(retStr);
                string readStr = tr.ReadLine();
                while (!string.IsNullOrEmpty(readStr))
                {
                    string[] fileDetail = readStr.Split(' ');
                    if (fileDetail.Length >= 4)
                        Total += DataConvetUtil.TryParseDoble(fileDetail[fileDetail.Length - 4], 0);
                    readStr = tr.ReadLine();
                }
            }
            return Total;
        }

        /// <summary>
        /// Returns, as text, column index 3 of the df line whose first column is exactly "/tflash",
        /// or null if no such line appears. Columns are split on runs of spaces. The output of the
        /// first ls command is discarded because retStr is overwritten. Reading stops at the first
        /// empty line.
        /// </summary>
        public static string GetAndroidSpaceSize()
        {

            string execuabelPath = "adb.exe";
            string Argument = "";
            string retStr = "";
            ADBManage.RunAdbDebug(true);

            Argument = "shell ls -l /tflash/NaviOne";
            retStr = ADBManage.RunAdbCommand(execuabelPath, Argument, false);

            string space = null;
            Argument = "shell df /tflash";
            retStr = ADBManage.RunAdbCommand(execuabelPath, Argument, false);
            TextReader tr = new StringReader(retStr);
            string readStr = tr.ReadLine();
            while (!string.IsNullOrEmpty(readStr))
            {
                string[] fileDetail = readStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (fileDetail[0] == "/tflash")
                {
                    space = fileDetail[3];
                }
                readStr = tr.ReadLine();
            }
            return space;
        }
        
    }
}
