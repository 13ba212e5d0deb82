/*
 * Shows a compact window for a video upload run by an UploadVideoYouTube object, first with
 * progress and then with a finished message and a button to copy links. All state beyond the
 * on-screen controls lives in that upload object, passed in through the constructor. Progress
 * calls update counts, byte texts and the bar; SetFinish hides those, reads the upload object's
 * item counts to word the button, and starts a one-shot ten-second timer whose tick asks the
 * upload object to close. The detail button returns to the upload object's full window.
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
    /// Interaction logic for UploadFilesMinimizeViewYoutube.xaml
    /// </summary>
    public partial class UploadFilesMinimizeViewYoutube : Window
    {
        /// <summary>
        /// Assigned in the constructor; the clipboard copy, counts, detail view and closing all go
        /// through it.
        /// </summary>
        private UploadVideoYouTube uploadFiles = null;
        /// <summary>
        /// A new timer is stored here on each StartCloseTimerJob call.
        /// </summary>
        private DispatcherTimer mobjTimerClose;

        public UploadFilesMinimizeViewYoutube(UploadVideoYouTube uploadFiles)
        {
            this.uploadFiles = uploadFiles;
            InitializeComponent();

            // Hides the promotion banner for paid users while keeping its layout space.
            if (Constant.Constant.PAIDUSER)
            {
                this.gridPramoteBanner.Visibility = Visibility.Hidden;
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Anchors the window's bottom-right corner to the work area, which leaves out the
                // taskbar; a 300-wide window in a work area whose right edge is 1920 gets Left
                // 1620.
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
                // Styles the pricing text as a link while hovered and restores it on leave; a
                // click opens pricing.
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
        /// Does nothing if no upload object was supplied; otherwise shows its window and hides this
        /// one.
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
        /// Element 0 is the bar maximum and element 1 its value, so [400, 100] fills a quarter. If
        /// the array has fewer than two elements, the status texts are already updated when the
        /// exception is logged.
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
        /// Has no try/catch, so a failure in the upload object surfaces to whoever calls this.
        /// </summary>
        public void SetFinish(string pmess)
        {
            this.txtMessage.Text = pmess;
            this.txtMessage.Visibility = Visibility.Visible;
            this.borderProgress.Visibility = Visibility.Hidden;
            this.txt_Status.Visibility = Visibility.Hidden;
            this.txt_No_bytes.Visibility = Visibility.Hidden;

            // Must run before the counts are read; exactly one file or folder gives the singular
            // caption.
            this.uploadFiles.GetFolderorFileCount();

            if (this.uploadFiles.FileCount + this.uploadFiles.FolderCount == 1)
            {
                this.Btn_hide.Content = "Copy link to clipboard";
            }
            else
            {
                this.Btn_hide.Content = "Copy all links to clipboard";
            }

            // The close countdown starts before the resize, so the ten seconds run from the
            // finished message.
            this.StartCloseTimerJob();

            // Shrinks to 300 by 128 and shifts 45 left and 5 down from the current spot.
            this.Width = 300;
            this.Height = 128;

            this.Left = this.Left - 45;
            this.Top = this.Top + 5;
        }

        /// <summary>
        /// Builds a fresh ten-second timer on each call; the tick handler stops it after one tick.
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
            // Stopping first avoids an overlapping tick during the close, and the timer is not
            // started again, so CloseWindow runs once.
            ((DispatcherTimer)sender).Stop();
            //To stop the timer's countdown
            CloseWindow();
        }

        /// <summary>
        /// Closing is handed to the upload object instead of this window.
        /// </summary>
        private void CloseWindow()
        {
            this.uploadFiles.CloseWindow();
        }

        private void Btn_hide_Click(object sender, RoutedEventArgs e)
        {
            // Copying is offered only once SetFinish has set one of the two captions; earlier the
            // button just hides the window. Moving up 5 cancels the downward shift from SetFinish.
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
