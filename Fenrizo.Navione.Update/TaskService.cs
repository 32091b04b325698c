/*
 * Holds the fields of a download service package: version, size and device details,
 * download-monitoring settings, and one list per kind of task. Every task type inherits Number,
 * TaskName and TaskType from TaskBase, so a list of any of them can be ordered by Number with
 * TaskSort. Sizes, MD5 values and version numbers are all kept as strings.
 */
using System.Collections.Generic;
using Fenrizo.Base.Update.Task;

namespace Fenrizo.Navione.Update
{
    //下载服务包字段定义
    public class TaskService
    {
        public string VerCode;
        public string VerName;
        public string NeedSize;
        public string SpVerNo;
        public string CameraVerNo;
        public string DeviceID;
        public string Project;
        public bool OnlyAPP;
        public string AreaCode;

        public string ChangeCard;
        public string OrderID;
        public bool isAPK;
        public string naviName;

        /// <summary>
        /// The lowspeed and lowspeedtime values that follow pair a speed threshold with the
        /// monitoring window in seconds over which it is judged.
        /// </summary>
        public int bttohttp; //1: BT下载失败，切换为HTTP下载
        public int lowspeedtime; //下载监控时间(秒)
        public int lowspeed; //下载文件过程低速判定阀值
        public int DataValid;//资料包是否存在

        /// <summary>
        /// Each list starts empty rather than null, so a package with no tasks of one kind still
        /// exposes an empty list until the field is reassigned.
        /// </summary>
        public List<TaskCheckModel> TaskCheck = new List<TaskCheckModel>();
        public List<TaskStatusNoticeModel> TaskStatusNotice = new List<TaskStatusNoticeModel>();
        public List<TaskDownBatchModel> TaskDownBatch = new List<TaskDownBatchModel>();
        public List<TaskDownBTModel> TaskDownBT = new List<TaskDownBTModel>();
        public List<TaskDataHttpModel> TaskDataHttp = new List<TaskDataHttpModel>();
        public List<TaskAppHttpModel> TaskAppHttp = new List<TaskAppHttpModel>();
        public List<TaskSPHttpModel> TaskSPHttp = new List<TaskSPHttpModel>();
    }

    //任务基类
    public class TaskBase
    {
        /// <summary>
        /// Sort key read by TaskSort; lower numbers order first, so tasks numbered 3, 1 and 2 sort
        /// as 1, 2, 3.
        /// </summary>
        public int Number;
        public string TaskName;
        public string TaskType;
    }

    //下载服务包校验通知服务
    public class TaskCheckModel : TaskBase
    {
        public bool LocalCheck;
        public bool NavioneCheck;
    }

    //下载服务包翻转状态通知服务
    public class TaskStatusNoticeModel : TaskBase
    {
        public int SleepSecond;
        /// <summary>
        /// Status is an EnumSetupStatus value, the same type that RefreshWeb in the shell device
        /// passes to the form.
        /// </summary>
        public EnumSetupStatus Status;
    }

    //下载服务包批处理执行服务
    public class TaskDownBatchModel : TaskBase
    {
        public string Url;
        public string FileSize;
        public string FileMd5;
        public string ConfigID;

    }

    //下载服务包中BT资料包服务
    public class TaskDownBTModel : TaskBase
    {
        public string Url;
        public string FileSize;
        public string FileMd5;
        public bool IsApp;

    }

    //下载服务包中资料包服务
    public class TaskDataHttpModel : TaskBase
    {
        public string Url;
        public string FileSize;
        public string FileMd5;
        public string ConfigID;
    }

    //下载服务包中APP包服务
    public class TaskAppHttpModel : TaskBase
    {
        public string Url;
        public string FileSize;
        public string FileMd5;
        public bool IsApp;
    }

    //下载服务包中SP包服务
    public class TaskSPHttpModel : TaskBase
    {
        public string ZipUrl;
        public string Url;
        public string FileSize;
        public string FileMd5;
    }	
}
