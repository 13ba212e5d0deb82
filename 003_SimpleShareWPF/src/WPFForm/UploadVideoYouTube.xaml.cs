using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Uploads videos to the linked YouTube account one after another, with one status bar each,
    /// as the share window (MS_Uploader) does for TinyTake. Hide swaps it for
    /// UploadFilesMinimizeViewYoutube. The videos go to YouTube's upload service.
    /// </summary>
    public partial class UploadVideoYouTube : Window
    {
        /// <summary>
        /// Created on first use by Instance and cleared in Window_Closed, because WPF cannot show a
        /// window again once it is closed.
        /// </summary>
        private static UploadVideoYouTube instance;
        public int FileCount = 0;
        public int FolderCount = 0;
        /// <summary>
        /// uploads and statusBars are parallel lists: index i in one is the same video as index i
        /// in the other. Entries are only ever appended, never removed, so indexes stay valid.
        /// </summary>
        private List<UploadFilesorFolderYoutubeList> uploads = new List<UploadFilesorFolderYoutubeList>();
        private List<UC_FileuploadStatusbar> statusBars = new List<UC_FileuploadStatusbar>();
        /// <summary>
        /// Index of the video being uploaded, -1 when none is.
        /// </summary>
        private int current = -1;
        private BackgroundWorker worker;
        private UploadFilesMinimizeViewYoutube minimizeView;

        public static UploadVideoYouTube Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UploadVideoYouTube();
                }
                return instance;
            }
        }

        public UploadVideoYouTube()
        {
            InitializeComponent();
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
        }

        /// <summary>
        /// Queues the videos, with the privacy chosen now, and starts the upload.
        /// </summary>
        public void AddFilesToUpload(string[] files)
        {
            try
            {
                // Paths that no longer exist are skipped without notice. An error partway through
                // is logged, and the files already queued stay queued.
                foreach (string file in files.Where(File.Exists))
                {
                    // Privacy is read when the video is queued, so changing the combo later does
                    // not affect videos already waiting.
                    uploads.Add(new UploadFilesorFolderYoutubeList { Uploadsrcfilepath = file, privacy = ((ComboBoxItem)comboPrivacy.SelectedItem).Content.ToString() });
                    UC_FileuploadStatusbar bar = new UC_FileuploadStatusbar();
                    bar.Youtube = true;
                    bar.FilePath = file;
                    bar.TotalFileSize = new FileInfo(file).Length;
                    bar.txtStatus.Text = Path.GetFileName(file);
                    bar.txtStatus_FileSize.Text = " (" + Utilityhelper.GetFileSize(bar.TotalFileSize) + ")";
                    bar.imgCopyToClip.Visibility = Visibility.Collapsed;
                    bar.imgerror.Visibility = Visibility.Collapsed;
                    bar.CustomImageClicked += StatusBar_CloseClicked;
                    statusBars.Add(bar);
                    stackFiles.Children.Add(bar);
                }
                // Adding videos while the minimized view is showing does not bring this window
                // back.
                if (!IsVisible && (minimizeView == null || !minimizeView.IsVisible))
                {
                    Show();
                }
                // While an upload runs, new videos are only queued. The running upload's
                // completion calls UploadNext, which picks them up.
                if (worker == null || !worker.IsBusy)
                {
                    UploadNext();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UploadVideoYouTube AddFilesToUpload " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Starts the next waiting video, or ends the batch when none is left.
        /// </summary>
        private void UploadNext()
        {
            // Status strings are compared case-sensitively. Videos that are cancelled, uploaded or
            // failed are never retried.
            current = statusBars.FindIndex(x => x.IsSuccessed == "waiting");
            if (current < 0)
            {
                txtHeader.Text = Constant.Constant.Text_UploadComplete;
                if (minimizeView != null && minimizeView.IsVisible)
                {
                    minimizeView.SetFinish(Constant.Constant.Text_UploadComplete);
                }
                return;
            }
            UC_FileuploadStatusbar bar = statusBars[current];
            UploadFilesorFolderYoutubeList upload = uploads[current];
            bar.IsSuccessed = "uploading";
            bar.m_operationStart = DateTime.Now;
            bar.Status.Text = "Uploading...";
            bar.prgBarStatus1.IsIndeterminate = true;
            ShowProgress();
            // The token is read here, on the UI thread, before the worker starts. Without a
            // credential, null is passed.
            string accessToken = Constant.Constant.credential != null ? Constant.Constant.credential.Token.AccessToken : null;

            worker = new BackgroundWorker();
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                // Runs on the worker thread, and any exception arrives as e.Error. The title is
                // the file name, e.g. "clip.mp4" gives "clip".
                e.Result = new global::YouTube.VideoUploader().Upload(accessToken, upload.Uploadsrcfilepath, Path.GetFileNameWithoutExtension(upload.Uploadsrcfilepath), upload.privacy);
            };
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        /// <summary>
        /// The header and the minimized view count the videos done.
        /// </summary>
        private void ShowProgress()
        {
            int done = statusBars.Count(x => x.IsSuccessed == "Success");
            int total = statusBars.Count(x => x.IsSuccessed != "Cancelled");
            long totalSize = statusBars.Where(x => x.IsSuccessed != "Cancelled").Sum(x => x.TotalFileSize);
            long doneSize = statusBars.Where(x => x.IsSuccessed == "Success").Sum(x => x.TotalFileSize);
            // Percent is by bytes of the videos not cancelled, truncated. Example: 30 MB done of
            // 30 MB + 70 MB gives "1", "2", "30%". With no bytes it shows 100%.
            txtHeader.Text = string.Format(Constant.Constant.UPLOADHEADER_YOUTUBE, done, total, (totalSize > 0 ? 100 * doneSize / totalSize : 100) + "%");
            if (minimizeView != null)
            {
                // current + 1 is the 1-based position in the whole list, cancelled videos
                // included, so it can exceed total.
                minimizeView.SetProgressBarStatus(total, current + 1, Utilityhelper.GetFileSize(totalSize), Utilityhelper.GetFileSize(doneSize), new long[] { totalSize, doneSize });
            }
        }

        /// <summary>
        /// The service's reply is the new video's id, its link the YouTube watch link.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // current still points at the finished video, because UploadNext has not run again
            // yet.
            UC_FileuploadStatusbar bar = statusBars[current];
            UploadFilesorFolderYoutubeList upload = uploads[current];
            bar.prgBarStatus1.IsIndeterminate = false;
            bar.borderProgress.Visibility = Visibility.Collapsed;
            // DoWork never checks CancellationPending, so a cancelled upload still runs to the
            // end. Its reply is dropped here, and no link is stored.
            if (bar.IsSuccessed == "Cancelled")
            {
                bar.Status.Text = "Cancelled";
            }
            else if (e.Error == null)
            {
                upload.uploadFileID = (string)e.Result;
                upload.uploadShortURL = Constant.Constant.YOUTUBEPUBLICLINK + upload.uploadFileID;
                bar.IsSuccessed = "Success";
                bar.uploadFileID = upload.uploadFileID;
                bar.uploadPublicURL = upload.uploadShortURL;
                bar.Status.Text = Constant.Constant.Text_UploadComplete;
                bar.imgCopyToClip.Visibility = Visibility.Visible;
            }
            else
            {
                bar.IsSuccessed = "Error";
                bar.exc = e.Error.Message;
                bar.Status.Text = "Upload failed";
                bar.imgerror.Visibility = Visibility.Visible;
                bar.ToolTip = bar.exc;
                Utilityhelper.WriteToLogFile("UploadVideoYouTube upload " + bar.FilePath + ": " + bar.exc, true, true, Utilityhelper.LogType.Error);
            }
            // Each completion starts the next video, so only one upload runs at a time.
            UploadNext();
        }

        /// <summary>
        /// The status bar's close (confirmed by the bar for a video not uploaded): drops the video;
        /// a running upload's reply is then ignored.
        /// </summary>
        private void StatusBar_CloseClicked(object sender, EventArgs e)
        {
            UC_FileuploadStatusbar bar = (UC_FileuploadStatusbar)sender;
            // A video that succeeded or failed is only hidden. It keeps its status, so it still
            // counts in the progress and its link is still copied.
            if (bar.IsSuccessed == "uploading" || bar.IsSuccessed == "waiting")
            {
                bar.IsSuccessed = "Cancelled";
                if (statusBars.IndexOf(bar) == current && worker != null && worker.IsBusy)
                {
                    worker.CancelAsync();
                }
            }
            bar.Visibility = Visibility.Collapsed;
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            if (minimizeView == null)
            {
                // The minimized view is created once and reused on later hides.
                minimizeView = new UploadFilesMinimizeViewYoutube(this);
            }
            minimizeView.Show();
            // If the batch already ended, the view shows that state at once.
            if (current < 0)
            {
                minimizeView.SetFinish(Constant.Constant.Text_UploadComplete);
            }
        }

        /// <summary>
        /// Counts the videos given; YouTube takes no folders.
        /// </summary>
        public void GetFolderorFileCount()
        {
            FileCount = uploads.Count;
            FolderCount = 0;
        }

        /// <summary>
        /// Copies the links of all uploaded videos, one per line.
        /// </summary>
        public void CopyAll()
        {
            try
            {
                // Only successful uploads have a link, listed in queue order.
                string links = string.Join(Environment.NewLine, uploads.Where(x => !string.IsNullOrEmpty(x.uploadShortURL)).Select(x => x.uploadShortURL));
                // copy = true keeps the text after the program exits. A busy clipboard is retried
                // 5 times, 200 ms apart.
                System.Windows.Forms.Clipboard.SetDataObject(links, true, 5, 200);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UploadVideoYouTube CopyAll " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Called by the minimized view after the batch: closes it, and this window too unless the
        /// user is looking at it.
        /// </summary>
        public void CloseWindow()
        {
            if (minimizeView != null)
            {
                minimizeView.Close();
                minimizeView = null;
                // A window the user brought back stays open.
                if (!IsVisible)
                {
                    Close();
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            instance = null;
        }
    }
}
