/*
 * Shows a notification window in the bottom-right corner of the desktop work area that reports
 * compression or upload progress and lets the user hide it, cancel, or skip compression. Callers
 * create it through one of several constructors and keep the worker thread in UploadlthrThread and
 * the recording controller in recordingControll. They then push progress through SetStatusCompress
 * or SetStatus. Cancelling or closing first hands control back to whichever editor opened the
 * window, then aborts the stored thread, waits briefly and closes. When Start has run, the load
 * and unload events open and submit a timed analytics activity covering the window's usage.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using SimpleShareWPF.Constant;
using SimpleShareWPF.WPFForm.History;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.VideoRecording;
using System.Threading;
using SimpleShareWPF.Gif.View;
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.Video_Annotation.Gif_Annotation;
using CSharpAnalytics;
using CSharpAnalytics.Activities;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for Notification_Progressbar.xaml
    /// </summary>
    public partial class Notification_Progressbar : Window
    {
        /// <summary>
        /// Worker thread that the close and cancel handlers abort; callers assign it after
        /// construction, and it may stay null.
        /// </summary>
        public Thread UploadlthrThread;
        /// <summary>
        /// Set by the caller when compression can be skipped; button_skip_Click shows an error
        /// message instead when it is null.
        /// </summary>
        public RecordingController recordingControll = null;
        /// <summary>
        /// Created on Loaded and submitted to the analytics client on Unloaded, so it spans the
        /// time the window stays loaded.
        /// </summary>
        AutoTimedEventActivity timedActivity = null;
        /// <summary>
        /// When set, the close and cancel handlers call ShowWindow on it before aborting, and
        /// mS_VideoEditor is then not restored.
        /// </summary>
        MS_Editor mS_Editor = null;
        public Video_Annotation.Gif_Annotation.MS_GifEditor mS_GifEditor = null;
        Video_Annotation.MS_VideoEditor mS_VideoEditor = null;
        public GifWindow gifWindow = null;
        public GifViewModel gifViewModel = null;
        /// <summary>
        /// With upload false the window starts in compression mode, with the byte counter and
        /// cancel button hidden and skip shown, until the first SetStatus call swaps them back.
        /// </summary>
        public Notification_Progressbar(bool upload = true)
        {
            InitializeComponent();
            Start(upload);
        }

        /// <summary>
        /// Shared setup for the bool and video-editor constructors only; the other constructors
        /// skip it, so they keep the promo banner, send no screen view, and do not subscribe the
        /// Loaded and Unloaded analytics handlers.
        /// </summary>
        private void Start(bool upload)
        {
            if (Constant.Constant.PAIDUSER)
            {
                this.gridPramoteBanner.Visibility = Visibility.Collapsed;
            }
            if (upload == false)
            {
                this.txt_Status.Text = "Compressing Video..";
                this.txt_No_bytes.Visibility = Visibility.Collapsed;
                this.button_cancel.Visibility = Visibility.Collapsed;
                this.button_skip.Visibility = Visibility.Visible;
            }

            // The client is checked first because it may be null.
            if (AutoMeasurement.Client != null)
            {
                AutoMeasurement.Client.TrackScreenView(Constant.Constant.MSPROGRESSBAR);
            }
            Loaded += Notification_Progressbar_Loaded;
            Unloaded += Notification_Progressbar_Unloaded;

        }

        public Notification_Progressbar(MS_Editor mS_Editor)
        {
            InitializeComponent();
            this.mS_Editor = mS_Editor;
        }
        public Notification_Progressbar(MS_GifEditor mS_GifEditor)
        {
            InitializeComponent();
            this.mS_GifEditor = mS_GifEditor;
        }
        public Notification_Progressbar(Video_Annotation.MS_VideoEditor mS_VideoEditor)
        {
            InitializeComponent();
            this.mS_VideoEditor = mS_VideoEditor;
            Start(true);
        }
        public Notification_Progressbar(GifWindow gifWindow)
        {
            InitializeComponent();
            this.gifWindow = gifWindow;
        }
        public Notification_Progressbar(GifViewModel gifViewModel)
        {
            InitializeComponent();
            this.gifViewModel = gifViewModel;
        }

        /// <summary>
        /// Exceptions from tracking are logged, not thrown, so closing the window never fails here.
        /// </summary>
        private void Notification_Progressbar_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AutoMeasurement.Client != null)
                {
                    AutoMeasurement.Client.Track(timedActivity);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Notification_Progressbar_Unloaded ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }

        }

        private void Notification_Progressbar_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                timedActivity = new AutoTimedEventActivity(this.GetType().Name, "Usage Time");
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Notification_Progressbar_Unloaded ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Used while compressing: Value is a percentage on a fixed 0 to 100 scale, and the
        /// indeterminate state, buttons and labels are left as they are.
        /// </summary>
        internal void SetStatusCompress(int Value)
        {
            this.progressBar.Minimum = 0;
            this.progressBar.Value = Value;
            this.progressBar.Maximum = 100;
        }


        /// <summary>
        /// Switches the window to upload mode, hiding skip and showing cancel, and makes the bar
        /// determinate. Both counts are formatted by Utilityhelper.GetFileSize, so with Value
        /// 512000 and Maximum 1024000 the label reads the two formatted sizes separated by a slash.
        /// </summary>
        public void SetStatus(long Value, long Maximum, string Status)
        {

            this.button_skip.Visibility = Visibility.Collapsed;
            this.button_cancel.Visibility = Visibility.Visible;

            this.progressBar.IsIndeterminate = false;
            this.progressBar.Minimum = 0;
            this.progressBar.Value = Value;
            this.progressBar.Maximum = Maximum;

            string No_bytes = Utilityhelper.GetFileSize(Value);
            string dd = Utilityhelper.GetFileSize(Maximum);
            this.txt_Status.Text = Status;
            // A Maximum of zero means the total is unknown, so the byte counter is hidden rather
            // than showing a zero total.
            if (Maximum != 0)
            {
                this.txt_No_bytes.Text = " " + No_bytes + " / " + dd;
                this.txt_No_bytes.Visibility = Visibility.Visible;
            }
            else
            {
                this.txt_No_bytes.Visibility = Visibility.Collapsed;

            }
        }

        private void Btn_hide_Click(object sender, RoutedEventArgs e)
        {
            this.Hide();
        }

        /// <summary>
        /// Places the window flush with the bottom-right corner of the work area, which excludes
        /// the taskbar, using the declared Width and Height.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;
        }

        /// <summary>
        /// Same sequence as button_cancel_Click: restore the calling editor, abort the worker
        /// thread, pause 200 ms, then close.
        /// </summary>
        private void Image_Close_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (mS_Editor != null)
                {
                    mS_Editor.ShowWindow();
                }
                else if (mS_VideoEditor != null)
                {
                    mS_VideoEditor.RestoreProject();
                }
                // Abort raises ThreadAbortException inside the upload thread to stop it mid-work.
                if (this.UploadlthrThread != null)
                {
                    this.UploadlthrThread.Abort();
                }
                // Blocks the UI thread for 200 ms before the window closes.
                Thread.Sleep(200);
                Close();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Image_Close_MouseLeftButtonDown" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Shows the window; the thread argument is not stored, so callers set UploadlthrThread
        /// separately.
        /// </summary>
        internal void Show(Thread UploadlthrThread)
        {
            Show();
        }

        public void button_cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (mS_Editor != null)
                {
                    mS_Editor.ShowWindow();
                }
                else if (mS_VideoEditor != null)
                {
                    mS_VideoEditor.RestoreProject();
                }
                if (UploadlthrThread != null)
                {
                    UploadlthrThread.Abort();
                }
                Thread.Sleep(200);
                Close();

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("button_cancel_Click" + ex.Message, true, true, Utilityhelper.LogType.Error);
                // Only on failure is the global RecordingVideo flag reset to false.
                Constant.Constant.RecordingVideo = false;
            }
        }

        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
            // The hover background is parsed from a color string in Constant on every event.
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseEnterBackground) as System.Windows.Media.SolidColorBrush;

        }

        private void grid_close_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush;
        }

        private void button_skip_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Asks the controller to skip compression and begin uploading; without a
                // controller, or if that call throws, the user sees the ERRORSKIP message and the
                // exception is logged.
                if (recordingControll != null)
                {
                    recordingControll.SkipCompress_StartUpload();
                }
                else
                {
                    CustomMessageBox custom_msg = new CustomMessageBox();
                    custom_msg.MessageBox(Constant.Constant.ERRORSKIP);
                }

            }
            catch (Exception ex)
            {
                CustomMessageBox custom_msg = new CustomMessageBox();
                custom_msg.MessageBox(Constant.Constant.ERRORSKIP);
                Utilityhelper.WriteToLogFile("button_skip_Click= " + ex.Message, true, true, Utilityhelper.LogType.Error);

            }

        }

        private void txtStorage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Pricing link styling: highlighted and underlined on hover, gray with no underline on
            // leave; clicking opens pricing through Utilityhelper.ShowPricing.
            txtStorage.Foreground = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush;
            this.txtStorage.TextDecorations = TextDecorations.Underline;
        }

        private void txtStorage_MouseLeave(object sender, MouseEventArgs e)
        {
            txtStorage.Foreground = new BrushConverter().ConvertFromString(Constant.Constant.GrayColor) as System.Windows.Media.SolidColorBrush;
            this.txtStorage.TextDecorations = null;
        }

        private void txtStorage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.ShowPricing();
        }
    }
    /// <summary>
    /// Extension that forces an element's pending rendering work to run before the caller
    /// continues.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// No-op delegate; queuing it at Render priority makes the dispatcher finish work at that
        /// priority and above first.
        /// </summary>
        private static Action EmptyDelegate = delegate () { };

        public static void Refresh(this UIElement uiElement)
        {
            try
            {
                if (uiElement != null)
                {
                    // Dispatcher.Invoke is synchronous, so the call returns only after pending
                    // render-priority work has run and the element has repainted; null elements
                    // are ignored and exceptions swallowed.
                    uiElement.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, EmptyDelegate);
                }
            }
            catch { }

        }
    }
}
