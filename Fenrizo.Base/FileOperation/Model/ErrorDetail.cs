/*
 * Describes a failed task's transfer using strings only, so sizes, speed, progress, key, version,
 * state and both locations are all held as text.
 */
namespace Fenrizo.Base.FileOperation.Model
{
    /// <summary>
    /// 任务出错时的明细
    /// </summary>
    public class ErrorDetail
    {
        public string DoneSize { get; set; }
        public string FileSize { get; set; }
        public string Speed { get; set; }
        public string SourceURL { get; set; }
        public string LocalURL { get; set; }
        public string TaskKey { get; set; }
        public string UpdateVersion { get; set; }
        public string State { get; set; }
        public string Progress { get; set; }
    }
}
