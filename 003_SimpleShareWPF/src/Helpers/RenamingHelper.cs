/*
 * Carries a saved capture over to a new name in the image, video or GIF area of the app's storage:
 * its project folder is handed to SaveProject and its loose media file is copied or moved.
 * RenameProjectDirectory checks the names, then picks a handler from the given file type or, for
 * FileType.None, from the new name's extension. Each handler builds the old and new project folder
 * paths from the names without extension and treats the folder as a project only if it holds a
 * .tinytake file. Only the FileType.None path passes deleteOldProject, which queues the old
 * folders and files with ProjectFilesCleaner instead of deleting them now.
 */
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using System;
using System.Linq;

namespace SimpleShareWPF.Helpers
{
    public class RenamingHelper
    {
        public enum FileType { Image,Video,Slideshow,None}

        /// <summary>
        /// newFileName must carry an extension and differ from oldFileName in its name part;
        /// otherwise no handler runs.
        /// </summary>
        public bool RenameProjectDirectory(string fileID, string oldFileName, string newFileName, FileType projectFileType)
        {
            bool isRenamed = false;
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(newFileName);
                string extension = fi.Extension;
                // Example: old "shot.png" and new "Shot.jpg" share the name "shot" ignoring case,
                // so nothing is renamed even though the extensions differ.
                if (!string.IsNullOrEmpty(newFileName) && !string.IsNullOrEmpty(extension) && IfOldAndNewNameAreDifferent(newFileName, oldFileName))
                {
                    switch(projectFileType)
                    {
                        case FileType.Image:
                            RenameImageFile(fileID, oldFileName, newFileName);
                        break;
                        case FileType.Video:
                          RenameVideoFile(fileID,oldFileName,newFileName);
                        break;
                        case FileType.Slideshow:
                         RenameGifFile(fileID, oldFileName, newFileName);
                        break;
                        case FileType.None:
                            // The new extension decides the handler: ".mp4" goes to video, a
                            // listed image extension to image, and anything else straight to the
                            // GIF handler below.
                            Constant.Constant.MediaMode mediaMode = GetMediaModeFromExtension(extension);
                            bool success = false;
                            if(mediaMode == Constant.Constant.MediaMode.Only_Images)
                            {
                                success = RenameImageFile(fileID, oldFileName, newFileName, true);
                            }
                            else if(mediaMode == Constant.Constant.MediaMode.Only_Videos)
                            {
                                success = RenameVideoFile(fileID, oldFileName, newFileName, true);
                            }
                            // The GIF handler is also tried when the image or video handler
                            // reports nothing renamed, so a ".png" name with no image project or
                            // file can still match a GIF project of that name.
                            if(!success)
                            {
                                success = RenameGifFile(fileID, oldFileName, newFileName, true);
                            }
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                Utilityhelper.WriteToLogFile("RenameProjectDirectory :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return isRenamed;
        }

        /// <summary>
        /// True only when both names are non-empty and their names without extension differ
        /// ignoring case; "a.png" and "b.png" give true, "Report.gif" and "report.mp4" give false.
        /// </summary>
        private bool IfOldAndNewNameAreDifferent(string newName, string oldName)
        {
            if (!string.IsNullOrEmpty(newName) && !string.IsNullOrEmpty(oldName) && !System.IO.Path.GetFileNameWithoutExtension(newName).Equals(System.IO.Path.GetFileNameWithoutExtension(oldName), StringComparison.InvariantCultureIgnoreCase))
            {
                return true;
            }
            return false;
        }


        private bool RenameGifFile(string fileID, string oldFileName, string newFileName, bool deleteOldProject = false)
        {
            bool isRenamed = false;
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                // The folder is the GIF directory, then the projects part, then the old name
                // without extension, so "clip.gif" points at a folder named "clip".
                string gifProjectDirOld = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(oldFileName);
                if (System.IO.Directory.Exists(gifProjectDirOld))
                {

                    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(gifProjectDirOld);
                    var projectFiles = info.GetFiles("*.tinytake");
                    string gifProjectDirNew = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(newFileName);
                    if (projectFiles.Length > 0 && System.IO.File.Exists(projectFiles[0].FullName))
                    {
                        SaveProject sp = new SaveProject(true);
                        sp.SaveGifFiles(gifProjectDirOld, oldFileName, gifProjectDirNew, newFileName);
                        // With deleteOldProject the old folder is only queued, and it stays on
                        // disk until ProjectFilesCleaner.Run deletes it.
                        if (deleteOldProject) ProjectFilesCleaner.ToBeDeleted(gifProjectDirOld);
                        isRenamed = true;
                    }
                }
            }
            catch (Exception ex)
            {
                
                Utilityhelper.WriteToLogFile("Rename GIF project/file:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return isRenamed;
        }

        private bool RenameImageFile(string fileID, string oldFileName, string newFileName, bool deleteOldProject = false)
        {
            bool isRenamed = false;
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();

                //for older projects with single file without metada
                string imageFileOldPath = Constant.Constant.Path_TinTakeImageDirectory + "\\" + oldFileName;
                string imageFileNewPath = Constant.Constant.Path_TinTakeImageDirectory + "\\" + newFileName;

                // Two layouts are handled: a project folder under the image projects path, and a
                // single image file directly in the image directory; either one succeeding sets
                // the result.
                string imageProjectDirOld = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(oldFileName);
                if (System.IO.Directory.Exists(imageProjectDirOld))
                {

                    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(imageProjectDirOld);
                    var projectFiles = info.GetFiles("*.tinytake");
                    string imageProjectDirNew = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(newFileName);
                    if (projectFiles.Length > 0 && System.IO.File.Exists(projectFiles[0].FullName))
                    {
                        SaveProject sp = new SaveProject(true);
                        sp.SaveImageFiles(imageProjectDirOld, oldFileName, imageProjectDirNew, newFileName);
                        if (deleteOldProject) ProjectFilesCleaner.ToBeDeleted(imageProjectDirOld);
                        isRenamed = true;
                    }
                }
                // The loose image is copied, not moved, so the old file stays in place unless it
                // is queued for deletion on the next line.
                if(System.IO.File.Exists(imageFileOldPath))
                {
                    // File.Copy throws if the new path already exists, so the earlier isRenamed
                    // from the project step is lost, false is returned and the old file is kept.
                    System.IO.File.Copy(imageFileOldPath, imageFileNewPath);
                    if (deleteOldProject) ProjectFilesCleaner.ToBeDeleted(imageFileOldPath);
                    isRenamed = true;
                }
            }
            catch (Exception ex)
            {
                
                Utilityhelper.WriteToLogFile("Rename image project/file:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return isRenamed;
        }

        /// <summary>
        /// Like RenameImageFile, except that the project folder is handled only when AppConfig
        /// reports VideoAnnotation on, and the loose file is moved rather than copied.
        /// </summary>
        private bool RenameVideoFile(string fileID, string oldFileName,string newFileName , bool deleteOldProject = false)
        {
            bool isRenamed = false;
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                string videoFileOldPath = Constant.Constant.Path_TinTakeVideoDirectory + "\\" + oldFileName;
                string videoFileNewPath = Constant.Constant.Path_TinTakeVideoDirectory + "\\" + newFileName;

                string videoProjectDirOld = Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(oldFileName);
                if (System.IO.Directory.Exists(videoProjectDirOld))
                {
                    // With VideoAnnotation off or no config instance, the project folder is left
                    // alone and only the loose video file is renamed.
                    if (appConfig != null && appConfig.VideoAnnotation)
                    {

                        System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(videoProjectDirOld);
                        var projectFiles = info.GetFiles("*.tinytake");
                        string videoProjectDirNew = Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS + "\\" + System.IO.Path.GetFileNameWithoutExtension(newFileName);
                        if (projectFiles.Length > 0 && System.IO.File.Exists(projectFiles[0].FullName))
                        {
                            SaveProject sp = new SaveProject(true);
                            sp.SaveVideoFiles(videoProjectDirOld, oldFileName, videoProjectDirNew, newFileName);
                            if (deleteOldProject) ProjectFilesCleaner.ToBeDeleted(videoProjectDirOld);
                            isRenamed = true;
                        }

                    }
                }
                if (System.IO.File.Exists(videoFileOldPath))
                {
                    // If File.Move throws, for example because the new name already exists, the
                    // catch logs it and the method returns whatever the project step above set.
                    System.IO.File.Move(videoFileOldPath, videoFileNewPath);
                    // After the move the old path no longer exists, so Run later passes over this
                    // entry.
                    if (deleteOldProject) ProjectFilesCleaner.ToBeDeleted(videoFileOldPath);
                    isRenamed = true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Rename Video project/file:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return isRenamed;
        }

        /// <summary>
        /// Only ".mp4" counts as video. The match ignores case, so ".PNG" counts as image when
        /// ValidImageExtensions lists ".png". Anything else returns All_Media, which the caller
        /// sends to the GIF handler.
        /// </summary>
        private Constant.Constant.MediaMode GetMediaModeFromExtension(string extension)
        {
            if (extension.Equals(".mp4", StringComparison.InvariantCultureIgnoreCase))
            {
                return Constant.Constant.MediaMode.Only_Videos;
            }
            else if (Constant.Constant.ValidImageExtensions.Contains(extension, StringComparer.InvariantCultureIgnoreCase))
            {
                return Constant.Constant.MediaMode.Only_Images;
            }
            return Constant.Constant.MediaMode.All_Media;
        }
    }
}
