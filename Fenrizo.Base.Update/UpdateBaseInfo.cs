/*
 * Holds three settable strings, sn, ver and asn, with no logic of its own.
 */
namespace Fenrizo.Base.Update
{
    /// <summary>
    /// 升级后回写设备的激活信息
    /// </summary>
    public class UpdateBaseInfo
    {
        public string sn { get; set; }
        public string ver { get; set; }
        public string asn { get; set; }
    }
}
