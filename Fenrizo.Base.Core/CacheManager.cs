/*
 * Holds process-wide static caches: a string cache and an object cache keyed by Type. The static
 * constructor fills the string cache once with the path of system.ini beside the executable, a
 * local temp path read from that file, and a client version read from UpdateList.xml. Callers read
 * strings by key, and store typed objects that GetConfigObject fetches by its generic type
 * argument.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.Control;
using System.Xml;

namespace Fenrizo.Base.Core
{
    /// <summary>
    /// 缓存管理器
    /// 配置缓存到内存中，省掉二次读取
    /// </summary>
    public class CacheManager
    {
        private static readonly GenericCache<Type, object> configCache = new GenericCache<Type, object>();
        private static readonly GenericCache<Type, object> ApiCache;
        private static readonly GenericCache<string, string> strConfigCache = new GenericCache<string, string>();

        static CacheManager()
        {
            // Runs once before the class is first used, so the string values are fixed from that
            // point on.
            InitStringConfig();
        }

        /// <summary>
        /// 初始化 String型配置
        /// </summary>
        private static void InitStringConfig()
        {
            strConfigCache.Clear();
            //加入缓存
            //System.Ini
            var sysPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini");
            strConfigCache.Add("SystemIniPath", sysPath);
            // Reads the key filedown from the Config section of system.ini.
            strConfigCache.Add("LocalTempPath",IniFile.IniReadValue(sysPath,"Config","filedown"));
            strConfigCache.Add("ClientVersion", GetClientVersion());
        }

        /// <summary>
        /// 客户端版本号
        /// </summary>
        /// <returns></returns>
        private static string GetClientVersion()
        {
            string ver = string.Empty;
            // Any failure while loading or parsing the file leaves the version as an empty string
            // instead of breaking type initialization.
            try
            {
                var updateListPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateList.xml");
                if (File.Exists(updateListPath))
                {
                    XmlDocument doc = new XmlDocument();
                    doc.Load(updateListPath);
                    // Takes the first Version element anywhere in the document; if it is missing
                    // or empty, the version stays an empty string.
                    var node = doc.SelectSingleNode("//Version");
                    if (node != null && node.InnerText != null && node.InnerText != "")
                        ver = node.InnerText;
                }
            }
            catch
            {
            }
            

            return ver;
        }

        /// <summary>
        /// 获取 string型配置值
        /// </summary>
        /// <param name="configPara"></param>
        /// <returns></returns>
        public static string GetStringConfigValue(string configPara)
        {
            // An empty cache returns an empty string without calling TryGetValue.
            if (strConfigCache.Count <= 0)
                return string.Empty;
            //读取缓存
            string value;
            strConfigCache.TryGetValue(configPara, out value);

            return value;
        }



        #region  //Object类型缓存

        /// <summary>
        /// 增加obj缓存
        /// </summary>
        /// <param name="type"></param>
        /// <param name="item"></param>
        public static void Add(Type type, object item)
        {
            // A null type or item is rejected with NullReferenceException.
            if (type == null || item == null)
                throw new NullReferenceException();
            configCache.Add(type, item);
        }

        public static void Add(KeyValuePair<Type, object> item)
        {
            Add(item.Key, item.Value);
        }

        public static void Add(object item)
        {
            // Keys by the runtime type, so GetConfigObject must later name that exact type, not a
            // base type or interface; a null item throws at GetType.
            Add(item.GetType(), item);
        }

        public static T GetConfigObject<T>() where T : class
        {
            if (configCache.Count <= 0)
                return null;

            object result;
            // The lookup is by exact typeof(T); an empty cache or a miss returns null.
            if (!configCache.TryGetValue(typeof(T), out result))
                return null;

            return (T)result;
        }
        #endregion
    }
}
