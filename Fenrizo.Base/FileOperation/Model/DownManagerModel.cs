/*
 * Describes one downloadable version: its code, name, download time and size, all held as strings
 * with no parsing or checks, plus a list of DownManagerPar entries, each giving a name, a path and
 * a type.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Fenrizo.Base.FileOperation.Model
{
    /// <summary>
    /// 下载管理对象
    /// </summary>
    public class DownManagerModel
    {
        private String _VerCode;
        private String _VerName;
        private String _DownTime;
        private String _VerSize;

        /// <summary>
        /// Starts as an empty list, so callers can add entries at once; the setter can still
        /// replace it with another list or null.
        /// </summary>
        private List<DownManagerPar> _Lists = new List<DownManagerPar>();

        public String VerCode
        {
            get { return _VerCode; }
            set { _VerCode = value; }
        }

        public String VerName
        {
            get { return _VerName; }
            set { _VerName = value; }
        }
        public String DownTime
        {
            get { return _DownTime; }
            set { _DownTime = value; }
        }

        public String VerSize
        {
            get { return _VerSize; }
            set { _VerSize = value; }
        }

        public List<DownManagerPar> Lists
        {
            get { return _Lists; }
            set { _Lists = value; }
        }
    }
}
