using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using SimpleShareWPF.CaptureTemplatedRegion;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TemplateWindowModel;

namespace SimpleShareWPF.Configuration
{
    /// <summary>
    /// The application's settings, one instance per process. The account is kept through
    /// AccountConfiguration (AccountConfig.dat), the three capture hotkeys through
    /// SettingConfiguration (SettingConfig.dat) and everything else in config.dat; Store writes
    /// all three files.
    /// </summary>
    public class AppConfig
    {
        /// <summary>
        /// The same lock guards loading and Store, so a Store never runs while the instance is
        /// being loaded, and two Stores never write the files at the same time.
        /// </summary>
        private static readonly object InstanceLock = new object();
        private static AppConfig instance;

        private AccountConfiguration accountConfiguration;
        private SettingConfiguration settingConfiguration;
        private AccountInfoConfig account = new AccountInfoConfig();
        /// <summary>
        /// Default capture hotkeys. They stay when SettingConfiguration.GetDocumentDetails returns
        /// null.
        /// </summary>
        private HotkeysConfig hotkeys = new HotkeysConfig("Shift+PrtScrn", "Alt+PrtScrn", "Ctrl+PrtScrn");

        /// <summary>
        /// Defaults only. When config.dat is deserialized through this constructor, any element
        /// missing from the file keeps the value set here.
        /// </summary>
        public AppConfig()
        {
            ImageQuality = 100;
            Editor_ForeColor = Color.Red;
            Editor_BackColor = Color.Transparent;
            TextColor = Color.Red;
            SlideshowEditor_BGColor = Color.Black;
            Editor_Font = new Font("Arial", 12);
            TextSize = 12;
            Editor_Thickness = 2;
            Editor_EraserSize = 2;
            Editor_MagnifyingScale = 100;
            Editor_Recent_Colors = new List<Color>();
            General_Startup = true;
            General_Startup_EveryTimeNotification = true;
            General_CompressVideo_EveryTime = false;
            General_Video_Recording_Limit = 5;
            CaptureVideo = "Alt+V";
            CaptureVideo_Webcam = "Alt+W";
            CaptureImage_Webcam = "Alt+I";
            proxyType = string.Empty;
            proxyServerURL = string.Empty;
            proxyServerPort = string.Empty;
            proxyUserName = string.Empty;
            proxyUserPassword = string.Empty;
            DownloadLocation = string.Empty;
            SpaceAvailable = string.Empty;
            SaveLocation = string.Empty;
            signUpdomain = string.Empty;
            Output_FileAs_Fullpath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), "Untitled.png");
            IsAutoUpgradeEnabled = true;
            IsTTCloudUploadEnabled = true;
        }

        /// <summary>
        /// Loads the settings on first use. A missing or unreadable config.dat starts from the
        /// defaults, with the default fixed-region templates and download folder.
        /// </summary>
        public static AppConfig GetInstance()
        {
            lock (InstanceLock)
            {
                if (instance == null)
                {
                    try
                    {
                        // The folder is created before anything is read or written, so the writes
                        // in Store have a directory.
                        Directory.CreateDirectory(Constant.Constant.Path_ApplicationData);
                        // The file's existence is checked before reading. A missing file always
                        // starts from the defaults, even if ReadAppConfig returns an object.
                        bool isNew = !File.Exists(Constant.Constant.Path_Config);
                        AppConfig config = new Serializer().ReadAppConfig(Constant.Constant.Path_Config);
                        if (isNew || config == null)
                        {
                            config = new AppConfig();
                            // Default templates and download folder go only into a fresh config. A
                            // file that was read keeps its own values, including a null template
                            // list.
                            config.FixedRegionTemplates = new WindowTemplatesManager().GetDefaultWindowTemplates();
                            config.DownloadLocation = Constant.Constant.Path_CreateLocation;
                        }
                        // A config.dat without slideshow sizes gets three: 640x480, 1280x720 and
                        // 1920x1080.
                        if (config.SlideshowOutputTemplates == null)
                        {
                            config.SlideshowOutputTemplates = new List<WindowTemplate> { new WindowTemplate(640, 480), new WindowTemplate(1280, 720), new WindowTemplate(1920, 1080) };
                        }
                        if (config.DefaultSlideshowOutputTemplate == null)
                        {
                            // 1280x720 is preferred, otherwise the first size. An empty list from
                            // the file leaves the default null.
                            config.DefaultSlideshowOutputTemplate = config.SlideshowOutputTemplates.FirstOrDefault(x => x.Width == 1280 && x.Height == 720) ?? config.SlideshowOutputTemplates.FirstOrDefault();
                        }
                        // Set before the account and hotkeys files are read, so that a log line
                        // written meanwhile finds the settings.
                        instance = config;
                        // The account file is read after the instance is published. A null result
                        // keeps the empty AccountInfoConfig.
                        config.accountConfiguration = new AccountConfiguration();
                        config.account = config.accountConfiguration.GetDocumentDetails() ?? config.account;
                        config.settingConfiguration = new SettingConfiguration();
                        config.hotkeys = config.settingConfiguration.GetDocumentDetails() ?? config.hotkeys;
                    }
                    catch (Exception ex)
                    {
                        instance = instance ?? new AppConfig();
                        Utilityhelper.WriteToLogFile("AppConfig GetInstance ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                    }
                }
                // Never null once the lock is left.
                return instance;
            }
        }

        /// <summary>
        /// Writes config.dat, the account file and the hotkeys file.
        /// </summary>
        public void Store()
        {
            lock (InstanceLock)
            {
                try
                {
                    // config.dat goes first. If it throws, the account and hotkey files are not
                    // written either. Errors are only logged, so callers cannot tell a failed
                    // Store.
                    new Serializer().SaveAppConfig(this, Constant.Constant.Path_Config);
                    // Null for any instance not loaded through GetInstance, and after a failed
                    // load. Such instances write only config.dat.
                    if (accountConfiguration != null)
                    {
                        accountConfiguration.Add(UserId, Password, ServerURL, SessionCookie, ProfilePic, ID, Email, UserName, HistoryURL);
                    }
                    if (settingConfiguration != null)
                    {
                        settingConfiguration.Add(CaptureSelection, CaptureWindow, CaptureFullScreen);
                    }
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("AppConfig Store ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
            }
        }

        #region Account (AccountConfig.dat)
        /// <summary>
        /// XmlIgnore keeps the account out of config.dat. The values live in the account object
        /// that AccountConfiguration saves.
        /// </summary>
        [XmlIgnore] public string UserId { get { return account.UserId; } set { account.UserId = value; } }
        [XmlIgnore] public string Password { get { return account.Password; } set { account.Password = value; } }
        [XmlIgnore] public string ServerURL { get { return account.ServerURL; } set { account.ServerURL = value; } }
        [XmlIgnore] public string SessionCookie { get { return account.SessionCookie; } set { account.SessionCookie = value; } }
        [XmlIgnore] public string ProfilePic { get { return account.ProfilePic; } set { account.ProfilePic = value; } }
        [XmlIgnore] public int ID { get { return account.ID; } set { account.ID = value; } }
        [XmlIgnore] public string Email { get { return account.Email; } set { account.Email = value; } }
        [XmlIgnore] public string UserName { get { return account.UserName; } set { account.UserName = value; } }
        [XmlIgnore] public string HistoryURL { get { return account.HistoryURL; } set { account.HistoryURL = value; } }
        #endregion

        #region Hotkeys (SettingConfig.dat)
        /// <summary>
        /// Also XmlIgnore. These are saved through SettingConfiguration instead of config.dat.
        /// </summary>
        [XmlIgnore] public string CaptureSelection { get { return hotkeys.CaptureSelection; } set { hotkeys.CaptureSelection = value; } }
        [XmlIgnore] public string CaptureWindow { get { return hotkeys.CaptureWindow; } set { hotkeys.CaptureWindow = value; } }
        [XmlIgnore] public string CaptureFullScreen { get { return hotkeys.CaptureFullScreen; } set { hotkeys.CaptureFullScreen = value; } }
        #endregion

        #region Settings (config.dat)
        public string CaptureVideo { get; set; }
        public string CaptureVideo_Webcam { get; set; }
        public string CaptureImage_Webcam { get; set; }
        public bool SSOLogin { get; set; }
        public char IsFirstLogin { get; set; }
        public string signUpdomain { get; set; }

        public bool? General_Startup { get; set; }
        public bool? General_Startup_EveryTimeNotification { get; set; }
        public bool? General_CompressVideo_EveryTime { get; set; }
        public int? General_Video_Recording_Limit { get; set; }
        public string SpaceAvailable { get; set; }
        public bool Application_PaisUser { get; set; }
        public bool EnableDebugLogs { get; set; }
        public bool IsAutoUpgradeEnabled { get; set; }
        public bool IsTTCloudUploadEnabled { get; set; }
        public string DownloadLocation { get; set; }
        public string SaveLocation { get; set; }
        public string Output_FileAs_Fullpath { get; set; }
        public int ImageQuality { get; set; }

        /// <summary>
        /// Plan features: not kept in config.dat, so they stay off unless the running session sets
        /// them.
        /// </summary>
        [XmlIgnore] public bool VideoAnnotation { get; set; }
        [XmlIgnore] public bool YoutubeIntegration { get; set; }

        public string proxyType { get; set; }
        public string proxyServerURL { get; set; }
        public string proxyServerPort { get; set; }
        public string proxyUserName { get; set; }
        public string proxyUserPassword { get; set; }
        public bool isProxyRequiresPassword { get; set; }
        /// <summary>
        /// True when the manual proxy is chosen.
        /// </summary>
        public bool isNoProxySelected { get; set; }
        public bool InternetProxySelected { get; set; }

        public bool StortAscending_Images { get; set; }
        public bool StortAscending_Videos { get; set; }
        public bool StortAscending_Files { get; set; }
        public bool StortTypeName_Images { get; set; }

        public int Editor_Thickness { get; set; }
        public int TextSize { get; set; }
        public bool Editor_SetShadow { get; set; }
        public double Editor_EraserSize { get; set; }
        public double Editor_MagnifyingScale { get; set; }
        /// <summary>
        /// XmlSerializer cannot write Font, Color or IEnumerable directly. Each such property is
        /// ignored here and stored by the surrogate with the same element name below.
        /// </summary>
        [XmlIgnore] public Font Editor_Font { get; set; }
        [XmlIgnore] public Color Editor_ForeColor { get; set; }
        [XmlIgnore] public Color Editor_BackColor { get; set; }
        [XmlIgnore] public Color TextColor { get; set; }
        [XmlIgnore] public Color SlideshowEditor_BGColor { get; set; }
        [XmlIgnore] public List<Color> Editor_Recent_Colors { get; set; }

        /// <summary>
        /// The fixed swatches of the editor palettes.
        /// </summary>
        public Color Color4 { get { return Color.Red; } }
        public Color Color5 { get { return Color.Orange; } }
        public Color Color6 { get { return Color.Yellow; } }
        public Color Color7 { get { return Color.Green; } }
        public Color Color8 { get { return Color.Blue; } }
        public Color Color9 { get { return Color.Black; } }
        public Color Color10 { get { return Color.White; } }

        [XmlIgnore] public IEnumerable<WindowTemplate> FixedRegionTemplates { get; set; }
        public List<WindowTemplate> SlideshowOutputTemplates { get; set; }
        public WindowTemplate DefaultSlideshowOutputTemplate { get; set; }
        #endregion

        #region The forms in which config.dat keeps the fonts, colours and fixed-region templates
        /// <summary>
        /// EditorBrowsable(Never) hides these surrogates from code completion. The invariant string
        /// lets the font read back the same under any culture.
        /// </summary>
        [XmlElement("Editor_Font"), EditorBrowsable(EditorBrowsableState.Never)]
        public string Editor_Font_Text { get { return new FontConverter().ConvertToInvariantString(Editor_Font); } set { Editor_Font = (Font)new FontConverter().ConvertFromInvariantString(value); } }
        /// <summary>
        /// ToArgb packs alpha, red, green and blue into one int; Color.Red is 0xFFFF0000, i.e.
        /// -65536. FromArgb gives an unnamed colour, so a loaded value has the same ARGB as
        /// Color.Red but is not == to it.
        /// </summary>
        [XmlElement("Editor_ForeColor"), EditorBrowsable(EditorBrowsableState.Never)]
        public int Editor_ForeColor_Argb { get { return Editor_ForeColor.ToArgb(); } set { Editor_ForeColor = Color.FromArgb(value); } }
        [XmlElement("Editor_BackColor"), EditorBrowsable(EditorBrowsableState.Never)]
        public int Editor_BackColor_Argb { get { return Editor_BackColor.ToArgb(); } set { Editor_BackColor = Color.FromArgb(value); } }
        [XmlElement("TextColor"), EditorBrowsable(EditorBrowsableState.Never)]
        public int TextColor_Argb { get { return TextColor.ToArgb(); } set { TextColor = Color.FromArgb(value); } }
        [XmlElement("SlideshowEditor_BGColor"), EditorBrowsable(EditorBrowsableState.Never)]
        public int SlideshowEditor_BGColor_Argb { get { return SlideshowEditor_BGColor.ToArgb(); } set { SlideshowEditor_BGColor = Color.FromArgb(value); } }
        /// <summary>
        /// The getter needs Editor_Recent_Colors non-null, which the constructor ensures. Loading
        /// replaces the whole list.
        /// </summary>
        [XmlArray("Editor_Recent_Colors"), EditorBrowsable(EditorBrowsableState.Never)]
        public int[] Editor_Recent_Colors_Argb { get { return Editor_Recent_Colors.Select(x => x.ToArgb()).ToArray(); } set { Editor_Recent_Colors = value.Select(x => Color.FromArgb(x)).ToList(); } }
        /// <summary>
        /// Null passes through both ways, so a config.dat without templates leaves
        /// FixedRegionTemplates null.
        /// </summary>
        [XmlArray("FixedRegionTemplates"), EditorBrowsable(EditorBrowsableState.Never)]
        public WindowTemplate[] FixedRegionTemplates_List { get { return FixedRegionTemplates == null ? null : FixedRegionTemplates.ToArray(); } set { FixedRegionTemplates = value == null ? null : value.ToList(); } }
        #endregion
    }
}
