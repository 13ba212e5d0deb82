using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using SimpleShare.Forms;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using Constant = SimpleShareWPF.Constant.Constant;

[assembly: InternalsVisibleTo("SimpleShare.Tests")]

namespace SimpleShare
{
    /// <summary>
    /// Start of the main app. One instance runs: a second launch hands its paths to it through
    /// SimpleShareProxy and ends. "ClearCache" (settings' clear cache, which restarts the app)
    /// empties the caches first; "UPGRADE" (the installer's scheduled task) checks for an update
    /// and hands a downloaded one to Upgrade, without starting the app.
    /// </summary>
    public static class Program
    {
        private const string CLEARCACHE = "ClearCache";
        private const string UPGRADE = "UPGRADE";
        private static Mutex mutex;

        [STAThread]
        public static void Main(string[] args)
        {
            try
            {
                if (args.Contains(UPGRADE))
                {
                    CheckForUpgrade();
                    return;
                }
                bool createdNew;
                mutex = new Mutex(true, Utilityhelper.ProductName, out createdNew);
                if (args.Contains(CLEARCACHE))
                {
                    // The instance that asked for it is ending: wait for it, then empty the caches.
                    createdNew = createdNew || WaitForRunningInstance();
                    Utilityhelper.DeleteDirectory(Constant.Path_ApplicationData_CacheFolder);
                    Utilityhelper.DeleteDirectory(Constant.Path_ApplicationData_ImageCacheFolder);
                }
                List<string> paths = args.Where(x => x != CLEARCACHE).ToList();
                if (!createdNew)
                {
                    // One message per path: the proxy adds the '/' that separates them.
                    foreach (string path in paths)
                    {
                        Pipesclient.SendMessage(new List<string> { path });
                    }
                    return;
                }
                if (Process.GetProcessesByName("SimpleShareProxy").Length == 0)
                {
                    Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimpleShareProxy.exe"));
                }
                new System.Windows.Application { ShutdownMode = System.Windows.ShutdownMode.OnExplicitShutdown };
                System.Windows.Forms.Application.EnableVisualStyles();
                MainForm form = new MainForm(paths);
                System.Windows.Forms.Application.Run();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Program.Main ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private static bool WaitForRunningInstance()
        {
            try
            {
                return mutex.WaitOne(TimeSpan.FromSeconds(30));
            }
            catch (AbandonedMutexException)
            {
                // The other instance ended without releasing it; the mutex is now this one's.
                return true;
            }
        }

        /// <summary>
        /// With a session and auto-upgrade allowed, asks for a newer version; the server's package
        /// is downloaded into Constant.Path_Upgrade and Upgrade applies it and restarts the app.
        /// </summary>
        private static void CheckForUpgrade()
        {
            AppConfig conf = AppConfig.GetInstance();
            if (string.IsNullOrEmpty(conf.SessionCookie) || !conf.IsAutoUpgradeEnabled)
            {
                return;
            }
            ManualResetEvent answered = new ManualResetEvent(false);
            bool found = false;
            SSTransactionManager manager = new SSTransactionManager();
            manager.CheckForUpdated += (versionFound, filepath, appVersion, error, errorText, forceUpdate, crc) =>
            {
                if (!error && appVersion == Constant.StatDownloading)
                {
                    return;
                }
                found = !error && versionFound == "true";
                answered.Set();
            };
            CheckForUpdateData data = new CheckForUpdateData();
            data.ApplicatonName = Utilityhelper.ProductName;
            data.VersionNumber = Utilityhelper.ProductVersion;
            data.MACAddress = Utilityhelper.GetMACAddress();
            manager.EncodeTransaction(data);
            if (answered.WaitOne(TimeSpan.FromMinutes(30)) && found)
            {
                Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upgrade.exe"));
            }
        }
    }
}
