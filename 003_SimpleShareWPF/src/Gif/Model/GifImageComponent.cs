/*
 * Models one frame of a GIF project and manages its files under the project folder. The two-path
 * constructor checks the source image, writes a re-encoded copy into the Images folder through
 * SaveImageLocally, and draws a thumbnail into Thumbnails. It takes Order from the shared static
 * counter and the background colour from AppConfig. The three-path constructor builds a
 * placeholder from a ready-made thumbnail and leaves IsDownloaded at InProgress;
 * UpdateBaseImageForComponent later supplies the base image. The static factories turn arrays or
 * lists of paths into collections, stop at the first exception and return what was built so far,
 * while AnnotationList decides whether FinalImagePath gives the annotated copy or the base image.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.WPFForm;
using System.Xml.Serialization;
using System.Windows.Media;
using DrawToolsLib;
using System.Drawing.Imaging;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Gif.ViewModel;

namespace SimpleShareWPF.Gif.Model
{
    [SerializableAttribute]
    public class GifImageComponent
    {
        /// <summary>
        /// Recomputed from BaseImagePath on every read through Utilityhelper.SourceToByte; nothing
        /// is cached.
        /// </summary>
        public string BaseImageString
        {
            get
            {
                return Utilityhelper.SourceToByte(BaseImagePath);
            }
        }

        public string BaseImagePath { get; set; }

        public string ThumbnailImageString
        {
            get {
                return Utilityhelper.SourceToByte(ThumbnailPath);
            }
        }

        public string ThumbnailPath { get; set; }

        /// <summary>
        /// Shared by all instances and incremented by both constructors to hand out Order values.
        /// Nothing here resets it, so numbering keeps rising across every component created in the
        /// process.
        /// </summary>
        [XmlIgnore]
        public static long counter = 0;
        /// <summary>
        /// Runtime-only colour. The constructors set BackgroundColorString from this value right
        /// after assigning it.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public Color BackgroundColor;
        
        private string _bgColorString;

        /// <summary>
        /// Runtime-only drawing surface. Both constructors and UpdateBaseImageForComponent set it
        /// to null.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public DrawingCanvas Canvas;
        /// <summary>
        /// File name of the copy in the Images folder. UpdateAnnotatedImageForComponent uses it as
        /// a subfolder name under AnnotatedImages, so it must be set before that call.
        /// </summary>
        [XmlIgnore]
        public string LocalImageName { get; set; }
        public string ShortName { get; set; }
        public long Order { get; set; }
        public int FrameDelay { get; set; }
        /// <summary>
        /// Default value for FrameDelay when a constructor is called without a delay.
        /// </summary>
        private const int FrameDelayForSingleComponent = 2;
        public double ActualScale { get; set; }
        public string BackgroundColorString
        {
            get { return _bgColorString; }
            set { _bgColorString = value; }
        }
        public string ScaledImagePath { get; set; }
        public string AnnotationList { get; set; }
        public string AnnotatedImageString
        {
            get
            {
                return Utilityhelper.SourceToByte(AnnotatedImagePath);
            }
        }
        public string AnnotatedImagePath { get; set; }
        /// <summary>
        /// Starts as InProgress. Only the two-path constructor and UpdateBaseImageForComponent set
        /// it to Success.
        /// </summary>
        private Constant.Constant.DownloadResult _isDownloaded = Constant.Constant.DownloadResult.InProgress;
        public Constant.Constant.DownloadResult IsDownloaded
        {
            get { return _isDownloaded; }
            set { _isDownloaded = value; }
        }
        public bool HasAnnotation
        {
            get
            {
                // Any non-empty annotation text counts; its content is not checked.
                if (string.IsNullOrEmpty(AnnotationList)) return false;
                else return true;

            }
        }
        public string FinalImagePath
        {
            get
            {
                // On failure, UpdateAnnotatedImageForComponent clears AnnotationList together with
                // AnnotatedImagePath, so this property does not return an empty annotated path in
                // that case.
                if (HasAnnotation) return AnnotatedImagePath;
                else return BaseImagePath;
            }
        }
        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Scans the array from ImageCodecInfo.GetImageDecoders for a codec whose FormatID
            // equals the format's Guid, and returns null when none matches.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();

            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }
        /// <summary>
        /// Does its work only when path names an existing file whose extension is in
        /// ValidImageExtensions, compared ignoring case. Otherwise the object keeps its defaults,
        /// with null paths and Order 0, and no error is raised.
        /// </summary>
        public GifImageComponent(string path, string projectPath, int frameDelay = FrameDelayForSingleComponent)
        {
            FileInfo fileInfo = new FileInfo(path);
            if (fileInfo != null && fileInfo.Exists && Constant.Constant.ValidImageExtensions.Contains(fileInfo.Extension, StringComparer.InvariantCultureIgnoreCase))
            {
                // Tick-based names keep copies from different calls apart. The copy always gets a
                // .jpg name, whatever the source format.
                string localImageCopyName = Path.Combine(projectPath, "Images", DateTime.UtcNow.Ticks.ToString() + ".jpg");
                string errorMessage;
                SaveImageLocally(path, localImageCopyName, out errorMessage);

                // The error box appears only when an error was reported and no copy exists. If an
                // error was reported but the file is present, the import still counts as a success
                // below.
                if (!string.IsNullOrEmpty(errorMessage) && !File.Exists(localImageCopyName))
                {
                    CustomMessageBox message = new CustomMessageBox();
                    string messageContent = "Error Occurred while importing images:" + errorMessage;
                    message.MessageBox(messageContent, this);
                }
                else
                {
                    if (File.Exists(localImageCopyName)) BaseImagePath = localImageCopyName;
                    else BaseImagePath = string.Empty;
                    LocalImageName = new FileInfo(localImageCopyName).Name;
                    ShortName = fileInfo.Name;
                    // The compound assignment increments the counter once, and Order takes the new
                    // value, so the first component created gets 1.
                    counter = counter += 1;
                    Order = counter;
                    Canvas = null;
                    FrameDelay = frameDelay;
                    IsDownloaded = Constant.Constant.DownloadResult.Success;
                    AppConfig config = AppConfig.GetInstance();
                    BackgroundColor = System.Windows.Media.Color.FromArgb(config.SlideshowEditor_BGColor.A, config.SlideshowEditor_BGColor.R, config.SlideshowEditor_BGColor.G, config.SlideshowEditor_BGColor.B);
                    BackgroundColorString = BackgroundColor.ToString();
                    // The thumbnail is made from the original file, not from the local copy, which
                    // may have been recompressed.
                    System.Drawing.Image img = System.Drawing.Image.FromFile(path);
                    if (img != null)
                    {
                        //Setting Thumbnail
                        this.ThumbnailPath = Path.Combine(projectPath, "Thumbnails", "TT_Thumb_" + System.DateTime.Now.Ticks.ToString() + ".jpg");
                        // Both candidates keep the aspect ratio: one is the height for a 130-pixel
                        // width, the other the width for a 120-pixel height, and the branch below
                        // keeps the smaller. For a 1000x500 image, height is 130*500/1000 = 65 and
                        // width is 120*1000/500 = 240, so height wins and the thumbnail is 130x65.
                        // For 500x1000 the values are 260 and 60, giving 60x120. A square image
                        // gives 130 and 120, so it becomes 120x120.
                        int thumbnailHeight = (130 * img.Height) / img.Width;
                        int thumbnailWidth = (120 * img.Width) / img.Height;

                        if (thumbnailHeight == Math.Min(thumbnailHeight, thumbnailWidth))
                        {
                            thumbnailWidth = 130;
                        }
                        else
                        {
                            thumbnailHeight = 120;
                        }
                        System.Drawing.Image thumbnail = img.GetThumbnailImage(thumbnailWidth, thumbnailHeight,
                           () => false, IntPtr.Zero);
                        thumbnail.Save(this.ThumbnailPath);
                        thumbnail.Dispose();
                        img.Dispose();
                    }

                    // A forced full collection, followed by waiting for finalizers, reclaims the
                    // image objects from this import before the constructor returns.
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                    GC.WaitForPendingFinalizers();
                }
            }
        }
        /// <summary>
        /// Writes a copy of the image at path to localImageCopyName and reports failure only
        /// through errorMessage, which stays empty on success. If the source resolution differs
        /// from the DPI in Utilityhelper.graphics, the image is given that DPI and saved through
        /// the looked-up JPEG codec with compression parameter 50. Otherwise it is redrawn onto a
        /// new 24-bit RGB bitmap with bicubic interpolation, which drops any alpha channel. That
        /// bitmap is saved through Image.Save's default encoder choice.
        /// </summary>
        private void SaveImageLocally(string path, string localImageCopyName, out string errorMessage)
        {
            errorMessage = string.Empty;
            try
            {
                System.Drawing.Image imageOriginal;
                imageOriginal = System.Drawing.Image.FromFile(path);
                if (imageOriginal.HorizontalResolution != Utilityhelper.graphics.DpiX || imageOriginal.VerticalResolution != Utilityhelper.graphics.DpiY)
                {
                    // The cast fails for images that are not bitmaps, such as metafiles. The
                    // resulting InvalidCastException is handled by the general catch below.
                    using (var image = (System.Drawing.Bitmap)imageOriginal)
                    {
                        if (image.HorizontalResolution != Utilityhelper.graphics.DpiX || image.VerticalResolution != Utilityhelper.graphics.DpiY)
                        {
                            image.SetResolution(Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY);
                            var jpgEncoder = GetEncoder(ImageFormat.Jpeg);

                            // Create an Encoder object based on the GUID
                            // for the Compression parameter category.
                            System.Drawing.Imaging.Encoder encoderTemp = System.Drawing.Imaging.Encoder.Compression;

                            // Create an EncoderParameters object.
                            // An EncoderParameters object has an array of EncoderParameter
                            // objects. In this case, there is only one
                            // EncoderParameter object in the array.
                            EncoderParameters myEncoderParameters = new EncoderParameters(1);

                            EncoderParameter myEncoderParameter = new EncoderParameter(encoderTemp, 50L);
                            myEncoderParameters.Param[0] = myEncoderParameter;
                            image.Save(localImageCopyName, jpgEncoder, myEncoderParameters);
                        }
                    }
                }
                else
                {
                    using (var image = new System.Drawing.Bitmap(imageOriginal.Width, imageOriginal.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
                    {
                        image.SetResolution(imageOriginal.HorizontalResolution, imageOriginal.VerticalResolution);
                        var graphics = System.Drawing.Graphics.FromImage(image);
                        graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                        graphics.DrawImage(imageOriginal, 0, 0);
                        graphics.Dispose();
                        image.Save(localImageCopyName);
                    }
                }
                imageOriginal.Dispose();
            }
            catch (System.OutOfMemoryException ex)
            {
                errorMessage = ex.Message;
                Utilityhelper.WriteToLogFile("SaveImageLocally ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Utilityhelper.WriteToLogFile("SaveImageLocally ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Builds a placeholder frame whose image is still downloading. The existence and extension
        /// check applies to thumbnailPath, and the thumbnail file is copied unchanged into
        /// Thumbnails. IsDownloaded stays InProgress, and BaseImagePath, LocalImageName and
        /// ShortName stay unset until UpdateBaseImageForComponent runs.
        /// </summary>
        public GifImageComponent(string path, string thumbnailPath, string projectPath, int frameDelay = FrameDelayForSingleComponent)
        {
            FileInfo fileInfo = new FileInfo(thumbnailPath);
            if (fileInfo != null && fileInfo.Exists && Constant.Constant.ValidImageExtensions.Contains(fileInfo.Extension, StringComparer.InvariantCultureIgnoreCase))
            {
                path = "pack://application:,,,/SimpleShare(WPF);component/icons/transparency@2x.png";
                string localImageCopyName = Path.Combine(projectPath, "Images", DateTime.UtcNow.Ticks.ToString() + fileInfo.Extension);
                counter += 1;
                Order = counter;
                Canvas = null;
                FrameDelay = frameDelay;
                IsDownloaded = Constant.Constant.DownloadResult.InProgress;
                AppConfig config = AppConfig.GetInstance();
                BackgroundColor = System.Windows.Media.Color.FromArgb(config.SlideshowEditor_BGColor.A, config.SlideshowEditor_BGColor.R, config.SlideshowEditor_BGColor.G, config.SlideshowEditor_BGColor.B);
                BackgroundColorString = BackgroundColor.ToString();

                System.Drawing.Image img = System.Drawing.Image.FromFile(thumbnailPath);
                if (img != null)
                {
                    //Setting Thumbnail
                    this.ThumbnailPath = Path.Combine(projectPath, "Thumbnails", "TT_Thumb_" + System.DateTime.Now.Ticks.ToString() + ".jpg");
                    int thumbnailHeight = (130 * img.Height) / img.Width;
                    int thumbnailWidth = (120 * img.Width) / img.Height;

                    if (thumbnailHeight == Math.Min(thumbnailHeight, thumbnailWidth))
                    {
                        thumbnailWidth = 130;
                    }
                    else
                    {
                        thumbnailHeight = 120;
                    }
                    
                    // File.Copy throws if the target already exists; the tick-based name makes a
                    // clash unlikely.
                    File.Copy(thumbnailPath, this.ThumbnailPath);
                }
                img.Dispose();
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                GC.WaitForPendingFinalizers();
            }
        }
        /// <summary>
        /// Creates one component per path through the two-path constructor. Paths that fail the
        /// constructor's checks still add an entry with default fields. An exception ends the loop
        /// and is logged, and the partial collection is returned.
        /// </summary>
        public static ObservableCollection<GifImageComponent> GetGifComponentsFromSource(string[] fileNames, string projectPath)
        {
            ObservableCollection<GifImageComponent> gifComponentsTemp = new ObservableCollection<GifImageComponent>();
            try
            {
                foreach (var item in fileNames)
                {
                    GifImageComponent gifComponent = new GifImageComponent(item, projectPath);
                    gifComponentsTemp.Add(gifComponent);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetGifComponentsFromSource ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return gifComponentsTemp;
        }
        /// <summary>
        /// Renumbers Order from the deleted position to the end, so each Order equals its index
        /// plus one. With five items and the third deleted, four remain, and indices 2 and 3 get
        /// Orders 3 and 4. orderDeleted must be at least 1; 0 starts at index -1 and throws.
        /// </summary>
        public static void ReOrder(ObservableCollection<GifImageComponent> GifComponents, long orderDeleted)
        {
            if (GifComponents == null) return;
            for (int i = ((int)orderDeleted) - 1; i < GifComponents.Count; i++)
            {
                GifComponents[i].Order = i + 1;
            }
        }
        /// <summary>
        /// Builds components from imageFiles alone. An exception ends the loop, and the partial
        /// collection is returned without logging.
        /// </summary>
        internal static ObservableCollection<GifImageComponent> GetGifComponentsFromSource(string[] imageFiles, string[] canvasXmlFiles, string projectPath)
        {
            ObservableCollection<GifImageComponent> gifComponentsTemp = new ObservableCollection<GifImageComponent>();
            try
            {
                for (int i = 0; i < imageFiles.Length; i++)
                {
                    GifImageComponent gifComponent = new GifImageComponent(imageFiles[i], projectPath);
                    gifComponentsTemp.Add(gifComponent);
                }
                return gifComponentsTemp;
            }
            catch (Exception)
            {
                return gifComponentsTemp;
            }
        }
        /// <summary>
        /// The arrays are paired by index, so canvasXmlFiles and annotatedImagePaths need at least
        /// as many entries as imageFiles. A shorter array throws, the exception is caught, and the
        /// collection built so far is returned.
        /// </summary>
        internal static ObservableCollection<GifImageComponent> GetGifComponentsFromSource(string[] imageFiles, string[] canvasXmlFiles, string[] annotatedImagePaths, string projectPath)
        {
            ObservableCollection<GifImageComponent> gifComponentsTemp = new ObservableCollection<GifImageComponent>();
            try
            {
                for (int i = 0; i < imageFiles.Length; i++)
                {
                    GifImageComponent gifComponent = new GifImageComponent(imageFiles[i], projectPath);
                    // Annotation text is read only from an existing file whose name has no
                    // extension. Any other entry leaves the component unannotated.
                    if (!string.IsNullOrEmpty(canvasXmlFiles[i])
                        && File.Exists(canvasXmlFiles[i])
                        && string.IsNullOrEmpty(Path.GetExtension(canvasXmlFiles[i])))
                    {
                        gifComponent.AnnotationList = File.ReadAllText(canvasXmlFiles[i]);
                        gifComponent.UpdateAnnotatedImageForComponent(annotatedImagePaths[i], projectPath);
                    }
                    gifComponentsTemp.Add(gifComponent);
                }
                return gifComponentsTemp;
            }
            catch (Exception)
            {
                return gifComponentsTemp;
            }
        }
        /// <summary>
        /// Copies an annotated image into AnnotatedImages/LocalImageName/ under a tick-based .jpg
        /// name. Any failure, including a null LocalImageName, clears AnnotationList and
        /// AnnotatedImagePath, so HasAnnotation becomes false and FinalImagePath falls back to the
        /// base image.
        /// </summary>
        public void UpdateAnnotatedImageForComponent(string annotatedImagePath, string projectPath)
        {
            try
            {
                // CreateDirectory does nothing when the folder already exists, so repeated calls
                // for the same component still work.
                Directory.CreateDirectory(Path.Combine(projectPath, "AnnotatedImages", LocalImageName));
                this.AnnotatedImagePath = Path.Combine(projectPath, "AnnotatedImages", LocalImageName, DateTime.UtcNow.Ticks.ToString() + ".jpg");
                File.Copy(annotatedImagePath, this.AnnotatedImagePath);
            }
            catch (Exception)
            {
                this.AnnotationList = string.Empty;
                this.AnnotatedImagePath = string.Empty;
            }
        }
        /// <summary>
        /// The loop runs over the thumbnail list, so lstAllImagePaths must be at least as long.
        /// Each pair goes to the placeholder constructor.
        /// </summary>
        internal static ObservableCollection<GifImageComponent> GetGifComponentsFromThumbnails(List<string> lstAllImagePaths, List<string> lstAllThumbnailPaths, string projectPath)
        {
            ObservableCollection<GifImageComponent> gifComponentsTemp = new ObservableCollection<GifImageComponent>();
            try
            {
                for (int i = 0; i < lstAllThumbnailPaths.Count; i++)
                {
                    GifImageComponent gifComponent = new GifImageComponent(lstAllImagePaths[i], lstAllThumbnailPaths[i], projectPath);
                    gifComponentsTemp.Add(gifComponent);
                }
                return gifComponentsTemp;
            }
            catch (Exception)
            {
                return gifComponentsTemp;
            }
        }

        internal static GifImageComponent GetGifComponentsFromSource(string baseImagePath, string thumbnailPath, Constant.Constant.DownloadResult downloadStatus, string projectPath)
        {
            try
            {
                // Success means the full image is present, so it goes through the two-path
                // constructor; any other status produces a thumbnail placeholder. On an exception
                // this logs and returns null.
                if (downloadStatus == Constant.Constant.DownloadResult.Success)
                {
                    GifImageComponent gifComponentNew = new GifImageComponent(baseImagePath, projectPath);
                    return gifComponentNew;
                }
                else
                {
                    GifImageComponent gifComponentNew = new GifImageComponent(baseImagePath, thumbnailPath, projectPath);
                    return gifComponentNew;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetGifComponentsFromSource ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                return null;
            }
        }

        /// <summary>
        /// Turns a placeholder into a full frame once the image has arrived. It copies the image
        /// into Images under a tick-based name that keeps the source extension, sets the image
        /// fields and marks the component Success. Order, FrameDelay, thumbnail and colour keep
        /// their values, and a file that fails the existence or extension check leaves the
        /// component unchanged.
        /// </summary>
        internal void UpdateBaseImageForComponent(string imageDownloadedPath, string projectPath)
        {
            try
            {
                string path = imageDownloadedPath;
                FileInfo fileInfo = new FileInfo(path);
                if (fileInfo != null && fileInfo.Exists && Constant.Constant.ValidImageExtensions.Contains(fileInfo.Extension, StringComparer.InvariantCultureIgnoreCase))
                {
                    string localImageCopyName = Path.Combine(projectPath, "Images", DateTime.UtcNow.Ticks.ToString() + fileInfo.Extension);
                    string errorMessage;
                    SaveImageLocally(path, localImageCopyName, out errorMessage);

                    BaseImagePath = localImageCopyName;
                    LocalImageName = new FileInfo(localImageCopyName).Name;
                    ShortName = fileInfo.Name;
                    Canvas = null;
                    IsDownloaded = Constant.Constant.DownloadResult.Success;
                    GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
                    GC.WaitForPendingFinalizers();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UpdateBaseImageForComponent ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
