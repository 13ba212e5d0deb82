/*
 * Drives the login screen's sign-in flows and hands control to the capture history window once a
 * session exists. Credential login validates the fields and normalises the server URL. If no URL
 * was given, it first asks the server for the user's domain, or derives one from the email, and
 * then calls _Login again. Every network call runs SSTransactionManager.EncodeTransaction on a new
 * STA thread and answers through an event, so each handler switches back to the UI thread with
 * Dispatcher.BeginInvoke before touching controls. Single sign-on and saved-session logins take a
 * separate path through GetUserData and OnLoggedIn_SSO. All paths end in AfterLogin, which opens
 * the main window and starts the follow-up requests.
 */
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video;
using SimpleShareWPF.WPFForm.History;
using System;
using System.ComponentModel;
using System.Data;
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using Newtonsoft.Json.Linq;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_Login.xaml
    /// </summary>
    public partial class UC_Login : UserControl
    {
        /// <summary>
        /// Window given by the host at construction. AfterLogin works with the
        /// MS_CaptureHistory.Instance singleton rather than this field.
        /// </summary>
        MS_CaptureHistory mS_CaptureHistory;
        bool UrlClientCreated = false;//This is used when the domain URL text is empty hence Url client is created, we need to unblock UIafter Login becomes successfull
        /// <summary>
        /// Cookie string kept between GetUserData and OnLoggedIn_SSO. It becomes
        /// AppConfig.SessionCookie once the profile answer arrives.
        /// </summary>
        string session_id = string.Empty;

        /// <summary>
        /// Pending actions registered through pre_Login. After a successful credential login,
        /// OnLoggedIn resumes each one that is non-null.
        /// </summary>
        MS_Editor mS_Editor = null;
        MS_Setting mS_settings = null;
        MS_Uploader mS_Uploader = null;
        VideoControlStrip controlStrip = null;

        /// <summary>
        /// Fallback session data saved by Login_Auto_With_Session. OnFetch uses it when the server
        /// does not hand out a new session.
        /// </summary>
        string tempSession = string.Empty;
        string tempCookies = string.Empty;
        string tempURL = string.Empty;

        /// <summary>
        /// Fills each box with its hint text in gray first. Gray is the marker the rest of the
        /// class uses to tell hint text from real input.
        /// </summary>
        public UC_Login(MS_CaptureHistory mS_CaptureHistory)
        {
            InitializeComponent();
            this.mS_CaptureHistory = mS_CaptureHistory;
            textBox_emailid.Text = Constant.Constant.UserName_Hint;
            textBox_password.Password = Constant.Constant.Password_Hint;
            textBox_domainUrl.Text = Constant.Constant.ServerUrl_Hint;
            textBox_emailid.Foreground = System.Windows.Media.Brushes.Gray;
            textBox_password.Foreground = System.Windows.Media.Brushes.Gray;
            textBox_domainUrl.Foreground = System.Windows.Media.Brushes.Gray;
            // When a saved configuration exists, its values replace the hints and turn black, even
            // if some of them are empty. The gray hints therefore stay only when GetInstance
            // returns null.
            AppConfig conf = AppConfig.GetInstance();
            if (conf != null)
            {
                textBox_emailid.Text = conf.UserId;
                textBox_password.Password = conf.Password;
                textBox_domainUrl.Text = conf.ServerURL;
                textBox_emailid.Foreground = System.Windows.Media.Brushes.Black;
                textBox_password.Foreground = Brushes.Black;
                textBox_domainUrl.Foreground = System.Windows.Media.Brushes.Black;
            }
            SetDPI();
            if (CSharpAnalytics.AutoMeasurement.Client != null)
                CSharpAnalytics.AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
        }

        #region Text and Images Mouse events
        /// <summary>
        /// Reveals the domain URL field. It is called after failed logins so the user can correct
        /// or enter a server address.
        /// </summary>
        private void image_advanced_option_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            textBlock_Advance.Visibility = Visibility.Collapsed;
            textBlock_domainUrl.Visibility = Visibility.Visible;
            textBox_domainUrl.Visibility = Visibility.Visible;
            if (UrlClientCreated)//This is used when the domain URL text is empty hence Url client is created, we need to unblock UI after Login becomes successfull
            {
                textBox_domainUrl.Text = "";
                UrlClientCreated = false;
            }
        }

        /// <summary>
        /// Shared entry point for the button, the Enter key, the redirect retry and Login_Auto.
        /// </summary>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // Login is disabled by BlockUI while a request is in flight, so repeated clicks or
            // Enter presses are ignored until UnBlockUI runs.
            if (Login.IsEnabled)
            {
                // A field whose foreground is still gray holds only its hint, so the login is
                // refused with a prompt instead of being sent.
                if (textBox_emailid.Foreground != Brushes.Gray && textBox_emailid.Foreground != Brushes.Gray && textBox_domainUrl.Foreground != Brushes.Gray && textBox_domainUrl.Foreground != Brushes.Gray)
                    _Login(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                else
                {
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    customMessageBox.MessageBox(Constant.Constant.EnterDetails);
                }
            }
        }

        /// <summary>
        /// Only resets the shared current-file path; nothing else is closed or cleared here.
        /// </summary>
        private void image_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Constant.Constant.Path_CurrentFile = string.Empty;
        }

        /// <summary>
        /// Clears the hint the first time the box is used. Once the foreground is black, later
        /// captures leave the user's text alone.
        /// </summary>
        private void textBox_emailid_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (textBox_emailid.Foreground == Brushes.Gray)
            {
                textBox_emailid.Text = "";
                textBox_emailid.Foreground = System.Windows.Media.Brushes.Black;
            }
           
        }

        private void textBox_password_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (textBox_password.Foreground == Brushes.Gray)
            {
                textBox_password.Password = "";
                textBox_password.Foreground = System.Windows.Media.Brushes.Black;
            }
        }

        private void textBox_domainUrl_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (textBox_domainUrl.Foreground == Brushes.Gray)
            {
                textBox_domainUrl.Text = "";
                textBox_domainUrl.Foreground = System.Windows.Media.Brushes.Black;
            }
        }
        #endregion

        private void textBox_emailid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        /// Keyboard focus (for example, tabbing in) clears the hint the same way a mouse click
        /// does, by reusing the capture handler.
        /// </summary>
        private void textBox_password_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            textBox_password_GotMouseCapture(null, null);
        }

        private void textBox_domainUrl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            textBox_domainUrl_GotMouseCapture(null, null);
        }

        private void image_help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Login_Help);
        }

        #region Login Method

        /// <summary>
        /// To preLoad asscoiated data to login
        /// </summary>
        /// <param name="Class"></param>
        public void pre_Login(object Class)
        {
            // Remembers which component asked for login so OnLoggedIn can resume its upload or
            // file check afterwards. An object of any other type is ignored.
            if (Class is MS_Editor)
            {
                mS_Editor = ((MS_Editor)Class);
            }
            if (Class is MS_Uploader)
            {
                mS_Uploader = ((MS_Uploader)Class);
            }
            if (Class is VideoControlStrip)
            {
                controlStrip = ((VideoControlStrip)Class);
            }
        }

        /// <summary>
        /// New Login Method
        /// </summary>
        /// <param name="Text_UserName"></param>
        /// <param name="Text_Password"></param>
        /// <param name="Text_ServerURL"></param>
        public bool _Login(string Text_UserName, string Text_Password, string Text_ServerURL)
        {
            // A name without '@' gives no way to find a domain, so a server URL is required in
            // that case. This is the only path that returns false. Every other outcome, including
            // the error prompts below, returns true, and the real result arrives later through
            // OnLoggedIn.
            if (!Text_UserName.Contains("@") && Text_ServerURL.Length == 0)
            {
                image_advanced_option_MouseLeftButtonUp(null, null);

                CustomMessageBox customMessageBox = new CustomMessageBox();
                customMessageBox.MessageBox(Constant.Constant.EnterEmail);

                return false;
            }
            else
            {
                //Check for network connectivity
                bool network = NetworkInterface.GetIsNetworkAvailable();
                // NetworkInterface.GetIsNetworkAvailable only reports whether some interface is
                // up; it does not check that the server can be reached.
                if (network)
                {
                    var ConfInstance = AppConfig.GetInstance();

                    // By operator precedence this reads as (a non-empty name matching EmailRegex)
                    // OR (a non-empty server URL), so a non-email user name is accepted whenever a
                    // URL is present.
                    if ((Text_UserName != string.Empty) && Regex.IsMatch(Text_UserName, Constant.Constant.EmailRegex) || (Text_ServerURL != string.Empty))
                    {
                        // The UI is blocked before any request so the user cannot submit twice.
                        // Every branch that ends without sending a request unblocks it again.
                        BlockUI();
                        SSTransactionManager transmanager = new SSTransactionManager();
                        // OnLoggedIn is raised by the transaction manager on the worker thread
                        // started below, not on the UI thread.
                        transmanager.LoggedIn += new SSTransactionManager.SettingsEventHandler(OnLoggedIn);

                        LoginData loginData = new LoginData();
                        // Both the name and the password must be non-empty; otherwise the else
                        // branch reports which one is missing.
                        if (Text_UserName != string.Empty && Text_Password != string.Empty)
                        {
                            string url = string.Empty;
                            string url2 = string.Empty;
                            string server = string.Empty;
                            string filePath = string.Empty;
                            string builtURL = string.Empty;

                            loginData.userName = Text_UserName;
                            loginData.password = Text_Password;
                            if (Text_ServerURL != null && Text_ServerURL != string.Empty)
                            {
                                // Detects an explicit http or https scheme, with forward or back
                                // slashes, followed by URL characters.
                                Regex regex = new Regex(@"((https?):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]+)");
                                if (regex.IsMatch(Text_ServerURL))
                                {
                                    url = Text_ServerURL;
                                    server = url.Replace("http://", "");
                                    filePath = server.Replace("https://", "");
                                    if (url.StartsWith("https://", StringComparison.Ordinal))
                                        builtURL = "https://" + filePath;
                                    else
                                        builtURL = Constant.Constant.HTTP + filePath;
                                }
                                else
                                {
                                    // Input with no recognisable scheme gets Constant.HTTP put in
                                    // front of it as-is.
                                    builtURL = Constant.Constant.HTTP + Text_ServerURL;
                                }
                                Text_ServerURL = builtURL;
                                loginData.domain = Text_ServerURL;
                                loginData.transactionType = TransactionType.ETransLogin;
                                // Credentials and the normalised URL are persisted before the
                                // server answers, so they are saved even if this login attempt
                                // fails.
                                if (ConfInstance != null)
                                {
                                    ConfInstance.UserId = Text_UserName;
                                    ConfInstance.Password = Text_Password;
                                    ConfInstance.ServerURL = Text_ServerURL;
                                    ConfInstance.Store();
                                    this.Cursor = Cursors.Wait;

                                    // The transaction runs on its own STA thread so the UI thread
                                    // stays responsive during the network call.
                                    Thread th = new Thread(() =>
                                    {
                                        transmanager.EncodeTransaction(loginData);
                                    });
                                    th.SetApartmentState(ApartmentState.STA);
                                    th.Start();
                                }
                            }
                            else
                            {
                                // No URL was typed, so the user's domain is looked up from the
                                // email first. _Login is called again once a URL is known.
                                LoginWithOutDomainURL(loginData);
                            }
                        }
                        else
                        {
                            // Reached only when the name and URL passed the check above but the
                            // name or password is empty.
                            UnBlockUI();
                            if (Text_UserName == string.Empty && Text_Password == string.Empty)
                            {
                                CustomMessageBox customMessageBox = new CustomMessageBox();
                                customMessageBox.MessageBox(Constant.Constant.EnterDetails);
                            }
                            else if (Text_UserName == string.Empty)
                            {
                                CustomMessageBox customMessageBox = new CustomMessageBox();
                                customMessageBox.MessageBox(Constant.Constant.EnterloginId);
                            }
                            else if (Text_Password == string.Empty)
                            {
                                CustomMessageBox customMessageBox = new CustomMessageBox();
                                customMessageBox.MessageBox(Constant.Constant.EnterPassword);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the name is empty or not an email and no URL is set. The
                        // else branch below covers a non-email name with a password and no URL.
                        UnBlockUI();
                        if (Text_UserName == string.Empty && Text_Password == string.Empty)
                        {
                            CustomMessageBox customMessageBox = new CustomMessageBox();
                            customMessageBox.MessageBox(Constant.Constant.EnterDetails);
                        }
                        else if (Text_UserName == string.Empty)
                        {
                            CustomMessageBox customMessageBox = new CustomMessageBox();
                            customMessageBox.MessageBox(Constant.Constant.EnterloginId);
                        }
                        else if (Text_Password == string.Empty)
                        {
                            CustomMessageBox customMessageBox = new CustomMessageBox();
                            customMessageBox.MessageBox(Constant.Constant.EnterPassword);
                        }
                        else
                        {
                            // Opening the advanced panel shows the domain URL field, which a
                            // non-email user name requires.
                            image_advanced_option_MouseLeftButtonUp(null, null);

                            CustomMessageBox customMessageBox = new CustomMessageBox();
                            customMessageBox.MessageBox(Constant.Constant.EnterEmail);
                        }
                        UnBlockUI();
                    }
                }
                else
                {
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    customMessageBox.MessageBox(Constant.Constant.NO_Network_Connectivity);
                }
            }
            return true;
        }
        /// <summary>
        /// Disables every way of starting another login and swaps the Login button for the progress
        /// bar until UnBlockUI runs.
        /// </summary>
        void BlockUI()
        {
            brd_sso_login.IsEnabled = false;
            Login.IsEnabled = false;
            SignUp.IsEnabled = false;
            Login.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Public so other windows can restore the screen. It also resets the wait cursor set
        /// before each request.
        /// </summary>
        public void UnBlockUI()
        {
            Login.IsEnabled = true;
            brd_sso_login.IsEnabled = true;
            SignUp.IsEnabled = true;
            Login.Visibility = Visibility.Visible;
            progressBar.Visibility = Visibility.Collapsed;
            this.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Sends only the user name, with the ETransGetDomain transaction type. The answer comes
        /// back through GetDomainURl on the worker thread.
        /// </summary>
        void LoginWithOutDomainURL(LoginData _data)
        {
            try
            {
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.getDomainURL += new SSTransactionManager.GetDomainURL(GetDomainURl);

                GetDomainData getDomainData = new GetDomainData();
                getDomainData.transactionType = TransactionType.ETransGetDomain;
                getDomainData.userName = _data.userName;
                this.Cursor = Cursors.Wait;
                Thread th = new Thread(() =>
                {
                    transmanager.EncodeTransaction(getDomainData);
                });
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                // Only failures while setting up the request are caught here; errors during the
                // transaction itself surface through the callback.
                Utilityhelper.WriteToLogFile("LoginWithOutDomainURL " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Runs on the worker thread. Parsing happens here, and only the control updates are sent
        /// to the dispatcher.
        /// </summary>
        private void GetDomainURl(bool error, string message, string error_code)
        {
            try
            {
                // The JSON is turned into a DataSet whose tables are named after its objects, so
                // "error" and "ms_response" are checked as table names.
                DataSet ds = DataTableHelper.GetDataFromJSON(message, "");
                string errorString = string.Empty;

                //Handling for Error Messages
                if (ds.Tables.Contains("error"))
                {
                    DataRowCollection dataErrors = ds.Tables["error"].Rows;
                    // Keeps only the first error message found; the break stops the scan after it.
                    foreach (DataRow item in dataErrors)
                    {
                        if (item.Table.Columns.Contains("message"))
                        {
                            errorString = item["message"].ToString();
                            break;
                        }
                    }
                }
                //Handling for valid scenario
                if (ds.Tables.Contains("ms_response"))
                {
                    // The domain is read from the first row of the table at index 0, not from the
                    // table looked up by name.
                    DataTable dataTable = ds.Tables[0];
                    string domainURL = dataTable.Rows[0]["domain_url"].ToString();
                    // With the domain field now filled, the second _Login call takes the direct
                    // path that posts the login itself.
                    Dispatcher.BeginInvoke(new Action(() =>
                   {
                       this.textBox_domainUrl.Text = domainURL;
                       _Login(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                   }));
                }
                else//Creating fake URL
                {
                    // When the server returned no domain, either its error message is shown or a
                    // URL is built from the email address.
                    CreateDomainUrlEmail(errorString);//And doing login with fake constructed URL
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetDomainURl " + ex.Message, true, true, Utilityhelper.LogType.Error);
                // Any failure here, including a parse error or a missing domain_url column,
                // unblocks the screen and shows the no-network message.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    UnBlockUI();
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    customMessageBox.MessageBox(Constant.Constant.No_Network);
                }));
            }
        }
        /// <summary>
        /// Everything runs on the UI thread because it reads and writes the text boxes.
        /// </summary>
        private void CreateDomainUrlEmail(string errorstring = "")
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    string domainURl = Utilityhelper.GetUrl(textBox_emailid.Text);
                    // A non-empty error text from the domain lookup means the login stops here and
                    // shows that text to the user.
                    if (errorstring.Length > 0)
                    {
                        UnBlockUI();
                        CustomMessageBox customMessageBox = new CustomMessageBox();
                        customMessageBox.MessageBox(errorstring);
                    }
                    else
                    {
                        textBox_domainUrl.Text = domainURl;
                        // Marks the URL as generated, so opening the advanced panel later clears
                        // it instead of showing a derived address as if the user had typed it.
                        UrlClientCreated = true;
                        _Login(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                    }
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateDomainUrlEmail " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Raised on the worker thread, so all handling is moved to the UI thread. A message of
        /// zero or one character counts as no message.
        /// </summary>
        public void OnLoggedIn(bool error, string message, string error_code)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
           {
               if (message.Length > 1)
               {
                   // A redirect answer names a different server. The "Redirect‡" prefix and the
                   // "/api/login.json" suffix are removed to leave the new base URL.
                   if (message.StartsWith("Redirect‡"))
                   {
                       string tempString1 = message.Replace("Redirect‡", "");
                       string tempString2 = tempString1.Replace("/api/login.json", "");
                       textBox_domainUrl.Text = tempString2;
                       // Login is still disabled by BlockUI, so it is re-enabled first. Otherwise
                       // Login_Click's IsEnabled guard would drop the retry.
                       Login.IsEnabled = true;
                       Login_Click(null, null);
                       return;
                   }
                   else if (message.StartsWith("CLEARDOMAINURL"))
                   {
                       // The server asked for the domain to be forgotten, so the box is emptied
                       // and the screen unlocked without showing a message.
                       textBox_domainUrl.Text = string.Empty;
                       UnBlockUI();
                       return;
                   }

                   // Any other message is shown and tracked as a failure. The success check below
                   // runs separately, based only on the error flag.
                   if (error_code == "AUTHENTICATION_ERROR")
                   {
                       CustomMessageBox customMessageBox = new CustomMessageBox();
                       customMessageBox.MessageBox(Constant.Constant.EnterValid_Id_password);
                       image_advanced_option_MouseLeftButtonUp(null, null);
                   }
                   else if (error_code == "DOMAIN_SUSPENDED")
                   {
                       CustomMessageBox customMessageBox = new CustomMessageBox();
                       customMessageBox.MessageBox(Constant.Constant.AccountSuspanded);
                       image_advanced_option_MouseLeftButtonUp(null, null);
                   }
                   else
                   {
                       CustomMessageBox customMessageBox = new CustomMessageBox();
                       customMessageBox.MessageBox(message);
                       image_advanced_option_MouseLeftButtonUp(null, null);
                   }
                   if (CSharpAnalytics.AutoMeasurement.Client != null)
                       CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN, Constant.Constant.FAILED + " --Error" + message);
               }
               if (!error)
               {
                   this.Cursor = Cursors.Arrow;
                   AppConfig conf = AppConfig.GetInstance();

                   // Success also needs a session cookie to be present in AppConfig. Without one,
                   // the handler only unblocks the screen.
                   if (conf.SessionCookie.Length > 0)
                   {
                       // Resumes whatever action triggered the login prompt, as registered through
                       // pre_Login.
                       if (mS_Editor != null)
                           mS_Editor.UploadImageToServer(true, null);
                       if (controlStrip != null)
                           controlStrip.image_upload_MouseLeftButtonDown(null, null);
                       if (mS_Uploader != null)
                           mS_Uploader.Checkfile(Constant.Constant.Runtime_ArgumentList);

                       var isfirstlogin = conf.IsFirstLogin.ToString();
                       try
                       {
                           if (CSharpAnalytics.AutoMeasurement.Client != null)
                               CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN, Constant.Constant.SUCCESS);
                           // IsFirstLogin is converted to text and checked for "Y". The
                           // set-password dialog is modal, so AfterLogin waits until it closes.
                           if (isfirstlogin.Contains("Y"))
                           {
                               MS_SetPassword setPassword = new MS_SetPassword(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                               setPassword.ShowDialog();
                           }

                           Utilityhelper.SetDataTORegistry(textBox_emailid.Text, textBox_domainUrl.Text);
                           conf.SSOLogin = false;//We are resetting as this will be SSO in SSO login
                           AfterLogin(conf);
                       }
                       catch
                       {
                           if (CSharpAnalytics.AutoMeasurement.Client != null)
                               CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN, Constant.Constant.FAILED + " --Error" + message);
                       }
                   }
               }
               // Runs for every outcome that is not a redirect or a domain clear, including
               // success.
               UnBlockUI();
               this.Cursor = Cursors.Arrow;
           })
           );
        }
        /// <summary>
        /// Checks for Configuration API and enables feature based on its settings
        /// </summary>
        private void FireConfigurationAPI()
        {
            // Sends a ConfigurationData request; the feature flags are applied in
            // OnConfigurationRecieved.
            try
            {
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.GetConfiguration += new SSTransactionManager.GetConfigurationHandler(OnConfigurationRecieved);
                ConfigurationData configData = new ConfigurationData();

                Thread newTh = new Thread(() =>
                {
                    transmanager.EncodeTransaction(configData);
                });
                newTh.SetApartmentState(ApartmentState.STA);
                newTh.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("FireConfigurationAPI " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Each flag is updated only when its whole path ms_response.configuration.&lt;flag&gt;
        /// exists. Dynamic member access on a JObject yields null for missing properties, so absent
        /// flags keep their current values.
        /// </summary>
        private void OnConfigurationRecieved(bool error, string str)
        {
            try
            {
                if (!error)
                {
                    dynamic json = JObject.Parse(str);
                    AppConfig conf = AppConfig.GetInstance();
                    if (json.ms_response != null && json.ms_response.configuration != null && json.ms_response.configuration.is_auto_upgrade_allowed != null)
                    {
                        conf.IsAutoUpgradeEnabled = Utilityhelper.GetBoolFromString((string)json.ms_response.configuration.is_auto_upgrade_allowed);
                    }
                    if (json.ms_response != null && json.ms_response.configuration != null && json.ms_response.configuration.is_tt_cloud_upload_allowed != null)
                    {
                        conf.IsTTCloudUploadEnabled = Utilityhelper.GetBoolFromString((string)json.ms_response.configuration.is_tt_cloud_upload_allowed);
                    }
                }

            }
            catch (Exception ex)
            {
                // A body that is not valid JSON makes JObject.Parse throw, which is only logged,
                // and the configuration stays unchanged.
                Utilityhelper.WriteToLogFile("OnConfigurationRecieved " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Common finish for both credential and SSO login. It brings up the capture history window
        /// whether it was hidden or already visible, then starts the follow-up work.
        /// </summary>
        void AfterLogin(AppConfig Accountconf)
        {
            MS_CaptureHistory captureHistory = MS_CaptureHistory.Instance;
            if (captureHistory.Visibility == Visibility.Collapsed || captureHistory.Visibility == Visibility.Hidden)
                captureHistory.Show();
            else
                captureHistory.Activate();
            // The follow-up steps run in order on the UI thread. The configuration and invite-link
            // requests start their own threads and do not wait for each other.
            captureHistory.CheckForUpdate();

            captureHistory.AfterSuccessFullyLogin();
            CheckFenroDorAccount(Accountconf);
            MyPlan myPlan = MyPlan.Instance;
            if (myPlan != null)
                myPlan.GetCurrentStatus_Time_Stograge();
            FireConfigurationAPI();
            SendRequest_InviteSignLink();

            captureHistory.RegisterAllShortcutKeysAndGetInvalidKeys();
        }

        private void CheckFenroDorAccount(AppConfig conf)
        {
            try
            {
                if (conf.ServerURL.Length > 0)
                {
                    string[] hostParts = conf.ServerURL.Split(new[] { '.' });
                    // The comparison is case-insensitive because the part is upper-cased before it
                    // is matched against the two constants. A URL without any dot makes index
                    // Length - 2 negative. The exception is logged and the flag keeps its previous
                    // value.
                    if (hostParts.Length != 0 && ((hostParts[hostParts.Length - 2].ToUpper().Equals(Constant.Constant.TinyTake_Upper)) || (hostParts[hostParts.Length - 2].ToUpper().Equals(Constant.Constant.TinyTakeQa_Upper))))
                    {
                        Constant.Constant.IsMangoAppAccount = false;
                    }
                    else
                    {
                        Constant.Constant.IsMangoAppAccount = true;
                    }

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CheckFenroDorAccount" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Hitting Api to get Sign Up Invitation Link
        /// </summary>
        private void SendRequest_InviteSignLink()
        {
            // Fire-and-forget request. Its result only sets the shared invite link in
            // GetSignUpURL.
            try
            {
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.getSignUpURL += new SSTransactionManager.GetSignUpURL(GetSignUpURL);
                GetSignUpData getSignUpData = new GetSignUpData();
                Thread th = new Thread(() =>
                {
                    transmanager.EncodeTransaction(getSignUpData);
                });
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SendRequest_InviteSignLink Ms_Invite" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Invoked when InviteSignlink is Recieved from server
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        /// <param name="error_code"></param>
        private void GetSignUpURL(bool error, string message, string error_code)
        {
            // Runs on the worker thread and has no exception handling of its own. The link is read
            // from the first row of table 0 once an "ms_response" table is present.
            DataSet ds = DataTableHelper.GetDataFromJSON(message, "");

            if (ds.Tables.Contains("ms_response"))
            {
                DataTable dataTable = ds.Tables[0];
                string Invitelink = dataTable.Rows[0]["promotional_link"].ToString();
                Constant.Constant.SIGNUP_INVITELINK = Invitelink;
            }
        }

        public void ShowBubble(string msg)
        {
            try
            {
                // The balloon is requested with a 20000 ms timeout, and the text is the given
                // message followed by " successfully logged in". Any failure is silently ignored.
                Constant.Constant.notifyIcon.ShowBalloonTip(20000, Constant.Constant.AppName_ShortForm, msg + " successfully logged in", System.Windows.Forms.ToolTipIcon.Info);
            }
            catch { }
        }

        /// <summary>
        /// To Move to Advance Option page when pressed arrow key
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBlock_advanced_options_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            image_advanced_option_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// For Key Enter listener
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Pressing Enter anywhere in the control submits the form. While a login is running,
            // Login_Click's IsEnabled check ignores it.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Login_Click(null, null);
            }
        }

        /// <summary>
        /// To open Help Link for Login
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grid_help_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Help);
        }

        /// <summary>
        /// when forgot password is ckicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBlock_forgot_password_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string email = string.Empty;
            // The email is passed on only when it is real input, meaning black text; the gray hint
            // is never used.
            if (textBox_emailid.Text.Length > 0 && textBox_emailid.Foreground == Brushes.Black)
            {
                email = textBox_emailid.Text;
            }
            MS_ForgotPassword forgotPassword = new MS_ForgotPassword(email);
            // Lets the modeless WPF window receive keyboard input when it is opened alongside
            // Windows Forms code, as System.Windows.Forms.Integration requires.
            ElementHost.EnableModelessKeyboardInterop(forgotPassword);
            forgotPassword.Topmost = true;
            forgotPassword.Show();
        }
        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Closing(System.Object sender, System.ComponentModel.CancelEventArgs e)
        {
        }
        public void SetDPI()
        {
            PresentationSource source = PresentationSource.FromVisual(this);

            if (source != null)
            {
                const double dpiForScaleOne = 96;
                var m11 = (dpiForScaleOne * source.CompositionTarget.TransformToDevice.M11);
                var m22 = (dpiForScaleOne * source.CompositionTarget.TransformToDevice.M22);
            }
        }

        private void Advanced_Click(object sender, RoutedEventArgs e)
        {
            image_advanced_option_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// After SignUp clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SignUp_Click(object sender, RoutedEventArgs e)
        {
            // Reuses the sign-up window kept in Constant.SignUp when one exists; otherwise a new
            // one is created.
            if (Constant.Constant.SignUp == null)
            {
                MS_SignUp signUp = new MS_SignUp();
                ElementHost.EnableModelessKeyboardInterop(signUp);
                signUp.Show();
            }
            else
                Constant.Constant.SignUp.Activate();
        }

        /// <summary>
        /// Change border background brush on mouse over
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                Border border = sender as Border;

                if (border != null)
                {
                    // The hover colour is parsed from a constant string each time. A conversion
                    // failure is logged, and the background is left as it was.
                    border.Background = (new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseEnterBackgroundGray) as SolidColorBrush);

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.Border_MouseEnter ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// change border background brush on mouse leave
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Border_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                Border border = sender as Border;

                if (border != null)
                {
                    border.Background = (new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseLeaveBackgroundGray) as SolidColorBrush);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.Border_MouseLeave ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// For SSO login
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SSO_Login_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The shared SSO window gets a reference to this control and is shown modally.
            SSOAuthenticationWindow webBrowser = SSOAuthenticationWindow.Instance;
            webBrowser.Topmost = true;
            webBrowser.uC_Login = this;
            webBrowser.ShowDialog();
        }

        /// <summary>
        /// Invoked when SSO login is successfull and we are loading usser data 
        /// </summary>
        /// <param name="siteURL"></param>
        internal void GetUserData(string siteURL, object LOGIN_METHOD_SSO, string SESSION_ID, string COOKIE)
        {
            try
            {
                // The UI stays blocked until OnLoggedIn_SSO reports the outcome.
                BlockUI();
                bool network = NetworkInterface.GetIsNetworkAvailable();
                if (network)
                {
                    var config = AppConfig.GetInstance();
                    config.ServerURL = siteURL;
                    config.Store();
                    // The two arguments play different roles. COOKIE is kept in session_id and
                    // later stored as SessionCookie, while SESSION_ID is the value sent in the
                    // request's COOKIE field.
                    session_id = COOKIE;
                    SSTransactionManager transmanager = new SSTransactionManager();
                    // OnLoggedIn_SSO receives the profile response on the worker thread started
                    // below.
                    transmanager.LoggedIn_SSO += new SSTransactionManager.SettingsEventHandlerSSO(OnLoggedIn_SSO);

                    LoginDataSSO loginData = new LoginDataSSO();
                    loginData.domain = siteURL;
                    loginData.COOKIE = SESSION_ID;
                    Thread th = new Thread(() =>
                    {
                        transmanager.EncodeTransaction(loginData);
                    });
                    th.SetApartmentState(ApartmentState.STA);
                    th.Start();
                }
                else
                {
                    CustomMessageBox customMessageBox = new CustomMessageBox();
                    customMessageBox.MessageBox(Constant.Constant.NO_Network_Connectivity);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.GetUserData ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Invoked when Minimal Profile Profile API is recieved 
        /// </summary>
        private void OnLoggedIn_SSO(bool error, string message, string error_code)
        {
            // The response arrives on the worker thread, so the profile is applied on the UI
            // thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

                if (!error)
                {
                    var config = AppConfig.GetInstance();
                    DataSet data = DataTableHelper.GetDataFromJSON(message, "");
                    if (data != null)
                    {
                        if (data.Tables.Contains("minimal_profile"))
                        {
                            DataTable ms_response = data.Tables["minimal_profile"];
                            // Profile fields come from the first row of "minimal_profile". The id
                            // must be numeric for Convert.ToInt32 to succeed.
                            config.Email = ms_response.Rows[0]["email"].ToString();
                            config.UserName = Utilityhelper.GetSpecialCharactersFromString(ms_response.Rows[0]["name"].ToString());
                            config.ProfilePic = ms_response.Rows[0]["image_url"].ToString();
                            config.ID = Convert.ToInt32(ms_response.Rows[0]["id"].ToString());
                            config.SSOLogin = true;
                            // Stored credentials are cleared because this login is based on a
                            // session rather than a password. The cookie kept by GetUserData
                            // becomes the session.
                            config.UserId = string.Empty;
                            config.Password = string.Empty;
                            config.SessionCookie = session_id;
                            config.Store();
                            // The same finish as a credential login, except that the resume
                            // actions and the first-login check in OnLoggedIn do not run here.
                            AfterLogin(config);
                        }
                        else
                        {
                            ConnectorHelper.ShowMessage(Constant.Constant.No_Network, "TinyTake by FenroDor", "OK", "Error", null);
                        }
                    }
                }
                else
                {
                    // A failed profile request unlocks the screen and shows the generic no-network
                    // message.
                    UnBlockUI();
                    ConnectorHelper.ShowMessage(Constant.Constant.No_Network, "TinyTake by FenroDor", "OK", "Error", null);
                }
            }));
        }

        /// <summary>
        /// Hitting Login api automatically for first time login and having saved credentials in registry
        /// </summary>
        /// <param name="ID">UserName</param>
        /// <param name="PSWD">Password</param>
        /// <param name="URL">Domain URL</param>
        internal void Login_Auto(string ID, string PSWD, string URL)
        {
            try
            {
                // Foreground colours are not changed here, so if the boxes still carry gray hint
                // styling, Login_Click treats them as unfilled.
                textBox_emailid.Text = ID;
                textBox_password.Password = PSWD;
                textBox_domainUrl.Text = URL;
                Login_Click(null, null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.Login_Auto ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Login with old session
        /// </summary>
        /// <param name="Cookies">Cookies containing full set of session i.e key and value both</param>
        /// <param name="SessionID">Only contains session id</param>
        /// <param name="URL">Domain URL</param>
        internal void Login_Auto_With_Session(string Cookies, string SessionID, string URL)
        {
            try
            {
                // Kept in fields because OnFetch needs them as a fallback, and it has no other
                // access to these arguments.
                tempSession = SessionID;
                tempCookies = Cookies;
                tempURL = URL;
                // EncodeTransaction is called directly inside FetchNewSession, so this runs on the
                // caller's thread, unlike the other requests.
                SessionID = FetchNewSession(SessionID, URL);

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.Login_Auto_With_Session ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Fetch New session for login when SSO = true, so as to avoid crashing of app on invalidation of older one by server whilein SSO case
        /// </summary>
        /// <param name="SessionID">Old Session ID</param>
        /// <param name="URL">Domain URL</param>
        /// <returns></returns>
        private string FetchNewSession(string SessionID, string URL)
        {
            try
            {
                // A fresh manager is created for each call, and OnFetch is attached to its
                // fetchSession event before the request is sent.
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.fetchSession -= OnFetch;
                transmanager.fetchSession += OnFetch;
                FetchData fetchData = new FetchData();
                fetchData.domain = URL;
                fetchData.COOKIE = SessionID;
                transmanager.EncodeTransaction(fetchData);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.FetchNewSession ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            // The result is delivered only through OnFetch; the returned value is always an empty
            // string.
            return string.Empty;
        }

        /// <summary>
        /// Invoked when Fetch Session is Recieved from server
        /// </summary>
        /// <param name="error"></param>
        /// <param name="message"></param>
        private void OnFetch(bool error, string message)
        {
            // Both branches save the URL with SSOLogin set and continue through GetUserData; they
            // differ only in which session values are passed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // When the response contains the expected marker, it is used as the new
                    // cookie. The text after its last '=' is used as the session id.
                    if (message.Contains("felix"))
                    {
                        var config = AppConfig.GetInstance();
                        config.ServerURL = tempURL;
                        config.SSOLogin = true;
                        config.Store();
                        GetUserData(tempURL, null, message.Substring(message.LastIndexOf("=") + 1), message);//when a new session is achieved GetUserData is called
                    }
                    else
                    {
                        var config = AppConfig.GetInstance();
                        config.ServerURL = tempURL;
                        config.SSOLogin = true;
                        config.Store();
                        // Without a new session, the values saved by Login_Auto_With_Session are
                        // reused.
                        GetUserData(tempURL, null, tempSession, tempCookies);//when a new session is not achievable i.e server gives null then we use older session
                    }

                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("CaptureHistory.OnFetch ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        /// <summary>
        /// To send logoutrequest to server
        /// </summary>
        /// <param name="conf"></param>
        internal void LogoutRequest(AppConfig conf)
        {
            try
            {
                // The session id is the text after the last '='. For "name=value" that is "value";
                // with no '=' present, LastIndexOf returns -1, so the whole cookie is used. An
                // empty cookie sends nothing.
                string sessionID = conf.SessionCookie.Substring(conf.SessionCookie.LastIndexOf("=") + 1);
                if (!string.IsNullOrEmpty(sessionID))
                {
                    SSTransactionManager transmanager = new SSTransactionManager();
                    LogoutData logoutData = new LogoutData();
                    logoutData.domain = conf.ServerURL;
                    logoutData.COOKIE = sessionID;
                    // The logout request runs on its own thread and has no result handler.
                    Thread th = new Thread(() =>
                    {
                        transmanager.EncodeTransaction(logoutData);
                    });
                    th.SetApartmentState(ApartmentState.STA);
                    th.Start();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CaptureHistory.OnFetch ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AppConfig conf = AppConfig.GetInstance();
            if (conf != null)
            {
                string serverurl = conf.ServerURL;
                if (serverurl.Length > 0)
                {
                    // Matching is case-insensitive. A saved server URL containing any of the six
                    // listed host fragments is erased, so the next login without a URL goes back
                    // to the email-based domain lookup.
                    if (serverurl.ToLower().Contains("gmail.fenrodor.example") || serverurl.ToLower().Contains("yahoo.fenrodor.example") || serverurl.ToLower().Contains("hotmail.fenrodor.example") || serverurl.ToLower().Contains("rediff.fenrodor.example") || serverurl.ToLower().Contains("msn.fenrodor.example") || serverurl.ToLower().Contains("live.fenrodor.example"))
                    {
                        conf.ServerURL = string.Empty;
                        textBox_domainUrl.Text = string.Empty;
                        conf.Store();
                    }
                }
            }
        }
    }
    #endregion
}
