/*
 * Reads the comma-separated DeleteParams value from the Config section of system.ini in the
 * application folder into a list of trimmed names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.Control;

namespace Fenrizo.Base.Core
{
    /// <summary>
    /// 配置管理：system.ini [Config] DeleteParams 为升级时要删除的设备参数文件（逗号分隔）
    /// </summary>
    public class ConfigManager
    {
        public List<string> m_lstDeleteParams = new List<string>();

        public void LoadSettings()
        {
            string value = IniFile.IniReadValue(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "system.ini"), "Config", "DeleteParams");
            // Empty entries go before trimming, so "a, ,b" gives a, an empty string and b, while
            // "a,,b" gives only a and b.
            m_lstDeleteParams = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
        }
    }
}
