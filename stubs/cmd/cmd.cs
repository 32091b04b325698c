// Stand-in for cmd.exe, which the program starts and feeds command lines on its standard input
// (then "exit"). It answers those commands here: netstat/tasklist/taskkill look only at this
// machine's processes, so they find no Windows program holding the ADB port; adbex runs the
// adbEx.exe beside it; getmac prints this machine's network addresses. Each line is echoed first,
// as cmd.exe echoes its prompt and the command.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

static class Program
{
    static void Main(string[] args)
    {
        if (args.Length > 1 && args[0].ToLower() == "/c")
        {
            Run(string.Join(" ", args.Skip(1)));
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
