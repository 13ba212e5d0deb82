/*
 * Saves capture projects to disk in three kinds: video, image and GIF. Each project is a folder
 * holding the media, its editing data and a three-line .tinytake descriptor written from the
 * shared filesToOpen array. Each constructor stores one editor object, and a save method
 * dereferences at most the object of its own kind, so calling it on an instance built for another
 * kind ends in a null reference that the method's catch block logs. The Auto flag chooses between
 * the fixed per-kind Projects folder and a dialog or the open project's folder; the Save*Files
 * methods that copy an old project to a new name do nothing unless Auto is true. Every public or
 * internal save method catches all exceptions and only logs them, so callers get no success or
 * failure signal.
 */
namespace SimpleShareWPF
{
    using SimpleShareWPF.Constant;
    using SimpleShareWPF.Gif.Model;
    using SimpleShareWPF.Gif.ViewModel;
    using SimpleShareWPF.Helpers;
    using SimpleShareWPF.Video_Annotation.Gif_Annotation;
    using SimpleShareWPF.WPFForm;
    using System;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows.Forms;

    /// <summary>
    /// Instances keep state between calls: filesToOpen is overwritten slot by slot, and
    /// openProjectFile is replaced by the video and non-Auto image entry points, then read later by
    /// SaveProjectFile and GetImageFile.
    /// </summary>
    public class SaveProject
    {
        #region Variable

        private VideoPlayerCanvas videoPlayerCanvas;
        private MS_Editor mS_Editor;
        /// <summary>
        /// The three descriptor lines. Slot 0 is the kind ("Video", "Image" or "GIF"). Slots 1 and
        /// 2 hold file paths for video and fixed markers ("data", then "ImageFile" or "Video") for
        /// image and GIF. A slot that one save does not rewrite keeps the value an earlier call
        /// left on this instance.
        /// </summary>
        private String[] filesToOpen = new String[3];
        private String FrameFolder = String.Empty;
        private String XMLFolder = String.Empty;
        private String controlerFile = String.Empty;
        /// <summary>
        /// Path of the descriptor of an already open project, or empty for a project never saved.
        /// While it is empty, SaveProjectFile moves the video into the project folder and
        /// GetImageFile copies the edited image; once it is set, both steps are skipped.
        /// </summary>
        private String openProjectFile = String.Empty;
        public MS_GifEditor mS_GifEditor = null;
        public GifViewModel mS_GifEditorWindow = null;

        #endregion Variable

        #region Public Variable

        /// <summary>
        /// True saves into the per-kind Projects folder with no dialog; false asks with a
        /// SaveFileDialog or reuses the open project's folder.
        /// </summary>
        public bool Auto = false;

        #endregion Public Variable

        #region Constructor

        /// <summary>
        /// The four editor constructors default Auto to false and leave the other editor fields
        /// null.
        /// </summary>
        public SaveProject(VideoPlayerCanvas videoPlayerCanvas, String openProjectFile, bool Auto = false)
        {
            this.videoPlayerCanvas = videoPlayerCanvas;
            this.openProjectFile = openProjectFile;
            this.Auto = Auto;
        }

        public SaveProject(MS_GifEditor mS_GifEditor, String openProjectFile, bool Auto = false)
        {
            this.mS_GifEditor = mS_GifEditor;
            this.openProjectFile = openProjectFile;
            this.Auto = Auto;
        }

        public SaveProject(GifViewModel gifWindow, String openProjectFile, bool Auto = false)
        {
            this.mS_GifEditorWindow = gifWindow;
            this.openProjectFile = openProjectFile;
            this.Auto = Auto;
        }

        public SaveProject(MS_Editor mS_Editor, String openProjectFile, bool Auto = false)
        {
            this.mS_Editor = mS_Editor;
            this.openProjectFile = openProjectFile;
            this.Auto = Auto;
        }

        /// <summary>
        /// Unlike the other constructors, this one defaults Auto to true and sets no editor. Only
        /// the rename methods SaveImageFiles, SaveGifFiles and SaveVideoFiles, which touch no
        /// editor, can finish on such an instance.
        /// </summary>
        public SaveProject(bool Auto = true)
        {
            this.Auto = Auto;
        }

        #endregion Constructor

        #region Save Last Project Files -- Saving After Creating New File

        /// <summary>
        /// Copies the image project folder oldProject to newProject and renames the media inside it
        /// to newFileName. It then writes a fresh descriptor named after newFileName and removes
        /// the copied old descriptor. Separately, the loose image in the image directory is copied
        /// to the new name, and the old one is passed to ProjectFilesCleaner.ToBeDeleted rather
        /// than deleted here.
        /// </summary>
        public void SaveImageFiles(string oldProject, string oldName, string newProject, string newFileName)
        {
            try
            {
                if (Auto)
                {
                    // This helper rethrows, so a failure to create the folders lands in this
                    // method's catch and nothing else is done.
                    this.CreateImageProjectDirectoryIfNotExists();

                    if (Directory.Exists(oldProject))
                    {
                        Utilityhelper.CloneDirectory(oldProject, newProject, true);
                        // Example: newProject "…\\Projects\\B" and newFileName "B.png" give
                        // "…\\Projects\\B\\B.tinytake".
                        var oFileName = Path.Combine(newProject, Path.GetFileNameWithoutExtension(newFileName)) + ".tinytake";
                        // Only the first file in enumeration order that has an extension other
                        // than .tinytake is renamed; the break stops the search there. File.Move
                        // throws if newFileName already exists in the folder, and the catch then
                        // skips the descriptor.
                        foreach (var item in Directory.GetFiles(newProject))
                        {
                            var lFile = new FileInfo(item);
                            if (!String.IsNullOrEmpty(lFile.Extension) && !lFile.Extension.Equals(".tinytake", StringComparison.InvariantCultureIgnoreCase))
                            {
                                File.Move(lFile.FullName, Path.Combine(newProject, newFileName));
                                break;
                            }
                        }
                        filesToOpen[0] = "Image";
                        filesToOpen[1] = "data";
                        filesToOpen[2] = "ImageFile";
                        File.WriteAllLines(oFileName, filesToOpen);

                        //-- Delete Old .tinytake File
                        if (File.Exists(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake")))
                        {
                            File.Delete(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake"));
                        }
                    }

                    // Handled independently of the project folder: this runs even when oldProject
                    // does not exist.
                    if (File.Exists(Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, oldName)))
                    {
                        FileInfo lImageFile = new FileInfo(Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, oldName));
                        File.Copy(lImageFile.FullName, Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, newFileName), true);
                        ProjectFilesCleaner.ToBeDeleted(Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, oldName));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveProjectFiles from old files:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Copies a GIF project folder to newProject and rewrites the image paths stored in every
        /// frame so they point into the new folder. It then writes a GIF descriptor named after
        /// newFileName. Both the old descriptor and the copied media carrying oldName are removed
        /// from the new folder.
        /// </summary>
        internal void SaveGifFiles(string oldProject, string oldName, string newProject, string newFileName)
        {
            try
            {
                if (Auto)
                {
                    // Rethrows on failure, ending the method through its catch.
                    this.CreateGifProjectDirectoryIfNotExists();

                    if (Directory.Exists(oldProject))
                    {
                        Utilityhelper.CloneDirectory(oldProject, newProject, true);
                        var oFileName = Path.Combine(newProject, Path.GetFileNameWithoutExtension(newFileName)) + ".tinytake";
                        foreach (var lNewProjectFiles in Directory.GetFiles(newProject))
                        {
                            var lFile = new FileInfo(lNewProjectFiles);
                            // Only a file whose extension equals newFileName's extension is taken,
                            // for example .gif for "B.gif". It is copied rather than moved, and
                            // the old-named original is deleted further down.
                            if (!String.IsNullOrEmpty(lFile.Extension) && !lFile.Extension.Equals(".tinytake", StringComparison.InvariantCultureIgnoreCase) && (lFile.Extension.Equals(Path.GetExtension(newFileName), StringComparison.InvariantCultureIgnoreCase)))
                            {
                                File.Copy(lFile.FullName, Path.Combine(newProject, newFileName), true);
                                break;
                            }
                        }

                        // Update the file paths stored in each frame to the new project folder
                        foreach (var lXmlFile in Directory.GetFiles(newProject))
                        {
                            var lFile = new FileInfo(lXmlFile);
                            if (!String.IsNullOrEmpty(lFile.Extension) && lFile.Extension.Equals(".xml", StringComparison.InvariantCultureIgnoreCase))
                            {
                                // Despite the .xml extension, each frame file holds
                                // BinaryFormatter output of one GifImageComponent. The read stream
                                // is closed before the same file is reopened with FileMode.Create,
                                // which truncates it; the object is therefore fully read first.
                                FileStream SerializationFileStream = File.Open(lFile.FullName, System.IO.FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
                                BinaryFormatter deserializer = new BinaryFormatter();
                                var gifComponent = (GifImageComponent)deserializer.Deserialize(SerializationFileStream);
                                SerializationFileStream.Close();

                                if (!String.IsNullOrEmpty(gifComponent.AnnotatedImagePath))
                                {
                                    // Annotated images sit one level deeper, in a folder named
                                    // after the frame's LocalImageName. For example,
                                    // "…\\Old\\AnnotatedImages\\f1.png\\a.png" with LocalImageName
                                    // "f1.png" becomes newProject\\AnnotatedImages\\f1.png\\a.png.
                                    // Empty paths are left empty.
                                    gifComponent.AnnotatedImagePath = Path.Combine(newProject, "AnnotatedImages", Path.GetFileName(gifComponent.LocalImageName), Path.GetFileName(gifComponent.AnnotatedImagePath));
                                }

                                if (!String.IsNullOrEmpty(gifComponent.BaseImagePath))
                                {
                                    gifComponent.BaseImagePath = Path.Combine(newProject, "Images", Path.GetFileName(gifComponent.BaseImagePath));
                                }

                                if (!String.IsNullOrEmpty(gifComponent.ScaledImagePath))
                                {
                                    gifComponent.ScaledImagePath = Path.Combine(newProject, "ScaledImages", Path.GetFileName(gifComponent.ScaledImagePath));
                                }

                                if (!String.IsNullOrEmpty(gifComponent.ThumbnailPath))
                                {
                                    gifComponent.ThumbnailPath = Path.Combine(newProject, "Thumbnails", Path.GetFileName(gifComponent.ThumbnailPath));
                                }

                                // FileMode.Create replaces the file contents with the updated
                                // component.
                                Stream stream = File.Open(lFile.FullName, FileMode.Create);
                                deserializer = new BinaryFormatter();
                                deserializer.Serialize(stream, gifComponent);
                                stream.Close();
                            }
                        }
                        // GIF descriptors hold fixed markers, not paths; the frame files are found
                        // by scanning the folder.
                        filesToOpen[0] = "GIF";
                        filesToOpen[1] = "data";
                        filesToOpen[2] = "Video";
                        File.WriteAllLines(oFileName, filesToOpen);
                        //-- Delete Old .tinytake File
                        if (File.Exists(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake")))
                        {
                            File.Delete(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake"));
                        }
                    }
                    // Removes the copy still carrying the old name. It is left in place when
                    // oldProject did not exist, because then no new-named copy was made.
                    if (File.Exists(Path.Combine(newProject, oldName)))
                    {
                        File.Delete(Path.Combine(newProject, oldName));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveGifFiles.SaveProjectFiles from old files:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Copies a video project folder to newProject and writes a descriptor whose second and
        /// third lines are real paths: the data file and the renamed video. It then repeats the
        /// image flow for the loose video in the video directory.
        /// </summary>
        public void SaveVideoFiles(string oldProject, string oldName, string newProject, string newFileName)
        {
            try
            {
                if (Auto)
                {
                    this.CreateVideoProjectDirectoryIfNotExists();

                    if (Directory.Exists(oldProject))
                    {
                        Utilityhelper.CloneDirectory(oldProject, newProject, true);
                        var oFileName = Path.Combine(newProject, Path.GetFileNameWithoutExtension(newFileName)) + ".tinytake";
                        // This loop has no break: every file with an extension other than
                        // .tinytake is moved to newFileName. A file with no extension is taken as
                        // the data archive.
                        foreach (var lNewProject in Directory.GetFiles(newProject))
                        {
                            var lFile = new FileInfo(lNewProject);
                            if (!String.IsNullOrEmpty(lFile.Extension) && !lFile.Extension.Equals(".tinytake", StringComparison.InvariantCultureIgnoreCase))
                            {
                                File.Move(lFile.FullName, Path.Combine(newProject, newFileName));
                            }
                            if (String.IsNullOrEmpty(lFile.Extension))
                            {
                                // If no extensionless file is found, slot 1 keeps whatever an
                                // earlier call on this instance left there.
                                filesToOpen[1] = lNewProject;
                            }
                        }

                        filesToOpen[0] = "Video";
                        // Points at the renamed video inside newProject, for example
                        // "…\\Projects\\B\\B.mp4".
                        filesToOpen[2] = Path.Combine(newProject, newFileName);
                        File.WriteAllLines(oFileName, filesToOpen);

                        //-- Delete Old .tinytake File
                        if (File.Exists(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake")))
                        {
                            File.Delete(Path.Combine(newProject, Path.GetFileNameWithoutExtension(oldName) + ".tinytake"));
                        }
                    }
                    if (File.Exists(Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, oldName)))
                    {
                        FileInfo lVideoFile = new FileInfo(Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, oldName));
                        File.Copy(lVideoFile.FullName, Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, newFileName), true);
                        ProjectFilesCleaner.ToBeDeleted(Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, oldName));
                    }
                }
            }

            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveProjectFiles from old files:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Unlike the image and GIF helpers, this one logs a failure and returns, so callers carry
        /// on even if the folders are missing.
        /// </summary>
        private void CreateVideoProjectDirectoryIfNotExists()
        {
            try
            {
                if (!Directory.Exists(Constant.Constant.Path_TinTakeVideoDirectory))
                {
                    Directory.CreateDirectory(Constant.Constant.Path_TinTakeVideoDirectory);
                }
                // The Projects path is built by plain concatenation, so any separator between the
                // two parts must come from the constants themselves.
                string id = Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS;

                if (!Directory.Exists(id))
                {
                    Directory.CreateDirectory(id);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateProjectDirectoryIfNotExists :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion Save Last Project Files

        #region Save Video Project Methods

        /// <summary>
        /// Saves the current video project. Without Auto, a never-saved project goes to a folder
        /// picked in a SaveFileDialog, and an open project is rewritten in its own folder. With
        /// Auto, the project goes under the video Projects folder in a subfolder named after the
        /// open or current file.
        /// </summary>
        public void SaveProjectFiles(string openProjectFile)
        {
            try
            {
                this.openProjectFile = openProjectFile;
                if (!Auto)
                {
                    // Only an exact empty string counts as new. A null path falls to the else
                    // branch, where new FileInfo(null) throws and the catch logs it.
                    if (openProjectFile == String.Empty)
                    {
                        // The chosen file name is used as a folder path; SaveProjectFile creates
                        // that folder.
                        SaveFileDialog lSaveDialog = new SaveFileDialog();
                        DialogResult result = lSaveDialog.ShowDialog();
                        if (result == System.Windows.Forms.DialogResult.OK)
                        {
                            SaveProjectFile(lSaveDialog.FileName);
                        }
                    }
                    else
                    {
                        FileInfo oFile = new FileInfo(openProjectFile);
                        SaveProjectFile(oFile.Directory.FullName);
                    }
                }
                else
                {
                    CreateVideoProjectDirectoryIfNotExists();

                    FileInfo oFile;

                    if (openProjectFile == String.Empty)
                    {
                        oFile = new FileInfo(Constant.Constant.Path_CurrentFile);
                    }
                    else
                    {
                        oFile = new FileInfo(openProjectFile);
                    }

                    // The project folder is named after the media file without its extension; for
                    // example, Rec1.mp4 gives a folder Rec1 under the Projects path.
                    string lDirectory = Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS;

                    //-- Path of .tinytake folder

                    string ltextDirectory = Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, lDirectory, Path.GetFileNameWithoutExtension(oFile.Name));
                    if (!Directory.Exists(ltextDirectory))
                    {
                        Directory.CreateDirectory(ltextDirectory);
                    }

                    SaveProjectFile(ltextDirectory);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveFiles" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Builds the video project inside folder fileName. The data archive from GetDataFile is
        /// copied in, the video is moved in on first save, and the three-line descriptor is
        /// written. If the canvas's video file is missing, the user is told through UnknownError
        /// and nothing is written.
        /// </summary>
        private void SaveProjectFile(string fileName)
        {
            if (File.Exists(this.videoPlayerCanvas.VideoFile))
            {
                string lFile = GetDataFile();

                // An empty result means the data table file was missing or the archive failed; the
                // whole save is then skipped silently.
                if (lFile != String.Empty)
                {
                    filesToOpen[0] = "Video";
                    filesToOpen[1] = lFile;
                    filesToOpen[2] = this.videoPlayerCanvas.VideoFile;
                    // The descriptor is named after the folder's last segment. For example,
                    // "C:\\P\\Rec1" gives "C:\\P\\Rec1\\Rec1.tinytake". The split only recognises
                    // backslashes.
                    string[] strData = fileName.Split('\\');
                    var fileNamet = fileName + "\\" + strData[strData.Length - 1] + ".tinytake";

                    if (!Directory.Exists(fileName))
                    {
                        Directory.CreateDirectory(fileName);
                    }

                    if (Directory.Exists(fileName))
                    {
                        FileInfo fi1 = new FileInfo(filesToOpen[1]);
                        File.Copy(filesToOpen[1], Path.Combine(fileName, fi1.Name), true);
                        fi1 = new FileInfo(filesToOpen[2]);
                        // Only a never-saved project moves its video. CURRENTFILE is updated so
                        // the rest of the application follows the new location, while slot 2 still
                        // holds the path before the move.
                        if (openProjectFile == String.Empty)
                        {
                            Constant.Constant.CURRENTFILE = Path.Combine(fileName, fi1.Name);
                            File.Move(filesToOpen[2], Constant.Constant.CURRENTFILE);
                        }
                        File.WriteAllLines(fileNamet, filesToOpen);
                        // Recording the descriptor on the frame control makes the next
                        // SaveProjectFiles call take the existing-project branch.
                        this.videoPlayerCanvas.MainFrameControl.openProjectFile = fileNamet;
                    }
                }
            }
            else
            {
                videoPlayerCanvas.UnknownError();
            }
        }

        /// <summary>
        /// Writes the current back-end list to the data table file, then zips that file together
        /// with the frames, xmls and frame-thumbnail paths into the data file. It returns the
        /// archive path from ZipFolderNFiles, or empty if the table file is missing or zipping
        /// throws. The first call sits outside the try block, so its exceptions reach
        /// SaveProjectFiles's catch.
        /// </summary>
        private String GetDataFile()
        {
            string toReturn = String.Empty;
            DataTable_ExportImport.SetDataSourceToFile(videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd, Constant.Constant.Path_ApplicationData_DataTableFile);
            String[] files = new String[4];
            try
            {
                if (File.Exists(Constant.Constant.Path_ApplicationData_DataTableFile))
                {
                    files[0] = Constant.Constant.Path_ApplicationData_DataTableFile;
                    files[1] = Constant.Constant.Path_ApplicationData_Frames;
                    files[2] = Constant.Constant.Path_ApplicationData_Xmls;
                    files[3] = Constant.Constant.Path_ApplicationData_FramesThumbnail;
                    toReturn = Utilityhelper.ZipFolderNFiles(files, Constant.Constant.Path_ApplicationData_DataFile);
                }
                else
                {
                    return toReturn;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetDataFile" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

            return toReturn;
        }

        #endregion Save Video Project Methods

        #region Save Image Project Methods

        /// <summary>
        /// Rethrows, so each caller's catch decides how a failure is logged.
        /// </summary>
        private void CreateImageProjectDirectoryIfNotExists()
        {
            try
            {
                if (!Directory.Exists(Constant.Constant.Path_TinTakeImageDirectory))
                {
                    Directory.CreateDirectory(Constant.Constant.Path_TinTakeImageDirectory);
                }
                string id = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS;
                if (!Directory.Exists(id))
                {
                    Directory.CreateDirectory(id);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void CreateGifProjectDirectoryIfNotExists()
        {
            try
            {
                if (!Directory.Exists(Constant.Constant.Path_TinTakeGifDirectory))
                {
                    Directory.CreateDirectory(Constant.Constant.Path_TinTakeGifDirectory);
                }
                string id = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS;
                if (!Directory.Exists(id))
                {
                    Directory.CreateDirectory(id);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the image editor's project. Without Auto, an editor that already has imageName
        /// saves straight into the image Projects folder. Otherwise a dialog is shown for a new
        /// project, or the open project's folder is used. With Auto, a missing imageName is
        /// generated and the project goes under the Projects folder.
        /// </summary>
        public void SaveImageProjectFiles(string openProjectFile)
        {
            try
            {
                if (!Auto)
                {
                    // Only the non-Auto path replaces openProjectFile; in Auto mode GetImageFile
                    // sees the value given to the constructor.
                    this.openProjectFile = openProjectFile;
                    // The return keeps the dialog branch from also running when a name is known.
                    if (!String.IsNullOrEmpty(this.mS_Editor.imageName))
                    {
                        CreateImageProjectDirectoryIfNotExists();

                        var lFileName = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS + "\\" + this.mS_Editor.imageName;
                        SaveImageProjectFile(lFileName);
                        return;
                    }
                    else
                    {
                        if (String.IsNullOrEmpty(openProjectFile))
                        {
                            SaveFileDialog lSaveDialog = new SaveFileDialog();
                            DialogResult result = lSaveDialog.ShowDialog();
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                SaveImageProjectFile(lSaveDialog.FileName);
                            }
                        }
                        else
                        {
                            FileInfo oFile = new FileInfo(openProjectFile);
                            SaveImageProjectFile(oFile.Directory.FullName);
                        }
                    }
                }
                else
                {
                    this.CreateImageProjectDirectoryIfNotExists();
                    string lDirectory = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS;

                    if (String.IsNullOrEmpty(mS_Editor.imageName))
                    {
                        // The name uses a 12-hour hh field with no AM/PM marker, so two saves
                        // twelve hours apart produce the same text. The tick suffix added in
                        // SaveImageProjectFile still keeps the folders distinct.
                        mS_Editor.imageName = "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture);
                    }
                    //-- Path of .tinytake folder

                    string ltextDirectory = Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, lDirectory, Path.GetFileNameWithoutExtension(mS_Editor.imageName));

                    if (!Directory.Exists(ltextDirectory))
                    {
                        Directory.CreateDirectory(ltextDirectory);
                    }

                    // The folder was just created, so SaveImageProjectFile always takes its
                    // existing-folder branch here and appends a tick suffix.
                    SaveImageProjectFile(ltextDirectory);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveImageProjectFiles ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Writes an image project folder containing the canvas data ("data"), the PNG export and
        /// the descriptor, then stores the descriptor path on the editor. The descriptor is written
        /// only when both the data and image steps report success.
        /// </summary>
        private void SaveImageProjectFile(string fileName)
        {
            try
            {
                if (Directory.Exists(fileName))
                {
                    // An existing folder is never reused; a new sibling is made instead. For
                    // example, "…\\Projects\\Shot" becomes "…\\Projects\\Shot_" followed by the
                    // current UTC tick count.
                    fileName = fileName + "_" + DateTime.UtcNow.Ticks.ToString();
                    // The editor adopts the suffixed folder name, so later saves and exports use
                    // it.
                    this.mS_Editor.imageName = Path.GetFileName(fileName);
                    Directory.CreateDirectory(fileName);
                    var lStatusXML = GetXmlFile(fileName);
                    // Passing the folder path as the file name exports the PNG under the folder's
                    // own leaf name, such as Shot_<ticks>.png.
                    var lStatusImage = GetImageFile(fileName, fileName);
                    if (lStatusXML && lStatusImage)
                    {
                        filesToOpen[0] = "Image";
                        filesToOpen[1] = "data";
                        filesToOpen[2] = "ImageFile";
                        string[] strData = fileName.Split('\\');
                        var fileNamet = fileName + "\\" + strData[strData.Length - 1] + ".tinytake";
                        if (Directory.Exists(fileName))
                        {
                            File.WriteAllLines(fileNamet, filesToOpen);
                            this.mS_Editor.openProjectFile = fileNamet;
                        }
                    }
                }
                else
                {
                    if (!Directory.Exists(fileName))
                    {
                        Directory.CreateDirectory(fileName);
                        var lStatusXML = GetXmlFile(fileName);
                        // Here the PNG takes imageName, which can differ from the folder name
                        // picked in a dialog.
                        var lStatusImage = GetImageFile(fileName);
                        if (lStatusXML && lStatusImage)
                        {
                            filesToOpen[0] = "Image";
                            filesToOpen[1] = "data";
                            filesToOpen[2] = "ImageFile";
                            string[] strData = fileName.Split('\\');
                            var fileNamet = fileName + "\\" + strData[strData.Length - 1] + ".tinytake";
                            if (Directory.Exists(fileName))
                            {
                                File.WriteAllLines(fileNamet, filesToOpen);
                                this.mS_Editor.openProjectFile = fileNamet;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveImageProjectFile " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion Save Image Project Methods

        #region Save GIF Project Method

        /// <summary>
        /// Saves the GIF view model's frames. If a project is already open, only the frame files in
        /// its folder are rewritten and the descriptor is left as it was. Otherwise a folder named
        /// fileName, or a generated timestamp name, is created under the GIF Projects folder. Each
        /// frame is serialised there, and the descriptor path is recorded on the view model.
        /// </summary>
        public void SaveGifProjectFiles(string existingFileLocation, string fileName)
        {
            try
            {
                this.CreateGifProjectDirectoryIfNotExists();
                string lDirectory = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS;
                if (!String.IsNullOrEmpty(this.mS_GifEditorWindow.openProjectFile))
                {
                    SaveChangesToCurrentProject(mS_GifEditorWindow.openProjectFile);
                }
                else
                {
                    if (String.IsNullOrEmpty(fileName))
                    {
                        // The generated name is also stored as the view model's ProjectName.
                        mS_GifEditorWindow.ProjectName = "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture);
                        fileName = mS_GifEditorWindow.ProjectName;
                    }

                    //-- Path of .tinytake folder
                    string ltextDirectory = Path.Combine(lDirectory, fileName);

                    if (!Directory.Exists(ltextDirectory))
                    {
                        Directory.CreateDirectory(ltextDirectory);
                    }

                    filesToOpen[0] = "GIF";
                    filesToOpen[1] = "data";
                    filesToOpen[2] = "Video";
                    string lFile;
                    foreach (var gifComponent in this.mS_GifEditorWindow.GifComponents)
                    {
                        // Frame files are named by Order; for example, Order 3 gives "3.xml". Two
                        // components with the same Order write to the same file, and the later one
                        // wins.
                        var oXMLFileName = Path.Combine(ltextDirectory, gifComponent.Order.ToString());

                        Stream stream = File.Open(oXMLFileName + ".xml", FileMode.Create);

                        BinaryFormatter serializer = new BinaryFormatter();
                        serializer.Serialize(stream, gifComponent);
                        stream.Close();
                    }
                    // Example: fileName "Clip" gives "…\\Projects\\Clip\\Clip.tinytake", which
                    // later calls read through openProjectFile.
                    lFile = Path.Combine(ltextDirectory, fileName + ".tinytake");
                    File.WriteAllLines(lFile, filesToOpen);
                    this.mS_GifEditorWindow.openProjectFile = lFile;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveGifProjectFiles " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Rewrites every frame of the view model into the open project's folder, provided the
        /// descriptor file still exists. Files are overwritten in place, and nothing is removed.
        /// </summary>
        private void SaveChangesToCurrentProject(string openProjectFile)
        {
            try
            {
                if (!String.IsNullOrEmpty(openProjectFile) && File.Exists(openProjectFile))
                {
                    DirectoryInfo oDirectoryInfo = new DirectoryInfo(openProjectFile);

                    #region Create folders Required

                    //--Create folder now
                    string lDirectory = Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS;

                    // When the descriptor path is absolute, Path.Combine returns its directory
                    // unchanged and ignores lDirectory, so frames land beside the descriptor.
                    string lcurrentFolder = Path.Combine(lDirectory, Path.GetDirectoryName(openProjectFile));
                    if (!Directory.Exists(lcurrentFolder))
                    {
                        Directory.CreateDirectory(lcurrentFolder);
                    }
                    #endregion Create folders Required

                    foreach (var gifComponent in mS_GifEditorWindow.GifComponents)
                    {
                        var oXMLFileName = Path.Combine(lcurrentFolder, gifComponent.Order.ToString());

                        Stream stream = File.Open(oXMLFileName + ".xml", FileMode.Create);

                        BinaryFormatter serializer = new BinaryFormatter();
                        serializer.Serialize(stream, gifComponent);
                        stream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveChangesToCurrentProject " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Saves one component's canvas into directoryPath, under a file named by the number
        /// outputFile. Returns true on success, or false after logging a failure.
        /// </summary>
        private bool GetXmlFileFromGifComponent(GifImageComponent gifComponent, string directoryPath, long outputFile)
        {
            try
            {
                gifComponent.Canvas.Save(Path.Combine(directoryPath, outputFile.ToString()));
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetXmlFileFromImage " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Copies the editor's last saved image into folderName as a PNG named after fileName's
        /// last segment, without its extension. This happens only for a project not yet opened.
        /// With an open project nothing is copied, yet true is still returned.
        /// </summary>
        private bool GetImageFile(string folderName, string fileName)
        {
            try
            {
                if (String.IsNullOrEmpty(openProjectFile))
                {
                    // Exporting first time new file
                    var lExportFileName = Path.Combine(folderName, Path.GetFileNameWithoutExtension(fileName) + Constant.Constant.PNG_Extention);
                    File.Copy(mS_Editor.lastSaveFullPath, lExportFileName, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetImageFile " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Same as the two-argument overload, except the PNG is named after the editor's imageName.
        /// </summary>
        private bool GetImageFile(string folderName)
        {
            try
            {
                if (String.IsNullOrEmpty(openProjectFile))
                {
                    // Exporting first time new file
                    var lExportFileName = Path.Combine(folderName, mS_Editor.imageName + Constant.Constant.PNG_Extention);
                    File.Copy(mS_Editor.lastSaveFullPath, lExportFileName, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetImageFile " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Saves the drawing canvas as the file "data" in folderName, the same name the image
        /// descriptor's second line carries. Returns false after logging any failure.
        /// </summary>
        private bool GetXmlFile(string folderName)
        {
            try
            {
                mS_Editor.drawingCanvas.Save(Path.Combine(folderName, "data"));
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetXmlFile " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }
        #endregion
    }
}
