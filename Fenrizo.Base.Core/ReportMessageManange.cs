/*
 * Queues arbitrary record objects and posts each to the server log service, from one background
 * thread or on demand from the caller. PutToQueue adds a record under the queue lock and wakes any
 * waiter. Start launches Run, which blocks in Take until a record arrives or Stop clears the
 * running flag. TimelySendReport drains the queue on the calling thread without waiting. Each
 * record goes out as its class name plus its JSON text. The classes after the manager are plain
 * public-field holders shaped for that JSON.
 */
using System.Collections.Generic;
using System.Security;
using System.Threading;
using Fenrizo.Base.SeviceProxy;
using Newtonsoft.Json;

namespace Fenrizo.Base.Core
{
    /// <summary>
    /// 汇报消息队列：记录放入队列后由后台线程逐条发送到服务器日志接口（savelog，类型为记录类名，内容为其JSON）
    /// </summary>
    public static class ReportMessageManange
    {
        /// <summary>
        /// The queue is also the monitor for Wait and PulseAll, so every read or change of it and
        /// of running happens inside lock (queue).
        /// </summary>
        private static readonly Queue<object> queue = new Queue<object>();
        private static Thread sender;
        private static volatile bool running;

        /// <summary>
        /// 待发送的记录数
        /// </summary>
        public static int SendQueueCount
        {
            get { lock (queue) return queue.Count; }
        }

        public static void PutToQueue(object record)
        {
            lock (queue)
            {
                queue.Enqueue(record);
                // Wakes the sender blocked in Take(true) so the new record is sent without delay.
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// 启动后台发送
        /// </summary>
        public static void Start()
        {
            lock (queue)
            {
                // Checked and set under the lock, so only one of two concurrent Start calls goes
                // on to create a sender thread.
                if (running) return;
                running = true;
            }
            sender = new Thread(Run);
            // A background thread does not keep the process alive at exit.
            sender.IsBackground = true;
            sender.Start();
        }

        /// <summary>
        /// 停止后台发送，未发送的记录留在队列中
        /// </summary>
        public static void Stop()
        {
            lock (queue)
            {
                running = false;
                // Wakes the sender so Take sees running false and returns null, ending Run; queued
                // records can still go out through TimelySendReport.
                Monitor.PulseAll(queue);
            }
        }

        /// <summary>
        /// 立即发送队列中的全部记录
        /// </summary>
        public static void TimelySendReport()
        {
            object record;
            // Take(false) never waits and gives null once the queue is empty; it may run beside
            // the background sender, and each record is dequeued only once.
            while ((record = Take(false)) != null)
                Send(record);
        }

        private static void Run()
        {
            object record;
            while ((record = Take(true)) != null)
                Send(record);
        }

        /// <summary>
        /// 取出一条记录；wait 时等到有记录或停止，停止后返回null
        /// </summary>
        private static object Take(bool wait)
        {
            lock (queue)
            {
                // A loop rather than an if, because a woken thread may find the queue emptied by
                // another taker, or find running cleared by Stop.
                while (wait && running && queue.Count == 0)
                    Monitor.Wait(queue);
                // In wait mode a stop returns null even with records left; in non-wait mode only
                // an empty queue does. Example: Stop with 3 queued ends Run, yet TimelySendReport
                // still sends all 3.
                if ((wait && !running) || queue.Count == 0) return null;
                return queue.Dequeue();
            }
        }

        private static void Send(object record)
        {
            // The log type is the short class name, and the content is the JSON with XML special
            // characters escaped; the other arguments are passed as null.
            DownServiceProxy.PostServerLog(null, record.GetType().Name, SecurityElement.Escape(JsonConvert.SerializeObject(record)), null, null);
        }
    }

    /// <summary>
    /// Newtonsoft serializes public fields by default, so these field names become the JSON keys of
    /// each record.
    /// </summary>
    public class NaviSetupInfo
    {
        public string Mac, IP, OSVersion, Type, City, NetType, DotNetVersion, ManchineName, Remark;
    }

    public class NaviRunInfo
    {
        public int IsRun, CurrentState, IsLogin;
        public string Mac, Remark, UID, UserName;
    }

    public class NaviErrorInfo
    {
        public string Mac, ErrorCode, OperationCode, Remark;
    }

    public class UserOpstatInfo
    {
        public string Mac, UID, Remark, FunctionCode, MethodType, ModuleCode;
    }

    public class TaskErrorInfo
    {
        public string Mac, DeviceID, SN, UID, Remark, ErrorCode, OperationCode;
    }

    public class TaskErrorDetail
    {
        public string UID, DeviceID, Mac, SN, BusinessCode, OperationCode, DoneSize, FileSize, LocalURL, Progress, Remark, SourceURL, Speed, State, TaskKey, UpdateVersion;
    }

    public class Download_Speed
    {
        public string Remark, Mac, OrderNo;
        public double AvgValue, MaxValue, MinValue;
    }

    public class Download_Speed_Detail
    {
        public string Mac, OrderNO, Remark;
        public double Speed;
    }

    public class Updatelog
    {
        public string Mac, OrderNO, Content, Remark;
    }
}
