/*
 * Runs the settings window. The constructor loads the shared AppConfig singleton into the General,
 * Hotkeys, Proxy and account controls, and the OK label writes them back after checking the
 * hotkeys and any manual proxy details. Tab labels switch panels by toggling visibility, and the
 * Account tab picks the signed-in or signed-out panel from whether a session cookie is stored.
 * Network work for the profile picture, storage and time status and the update check runs on
 * background threads and returns to the UI through the Dispatcher. The static Constant.setting
 * holds the open window and is cleared in the Closing and Closed handlers, and static update flags
 * in Constant let a reopened window show a check that is still running.
 */
namespace SimpleShareWPF.WPFForm
{
    using SimpleShareWPF.Configuration;
    using SimpleShareWPF.Constant;
    using SimpleShareWPF.Dialog;
    using SimpleShareWPF.WPFForm.History;
    using SimpleShareWPF.Helpers;
    using System;
    using System.Windows;
    using System.IO;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;
    using SimpleShareWPF.engine;
    using System.Windows.Media;
    using System.Threading;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;

    public partial class MS_Setting : Window
    {
        /// <summary>
        /// Cached AppConfig singleton that the load, save and checkbox handlers read and write. It
        /// is assigned in the constructor before DisplaySettings because filling the controls there
        /// already raises handlers that read it.
        /// </summary>
        private AppConfig conf;

        #region SettingsSaveEventHandler Event
        /// <summary>
        /// Signature of the save notification; it takes no arguments, so subscribers must read the
        /// stored configuration themselves.
        /// </summary>
        public delegate void SettingsSaveEventHandler();
        /// <summary>
        /// Raised only from the OK label, after every setting has been stored and just before the
        /// window closes; a failed check or any other way of closing leaves it unraised.
        /// </summary>
        public event SettingsSaveEventHandler SettingSave;
        #endregion

        /// <summary>
        /// Static notify icon field, separate from the instance property notifyIcon that
        /// NotificationControl assigns.
        /// </summary>
        public static System.Windows.Forms.NotifyIcon notifyicon;
        /// <summary>
        /// Holds the last profile-picture download thread started by UpdateProfileImage; each call
        /// replaces the reference.
        /// </summary>
        private Thread backgroundThread;

        /// <summary>
        /// Assigned from the caller's pause state by the pre_Login(bool) overload.
        /// </summary>
        public bool UploadingPause = false;
        /// <summary>
        /// Set to true by the sign-out handler after the stored session has been cleared; nothing
        /// in this class resets it.
        /// </summary>
        public bool signOut = false;
        /// <summary>
        /// Transaction manager for the update check. manager_CheckForUpdated is attached for each
        /// check and detached once a final result arrives. The status query creates its own
        /// separate manager.
        /// </summary>
        SSTransactionManager manager = new SSTransactionManager();

        #region delegate
        /// <summary>
        /// Delegate type used to marshal the update-check callback onto the UI thread.
        /// </summary>
        private delegate void UpdateUIDelegate();

        #endregion

        /// <summary>
        /// Order matters: conf must be set before DisplaySettings, because setting checkbox and
        /// combo values raises Checked and SelectionChanged handlers that use it. The window then
        /// opens on the Account tab, the cached time and storage values are queued for display at
        /// once, and fresh values are fetched in the background when signed in.
        /// </summary>
        public MS_Setting()
        {
            InitializeComponent();
            conf = AppConfig.GetInstance();

            DisplaySettings();
            // The update-check UI is applied on Loaded. The update code also calls the same
            // handler directly to refresh it.
            this.Loaded += MS_Setting_Loaded;

            UISetting();

            // To display the Timing and Storage in the Setting window.
            GetCurrentStatus_Time_Stograge();
            // Queued through the Dispatcher, so the cached values are drawn once the constructor
            // has returned; when the background fetch finishes, CurrentStatus calls it again with
            // fresh data.
            GetCurrentStatus();
        }

        /// <summary>
        /// Initializes the custom controls to their default values
        /// </summary>
        private void UISetting()
        {
            // Reuses the Account tab handler with null arguments, which it never reads, so the
            // window opens with the account panel selected.
            Account_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// Syncs the update-check controls with the static state in Constant. A window opened while
        /// a check is already running shows the progress bar and the latest status text instead of
        /// the check button; otherwise both are hidden and the button is shown again.
        /// </summary>
        public void MS_Setting_Loaded(object sender, RoutedEventArgs e)
        {
            if (Constant.AlreadyRunningCheckforupdate)
            {
                CheckForUpdate_Status(true);
                progressBar.Visibility = Visibility.Visible;
                txtUpdateStatus.Visibility = Visibility.Visible;
                txtUpdateStatus.Text = Constant.CurrentUpdateAppStatus;
            }
            else
            {
                txtUpdateStatus.Visibility = Visibility.Hidden;
                progressBar.Visibility = Visibility.Hidden;
                CheckForUpdate_Status(false);
            }
        }

        #region Display Data
        /// <summary>
        /// Copies each stored General flag into its checkbox and the debug flag into
        /// Constant.ENABLEDEBUGLOGS, then fills the download path, the hotkeys, the image quality
        /// and the proxy controls in that order.
        /// </summary>
        private void DisplaySettings()
        {
            if (conf.General_Startup == true)
            {
                checkBox_startup.IsChecked = true;
                // Startup is applied again every time the window opens with it enabled. When it is
                // disabled nothing is called here; Startup(false) happens only on save.
                Utilityhelper.Startup(true);
            }
            else
                checkBox_startup.IsChecked = false;

            if (conf.General_Startup_EveryTimeNotification == true)
                checkBox_startup_notification.IsChecked = true;
            else
                checkBox_startup_notification.IsChecked = false;

            if (conf.General_CompressVideo_EveryTime == true)
                checkBox_compress.IsChecked = true;
            else
                checkBox_compress.IsChecked = false;

            if (conf.EnableDebugLogs == true)
            {
                checkBox_debuglogs.IsChecked = true;
                // The global debug-log switch follows the stored value as soon as the window
                // opens, not only on save.
                Constant.ENABLEDEBUGLOGS = true;
            }
            else
            {
                checkBox_debuglogs.IsChecked = false;
                Constant.ENABLEDEBUGLOGS = false;
            }

            // Shows the stored path; a path picked with the folder dialog goes back to the config
            // only through the OK label.
            txtDownloadLocation.Text = conf.DownloadLocation;

            GetHotkeys();
            GetImageQuality();
            GetProxy();
        }



        /// <summary>
        /// Maps the stored quality to the combo index as quality / 10 − 1, so 70 selects index 6. A
        /// value outside 10..100, or one that is not a multiple of ten such as 75, leaves the
        /// selection as it is. Setting SelectedIndex raises SelectionChanged, which writes the same
        /// value back and stores the config.
        /// </summary>
        private void GetImageQuality()
        {
            switch (conf.ImageQuality)
            {
                case 10:
                    comboBox_image_quality.SelectedIndex = 0;
                    break;

                case 20:
                    comboBox_image_quality.SelectedIndex = 1;
                    break;

                case 30:
                    comboBox_image_quality.SelectedIndex = 2;
                    break;

                case 40:
                    comboBox_image_quality.SelectedIndex = 3;
                    break;

                case 50:
                    comboBox_image_quality.SelectedIndex = 4;
                    break;

                case 60:
                    comboBox_image_quality.SelectedIndex = 5;
                    break;

                case 70:
                    comboBox_image_quality.SelectedIndex = 6;
                    break;

                case 80:
                    comboBox_image_quality.SelectedIndex = 7;
                    break;

                case 90:
                    comboBox_image_quality.SelectedIndex = 8;
                    break;

                case 100:
                    comboBox_image_quality.SelectedIndex = 9;
                    break;

                default:
                    break;
            }

        }

        /// <summary>
        /// Each stored hotkey is a "Modifier+Key" string: " Ctrl+V" splits into " Ctrl", mapped to
        /// a combo index by ComboBoxSelected, and "V", shown in the key text box. All six combos
        /// are set before any text box, so a stored value without '+' throws on index [1]; the
        /// exception is logged, and the text boxes from the failing one onward keep their previous
        /// text.
        /// </summary>
        private void GetHotkeys()
        {
            // Shadows the field with the same singleton instance.
            var conf = AppConfig.GetInstance();

            try
            {
                if (conf != null)
                {
                    string hotkeyRegion = conf.CaptureSelection;
                    string hotkeyWindow = conf.CaptureWindow;
                    string hotkeyFullscreen = conf.CaptureFullScreen;
                    string hotkeyVideo = conf.CaptureVideo;
                    string hotkeyVideo_WebCam = conf.CaptureVideo_Webcam;
                    string hotkeyImage_WebCam = conf.CaptureImage_Webcam;

                    // A null stored hotkey would throw here, before any control is set; the catch
                    // only logs it.
                    string[] region = hotkeyRegion.Split('+');
                    string[] window = hotkeyWindow.Split('+');
                    string[] fullscreen = hotkeyFullscreen.Split('+');
                    string[] video = hotkeyVideo.Split('+');
                    string[] webcam = hotkeyVideo_WebCam.Split('+');
                    string[] imageWebCam = hotkeyImage_WebCam.Split('+');

                    comboBox_capture_fullscreen.SelectedIndex = ComboBoxSelected(fullscreen[0]);
                    comboBox_capture_window.SelectedIndex = ComboBoxSelected(window[0]);
                    comboBox_capture_region.SelectedIndex = ComboBoxSelected(region[0]);
                    comboBox_capture_video.SelectedIndex = ComboBoxSelected(video[0]);
                    comboBox_capturevideo_webcam.SelectedIndex = ComboBoxSelected(webcam[0]);
                    comboBox_captureimage_webcam.SelectedIndex = ComboBoxSelected(imageWebCam[0]);

                    textBox_capture_fullscreen.Text = fullscreen[1];
                    textBox_capture_window.Text = window[1];
                    textBox_capture_region.Text = region[1];
                    textBox_capture_video.Text = video[1];
                    textBox_capturevideo_webcam.Text = webcam[1];
                    textBox_captureimage_webcam.Text = imageWebCam[1];
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetHotkeys ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Maps a modifier name to its combo index after trimming and uppercasing, so " ctrl" gives
        /// 1. Any name other than Alt, Ctrl or Shift falls back to 0, the same index as Alt.
        /// </summary>
        private int ComboBoxSelected(string itemName)
        {
            itemName = itemName.ToUpper().Trim();
            switch (itemName)
            {
                case "ALT":
                    return 0;
                case "CTRL":
                    return 1;
                case "SHIFT":
                    return 2;

            }
            return 0;
        }
        #endregion region Data

        #region Save Data
        /// <summary>
        /// The download location is stored, and its directory checked, first and on its own, before
        /// the other checks. SaveHotKey then checks and stores the hotkeys, showing its own message
        /// on a clash, and SaveProxy checks the manual proxy details. Only when both return true
        /// are the quality and General flags applied, the config stored, the open-window reference
        /// cleared, SettingSave raised and the window closed. Exceptions are logged.
        /// </summary>
        private void label_general_ok_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (txtDownloadLocation.Text != conf.DownloadLocation)
                {
                    conf.DownloadLocation = txtDownloadLocation.Text;
                    conf.Store();
                    // Runs only when the path changed, so an unchanged location is not stored or
                    // checked again.
                    Utilityhelper.CheckDownloadDirectory(txtDownloadLocation.Text);
                }
                bool isValiidated = SaveHotKey();
                if (isValiidated)
                {
                    bool isValidated1 = SaveProxy();
                    if (isValidated1)
                    {
                        SetImageQuality();
                        SetGeneralSettings();
                        conf.Store();
                        // Cleared before SettingSave is raised, so subscribers already see no open
                        // settings window.
                        Constant.setting = null;
                        if (SettingSave != null)
                            SettingSave();

                        this.Close();
                    }
                    else
                    {
                        // SaveProxy also returns false when a required proxy user name or password
                        // is blank, and that case leads to this same message.
                        CustomMessageBox mBox = new CustomMessageBox();
                        mBox.MessageBox("The Proxy field cannot be empty. Please enter valid proxy details.");
                    }
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("label_general_ok_MouseLeftButtonUp=" + ex.Message, true);
            }
        }

        /// <summary>
        /// Writes the four General checkboxes into the config and into the matching Constant
        /// switches. It does not store the config; the caller does that right afterwards.
        /// Utilityhelper.Startup is called with the checkbox state on every save.
        /// </summary>
        private void SetGeneralSettings()
        {
            try
            {
                if (checkBox_startup.IsChecked == true)
                {
                    // IsChecked is a nullable bool stored as it is. An indeterminate (null) state
                    // goes to the else branch, which stores null and calls Startup(false).
                    conf.General_Startup = checkBox_startup.IsChecked;

                    Utilityhelper.Startup(true);
                }
                else
                {
                    conf.General_Startup = checkBox_startup.IsChecked;
                    Utilityhelper.Startup(false);
                }
                if (checkBox_startup_notification.IsChecked == true)
                    conf.General_Startup_EveryTimeNotification = true;
                else
                    conf.General_Startup_EveryTimeNotification = false;
                if (checkBox_compress.IsChecked == true)
                {
                    conf.General_CompressVideo_EveryTime = true;
                    // Constant.CompressVideo_EveryTime is updated together with the stored flag.
                    Constant.CompressVideo_EveryTime = true;
                }
                else
                {
                    conf.General_CompressVideo_EveryTime = false;
                    Constant.CompressVideo_EveryTime = false;
                }

                // Mirrors the debug switch into Constant, as DisplaySettings does on open.
                if (checkBox_debuglogs.IsChecked == true)
                {
                    conf.EnableDebugLogs = true;
                    Constant.ENABLEDEBUGLOGS = true;
                }
                else
                {
                    conf.EnableDebugLogs = false;
                    Constant.ENABLEDEBUGLOGS = false;
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetGeneralSettings ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Restores the proxy radios and fields. When conf.isNoProxySelected is true, the manual
        /// configuration radio is selected and its fields are enabled; SaveProxy sets that flag to
        /// true only for manual settings. Otherwise InternetProxySelected chooses between the
        /// no-proxy radio and the internet configuration radio, and the stored server details are
        /// still copied into the fields.
        /// </summary>
        private void GetProxy()
        {
            var conf = AppConfig.GetInstance();

            if (conf != null)
            {
                if (conf.isNoProxySelected == true)
                {

                    radNoProxy.IsChecked = false;
                    radManualConfiguration.IsChecked = true;

                    radNoProxy.IsChecked = false;
                    lblServer.IsEnabled = true;
                    cmbProxyType.IsEnabled = true;
                    lblProxyType.IsEnabled = true;
                    txtServerURL.IsEnabled = true;
                    txtPort.IsEnabled = true;
                    // Server and port are filled only when both are non-empty.
                    if (conf.proxyServerURL != String.Empty && conf.proxyServerPort != String.Empty)
                    {
                        txtServerURL.Text = conf.proxyServerURL;
                        txtPort.Text = conf.proxyServerPort;
                    }

                    string proxytypevalue = conf.proxyType;

                    // Matches the stored type against each item's content without regard to case,
                    // and the first match is selected. With no match, the combo keeps its current
                    // selection.
                    for (int i = 0; i < cmbProxyType.Items.Count; i++)
                    {
                        ComboBoxItem cmbProxytypeitem = cmbProxyType.Items[i] as ComboBoxItem;
                        if (proxytypevalue.ToUpper() == cmbProxytypeitem.Content.ToString().ToUpper())
                        {
                            cmbProxyType.SelectedItem = cmbProxyType.Items[i];
                            break;
                        }
                    }

                    // The user name and password are restored either way; the checkbox only
                    // records whether SaveProxy has to require them.
                    if (conf.isProxyRequiresPassword)
                    {
                        chkProxyPasswordRequire.IsChecked = true;
                        txtUserName.Text = conf.proxyUserName;
                        txtUserPassword.Password = conf.proxyUserPassword;
                    }
                    else
                    {
                        txtUserName.Text = conf.proxyUserName;
                        txtUserPassword.Password = conf.proxyUserPassword;
                    }


                }


                else
                {
                    if (conf.InternetProxySelected == false)
                    {
                        radNoProxy.IsChecked = true;
                        radManualConfiguration.IsChecked = false;
                    }

                    else
                    {
                        radInternetConfiguration.IsChecked = true;
                        radManualConfiguration.IsChecked = false;
                    }
                    // Stored manual details stay in the fields even when another option is
                    // selected, so they are shown again when the user switches back to manual.
                    if (conf.proxyServerURL != String.Empty && conf.proxyServerPort != String.Empty)
                    {
                        txtServerURL.Text = conf.proxyServerURL;
                        txtPort.Text = conf.proxyServerPort;
                        txtUserName.Text = conf.proxyUserName;
                        txtUserPassword.Password = conf.proxyUserPassword;
                    }
                }

            }

        }

        /// <summary>
        /// Returns false only for manual configuration with an empty server or port, or with the
        /// password checkbox ticked and a blank user name or password. In the credential case,
        /// server, port and type have already been written to the in-memory config but not stored.
        /// Every other path updates the flags, stores the config and returns true.
        /// </summary>
        private bool SaveProxy()
        {
            var conf = AppConfig.GetInstance();

            if (conf != null)
            {


                // Manual configuration is recognised as neither of the other two radios being
                // checked.
                if (radNoProxy.IsChecked == false && radInternetConfiguration.IsChecked == false)
                {
                    if (txtServerURL.Text != String.Empty && txtPort.Text != String.Empty)
                    {

                        // The analytics event is sent before the credential check, so it is
                        // reported even when the save then fails on missing credentials.
                        if (CSharpAnalytics.AutoMeasurement.Client != null)
                        {
                            CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.STR_PROXY, Constant.CATEGORYSETTINGS);
                        }

                        conf.proxyServerURL = txtServerURL.Text;
                        conf.proxyServerPort = txtPort.Text;
                        ComboBoxItem selectedItem = cmbProxyType.SelectedItem as ComboBoxItem;
                        // The selected item is cast to ComboBoxItem, and its content text becomes
                        // the stored type that GetProxy matches later.
                        conf.proxyType = selectedItem.Content.ToString();
                        conf.isNoProxySelected = true;

                        if (chkProxyPasswordRequire.IsChecked == true)
                        {
                            if (txtUserName.Text != String.Empty && txtUserPassword.Password != String.Empty)
                            {
                                conf.proxyUserName = txtUserName.Text;
                                conf.proxyUserPassword = txtUserPassword.Password;
                                conf.isProxyRequiresPassword = true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Without the password requirement, whatever is in the credential
                            // fields is stored anyway, including empty text.
                            conf.proxyUserName = txtUserName.Text;
                            conf.proxyUserPassword = txtUserPassword.Password;
                            conf.isProxyRequiresPassword = false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                }

                else
                {
                    // Both non-manual choices clear isNoProxySelected, and InternetProxySelected
                    // tells them apart. Stored server and credential values are left as they are.
                    if (radInternetConfiguration.IsChecked == true)
                    {
                        conf.InternetProxySelected = true;
                        conf.isNoProxySelected = false;
                    }
                    else
                    {
                        conf.InternetProxySelected = false;
                        conf.isNoProxySelected = false;
                    }
                }

                // Stores every path that reaches this point, so the caller's later Store writes
                // the same proxy state again.
                conf.Store();
            }
            return true;
        }

        /// <summary>
        /// Inverse of GetImageQuality: index i stores (i + 1) × 10, so index 4 gives 50. The value
        /// is assigned only when it differs, and an index of -1 or above 9 leaves it unchanged. It
        /// does not store the config; callers call conf.Store afterwards.
        /// </summary>
        private void SetImageQuality()
        {
            switch (comboBox_image_quality.SelectedIndex)
            {
                case 0:
                    if (conf.ImageQuality != 10)
                        conf.ImageQuality = 10;
                    break;
                case 1:
                    if (conf.ImageQuality != 20)
                        conf.ImageQuality = 20;
                    break;
                case 2:
                    if (conf.ImageQuality != 30)
                        conf.ImageQuality = 30;
                    break;
                case 3:
                    if (conf.ImageQuality != 40)
                        conf.ImageQuality = 40;
                    break;
                case 4:
                    if (conf.ImageQuality != 50)
                        conf.ImageQuality = 50;
                    break;
                case 5:
                    if (conf.ImageQuality != 60)
                        conf.ImageQuality = 60;
                    break;
                case 6:
                    if (conf.ImageQuality != 70)
                        conf.ImageQuality = 70;
                    break;
                case 7:
                    if (conf.ImageQuality != 80)
                        conf.ImageQuality = 80;
                    break;
                case 8:
                    if (conf.ImageQuality != 90)
                        conf.ImageQuality = 90;
                    break;
                case 9:
                    if (conf.ImageQuality != 100)
                        conf.ImageQuality = 100;
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Builds each hotkey from the selected combo item's text, a '+' and the key text box. When
        /// every combo has a selection, all fifteen pairs among the six hotkeys must differ as
        /// exact strings; a clash shows a message and returns false. When any combo has no
        /// selection, no hotkey is stored, the window closes and true is returned, so the caller
        /// goes on to save the other settings.
        /// </summary>
        public bool SaveHotKey()
        {
            string hotkeyRegion = string.Empty;
            string hotkeyWindow = string.Empty;
            string hotkeyFullscreen = string.Empty;
            string hotkeyVideo = string.Empty;
            string hotkeyVideo_webcam = string.Empty;
            string hotkeyImage_webcam = string.Empty;
            
            // SelectedIndex is -1 when nothing is chosen, and the hotkey string then stays empty.
            if (comboBox_capture_region.SelectedIndex != -1)
            {
                hotkeyRegion = comboBox_capture_region.Items[comboBox_capture_region.SelectedIndex].ToString() + "+" + textBox_capture_region.Text;
            }
            if (comboBox_capture_window.SelectedIndex != -1)
            {
                hotkeyWindow = comboBox_capture_window.Items[comboBox_capture_window.SelectedIndex].ToString() + "+" + textBox_capture_window.Text;
            }
            if (comboBox_capture_fullscreen.SelectedIndex != -1)
            {
                hotkeyFullscreen = comboBox_capture_fullscreen.Items[comboBox_capture_fullscreen.SelectedIndex].ToString() + "+" + textBox_capture_fullscreen.Text;
            }
            if (comboBox_capture_video.SelectedIndex != -1)
            {
                hotkeyVideo = comboBox_capture_video.Items[comboBox_capture_video.SelectedIndex].ToString() + "+" + textBox_capture_video.Text;
            }
            if (comboBox_capturevideo_webcam.SelectedIndex != -1)
            {
                hotkeyVideo_webcam = comboBox_capturevideo_webcam.Items[comboBox_capturevideo_webcam.SelectedIndex].ToString() + "+" + textBox_capturevideo_webcam.Text;
            }
            if (comboBox_captureimage_webcam.SelectedIndex != -1)
            {
                hotkeyImage_webcam = comboBox_captureimage_webcam.Items[comboBox_captureimage_webcam.SelectedIndex].ToString() + "+" + textBox_captureimage_webcam.Text;
            }

            // A non-empty string here always contains '+', so this tests only that all six combos
            // have a selection.
            if (hotkeyFullscreen != string.Empty && hotkeyWindow != string.Empty && hotkeyRegion != string.Empty && hotkeyVideo != string.Empty && hotkeyVideo_webcam != string.Empty && hotkeyImage_webcam!=string.Empty)
            {
                // Covers every one of the fifteen pairs among the six hotkeys, so no two actions
                // can share a combination.
                if (!hotkeyFullscreen.Equals(hotkeyWindow) && !hotkeyFullscreen.Equals(hotkeyRegion) && !hotkeyWindow.Equals(hotkeyRegion) 
                    && !hotkeyVideo.Equals(hotkeyRegion) && !hotkeyVideo.Equals(hotkeyFullscreen) && !hotkeyVideo.Equals(hotkeyWindow)
                    && !hotkeyVideo_webcam.Equals(hotkeyWindow) && !hotkeyVideo_webcam.Equals(hotkeyRegion) && !hotkeyVideo_webcam.Equals(hotkeyFullscreen) && !hotkeyVideo_webcam.Equals(hotkeyVideo)
                    && !hotkeyImage_webcam.Equals(hotkeyVideo) && !hotkeyImage_webcam.Equals(hotkeyVideo_webcam) && !hotkeyImage_webcam.Equals(hotkeyRegion) && !hotkeyImage_webcam.Equals(hotkeyFullscreen) && !hotkeyImage_webcam.Equals(hotkeyWindow))
                {
                    AppConfig conf = AppConfig.GetInstance();

                    // Keeps the text after the first ':' of the built string. A combo item text
                    // ending in ": Ctrl", with key V, is stored as " Ctrl+V"; GetHotkeys later
                    // splits it on '+' and ComboBoxSelected trims the modifier.
                    string[] Region = hotkeyRegion.Split(':');
                    conf.CaptureSelection = Region[1];

                    string[] Window = hotkeyWindow.Split(':');
                    conf.CaptureWindow= Window[1];

                    string[] Fullscreen = hotkeyFullscreen.Split(':');
                    conf.CaptureFullScreen = Fullscreen[1];

                    string[] Video = hotkeyVideo.Split(':');
                    conf.CaptureVideo = Video[1];

                    string[] Video_webcam = hotkeyVideo_webcam.Split(':');
                    conf.CaptureVideo_Webcam = Video_webcam[1];

                    string[] Image_webcam = hotkeyImage_webcam.Split(':');
                    conf.CaptureImage_Webcam = Image_webcam[1];

                    // Stores the hotkeys at once, independently of whether the proxy check that
                    // follows succeeds.
                    conf.Store();
                    return true;
                }
                else
                {
                    CustomMessageBox mBox = new CustomMessageBox();
                    mBox.MessageBox(Constant.Text_SelectDifferentHotkey);
                    return false;
                }

            }
            else
            {
                // The window is closed even though the caller goes on to apply the remaining
                // settings and calls Close again.
                Constant.setting = null;
                this.Close();
                return true;
            }
        }
        #endregion

        #region Number validation
        /// <summary>
        /// Each key text box sends its KeyUp to SetKey together with its own box.
        /// </summary>
        private void textBox_captureimage_webcam_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_captureimage_webcam, e);
        }

        private void textBox_capture_region_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_capture_region, e);
        }

        private void textBox_capture_window_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_capture_window, e);
        }

        private void textBox_capture_fullscreen_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_capture_fullscreen, e);
        }

        private void textBox_capturevideo_webcam_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_capturevideo_webcam, e);
        }

        private void textBox_capture_video_KeyUp(object sender, KeyEventArgs e)
        {
            SetKey(textBox_capture_video, e);
        }

        /// <summary>
        /// Replaces the box's text with a name for the released key; keys outside the handled
        /// ranges leave the text unchanged. In WPF's Key enum, 44–69 are A–Z and are shown by their
        /// enum name, so Key.V gives "V". The second group includes the top-row digits (34–43), the
        /// numpad digits (74–83) and F1–F12 (90–101), and gets its text from Hotkeys.SetKey. Value
        /// 30 is Key.Snapshot, shown as Constant.KeyPrintscrn.
        /// </summary>
        private void SetKey(TextBox textBox, KeyEventArgs e)
        {
            int keyValue = (int)e.Key;
            if (keyValue > 43 && keyValue < 70)
            {
                textBox.Text = string.Empty;
                textBox.Text = e.Key + string.Empty;
            }
            else if ((keyValue > 89 && keyValue < 102) || (keyValue > 33 && keyValue < 44) || keyValue == 156 || (keyValue > 73 && keyValue < 84))
            {
                textBox.Text = string.Empty;
                textBox.Text = Hotkeys.SetKey(keyValue);
            }
            else
            {
                if (keyValue == 30)
                {
                    textBox.Text = string.Empty;
                    textBox.Text = Constant.KeyPrintscrn;
                }
            }
        }
        #endregion

        #region toggle
        /// <summary>
        /// Shows the signed-out panel and hides the General, Hotkeys, post-login and Proxy panels.
        /// Unlike the tab handlers, it leaves grid_Adv and every highlight rectangle except the
        /// proxy one as they are.
        /// </summary>
        private void ChangePosttoPre()
        {
            post_login.Visibility = Visibility.Hidden;
            grid_general.Visibility = Visibility.Hidden;
            grid_hotkeys.Visibility = Visibility.Hidden;
            pre_login.Visibility = Visibility.Visible;
            rectangle_proxy.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Same as ChangePosttoPre but shows the signed-in panel instead of the signed-out one.
        /// </summary>
        private void ChangeprettoPost()
        {
            post_login.Visibility = Visibility.Visible;
            grid_general.Visibility = Visibility.Hidden;
            grid_hotkeys.Visibility = Visibility.Hidden;
            pre_login.Visibility = Visibility.Hidden;
            rectangle_proxy.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
        }
        #endregion


        /// <summary>
        /// Switches to the signed-in panel, shows the user name and email, and starts the picture
        /// download. The picture URL is read from AppConfig.ProfilePic inside UpdateProfileImage.
        /// </summary>
        public void post_Login(string UserId, string Password, string ServerURL, string UserName, string photo, string Email, string SessionCookie)
        {
            try
            {
                ChangeprettoPost();

                Label_LoggedIn_UserName.Text = UserName;
                label_email.Text = Email;

                UpdateProfileImage();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("post_Login ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Downloads the stored picture URL on a new background thread, writes the bytes to a local
        /// image through Utilityhelper.CreateImage, and sets the image source inside
        /// Dispatcher.BeginInvoke, because WPF controls can only be touched from the thread that
        /// owns them. Null or empty data leaves the current picture in place. The try block here
        /// covers creating and starting the thread, not the work inside it.
        /// </summary>
        private void UpdateProfileImage()
        {
            try
            {
                AppConfig Accountconf = AppConfig.GetInstance();
                backgroundThread = new Thread(new ThreadStart(delegate
                {
                    var imageData = Utilityhelper.DownloadFile(Accountconf.ProfilePic);
                    if (imageData != null && imageData.Length > 0)
                    {
                        string localUrl = Utilityhelper.CreateImage(imageData, "ProfilePic");
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            pictureBox_ProfilePic.Source = new BitmapImage(new Uri(localUrl, UriKind.RelativeOrAbsolute));
                        }));
                    }

                }));

                backgroundThread.SetApartmentState(ApartmentState.STA);
                backgroundThread.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UpdateProfileImage ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Keeps the picture small: once either dimension exceeds 60 it is set to 50 × 50, so a 64
        /// × 40 image becomes 50 × 50. The resize raises SizeChanged again, but 50 no longer passes
        /// the test, so it stops there.
        /// </summary>
        private void pictureBox_ProfilePic_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (pictureBox_ProfilePic.Height > 60 || pictureBox_ProfilePic.Width > 60)
            {
                pictureBox_ProfilePic.Height = 50;
                pictureBox_ProfilePic.Width = 50;
            }
        }

        /// <summary>
        /// Shows the signed-out panel; any exception is logged.
        /// </summary>
        public void pre_Login()
        {
            try
            {
                ChangePosttoPre();

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("pre_Login ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Shows this window as the one open settings window (Constant.setting), on the account
        /// tab with the signed-in user's details when there is a session.
        /// </summary>
        public void Init()
        {
            AppConfig conf = AppConfig.GetInstance();
            // A non-empty stored session cookie is the signed-in test used throughout this window.
            if (conf.SessionCookie.Length > 0)
            {
                post_Login(conf.UserId, conf.Password, conf.ServerURL, conf.UserName, conf.ProfilePic, conf.Email, conf.SessionCookie);
            }
            Constant.setting = this;
            // Lets this modeless WPF window receive keyboard input correctly when it is opened
            // from Windows Forms code.
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(this);
            Show();
            Activate();
        }

        /// <summary>
        /// Overload that only records the caller's pause state; it does not change the visible
        /// panel.
        /// </summary>
        public void pre_Login(bool UploadingPause)
        {
            this.UploadingPause = UploadingPause;
        }

        /// <summary>
        /// Sign-in button: closes this window, clears the picture and the open-window reference,
        /// then shows the sign-in singleton, or brings it forward if it is already visible.
        /// </summary>
        private void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();

            
            pictureBox_ProfilePic.Source = null;

            Constant.setting = null;

            MS_SignIn signIN = MS_SignIn.Instance;
            if (signIN.Visibility == Visibility.Collapsed || signIN.Visibility == Visibility.Hidden)
            {
                signIN.Show();
            }
            else
            {
                signIN.Activate();
            }
        }

        /// <summary>
        /// True hides the check-for-update label while a check runs; false shows it again.
        /// </summary>
        public void CheckForUpdate_Status(bool Status)
        {
            if (Status)
            {
                label_checkUpdate.Visibility = Visibility.Hidden;
            }
            else
            {
                label_checkUpdate.Visibility = Visibility.Visible;
            }

        }
        /// <summary>
        /// Keeps the tray icon in the instance property, not in the static notifyicon field.
        /// </summary>
        public void NotificationControl(System.Windows.Forms.NotifyIcon notifyIcon)
        {
            this.notifyIcon = notifyIcon;
        }
        public System.Windows.Forms.NotifyIcon notifyIcon { get; set; }

        /// <summary>
        /// Sign-out: sends the logout request through the login control of the capture-history
        /// window, then clears the history URL, ID, picture URL and session cookie and stores the
        /// config. With the cookie empty, the Account tab and the update check both treat the user
        /// as signed out.
        /// </summary>
        private void label1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            AppConfig Accountconf = AppConfig.GetInstance();
            MS_CaptureHistory.Instance.uC_Login.LogoutRequest(Accountconf);
            Accountconf.HistoryURL = string.Empty;
            Accountconf.ID = 0;
            Accountconf.ProfilePic = string.Empty;
            Accountconf.SessionCookie = String.Empty;
            Accountconf.Store();
            // Changes only the panels; the highlight rectangles stay as the Account tab left them.
            ChangePosttoPre();
            signOut = true;
        }

        /// <summary>
        /// Deletes the cached picture at Path_profilePic + UserId + the PNG extension if that file
        /// exists; failures are logged.
        /// </summary>
        private void DeleteProfilePic(AppConfig Accountconf)
        {
            try
            {
                if (File.Exists(Constant.Path_profilePic + Accountconf.UserId + Constant.PNG_Extention))
                {
                    File.Delete(Constant.Path_profilePic + Accountconf.UserId + Constant.PNG_Extention);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("DeleteProfilePic ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Clears the open-window reference before closing, like every other close path here.
        /// </summary>
        private void image_exit_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Constant.setting = null;
            this.Close();
        }

        /// <summary>
        /// Opens the help address held in Constant through the browser helper.
        /// </summary>
        private void image_help_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.Browser(Constant.Help);
        }

        /// <summary>
        /// DragMove works only while the left button is down and throws otherwise. The empty catch
        /// ignores that and any other failure.
        /// </summary>
        private void grid_header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton == MouseButton.Left)
                    this.DragMove();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens a new sign-up window with the same keyboard interop, then clears the open-window
        /// reference and closes this window.
        /// </summary>
        private void button2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            MS_SignUp signUp = new MS_SignUp();
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(signUp);
            signUp.Show();
            Constant.setting = null;
            this.Close();
        }

        /// <summary>
        /// Same drag behaviour as the header, without a try block.
        /// </summary>
        private void grid1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                this.DragMove();
        }

        #region Control Switch
        /// <summary>
        /// Tab handlers share one pattern: show one highlight rectangle and one content panel, hide
        /// the rest, and reset every tab background to transparent. The Account tab also picks pre-
        /// or post-login content from the stored session cookie, so it reflects a sign-in or
        /// sign-out made since the window opened.
        /// </summary>
        private void Account_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            rectangle_account.Visibility = Visibility.Visible;
            rectangle_general.Visibility = Visibility.Hidden;
            rectangle_hotkeys.Visibility = Visibility.Hidden;
            rectangle_proxy.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Hidden;

            rectangle_ADV.Visibility = Visibility.Hidden;

            Account.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
            Advanced.Background = Brushes.Transparent;
            grid_proxy.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;

            #region pre and post login
            var conf = AppConfig.GetInstance();
            // An empty cookie means signed out.
            if (conf.SessionCookie.Length == 0)
            {
                post_login.Visibility = Visibility.Hidden;
                grid_general.Visibility = Visibility.Hidden;
                grid_hotkeys.Visibility = Visibility.Hidden;
                grid_Adv.Visibility = Visibility.Hidden;
                pre_login.Visibility = Visibility.Visible;
            }
            else
            {
                pre_login.Visibility = Visibility.Hidden;
                grid_general.Visibility = Visibility.Hidden;
                grid_hotkeys.Visibility = Visibility.Hidden;
                post_login.Visibility = Visibility.Visible;
                grid_Adv.Visibility = Visibility.Hidden;
            }

            #endregion
        }

        /// <summary>
        /// The proxy OK label is hidden here, as on the Account and Hotkeys tabs; only the Proxy
        /// and Advanced tabs show it.
        /// </summary>
        private void General_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            rectangle_account.Visibility = Visibility.Hidden;
            rectangle_general.Visibility = Visibility.Visible;
            rectangle_hotkeys.Visibility = Visibility.Hidden;
            rectangle_proxy.Visibility = Visibility.Hidden;
            rectangle_ADV.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;
            post_login.Visibility = Visibility.Hidden;
            post_login.Visibility = Visibility.Hidden;
            grid_general.Visibility = Visibility.Visible;
            grid_hotkeys.Visibility = Visibility.Hidden;
            grid_Adv.Visibility = Visibility.Hidden;
            pre_login.Visibility = Visibility.Hidden;
            General.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            Advanced.Background = Brushes.Transparent;
        }

        private void HotKeys_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            rectangle_account.Visibility = Visibility.Hidden;
            rectangle_general.Visibility = Visibility.Hidden;
            rectangle_hotkeys.Visibility = Visibility.Visible;
            rectangle_proxy.Visibility = Visibility.Hidden;
            rectangle_ADV.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;
            grid_Adv.Visibility = Visibility.Hidden;
            post_login.Visibility = Visibility.Hidden;
            grid_general.Visibility = Visibility.Hidden;
            grid_hotkeys.Visibility = Visibility.Visible;
            pre_login.Visibility = Visibility.Hidden;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            Advanced.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Shows the proxy panel together with its own OK label.
        /// </summary>
        private void Proxy_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            rectangle_account.Visibility = Visibility.Hidden;
            rectangle_general.Visibility = Visibility.Hidden;
            rectangle_hotkeys.Visibility = Visibility.Hidden;
            rectangle_proxy.Visibility = Visibility.Visible;
            rectangle_ADV.Visibility = Visibility.Hidden;
            label_proxy_ok.Visibility = Visibility.Visible;
            post_login.Visibility = Visibility.Hidden;
            grid_general.Visibility = Visibility.Hidden;
            grid_hotkeys.Visibility = Visibility.Hidden;
            pre_login.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Visible;
            grid_Adv.Visibility = Visibility.Hidden;
            Proxy.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            Advanced.Background = Brushes.Transparent;
        }

        /// <summary>
        /// Shows grid_Adv and, as the Proxy tab does, label_proxy_ok.
        /// </summary>
        private void Advanced_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            rectangle_account.Visibility = Visibility.Hidden;
            rectangle_general.Visibility = Visibility.Hidden;
            rectangle_hotkeys.Visibility = Visibility.Hidden;
            rectangle_proxy.Visibility = Visibility.Hidden;
            rectangle_ADV.Visibility = Visibility.Visible;
            label_proxy_ok.Visibility = Visibility.Visible;
            post_login.Visibility = Visibility.Hidden;
            grid_general.Visibility = Visibility.Hidden;
            grid_hotkeys.Visibility = Visibility.Hidden;
            pre_login.Visibility = Visibility.Hidden;
            grid_proxy.Visibility = Visibility.Hidden;
            grid_Adv.Visibility = Visibility.Visible;
            Proxy.Background = Brushes.Transparent;
            HotKeys.Background = Brushes.Transparent;
            General.Background = Brushes.Transparent;
            Account.Background = Brushes.Transparent;
            Advanced.Background = Brushes.Transparent;
        }
        #endregion

        #region close setting UI
        /// <summary>
        /// Hover colours are parsed from Constant colour strings by a new BrushConverter on each
        /// event.
        /// </summary>
        private void grid_close_MouseEnter(object sender, MouseEventArgs e)
        {
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.ColorMouseEnterBackground) as SolidColorBrush;
        }

        private void grid_close_MouseLeave(object sender, MouseEventArgs e)
        {
            grid_close.Background = new BrushConverter().ConvertFromString(Constant.ColorMouseLeaveBackground) as SolidColorBrush;
        }

        /// <summary>
        /// Clears the open-window reference before closing.
        /// </summary>
        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Constant.setting = null;
            this.Close();
        }
        #endregion

        #region mouse hover
        private void textBox_capture_video_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void textBox_capture_video_MouseLeave(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Entering uses the Constant colour and leaving restores the fixed hex colour; the hotkey
        /// and General OK labels use the same pair.
        /// </summary>
        private void label_signout_MouseEnter(object sender, MouseEventArgs e)
        {
            label_signout.Background = new BrushConverter().ConvertFromString(Constant._ColorMouseLeaveBackground) as SolidColorBrush;
        }

        private void label_signout_MouseLeave(object sender, MouseEventArgs e)
        {
            label_signout.Background = new BrushConverter().ConvertFromString("#d7390c") as SolidColorBrush;
        }

        private void label_hotkey_ok_MouseEnter(object sender, MouseEventArgs e)
        {
            label_hotkey_ok.Background = new BrushConverter().ConvertFromString(Constant._ColorMouseLeaveBackground) as SolidColorBrush;
        }

        private void label_hotkey_ok_MouseLeave(object sender, MouseEventArgs e)
        {
            label_hotkey_ok.Background = new BrushConverter().ConvertFromString("#d7390c") as SolidColorBrush;

        }

        /// <summary>
        /// Takes the label from sender, so one handler pair can serve several OK labels.
        /// </summary>
        private void label_general_ok_MouseEnter(object sender, MouseEventArgs e)
        {
            Label label = sender as Label;
            if (label != null)
            {
                label.Background = new BrushConverter().ConvertFromString(Constant._ColorMouseLeaveBackground) as SolidColorBrush;
            }
        }

        private void label_general_ok_MouseLeave(object sender, MouseEventArgs e)
        {
            Label label = sender as Label;
            if (label != null)
            {
                label.Background = new BrushConverter().ConvertFromString("#d7390c") as SolidColorBrush;
            }
        }
        #endregion

        /// <summary>
        /// Clearing here as well as in Closing keeps Constant.setting empty however the window
        /// ends.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Constant.setting = null;
        }

        /// <summary>
        /// Restores defaults for the region, window, full-screen and video hotkeys, stores them and
        /// reloads the controls. The two webcam hotkeys keep their stored values. "Shift+PrtScrn"
        /// loads as combo index 2 with "PrtScrn" in the key box, the same way saved values split on
        /// '+'.
        /// </summary>
        private void label_reset_Click(object sender, RoutedEventArgs e)
        {
            AppConfig conf = AppConfig.GetInstance();
            conf.CaptureSelection = "Shift+PrtScrn";
            conf.CaptureWindow = "Alt+PrtScrn";
            conf.CaptureFullScreen = "Ctrl+PrtScrn";
            conf.CaptureVideo = "Alt+V";
            conf.Store();
            GetHotkeys();

            // The analytics event uses the label's visible caption as its name.
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackEvent(label_reset.Content.ToString(), Constant.CATEGORYSETTINGS);
            }
        }

        /// <summary>
        /// Starts an update check only when none is running, according to the static
        /// Constant.AlreadyRunningCheckforupdate, and the user is signed in. Without a session, the
        /// sign-in window is shown with this window passed to it. A click while a check is running
        /// does nothing.
        /// </summary>
        private void label_checkUpdate_Click(object sender, RoutedEventArgs e)
        {
            AppConfig conf = AppConfig.GetInstance();
            if (!Constant.AlreadyRunningCheckforupdate)
            {
                if (conf.SessionCookie.Length > 0)
                {
                    try
                    {
                        // Set before any work begins, so a second click, even in another settings
                        // window, returns at once.
                        Constant.AlreadyRunningCheckforupdate = true;
                        // Attached for each check and detached by the handler once a final result
                        // arrives, so a repeated check does not add a second subscription.
                        manager.CheckForUpdated += manager_CheckForUpdated;
                        CheckForUpdateData data = new CheckForUpdateData();
                        data.ApplicatonName = Utilityhelper.ProductName;
                        data.VersionNumber = Utilityhelper.ProductVersion;
                        data.MACAddress = Utilityhelper.GetMACAddress();
                        if (CSharpAnalytics.AutoMeasurement.Client != null)
                        {
                            CSharpAnalytics.AutoMeasurement.Client.TrackEvent(label_checkUpdate.Content.ToString(), Constant.CATEGORYSETTINGS, Constant.MANUALLY);
                        }
                        // Setting the status and then calling MS_Setting_Loaded directly switches
                        // the UI to the progress view with this text.
                        Constant.CurrentUpdateAppStatus = Constant.StatCheacking;
                        MS_Setting_Loaded(null, null);
                        // This local variable shadows the backgroundThread field, which stays tied
                        // to the picture download.
                        Thread backgroundThread;
                        backgroundThread = new Thread(new ThreadStart(delegate
                        {
                            // EncodeTransaction runs off the UI thread and reports through
                            // CheckForUpdated. The handler treats a Downloading status as progress
                            // and waits for a later call.
                            manager.EncodeTransaction(data);
                        }));
                        backgroundThread.SetApartmentState(ApartmentState.STA);
                        backgroundThread.Start();
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("label_checkUpdate_Click_1 ex=" + ex.Message + ex.StackTrace, true);
                    }

                }
                else
                {
                    MS_SignIn mf = MS_SignIn.Instance;
                    mf.pre_Login(this);
                    if (mf.Visibility == Visibility.Collapsed || mf.Visibility == Visibility.Hidden)
                    {
                        mf.Show();
                    }
                    else
                    {
                        mf.Activate();
                    }
                }
            }
            else
            {
                //If already checking for update is running.
            }
        }

        /// <summary>
        /// Handles the result on the UI thread. A call without error whose app_version equals
        /// Constant.StatDownloading only updates the status text and keeps the check marked as
        /// running. Any other call ends the check: the flag is cleared and the UI restored, then
        /// the upgrade program is started, a no-update message is shown or the error text is shown.
        /// The handler is detached last.
        /// </summary>
        private void manager_CheckForUpdated(string version_Found, string URL, string app_version, bool error, string error_string, string foreceUpgrade, string crc)
        {
            this.Dispatcher.BeginInvoke(new UpdateUIDelegate(delegate
            {
                if (!error && app_version == Constant.StatDownloading)
                {

                    Constant.CurrentUpdateAppStatus = Constant.StatDownloading;
                    txtUpdateStatus.Text = Constant.CurrentUpdateAppStatus;
                }
                else
                {
                    Constant.AlreadyRunningCheckforupdate = false;
                    MS_Setting_Loaded(null, null);
                    if (!error)
                    {
                        // version_Found is a string compared exactly with "true".
                        if (version_Found.Equals("true"))
                        {
                            try
                            {
                                // Searches only the application's base directory. For each match
                                // with an .EXE extension, the window is closed and the file
                                // started; with no match, nothing more happens after the UI reset.
                                string[] Files = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Upgrade.exe");
                                foreach (var item in Files)
                                {
                                    FileInfo fi = new FileInfo(item);

                                    string extension = fi.Extension.ToUpper();
                                    if (extension.Equals(".EXE"))
                                    {
                                        this.Close();
                                        string extracted_file_name = fi.FullName;
                                        System.Diagnostics.Process.Start(extracted_file_name);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Utilityhelper.WriteToLogFile("manager_CheckForUpdated ex=" + ex.Message + ex.StackTrace, true);
                            }
                        }
                        else
                        {
                            CustomMessageBox mBox = new CustomMessageBox();
                            mBox.MessageBox(Constant.Text_AfterCheckForUpdate);
                        }
                    }
                    else
                    {
                        CustomMessageBox mBox = new CustomMessageBox();
                        mBox.MessageBox(error_string);
                    }
                    // Detached only on a final result, so the handler stays attached through
                    // progress calls.
                    manager.CheckForUpdated -= manager_CheckForUpdated;
                }
            }));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            Constant.setting = null;
        }

        /// <summary>
        /// Disables every manual proxy field. The stored values stay in the fields and reappear
        /// when manual is chosen again.
        /// </summary>
        private void radInternetConfiguration_Checked(object sender, RoutedEventArgs e)
        {
            cmbProxyType.IsEnabled = false;
            txtServerURL.IsEnabled = false;
            txtPort.IsEnabled = false;
            chkProxyPasswordRequire.IsEnabled = false;
            txtUserName.IsEnabled = false;
            txtUserPassword.IsEnabled = false;
            lblProxyType.IsEnabled = false;
            lblServer.IsEnabled = false;
            lblUserName.IsEnabled = false;
            lblUserPassword.IsEnabled = false;
        }

        /// <summary>
        /// Same as the internet option: every manual field is disabled.
        /// </summary>
        private void radNoProxy_Checked(object sender, RoutedEventArgs e)
        {
            cmbProxyType.IsEnabled = false;
            txtServerURL.IsEnabled = false;
            txtPort.IsEnabled = false;
            chkProxyPasswordRequire.IsEnabled = false;
            txtUserName.IsEnabled = false;
            txtUserPassword.IsEnabled = false;
            lblProxyType.IsEnabled = false;
            lblServer.IsEnabled = false;
            lblUserName.IsEnabled = false;
            lblUserPassword.IsEnabled = false;
        }

        /// <summary>
        /// Enables the server fields; the credential fields are enabled only when the password
        /// checkbox is ticked.
        /// </summary>
        private void radManualConfiguration_Checked(object sender, RoutedEventArgs e)
        {
            lblProxyType.IsEnabled = true;
            lblServer.IsEnabled = true;
            cmbProxyType.IsEnabled = true;
            txtServerURL.IsEnabled = true;
            txtPort.IsEnabled = true;
            chkProxyPasswordRequire.IsEnabled = true;
            if (chkProxyPasswordRequire.IsChecked == true)
            {
                lblUserName.IsEnabled = true;
                lblUserPassword.IsEnabled = true;
                txtUserName.IsEnabled = true;
                txtUserPassword.IsEnabled = true;
            }
        }

        /// <summary>
        /// Enables the credential labels and fields; the Unchecked handler disables them again.
        /// </summary>
        private void chkProxyPasswordRequire_Checked(object sender, RoutedEventArgs e)
        {
            if (chkProxyPasswordRequire.IsChecked == true)
            {
                lblUserName.IsEnabled = true;
                lblUserPassword.IsEnabled = true;
                txtUserName.IsEnabled = true;
                txtUserPassword.IsEnabled = true;
            }
            else
            {
                txtUserName.IsEnabled = false;
                txtUserPassword.IsEnabled = false;
            }
        }

        private void chkProxyPasswordRequire_Unchecked(object sender, RoutedEventArgs e)
        {
            if (chkProxyPasswordRequire.IsChecked == false)
            {
                lblUserName.IsEnabled = false;
                lblUserPassword.IsEnabled = false;
                txtUserName.IsEnabled = false;
                txtUserPassword.IsEnabled = false;
            }
        }

        /// <summary>
        /// Keeps only digits, so "80a8" becomes "808", and moves the caret to the end. Assigning
        /// Text can raise TextChanged again, but that pass finds only digits and leaves the text
        /// the same, so it settles.
        /// </summary>
        private void txtPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb == null)
                return;

            var text = tb.Text;

            var sb = new System.Text.StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (char.IsDigit(c))
                {
                    sb.Append(c);
                }
            }

            var newText = sb.ToString();

            tb.Text = newText;
            // The caret goes to the end even when the user was editing in the middle.
            tb.CaretIndex = newText.Length;
        }

        /// <summary>
        /// Sends an analytics event only when the new state differs from the stored one: !bool? is
        /// true when the stored value is false. When DisplaySettings ticks the box, the stored
        /// value is already true, so nothing is sent during construction.
        /// </summary>
        private void checkBox_startup_Checked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_Startup == true)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.STARTUP, Constant.CATEGORYSETTINGS, "True");
                }
            }

            return;
        }

        /// <summary>
        /// Mirror of the Checked handler: the event is sent only when the stored value is true.
        /// </summary>
        private void checkBox_startup_Unchecked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_Startup == false)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.STARTUP, Constant.CATEGORYSETTINGS, "False");
                }
            }
        }

        /// <summary>
        /// Same rule for the launch-notification flag: reported only when the stored value is
        /// false.
        /// </summary>
        private void checkBox_startup_notification_Checked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_Startup_EveryTimeNotification == true)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.ONLAUNCHNOTIFY, Constant.CATEGORYSETTINGS, "True");
                }
            }
        }

        /// <summary>
        /// Reported only when the stored launch-notification value is true.
        /// </summary>
        private void checkBox_startup_notification_Unchecked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_Startup_EveryTimeNotification == false)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.ONLAUNCHNOTIFY, Constant.CATEGORYSETTINGS, "False");
                }
            }

        }

        /// <summary>
        /// Same rule for video compression: reported only when the stored value is false.
        /// </summary>
        private void checkBox_compress_Checked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_CompressVideo_EveryTime == true)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.COMPRESSVIDEO, Constant.CATEGORYSETTINGS, "True");
                }
            }

        }

        /// <summary>
        /// Reported only when the stored compression value is true.
        /// </summary>
        private void checkBox_compress_Unchecked(object sender, RoutedEventArgs e)
        {
            if (conf != null && !conf.General_CompressVideo_EveryTime == false)
            {
                if (CSharpAnalytics.AutoMeasurement.Client != null)
                {
                    CSharpAnalytics.AutoMeasurement.Client.TrackEvent(Constant.COMPRESSVIDEO, Constant.CATEGORYSETTINGS, "False");
                }
            }

        }

        /// <summary>
        /// Stores the quality immediately on any selection change, including the change
        /// GetImageQuality makes during construction, when conf is already set.
        /// </summary>
        private void comboBox_image_quality_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                SetImageQuality();
                conf.Store();

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("comboBox_image_quality_SelectionChanged ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Reports a screen view named after this class.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
            }
        }

        /// <summary>
        /// Asks for confirmation. The answer is read from ConnectorHelper.mstrResult after
        /// ShowMessage returns, and only "YES", in any case, calls
        /// Utilityhelper.LaunchApplicationStart with "ClearCache". The finally block resets the
        /// button's state and caption on every path, including cancel.
        /// </summary>
        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ConnectorHelper.ShowMessage("TinyTake will restart to complete this action. Do you wish to continue?", Utilityhelper.ProductName, "ProceedCancel", "Question", this);

                if (ConnectorHelper.mstrResult.ToUpper() == "YES")
                {
                    Utilityhelper.LaunchApplicationStart("ClearCache");
                }
                else
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btnClearCache_Click ex=" + ex.Message + ex.StackTrace, true);
                CustomMessageBox mBox = new CustomMessageBox();
                mBox.MessageBox("Unable to Clear Cache.Please Try again..");
            }
            finally
            {
                btnClearCache.IsEnabled = true;
                btnClearCache.Content = "Clear Cache";
            }
        }

       

        /// <summary>
        /// Lets the user pick a folder, starting from Constant.Path_TinTakeDirectory. Only the text
        /// box changes; the path is stored when the OK label saves.
        /// </summary>
        private void btnChangeDefaultLocation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                System.Windows.Forms.FolderBrowserDialog fbd = new System.Windows.Forms.FolderBrowserDialog();

                fbd.Description = "Select the download folder...";
                fbd.SelectedPath = Constant.Path_TinTakeDirectory;
                var result = fbd.ShowDialog();

                // The string "OK" matches the name of DialogResult.OK.
                if (result.ToString().Equals("OK"))
                {
                    string strFilename = fbd.SelectedPath;
                    txtDownloadLocation.Text = strFilename;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btnClearCache_Click ex=" + ex.Message + ex.StackTrace, true);
            }
        }

        /// <summary>
        /// Fills the recording time and the storage text and bar from the cached config. The work
        /// is queued with Dispatcher.BeginInvoke, so it runs on the UI thread even when this method
        /// is called from the status callback.
        /// </summary>
        private void GetCurrentStatus()
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    AppConfig conf = AppConfig.GetInstance();
                    if (conf != null)
                    {
                        // The recording limit also names the image file, so 5 loads "5.png" under
                        // Constant.Path_Simple321Timeimage.
                        int _timing = conf.General_Video_Recording_Limit.Value;
                        string strStorage = conf.SpaceAvailable;

                        txtRecordingTime.Text = _timing + " minutes";

                        imgTime.Source = new BitmapImage(new Uri(Constant.Path_Simple321Timeimage + _timing + ".png"));
                        // SpaceAvailable is "used/allowed" as built by CurrentStatus, so "2 GB/5
                        // GB" is shown as "2 GB of 5 GB". Without a '/', the storage text and bar
                        // are left as they are.
                        string[] result = strStorage.Split('/');
                        if (result.Count() > 1)
                        {
                            txtStorage.Text = result[0] + " of " + result[1];
                            // The bar width is 1.5 times GetDataStorage, so a value of 40 gives 60
                            // and the fallback of 5 gives 7.5.
                            dataFillStorage.Width = GetDataStorage(result) * 1.5;
                        }
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// str.Contains is LINQ on the array, so it looks for an element exactly equal to "KB", not
        /// for a substring; a match, or an array with a single element, returns 5. Otherwise
        /// Utilityhelper.GetPercentage_KB_MB_GB_TB computes the value from the parts.
        /// </summary>
        private double GetDataStorage(string[] str)
        {
            if (str.Count() > 1)
            {
                if (str.Contains("KB"))
                {
                    return 5;
                }
                else
                {
                    double Percentage = Utilityhelper.GetPercentage_KB_MB_GB_TB(str);
                    return Percentage;
                }
            }
            else
                return 5f;
        }

        /// <summary>
        /// When signed in, requests the current status on a background thread, using a new manager
        /// whose GetCurrentStatus event is wired to CurrentStatus. When signed out nothing is
        /// requested and the cached values stay on screen.
        /// </summary>
        private void GetCurrentStatus_Time_Stograge()
        {
            var conf = AppConfig.GetInstance();
            if (conf != null)
            {
                if (conf.SessionCookie.Length > 0)
                {
                    SSTransactionManager manager = new SSTransactionManager();
                    manager.GetCurrentStatus += CurrentStatus;
                    // GetCurrentStatus here is the request type, not the method of the same name.
                    GetCurrentStatus data = new GetCurrentStatus();
                    Thread backgroundThread;
                    backgroundThread = new Thread(new ThreadStart(delegate
                    {
                        manager.EncodeTransaction(data);
                    }));
                    backgroundThread.SetApartmentState(ApartmentState.STA);
                    backgroundThread.Start();
                }
            }
        }

        /// <summary>
        /// Parses the JSON reply into a DataSet and, if it has a user_storage_details table, reads
        /// its first row. The allowed video minutes become the recording limit, and
        /// "consumed/allowed" becomes SpaceAvailable, so "1.2 GB" and "2 GB" give "1.2 GB/2 GB".
        /// Any exception, such as one from an empty table, is swallowed by the empty catch.
        /// </summary>
        private void CurrentStatus(bool error, string str)
        {
            try
            {
                DataSet data = DataTableHelper.GetDataFromJSON(str, "");
                if (data.Tables.Contains("user_storage_details"))
                {
                    DataTable table = data.Tables["user_storage_details"];
                    AppConfig conf = AppConfig.GetInstance();
                    if (conf != null)
                    {
                        conf.General_Video_Recording_Limit = Convert.ToInt32(table.Rows[0]["allowed_video_capture"]);
                        conf.SpaceAvailable = table.Rows[0]["total_consumed_unit"].ToString() + "/" + table.Rows[0]["allowed_storage"];
                        //A recording limit of 120 minutes means a PAID user ELSE its a FREE/LOGIN user
                        if (conf.General_Video_Recording_Limit != 120)
                        {
                            Constant.PAIDUSER = false;
                            // The paid flag is kept both in Constant and in the stored config.
                            conf.Application_PaisUser = false;
                        }
                        else
                        {
                            Constant.PAIDUSER = true;
                            conf.Application_PaisUser = true;
                        }
                        conf.Store();
                        // GetCurrentStatus dispatches to the UI thread itself, so it can be called
                        // from whichever thread raises this callback.
                        GetCurrentStatus();
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Activated is raised whenever the window regains focus, so a screen view is reported on
        /// each activation as well as on load.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            if (CSharpAnalytics.AutoMeasurement.Client != null)
            {
                CSharpAnalytics.AutoMeasurement.Client.TrackScreenView(this.GetType().Name);
            }
        }
    }
}
