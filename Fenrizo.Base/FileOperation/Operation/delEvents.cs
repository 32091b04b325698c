/*
 * Holds read-only event data for an indexing pass and its completion. delIndexedEventArgs carries
 * one found item's path, size, running count and a flag that marks folders.
 * delIndexCompleteEventArgs carries the final folder and file totals. All values are fixed at
 * construction and are exposed only through getters.
 */
using System;

namespace Fenrizo.Base.FileOperation.Operation
{
    public class delIndexedEventArgs : EventArgs
    {
        private string _Source;
        private long _Size;
        private int _CurrentCount;
        private bool _IsFolder;

        /// <summary>
        /// Arguments are stored exactly as given, with no checks.
        /// </summary>
        public delIndexedEventArgs(string Source, long Size, int CurrentCount, bool IsFolder)
        {
            this._Source = Source;
            this._Size = Size;
            this._CurrentCount = CurrentCount;
            this._IsFolder = IsFolder;
        }

        public string Source
        {
            get { return _Source; }
        }

        public long Size
        {
            get { return _Size; }
        }

        public int CurrentCount
        {
            get { return _CurrentCount; }
        }

        public bool IsFolder
        {
            get { return _IsFolder; }
        }
    }

    public class delIndexCompleteEventArgs : EventArgs
    {
        private int _FolderCount;
        private int _FileCount;

        public delIndexCompleteEventArgs(int FolderCount, int FileCount)
        {
            _FolderCount = FolderCount;
            _FileCount = FileCount;
        }

        public int FolderCount
        {
            get { return _FolderCount; }
        }

        public int FileCount
        {
            get { return _FileCount; }
        }
    }




}
