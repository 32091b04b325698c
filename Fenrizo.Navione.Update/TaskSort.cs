/*
 * Orders TaskBase items by ascending Number, so tasks numbered 5 and 2 sort with 2 first.
 */
using System;
using System.Collections.Generic;

namespace Fenrizo.Navione.Update
{
    public class TaskSort : IComparer<TaskBase>
    {
        public int Compare(TaskBase x, TaskBase y)
        {
            int result = x.Number.CompareTo(y.Number);
            return result;
        }
    }
}
