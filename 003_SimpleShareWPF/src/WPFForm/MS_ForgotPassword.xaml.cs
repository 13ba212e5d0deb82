using System;
using System.Data;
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
    /// Interaction logic for MS_ForgotPassword.xaml. The reset mail is asked first from the TinyTake
    /// server (part 1); an address it does not know is asked from the workspace server (part 2).
    /// With a domain URL given, the workspace server is asked for that domain (part 3).
    /// </summary>
    public partial class MS_ForgotPassword : Window
    {
        /// <summary>
        /// Which request is in flight: 1 for the TinyTake server, 2 for the workspace server, 3 for
        /// a given domain. OnForgotPassword reads it to decide whether to try part 2.
        /// </summary>
        private int part;
        private string email = string.Empty;

        public MS_ForgotPassword(string email)
        {
            InitializeComponent();
            textBox_email.Text = email;
            if (AutoMeasurement.Client != null)
            {
                AutoMeasurement.Client.TrackScreenView(GetType().Name);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            // Kept in a field so the part 2 request sends the same address as part 1.
            email = textBox_email.Text.Trim();
            string domain = textBox_domainUrl.Text.Trim();
            if (!Regex.IsMatch(email, Constant.Constant.EmailRegex, RegexOptions.IgnoreCase))
            {
                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.MessageBox(Constant.Constant.ForgotEnterValidEmail);
            }
            else if (!NetworkInterface.GetIsNetworkAvailable())
            {
                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.MessageBox(Constant.Constant.NO_Network_Connectivity);
            }
            else
            {
                Submit.Visibility = Visibility.Hidden;
                progressBar.Visibility = Visibility.Visible;
                Cursor = Cursors.Wait;
                // With a domain the request goes straight to part 3, which never falls back to
                // part 2.
                SendRequest(domain.Length > 0 ? 3 : 1, domain);
            }
        }

        private void SendRequest(int part, string domain)
        {
            // Set before the thread starts, so the answer handler sees the part of this request.
            this.part = part;
            SSTransactionManager transmanager = new SSTransactionManager();
            transmanager.ForgotPassword += OnForgotPassword;
            ForgotPassword forgotPassword = new ForgotPassword(part);
            forgotPassword.email = email;
            forgotPassword.domain_url = domain;
            // The request runs off the UI thread. Its answer comes back through OnForgotPassword.
            Thread th = new Thread(() =>
            {
                transmanager.EncodeTransaction(forgotPassword);
            });
            th.SetApartmentState(ApartmentState.STA);
            th.Start();
        }

        /// <summary>
        /// Invoked with the server's answer: its success message closes the window, its error
        /// message is shown; an unknown address on the TinyTake server goes on to part 2.
        /// </summary>
        private void OnForgotPassword(bool error, string str)
        {
            // The answer can arrive on the request thread, so the controls are only touched
            // through the dispatcher.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                string success = string.Empty;
                string failure = string.Empty;
                try
                {
                    // If parsing fails, the error is logged and both messages stay empty, so the
                    // answer counts as a failure.
                    DataSet ds = DataTableHelper.GetDataFromJSON(str, "");
                    success = GetMessage(ds, "success");
                    if (success.Length == 0)
                        success = GetMessage(ds, "ms_response");
                    failure = GetMessage(ds, "error");
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("MS_ForgotPassword.OnForgotPassword ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
                // Success needs both a clear error flag and a non-empty message.
                if (!error && success.Length > 0)
                {
                    Close();
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    customMessageBox.MessageBox(success);
                }
                else if (part == 1)
                {
                    SendRequest(2, string.Empty);
                }
                else
                {
                    Submit.Visibility = Visibility.Visible;
                    progressBar.Visibility = Visibility.Collapsed;
                    Cursor = Cursors.Arrow;
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    // ConnectionFailure is shown when the server gave no error text.
                    customMessageBox.MessageBox(failure.Length > 0 ? failure : Constant.Constant.ConnectionFailure);
                }
            }));
        }

        private static string GetMessage(DataSet ds, string table)
        {
            // A missing table, column or row gives an empty string instead of throwing.
            if (ds != null && ds.Tables.Contains(table) && ds.Tables[table].Columns.Contains("message") && ds.Tables[table].Rows.Count > 0)
            {
                return ds.Tables[table].Rows[0]["message"].ToString();
            }
            return string.Empty;
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter only submits while the button is visible, so no second request starts while
            // one runs.
            if (e.Key == Key.Return && Submit.Visibility == Visibility.Visible)
            {
                // Submit_Click uses neither the sender nor the arguments, so nulls are passed.
                Submit_Click(null, null);
            }
        }

        private void grid_header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove is only valid while the left button is down. Any exception is logged
                // rather than thrown.
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_ForgotPassword grid_header_MouseDown ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
