/*
 * Collects a free-text message and an email address from the user and hands them to whatever
 * handles the static _SendLogs event. It is also a helper that builds a plain-text environment
 * report. The string-and-email constructor shows a given log body for review. The bool constructor
 * switches to a support-query form and itself subscribes SendLogToHub's handler. Send validates
 * the input, disables the window and raises _SendLogs. The window comes back through
 * SendLogToHub._SendLogsStatus, which re-enables it and, on success, swaps the form for the
 * success panel.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;

namespace DorteVan
{
    /// <summary>
    /// Interaction logic for WindowsSendLogTohub.xaml
    /// </summary>
    public partial class WindowsSendLogTohub : Window
    {
        private string strBody;
        /// <summary>
        /// True selects the support-query form: it skips email validation in SendLogs_Click, skips
        /// the caret setup in Window_Loaded, and is passed on to _SendLogs subscribers.
        /// </summary>
        private bool Support = false;
        /// <summary>
        /// Static, so one subscription serves every window. When nothing is subscribed, a click
        /// shows Error() and re-enables the window instead of sending.
        /// </summary>
        public static event SendLogs _SendLogs;
        public WindowsSendLogTohub(string strBody, string email)
        {
            InitializeComponent();
            this.strBody = strBody;
            Paragraph paragraph = new Paragraph();
            Run run = new Run();
            run.Text = strBody;
            run.BaselineAlignment = BaselineAlignment.Center;
            paragraph.Inlines.Add(run);
            txtBody.Document = new FlowDocument(paragraph);
            // Removing before adding keeps at most one copy of this window's status handler on the
            // static event.
            SendLogToHub._SendLogsStatus -= new SendLogToHub.SendLogsStatus(SendLogToHub__SendLogsStatus);
            SendLogToHub._SendLogsStatus += new SendLogToHub.SendLogsStatus(SendLogToHub__SendLogsStatus);
            gridEmail.Visibility = Visibility.Visible;
            if (!string.IsNullOrEmpty(email))
            {
                txtEmail.Text = email;
                txtEmail.Foreground = Brushes.Black;
            }
        }
        public WindowsSendLogTohub(bool Support)
        {
            InitializeComponent();
            this.Support = Support;
            stcLogs.Visibility = Visibility.Collapsed;
            txtPlaceholder.Visibility = Visibility.Visible;
            txtBody.Height = 150;
            Send.Content = "Send";
            this.Title = "Contact Office Chat Support";

            // The handler is referenced through the type name, so it is static. Remove-then-add
            // therefore leaves a single subscription however many support windows are opened.
            WindowsSendLogTohub._SendLogs -= new WindowsSendLogTohub.SendLogs(SendLogToHub.WindowsSendLogTohub__SendLogs);
            WindowsSendLogTohub._SendLogs += new WindowsSendLogTohub.SendLogs(SendLogToHub.WindowsSendLogTohub__SendLogs);

            SendLogToHub._SendLogsStatus -= new SendLogToHub.SendLogsStatus(SendLogToHub__SendLogsStatus);
            SendLogToHub._SendLogsStatus += new SendLogToHub.SendLogsStatus(SendLogToHub__SendLogsStatus);
        }
        /// <summary>
        /// Called when SendLogToHub reports a result. Both outcomes hide the wait text and
        /// re-enable the window. Only true hides the input controls and shows the success panel;
        /// false leaves the form as it was so the user can retry.
        /// </summary>
        private void SendLogToHub__SendLogsStatus(bool send)
        {
            try
            {
                txtpleasewait.Visibility = Visibility.Collapsed;
                this.IsEnabled = true;
                if (send == true)
                {
                    stcSuccess.Visibility = Visibility.Visible;
                    txtPlaceholder.Visibility = Visibility.Collapsed;
                    txtBody.Visibility = Visibility.Collapsed;
                    stcLogs.Visibility = Visibility.Collapsed;
                    Send.Visibility = Visibility.Collapsed;
                    txtpleasewait.Visibility = Visibility.Collapsed;
                    gridEmail.Visibility = Visibility.Collapsed;
                    gridEmail.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Error();
            }
        }

        private void SendLogs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stays disabled until the status callback, a failed email check or an empty body
                // enables it again.
                this.IsEnabled = false;
                // Spans the whole FlowDocument, so the text includes the log body plus anything
                // the user typed after it.
                TextRange textRange = new TextRange(txtBody.Document.ContentStart, txtBody.Document.ContentEnd);
                if (textRange.Text.Length > 0)
                {
                    // In support mode the email box is not checked. On a failed check, ValidEmail
                    // has already shown its message and re-enabled the window.
                    if (Support || ValidEmail(txtEmail.Text))
                    {
                        if (_SendLogs != null)
                        {
                            txtpleasewait.Visibility = Visibility.Visible;
                            string uri = textRange.Text;
                            uri = uri + txtEmail.Text;

                            try
                            {
                                AppConfig appConfig = AppConfig.GetInstance();
                                string ConnectedDomain = appConfig.UserName;
                                string UserEmail = appConfig.Email;

                                if (appConfig != null)
                                {
                                    string DomainUrl = appConfig.ServerURL;
                                    string UserEmailId = appConfig.Email;
                                }
                            }
                            catch
                            {
                                // empty
                            }

                             // The first argument is always true here. Subscribers answer later
                             // through _SendLogsStatus, which ends the wait state.
                             _SendLogs(true, uri, Support);
                        }
                        else
                        {
                            Error();
                            this.IsEnabled = true;
                        }
                    }

                }
                else
                {
                    // Shown without an owner window, unlike the email message in ValidEmail.
                    ConnectorHelper.ShowMessage("Empty query, Please try again.", Constant.AppName_ShortForm, "OK", "Error", null);
                    this.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                Error();
            }
        }

        /// <summary>
        /// Builds a multi-line report for a message. First come a header from AppConfig and the
        /// given email and URL, then EnvironmentInfo's text, then the manufacturer and model of
        /// each Win32_ComputerSystem instance read through WMI.
        /// </summary>
        public static string GetEnvironmentVariableValue(string DomainURL, string UserID)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                string strValue = string.Empty;
                if (appConfig != null)
                {
                    strValue = "Received report from " + appConfig.UserName + Environment.NewLine + Environment.NewLine;
                    string Url = string.Empty;
                    string emailID = string.Empty;
                    string UserName = string.Empty;

                    Url = DomainURL;
                    emailID = UserID;
                    UserName = UserID;
                    if (emailID != string.Empty)
                    {
                        if (UserName != string.Empty && emailID != UserName)
                        {
                            strValue += $"User Email: {emailID}({UserName}){ Environment.NewLine}";
                        }
                        else
                            strValue += $"User Email: {emailID}{Environment.NewLine}";
                    }
                    if (Url != string.Empty)
                    {
                        strValue += $"Domain URL: {Url}{Environment.NewLine}";
                    }
                    strValue += $"Product Name: {Constant.AppName_ShortForm}{Environment.NewLine}";
                }
                // Appended even when AppConfig is null, so the report then starts with the
                // environment text.
                strValue += EnvironmentInfo.EnvironmentToString();
                // A WMI failure is only logged, and the report is returned without the hardware
                // lines. Any other exception makes the method return "".
                try
                {
                    var query = new SelectQuery("Select * from Win32_ComputerSystem");
                    using (ManagementObjectSearcher search =
                        new ManagementObjectSearcher(query))
                    {
                        foreach (ManagementObject item in search.Get())
                        {
                            // Refreshes the object's properties before they are read. A null
                            // property is written as an empty value.
                            item.Get();

                            strValue += "System Manufacturer: " + (item["Manufacturer"] == null ? "" : item["Manufacturer"].ToString()) + Environment.NewLine;
                            strValue += "System Model: " + (item["Model"] == null ? "" : item["Model"].ToString()) + Environment.NewLine;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("getEnvironmentVariableValue get machine hardware Ex: ---" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
                return strValue;
            }

            catch
            {
                return "";
            }
        }
        /// <summary>
        /// Lowercases the address before matching it against Constant.EmailRegex, and an empty
        /// string fails at once. On a mismatch it shows the sign-up email message with this window
        /// as owner and re-enables the window. An exception returns false without a message.
        /// </summary>
        private bool ValidEmail(string email)
        {
            try
            {
                if (email.Length > 0 && Regex.IsMatch(email.ToLower(), Constant.EmailRegex))
                {
                    return true;
                }
                else
                {
                    SimpleShareWPF.Helpers.ConnectorHelper.ShowMessage(Constant.EnterSignUpValidEmail, Constant.AppName_ShortForm, "OK", "Error", this);
                    this.IsEnabled = true;
                }

            }
            catch (Exception ex)
            {

            }
            return false;
        }

        private void Error()
        {
            ConnectorHelper.ShowMessage("Unable to upload logs. Please try again.", Constant.AppName_ShortForm, "OK", "Error", this);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Support == false)
                {
                    // In log mode, adds a blank line after the log body and moves the caret to the
                    // end, so typing starts below the log text.
                    txtBody.AppendText("\r\n");
                    txtBody.CaretPosition = txtBody.Document.ContentEnd;
                    txtBody.ScrollToEnd();
                }
                txtBody.Focus();
            }
            catch
            {
                Error();
            }
        }

        private void Send_MouseEnter(object sender, MouseEventArgs e)
        {
            Send.Foreground = Brushes.Black;
        }

        private void Send_MouseLeave(object sender, MouseEventArgs e)
        {
            Send.Foreground = Brushes.White;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reuses the key handler so a click also clears the placeholder. The handler ignores its
        /// arguments, so nulls are passed.
        /// </summary>
        private void txtEmail_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            txtEmail_KeyDown(null, null);
        }

        private void txtEmail_KeyDown(object sender, KeyEventArgs e)
        {
            // A gray foreground marks the placeholder text. The constructor sets black when it
            // fills in a real email, so a prefilled address is not wiped on the first key.
            if (txtEmail.Foreground == Brushes.Gray)
            {
                txtEmail.Text = "";
                txtEmail.Foreground = Brushes.Black;
            }

        }

        /// <summary>
        /// Signature of _SendLogs: a send flag, the body with the email appended, and whether the
        /// window is in support mode.
        /// </summary>
        public delegate void SendLogs(bool Send, string body, bool Support);
    }
}
