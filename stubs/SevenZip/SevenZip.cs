// Stand-in for SevenZipSharp, the 7-zip wrapper that 002 Compress and 003 SetupZipTaskHandle call,
// with only the members they use. No served package runs 7-zip's native library here, so the
// archive is opened and extracted through SharpCompress (7z, zip, rar, tar, gzip), raising the
// wrapper's events as it goes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SharpCompress.Archives;

namespace SevenZip
{
    public class ArchiveFileInfo
    {
        public string FileName { get; set; }
        public ulong Size { get; set; }
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(byte percentDone) { PercentDone = percentDone; }
        public byte PercentDone { get; private set; }
        public bool Cancel { get; set; }
    }

    public class FileInfoEventArgs : EventArgs
    {
        public FileInfoEventArgs(ArchiveFileInfo fileInfo, byte percentDone) { FileInfo = fileInfo; PercentDone = percentDone; }
        public ArchiveFileInfo FileInfo { get; private set; }
        public byte PercentDone { get; private set; }
        public bool Cancel { get; set; }
    }

    public class FileOverwriteEventArgs : EventArgs
    {
        public FileOverwriteEventArgs(string fileName) { FileName = fileName; }
        public string FileName { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>An extraction error, with its message.</summary>
    public class ExtractErrorEventArgs : EventArgs
    {
        public ExtractErrorEventArgs(string message) { errMsg = message; }
        public string errMsg;
    }

    public static class SevenZipCompressor
    {
        /// <summary>Where the native library lies; SharpCompress needs none.</summary>
        public static void SetLibraryPath(string libraryPath) { }
    }

    public class SevenZipExtractor : IDisposable
    {
        readonly string archiveFile;

        public SevenZipExtractor(string archiveFullName)
        {
            if (!File.Exists(archiveFullName)) throw new FileNotFoundException("压缩文件不存在", archiveFullName);
            archiveFile = archiveFullName;
        }

        public event EventHandler<ProgressEventArgs> Extracting;
        public event EventHandler<ExtractErrorEventArgs> ExtractionError;
        public event EventHandler<EventArgs> ExtractionFinished;
        public event EventHandler<FileOverwriteEventArgs> FileExists;
        public event EventHandler<FileInfoEventArgs> FileExtractionStarted;
        public event EventHandler<FileInfoEventArgs> FileExtractionFinished;

        public IList<ArchiveFileInfo> ArchiveFileData
        {
            get
            {
                // Directory entries are left out here, while SevenZipSharp's ArchiveFileData lists
                // them too, marked by IsDirectory.
                using (IArchive archive = ArchiveFactory.OpenArchive(archiveFile))
                    return archive.Entries.Where(e => !e.IsDirectory).Select(e => new ArchiveFileInfo { FileName = e.Key, Size = (ulong)e.Size }).ToList();
            }
        }

        /// <summary>Extracts every entry under the folder; a handler's Cancel stops it.</summary>
        public void ExtractArchive(string directory)
        {
            using (IArchive archive = ArchiveFactory.OpenArchive(archiveFile))
            {
                List<IArchiveEntry> entries = archive.Entries.Where(e => !e.IsDirectory).ToList();
                long total = Math.Max(1, entries.Sum(e => e.Size)), done = 0;
                foreach (IArchiveEntry entry in entries)
                {
                    ArchiveFileInfo info = new ArchiveFileInfo { FileName = entry.Key, Size = (ulong)entry.Size };
                    byte percent = (byte)(done * 100 / total);
                    FileInfoEventArgs started = new FileInfoEventArgs(info, percent);
                    if (FileExtractionStarted != null) FileExtractionStarted(this, started);
                    if (started.Cancel) return;
                    string target = Path.Combine(directory, entry.Key.Replace('\\', '/'));
                    try
                    {
                        if (File.Exists(target) && FileExists != null)
                        {
                            FileOverwriteEventArgs exists = new FileOverwriteEventArgs(target);
                            FileExists(this, exists);
                            if (exists.Cancel) return;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        using (Stream input = entry.OpenEntryStream())
                        using (FileStream output = File.Create(target))
                            input.CopyTo(output);
                    }
                    catch (Exception ex)
                    {
                        if (ExtractionError != null) ExtractionError(this, new ExtractErrorEventArgs(ex.Message));
                        return;
                    }
                    done += entry.Size;
                    percent = (byte)(done * 100 / total);
                    FileInfoEventArgs finished = new FileInfoEventArgs(info, percent);
                    if (FileExtractionFinished != null) FileExtractionFinished(this, finished);
                    if (finished.Cancel) return;
                    ProgressEventArgs progress = new ProgressEventArgs(percent);
                    if (Extracting != null) Extracting(this, progress);
                    if (progress.Cancel) return;
                }
                if (ExtractionFinished != null) ExtractionFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Empty here because nothing stays open between calls: each member opens and closes the
        /// archive itself. In SevenZipSharp, Dispose releases the archive that the extractor holds
        /// open.
        /// </summary>
        public void Dispose() { }
    }
}
