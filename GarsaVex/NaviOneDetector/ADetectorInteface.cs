/*
 * Base for the device detectors, which share a reader and four tracking collections. Each
 * subclass's constructor assigns the reader and creates the collections. The subclasses fill
 * _CheckDisks and _CheckNaviOnes as units appear and empty them as units go. The base AddDeivce
 * and CheckDeivceIn only check that the reader is set, and Clear empties whatever collections
 * exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GarsaVex.Navione;
using Fenrizo.Base.FileOperation.Util;

namespace GarsaVex.NaviOneDetector
{
    public abstract class ADetectorInteface
    {
        /// <summary>
        /// Shared by every check in a subclass, which fills its NaviDevice anew on each read.
        /// </summary>
        private ANaviReader _NaviReader;

        public ANaviReader NaviReader
        {
            get { return _NaviReader; }
            set { _NaviReader = value; }
        }

        /// <summary>
        /// The WinCE detector keys this by drive name, with DiskInfo values.
        /// </summary>
        protected Hashtable _CheckDisks = null;//用与判断卡状态， 包括卡是否插入，是否为naviOne

        /// <summary>
        /// Values are NavioneInfo. The WinCE detector keys them by drive root and the Android
        /// detector by serial number.
        /// </summary>
        protected Hashtable _CheckNaviOnes = null;

       /// <summary>
       /// 已连接的大屏导航
       /// </summary>
        protected List<NavioneInfo> mLinkNaviOneList;

        //设备列表
        protected List<string> mDeviceList;

       

        #region 方法
        /// <summary>
        /// 添加一个连接设备
        /// </summary>
        /// <param name="CurrNavione"></param>
        public virtual void AddDeivce(NavioneInfo CurrNavione)
        {
            // The Android detector does not override this, so for it a call only performs this
            // check.
            if (_NaviReader == null)
                throw new ArgumentNullException("_NaviReader对象未初始化");
        }

        /// <summary>
        /// 处理设备插入
        /// </summary>
        public virtual void CheckDeivceIn()
        {
            if (_NaviReader == null)
                throw new ArgumentNullException("_NaviReader对象未初始化");
        }

        /// <summary>
        /// 处理设备拔出
        /// </summary>
        public abstract void CheckDeivceOut();

        /// <summary>
        /// 清空
        /// </summary>
        public virtual void Clear()
        {
            // Collections a subclass never created stay null and are skipped.
            if (_CheckDisks != null)
                _CheckDisks.Clear();

            if (_CheckNaviOnes != null)
                _CheckNaviOnes.Clear();

            if (mDeviceList != null)
                mDeviceList.Clear();

            if (mLinkNaviOneList != null)
                mLinkNaviOneList.Clear();
        }

        /// <summary>
        /// 根据驱动获得ＮａｖｉＯｎｅ
        /// </summary>
        /// <param name="driverName"></param>
        /// <returns></returns>
        public abstract NavioneInfo GetNaviOne(string driverName);
        #endregion

    }
}
