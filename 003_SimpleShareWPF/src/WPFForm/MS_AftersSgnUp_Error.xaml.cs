/*
 * Window shown when sign-up finds that the email is already registered, offering login or password
 * recovery. A caller passes a name and email to Message, which fills the text and keeps the email
 * in a field. Forgot Password passes that stored email on to a new MS_ForgotPassword window. Login
 * shows or activates the single MS_CaptureHistory instance and then closes this window. GetURL
 * turns an email's domain, together with AppConfig.signUpdomain, into an https address. Hover
 * colours, dragging and the mail link work as in the other post-sign-up window.
 */
using CSharpAnalytics;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Text.RegularExpressions;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_AftersSgnUp_Error.xaml
    /// </summary>
    public partial class MS_AftersSgnUp_Error : Window
    {
        /// <summary>
        /// Stays empty until Message is called, so Forgot Password then opens with an empty
        /// address.
        /// </summary>
        private string email = string.Empty;
        #region Constructor
        public MS_AftersSgnUp_Error()
        {
            InitializeComponent();

            if (AutoMeasurement.Client != null)
            {
                AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
            }
        }
        #endregion

        #region EventHandler


   

        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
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
        internal void Message(String name,String email)
        {
            textBlock_name.Text = name;
            this.email = email;
            
            // Only the name comes from the caller; the message text is fixed.
            message.Text = "This email ID is already registed with TinyTake. If you wish to login into your account, please click on the Login button.";

        }

        #endregion

        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer pressed; the empty catch ignores
                // that.
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch
            {
                
            }
        }

        private void Login_Click(object sender, RoutedEventArgs e)
        {


            // The history window is shown if hidden or collapsed, otherwise just activated; this
            // window closes only afterwards.
            MS_CaptureHistory historyForm = MS_CaptureHistory.Instance;
            if (historyForm.Visibility == Visibility.Collapsed || historyForm.Visibility == Visibility.Hidden)
            {
                historyForm.Show();
            }
            else
            {
                historyForm.Activate();
            }

            this.Close();
        }

        private void button_forgotPassword_Click(object sender, RoutedEventArgs e)
        {
            MS_ForgotPassword ms_forgot = new MS_ForgotPassword(email);
            // Lets keyboard input reach this WPF window when it is shown modelessly alongside a
            // Windows Forms message loop.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(ms_forgot);

            // Topmost keeps the recovery window above this one and the other windows.
            ms_forgot.Topmost = true ;
            ms_forgot.Show();
            
        }

        /// <summary>
        /// To get url from email ID
        /// </summary>
        /// <param name="email">EmailID</param>
        /// <returns></returns>
        private string GetURL(string email)
        {
            AppConfig appConfig;
            string url = string.Empty;
            // An empty email skips every step and returns an empty string without any message.
            if (email != string.Empty)
            {
                if (Regex.IsMatch(email, Constant.Constant.EmailRegex))
                {
                    // The regex match is relied on to make sure there is an '@', so index 1
                    // exists.
                    string[] myurl = email.Split('@');
                    string[] myurl1 = myurl[1].Split('.');
                    if (myurl1.Length > 2)
                    {

                        url = myurl1[0];

                        for (int i = 1; i < (myurl1.Length - 1); i++)
                        {
                            url = url + "-" + myurl1[i];
                        }
                    }
                    else
                    {
                        url = myurl1[0];
                    }

                    appConfig = AppConfig.GetInstance();
                    if (appConfig != null)
                    {
                        string[] valName = appConfig.signUpdomain.Split('.');

                        if (valName.Length > 2)
                        {
                            url = "https://" + url + "." + valName[1] + "." + valName[2];
                        }
                        else
                        {
                            url = "https://" + url + Constant.Constant.Domain;
                        }
                    }
                    else
                    {
                        url = "https://" + url + Constant.Constant.Domain;
                    }
                }
                else
                {
                    // For an email that fails the regex, the user sees a message box, the Login
                    // button is enabled again, and an empty string is returned.
                    CustomMessageBox msg = new CustomMessageBox();
                    msg.MessageBox(Constant.Constant.Text_EnterFileNameServerURL);
                    Login.IsEnabled = true;
                    return string.Empty;
                    
                }
            }
            return url;
        }

        /// <summary>
        /// To Send a mail to service agent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The wait cursor covers the MailTo call, and the arrow is restored whether it
                // returns or throws; the result is not used.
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
