/*
 * Holds the editor window's Edit-menu state, its save and upload flows, and its closing logic.
 * Saving and uploading each take one of two routes depending on CurrentList_BackEnd. When it is
 * null or empty, the current video file is used as it is: it is copied to a chosen path, queued
 * for YouTube, or compressed and sent to the server. Otherwise selectedMode is set, the window is
 * hidden, and videoPlayerCanvas.SaveProject takes over. A server upload runs
 * SSTransactionManager.UploadImage on an STA worker thread. Its UploadingComplete callback moves
 * onto the dispatcher and, on success, starts the thumbnail upload; that upload's completion
 * reaches UpdateUI, which shows the link and closes the window. The methods share the withOutUse
 * flag read by Window_Closing, the progressBar, the URL/StorageUrl fields, and the static paths in
 * Constant.Constant.
 */
#region

using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Windows.Input;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Interop;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.WPFForm.History;
using System.Windows.Controls;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.Video;
using System.Windows.Controls.Primitives;
using SimpleShareWPF.VideoRecording;

#endregion

namespace SimpleShareWPF.Video_Annotation
{
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Runs each time the Edit menu opens, so every item reflects the drawing canvas as it is
        /// now. Each item's IsEnabled is copied from the matching Can* property, and its foreground
        /// follows that flag: black when enabled, gray when not. Five items are handled here;
        /// Delete All is left as it is.
        /// </summary>
        private void menuEdit_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                this.menuEditDelete.IsEnabled = this.videoPlayerCanvas.drawingCanvas.CanDelete;
                if (this.menuEditDelete.IsEnabled)
                {
                    this.menuEditDelete.Foreground = Brushes.Black;
                }
                else
                {
                    this.menuEditDelete.Foreground = Brushes.Gray;
                }

                this.menuEditMoveToBack.IsEnabled = this.videoPlayerCanvas.drawingCanvas.CanMoveToBack;
                if (this.menuEditMoveToBack.IsEnabled)
                {
                    this.menuEditMoveToBack.Foreground = Brushes.Black;
                }
                else
                {
                    this.menuEditMoveToBack.Foreground = Brushes.Gray;
                }

                this.menuEditMoveToFront.IsEnabled = this.videoPlayerCanvas.drawingCanvas.CanMoveToFront;
                if (this.menuEditMoveToFront.IsEnabled)
                {
                    this.menuEditMoveToFront.Foreground = Brushes.Black;
                }
                else
                {
                    this.menuEditMoveToFront.Foreground = Brushes.Gray;
                }

                this.menuEditSelectAll.IsEnabled = this.videoPlayerCanvas.drawingCanvas.CanSelectAll;
                if (this.menuEditSelectAll.IsEnabled)
                {
                    this.menuEditSelectAll.Foreground = Brushes.Black;
                }
                else
                {
                    this.menuEditSelectAll.Foreground = Brushes.Gray;
                }

                this.menuEditUnselectAll.IsEnabled = this.videoPlayerCanvas.drawingCanvas.CanUnselectAll;
                if (this.menuEditUnselectAll.IsEnabled)
                {
                    this.menuEditUnselectAll.Foreground = Brushes.Black;
                }
                else
                {
                    this.menuEditUnselectAll.Foreground = Brushes.Gray;
                }
            }
            catch(Exception ex)
            {
                // A failure is only logged, so any items set earlier in this pass keep their new
                // state and the rest keep their old one.
                Utilityhelper.WriteToLogFile("VA menuEdit_SubmenuOpened" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void menuEditSelectAll_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.SelectAll();
        }

        private void menuEditUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.UnselectAll();
        }

        /// <summary>
        /// Any open text editing on the canvas is hidden first, then Delete runs on the canvas.
        /// </summary>
        private void menuEditDelete_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.HideEditText();
            this.videoPlayerCanvas.drawingCanvas.Delete();
        }

        private void menuEditDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.DeleteAll();
        }

        private void menuEditMoveToFront_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.MoveToFront();
        }

        private void menuEditMoveToBack_Click(object sender, RoutedEventArgs e)
        {
            this.videoPlayerCanvas.drawingCanvas.MoveToBack();
        }
        
        /// <summary>
        /// Only passes the path on to the player canvas; nothing is copied here.
        /// </summary>
        public void SetVideoFile(string file)
        {
            videoPlayerCanvas.SetFile(file);
        }

        /// <summary>
        /// Playback is paused before any dialog appears. With no entries in CurrentList_BackEnd,
        /// GotoSave copies the raw file. Otherwise SaveVideo picks a destination and the project is
        /// saved through the canvas. Both routes go ahead only when CheckForSave returns true.
        /// </summary>
        public void SaveLocally()
        {
            try
            {
                videoPlayerCanvas.VideoPlayerPause();
                if (CurrentList_BackEnd == null || CurrentList_BackEnd.Rows.Count == 0)
                {
                    GotoSave();
                }
                else
                {
                    bool isSaveSuccessfull = CheckForSave();
                    if (isSaveSuccessfull)
                    {
                        SaveVideo();
                        isSaveSuccessfull = true;
                    }
                }

               
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA SaveLocally" + ex.Message
                  , true, true, Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Asks for an .mp4 destination, with a default name made from a fixed prefix plus a
        /// timestamp. If the user cancels, nothing is saved, but the tracking event still fires and
        /// withOutUse is still cleared.
        /// </summary>
        public void SaveVideo()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            // The pattern gives day, month, year, hour, minute and second joined by hyphens, so
            // two saves started within the same second get the same default name.
            string current_time = DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", System.Globalization.CultureInfo.CurrentUICulture);
            dlg.FileName = "TinyTake by FenroDor-" + current_time ;
            dlg.Filter = "Video Files|*.mp4";
            // ShowDialog returns a nullable bool, and Value is true only when the user confirms.
            if (dlg.ShowDialog().Value)
            {

                FileInfo info = new FileInfo(dlg.FileName);
                try
                {
                    // The directory listing only tests whether the folder can be read; its result
                    // is thrown away. An UnauthorizedAccessException leads to a message and an
                    // early return, which skips the tracking event and leaves withOutUse
                    // unchanged.
                    string temp = info.Directory.ToString();
                    string[] files = Directory.GetFiles(temp);
                }
                catch (System.UnauthorizedAccessException)
                {
                   
                    System.Windows.Forms.MessageBox.Show("You don't have a permission to save at " + dlg.FileName + ". Please choose different location."
                        , "TinyTake by FenroDor");
                    dlg.FileName = "";
                    return;
                }
                // The chosen folder is written both to the static setting and to the stored
                // AppConfig, so it is kept past this session.
                Constant.Constant.SAVEVIDEOLOCATION = info.Directory.ToString();
                AppConfig appConfig = AppConfig.GetInstance();
                appConfig.SaveLocation = Constant.Constant.SAVEVIDEOLOCATION;
                appConfig.Store();
                FileName = dlg.FileName;
                this.Hide();
                // selectedMode is set before SaveProject is called. SaveProject gets false here
                // and on the server-upload path, and true on the YouTube path.
                selectedMode = Mode.Local;
                videoPlayerCanvas.SaveProject(openProjectFile, false);
            }

            TrackingHelper.TrackEvent("Save Annotate Locally", "Save and Share Video", null, null);

            // Clearing withOutUse stops Window_Closing from asking the user to save again.
            withOutUse = false;
        }

        /// <summary>
        /// Checks CheckForSave first and only then calls SaveLocalVideo. Any exception, including a
        /// failed File.Copy inside SaveLocalVideo, is logged here and not shown to the user.
        /// </summary>
        public void GotoSave()
        {
            try
            {
                bool isSaveSuccessfull;
                isSaveSuccessfull = CheckForSave();
                if (isSaveSuccessfull)
                {
                    SaveLocalVideo();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("image_save_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace
                    , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Copies Constant.Constant.Path_CurrentFile to the chosen path, overwriting any file
        /// already there. Unlike SaveVideo it does no permission check, so a failing copy throws to
        /// the caller. A cancelled dialog still fires the tracking event and clears withOutUse.
        /// </summary>
        public void SaveLocalVideo()
        {
            SaveFileDialog dlg = new SaveFileDialog();
            string current_time = DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", System.Globalization.CultureInfo.CurrentUICulture);
            dlg.FileName = "TinyTake by FenroDor-" + current_time;
            dlg.Filter = "Video Files|*.mp4";
            if (dlg.ShowDialog().Value)
            {
                // The third argument, true, lets the copy replace an existing file with the same
                // name instead of throwing.
                File.Copy(Constant.Constant.Path_CurrentFile, dlg.FileName, true);
                FileName = dlg.FileName;
            }
            TrackingHelper.TrackEvent("Save Locally", "Save and Share Video", null, null);
            withOutUse = false;
        }

        /// <summary>
        /// Takes the YouTube route only while Constant.Constant.UNLINkYOUTUBE is false. Otherwise
        /// it brings the capture history window forward and calls its YouTube handler directly.
        /// </summary>
        internal void UploadYoutube()
        {
            try
            {
                if (!Constant.Constant.UNLINkYOUTUBE)
                {
                    // With no list entries, the video is first copied to a new timestamped file in
                    // the video directory, and that copy is then queued for YouTube.
                    if (CurrentList_BackEnd == null || CurrentList_BackEnd.Rows.Count == 0)
                    {
                        CopyFileForYoutube();
                        GoToUploadYoutube();
                    }
                    else
                    {
                        // On the project route the save location is cleared, and SaveProject gets
                        // true, which only this YouTube path passes.
                        Constant.Constant.SAVEVIDEOLOCATION = "";
                        this.Hide();
                        selectedMode = Mode.Youtube;
                        videoPlayerCanvas.SaveProject(openProjectFile, true);
                    }
                }
                else
                {
                    // If the history Instance is null, nothing happens. Otherwise the window is
                    // shown when hidden or collapsed, or activated when already visible, and then
                    // its handler is called with null sender and arguments.
                    MS_CaptureHistory obj = MS_CaptureHistory.Instance;
                    if (null != obj)
                    {
                        if (obj.Visibility == Visibility.Collapsed || obj.Visibility == Visibility.Hidden)
                        {
                            obj.Show();
                        }
                        else
                        {
                            obj.Activate();
                        }
                        obj.gridYoutube_MouseLeftButtonUp(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA UploadYoutube" + ex.Message
                   , true, true, Utilityhelper.LogType.Error);
            }
         }

        /// <summary>
        /// Runs right after CopyFileForYoutube. If that copy failed, the failure was only logged
        /// there, and this method still queues whatever Path_CurrentFile holds. The queue gets a
        /// single-element array.
        /// </summary>
        private void GoToUploadYoutube()
        {
            try
            {
                videoPlayerCanvas.VideoPlayerPause();
                // withOutUse is cleared before the hand-off, so closing the editor later does not
                // ask the user to save.
                withOutUse = false;
                string[] files = { Constant.Constant.Path_CurrentFile };
                UploadVideoYouTube obj = UploadVideoYouTube.Instance;
                obj.AddFilesToUpload(files);
                TrackingHelper.TrackEvent("Upload to YouTube", "Save and Share Video", null, null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VA GoToUploadYoutube" + ex.Message
                 , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Entry point for the server upload; Window_Closing also calls it when the user answers
        /// YES. The project route hides the window by setting Visibility instead of calling Hide.
        /// Any exception makes the canvas report an unknown error and is also logged.
        /// </summary>
        public void btn_Upload_MouseLeftButtonDown()
        {
            try
            {
                videoPlayerCanvas.VideoPlayerPause();
                if (CurrentList_BackEnd == null || CurrentList_BackEnd.Rows.Count == 0)
                {
                    GoForUpload();
                }
                else
                {
                    Constant.Constant.SAVEVIDEOLOCATION = "";
                    this.Visibility = Visibility.Hidden;
                    selectedMode = Mode.TinyTake;
                    videoPlayerCanvas.SaveProject(openProjectFile, false);
                }
            }
            catch (Exception ex)
            {
                videoPlayerCanvas.UnknownError();
                Utilityhelper.WriteToLogFile("btn_Upload_MouseLeftButtonDown Video editor" + ex.Message
                     , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Copies the player's file to a new name in the video directory. File.Copy is called
        /// without overwrite, so an existing file with that name makes it throw; the catch turns
        /// that into UnknownError and a log entry. On success the static CURRENTFILE, the canvas's
        /// VideoFile and SetCurrentFile all point to the copy, and openProjectFile is cleared.
        /// </summary>
        public void CopyFileForYoutube()
        {
            try
            {
                string newFile = System.IO.Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", System.Globalization.CultureInfo.CurrentUICulture) + ".mp4");
                File.Copy(videoPlayerCanvas.VideoFile, newFile);
                Constant.Constant.CURRENTFILE = newFile;
                videoPlayerCanvas.VideoFile = newFile;
                SetCurrentFile(newFile);
                openProjectFile = "";
            }
            catch (Exception ex)
            {
                videoPlayerCanvas.UnknownError();
                Utilityhelper.WriteToLogFile("CopyFileForYoutube : " + ex.Message
                     , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Has three cases. If CURRENTFILE is empty, a new timestamped copy is made. If CURRENTFILE
        /// is set but differs from the player's file, CURRENTFILE is overwritten with the player's
        /// file. If both name the same existing file, nothing is copied. In every case the statics
        /// and the canvas then point to fullPath, and openProjectFile is cleared.
        /// </summary>
        public void CopyFile()
        {
            try
            {
               string fullPath = Constant.Constant.CURRENTFILE;
                if (string.IsNullOrEmpty(Constant.Constant.CURRENTFILE))
                {
                    fullPath = System.IO.Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", System.Globalization.CultureInfo.CurrentUICulture) + ".mp4");
                    File.Copy(videoPlayerCanvas.VideoFile, fullPath);

                }
                else if (!AreTwoPathsEqual(Constant.Constant.CURRENTFILE, videoPlayerCanvas.VideoFile))
                {

                    File.Copy(videoPlayerCanvas.VideoFile, fullPath, true);
                }
                Constant.Constant.CURRENTFILE = fullPath;
                videoPlayerCanvas.VideoFile = fullPath;
                SetCurrentFile(fullPath);
                openProjectFile = "";
            }
            catch (Exception ex)
            {
                videoPlayerCanvas.UnknownError();
                Utilityhelper.WriteToLogFile("CopyFile" + ex.Message
                     , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Are two paths same after get their full path
        /// </summary>
        private Boolean AreTwoPathsEqual(string path1, string path2)
        {
            // Both paths are resolved to full paths and compared ignoring case. For example,
            // "C:\Videos\a.mp4" and "c:\videos\.\A.MP4" resolve to the same FullName and give
            // true. The method returns false when the first file does not exist, even if the
            // strings match. It also returns false when a path is null or invalid, because the
            // FileInfo constructor throws and the error is logged.
            try
            {
                FileInfo fi1 = new FileInfo(path1);
                FileInfo fi2 = new FileInfo(path2);
                if(fi1!=null && fi2!=null && fi1.Exists && fi1.FullName.Equals(fi2.FullName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("AreTwoPathsEqual ex:" + ex.Message
                     , true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }

        private void GoForUpload()
        {
            try
            {
                Process[] myprocess = Process.GetProcessesByName("ffmpeg");
                // If the recorded current file is no longer on disk, the player's file becomes the
                // current file before compressing or uploading.
                if (!File.Exists(Constant.Constant.Path_CurrentFile))
                {
                    SetCurrentFile(videoPlayerCanvas.VideoFile);
                }
                // A recording is compressed first when the settings ask for it; the recording
                // controller then starts the upload. The player lets go of the file, which the
                // compression moves away and back (RestoreProject opens it again).
                if (Constant.Constant.CompressVideo_EveryTime && recordingControll != null)
                {
                    videoPlayerCanvas.CloseVideo();
                    StartCompress();
                }
                else
                {
                    // Without the compress-every-time setting, or without a recording controller,
                    // the upload starts straight away on the existing file.
                    StartUploading();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GoForUpload" + ex.Message
                   , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Creates a new progress bar with false as its argument, hands it the recording
        /// controller, shows it, and then starts compression on the controller. If any of this
        /// throws, RecordingVideo is cleared and the error is logged.
        /// </summary>
        private void StartCompress()
        {
            try
            {
                progressBar = new Notification_Progressbar(false);
                progressBar.recordingControll = recordingControll;
                progressBar.Show();
                recordingControll.StartCompress();
            }
            catch (Exception ex)
            {
                Constant.Constant.RecordingVideo = false;
                Utilityhelper.WriteToLogFile("StartCompress ex=" + ex.Message + ex.StackTrace
                   , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Uploads only when AppConfig has a session cookie that is not string.Empty. The test
        /// compares with string.Empty, so a null cookie also passes. With an empty cookie the
        /// method silently does nothing, apart from clearing withOutUse.
        /// </summary>
        public void StartUploading()
        {
            try
            {
                withOutUse = false;
                AppConfig appConfig = AppConfig.GetInstance();
                if (appConfig != null && appConfig.SessionCookie != string.Empty)
                {
                    videoPlayerCanvas.HideToolBar();
                    bool isNetwork = NetworkInterface.GetIsNetworkAvailable();
                    if (isNetwork)
                    {
                        // A progress bar left over from StartCompress is reused; otherwise a new
                        // one is created with this window passed in.
                        if (progressBar == null)
                        {
                            progressBar = new Notification_Progressbar(this);
                        }

                        string UserName = appConfig.UserName;
                        string Email = appConfig.Email;

                        Constant.Constant.Dirty_Image = true;

                        SSTransactionManager manager = new SSTransactionManager();
                        UploadingStatus();

                        string FirstImage = Utilityhelper.GetImageFromVideo(Constant.Constant.Path_CurrentFile);


                        // Both handlers are attached before the worker thread starts, so a fast
                        // completion or progress event cannot be missed. Removing each handler
                        // before adding it keeps a single subscription.
                        manager.UploadingComplete -= new SSTransactionManager.UploadEventHandler(UploadingComplete);
                        manager.UploadingComplete += new SSTransactionManager.UploadEventHandler(UploadingComplete);
                        manager.ProgressBarUpdated -= new SSTransactionManager.ProgressbarUpdateHandler(ProgressBarUpdated);
                        manager.ProgressBarUpdated += new SSTransactionManager.ProgressbarUpdateHandler(ProgressBarUpdated);
                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        // The upload runs on its own STA thread, kept on the progress bar. Its
                        // callbacks therefore arrive off the UI thread, which is why both handlers
                        // post their work through Dispatcher.BeginInvoke.
                        progressBar.UploadlthrThread = new Thread(() => manager.UploadImage());
                        progressBar.UploadlthrThread.SetApartmentState(ApartmentState.STA);
                        progressBar.UploadlthrThread.Start();

                        // The editor is hidden, not closed. It closes later in UpdateUI, once the
                        // thumbnail step has finished.
                        Hide();

                    }
                    else
                    {
                        // With no network, only a message is shown; the editor stays open and
                        // nothing is uploaded.
                        CustomMessageBox cms = new CustomMessageBox();
                        cms.MessageBox(Constant.Constant.No_Network);
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception while starting the upload is tracked as a failed share and logged.
                TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.FAILED, null);
                Utilityhelper.WriteToLogFile("image_upload_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace
                    , true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Raised by the transaction manager on the upload thread, so everything is posted to the
        /// dispatcher. The result falls into three groups: code 40301 runs the progress bar's
        /// cancel handler, a non-empty error is handled as a failure, and an empty error is handled
        /// as success.
        /// </summary>
        public void UploadingComplete(string url, string error, int errorCode, UploadResponse obj)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
                if (errorCode == 40301)
                {
                    progressBar.button_cancel_Click(null, null);
                    withOutUse = false;
                }
                else
                {
                    // The error is acted on only when the url is empty. When both error and url
                    // are non-empty, the only visible effect is the cursor being reset.
                    if (error.Length > 0)
                    {
                        try
                        {
                            if (url.Length <= 0)
                            {
                                // These two messages match a thread abort and a failed write. For
                                // them no message box appears and the progress bar is not hidden
                                // here.
                                if (!error.Equals("Thread was being aborted.")
                                    && !error.Equals("The write operation failed, see inner exception."))
                                {
                                    String InverterError, BadGateway;
                                    // The error text is compared in full, ignoring case. A match
                                    // on the first message shows a connection-and-proxy hint. The
                                    // 502 text refreshes the current plan and then shows the
                                    // ConnectionFailure message.
                                    InverterError = "You must provide a request body if you set ContentLength>0 or SendChunked==true.  Do this by calling [Begin]GetRequestStream before [Begin]GetResponse.";
                                    BadGateway = "The remote server returned an error: (502) Bad Gateway.";
                                    if (error.Equals(InverterError, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        CustomMessageBox cms = new CustomMessageBox();
                                        cms.MessageBox("Unable to connect to the internet. Please check your internet and proxy settings and try again later.");
                                    }
                                    else if (error.Equals(BadGateway, StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        MyPlan.Instance.GetCurrentPlan();
                                        CustomMessageBox cms = new CustomMessageBox();
                                        cms.MessageBox(Constant.Constant.ConnectionFailure);
                                    }
                                    else
                                    {
                                        // Any other error is tracked with the elapsed time in
                                        // seconds, for example 2 minutes 5 seconds gives 2 * 60 +
                                        // 5 = 125. It is logged at Info level, and the raw error
                                        // text is shown to the user.
                                        TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.FAILED, Display.minutes * 60 + Display.seconds);
                                        Utilityhelper.WriteToLogFile("UploadingComplete error=" + error + "\nParameters:url:" + url + " errorCode:" + errorCode
                                        , true, false, Utilityhelper.LogType.Info);
                                        CustomMessageBox cms = new CustomMessageBox();
                                        cms.MessageBox(error);
                                    }
                                    progressBar.Hide();
                                }
                                else if (error.Equals(Constant.Constant.Login_FenroDor_Account))
                                {
                                    // This login message shows no box; it is only tracked as a
                                    // cancelled share.
                                    TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.CANCEL, null);
                                }

                                // For that login message the progress bar reference is dropped and
                                // RecordingVideo is cleared. Every other url-less error goes to
                                // RestoreProject instead.
                                if (error.Equals(Constant.Constant.Login_FenroDor_Account))
                                {
                                    progressBar = null;
                                    Constant.Constant.RecordingVideo = false;
                                }
                                else
                                {
                                    RestoreProject();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.FAILED, null);
                            Utilityhelper.WriteToLogFile("UploadingComplete ex=" + ex.Message + ex.StackTrace
                                , true, true, Utilityhelper.LogType.Error);
                        }
                    }
                    else
                    {
                        try
                        {
                            // This is the success path. The name of the uploaded file is taken
                            // before SaveImageASVideoId changes Path_CurrentFile to point to the
                            // thumbnail.
                            Constant.Constant.RecordingVideo = false;
                            string videoName = Path.GetFileName(Constant.Constant.Path_CurrentFile);
                            Constant.Constant.Dirty_Image = true;
                            if (obj != null)
                            {
                                // The project folder path is built by plain concatenation: the
                                // video directory, then STR_PROJECTS, then the file name without
                                // its extension. For "clip.mp4" this checks a folder ending in
                                // "clip". The rename uses the id and fileName of the first info
                                // entry only.
                                if (Directory.Exists(Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS + Path.GetFileNameWithoutExtension(videoName))
                                    || System.IO.File.Exists(System.IO.Path.Combine(Constant.Constant.Path_TinTakeVideoDirectory, Path.GetFileName(videoName)))
                                    )
                                {
                                    new RenamingHelper().RenameProjectDirectory(obj.info[0].id.ToString(), videoName, obj.info[0].fileName, RenamingHelper.FileType.Video);
                                }
                            }
                            // When the response object is null, nothing further runs: no
                            // thumbnail, history or tags update, and the window stays hidden.
                            if (obj != null)
                            {
                                // The returned thumbnail path is passed to the history update, and
                                // the tags are sent with the same video id.
                                string FirstImage = SaveImageASVideoId(obj.info[0].id, url, obj.info[0].storageURL);
                                UpdateHistory(obj, FirstImage, TagsListString);
                                FireTagsAPICall(TagsListString, obj.info[0].id.ToString(), true);
                            }
                        }
                        catch (Exception ex)
                        {
                            TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.FAILED, null);
                            Utilityhelper.WriteToLogFile("UploadingComplete ex=" + ex.Message + ex.StackTrace
                                , true, true, Utilityhelper.LogType.Error);
                        }
                    }
                }
            }));
        }
        /// <summary>
        /// Saves url and storageUrl into fields that UpdateUI reads later, then makes the thumbnail
        /// again. If the thumbnail file exists in the temp folder, it is prepared under the video
        /// id, and Path_CurrentFile is changed to that image. UpdateHistory reads Path_CurrentFile
        /// afterwards, so it receives the image path. The image is then uploaded against the id. If
        /// the thumbnail file is missing, UpdateUI runs directly and an empty string is returned.
        /// </summary>
        private string SaveImageASVideoId(string id, string url, string storageUrl)
        {
            URL = url;
            StorageUrl = storageUrl;
            string FirstImage = string.Empty;
            try
            {
                string firstImageFilePath = Utilityhelper.GetImageFromVideo(Constant.Constant.Path_CurrentFile);
                if (System.IO.File.Exists(Constant.Constant.Path_TempFolder + "\\" + Constant.Constant.VIDEOTHUMBNAIL))
                {
                    FirstImage = Utilityhelper.CheckTempImageImage(id, Constant.Constant.Path_TempFolder + "\\" + Constant.Constant.VIDEOTHUMBNAIL, true);
                    Constant.Constant.Path_CurrentFile = FirstImage;

                    // progressBar can be null here after the login-error branch cleared it; in
                    // that case a new one is created with true as its argument.
                    if (progressBar == null)
                    {
                        progressBar = new Notification_Progressbar(true);
                    }

                    AppConfig appConfig = AppConfig.GetInstance();
                    string UserName = appConfig.UserName;
                    string Email = appConfig.Email;

                    UploadingStatus();

                    SSTransactionManager manager = new SSTransactionManager();

                    manager.UploadingComplete -= new SSTransactionManager.UploadEventHandler(UploadingComplete_Thumnbail);
                    manager.UploadingComplete += new SSTransactionManager.UploadEventHandler(UploadingComplete_Thumnbail);
                    manager.ProgressBarUpdated -= new SSTransactionManager.ProgressbarUpdateHandler(ProgressBarUpdated);
                    manager.ProgressBarUpdated += new SSTransactionManager.ProgressbarUpdateHandler(ProgressBarUpdated);

                    this.Cursor = System.Windows.Input.Cursors.Wait;
                    // This overload of UploadImage takes the video id; its completion goes to
                    // UploadingComplete_Thumnbail instead of UploadingComplete.
                    progressBar.UploadlthrThread = new Thread(() => manager.UploadImage(id));
                    progressBar.UploadlthrThread.SetApartmentState(ApartmentState.STA);
                    progressBar.UploadlthrThread.Start();
                }
                else
                {
                    UpdateUI();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveImageASVideoId " + ex.Message
                        , true, true, Utilityhelper.LogType.Error);
            }
            // The result is empty when the thumbnail file was missing or when an exception was
            // logged.
            return FirstImage;
        }

        /// <summary>
        /// data[0] and data[1] go to SetStatus as its first two values. The try block only covers
        /// posting the work, so an error inside the posted action is not caught here.
        /// </summary>
        public void ProgressBarUpdated(long[] data)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The null check is needed because the login-error branch sets progressBar to
                    // null, and a late progress event may still arrive after that.
                    if (progressBar != null)
                        progressBar.SetStatus(data[0], data[1], "Uploading");
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ProgressBarUpdated ex=" + ex.Message + ex.StackTrace
                    , true, true, Utilityhelper.LogType.Error);
            }
        }

        private void UploadingComplete_Thumnbail(string url, string error, int errorCode, UploadResponse obj)
        {
            // The cancel branch is marshalled onto the dispatcher before touching the progress
            // bar, while UpdateUI does its own dispatching.
            if (errorCode == 40301)
            {
                // Runs the same cancel handler as the main upload does for code 40301, and clears
                // withOutUse.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    progressBar.button_cancel_Click(null, null);
                    withOutUse = false;
                }));
            }
            else
                UpdateUI();
        }

        /// <summary>
        /// Posted to the dispatcher, so it can be called from the upload thread or the UI thread.
        /// If URL is set, the after-upload dialog is shown, and then URL and StorageUrl are cleared
        /// so a second call does not show it again. A thumbnail failure also ends up here, so the
        /// video link is still shown.
        /// </summary>
        private void UpdateUI()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (URL != string.Empty)
                    {
                        Utilityhelper.OpenAfterUploadDialog(URL, Constant.Constant.Text_AfterUploadedVideo, "The video has been successfully uploaded to TinyTake. You can access it online using the following link:", StorageUrl,true);
                        URL = string.Empty;
                        StorageUrl = string.Empty;
                    }
                    // The temporary images folder under the roaming application data folder is
                    // deleted on a separate STA thread, so the UI thread does not wait for the
                    // deletion.
                    System.Threading.Thread thr = new System.Threading.Thread(() => Utilityhelper.DeleteDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\Recent\\TempImages")));
                    thr.SetApartmentState(System.Threading.ApartmentState.STA);
                    thr.Start();

                    // Close raises Window_Closing. StartUploading has already cleared withOutUse,
                    // so the user is not asked to save. The progress bar is hidden after the
                    // window closes.
                    Close();
                    progressBar.Hide();
                    TrackingHelper.TrackEvent("Save and Share", "Save and Share Video", Constant.Constant.SUCCESS, Display.minutes * 60 + Display.seconds);
                 }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("UpdateUI" + ex.Message
                        , true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        /// <summary>
        /// Resets the progress bar to 0 of 0 with "Connecting..." and shows it. Every caller
        /// creates progressBar first; if it is null anyway, the error is only logged.
        /// </summary>
        private void UploadingStatus()
        {
            try
            {
                progressBar.SetStatus(0, 0, "Connecting...");
                progressBar.Show();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UploadingStatus ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Passes the current Path_CurrentFile to the history cache. After a successful thumbnail
        /// step, this path is the thumbnail image rather than the video.
        /// </summary>
        private void UpdateHistory(UploadResponse obj, string firstImage = null, string tags = null)
        {
            MS_CaptureHistory capture = MS_CaptureHistory.Instance;
            capture.UpdateHistoryCache(obj, firstImage, tags, Constant.Constant.Path_CurrentFile);
        }

        /// <summary>
        /// Asks about saving only while withOutUse is still true. When cloud upload is enabled, YES
        /// starts the upload and cancels the close, and "Stay" cancels the close; any other answer
        /// continues. Otherwise YES saves locally, hides the window and lets the close go on, while
        /// "Stay" cancels it. The tags-response handler is removed first, before anything else.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                UC_Media.ProcessedTagsOrRenameAPIResponse -= OnTagsAndRenameResponseProcessed;
                videoPlayerCanvas.HideToolBar();
                if (withOutUse)
                {
                    if (Utilityhelper.IsTTCloudUploadEnabled())
                    {
                        ConnectorHelper.ShowMessage("Want to save your Capture to TinyTake?", Utilityhelper.ProductName, "SaveDontCancel", "Exclamation", this);
                        if (ConnectorHelper.mstrResult.ToUpper() == "YES")
                        {
                            this.btn_Upload_MouseLeftButtonDown();
                            if (e != null)
                            {
                                e.Cancel = true;
                            }
                            return;
                        }
                        else if (ConnectorHelper.mstrResult.ToUpper() == "Stay".ToUpper())
                        {
                            if (e != null)
                            {
                                e.Cancel = true;
                            }
                            return;
                        }
                    }
                    else
                    {
                        ConnectorHelper.ShowMessage("Want to save your Capture?", Utilityhelper.ProductName, "SaveDontCancel", "Exclamation", this);
                        if (ConnectorHelper.mstrResult.ToUpper() == "YES")
                        {
                            // The local save is synchronous, so the window is hidden here.
                            // Closing goes on whether or not the dialog was confirmed.
                            this.SaveLocalVideo();
                           this.Visibility = Visibility.Hidden;
                            if (e != null)
                            {
                                e.Cancel = false;
                            }
                        }
                        else if (ConnectorHelper.mstrResult.ToUpper() == "Stay".ToUpper())
                        {
                            if (e != null)
                            {
                                e.Cancel = true;
                            }
                            return;
                        }
                    }
                }
                // withOutUse is still true at this point only when the user declined to save. This
                // is tracked as a recording cancel when a recording controller exists and
                // WebcamImage is false, and as a webcam image cancel otherwise.
                if (withOutUse)
                {
                    if (recordingControll != null && !recordingControll.WebcamImage)
                    {
                        TrackingHelper.TrackEvent(Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.CANCEL, null);
                    }
                    else
                    {
                        TrackingHelper.TrackEvent("Image Capture Webcam", "Image Capture Webcam", Constant.Constant.CANCEL, null);
                    }
                }

                // A null argument means the method was called directly instead of by WPF. Close
                // then raises Closing again with real arguments, and the cleanup below runs after
                // that.
                if (e == null)
                {
                    this.Close();
                }
                videoPlayerCanvas.VideoPlayerPause();
                VideoPlayerCleanUp();
                // Playback is paused and the player is cleaned up before the static instance
                // reference and the RecordingVideo flag are cleared.
                instance = null;
                Constant.Constant.RecordingVideo = false;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("image_close_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace,
                    true, true, Utilityhelper.LogType.Error);
                Constant.Constant.RecordingVideo = false;
                // On failure RecordingVideo is still cleared. A direct call still clears the
                // instance and closes the window, but a WPF-raised close is not cancelled.
                if (e == null)
                {
                    instance = null;
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Only pauses the player canvas.
        /// </summary>
        public void Pause()
        {
            videoPlayerCanvas.VideoPlayerPause();
        }
    }
}
