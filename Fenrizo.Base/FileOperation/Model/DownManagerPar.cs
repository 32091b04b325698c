/*
 * One entry in a DownManagerModel's Lists: a name, a path and a DMPEnum type, stored exactly as
 * given with no check that the path exists.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Fenrizo.Base.FileOperation.Model
{
    /// <summary>
    /// 下载管理对象
    /// </summary>
    public class DownManagerPar
    {
        private String _Name;
        private String _Path;
        private DMPEnum _Type;


        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public String Path
        {
            get { return _Path; }
            set { _Path = value; }
        }

        public DMPEnum Type
        {
            get { return _Type; }
            set { _Type = value; }
        }
    }
}
