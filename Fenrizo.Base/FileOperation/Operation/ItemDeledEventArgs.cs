/*
 * Describes one deleted file or folder to ItemDeled handlers: its path, size, position in the run
 * and byte totals, plus two timings that FileDelete fills in after the object is built.
 */
using System;

namespace Fenrizo.Base.FileOperation.Operation
{
    public class ItemDeledEventArgs:EventArgs
    {
        private string _Source = null;
        private string _Destination = null;
        private long _Size = 0;
        private int _Index = 0;
        private int _TotalCount = 0;
        private bool _IsFolder = false;
        private long _CopyFizeSize = 0;
        private long _CurrCopyFizeSize = 0;
        private long _CurrentCopyFileSize = 0;
        private long _TotlalFileSize = 0;
        private TimeSpan _RemainTime = new TimeSpan();
        private TimeSpan _ConsumptionTime = new TimeSpan();

        /// <summary>
        /// The parameter order matters: CurrCopyFizeSize comes before CopyFizeSize. FileDelete
        /// passes 0, the bytes-done counter, the indexed total and 0 in the last four slots, and
        /// Size is the file length, or 0 for a folder.
        /// </summary>
        public ItemDeledEventArgs(string Source, string Destination, long Size,
                               int Index, int TotalCount, bool IsFolder, long CurrCopyFizeSize,
                               long CopyFizeSize, long TotlalFileSize, long CurrentCopyFileSize)
        {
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

        public long CurrentCopyFileSize
        {
            get { return _CurrentCopyFileSize; }
        }

        public string Source
        {
            get { return _Source; }
        }

        public string Destination
        {
            get { return _Destination; }
        }

        public long Size
        {
            get { return _Size; }
        }

        /// <summary>
        /// Zero-based position in the list being processed; folder events count it down from the
        /// last folder to the first.
        /// </summary>
        public int Index
        {
            get { return _Index; }
        }

        public int TotalCount
        {
            get { return _TotalCount; }
        }

        public bool IsFolder
        {
            get { return _IsFolder; }
        }

        public long CopyFizeSize
        {
            get { return _CopyFizeSize; }
        }

        public long CurrCopyFizeSize
        {
            get { return _CurrCopyFizeSize; }
        }

        public long TotlalFileSize
        {
            get { return _TotlalFileSize; }
        }

        /// <summary>
        /// Settable because OnItemDeled computes the remaining time from the byte totals and the
        /// elapsed time and stores it here before handlers see the arguments; it is zero when no
        /// rate can be computed.
        /// </summary>
        public TimeSpan RemainTime
        {
            get { return _RemainTime; }
            set { _RemainTime = value; }
        }

        public TimeSpan ConsumptionTime
        {
            get { return _ConsumptionTime; }
            set { _ConsumptionTime = value; }
        }
    }
}
