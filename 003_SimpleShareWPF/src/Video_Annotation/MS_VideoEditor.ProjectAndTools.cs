using DrawToolsLib;
using Newtonsoft.Json.Linq;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimpleShareWPF.Video_Annotation
{
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {
        #region INotifyPropertyChanged Member

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when none is passed.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion

        #region Video and annotations

        /// <summary>
        /// Shows a video in the editor (a recording, a video of the history, or the video of an
        /// opened project). Another video than the open project's starts without annotations.
        /// </summary>
        public void LoadFileWithUi(string file, string tags, string fileID)
        {
            try
            {
                // The video is treated as the open project's when it lies in the project file's
                // folder (full paths, case ignored). Any other video clears the frames, the table
                // and the project. An invalid path throws, is logged, and nothing is shown.
                if (string.IsNullOrEmpty(openProjectFile) || !string.Equals(Path.GetDirectoryName(Path.GetFullPath(file)), Path.GetDirectoryName(Path.GetFullPath(openProjectFile)), StringComparison.InvariantCultureIgnoreCase))
                {
                    CleanData();
                    CleanCurrentList();
                    openProjectFile = string.Empty;
                }
                // The id, tags and name are set before the player loads the file, so the window
                // shows them with the new video.
                this.fileID = fileID;
                SetTags(tags);
                FileName = Path.GetFileName(file);
                Constant.Constant.CURRENTFILE = file;
                SetCurrentFile(file);
                videoPlayerCanvas.SetFile(file);
                Show();
                Activate();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA LoadFileWithUi ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Opens a saved video project (.tinytake), unless it is the one already open.
        /// </summary>
        public void OpenProjectFromExplorer(FileInfo info)
        {
            try
            {
                // Matched by full path, case ignored. Reopening the same project only brings the
                // window forward, so its current annotations are not reloaded from disk.
                ProjectAlreadyOpen = !string.IsNullOrEmpty(openProjectFile) && string.Equals(new FileInfo(openProjectFile).FullName, info.FullName, StringComparison.InvariantCultureIgnoreCase);
                if (!ProjectAlreadyOpen)
                {
                    CleanData();
                    CleanCurrentList();
                    new OpenProject(this, info.FullName);
                }
                Show();
                Activate();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA OpenProjectFromExplorer ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The file that saving and uploading take.
        /// </summary>
        private void SetCurrentFile(string file)
        {
            Constant.Constant.Path_CurrentFile = file;
        }

        private void SetTags(string tags)
        {
            // Split on commas with no trimming: "a, b" gives "a" and " b". Duplicates stay. Null
            // or empty gives no tags.
            Tags = string.IsNullOrEmpty(tags) ? new List<string>() : tags.Split(',').ToList();
            // HasTags and TagsListString are derived from Tags, so both are raised by name after
            // it changes.
            NotifyPropertyChanged("HasTags");
            NotifyPropertyChanged("TagsListString");
        }

        /// <summary>
        /// Empties the working folders of the annotation frames.
        /// </summary>
        private void CleanData()
        {
            // Delete then create leaves each folder existing and empty. The saved annotation table
            // file is removed as well.
            foreach (string folder in new[] { Constant.Constant.Path_ApplicationData_Frames, Constant.Constant.Path_ApplicationData_FramesThumbnail, Constant.Constant.Path_ApplicationData_Xmls })
            {
                Utilityhelper.DeleteDirectory(folder);
                Utilityhelper.CreateDirectory(folder);
            }
            Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_DataTableFile);
        }

        /// <summary>
        /// A new empty annotation table (the columns a project keeps) and list.
        /// </summary>
        private void CleanCurrentList()
        {
            CurrentList_BackEnd = new DataTable();
            // The id columns are text defaulting to "". st and et are doubles defaulting to 0; st
            // is the time the list selection seeks to.
            DataTableHelper.AddColumnsToDT("preview_url", CurrentList_BackEnd, "");
            DataTableHelper.AddColumnsToDT("subid", CurrentList_BackEnd, "");
            DataTableHelper.AddColumnsToDT("id", CurrentList_BackEnd, "");
            DataTableHelper.AddColumnsToDT("st", CurrentList_BackEnd, 0d);
            DataTableHelper.AddColumnsToDT("et", CurrentList_BackEnd, 0d);
            if (listViewItemCollection != null)
            {
                listViewItemCollection.Clear();
            }
        }

        /// <summary>
        /// Adds an annotation to the list, in the order of their start times.
        /// </summary>
        public void AddItemInList(UC_ListItem item)
        {
            // The list must already be sorted by st. TakeWhile counts the leading items that start
            // no later than the new one. For starts 1, 3, 3, 5 a new 3 goes to index 3, after the
            // equal starts, so ties keep the order they were added in.
            int index = listViewItemCollection.TakeWhile(x => x.st <= item.st).Count();
            listViewItemCollection.Insert(index, item);
        }

        public void DeleteTool(UC_ListItem item)
        {
            item.RemoveFromList(this);
        }

        /// <summary>
        /// The tool tray changed the selected objects (colour, size, font): their frames are saved
        /// again.
        /// </summary>
        public void UpdateSelecteTools()
        {
            videoPlayerCanvas.SaveTools();
        }

        private void listview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UC_ListItem item = listview.SelectedItem as UC_ListItem;
            // Clearing the selection gives null and changes nothing.
            if (item == null)
            {
                return;
            }
            try
            {
                // The video is paused first, so the player stays on the item's start time.
                videoPlayerCanvas.VideoPlayerPause();
                videoPlayerCanvas.ShowTime(item.st);
                // When the item's tool is found, it becomes the only selected object. Otherwise
                // the canvas selection is left as it was.
                GraphicsBase tool = videoPlayerCanvas.drawingCanvas.GetSelectedTool(item.id);
                if (tool != null)
                {
                    videoPlayerCanvas.drawingCanvas.UnselectAll();
                    tool.IsSelected = true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA listview_SelectionChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void VideoPlayerCleanUp()
        {
            videoPlayerCanvas.CloseVideo();
        }

        #endregion

        #region Plan and saving

        /// <summary>
        /// Annotating videos is a plan feature (VideoAnnotation): without it the tools are
        /// disabled, saving and sharing the video stay.
        /// </summary>
        private void CheckPlanEndDate()
        {
            AppConfig appConfig = AppConfig.GetInstance();
            if (appConfig == null || !appConfig.VideoAnnotation)
            {
                videoPlayerCanvas.iconTray.IconTray_DisableAll();
                videoPlayerCanvas.drawingCanvas.IsEnabled = false;
            }
        }

        /// <summary>
        /// The video to save must be there: the current file, else the one shown.
        /// </summary>
        private bool CheckForSave()
        {
            // When the current file is gone, the player's video becomes the current file. False,
            // after the error is shown, only when neither exists.
            if (!File.Exists(Constant.Constant.Path_CurrentFile))
            {
                SetCurrentFile(videoPlayerCanvas.VideoFile);
            }
            if (File.Exists(Constant.Constant.Path_CurrentFile))
            {
                return true;
            }
            videoPlayerCanvas.UnknownError();
            return false;
        }

        /// <summary>
        /// The annotated video is rendered: it takes the project's name in the videos folder and
        /// goes where it was asked for (selectedMode; youtube for YouTube).
        /// </summary>
        internal void AfterRenderVideo(bool youtube)
        {
            try
            {
                // The render is named after the project's folder. A project in a folder "Trip"
                // gives "Trip.mp4" in the videos folder, replacing an older one. With no project
                // open, new FileInfo("") throws, and the catch shows the error and gives the
                // editor back.
                string video = Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, new FileInfo(openProjectFile).Directory.Name + ".mp4");
                File.Copy(Constant.Constant.CURRETNOUTPUTFILE, video, true);
                SetCurrentFile(video);
                if (youtube)
                {
                    // After the YouTube hand-off the editor comes back. The TinyTake upload does
                    // not give it back here.
                    GoToUploadYoutube();
                    RestoreProject();
                }
                else if (selectedMode == Mode.TinyTake)
                {
                    GoForUpload();
                }
                else
                {
                    File.Copy(video, FileName, true);
                    RestoreProject();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA AfterRenderVideo ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                videoPlayerCanvas.UnknownError();
                RestoreProject();
            }
        }

        /// <summary>
        /// Gives the editor back after its render or upload was cancelled or failed.
        /// </summary>
        public void RestoreProject()
        {
            // Queued on the UI thread, so render and upload callbacks from other threads can call
            // this. A player without a source reloads its video file.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    Cursor = Cursors.Arrow;
                    Show();
                    Activate();
                    if (videoPlayerCanvas.VideoPlayer.Source == null)
                    {
                        videoPlayerCanvas.SetFile(videoPlayerCanvas.VideoFile);
                    }
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("VA RestoreProject ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        private void menuSaveLocally_Click(object sender, RoutedEventArgs e)
        {
            SaveLocally();
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveOnlineWithNameAndTags();
        }

        /// <summary>
        /// Save and share with the name and tags given first.
        /// </summary>
        public void SaveOnlineWithNameAndTags()
        {
            try
            {
                // One dialog is reused. An existing one is refreshed with the current name and
                // tags.
                if (editNameAndTagsWindow == null)
                {
                    editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }
                editNameAndTagsWindow.GetViewModel().FileName = Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.WindowHeader = "Save Online";
                editNameAndTagsWindow.IsTipVisible = true;
                editNameAndTagsWindow.Owner = this;
                // Keyboard input reaches this WPF window even when the message loop is a Windows
                // Forms one.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                // Each handler is removed before it is added, so a reused dialog calls it once
                // rather than once per opening.
                editNameAndTagsWindow.GetViewModel().SaveChanges -= OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.GetViewModel().SaveChanges += OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                // ShowDialog blocks until the dialog closes. Saving closes it and starts the
                // upload.
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA SaveOnlineWithNameAndTags ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void OnSavingFirstTimeNamingAndTagging()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    IEnumerable<Hashtag> tagsList = editNameAndTagsWindow.GetTagsList();
                    // A null tag list from the dialog leaves the video with no tags.
                    Tags = tagsList == null ? new List<string>() : tagsList.Select(x => x.ToString()).ToList();
                    // The upload takes this name; the extension stays the video's.
                    Constant.Constant.Rename_FileName = editNameAndTagsWindow.GetFileName() + Path.GetExtension(FileName);
                    editNameAndTagsWindow.Close();
                    btn_Upload_MouseLeftButtonDown();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA OnSavingFirstTimeNamingAndTagging ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region Name and tags

        private void CloseEditAndRenameWindow(bool noServerResponseRequired = true, bool showResults = false)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Runs once per reply. It acts only when neither the rename nor the tags reply
                    // is still awaited, so the last reply shows the outcome.
                    if (editNameAndTagsWindow == null || isWaitingTagsAPIResponse || isWaitingReameAPIResponse)
                    {
                        return;
                    }
                    if (noServerResponseRequired)
                    {
                        editNameAndTagsWindow.GetViewModel().IsLoading = false;
                        editNameAndTagsWindow.Close();
                    }
                    else if (showResults)
                    {
                        editNameAndTagsWindow.GetViewModel().IsLoading = false;
                        // Tagging must succeed; renaming counts only when it was sent. Tags saved
                        // with no rename give success.
                        bool success = isTaggingSuccessful && (isRenamingSuccessful || !isRenameAPIFired);
                        string result = "Changes done successfully!";
                        if (success)
                        {
                            ShowChangesSavePopup();
                        }
                        else
                        {
                            // The message lists the rename error when a rename failed, then the
                            // tagging error on a new line.
                            result = isRenameAPIFired && !isRenamingSuccessful ? renamingResponseErrorMessage : string.Empty;
                            if (!isTaggingSuccessful)
                            {
                                result += "\n" + taggingResponseErrorMessage;
                            }
                            CustomMessageBox messageBox = new CustomMessageBox();
                            if (editNameAndTagsWindow.Visibility == Visibility.Visible)
                            {
                                messageBox.Owner = editNameAndTagsWindow;
                                messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            }
                            else
                            {
                                messageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            }
                            messageBox.MessageBox(result);
                        }
                        Utilityhelper.WriteToLogFile("VA CloseEditNameAndTagsWindow result:" + result, Constant.Constant.ENABLEDEBUGLOGS, false, Utilityhelper.LogType.Info);
                        // On failure the dialog stays open so that the user can try again.
                        if (success)
                        {
                            editNameAndTagsWindow.Close();
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA CloseEditNameAndTagsWindow ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The rename reply; the tags are sent after it, whatever it says.
        /// </summary>
        private void RenameFileResponse(bool error, string str, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // The flag is cleared before the tags call, so the tags reply alone decides when
                // the dialog closes. Tags are sent after a failed rename too.
                isWaitingReameAPIResponse = false;
                FireTagsAPICall(null, null, false);
                if (error)
                {
                    renamingResponseErrorMessage = str;
                }
                else
                {
                    // The reply is JSON with either ms_errors (error.message) or ms_response.file
                    // (id and filename).
                    dynamic response = JObject.Parse(str);
                    if (response.ms_errors != null)
                    {
                        renamingResponseErrorMessage = response.ms_errors.error.message.ToString();
                    }
                    else if (response.ms_response != null && response.ms_response.file != null)
                    {
                        isRenamingSuccessful = true;
                        dynamic file = response.ms_response.file;
                        MS_CaptureHistory.Instance.SaveChangesForFilename(file.id.ToString(), file.filename.ToString(), Constant.Constant.SelectedMode.Media);
                        // The base name is swapped and the extension kept: "demo.mp4" renamed to
                        // "trip.mp4" gives "trip.mp4". Every occurrence of the old base name is
                        // replaced. An empty old name makes Replace throw, and the catch logs it.
                        FileName = FileName.Replace(Path.GetFileNameWithoutExtension(AbsoluteFileName), Path.GetFileNameWithoutExtension(file.filename.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Rename file API response processing in Video Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion
    }
}
