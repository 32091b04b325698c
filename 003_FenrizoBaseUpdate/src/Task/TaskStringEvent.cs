using System;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;

namespace Fenrizo.Base.Update.Task
{
    /// <summary>
    /// Steup is spelled this way in the type names, and renaming it breaks callers.
    /// </summary>
    public delegate void SetupStatusChangeHandler(object sender, SetupStatusEventArgs item);
    public delegate void SetupProcessHandler(object sender, SetupProcessEventArgs item);
    public delegate void SteupEventHandler(object sender, EventArgs item);
    public delegate void SteupErrorEventHandler(object sender, SetupErrEventArgs item);
    public delegate void SetupCompressItemHandler(object sender, SetupCompressItemEventArgs item);
    public delegate void SetupDownItemHandler(object sender, SetupDownItemEventArgs item);
    public delegate bool TaskRunEventHandler(Object para);
    /// <summary>
    /// The single callback shape used by every delegate in DelegateContainer.
    /// </summary>
    public delegate void TaskDelegate(DelegateParameter para);

    /// <summary>
    /// 任务运行之前开始处理的事件
    /// </summary>
    /// <param name="para"></param>
    /// <returns>执行状态 </returns>
    public delegate RunBeforeEnums TaskRunBeforeHandler(Object para);
}
