/*
 * Decides whether a removable drive carries the navigation device's volume label, either for a
 * given file path or by scanning all logical drives, and builds a device snapshot from a reader.
 * Both detection methods accept only removable drives whose upper-cased label equals the expected
 * label, and both log exceptions and answer false rather than throw. GetCurrNavione configures the
 * reader's device object, then calls getAll on the reader, then returns a copy of the device taken
 * after that call.
 */
using System;
using System.IO;
using Fenrizo.Base.Model.Enums;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.NaviOneDetector
{
    public class NaviDetectUtil
    {
        /// <summary>
        /// 判断是否导航设备
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsKLDDHZS(string fileName,string VolumeLabel="KLDDHZS")
        {
            bool isKLDDHZS = false;

            // A null or empty label falls back to the default, so callers may pass either.
            if (string.IsNullOrEmpty(VolumeLabel))
                VolumeLabel = "KLDDHZS";
            try
            {
                //内置存储直接退出
                if (fileName.IndexOf("tflash/") > -1)
                {
                    // Paths containing "tflash/" are rejected before any drive lookup.
                    return false;
                }

                //unix挂载的文件夹直接退出(网络挂载)
                if (fileName.IndexOf(":") == -1)
                {
                    // Without a colon there is no drive letter to look up, so such paths are
                    // rejected.
                    return false;
                }

                #region 没有对应的盘符(网络挂载)

                // For a path like "E:\maps\a.dat" the root is "E:\", which is then opened as a
                // DriveInfo.
                string root = Directory.GetDirectoryRoot(fileName);

                DriveInfo driveInfo = new DriveInfo(root);

                //获取不到设备(文件读取错误)
                if (driveInfo == null || !Directory.Exists(root))
                {
                    isKLDDHZS = false;
                    return isKLDDHZS;
                }

                //如果不是可移动介质或没有驱动名称,不处理
                if (driveInfo.DriveType != DriveType.Removable || driveInfo.Name == null)
                    return false;

                #endregion

                // The drive label is upper-cased but the expected label is not, so callers must
                // pass the label in upper case for a match. Reading VolumeLabel can throw, for
                // example on a drive that is not ready; this inner catch turns that into false.
                try
                {
                    //确定磁盘卷标为指定卷标
                    if (driveInfo.VolumeLabel.ToUpper() == VolumeLabel)
                    {
                        isKLDDHZS = true;
                    }
                    else
                        isKLDDHZS = false;
                }
                catch (Exception ex)
                {
                    FileLog.SaveLog(ex);
                    isKLDDHZS = false;
                }
            }
            catch (Exception ex)
            {
                // A null fileName or an invalid path throws from IndexOf or GetDirectoryRoot; the
                // error is logged and the answer is false.
                FileLog.SaveLog(ex);
                isKLDDHZS = false;
            }
            return isKLDDHZS;
        }

        /// <summary>
        /// 查看导航是否存在
        /// </summary>
        /// <returns></returns>
        public static bool CheckExistKLDDHZS()
        {
            bool isKLDDHZS = false;
            try
            {
                // Drive roots come back in the form "D:\". A:, B: and C: are skipped by exact
                // string comparison.
                string[] DriveList = System.Environment.GetLogicalDrives();
                foreach (string str in DriveList)
                {
                    if (str == @"A:\" || str == @"B:\" || str == @"C:\")
                    {
                        continue;
                    }

                    DriveInfo driveInfo = new DriveInfo(str);

                    //获取不到设备(文件读取错误)
                    if (driveInfo == null || !Directory.Exists(str))
                    {
                        continue;
                    }

                    //如果不是可移动介质或没有驱动名称,不处理
                    if (driveInfo.DriveType != DriveType.Removable || driveInfo.Name == null)
                        continue;

                    try
                    {
                        // If reading the label of one drive fails, the error is logged and the
                        // scan moves on to the next drive. The first matching drive ends the loop.
                        string VolumeLabel = driveInfo.VolumeLabel.ToUpper();
                        //确定磁盘卷标为：KLDDHZS
                        if (VolumeLabel == "KLDDHZS")
                        {
                            isKLDDHZS = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        FileLog.SaveLog(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return isKLDDHZS;
        }

        /// <summary>
        /// 获取当前的导航机
        /// </summary>
        /// <param name="NaviReader"></param>
        /// <returns></returns>
        public static NavioneInfo GetCurrNavione(GarsaVex.Navione.ANaviReader NaviReader, GarsaVex.ADB.AndriodDeviceConnectState AndriodDeviceState,bool IsAndroid,string NaviPath)
        {
            NavioneInfo NaviInfo = null;

            // These settings must be in place before getAll runs, because getAll is called on the
            // same reader.
            NaviReader.NaviDevice.NaviPath = NaviPath;
            NaviReader.NaviDevice.IsAndorid = IsAndroid;

            if (IsAndroid)
            {
                NaviReader.NaviDevice.NaviSysType =  EnumNaviSysType.KPND;
                NaviReader.NaviDevice.IsGALNOTEC = true;
                NaviReader.NaviDevice.DevType = "KPND";
                // Android devices map ADB to adbPort, AOAUpdater to APPUpgrade and any other state
                // to OSUpgrade. Non-Android devices always get OSUpgrade.
                if(AndriodDeviceState== GarsaVex.ADB.AndriodDeviceConnectState.ADB)
                    NaviReader.NaviDevice.DeviceState = EnumDeviceState.adbPort;
                else if(AndriodDeviceState== GarsaVex.ADB.AndriodDeviceConnectState.AOAUpdater)
                    NaviReader.NaviDevice.DeviceState = EnumDeviceState.APPUpgrade;
                else
                    NaviReader.NaviDevice.DeviceState = EnumDeviceState.OSUpgrade;
            }
            else
            {
                NaviReader.NaviDevice.NaviSysType =  EnumNaviSysType.KLDDHZS;
                NaviReader.NaviDevice.DeviceState = EnumDeviceState.OSUpgrade;
            }

            NaviReader.getAll();
            // The "as" cast gives null if the device's Clone does not return a NavioneInfo.
            // NaviReader is not null-checked, so a null reader throws NullReferenceException out
            // of this method.
            NaviInfo = NaviReader.NaviDevice.Clone() as NavioneInfo;

            return NaviInfo;
        }

    }
    
}
