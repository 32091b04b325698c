/*
 * Mutable holder for three values describing a task error: an operation code and an error code,
 * both enums, plus a message string, each read and written through a property over its own private
 * field.
 */
using Fenrizo.Base.FileOperation.Enums;

namespace Fenrizo.Base.FileOperation.Model
{
    public class TaskError
    {
        private TaskErrorOperationEnum _OperationEnum;
        private TaskErrorErrorEnum _ErrorEnum;
        private string _msg;

        public TaskErrorOperationEnum OperationEnum
        {
            get { return _OperationEnum; }
            set { _OperationEnum = value; }
        }

        public TaskErrorErrorEnum ErrorEnum
        {
            get { return _ErrorEnum; }
            set { _ErrorEnum = value; }
        }

        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
