// Stand-in for the BT SDK that 010 DownManage calls through its DLBT class (the native DLBT.dll),
// with only the members DownManage calls. DLBT_Startup is the SDK's licence check: this stand-in
// holds no licence and refuses it, always. Every other call works whether or not startup
// succeeded. There are no BT peers here (no tracker, DHT or peer protocol, no Windows firewall or
// XP connection limit), so a task's data comes from its HTTP seeds: each seed added, and the
// torrent's own web seed (url-list), is downloaded in the background, going on from what is
// already on disk, and the file is checked against the torrent's piece hashes (single-file
// torrents).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace GarsaVex.Down
{
    public static class DLBT
    {
        public enum DLBT_DOWNLOAD_STATE { BTDS_QUEUED, BTDS_CHECKING_FILES, BTDS_DOWNLOADING_TORRENT, BTDS_DOWNLOADING, BTDS_FINISHED, BTDS_SEEDING, BTDS_ALLOCATING, BTDS_PAUSED, BTDS_ERROR }
        public enum DLBT_ENCRYPT_OPTION { DLBT_ENCRYPT_FULL }
        public enum DLBT_ENCRYPT_LEVEL { DLBT_ENCRYPT_ALL }
        public enum DLBT_FILE_ALLOCATE_TYPE { FILE_ALLOCATE_REVERSED }

        class Task
        {
            public string File;
            public long Total, PieceLength, Done;
            public byte[] Pieces;
            public double Speed;
            public volatile DLBT_DOWNLOAD_STATE State = DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING;
            public volatile bool Paused, Released;
            public readonly List<string> Seeds = new List<string>();
            public Thread Worker;
        }

        static readonly Dictionary<IntPtr, Task> tasks = new Dictionary<IntPtr, Task>();
        static int last;

        public static void DLBT_AddAppToWindowsXPFirewall(string exePath, string name) { }
        public static uint DLBT_GetCurrentXPLimit() { return 0; }
        public static bool DLBT_ChangeXPConnectionLimit(int limit) { return false; }
        public static void DLBT_SetUploadSpeedLimit(int bytesPerSecond) { }
        public static void DLBT_AddAppSettings(int a, string name, int b, string date, int c) { }

        /// <summary>The SDK's licence check: refused, always.</summary>
        public static bool DLBT_Startup(int port, string appId, bool b, string licenseKey) { return false; }

        public static void DLBT_SetEncryptSetting(DLBT_ENCRYPT_OPTION option, DLBT_ENCRYPT_LEVEL level) { }
        public static void DLBT_DHT_Start(int port) { }

        public static void DLBT_PreShutdown()
        {
            foreach (IntPtr handle in Handles()) DLBT_Downloader_Pause(handle);
        }

        public static void DLBT_Shutdown()
        {
            foreach (IntPtr handle in Handles()) DLBT_Downloader_Release(handle, false);
        }

        /// <summary>
        /// A task for the torrent's file, saved in folder as fileName (else the torrent's name);
        /// zero when the torrent can't be read. A file already there is checked: complete, it is
        /// seeded; else the task goes on from its length.
        /// </summary>
        public static IntPtr DLBT_Downloader_Initialize(string torrentFile, string folder, string s, DLBT_FILE_ALLOCATE_TYPE allocate,
            bool b1, bool b2, string s2, string fileName, bool b3)
        {
            Task task = new Task();
            try
            {
                int at = 0;
                Dictionary<string, object> torrent = (Dictionary<string, object>)Decode(File.ReadAllBytes(torrentFile), ref at);
                Dictionary<string, object> info = (Dictionary<string, object>)torrent["info"];
                object webSeeds;
                if (torrent.TryGetValue("url-list", out webSeeds))
                    foreach (object seed in webSeeds as List<object> ?? new List<object> { webSeeds })
                        task.Seeds.Add(Encoding.UTF8.GetString((byte[])seed));
                task.Total = (long)info["length"];
                task.PieceLength = (long)info["piece length"];
                task.Pieces = (byte[])info["pieces"];
                task.File = Path.Combine(folder, fileName ?? Encoding.UTF8.GetString((byte[])info["name"]));
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
            if (File.Exists(task.File))
            {
                long length = new FileInfo(task.File).Length;
                if (length == task.Total && Verify(task)) task.State = DLBT_DOWNLOAD_STATE.BTDS_SEEDING;
                task.Done = length < task.Total || task.State == DLBT_DOWNLOAD_STATE.BTDS_SEEDING ? length : 0;
            }
            lock (tasks)
            {
                IntPtr handle = new IntPtr(++last);
                tasks[handle] = task;
                Go(task);
                return handle;
            }
        }

        public static void DLBT_Downloader_AddHttpDownload(IntPtr handle, string url)
        {
            Task task = Get(handle);
            lock (task) task.Seeds.Add(url);
            Go(task);
        }

        /// <summary>No peer can be reached here: the source is noted by nothing.</summary>
        public static void DLBT_Downloader_AddPeerSource(IntPtr handle, string ip, int port) { }

        /// <summary>Percent done, 0 to 100.</summary>
        public static double DLBT_Downloader_GetProgress(IntPtr handle)
        {
            Task task = Get(handle);
            return task.Total == 0 || task.Done == task.Total ? 100 : task.Done * 100.0 / task.Total;
        }

        /// <summary>Bytes a second.</summary>
        public static double DLBT_Downloader_GetDownloadSpeed(IntPtr handle)
        {
            Task task = Get(handle);
            return task.State == DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING ? task.Speed : 0;
        }

        public static long DLBT_Downloader_GetDownloadedBytes(IntPtr handle) { return Get(handle).Done; }
        public static long DLBT_Downloader_GetTotalFileSize(IntPtr handle) { return Get(handle).Total; }
        public static DLBT_DOWNLOAD_STATE DLBT_Downloader_GetState(IntPtr handle) { return Get(handle).State; }

        public static void DLBT_Downloader_Pause(IntPtr handle)
        {
            Task task = Get(handle);
            task.Paused = true;
            if (task.State == DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING) task.State = DLBT_DOWNLOAD_STATE.BTDS_PAUSED;
        }

        public static void DLBT_Downloader_Resume(IntPtr handle)
        {
            Task task = Get(handle);
            if (task.State == DLBT_DOWNLOAD_STATE.BTDS_PAUSED) task.State = DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING;
            task.Paused = false;
            Go(task);
        }

        /// <summary>Stops the task and forgets its handle; its file stays.</summary>
        public static void DLBT_Downloader_Release(IntPtr handle, bool flag)
        {
            Task task = Get(handle);
            task.Released = task.Paused = true;
            lock (tasks) tasks.Remove(handle);
        }

        static IntPtr[] Handles()
        {
            lock (tasks) return tasks.Keys.ToArray();
        }

        static Task Get(IntPtr handle)
        {
            lock (tasks)
            {
                Task task;
                if (!tasks.TryGetValue(handle, out task)) throw new ArgumentException("无效的任务句柄");
                return task;
            }
        }

        /// <summary>Starts fetching from the seeds, unless the task is fetching, paused or done.</summary>
        static void Go(Task task)
        {
            lock (task)
            {
                if (task.Paused || task.Released || task.State != DLBT_DOWNLOAD_STATE.BTDS_DOWNLOADING || task.Seeds.Count == 0
                    || (task.Worker != null && task.Worker.IsAlive))
                    return;
                task.Worker = new Thread(() => Fetch(task)) { IsBackground = true };
                task.Worker.Start();
            }
        }

        /// <summary>Fetches the rest of the file from each seed in turn, then checks it.</summary>
        static void Fetch(Task task)
        {
            for (int i = 0; ; i++)
            {
                // A seed added while fetching is tried in turn.
                string seed;
                lock (task)
                {
                    if (i >= task.Seeds.Count) break;
                    seed = task.Seeds[i];
                }
                try
                {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(seed);
                    if (task.Done > 0) request.AddRange(task.Done);
                    using (WebResponse response = request.GetResponse())
                    using (Stream stream = response.GetResponseStream())
                    using (FileStream file = new FileStream(task.File, FileMode.OpenOrCreate, FileAccess.Write, FileShare.ReadWrite))
                    {
                        if (task.Done > 0 && ((HttpWebResponse)response).StatusCode != HttpStatusCode.PartialContent) continue;
                        file.SetLength(task.Done);
                        file.Seek(task.Done, SeekOrigin.Begin);
                        byte[] buffer = new byte[8192];
                        DateTime sampleTime = DateTime.Now;
                        long sampleBytes = task.Done;
                        int n;
                        while (!task.Paused && task.Done < task.Total && (n = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, task.Total - task.Done))) > 0)
                        {
                            file.Write(buffer, 0, n);
                            task.Done += n;
                            double seconds = (DateTime.Now - sampleTime).TotalSeconds;
                            if (seconds >= 1)
                            {
                                task.Speed = (task.Done - sampleBytes) / seconds;
                                sampleBytes = task.Done;
                                sampleTime = DateTime.Now;
                            }
                        }
                    }
                }
                catch (WebException)
                {
                    continue;
                }
                catch (IOException)
                {
                    continue;
                }
                if (task.Paused) return;
                if (task.Done == task.Total) break;
            }
            if (task.Paused) return;
            task.State = task.Done == task.Total && Verify(task) ? DLBT_DOWNLOAD_STATE.BTDS_FINISHED : DLBT_DOWNLOAD_STATE.BTDS_ERROR;
        }

        /// <summary>Whether every piece of the file has its SHA-1 in the torrent.</summary>
        static bool Verify(Task task)
        {
            using (SHA1 sha1 = SHA1.Create())
            using (FileStream file = new FileStream(task.File, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                byte[] piece = new byte[task.PieceLength];
                for (int i = 0; i * 20 < task.Pieces.Length; i++)
                {
                    int n = 0, read;
                    while (n < piece.Length && (read = file.Read(piece, n, piece.Length - n)) > 0) n += read;
                    byte[] hash = sha1.ComputeHash(piece, 0, n);
                    for (int j = 0; j < 20; j++)
                        if (hash[j] != task.Pieces[i * 20 + j]) return false;
                }
                return file.Position == file.Length;
            }
        }

        /// <summary>One bencoded value: a number (long), a string (byte[]), a list or a dictionary.</summary>
        static object Decode(byte[] data, ref int at)
        {
            switch ((char)data[at])
            {
                case 'i':
                    int end = Array.IndexOf(data, (byte)'e', at);
                    long number = long.Parse(Encoding.ASCII.GetString(data, at + 1, end - at - 1));
                    at = end + 1;
                    return number;
                case 'l':
                    List<object> list = new List<object>();
                    for (at++; data[at] != 'e'; ) list.Add(Decode(data, ref at));
                    at++;
                    return list;
                case 'd':
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    for (at++; data[at] != 'e'; )
                    {
                        string key = Encoding.UTF8.GetString((byte[])Decode(data, ref at));
                        dictionary[key] = Decode(data, ref at);
                    }
                    at++;
                    return dictionary;
                default:
                    int colon = Array.IndexOf(data, (byte)':', at);
                    int length = int.Parse(Encoding.ASCII.GetString(data, at, colon - at));
                    byte[] text = new byte[length];
                    Array.Copy(data, colon + 1, text, 0, length);
                    at = colon + 1 + length;
                    return text;
            }
        }
    }
}
