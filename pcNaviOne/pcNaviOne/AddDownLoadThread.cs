/*
 * A background thread that once a second dequeues pending AddDownLoadInfo items from Common and
 * passes each non-null one to Common.AddDownloading. The static isStop flag, shared by all
 * instances, ends every loop after its current sleep.
 */
namespace pcNaviOne
{
    public class AddDownLoadThread
    {
        private System.Threading.Thread thread = null;        

        public void start()
        {
            if (thread == null)
                thread = new System.Threading.Thread(new System.Threading.ThreadStart(run));
            // A background thread does not keep the process alive; calling start a second time on
            // the same instance restarts an already started thread, which Thread.Start rejects.
            thread.IsBackground = true;
            thread.Start();
        }
        public static bool isStop = false;
        public void run()
        {
            while (!isStop)
            {                
                //获取队列
                if (Common.AddDownLoadInfoQueue.Count > 0)
                {
                    AddDownLoadInfo addDLI = Common.GetAddDownQueue();
                    if(addDLI!=null)
                        Common.AddDownloading(addDLI);                    
                }
                System.Threading.Thread.Sleep(1000);
            }
        }
    }
}
