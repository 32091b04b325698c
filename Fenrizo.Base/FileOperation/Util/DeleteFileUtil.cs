/*
 * Deletes files and, optionally, emptied folders under a directory tree. A shared static filter
 * decides which files DeleteFile may remove. FilterFile and isAssign are process-wide static
 * state, so setting them changes every later call from any caller. When isAssign is false, the
 * list names files to keep, matched by exact name without regard to case. When it is true, only
 * files whose names contain one of the entries are deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Fenrizo.Base.FileOperation.Util
{
    public class DeleteFileUtil
    {
        /// <summary>
        /// 过滤文件
        /// </summary>
        private static List<string> _FilterFile = new List<string>();
        /// <summary>
        /// 是否只匹配包含
        /// </summary>
        private static bool _isAssign = false;

        public static List<string> FilterFile
        {
            get { return _FilterFile; }
            set { _FilterFile = value; }
        }

        public static bool isAssign
        {
            get { return _isAssign; }
            set { _isAssign = value; }
        }

        /// <summary>
        /// 强制删除目录及文件，包括只读文件
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        public static bool DeleteFolder(string dir,bool isdeleteFolder)
        {
            try
            {
                // An empty path or a missing directory returns false before anything is logged.
                if (dir == "" || !Directory.Exists(dir))  //如果存在这个文件夹删除之
                    return false;

                if (FileLog.isDebug  || FileLog.isSaveLog)
                    FileLog.WriteLog("NavioneFile.cs DeleteFolder", "删除文件夹目录及文件 " + dir);

                // Errors on each entry are swallowed so one locked file does not stop the rest.
                // The recursion passes the same isdeleteFolder flag down.
                foreach (string d in Directory.GetFileSystemEntries(dir))
                {
                    if (File.Exists(d))
                    {
                        try
                        {
                            DeleteFile(d);    //直接删除其中的文件  
                        }
                        catch
                        {
                        }

                    }
                    else
                    {
                        try
                        {
                            DeleteFolder(d, isdeleteFolder);        //递归删除子文件夹
                        }
                        catch
                        {
                        }
                    }
                }

                try
                {
                    // Directory.Delete here is non-recursive, so it fails if the filter kept any
                    // file; that failure is swallowed.
                    if (isdeleteFolder)
                        Directory.Delete(dir);                //删除已空文件夹
                }
                catch
                {
                }
                // True only means the walk ran, not that every file or folder was removed.
                return true;
            }
            catch (Exception ex)
            {
                FileLog.SaveLog( ex);
                return false;
            }          
        }

        public static bool DeleteFile(string file)
        {
            try
            {               
                // In keep-list mode with FilterFile ["a.txt"], a file named "A.TXT" is skipped and
                // false is returned. An empty list lets every file through.
                if (!isAssign)
                {
                    foreach (string item in FilterFile)
                    {
                        string i = item as string;
                        if (i.ToLower() == Path.GetFileName(file).ToLower())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    bool isExist = false;
                    foreach (string item in FilterFile)
                    {
                        string i = item as string;
                        // In contains mode the entry "log" matches "backup.LOG.bak". An empty list
                        // deletes nothing, and a null entry throws and ends in false.
                        if (Path.GetFileName(file).ToLower().IndexOf(i.ToLower()) > -1)
                        {
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist) return false;
                }

                if (!File.Exists(file)) return false;
                FileInfo fileInfo = new FileInfo(file);
                // Resetting attributes to Normal clears read-only so File.Delete can remove the
                // file.
                fileInfo.Attributes = FileAttributes.Normal;
                
                File.Delete(file);

                if (FileLog.isDebug || FileLog.isSaveLog)
                    FileLog.WriteLog("NavioneFile.cs DeleteFile", "删除文件 " + file);
                
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
