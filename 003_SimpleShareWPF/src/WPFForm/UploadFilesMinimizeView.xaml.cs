/*
 * Shows a small window for an upload run by an MS_Uploader and, once the upload ends, offers to
 * copy the resulting links. The uploader given to the constructor is the state the two share.
 * SetProgressBarStatus is called during the upload with counts, size texts and a max/value pair.
 * SetFinish then replaces the progress controls with a message, reads the uploader's file and
 * folder counts, and starts a ten-second timer that calls the uploader's CloseWindow. Before that,
 * the detail button switches to the uploader's own window and the bottom button copies links
 * through its CopyAll.
 */
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Groups, as settable strings, a source path, a destination folder name and id, a short URL, a
    /// file id and a version number.
    /// </summary>
    public class UploadFilesorFolderList
    {
        public string Uploadsrcfilepath { get; set; }
        public string DestiFoldername { get; set; }
        public string DestifolderId { get; set; }
        public string uploadShortURL { get; set; }
        public string uploadFileID { get; set; }
        public string versionNumber { get; set; }
    }

    /// <summary>
    /// Interaction logic for UploadFilesMinimizeView.xaml
    /// </summary>
    public partial class UploadFilesMinimizeView : Window
    {
        /// <summary>
        /// Set once in the constructor; every action here other than layout and hover styling is
        /// forwarded to it.
        /// </summary>
        private MS_Uploader uploadFiles = null;
        /// <summary>
        /// Replaced by a new timer on each StartCloseTimerJob call.
        /// </summary>
        private DispatcherTimer mobjTimerClose;

        public UploadFilesMinimizeView(MS_Uploader uploadFiles)
        {
            this.uploadFiles = uploadFiles;
            InitializeComponent();

            // Paid users get no promotion banner; Hidden rather than Collapsed keeps its space in
            // the layout.
            if (Constant.Constant.PAIDUSER)
            {
                this.gridPramoteBanner.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // WorkArea excludes the taskbar, so the window sits in the bottom-right corner
                // above it; with a work area ending at 1920 by 1040 and a 300 by 128 window, Left
                // becomes 1620 and Top 912.
                System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
                this.Left = workingArea.Right - this.Width;
                this.Top = workingArea.Bottom - this.Height;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile(" UploadFilesMinimizeView Window_Loaded " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Hover Event
        private void txtStorage_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                // Hover styling only: an underlined link colour on enter, restored to gray with no
                // underline on leave.
                txtStorage.Foreground = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseLeaveBackground) as SolidColorBrush;
                txtStorage.TextDecorations = TextDecorations.Underline;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile(" UploadFilesMinimizeView txtStorage_MouseEnter " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void txtStorage_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                txtStorage.Foreground = new BrushConverter().ConvertFromString(Constant.Constant.GrayColor) as SolidColorBrush;
                txtStorage.TextDecorations = null;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile(" UploadFilesMinimizeView txtStorage_MouseLeave " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void txtStorage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Utilityhelper.ShowPricing();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile(" UploadFilesMinimizeView txtStorage_MouseLeftButtonUp " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        /// <summary>
        /// Swaps this compact view for the uploader's full window; nothing happens if no uploader
        /// was given.
        /// </summary>
        private void button_detail_Click(object sender, RoutedEventArgs e)
        {
            if (this.uploadFiles != null)
            {
                this.uploadFiles.Show();
                this.Hide();
            }
        }

        /// <summary>
        /// The array's first element becomes the bar maximum and its second the current value, so
        /// with FileCount 3, uptoFile 2 and [200, 50] it shows "Uploading 2 of 3" and a
        /// quarter-full bar. An array shorter than two elements throws after both texts are set;
        /// the error is logged and the bar keeps its old values.
        /// </summary>
        public void SetProgressBarStatus(int FileCount, int uptoFile, string TotalText, string uptoText, Int64[] pintProgressPercentage)
        {
            try
            {
                this.txt_Status.Text = "Uploading " + uptoFile.ToString() + " of " + FileCount.ToString();
                this.txt_No_bytes.Text = uptoText + " of " + TotalText;
                this.progressBar.Maximum = pintProgressPercentage[0];
                this.progressBar.Value = pintProgressPercentage[1];
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UploadFilesMinimizeView SetProgressBarStatus " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Unlike the other handlers this has no try/catch, so errors from the uploader reach the
        /// caller.
        /// </summary>
        public void SetFinish(string pmess)
        {
            this.txtMessage.Text = pmess;
            this.txtMessage.Visibility = Visibility.Visible;
            this.borderProgress.Visibility = Visibility.Hidden;
            this.txt_Status.Visibility = Visibility.Hidden;
            this.txt_No_bytes.Visibility = Visibility.Hidden;

            // Refreshes FileCount and FolderCount before they are read; the caption is singular
            // only when exactly one item was uploaded.
            this.uploadFiles.GetFolderorFileCount();

            if (this.uploadFiles.FileCount + this.uploadFiles.FolderCount == 1)
            {
                this.Btn_hide.Content = "Copy link to clipboard";
            }
            else
            {
                this.Btn_hide.Content = "Copy all links to clipboard";
            }

            this.StartCloseTimerJob();

            // The shrunk window is moved 45 left and 5 down from where it is, not re-anchored to
            // the work area.
            this.Width = 300;
            this.Height = 128;

            this.Left = this.Left - 45;
            this.Top = this.Top + 5;
        }

        /// <summary>
        /// Each call builds a new ten-second timer; its tick handler stops it, so it fires once.
        /// </summary>
        public void StartCloseTimerJob()
        {
            this.mobjTimerClose = new DispatcherTimer();
            this.mobjTimerClose.Tick += new EventHandler(mobjTimerClose_Tick);
            this.mobjTimerClose.Interval = TimeSpan.FromSeconds(10);
            this.mobjTimerClose.Start();
        }

        private void mobjTimerClose_Tick(object sender, EventArgs e)
        {
            // The timer is stopped so no other tick runs while the upload window closes, and it
            // is not started again, so CloseWindow runs once.
            ((DispatcherTimer)sender).Stop();
            //To stop the timer's countdown
            CloseWindow();
        }

        /// <summary>
        /// Closing is left to the uploader rather than done on this window.
        /// </summary>
        private void CloseWindow()
        {
            this.uploadFiles.CloseWindow();
        }

        private void Btn_hide_Click(object sender, RoutedEventArgs e)
        {
            // The clipboard branch is taken after SetFinish has set one of its two captions;
            // before that the button only hides this window. The 5 upward move undoes the 5
            // downward shift made in SetFinish.
            if (Btn_hide.Content == "Copy all links to clipboard" || Btn_hide.Content == "Copy link to clipboard")
            {
                uploadFiles.CopyAll();
                txtMessage.Text = "All links copied to clipboard.";
                this.Top = this.Top - 5;
            }
            else
            {
                this.Hide();
            }
        }
    }
}
