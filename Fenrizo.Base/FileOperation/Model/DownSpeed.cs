/*
 * Holds average, maximum and minimum download speed figures as settable doubles; nothing here
 * computes them.
 */
namespace Fenrizo.Base.FileOperation.Model
{
    /// <summary>
    /// 下载速度统计
    /// </summary>
    public class DownSpeed
    {
        public double AvgValue { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
    }
}
