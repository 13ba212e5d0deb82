using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using JSONConnector;
using Newtonsoft.Json;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.WPFForm.History;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// "Share files and folders" (the upload window the minimized view calls UploadFiles): uploads
    /// the files it is given, and every file inside the folders it is given, one after another,
    /// with one status bar each. Hide swaps it for UploadFilesMinimizeView.
    /// </summary>
    public partial class MS_Uploader : Window
    {
        /// <summary>
        /// Set only by GetFolderorFileCount.
        /// </summary>
        public int FileCount = 0;
        public int FolderCount = 0;
        /// <summary>
        /// The files and folders as they were given.
        /// </summary>
        private List<string> sharedPaths = new List<string>();
        /// <summary>
        /// In upload order. Bars are never removed, only hidden, so the index in current stays
        /// valid.
        /// </summary>
        private List<UC_FileuploadStatusbar> statusBars = new List<UC_FileuploadStatusbar>();
        /// <summary>
        /// Index in statusBars of the file being uploaded, -1 when none is.
        /// </summary>
        private int current = -1;
        private BackgroundWorker worker;
        private UploadFilesMinimizeView minimizeView;
        private long totalSize = 0;
        private long doneSize = 0;

        public MS_Uploader()
        {
            InitializeComponent();
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
        }

        /// <summary>
        /// Uploads the given paths when someone is signed in. Otherwise they wait in
        /// Constant.Runtime_ArgumentList and the sign-in window is shown, which hands them back here
        /// after the sign-in.
        /// </summary>
        public void Checkfile(List<string> list)
        {
            try
            {
                // An empty session cookie means nobody is signed in.
                if (AppConfig.GetInstance().SessionCookie.Length > 0)
                {
                    // Copied first, so resetting Runtime_ArgumentList does not empty the list
                    // being uploaded if the caller passed that same list.
                    List<string> paths = new List<string>(list);
                    Constant.Constant.Runtime_ArgumentList = new List<string>();
                    AddFilesToUpload(paths);
                }
                else
                {
                    Constant.Constant.Runtime_ArgumentList = list;
                    MS_SignIn signIn = MS_SignIn.Instance;
                    signIn.pre_Login(this);
                    if (signIn.Visibility == Visibility.Collapsed || signIn.Visibility == Visibility.Hidden)
                        signIn.Show();
                    else
                        signIn.Activate();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Uploader Checkfile " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Lets the user pick files to share.
        /// </summary>
        public void AddMoreFiles()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Multiselect = true;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                Checkfile(dialog.FileNames.ToList());
            }
        }

        private void AddFilesToUpload(List<string> paths)
        {
            foreach (string path in paths)
            {
                // Takes files from all subfolders. Each bar is labelled with the folder's own
                // name; TrimEnd makes "C:\Docs\" give "Docs" rather than an empty name.
                if (Directory.Exists(path))
                {
                    sharedPaths.Add(path);
                    foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                    {
                        AddFile(file, Path.GetFileName(path.TrimEnd('\\')));
                    }
                }
                else if (File.Exists(path))
                {
                    sharedPaths.Add(path);
                    AddFile(path, string.Empty);
                }
            }
            // While the minimized view is up, new files are added without bringing this window
            // back.
            if (!IsVisible && (minimizeView == null || !minimizeView.IsVisible))
            {
                Show();
            }
            // Only starts when no upload runs. A running upload picks up new files when it
            // completes, through UploadNext.
            if (worker == null || !worker.IsBusy)
            {
                UploadNext();
            }
        }

        private void AddFile(string file, string folderName)
        {
            UC_FileuploadStatusbar bar = new UC_FileuploadStatusbar();
            bar.FilePath = file;
            bar.TotalFileSize = new FileInfo(file).Length;
            bar.txtStatus.Text = Path.GetFileName(file);
            bar.txtStatus_FileSize.Text = " (" + Utilityhelper.GetFileSize(bar.TotalFileSize) + ")";
            bar.txtStatus_foldername.Text = folderName;
            bar.imgCopyToClip.Visibility = Visibility.Collapsed;
            bar.imgerror.Visibility = Visibility.Collapsed;
            bar.CustomImageClicked += StatusBar_CloseClicked;
            statusBars.Add(bar);
            stackFiles.Children.Add(bar);
            totalSize += bar.TotalFileSize;
        }

        /// <summary>
        /// Starts the next waiting file, or ends the batch when none is left.
        /// </summary>
        private void UploadNext()
        {
            // The first waiting file in list order. Cancelled, failed and finished files are
            // skipped.
            current = statusBars.FindIndex(x => x.IsSuccessed == "waiting");
            // current is -1 from here on. btnHide_Click reads that as a finished batch.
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
            bar.IsSuccessed = "uploading";
            bar.m_operationStart = DateTime.Now;
            AppConfig conf = AppConfig.GetInstance();
            // The config is read on the UI thread and captured, so DoWork does not touch
            // AppConfig.
            string serverURL = conf.ServerURL;
            string cookie = conf.SessionCookie;
            string file = bar.FilePath;

            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.WorkerSupportsCancellation = true;
            worker.DoWork += delegate (object sender, DoWorkEventArgs e)
            {
                // The connector gets the worker itself so it can report progress on it.
                BackgroundWorker self = (BackgroundWorker)sender;
                e.Result = new FenroDorJsonConnector(serverURL).UploadFile(file, null, Path.GetFileName(file), cookie, ref self);
            };
            worker.ProgressChanged += Worker_ProgressChanged;
            worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
            worker.RunWorkerAsync();
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            try
            {
                UC_FileuploadStatusbar bar = statusBars[current];
                // Clamped, since the header and time estimates assume at most 100.
                int percentage = Math.Min(e.ProgressPercentage, 100);
                bar.prgBarStatus1.Value = percentage;
                bar.Status.Text = percentage + "%";
                if (percentage > 0)
                {
                    double elapsed = (DateTime.Now - bar.m_operationStart).TotalSeconds;
                    // Time left scales the elapsed time: 40% after 10 s gives 10 × 60 / 40 = 15
                    // sec. Zero percent is skipped to avoid dividing by zero.
                    bar.txtStatus_Timeleft.Text = " " + (int)(elapsed * (100 - percentage) / percentage) + " sec left";
                }
                // Bytes done so far: earlier files plus this file's share. With doneSize 1000 and
                // a 500-byte file at 40%, this gives 1200. Multiplying before dividing keeps small
                // percentages from truncating to 0.
                long uploaded = doneSize + bar.TotalFileSize * percentage / 100;
                int done = statusBars.Count(x => x.IsSuccessed == "Success");
                txtHeader.Text = string.Format(Constant.Constant.UPLOADHEADER, done, statusBars.Count, (totalSize > 0 ? 100 * uploaded / totalSize : 100) + "%");
                if (minimizeView != null)
                {
                    minimizeView.SetProgressBarStatus(statusBars.Count, current + 1, Utilityhelper.GetFileSize(totalSize), Utilityhelper.GetFileSize(uploaded), new long[] { totalSize, uploaded });
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Uploader Worker_ProgressChanged " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// A reply with status 200 gives the file's link; an uploaded image or video also goes into
        /// the capture history.
        /// </summary>
        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            UC_FileuploadStatusbar bar = statusBars[current];
            // Failed files count as done too, so overall progress moves past them.
            doneSize += bar.TotalFileSize;
            bar.borderProgress.Visibility = Visibility.Collapsed;
            bar.txtStatus_Timeleft.Text = string.Empty;
            try
            {
                UploadResponse response = null;
                if (e.Error == null)
                {
                    // e.Result is read only without an error, because reading it after an
                    // exception rethrows that exception.
                    response = JsonConvert.DeserializeObject<UploadResponse>((string)e.Result);
                }
                // A null info list throws here and is recorded as an error by the catch.
                if (response != null && response.status == "200" && response.info.Count > 0)
                {
                    bar.IsSuccessed = "Success";
                    bar.uploadPublicURL = response.info[0].publicUrl;
                    bar.uploadFileID = response.info[0].id;
                    bar.Status.Text = Constant.Constant.Text_UploadComplete;
                    bar.imgCopyToClip.Visibility = Visibility.Visible;
                    string contentType = response.info[0].contentType ?? string.Empty;
                    if (contentType.StartsWith(Constant.Constant.IMAGE_DOCTYPE) || contentType.StartsWith(Constant.Constant.VIDEO_DOCTYPE))
                    {
                        MS_CaptureHistory.Instance.UpdateHistoryCache(response, null, null, null);
                    }
                }
                else
                {
                    bar.IsSuccessed = "Error";
                    // Without an exception, the raw reply text becomes the error shown in the
                    // tooltip.
                    bar.exc = e.Error != null ? e.Error.Message : (string)e.Result;
                }
            }
            catch (Exception ex)
            {
                bar.IsSuccessed = "Error";
                bar.exc = ex.Message;
            }
            if (bar.IsSuccessed == "Error")
            {
                bar.Status.Text = "Upload failed";
                bar.imgerror.Visibility = Visibility.Visible;
                bar.ToolTip = bar.exc;
                Utilityhelper.WriteToLogFile("MS_Uploader upload " + bar.FilePath + ": " + bar.exc, true, true, Utilityhelper.LogType.Error);
            }
            // Always goes on, so one failed file does not stop the batch.
            UploadNext();
        }

        /// <summary>
        /// The status bar's close: stops the running upload, or drops a waiting or finished file.
        /// </summary>
        private void StatusBar_CloseClicked(object sender, EventArgs e)
        {
            UC_FileuploadStatusbar bar = (UC_FileuploadStatusbar)sender;
            // The running file is not dropped. Only cancellation is requested, and the completion
            // handler still settles it and moves on.
            if (statusBars.IndexOf(bar) == current && worker != null && worker.IsBusy)
            {
                worker.CancelAsync();
                return;
            }
            if (bar.IsSuccessed == "waiting")
            {
                bar.IsSuccessed = "Cancelled";
                // Removes a dropped waiting file from the total so the header can reach 100%.
                // Finished files stay counted.
                totalSize -= bar.TotalFileSize;
            }
            // Hidden rather than removed, so indices in statusBars stay valid.
            bar.Visibility = Visibility.Collapsed;
        }

        private void btnAddMore_Click(object sender, RoutedEventArgs e)
        {
            AddMoreFiles();
        }

        private void btnHide_Click(object sender, RoutedEventArgs e)
        {
            Hide();
            if (minimizeView == null)
            {
                // One minimized view is reused until CloseWindow.
                minimizeView = new UploadFilesMinimizeView(this);
            }
            minimizeView.Show();
            // A batch that has already finished shows as complete at once.
            if (current < 0)
            {
                minimizeView.SetFinish(Constant.Constant.Text_UploadComplete);
            }
        }

        /// <summary>
        /// Counts the shared paths given as files and as folders.
        /// </summary>
        public void GetFolderorFileCount()
        {
            // Checks the disk again, so a shared folder deleted since it was added counts as a
            // file.
            FolderCount = sharedPaths.Count(Directory.Exists);
            FileCount = sharedPaths.Count - FolderCount;
        }

        /// <summary>
        /// Copies the links of all uploaded files, one per line.
        /// </summary>
        public void CopyAll()
        {
            try
            {
                // Only successful uploads, in upload order.
                string links = string.Join(Environment.NewLine, statusBars.Where(x => x.IsSuccessed == "Success").Select(x => x.uploadPublicURL));
                // The text is kept after the program exits. Setting it is retried up to 5 times,
                // 200 ms apart, while the clipboard is busy.
                System.Windows.Forms.Clipboard.SetDataObject(links, true, 5, 200);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Uploader CopyAll " + ex.Message, true, true, Utilityhelper.LogType.Error);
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
                // A hidden window closes with the view. A visible one stays open.
                if (!IsVisible)
                {
                    Close();
                }
            }
        }
    }
}
