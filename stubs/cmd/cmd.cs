// Stand-in for cmd.exe, which the program starts and feeds command lines on its standard input
// (then "exit"). It answers those commands here: netstat/tasklist/taskkill look only at this
// machine's processes, so they find no Windows program holding the ADB port; adbex runs the
// adbEx.exe beside it; getmac prints this machine's network addresses. Each line is echoed first,
// as cmd.exe echoes its prompt and the command. "/c script.bat" runs the program's generated
// scripts the same way, line by line: set path, echo, exit, and programs (adb, adbEx) looked up in
// the path the script sets, the working folder and this stand-in's folder.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

static class Program
{
    static string[] path = new string[0];

    static void Main(string[] args)
    {
        if (args.Length > 1 && args[0].ToLower() == "/c")
        {
            string command = string.Join(" ", args.Skip(1)).Trim('"');
            if (command.ToLower().EndsWith(".bat") && File.Exists(command))
                Batch(command);
            else
                Run(command);
            return;
        }
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            Console.WriteLine(Directory.GetCurrentDirectory() + ">" + line);
            if (line.ToLower() == "exit") return;
            if (line != "") Run(line);
        }
    }

    static void Batch(string file)
    {
        foreach (string raw in File.ReadAllLines(file))
        {
            string line = raw.Trim();
            if (line == "" || line.StartsWith("@") || line.ToLower().StartsWith("rem ")) continue;
            Console.WriteLine(Directory.GetCurrentDirectory() + ">" + line);
            string token = line.Split(' ')[0], name = token.ToLower();
            if (name == "exit") return;
            if (name == "echo") Console.WriteLine(line.Substring(4).Trim());
            else if (line.ToLower().StartsWith("set path="))
                path = line.Substring(9).Split(';').Where(p => p != "" && !p.StartsWith("%")).ToArray();
            else
            {
                string program = path.Concat(new[] { Directory.GetCurrentDirectory(), AppDomain.CurrentDomain.BaseDirectory })
                    .Select(p => Path.Combine(p.Replace('\\', '/'), name.EndsWith(".exe") ? token : token + ".exe")).FirstOrDefault(File.Exists);
                if (program == null) { Run(line); continue; }
                // Mono splits the arguments as a shell does: a backslash is kept by doubling it.
                Process p2 = Process.Start(new ProcessStartInfo(program, line.Substring(token.Length).Trim().Replace("\\", "\\\\")) { UseShellExecute = false });
                p2.WaitForExit();
            }
        }
    }

    static void Run(string command)
    {
        string name = command.Split(' ', '|')[0].ToLower();
        switch (name)
        {
            case "netstat":
            case "tasklist":
            case "taskkill":
                return;
            case "getmac":
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces().Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback))
                    Console.WriteLine(string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))));
                return;
            case "adbex":
                string adbEx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "adbEx.exe");
                if (File.Exists(adbEx))
                {
                    Process p = Process.Start(new ProcessStartInfo(adbEx) { UseShellExecute = false });
                    p.WaitForExit();
                }
                return;
        }
        Console.WriteLine("'" + name + "' 不是内部或外部命令，也不是可运行的程序或批处理文件。");
    }
}
