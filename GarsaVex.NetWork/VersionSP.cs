namespace GarsaVex.NetWork
{
    /// <summary>
    /// 副版本（HUD、电子眼等）升级包信息
    /// </summary>
    public class VersionSP
    {
        public enum spType
        {
            hud,
            camera,
            // The device page and the server name the two packs spike and cameraver.
            cameraver = camera,
            spike = hud
        }

        public spType Type { get; set; }
        public string name { get; set; }
        /// <summary>种子地址</summary>
        public string spBtUrl { get; set; }
        /// <summary>大小（字节）</summary>
        public long spSize { get; set; }
        /// <summary>版本号</summary>
        public double SpVer { get; set; }
    }
}
