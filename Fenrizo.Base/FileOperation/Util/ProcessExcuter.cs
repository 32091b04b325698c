/*
 * Runs an executable with no window and returns its trimmed standard output and standard error,
 * read line by line through asynchronous events into two builders.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.IO;

namespace Fenrizo.Base.FileOperation.Util
{
    class ProcessExcuter
    {
        public static void Run(string exeFilePath, string args, out string res, out string error)
        {
            // A missing executable or an empty argument string fails before any process is
            // started.
            if (string.IsNullOrEmpty(exeFilePath) || !File.Exists(exeFilePath)) { throw new FileNotFoundException(); }
            if (string.IsNullOrEmpty(args)) { throw new ArgumentException(); }

            Process p = new Process();
            p.StartInfo.FileName = exeFilePath;
            p.StartInfo.Arguments = args;

            p.StartInfo.UseShellExecute = false;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.RedirectStandardOutput = true;

            // Timeout in milliseconds, i.e. five seconds.
            int waitSeconed = 5000;

            StringBuilder sbOut = new StringBuilder();
            StringBuilder sbError = new StringBuilder();

            try
            {

                p.Start();
                p.ErrorDataReceived += (sender, e) =>
                {
                    // Each line gets a CRLF; the final null line at end of stream adds only a line
                    // break, which Trim removes.
                    sbError.Append(e.Data + "\r\n");
                };
                p.OutputDataReceived += (sender, e) =>
                {
                    sbOut.Append(e.Data + "\r\n");
                };
                p.BeginErrorReadLine();
                p.BeginOutputReadLine();



                // If the process runs past the timeout the method still returns whatever output
                // has arrived; Close and Dispose free the handle but do not end the child process.
                if (p.WaitForExit(waitSeconed))
                {
                    // The parameterless wait also waits for the async output handlers to finish.
                    p.WaitForExit();
                }
            }
            finally
            {
                if (p != null)
                {
                    p.Close();
                    p.Dispose();
                    p = null;
                }
            }

            res = sbOut.ToString().Trim();
            error = sbError.ToString().Trim();
        }
    }
}
