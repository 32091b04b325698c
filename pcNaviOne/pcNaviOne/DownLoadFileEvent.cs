/*
 * Declares a void delegate passing a FileName string, long filesize and integer scale.
 */
namespace pcNaviOne
{
    public delegate void DownLoadFileEvent(string FileName, long filesize, int scale);
}
