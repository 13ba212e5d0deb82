// Stand-in for THelpersLib.ExternalCLIManager (a helper library that is not served): runs a
// command-line program with redirected input and output, all that RecordingModel and
// GetDirectShowDevices use of it.
using System.ComponentModel;
using System.Diagnostics;

namespace THelpersLib
{
    public class ExternalCLIManager
    {
        private readonly object processLock = new object();
        private Process process;

        /// <summary>
        /// Each line the program writes to its standard output.
        /// </summary>
        public event DataReceivedEventHandler OutputDataReceived;

        /// <summary>
        /// Each line the program writes to its standard error.
        /// </summary>
        public event DataReceivedEventHandler ErrorDataReceived;

        /// <summary>
        /// Runs the program and waits until it has ended and all its output has been passed to the
        /// events. Returns its exit code, or -1 when it could not be started.
        /// </summary>
        public int Open(string path, string arguments)
        {
            using (Process p = new Process())
            {
                p.StartInfo = new ProcessStartInfo(path, arguments)
                {
                    UseShellExecute = false,
                    CreateNoWindow = true,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                p.OutputDataReceived += (sender, e) => OutputDataReceived?.Invoke(this, e);
                p.ErrorDataReceived += (sender, e) => ErrorDataReceived?.Invoke(this, e);
                try
                {
                    p.Start();
                }
                catch (Win32Exception)
                {
                    return -1;
                }
                lock (processLock)
                {
                    process = p;
                }
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // Without a timeout this also waits for the end of both output streams.
                p.WaitForExit();
                lock (processLock)
                {
                    if (process == p)
                    {
                        process = null;
                    }
                }
                return p.ExitCode;
            }
        }

        /// <summary>
        /// Writes a line to the running program's standard input; nothing when none is running.
        /// </summary>
        public void WriteInput(string input)
        {
            lock (processLock)
            {
                if (process != null && !process.HasExited)
                {
                    process.StandardInput.WriteLine(input);
                    process.StandardInput.Flush();
                }
            }
        }
    }
}
