/*
 * Downloads one file from a URL into a local folder. It streams the file in fixed-size chunks and
 * raises DownLoadFile with the file name, the reported size and a percentage as it goes. DownFiles
 * opens the web response and uses IsInsideFolder to reject a target name that resolves outside the
 * folder. It then replaces any existing file and copies until the reported length is reached or
 * the stream ends. It returns 1 for a complete copy, 404 for a recognized not-found error and 0
 * otherwise, and closes its streams in the finally block.
 */
using System;
using System.Net;
using System.IO;
using Fenrizo.Base.FileOperation.Operation;
namespace pcNaviOne
{
    public class DownLoadFiles
    {
        /// <summary>
        /// Each read requests up to 51,200 bytes.
        /// </summary>
        private const int buff_size = 1024 * 50;
        public event DownLoadFileEvent DownLoadFile;
        public int DownFiles(String downLoadUrl, string filename, String tempUpdatePath, out string msg)
        {
            msg = "";
            WebResponse wRes = null;
            Stream srm = null;
            FileStream sfs = null;
            try
            {

                Int64 fileSize = 0;
                string tempFILE = "";
                tempFILE = downLoadUrl;
                WebRequest wReq = WebRequest.Create(tempFILE);
                wRes = wReq.GetResponse();
                fileSize = wRes.ContentLength;
                // A 0% event fires before any bytes arrive, so subscribers may see a size of -1
                // when the server sends no length.
                if (DownLoadFile != null) DownLoadFile(filename, fileSize, 0);
                // A zero or unknown length is reported as 100% but returns 0, and no file is
                // written.
                if (fileSize <= 0)
                {
                    if (DownLoadFile != null) DownLoadFile(filename, fileSize, 100);
                    return 0;
                }

                srm = wRes.GetResponseStream();
                srm.ReadTimeout = 600000;
                if (!File.Exists(tempUpdatePath))
                {
                    Directory.CreateDirectory(tempUpdatePath);
                }
                string destFile = "";
                destFile = OBDAREXMethod.getDirPath(tempUpdatePath) + filename;
                // Rejects names such as "..\x" that resolve outside the folder. msg is only set on
                // this path.
                if (!IsInsideFolder(tempUpdatePath, destFile))
                {
                    srm.Close();
                    wRes.Close();
                    msg = "Invalid file name: " + filename;
                    return 0;
                }
                if (File.Exists(destFile))
                {
                    OBDAREXMethod.DeleteFile(destFile);
                }

                sfs = new FileStream(destFile, FileMode.OpenOrCreate, FileAccess.Write);

                byte[] buff = new byte[buff_size];
                Int64 len = fileSize;
                Int64 currentTotalDownLoadByte = 0;
                // The loop ends when the expected byte count is consumed or Read returns 0. An
                // early end leaves len positive, so the method returns 0.
                while (len > 0)
                {
                    int currentByte = srm.Read(buff, 0, buff.Length);
                    if (currentByte <= 0)
                    {
                        break;
                    }
                    currentTotalDownLoadByte += currentByte;
                    len -= currentByte;
                    double tempCurrentTotalDownLoadByte = currentTotalDownLoadByte/1024.0;
                    double tempFileSize = fileSize/1024.0;
                    // For example, 25,600 of 102,400 bytes gives 25.0 / 100.0 * 100 = 25.
                    int progress = (int)((tempCurrentTotalDownLoadByte / tempFileSize) * 100);
                    if (DownLoadFile != null) DownLoadFile(filename, fileSize, progress);
                    sfs.Write(buff, 0, currentByte);
                }

                srm.Close();
                sfs.Close();
                if (len > 0)
                {
                    return 0;
                }
                return 1;
            }
            catch (Exception ex)
            {
                // Not-found is detected only by an exact match on the exception's message text, so
                // it depends on the language of that message.
                if (ex.Message == "远程服务器返回错误: (404) 未找到。")
                {
                    return 404;
                }
                return 0;
            }
            finally
            {
                if (sfs != null) sfs.Close();
                if (srm != null) srm.Close();
                if (wRes != null) wRes.Close();
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            string baseDir = Path.GetFullPath(folder);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > baseDir.Length
                && fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
    }
}
