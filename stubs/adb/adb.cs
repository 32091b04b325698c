// Stand-in for adb.exe, the Android debug bridge, and so for the Android navigation unit itself.
// Each folder under the devices folder is one attached unit, named by its serial (the program
// counts a unit whose serial starts with "Fenrizo-" as its own), laid out as the unit's storage
// (/uuid, /tflash/NaviOne/…). The devices folder is $ADB_DEVICES, else "devices" beside this
// program. It answers the commands the program sends: devices, shell (ls, cat, cd, df, rm, mkdir,
// chmod, ps, kill, am, reboot, galnotec), push, pull, install, uninstall, kill-server and
// start-server. With no command it does nothing, as adbEx.exe.
using System;
using System.IO;
using System.Linq;

static class Program
{
    static string unit;

    static int Main(string[] args)
    {
        string root = Environment.GetEnvironmentVariable("ADB_DEVICES");
        if (string.IsNullOrEmpty(root)) root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "devices");
        string[] units = Directory.Exists(root) ? Directory.GetDirectories(root).OrderBy(d => d, StringComparer.Ordinal).ToArray() : new string[0];
        // kill-server returns 0 and stops nothing here, unlike adb, which ends its running server.
        if (args.Length == 0 || args[0] == "kill-server") return 0;
        switch (args[0])
        {
            case "start-server":
                Console.WriteLine("* daemon started successfully *");
                return 0;
            case "devices":
                Console.WriteLine("List of devices attached");
                foreach (string u in units) Console.WriteLine(Path.GetFileName(u) + "\tdevice");
                Console.WriteLine();
                return 0;
        }
        if (units.Length == 0) return Fail("error: device not found");
        if (units.Length > 1) return Fail("error: more than one device and emulator");
        unit = units[0];
        switch (args[0])
        {
            case "shell": return Shell(args.Skip(1).SelectMany(a => a.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());
            case "push":
                if (Directory.Exists(args[1])) return CopyFolder(args[1], Remote(args[2]), "pushed");
                return Copy(args[1], Remote(args[2], Path.GetFileName(args[1])));
            case "pull":
                if (Directory.Exists(Remote(args[1]))) return CopyFolder(Remote(args[1]), args[2], "pulled");
                if (!File.Exists(Remote(args[1]))) return Fail("remote object '" + args[1] + "' does not exist");
                return Copy(Remote(args[1]), Directory.Exists(args[2]) ? Path.Combine(args[2], Path.GetFileName(args[1])) : args[2]);
            case "install":
                Copy(args.Last(), Remote("/data/app/" + Path.GetFileName(args.Last())));
                Console.WriteLine("Success");
                return 0;
            // uninstall reports Success and removes nothing here, unlike adb, which removes the
            // package from the unit.
            case "uninstall":
                Console.WriteLine("Success");
                return 0;
        }
        return Fail("adb: unknown command " + args[0]);
    }

    /// <summary>An error, on standard error, where adb writes its errors.</summary>
    static int Fail(string message)
    {
        Console.Error.WriteLine(message);
        return 1;
    }

    /// <summary>The unit's file for a remote path; a folder (or a path ending in /) takes the name.</summary>
    static string Remote(string path, string name = null)
    {
        string local = Path.Combine(unit, path.Replace('\\', '/').TrimStart('/'));
        if (name != null && (path.EndsWith("/") || Directory.Exists(local))) local = Path.Combine(local, name);
        return local;
    }

    static int Copy(string from, string to)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(to)));
        File.Copy(from, to, true);
        long size = new FileInfo(to).Length;
        // The transfer time is always reported as 0.001s and the rate as size / 1024, with no
        // timing; adb reports the measured time.
        Console.WriteLine(Math.Max(1, size / 1024) + " KB/s (" + size + " bytes in 0.001s)");
        return 0;
    }

    /// <summary>A folder's contents into another, as adb pushes and pulls folders.</summary>
    static int CopyFolder(string from, string to, string done)
    {
        string[] files = Directory.GetFiles(from, "*", SearchOption.AllDirectories);
        foreach (string file in files)
        {
            string target = Path.Combine(to, file.Substring(from.TrimEnd('/', '\\').Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
            File.Copy(file, target, true);
        }
        Console.Error.WriteLine(files.Length + " files " + done + ". 0 files skipped.");
        return 0;
    }

    static int Shell(string[] cmd)
    {
        string[] paths = cmd.Skip(1).Where(a => !a.StartsWith("-")).ToArray();
        string path = paths.Length > 0 ? paths[0] : "/";
        string local = Remote(path);
        switch (cmd.Length == 0 ? "" : cmd[0])
        {
            case "cat":
                if (!File.Exists(local)) return Fail("/system/bin/sh: cat: " + path + ": No such file or directory");
                Console.Write(File.ReadAllText(local));
                return 0;
            case "cd":
                if (!Directory.Exists(local)) return Fail("/system/bin/sh: cd: " + path + ": No such file or directory");
                return 0;
            case "ls":
                if (!Directory.Exists(local)) return Fail(path + ": No such file or directory");
                bool full = cmd.Contains("-l");
                foreach (string entry in Directory.GetFileSystemEntries(local).OrderBy(e => e, StringComparer.Ordinal))
                {
                    string name = Path.GetFileName(entry);
                    if (!full) { Console.WriteLine(name); continue; }
                    bool dir = Directory.Exists(entry);
                    string time = File.GetLastWriteTime(entry).ToString("yyyy-MM-dd HH:mm");
                    Console.WriteLine((dir ? "drwxrwx--- root     sdcard_r          " : "-rw-rw---- root     sdcard_r " + new FileInfo(entry).Length.ToString().PadLeft(8) + " ") + time + " " + name);
                }
                return 0;
            case "df":
                DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(unit)));
                Console.WriteLine("Filesystem               Size     Used     Free   Blksize");
                Console.WriteLine("/tflash " + Size(drive.TotalSize) + " " + Size(drive.TotalSize - drive.AvailableFreeSpace) + " " + Size(drive.AvailableFreeSpace) + " 4096");
                return 0;
            case "rm":
                if (Directory.Exists(local)) Directory.Delete(local, true);
                else if (File.Exists(local)) File.Delete(local);
                else return Fail("rm failed for " + path + ", No such file or directory");
                return 0;
            case "mkdir":
                Directory.CreateDirectory(local);
                return 0;
            // Only the header row is printed, so no process is ever listed here, unlike ps on a
            // unit.
            case "ps":
                Console.WriteLine("USER     PID   PPID  VSIZE  RSS     WCHAN    PC         NAME");
                return 0;
            case "am":
                Console.WriteLine("Broadcasting: Intent { act=" + (cmd.Length > 3 ? cmd[3] : "") + " }");
                Console.WriteLine("Broadcast completed: result=0");
                return 0;
            // These change nothing here and always succeed, whereas on a unit chmod changes
            // permissions, kill ends a process and reboot restarts it.
            case "chmod":
            case "kill":
            case "reboot":
            case "galnotec":
                return 0;
        }
        return Fail("/system/bin/sh: " + string.Join(" ", cmd) + ": not found");
    }

    static string Size(long bytes)
    {
        return (bytes / 1024.0 / 1024 / 1024).ToString("0.0") + "G";
    }
}
