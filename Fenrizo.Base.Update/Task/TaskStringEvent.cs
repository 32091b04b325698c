/*
 * Declares the callback signatures: TaskDelegate takes a DelegateParameter, while the run handlers
 * take any object and return bool or RunBeforeEnums.
 */
using System;
using Fenrizo.Base.FileOperation.Model;
using Fenrizo.Base.FileOperation.Enums;

namespace Fenrizo.Base.Update.Task
{
    public delegate bool TaskRunEventHandler(Object para);
    public delegate void TaskDelegate(DelegateParameter para);

    /// <summary>
    /// 任务运行之前开始处理的事件
    /// </summary>
    /// <param name="para"></param>
    /// <returns>执行状态 </returns>
    public delegate RunBeforeEnums TaskRunBeforeHandler(Object para);
}
