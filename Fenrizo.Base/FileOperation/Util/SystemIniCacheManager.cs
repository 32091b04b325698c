/*
 * Loads selected settings from system.ini beside the executable into two static caches once, when
 * the class is first used, and answers later lookups from those caches rather than the file. Flags
 * are stored as booleans by comparing each raw INI value with a fixed string, while the Mac entry
 * is kept as text. IniWriteValue writes straight to the file and does not refresh the caches, so
 * the getters do not see written values during the same run.
 */
using GarsaVex.Control;
namespace Fenrizo.Base.FileOperation.Util
{
    using System;
    using System.IO;
    using Fenrizo.Base.FileOperation.Model;

    /// <summary>
    /// 系统ini缓存数据
    /// </summary>
    public class SystemIniCacheManager
    {
        private static readonly GenericCache<string, Boolean> SystemIniCache;
        private static readonly GenericCache<string, string> SystemIniStrCache;
        /// <summary>
        /// Static field initializers run before the static constructor body, so this path is
        /// already set when ReadSystemIni uses it.
        /// </summary>
        private static string _SystemIniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini");

        static SystemIniCacheManager()
        {
            SystemIniCache = new GenericCache<string, bool>();
            SystemIniStrCache = new GenericCache<string, string>();
            ReadSystemIni();
        }

        public static void IniWriteValue(String Section, String Key, String Value)
        {
            IniFile.IniWriteValue(_SystemIniPath, Section, Key, Value);
        }

        private static void ReadSystemIni()
        {
            SystemIniCache.Clear();
            DiskUtil.CheckLocalConfigAndDownPath(_SystemIniPath);
            // Each flag is true only on an exact string match. For example, Server = 88 sets
            // isTestLocal, while Server = 33 sets both isTestServer and isDebug.
            SystemIniCache.Add("isTestLocal", IniFile.IniReadValue(_SystemIniPath, "Config", "Server") == "88");
            SystemIniCache.Add("isTestServer", IniFile.IniReadValue(_SystemIniPath, "Config", "Server") == "33");
            SystemIniCache.Add("isDebug", IniFile.IniReadValue(_SystemIniPath, "Config", "Server") == "33");
            SystemIniCache.Add("isSaveLog", IniFile.IniReadValue(_SystemIniPath, "Config", "isSaveLog") == "33");
            SystemIniCache.Add("isReqLog", IniFile.IniReadValue(_SystemIniPath, "Config", "isReqLog") == "33");
            SystemIniCache.Add("isCheckUIID", IniFile.IniReadValue(_SystemIniPath, "Config", "isCheckUIID") == "-1");
            SystemIniCache.Add("IsFileTest", IniFile.IniReadValue(_SystemIniPath, "Config", "IsFileTest") == "-1");
            SystemIniCache.Add("isInOut", IniFile.IniReadValue(_SystemIniPath, "Config", "isInOut") == "1");
            SystemIniCache.Add("isCloseFunc", IniFile.IniReadValue(_SystemIniPath, "Config", "isCloseFunc") == "-1");
            SystemIniCache.Add("IsEnableTest", IniFile.IniReadValue(_SystemIniPath, "Config", "IsEnableTest") == "1");
            SystemIniCache.Add("IsEnableWeb", IniFile.IniReadValue(_SystemIniPath, "Config", "IsEnableWeb") == "1");
            SystemIniCache.Add("isSkipAndroidSize", IniFile.IniReadValue(_SystemIniPath, "Config", "isSkipAndroidSize") == "-1");
            // This flag is inverted: it is true for any value other than "1".
            SystemIniCache.Add("isDelOldFile", IniFile.IniReadValue(_SystemIniPath, "Config", "isDelOldFile") != "1");
            SystemIniStrCache.Add("Mac", IniFile.IniReadValue(_SystemIniPath, "install", "Mac"));
        }

        public static bool GetSystemIniConfigValue(string configPara)
        {
            if (SystemIniCache.Count <= 0)
            {
                return false;
            }

            bool result;
            // The success flag of TryGetValue is ignored; whatever the cache places in the out
            // value is returned as is.
            SystemIniCache.TryGetValue(configPara, out result);
            return result;
        }

        public static string GetSystemIniStrConfigValue(string configPara)
        {
            if (SystemIniStrCache.Count <= 0)
            {
                return null;
            }

            string result;
            SystemIniStrCache.TryGetValue(configPara, out result);
            return result;
        }
    }
}
