/*
 * Reads and writes the version configuration kept in a navigation program folder, then lets a
 * server fill in the SN and version. GetConfig and SaveConfig work on the autoVersion they create
 * or receive, pointing its NaviPath at appPath before the inherited readers and writers run.
 */
using System.IO;
using GarsaVex.NetWork;

namespace GarsaVex.Navione
{
    /// <summary>
    /// 导航程序目录下的版本配置：Naviasn.obdarex 与 navibackuptip，SN、版本由服务器 ac=getupinfo 补全
    /// </summary>
    public class autoVersion : SDCard
    {
        /// <summary>
        /// =1表示用户可选地图;=0表示用户不可选地图
        /// </summary>
        public int PndIsSelect
        {
            get { return NaviDevice.PndIsSelect; }
            set { NaviDevice.PndIsSelect = value; }
        }

        /// <summary>
        /// 读取激活码文件
        /// </summary>
        public string GetASN(string file)
        {
            // Only the folder of file is kept, as NaviPath; the parameterless GetASN that follows
            // does not receive the file name itself.
            NaviPath = Path.GetDirectoryName(file);
            return GetASN();
        }

        /// <summary>
        /// 写入激活码文件
        /// </summary>
        public bool SaveASN(string asn, string file)
        {
            NaviPath = Path.GetDirectoryName(file);
            ASN = asn;
            return SaveASN();
        }

        /// <summary>
        /// 读取导航程序目录的配置，再以激活码向服务器取SN及版本
        /// </summary>
        public autoVersion GetConfig(string appPath, string url)
        {
            autoVersion config = new autoVersion();
            config.NaviPath = appPath;
            config.GetASN();
            config.GetByNavibackupTip();
            DeviceInfo server = new DeviceInfo();
            // An empty string goes as the second argument; any result other than 1 leaves config
            // with the locally read SN and Ver.
            if (server.GetSNandGetUpdate(url, "", config.Ver, config.ASN).Result == 1)
            {
                config.SN = server.SN;
                // An empty version from the server keeps the locally read Ver.
                if (!string.IsNullOrEmpty(server.version))
                    config.Ver = server.version;
            }
            return config;
        }

        /// <summary>
        /// 把配置写入导航程序目录的 navibackuptip
        /// </summary>
        public bool SaveConfig(autoVersion config, string appPath)
        {
            config.NaviPath = appPath;
            return config.saveNavibackupTip();
        }
    }
}
