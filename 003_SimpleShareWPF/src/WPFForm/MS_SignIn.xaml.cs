/*
 * Runs the sign-in window, a single shared instance, that turns an email, a password and an
 * optional server URL into a login request on a background thread and reacts to the server's
 * reply. `_Login` checks the input, writes the normalized URL and the credentials to `AppConfig`,
 * and hands a `LoginData` to `SSTransactionManager`; `OnLoggedIn` then handles the reply on the UI
 * thread. When no URL is given, a domain lookup (`GetDomainURl`) runs first, or a URL is derived
 * from the email (`CreateDomainUrlEmail`), and `_Login` is called again with it. After a
 * successful login the window closes, resumes any action registered through `pre_Login`, and
 * starts requests for account status and the sign-up invite link.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CSharpAnalytics;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video;
using SimpleShareWPF.WPFForm.History;
using MessageBox = System.Windows.Forms.MessageBox;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    ///     Interaction logic for MS_SignIn.xaml
    /// </summary>
    public partial class MS_SignIn : Window
    {
        #region Variables

        /// <summary>
        ///     Delegate method to update UI
        /// </summary>
        private delegate void UpdateUIDelegate();

        /// <summary>
        /// Lazily creates the shared window on first access. The Closing handler resets the backing
        /// field, so the next access after a close builds a fresh window rather than reusing a
        /// closed one.
        /// </summary>
        public static MS_SignIn Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MS_SignIn();
                    // Lets the WPF window receive keyboard input when it is shown modelessly from
                    // a Windows Forms message loop. Without this, typing into the text boxes could
                    // be lost.
                    ElementHost.EnableModelessKeyboardInterop(instance);
                }
                return instance;
            }
        }

        /// <summary>
        /// Backing field for `Instance`. It is set to null in `MS_SignIn_Closing`.
        /// </summary>
        private static MS_SignIn instance;

        /// <summary>
        /// Caller registered through `pre_Login`. After a successful login, its upload handler is
        /// invoked so the upload that needed sign-in continues.
        /// </summary>
        private MS_Editor mS_Editor = null;

        private MS_Setting mS_settings = null;

        /// <summary>
        /// Also registered through `pre_Login`. On success, `Checkfile` is re-run with the runtime
        /// argument list.
        /// </summary>
        private MS_Uploader mS_Uploader = null;
        /// <summary>
        /// Also registered through `pre_Login`. On success, its upload click handler is replayed.
        /// </summary>
        private VideoControlStrip controlStrip = null;
        private MS_SignIn mS_signIn = null;
        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="MS_SignIn" /> class.
        /// </summary>
        public MS_SignIn()
        {
            InitializeComponent();
            // Each field first shows hint text in gray. Gray foreground is the marker used
            // throughout this class to mean "still a hint, not user input".
            textBox_emailid.Text = Constant.Constant.UserName_Hint;
            textBox_password.Password = Constant.Constant.Password_Hint;
            textBox_domainUrl.Text = Constant.Constant.ServerUrl_Hint;
            textBox_emailid.Foreground = Brushes.Gray;
            textBox_password.Foreground = Brushes.Gray;
            textBox_domainUrl.Foreground = Brushes.Gray;

            // Saved credentials from the configuration replace the hints when a config instance
            // exists, and the text turns black so they count as real input for `Login_Click`.
            AppConfig appConfig = AppConfig.GetInstance();

            if (appConfig != null)
            {
                textBox_emailid.Text = appConfig.UserId;
                textBox_password.Password = appConfig.Password;
                textBox_domainUrl.Text = appConfig.ServerURL;

                textBox_emailid.Foreground = Brushes.Black;
                textBox_password.Foreground = Brushes.Black;
                textBox_domainUrl.Foreground = Brushes.Black;
            }

            SetDPI();
            if (AutoMeasurement.Client != null)
            {
                // Reports this window as a screen view under its type name, only when the
                // analytics client was set up.
                AutoMeasurement.Client.TrackScreenView(GetType().Name);
            }
            // Hooks Closing so the singleton field is cleared whichever path closes the window
            // (exit icon, close grid, sign-up, forgot password or successful login).
            Closing += MS_SignIn_Closing;

        }

        private void MS_SignIn_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the field makes `Instance` construct a new window next time, because a
            // closed WPF window cannot be shown again.
            instance = null;
        }

        #endregion

        #region Events

        /// <summary>
        ///     Handles the MouseLeftButtonUp event of the image_advanced_option control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void image_advanced_option_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Swaps the "advanced" link for the server URL label and box. `_Login` and
            // `OnLoggedIn` also call this to reveal the URL field after a failure.
            textBlock_Advance.Visibility = Visibility.Collapsed;
            textBlock_domainUrl.Visibility = Visibility.Visible;
            textBox_domainUrl.Visibility = Visibility.Visible;

            // A URL that `CreateDomainUrlEmail` derived from the email is cleared here, so the
            // user starts from an empty field instead of the guessed value. The flag is reset so
            // this happens only once per derived URL.
            if (UrlClientCreated)
            {
                textBox_domainUrl.Text = "";
                UrlClientCreated = false;
            }
        }

        /// <summary>
        ///     Handles the Click event of the Login control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs" /> instance containing the event data.</param>
        private void Login_Click(object sender, RoutedEventArgs e)
        {
            // `_Login` disables the button while a request is in flight. Because Enter key presses
            // and redirects also come through here, this check stops a second request from
            // starting.
            if (Login.IsEnabled)
            {
                // Proceeds only when the checked fields have black foreground, meaning they hold
                // typed or saved values rather than hint text.
                if (textBox_emailid.Foreground != Brushes.Gray && textBox_emailid.Foreground != Brushes.Gray
                    && textBox_domainUrl.Foreground != Brushes.Gray && textBox_domainUrl.Foreground != Brushes.Gray)
                {
                    _Login(textBox_emailid.Text, textBox_password.Password,
                        textBox_domainUrl.Text);
                }
                else
                {
                    // Any field still showing its hint produces the generic "enter details"
                    // message instead of a login attempt.
                    var msgObj = new CustomMessageBox();
                    msgObj.MessageBox(Constant.Constant.EnterDetails);
                }
            }
        }

        /// <summary>
        ///     Handles the MouseLeftButtonUp event of the image_exit control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void image_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clears the shared current-file path before closing, so no pending file is carried
            // over from this sign-in.
            Constant.Constant.Path_CurrentFile = string.Empty;
            Close();
        }

        /// <summary>
        ///     Handles the GotMouseCapture event of the textBox_emailid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void textBox_emailid_GotMouseCapture(object sender, MouseEventArgs e)
        {
            // On first click into a field still showing its hint, the hint is wiped and the text
            // turns black. Later clicks leave typed text alone.
            if (textBox_emailid.Foreground == Brushes.Gray)
            {
                textBox_emailid.Text = "";
                textBox_emailid.Foreground = Brushes.Black;
            }
        }

        /// <summary>
        ///     Handles the GotMouseCapture event of the textBox_password control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs" /> instance containing the event data.</param>
        private void textBox_password_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (textBox_password.Foreground == Brushes.Gray)
            {
                textBox_password.Password = "";
                textBox_password.Foreground = Brushes.Black;
            }
        }

        private void textBox_domainUrl_GotMouseCapture(object sender, MouseEventArgs e)
        {
            if (textBox_domainUrl.Foreground == Brushes.Gray)
            {
                textBox_domainUrl.Text = "";
                textBox_domainUrl.Foreground = Brushes.Black;
            }
        }


        /// <summary>
        ///     Handles the GotKeyboardFocus event of the textBox_emailid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///     The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs" /> instance containing the
        ///     event data.
        /// </param>
        private void textBox_emailid_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
        }

        /// <summary>
        ///     Handles the GotKeyboardFocus event of the textBox_password control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">
        ///     The <see cref="System.Windows.Input.KeyboardFocusChangedEventArgs" /> instance containing the
        ///     event data.
        /// </param>
        private void textBox_password_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Keyboard focus reuses the mouse-capture logic, so tabbing into the password box also
            // clears its hint. Null arguments are fine because the handler ignores them.
            textBox_password_GotMouseCapture(null, null);
        }

        private void textBox_domainUrl_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Same hint-clearing behaviour for the server URL box when it is reached by keyboard.
            textBox_domainUrl_GotMouseCapture(null, null);
        }

        /// <summary>
        ///     Handles the MouseLeftButtonUp event of the image_help control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void image_help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Login_Help);
        }

        /// <summary>
        ///     Handles the MouseDown event of the grid_header control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void grid_header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a left-button press starts a window drag. `DragMove` throws if the left
                // button is no longer down, and the empty catch swallows that.
                if (e.ChangedButton == MouseButton.Left)
                    DragMove();
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Handles the MouseLeftButtonDown event of the button2 control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs" /> instance containing the event data.</param>
        private void button2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Reuses an open sign-up window kept in a shared constant rather than opening a second
            // one. The sign-in window closes in both cases.
            if (Constant.Constant.SignUp == null)
            {
                var win = new MS_SignUp();
                ElementHost.EnableModelessKeyboardInterop(win);
                win.Show();
            }
            else
            {
                Constant.Constant.SignUp.Activate();
            }
            Close();
        }

        /// <summary>
        /// Records which caller wanted a login so `OnLoggedIn` can resume its action. Each
        /// recognised type fills its own field; an object of any other type changes nothing.
        /// </summary>
        public void pre_Login(Object Class)
        {
            if (Class is MS_Editor)
            {
                this.mS_Editor = (MS_Editor)Class;
            }
            if (Class is MS_Uploader)
            {
                this.mS_Uploader = (MS_Uploader)Class;
            }
            if (Class is VideoControlStrip)
            {
                this.controlStrip = (VideoControlStrip)Class;
            }
        }
        /// <summary>
        /// Set when the server URL was derived from the email rather than typed or looked up.
        /// `image_advanced_option_MouseLeftButtonUp` reads it to clear that guess.
        /// </summary>
        private bool UrlClientCreated = false;
        /// <summary>
        /// Validates input, normalizes the server URL, saves credentials to `AppConfig` and starts
        /// the login request on a worker thread; the reply arrives in `OnLoggedIn`. With no URL it
        /// starts a domain lookup instead, whose callbacks call this method again with a URL filled
        /// in. It returns false only for the first check; every later path returns true, including
        /// validation messages and no network.
        /// </summary>
        public bool _Login(string Text_UserName, string Text_Password, string Text_ServerURL)
        {
            // A user name without "@" can only work with an explicit server URL. Without one, the
            // URL field is revealed and the user is asked for an email.
            if (!Text_UserName.Contains("@") && Text_ServerURL.Length == 0)
            {
                image_advanced_option_MouseLeftButtonUp(null, null);
                var msgObj = new CustomMessageBox();
                msgObj.MessageBox(Constant.Constant.EnterEmail);
                return false;
            }
            else
            {
                // Checks that any network interface is up before sending a request; otherwise only
                // a connectivity message is shown.
                bool _status = NetworkInterface.GetIsNetworkAvailable();
                if (_status)
                {
                    AppConfig appConfig = AppConfig.GetInstance();
                    if (Text_UserName != string.Empty && Regex.IsMatch(Text_UserName,
                        @"^[a-zA-Z][\w\.-]*[a-zA-Z0-9]@[a-zA-Z0-9][\w\.-]*[a-zA-Z0-9]\.[a-zA-Z][a-zA-Z\.]*[a-zA-Z]$")|| Text_ServerURL != string.Empty)
                    {
                        // Hides the button and shows the progress bar for the duration of the
                        // request. `OnLoggedIn` restores both when the reply arrives.
                        Login.IsEnabled = false;
                        Login.Visibility = Visibility.Hidden;
                        progressBar.Visibility = Visibility.Visible;
                        this.Topmost = false;
                        var manager = new SSTransactionManager();
                        // Subscribes the reply handler before the request starts, so the callback
                        // cannot be missed.
                        manager.LoggedIn += OnLoggedIn;
                        var data = new LoginData();
                        // Both credentials must be present. An empty user name or password falls
                        // through to the message branch below, which restores the button.
                        if (Text_UserName != string.Empty && Text_Password != string.Empty)
                        {
                            string urlpath = string.Empty;
                            string urlpath1 = string.Empty;
                            string urlpath2 = string.Empty;
                            string url = string.Empty;
                            string formattedUrl = string.Empty;

                            data.userName = Text_UserName;
                            data.password = Text_Password;
                            // An explicit URL is normalized and used directly; with no URL, the
                            // domain is looked up from the user name instead.
                            if (Text_ServerURL != null && Text_ServerURL != string.Empty)
                            {
                                // Detects a URL that already has an http or https scheme followed
                                // by slashes or backslashes. A bare host name skips to the else
                                // branch.
                                var regex2 = new Regex(@"((https?):((//)|(\\\\))+[\w\d:#@%/;$()~_?\+-=\\\.&]+)");
                                if (regex2.IsMatch(Text_ServerURL))
                                {
                                    urlpath = Text_ServerURL;

                                    urlpath1 = urlpath.Replace("http://", "");
                                    urlpath1 = urlpath1.Replace("https://", "");
                                    // Only an https input keeps https. Every other scheme match is
                                    // rebuilt with the `HTTP` constant.
                                    if (urlpath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                                    {
                                        formattedUrl = "https://" + urlpath1;
                                    }
                                    else
                                    {
                                        formattedUrl = Constant.Constant.HTTP + urlpath1;
                                    }
                                }
                                else
                                {
                                    // Input without a recognised scheme, such as "host.example",
                                    // gets the `HTTP` constant prefixed as it stands.
                                    formattedUrl = Constant.Constant.HTTP + Text_ServerURL;
                                }
                                Text_ServerURL = formattedUrl;
                                // The normalized URL becomes the login domain and is saved in the
                                // config, so the next launch pre-fills it.
                                data.domain = Text_ServerURL;
                                data.transactionType = TransactionType.ETransLogin;
                                if (appConfig != null)
                                {
                                    // The credentials and URL are stored before the request
                                    // starts, so a successful reply finds them already in
                                    // `AppConfig`.
                                    appConfig.UserId = Text_UserName;
                                    appConfig.Password = Text_Password;
                                    appConfig.ServerURL = Text_ServerURL;
                                    appConfig.Store();
                                    Cursor = Cursors.Wait;
                                    // `EncodeTransaction` runs on a new thread so the UI stays
                                    // responsive. Its callback, `OnLoggedIn`, marshals back with
                                    // the Dispatcher.
                                    var runParserMethod = new ThreadStart(() => { manager.EncodeTransaction(data); });
                                    var parserThread = new Thread(runParserMethod);
                                    // The worker thread is set to single-threaded apartment before
                                    // Start, because apartment state cannot be changed once a
                                    // thread is running.
                                    parserThread.SetApartmentState(ApartmentState.STA);
                                    parserThread.Start();
                                }
                            }
                            else
                            {
                                // With no URL, a domain lookup for the user name runs first. Its
                                // callback re-enters `_Login` once a URL is known.
                                LoginWithOutDomainURL(data);
                            }
                        }
                        else
                        {
                            // Restores the button and hides the progress bar before explaining
                            // which credential is missing, so the user can retry.
                            Login.IsEnabled = true;
                            Login.Visibility = Visibility.Visible;
                            progressBar.Visibility = Visibility.Collapsed;
                            if (Text_UserName == string.Empty && Text_Password == string.Empty)
                            {
                                var msgObj = new CustomMessageBox();
                                msgObj.MessageBox(Constant.Constant.EnterDetails);
                            }
                            else if (Text_UserName == string.Empty)
                            {
                                var msgObj = new CustomMessageBox();
                                msgObj.MessageBox(Constant.Constant.EnterloginId);
                            }
                            else if (Text_Password == string.Empty)
                            {
                                var msgObj = new CustomMessageBox();
                                msgObj.MessageBox(Constant.Constant.EnterPassword);
                            }
                        }
                    }
                    else
                    {
                        // Reached when the user name is not a valid email and no URL was given.
                        // The branches pick the most specific message, and only a non-empty
                        // invalid name also reveals the URL field.
                        Login.IsEnabled = true;
                        Login.Visibility = Visibility.Visible;
                        progressBar.Visibility = Visibility.Collapsed;
                        if (Text_UserName == string.Empty && Text_Password == string.Empty)
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.EnterDetails);
                        }
                        else if (Text_UserName == string.Empty)
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.EnterloginId);
                        }
                        else if (Text_Password == string.Empty)
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.EnterPassword);
                        }
                        else
                        {
                            // A name that is present but not an email gets the email prompt, and
                            // the URL field is revealed as the alternative.
                            image_advanced_option_MouseLeftButtonUp(null, null);
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.EnterEmail);
                        }
                        Login.IsEnabled = true;
                        Login.Visibility = Visibility.Visible;
                        progressBar.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    var msgObj = new CustomMessageBox();
                    msgObj.MessageBox(Constant.Constant.NO_Network_Connectivity);
                }
                // Reached for every path past the first check, so callers cannot use the return
                // value to tell success from a shown validation message.
                return true;
            }
        }

        /// <summary>
        ///     Logins the with out domain URL.
        /// </summary>
        /// <param name="_data">The _data.</param>
        private void LoginWithOutDomainURL(LoginData _data)
        {
            // Asks the server which domain belongs to the user name. `GetDomainURl` receives the
            // reply, and any setup failure is only logged.
            try
            {
                var manager = new SSTransactionManager();
                // The domain lookup reply goes to `GetDomainURl`, which either uses the returned
                // URL or derives one from the email.
                manager.getDomainURL += GetDomainURl;

                var data = new GetDomainData();
                data.transactionType = TransactionType.ETransGetDomain;
                // Only the user name is sent for the lookup; the password stays in the text box
                // for the second `_Login` call.
                data.userName = _data.userName;

                Cursor = Cursors.Wait;
                var runParserMethod = new ThreadStart(() => { manager.EncodeTransaction(data); });
                var parserThread = new Thread(runParserMethod);
                parserThread.SetApartmentState(ApartmentState.STA);
                parserThread.Start();
            }
            catch (Exception ec)
            {
                Utilityhelper.WriteToLogFile("LoginWithOutDomainURL " + ec.Message, true, true);
            }
        }

        /// <summary>
        ///     Gets the domainURL.
        /// </summary>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="message">The message.</param>
        /// <param name="error_code">The error_code.</param>
        /// <returns></returns>
        private void GetDomainURl(bool error, string message, string error_code)
        {
            try
            {
                // Parses the JSON reply into a `DataSet`. A table named "ms_response" signals that
                // the server knew a domain for this user.
                var CurrentTransfer = DataTableHelper.GetDataFromJSON(message, string.Empty);
                if (CurrentTransfer.Tables.Contains("ms_response"))
                {
                    DataTable dtTransfer = CurrentTransfer.Tables[0];
                    // Reads "domain_url" from the first row of the first table. A missing row or
                    // column throws and is only logged.
                    string domainURL = dtTransfer.Rows[0]["domain_url"].ToString();
                    // The callback may run off the UI thread, so the text box update and the
                    // repeated `_Login` call are marshalled to the Dispatcher. `_Login` now sees a
                    // non-empty URL and takes the explicit-URL path.
                    Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
                    {
                        textBox_domainUrl.Text = domainURL;
                        _Login(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                    }));
                }
                else
                {
                    // When the lookup returns no "ms_response" table, a URL is built from the
                    // email address instead.
                    CreateDomainUrlEmail();
                }
            }
            catch (Exception ec)
            {
                Utilityhelper.WriteToLogFile("GetDomainURl " + ec.Message, true, true);
            }
        }

        /// <summary>
        /// Builds a server URL from the email with `Utilityhelper.GetUrl` and retries the login
        /// with it on the UI thread. An empty result stops the chain without a retry.
        /// </summary>
        private void CreateDomainUrlEmail()
        {
            try
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    textBox_domainUrl.Text = Utilityhelper.GetUrl(textBox_emailid.Text);
                    if (textBox_domainUrl.Text.Length > 0)
                    {
                        // Marks the URL as derived, so opening the advanced options clears it
                        // before the user edits it.
                        UrlClientCreated = true;
                        _Login(textBox_emailid.Text, textBox_password.Password, textBox_domainUrl.Text);
                    }
                }));
            }
            catch (Exception ec)
            {
                Utilityhelper.WriteToLogFile("CreateDomainUrlEmail " + ec.Message, true, true);
            }
        }

        /// <summary>
        ///     Called when [loggedin admin].
        /// </summary>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="message">The message.</param>
        /// <param name="error_code">The error_code.</param>
        public void OnLoggedIn(bool error, string message, string error_code)
        {
            // All handling runs on the UI thread through the Dispatcher, because the reply arrives
            // from the worker thread that ran `EncodeTransaction`. The message check and the error
            // flag check below are independent: the first shows any message longer than one
            // character, and the second runs the success path whenever the flag is false.
            Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
            {
                if (message.Length > 1)
                {
                    // A reply starting with the "Redirect‡" marker carries another server address.
                    // The login is retried against it instead of reporting an error.
                    if (message.StartsWith("Redirect‡"))
                    {
                        var subUrl = message.Replace(@"Redirect‡", "");
                        var urlServer = subUrl.Replace("/api/login.json", "");
                        textBox_domainUrl.Text = urlServer;
                        Login.IsEnabled = true;
                        // The button is re-enabled first because `Login_Click` does nothing while
                        // it is disabled. Returning early skips the UI reset at the end, since the
                        // retry manages it.
                        Login_Click(null, null);
                        return;
                    }
                    else
                    {
                        // Known error codes map to fixed messages; any other code shows the server
                        // text as it stands. Each case reveals the URL field so the user can
                        // correct the server.
                        if (error_code == "AUTHENTICATION_ERROR")
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.EnterValid_Id_password);
                            image_advanced_option_MouseLeftButtonUp(null, null);
                        }
                        else if (error_code == "DOMAIN_SUSPENDED")
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(Constant.Constant.AccountSuspanded);
                            image_advanced_option_MouseLeftButtonUp(null, null);
                        }
                        else
                        {
                            var msgObj = new CustomMessageBox();
                            msgObj.MessageBox(message);
                            image_advanced_option_MouseLeftButtonUp(null, null);
                        }
                        // Records the failed login with the server message appended, only when the
                        // analytics client exists.
                        if (AutoMeasurement.Client != null)
                        {
                            AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN,
                                Constant.Constant.FAILED + @" --Error" + message);
                        }
                    }
                }
                // The success path also needs a non-empty session cookie in the config. Without
                // one, the window stays open and only the UI reset below runs.
                if (!error)
                {
                    Cursor = Cursors.Arrow;
                    AppConfig appConfig = AppConfig.GetInstance();
                    var name = appConfig.UserName;
                    var email = appConfig.Email;
                    if (appConfig.SessionCookie.Length > 0)
                    {
                        if (mS_signIn != null)
                        {
                            mS_signIn.Close();
                        }
                        else
                        {
                            Close();
                        }
                        // Resumes the action of whichever callers `pre_Login` registered. All
                        // three checks are independent, so each registered caller is resumed.
                        if (this.mS_Editor != null)
                        {
                            this.mS_Editor.btn_Upload_MouseLeftButtonDown(null, null);
                        }
                        if (this.controlStrip != null)
                        {
                            this.controlStrip.image_upload_MouseLeftButtonDown(null, null);
                        }
                        if (this.mS_Uploader != null)
                        {
                            this.mS_Uploader.Checkfile(Constant.Constant.Runtime_ArgumentList);
                        }
                        // The first-login flag is compared as text. Any value whose string form
                        // contains "Y" sends the user to the set-password dialog instead of the
                        // balloon notice.
                        var isFirstLogin = appConfig.IsFirstLogin.ToString();
                        try
                        {
                            if (AutoMeasurement.Client != null)
                            {
                                AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN,
                                    Constant.Constant.SUCCESS);
                            }
                            // On first login the window hides and the set-password dialog opens
                            // modally, so the steps after it run only once that dialog closes.
                            if (isFirstLogin.Contains("Y"))
                            {
                                Hide();
                                var mS_setPassword = new MS_SetPassword(textBox_emailid.Text,
                                    textBox_password.Password, textBox_domainUrl.Text);
                                mS_setPassword.ShowDialog();
                            }
                            else
                            {
                                ShowBubble(name);
                            }
                            // Stores the email and server URL in the registry after either branch.
                            Utilityhelper.SetDataTORegistry(textBox_emailid.Text, textBox_domainUrl.Text);
                            // Brings up the history window, showing it if hidden or collapsed and
                            // activating it otherwise, then asks it to check for updates and
                            // reload its data.
                            MS_CaptureHistory myWindow = MS_CaptureHistory.Instance;
                            if (myWindow.Visibility == Visibility.Collapsed || myWindow.Visibility == Visibility.Hidden)
                            {
                                myWindow.Show();
                            }
                            else
                            {
                                myWindow.Activate();
                            }
                            myWindow.CheckForUpdate();
                            myWindow.RefreshAllData();
                            // Starts two follow-up requests, account status and storage and the
                            // sign-up invite link, each on its own thread. Any exception in this
                            // block is tracked as a failed login instead of being rethrown.
                            GetCurrentStatus_Time_Stograge();
                            SendRequest_InviteSignLink();
                        }
                        catch
                        {
                            if (AutoMeasurement.Client != null)
                            {
                                AutoMeasurement.Client.TrackEvent(Constant.Constant.LOGIN, Constant.Constant.LOGIN,
                                    Constant.Constant.FAILED + @" --Error" + message);
                            }
                        }
                    }
                }
                Login.IsEnabled = true;
                Login.Visibility = Visibility.Visible;
                progressBar.Visibility = Visibility.Collapsed;
                Cursor = Cursors.Arrow;
            }));
        }

        /// <summary>
        /// Requests the promotional sign-up link on a worker thread. `GetSignUpURL` stores the
        /// result, and setup failures are only logged.
        /// </summary>
        private void SendRequest_InviteSignLink()
        {
            try
            {
                var manager = new SSTransactionManager();
                manager.getSignUpURL += GetSignUpURL;
                var data = new GetSignUpData();

                var runParserMethod = new ThreadStart(() => { manager.EncodeTransaction(data); });
                var parserThread = new Thread(runParserMethod);
                parserThread.SetApartmentState(ApartmentState.STA);
                parserThread.Start();
            }
            catch (Exception ec)
            {
                Utilityhelper.WriteToLogFile("SendRequest_InviteSignLink Ms_Invite" + ec.Message, true, true);
            }
        }

        /// <summary>
        ///     Gets the SignUpURL.
        /// </summary>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="message">The message.</param>
        /// <param name="error_code">The error_code.</param>
        /// <returns></returns>
        private void GetSignUpURL(bool error, string message, string error_code)
        {
            // Parses the reply and reads "promotional_link" from the first row when an
            // "ms_response" table is present. Without that table the stored link is left
            // unchanged.
            var CurrentTransfer = DataTableHelper.GetDataFromJSON(message, string.Empty);
            if (CurrentTransfer.Tables.Contains("ms_response"))
            {
                DataTable dtTransfer = CurrentTransfer.Tables[0];
                var promotionalLink = dtTransfer.Rows[0]["promotional_link"].ToString();
                // Stored in a shared constant so other windows can offer the invite link.
                Constant.Constant.SIGNUP_INVITELINK = promotionalLink;
            }
        }

        private void GetCurrentStatus_Time_Stograge()
        {
            var manager = new SSTransactionManager();
            manager.GetCurrentStatus += CurrentStatus;
            var data = new GetCurrentStatus();

            var runParserMethod = new ThreadStart(() => { manager.EncodeTransaction(data); });
            var parserThread = new Thread(runParserMethod);
            parserThread.SetApartmentState(ApartmentState.STA);
            parserThread.Start();
        }

        /// <summary>
        /// Applies the account status reply: the video capture limit, the storage usage text and
        /// the paid flag, all saved to the config. Parse or conversion errors are swallowed,
        /// leaving the earlier values.
        /// </summary>
        private void CurrentStatus(bool error, string str)
        {
            try
            {
                var CurrentTransfer = DataTableHelper.GetDataFromJSON(str, string.Empty);
                if (CurrentTransfer.Tables.Contains("user_storage_details"))
                {
                    DataTable dtTransfer = CurrentTransfer.Tables["user_storage_details"];
                    var appConfig = AppConfig.GetInstance();
                    if (appConfig != null)
                    {
                        // The value is converted to an int, so a non-numeric value throws and
                        // nothing below it is applied.
                        appConfig.General_Video_Recording_Limit =
                            Convert.ToInt32(dtTransfer.Rows[0]["allowed_video_capture"]);
                        // Builds usage text as consumed over allowed. For example, 5 consumed and
                        // 100 allowed gives "5/100".
                        appConfig.SpaceAvailable = dtTransfer.Rows[0]["total_consumed_unit"] + "/" +
                                                   dtTransfer.Rows[0]["allowed_storage"];
                        // Only a limit of exactly 120 sets the paid flags and hides the promotion
                        // in the history window. Any other value, including 119 or 121, clears
                        // both flags.
                        if (appConfig.General_Video_Recording_Limit == 120)
                        {
                            Constant.Constant.PAIDUSER = true;
                            appConfig.Application_PaisUser = true;
                            var myWindow = MS_CaptureHistory.Instance;
                            if (myWindow != null)
                            {
                                myWindow.HidePramote();
                            }
                            else
                            {
                                myWindow.ShowPramote();
                            }
                        }
                        else
                        {
                            Constant.Constant.PAIDUSER = false;
                            appConfig.Application_PaisUser = false;
                        }
                        // Persists the limit, usage text and paid flag together after either
                        // branch.
                        appConfig.Store();
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        ///     Shows the bubble.
        /// </summary>
        /// <param name="msg">The MSG.</param>
        public void ShowBubble(string msg)
        {
            try
            {
                // Shows a tray balloon for 20000 milliseconds with the user's name. Any exception,
                // for example when the tray icon is not set, is ignored so it cannot break the
                // post-login flow.
                Constant.Constant.notifyIcon.ShowBalloonTip(20000, Constant.Constant.AppName_ShortForm,
                    msg + @" successfully logged in", System.Windows.Forms.ToolTipIcon.Info);
            }
            catch
            {
            }
        }

        private void textBlock_advanced_options_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            image_advanced_option_MouseLeftButtonUp(null, null);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter anywhere in the window acts as the login button, including its
            // disabled-while-busy check.
            if (e.Key == Key.Return)
            {
                Login_Click(null, null);
            }
        }

        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hover colours for the close area come from shared constants, converted from their
            // string form to a brush on each event.
            grid_close.Background =
                new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseEnterBackground) as SolidColorBrush;
        }

        private void grid_close_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_close.Background =
                new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseLeaveBackground) as SolidColorBrush;
        }

        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void button2_MouseEnter(object sender, MouseEventArgs e)
        {
            button2.Background =
                new BrushConverter().ConvertFromString(Constant.Constant._ColorMouseLeaveBackground) as SolidColorBrush;
        }

        private void button2_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the sign-up button's normal background when the pointer leaves it.
            button2.Background = new BrushConverter().ConvertFromString("#d7390c") as SolidColorBrush;
        }

        private void grid_help_MouseEnter(object sender, MouseEventArgs e)
        {
            grid_help.Background =
                new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseEnterBackground) as SolidColorBrush;
        }

        private void grid_help_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_help.Background =
                new BrushConverter().ConvertFromString(Constant.Constant.ColorMouseLeaveBackground) as SolidColorBrush;
        }

        private void grid_help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Help);
        }

        private void textBlock_forgot_password_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            string email = string.Empty;
            if (textBox_emailid.Text.Length > 0)
            {
                // Pre-fills the forgot-password window only with a value the user typed or that
                // came from the config, never with hint text.
                if (textBox_emailid.Foreground == Brushes.Black)
                {
                    email = textBox_emailid.Text;
                }
            }
            // The forgot-password window opens topmost and the sign-in window closes, which also
            // clears the singleton through the Closing handler.
            var forgotPassword = new MS_ForgotPassword(email);
            ElementHost.EnableModelessKeyboardInterop(forgotPassword);
            forgotPassword.Topmost = true;
            forgotPassword.Show();
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
        }

        public void SetDPI()
        {
            PresentationSource presentationSource = PresentationSource.FromVisual(this);
            if (presentationSource != null)
            {
                // Scales the 96 baseline by the device transform's diagonal. For example, an M11
                // of 1.25 gives 120 DPI.
                double dpiX = 96 * presentationSource.CompositionTarget.TransformToDevice.M11;
                double dpiY = 96 * presentationSource.CompositionTarget.TransformToDevice.M22;
            }
        }
        /// <summary>
        /// Uses the same handler as the advanced-options image, so both controls reveal the server
        /// URL field.
        /// </summary>
        private void Advanced_Click(object sender, RoutedEventArgs e)
        {
            image_advanced_option_MouseLeftButtonUp(null, null);
        }

        #endregion
    }
}
