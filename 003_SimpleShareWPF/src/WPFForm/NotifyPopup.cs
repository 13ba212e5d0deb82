/*
 * Shows a bottom-right toast after a capture or upload finishes, with the shared link, a help
 * text, and a button that opens either the post-upload link page or the capture history. The
 * window closes itself ten seconds after construction through a DispatcherTimer, or earlier when
 * the user clicks close or views the link. The label on Btn_View_History doubles as state. The
 * constructor sets it to the link text when a storage URL is present, and the click handler
 * compares against that same string to choose which window to open.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Input;
using SimpleShareWPF.Constant;
using SimpleShareWPF.WPFForm.History;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_NotifyPopup.xaml
    /// </summary>
    public partial class NotifyPopup : Window
    {
        //Timer
        private DispatcherTimer mobjTimerClose;

        /// <summary>
        /// Link opened by the view button and passed to MS_AfterUpload; stays empty when the
        /// constructor received an empty URL.
        /// </summary>
        string URL = string.Empty;
        string helpText = string.Empty;
        string StorageURL = string.Empty;
        bool Video = false;
        /// <summary>
        /// This constructor does not call InitializeComponent, so none of the XAML controls are
        /// created.
        /// </summary>
        public NotifyPopup()
        {


        }
        /// <summary>
        /// An empty URL hides the view button and leaves the link text untouched. Either way the
        /// logo and help text are set and the auto-close timer starts.
        /// </summary>
        public NotifyPopup(string URL, string helpText, string StorageURL, bool Video = false)
        {
            try
            {
                InitializeComponent();
                if (Constant.Constant.PAIDUSER)
                {
                    this.gridPramoteBanner.Visibility = Visibility.Collapsed;
                }
                if (URL != string.Empty)
                {
                    // URL is stored only in this branch; the other fields are stored in both
                    // branches.
                    this.URL = URL;
                    this.StorageURL = StorageURL;
                    this.helpText = helpText;
                    this.Video = Video;
                    this.Btn_View_FenroDor.Visibility = Visibility.Visible;
                    this.image_logo.Source = new BitmapImage(new Uri(Constant.Constant.path_Icon));
                    this.SimpleShareURL.Text = URL;
                    this.txt_Text.Text = helpText;
                    StartCloseTimerJob();
                }
                else
                {
                    this.StorageURL = StorageURL;
                    this.helpText = helpText;
                    this.Video = Video;
                    this.Btn_View_FenroDor.Visibility = Visibility.Collapsed;
                    this.image_logo.Source = new BitmapImage(new Uri(Constant.Constant.path_Icon));
                    this.txt_Text.Text = helpText;
                    StartCloseTimerJob();
                }

                // Btn_View_History_Click tests for this exact label, so changing the text here
                // requires the same change there.
                if (StorageURL != string.Empty)
                {
                    Btn_View_History.Content = "Get Link or Embed Code";
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a malformed icon path rejected by the Uri constructor, is
                // logged and leaves the window partly initialised.
                Utilityhelper.WriteToLogFile("NotifyPopup " + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }

        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            // Anchors the toast to the bottom-right of the work area, the same placement as the
            // progress window.
            System.Windows.Rect workingArea = System.Windows.SystemParameters.WorkArea;
            this.Left = workingArea.Right - this.Width;
            this.Top = workingArea.Bottom - this.Height;

        }
        #region Timer


        //Start timer
        public void StartCloseTimerJob()
        {
            // Creates a fresh timer on each call; it acts once after 10 seconds because the tick
            // handler stops it before closing.
            mobjTimerClose = new DispatcherTimer();
            mobjTimerClose.Tick += new EventHandler(mobjTimerClose_Tick);
            mobjTimerClose.Interval = TimeSpan.FromSeconds(10);
            mobjTimerClose.Start();
        }
        private void mobjTimerClose_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from firing again against the closed window.
            mobjTimerClose.Stop();
            CloseWindow();
        }
        #endregion
        #region Close Window

        private void CloseWindow()
        {
            this.Close();
        }

        private void Close_MouseDown(object sender, MouseButtonEventArgs e)
        {
            CloseWindow();
        }

        #endregion

        #region 

        private void Btn_View_FenroDor_Click(object sender, RoutedEventArgs e)
        {
            // Opens URL in the browser and dismisses the toast; the button is visible only when
            // URL is non-empty.
            Utilityhelper.Browser(URL);
            CloseWindow();
        }

        void Image_Close_ImageFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // If the close image cannot load, the window closes at once.
            this.Close();
        }

        #endregion

        #region Hover Event
        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseEnterBackground) as System.Windows.Media.SolidColorBrush;

        }

        private void grid_close_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush;
        }

        #endregion

        private void txtStorage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Pricing link styling: highlighted and underlined on hover, gray with no underline on
            // leave.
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
            // Clicking the storage text opens the pricing view through Utilityhelper.ShowPricing.
            Utilityhelper.ShowPricing();
        }

        private void Btn_View_History_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Content is compared to the exact label set in the constructor; any other
                // content, including the XAML default, opens the history window.
                if (Btn_View_History.Content.Equals("Get Link or Embed Code"))
                {
                    // Passes URL, which is empty when the constructor got an empty URL, together
                    // with the storage link and the video flag.
                    MS_AfterUpload new_MS_Capture_After_Upload = new MS_AfterUpload(URL, helpText, StorageURL, this.Video);
                    new_MS_Capture_After_Upload.Show();
                }
                else
                {
                    // The history window is shared through Instance: a hidden or collapsed one is
                    // shown again, a visible one is brought to the front, and a null Instance does
                    // nothing.
                    MS_CaptureHistory new_MS_Capture_History = MS_CaptureHistory.Instance;
                    if (new_MS_Capture_History != null)
                    {
                        #region Check Open Status and Set Focus
                        if (new_MS_Capture_History.Visibility == Visibility.Collapsed ||
                            new_MS_Capture_History.Visibility == Visibility.Hidden)
                        {
                            new_MS_Capture_History.Show();
                        }
                        else
                        {
                            new_MS_Capture_History.Activate();
                        }
                        #endregion
                    }
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Btn_View_History_Click " + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
