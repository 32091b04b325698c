/*
 * Polls the shared NaviOneDetector every three seconds and turns its add and remove notifications
 * into reader objects and in/out events. Check asks the detector to look for devices, and the
 * detector answers through Detector_OnNaviOneChangeEvent, which builds an SDCard or Android reader
 * per added device, lets onCheckNavione swap it, stores it in the static linkDevice and raises
 * InNavioneEvent. A removal whose SN matches linkDevice clears it and raises OutNavioneEvent.
 * StartCheck should be called on the thread that is to receive these events.
 */
using System.Collections.Generic;
using System.Threading;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NaviOneDetector;

namespace GarsaVex.Navione
{
    public delegate void CheckNavioneEventHandler(object sender, readBase source, ref readBase sel);
    public delegate void NavioneInEventHandler(object sender, ckNavioneEventArgs e);
    public delegate void NavioneOutEventHandler(object sender, ckNavioneEventArgs e);

    /// <summary>
    /// 导航设备检测（pcNaviOne 的旧接口）：定时让 NaviOneDetector 检测，插入的设备经 onCheckNavione 选定后为
    /// linkDevice 并触发 InNavioneEvent，linkDevice 拔出时触发 OutNavioneEvent
    /// </summary>
    public class checkNaviMain
    {
        /// <summary>
        /// 检测间隔（毫秒）
        /// </summary>
        private const int Interval = 3000;

        /// <summary>
        /// 当前连接的导航设备
        /// </summary>
        public static readBase linkDevice;

        public event CheckNavioneEventHandler onCheckNavione;
        public event NavioneInEventHandler InNavioneEvent;
        public event NavioneOutEventHandler OutNavioneEvent;

        private Timer timer;
        /// <summary>
        /// sync guards timer and is held for a whole detection pass, so StopCheck waits for a
        /// running pass to finish before disposing the timer.
        /// </summary>
        private readonly object sync = new object();

        /// <summary>
        /// 启动检测的线程（窗体的界面线程）：插入、拔出事件在此线程上触发
        /// </summary>
        private SynchronizationContext context;

        public checkNaviMain()
        {
            // The detector is one shared instance and this handler is never removed, so every
            // checkNaviMain created keeps receiving its notifications.
            NaviOneDetector.NaviOneDetector.Instance.OnNaviOneChangeEvent += Detector_OnNaviOneChangeEvent;
        }

        public void StartCheck()
        {
            // On a thread with no SynchronizationContext this is null and Raise calls the events
            // directly on whichever thread the detector reports from.
            context = SynchronizationContext.Current;
            NaviOneDetector.NaviOneDetector.Instance.StartCheck();
            // Due time 0 runs the first pass at once; the null check keeps a second StartCheck
            // from creating a second timer.
            lock (sync)
                if (timer == null)
                    timer = new Timer(Check, null, 0, Interval);
        }

        /// <summary>
        /// 停止检测，正在进行的检测结束后返回
        /// </summary>
        public void StopCheck()
        {
            NaviOneDetector.NaviOneDetector.Instance.StopCheck();
            lock (sync)
            {
                if (timer != null)
                    timer.Dispose();
                timer = null;
            }
        }

        private void Check(object state)
        {
            // A pass still running when the next is due lets that one go.
            if (!Monitor.TryEnter(sync)) return;
            try
            {
                // A callback already queued when StopCheck ran finds timer null and does nothing.
                if (timer != null)
                    NaviOneDetector.NaviOneDetector.Instance.CheckDeivceIn();
            }
            catch (System.Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            finally
            {
                Monitor.Exit(sync);
            }
        }

        private void Detector_OnNaviOneChangeEvent(object sender, NaviOneDetectorEventArgs e)
        {
            List<NavioneInfo> devices = e.LinkNaviOneList ?? new List<NavioneInfo>();
            if (e.mNotfiyType == NotfiyType.Add)
            {
                foreach (NavioneInfo device in devices)
                {
                    readBase source = device.IsAndorid ? (readBase)new Android() : new SDCard();
                    source.NaviDevice = device;
                    source.type = device.IsAndorid ? readBase.naviType.Android : readBase.naviType.SD;
                    readBase sel = source;
                    // A handler may replace sel through the ref parameter; without one, the new
                    // reader itself becomes linkDevice.
                    if (onCheckNavione != null)
                        onCheckNavione(this, source, ref sel);
                    // With several devices in one notification, linkDevice ends as the last one's
                    // selection, though an in event is raised for each.
                    linkDevice = sel;
                    // Copied into a local so each posted lambda keeps its own device's path.
                    string path = device.NaviPath;
                    Raise(() => { if (InNavioneEvent != null) InNavioneEvent(this, new ckNavioneEventArgs(path, true)); });
                }
            }
            else if (e.mNotfiyType == NotfiyType.Remove && linkDevice != null)
            {
                foreach (NavioneInfo device in devices)
                {
                    // Only the device whose SN equals linkDevice's counts as unplugged; other
                    // removals raise nothing.
                    if (device.SN != linkDevice.SN) continue;
                    linkDevice = null;
                    string path = device.NaviPath;
                    Raise(() => { if (OutNavioneEvent != null) OutNavioneEvent(this, new ckNavioneEventArgs(path, false)); });
                }
            }
        }

        private void Raise(System.Action raise)
        {
            // Post queues the call and returns at once, so the event arrives on the captured
            // thread after this handler has finished.
            if (context != null)
                context.Post(state => raise(), null);
            else
                raise();
        }
    }
}
