/*
 * Tracks Windows logical drives, whose names look like "E:\\", as candidate units. An insertion
 * check scans drives not yet in _CheckDisks. It records those that DiskUtil.IsMeybeNavi accepts,
 * reads a unit from any with a NaviOne location, keys it by drive name in _CheckNaviOnes and
 * raises Add. A removal check compares _CheckDisks with the current drives and raises Remove for
 * the vanished disks and their units. AddDeivce registers a unit directly under the root of its
 * path.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using GarsaVex.Navione;
using GarsaVex.ADB;
using System.IO;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Model.Enums;

namespace GarsaVex.NaviOneDetector
{
    public class WinCENaviDetector : ADetectorInteface
    {

        /// <summary>
        /// 设备（盘符）发现事件:传出Url设备路径；type=true,插入；type=false,弹出
        /// </summary>
        public event NaviOneDetectorEventHandler OnNaviOneChangeEvent;

        /// <summary>
        /// The reader and all four collections are created here, and every later method relies on
        /// them being non-null.
        /// </summary>
        public WinCENaviDetector()
        {
            NaviReader = new WinCEDeviceNaviReader();

            mLinkNaviOneList = new List<NavioneInfo>();
            mDeviceList = new List<string>();

            _CheckDisks = new Hashtable();
            _CheckNaviOnes = new Hashtable();
        }

        /// <summary>
        /// Keys the unit by the root of its NaviPath, for example "E:\\NaviOne" becomes "E:\\". Any
        /// entry with the same serial number under another key is removed first, then any entry for
        /// the same root, so one serial number maps to one drive. No event is raised. The drive is
        /// not added to _CheckDisks, so CheckDeivceOut reports its removal only if CheckDeivceIn
        /// also recorded that disk.
        /// </summary>
        public override void AddDeivce(NavioneInfo CurrNavione)
        {          
            List<NavioneInfo> DoingNaviOneList = new List<NavioneInfo>();
            //DiskInfo
            List<DiskInfo> objDiskList = new List<DiskInfo>();
            //获取NaviOne所在驱动
            string naviOneDriver = Path.GetPathRoot(CurrNavione.NaviPath);
            string tmpDriverName = null;
            foreach (DictionaryEntry de in _CheckNaviOnes)
            {
                NavioneInfo ninfo = (NavioneInfo)de.Value;

                //解决手机蜂窝上发现的SN相同的问题
                if (CurrNavione.SN == ninfo.SN)
                {
                    tmpDriverName = de.Key.ToString();
                    break;
                }
            }

            if (!string.IsNullOrEmpty(tmpDriverName))
                _CheckNaviOnes.Remove(tmpDriverName);

            //相同驱动时进行覆盖处理，避免同一驱动对应多个设备
            if (_CheckNaviOnes[naviOneDriver] != null)
                _CheckNaviOnes.Remove(naviOneDriver);

            // Add throws on a duplicate key, and the two removals above free the key first.
            _CheckNaviOnes.Add(naviOneDriver, CurrNavione);
            DoingNaviOneList.Add(CurrNavione);
            //获取并添加磁盘空间信息
            DiskInfo disk = DiskUtil.GetDiskFreeSpace(naviOneDriver);
            objDiskList.Add(disk);            
        }

        /// <summary>
        /// 监视设备插入
        /// </summary>
        public override void CheckDeivceIn()
        {
            List<DiskInfo> objDiskList = new List<DiskInfo>();
            List<NavioneInfo> naviOneList = new List<NavioneInfo>();

            string[] driverArray = Environment.GetLogicalDrives();

            foreach (string driverName in driverArray)
            {
                bool isExist = false;
                // A drive already in _CheckDisks is skipped, so it is examined once until
                // CheckDeivceOut drops it. An accepted drive with no NaviOne is also recorded, so
                // it is not rescanned on later passes.
                foreach (DictionaryEntry de in _CheckDisks)
                {
                    DiskInfo currDisk = (DiskInfo)de.Value;
                    if (currDisk.DiskName == driverName)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (isExist)
                {
                    continue;
                }
                
                //检查是否为可移动磁盘
                if (DiskUtil.IsMeybeNavi(driverName))
                {
                    //记录驱动信息
                    DiskInfo currDisk = DiskUtil.GetDiskFreeSpace(driverName);

                    // Holds every accepted drive, including drives without a unit, but it is sent
                    // only when at least one unit is found.
                    objDiskList.Add(currDisk);

                    if (!_CheckDisks.ContainsKey(driverName))
                        _CheckDisks.Add(driverName, currDisk);

                    //检查是否是有效NaviOne盘符
                    string drivePath = "";
                    // ScanBaseFile is tried on root\NaviOne first, for example "E:\\NaviOne". An
                    // empty result falls back to ScanPath on the whole drive.
                    drivePath = Path.Combine(Path.GetPathRoot(driverName), "NaviOne");
                    drivePath = NaviReader.ScanBaseFile(drivePath);

                    if (string.IsNullOrEmpty(drivePath))
                        drivePath = NaviReader.ScanPath(driverName);
                    if (!string.IsNullOrEmpty(drivePath))
                    {
                        //查找readme文件，获得当前导航仪的基本信息
                        NavioneInfo currNavione = NaviDetectUtil.GetCurrNavione(NaviReader, AndriodDeviceConnectState.None, false,drivePath);

                        string ver = currNavione.Ver;
                        if (!string.IsNullOrEmpty(ver))
                        {
                            bool isGALNOTEC = false;
                            string devType = null;
                            bool isAndorid = false;
                            // Only a non-empty version fills IsGALNOTEC and DevType. With no
                            // version, the unit is reported with those fields left unset.
                            DiskUtil.GetDevTypeByVer(ver, ref isGALNOTEC, ref devType, ref isAndorid);
                            currNavione.IsGALNOTEC = isGALNOTEC;
                            // The type passes through the reader's shared device, which keeps it
                            // after this unit.
                            NaviReader.NaviDevice.DevType = devType;
                            currNavione.DevType = NaviReader.NaviDevice.DevType;
                            currNavione.DevName = NaviReader.NaviDevice.DevType;
                        }
                        // An entry the drive already has, for example one made by AddDeivce for
                        // the same root, is replaced.
                        _CheckNaviOnes[driverName] = currNavione;
                        if (currNavione!=null)
                            naviOneList.Add(currNavione);
                    }
                }
            }
            // New disks without a unit raise no event, though they stay recorded.
            if (naviOneList.Count > 0)
            {
                if (OnNaviOneChangeEvent != null)
                    OnNaviOneChangeEvent(this, new NaviOneDetectorEventArgs(naviOneList, objDiskList, NotfiyType.Add));
            }

        }

        /// <summary>
        /// Handles names without "/tflash", using ScanPath only. The type fields are derived from
        /// the version as in CheckDeivceIn, and nothing is tracked or reported.
        /// </summary>
        public override NavioneInfo GetNaviOne(string driverName)
        {
            NavioneInfo currNavione = null;
            if (driverName.IndexOf("/tflash") == -1)
            {
                string naviOnePath = NaviReader.ScanPath(driverName);
                if (!string.IsNullOrEmpty(naviOnePath))
                {
                    //查找readme文件，获得当前导航仪的基本信息
                    currNavione = NaviDetectUtil.GetCurrNavione(NaviReader, AndriodDeviceConnectState.None, false, naviOnePath);

                    string ver = currNavione.Ver;
                    if (!string.IsNullOrEmpty(ver))
                    {
                        bool isGALNOTEC = false;
                        string devType = null;
                        bool isAndorid = false;
                        DiskUtil.GetDevTypeByVer(ver, ref isGALNOTEC, ref devType, ref isAndorid);
                        currNavione.IsGALNOTEC = isGALNOTEC;
                        NaviReader.NaviDevice.DevType = devType;
                        currNavione.DevType = NaviReader.NaviDevice.DevType;
                        currNavione.DevName = NaviReader.NaviDevice.DevType;
                    }
                }
            }
            return currNavione;
        }

        public override void CheckDeivceOut()
        {
            NavioneInfo hasChangedInfo = null;
            List<DiskInfo> delDiskList = new List<DiskInfo>();
            List<NavioneInfo> delNaviOneList = new List<NavioneInfo>();
            string[] driverArray = Environment.GetLogicalDrives();
            // Missing disks are collected first and removed after the loop, since the Hashtable
            // cannot change while it is enumerated.
            foreach (DictionaryEntry de in _CheckDisks)
            {
                bool isExist = false;
                DiskInfo disk = (DiskInfo)de.Value;
                foreach (string driverName in driverArray)
                {
                    if (disk.DiskName == driverName)
                    {
                        isExist = true;
                        break;
                    }
                }
                if (!isExist)
                {
                    delDiskList.Add(disk);
                }
            }

            //记录检查到的事件
            foreach (DiskInfo disk in delDiskList)
            {
                if (_CheckNaviOnes.ContainsKey(disk.DiskName))
                {
                    hasChangedInfo = _CheckNaviOnes[disk.DiskName] as NavioneInfo;
                    // The unit is marked pulled out before it is reported.
                    hasChangedInfo.DeviceState = EnumDeviceState.PullOuted;
                    delNaviOneList.Add(hasChangedInfo);
                    _CheckNaviOnes.Remove(disk.DiskName);
                }
                if (_CheckDisks.ContainsKey(disk.DiskName))
                    _CheckDisks.Remove(disk.DiskName);
            }
            // A vanished disk without a unit still raises Remove. Example: a drive that had no
            // NaviOne is removed, and the event carries no units and one disk.
            if (delNaviOneList.Count > 0 || delDiskList.Count > 0)
            {
                if (OnNaviOneChangeEvent != null)
                    OnNaviOneChangeEvent(this, new NaviOneDetectorEventArgs(delNaviOneList, delDiskList, NotfiyType.Remove));
            }
        }
    }
}
