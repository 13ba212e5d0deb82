/*
 * Window shown after sign-up that reports the result to the user and leads on to the capture
 * history window. A caller passes the email, a message and a status code to DomainCreated, which
 * fills the text blocks and chooses which of them stay visible. The Login button closes this
 * window and shows or activates the single MS_CaptureHistory instance. Closing the window clears
 * Constant.Constant.AfterSignUp, the shared reference to it, so the next caller creates a fresh
 * one.
 */
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CSharpAnalytics;
using System.Drawing.Imaging;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_AfterSignUp.xaml
    /// </summary>
    public partial class MS_AfterSignUp : Window
    {
        #region Constructor
        public MS_AfterSignUp()
        {
            InitializeComponent();

            // Analytics are optional, so the screen view, named after this class, is recorded only
            // when a client has been set up.
            if (AutoMeasurement.Client != null)
            {
                AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
            }

        }
        #endregion

        #region EventHandler
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Closing first runs Window_Closing and Window_Closed, which clear the shared
            // reference before the history window takes focus.
            this.Close();

            MS_CaptureHistory historyForm = MS_CaptureHistory.Instance;
            // The history window is a single shared instance: a hidden or collapsed one is shown,
            // while a visible one is only brought to the front.
            if (historyForm.Visibility == Visibility.Collapsed || historyForm.Visibility == Visibility.Hidden)
            {
                historyForm.Show();
            }
            else
            {
                historyForm.Activate();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           

        }

        private void image_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
            // The colour string is parsed into a new brush on every hover; the cast needs the
            // constant to be a colour that BrushConverter turns into a SolidColorBrush.
            grid_close.Background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(Constant.Constant.ColorMouseEnterBackground);

        }

        private void grid_close_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_close.Background = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFromString(Constant.Constant.ColorMouseLeaveBackground);

        }

        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
             this.Close();
        }

        private void grid_help_MouseEnter(object sender, MouseEventArgs e)
        {
           
        }

        private void grid_help_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        private void grid_help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        #endregion Event

        #region Method

        /// <summary>
        /// Status values are compared exactly and case-sensitively; an unknown status leaves
        /// visibility as set in the XAML and changes only the two texts.
        /// </summary>
        public void DomainCreated(String email,String Message,String status)
        {
           
            textBlock_email.Text = email;
            message.Text  = Message;

            if (status == "DOMAIN_CREATED")
            {
                textblock_thanku.Visibility = Visibility.Visible;
                textblock_Confirmation.Visibility = Visibility.Visible;
                textBlock_email.Visibility = Visibility.Visible;
            }
            else if (status == "DOMAIN_ALREADY_EXISTING")
            {
                textblock_thanku.Visibility = Visibility.Visible;
                textblock_Confirmation.Visibility = Visibility.Visible;
                textBlock_email.Visibility = Visibility.Visible;
            }
            else if (status == "USER_ALREADY_PRESENT")
            {
                // Collapsed takes no layout space, so the fixed height only matters if the block
                // is made visible again, while Hidden keeps the space of the other two blocks.
                textblock_thanku.Visibility = Visibility.Collapsed;
                textblock_thanku.Height = 15;
                textblock_Confirmation.Visibility = Visibility.Hidden;
                textBlock_email.Visibility = Visibility.Hidden;
            }

        }
        #endregion

        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer down, so the empty catch keeps a
                // failed drag from ending the app.
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch
            {

            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Constant.Constant.AfterSignUp = null;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both Closing and Closed clear the reference; setting it to null twice is harmless.
            Constant.Constant.AfterSignUp = null;
        }

        private void TextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The wait cursor covers the MailTo call, and the arrow is restored on both the
                // success and the exception path; the returned flag is not read.
                this.Cursor = System.Windows.Input.Cursors.Wait;
                bool isLoaded = Utilityhelper.MailTo(Constant.Constant.ReportServerUrl, "", "", "");
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            catch
            {
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
    }
}
