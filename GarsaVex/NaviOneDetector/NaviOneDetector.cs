/*
 * A single process-wide object owns one Android and one WinCE detector. It forwards their change
 * events through OnNaviOneChangeEvent with itself as sender. A polling pass first sets the static
 * IsAdbRun once a USB driver is found. It then runs the removal checks and the insertion checks
 * across the detectors, skipping the Android one until IsAdbRun is true. GetNaviOne asks the
 * detectors in list order, and the first non-null answer wins.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using GarsaVex.Navione;
using Fenrizo.Base.FileOperation.Util;
namespace GarsaVex.NaviOneDetector
{
    public class NaviOneDetector
    {
        /// <summary>
        /// Double-checked locking. Volatile lets a thread that reads outside the lock see only a
        /// fully constructed instance.
        /// </summary>
        private static volatile NaviOneDetector instance;
        private static object syncRoot = new Object();

        private List<ADetectorInteface> mDetectorList = null;

        /// <summary>
        /// 设备（盘符）发现事件:传出Url设备路径；type=true,插入；type=false,弹出
        /// </summary>
        public event NaviOneDetectorEventHandler OnNaviOneChangeEvent;

        private bool mIsEnableCheck;

        /// <summary>
        /// This class only ever sets it to true. Once true, the driver check is skipped and ADB
        /// debugging is turned off after each pass.
        /// </summary>
        public static bool IsAdbRun = false;

        private NaviOneDetector()
        {
            Initialize();
        }

        /// <summary>
        /// 获取当前的NaviOne检测实例
        /// </summary>
        public static NaviOneDetector Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                            instance = new NaviOneDetector();
                    }
                }
                return instance;
            }
        }

        /// <summary>
        /// List order is Android then WinCE. It sets the order of the removal and insertion checks
        /// and which detector GetNaviOne asks first. Checking starts enabled.
        /// </summary>
        private void Initialize()
        {
            mIsEnableCheck = true;
            WinCENaviDetector cedetecter = null;
            AndriodNaviDetector adetecter = null;
            mDetectorList = new List<ADetectorInteface>();
            adetecter = new AndriodNaviDetector();
            mDetectorList.Add(adetecter);
            cedetecter = new WinCENaviDetector();
            mDetectorList.Add(cedetecter);
            //绑定安卓设备事件
            adetecter.OnNaviOneChange += new NaviOneDetectorEventHandler(mAndriodNaviDetector_OnNaviOneChange);
            //绑定CE设备事件
            cedetecter.OnNaviOneChangeEvent += new NaviOneDetectorEventHandler(mWinCENaviDetector_OnNaviOneChangeEvent);
        }

        /// <summary>
        /// Andriod插入拔出事件绑定方法
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        void mAndriodNaviDetector_OnNaviOneChange(object sender, NaviOneDetectorEventArgs e)
        {           
            // With no subscriber, the notification is dropped.
            if (OnNaviOneChangeEvent != null)
                OnNaviOneChangeEvent(this, e);
        }

        /// <summary>
        /// Windows插入拔出事件绑定方法
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件参数</param>
        void mWinCENaviDetector_OnNaviOneChangeEvent(object sender, NaviOneDetectorEventArgs e)
        {
            if (OnNaviOneChangeEvent != null)
                OnNaviOneChangeEvent(this, e);
        }

        #region 开始/停止检查
        /// <summary>
        /// 开始检查
        /// </summary>
        public void StartCheck()
        {
            mIsEnableCheck = true;
        }

        /// <summary>
        /// 停止检查
        /// </summary>
        public void StopCheck()
        {
            mIsEnableCheck = false;
        }
        #endregion

        #region API方法

        /// <summary>
        /// 添加一个连接设备
        /// </summary>
        /// <param name="CurrNavione"></param>
        public void AddDeivce(NavioneInfo CurrNavione)
        {
            // The Android detector is matched by its full type name as a string. Renaming or
            // moving that class would make this match fail and send the call to it as well.
            foreach (ADetectorInteface detector in mDetectorList)
            {
                //跳过安卓设备
                if (detector.GetType().ToString() == "GarsaVex.NaviOneDetector.AndriodNaviDetector")
                { }
                else
                    detector.AddDeivce(CurrNavione);
            }
        }

        /// <summary>
        /// 监视设备
        /// </summary>
        // One pass at a time, whichever thread starts it (the timer's, a page's link command): the
        // detectors' one reader is filled anew for each unit it reads.
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void CheckDeivceIn()
        {
            // The driver is looked for only until it has been found once.
            if (!IsAdbRun)
            {
                //检测KLD设备
                bool flag = GarsaVex.Navione.DriverDetect.DriverCheck("USB\\VID_18D1&PID_0003");
                if (flag)
                {
                    IsAdbRun = true;
                }
            }

            // Each pass first reports the units that are gone, then the ones attached.
            CheckDeivceOut();
            // StopCheck, or the card swap through GlobalSettings, pauses detection only. The driver
            // check above and the ADB shutdown below still run.
            if (mIsEnableCheck && GarsaVex.Control.GlobalSettings.GetSettings().IsNaviOneDetector)
            {
                foreach (ADetectorInteface detector in mDetectorList)
                {
                    // The same full type name comparison as in AddDeivce.
                    if (detector.GetType().ToString() == "GarsaVex.NaviOneDetector.AndriodNaviDetector"
                        && !IsAdbRun)
                    {
                        FileLog.WriteLog("设备插入", "没有KLD设备，不检测Android");
                        continue;
                    }
                    else
                    {
                        FileLog.WriteLog("开始检测", detector.GetType().ToString());
                        detector.CheckDeivceIn();
                        FileLog.WriteLog("检测完成", detector.GetType().ToString());
                    }
                }
            }

            //关闭ADB           
            if (IsAdbRun)
            {
                GarsaVex.ADB.ADBManage.RunAdbDebug(false);
            }
        }

        /// <summary>
        /// 监视设备
        /// </summary>
        public void CheckDeivceOut()
        {
            // Gated only by mIsEnableCheck, not by the GlobalSettings flag, so removals are still
            // reported when only that setting is off. The method is not Synchronized, so a direct
            // call runs outside the lock that CheckDeivceIn takes.
            if (mIsEnableCheck)
            {
                foreach (ADetectorInteface detector in mDetectorList)
                {
                    if (detector.GetType().ToString() == "GarsaVex.NaviOneDetector.AndriodNaviDetector"
                        && !IsAdbRun)
                    {
                        continue;
                    }
                    else
                        detector.CheckDeivceOut();
                }
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void Clear()
        {
            // Synchronized on the same instance as CheckDeivceIn, so a clear cannot interleave
            // with a pass.
            foreach (ADetectorInteface detector in mDetectorList)
            {
                detector.Clear();
            }
        }

        /// <summary>
        /// 根据驱动获得NaviOneInfo
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public NavioneInfo GetNaviOne(string driverName)
        {
            // Android answers only for names containing "/tflash/NaviOne", and WinCE only for
            // names without "/tflash". A name such as "/tflash/other" therefore returns null from
            // both.
            NavioneInfo naviinfo = null;

            foreach (ADetectorInteface detector in mDetectorList)
            {
                naviinfo = detector.GetNaviOne(driverName);
                if (naviinfo != null)
                    break;
            }
            return naviinfo;
        }
        #endregion
    }

}
