/*
 * Static wrappers that pass error arguments, messages or exceptions straight to the matching
 * FileLog save methods, adding no logic of their own.
 */
using System;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Navione.Baseinfo
{
    /// <summary>
    /// 错误日志
    /// </summary>
    public static class NavioneError
    {
        public static void SaveLog(ErrorArgs args)
        {
            FileLog.SaveErrorLog(args);
        }

        public static void SaveLog(string source, string title, string msg, Exception ex)
        {
            FileLog.SaveLog(source, title, msg, ex);
        }

        public static void SaveLogEx(Exception ex)
        {
            FileLog.SaveLog(ex);
        }
    }
}
