// Stand-in for GarsaVex.Core and its GarsaVex.Extension.* assemblies, the segmented HTTP/FTP
// downloader that 010 DownManage drives (FTPInit, AddFTPTask), with only the members it calls.
// It is neither in the tree nor served by NuGet. A download asks the file's size first, splits
// it into segments that download side by side into the local file (HTTP ranges; FTP takes one
// segment from an offset), keeps what it has on pause and goes on from there on the next Start.
// The extensions have nothing to do here: the protocols are WebRequest's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;

namespace GarsaVex.Core
{
    /// <summary>
    /// Each Downloader moves through its states as follows. Start is ignored while it is Preparing,
    /// Working, Pausing or Ended; otherwise Start runs Run on a background thread. Run sizes and
    /// splits the file only on the first run, when Prepare also truncates the local file, and then
    /// gives each unfinished segment its own thread. A failing segment sets the pause flag so the
    /// others stop, and the run ends as EndedWithError; otherwise it ends Paused or Ended. Ended,
    /// and through it DownloadManager.DownloadEnded, fires on every finish except a pause.
    /// </summary>
    public interface IExtension { }

    public enum DownloaderState { NeedToPrepare, Preparing, WaitingForReconnect, Prepared, Working, Pausing, Paused, Ended, EndedWithError }

    public class ResourceLocation
    {
        public string URL { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public string Remark { get; set; }
    }

    public class DownloaderEventArgs : EventArgs
    {
        public DownloaderEventArgs(Downloader downloader) { Downloader = downloader; }
        public Downloader Downloader { get; private set; }
    }

    public class DownloadManager
    {
        public static readonly DownloadManager Instance = new DownloadManager();
        readonly List<Downloader> downloads = new List<Downloader>();

        public event EventHandler<DownloaderEventArgs> DownloadAdded;
        public event EventHandler<DownloaderEventArgs> DownloadEnded;
#pragma warning disable 67 // nothing removes a download from the list here
        public event EventHandler<DownloaderEventArgs> DownloadRemoved;
#pragma warning restore 67

        public IEnumerable<Downloader> Downloads
        {
            get { lock (downloads) return downloads.ToArray(); }
        }

        /// <summary>A download of rl into localFile in up to segments parts; mirrors are not used.</summary>
        public Downloader Add(ResourceLocation rl, ResourceLocation[] mirrors, string localFile, int segments, bool autoStart)
        {
            Downloader downloader = new Downloader(rl, localFile, segments);
            downloader.Ended += () => { if (DownloadEnded != null) DownloadEnded(this, new DownloaderEventArgs(downloader)); };
            lock (downloads) downloads.Add(downloader);
            if (DownloadAdded != null) DownloadAdded(this, new DownloaderEventArgs(downloader));
            if (autoStart) downloader.Start();
            return downloader;
        }
    }

    public class Downloader
    {
        readonly int segments;
        long size = -1;
        long[] from, to, at;
        volatile DownloaderState state = DownloaderState.NeedToPrepare;
        volatile bool pausing;
        long sampleBytes;
        DateTime sampleTime;
        double rate;
        internal event Action Ended;

        public Downloader(ResourceLocation resourceLocation, string localFile, int segments)
        {
            ResourceLocation = resourceLocation;
            LocalFile = localFile;
            this.segments = Math.Max(segments, 1);
        }

        public ResourceLocation ResourceLocation { get; private set; }
        public string LocalFile { get; private set; }
        public DownloaderState State { get { return state; } }
        public long FileSize { get { return Math.Max(size, 0); } }

        public long Transfered
        {
            get { return at == null ? 0 : Enumerable.Range(0, at.Length).Sum(i => Interlocked.Read(ref at[i]) - from[i]); }
        }

        public double Progress
        {
            get { return size > 0 ? Transfered * 100.0 / size : 0; }
        }

        /// <summary>Bytes a second, over the last second or so of work.</summary>
        public double Rate
        {
            get { return state == DownloaderState.Working ? rate : 0; }
        }

        public void Start()
        {
            lock (this)
            {
                if (state == DownloaderState.Preparing || state == DownloaderState.Working || state == DownloaderState.Pausing || state == DownloaderState.Ended)
                    return;
                pausing = false;
                state = DownloaderState.Preparing;
                new Thread(Run) { IsBackground = true }.Start();
            }
        }

        public void Pause()
        {
            lock (this)
            {
                if (state != DownloaderState.Preparing && state != DownloaderState.Working) return;
                pausing = true;
                state = DownloaderState.Pausing;
            }
        }

        void Run()
        {
            try
            {
                if (at == null) Prepare();
                state = DownloaderState.Working;
                sampleTime = DateTime.Now;
                sampleBytes = Transfered;
                Exception failed = null;
                Thread[] parts = Enumerable.Range(0, at.Length).Where(i => to[i] < 0 || at[i] <= to[i]).Select(i => new Thread(() =>
                {
                    try { Segment(i); }
                    catch (Exception e) { failed = e; pausing = true; }
                })).ToArray();
                foreach (Thread part in parts) part.Start();
                foreach (Thread part in parts) part.Join();
                if (failed != null) throw failed;
                lock (this) state = pausing ? DownloaderState.Paused : DownloaderState.Ended;
            }
            catch (Exception)
            {
                state = DownloaderState.EndedWithError;
            }
            if (state != DownloaderState.Paused && Ended != null) Ended();
        }

        bool Ftp { get { return ResourceLocation.URL.StartsWith("ftp:", StringComparison.OrdinalIgnoreCase); } }

        /// <summary>Asks the size, and whether the server sends ranges, then splits the file.</summary>
        void Prepare()
        {
            WebRequest request = WebRequest.Create(ResourceLocation.URL);
            request.Method = Ftp ? WebRequestMethods.Ftp.GetFileSize : "HEAD";
            bool ranges;
            using (WebResponse response = request.GetResponse())
            {
                size = response.ContentLength;
                ranges = !Ftp && response.Headers["Accept-Ranges"] == "bytes";
            }
            int count = size > 0 && ranges ? segments : 1;
            from = new long[count];
            to = new long[count];
            for (int i = 0; i < count; i++)
            {
                from[i] = size > 0 ? size / count * i : 0;
                to[i] = i == count - 1 ? size - 1 : size / count * (i + 1) - 1;
            }
            at = (long[])from.Clone();
            string folder = Path.GetDirectoryName(LocalFile);
            if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
            using (FileStream file = new FileStream(LocalFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                if (size > 0) file.SetLength(size);
        }

        void Segment(int i)
        {
            WebRequest request = WebRequest.Create(ResourceLocation.URL);
            if (Ftp)
                ((FtpWebRequest)request).ContentOffset = at[i];
            else if (at.Length > 1 || at[i] > 0)
                ((HttpWebRequest)request).AddRange(at[i], to[i]);
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (FileStream file = new FileStream(LocalFile, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
            {
                HttpWebResponse http = response as HttpWebResponse;
                if (http != null && request.Headers["Range"] != null && http.StatusCode != HttpStatusCode.PartialContent)
                    throw new WebException("服务器不支持断点续传");
                file.Seek(at[i], SeekOrigin.Begin);
                byte[] buffer = new byte[8192];
                while (!pausing && (to[i] < 0 || at[i] <= to[i]))
                {
                    int n = stream.Read(buffer, 0, to[i] < 0 ? buffer.Length : (int)Math.Min(buffer.Length, to[i] - at[i] + 1));
                    if (n <= 0) break;
                    file.Write(buffer, 0, n);
                    Interlocked.Add(ref at[i], n);
                    Sample();
                }
                if (!pausing && to[i] >= 0 && at[i] <= to[i])
                    throw new WebException("连接中断");
            }
        }

        void Sample()
        {
            lock (at)
            {
                double seconds = (DateTime.Now - sampleTime).TotalSeconds;
                if (seconds < 1) return;
                long bytes = Transfered;
                rate = (bytes - sampleBytes) / seconds;
                sampleBytes = bytes;
                sampleTime = DateTime.Now;
            }
        }
    }
}

namespace GarsaVex.Core.Extensions
{
    public class CoreExtention : GarsaVex.Core.IExtension { }
}

namespace GarsaVex.Extension.Protocols
{
    public class HttpFtpProtocolExtension : GarsaVex.Core.IExtension { }
}

namespace GarsaVex.Extension.SpeedLimit
{
    public class SpeedLimitExtension : GarsaVex.Core.IExtension { }
}

namespace GarsaVex.Extension.PersistedList
{
    public class PersistedListExtension : GarsaVex.Core.IExtension { }
}

namespace GarsaVex.Extension.AutoDownloads
{
    public class AutoDownloadsExtension : GarsaVex.Core.IExtension { }
}

namespace GarsaVex.Extension.WindowsIntegration
{
    public class WindowsIntegrationExtension : GarsaVex.Core.IExtension { }
}
