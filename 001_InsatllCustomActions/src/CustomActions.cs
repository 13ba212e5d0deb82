/*
 * Windows Installer custom actions that preserve per-user application data across an upgrade and
 * manage a recurring upgrade task. Before install, running application processes are killed. If
 * the installed executable's product version is at or below a fixed threshold, the roaming AppData
 * data folder is copied to a temporary backup folder and then deleted; otherwise any leftover
 * backup is discarded. After install, a backup containing config.dat is copied back and removed,
 * and a scheduled task is registered. Before uninstall, the task is deleted. IsOlderVersion sets
 * IsOlderVersionDetected, and AfterinstallCustomAction only logs it.
 */
using Microsoft.Deployment.WindowsInstaller;
using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Threading;
using Microsoft.Win32.TaskScheduler;

namespace InsatllCustomActions
{
    public class CustomActions
    {
        private static string ProductName = "TinyTake by FenroDor";
        /// <summary>
        /// Set by IsOlderVersion on each call, true only when the installed version is at or below
        /// the threshold; AfterinstallCustomAction reads it for logging only.
        /// </summary>
        private static bool IsOlderVersionDetected = false;
        /// <summary>
        /// Runs before installation and returns Success on every path, including a failed copy, so
        /// the install is never aborted here.
        /// </summary>
        [CustomAction]
        public static ActionResult BeforeCustomAction(Session session)
        {
            session.Log("Executing MyCustomAcion");

            // Processes are killed before any folder work so that files they hold open do not
            // block the copy or the deletion.
            ExitApplication();

            // newTT is the live data folder under roaming AppData; tempOldTT is the backup
            // location that AfterinstallCustomAction later restores from.
            string newTT = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\");
            string tempOldTT = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TempTinyTake\\");

            // IsOlderVersion returns false on any error, such as a missing registry key, so a
            // machine without a prior install takes the else branch.
            bool isoldversion = IsOlderVersion(session);

            if (isoldversion)
            {
                // A backup left from an earlier run is removed first, so stale files that
                // DirectoryCopy would not overwrite do not survive into the later restore.
                if (Directory.Exists(Path.Combine(tempOldTT)))
                {
                    try
                    {
                        //deleting temp folder
                        if (Directory.Exists(tempOldTT))
                        {
                            var directory = new DirectoryInfo(tempOldTT);
                            DeleteFolder(directory);
                            session.Log("Deleting  TinyTakeFolderTemp");
                        }
                    }
                    catch
                    {
                        //eat it
                    }
                }
                //moving data
                session.Log("Moving  TinyTakeFolder");
                // DirectoryCopy throws if the AppData folder is missing or a file cannot be read.
                // The partial copy is then removed and the AppData folder is left in place.
                try
                {
                    DirectoryCopy(newTT, tempOldTT, true);
                }
                catch (Exception ex)
                {
                    session.Log("Moving  TinyTakeFolder failed--" + ex.Message);
                    if (Directory.Exists(tempOldTT))
                    {
                        DeleteFolder(new DirectoryInfo(tempOldTT));
                    }
                    return ActionResult.Success;
                }

                //deleting existing folder if exists
                if (Directory.Exists(newTT))
                {                  
                    // The live folder is deleted only after a complete copy, so the backed-up data
                    // can come back in AfterinstallCustomAction.
                    var directory = new DirectoryInfo(newTT);
                    DeleteFolder(directory);
                    session.Log("Deleting  TinyTakeFolder");
                } 
            }
            else
            {
                // When no old version is found, any leftover backup is discarded; otherwise
                // AfterinstallCustomAction would find its config.dat and restore stale data over
                // the live folder.
                if (Directory.Exists(Path.Combine(tempOldTT)))
                {
                    try
                    {
                        //deleting temp folder
                        if (Directory.Exists(tempOldTT))
                        {
                            var directory = new DirectoryInfo(tempOldTT);
                            DeleteFolder(directory);
                            session.Log("Deleting  TinyTakeFolderTemp");
                        }
                    }
                    catch
                    {
                        //eat it
                    }
                }
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// This method removes files recurively
        /// </summary>
        public static void DeleteFolder(DirectoryInfo directoryInfo)
        {
            // Files go first, then subfolders, then the emptied folder, because
            // DirectoryInfo.Delete() without recursion fails on a non-empty folder. Each recursive
            // call catches its own exception. A failing subfolder therefore does not stop its
            // siblings, but the parent's final Delete then fails on the leftover and is swallowed
            // too.
            try
            {
                foreach (FileInfo file in directoryInfo.GetFiles())
                {
                    file.Delete();
                }
                foreach (DirectoryInfo subDirectory in directoryInfo.GetDirectories())
                {
                    DeleteFolder(subDirectory);
                }
                directoryInfo.Delete();
            }
            catch
            {
                //eat it
            }
        }

        /// <summary>
        /// This mehtod checks if older version Exists 
        /// </summary>
        private static bool IsOlderVersion(Session session)
        {
            // The installed executable is found through the Icon value of a shell context-menu key
            // under HKEY_CLASSES_ROOT. A missing key (null handlerKey), a missing value, a missing
            // file or an unparsable ProductVersion all land in the empty catch and yield false.
            try
            {
                var handlerKey = Registry.ClassesRoot.OpenSubKey(@"*\shell\Open to TinyTake by FenroDor");

                string path = handlerKey.GetValue("Icon").ToString();
                session.Log("IsOlderVersion path--" + path);
                // Either icon file name is mapped to the main executable in the same folder. For
                // example, "...\ProductIcon.ico" becomes "...\TinyTake by FenroDor.exe".
                path = path.Replace("ProductIcon.ico", "TinyTake by FenroDor.exe");
                path = path.Replace("48.ico", "TinyTake by FenroDor.exe");
                session.Log("IsOlderVersion path--" + path);

                // GetVersionInfo throws FileNotFoundException when the mapped path does not exist.
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(path);

                // ProductVersion must parse as two to four numeric parts; a null or suffixed
                // string throws and counts as not old.
                Version versionInfoPrevious = new Version(versionInfo.ProductVersion);
                Version versionOlder = new Version("1.3.9.0");

                session.Log("versionOlder--" + versionOlder);
                session.Log("versionInfoPrevious--" + versionInfoPrevious);


                //less than or equal to 1.3.9.0
                if (versionInfoPrevious < versionOlder ||versionInfoPrevious==versionOlder )
                {
                    session.Log("IsOlderVersion--Previous version detected");
                    //is older version
                    IsOlderVersionDetected = true;
                    return true;
                }
            }
            catch
            {

            }
            // Reached both for a newer version and after any exception.
            IsOlderVersionDetected = false;
            session.Log("IsOlderVersion--Previous version not detected");
            return false;
        }

        /// <summary>
        ///This method unregister task before uninstall 
        /// </summary>
        [CustomAction]
        public static ActionResult BeforeUninstallCustomAction(Session session)
        {
            //unregistering task
            try
            {
                // RegisterTaskForUpgrade already catches and logs its own exceptions, and
                // uninstall proceeds with Success either way.
                RegisterTaskForUpgrade(false, session);
            }
            catch
            {
                //eatIt
            }

            return ActionResult.Success;
        }

        /// <summary>
        /// This method registers task after install
        /// </summary>
        [CustomAction]
        public static ActionResult AfterinstallCustomAction(Session session)
        {
            // Restoring does not depend on this flag, only on the contents of the backup folder.
            session.Log("IsOlderVersionDetected--" + IsOlderVersionDetected);
            //copy files back to the application data folder after install
            if (IsValidDirectory(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TempTinyTake\\") ))
            {
                // The restore runs only when the backup holds config.dat at its top level, so a
                // backup without it is neither copied back nor deleted.
                session.Log("AfterinstallCustomAction--CopyDateToTinyTake");
                CopyDateToTinyTake(session);
            }

            // The task is registered on every install, after the restore, whether or not any data
            // was restored.
            session.Log("RegisterTaskForUpgrade  00");


            //registering task
            RegisterTaskForUpgrade(true, session);

            return ActionResult.Success;
        }

        /// <summary>
        /// This mehtod checks if its a valid directory 
        /// </summary>
        public static bool IsValidDirectory(string path)
        {
            // config.dat is matched case-insensitively by lowercasing each name. Only the folder's
            // top level is searched, and a missing folder returns false.
            if (Directory.Exists(path))
            {
                var directory = new DirectoryInfo(path);
                //checking if config.dat files exists
                foreach (var file in directory.GetFiles())
                {
                    if (file.Name.ToLower() == "config.dat")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// This mehtod copies files back to the application data folder 
        /// </summary>
        public static void CopyDateToTinyTake(Session session)
        {
            try
            {
                // The live folder is replaced by the backup in three steps: delete live, copy
                // backup in, delete backup. All of it runs in one try, so if DirectoryCopy throws,
                // the backup is kept for a later run.
                string newTT = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\");
                string tempOldTT = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "TempTinyTake\\");

                if (Directory.Exists(Path.Combine(tempOldTT)))
                {
                    session.Log("CopyDateToTinyTake--Enter");
                    //first deleting the folder
                    if (Directory.Exists(Path.Combine(newTT)))
                    {
                        session.Log("CopyDateToTinyTake-- DeletingTinyTakeFolder");
                        var directory = new DirectoryInfo(newTT);
                        DeleteFolder(directory);
                        // The pauses separate the deletion from the recreation of the same path;
                        // DirectoryCopy creates the folder again if DeleteFolder removed it.
                        Thread.Sleep(1000);
                        session.Log("CopyDateToTinyTake-- DeletedTinyTakeFolder");

                    }
                    //copying the folder
                    Thread.Sleep(1000);
                    DirectoryCopy(tempOldTT, newTT, true);
                    session.Log("CopyDateToTinyTake-- CopyingTinyTakeFolder");

                    //deleting temp folder
                    var directoryTemp = new DirectoryInfo(tempOldTT);
                    // Reached only after DirectoryCopy finished without throwing, so the backup is
                    // removed only once its contents are in place.
                    DeleteFolder(directoryTemp);
                    session.Log("CopyDateToTinyTake-- Deleting TinyTakeFolderTemp");
                }
            }
            catch
            {
                //eatit
            }
        }

        /// <summary>
        /// This mehtod closes TinyTake by FenroDor App
        /// </summary>
        public static void ExitApplication()
        {
            // Processes are killed by name, in the order written. One try covers all four loops,
            // so if any Kill throws (for example, access denied), the remaining names are skipped.
            // Kill does not wait for the process to exit.
            try
            {
                var processList = Process.GetProcessesByName("TinyTakeAudioRecording");
                foreach (var process in processList)
                {
                    process.Kill();
                }
                processList = Process.GetProcessesByName("SimpleShareProxy");
                foreach (var process in processList)
                {
                    process.Kill();
                }
                processList = Process.GetProcessesByName("SimpleShare by FenroDor");
                foreach (var process in processList)
                {
                    process.Kill();
                }
                processList = Process.GetProcessesByName("TinyTake by FenroDor");
                foreach (var process in processList)
                {
                    process.Kill();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// This mehtod copy directories
        /// </summary>
        public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);
            // A missing source makes GetDirectories throw DirectoryNotFoundException here, before
            // the Exists check runs.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }
            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(destDirName))
            {
                // CreateDirectory also creates any missing parents of the destination.
                Directory.CreateDirectory(destDirName);
            }
            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string tempPath = Path.Combine(destDirName, file.Name);
                // An existing destination file is deleted first. If that delete fails silently,
                // the file still exists and is skipped, so a locked file keeps its old contents.
                if (File.Exists(tempPath))
                {
                    try
                    {
                        //delete file
                        File.Delete(tempPath);
                    }
                    catch (Exception)
                    {
                    }
                }
                if (!File.Exists(tempPath))
                {
                    file.CopyTo(tempPath, true);
                }
            }

            // If copying subdirectories, copy them and their contents to new location. 
            if (copySubDirs)
            {
                // Each subfolder recurses with the same flag and rebuilds the relative tree, e.g.
                // source\a\b.txt becomes dest\a\b.txt.
                foreach (DirectoryInfo subdir in dirs)
                {
                    string tempPath = Path.Combine(destDirName, subdir.Name);
                    DirectoryCopy(subdir.FullName, tempPath, copySubDirs);
                }
            }
        }

        /// <summary>
        /// With regiter true, an upgrade task is built and registered in the scheduler's root
        /// folder; with false, the task of that name is deleted. Each failure is only logged.
        /// </summary>
        public static void RegisterTaskForUpgrade(bool regiter, Session session)
        {
            try
            {
                using (TaskService ts = new TaskService())
                {
                    session.Log("RegisterTaskForUpgrade 1");
                    TaskDefinition td = ts.NewTask();
                    td.RegistrationInfo.Description = "TinyTakeUpgrade";
                    if (regiter)
                    {
                        // Demand start is off, a missed run starts when the machine becomes
                        // available, and runs need a network connection.
                        td.Settings.AllowDemandStart = false;
                        td.Settings.StartWhenAvailable = true;
                        td.Settings.RunOnlyIfNetworkAvailable = true;
                        // Add a trigger that will fire every 8 hours
                        TimeTrigger trigger = new TimeTrigger();
                        trigger.Repetition.Interval = TimeSpan.FromHours(8);
                        td.Triggers.Add(trigger);
                        // This reads the same registry Icon value as IsOlderVersion. When the key
                        // is missing, handlerKey2 is null, the resulting exception is logged by
                        // the catch, and no task is registered.
                        var handlerKey2 = Registry.ClassesRoot.OpenSubKey(@"*\shell\Open to TinyTake by FenroDor");
                        string path = handlerKey2.GetValue("Icon").ToString();
                        // The task runs "TinyTake by FenroDor.exe", the name that the version check
                        // uses, with the argument UPGRADE.
                        path = path.Replace("ProductIcon.ico", "TinyTake by FenroDor.exe");
                        path = path.Replace("48.ico", "TinyTake by FenroDor.exe");
                        // Set Task Action
                        td.Actions.Add(new ExecAction(path, "UPGRADE", null));
                        // Register the task in the root folder
                        ts.RootFolder.RegisterTaskDefinition(@"TinyTakeUpgrade", td);

                    }
                    else
                    {
                        // Runs on uninstall; any failure from the delete is logged by the catch
                        // below.
                        ts.RootFolder.DeleteTask("TinyTakeUpgrade", true);
                        session.Log("UnRegisterTaskForUpgrade path--");
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failure ends as a log line, so neither install nor uninstall fails because
                // of task errors.
                session.Log(" ex RegisterTaskForUpgrade path--" + ex.Message);
            }
        }
    }
}
