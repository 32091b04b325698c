/*
 * Reads device information from, and writes files to, an Android navigation unit through adb. The
 * constructor fixes the device root folder on the shared NaviDevice object, and every reader
 * builds its remote path from that root. ReadFile pulls one remote file into a local temp folder,
 * returns its bytes and deletes the local copy; WriteFile does the reverse with an adb push. The
 * getters decode the pulled bytes into serial, map version, update info, ASN and app version, and
 * store the results on NaviDevice. Several getters fill a field only while it is still empty, so
 * values set by earlier calls take priority; GetAppVer also reads MapVersion and ASN, which
 * GetMapVer and GetASN set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.FileOperation.ParaInfo;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation;
using Fenrizo.Base.Model.Enums;
using System.Management;
using System.Text.RegularExpressions;
using System.Runtime.InteropServices;
using GarsaVex.ADB;


namespace GarsaVex.Navione
{
    /// <summary>
    /// 
    /// </summary>
    public class AndriodDeviceNaviReader : ANaviReader
    {
        /// <summary>
        /// 
        /// </summary>
        public AndriodDeviceNaviReader()
            : base()
        {
            // Every remote path built by the readers is this root plus a file name, so changing it
            // redirects all device reads and writes made through ReadFile and WriteFile.
            NaviDevice.NaviPath = "/tflash/NaviOne/";
            NaviDevice.NaviSysType = EnumNaviSysType.Android;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        protected DeviceIdInfo GetAndoridUUID(string path)
        {
            DeviceIdInfo d;
            d = new DeviceIdInfo();
            try
            {
                // Opens a local path with FileStream directly, not through adb, and reads the
                // whole file into memory.
                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                BinaryReader sr = new BinaryReader(fs);
                byte[] bytes = sr.ReadBytes((int)fs.Length);
                byte[] b = new byte[Marshal.SizeOf(typeof(DeviceIdInfo))];
                byte[] otherb = new byte[3];
                // Only a 27-byte or a 24-byte file is copied into the struct buffer. A 24-byte
                // file is padded with three zero bytes at offset 24, giving 27 bytes. Any other
                // length leaves the buffer zero-filled before parsing.
                if (fs.Length == 27)
                {
                    Array.Copy(bytes, 0, b, 0, bytes.Length);
                }
                else if (fs.Length == 24)
                {
                    Array.Copy(bytes, 0, b, 0, bytes.Length);
                    Array.Copy(otherb, 0, b, 24, 3);
                }
                // GetStruct is given a buffer sized to DeviceIdInfo, and its result replaces the
                // default instance created above.
                d = d.GetStruct(b);
                sr.Close();
                fs.Close();
                return d;
            }
            catch (Exception ex)
            {
                // On any exception the default-constructed DeviceIdInfo is returned, so callers
                // get a value rather than null.
                FileLog.SaveLog(ex);
                return d;
            }
        }
        /// <summary>
        /// 读取设备type & 设备唯一号
        /// </summary>
        /// <param name="fileData"></param>
        /// <param name="tno"></param>
        /// <param name="type"></param>
        protected void GetAndoridUUID(byte[] fileData, out string tno, out string type)
        {
            // Decodes the same 24- or 27-byte device id record as the path overload, but from
            // bytes already in memory, and reports the serial and a model name instead of the
            // struct.
            DeviceIdInfo d;
            d = new DeviceIdInfo();
            // Both outputs start empty, so a parse that throws before they are assigned leaves the
            // caller with empty strings.
            tno = type = "";
            try
            {
                byte[] bytes = fileData;
                byte[] b = new byte[Marshal.SizeOf(typeof(DeviceIdInfo))];
                byte[] otherb = new byte[3];
                if (fileData.Length == 27)
                {
                    Array.Copy(bytes, 0, b, 0, bytes.Length);
                }
                else if (fileData.Length == 24)
                {
                    Array.Copy(bytes, 0, b, 0, bytes.Length);
                    Array.Copy(otherb, 0, b, 24, 3);
                }
                d = d.GetStruct(b);
                tno = d.tNO;
                // The type code selects a model name: 0 gives K530, 1 gives D630 and 2 gives H650.
                // Any other value also gives K530, so a code of 5 reports K530.
                if (d.type == 0)
                    type = "K530";
                else if (d.type == 1)
                    type = "D630";
                else if (d.type == 2)
                    type = "H650";
                else
                    type = "K530";
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override double GetCardCapacity()
        {
            // Adds up every size string that adb reports, converted to GB, and stores the total on
            // NaviDevice with two decimals and a "GB" suffix. For example, sizes that sum to 14.6
            // give "14.60GB".
            double cardCapacity = 0f;
            try
            {
                List<string> sizes = ADB.ADBOperation.GetAndroidSize();
                foreach (string size in sizes)
                {
                    cardCapacity += CommonUtil.FileSizeConvert(size, FileSizeUnit.GB);
                }
                // A total of zero is replaced by the fixed value 6.35, so the method returns zero
                // only when adb or a conversion throws.
                if (cardCapacity == 0) cardCapacity = 6.35;
                NaviDevice.CardCapacity = cardCapacity.ToString("0.00") + "GB";
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            // After an exception the partial sum is returned and NaviDevice.CardCapacity keeps its
            // earlier value.
            return cardCapacity;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetSN()
        {
            // Asks adb for the device UUID first. Only when that is empty does it pull a device id
            // file and decode it. The model type is filled only on that second path, so it is
            // logged empty when adb answers directly.
            if (NaviDevice == null)
                return "";
            byte[] fileData = new byte[0];
            string sn = "";
            string type = "";
            string errStr = null;
            sn = ADB.ADBOperation.GetAndoridUUID();
            if (string.IsNullOrEmpty(sn))
            {
                // Unlike the other reads, this goes through ADBFileManager with a path that does
                // not start from NaviDevice.NaviPath.
                if (ADB.ADBFileManager.ReadAdbFile("tflash/deviceId.dll", out fileData, out errStr))
                {
                    // Files of 10 bytes or fewer are ignored and the serial stays empty.
                    if (fileData.Length > 10)
                    {
                        GetAndoridUUID(fileData, out sn, out type);
                    }
                }
            }
            if (!string.IsNullOrEmpty(sn))
            {
                NaviDevice.SN = sn;
                NaviDevice.IsAndorid = true;
                // Finding a serial marks the unit as both Android and GALNOTEC. When no serial is
                // found, only the Android flag is cleared.
                NaviDevice.IsGALNOTEC = true;
                FileLog.WriteLog("NavioneCheck.cs getSN GetAndoridUUID ", "读取配置文件 getSN " + NaviDevice.SN + " type " + type);
                return NaviDevice.SN;
            }
            else
            {
                // On a missing serial the method returns an empty string and leaves NaviDevice.SN
                // unchanged.
                NaviDevice.IsAndorid = false;
                return "";
            }
           
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetMapVer()
        {
            // Looks for a map version in two device files, first manifest.obdarex and then
            // navimap.obdarex. Both are reduced to the same seven-character short form.
            string ver = "";
            try
            {
                string path = NaviDevice.NaviPath + "manifest.obdarex";
                byte[] content;
                if (ReadFile(path, out content))
                {
                    // The manifest is copied into the application base folder so the native
                    // GetManifest call can open it by path. An existing copy is deleted first. If
                    // the delete fails, a name with a random number from 0 to 99 is used instead.
                    string tempFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manifest.obdarex");
                    if (File.Exists(tempFile))
                    {
                        try
                        {
                            File.Delete(tempFile);
                        }
                        catch (Exception es) 
                        {
                            FileLog.SaveLog(es);
                            Random r = new Random();
                            tempFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "manifest" + r.Next(0, 100) + ".obdarex");
                        }
                    }
                    // FileMode.CreateNew throws if the chosen name already exists. The outer catch
                    // then returns an empty version and leaves MapVersion unchanged.
                    FileStream fs = new FileStream(tempFile, FileMode.CreateNew);
                    fs.Write(content, 0, content.Length);
                    fs.Close();
                    // The temp path is passed to GetManifest as UTF-16 bytes, and the 256-byte
                    // output buffer is read back in the same encoding.
                    byte[] input1 = Encoding.Unicode.GetBytes(tempFile);
                    byte[] output = new byte[0x100];
                    long ret = Fenrizo.Base.FileOperation.ParaInfo.LoadConfig.GetManifest(input1, output);
                    string outputinfo = Encoding.Unicode.GetString(output).TrimEnd('\0');


                    // The output buffer holds 0x100 bytes, which decode as UTF-16 to 128
                    // characters. Trailing NUL characters are trimmed first, so the length check
                    // fails when the call writes nothing.
                    if (outputinfo.Length >= 16)
                    {
                        NaviDevice.allMapVersion = outputinfo.Replace('\0', ' ').Trim();
                        // Takes characters 0 to 2, character 7 and characters 8 to 10. For
                        // example, "ABC1234D567…" gives "ABC" + "D" + "567" = "ABCD567". The full
                        // text, with interior NULs turned into spaces and the ends trimmed, is
                        // kept in allMapVersion.
                        ver = outputinfo.Substring(0, 3) + outputinfo.Substring(7, 1) + outputinfo.Substring(8, 3);
                    }
                    else
                        ver = "";
                }

                // This file is consulted only when manifest.obdarex gave no version. The 16 version
                // bytes sit at offset 192, so a file shorter than 208 bytes returns the empty
                // version before MapVersion is set.
                path = NaviDevice.NaviPath + "navimap.obdarex";
                if (ver == "" && ReadFile(path, out content))
                {
                    byte[] outputinfo = new byte[16];
                    if (content.Length < 192 + 16) return ver;
                    Array.Copy(content, 192, outputinfo, 0, 16);
                    // The 16 bytes are decoded with the system default code page. With a
                    // multi-byte code page the string can be shorter than 16 characters. It is
                    // then returned as decoded, without the short form and without updating
                    // allMapVersion.
                    ver = Encoding.Default.GetString(outputinfo);
                    if (ver.Length == 16)
                    {
                        NaviDevice.allMapVersion = ver;
                        ver = ver.Substring(0, 3) + ver.Substring(7, 1) + ver.Substring(8, 3);
                    }
                }
                // MapVersion is overwritten even when both files gave nothing, so it can become
                // empty.
                NaviDevice.MapVersion = ver;
                FileLog.WriteLog("NavioneCheck.cs getMapVer ", "读取配置文件 getMapVer " + NaviDevice.MapVersion);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                FileLog.WriteLog("NavioneCheck.cs getMapVer ", "读取配置文件 getMapVer " + NaviDevice.MapVersion);
            }
            return ver;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override UpdateinfoParam GetUpdateInfo()
        {
            // Parses NaviUpdateInfo.obdarex with the UpdateinfoParam layout and merges the result
            // into NaviDevice. SN, ASN and Ver are taken only when still empty, and CameraVersion
            // only when still zero. spVer and Pixel are overwritten. The method returns the parsed
            // object, or null when the file is missing, fails to parse or an exception occurs.
            try
            {
                 
                    byte[] updateinfoByte;
                    if (ReadFile(NaviDevice.NaviPath + "NaviUpdateInfo.obdarex", out updateinfoByte))
                    {
                        UpdateinfoParam updateinfo = new UpdateinfoParam();
                        if (updateinfo.Read(updateinfoByte))
                        {
                            if (string.IsNullOrEmpty(NaviDevice.SN))
                            {
                                // A serial equal to the sentinel "UNKN0WN" is stored as empty, so
                                // a later reader can still supply one.
                                NaviDevice.SN = updateinfo.Updateinfo.sn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";
                            }
                            if (string.IsNullOrEmpty(NaviDevice.ASN) && !string.IsNullOrEmpty(updateinfo.Updateinfo.asn))
                                NaviDevice.ASN = updateinfo.Updateinfo.asn;
                            if (string.IsNullOrEmpty(NaviDevice.Ver) && !string.IsNullOrEmpty(updateinfo.Updateinfo.allVersion))
                                NaviDevice.Ver = updateinfo.Updateinfo.allVersion.Length >= 19 ? updateinfo.Updateinfo.allVersion.Substring(0, 19) : updateinfo.Updateinfo.allVersion;
                            NaviDevice.spVer = updateinfo.Updateinfo.PatchNo.ToString();
                            // PatchNo has already been assigned, so this repeat of the same value
                            // cannot change the result. Only the Updateinfo_galnotec fallback that
                            // follows can replace "0".
                            if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo.PatchNo.ToString();
                            if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo_galnotec.PatchNo.ToString();
                            // GetSpVer receives the chosen patch number together with the parsed
                            // record, and its result becomes the final spVer.
                            NaviDevice.spVer = GetSpVer(NaviDevice.spVer, updateinfo);
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo.CameraVersion;
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo_galnotec.CameraVersion;

                            // Pixel is written as width and height joined by "*". For example, 800
                            // and 480 give "800*480".
                            NaviDevice.Pixel = updateinfo.Updateinfo.width + "*" + updateinfo.Updateinfo.height;
                            // When Ver does not contain "K6631", the same bytes are parsed again
                            // with the K530 layout. That layout supplies a patch number or camera
                            // version only where the first parse left "0" or zero.
                            if (NaviDevice.Ver.IndexOf("K6631") == -1)
                            {
                                UpdateinfoParamK530 updateinfok530 = new UpdateinfoParamK530();
                                if (updateinfok530.Read(updateinfoByte))
                                {
                                    if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                        NaviDevice.spVer = updateinfok530.Updateinfo.PatchNo.ToString();
                                    if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                        NaviDevice.spVer = updateinfok530.Updateinfo_galnotec.PatchNo.ToString();
                                    NaviDevice.spVer = GetSpVer(NaviDevice.spVer, updateinfo);
                                    if (NaviDevice.CameraVersion == 0)
                                        NaviDevice.CameraVersion = updateinfok530.Updateinfo.CameraVersion;
                                    if (NaviDevice.CameraVersion == 0)
                                        NaviDevice.CameraVersion = updateinfok530.Updateinfo_galnotec.CameraVersion;
                                    NaviDevice.Pixel = updateinfok530.Updateinfo.width + "*" + updateinfo.Updateinfo.height;
                                }
                            }
                            FileLog.WriteLog("NavioneCheck.cs GetByUpdateInfo ", "读取配置文件 SN " + NaviDevice.SN + " ASN " + NaviDevice.ASN +
                                            " Ver " + NaviDevice.Ver + " spVer " + NaviDevice.spVer + " CameraVersion " + NaviDevice.CameraVersion);
                            // The UpdateinfoParam object is returned even when the K530 parse
                            // supplied some of the NaviDevice fields.
                            return updateinfo;

                        }
                        return null;

                    }
                    return null;
               
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);

            }
            return null;

        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override UpdateinfoParamK530 GetByUpdateInfoK530()
        {
            // Parses NaviUpdateInfo.obdarex with the K530 layout only. Unlike GetUpdateInfo, spVer
            // is filled only when empty or "0", GetSpVer is not applied, and no second parse is
            // attempted. Pixel is still overwritten.
            try
            {
               
                    byte[] updateinfoByte;
                    if (ReadFile(NaviDevice.NaviPath + "NaviUpdateInfo.obdarex", out updateinfoByte))
                    {
                        UpdateinfoParamK530 updateinfo = new UpdateinfoParamK530();
                        if (updateinfo.Read(updateinfoByte))
                        {
                            if (string.IsNullOrEmpty(NaviDevice.SN))
                            {
                                NaviDevice.SN = updateinfo.Updateinfo.sn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";

                            }
                            if (string.IsNullOrEmpty(NaviDevice.ASN) && !string.IsNullOrEmpty(updateinfo.Updateinfo.asn))
                                NaviDevice.ASN = updateinfo.Updateinfo.asn;
                            if (string.IsNullOrEmpty(NaviDevice.Ver) && !string.IsNullOrEmpty(updateinfo.Updateinfo.allVersion))
                                NaviDevice.Ver = updateinfo.Updateinfo.allVersion.Length >= 19 ? updateinfo.Updateinfo.allVersion.Substring(0, 19) : updateinfo.Updateinfo.allVersion;
                            if (string.IsNullOrEmpty(NaviDevice.spVer) || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo.PatchNo.ToString();
                            if (string.IsNullOrEmpty(NaviDevice.spVer) || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo_galnotec.PatchNo.ToString();
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo.CameraVersion;
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo_galnotec.CameraVersion;

                            NaviDevice.Pixel = updateinfo.Updateinfo.width + "*" + updateinfo.Updateinfo.height;
                            // Logs the whole NaviDevice through its ToString rather than listing
                            // the fields.
                            FileLog.WriteLog("NavioneCheck.cs GetByUpdateInfoK530 ", "读取配置文件 SN " + NaviDevice.ToString());

                            return updateinfo;

                        }
                        return null;
                    }
                    return null;
                
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return null;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool GetByUpdateInfo()
        {
            // Follows GetUpdateInfo but reports only success as a bool. ASN and Ver are
            // overwritten from the file even when already set, while SN is still taken only when
            // empty.
            try
            {
             
                    byte[] updateinfoByte;
                    if (ReadFile(NaviDevice.NaviPath + "NaviUpdateInfo.obdarex", out updateinfoByte))
                    {
                        UpdateinfoParam updateinfo = new UpdateinfoParam();
                        if (updateinfo.Read(updateinfoByte))
                        {
                            if (string.IsNullOrEmpty(NaviDevice.SN))
                            {
                                NaviDevice.SN = updateinfo.Updateinfo.sn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";
                            }
                            NaviDevice.ASN = updateinfo.Updateinfo.asn;
                            // If allVersion is null this throws; the exception is caught and the
                            // method returns false.
                            NaviDevice.Ver = updateinfo.Updateinfo.allVersion.Length >= 19 ? updateinfo.Updateinfo.allVersion.Substring(0, 19) : updateinfo.Updateinfo.allVersion;
                            NaviDevice.spVer = updateinfo.Updateinfo.PatchNo.ToString();
                            if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo.PatchNo.ToString();
                            if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                NaviDevice.spVer = updateinfo.Updateinfo_galnotec.PatchNo.ToString();
                            NaviDevice.spVer = GetSpVer(NaviDevice.spVer, updateinfo);
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo.CameraVersion;
                            if (NaviDevice.CameraVersion == 0)
                                NaviDevice.CameraVersion = updateinfo.Updateinfo_galnotec.CameraVersion;
                            NaviDevice.Pixel = updateinfo.Updateinfo.width + "*" + updateinfo.Updateinfo.height;

                            if (NaviDevice.Ver.IndexOf("K6631") == -1)
                            {
                                UpdateinfoParamK530 updateinfok530 = new UpdateinfoParamK530();

                                if (updateinfok530.Read(updateinfoByte))
                                {
                                    if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                        NaviDevice.spVer = updateinfok530.Updateinfo.PatchNo.ToString();
                                    if (NaviDevice.spVer == "" || NaviDevice.spVer == "0")
                                        NaviDevice.spVer = updateinfok530.Updateinfo_galnotec.PatchNo.ToString();
                                    NaviDevice.spVer = GetSpVer(NaviDevice.spVer, updateinfo);
                                    if (NaviDevice.CameraVersion == 0)
                                        NaviDevice.CameraVersion = updateinfok530.Updateinfo.CameraVersion;
                                    if (NaviDevice.CameraVersion == 0)
                                        NaviDevice.CameraVersion = updateinfok530.Updateinfo_galnotec.CameraVersion;
                                    NaviDevice.Pixel = updateinfok530.Updateinfo.width + "*" + updateinfo.Updateinfo.height;
                                }
                            }
                            // True means the file was pulled and parsed, not that every field was
                            // found.
                            FileLog.WriteLog("NavioneCheck.cs GetByUpdateInfo ", "读取配置文件 SN " + NaviDevice.ToString());
                            return true;
                        }
                        return false;
                    }
                    return false;
                
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }

        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override pcNaviParams.tagNaviInfo GetNavibackupTip()
        {
            // Pulls navibackuptip.obdarex and decodes it with the inherited getNavibackupTip. A
            // missing file and an exception both give a default tagNaviInfo, so callers cannot
            // tell these cases apart from an empty record.
            try
            {

                byte[] navibackupTipByte;
                if (ReadFile(NaviDevice.NaviPath + "navibackuptip.obdarex", out navibackupTipByte))
                {
                    return getNavibackupTip(navibackupTipByte);


                }
                return new pcNaviParams.tagNaviInfo();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return new pcNaviParams.tagNaviInfo();
            }

        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool GetByNavibackupTip()
        {
            // Decodes the backup tip and applies it to NaviDevice through
            // SetNaviDeviceByBackupTip. The result is true whenever the file was pulled and no
            // exception occurred, whatever the record held.
            try
            {

                byte[] navibackupTipByte;
                if (ReadFile(NaviDevice.NaviPath + "navibackuptip.obdarex", out navibackupTipByte))
                {
                    pcNaviParams.tagNaviInfo tip = getNavibackupTip(navibackupTipByte);
                    tip = SetNaviDeviceByBackupTip(NaviDevice, tip);
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public SubjectInfo GetSubject()
        {
            // Pulls NAVISUB.OBDAREX and decodes it as a SubjectInfo struct. A missing file or an
            // exception yields a default SubjectInfo.
            try
            {
                byte[] subject;
                if (ReadFile(NaviDevice.NaviPath + "NAVISUB.OBDAREX", out subject))
                {
                    byte[] b = new byte[Marshal.SizeOf(typeof(SubjectInfo))];
                    // NAVISUB.OBDAREX is fitted to the struct size. A short file is zero-padded and a
                    // long file is cut off, so the struct parse never sees a wrong-length buffer.
                    if (subject.Length < b.Length)
                        Array.Copy(subject, 0, b, 0, subject.Length);
                    else
                        Array.Copy(subject, 0, b, 0, b.Length);
                    SubjectInfo sub = new SubjectInfo();
                    sub = sub.GetStruct(b);
                    return sub;


                }
                return new SubjectInfo();
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return new SubjectInfo();
            }

        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        protected override bool ReadFile(string file, out byte[] fileData)
        {
            // Pulls one remote file with adb into FileLog.TempPath under the same file name, reads
            // all its bytes and deletes the local copy. On any failure fileData stays an empty
            // array and the method returns false.
            fileData = new byte[0];
            try
            {
                string fileName = Path.GetFileName(file);
                // TempPath is joined to the name with no separator added, so it must already end
                // with one. For example, "/tflash/NaviOne/Naviasn.obdarex" becomes pull
                // "/tflash/NaviOne/Naviasn.obdarex" "<TempPath>Naviasn.obdarex".
                string commandPath = "pull \"" + file + "\" \"" + FileLog.TempPath + fileName + "\"";
                string filePath = "adb.exe";
                string errordata = "";
                try
                {
                    errordata = ADBManage.RunAdbCommand(filePath, commandPath, false);
                    // Only adb's "does not exist" text counts as a missing remote file. Other adb
                    // output, or an exception from the run, is handled by the local existence
                    // check below.
                    if (errordata.IndexOf("does not exist") > -1)
                    {
                        FileLog.WriteLog("NavioneCheck.cs  ADBLib.Common.RunAdbCommand ", "文件不存在 args " + commandPath + " retStr " + errordata);

                        return false;
                    }


                }
                catch (Exception es)
                {
                    FileLog.SaveLog(es);
                }

                file = FileLog.TempPath + fileName;
                if (!File.Exists(file))
                    return false;
                FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(fs);
                fileData = new byte[fs.Length];
                fileData = br.ReadBytes((int)fs.Length);
                br.Close();
                fs.Close();
                try
                {
                    // Deleting the pulled copy means a later pull of the same name cannot be
                    // mistaken for this one. A failed delete is logged and does not change the
                    // result.
                    if (File.Exists(file))
                        File.Delete(file);
                }
                catch (Exception es)
                {
                    FileLog.SaveLog(es);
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
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetASN()
        {
            // Reads the ASN from Naviasn.obdarex: a 54-byte AsnInfo header gives the name length,
            // and the name follows it. If that yields nothing, NaviParams.obdarex is tried. The
            // outcome is stored on NaviDevice.ASN and returned.
            string asn = "";

            try
            {
                byte[] asnByte;
                string file = NaviDevice.NaviPath + "Naviasn.obdarex";

                if (ReadFile(file, out asnByte))
                {
                    byte[] b = new byte[54];
                    int start = 0;
                    AsnInfo asnInfo = new AsnInfo();
                    // Naviasn.obdarex starts with a 54-byte header whose asnlen gives the length of
                    // the name that follows. Both length checks return an empty ASN without trying
                    // the fallback file or updating NaviDevice.ASN.
                    if (asnByte.Length < 54) return asn;
                    Array.Copy(asnByte, start, b, 0, 54);
                    asnInfo = asnInfo.GetStruct(b);
                    // For example, asnlen 8 needs a file of at least 62 bytes, and bytes 54 to 61
                    // become the name, decoded with the system default code page.
                    byte[] asnName = new byte[asnInfo.asnlen];
                    if (asnByte.Length < 54 + asnInfo.asnlen) return asn;
                    Array.Copy(asnByte, 54, asnName, 0, (int)asnInfo.asnlen);
                    asn = Encoding.Default.GetString(asnName);
                }

                file = NaviDevice.NaviPath + @"NaviParamsFile/NaviParams.obdarex";
                // The fallback is tried when the first file was missing or gave a zero-length
                // name.
                if (asn == "")
                {
                    if (ReadFile(file, out asnByte))
                    {
                        byte[] b = new byte[16];
                        // The fallback ASN is 16 bytes at offset 200 of NaviParams.obdarex, decoded as
                        // UTF-8 and not trimmed, so trailing NUL bytes stay in the string.
                        if (asnByte.Length < 200 + 16) return asn;
                        Array.Copy(asnByte, 200, b, 0, 16);
                        asn = Encoding.UTF8.GetString(b);
                    }

                }
                // The result is written even when empty, so an ASN found by earlier readers is
                // cleared when neither file provides one.
                NaviDevice.ASN = asn;
                FileLog.WriteLog("NavioneCheck.cs getASN ", "读取配置文件 ASN " + NaviDevice.ASN);
             
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return asn;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override SysCFGInfo GetSYSCFG()
        {

            // Returns a default SysCFGInfo without reading anything from the device.
            return new SysCFGInfo();


        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string GetAppVer()
        {
            // Turns the version list from the overload below into one app version string. No
            // entries gives empty, one gives that entry, and several are resolved with
            // NaviDevice.ASN and MapVersion.
            string appver = "";
            try
            {
                List<string> appvers = new List<string>();
                int num = GetAppVer(out appvers);
                if (num == 0)
                {
                    appver = "";
                }
                else if (num == 1)
                {
                    appver = appvers[0];
                }
                else if (num > 1)
                {
                    string spVer = "";
                    if (NaviDevice.MapVersion != "")
                    {
                        foreach (string item in appvers)
                        {
                            string MapVersion = "";
                            string appsn = "";
                            // For each candidate, getSNForASN is asked for a serial and a map
                            // version that match the device ASN. The first candidate giving a
                            // serial of at least four characters is used and the search stops.
                            bool b = getSNForASN(item, NaviDevice.ASN, out appsn, out MapVersion);
                            if (appsn != null && appsn.Length >= 4)
                            {
                                if (string.IsNullOrEmpty(NaviDevice.SN))
                                    NaviDevice.SN = appsn;
                                if (NaviDevice.SN == "UNKN0WN")
                                    NaviDevice.SN = "";
                                if (MapVersion.Length >= 19)
                                {
                                    // From a map version of at least 19 characters, the first 11
                                    // characters become spVer, the same length as the regex-shaped
                                    // app versions.
                                    spVer = MapVersion.Substring(0, 11);
                                }

                                break;
                            }
                        }
                        if (spVer.Length == 11)
                        {
                            // Compares the first five characters of spVer with each candidate's
                            // first five. A match sets Ver to spVer, a dash and MapVersion.
                            foreach (string appverinfo in appvers)
                            {
                                string prefix = "";
                                if (appverinfo.Length >= 5)
                                    prefix = appverinfo.Substring(0, 5);
                                if (spVer.Substring(0, 5) == prefix)
                                {
                                    NaviDevice.Ver = spVer + "-" + NaviDevice.MapVersion;
                                    appver = spVer + "-" + NaviDevice.MapVersion;
                                }
                            }
                        }

                    }

                    // This runs after the prefix loop. When spVer was found, Ver and the result
                    // become spVer followed directly by MapVersion. For example, "K5300-A1234" and
                    // "ABCD567" give "K5300-A1234ABCD567". Otherwise the first candidate is
                    // combined with MapVersion the same way.
                    if (spVer != "")
                    {
                        NaviDevice.Ver = spVer + NaviDevice.MapVersion;
                        appver = spVer + NaviDevice.MapVersion;
                    }
                    else
                    {
                        NaviDevice.Ver = appvers[0] + NaviDevice.MapVersion;
                        appver = appvers[0] + NaviDevice.MapVersion;
                    }

                }
                FileLog.WriteLog("NavioneCheck.cs getAppVer ", "读取配置文件 appver " + appver);
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return appver;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override int GetAppVer(out List<string> appvers)
        {
            // Collects distinct app version strings from the .dll files listed under NaviPath.
            // Each file is pulled, passed to getAppVer and kept if it fits the version pattern.
            // The count is returned, and entries keep the order in which they were first found.
            appvers = new List<string>();
            try
            {
                Hashtable temp = new Hashtable();
                DirItem[] dirs = ScanDir(NaviDevice.NaviPath);

                if (dirs != null && dirs.Length > 0)
                {
                    foreach (DirItem dir in dirs)
                    {
                        if (dir.Type == Fenrizo.Base.FileOperation.Model.PathType.File)
                        {
                            String name = dir.Name;
                            String suffix = "";
                            // The name must be longer than four characters and end in "dll", in
                            // any letter case. For example, "a.dll" qualifies.
                            if (name.Length > 4 && name.Substring(name.Length - 3, 3).ToLower() == "dll")
                            {
                                suffix = NaviDevice.NaviPath + name;
                                byte[] value;
                                if (ReadFile(suffix, out value))
                                {

                                    string appver = getAppVer(value);
                                    if (appver == null || appver.Length < 11)
                                        continue;
                                    // The pattern is not anchored, so it may match anywhere in the
                                    // trimmed text. It needs an uppercase letter, four digits, a
                                    // dash, an uppercase letter and four uppercase letters or
                                    // digits, such as "K5300-A12B4".
                                    if (System.Text.RegularExpressions.Regex.IsMatch(appver.Trim(), @"[A-Z]\d{4}\-[A-Z][0-9A-Z]{4}"))
                                    {
                                        // The Hashtable holds the trimmed values already added, so
                                        // the same version found in two files is listed once.
                                        if (temp[appver.Trim()] == null)
                                        {
                                            appvers.Add(appver.Trim());
                                            temp.Add(appver.Trim(), appver.Trim());
                                        }

                                    }


                                }

                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return appvers.Count;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override bool GetParamsPath()
        {
            // Delegates to the path overload only when NaviPath is non-empty; otherwise it returns
            // false without touching NaviPathInfo.
            if (NaviDevice.NaviPath != "")
                return GetParamsPath(NaviDevice.NaviPath);
            return false;
        }
        #region 私有方法
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        private DirItem[] ScanDir(string Path)
        {
            DirItem[] ret = null;
            return ret;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="res"></param>
        /// <param name="t"></param>
        /// <param name="List"></param>
        /// <param name="dirList"></param>
        /// <returns></returns>
        private static Byte GetADBFileList(string res, Byte t, out ArrayList List, out ArrayList dirList)
        {
            // Turns adb listing text, one name per line, into DirItem entries. A line containing a
            // dot is a file, and any other line is a directory, also added to dirList. Reading
            // stops at the first empty line.
            List = new ArrayList();
            dirList = new ArrayList();
            if (string.IsNullOrEmpty(res))
                return t;
            TextReader reader = new StringReader(res);
            string line = reader.ReadLine();
            // Numbering starts at 1 when t is 0 and increases once per entry. The next free number
            // is returned so a later call can continue the sequence. For example, "a.txt\nmaps\n"
            // with t 0 gives 1 for "a.txt" and 2 for "maps" and returns 3. Byte arithmetic wraps
            // past 255.
            if (t == (byte)0)
                t = (byte)1;
            while (!string.IsNullOrEmpty(line))
            {
                string[] buf = line.Split('.');
                if (buf.Length >= 2)
                {
                    DirItem d = new DirItem(t, line, PathType.File);
                    List.Add(d);
                }
                else
                {
                    DirItem d = new DirItem(t, line, PathType.Dir);
                    List.Add(d);
                    dirList.Add(line);
                }
                t++;
                line = reader.ReadLine();
            }
            return t;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Path"></param>
        /// <returns></returns>
        public override bool GetParamsPath(string Path)
        {
            try
            {
                // The parameter files use fixed paths under /tflash/NaviOne/, the same root the
                // constructor puts in NaviPath.
                NaviDevice.NaviPathInfo.AddFile = "/tflash/NaviOne/NaviParamsFile/AddrParams.obdarex"; // 地址库
                NaviDevice.NaviPathInfo.HisTrackFile = "/tflash/NaviOne/NaviParamsFile/HisTrackParams.obdarex"; // 历史轨迹

                NaviDevice.NaviPathInfo.CustomCameraFile = "/tflash/NaviOne/NaviParamsFile/CustomCamera.obdarex"; // 自定义摄像头文件


                NaviDevice.NaviPathInfo.RPParamsFile = "/tflash/NaviOne/NaviParamsFile/RPParams.obdarex";
                NaviDevice.NaviPathInfo.AppPath = "/tflash/NaviOne/";
                NaviDevice.NaviPathInfo.DataPath = "/tflash/NaviOne/";
                NaviDevice.NaviPathInfo.ParasPath = "/tflash/NaviOne/NaviParamsFile/";
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override SysInfo GetSysInfo()
        {
            // Returns a default SysInfo; nothing is read from the device.
            try
            {
               

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return new SysInfo();
        }




        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string getNavibackupTipFilePath()
        {
            // Same remote path that GetNavibackupTip and GetByNavibackupTip pull.
            return NaviDevice.NaviPath + "navibackuptip.obdarex";
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string getASNPath()
        {
            // Same remote path that GetASN reads first.
            return NaviDevice.NaviPath + "Naviasn.obdarex";
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="file"></param>
        /// <param name="fileData"></param>
        /// <returns></returns>
        protected override bool WriteFile(string file, byte[] fileData)
        {
            // Writes the bytes to a local temp file named after the remote file, pushes it with
            // adb, then deletes the temp copy. Success is judged only from the adb output text.
            try
            {
                FileLog.WriteLog("NavioneCheck.cs ADBObject WriteFile", "写文件 " + file);
                string fileName = Path.GetFileName(file);
                fileName = FileLog.TempPath + fileName;
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                }


                // Any earlier local file of the same name was deleted above, so the push sends
                // exactly these bytes.
                File.WriteAllBytes(fileName, fileData); // 为adb执行命令准备
                if (!File.Exists(fileName))
                    return false;
                // The local temp path comes first and the remote path second, and both are quoted
                // so names with spaces survive.
                string commandPath = "push \"" + fileName + "\" \"" + file + "\"";
                string filePath = "adb.exe";
                string errordata = "";
                try
                {
                    errordata = ADBManage.RunAdbCommand(filePath, commandPath, false);

                }
                catch (Exception es)
                {
                    FileLog.SaveLog(es);
                }
                // An empty adb output is taken as a failed push, and the same push is run once
                // more. The method returns false when adb still reports nothing or an error, or
                // when the local temp write fails or throws.
                if (string.IsNullOrEmpty(errordata))
                {
                    try
                    {
                        errordata = ADBManage.RunAdbCommand(filePath, commandPath, false);

                    }
                    catch (Exception es)
                    {
                        FileLog.SaveLog(es);
                    }
                }
                try
                {
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception es)
                {
                    FileLog.SaveLog(es);
                }
                // For example, output containing "error:" or "device not found" gives false, while
                // any other non-empty output gives true.
                return !string.IsNullOrEmpty(errordata) && errordata.IndexOf("device not found") < 0 && errordata.IndexOf("error:") < 0;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
                return false;
            }
        }

        /// <summary>
        /// Both overloads return an empty string for this reader.
        /// </summary>
        public override string GetConFile()
        {
            return "";
        }

        public override string GetConFile(string path)
        {
            return "";
        }
        #endregion
    }
}
