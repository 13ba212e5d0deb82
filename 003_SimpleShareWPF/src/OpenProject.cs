using SimpleShareWPF.Constant;
using SimpleShareWPF.Gif.View;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.Video_Annotation.Gif_Annotation;
using SimpleShareWPF.WPFForm;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF
{
    /// <summary>
    /// Loads a saved project into whichever editor was passed to the constructor, and the work
    /// happens inside the constructor itself.
    /// </summary>
    public class OpenProject
    {
        MS_Editor mS_Editor;
        public MS_GifEditor mS_GifEditor;
        public GifWindow ms_gifWindow;

        FileInfo info;

        MS_VideoEditor mS_VideoEditor;
        private ImageConverter imageConverter = new ImageConverter();

        /// <summary>
        /// Constructors without a file show an open dialog at once, and cancelling it leaves
        /// nothing loaded.
        /// </summary>
        public OpenProject(MS_Editor mS_Editor)
        {
            this.mS_Editor = mS_Editor;
            OpenDialog();
        }
        public OpenProject(MS_GifEditor mS_GifEditor)
        {
            this.mS_GifEditor = mS_GifEditor;
            OpenDialog();
        }
        public OpenProject(MS_GifEditor mS_GifEditor, FileInfo info)
        {
            this.mS_GifEditor = mS_GifEditor;
            this.info = info;
            SetFile(info.FullName);
        }
        public OpenProject(GifWindow ms_gifWindow)
        {
            this.ms_gifWindow = ms_gifWindow;
            OpenDialog();
        }
        public OpenProject(GifWindow ms_gifWindow, FileInfo info)
        {
            this.ms_gifWindow = ms_gifWindow;
            this.info = info;
            SetFile(info.FullName);
        }
        /// <summary>
        /// Constructors that take a file load it straight away and pass tags and fileID on to the
        /// editor's load call.
        /// </summary>
        public OpenProject(MS_Editor mS_Editor, FileInfo info, string tags = null, string fileID = null)
        {
            this.mS_Editor = mS_Editor;
            this.info = info;
            SetFile(info.FullName, tags, fileID);
        }
        public OpenProject(MS_VideoEditor mS_VideoEditor, string projectFile, string tags = null, string fileID = null)
        {
            this.mS_VideoEditor = mS_VideoEditor;
            SetFile(projectFile, tags, fileID);
        }
        public OpenProject(GifWindow ms_gifWindow, FileInfo info, string tags = null, string fileID = null)
        {
            this.ms_gifWindow = ms_gifWindow;
            this.info = info;
            SetFile(info.FullName, tags, fileID);
        }




        #region Open From File Menu
        private void OpenDialog()
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Filter = "TinyTake Project File(*.TINYTAKE)|*.tinytake";
                dlg.RestoreDirectory = true;

                if (dlg.ShowDialog() == true)
                {
                    SetFile(dlg.FileName);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject OpenDialog" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// The first line of the project file picks the editor: "IMAGE" or "GIF" in any case, and
        /// anything else is treated as video. Only the editor given to the constructor is set, so a
        /// type that doesn't match it ends in a logged NullReferenceException. An empty file loads
        /// nothing.
        /// </summary>
        private void SetFile(string fileName, string tags = null, string fileID = null)
        {
            try
            {
                string[] s = File.ReadAllLines(fileName);
                if (s.Length > 0)
                {
                    string fileType = s[0];
                    if (fileType.ToUpper().Equals("IMAGE"))
                    {
                        FileInfo info = new FileInfo(fileName);
                        mS_Editor.openProjectFile = fileName;
                        GetSetInfoImage(info, tags, fileID);
                    }
                    else if (fileType.ToUpper().Equals("GIF"))
                    {
                        FileInfo info = new FileInfo(fileName);
                        ms_gifWindow.openProjectFile = fileName;
                        GetSetInfoGIF(info, tags, fileID);
                    }
                    else
                    {
                        FileInfo info = new FileInfo(fileName);
                        mS_VideoEditor.openProjectFile = fileName;
                        GetSetInfo(info, tags, fileID);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject SetFile" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Clears the recording flag only when the check reports failure, which happens only if it
        /// threw.
        /// </summary>
        public void GetSetInfo(FileInfo info, string tags, string fileID)
        {
            try
            {
                bool flag = CheckAndLoadValidProject(info, tags, fileID);
                if (flag == false)
                {
                    Constant.Constant.RecordingVideo = false;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject GetSetInfo" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void OpenPgojectFromExplorer(FileInfo info)
        {
            SetFile(info.FullName);
        }
        #endregion

        /// <summary>
        /// Every .xml file in the project's folder is passed on. The extension match is
        /// case-sensitive, so ".XML" files are skipped.
        /// </summary>
        private void GetSetInfoGIF(FileInfo info, string tags, string fileID)
        {
            try
            {
                DirectoryInfo directory = info.Directory;
                string parentDirectoryFullName = directory.FullName;
                string gifFile = string.Empty;
                string xmlFile = string.Empty;
                FileInfo[] files = directory.GetFiles();

                List<string> xmlFilesTinyTake = new List<string>();
                foreach (FileInfo thefile in files)
                {
                    if (thefile.Extension == ".xml")
                    {
                        xmlFilesTinyTake.Add(thefile.FullName);
                    }
                }
                ms_gifWindow.LoadProject(directory.FullName, xmlFilesTinyTake, tags, fileID);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject GetSetInfoImage" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void GetSetInfoImage(FileInfo info, string tags, string fileID)
        {
            try
            {
                DirectoryInfo directory = info.Directory;
                string parentDirectoryFullName = directory.FullName;
                // Loads only when the folder holds exactly three files; with any other count it
                // returns without loading or logging.
                if (directory.GetFiles().Count() == 3)
                {
                    string imageFile = string.Empty;
                    string xmlFile = string.Empty;
                    FileInfo[] files = directory.GetFiles();
                    foreach (FileInfo thefile in files)
                    {
                        // The drawings file ("data") has no extension; the other file besides the
                        // .tinytake one is the image. If several match, the last in enumeration
                        // order wins.
                        if (thefile.Extension == "".ToLower())
                        {
                            xmlFile = thefile.FullName;
                        }
                        else if (thefile.Extension != "".ToLower() && thefile.Extension != ".tinytake")
                        {
                            imageFile = thefile.FullName;
                        }
                    }
                    mS_Editor.LoadProject(imageFile, xmlFile, tags, fileID);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject GetSetInfoImage" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

        }


        /// <summary>
        /// Returns true even when nothing was loaded, such as a wrong file count or fewer than
        /// three lines; false only after an exception.
        /// </summary>
        private bool CheckAndLoadValidProject(FileInfo info, string tags, string fileID)
        {
            try
            {
                DirectoryInfo directory = info.Directory;
                string parentDirectoryFullName = directory.FullName;

                if (directory.GetFiles().Count() == 3)
                {
                    FileInfo[] files = directory.GetFiles();
                    string[] lines = File.ReadAllLines(info.FullName);
                    if (lines.Count() > 2)
                    {
                        // Lines two and three hold the zip and video paths. Only the name after
                        // the last backslash is used, e.g. "x\y\clip.mp4" gives "clip.mp4", and it
                        // is matched within the project folder.
                        string zipFileName = lines[1].Substring((lines[1].LastIndexOf(@"\") + 1));
                        string videoFileName = lines[2].Substring((lines[2].LastIndexOf(@"\") + 1));
                        // Extraction and video loading run in directory enumeration order, which
                        // isn't guaranteed.
                        foreach (FileInfo thefile in files)
                        {
                            if (thefile.Name.Equals(zipFileName))
                            {
                                ExtractZipFile(thefile.FullName);
                            }
                            else if (thefile.Name.Equals(videoFileName))
                            {
                                mS_VideoEditor.LoadFileWithUi(thefile.FullName, tags, fileID);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProject CheckAndLoadValidProject" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }
        #region Zip Extracting
        private void ExtractZipFile(string zipPath)
        {
            // ExtractToDirectory throws IOException on any existing file, so the table file left
            // by an earlier project is deleted first.
            if (File.Exists(Constant.Constant.Path_ApplicationData_DataTableFile))
            {
                File.Delete(Constant.Constant.Path_ApplicationData_DataTableFile);
            }
            ZipFile.ExtractToDirectory(zipPath, Constant.Constant.Path_ApplicationData);

            // The extracted table is rebuilt with st and et as doubles before it becomes the
            // editor's back-end list.
            DataTable dt = DataTable_ExportImport.GetDataSourceFromFile(Constant.Constant.Path_ApplicationData_DataTableFile);
            dt = GetConvertTable(dt);
            mS_VideoEditor.CurrentList_BackEnd = dt;
            CreateUITable(dt);
        }
        private void CreateUITable(DataTable table)
        {
            System.Collections.ObjectModel.ObservableCollection<UC_ListItem> listItem = new System.Collections.ObjectModel.ObservableCollection<UC_ListItem>();
            try
            {
                // An exception stops the loop, and items already added to the list stay.
                DataRow[] rows = table.Select();
                foreach (DataRow tempRow in rows)
                {
                    UC_ListItem li = new UC_ListItem();
                    li.id = Convert.ToInt32(tempRow["id"]);
                    li.toolTime.Text = mS_VideoEditor.videoPlayerCanvas.canvasHelper.GetFormattedText(Convert.ToDouble(tempRow["st"]).ToString()) + " - " + mS_VideoEditor.videoPlayerCanvas.canvasHelper.GetFormattedText(Convert.ToDouble(tempRow["et"]).ToString());
                    // Convert.ToInt32 rounds to even, so st 2.5 gives 2 and 3.5 gives 4.
                    li.st = Convert.ToInt32(tempRow["st"]);
                    // The thumbnail is read from the thumbnail folder as "<id>.png".
                    li.imgFileTypeIcon.Source = (BitmapSource)imageConverter.Convert(Constant.Constant.Path_ApplicationData_FramesThumbnail + "\\" + tempRow["id"]?.ToString() + ".png", null, null, null);
                    mS_VideoEditor.AddItemInList(li);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateUITable" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Copies only id, subid, st, et and preview_url. On any failure the original table is
        /// returned unchanged and nothing is logged.
        /// </summary>
        private DataTable GetConvertTable(DataTable table)
        {
            try
            {
                DataRow[] rows = table.Select();
                DataTable newTable = null;
                newTable = AddColoumsToTable(newTable);
                foreach (DataRow tempRow in rows)
                {
                    DataRow dr = newTable.NewRow();
                    dr["id"] = tempRow["id"];
                    dr["subid"] = tempRow["subid"];
                    dr["st"] = Convert.ToDouble(tempRow["st"]);
                    dr["et"] = Convert.ToDouble(tempRow["et"]);
                    dr["preview_url"] = tempRow["preview_url"];

                    newTable.Rows.Add(dr);

                }
                return newTable;
            }
            catch (Exception)
            { }
            return table;
        }

        private DataTable AddColoumsToUITable(DataTable CurrentList)
        {
            try
            {

                CurrentList = new DataTable();
                CurrentList = DataTableHelper.AddColumnsToDT("preview_url", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("toolTime", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("id", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("st", CurrentList, 0d);
                return CurrentList;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("AddColoumsToTable" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// The argument is ignored and a fresh table is always built. Returns null if adding a
        /// column throws.
        /// </summary>
        private DataTable AddColoumsToTable(DataTable CurrentList)
        {
            try
            {
                CurrentList = new DataTable();
                CurrentList = DataTableHelper.AddColumnsToDT("preview_url", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("subid", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("id", CurrentList, "");
                CurrentList = DataTableHelper.AddColumnsToDT("st", CurrentList, 0d);
                CurrentList = DataTableHelper.AddColumnsToDT("et", CurrentList, 0d);
                return CurrentList;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("AddColoumsToTable" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        #endregion


    }
}
