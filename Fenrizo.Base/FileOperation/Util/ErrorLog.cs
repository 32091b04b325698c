/*
 * Defines the severity scale and the argument bag that FileLog.SaveErrorLog consumes. Lower
 * ErrorLevel numbers are more severe. The second group of members are aliases that share values
 * with the first, so Exception equals A_VeryHigh and both Error and error equal B_VeryHigh; no
 * comparison or switch can tell an alias from its original.
 */
using System;

namespace Fenrizo.Base.FileOperation.Util
{
    /// <summary>
    /// 错误等级
    /// </summary>
    public enum ErrorLevel
    {
        A_VeryHigh = 0,//非常严重
        B_VeryHigh = 1,//非常严重
        C_High = 2,
        D_Medium = 3,
        E_Low = 4,
        F_Debug = 100,//调试用
        Exception = A_VeryHigh,
        Error = B_VeryHigh,
        error = B_VeryHigh,
        High = C_High,
        Middle = D_Medium,
        Low = E_Low,
        DE = F_Debug,
    }

    /// <summary>
    /// 错误参数
    /// </summary>
    public class ErrorArgs
    {
        /// <summary>
        /// These defaults are always overwritten, since the single constructor assigns every field.
        /// </summary>
        ErrorLevel _level = ErrorLevel.F_Debug;
        String _Source = "";//错误来源
        String _title = "";//错误标题
        String _msg = "";//错误内容
        Exception _ex=null;//异常
        bool _SendMail = false;//是否发送邮件

        public ErrorArgs(String inSource, String intitle, String inmsg, Exception inex, bool inSendMail, ErrorLevel level)
        {
            _Source = inSource;
            _title = intitle;
            _msg = inmsg;
            _ex = inex;
            _SendMail = inSendMail;
            _level = level;
        }

        public ErrorLevel Level { get { return _level; } set { _level = value; } }
        public String Source { get { return _Source; } set { _Source = value; } }//获取或设置引发异常的应用程序或对象的名称
        public String title { get { return _title; } set { _title = value; } }
        public String msg { get { return _msg; } set { _msg = value; } }
        public Exception ex { get { return _ex; } set { _ex = value; } }
        public bool SendMail { get { return _SendMail; } set { _SendMail = value; } }
    }
}
