/*
 * Finds one Android unit through ADB and reports it through OnNaviOneChange. Each check starts
 * with ADBManage.Init, whose returned state picks the branch. A reachable state leads to a read
 * through the shared reader at a fixed device path, and the unit is tracked in _CheckNaviOnes by
 * serial number. Insertion raises Add, or Multi when several devices are attached. Removal
 * compares the unit read now with the tracked ones and raises Remove for every Android entry when
 * they differ.
 */
using GarsaVex.Navione;
using System;
using System.Collections;
using System.Collections.Generic;
using Fenrizo.Base.FileOperation.Util;
using Fenrizo.Base.Model.Enums;
using GarsaVex.ADB;

namespace GarsaVex.NaviOneDetector
{
    public enum ADBDeviceState
    {
        /// <summary>
        /// Unknow
        /// </summary>
        Unknown,
        /// <summary>
        /// Device
        /// </summary>
        Device,
        /// <summary>
        /// Offline
        /// </summary>
        Offline,
        /// <summary>
        /// Bootloader
        /// </summary>
        Bootloader,
        /// <summary>
        /// Recovery
        /// </summary>
        Recovery
    }

    public class AndriodNaviDetector : ADetectorInteface
    {
        /// <summary>
        /// 设备（盘符）发现事件:传出Url设备路径；type=true,插入；type=false,弹出
        /// </summary>
        public event NaviOneDetectorEventHandler OnNaviOneChange;

        /// <summary>
        /// All four collections are created here, so the null checks in the base Clear never skip
        /// anything for this detector.
        /// </summary>
        public AndriodNaviDetector()
        {
            NaviReader = new AndriodDeviceNaviReader();

            mLinkNaviOneList = new List<NavioneInfo>();
            mDeviceList = new List<string>();

            _CheckDisks = new Hashtable();
            _CheckNaviOnes = new Hashtable();
        }

        /// <summary>
        /// 检查插入
        /// </summary>
        public override void CheckDeivceIn()
        {
            // Stays empty, so Android Add events carry no disk information.
            List<DiskInfo> objDiskList = new List<DiskInfo>();
            List<NavioneInfo> naviOneList = new List<NavioneInfo>();
            NavioneInfo adreport = null;
            AndriodDeviceConnectState adbstate = GarsaVex.ADB.ADBManage.Init();
            // Four states count as readable here. CheckDeivceOut accepts only Device and Online.
            if (adbstate == AndriodDeviceConnectState.Device ||
                        adbstate == AndriodDeviceConnectState.Recovery ||
                        adbstate == AndriodDeviceConnectState.Offline ||
                        adbstate == AndriodDeviceConnectState.Online)
            {
                #region 获取NaviOne
                //获取Andriod设备的Path
                adreport = NaviDetectUtil.GetCurrNavione(NaviReader, adbstate, true, "/tflash/NaviOne/");
                #endregion

                if (adreport != null)
                {
                    FileLog.WriteLog("CheckDeivceIn", "Android设备信息：SN：" + adreport.SN + "；Ver：" + adreport.Ver);
                    // CheckDeivceOut uses this flag to pick the entries to drop.
                    adreport.IsAndorid = true;

                    naviOneList.Add(adreport);
                    // Keyed by the reader's current serial number. A serial number already present
                    // keeps its earlier entry.
                    if (!_CheckNaviOnes.ContainsKey(NaviReader.NaviDevice.SN))
                    {
                        _CheckNaviOnes.Add(NaviReader.NaviDevice.SN, adreport);
                    }
                }
            }
            else if (AndriodDeviceConnectState.MultiDevice == adbstate)
            {
                FileLog.WriteLog("Android CheckIning", "只支持一个安卓设备升级。");
                if (OnNaviOneChange != null)
                {
                    // Both lists are null here, so handlers of a Multi notification must not read
                    // them.
                    OnNaviOneChange(this, new NaviOneDetectorEventArgs(null, null, NotfiyType.Multi));
                }
            }
            else if (AndriodDeviceConnectState.Offline == adbstate)
            {
                FileLog.WriteLog("Android CheckIning", "已连接设备当前状态为离线状态。");
            }
            else if (AndriodDeviceConnectState.NotSupport == adbstate)
            {
                FileLog.WriteLog("Android CheckIning", "已连接的安卓设备不是凯立德PND");
            }
            else if (AndriodDeviceConnectState.Error == adbstate)
            {
                FileLog.WriteLog("Android CheckIning", "ADBDeviceState.Error");
            }
            else if (AndriodDeviceConnectState.Unknown == adbstate)
            {
                FileLog.WriteLog("Android CheckIning", "ADBDeviceState.Unknown");
            }

            // Add is raised on every pass that reads a unit, including a unit already in
            // _CheckNaviOnes.
            if (naviOneList.Count > 0)
            {
                if (OnNaviOneChange != null)
                {
                    FileLog.WriteLog("CheckDeivceIn", "读取到Android设备信息，发送通知显示");
                    OnNaviOneChange(this, new NaviOneDetectorEventArgs(naviOneList, objDiskList, NotfiyType.Add));
                }
            }

        }

        /// <summary>
        /// Reads the connected unit, then looks for its serial number among the tracked units. If
        /// nothing could be read, or the serial number is not tracked, every tracked Android unit
        /// is removed and reported. Example: tracked serial A, now serial B attached. A is reported
        /// removed, and B is picked up by the CheckDeivceIn that follows in the same pass.
        /// </summary>
        public override void CheckDeivceOut()
        {
            List<DiskInfo> delDiskList = new List<DiskInfo>();
            List<NavioneInfo> delNaviOneList = new List<NavioneInfo>();
            NavioneInfo currNavione = null;

            AndriodDeviceConnectState adbstate = GarsaVex.ADB.ADBManage.Init();
            if (adbstate == AndriodDeviceConnectState.Device
                || adbstate == AndriodDeviceConnectState.Online)
            {
                // Presets the reader's shared device with Android values before getAll reads into
                // it. The clone taken afterwards carries these values, including PullOuted.
                NaviReader.NaviDevice.NaviPath = "/tflash/NaviOne/";
                NaviReader.NaviDevice.NaviSysType = EnumNaviSysType.Android;
                NaviReader.NaviDevice.IsGALNOTEC = true;
                NaviReader.NaviDevice.IsAndorid = true;
                NaviReader.NaviDevice.DevType = "KPND";
                NaviReader.NaviDevice.DeviceState = EnumDeviceState.PullOuted;
                NaviReader.getAll();
                currNavione = NaviReader.NaviDevice.Clone() as NavioneInfo;
            }

            bool hasDevice = false;
            if (currNavione != null)
            {
                foreach (DictionaryEntry de in _CheckNaviOnes)
                {
                    NavioneInfo currentNaviOne = (NavioneInfo)de.Value;

                    if (currNavione.SN == currentNaviOne.SN)
                    {
                        hasDevice = true;
                        break;
                    }
                }
            }

            if (!hasDevice || currNavione == null)
            {
                foreach (DictionaryEntry de in _CheckNaviOnes)
                {
                    NavioneInfo currentNaviOne = (NavioneInfo)de.Value;
                    if (currentNaviOne.IsAndorid)
                    {
                        delNaviOneList.Add(currentNaviOne);
                    }
                }
                // Entries are removed after the enumeration because a Hashtable cannot change
                // while foreach walks it.
                foreach (NavioneInfo navione in delNaviOneList)
                {
                    _CheckNaviOnes.Remove(navione.SN);
                }
                // No event is raised when no Android unit was tracked.
                if (delNaviOneList.Count > 0)
                {
                    if (OnNaviOneChange != null)
                    {
                        OnNaviOneChange(this, new NaviOneDetectorEventArgs(delNaviOneList, delDiskList, NotfiyType.Remove));
                    }
                }
            }
        }

        /// <summary>
        /// Only names containing "/tflash/NaviOne" are handled, and any other name returns null so
        /// the next detector can answer. A null name fails at IndexOf. Unlike CheckDeivceIn, the
        /// result is neither marked IsAndorid nor tracked.
        /// </summary>
        public override NavioneInfo GetNaviOne(string driverName)
        {
            NavioneInfo currNavione = null;

            if (driverName.IndexOf("/tflash/NaviOne") > -1)
            {
                AndriodDeviceConnectState adbstate = GarsaVex.ADB.ADBManage.Init();
                if (adbstate == AndriodDeviceConnectState.Device ||
                        adbstate == AndriodDeviceConnectState.Recovery ||
                        adbstate == AndriodDeviceConnectState.Offline ||
                        adbstate == AndriodDeviceConnectState.Online)
                {
                    currNavione = NaviDetectUtil.GetCurrNavione(NaviReader, adbstate, true, "/tflash/NaviOne/");
                }
            }
            return currNavione;
        }
    }
}
