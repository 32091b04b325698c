using System.Runtime.InteropServices;

namespace Fenrizo.Base.FileOperation.ParaInfo
{
    /// <summary>
    /// 声明API调用函数的类
    /// </summary>
    public class LoadConfig
    {


        #region 结构体声明
        /// <summary>
        /// Field order and the 8-character port buffer must match the native structure exactly, or
        /// marshalling reads the wrong fields.
        /// </summary>
        public struct  ConfigInfo
        {
            /// <summary>
            /// 屏幕宽度
            /// </summary>
            public int screenWidth;// 屏幕宽度
            /// <summary>
            /// 屏幕高度
            /// </summary>
            public int screenHeight;// 屏幕高度
            /// <summary>
            /// gps COM口号
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string GPS_Port;// gps COM口号
            /// <summary>
            /// gps 波特率
            /// </summary>
            public int GPS_BaudRate;// gps 波特率
            /// <summary>
            /// 加密方式 与 系统对应 暂时为0
            /// </summary>
            public int encryptID;// 加密方式 与 系统对应
            /// <summary>
            /// 卷类型
            /// </summary>
            public int volumeType; // 卷类型
        }

        #endregion


        /// <summary>
        /// Both libraries must be found on the DLL search path at run time.
        /// </summary>
        private const string ManDllName = "MANIFEST.dll";
        private const string DllName = "LoadConfig.dll";

        #region API函数

        /// <summary>
        /// 获取清单 并且放到目标路径中 //调用失败返回-99
        /// </summary>
        /// <param name="manifest_path"></param> 待检测路径 ANSI码
        /// <param name="out_path"></param> 生成后的清单路径 ANSI码
        /// <returns></returns> myLocal类型的路径;
        [DllImport(ManDllName)]
        extern internal static long Cnv_GetManifest(byte[] manifest_path, byte[] out_path);

        /// <summary>
        /// 读取配置文件 
        /// </summary>
        /// <param name="configPath">配置文件路径</param>
        /// <returns></returns> configInfo 结构体
        [DllImport(DllName)]
        extern internal static System.IntPtr GetConfigInfo(string in_ConfigPath);


        /// <summary>
        /// 保存配置文件
        /// </summary>
        /// <param name="configPath"></param> 配置文件路径
        /// <param name="info"></param> 配置信息行驶指针
        /// <returns></returns>0 成功， 非0 失败
        [DllImport(DllName)]
        extern internal static int SetConfigInfo(string in_ConfigPath, System.IntPtr info);

        #endregion

        #region 包装后的API
        
        /// <summary>
        /// 获取有效的manifest
        /// </summary>
        /// <param name="manifest_path"></param> 待检测路径 ANSI码
        /// <param name="out_path"></param> 生成后的清单路径 ANSI码
        /// <returns></returns>myLocal类型的路径
        public static long GetManifest(byte[] manifest_path, byte[] out_path)
        {
           return Cnv_GetManifest(manifest_path, out_path);
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <param name="configPath"></param>
        /// <returns></returns>
        public static ConfigInfo getConfigInfo(string configPath)
        {
            ConfigInfo info = new ConfigInfo();
            // The -1 and empty values are returned when the native call fails or gives a null
            // pointer.
            info.GPS_BaudRate = -1;
            info.volumeType = -1;
            info.encryptID = -1;
            info.GPS_Port = "";
            info.screenHeight = 0;
            info.screenWidth = 0;
            try
            {
                System.IntPtr  ptr = System.IntPtr.Zero;
                ptr = GetConfigInfo(configPath);
                if (ptr != System.IntPtr.Zero)
                {
                    info = (ConfigInfo)Marshal.PtrToStructure(ptr, typeof(ConfigInfo));
                }
            }
            catch (System.Exception)
            { }
            return info;
        }
        
        /// <summary>
        /// 保存设备信息
        /// </summary>
        /// <param name="configPath"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public static bool SetConfigInfo(string configPath, ConfigInfo config)
        {
            try
            {
                int size = Marshal.SizeOf(config);
                // This unmanaged buffer is never freed, so each call keeps size bytes allocated.
                System.IntPtr pConfig = Marshal.AllocCoTaskMem(size);
                Marshal.StructureToPtr(config, pConfig, false);
                // The native function returns 0 on success.
                int ret = SetConfigInfo(configPath, pConfig);
                if (ret == 0)
                    return true;
                else
                    return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
        #endregion


    }
}
