using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using DrawToolsLib;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.VideoRecording;
using SimpleShareWPF.WPFForm;

namespace SimpleShareWPF.Helpers
{
    /// <summary>
    /// Shared helpers of the application: logging, files and folders, images, DPI, dates, registry,
    /// proxy and the small windows that many screens open. It holds no field of a WPF type, and
    /// its static state needs neither WPF nor Constant, so its non-WPF members also run under Mono.
    /// </summary>
    public static class Utilityhelper
    {
        public enum LogType
        {
            Error,
            Info
        }

        public static readonly string ProductName = "TinyTake by FenroDor";

        public static string ProductVersion
        {
            get { return System.Windows.Forms.Application.ProductVersion; }
        }

        private static readonly string AppDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ProductName);
        private static readonly string LogFolder = Path.Combine(AppDataFolder, "LOGS");
        private static readonly object LogLock = new object();
        private const int MaxRecentColors = 10;
        private const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private static readonly string DomainsKey = @"Software\" + ProductName + @"\Domains";

        private static Graphics _graphics;

        /// <summary>
        /// A screen Graphics, created on first use, that gives the screen DPI.
        /// </summary>
        public static Graphics graphics
        {
            get
            {
                if (_graphics == null)
                {
                    _graphics = Graphics.FromHwnd(IntPtr.Zero);
                }
                return _graphics;
            }
        }

        #region Log

        /// <summary>
        /// Appends one line to today's log file under AppData. Nothing is written when log is false;
        /// entries with emailTransfer go to the LOGS folder that "Report a problem" sends, the
        /// others to a debug log beside it. Never throws.
        /// </summary>
        public static void WriteToLogFile(string message, bool log = true, bool emailTransfer = true, LogType logType = LogType.Error)
        {
            try
            {
                if (!log)
                {
                    return;
                }
                string folder = emailTransfer ? LogFolder : AppDataFolder;
                string fileName = (emailTransfer ? "Log_" : "DebugLog_") + DateTime.Now.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + ".txt";
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " [" + logType + "] " + message + Environment.NewLine;
                lock (LogLock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, fileName), line);
                }
            }
            catch
            {
            }
        }

        public static void PrintStackStrace()
        {
            WriteToLogFile(new StackTrace(1, true).ToString(), true, true, LogType.Error);
        }

        /// <summary>
        /// The LOGS folder zipped (newest files first, up to the hub's size cap) by SendLogToHub,
        /// or an empty string when there is nothing to send.
        /// </summary>
        public static string GetLogFilesZip()
        {
            try
            {
                return DorteVan.SendLogToHub.CreateLogFolderAsZIP(string.Empty);
            }
            catch (Exception ex)
            {
                WriteToLogFile("GetLogFilesZip ex:" + ex.Message, true, true, LogType.Error);
            }
            return string.Empty;
        }

        #endregion

        #region Files and folders

        public static void CreateDirectory(string path)
        {
            try
            {
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("CreateDirectory ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        public static void DeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("DeleteFile ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        public static void DeleteDirectory(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("DeleteDirectory ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Deletes the files of a folder that match the pattern; an empty pattern deletes them all.
        /// </summary>
        public static void DeleteFileFromDirectory(string path, string searchPattern)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    foreach (string file in Directory.GetFiles(path, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("DeleteFileFromDirectory ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Copies a folder with all its subfolders into another.
        /// </summary>
        public static void CloneDirectory(string source, string destination, bool overwrite)
        {
            Directory.CreateDirectory(destination);
            foreach (string file in Directory.GetFiles(source))
            {
                File.Copy(file, Path.Combine(destination, Path.GetFileName(file)), overwrite);
            }
            foreach (string directory in Directory.GetDirectories(source))
            {
                CloneDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), overwrite);
            }
        }

        /// <summary>
        /// Zips files and folders (a folder keeps its name as the entries' prefix) into
        /// zipPath + ".zip" and returns that path.
        /// </summary>
        public static string ZipFolderNFiles(string[] paths, string zipPath)
        {
            string zipFile = zipPath + ".zip";
            DeleteFile(zipFile);
            using (ZipFile zip = ZipFile.Create(zipFile))
            {
                zip.BeginUpdate();
                foreach (string path in paths)
                {
                    if (Directory.Exists(path))
                    {
                        DorteVan.SendLogToHub.addFolderToZip(zip, Path.GetDirectoryName(path.TrimEnd('\\')), path);
                    }
                    else if (File.Exists(path))
                    {
                        zip.Add(path, Path.GetFileName(path));
                    }
                }
                zip.CommitUpdate();
            }
            return zipFile;
        }

        /// <summary>
        /// Points the download folders (images, videos, files, GIFs) at the given location and
        /// creates them.
        /// </summary>
        public static void CheckDownloadDirectory(string location)
        {
            Constant.Constant.Path_TinTakeDirectory = location;
            Constant.Constant.Path_TinTakeImageDirectory = Path.Combine(location, "Images");
            Constant.Constant.Path_TinTakeVideoDirectory = Path.Combine(location, "Videos");
            Constant.Constant.Path_TinTakeFilesDirectory = Path.Combine(location, "Files");
            Constant.Constant.Path_TinTakeGifDirectory = Path.Combine(location, "Gif");
            CreateDirectory(Constant.Constant.Path_TinTakeImageDirectory);
            CreateDirectory(Constant.Constant.Path_TinTakeVideoDirectory);
            CreateDirectory(Constant.Constant.Path_TinTakeFilesDirectory);
            CreateDirectory(Constant.Constant.Path_TinTakeGifDirectory);
        }

        /// <summary>
        /// The file as a Base64 string, or an empty string when there is no file.
        /// </summary>
        public static string SourceToByte(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(File.ReadAllBytes(path));
        }

        public static string GetContentType(string extension)
        {
            return System.Web.MimeMapping.GetMimeMapping("file" + extension);
        }

        public static byte[] DownloadFile(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    IWebProxy proxy = GetProxyFromSettings();
                    if (proxy != null)
                    {
                        client.Proxy = proxy;
                    }
                    return client.DownloadData(url);
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("DownloadFile ex:" + ex.Message, true, true, LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// Writes downloaded picture data into the profile picture folder and returns the file.
        /// </summary>
        public static string CreateImage(byte[] imageData, string name)
        {
            CreateDirectory(Constant.Constant.Path_profilePic);
            string path = Path.Combine(Constant.Constant.Path_profilePic, name + ".png");
            File.WriteAllBytes(path, imageData);
            return path;
        }

        public static T DeepCopy<T>(T source)
        {
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static DataSet GetDataSetFromJSON(string json, string rootName)
        {
            return DataTableHelper.GetDataFromJSON(json, rootName);
        }

        #endregion

        #region Formatting

        /// <summary>
        /// A byte count as text with the largest unit that keeps it at least 1, e.g. 1536 gives
        /// "1.5 KB".
        /// </summary>
        public static string GetFileSize(long bytes)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = bytes;
            int unit = 0;
            while (size >= 1024 && unit < units.Length - 1)
            {
                size /= 1024;
                unit++;
            }
            return size.ToString("0.##", CultureInfo.InvariantCulture) + " " + units[unit];
        }

        /// <summary>
        /// The used part of a storage pair such as { "1.5 GB", "2 GB" } in percent of the total.
        /// </summary>
        public static double GetPercentage_KB_MB_GB_TB(string[] usedAndTotal)
        {
            double total = ToBytes(usedAndTotal[1]);
            return total > 0 ? ToBytes(usedAndTotal[0]) * 100 / total : 0;
        }

        private static double ToBytes(string size)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            Match match = Regex.Match(size.Trim(), @"^([\d.]+)\s*([KMGT]?B)", RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                return 0;
            }
            int unit = Array.IndexOf(units, match.Groups[2].Value.ToUpperInvariant());
            return double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) * Math.Pow(1024, unit);
        }

        public static string GetMonth(int month)
        {
            return CultureInfo.InvariantCulture.DateTimeFormat.GetAbbreviatedMonthName(month);
        }

        /// <summary>
        /// Local time of a Unix time in seconds, as the server sends it.
        /// </summary>
        public static DateTime GetDateTime(long unixSeconds)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(unixSeconds).ToLocalTime();
        }

        public static string GetDateFormat(DateTime date)
        {
            return GetMonth(date.Month) + " " + date.Day + ", " + date.Year + " " + date.ToString("hh:mm tt", CultureInfo.InvariantCulture);
        }

        public static bool GetBoolFromString(string value)
        {
            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }
            value = (value ?? string.Empty).Trim();
            return value == "1" || value.Equals("yes", StringComparison.OrdinalIgnoreCase) || value.Equals("y", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Drops every character that is neither a letter, digit, space nor one that URLs use, so a
        /// file name or URL can go into a request (quotes, angle brackets and backslashes go).
        /// </summary>
        public static string RemoveSpecialCharacters(string text)
        {
            return Regex.Replace(text, @"[^\w\s\-.~:/?#\[\]@!$&()*+,;=%']", string.Empty);
        }

        /// <summary>
        /// Decodes the HTML entities in a name that the server sends, e.g. "O&#39;Neil" gives
        /// "O'Neil".
        /// </summary>
        public static string GetSpecialCharactersFromString(string text)
        {
            return WebUtility.HtmlDecode(text);
        }

        /// <summary>
        /// Video sizes for ffmpeg: the value rounded down to a multiple of four.
        /// </summary>
        public static int SetDivisibleByFour(int value)
        {
            return value - value % 4;
        }

        #endregion

        #region DPI

        /// <summary>
        /// Device-independent units to device pixels at the screen's horizontal DPI.
        /// </summary>
        public static double GetDIPIndependentHorizontal(double value)
        {
            return value * graphics.DpiX / 96;
        }

        public static double GetDIPIndependentVertical(double value)
        {
            return value * graphics.DpiY / 96;
        }

        /// <summary>
        /// A size at the given DPI to device pixels.
        /// </summary>
        public static double GetDIPIndependent(double value, double dpi)
        {
            return value * dpi / 96;
        }

        /// <summary>
        /// Device pixels at the screen's vertical DPI to device-independent units.
        /// </summary>
        public static double GetDIPDependentVertical(double value)
        {
            return value * 96 / graphics.DpiY;
        }

        /// <summary>
        /// The display size that shows an image of the given DPI at its pixel size on this screen.
        /// </summary>
        public static double GetDIPDependent(double value, double dpi)
        {
            return GetDIPIndependent(value, dpi) * 96 / graphics.DpiX;
        }

        #endregion

        #region Images

        public static void GetImageHeightWidth(string path, out int height, out int width)
        {
            height = 0;
            width = 0;
            try
            {
                using (Image image = Image.FromFile(path))
                {
                    height = image.Height;
                    width = image.Width;
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("GetImageHeightWidth ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Saves a pasted image as a new PNG in the folder and returns its path.
        /// </summary>
        public static string SaveImage(Bitmap image, string directory, string name)
        {
            CreateDirectory(directory);
            string path = Path.Combine(directory, name + "_" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.InvariantCulture) + ".png");
            image.Save(path, ImageFormat.Png);
            return path;
        }

        public static void SaveJpeg(string path, Bitmap image, int quality)
        {
            ImageCodecInfo jpegCodec = ImageCodecInfo.GetImageEncoders().First(codec => codec.FormatID == ImageFormat.Jpeg.Guid);
            using (EncoderParameters parameters = new EncoderParameters(1))
            {
                parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                image.Save(path, jpegCodec, parameters);
            }
        }

        public static void SaveCaptureImagePNG(BitmapSource image, string path)
        {
            try
            {
                SavePng(image, path);
            }
            catch (Exception ex)
            {
                WriteToLogFile("SaveCaptureImagePNG ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Saves an already scaled thumbnail as PNG and returns its path.
        /// </summary>
        public static string SaveCaptureImageThumbnail(BitmapSource thumbnail, string path)
        {
            SavePng(thumbnail, path);
            return path;
        }

        private static void SavePng(BitmapSource image, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(image));
            using (FileStream stream = File.Create(path))
            {
                encoder.Save(stream);
            }
        }

        public static bool CopyImageToClipboard(Bitmap image)
        {
            try
            {
                System.Windows.Forms.Clipboard.SetImage(image);
                return true;
            }
            catch (Exception ex)
            {
                WriteToLogFile("CopyImageToClipboard ex:" + ex.Message, true, true, LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// The crop rectangle with its corners in order (left above right, top above bottom), or
        /// null when it has no area.
        /// </summary>
        public static GraphicsRectangle SetCorners(GraphicsRectangle rectangle)
        {
            if (rectangle == null)
            {
                return null;
            }
            double left = Math.Min(rectangle.Left, rectangle.Right);
            double right = Math.Max(rectangle.Left, rectangle.Right);
            double top = Math.Min(rectangle.Top, rectangle.Bottom);
            double bottom = Math.Max(rectangle.Top, rectangle.Bottom);
            if (right - left < 1 || bottom - top < 1)
            {
                return null;
            }
            rectangle.Left = left;
            rectangle.Right = right;
            rectangle.Top = top;
            rectangle.Bottom = bottom;
            return rectangle;
        }

        /// <summary>
        /// Crops the image at source to the rectangle (in the image's pixels) and saves it at
        /// destination. offsetX/offsetY give the crop origin in canvas units.
        /// </summary>
        public static bool SaveCroppedImage(double x, double y, double width, double height, string source, string destination,
            DrawingCanvas canvas, Window owner, out double offsetX, out double offsetY)
        {
            offsetX = x * 96 / graphics.DpiX;
            offsetY = GetDIPDependentVertical(y);
            try
            {
                using (Bitmap image = new Bitmap(source))
                {
                    Rectangle crop = Rectangle.Intersect(new Rectangle((int)x, (int)y, (int)width, (int)height),
                        new Rectangle(0, 0, image.Width, image.Height));
                    if (crop.Width <= 0 || crop.Height <= 0)
                    {
                        return false;
                    }
                    using (Bitmap cropped = new Bitmap(crop.Width, crop.Height))
                    {
                        cropped.SetResolution(image.HorizontalResolution, image.VerticalResolution);
                        using (Graphics g = Graphics.FromImage(cropped))
                        {
                            g.DrawImage(image, new Rectangle(0, 0, crop.Width, crop.Height), crop, GraphicsUnit.Pixel);
                        }
                        cropped.Save(destination, image.RawFormat);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                WriteToLogFile("SaveCroppedImage ex:" + ex.Message, true, true, LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// Every point from one eraser point to the next at one-unit steps, so a fast stroke leaves
        /// no gaps. Each point keeps the first point's size.
        /// </summary>
        public static List<ToolEraserModel> GetAllPointsBetween(ToolEraserModel from, ToolEraserModel to)
        {
            List<ToolEraserModel> points = new List<ToolEraserModel>();
            int steps = (int)Math.Ceiling(Math.Max(Math.Abs(to.X - from.X), Math.Abs(to.Y - from.Y)));
            for (int i = 0; i <= steps; i++)
            {
                double t = steps == 0 ? 0 : (double)i / steps;
                points.Add(new ToolEraserModel() { X = from.X + (to.X - from.X) * t, Y = from.Y + (to.Y - from.Y) * t, Size = from.Size });
            }
            return points;
        }

        /// <summary>
        /// Adds a colour the user picked to the recent colours, unless it is already there or among
        /// the fixed swatches; the oldest one goes when the list is full.
        /// </summary>
        public static void SetRecentColors(List<Color> recentColors, Color color, DrawingCanvas canvas, List<System.Windows.Media.Brush> fixedBrushes)
        {
            string colorText = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B).ToString();
            if (recentColors.Any(recent => recent.ToArgb() == color.ToArgb()) || fixedBrushes.Any(brush => brush.ToString() == colorText))
            {
                return;
            }
            recentColors.Add(color);
            if (recentColors.Count > MaxRecentColors)
            {
                recentColors.RemoveAt(0);
            }
        }

        /// <summary>
        /// Extracts the first frame of a video into the temp folder's thumbnail file and returns
        /// that file.
        /// </summary>
        public static string GetImageFromVideo(string videoPath)
        {
            string thumbnail = Path.Combine(Constant.Constant.Path_TempFolder, Constant.Constant.VIDEOTHUMBNAIL);
            SetThumbnailFromVideo(videoPath, thumbnail);
            return thumbnail;
        }

        /// <summary>
        /// Writes the first frame of a video to the image file with ffmpeg.
        /// </summary>
        public static void SetThumbnailFromVideo(string videoPath, string imagePath)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo(RecordingModel.FFMPEGPATH(), "-y -i \"" + videoPath + "\" -vframes 1 \"" + imagePath + "\"");
                startInfo.CreateNoWindow = true;
                startInfo.UseShellExecute = false;
                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("SetThumbnailFromVideo ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Copies a thumbnail to Recent\TempImages under the file's id for its upload and returns
        /// the copy; deleteSource moves it instead.
        /// </summary>
        public static string CheckTempImageImage(string id, string imagePath, bool deleteSource)
        {
            string folder = Path.Combine(Constant.Constant.Path_RecentDirectory, "TempImages");
            CreateDirectory(folder);
            string copy = Path.Combine(folder, id + Path.GetExtension(imagePath));
            File.Copy(imagePath, copy, true);
            if (deleteSource)
            {
                DeleteFile(imagePath);
            }
            return copy;
        }

        /// <summary>
        /// A new empty working folder for an image editor's crop versions; the path ends with a
        /// backslash, and the editor deletes the folder when it closes.
        /// </summary>
        public static string CropSettings()
        {
            string folder = Path.Combine(Constant.Constant.Path_ApplicationData, "Crop", Guid.NewGuid().ToString("N")) + "\\";
            Directory.CreateDirectory(folder);
            return folder;
        }

        #endregion

        #region System

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }

        public static void RunGC()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }

        public static string GetMACAddress()
        {
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            return nic != null ? nic.GetPhysicalAddress().ToString() : string.Empty;
        }

        /// <summary>
        /// The proxy the settings ask for: the manual server (with its credentials), the system's
        /// Internet proxy, or null for none.
        /// </summary>
        public static IWebProxy GetProxyFromSettings()
        {
            AppConfig config = AppConfig.GetInstance();
            if (config.isNoProxySelected && config.proxyServerURL != string.Empty && config.proxyServerPort != string.Empty)
            {
                WebProxy proxy = new WebProxy(config.proxyServerURL, Convert.ToInt32(config.proxyServerPort));
                if (config.isProxyRequiresPassword)
                {
                    proxy.Credentials = new NetworkCredential(config.proxyUserName, config.proxyUserPassword);
                }
                return proxy;
            }
            if (config.InternetProxySelected)
            {
                IWebProxy proxy = WebRequest.GetSystemWebProxy();
                proxy.Credentials = CredentialCache.DefaultCredentials;
                return proxy;
            }
            return null;
        }

        public static bool IsTTCloudUploadEnabled()
        {
            return AppConfig.GetInstance().IsTTCloudUploadEnabled;
        }

        /// <summary>
        /// 1 when signed in, else 0, for the analytics events.
        /// </summary>
        public static int GetLoginState()
        {
            return string.IsNullOrEmpty(AppConfig.GetInstance().SessionCookie) ? 0 : 1;
        }

        public static string GetCryptoKey()
        {
            return "SimpleShareCryptoKey2024";
        }

        public static string GetCryptoIV()
        {
            return "SSCrypIV";
        }

        /// <summary>
        /// Turns a path like "...\SimpleShare(WPF).dll\TinyTake.exe" into the quoted path of the exe
        /// in the folder of the assembly.
        /// </summary>
        public static string Create_Path(string path)
        {
            string folder = Path.GetDirectoryName(path);
            if (File.Exists(folder))
            {
                folder = Path.GetDirectoryName(folder);
            }
            return "\"" + Path.Combine(folder, Path.GetFileName(path)) + "\"";
        }

        /// <summary>
        /// Adds an Explorer context-menu verb for a file type ("*" or "Folder").
        /// </summary>
        public static void AddContextMenuItem(string fileType, string verb, string menuText, string command)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(fileType + @"\shell\" + verb))
            {
                key.SetValue(string.Empty, menuText);
                using (RegistryKey commandKey = key.CreateSubKey("command"))
                {
                    commandKey.SetValue(string.Empty, command);
                }
            }
        }

        public static void DeleteContextMenuItem(string fileType, string verb, string menuText, string command)
        {
            Registry.ClassesRoot.DeleteSubKeyTree(fileType + @"\shell\" + verb, false);
        }

        /// <summary>
        /// Starts the application with Windows (or no longer) through the user's Run key.
        /// </summary>
        public static void Startup(bool start)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (start)
                    {
                        key.SetValue(ProductName, "\"" + System.Windows.Forms.Application.ExecutablePath + "\"");
                    }
                    else
                    {
                        key.DeleteValue(ProductName, false);
                    }
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("Startup ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Remembers the domain URL that an e-mail signed in with.
        /// </summary>
        public static void SetDataTORegistry(string email, string domainUrl)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(DomainsKey))
                {
                    key.SetValue(email.ToLowerInvariant(), domainUrl);
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("SetDataTORegistry ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// The domain URL an e-mail last signed in with; else one made from the e-mail's domain,
        /// e.g. "john@acme.com" gives "acme" + Constant.Domain.
        /// </summary>
        public static string GetUrl(string email)
        {
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(DomainsKey))
                {
                    string saved = key != null ? key.GetValue(email.ToLowerInvariant()) as string : null;
                    if (!string.IsNullOrEmpty(saved))
                    {
                        return saved;
                    }
                }
                int at = email.IndexOf('@');
                if (at >= 0 && at < email.Length - 1)
                {
                    return email.Substring(at + 1).Split('.')[0] + Constant.Constant.Domain;
                }
            }
            catch (Exception ex)
            {
                WriteToLogFile("GetUrl ex:" + ex.Message, true, true, LogType.Error);
            }
            return string.Empty;
        }

        /// <summary>
        /// Stops the application and its helper processes, as before the installer replaces files.
        /// </summary>
        public static void ExitApplication()
        {
            foreach (string name in new[] { "TinyTakeAudioRecording", "SimpleShareProxy", "SimpleShare by FenroDor", ProductName })
            {
                foreach (Process process in Process.GetProcessesByName(name))
                {
                    if (process.Id != Process.GetCurrentProcess().Id)
                    {
                        process.Kill();
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the application with the argument (e.g. "ClearCache"): starts a new instance
        /// and ends this one.
        /// </summary>
        public static void LaunchApplicationStart(string argument)
        {
            Process.Start(System.Windows.Forms.Application.ExecutablePath, argument);
            if (Constant.Constant.notifyIcon != null)
            {
                Constant.Constant.notifyIcon.Visible = false;
            }
            Environment.Exit(0);
        }

        public static void Browser(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception ex)
            {
                WriteToLogFile("Browser ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// Opens a new mail in the default mail program, with the file attached when one is given;
        /// empty arguments are left out. False when no mail program could be started.
        /// </summary>
        public static bool MailTo(string to, string subject, string body, string attachmentPath)
        {
            try
            {
                if (!string.IsNullOrEmpty(attachmentPath))
                {
                    return SendMapiMail(to, subject, body, attachmentPath);
                }
                List<string> fields = new List<string>();
                if (!string.IsNullOrEmpty(subject)) fields.Add("subject=" + Uri.EscapeDataString(subject));
                if (!string.IsNullOrEmpty(body)) fields.Add("body=" + Uri.EscapeDataString(body));
                Process.Start("mailto:" + to + (fields.Count > 0 ? "?" + string.Join("&", fields) : string.Empty));
                return true;
            }
            catch (Exception ex)
            {
                WriteToLogFile("MailTo ex:" + ex.Message, true, true, LogType.Error);
            }
            return false;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiMessage
        {
            public int reserved;
            public string subject;
            public string noteText;
            public string messageType;
            public string dateReceived;
            public string conversationID;
            public int flags;
            public IntPtr originator;
            public int recipCount;
            public IntPtr recips;
            public int fileCount;
            public IntPtr files;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiRecipDesc
        {
            public int reserved;
            public int recipClass = 1;
            public string name;
            public string address;
            public int eIDSize;
            public IntPtr entryID;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class MapiFileDesc
        {
            public int reserved;
            public int flags;
            public int position = -1;
            public string path;
            public string name;
            public IntPtr type;
        }

        [DllImport("MAPI32.DLL", CharSet = CharSet.Ansi)]
        private static extern int MAPISendMail(IntPtr session, IntPtr hwnd, MapiMessage message, int flags, int reserved);

        /// <summary>
        /// Simple MAPI's compose dialog (MAPI_LOGON_UI | MAPI_DIALOG) with one attachment.
        /// </summary>
        private static bool SendMapiMail(string to, string subject, string body, string attachmentPath)
        {
            MapiMessage message = new MapiMessage { subject = subject, noteText = body, fileCount = 1 };
            message.files = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiFileDesc)));
            Marshal.StructureToPtr(new MapiFileDesc { path = attachmentPath, name = Path.GetFileName(attachmentPath) }, message.files, false);
            if (!string.IsNullOrEmpty(to))
            {
                message.recipCount = 1;
                message.recips = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MapiRecipDesc)));
                Marshal.StructureToPtr(new MapiRecipDesc { name = to, address = "SMTP:" + to }, message.recips, false);
            }
            try
            {
                int result = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, 0x1 | 0x8, 0);
                // 1 is MAPI_USER_ABORT: the mail program opened and the user closed it.
                return result == 0 || result == 1;
            }
            finally
            {
                Marshal.DestroyStructure(message.files, typeof(MapiFileDesc));
                Marshal.FreeHGlobal(message.files);
                if (message.recips != IntPtr.Zero)
                {
                    Marshal.DestroyStructure(message.recips, typeof(MapiRecipDesc));
                    Marshal.FreeHGlobal(message.recips);
                }
            }
        }

        /// <summary>
        /// Plays a local video or a video URL in Windows Media Player.
        /// </summary>
        public static void OpenWindowsPlayer(string video)
        {
            try
            {
                Process.Start("wmplayer.exe", "\"" + video + "\"");
            }
            catch (Exception ex)
            {
                WriteToLogFile("OpenWindowsPlayer ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        #endregion

        #region Windows

        /// <summary>
        /// Opens an image in a new image editor, or with its program when edit is false.
        /// </summary>
        public static void OpenFile(string path, bool edit)
        {
            if (!edit)
            {
                Process.Start(path);
                return;
            }
            MS_Editor editor = new MS_Editor(CropSettings(), true);
            if (editor.SetImage(path, true, false))
            {
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editor);
                editor.Show();
            }
        }

        public static void OpenAnnotationWindow(string videoPath)
        {
            MS_VideoEditor editor = MS_VideoEditor.Instance;
            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editor);
            editor.Show();
            editor.LoadFileWithUi(videoPath, string.Empty, string.Empty);
        }

        /// <summary>
        /// After an upload the link goes to the clipboard and the after-upload popup shows it; the
        /// popup opens the window with the link and the embed code.
        /// </summary>
        public static void OpenAfterUploadDialog(string url, string notifyText, string dialogText, string storageUrl, bool video)
        {
            try
            {
                Clipboard.SetText(url);
                NotifyPopup popup = new NotifyPopup(url, dialogText, storageUrl, video);
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(popup);
                popup.Show();
            }
            catch (Exception ex)
            {
                WriteToLogFile("OpenAfterUploadDialog ex:" + ex.Message, true, true, LogType.Error);
            }
        }

        /// <summary>
        /// A window with no owner is centred over the active window of the application, or else
        /// over the foreground window, so that it stays in front while it is modal.
        /// </summary>
        public static void CreateModalDialog(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Window owner = Application.Current != null && Application.Current.Dispatcher.CheckAccess()
                ? Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w != window)
                : null;
            if (owner != null)
            {
                window.Owner = owner;
            }
            else
            {
                new WindowInteropHelper(window).Owner = GetForegroundWindow();
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Tells a user without the plan that the feature needs an upgrade.
        /// </summary>
        public static void ShowPremiumDialogBox()
        {
            UpgradePlanWindow upgradePlanWindow = new UpgradePlanWindow();
            CreateModalDialog(upgradePlanWindow);
            upgradePlanWindow.ShowDialog();
        }

        /// <summary>
        /// Opens the account's pricing and payment page.
        /// </summary>
        public static void ShowPricing()
        {
            AppConfig config = AppConfig.GetInstance();
            int tokenStart = config.SessionCookie.IndexOf("=");
            if (tokenStart >= 0)
            {
                Browser(config.ServerURL + "//tinytake/payment?request_token=" + config.SessionCookie.Substring(tokenStart + 1));
            }
        }

        #endregion
    }
}
