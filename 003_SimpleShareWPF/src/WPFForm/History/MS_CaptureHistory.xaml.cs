using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Google.Apis.Auth.OAuth2;
using SimpleShareWPF.CaptureTemplatedRegion;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.TemplateWindowModel;
using SimpleShareWPF.VideoRecording;

namespace SimpleShareWPF.WPFForm.History
{
    using Constant = SimpleShareWPF.Constant.Constant;

    /// <summary>
    /// The hub of the main app, created at start and hidden instead of closed: it owns the tray
    /// icon and its menu, the global hotkeys (registered on its handle), the login panel while
    /// signed out and the history tabs while signed in, and the commands the tabs and editors ask
    /// of the history.
    /// </summary>
    public partial class MS_CaptureHistory : Window
    {
        #region Capture codes
        /// <summary>
        /// The codes CaptureAction takes; the tray items and the hotkeys map to them, the history
        /// tabs' "Capture" buttons pass 16 (images) and 3 (videos).
        /// </summary>
        private const int CAPTUREFULLSCREEN = 1;
        private const int CAPTUREWINDOW = 2;
        private const int CAPTUREVIDEO = 3;
        private const int CAPTUREVIDEOWEBCAM = 4;
        private const int CAPTUREIMAGEWEBCAM = 5;
        private const int CAPTUREREGION = 16;
        /// <summary>
        /// Win32 message sent to the window a hotkey was registered on.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;
        #endregion

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private static MS_CaptureHistory instance;

        public bool requestImage = false;
        public bool requestVideo = false;
        public bool requestFile = false;

        internal UC_Login uC_Login;
        private UC_Media ucMedia;
        private UC_Images ucImages;
        private UC_Videos ucVideos;

        private System.Windows.Controls.ContextMenu trayMenu;
        private ContextMenuHelper contextMenuHelper;
        private string[] captureNames;
        /// <summary>
        /// The order matches captureNames and the hotkeys in
        /// RegisterAllShortcutKeysAndGetInvalidKeys. Index i of all three is the same capture.
        /// </summary>
        private int[] captureCodes = { CAPTUREREGION, CAPTUREWINDOW, CAPTUREFULLSCREEN, CAPTUREVIDEO, CAPTUREVIDEOWEBCAM, CAPTUREIMAGEWEBCAM };
        private MenuItem[] captureItems;
        private List<MenuItem> templateItems = new List<MenuItem>();
        private int hotKeyCounter = 0;
        private bool manualUpdateCheck = false;
        private bool domainMessageOpen = false;
        private Point dragStart;
        private DataTable dragMasterList;
        private bool dragFromItem;

        /// <summary>
        /// The one hub; the start creates it on the UI thread.
        /// </summary>
        public static MS_CaptureHistory Instance
        {
            get
            {
                // Created on first use with no lock, so the first access must come from the UI
                // thread.
                if (instance == null)
                {
                    instance = new MS_CaptureHistory();
                }
                return instance;
            }
        }

        /// <summary>
        /// The scheduler of the UI thread the hub was created on.
        /// </summary>
        public static TaskScheduler Current { get; private set; }

        private MS_CaptureHistory()
        {
            // Set before anything else, so code reaching Instance during construction gets this
            // window instead of creating a second one.
            instance = this;
            InitializeComponent();
            try
            {
                // Needs the UI thread's synchronization context. Without one,
                // FromCurrentSynchronizationContext throws.
                Current = TaskScheduler.FromCurrentSynchronizationContext();
                ElementHost.EnableModelessKeyboardInterop(this);
                // Checked before the config is loaded, so the tour shows when no config file
                // existed at start.
                bool firstRun = !File.Exists(Constant.Path_Config);
                AppConfig conf = AppConfig.GetInstance();
                Utilityhelper.CheckDownloadDirectory(conf.DownloadLocation);
                Constant.CompressVideo_EveryTime = conf.General_CompressVideo_EveryTime == true;
                Constant.ENABLEDEBUGLOGS = conf.EnableDebugLogs;

                // EnsureHandle creates the window handle without showing the window. Hotkeys need
                // the handle, and the hook must be in place before they are registered.
                HwndSource.FromHwnd(new WindowInteropHelper(this).EnsureHandle()).AddHook(WndProc);
                CreateTrayIcon();
                // After the tray: registration uses captureNames and writes the hotkey texts into
                // captureItems.
                RegisterAllShortcutKeysAndGetInvalidKeys();
                // Needs the tray menu and captureItems[2], so it runs after CreateTrayIcon.
                PopulateCaptureWindowTemplates();
                ShowLogin();
                if (conf.General_Startup_EveryTimeNotification == true)
                {
                    Constant.notifyIcon.ShowBalloonTip(5000, Constant.AppName_ShortForm, Constant.HelpTextMessage, System.Windows.Forms.ToolTipIcon.Info);
                }
                // Signs in from the saved settings when the last run ended signed in (signing out
                // drops the session): the saved session for SSO, else the saved email and password.
                if (conf.SSOLogin && !string.IsNullOrEmpty(conf.SessionCookie))
                {
                    // The session id is the text after the last '=': "sid=abc" gives "abc". With
                    // no '=', LastIndexOf gives -1 and the whole cookie is passed.
                    uC_Login.Login_Auto_With_Session(conf.SessionCookie, conf.SessionCookie.Substring(conf.SessionCookie.LastIndexOf("=") + 1), conf.ServerURL);
                }
                else if (!string.IsNullOrEmpty(conf.SessionCookie) && !string.IsNullOrEmpty(conf.UserId) && !string.IsNullOrEmpty(conf.Password))
                {
                    uC_Login.Login_Auto(conf.UserId, conf.Password, conf.ServerURL);
                }
                if (firstRun)
                {
                    new SimpleShareWPF.WPFForms.Tour().Show();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Window, login panel and tabs

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The hub lives as long as the app: closing only hides it.
            e.Cancel = true;
            Hide();
        }

        private void ShowHistory()
        {
            if (!IsVisible)
            {
                Show();
            }
            if (WindowState == WindowState.Minimized)
            {
                WindowState = WindowState.Normal;
            }
            Activate();
        }

        /// <summary>
        /// Signed out: the login panel replaces the tabs.
        /// </summary>
        private void ShowLogin()
        {
            // The tabs are disposed and a fresh login panel built on every sign-out.
            DisposeTabs();
            uC_Login = new UC_Login(this);
            gridLogin.Content = uC_Login;
            gridLogin.Visibility = Visibility.Visible;
            tabHistory.Visibility = Visibility.Collapsed;
            HidePramote();
        }

        private void DisposeTabs()
        {
            // The three tabs are always created together, so one null check covers all of them.
            if (ucMedia != null)
            {
                ucMedia.Dispose();
                ucImages.Dispose();
                ucVideos.Dispose();
                ucMedia = null;
                ucImages = null;
                ucVideos = null;
            }
        }

        /// <summary>
        /// Signed in: the history tabs replace the login panel, which stays for signing out.
        /// </summary>
        public void AfterSuccessFullyLogin()
        {
            try
            {
                DisposeTabs();
                tabMedia.Content = ucMedia = new UC_Media(this);
                tabImages.Content = ucImages = new UC_Images(this);
                tabVideos.Content = ucVideos = new UC_Videos(this);
                gridLogin.Visibility = Visibility.Collapsed;
                tabHistory.Visibility = Visibility.Visible;
                tabHistory.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.AfterSuccessFullyLogin ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Reloads every tab from the server; signed in elsewhere (MS_SignIn), the tabs are
        /// created first.
        /// </summary>
        public void RefreshAllData()
        {
            // The tabs exist only after a login here, so their absence means they are built now
            // and load themselves.
            if (ucMedia == null)
            {
                AfterSuccessFullyLogin();
                return;
            }
            ucMedia.RefreshMediaList();
            ucImages.imgRefresh_MouseLeftButtonUp(null, null);
            ucVideos.imgRefresh_MouseLeftButtonUp(null, null);
        }

        public void ShowProgressBar()
        {
            progressBar.Visibility = Visibility.Visible;
        }

        public void UpdateMediaList()
        {
            if (ucMedia != null)
            {
                ucMedia.UpdateList();
            }
            // The media tab holds both images and videos, so both pending requests are released.
            requestImage = false;
            requestVideo = false;
            progressBar.Visibility = Visibility.Collapsed;
        }

        public void UpdateImageList()
        {
            if (ucImages != null)
            {
                ucImages.UpdateList();
            }
            requestImage = false;
            progressBar.Visibility = Visibility.Collapsed;
        }

        public void UpdateVideoList()
        {
            if (ucVideos != null)
            {
                ucVideos.UpdateList();
            }
            requestVideo = false;
            progressBar.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The files list has no tab in this build: the sort menu's request is only released.
        /// </summary>
        public void UpdateFileList()
        {
            requestFile = false;
            progressBar.Visibility = Visibility.Collapsed;
        }

        #endregion

        #region Plan and domain

        public void CheckPlan()
        {
            MyPlan.Instance.GetCurrentPlan();
        }

        public void ShowPramote()
        {
            txtPramote.Text = string.Format(Constant.PramotionText_Time, AppConfig.GetInstance().General_Video_Recording_Limit);
            gridPramote.Visibility = Visibility.Visible;
        }

        public void HidePramote()
        {
            gridPramote.Visibility = Visibility.Collapsed;
        }

        private void gridPramote_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Utilityhelper.ShowPricing();
        }

        public void DomainSuspend(string data)
        {
            SignOutWithMessage(Constant.AccountSuspanded);
        }

        public void DomainDeleted(string data)
        {
            SignOutWithMessage(string.Format(Constant.STR_SERVER_CONNECTION_FAILED, AppConfig.GetInstance().ServerURL));
        }

        /// <summary>
        /// The server no longer serves this account: the session is dropped and the login panel
        /// shown. Several answers can report it at once; one message is shown.
        /// </summary>
        private void SignOutWithMessage(string message)
        {
            // Queued on the UI thread, since server replies arrive on other threads.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // The message box is modal and runs a nested loop, so replies queued meanwhile
                    // would show it again. They return here instead.
                    if (domainMessageOpen)
                    {
                        return;
                    }
                    AppConfig conf = AppConfig.GetInstance();
                    // Only the first report clears the session and rebuilds the login panel. Later
                    // ones only show the message.
                    if (!string.IsNullOrEmpty(conf.SessionCookie))
                    {
                        conf.SessionCookie = string.Empty;
                        conf.Store();
                        ShowLogin();
                    }
                    uC_Login.UnBlockUI();
                    domainMessageOpen = true;
                    new CustomMessageBox().MessageBox(message);
                    // Reset after the box closes, so a later sign-out shows its message again.
                    domainMessageOpen = false;
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("MS_CaptureHistory.SignOutWithMessage ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        #endregion

        #region Check for update

        /// <summary>
        /// Asks the server for a newer version; the package it names is downloaded into
        /// Constant.Path_Upgrade and Upgrade takes over from there.
        /// </summary>
        public void CheckForUpdate()
        {
            try
            {
                // One check at a time; the flag lives in Constant. Only a manual check is told
                // that one is running.
                if (Constant.AlreadyRunningCheckforupdate)
                {
                    if (manualUpdateCheck)
                    {
                        manualUpdateCheck = false;
                        new CustomMessageBox().MessageBox(Constant.Text_AlreadyRunningCheckForUpdate);
                    }
                    return;
                }
                // Signed out, nothing is asked. A manual check shows the hub with its login panel
                // instead.
                if (string.IsNullOrEmpty(AppConfig.GetInstance().SessionCookie))
                {
                    if (manualUpdateCheck)
                    {
                        manualUpdateCheck = false;
                        ShowHistory();
                    }
                    return;
                }
                Constant.AlreadyRunningCheckforupdate = true;
                Constant.CurrentUpdateAppStatus = Constant.StatCheacking;
                SSTransactionManager manager = new SSTransactionManager();
                manager.CheckForUpdated += OnCheckForUpdated;
                CheckForUpdateData data = new CheckForUpdateData();
                data.ApplicatonName = Utilityhelper.ProductName;
                data.VersionNumber = Utilityhelper.ProductVersion;
                data.MACAddress = Utilityhelper.GetMACAddress();
                // The request runs on its own STA thread. OnCheckForUpdated is called from there
                // and moves to the UI thread.
                Thread thread = new Thread(() => manager.EncodeTransaction(data));
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
            catch (Exception ex)
            {
                // Starting failed, so the flag is cleared; otherwise every later check would stop
                // at the "already running" test.
                Constant.AlreadyRunningCheckforupdate = false;
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.CheckForUpdate ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void OnCheckForUpdated(string found, string filepath, string appVersion, bool error, string errorText, string forceUpdate, string crc)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    // A downloading notice is progress, not an answer. The flag stays set until
                    // the final callback.
                    if (!error && appVersion == Constant.StatDownloading)
                    {
                        Constant.CurrentUpdateAppStatus = Constant.StatDownloading;
                        return;
                    }
                    // Every other callback ends the check, so a new one can start.
                    Constant.AlreadyRunningCheckforupdate = false;
                    bool manual = manualUpdateCheck;
                    manualUpdateCheck = false;
                    if (!error && found == "true")
                    {
                        // A mandatory update offers only OK and always continues to the upgrade.
                        if (forceUpdate == "true")
                        {
                            ConnectorHelper.ShowMessage(string.Format(Constant.Text_MandatoryUpdate, appVersion), Utilityhelper.ProductName, Constant.OK, Constant.EXCLAMATION, null, true);
                        }
                        else
                        {
                            ConnectorHelper.ShowMessage(Constant.Text_CheckForUpdate, Utilityhelper.ProductName, Constant.YESNO, Constant.QUESTION, null, true);
                            // mstrResult holds the button the user chose. Anything but YES keeps
                            // this version.
                            if (ConnectorHelper.mstrResult.ToUpper() != "YES")
                            {
                                return;
                            }
                        }
                        // Upgrade stops the app, applies the newest file of Path_Upgrade and starts
                        // the app again.
                        Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Upgrade.exe"));
                    }
                    else if (manual)
                    {
                        // Automatic checks are silent when nothing is found or on error. Only a
                        // manual check reports it.
                        new CustomMessageBox().MessageBox(error ? errorText : Constant.Text_AfterCheckForUpdate);
                    }
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("MS_CaptureHistory.OnCheckForUpdated ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        #endregion

        #region Tray

        /// <summary>
        /// Constant.notifyIcon and its menu, with the labels of Constant and the hub's styles.
        /// </summary>
        private void CreateTrayIcon()
        {
            contextMenuHelper = new ContextMenuHelper(this);
            // Same order as captureCodes. The hotkeys are registered under these names, and
            // WndProc finds the capture by them.
            captureNames = new[] { Constant.Text_CaptureRegion, Constant.Text_CaptureWindow, Constant.Text_CaptureFullScreen, Constant.Text_CaptureVideo, Constant.Text_CaptureVideoFromWebcam, Constant.Text_CaptureImageFromWebcam };
            trayMenu = new System.Windows.Controls.ContextMenu();
            trayMenu.Style = (Style)FindResource("contextMenuStyle");
            captureItems = new MenuItem[captureNames.Length];
            for (int i = 0; i < captureNames.Length; i++)
            {
                // Copied per iteration. The lambdas would otherwise share the loop variable i,
                // which ends at captureNames.Length, and index past the array.
                int code = captureCodes[i];
                captureItems[i] = contextMenuHelper.GetMenuItem(captureNames[i], i == 0 ? Constant.STYLE_TOPMENU_ITEM : Constant.STYLE_SIMPLEMENU_ITEM, (s, e) => CaptureAction(code));
                trayMenu.Items.Add(captureItems[i]);
            }
            AddTraySeparator(trayMenu);
            trayMenu.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_ShareAnExistingImage, Constant.STYLE_SIMPLEMENU_ITEM, ShareExistingImage_Click));
            trayMenu.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_BulkShare, Constant.STYLE_SIMPLEMENU_ITEM, (s, e) => new MS_Uploader().AddMoreFiles()));
            AddTraySeparator(trayMenu);
            trayMenu.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_CaptureHistory, Constant.STYLE_SIMPLEMENU_ITEM, (s, e) => ShowHistory()));
            trayMenu.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_Setting, Constant.STYLE_SIMPLEMENU_ITEM, Setting_Click));
            MenuItem more = contextMenuHelper.GetMenuItem(Constant.Text_More, Constant.STYLE_SIMPLEMENU_ITEM, null);
            more.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_Help, Constant.STYLE_TOPMENU_ITEM, (s, e) => Utilityhelper.Browser(Constant.Help)));
            more.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_ReportAProblem, Constant.STYLE_SIMPLEMENU_ITEM, ReportAProblem_Click));
            more.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_About, Constant.STYLE_SIMPLEMENU_ITEM, About_Click));
            more.Items.Add(contextMenuHelper.GetMenuItem(Constant.Text_CheckForUpdates, Constant.STYLE_BOTTAMMENU_ITEM, (s, e) =>
            {
                manualUpdateCheck = true;
                CheckForUpdate();
            }));
            trayMenu.Items.Add(more);
            AddTraySeparator(trayMenu);
            trayMenu.Items.Add(contextMenuHelper.GetMenuItem("Exit", Constant.STYLE_BOTTAMMENU_ITEM, (s, e) =>
            {
                Constant.notifyIcon.Visible = false;
                // The icon is hidden first so it does not linger in the notification area after
                // the process ends.
                Environment.Exit(0);
            }));

            Constant.notifyIcon = new System.Windows.Forms.NotifyIcon();
            using (Stream icon = Application.GetResourceStream(new Uri(Constant.path_Icon)).Stream)
            {
                Constant.notifyIcon.Icon = new System.Drawing.Icon(icon);
            }
            Constant.notifyIcon.Text = Constant.AppName_ShortForm;
            Constant.notifyIcon.MouseUp += (s, e) =>
            {
                trayMenu.IsOpen = true;
                // The menu closes on a click elsewhere only while the app is in the foreground.
                HwndSource menuSource = PresentationSource.FromVisual(trayMenu) as HwndSource;
                if (menuSource != null)
                {
                    SetForegroundWindow(menuSource.Handle);
                }
            };
            Constant.notifyIcon.Visible = true;
        }

        private void AddTraySeparator(ItemsControl menu)
        {
            Separator separator = new Separator();
            separator.Style = (Style)FindResource(Constant.STYLE_SEPARATORMENU_ITEM);
            menu.Items.Add(separator);
        }

        private void ShareExistingImage_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog();
            // Each extension gets a "*" and they are joined with ";": extensions ".png" and ".jpg"
            // give "Images|*.png;*.jpg".
            dialog.Filter = "Images|*" + string.Join(";*", Constant.ValidImageExtensions);
            if (dialog.ShowDialog() == true)
            {
                Utilityhelper.OpenFile(dialog.FileName, true);
            }
        }

        private void Setting_Click(object sender, RoutedEventArgs e)
        {
            // A settings window that is already open is brought forward instead of opening a
            // second one.
            if (Constant.setting == null)
            {
                MS_Setting setting = new MS_Setting();
                setting.NotificationControl(Constant.notifyIcon);
                // Saved settings register all hotkeys again at once and report any that failed.
                setting.SettingSave += () => RefreshHotkeys(0, true);
                setting.Closed += (s, args) =>
                {
                    // A sign-out from the settings shows the login panel when the window closes.
                    if (setting.signOut)
                    {
                        ShowLogin();
                    }
                };
                setting.Init();
            }
            else
            {
                Constant.setting.Activate();
            }
        }

        private void ReportAProblem_Click(object sender, RoutedEventArgs e)
        {
            AppConfig conf = AppConfig.GetInstance();
            DorteVan.SendLogToHub.CreateLogs(conf.ServerURL, conf.Email, false);
        }

        private void About_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.about == null)
            {
                new AboutForm().ShowDialog();
            }
            else
            {
                Constant.about.Focus();
                Constant.about.Activate();
            }
        }

        /// <summary>
        /// The fixed-region templates, each with its hotkey, follow the image captures in the tray
        /// menu.
        /// </summary>
        public void PopulateCaptureWindowTemplates()
        {
            try
            {
                // The earlier template items are removed first, so repeated calls do not stack
                // duplicates.
                foreach (MenuItem item in templateItems)
                {
                    trayMenu.Items.Remove(item);
                }
                templateItems.Clear();
                IEnumerable<WindowTemplate> templates = new WindowTemplatesManager().GetWindowTemplatesFromConf();
                // Templates go right after captureItems[2], the last image capture, in their
                // stored order (index++).
                int index = trayMenu.Items.IndexOf(captureItems[2]) + 1;
                foreach (WindowTemplate template in templates ?? new List<WindowTemplate>())
                {
                    WindowTemplate captureTemplate = template;
                    MenuItem item = contextMenuHelper.GetMenuItem(template.TemplateName, Constant.STYLE_SIMPLEMENU_ITEM, (s, e) => CaptureAction(CAPTUREREGION, false, TemplateRegion(captureTemplate)));
                    item.InputGestureText = template.Shortcut;
                    trayMenu.Items.Insert(index++, item);
                    templateItems.Add(item);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.PopulateCaptureWindowTemplates ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The template's rectangle on the primary screen, centred or at its top left corner.
        /// </summary>
        private static System.Drawing.Rectangle TemplateRegion(WindowTemplate template)
        {
            System.Drawing.Rectangle screen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // A missing size counts as 0. Centred on a 1920 × 1080 screen, an 800 × 600 template
            // starts at (560, 240). A template larger than the screen gets negative offsets.
            int width = (int)(template.Width ?? 0);
            int height = (int)(template.Height ?? 0);
            if (template.Position == PositionEnum.Center)
            {
                return new System.Drawing.Rectangle(screen.X + (screen.Width - width) / 2, screen.Y + (screen.Height - height) / 2, width, height);
            }
            return new System.Drawing.Rectangle(screen.X, screen.Y, width, height);
        }

        #endregion

        #region Hotkeys and captures

        /// <summary>
        /// Registers the capture hotkeys of the settings and the templates' hotkeys on the hub's
        /// handle, after releasing the ones registered before; returns the ones that failed.
        /// </summary>
        public List<string> RegisterAllShortcutKeysAndGetInvalidKeys()
        {
            List<string> invalidKeys = new List<string>();
            try
            {
                AppConfig conf = AppConfig.GetInstance();
                int handle = (int)new WindowInteropHelper(this).Handle;
                // A template's update may have moved the counter back: every id it can have used
                // is released.
                int registered = hotKeyCounter + 2 * Constant.MaximumWindowTemplates;
                new HotKeysManager().UnregisterHotkeys(handle, ref registered);
                // Ids restart at 0. The capture hotkeys take the first ones, and the templates
                // continue from where they end.
                hotKeyCounter = 0;
                // The static lists are emptied so that WndProc and the failure report see only
                // this registration.
                HotKeysManager.ShortcutKeys.Clear();
                HotKeysManager.FailedToRegisterShortcutKeys.Clear();
                string[] hotkeys = { conf.CaptureSelection, conf.CaptureWindow, conf.CaptureFullScreen, conf.CaptureVideo, conf.CaptureVideo_Webcam, conf.CaptureImage_Webcam };
                new HotKeysManager().RegisterHotkeys(hotkeys, captureNames, handle, ref hotKeyCounter);
                new CaptureFixedRegionHotKeysManager().RegisterFixedRegionHotKeys(handle, ref hotKeyCounter);
                for (int i = 0; i < captureItems.Length; i++)
                {
                    // hotkeys[i] belongs to captureItems[i], since both follow the captureNames
                    // order. A missing hotkey shows no gesture text.
                    captureItems[i].InputGestureText = hotkeys[i] == null ? null : hotkeys[i].Trim();
                }
                // The failed keys come from the registration calls above, the templates' included.
                invalidKeys = HotKeysManager.FailedToRegisterShortcutKeys.Select(x => x.hotKey).ToList();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.RegisterAllShortcutKeysAndGetInvalidKeys ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return invalidKeys;
        }

        /// <summary>
        /// Registers all hotkeys again after delay milliseconds, once the change that asked for it
        /// is stored; showInvalidKeys tells the user which ones failed.
        /// </summary>
        public void RefreshHotkeys(int delay, bool showInvalidKeys)
        {
            // A one-shot DispatcherTimer runs on the UI thread. With a delay of 0 it still waits
            // until the current work has finished.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(delay);
            timer.Tick += (s, e) =>
            {
                timer.Stop();
                List<string> invalidKeys = RegisterAllShortcutKeysAndGetInvalidKeys();
                if (showInvalidKeys && invalidKeys.Count > 0)
                {
                    new CustomMessageBox().MessageBox(Constant.Text_SelectDifferentHotkey + "\n" + string.Join("\n", invalidKeys));
                }
            };
            timer.Start();
        }

        public void UpdateHotkeyForTemplate(WindowTemplate template, bool remove)
        {
            new CaptureFixedRegionHotKeysManager().UpdateHotkeyForTemplate(template, (int)new WindowInteropHelper(this).Handle, ref hotKeyCounter, remove);
        }

        /// <summary>
        /// WM_HOTKEY: a template's hotkey captures its region, a capture hotkey (registered as
        /// "name : hotkey") starts the capture of that name.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_HOTKEY)
            {
                // WM_HOTKEY puts the modifiers in the low word of lParam and the virtual key in
                // the high word.
                int modifier = (int)(lParam.ToInt64() & 0xFFFF);
                int key = (int)((lParam.ToInt64() >> 16) & 0xFFFF);
                // A template is checked first, so it wins when a capture hotkey has the same
                // combination.
                WindowTemplate template = new WindowTemplatesManager().GetWindowTemplatesFromConfByShortcut(modifier, key);
                ShortcutKey shortcut = HotKeysManager.ShortcutKeys.FirstOrDefault(x => x.modifierHexCode == modifier && x.virtualHexCode == key);
                if (template != null)
                {
                    CaptureAction(CAPTUREREGION, false, TemplateRegion(template));
                }
                else if (shortcut != null)
                {
                    // Keys are registered as "name : hotkey". The trimmed text before the first
                    // ':' is matched against captureNames to find the code.
                    int index = Array.IndexOf(captureNames, shortcut.hotKey.Split(':')[0].Trim());
                    if (index >= 0)
                    {
                        CaptureAction(captureCodes[index]);
                    }
                }
                // Marked handled even when no template or capture matches.
                handled = true;
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Starts the capture the code names; hideHistory hides the hub first so that it stays out
        /// of the capture; region is a fixed region for CAPTUREREGION (empty: the user selects).
        /// </summary>
        public void CaptureAction(int code, bool hideHistory = false, System.Drawing.Rectangle region = default(System.Drawing.Rectangle))
        {
            try
            {
                if (hideHistory)
                {
                    Hide();
                }
                switch (code)
                {
                    // The default (empty) rectangle lets the user select the region.
                    case CAPTUREREGION:
                        global::ScreenCapture.ImageCapture.CaptureRegion(region);
                        break;
                    case CAPTUREWINDOW:
                        global::ScreenCapture.ImageCapture.CaptureWindow();
                        break;
                    case CAPTUREFULLSCREEN:
                        global::ScreenCapture.ImageCapture.CaptureFullScreen();
                        break;
                    case CAPTUREVIDEO:
                        new RecordingController().Start(false, false);
                        break;
                    case CAPTUREVIDEOWEBCAM:
                        new RecordingController().Start(true, false);
                        break;
                    case CAPTUREIMAGEWEBCAM:
                        new RecordingController().Start(true, true);
                        break;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.CaptureAction ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region History commands

        /// <summary>
        /// The MasterList rows of the list's selected items, matched by id.
        /// </summary>
        private static List<DataRow> SelectedRows(ListView listview, DataTable masterList)
        {
            List<DataRow> rows = new List<DataRow>();
            // No master list gives no rows. Take(1) gives one row per selected item, even when ids
            // repeat.
            if (masterList != null)
            {
                foreach (DataRowView item in listview.SelectedItems)
                {
                    rows.AddRange(masterList.Select("id='" + item["id"] + "'").Take(1));
                }
            }
            return rows;
        }

        private static string Link(DataRow row)
        {
            string link = row["short_url"].ToString();
            // The short link is preferred; public_link is used when the short link is empty.
            return link.Length > 0 ? link : row["public_link"].ToString();
        }

        /// <summary>
        /// Runs on the UI thread, which the tabs' bound tables need; callers of the cache
        /// members come from the request threads.
        /// </summary>
        private void OnUI(Action action)
        {
            // Invoke waits until the action has run, so the caller continues with the tables
            // updated.
            if (Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                Dispatcher.Invoke(action);
            }
        }

        public void SendToAnalytics(ListView listview, string action)
        {
            TrackingHelper.TrackEvent(action, Constant.CATEGORYCAPTUREHISTORYEVENTS, listview.SelectedItems.Count > 1 ? Constant.MULTIPLE : Constant.SINGLE);
        }

        public void CopyToClipboard(ListView listview, DataTable masterList)
        {
            try
            {
                List<DataRow> rows = SelectedRows(listview, masterList);
                if (rows.Count > 0)
                {
                    // One link per line, in selection order.
                    Clipboard.SetText(string.Join(Environment.NewLine, rows.Select(Link)));
                    Constant.notifyIcon.ShowBalloonTip(2000, Constant.AppName_ShortForm, rows.Count > 1 ? Constant.STR_TEXT_AFTER_COPY_TO_CLIPBOARD_ALL : Constant.STR_TEXT_AFTER_COPY_TO_CLIPBOARD, System.Windows.Forms.ToolTipIcon.Info);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.CopyToClipboard ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void GetEmbedCode(ListView listview, DataTable masterList, bool isMovie)
        {
            List<DataRow> rows = SelectedRows(listview, masterList);
            if (rows.Count > 0)
            {
                // The embed code is for the first selected row only.
                MS_AfterUpload window = new MS_AfterUpload(Link(rows[0]), Constant.STR_Link_Embed, rows[0]["storage_url"].ToString(), isMovie);
                window.Owner = this;
                ElementHost.EnableModelessKeyboardInterop(window);
                window.Show();
            }
        }

        /// <summary>
        /// Deletes the selected files on the server after the user confirms, with a progress bar;
        /// each deleted file leaves every tab and its cache.
        /// </summary>
        public void DeleteFiles(ListView listview, DataTable masterList)
        {
            try
            {
                List<DataRow> rows = SelectedRows(listview, masterList);
                if (rows.Count == 0)
                {
                    return;
                }
                ConnectorHelper.ShowDeleteMessage(string.Format(Constant.STR_MULTIPLE_ITEM_DELETE_MSG_PART, string.Join("\n", rows.Select(x => x["filename"].ToString()))), Utilityhelper.ProductName, Constant.DELETECANCEL, Constant.QUESTION, this);
                // Only a YES result deletes. Cancelling or closing deletes nothing.
                if (ConnectorHelper.mstrResult.ToUpper() != "YES")
                {
                    return;
                }
                UC_DeleteProgressBar bar = new UC_DeleteProgressBar();
                bar.prgBarStatus1.Maximum = rows.Count;
                bar.lblDeleteStatus.Content = string.Format(Constant.STR_DELETE_FILE_STAUTS, 0, rows.Count);
                panelStatus.Children.Add(bar);
                List<string> failed = new List<string>();
                // done and failed are changed only in callbacks queued on the UI thread, so the
                // counting needs no lock. Replies may come in any order.
                int done = 0;
                foreach (DataRow row in rows)
                {
                    DeleteFile data = new DeleteFile();
                    data.id = row["id"].ToString();
                    data.name = row["filename"].ToString();
                    SSTransactionManager manager = new SSTransactionManager();
                    manager.DeleteFile += (error, str, beforeImplicitLogin) => Dispatcher.BeginInvoke(new Action(() =>
                    {
                        done++;
                        // A reply carrying ms_errors counts as a failure even without a transport
                        // error.
                        if (error || str.Contains("ms_errors"))
                        {
                            failed.Add(data.name);
                        }
                        else
                        {
                            ucMedia.DeleteRowUI(data.id);
                            ucImages.DeleteRowUI(data.id);
                            ucVideos.DeleteRowUI(data.id);
                        }
                        bar.prgBarStatus1.Value = done;
                        bar.lblDeleteStatus.Content = string.Format(Constant.STR_DELETE_FILE_STAUTS, done, rows.Count);
                        // The bar is removed and failures listed once, when the last reply has
                        // been counted.
                        if (done == rows.Count)
                        {
                            panelStatus.Children.Remove(bar);
                            if (failed.Count > 0)
                            {
                                new CustomMessageBox().MessageBox(string.Format(Constant.STR_FILE_DELETE_ERROR_MESSAGE, string.Join("\n", failed)));
                            }
                        }
                    }));
                    Thread thread = new Thread(() => manager.EncodeTransaction(data));
                    // Background threads do not keep the process alive while deletes are pending.
                    thread.IsBackground = true;
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.DeleteFiles ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void DownloadFiles(ListView listview, DataTable masterList, bool open, string type)
        {
            // Only the exact text "Videos" picks the videos folder; any other type downloads into
            // the images folder.
            string directory = type == "Videos" ? Constant.Path_TinTakeVideoDirectory : Constant.Path_TinTakeImageDirectory;
            foreach (DataRow row in SelectedRows(listview, masterList))
            {
                StartDownload(row, directory, open);
            }
        }

        /// <summary>
        /// Downloads the rows all at once; the movie/GIF maker waits for the images in the image
        /// folder.
        /// </summary>
        public void DownloadFilesParallel(List<DataRowView> items, DataTable masterList, bool open, Constant.SelectedMode mode)
        {
            string directory = mode == Constant.SelectedMode.Videos ? Constant.Path_TinTakeVideoDirectory : Constant.Path_TinTakeImageDirectory;
            foreach (DataRowView item in items)
            {
                // Only the first master row with the item's id is downloaded.
                foreach (DataRow row in masterList.Select("id='" + item["id"] + "'").Take(1))
                {
                    StartDownload(row, directory, open);
                }
            }
        }

        /// <summary>
        /// Downloads the row's file into the directory with its status bar; open then opens it
        /// for editing.
        /// </summary>
        private void StartDownload(DataRow row, string directory, bool open)
        {
            try
            {
                Directory.CreateDirectory(directory);
                UC_DownloadFilestatusbar bar = new UC_DownloadFilestatusbar();
                bar.DownloadList = new DownloadFilesorFolderList { FileID = row["id"].ToString(), FileName = row["filename"].ToString(), DownloadURL = row["storage_url"].ToString(), DestinationPath = Path.Combine(directory, row["filename"].ToString()) };
                bar.FilePath = bar.DownloadList.DestinationPath;
                bar.txtStatus.Text = bar.DownloadList.FileName;
                panelStatus.Children.Add(bar);
                WebClient client = new WebClient();
                client.Proxy = Utilityhelper.GetProxyFromSettings();
                // Cancelling removes the bar. DownloadFileCompleted then sees Cancelled and leaves
                // it alone.
                bar.CustomImageClicked += (s, e) =>
                {
                    client.CancelAsync();
                    panelStatus.Children.Remove(bar);
                };
                client.DownloadProgressChanged += (s, e) =>
                {
                    bar.prgBarStatus1.Value = e.ProgressPercentage;
                    bar.Status.Text = e.ProgressPercentage + "%";
                };
                client.DownloadFileCompleted += (s, e) =>
                {
                    if (e.Cancelled)
                    {
                        return;
                    }
                    if (e.Error != null)
                    {
                        bar.Status.Text = Constant.ERROR;
                        Utilityhelper.WriteToLogFile("MS_CaptureHistory download ex:" + e.Error.Message, true, true, Utilityhelper.LogType.Error);
                        return;
                    }
                    bar.Status.Text = Constant.DOWNLOADED;
                    bar.txtStatus.Tag = bar.FilePath;
                    bar.menuGrid.Visibility = Visibility.Visible;
                    // Downloads opened from the videos folder go to the video editor; everything
                    // else is opened as a file.
                    if (open && directory == Constant.Path_TinTakeVideoDirectory)
                    {
                        Utilityhelper.OpenAnnotationWindow(bar.FilePath);
                    }
                    else if (open)
                    {
                        Utilityhelper.OpenFile(bar.FilePath, true);
                    }
                };
                client.DownloadFileAsync(new Uri(bar.DownloadList.DownloadURL), bar.FilePath);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.StartDownload ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Called as the list is pressed; moving on with the button down drags the selected files
        /// (their links when none is on disk) out of the list. A press that is not on an item,
        /// such as one on the scrollbar, drags nothing.
        /// </summary>
        public void Drag(ListView listview, DataTable masterList)
        {
            // The press position and list are kept for the move handler. Removing the handler
            // before adding it keeps one subscription however often the list is pressed.
            dragStart = Mouse.GetPosition(listview);
            dragMasterList = masterList;
            dragFromItem = Mouse.DirectlyOver is DependencyObject pressed && ItemsControl.ContainerFromElement(listview, pressed) != null;
            listview.PreviewMouseMove -= listview_PreviewMouseMove;
            listview.PreviewMouseMove += listview_PreviewMouseMove;
        }

        private void listview_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            ListView listview = (ListView)sender;
            Vector moved = e.GetPosition(listview) - dragStart;
            // No drag starts until the pointer moves the system's minimum drag distance along
            // either axis with the button still down.
            if (!dragFromItem || e.LeftButton != MouseButtonState.Pressed || (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance))
            {
                return;
            }
            List<DataRow> rows = SelectedRows(listview, dragMasterList);
            if (rows.Count == 0)
            {
                return;
            }
            // Each file name is looked for in both the images and videos folders, and only
            // existing paths are kept. When any exist, the files are dragged; selected items not
            // on disk are left out.
            string[] files = rows.SelectMany(x => new[] { Path.Combine(Constant.Path_TinTakeImageDirectory, x["filename"].ToString()), Path.Combine(Constant.Path_TinTakeVideoDirectory, x["filename"].ToString()) }).Where(File.Exists).ToArray();
            DataObject data = files.Length > 0 ? new DataObject(DataFormats.FileDrop, files) : new DataObject(DataFormats.Text, string.Join(Environment.NewLine, rows.Select(Link)));
            // DoDragDrop blocks until the drop ends.
            DragDrop.DoDragDrop(listview, data, DragDropEffects.Copy);
        }

        /// <summary>
        /// Hands the selected videos to the YouTube upload; videos not on disk are downloaded
        /// first when the user agrees.
        /// </summary>
        public void UploadToYputube(ListView listview, DataTable masterList)
        {
            try
            {
                List<DataRow> rows = SelectedRows(listview, masterList);
                string[] files = rows.Select(x => Path.Combine(Constant.Path_TinTakeVideoDirectory, x["filename"].ToString())).ToArray();
                if (files.Length == 0)
                {
                    return;
                }
                // The upload starts only when every selected video is on disk.
                if (files.All(File.Exists))
                {
                    UploadVideoYouTube.Instance.AddFilesToUpload(files);
                    return;
                }
                ConnectorHelper.ShowMessage(Constant.Text_NeedDownloadFirst, Utilityhelper.ProductName, Constant.YESNO, Constant.QUESTION, this);
                if (ConnectorHelper.mstrResult.ToUpper() == "YES")
                {
                    // This only downloads. The upload is not started, and running it again once
                    // the files are there hands them over.
                    DownloadFiles(listview, masterList, false, "Videos");
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.UploadToYputube ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// YouTube: a plan with YouTube links the user's YouTube account (Google sign-in) when it
        /// is not linked yet.
        /// </summary>
        public async void gridYoutube_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Without the YouTube plan feature, the upgrade dialog is shown and nothing is
                // linked.
                if (!AppConfig.GetInstance().YoutubeIntegration)
                {
                    Utilityhelper.ShowPremiumDialogBox();
                    return;
                }
                // When this flag is set, Google sign-in asks for access to the YouTube scope and
                // the credential is kept in Constant. The flag is cleared only after the sign-in
                // succeeds, so a failure or cancel leaves it set for the next click.
                if (Constant.UNLINkYOUTUBE)
                {
                    using (MemoryStream secrets = new MemoryStream(Encoding.UTF8.GetBytes(Constant.YOUTUBECLIENTSECREAT)))
                    {
                        Constant.credential = await GoogleWebAuthorizationBroker.AuthorizeAsync(GoogleClientSecrets.FromStream(secrets).Secrets, new[] { "https://www.googleapis.com/auth/youtube" }, "user", CancellationToken.None);
                    }
                    Constant.UNLINkYOUTUBE = false;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_CaptureHistory.gridYoutube_MouseLeftButtonUp ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region History cache

        /// <summary>
        /// A new upload goes first into the media tab's cache, and into the images or videos
        /// tab's by its type.
        /// </summary>
        public void UpdateHistoryCache(UploadResponse obj, string firstImage, string tags, string filename)
        {
            OnUI(() =>
            {
                // Signed out there are no tabs, and the upload is not cached.
                if (ucMedia == null)
                {
                    return;
                }
                ucMedia.UpdateCache(obj, firstImage, tags, filename);
                // The first info entry's content type decides the second tab. A type that is
                // neither image nor video lands in the media tab only.
                string type = obj.info[0].contentType ?? string.Empty;
                if (type.Contains(Constant.IMAGE_DOCTYPE))
                {
                    ucImages.UpdateCache(obj);
                }
                else if (type.Contains(Constant.VIDEO_DOCTYPE))
                {
                    ucVideos.UpdateCache(obj, firstImage);
                }
            });
        }

        public DataRow GetFileObjectFromCache(string fileID, Constant.SelectedMode mode)
        {
            if (ucMedia == null || ucMedia.MasterList == null)
            {
                return null;
            }
            // The id is looked up in the media tab's list, case ignored. Null when signed out, not
            // loaded or not found.
            return ucMedia.MasterList.Rows.Cast<DataRow>().FirstOrDefault(x => x["id"].ToString().Equals(fileID, StringComparison.InvariantCultureIgnoreCase));
        }

        public void SaveChangesForTags(string fileID, string tags, Constant.SelectedMode mode, Type callerType, bool UIHandlingRequired)
        {
            OnUI(() =>
            {
                if (ucMedia != null)
                {
                    ucMedia.UpdateTagsInCache(fileID, tags, callerType, UIHandlingRequired);
                }
            });
        }

        public void SaveChangesForFilename(string fileID, string fileName, Constant.SelectedMode mode)
        {
            OnUI(() =>
            {
                if (ucMedia != null)
                {
                    ucMedia.UpdateNameInCache(fileID, fileName);
                }
            });
        }

        #endregion
    }
}
