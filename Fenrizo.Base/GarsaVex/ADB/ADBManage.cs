/*
 * Detects and maintains the ADB connection to Android devices by running adb.exe and cmd.exe as
 * child processes and parsing their text output. Init maps the ADBConnectState from GetADBState
 * onto an AndriodDeviceConnectState. GetADBState first calls CheckADBEnv, which inspects port 5037
 * through netstat and tasklist and restarts the adb server when no adb.exe is found there, then
 * parses "adb devices" output. RunAdbCommand runs adb directly and collects stdout and stderr
 * asynchronously, while RunCMD feeds one command to a cmd.exe shell and reads its transcript. The
 * class holds no state, and its steps are logged through FileLog.
 */
namespace GarsaVex.ADB
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Diagnostics;
    using System.IO;
    using System.Management;
    using Fenrizo.Base.FileOperation.Util;
    using System.Threading;


    public  class ADBManage
    {
        public static AndriodDeviceConnectState Init()
        {
            // Starts as Unknown and is returned unchanged when the switch meets an unlisted value
            // or an exception is caught.
            AndriodDeviceConnectState andriodState = AndriodDeviceConnectState.Unknown;
            try
            {
                var state = GetADBState();
                FileLog.WriteLog("Init", "Android当前状态为：" + state.ToString());
                switch (state)
                {
                    case ADBConnectState.Unknown:
                        andriodState = AndriodDeviceConnectState.Unknown;
                        break;
                    case ADBConnectState.KPNDAndroidOffline:
                        andriodState = AndriodDeviceConnectState.CLDPNDOffline;
                        break;
                    case ADBConnectState.KPNDAndroidOnline:
                        andriodState = AndriodDeviceConnectState.CLDPNDOnline;
                        break;
                    case ADBConnectState.MultiAndroid:
                        andriodState = AndriodDeviceConnectState.MultiAndroid;
                        break;
                    case ADBConnectState.NotAndroid:
                        andriodState = AndriodDeviceConnectState.NotAndroid;
                        break;
                    // NotADB and ADBErr both collapse to Error, so callers of Init cannot tell a
                    // missing adb.exe from other adb failures.
                    case ADBConnectState.NotADB:
                    case ADBConnectState.ADBErr:
                        andriodState = AndriodDeviceConnectState.Error;
                        break;
                    case ADBConnectState.OtherAndroid:
                        andriodState = AndriodDeviceConnectState.Android;
                        break;
                    case ADBConnectState.Dead:
                        andriodState = AndriodDeviceConnectState.Dead;
                        break;
                }

            }
            catch (Exception ex)
            {
                FileLog.WriteLog("FileLog.cs ", "Init Exception");
                FileLog.SaveLog(ex);
                return andriodState;
            }

          
            return andriodState;
        }
       
     

        public static ADBConnectState GetADBState()
        {
            ADBConnectState state = ADBConnectState.Unknown;
            try
            {
                // Makes sure an adb server owns port 5037 before listing devices. On a NotADB
                // result, the environment check and the listing are repeated once before
                // returning.
                CheckADBEnv();
                string result = IsADBOK(ref state);//是否存在adb.exe
                if (state == ADBConnectState.ADBErr || state == ADBConnectState.NotADB)
                {
                    CheckADBEnv();
                    result = IsADBOK(ref state);//是否存在adb.exe
                    if (state == ADBConnectState.ADBErr || state == ADBConnectState.NotADB)
                        return state;
                }
                int devNumber = 0;
                bool isKPND = false;
                TextReader reader = new StringReader(result);
                // The first line of the output is read here and discarded, so the loop starts from
                // the second line. A "List of devices attached" header met inside the loop is
                // skipped as well.
                string lineInfo = reader.ReadLine();
                while ((lineInfo = reader.ReadLine()) != null)
                {
                    if (lineInfo.IndexOf("List of devices attached") > -1)
                    {
                        continue;
                    }
                    // A device line is a serial and a status separated by one tab, so only lines
                    // splitting into exactly two fields are counted. For a line "Fenrizo-A1", tab,
                    // "device", devNumber becomes 1, isKPND becomes true and state becomes
                    // KPNDAndroidOnline.
                    string[] strInfos = lineInfo.Split(new char[] { '\t' });
                    if (strInfos.Length == 2)
                    {
                        devNumber++;
                        if (strInfos[0].IndexOf("Fenrizo-") > -1)
                        {
                            isKPND = true;
                            // Any status other than device or offline, such as unauthorized, is
                            // reported as OtherAndroid even for a matching serial.
                            if (strInfos[1] != "device")
                            {
                                FileLog.WriteLog("GetADBState", "存在1台KPNDAndroid设备 " + result);
                                if (strInfos[1] == "offline")
                                    state = ADBConnectState.KPNDAndroidOffline;
                                else
                                    state = ADBConnectState.OtherAndroid;
                            }
                            else
                            {
                                state = ADBConnectState.KPNDAndroidOnline;
                            }
                        }
                    }
                }

                // With exactly one matching device, CheckIsDead can override the state with Dead.
                // Otherwise an online state is returned, and an offline or OtherAndroid state
                // falls through to the final return. With more than one device, any per-device
                // state is replaced by MultiAndroid; with none, by Unknown.
                if (devNumber == 1)
                {
                    if (isKPND)
                    {
                        var isDead = ADBOperation.CheckIsDead();
                        if (isDead == true)
                            return ADBConnectState.Dead;
                        if (state == ADBConnectState.KPNDAndroidOnline)
                            return ADBConnectState.KPNDAndroidOnline;
                    }
                    else
                    {
                        FileLog.WriteLog("GetADBState", "存在1台非KPNDAndroid设备 " + result);
                        state = ADBConnectState.OtherAndroid;
                    }
                }
                else if (devNumber > 1)
                {
                    FileLog.WriteLog("GetADBState", devNumber + " 存在多台安卓设备 " + result);
                    state = ADBConnectState.MultiAndroid;
                }
                else
                {
                    state = ADBConnectState.Unknown;
                }
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("FileLog.cs GetADBState", "GetADBState ADB错误");
                FileLog.SaveLog(ex);
                return state;
            }
            return state;
        }


        private static string IsADBOK(ref ADBConnectState devState)
        {
            // Runs "adb devices" and searches its text for two localized system error messages.
            // Either one sets NotADB; otherwise devState is left as the caller passed it.
            string result = RunAdbCommand("adb.exe", "devices", false);
            if (result.IndexOf("系统无法执行指定的程序") > -1)
                devState = ADBConnectState.NotADB;
            else if (result.IndexOf("不是可运行的程序") > -1)
                devState = ADBConnectState.NotADB;


            if (devState == ADBConnectState.ADBErr || devState == ADBConnectState.NotADB)
                FileLog.WriteLog("FileLog.cs IsADBOK ADB错误", devState.ToString() + " res " + result);
            return result;
        }
        public static bool RestartADBEnv()
        {
            try
            {
                string res = "";
                FileLog.WriteLog("FileLog.cs ", "Init 第一次没连上，重启adb服务再次尝试");
                // kill-server and start-server take RunAdbCommand's no-wait path, which sleeps 500
                // ms instead of waiting for exit, while the closing devices call waits for
                // completion. Returns false only if an exception escapes these calls.
                res = RunAdbCommand("adb.exe", "kill-server", false);
                FileLog.WriteLog("FileLog.cs ", "Init adb kill-server res " + res);
                res = RunAdbCommand("adb.exe", "start-server", false);
                FileLog.WriteLog("FileLog.cs ", "Init adb start-server res " + res);
                res = RunAdbCommand("adb.exe", "devices", false);
                FileLog.WriteLog("FileLog.cs ", "Init adb devices res " + res);
                return true;

            }
            catch (Exception ex)
            {
                return false;
            }

        }

        /// <summary>
        /// 确认安全的ADB环境
        /// </summary>
        /// <returns></returns>
        public static bool CheckADBEnv()
        {
            try
            {
                //1、检查 5037是否
                var portList = CheckPort5037(true);
                // CheckPort5037(true) keeps adb.exe entries, so this counts adb processes found
                // listening on 5037; when there are none, the server is restarted. The method
                // returns true whatever happens.
                if (portList.FindAll(s => s[0, 0] == "adb.exe").Count == 0)
                {
                    RestartADBEnv();
                }
            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            bool reVal = true;
            return reVal;
        }


        /// <summary>
        /// 检查5037端口
        /// </summary>
        /// <returns>[pid/name]</returns>
        public static List<string[,]> CheckPort5037(bool isFilterADB = false)
        {
            var listRe = new List<string[,]>();
            string result = "";
            string port = "5037";
            // findstr narrows netstat's connection list to lines containing 5037. The loop below
            // keeps only LISTENING lines with ":5037", so lines where those digits appear
            // elsewhere are dropped.
            string comm = "netstat -ano | findstr " + port
                    ;
            string process = "";
            try
            {
                result = RunCMD(comm);

                TextReader reader = new StringReader(result);
                string lineInfo = reader.ReadLine();
                int number = 0;
                while (!string.IsNullOrEmpty(lineInfo))
                {
                    number++;
                    // The first three lines of the cmd.exe transcript are skipped before parsing.
                    // The loop also stops at the first empty line, which RunCMD does not emit
                    // because it drops blank lines.
                    if (number < 4)
                    {
                        lineInfo = reader.ReadLine();
                        continue;
                    }
                    string[] strInfos = lineInfo.Split(new char[] { ' ' });
                    if (strInfos.Length < 2)
                    {
                        lineInfo = reader.ReadLine();
                        continue;
                    }
                    if (lineInfo.IndexOf("LISTENING") > -1 && lineInfo.IndexOf(":5037") > -1)
                    {

                        // netstat pads its columns with runs of spaces, so splitting on single
                        // spaces yields many empty fields; the PID is taken from the last field.
                        var pid = strInfos[strInfos.Length - 1];
                        if (strInfos.Length >= 36 && string.IsNullOrEmpty(pid))
                        {
                            pid = strInfos[36];

                        }
                        int pidValue;
                        // The PID is looked up with tasklist, whose matching lines begin with the
                        // image name. findstr matches the number as a substring anywhere in the
                        // line.
                        var taskList = int.TryParse(pid, out pidValue) ? RunCMD("tasklist | findstr " + pidValue) : string.Empty;
                        TextReader taskReader = new StringReader(taskList);
                        string taskLine = taskReader.ReadLine();
                        number = 0;
                        while (!string.IsNullOrEmpty(taskLine))
                        {
                            number++;
                            if (number < 4)
                            {
                                taskLine = taskReader.ReadLine();
                                continue;
                            }
                            strInfos = taskLine.Split(new char[] { ' ' });
                            if (strInfos.Length >= 2)
                                process = strInfos[0];
                            // Each entry is a 1x2 array holding the image name at [0,0] and the
                            // PID at [0,1]. adb.exe entries are kept only when isFilterADB is
                            // true.
                            if (process != "adb.exe" || isFilterADB)
                            {
                                var info = new string[1, 2];
                                info[0, 0] = process;
                                info[0, 1] = pid.ToString();
                                listRe.Add(info);
                            }

                            taskLine = taskReader.ReadLine();
                        }
                    }
                    lineInfo = reader.ReadLine();
                }

            }
            catch (Exception ex)
            {
                FileLog.SaveLog(ex);
            }
            return listRe;

        }
        /// <summary>
        /// 杀进程
        /// </summary>
        /// <param name="portList">端口和进程列表 [pid/name]</param>
        public static void KillPort(List<string[,]> portList)
        {
            string result;
            foreach (var item in portList)
            {
                int pid;
                // Entries whose PID is not a number are skipped. After the loop the adb server is
                // restarted once, even for an empty list.
                if (!int.TryParse(item[0, 1], out pid)) continue;
                result = RunCMD("taskkill /F /PID " + pid);
                FileLog.WriteLog("ADBManager.cs ", "关闭应用pid：" + item[0, 1] + "进程名：" + item[0, 0]);
            }
            RestartADBEnv();
        }

        #region ADB CMD
        public static string RunCMD(string args)
        {
            StringBuilder builder = new StringBuilder();
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = "cmd.exe";
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.RedirectStandardInput = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.CreateNoWindow = true;
                //进程启动
                process.Start();
                // The command and then exit are written to the shell's input, so the shell ends
                // after running it and the output stream reaches its end.
                process.StandardInput.WriteLine(" " + args);
                process.StandardInput.WriteLine("exit");
                //开始读取流
                var sr = process.StandardOutput;
                var result = sr.ReadLine();
                int number = 0;
                // Blank lines are not appended. The line read last is never appended, because
                // EndOfStream turns true right after it is read, so the transcript's final line is
                // left out.
                while (!sr.EndOfStream)
                {
                    if (!string.IsNullOrEmpty(result))
                    {
                        builder.AppendLine(result);
                    }
                    number++;
                    result = sr.ReadLine();
                }
                process.WaitForExit();
                process.Close();
                sr.Close();
            }
            catch (System.Exception ex)
            {
                // On failure the exception is logged and whatever was collected so far is
                // returned, possibly an empty string.
                FileLog.SaveLog(ex);
            }
            return builder.ToString();
        }
        public static string RunAdbCommand(string cmdexe, string args, bool wait)
        {
            try
            {
                StringBuilder result = new StringBuilder();

                System.Diagnostics.Process process = new System.Diagnostics.Process();
                // wait is decided here from the command itself. Only start-server, kill-server and
                // the two startdebug/stopdebug command strings take the 500 ms path.
                wait = true;
                if (args == "start-server" || args == "kill-server" || cmdexe == "adb shell galnotec startdebug" || cmdexe == "adb shell galnotec stopdebug")
                    wait = false;

                if (cmdexe == "")
                    cmdexe = "adb.exe";
                if (args == null)
                    args = "";
                ProcessStartInfo pInfo = new ProcessStartInfo(cmdexe, args.ToString());
                Console.WriteLine("{0} {1}", Path.GetFileName(pInfo.FileName), pInfo.Arguments);
                string infoRet;
                if (FileLog.isDebug || FileLog.isSaveLog)
                {
                    infoRet = Path.GetFileName(pInfo.FileName) + " args " + pInfo.Arguments + " 时间 " + DateTime.Now.ToLongTimeString();
                    FileLog.WriteLog("RunAdbCommand", infoRet);
                }
                pInfo.CreateNoWindow = true;
                pInfo.ErrorDialog = false;
                pInfo.UseShellExecute = false;
                pInfo.RedirectStandardOutput = true;
                pInfo.RedirectStandardError = true; //异常流
                pInfo.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo = pInfo;
                // Stdout and stderr lines are trimmed and appended to one builder in arrival
                // order, so callers search error text and normal output in the same result.
                process.OutputDataReceived += (sender, e) =>
                {

                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        result.AppendLine(e.Data.Trim());
                        if (FileLog.isDebug || FileLog.isSaveLog) FileLog.WriteLog("RunAdbCommand", e.Data);
                    }
                };
                process.ErrorDataReceived += (sender, e) =>
                {

                    if (!string.IsNullOrEmpty(e.Data))
                    {
                        result.AppendLine(e.Data.Trim());
                        if (FileLog.isDebug || FileLog.isSaveLog) FileLog.WriteLog("RunAdbCommand", e.Data);
                    }
                };
                process.Exited += (sender, e) =>
                    {
                        if (FileLog.isDebug || FileLog.isSaveLog) FileLog.WriteLog("RunAdbCommand", "Exited " + e.ToString());
                    };
                process.Start();


                process.BeginOutputReadLine();//开始读取流
                process.BeginErrorReadLine();
                if (wait)
                {
                    // WaitForExit without a timeout also waits for the asynchronous readers to
                    // reach end of stream, so the full output is in the builder when waiting. On
                    // the 500 ms path, output arriving after the sleep may be missing.
                    process.WaitForExit();//退出流    
                }
                else
                {
                    Thread.Sleep(500);
                }
                process.Close();
                if (FileLog.isDebug || FileLog.isSaveLog)
                {
                    infoRet = Path.GetFileName(pInfo.FileName) + " args " + pInfo.Arguments + "\r\n result " + result.ToString() + " 时间 " + DateTime.Now.ToLongTimeString();
                    FileLog.WriteLog("RunAdbCommand", infoRet);
                }
                return result.ToString().ToString();
            }
            catch (System.ComponentModel.Win32Exception wex)
            {
                FileLog.WriteLog("FileLog.cs RunAdbCommand Exception", cmdexe + " args " + args + " wex " + wex.Message);
                FileLog.SaveLog(wex);
                // A Win32Exception, for example when the executable cannot be started, yields an
                // empty string. GetADBState then counts no devices, and RunCommandNotRet finds no
                // success text.
                return string.Empty;
            }
            catch (Exception ex)
            {
                FileLog.WriteLog("FileLog.cs RunAdbCommand Exception", cmdexe + " args " + args + " ex " + ex.Message);
                FileLog.SaveLog(ex);
                return string.Empty;
            }

        }

        public static string RunAdbDebug(bool IsStart)
        {
            // Returns the cmd.exe transcript that RunCMD produces for the fixed adbex command.
            return RunCMD("adbex");
        }
        /// <summary>
        /// adb cmd 不检索结果  pull和psuh没有回显的情况
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        public static bool RunCommandNotRet(string args)
        {
            bool allRes = false;
            try
            {
                string ADBCOMMEXE = "adb.exe";
                string res = "";
                res = RunAdbCommand(ADBCOMMEXE, args, false);
                // Success means the output contains "success" in any letter case, so output
                // "Success" returns true on the first run. Otherwise the same command runs a
                // second time, and its output decides the result.
                if (res.ToLower().IndexOf("success") == -1)
                {
                    res = RunAdbCommand(ADBCOMMEXE, args, false);
                    if (res.ToLower().IndexOf("success") != -1)
                        allRes = true;
                }
                else
                {
                    allRes = true;
                }


            }
            catch (Exception ex)
            {
                // Exceptions are logged with the arguments, and the method returns false.
                FileLog.WriteLog("FileLog.cs RunCommandNotRet Exception", args);
                FileLog.SaveLog(ex);
            }
            return allRes;
        }

       

        #endregion

       

    }


}
