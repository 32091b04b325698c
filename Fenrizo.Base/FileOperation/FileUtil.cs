/*
 * Defines the event-argument types that an indexing and copying job passes to its handlers:
 * indexing finished, an item indexed, an item copied, copying finished, and a copy error. Each
 * type stores a read-only key, set by its constructor, so a handler can tell which job raised the
 * event. Every other value is fixed at construction. The exceptions are RemainTime and
 * ConsumptionTime on ItemCopiedEventArgs, which have setters and stay at a zero TimeSpan until a
 * caller assigns them. None of these types validates or derives values; they return exactly what
 * the raiser passed in.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Management;
using ICSharpCode.SharpZipLib.Zip;
using SevenZip;
using Fenrizo.Base.FileOperation.Util;

namespace Fenrizo.Base.FileOperation
{
    /// <summary>
    /// Reports the final folder and file totals of an indexing run for the job named by key.
    /// </summary>
    public class IndexCompleteEventArgs : EventArgs
    {
        private int _FolderCount;
        private int _FileCount;
        private string _key;

        public string key
        {
            get { return _key; }
        }

        /// <summary>
        /// FolderCount comes before FileCount, and both are int, so swapping them at a call site
        /// still compiles but reports the totals the wrong way round.
        /// </summary>
        public IndexCompleteEventArgs(string key, int FolderCount, int FileCount)
        {
            _key = key;
            _FolderCount = FolderCount;
            _FileCount = FileCount;
        }

        public int FolderCount
        {
            get
            {
                return _FolderCount;
            }
        }

        public int FileCount
        {
            get
            {
                return _FileCount;
            }
        }
    }

    /// <summary>
    /// Progress snapshot for one copied item, holding both per-item and whole-job byte counts.
    /// </summary>
    public class ItemCopiedEventArgs : EventArgs
    {
        private string _Source;
        private string _Destination;
        private long _Size;
        private int _Index;
        private int _TotalCount;
        private bool _IsFolder;
        private string _key;

        public string key
        {
            get { return _key; }
        }

        /// <summary>
        /// 已经拷贝过来的文件大小
        /// </summary>
        private long _CopyFizeSize = 0;

        /// <summary>
        /// 当前文件已经拷贝的大小
        /// </summary>
        private long _CurrCopyFizeSize = 0;

        /// <summary>
        /// 当前文件拷贝的大小
        /// </summary>
        private long _CurrentCopyFileSize = 0;

        /// <summary>
        /// 拷贝文件总大小
        /// </summary>
        private long _TotlalFileSize = 0;

        /// <summary>
        /// 剩余时间
        /// </summary>
        private TimeSpan _RemainTime;

        /// <summary>
        /// 用时
        /// </summary>
        private TimeSpan _ConsumptionTime;

        /// <summary>
        /// The last four parameters are all long, in the order CurrCopyFizeSize, CopyFizeSize,
        /// TotlalFileSize, CurrentCopyFileSize, which differs from the field order. A misordered
        /// call compiles silently, so match arguments to these parameter names.
        /// </summary>
        public ItemCopiedEventArgs(string key, string Source, string Destination,
            long Size, int Index, int TotalCount, bool IsFolder,
            long CurrCopyFizeSize, long CopyFizeSize, long TotlalFileSize, long CurrentCopyFileSize)
        {
            _key = key;
            _Source = Source;
            _Destination = Destination;
            _Index = Index;
            _Size = Size;
            _TotalCount = TotalCount;
            _IsFolder = IsFolder;
            _CopyFizeSize = CopyFizeSize;
            _TotlalFileSize = TotlalFileSize;
            _CurrCopyFizeSize = CurrCopyFizeSize;
            _CurrentCopyFileSize = CurrentCopyFileSize;
        }


        /// <summary>
        /// Returns the value passed as the final constructor argument.
        /// </summary>
        public long CurrentCopyFileSize
        {
            get
            {
                return _CurrentCopyFileSize;
            }
        }
        public string Source
        {
            get
            {
                return _Source;
            }
        }

        public string Destination
        {
            get
            {
                return _Destination;
            }
        }

        public long Size
        {
            get
            {
                return _Size;
            }
        }

        public int Index
        {
            get
            {
                return _Index;
            }
        }

        public int TotalCount
        {
            get
            {
                return _TotalCount;
            }
        }

        public bool IsFolder
        {
            get
            {
                return _IsFolder;
            }
        }

        public long CopyFizeSize
        {
            get
            {
                return _CopyFizeSize;
            }
        }

        public long CurrCopyFizeSize
        {
            get
            {
                return _CurrCopyFizeSize;
            }
        }

        public long TotlalFileSize
        {
            get
            {
                return _TotlalFileSize;
            }
        }

        /// <summary>
        /// 预排时间
        /// </summary>
        public TimeSpan RemainTime
        {
            // The constructor never sets this, so it reads as TimeSpan.Zero until the raiser
            // assigns it.
            get { return _RemainTime; }
            set { _RemainTime = value; }
        }

        /// <summary>
        /// 已用时间
        /// </summary>
        public TimeSpan ConsumptionTime
        {
            get { return _ConsumptionTime; }
            set { _ConsumptionTime = value; }
        }
    }

    /// <summary>
    /// Signals the end of a copy job; Cancelled tells handlers whether it stopped early.
    /// </summary>
    public class CopyCompleteEventArgs : EventArgs
    {

        private bool _Cancelled;
        private string _key;
        public string key
        {
            get { return _key; }
        }

        public CopyCompleteEventArgs(string key, bool Cancelled)
        {
            _key = key;
            _Cancelled = Cancelled;
        }

        public bool Cancelled
        {
            get
            {
                return _Cancelled;
            }
        }
    }

    /// <summary>
    /// Message and Exception are stored independently; Message is not derived from Exception, and
    /// either may be null.
    /// </summary>
    public class CopyErrorEventArgs : EventArgs
    {

        private string _Source;
        private string _Destination;
        private string _Message;
        private Exception _Exception;
        private string _key;

        /// <summary>
        /// Exception comes before Message in the parameter list.
        /// </summary>
        public CopyErrorEventArgs(string key, string Source, string Destination, Exception Exception, string Message)
        {
            _key = key;
            _Source = Source;
            _Destination = Destination;
            _Exception = Exception;
            _Message = Message;
        }

        public string Source
        {
            get
            {
                return _Source;
            }
        }

        public string Destination
        {
            get
            {
                return _Destination;
            }
        }

        public string Message
        {
            get
            {
                return _Message;
            }
        }

        public string key
        {
            get { return _key; }
        }

        public Exception Exception
        {
            get
            {
                return _Exception;
            }
        }
    }

    public class ItemIndexedEventArgs : EventArgs
    {
        /// <summary>
        /// Values are file = 0, path = 1 and other = 2, so an unset pathType reads as file.
        /// </summary>
        public enum pathType { file, path, other };

        private string _Source;
        private long _Size;
        private int _CurrentCount;
        private bool _IsFolder;
        private pathType _pathType;
        private bool _isSelect;
        private string _key;
        public string key
        {
            get { return _key; }
        }

        /// <summary>
        /// This overload leaves Type at pathType.file and isSelect at false. A handler therefore
        /// cannot tell an explicit file entry from one raised through this constructor.
        /// </summary>
        public ItemIndexedEventArgs(string key, string Source, long Size, int CurrentCount, bool IsFolder)
        {
            _Source = Source;
            _Size = Size;
            _CurrentCount = CurrentCount;
            _IsFolder = IsFolder;
            _key = key;
        }

        /// <summary>
        /// Use this overload when the handler needs a real path type and selection flag.
        /// </summary>
        public ItemIndexedEventArgs(string key, string Source, long Size, int CurrentCount, bool IsFolder, pathType type, bool isSelect)
        {
            _Source = Source;
            _Size = Size;
            _CurrentCount = CurrentCount;
            _IsFolder = IsFolder;
            _pathType = type;
            _isSelect = isSelect;
            _key = key;
        }

        public string Source
        {
            get
            {
                return _Source;
            }
        }

        public long Size
        {
            get
            {
                return _Size;
            }
        }

        public int CurrentCount
        {
            get
            {
                return _CurrentCount;
            }
        }

        public bool IsFolder
        {
            get
            {
                return _IsFolder;
            }
        }

        public pathType Type
        {
            get { return _pathType; }
        }

        public bool isSelect
        {
            get { return _isSelect; }
        }
    }

    
}
