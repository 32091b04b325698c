/*
 * Static helpers for an update process: they run shell commands, convert file-size strings between
 * units, and keep a record of already-updated files. They also hash files and strings with MD5,
 * unpack zip archives, download files whole and read or write a one-value flag file.
 * SaveUpateCompleteToXML, ReadUpateCompleteXML, IsContinueUpdate and DeleteXML all build the same
 * path, "<Sn>.xml" under Environment.CurrentDirectory, so they only see each other's record while
 * the working directory stays the same. The record holds XML text turned into base64 of its UTF-16
 * bytes by StringToBase64String and read back through Base64StringToString. Most failures are
 * logged through FileLog.SaveLog or swallowed, and come back as false, null or an empty string
 * rather than as exceptions.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using System.Net;
using System.Security.Cryptography;
using System.Diagnostics;
using System.Xml;
using System.Management;


namespace Fenrizo.Base.FileOperation.Util
{
    /// <summary>
    /// Holds no instance state; every member is static and works only on its arguments, the file
    /// system, the network or a child process.
    /// </summary>
    public class CommonUtil
    {
        /// <summary>
        /// 通过命令调用cmd
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string RunCMD(string args)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                // Starts a hidden cmd.exe with redirected streams and feeds the command through
                // standard input rather than the command line; the trailing "exit" makes the shell
                // end, so the output stream reaches its end and the read loop can finish.
                Process proc = new Process();
                proc.StartInfo.FileName = "cmd.exe";
                proc.StartInfo.UseShellExecute = false;
                proc.StartInfo.RedirectStandardInput = true;
                proc.StartInfo.RedirectStandardOutput = true;
                proc.StartInfo.RedirectStandardError = true;
                proc.StartInfo.CreateNoWindow = true;
                proc.Start();
                proc.StandardInput.WriteLine(" " + args);
                proc.StandardInput.WriteLine("exit");
                StreamReader reader = proc.StandardOutput;
                // The output is read line by line until the end of the stream; empty lines are
                // dropped, so the result holds only the non-blank lines, each ended with a
                // newline.
                string output = reader.ReadLine();
                int indx = 0;
                while (!reader.EndOfStream)
                {
                    if (!string.IsNullOrEmpty(output))
                    {
                        sb.AppendLine(output);
                    }
                    indx++;
                    output = reader.ReadLine();
                }
                proc.WaitForExit();
                proc.Close();
                reader.Close();
            }
            catch (Exception ex)
            {
                // Any failure while starting or reading the process is logged, and whatever text
                // was collected so far is returned, which may be an empty string.
                FileLog.SaveLog(ex);
            }
            return sb.ToString();
        }

        /// <summary>  
        /// 获取某类中指定名称的方法是否定义  
        /// </summary>  
        /// <param name="type"></param>  
        /// <param name="methodName"></param>  
        /// <returns></returns>  
        public static bool IsMethodDefined(Type type, string methodName)
        {
            bool result = false;
            // GetMembers returns public members of every kind, so a public property, field or
            // event with this exact, case-sensitive name also makes the result true.
            foreach (System.Reflection.MemberInfo mi in type.GetMembers())
            {
                if (mi.Name == methodName)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// 将具有GB T等单位的文件大小字符串统一转为用指定的单位进行表示的字符转
        /// </summary>
        /// <param name="FileSize">具有GB T等单位的文件大小字符串(可能存在误差导致的结果)</param>
        /// <param name="ResultUnit">得到的结果应表示的单位(从大的FileSizeUnit中取)</param>
        /// <returns></returns>
        public static double FileSizeConvert(string FileSize, FileSizeUnit ResultUnit)
        {
            FileSizeUnit CurrentUnit = UnitDraw(FileSize);
            // A string with no unit letters that UnitDraw recognises is parsed as a plain number
            // and returned unconverted, whatever ResultUnit asks for; for example "2048" gives
            // 2048.
            if (CurrentUnit == FileSizeUnit.错误)
                return Convert.ToDouble(FileSize);
            // For "1.5 GB" UnitDraw gives GB, the suffix stripping gives 1.5, and UnitConvert
            // scales that by 1024 once for each step between GB and ResultUnit.
            double result = UnitConvert(FileSizeConvertDouble(FileSize), CurrentUnit, ResultUnit);
            return result;
        }

        public static double FileSizeConvert(double FileSize, FileSizeUnit CurrentUnit, FileSizeUnit ResultUnit)
        {
            double result = UnitConvert(FileSize, CurrentUnit, ResultUnit);
            return result;
        }

        /// <summary>
        /// 去掉单位，只显示大小
        /// </summary>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        private static double FileSizeConvertDouble(string FileSize)
        {
            if (FileSize.Length > 0)
            {
                FileSize = FileSize.Replace("Bytes", "");
                FileSize = FileSize.Replace("KB", "");
                FileSize = FileSize.Replace("K", "");
                FileSize = FileSize.Replace("MB", "");
                FileSize = FileSize.Replace("M", "");
                FileSize = FileSize.Replace("GB", "");
                FileSize = FileSize.Replace("G", "");
                FileSize = FileSize.Replace("TB", "");
                FileSize = FileSize.Replace("T", "");
                FileSize = FileSize.Replace("PB", "");
                FileSize = FileSize.Replace("EB", "");
                FileSize = FileSize.Replace("ZB", "");
                FileSize = FileSize.Replace("YB", "");
                FileSize = FileSize.Replace(" ", "");
            }
            // Conversion uses the current culture, so the decimal separator in the input must
            // match it; an empty or non-numeric remainder throws FormatException.
            return Convert.ToDouble(FileSize);
        }
        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="FileSize"></param>
        /// <returns></returns>
        private static FileSizeUnit UnitDraw(string FileSize)
        {
            FileSizeUnit result = FileSizeUnit.错误;
            // The first test that matches wins, so the order matters: "Bytes" is checked before
            // the single letters, and any string containing "G" counts as GB whether written "G"
            // or "GB".
            if (FileSize.Contains("Bytes"))
                result = FileSizeUnit.Bytes;
            else if (FileSize.Contains("EB"))
                result = FileSizeUnit.EB;
            else if (FileSize.Contains("G"))
                result = FileSizeUnit.GB;
            else if (FileSize.Contains("K"))
                result = FileSizeUnit.KB;
            else if (FileSize.Contains("M"))
                result = FileSizeUnit.MB;
            else if (FileSize.Contains("PB"))
                result = FileSizeUnit.PB;
            else if (FileSize.Contains("T"))
                result = FileSizeUnit.TB;
            else if (FileSize.Contains("YB"))
                result = FileSizeUnit.YB;
            else if (FileSize.Contains("ZB"))
                result = FileSizeUnit.ZB;
            return result;
        }
        /// <summary>
        /// 进行单位转换，最好按照枚举值差距划分
        /// </summary>
        /// <param name="FileSize"></param>
        /// <param name="CurrentUnit"></param>
        /// <param name="ResultUnit"></param>
        /// <returns></returns>
        private static double UnitConvert(double FileSize, FileSizeUnit CurrentUnit, FileSizeUnit ResultUnit)
        {
            double result = FileSize;
            // The step count is the difference of the two enum values, so the result depends on
            // FileSizeUnit listing its units in order of size, one factor of 1024 apart.
            int UnitDef = (int)ResultUnit - (int)CurrentUnit;
            if (UnitDef > 0)
            {
                for (int i = 0; i < UnitDef; i++)
                {
                    // A positive difference divides once per step; for example 3072 with a
                    // difference of 2 becomes 3072 / 1024 / 1024, which is about 0.0029.
                    result = result / 1024;
                }
            }
            else if (UnitDef < 0)
            {
                // A negative difference multiplies by 1024 raised to the number of steps; for
                // example 2 with a difference of -1 becomes 2048. A difference of zero returns the
                // input unchanged.
                result = Math.Pow(1024, Math.Abs(UnitDef));
                result = FileSize * result;
            }
            return result;
        }
        /// <summary>
        /// 回退上次在升级时已经升级的文件
        /// </summary>
        public static void SaveUpateCompleteToXML(List<string> FileList, string Sn, string Ver)
        {
            // While FileLog.isCloseFunc is set, no record is written, and the read side returns
            // null or false, so resuming is effectively turned off.
            if (FileLog.isCloseFunc)
                return;
            try
            {
                if (FileList == null)
                    return;
                string XmlName = Sn + ".xml";
                StringBuilder strBuild = new StringBuilder();
                strBuild.Append("<?xml version=\"1.0\"?>");
                strBuild.Append("\r\n");
                strBuild.Append("<Files  Count='" + FileList.Count.ToString() + "' " + "Ver='" + System.Security.SecurityElement.Escape(Ver) + "'" + ">");
                strBuild.Append("\r\n");
                foreach (string item in FileList)
                {
                    strBuild.Append("<file> \r\n");
                    strBuild.Append("<filePath>" + System.Security.SecurityElement.Escape(item) + "</filePath>\r\n");
                    strBuild.Append("</file>");
                }
                strBuild.Append("</Files>");
                string XMLFile = System.Environment.CurrentDirectory + "\\" + XmlName;
                if (File.Exists(XMLFile))
                    File.Delete(XMLFile);
                // The XML is stored as base64 of its UTF-16 bytes, so the file is not plain text;
                // any failure here, including an IO error, is silently ignored.
                File.WriteAllText(XMLFile, StringToBase64String(strBuild.ToString()));
            }
            catch { }
        }
        /// <summary>
        /// 回退上次在升级时已经升级的文件
        /// </summary>
        /// <returns></returns>
        public static List<string> ReadUpateCompleteXML(string Sn, string Ver)
        {
            if (FileLog.isCloseFunc)
                return null;
            try
            {
                string XmlName = Sn + ".xml";
                string XMLFile = System.Environment.CurrentDirectory + "\\" + XmlName;
                if (!File.Exists(XMLFile))
                    return null;
                List<string> Files = new List<string>();
                FileStream fs = File.Open(XMLFile, FileMode.Open);
                byte[] Contents = new byte[fs.Length];
                fs.Read(Contents, 0, (int)fs.Length);
                fs.Close();
                // Base64 text is pure ASCII, so decoding the bytes with Encoding.Default gives
                // back the same characters before the base64 step turns them into the XML text.
                string Content = System.Text.Encoding.Default.GetString(Contents);
                Content = Base64StringToString(Content);
                XmlDocument doc = new XmlDocument();
                // With no resolver, external DTDs and entities named in the file are not fetched
                // while it is loaded.
                doc.XmlResolver = null;
                doc.LoadXml(Content);
                XmlNode root = doc.SelectSingleNode("Files");
                string NewVer = root.Attributes["Ver"].Value;
                // A record written for a different version is treated as if there were none, so a
                // later update does not reuse another version's file list.
                if (NewVer != Ver)
                    return null;
                int count = Int32.Parse(root.Attributes["Count"].Value);
                for (int i = 0; i < count; i++)
                {
                    XmlNode file = root.ChildNodes[i];
                    Files.Add(file.ChildNodes[0].InnerText);
                }
                return Files;
            }
            catch
            {
                // Null covers every failure: a missing file, bad base64, bad XML, a missing
                // attribute or a version mismatch.
                return null;
            }
        }
        /// <summary>
        /// 删除临时记录文件
        /// </summary>
        public static void DeleteXML(string Sn)
        {
            try
            {
                string XmlName = Sn + ".xml";
                string XMLFile = System.Environment.CurrentDirectory + "\\" + XmlName;
                if (!File.Exists(XMLFile))
                    return;
                File.Delete(XMLFile);
            }
            catch (Exception)
            { }
        }
        /// <summary>
        /// 是否继续升级
        /// </summary>
        public static bool IsContinueUpdate(string Sn, string Ver)
        {
            if (FileLog.isCloseFunc)
                return false;
            try
            {
                string XmlName = Sn + ".xml";
                string XMLFile = System.Environment.CurrentDirectory + "\\" + XmlName;
                if (!File.Exists(XMLFile))
                    return false;
                List<string> Files = new List<string>();
                FileStream fs = File.Open(XMLFile, FileMode.Open);
                byte[] Contents = new byte[fs.Length];
                fs.Read(Contents, 0, (int)fs.Length);
                fs.Close();
                string Content = System.Text.Encoding.Default.GetString(Contents);
                Content = Base64StringToString(Content);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(Content);
                XmlNode root = doc.SelectSingleNode("Files");
                string NewVer = root.Attributes["Ver"].Value;
                if (NewVer != Ver)
                    return false;
                int count = Int32.Parse(root.Attributes["Count"].Value);
                // Resuming is reported only when the record exists, decodes, has the same Ver and
                // lists at least one file; Count="0" gives false.
                if (count <= 0)
                    return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string StringToBase64String(string value)
        {
            byte[] encbuff = new UnicodeEncoding().GetBytes(value);
            // The output length is ceil(n / 3) * 4, the exact base64 length with padding; for
            // "ab", UTF-16 gives 4 bytes, ceil(4 / 3) = 2, so 8 characters.
            int size = (int)Math.Ceiling((double)encbuff.Length / 3) * 4;
            char[] encresult = new char[size];
            Convert.ToBase64CharArray(encbuff, 0, encbuff.Length, encresult, 0);
            string result = new string(encresult);
            return result;
        }


        public static string Base64StringToString(string base64)
        {
            char[] buff = base64.ToCharArray();
            // Input that is not valid base64 throws FormatException; the XML readers above catch
            // it and return null or false.
            byte[] decbuff = Convert.FromBase64CharArray(buff, 0, buff.Length);
            return new UnicodeEncoding().GetString(decbuff);
        }
        public static string GetMD5Hash(string pathName)
        {
            // A missing file gives an empty string, while a read failure gives null after logging,
            // so callers can tell the two cases apart.
            if (!File.Exists(pathName))
            {
                return "";
            }
            string hashName = "";
            string tmpHashName = "";
            byte[] buffer;
            FileStream myFileStream = null;
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            try
            {
                //for Running behind Forefront
                //the file is Obtainable,but the Read Function in the Trycath may throw exceptions
                myFileStream = new FileStream(pathName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                // The stream was opened with FileShare.ReadWrite, so a file another process holds
                // open for writing can still be hashed.
                buffer = md5.ComputeHash(myFileStream);
                myFileStream.Dispose();
                myFileStream.Close();
                myFileStream = null;
                // BitConverter gives "AB-01-..."; removing the dashes leaves 32 uppercase hex
                // characters.
                tmpHashName = System.BitConverter.ToString(buffer);
                tmpHashName = tmpHashName.Replace("-", "");
                hashName = tmpHashName;
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
                return null;
            }
            finally
            {
                try
                {
                    if (myFileStream != null)
                    {
                        myFileStream.Dispose();
                        myFileStream.Close();
                    }
                }
                catch { }

            }
            return hashName;
        }

        public static bool unZipDirectory(string TargetFile, string fileDir)
        {
            try
            {
                ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
                ZipEntry theEntry;
                string newfileDir = fileDir;
                string topDir = " ";
                // baseDir ends with a separator, so the prefix test below accepts only paths
                // inside the target folder and rejects a sibling such as "out2" next to "out".
                string baseDir = Path.GetFullPath(fileDir + "\\");

                while ((theEntry = s.GetNextEntry()) != null)
                {
                    string entryFullPath = Path.GetFullPath(baseDir + theEntry.Name);
                    // An entry whose name resolves outside the target, for example through "..\",
                    // throws; the catch logs it and returns false, and entries already written
                    // stay on disk.
                    if (!entryFullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                    {
                        throw new InvalidDataException("Zip entry is outside the target directory: " + theEntry.Name);
                    }

                    // topDir keeps the first folder of the entry's directory, with its backslash,
                    // when the directory is nested; for "a\b\c.txt" it is "a\", and for "a\c.txt"
                    // it stays "a".
                    topDir = Path.GetDirectoryName(theEntry.Name);

                    if (topDir.IndexOf("\\") >= 0)
                    {
                        topDir = topDir.Substring(0, topDir.IndexOf("\\") + 1);
                    }


                    string direry = Path.GetDirectoryName(theEntry.Name);
                    string fileName = Path.GetFileName(theEntry.Name);
                    if (direry != " ")
                    {
                        // For "a\b\c.txt" the folder fileDir\a\b is created if it is missing;
                        // newfileDir changes only when a folder is created here, otherwise it
                        // keeps its earlier value.
                        if (!Directory.Exists(fileDir + "\\" + direry))
                        {
                            newfileDir = fileDir + "\\" + direry;
                            Directory.CreateDirectory(newfileDir);
                        }

                    }
                    else if (direry == " " && fileName != "")
                    {
                        newfileDir = fileDir;
                    }
                    else if (direry != " " && fileName != "")
                    {
                        if (direry.IndexOf("\\") > 0)
                        {
                            newfileDir = fileDir + "\\" + direry;
                        }
                    }
                    // A file directly in one folder, such as "a\c.txt", goes to fileDir\a. A root
                    // entry such as "c.txt" has an empty directory and topDir, so it goes straight
                    // into fileDir.
                    if (direry == topDir)
                    {
                        newfileDir = fileDir + "\\" + topDir;
                    }
                    if (fileName != String.Empty)
                    {

                        // File.Create overwrites an existing file. ZipInputStream.Read returns
                        // only the current entry's data until it gives 0, so the loop copies one
                        // entry in blocks of 2048 bytes.
                        FileStream streamWriter = File.Create(newfileDir + "\\" + fileName);
                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            size = s.Read(data, 0, data.Length);
                            if (size > 0)
                            {
                                streamWriter.Write(data, 0, size);
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }

                }
                s.Close();
                return true;
            }
            catch (Exception e)
            {
                FileLog.SaveLog(e);
                return false;
            }

        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="DownFilePath"></param>
        /// <param name="SavePath"></param>
        /// <returns></returns>
        public static bool DownFiles(string DownFilePath, string SavePath)
        {
            try
            {
                long totalBytes = 0;
                WebRequest myre = WebRequest.Create(DownFilePath);
                WebResponse myrp = myre.GetResponse();
                totalBytes = myrp.ContentLength;
                Stream st = myrp.GetResponseStream();
                // Each read may wait up to 600000 ms, which is ten minutes, before timing out and
                // falling into the catch.
                st.ReadTimeout = 600000;

                // The whole body is held in memory, sized by Content-Length; if the server sends
                // no length, ContentLength is -1, the allocation throws, and the method returns
                // false.
                byte[] by = new byte[totalBytes];
                int osize = by.Length;
                int startsize = 0;
                // Reads continue until the buffer is full or the stream ends early; a read may
                // return fewer bytes than asked for, so the offset and remaining count move by
                // what actually arrived.
                while (osize > 0)
                {
                    int stmread = st.Read(by, startsize, osize);
                    if (stmread <= 0)
                        break;
                    startsize += stmread;
                    osize -= stmread;
                    float loadsize = startsize / 1024f;
                    float filesize = by.Length / 1024f;
                    int value = Convert.ToInt32((loadsize / filesize) * 100);
                }
                // A body shorter than Content-Length returns false without creating or changing
                // SavePath.
                if (osize > 0)
                {
                    st.Close();
                    return false;
                }
                // The parent folder of SavePath is created first, so a save path in a new folder
                // works.
                if (!Directory.Exists(Path.GetDirectoryName(SavePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(SavePath));
                }
                string osstring = SavePath;
                // FileMode.Create replaces an existing file at SavePath with the downloaded bytes.
                FileStream fs = new FileStream(osstring, FileMode.Create, FileAccess.Write);
                fs.Write(by, 0, by.Length);
                st.Close();
                fs.Close();

                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// 时间戳
        /// </summary>
        /// <returns></returns>
        public static string GetTimeStamp()
        {
            // Gives whole seconds since 1970-01-01 UTC as decimal text; Convert.ToInt64 rounds to
            // the nearest second, so 12.6 seconds becomes "13".
            return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        /// <summary>
        /// md5加密
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static string GetMD5(string str)
        {
            MD5CryptoServiceProvider md5CSP = new MD5CryptoServiceProvider();
            byte[] byteArray = Encoding.UTF8.GetBytes(str);
            byte[] md5bytes = md5CSP.ComputeHash(byteArray);
            md5CSP.Clear();
            string result = "";
            for (int i = 0; i < md5bytes.Length; i++)
            {
                // Format "X" drops leading zeros, so each byte is padded to two digits; 0x0A gives
                // "A" and then "0A".
                result += md5bytes[i].ToString("X").PadLeft(2, '0');
            }
            // The result is always 32 lowercase hex characters of the UTF-8 bytes' MD5, which is
            // unlike the uppercase form from GetMD5Hash.
            return result.ToLower();
        }

        public static void WirChangeCard(string str, string NaviPath)
        {
            string fileName = Path.Combine(NaviPath, "changcard.obdarex");
            // FileMode.Create replaces any earlier flag, so the file holds only the latest value,
            // written in Encoding.Default to match ReadChangeCard.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            Byte[] byStr = System.Text.Encoding.Default.GetBytes(str);
            fs.Write(byStr, 0, byStr.Length);
            fs.Flush();
            fs.Close();
        }

        public static bool ReadChangeCard(string NaviPath)
        {
            string fileName = Path.Combine(NaviPath, "changcard.obdarex");
            // A missing or empty flag file counts as true, so the flag is on by default.
            if (!File.Exists(fileName))
                return true;
            StreamReader file = new StreamReader(fileName, Encoding.Default);
            string str = file.ReadToEnd();
            file.Close();
            if (!string.IsNullOrEmpty(str))
            {
                // Only the exact content "1" gives true; there is no trimming, so "1\r\n" or " 1"
                // gives false.
                return str == "1";
            }
            else
            {
                return true;
            }
        }
    }
}
