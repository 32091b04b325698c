/*
 * One settings object is created with the type and GetSettings always returns it, so a flag
 * changed anywhere is seen everywhere.
 */
namespace GarsaVex.Control
{
    /// <summary>
    /// 全局设置
    /// </summary>
    public class GlobalSettings
    {
        private static readonly GlobalSettings settings = new GlobalSettings();

        public static GlobalSettings GetSettings()
        {
            return settings;
        }

        /// <summary>
        /// 是否检测导航设备（换卡时暂停检测）
        /// </summary>
        public bool IsNaviOneDetector { get; set; } = true;
    }
}
