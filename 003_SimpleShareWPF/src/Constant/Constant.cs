/*
 * Gathers the program's shared settings in one class: file-system locations, mostly under the
 * roaming application-data folder, and pack URIs for images compiled into the assembly. It also
 * holds user-facing messages and format templates, server path fragments, analytics labels, dialog
 * style names and a few enums for media and download state. Almost every member is static or
 * const, so the whole process shares one copy. Mutable static fields serve as global flags, single
 * window references, a shared tray icon and similar run-time state. Field initializers run in
 * source order when the class is first touched and call Environment, Path, Utilityhelper and
 * BrushConverter. A failure in any of them surfaces as a TypeInitializationException on that first
 * access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Media;
using Google.Apis.Auth.OAuth2;
using SimpleShareWPF.Helpers;
using Path = System.IO.Path;
using MS_AfterSignUp = SimpleShareWPF.WPFForm.MS_AfterSignUp;
using MS_About = SimpleShareWPF.AboutForm;
using MS_Settings = SimpleShareWPF.WPFForm.MS_Setting;
using MS_SignUp = SimpleShareWPF.WPFForm.MS_SignUp;

namespace SimpleShareWPF.Constant
{
    /// <summary>
    /// Every member is static, const or a nested enum, so the class is only used through its type
    /// name and never needs an instance. Because the class shares its name with its namespace, code
    /// inside the SimpleShareWPF namespace sees Constant as the namespace. From there the class is
    /// reached as Constant.Constant, and its enums as Constant.Constant.MediaMode and so on.
    /// </summary>
    public class Constant
    {
        /// <summary>
        /// A const value is copied into each expression that reads it at compile time, so a change
        /// takes effect only in code that is rebuilt. The static fields further down are read at
        /// run time and can be reassigned by any code.
        /// </summary>
        public const int MaxFile = 50;
        public const string Divider = "-";
        /// <summary>
        /// These seven paths have no initializer and start as null, so they must be assigned before
        /// use. Path.Combine, for one, throws ArgumentNullException when handed a null argument.
        /// </summary>
        public static string Path_CurrentFile;
        public static string Path_CurrentFile_Zip;
        public static string Path_TinTakeImageDirectory;
        public static string Path_TinTakeDirectory;
        public static string Path_TinTakeVideoDirectory;
        public static string Path_TinTakeFilesDirectory;
        public static string Path_TinTakeGifDirectory;
        /// <summary>
        /// Has no extension. Joining it with Image_extention gives Untitled.jpeg, and with
        /// PNG_Extention it gives Untitled.png.
        /// </summary>
        public static readonly string DefaultImageFileName = "Untitled";
        /// <summary>
        /// Built from Utilityhelper.ProductName, so this folder and the ones on the next five lines
        /// that use it follow the product name. In a normal string "\\" is one backslash, so a
        /// product name P gives &lt;AppData&gt;\P\Frames. Path.Combine joins the two parts with one
        /// separator because the first has no trailing backslash.
        /// </summary>
        public static string Path_ApplicationData_Frames = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utilityhelper.ProductName + "\\Frames");
        public static string Path_ApplicationData_FramesThumbnail = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utilityhelper.ProductName + "\\FramesThumbnail");
        public static string Path_ApplicationData_Xmls = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utilityhelper.ProductName + "\\Xmls");
        /// <summary>
        /// Unlike the ProductName-based lines around it, this and most paths below hard-code their
        /// folder name. Changing ProductName therefore moves the Frames, Xmls, DataTableFile and
        /// Data folders but none of these.
        /// </summary>
        public static string Path_TempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Temp");
        public static string Path_ApplicationData_DataTableFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utilityhelper.ProductName + "\\DataTableFile");
        public static string Path_ApplicationData_DataFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Utilityhelper.ProductName + "\\Data");
        /// <summary>
        /// This name differs from Path_ProfilePic further down only in the case of one letter. C#
        /// treats them as two separate fields: this one is a folder with a trailing backslash, and
        /// that one starts as an empty string.
        /// </summary>
        public static string Path_profilePic = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\ProfilePicture\");
        public static string Path_priceplanPic = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\priceplan.jpg");
        /// <summary>
        /// Paths that end in a backslash, such as this one, accept a file name by plain
        /// concatenation: Path_RecentDirectory + "a.png" lands inside Recent. Paths without one,
        /// such as Path_TempFolder, Path_Upgrade and audioLocation, need Path.Combine or an added
        /// separator. Without it the file name is glued onto the last folder name.
        /// </summary>
        public static string Path_RecentDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\");
        public static string Path_UploadDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Upload\");
        public static string Path_EmailDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Email\");
        /// <summary>
        /// Path.GetPathRoot of the system directory returns the drive root with its trailing
        /// backslash, so + adds no extra separator. With Windows on C: and a product name P, the
        /// result is C:\P. This folder lies outside the application data tree.
        /// </summary>
        public static string Path_CreateLocation = Path.GetPathRoot(Environment.SystemDirectory) + Utilityhelper.ProductName;
        public static string Path_PrintDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Print\");
        public static string Path_VideoDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Video\");
        public static string Path_File_AccountConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\AccountConfig.dat");
        /// <summary>
        /// Shared root for the fixed-name folders. Its trailing backslash lets Path.Combine append
        /// a sub-path without adding a second separator.
        /// </summary>
        public static string Path_ApplicationData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\");
        public static string Path_Upgrade = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\upgrade");
        /// <summary>
        /// A folder directly under application data, beside the shared root rather than inside it.
        /// </summary>
        public static string Path_ApplicationData_SimpleShare = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"SimpleShare\");
        public static string Path_Config = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\config.dat");
        public static string Path_SettingConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TinyTake by FenroDor\\SettingConfig.dat");
        public static string Path_ApplicationData_UntitedImages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\UntitedImages\");
        public static string Path_ApplicationData_CacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Cache\");
        public static string Path_ApplicationData_ImageCacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\ImageCache\");
        public static string Path_ApplicationData_TempImages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\TempImage\");
        public static string Path_ApplicationData_Gif_CapturedImages = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Gif\");
        /// <summary>
        /// Combines Path_ApplicationData, which works only because static initializers run in
        /// source order and that field is set on an earlier line. Moving this line above it would
        /// pass null to Path.Combine, and initialization of the whole class would throw.
        /// </summary>
        public static string Path_RenamedProjectedToBeDeleted = Path.Combine(Path_ApplicationData, "RenamedCleanUpFiles");
        /// <summary>
        /// A single char used as a separator. Splitting on it returns the original pieces only as
        /// long as none of the joined paths contains this character itself.
        /// </summary>
        public const char Path_Separator = '†';

        public static string CurrentImage = "CurrentImage";
        /// <summary>
        /// The message strings from here on are mostly plain static fields, so any code can
        /// overwrite one and change the text for the rest of the process. The const strings mixed
        /// in cannot change.
        /// </summary>
        public static string Login_FenroDor_Account = "Kindly login to use this feature.";
        public static string UserName_Hint = "abc@capture-app.example";
        public static string Password_Hint = "password";
        public static string ServerUrl_Hint = "http://mydomain.capture-app.example";
        public static string ReportServerUrl = "support@capture-app.example";
        public static string SimpleShare_LearnMore = "http://www.workspace-app.example/SimpleShare";
        public static string Registration = "www.workspace-app.example";
        public static string Help = "http://learn.capture-app.example/";
        public static string Login_Help = "http://capture-app.example/help";
        public static string Text_Term_Services = "http://capture-app.example/tos";
        public static string Privacy_Policy = "http://capture-app.example/privacy";


        public static string KeyPrintscrn = "PrtScrn";
        public static string AppName = "SimpleShare by FenroDor";
        public static string API_KEY = "TinyTake";
        /// <summary>
        /// Includes the leading dot, the same form Path.GetExtension returns, so a base name and
        /// this value concatenate directly into a file name.
        /// </summary>
        public static string Image_extention = ".jpeg";
        public static string Text_AfterUploaded = "The image has been uploaded and the link copied to your clipboard for sharing.";
        public static string Text_AfterUploaded_file = "The file has been uploaded and the link copied to your clipboard for sharing.";
        /// <summary>
        /// The const _AfterUploadDialog texts sit beside the shorter static texts for images, files
        /// and videos. The two kinds are separate strings, so changing one leaves the other as it
        /// is.
        /// </summary>
        public const string Text_AfterUploaded_AfterUploadDialog = "The image has been successfully uploaded to TinyTake. You can access it online using the following link:";
        public const string Text_AfterUploaded_file_AfterUploadDialog = "The file has been successfully uploaded to TinyTake. You can access it online using the following link:";
        public static string Text_AlreadyUploaded = "Already Uploaded and link copied to clipboard for share.";
        public static string Text_AfterUploadedVideo = "The video has been uploaded and the link copied to your clipboard for sharing.";
        public const string Text_AfterUploadedVideo_AfterUploadDialog = "The video has been successfully uploaded to TinyTake. You can access it online using the following link:";
        public static string Text_GetLink = "Link copied to clipboard.";
        public static string Text_URL_Expire = "Link is not available";
        public static string Text_AfterCopyToClipboard = "Successfully copied to the clipboard";
        public static string Text_CaptureDelete = "Deleting the selected capture will delete it from your local captured history. If you have uploaded it online, it will still be accessible from the tinytake web link. Please visit your tinytake web domain if you wish to delete the online link.";
        public static string Text_AfterCheckForUpdate = "You are currently up-to-date. No update available.";
        public static string Text_CheckForUpdate = "A new version is available. Do you want to update now?";
        public static string Text_AlreadyRunningCheckForUpdate = "Process already running.";
        public static string Text_FileNotSupport = "File type not supported.";
        public static string Text_SelectDifferentHotkey = "Shortcut already in use. Please create a different hotkey.";
        public static string Text_Installed = "Successfully installed";
        public static string Text_Upgrade = "Successfully Upgrade";
        /// <summary>
        /// These are typed object although each holds a string, so they can be assigned straight to
        /// object-typed properties such as ContentControl.Content. Comparing one with == against
        /// another object compares references rather than text. A text comparison needs Equals or a
        /// cast to string.
        /// </summary>
        public static object Text_No_Images = "NO IMAGES";
        public static object Text_No_Images_Emailed = "NO IMAGES EMAILED";
        public static object Text_No_Images_Printed = "NO IMAGES PRINTED";
        public static object Text_No_Images_Uploaded = "NO IMAGES UPLOADED";
        public static object Text_No_File = "NO IMAGES & VIDEO";
        public static object Text_No_Video = "NO VIDEO";
        public static string Text_Loading = "Loading..";
        public static string Text_HotkeyHelp = "To set a new key combination Click here, then press desired key";
        public static string Text_EnterFileName = "Please enter file name";
        public static string Text_SuccessfullyInstalled = "Successfully installed";
        public static string Text_UploadedHistory_NotAvailable = "Uploaded history is not available ";
        public static string Text_ReadyToUse = "Ready to use";

        public static string path_File_ImagesURl = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Images_URL.xml");
        public static string path_File_VideoRecording_Time = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\VideoRecording_Time.xml");
        /// <summary>
        /// Pack URIs into resources compiled into this assembly. Nothing here checks them: a wrong
        /// path after component/ shows up only when something tries to load the image.
        /// </summary>
        public static string path_Icon = "pack://application:,,,/SimpleShare(WPF);component/Resource/logo.ico";
        public static string path_Drag = "pack://application:,,,/SimpleShare(WPF);component/Resource/drag.jpg";

        public static string path_Gallery_DeleteImage = @"pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/trash.png";
        public static string path_Gallery_ShareImage = @"pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/share.png";
        public static string path_Gallery_EditImage = @"pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/edit.png";

        /// <summary>
        /// This group writes the assembly name and some folder names percent-encoded (%28, %29,
        /// %20), while other groups use raw parentheses and spaces. Path_Simple321Countdownimage
        /// has no extension and Path_Simple321Timeimage ends in a slash. Both are therefore
        /// prefixes: a suffix or file name must be appended before either names an image.
        /// </summary>
        public static string Path_Simple321Countdownimage = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/countdown_state";
        public static string Path_Simple321Timeimage = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Pramote Icons/";
        public static string Path_UpArrow = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Common/up_arrow.png";
        public static string Path_UpDown = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Common/down_arrow.png";
        /// <summary>
        /// Ends in a file-name prefix inside the Video folder. Appending "42.mp4" gives
        /// ...\Recent\Video\SimpleShare-42.mp4. Path.Combine would treat the prefix as a folder and
        /// give ...\SimpleShare-\42.mp4.
        /// </summary>
        public static string Path_Separat_VideoFile_Directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\Video\SimpleShare-");
        public static string Path_DisplayScreen_Stip = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/film_strip_repeat.png";
        public static string Path_Display_Animation_RecordingFrame2 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/recordingframe2.png";
        public static string Path_Display_Animation_RecordingFrame1 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/recordingframe1.png";
        public static string Path_Display_Play_State1 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/play_state1.png";
        public static string Path_Display_Play_State1_50 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/play_state1_50.png";
        public static string Path_Display_VideoPlay = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/play.png";
        public static string Path_Display_Play_State2 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/play_state2.png";
        public static string Path_Display_Play_State2_50 = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Video%20icons/play_state2_50.png";
        public static string Path_Pallet_Image = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Common/palette.png";
        public static string Path_Trans_Image = "pack://application:,,,/SimpleShare%28WPF%29;component/icons/Common/transparency@2x.png";

        /// <summary>
        /// Each file-type entry names one .ico or .png under icons/filetype. Every entry here
        /// spells the assembly name with raw parentheses.
        /// </summary>
        public static string Path_Filetype_ASP = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/asp.ico";
        public static string Path_Filetype_ZIP = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/zip.ico";
        public static string Path_Filetype_RAR = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/rar.ico";
        public static string Path_Filetype_MP3 = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/mov.png";
        public static string Path_Filetype_MP4 = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/mp4.ico";
        public static string Path_Filetype_DOC = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/doc.ico";
        public static string Path_Filetype_XLS = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/xls.png";
        public static string Path_Filetype_AVI = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/avi.ico";
        public static string Path_Filetype_BAT = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/bat.ico";
        public static string Path_Filetype_HTML = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/html.ico";
        public static string Path_Filetype_IOS = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/ios.ico";
        public static string Path_Filetype_MPG = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/MPG.ico";
        public static string Path_Filetype_PDF = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/pdf.ico";
        public static string Path_Filetype_WMA = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/wma.ico";
        public static string Path_Filetype_WMV = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/wmv.ico";
        public static string Path_Filetype_XML = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/xml.ico";
        public static string Path_Filetype_TXT = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/txt.ico";
        public static string Path_Filetype_PPT = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/ppt.ico";
        public static string Path_Filetype_PSD = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/psd.png";
        public static string Path_Filetype_WAV = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/wav.png";
        public static string Path_Filetype_JPG = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/jpeg.png";
        public static string Path_Filetype_GIF = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/gif.png";
        public static string Path_Filetype_PNG = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/png.png";
        public static string Path_Filetype_TIFF = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/TIFF.png";
        public static string Path_Filetype_BMP = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/bmp.png";
        public static string Path_Filetype_DEFAULT = "pack://application:,,,/SimpleShare(WPF);component/icons/filetype/unknown.png";
        public static string Path_NormalModeImage = "pack://application:,,,/SimpleShare(WPF);component/Resource/restore.png";
        public static string Path_MaximizeModeImage = "pack://application:,,,/SimpleShare(WPF);component/Resource/maximize.png";
        public static string Path_NormalModeImage_Dark = "pack://application:,,,/SimpleShare(WPF);component/icons/Common/restore.png";
        public static string Path_MaximizeModeImage_Dark = "pack://application:,,,/SimpleShare(WPF);component/icons/Common/maximize.png";

        public static string Path_Upload = "pack://application:,,,/SimpleShare(WPF);component/icons/UserControl/uploading.png";
        public static string Path_Download = "pack://application:,,,/SimpleShare(WPF);component/icons/UserControl/Download_ContextMenu.png";

        /// <summary>
        /// Each icon comes as a _Green and a _Gray entry in the same folder with matching base
        /// names. Switching between the two states means swapping one string for its partner.
        /// </summary>
        public static string Path_Upload_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/cloud_green.png";
        public static string Path_Upload_Gray = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/cloud_grey.png";
        public static string Path_SingleClickUpload_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/save_one_click_green.png";
        public static string Path_SingleClickUpload_Gray = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/save_one_click_grey.png";
        public static string Path_DownArrow_Grey = "pack://application:,,,/SimpleShare(WPF);component/icons/Common/down_arrow_grey_btn.png";
        public static string Path_DownArrow_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/Common/down_arrow_green_btn.png";
        public static string Path_PreviewEye_Grey = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/preview_grey.png";
        public static string Path_PreviewEye_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/preview_green.png";
        public static string Path_Down_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/down_green.png";
        public static string Path_Down_Gray = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/down_grey.png";
        public static string Path_SaveLocally_Green = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/save_locally_green.png";
        public static string Path_SaveLocally_Gray = "pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/Upload Icons/save_locally_grey.png";

        /// <summary>
        /// Starts as an empty string rather than null, so a plain null check cannot tell an unset
        /// value apart. string.IsNullOrEmpty covers both cases.
        /// </summary>
        public static string Path_ProfilePic = string.Empty;
        public static string ExecutablePAth = Path.Combine(System.Reflection.Assembly.GetExecutingAssembly().Location, "TinyTake by FenroDor.exe");
        public static string DesktopShortcut_ExecutablePAth = Path.Combine(System.Reflection.Assembly.GetExecutingAssembly().Location, "TinyTake by FenroDor.exe");
        /// <summary>
        /// An auto-property with no initializer, so it reads null until assigned. The id field
        /// below it starts at 0.
        /// </summary>
        public static string DesktopShortcut_ApplicationName { get; set; }
        public static int DesktopShortcut_ApplicationId = 0;

        public static string Icon_path = "pack://application:,,,/SimpleShare(WPF);component/Resource/48.ico";
        /// <summary>
        /// Resolved against AppDomain.CurrentDomain.BaseDirectory, so the named executable is
        /// looked for in the program's own base folder.
        /// </summary>
        public static string LaunchApplication_ExecutablePAth = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "launch Application.exe");
        /// <summary>
        /// One list for the whole process, created empty during type initialization. List&lt;T&gt;
        /// does no locking, so adds from several threads at the same time need outside
        /// synchronization.
        /// </summary>
        public static List<string> Runtime_ArgumentList = new List<string>();
        /// <summary>
        /// A Windows Forms tray icon held in a WPF program. It is null until assigned, and while
        /// set, the static reference keeps the object from being collected.
        /// </summary>
        public static System.Windows.Forms.NotifyIcon notifyIcon;
        public static string CursorPath { get; set; }
        public static string Rename_FileName = string.Empty;
        /// <summary>
        /// Null until set. Calling a member such as CompareTo on it before then throws
        /// NullReferenceException.
        /// </summary>
        public static Version NewVersionNo { get; set; }
        public static string AppName_ShortForm = "TinyTake by FenroDor";
        /// <summary>
        /// The only placeholder is {1}, so string.Format needs at least two arguments. The first
        /// argument goes unused and the second lands on its own line after the greeting. With a
        /// single argument, Format throws FormatException.
        /// </summary>
        public static string Mail_Imageshare_body = "Hello,\n I would like to share a file with you on TinyTake by FenroDor\n {1} \n\nThanks,\n";
        public static string No_Network = "A connection to the server cannot be established. Please try again later when network connectivity is re-established. If the problem persists, please contact us at support@capture-app.example ";
        public static string Unauthorized = "Your account is not authorized to access TinyTake. Please contact your domain administrator for further details.";
        /// <summary>
        /// {0} is placed between the quotes after the word server. For example,
        /// Format(STR_SERVER_CONNECTION_FAILED, "host") yields Connection to server 'host' failed.
        /// followed by the advice text.
        /// </summary>
        public const string STR_SERVER_CONNECTION_FAILED = "Connection to server '{0}' failed. Please check your account settings and try again.";
        public const string INCORREECT_URL_APPS = "Please check the URL you have entered.";
        public static string FirstImage_Video = "s0000000000.png";
        public static string PNG_Extention = ".png";
        public static string Installed = "Successfully installed";
        public static string NO_Network_Connectivity = "No network connectivity.";
        public static int ExtraSpace = 5;
        /// <summary>
        /// Holds 15 characters, checked with a call such as
        /// name.IndexOfAny(InvalidCharactersForFilename) &gt;= 0. InvalidCharactersForTags repeats
        /// the same 15 in the same order and adds nine more, from '(' to '@'. Anything rejected in
        /// a file name is therefore rejected in a tag. Both arrays are mutable static fields, so
        /// editing an element changes every later check.
        /// </summary>
        public static char[] InvalidCharactersForFilename = new[] { '|', '\\', '?', '*', '<', '"', ':', '>', '+', '[', ']', '\'', '~', '%', '#' };
        public static char[] InvalidCharactersForTags = new[] { '|', '\\', '?', '*', '<', '"', ':', '>', '+', '[', ']', '\'', '~', '%', '#', '(', ')', ';', '!', '`', '$', '&', '/', '@' };
        /// <summary>
        /// Ten lower-case extensions, each with a leading dot. A Contains check on
        /// Path.GetExtension output matches only after lower-casing: ".PNG" fails and ".png"
        /// passes. ".gif" is kept separately in ValidGifExtensions.
        /// </summary>
        public static string[] ValidImageExtensions = { ".png", ".jpeg", ".jpg", ".bmp", ".tiff", ".tif" ,  ".dib"  ,  ".ico"  ,  ".jfif" ,  ".jpe" };
        public static string[] ValidGifExtensions = {  ".gif" };
        /// <summary>
        /// static readonly fixes only the array reference. Its two elements can still be
        /// overwritten in place.
        /// </summary>
        public static readonly string[] ValidExtForFFmpegImageToVideoConversion = { ".jpg", ".jpeg" };
        /// <summary>
        /// Process-wide flags with no locking and no change notification, so a reader sees whatever
        /// value was written last. Dirty_Image, VideoInProgress and AudioComplete start true, and
        /// the others in this run start false.
        /// </summary>
        public static bool Dirty_Image = true;
        public static bool ColorChange = false;
        public static bool Press_BorderColor = false;
        public static bool AlreadyRunningCheckforupdate = false;
        public static bool RecordingVideo = false;
        public static bool ShowingReleaseNotes = false;
        public static bool CreatingMovie = false;
        public static bool Upgrade = false;
        public static bool VideoInProgress = true;
        public static bool AudioComplete = true;
        public static bool AudioMute = false;
        public static int InlineEditor_Alingment = 6;
        /// <summary>
        /// Layout offsets kept as mutable doubles. Reassigning one changes the value for every
        /// later reader in the process.
        /// </summary>
        public static double VideoNeedSpace_top = 80;
        public static double VideoUnwantedSpace = 10;
        public static double VideoNeedRightSpace = 260;
        public static double VideoNeedleftSpace = 415;
        public static double VideoRightsideUnwantedSpace = 44;
        public static double VideoUnwantedbottamSpace = 15;
        /// <summary>
        /// Computed once, during type initialization, by
        /// Utilityhelper.GetDIPDependentVertical(300). A later display change does not alter the
        /// stored value, and an exception in that call fails initialization of the whole class.
        /// </summary>
        public static double Preview_scale = Utilityhelper.GetDIPDependentVertical(300);
        public static int SleepTime321_Animation = 1000;
        public static int MinimumRecording = 3;
        public static int NO_Implicit_Attemp = 5;

        /// <summary>
        /// BrushConverter parses each #AARRGGBB string and returns a SolidColorBrush typed as
        /// object, hence the cast. The brushes are created on the thread that first touches the
        /// class and are not frozen here. WPF therefore lets only that thread use them.
        /// </summary>
        public static Brush brush = (Brush) new BrushConverter().ConvertFromString("#FF484747");
        public static Brush MouseOverBorder = (Brush) new BrushConverter().ConvertFromString("#FFA4CEF9");
        public static Brush MouseOverBackground = (Brush) new BrushConverter().ConvertFromString("#FFE8EFF7");
        public static Brush MouseSelectBorder = (Brush) new BrushConverter().ConvertFromString("#FF62A2E4");
        public static Brush MouseSelectBackground = (Brush) new BrushConverter().ConvertFromString("#FFC9E0F7");
        /// <summary>
        /// These colors are strings, not brushes, so they need BrushConverter or ColorConverter
        /// before use. Both eight-digit #AARRGGBB and six-digit #RRGGBB forms appear; the
        /// converters read a six-digit value such as _ColorMouseEnterBackground as fully opaque.
        /// </summary>
        public static string ConTextMenuCommonColer = "#FFE84D14";
        public static string GrayColor = "#FF444444";
        public static bool IsSettingsScreenOpen = false;
        public static string _ColorMouseEnterBackground = "#b43410"; // Theme Color
        public static string _ColorMouseLeaveBackground = "#FFE84E13";
        /// <summary>
        /// Paired image URIs for the mouse-enter and mouse-leave looks of the close and minimize
        /// buttons. Being const, they can serve as switch labels.
        /// </summary>
        public const string _GridCloseColorMouseEnterBackground = "pack://application:,,,/SimpleShare(WPF);component/icons/cross_High.png";
        public const string _GridCloseColorMouseLeaveBackground = "pack://application:,,,/SimpleShare(WPF);component/icons/cross_1409139289.png";
        public const string _GridMinColorMouseEnterBackground = "pack://application:,,,/SimpleShare(WPF);component/icons/minimize_1424093929.png";
        public const string _GridMinColorMouseLeaveBackground = "pack://application:,,,/SimpleShare(WPF);component/icons/minimize.png";
        public static string VideoControlColorMouseLeaveBackground = "#FF9D9D9D";
        public static string VideoControlColorMouseEnterBackground = "#F25022";


        public const string IMAGEPAUSE = "pack://application:,,,/SimpleShare(WPF);component/icons/pause-128.png";
        public static string ColorMouseEnterBackground = "#FFD1D1D1";
        public static string ColorMouseLeaveBackground = "#FFEBEBEB";
        public static string ColorMouseEnterBackgroundGray = "#FFE2E2E2";
        public static string ColorMouseLeaveBackgroundGray = "#FFF6F6F6";
        public static bool isFirstTimeWarningForHotkeys = true;
        public static bool IsFirstTimeSlideshowBrowse = true;
        /// <summary>
        /// Typed long, the type an EncoderParameter for Encoder.Quality takes. 100 is the top of
        /// that 0 to 100 scale.
        /// </summary>
        public static long ImageQuality = 100;

        public static double Height_Video_Stip_Image = 15;
        public static double Width_Video_Stip_Image = 20;
        /// <summary>
        /// Each field holds at most one instance of its window type, and null means no window is
        /// referenced. While set, the reference keeps even a closed window object alive. Calling
        /// Show on a WPF Window that has already closed throws InvalidOperationException, so a
        /// closed instance cannot be shown again.
        /// </summary>
        public static MS_Settings setting = null;
        public static MS_About about = null;
        public static MS_AfterSignUp AfterSignUp = null;
        public static MS_SignUp SignUp = null;
        public static string Text_EnterFileNameServerURL = "Please enter your domain URL.";
        public static string AgreeTerm_Policy = "Please accept Terms of Services and Privacy Policy. ";
        public static string EnterDetails = "Please enter your email ID and password.";
        public static string EnterPassword = "Please enter your password.";
        public static string EnterloginId = "Please enter your email ID.";
        public static string EnterEmail = "Please enter your domain URL.";
        public static string EnterValidEmail = "Please enter a valid domain URL.";
        public static string InviteEnterValidEmail = "Please enter a valid email IDs.";
        public static string ForgotEnterValidEmail = "Please enter a valid email ID.";
        public static string HiddenDialog = "Ctrl+0";
        public static string EnterSignUpDetails = "Please enter your email ID and full name.";
        public static string EnterSignUpValidEmail = "Please enter a valid Email ID.";
        public static string EnterSignUpEmail = "Please enter your email ID.";
        public static string EnterUserEmail = "Enter email address";
        public static string EnterSignUpName = "Please enter your full name.";
        public static string EnterSignUpDomain = "You have entered an invalid domain URL. The domain URL can contain, alphabets, numbers or the following special characters - and _ \n\nExamples of valid domains:\njohn-doe.capture-app.example\njohn_doe.capture-app.example\n\nExamples of invalid domain URLs:\njohn.doe.capture-app.example\njohn*1.capture-app.example\njohn,doe.capture-app.example\n\nPlease enter a valid domain URL";
        public static string AccountSuspanded = "Login failed. Your account has been suspended. Please contact your domain admin.";
        public static string Message_Domian_Created = "We do this as a security measure to verify your account. Please use the login information provided in the email to get started.";
        public static string TinyTake = "https://www.capture-app.example";
        public static string EnterValid_Id_password = "Incorrect email-id/password combination. Your Password is case sensitive. Please check your CAPS lock key.";
        public static string EnterValidloginId = "Please enter your valid email ID.";
        public static string ConnectionFailure = "Unable to connect to the server. Please try again. If the error continues to happen, please drop a line at support@capture-app.example";
        public static string Image_extentionJPEG = ".jpeg";
        public static string Image_extentionJPG = ".jpeg";
        public static string Video_extentionMPG = ".mpg";
        public const string Video_extentionEXTENTION = ".mp4";
        public static string OutlookError = "Please Outlook Account configure First";

        /// <summary>
        /// Has no trailing backslash, so a file name must go in through Path.Combine. Plain + would
        /// produce a name that starts with TempAudio.
        /// </summary>
        public static string audioLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"TinyTake by FenroDor\Recent\TempAudio");
        public static string ErrorAudioRecording = "No Audio Recorded.";

        public static string ManuallyRestart = "Connection to audio device lost or audio device not ready. Can you Start video recording without audio.";
        public static string No_AudioDevice = "No audio device detected.";
        public static string No_AudioDevice_Restart = "TinyTake is unable to find a working device for recording and playing and needs to restart.";
        public static string AudioDeviceDetect = "Audio device detected.";
        public static string IsAudioDetect = "";
        public static string CheckProxy = "Please check your proxy settings.";
        public const string CheckProxy_DataValid = "The Proxy field cannot be empty. Please enter valid proxy details.";
        public const string CloseVideoAfterError = "Unexpected error need to restart video recording.";
        public const string CloseAfterError = "Unexpected error need to restart TinyTake.";
        public const string ProxyError = "Unable to connect to the internet. Please check your internet and proxy settings and try again later.";
        public const string ResoultionChangedCloseAfterError = "We found that you have change the resolution of the screen or switch/add the new monitor. To run the TinyTake seamlessly we request you to please restart the client. Do you want to restart the client?";
        public static string AudioRemoved = "Unmute";
        public static string AudioDisabled = "Mute";
        public const int ThreadAbortErrorCode = -2;

        /// <summary>
        /// These four are complete endpoint addresses. The *API fields below are paths meant to be
        /// joined to a server base.
        /// </summary>
        public static string PostLoginStage = "https://msinternal1.express-service.example/api/post_login.json";
        public static string PostLoginPro = "https://msinternal1.express-service.example/api/post_login.json";
        public static string PostLoginProHttp = "http://msinternal1.express-service.example/api/post_login.json";
        public static string PostLoginQA = "http://msinternal1.express-service.example/api/post_login.json";
        /// <summary>
        /// PlanAPI already carries a query string, so any further parameter must be added with
        /// '&amp;', not '?'.
        /// </summary>
        public static string PlanAPI = "/api/configuration/plans.json?app=TINYTAKE";

        /// <summary>
        /// PostLoginAPI has no leading slash and needs a base that ends in '/'. GalleryAPI and
        /// ForgotPassAPI start with '/' and fit a base without one. GalleryAPI ends in '?', so
        /// parameters follow it directly, as in GalleryAPI + "page=1".
        /// </summary>
        public static string PostLoginAPI = "api/post_login.json";
        public static string GalleryAPI = "/ce/pulse/user/files/gallery?";
        public static string Domain = ".capture-app.example";
        public static string STR_DOMAIN = "Domain: ";
        public static string ForgotPassAPI = "/ce/pulse/user/login/show_forgot_password";
        public static string No_VideoDevice = "No video capture device detected.";

        public static string DoubleClick = "OPENCONTEXTMENU";
        public const string Error_Message = "Error-Message";
        public static string HelpTextMessage = "Here the notification icon click on that and use the options";
        public static string Text_CaptureRegion = "Capture Region";
        public static string Text_CaptureWindow = "Capture Window";
        public static string Text_CaptureFullScreen = "Capture Full Screen";
        public static string Text_CaptureVideo = "Capture Video";
        public static string Text_CaptureVideoFromWebcam = "Capture Video From Webcam";
        public static string Text_CaptureImageFromWebcam = "Capture Image From Webcam";
        public static string Text_ShareAnExistingImage = "Share An Existing Image";
        public static string Text_BulkShare = "Share files and folders";
        public static string Text_CaptureHistory = "Capture History";
        public static string Text_Setting = "Setting";
        public static string Text_More = "More";
        public static string Text_Help = "Help";
        public static string Text_ReportAProblem = "Report a problem";
        public static string Text_About = "About";
        public static string Text_CheckForUpdates = "Check For Update";
        /// <summary>
        /// {0} takes the target version text: passing "2.1" ends the second sentence with to 2.1.
        /// The escaped quotes place Install now in quotation marks. Text_MandatoryUpdate_After
        /// takes the same single argument.
        /// </summary>
        public static string Text_MandatoryUpdate = "A mandatory upgrade of TinyTake is ready to install. Click \"Install now\" to upgrade your version to {0}. You will be unable to use TinyTake, until the application upgrades.";
        public static string Text_NeedDownloadFirst = "This video needs to be downloaded from the TinyTake server before you can upload it to YouTube. Once the download completes, use the 'Upload to YouTube' option again to start uploading.\n\nWould you like to start downloading now?";
        public static string Text_MandatoryUpdate_After = "A mandatory upgrade of TinyTake is ready to install. Click \"Install now\" to upgrade your version to {0} or \"After 10 minutes\" to launch upgrade later.\n\n After 10 minutes you will be unable to use TinyTake, until the application upgrades.";
        public const string STR_INVITATION_FAIL_MSG = "Invitation not send. Please try again after sometime.";
        /// <summary>
        /// A shared list created empty during type initialization. Brushes added to it stay
        /// referenced for the life of the process.
        /// </summary>
        public static List<Brush> Staticbrush = new List<Brush>();
        public static string AutoDeviceList = string.Empty;

        /// <summary>
        /// Another folder directly under application data, separate both from the shared root and
        /// from Path_TempFolder.
        /// </summary>
        public static string Path_ApplicationData_TempFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TempTinyTake\\");
        public static string Str_Image = "Image";
        public const string Str_Video = "Video";
        public const string Str_Screen = "Screen";
        public static string Str_StopVideo_Compress = "Playing video stop and compress start.";

        public const string Str_Webcam = "Webcam";
        public const string HistoryRequestFailed = "Unable to reach the server. Please ensure that you are connected to the internet before trying again.";
        public const string TxtPleaseWait = "Please wait...";
        public static string Str_Compress = "VideoCompress";
        public static string NotAbleToPlayVideo = "Not able to play this video need to upload and play on web else save on loacal machine and play some other player.";


        public static string ALL = "All";
        /// <summary>
        /// The first element of ThreadExceptionMessages repeats THREADABOURT, so a check against
        /// the array also covers the single string. Comparing an exception's Message with these
        /// texts matches only when the runtime reports them in exactly this English wording. A
        /// localized runtime produces different text.
        /// </summary>
        public static string THREADABOURT = "Thread was being aborted.";
        public static string[] ThreadExceptionMessages = { "Thread was being aborted.", "The write operation failed, see inner exception." };

        /// <summary>
        /// Four distinct one-character codes, declared out of numeric order: notification 0,
        /// context menu 1, hotkey 2 and history 3.
        /// </summary>
        public const string NOTIFICATIONCLICK = "0";
        public const string HOTKEYCLICK = "2";
        public const string CONTEXTMENUCLICK = "1";
        public const string HISTORYCLICK = "3";

        public static string AnalyticsID = "UA-XXXXXXXX-X";
        /// <summary>
        /// The CATEGORY labels mix const and static fields. Only the const ones can serve as switch
        /// case labels or attribute arguments, and the static ones can be reassigned at run time.
        /// </summary>
        public const string CATEGORYSCREENCAPTURE = "Main Screen Capture";
        public const string CATEGORYUPGRADESUCCESSFULLY = "SuccessFully Upgrade";
        public const string CATEGORYFROMEXPLORER = "From Explorer";
        public const string CATEGORYMAIVIDEORECORDING = "Main Video Recording";
        public static string CATEGORYGALLERY = "Main Gallery";
        public const string CATEGORYUPLOADER = "Main Uploader";
        public static string CATEGORYTINYTAKEONWEB = "Main TinyTake on Web";
        public static string CATEGORYMAINSETTINGS = "Main Settings";
        public static string CATEGORYSETTINGS = "Settings";
        public static string CATEGORYUPLOADFROMUPLOADER = "Uploader";
        public const string CATEGORYCHECKFORUPDATE = "Main CheckForUpdate";
        public const string CATEGORYREPORTAPROBLEM = "Main Report a problem";
        public const string CATEGORYHELP = "Main Help";
        public static string CATEGORYABOUT = "Main About";
        public const string CATEGORYEXIT = "Main Exit";
        public const string CATEGORYEDITORTOOLSET = "Editor toolset";
        public const string CATEGORYINVITATION = "Invitations";
        public const string CATEGORYCAPTUREHISTORYEVENTS = "Capture History";
        public static string CATEGORYEVIDEORECORDING = "Video Capture";
        public const string CATEGORYEVIDEOWEBCAM = "Video Capture Webcam";
        public const string CATEGORYEIMAGEWEBCAM = "Image Capture Webcam";
        public const string CATEGORYEPAIDPLAN = "Pain Plan";
        public const string CATEGORYSAVEIMAGE = "Save and Share Image";
        public const string CATEGORYESAVEVIDEO = "Save and Share Video";
        public const string CATEGORYSAVEGIF = "Save and Share Gif";
        public const string CATEGORYESVIDEOANNOTATION = "Video annotation";

        // Events
        public static string SUCCESS = "Success";
        public static string CANCEL = "Cancel";
        public static string MINIMIZE = "Minimize";
        public static string USEDHOTKEY = "UseHotKey";
        public static string FAILED = "Failed";
        public static string STARTUP = "StartUp";
        public static string AUTOMATICALLY = "Automatically";
        public static string MANUALLY = "Manually";
        public static string AUTOCOPYCLIP = "AutoCopyToClipboard";
        public static string FILE = "File";
        public static string ONLAUNCHNOTIFY = "OnLaunchNotify";
        public static string COMPRESSVIDEO = "CompressVideo";
        public static string IMAGEQUALITY = "Image Quality";
        public static string TEXTFONT = "Text Font";
        public static string STR_PROXY = "ProxySettings";
        public static string PASTECOPYEDTOOL = "Paste Tools";
        public static string COPYEDTOOL = "Copy Tools";
        public static string GALLERY = "Gallery";
        public static string LOGIN = "Login";
        public static string SIGNUP = "SignUp";
        public static string IMAGECAPTUREFAILED = "Image capture";
        public static string HARDWAREDEVICE = "Audio/Video";
        public static string HARDWARE = "Hardware";
        public static string ERROREVENTS = "Error Events";

        public const string MULTIPLE = "Multiple";
        public const string SINGLE = "Single";
        /// <summary>
        /// Comma-separated numeric filters. HISTORYFORMEDIA joins the image code 4 and the video
        /// code 6. HISTORYFORFILES lists 0 through 8 except those two, so the media and file
        /// filters share no number.
        /// </summary>
        public const string HISTORYFORMEDIA = "4,6";
        public const string HISTORYFORIMAGES = "4";
        public const string HISTORYFORVIDEO = "6";
        public const string IMAGE_DOCTYPE = "image";
        public const string VIDEO_DOCTYPE = "video";
        public const string HISTORYFORFILES = "1,2,3,5,7,8,0";
        public const string ORDERTYPE_UPDATED = "updated_at";
        public const string ORDERTYPE_NAME = "filename";
        public const string ORDER_ASC = "asc";
        public const string ORDER_DESC = "desc";
        /// <summary>
        /// No two of these strings are equal, so each sort and content combination has its own
        /// value. Values compare as text, so "0002" and "2" are different. A new combination needs
        /// a string not already in this list.
        /// </summary>
        public const string CACHE_MEDIA_DESC = "1100000";
        public const string CACHE_MEDIA_ASC = "0000011";
        public const string CACHE_DESC_UPDATED_IMAGE = "110000";
        public const string CACHE_ASC_UPDATED_IMAGE = "000011";
        public const string CACHE_DESC_NAME = "2000";
        public const string CACHE_ASC_NAME = "0002";
        public const string CACHE_DESC_UPDATED_VIDEO = "1110000";
        public const string CACHE_ASC_UPDATED_VIDEO = "1000011";
        public const string CACHE_DESC_UPDATED_YOUTUBE = "11000";
        public const string CACHE_ASC_UPDATED_YOUTUBE = "00011";
        public const string CACHE_DESC_UPDATED_FILE = "100000";
        public const string CACHE_ASC_UPDATED_FILE = "000001";
        public const string CACHE_DESC_NAME_FILE = "20000";
        public const string CACHE_ASC_NAME_FILE = "00002";
        public const string CACHE_MEDIA = "01010";
        public const string CACHE_VIDEO_YOUTUBE = "0101010101";

        public static string MS_NOTICIFATIONWINDOW = "MS_Notification";
        public static string MS_NOTICIFATIONWINDOW_CAPTUREHISTORY = "MS_Notification_CaptureHistory";
        public static string MS_NOTICIFATIONWINDOW_SIGNIN = "MS_Notification_SignIn";
        public static string MSPROGRESSBAR = "MS_ProgressBar";
        public static string PIPESERVER = "SimpleShare_PipeServer";

        public static string STR_SENDING = "Sending...";
        public static string STR_SENDINVITATION = "Send Invitations";
        public static string STR_INVITATIONSENDED = "Invitation Sent";
        public static string STR_SIGNEDUP = "Signed Up and Logged In";
        public static string STR_SIGNEDUP_UPPER = "SIGNED_UP";
        public static string No_InvitationSended = "No Invitation sent";
        /// <summary>
        /// {0} takes the limit in minutes: 5 gives Max Video Recording Time: 5 minutes.
        /// </summary>
        public static string RECORDINGTIME = "Max Video Recording Time: {0} minutes";
        /// <summary>
        /// Kept as double, the type of WPF Width and Height, so they can be assigned to a window's
        /// minimum size without conversion. MaximumWindowTemplates is an int cap of 15.
        /// </summary>
        public const double MinimumWindowTemplateWidth = 320;
        public const double MinimumWindowTemplatHeight = 280;
        public const int MaximumWindowTemplates = 15;
        public static bool PAIDUSER = false;
        public static string UPGRADEFORFREE = "Upgrade for Free";
        public const string AUDIODEVICEAVAILABLE = "AUDIOAVALABLE";
        public static string CurrentUpdateAppStatus = "Checking..";
        public static string StatCheacking = "Checking..";
        public static string StatDownloading = "Downloading..";
        public static string ERRORSKIP = "Unable to skip";
        public static string TinyTake_Upper = "TINYTAKE";
        public static string TinyTakeQa_Upper = "TINYTAKEQA";
        public const string FenroDorDomain = ".workspace-app.example";
        
        public static string FenroDorDomain_URL = "https://portal.legacy-workspace.example";
        public static string TinyTake_URL = "https://api.capture-app.example";
        public static int DROPIMAGETIME = 50;
        public static bool ENABLEDEBUGLOGS = false;
        public static bool AUTOUPLOADDIALOG = false;
        public static bool CompressVideo_EveryTime = false;
        public static bool FORCEUPGRADE = false;
        public static bool SHOWRELEASENOTES = false;
        public static double FORCEUPGRADE_TIME = 1;
        public static string SIGNUP_INVITELINK = string.Empty;
        public const string STYLE_TOPMENU_ITEM = "SimpleTopMenuItem";
        public const string STYLE_SIMPLEMENU_ITEM = "SimpleMenuItem";
        public const string STYLE_BOTTAMMENU_ITEM = "SimpleBottomMenuItem";
        public const string STYLE_SEPARATORMENU_ITEM = "SimpleSeparator";
        /// <summary>
        /// {0} and {1} are the done and total counts, and {2} is text shown in parentheses.
        /// Format(UPLOADHEADER, 2, 5, "40%") gives Uploading... 2 of 5 done (40%). The YouTube and
        /// download headers take the same three arguments.
        /// </summary>
        public static string UPLOADHEADER = "Uploading... {0} of {1} done ({2})";
        public static string UPLOADHEADER_YOUTUBE = "Uploading to YouTube... {0} of {1} done ({2})";
        public static string DOWNLOADHEADER = "Downloading... {0} of {1} done ({2})";
        public static string DOWNLOADED = "Downloaded";
        public static string Text_DownloadComplete = "Download Complete!";
        public const string Text_UploadComplete = "Upload Complete!";
        public const string IMAGE = "IMAGE";
        public const string VIDEO = "VIDEO";
        public static string CRCFFMPEG = "2ce4e73802cc23cd14c12b66194d0680";

        /// <summary>
        /// Icon file names for file-type entries, with a CheckOut variant for most types.
        /// </summary>
        public const string DEFAULT_ICON = "file_blankdocument.png";
        public const string DEFAULT_CHKOUT_ICON = "file_blankdocumentCheckOut.png";
        /// <summary>
        /// The extension names here are upper case and have no dot. An extension from
        /// Path.GetExtension must lose its leading dot and be upper-cased before it matches one of
        /// them.
        /// </summary>
        public const string DOC = "DOC";
        public const string DOCX = "DOCX";
        public const string DOC_ICON = "file_word.png";
        public const string DOC_CHKOUT_ICON = "file_wordCheckOut.png";
        public const string XLS = "XLS";
        public const string XLSX = "XLSX";
        public const string XLS_ICON = "file_xls.png";
        public const string XLS_CHKOUT_ICON = "file_xlsCheckOut.png";
        public const string TXT = "TXT";
        public const string TXT_ICON = "file_text.png";
        public const string TXT_CHKOUT_ICON = "file_textCheckOut.png";
        public const string GIF = "GIF";
        public const string JPG = "JPG";
        public const string JPEG = "JPEG";
        public const string PNG = "PNG";
        public const string BMP = "BMP";
        public const string IMAGE_ICON = "file_image.png";
        public const string IMAGE_CHECKOUT_ICON = "file_imageCheckOut.png";
        public const string IMAGE_ICON_DL = "image_dl.png";
        public const string DOC_ICON_DL = "word_dl.png";
        public const string XLS_ICON_DL = "xls_dl.png";
        public const string TXT_ICON_DL = "text_dl.png";
        public const string PDF_ICON_DL = "pdf_dl.png";
        public const string PPT_ICON_DL = "ppt_dl.png";
        public const string AUDIO_ICON_DL = "audio_dl.png";
        public const string VIDEO_ICON_DL = "video_dl.png";
        public const string LOG_ICON = "file_log.png";
        public const string AUDIO_ICON_CHAT = "chatmedia_audio.png";
        public const string BLANK_ICON_CHAT = "chatmedia_blank.png";
        public const string IMAGE_ICON_CHAT = "chatmedia_image.png";
        public const string PDF_ICON_CHAT = "chatmedia_pdf.png";
        public const string PPT_ICON_CHAT = "chatmedia_ppt.png";
        public const string TXT_ICON_CHAT = "chatmedia_txt.png";
        public const string VIDEO_ICON_CHAT = "chatmedia_video.png";
        public const string WORD_ICON_CHAT = "chatmedia_word.png";
        public const string XLS_ICON_CHAT = "chatmedia_xls.png";
        public const string ZIP_ICON_CHAT = "chatmedia_zip.png";
        public const string VIDEO_ICON = "file_video.png";
        public const string VIDEO_CHECKOUT_ICON = "file_videoCheckOut.png";
        public const string AUDIO_ICON = "file_audio.png";
        public const string AUDIO_CHECKOUT_ICON = "file_imageCheckOut.png";
        public const string PDF = "PDF";
        public const string PDF_ICON = "file_pdf.png";
        public const string PDF_CHKOUT_ICON = "file_pdfCheckOut.png";
        public const string PPT = "PPT";
        public const string PPTX = "PPTX";
        public const string PPT_ICON = "file_ppt.png";
        public const string PPT_CHKOUT_ICON = "file_pptCheckOut.png";
        public const string PPS = "PPS";
        public const string ZIP = "ZIP";
        public const string ZIP_ICON = "file_zip.png";
        public const string ZIP_CHKOUT_ICON = "file_zipCheckOut.png";
        public const string RAR_ICON = "file_rar.png";
        public const string XML = "XML";
        public const string EML = "EML";
        public const string MSG = "MSG";
        public const string MSG_ICON = "file_msg.png";
        public const string MSG_CHKOUT_ICON = "file_msgCheckOut.png";
        public const string CSV = "CSV";
        public const string MP3 = "MP3";
        public const string LOG = "LOG";
        public const string MP4 = "MP4";
        public const string AVI = "AVI";
        public const string M4A = "M4A";
        public const string MPEG = "MPEG";
        public const string MPG = "MPG";
        /// <summary>
        /// Spelled GP because a C# identifier cannot start with a digit. The value keeps the full
        /// 3GP text.
        /// </summary>
        public const string GP = "3GP";
        public const string WMA = "WMA";
        public const string WAV = "WAV";
        public const string FLV = "FLV";
        public const string RAR = "RAR";
        /// <summary>
        /// The one lower-case entry in this list, so only a case-insensitive compare matches it
        /// against upper-cased extensions.
        /// </summary>
        public const string ICO = "ico";
        public const string TIF = "TIF";
        public const string TIFF = "TIFF";

        /// <summary>
        /// Names of button sets and icons, matched as exact, case-sensitive strings. The spellings
        /// vary in case, for example SAVESHARELOCALLY next to SaveCancel, so each must be copied
        /// exactly.
        /// </summary>
        public const string TRYAGAINCANCEL = "TryAgainCancel";
        public const string OKCANCEL = "OkCancel";
        public const string SAVEREOPENCANCLE = "SaveReopenCancel";
        public const string TRYAGAIN = "TryAgain";
        public const string YESNO = "YesNo";
        public const string YESCANCEL = "YesCancel";
        public const string SAVECANCLE = "SaveCancel";
        public const string SAVEDONTCANCLE = "SaveDontCancel";
        public const string SAVESHARELOCALLY = "SAVESHARELOCALLY";
        public const string DOWNLOADCANCEL = "DownloadCancel";
        public const string PROCEEDCANCEL = "ProceedCancel";
        public const string PROCEEDSKIP = "ProceedSkip";
        public const string ACCEPTREJECT = "AcceptReject";
        public const string DELETECANCEL = "DeleteCancel";
        public const string CLOSECANCEL = "CloseCancel";
        public const string INSTALLNOW_AFTER10MIN = "InstallNow_After10Min";
        public const string NOYESUPGRADE = "NOYESUPGRADE";
        public const string GREENCHECKMARK = "GreenCheckMark";
        public const string OUTLOOKICON = "OUTLOOKICON";
        public const string QUESTION = "Question";
        public const string EXCLAMATION = "Exclamation";
        public const string OK = "OK";
        public const string DONE = "Done";
        public const string ERROR = "Error";
        /// <summary>
        /// {0} takes the already-joined list of item names. The \n escapes lay the question, the
        /// warning and the list out on separate lines.
        /// </summary>
        public const string STR_MULTIPLE_ITEM_DELETE_MSG_PART = "Are you sure you want to permanently delete the following items from TinyTake? \nThis action is irreversible. \n{0} \n";
        public const string STR_MULTIPLE_ITEM_DELETE_MSG_PART_YOUTUBE = "Are you sure you want to permanently delete the following items from YouTube? \nThis action is irreversible. \n{0} \n";
        /// <summary>
        /// {0} is the current count and {1} the total: 3 and 10 give Deleting files - 3/10...
        /// </summary>
        public const string STR_DELETE_FILE_STAUTS = "Deleting files - {0}/{1}...";
        /// <summary>
        /// Holds the same text as OK, so a value equal to one always equals the other and a
        /// comparison cannot tell them apart.
        /// </summary>
        public const string NO_CONTENT = "OK";
        public const string STR_FILE_DELETE_ERROR_MESSAGE = "Following items were not deleted.\n\n {0} ";
        public const string STR_TEXT_AFTER_COPY_TO_CLIPBOARD = "Link copied to clipboard.";
        public const string STR_TEXT_AFTER_COPY_TO_CLIPBOARD_ALL = "All links copied to clipboard.";
        public const string STR_CACHECLEARFAILED = "Unable to Clear Cache.Please Try again..";
        public const string STR_SELECT_DOWNLOAD_FOLDER_DLG_DISCRIPTION = "Select the download folder...";
        public const string STR_SIGNOUT_MESSAGE = "TinyTake will restart to complete this action. Do you wish to continue?";
        public const string STR_SAVECAPTURE_MESSAGE = "Want to save your Capture to TinyTake?";
        public const string STR_SAVECAPTURELOCALLY_MESSAGE = "Want to save your Capture?";
        public const string STR_SAVESLIDESHOW_MESSAGE = "Want to save your project to TinyTake?";
        public const string STR_SAVESLIDESHOWLOCALLY_MESSAGE = "Want to save your project?";
        public const string STR_MEDIAFAILED_MESSAGE = "Oops!! Something went wrong. We recommend you to 'Save & Relaunch' the TinyTake. \n You will loose your Video if clicked on 'Cancel'.";
        public const string STR_EXITCAPTURE_MESSAGE = "Are you sure you want to abort your current video capture?";
        public const string STR_CANCELVIDEOUPLOADYOUTUBEMESSAGE = "This video has been partially uploaded to Youtube. Are you sure you want to abort? \n\nYou will still need to delete the partially uploaded video from your list under the YouTube tab.";
        public const string STR_FIRSTTIMEHISTORY_MESSAGE = "You can Drag and Drop files and folders here to upload and share them on TinyTake.";
        public const string STR_SAVESHARE_MESSAGE = "Saving to TinyTake gives you the following benefits:\n1. Captures are automatically uploaded to the cloud\n2. One click Sharing using your custom web URL\n3. Manage your uploads from the TinyTake Upload History window\n4. Access your uploads across multiple computers\n\nWould you like to save this capture to TinyTake?";
        public const string NULLREFERENCE = "Null reference";
        /// <summary>
        /// {0} is placed inside the quotes, and the sentence ends in a colon so that suggestions
        /// can follow.
        /// </summary>
        public const string DOMAIN_EXIST = "The domain '{0}' is unavailable. Please enter a different domain name or select one from the following suggestions:";
        public const string USER_EXIST = "This email ID is already registed with TinyTake. If you wish to login into your account, please click on the Login button.";
        public const string RegistryKeyTInyTake = "RegistryKeyTInyTake";
        public const string Invite_FenroDor = "Upgrade your amount of storage and video time for free by inviting colleagues in your workplace. Your account will be automatically upgraded as more colleagues join.  ";
        public const string Invite_TinyTake = "Upgrade your amount of storage and video time for free by inviting your friends and colleagues to use TinyTake. Your account will be automatically upgraded as they sign up.  ";
        /// <summary>
        /// {0} takes the limit in minutes: 10 gives Recording Limit: 10 mins. followed by the
        /// question.
        /// </summary>
        public const string PramotionText_Time = "Recording Limit: {0} mins. Need More Video Recording Time?";
        public const string STAY = "Stay";
        public const string AFTER10 = "AFTER10";
        public const string STR_DETAILVIEW = "Detailed View";
        public const string STR_ADDMORE = "Add More Files";
        public const string STR_HIDE = "Hide";
        public const string SUGGETIONTINYTAKE = ".capture-app.example";
        public const string USELESSAUDIOGUID = "{00000000-0000-0000-0000-000000000000}";
        public const string STR_LOOPBACK = "loopback";
        public const string STR_NONE = "none";
        public const string TinyTakeFilter = "https://downloads.workspace-app.example/pre/TTPRE/TinyTake_Filter.exe ";

        public const int ImageCopiedToClipboardPopupInterval = 2;
        
        /// <summary>
        /// Ends in //, so a host name is appended directly after it.
        /// </summary>
        public static string HTTP = "https://";
        public const string EMPTY = "";
        /// <summary>
        /// HTTP methods of the requests sent to the server.
        /// </summary>
        public const string GET = "GET";
        public const string POST = "POST";
        public const string PUT = "PUT";
        public const string DELETE = "DELETE";
        public static string VIDEOTHUMBNAIL = "out.png";
        public static string YOUTUBEPAGETOKEN = "";
        /// <summary>
        /// Ends at the v= query key, so appending a video id yields that video's public watch
        /// address.
        /// </summary>
        public const string YOUTUBEPUBLICLINK = "https://www.youtube.com/watch?v=";
        public static bool UNLINkYOUTUBE = true;
        /// <summary>
        /// A Google.Apis.Auth UserCredential that starts null. Any code that reads it has to handle
        /// the null case.
        /// </summary>
        public static UserCredential credential = null;
        /// <summary>
        /// A JSON document in the installed-application client-secrets layout that the Google
        /// OAuth2 library reads, for example through GoogleClientSecrets.FromStream over its bytes.
        /// The inner quotes are backslash-escaped so the whole document fits in one C# string.
        /// </summary>
        public static string YOUTUBECLIENTSECREAT = "{\"installed\":{\"auth_uri\":\"https://accounts.google.com/o/oauth2/auth\",\"client_secret\":\"YOUR_CLIENT_SECRET\",\"token_uri\":\"https://accounts.google.com/o/oauth2/token\",\"client_email\":\"\",\"redirect_uris\":[\"urn:ietf:wg:oauth:2.0:oob\",\"oob\"],\"client_x509_cert_url\":\"\",\"client_id\":\"YOUR_CLIENT_ID.apps.googleusercontent.com\",\"auth_provider_x509_cert_url\":\"https://www.googleapis.com/oauth2/v1/certs\"}}";
        public static string YOUTUBEID { get; set; }
        public static string YOUTUBEPRIVACY { get; set; }
        
        /// <summary>
        /// {0} takes the key-combination text: "Ctrl+F5" gives Start Recording (Ctrl+F5). The five
        /// templates after it use the same single placeholder.
        /// </summary>
        public static string HotkeyStartRecording = "Start Recording ({0})";
        public static string HotkeyFinish = "Finish ({0})";
        public static string HotkeyRecord = "Resume Recording ({0})";
        public static string HotkeyPause = "Pause ({0})";
        public static string HotkeyMute = "Mute Recording ({0})";
        public static string HotkeyUnMute = "Unmute Recording ({0})";
        public static string ImageCapture = "Image Capture";
        /// <summary>
        /// A shared DataTable that starts null. Readers must check it before touching Rows or
        /// Columns.
        /// </summary>
        public static DataTable VIDEOCONTROLLER = null;
        /// <summary>
        /// The allowed range is 100 to 500. The default equals the minimum, so a freshly started
        /// magnifier sits at the low end of the range.
        /// </summary>
        public const int MinimumMagnifyingScale = 100;
        public const int MaximumMagnifyingScale = 500;
        public const int DefaultMagnifyingScale = 100;
        public const int DefaultEraserSize = 2;
        /// <summary>
        /// The output-file property and CURRENTFILE below both start as null until something
        /// assigns them.
        /// </summary>
        public static string CURRETNOUTPUTFILE { get; set; }
        public static string CURRENTFILE = null;
        public static string TeamPage = "http://team-site.example/portfolio/team-5/";
        public static string SAVEVIDEOLOCATION { get; set; }
        public static string SAVEVIDEO = "Do you want to save the current project ?";
        public const string EXITVIDEO = "Are you sure you want to exit from the current project?";
        public static string NEEDTOOLS = "No annotation";
        /// <summary>
        /// In the normal string each "\\:" becomes "\:", and TimeSpan custom formatting reads that
        /// as a literal colon. 1 h 2 min 3 s formats as 01:02:03. hh shows only the Hours
        /// component, so 25 hours formats as 01:00:00 and the day is dropped.
        /// </summary>
        public static string TIMEFORMAT = "hh\\:mm\\:ss";
        /// <summary>
        /// In a normal string each "\\\\" is two backslashes, so the stored value has a doubled
        /// backslash on each side of Projects.
        /// </summary>
        public static string STR_PROJECTS = "\\\\Projects\\\\";
        public static string TinyTakeUpload = "This video is captured using TinyTake. \nhttp://capture-app.example";
        public const string STR_MENU_EDIT_IMAGE = "Edit Image";
        public const string STR_MENU_EDIT_VIDEO = "Edit Video";
        public const string STR_MENU_EDIT_TAGS_AND_RENAME = "Edit Name and Tags";
        public const string STR_MENU_COPYCLIPBOARD = "Copy link to clipboard";
        public const string STR_MENU_GETEMBEDCODE = "Get Link or Embed Code";
        public const string STR_MENU_YOUTUBEINFO = "Change basic info";
        public const string STR_Link_Embed = "Get Link or Embed Code";
        public const string STR_MENU_COPYCLIPBOARD_ALL = "Copy all links to clipboard";
        public const string STR_MENU_DOWNLOAD = "Download";
        public const string STR_MENU_UPLOADYOUTUBE = "Upload to YouTube";
        public const string STR_MENU_RENAME = "Rename";
        public const string STR_MENU_DELETE = "Delete";
        public const string STR_MENU_CREATE_MOVIE = "Create a Movie or GIF";
        public const string STR_MENU_OPEN = "Open";
        public const string STR_MENU_PLAY = "Play";
        public static string SAVEDVIDEO = "Saved";

        public const string STR_ALL_MEDIA = "All Media";
        public const string STR_ONLY_IMAGES = "Only Images";
        public const string STR_ONLY_VIDEOS = "Only Videos";
        public static string EmailRegex = @"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
        public static bool IsMangoAppAccount = false;
        public static string FenroDorUpgradeLink = "";

        //for web page link
        public static string Text_GetEmbedCode_Image = "Below are the links for your image on TinyTake.  Click Copy to copy them to your clipboard, or just click a link to access your image on TinyTake.";
        public static string Text_GetEmbedCode_Video = "Below are the links for your video on TinyTake.  Click Copy to copy them to your clipboard, or just click a link to access your video on TinyTake. (The video may take some time to display online.)";
        /// <summary>
        /// Four arguments: {0} is the link target, {1} the image source, {2} the title attribute
        /// and {3} the link text. The video template takes three: {0} is the link target, {1}
        /// serves as both title and link text, and {2} is the mp4 source.
        /// </summary>
        public const string EmbedSyntex_Image = "<img src=\"{1}\" title=\"{2}\"/><br><a href=\"{0}\">{3}</a>";
        public const string EmbedSyntex_Video = "<video width=\"90%\" height=\"90%\" controls autoplay><source src=\"{2}\" type=\"video/mp4\">Your browser does not support the video tag.</video><br /><a href=\"{0}\" title=\"{1}\">{1}</a>";
        public const string STR_TITLE = @"Title";
        public const string STR_DESCRIPTION = @"Description";
        public const string STR_TAGS = @"Tags(e.g. tutorial, flying, test,mashup)";
        public const string Text_EnterTitileDecsription = @"Please enter a valid 'Title'.";

        public const string TXTCURSORIMAGE = "Click and drag a \nportion of the screen \nto capture a screenshot.";
        public const string TXTCURSORVIDEO = "Click and drag a \nportion of the screen \nto capture a video.";

        public const string IMAGEEMPTY = "pack://application:,,,/SimpleShare(WPF);component/icons/trans.png";
        /// <summary>
        /// The normal set here covers rectangle, ellipse, arrow and text. The _DISABLED and
        /// _HIGHLIGHT sets below have five entries each, adding the highlighter.
        /// </summary>
        public const string IMAGETOOLRECTANGLE = "pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/1 1.png";
        public const string IMAGETOOLELLIPSE = "pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/1 2.png";
        public const string IMAGETOOLARROW = "pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/1 4.png";
        public const string IMAGETOOLTEXT = "pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/1 6.png";

        public const string IMAGETOOLRECTANGLE_DISABLED = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/disabled/rectangle.png";
        public const string IMAGETOOLELLIPSE_DISABLED = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/disabled/circle.png";
        public const string IMAGETOOLARROW_DISABLED = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/disabled/arrow.png";
        public const string IMAGETOOLTEXT_DISABLED = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/disabled/text.png";
        public const string IMAGETOOLHIGHLIGHTER_DISABLED = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/disabled/highlight.png";

        public const string IMAGETOOLRECTANGLE_HIGHLIGHT = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/highlight/rectangle.png";
        public const string IMAGETOOLELLIPSE_HIGHLIGHT = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/highlight/circle.png";
        public const string IMAGETOOLARROW_HIGHLIGHT = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/highlight/arrow.png";
        public const string IMAGETOOLTEXT_HIGHLIGHT = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/highlight/text.png";
        public const string IMAGETOOLHIGHLIGHTER_HIGHLIGHT = @"pack://application:,,,/SimpleShare(WPF);component/icons/VideoAnnotation/highlight/highlight.png";

        public const string STR_PREVIEW = "PREVIEW";

        public const string PAUSE = "PAUSE";
        public const string PLAY = "PLAY";
        public const string PLAYIMAGE = "pack://application:,,,/SimpleShare(WPF);component/icons/play.png";
        public const string PAUSEIMAGE = "pack://application:,,,/SimpleShare(WPF);component/icons/pause.png";
        /// <summary>
        /// Same color value as _ColorMouseLeaveBackground, but const, so it cannot be reassigned.
        /// </summary>
        public const string THEMCOLOR = "#FFE84E13";
        public const string TOOLOVERCOLOR = "#FF3D3D3D";
        public static long GifMaxSizeLimit = 100;
        /// <summary>
        /// NOTSET is -1. Casting Only_Images or Only_Videos to int and then to string gives "4" or
        /// "6", matching HISTORYFORIMAGES and HISTORYFORVIDEO. All_Media gives "0", not
        /// HISTORYFORMEDIA's "4,6", so that case has to be translated separately.
        /// </summary>
        public enum MediaMode
        {
            NOTSET = -1,
            All_Media = 0,
            Only_Images = 4,
            Only_Videos = 6,
        }
        /// <summary>
        /// Numbered differently from MODE: Gif is 4 here and 2 there, and TemplatedImage is 5 here
        /// and 3 there. Casting the number across, as in (MODE)(int)SelectedMode.Gif, gives 4,
        /// which is no defined MODE member. Only Images and Videos share their numbers, 0 and 1.
        /// </summary>
        public enum SelectedMode
        {
            Images = 0,
            Videos = 1,
            Files = 2,
            YouTube = 3,
            Gif = 4,
            TemplatedImage = 5,
            Media=6

        }

        public const int ROWSCOUNT = 49;

        public enum MODE
        {
            Image = 0,
            Video = 1,
            Gif = 2,
            TemplatedImage = 3,
        }
        /// <summary>
        /// Only InProgress has an explicit value, and Success and Failed follow as 1 and 2.
        /// default(DownloadResult), including an unassigned field of this type, therefore reads as
        /// InProgress.
        /// </summary>
        public enum DownloadResult
        { InProgress = 0, Success, Failed };
    }
}
