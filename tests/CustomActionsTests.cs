using System;
using System.Collections.Generic;
using System.IO;
using InsatllCustomActions;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;

// One test at a time: the custom actions move and delete the AppData folder that other tests' log
// lines create, and fontconfig under Mono aborts the process when fonts are matched from two threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SimpleShare.Tests
{
    /// <summary>The installer's custom actions, run with HOME pointed at a temporary folder.</summary>
    public class CustomActionsTests : IDisposable
    {
        private static readonly string AppData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        private static readonly string Data = Path.Combine(AppData, "TinyTake by FenroDor");
        private static readonly string Parked = Path.Combine(AppData, "TempTinyTake");
        private readonly List<string> log = new List<string>();
        private readonly string scratch = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public CustomActionsTests()
        {
            // Stops the run when HOME is exactly /root or /home, because Cleanup deletes folders
            // and a registry key under the AppData that HOME leads to.
            Assert.DoesNotContain(Environment.GetEnvironmentVariable("HOME") ?? "", new[] { "/root", "/home" });
            Directory.CreateDirectory(scratch);
            // Cleaning before each test as well clears anything an aborted earlier run left
            // behind, so every test starts without the data folder, the parked copy or the verb
            // key.
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            Directory.Delete(scratch, true);
        }

        private static void Cleanup()
        {
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
            if (Directory.Exists(Parked)) Directory.Delete(Parked, true);
            // Passing false makes a missing key a no-op instead of an exception.
            Registry.ClassesRoot.DeleteSubKeyTree(@"*\shell\Open to TinyTake by FenroDor", false);
        }

        private Session Session()
        {
            // Every line the custom actions log lands in log, so tests can assert on the messages.
            return new Session(log.Add);
        }

        /// <summary>Registers an installed 1.0 version the way its Explorer verb records it.</summary>
        private void InstallOlderVersion()
        {
            string install = Path.Combine(scratch, "install");
            Directory.CreateDirectory(install);
            // An assembly without version resources reads as version 0.0.0.0.
            File.Copy(typeof(Session).Assembly.Location, Path.Combine(install, "TinyTake by FenroDor.exe"));
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(@"*\shell\Open to TinyTake by FenroDor"))
            {
                // The icon file is never created; only the folder of this path points at the
                // copied executable.
                key.SetValue("Icon", Path.Combine(install, "ProductIcon.ico"));
            }
        }

        private static void WriteFile(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        [Fact]
        public void OlderVersionDataIsParkedAndRestored()
        {
            InstallOlderVersion();
            WriteFile(Path.Combine(Data, "config.dat"), "account");
            WriteFile(Path.Combine(Data, "Recent", "shot.png"), "png");

            Assert.Equal(ActionResult.Success, CustomActions.BeforeCustomAction(Session()));
            Assert.False(Directory.Exists(Data));
            Assert.Equal("account", File.ReadAllText(Path.Combine(Parked, "config.dat")));

            // Stands for the fresh config the installer writes between the two actions; the
            // restore has to replace it with the parked one.
            WriteFile(Path.Combine(Data, "config.dat"), "fresh install");
            Assert.Equal(ActionResult.Success, CustomActions.AfterinstallCustomAction(Session()));
            Assert.Equal("account", File.ReadAllText(Path.Combine(Data, "config.dat")));
            Assert.Equal("png", File.ReadAllText(Path.Combine(Data, "Recent", "shot.png")));
            Assert.False(Directory.Exists(Parked));
            Assert.Contains("IsOlderVersion--Previous version detected", log);
        }

        [Fact]
        public void WithoutOlderVersionDataStaysAndStaleParkedCopyIsRemoved()
        {
            WriteFile(Path.Combine(Data, "config.dat"), "current");
            // A parked copy with no older version installed must be thrown away, so a later
            // restore cannot bring back stale data.
            WriteFile(Path.Combine(Parked, "config.dat"), "stale");

            Assert.Equal(ActionResult.Success, CustomActions.BeforeCustomAction(Session()));
            Assert.Equal("current", File.ReadAllText(Path.Combine(Data, "config.dat")));
            Assert.False(Directory.Exists(Parked));
            Assert.Contains("IsOlderVersion--Previous version not detected", log);
        }

        [Fact]
        public void OlderVersionWithoutAppDataFolderSucceeds()
        {
            InstallOlderVersion();
            // With nothing to park, the action still succeeds and creates no parked copy.
            Assert.Equal(ActionResult.Success, CustomActions.BeforeCustomAction(Session()));
            Assert.False(Directory.Exists(Parked));
        }

        [Fact]
        public void ParkedCopyWithoutConfigIsNotRestored()
        {
            WriteFile(Path.Combine(Parked, "other.txt"), "partial");
            WriteFile(Path.Combine(Data, "config.dat"), "new");

            // A parked copy counts only if it holds config.dat; otherwise it is not restored and
            // stays where it is.
            Assert.False(CustomActions.IsValidDirectory(Parked));
            CustomActions.AfterinstallCustomAction(Session());
            Assert.Equal("new", File.ReadAllText(Path.Combine(Data, "config.dat")));
            Assert.True(File.Exists(Path.Combine(Parked, "other.txt")));

            // The config.dat name is matched ignoring case.
            WriteFile(Path.Combine(Parked, "Config.DAT"), "x");
            Assert.True(CustomActions.IsValidDirectory(Parked));
            // A missing folder is reported invalid rather than throwing.
            Assert.False(CustomActions.IsValidDirectory(Path.Combine(scratch, "missing")));
        }

        [Fact]
        public void UninstallSucceedsWithoutARegisteredTask()
        {
            // Succeeds even when no task was ever registered.
            Assert.Equal(ActionResult.Success, CustomActions.BeforeUninstallCustomAction(Session()));
        }
    }
}
