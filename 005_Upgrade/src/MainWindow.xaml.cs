/*
 * Runs a background upgrade of a desktop client that lives under the LocalAppData install folder,
 * taking a package dropped in the roaming AppData upgrade folder. Main admits one instance through
 * a named mutex, and the MainWindow constructor does all the work synchronously: stop the client's
 * processes, then pick the newest package. An installer package is run and awaited. A zip is
 * extracted, the install folder is backed up, and the extracted files are copied over it, with a
 * rollback to the backup after repeated copy failures. The static error flag and the counters
 * errorCount and killerror are shared between these steps and drive their retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Windows;

namespace Upgrade
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Keeps the mutex created by IsSingleInstance referenced for the life of the process, so
        /// that later launches find the name and stand down.
        /// </summary>
        private static Mutex _m;

        [STAThread]
        public static void Main(string[] args)
        {
            // No message loop is started here; the window object is only constructed, and its
            // constructor carries out the whole upgrade before Main returns.
            StartApplication(args);
        }

        private static void StartApplication(string[] args)
        {
            try
            {
                // When another instance already owns the mutex name, this run does nothing and the
                // process ends.
                if (IsSingleInstance())
                {
                    new MainWindow(args);
                }
            }
            catch (Exception)
            { }
        }

        private static bool IsSingleInstance()
        {
            try
            {
                // OpenExisting throws when no mutex of this name exists, so reaching the return
                // false below means another upgrader is running.
                Mutex.OpenExisting("tinytakeupgrade");
            }
            catch
            {
                // Passing true makes this process the initial owner of the new named mutex.
                _m = new Mutex(true, "tinytakeupgrade");
                return true;
            }

            return false;
        }

        /// <summary>
        /// The tick count is taken once, when the field is initialised, so every Log call in one
        /// run appends to the same uniquely named file.
        /// </summary>
        private string logfileName = "Silent_TinyTake_Installer"+DateTime.Now.Ticks.ToString()+".txt";
        public string ApplicationName = "TinyTake by FenroDor";
        public string ApplicationName_Tiny = "TinyTake";
        public string ApplicationName_Simple = "SimpleShareProxy";
        public string ApplicationName_ffmpeg = "ffmpeg";
        public string ApplicationName_cursor = "TinyTakeCursorThumnail";
        public string APPDATAFOLDER = "TinyTake by FenroDor";
        /// <summary>
        /// Shared failure flag: any step that swallows an exception sets it, and ReplaceFile reads
        /// it to choose between a retry and a rollback.
        /// </summary>
        static bool error = false;
        /// <summary>
        /// Decides only which branch CheckZipFile logs and which silent argument it hands to
        /// RunFile for installer packages.
        /// </summary>
        static bool Silent = true;

        public MainWindow(string[] args)
        {
            try
            {
                InitializeComponent();
                // Logging comes first so that the log file exists before the client processes are
                // stopped and the package is handled.
                Log("tinytake");
                KillApplication();
                // Any exception that escapes from here falls into the catch below, which
                // relaunches the client.
                CheckZipFile();
            }
            catch
            {
                StartClientApplication();
                string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\upgrade";

                if (Directory.Exists(tempPath))
                {
                    Directory.Delete(tempPath, true);
                }
            }
        }

        private void CheckZipFile()
        {
            try
            {

                Log("CheckZipFile");
                string dir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\upgrade";
                if (Directory.Exists(dir))
                {
                    string[] fileEntries = Directory.GetFiles(dir);

                    // With an empty upgrade folder, indexing the first entry throws, and the catch
                    // below restarts the client.
                    FileInfo fileInfo = new FileInfo(fileEntries[0]);

                    if (fileEntries.Count() > 1)
                    {
                        // With more than one file present, the candidate becomes the most recently
                        // written file in the folder rather than the first entry listed.
                        fileInfo = GetLatestFile(fileEntries, dir);
                    }

                    Log("CheckZipFile File Extention= " + fileInfo.Extension.ToLower());
                    // The check is a substring match on the lowered extension, so ".EXE" passes
                    // and so does any extension that contains ".msi", such as ".msix".
                    if (fileInfo.Extension.ToLower().Contains(".exe") || fileInfo.Extension.ToLower().Contains(".msi"))
                    {
                        Log("CheckZipFile File Extention= " + fileInfo.Extension.ToLower());
                        if (Silent)
                        {
                            Log("CheckZipFile Setup silent run");
                            // exeBuild true makes RunFile copy the installer elsewhere, wait for
                            // it to exit, and then delete the package.
                            RunFile(fileInfo.FullName, true, true);
                        }
                        else
                        {
                            Log("CheckZipFile Setup notsilent run");
                            RunFile(fileInfo.FullName, false, true);
                        }
                    }
                    else if (fileInfo.Extension.ToLower().Contains(".zip"))
                    {
                        // Files whose extension matches none of the three types are left in place
                        // and the constructor simply returns.
                        UnzipFile(fileInfo.FullName);
                    }
                }
            }
            catch (Exception ex)
            {
                StartClientApplication();
                error = true;
            }
        }


        private FileInfo GetLatestFile(string[] files, string dir)
        {
            FileInfo fileInfo = new FileInfo(files[0]);
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(dir);

                // The newest file is read from the directory listing itself, so the files array is
                // consulted only for the fallback value kept if the lookup throws.
                fileInfo = dirInfo.GetFiles()
             .OrderByDescending(f => f.LastWriteTime)
             .First();

                if (File.Exists(fileInfo.FullName))
                {
                    return fileInfo;
                }
            }
            catch (Exception ex)
            { }
            return fileInfo;
        }

        /// <summary>
        /// Method is responsible for unzip of the file
        /// </summary>
        private void UnzipFile(string path)
        {
            try
            {
                Log("UnzipFile path = " + path);
                string zipPath = path;
                // Extraction goes to a fresh upgrade\extract folder; the old one is removed first
                // because ExtractToDirectory throws when a target file already exists.
                string extractPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\upgrade\\extract";
                string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\upgrade\\temp";

                if (Directory.Exists(extractPath))
                {
                    try
                    {
                        Directory.Delete(extractPath, true);
                    }
                    catch (Exception ex)
                    {
                        Log("UnzipFile error = " + ex.Message);
                        error = true;
                    }
                }

                Log("UnzipFile ExtractToDirectory");
                ZipFile.ExtractToDirectory(zipPath, extractPath);

                Log("UnzipFile TinyTake by FenroDor");
                // Both counters are reset before the new round of process stopping, backup and
                // copy retries, because they are static and are otherwise shared across steps.
                killerror = 0;
                errorCount = 0;
                KillApplication();

                // The install folder is replaced only once a backup exists; otherwise the client
                // is relaunched unchanged.
                if (CreateBackUpForPreviousFiles(tempPath, extractPath))
                {
                    errorCount = 0;
                    // The flag is cleared so that ReplaceFile reacts only to errors raised by its
                    // own copying, not to earlier ones.
                    error = false;
                    ReplaceFile(extractPath, tempPath);
                }
                else
                {
                    StartClientApplication();
                }
            }
            catch (Exception ex)
            {
                StartClientApplication();
                error = true;
            }
        }

        private bool CreateBackUpForPreviousFiles(string tempPath, string extractPath)
        {
            Log("CreateBackUpForPreviousFiles ");
            bool success = false;
            try
            {
                // Trace: errorCount starts at 0 and each failed attempt raises it and stops the
                // client again; the fourth failure meets errorCount >= 3, so there are at most
                // four attempts.
                while (true)
                {
                    success = CreateBackUp(tempPath, extractPath);
                    if (success || errorCount >= 3)
                    {
                        break;
                    }
                    else
                    {
                        Log("CreateBackUp Errro count = " + errorCount.ToString());
                        errorCount++;
                        KillApplication();
                    }
                }
                Log("CreateBackUp Errro count = " + errorCount.ToString());
            }
            catch (Exception ex)
            {
                error = true;
            }
            return success;
        }

        /// <summary>
        /// Counts retries both for the backup loop and for ReplaceFile, which reuses it after
        /// UnzipFile sets it back to zero.
        /// </summary>
        static int errorCount = 0;
        /// <summary>
        /// Caps recursive retries of KillApplication and is reset only in UnzipFile.
        /// </summary>
        static int killerror = 0;
        /// <summary>
        /// Method is responsible for backup of all the files and folder 
        /// </summary>
        private bool CreateBackUp(string tempPath, string extractPath)
        {
            try
            {
                Log("CreateBackUp");
                if (Directory.Exists(tempPath))
                {
                    // The backup folder is emptied first so that it holds exactly the current
                    // install and no files left from an earlier run.
                    Directory.Delete(tempPath, true);
                }

                Directory.CreateDirectory(tempPath);
                string sourceDirName = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "FenroDor", "TinyTake");
                DirectoryInfo d = new DirectoryInfo(sourceDirName);

                foreach (var directoryInfo in d.GetDirectories())
                {
                    string path = Path.Combine(sourceDirName, directoryInfo.Name);
                    if (Directory.Exists(path))
                    {
                        Log("CreateBackUp DirectoryCopy path = " + path + "tempPath = " + tempPath);
                        // DirectoryCopy swallows per-file failures and only sets error, so this
                        // method still returns true in that case; only an exception from listing
                        // or clearing folders makes it return false.
                        DirectoryCopy(path, Path.Combine(tempPath, directoryInfo.Name), true);
                    }
                }

                foreach (var fileInfo in d.GetFiles())
                {
                    string path = Path.Combine(sourceDirName, fileInfo.Name);
                    // Files named exactly "tinytakeupgrade", with no extension, are left out of
                    // the backup.
                    if (File.Exists(path) && fileInfo.Name != "tinytakeupgrade")
                    {
                        File.Copy(path, Path.Combine(tempPath, fileInfo.Name), true);
                        Log("CreateBackUp FileCopy = " + path);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                error = true;
            }
            return false;
        }

        /// <summary>
        /// Method is responsible for replacement of existing files and folder with the extracted ones
        /// </summary>
        private void ReplaceFile(string extractPath, string tempPath)
        {
            try
            {
                Log("ReplaceFile extractPath =" + extractPath + " tempPath = " + tempPath);
                string destDirName = Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "FenroDor", "TinyTake");
                Log("ReplaceFile Mainpath =" + destDirName);
                if (Directory.Exists(destDirName))
                {
                    // Copying overwrites files in place, so files in the install folder that are
                    // absent from the package survive the upgrade.
                    DirectoryCopy(extractPath, destDirName, true);

                    if (error)// if error in replacement rollback to previous version copy
                    {
                        // Trace: errorCount is 0 after the backup; each failed pass raises it,
                        // stops the client and copies again, and a second failure in the same pass
                        // recurses, so after three raises the next failed copy takes the rollback
                        // branch.
                        if (errorCount < 3)
                        {
                            Log("ReplaceFile error Count=" + errorCount.ToString());
                            error = false;
                            errorCount++;
                            KillApplication();

                            DirectoryCopy(extractPath, destDirName, true);

                            if (error)
                            {
                                Log("Again ReplaceFile error Count=" + errorCount.ToString());
                                ReplaceFile(extractPath, tempPath);
                                return;
                            }
                        }
                        else
                        {
                            error = false;
                            KillApplication();
                            Log("Again DirectoryCopy error Count=" + errorCount.ToString());
                            // Rollback copies the backup taken by CreateBackUp over the install
                            // folder, again without removing files added by the failed copy.
                            DirectoryCopy(tempPath, destDirName, true);
                        }
                    }
                    string tempfolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\upgrade";
                    try
                    {
                        Log("Delete upgrade Folder");
                        // The whole upgrade folder, holding the package, the extract and the
                        // backup, is removed whether the copy succeeded or was rolled back.
                        Directory.Delete(tempfolder, true);
                    }
                    catch
                    { }
                    // When the install folder does not exist, no copy is attempted and execution
                    // skips straight past this relaunch.
                    StartClientApplication();
                }
            }
            catch (Exception ex)
            {
                StartClientApplication();
                error = true;
            }
        }

        /// <summary>
        /// Method is responsible to start client
        /// </summary>
        private void StartClientApplication()
        {
            try
            {
                Log("Start TinyTake by FenroDor");
                // Goes through RunFile with exeBuild false, so the client is started through the
                // shell and not waited for.
                StartProcess(Path.Combine(Environment.GetEnvironmentVariable("LocalAppData"), "FenroDor", "TinyTake", "TinyTake by FenroDor.exe"));
                Log("Exit Upgradeexe");
                // Exit(0) ends the upgrader at once, so nothing placed after a call to this method
                // in its callers runs once this line is reached.
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Log("StartClientApplication error = " + ex.Message);
            }
        }

        /// <summary>
        /// Method is responsible for start application by filepath
        /// </summary>
        /// <param name="file"></param>
        private void StartProcess(string file)
        {
            RunFile(file, false, false);
        }

        private void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            try
            {
                DirectoryInfo dir = new DirectoryInfo(sourceDirName);
                DirectoryInfo[] dirs = dir.GetDirectories();

                if (!Directory.Exists(destDirName))
                {
                    Directory.CreateDirectory(destDirName);
                }

                foreach (FileInfo file in dir.GetFiles())
                {
                    try
                    {
                        string temppath = Path.Combine(destDirName, file.Name);
                        file.CopyTo(temppath, true);
                        Log("sourceDirName file =" + file.Name);
                    }
                    catch (Exception ex)
                    {
                        Log("sourceDirName 1 file =" + file.Name);
                        Log("DirectoryCopy file = ex " + ex.Message);
                        error = true;
                    }
                }

                if (copySubDirs)
                {
                    foreach (DirectoryInfo subdir in dirs)
                    {
                        string temppath = Path.Combine(destDirName, subdir.Name);
                        Log("sourceDirName DirectoryCopy =" + subdir.FullName);
                        // Recursion passes copySubDirs down unchanged, so a true value copies the
                        // whole tree depth-first.
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                    }
                }

            }
            catch (Exception ex)
            {
                Log("DirectoryCopy error =" + ex.Message);
                error = true;
            }
        }

        private void RunFile(string file, bool silet, bool exeBuild)
        {
            try
            {
                // This extract folder sits directly under the AppData folder and is separate from
                // the upgrade\extract folder that UnzipFile uses.
                string tempPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + APPDATAFOLDER + "\\extract";
                if (Directory.Exists(tempPath))
                {
                    try
                    {
                        Directory.Delete(tempPath, true);
                    }
                    catch (Exception ex)
                    {
                        Log("RunFile error = " + ex.Message);
                        error = true;
                    }
                }
                string dirPath = Path.Combine(tempPath, "tempFile" + Path.GetExtension(file));
                if (exeBuild)
                {
                    Directory.CreateDirectory(tempPath);
                    File.Copy(file, dirPath, true);
                }
                else
                {
                    dirPath = file;
                }
                Process process = new Process();
                process.StartInfo.FileName = dirPath;
                // Shell execution lets .msi packages and other non-executable files open with
                // their registered handler.
                process.StartInfo.UseShellExecute = true;
                process.Start();

                if (exeBuild)
                {
                    // Only installer packages are waited for; once the installer exits, the
                    // package is deleted from the upgrade folder, while the copy in the extract
                    // folder stays.
                    process.WaitForExit();
                    File.Delete(file);
                }
            }
            catch (Exception ex)
            {
                error = true;
            }
        }

        private void Log(string log)
        {
            try
            {
                // If the LOGS folder does not exist, creating the writer throws and the message is
                // dropped silently.
                string fpath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\LOGS"), logfileName);
                if (!File.Exists(fpath))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = new StreamWriter(fpath))
                        sw.WriteLine(log);
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(fpath))
                        sw.WriteLine(log);
                }
            }
            catch
            { }

        }

        private void KillApplication()
        {
            Log("Kill Application ");
            try
            {
                // GetProcessesByName takes the process name without ".exe", and each block kills
                // only the first matching process.
                Process[] pname = Process.GetProcessesByName(ApplicationName);
                if (pname.Count() > 0)
                {
                    pname[0].Kill();
                    // The longer pause after stopping the main client gives it time to exit and
                    // release its files before the others are stopped.
                    System.Threading.Thread.Sleep(3000);
                    Log("Killed Application " + ApplicationName);
                }

                pname = Process.GetProcessesByName(ApplicationName_Tiny);
                if (pname.Count() > 0)
                {
                    pname[0].Kill();
                    System.Threading.Thread.Sleep(1000);
                    Log("Killed Application " + ApplicationName_Tiny);
                }

                pname = Process.GetProcessesByName(ApplicationName_Simple);
                if (pname.Count() > 0)
                {
                    pname[0].Kill();
                    System.Threading.Thread.Sleep(1000);
                    Log("Killed Application " + ApplicationName_Simple);
                }
                Log("Killed Application");
                pname = Process.GetProcessesByName(ApplicationName_ffmpeg);
                if (pname.Count() > 0)
                {
                    pname[0].Kill();
                    System.Threading.Thread.Sleep(1000);
                    Log("Killed Application " + ApplicationName_ffmpeg);
                }

                
                Log("Killed Application" + ApplicationName_ffmpeg);
                pname = Process.GetProcessesByName(ApplicationName_cursor);
                if (pname.Count() > 0)
                {
                    pname[0].Kill();
                    System.Threading.Thread.Sleep(1000);
                    Log("Killed Application " + ApplicationName_cursor);
                }

                Log("Killed Application"+ApplicationName_cursor);
            }
            catch (Exception ex)
            {
                Log("KillApplication = " + ex.Message);
                // Trace: killerror runs 0, 1, 2, so a failing stop is retried at most three times,
                // and each retry walks the whole list of process names again from the start.
                if (killerror < 3)
                {
                    Log("KillApplication killerrorCount= " + killerror.ToString());
                    killerror++;
                    KillApplication();
                }
            }
        }
    }
}
