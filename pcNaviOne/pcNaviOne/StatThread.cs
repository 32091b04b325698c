/*
 * Drains a shared queue of StatInfo records on a background thread and passes each one to
 * Common.stat. The run loop checks Common.StatInfoQueue, takes at most one record through
 * Common.GetQueue, then sleeps four seconds, so records go out no faster than one every four
 * seconds. The static isStop flag ends the loop.
 */
using System.Threading;
using System.Windows.Forms;

using GarsaVex.NetWork;
using Timer = System.Threading.Timer;


namespace pcNaviOne
{
   public class StatThread{
        private Thread thread = null;
        /// <summary>
        /// Static, so setting it stops the loop of every StatThread instance, though only at the
        /// next check after the current sleep.
        /// </summary>
        public static bool isStop = false;

        public void start(){
            if (thread == null)
                thread = new Thread(new ThreadStart(this.run));

            // As a background thread it does not keep the process alive at exit.
            thread.IsBackground = true;
            thread.Start();		 
        }
        public void run()
        {
            Fenrizo.Base.FileOperation.Util.FileLog.ReqLog("Thread", "StatThread");
            while (!isStop)
            {
                if (Common.StatInfoQueue.Count > 0)
                {
                    StatInfo t = Common.GetQueue();
                    if (t != null)
                        Common.stat(t);
                }
           
                 //4秒循环一次
                Thread.Sleep(1000 * 4 );
            }
        }
    }

   /// <summary>
   /// Holds one record's string fields, each empty rather than null until set.
   /// </summary>
   public  class StatInfo
   {
       #region  参数

       /// <summary>
      /// CPID
      /// </summary>
       private string m_cpid = "";

        /// <summary>
      /// 设备唯一编号
      /// </summary>
       private string device_id = "";
       /// <summary>
       /// 消息接收人ID
       /// </summary>
       private string u_id = "";


       /// <summary>
       /// 操作类型
       /// </summary>
       private string op_type = "";
       /// <summary>
       /// 操作按钮
       /// </summary>
       private string op_button = "";

       public string CpId
       {
           get { return m_cpid; }
           set { m_cpid = value; }
       }

       public string DeviceId
       {
           get { return device_id; }
           set { device_id = value; }
       }


       public string Uid
       {
           get { return u_id; }
           set { u_id = value; }
       }

       public string OpType
       {
           get { return op_type; }
           set { op_type = value; }
       }

       public string OpButton
       {
           get { return op_button; }
           set { op_button = value; }
       }
        #endregion
       
       #region 构造函数

       public StatInfo()
       {
       }
       #endregion
    


   }

}
