using System;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using CSharpAnalytics;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_SignUp.xaml: creates a TinyTake account and shows the outcome window.
    /// </summary>
    public partial class MS_SignUp : Window
    {
        private string email = string.Empty;
        private string name = string.Empty;

        public MS_SignUp()
        {
            InitializeComponent();
            // Holds this window while it is open. Window_Closed clears it.
            Constant.Constant.SignUp = this;
            if (AutoMeasurement.Client != null)
            {
                AutoMeasurement.Client.TrackScreenView(GetType().Name);
            }
        }

        private void button_signUp_Click(object sender, RoutedEventArgs e)
        {
            email = textBox_email.Text.Trim();
            name = textBox_name.Text.Trim();
            string message = string.Empty;
            // The checks run in order and only the first one that fails is shown. Network
            // availability is checked last, after all input checks pass.
            if (email.Length == 0 && name.Length == 0)
                message = Constant.Constant.EnterSignUpDetails;
            else if (email.Length == 0)
                message = Constant.Constant.EnterSignUpEmail;
            else if (name.Length == 0)
                message = Constant.Constant.EnterSignUpName;
            else if (!Regex.IsMatch(email, Constant.Constant.EmailRegex, RegexOptions.IgnoreCase))
                message = Constant.Constant.EnterSignUpValidEmail;
            else if (checkBox_terms.IsChecked != true)
                message = Constant.Constant.AgreeTerm_Policy;
            else if (!NetworkInterface.GetIsNetworkAvailable())
                message = Constant.Constant.NO_Network_Connectivity;
            if (message.Length > 0)
            {
                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.MessageBox(message);
                return;
            }

            // Hiding the button also stops Enter from sending a second request (see
            // Window_KeyDown).
            button_signUp.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Visible;
            Cursor = Cursors.Wait;
            SSTransactionManager transmanager = new SSTransactionManager();
            transmanager.SignUp += OnSignUp;
            SignUp signUpData = new SignUp();
            signUpData.email = email;
            signUpData.name = name;
            // The request runs off the UI thread. Its answer arrives in OnSignUp.
            Thread th = new Thread(() =>
            {
                transmanager.EncodeTransaction(signUpData);
            });
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        /// <summary>
        /// Invoked when the sign-up answer arrives: an account that exists already gets the
        /// error window, a created one the confirmation window; a failure shows the server's message.
        /// </summary>
        private void OnSignUp(string message, string status, bool error, string error_string, string domains)
        {
            // The form is reset before branching, so after a failure it can be submitted again.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                button_signUp.Visibility = Visibility.Visible;
                progressBar.Visibility = Visibility.Collapsed;
                Cursor = Cursors.Arrow;
                if (error)
                {
                    // The server's error text goes into the tracked event label.
                    TrackingHelper.TrackEvent(Constant.Constant.SIGNUP, Constant.Constant.SIGNUP, Constant.Constant.FAILED + " --Error" + error_string);
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    // ConnectionFailure is shown when the server sent no error text.
                    customMessageBox.MessageBox(error_string.Length > 0 ? error_string : Constant.Constant.ConnectionFailure);
                    return;
                }
                TrackingHelper.TrackEvent(Constant.Constant.SIGNUP, Constant.Constant.SIGNUP, Constant.Constant.SUCCESS);
                // Close runs Window_Closed, which clears Constant.SignUp. The name and email
                // fields stay readable for the windows opened below.
                Close();
                // The status is compared exactly. Any other status, empty included, leads to the
                // confirmation window.
                if (status == "USER_ALREADY_PRESENT")
                {
                    MS_AftersSgnUp_Error signUpError = new MS_AftersSgnUp_Error();
                    signUpError.Message(name, email);
                    signUpError.Show();
                }
                else
                {
                    // Replaces any earlier AfterSignUp window held in Constant.
                    Constant.Constant.AfterSignUp = new MS_AfterSignUp();
                    Constant.Constant.AfterSignUp.DomainCreated(email, message, status);
                    Constant.Constant.AfterSignUp.Show();
                }
            }));
        }

        private void Terms_Click(object sender, RoutedEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Text_Term_Services);
        }

        private void Privacy_Click(object sender, RoutedEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Privacy_Policy);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && button_signUp.Visibility == Visibility.Visible)
            {
                // button_signUp_Click uses neither the sender nor the arguments.
                button_signUp_Click(null, null);
            }
        }

        private void grid_header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_SignUp grid_header_MouseDown ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Pairs with the assignment in the constructor.
            Constant.Constant.SignUp = null;
        }
    }
}
