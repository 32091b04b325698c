/*
 * Holds the callbacks a task uses to report to its caller, and the argument objects those
 * callbacks receive. DelegateContainer carries four TaskDelegate properties, and
 * UIDelegateContainer adds six more. Every TaskDelegate takes a DelegateParameter, whose only
 * shared field is SourceTask. Each Para* subclass adds the fields for one kind of report and sets
 * SourceTask in its constructor. None of the constructors validate their arguments, so any field
 * can stay null.
 */
using System;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;

namespace Fenrizo.Base.Update.Task
{ 
    /// <summary>
    /// 4个委托的容器。
    /// </summary>
    public class DelegateContainer
    {
        /// <summary>
        /// 生成新的任务部分显示。
        /// </summary>
        public TaskDelegate NewPart { get; set; }
        /// <summary>
        /// 刷新委托。
        /// </summary>
        public TaskDelegate Refresh { get; set; }
        /// <summary>
        /// 提示性文本信息委托。
        /// </summary>
        public TaskDelegate TipText { get; set; }

        /// <summary>
        /// 生成下一个任务。
        /// </summary>
        public TaskDelegate NewTask { get; set; }

        /// <summary>
        /// Leaves all four callbacks null; the caller must assign them before anything invokes
        /// them, because invoking a null delegate property throws.
        /// </summary>
        public DelegateContainer()
        { 
        
        }

        public DelegateContainer(TaskDelegate newPartDele, TaskDelegate refreshDele, TaskDelegate tipTextDele,
            TaskDelegate newTaskDele)
        {
            // Combining with += onto a null property yields the argument itself, so each property
            // ends up as exactly the passed delegate; passing null leaves it null.
            NewPart += newPartDele;
            Refresh += refreshDele;
            TipText += tipTextDele;
            NewTask += newTaskDele;
        }
    }

    /// <summary>
    /// 4个委托的容器。
    /// 增加了完成委托finish和错误容器error。
    /// </summary>
    public class UIDelegateContainer : DelegateContainer
    {
        /// <summary>
        /// 任务开始委托。
        /// </summary>
        public TaskDelegate Start { get; set; }

        /// <summary>
        /// 任务完成委托。
        /// </summary>
        public TaskDelegate Finish { get; set; }

        /// <summary>
        /// 任务出错委托。
        /// </summary>
        public TaskDelegate Error { get; set; }

        /// <summary>
        /// 任务详情上报委托。
        /// </summary>
        public TaskDelegate TaskDetailReport { get; set; }

        /// <summary>
        /// 下载速度上报委托。
        /// </summary>
        public TaskDelegate DownSpeedReport { get; set; }

        /// <summary>
        /// 所有任务完成委托
        /// </summary>
        public TaskDelegate AllFinished { get; set; }

        /// <summary>
        /// The base constructor runs first and fills NewPart, Refresh, TipText and NewTask, then
        /// the six below. The parameter order (start, newPart, refresh, tipText, finish, error,
        /// newTask, allFinished, taskDetailReport, downSpeedReport) differs from the declaration
        /// order, and every parameter has the same type, so swapped arguments still compile.
        /// </summary>
        public UIDelegateContainer(TaskDelegate startDele, TaskDelegate newPartDele, TaskDelegate refreshDele, TaskDelegate tipTextDele,
            TaskDelegate finishDele, TaskDelegate errorDele, TaskDelegate newTaskDele, TaskDelegate allFinishedDele,
            TaskDelegate taskDetailReport,TaskDelegate downSpeedReport)
            : base(newPartDele, refreshDele, tipTextDele, newTaskDele)
        {
            Start += startDele;
            Finish += finishDele;
            Error += errorDele;
            AllFinished += allFinishedDele;
            TaskDetailReport += taskDetailReport;
            DownSpeedReport += downSpeedReport;
        }
    }

    /// <summary>
    /// Base argument type for every TaskDelegate call; SourceTask is the only state all subclasses
    /// share.
    /// </summary>
    public class DelegateParameter
    {
        TaskInfo _sourceTask;
        public TaskInfo SourceTask
        {
            get { return _sourceTask; }
            set { _sourceTask = value; }
        }
    }
    public class ParaNewPart : DelegateParameter
    {

        /// <summary>
        /// partNum is stored as given, with no range check.
        /// </summary>
        public ParaNewPart(TaskInfo task, int partNum)
        {
            this.SourceTask = task;
            this.PartNumber = partNum;
        }

        int partNumber;
        /// <summary>
        /// 新创建的部分。
        /// </summary>
        public int PartNumber
        {
            get { return partNumber; }
            set { partNumber = value; }
        }

    }
    public class ParaRefresh : DelegateParameter
    {
        public ParaRefresh(TaskInfo task)
        {
            this.SourceTask = task;
        }
    }
    public class ParaTipText : DelegateParameter
    {
        public ParaTipText(TaskInfo task, String tip)
        {
            this.SourceTask = task;
            this.TipText = tip;
        }
        String tipText;
        public String TipText
        {
            get { return tipText; }
            set { tipText = value; }
        }
    }
    public class ParaNewTask : DelegateParameter
    {
        /// <summary>
        /// Unlike the other subclasses, the task argument comes second here and the setupTaskBase
        /// first.
        /// </summary>
        public ParaNewTask(setupTaskBase taskBase, TaskInfo sourceTask)
        {
            this.TaskBase = taskBase;
            this.SourceTask = sourceTask;
            
        }
        setupTaskBase taskBase;
        public setupTaskBase TaskBase
        {
            get { return taskBase; }
            set { taskBase = value; }
        }
    }
    public class ParaFinish : DelegateParameter
    {
        public ParaFinish(TaskInfo task, Boolean isSuccess)
        {
            this.SourceTask = task;
            this.Successed = isSuccess;
        }
        Boolean successed;
        public Boolean Successed
        {
            get { return successed; }
            set { successed = value; }
        }
    }
    public class ParaError : DelegateParameter
    {
        /// <summary>
        /// taskError defaults to null, so handlers must allow TaskError to be absent while E
        /// carries the exception.
        /// </summary>
        public ParaError(TaskInfo task, Exception excp,TaskError taskError=null)
        {
            this.SourceTask = task;
            this.E = excp;
            this.TaskError = taskError;
        }
        Exception e;
        public Exception E
        {
            get { return e; }
            set { e = value; }
        }

        TaskError _taskError;
        public TaskError TaskError
        {
            get { return _taskError; }
            set { _taskError = value; }
        }

    }

    public class ParaDetailReport : DelegateParameter
    {
        /// <summary>
        /// msg is optional and stays null when omitted; the two enums classify the report by
        /// business area and operation.
        /// </summary>
        public ParaDetailReport(TaskInfo task,ErrorDetail Detail, TaskErrorDetailBusinessEnum BusinessEnum, TaskErrorDetailOperationEnum OperationEnum,string msg=null)
        {
            this.SourceTask = task;
            this.Detail = Detail;
            this.BusinessEnum = BusinessEnum;
            this.OperationEnum = OperationEnum;
            this.msg = msg;
        }
        ErrorDetail _Detail;
        public ErrorDetail Detail
        {
            get { return _Detail; }
            set { _Detail = value; }
        }

        TaskErrorDetailBusinessEnum _BusinessEnum;
        public TaskErrorDetailBusinessEnum BusinessEnum
        {
            get { return _BusinessEnum; }
            set { _BusinessEnum = value; }
        }
        TaskErrorDetailOperationEnum _OperationEnum;
        public TaskErrorDetailOperationEnum OperationEnum
        {
            get { return _OperationEnum; }
            set { _OperationEnum = value; }
        }
        string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }

    public class ParaDownSpeed : DelegateParameter
    {
        /// <summary>
        /// Both a structured DownSpeed and a plain speed string can be carried; either may be null,
        /// because nothing here requires one of them.
        /// </summary>
        public ParaDownSpeed(TaskInfo task, DownSpeed downSpeed, string speed, string OrderNo,string msg)
        {
            this.SourceTask = task;
            this.downSpeed = downSpeed;
            this.speed = speed;
            this.msg = msg;
            this.OrderNo = OrderNo;
        }
        DownSpeed _downSpeed;
        public DownSpeed downSpeed
        {
            get { return _downSpeed; }
            set { _downSpeed = value; }
        }
        string _speed;
        public string speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        string _OrderNo;
        public string OrderNo
        {
            get { return _OrderNo; }
            set { _OrderNo = value; }
        }
        string _msg;
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }

    /// <summary>
    /// Carries only the task; no extra data accompanies a start report.
    /// </summary>
    public class ParaStart : DelegateParameter
    {
        public ParaStart(TaskInfo task)
        {
            this.SourceTask = task;
        }
    }

}
