/*
 * Keeps a plain-text list of project folders and files to delete later, one path per line, in a
 * file at a fixed path taken from the constants. ToBeDeleted appends paths to it,
 * IsFileMarkedForDelete checks a path against it, and Run deletes everything listed and then the
 * list itself. Each method logs its errors instead of throwing.
 */
using SimpleShareWPF.Constant;
using System;
using System.IO;

namespace SimpleShareWPF.Helpers
{
    public static class ProjectFilesCleaner
    {
        /// <summary>
        /// Each call adds one line, and a path already on the list is written again; Run skips a
        /// path once it no longer exists.
        /// </summary>
        public static void ToBeDeleted(string path)
        {
             try
             {
                string RenamedProjectedToBeDeleted = Constant.Constant.Path_RenamedProjectedToBeDeleted;
                if (!File.Exists(RenamedProjectedToBeDeleted))
                {
                    File.WriteAllText(RenamedProjectedToBeDeleted, path + "\n");
                }
                else
                {
                    File.AppendAllText(RenamedProjectedToBeDeleted, path + "\n");
                }
             }
            catch (Exception ex)
            {
              
                Utilityhelper.WriteToLogFile("Marking project/file for deletion post renaming: " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public static void Run()
        {
            try
            {
                string RenamedProjectedToBeDeleted = Constant.Constant.Path_RenamedProjectedToBeDeleted;
                if (!File.Exists(RenamedProjectedToBeDeleted))
                {
                    return;
                }
                // Each line is tried as a directory first, then as a file; a line that matches
                // neither, such as a path already removed, is passed over.
                string[] lines = File.ReadAllLines(RenamedProjectedToBeDeleted);
                foreach(string line in lines)
                {
                    if (Directory.Exists(line))
                    {
                        Utilityhelper.DeleteDirectory(line);
                    }
                    else if(File.Exists(line))
                    {
                        Utilityhelper.DeleteFile(line);
                    }
                }
                // The list is deleted only after the loop, so if anything throws first the file
                // stays and the next Run reads the whole list again.
                File.Delete(RenamedProjectedToBeDeleted);
            }
            catch (Exception ex)
            {
                
                Utilityhelper.WriteToLogFile("Error deleting renamed backlog projects and files:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


        /// <summary>
        /// Compares full paths ignoring case, so relative paths are resolved against the current
        /// directory and differences in letter case do not matter. Null or empty input, or a
        /// missing list file, gives false.
        /// </summary>
        public static bool IsFileMarkedForDelete(string projectPath)
        {
            bool isMarkedForDelete = false;
            try
            {
                if (string.IsNullOrEmpty(projectPath)) return isMarkedForDelete;
                string RenamedProjectedToBeDeleted = Constant.Constant.Path_RenamedProjectedToBeDeleted;
                if (!File.Exists(RenamedProjectedToBeDeleted))
                {
                    return isMarkedForDelete;
                }
                string[] lines = File.ReadAllLines(RenamedProjectedToBeDeleted);
                foreach (string line in lines)
                {
                    var fileInfo1 = new FileInfo(projectPath);
                    var fileInfo2 = new FileInfo(line);
                    if (fileInfo1 != null && fileInfo2!=null && !string.IsNullOrEmpty(fileInfo1.FullName) && fileInfo1.FullName.Equals(fileInfo2.FullName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

                Utilityhelper.WriteToLogFile("IsFileMarkedForDelete:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return isMarkedForDelete;
        }
    }
}
