/*
 * Hosts the editor window for an image-sequence project that is output as a GIF or a video, and
 * passes view-model events through to the window's controls. The window is reached only through
 * the lazily created Instance. SetProject fixes the project folder in TempGifProject and then
 * subscribes the handlers. Most handlers hand their work to the dispatcher and switch the editor
 * tray and menus on or off depending on whether a preview is playing. When the selected frame
 * changes, the outgoing frame's image and annotations are flattened into a JPEG under
 * TempGifProject, and then the new frame is shown on its own drawing canvas.
 */
using AForge.Video.FFMPEG;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.VideoMediaPlayer;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using DrawToolsLib;
using System.Security.Cryptography;
using SimpleShareWPF.Gif;
using SimpleShareWPF.RenameAndTagging;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.Gif.View
{
    public partial class GifWindow : Window, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Raised only through NotifyPropertyChanged; the window's data bindings listen to it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Events

        #region NotifyPropertyChanged
        /// <summary>
        /// The setters in this class pass the property name explicitly, so the CallerMemberName
        /// default is used only when a caller leaves the argument out.
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            // With no subscribers there is nobody to notify, so nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion // NotifyPropertyChanged

        #region Getter-Setters
        /// <summary>
        /// FileName is the full path or name. HasTags and TagsListString are derived from Tags, not
        /// from FileName, but they are notified here. OnTagsAndRenameResponseProcessed replaces
        /// Tags first and sets FileName afterwards, so this one setter refreshes the file name and
        /// the tag bindings together.
        /// </summary>
        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                // BeginInvoke queues the update, so AbsoluteFileName changes later on the UI
                // thread and still holds its old value right after FileName is set. For example,
                // "C:\proj\demo" becomes "demo".
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    AbsoluteFileName = Path.GetFileName(value);
                }));
                NotifyPropertyChanged("FileName");
                NotifyPropertyChanged("HasTags");
                NotifyPropertyChanged("TagsListString");
            }
        }

        public string AbsoluteFileName
        {
            get
            {
                return absoluteFileName;
            }

            set
            {
                absoluteFileName = value;
                NotifyPropertyChanged("AbsoluteFileName");
            }
        }

        /// <summary>
        /// Tags is a public field with no change notification of its own, so bindings to HasTags
        /// update only when FileName is set.
        /// </summary>
        public bool HasTags
        {
            get
            {
                return Tags.Count > 0;
            }
        }

        /// <summary>
        /// Joins with a bare comma: ["a","b"] gives "a,b" and an empty list gives "". This is the
        /// format that OnTagsAndRenameResponseProcessed splits back apart.
        /// </summary>
        public string TagsListString
        {
            get
            {
                return string.Join(",", Tags);
            }
        }
        #endregion // Getter-Setters

        #region Properties

        /// <summary>
        /// The constructor is private, so this getter is the only way to get the window: the first
        /// access creates it and every later access returns the same object.
        /// </summary>
        public static GifWindow Instance
        {
            get
            {
                if (GifWindow.instance == null)
                {
                    GifWindow.instance = new GifWindow();
                }
                return GifWindow.instance;
            }
        }
        #endregion // Properties
        #region Members
        private static GifWindow instance;
        private string absoluteFileName;
        /// <summary>
        /// Root folder of the current project. It stays empty until SetProject runs, and annotated
        /// frames are saved beneath it.
        /// </summary>
        public string TempGifProject = string.Empty;
        SimpleShareWPF.engine.SSTransactionManager manager = null;
        String outputPath = null;
        public string openProjectFile = string.Empty;
        private string URL = string.Empty;
        private string StorageUrl = string.Empty;
        /// <summary>
        /// Replaced with a new list, not cleared in place, whenever a tag or rename response for
        /// this fileID is processed.
        /// </summary>
        public List<string> Tags = new List<string>();
        private string fileName = string.Empty;
        private SimpleShareWPF.WPFForm.Notification_Progressbar progressBar;
        private bool isWaitingReameAPIResponse;
        private bool isWaitingTagsAPIResponse;
        /// <summary>
        /// Decides which media element StopCurrentmediElement clears and which preview StartPreview
        /// restarts; it starts as Video.
        /// </summary>
        GifViewModel.OutputMode currentMode = GifViewModel.OutputMode.Video;
        /// <summary>
        /// Compared with the file ID carried by tag and rename responses, so that only responses
        /// for this file reload Tags and FileName.
        /// </summary>
        public string fileID;
        private RenameAndTaggingWindow editNameAndTagsWindow = null;
        public List<Rect> listRect = new List<Rect>();
        public double lastXPositionCanvas = 0d;
        public double lastyPositionCanvas = 0d;
        private bool isRenameAPIFired = false;
        private BitmapImage currentImageInImageViewer = null;
        private Dictionary<string, GifImageComponent> oldImagePathToGifComponentDictionary = null;
        #endregion // Members

        #region Constructor

        /// <summary>
        /// Private, so instances come only from Instance.
        /// </summary>
        private GifWindow()
        {
            InitializeComponent();
        }
        #endregion // Constructor
        #region Methods

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Sets the loading flag before SetProject runs with an empty path, so the view model shows
        /// loading while a temporary project is created or reused.
        /// </summary>
        public void SetProjectWithLoading()
        {
            GetViewModel().IsProjectDataLoading = true;
            SetProject("");
        }

        /// <summary>
        /// An empty path means a temporary project. The view model creates its directory only if
        /// TempGifProject is still empty, so a second call reuses the first folder. A non-empty
        /// path is adopted as is and passed to CreateProjectDirectory. Both branches then subscribe
        /// the handlers. Any exception, including a failed GifViewModel cast of DataContext, is
        /// logged and swallowed.
        /// </summary>
        public void SetProject(String projectPath = "")
        {
            try
            {
                if (string.IsNullOrEmpty(projectPath))
                {
                    if (string.IsNullOrEmpty(this.TempGifProject))
                    {
                        ((GifViewModel)this.DataContext).CreateProjectDirectory("");
                    }
                    // Read after CreateProjectDirectory so that it reflects the folder the view
                    // model actually chose.
                    TempGifProject = ((GifViewModel)this.DataContext).TempProjectPath;
                    FileName = this.TempGifProject;
                    // Subscribing after the project path is set means the handlers never run
                    // against an empty TempGifProject from this call.
                    SubscribeEvents();
                }
                else
                {
                    TempGifProject = projectPath;
                    FileName = this.TempGifProject;
                    ((GifViewModel)this.DataContext).CreateProjectDirectory(this.TempGifProject);
                    SubscribeEvents();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetProject ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Each method-group handler is removed before it is added. SetProject can run more than
        /// once, and without the removal every call would add another subscription, so each event
        /// would fire its handler several times.
        /// </summary>
        private void SubscribeEvents()
        {
            this.ProgressBarUserControl.Cancel -= ((GifViewModel)this.DataContext).OnCancelGifCreation;
            this.ProgressBarUserControl.Cancel += ((GifViewModel)this.DataContext).OnCancelGifCreation;

            ((GifViewModel)this.DataContext).ImageAnnotated -= OnImageAnnotated;
            ((GifViewModel)this.DataContext).ImageAnnotated += OnImageAnnotated;

            ((GifViewModel)this.DataContext).VideoPlayingChanged -= OnVideoPlayingChanged;
            ((GifViewModel)this.DataContext).VideoPlayingChanged += OnVideoPlayingChanged;

            ((GifViewModel)this.DataContext).VideoCreationCompleted -= OnVideoCreationCompleted;
            ((GifViewModel)this.DataContext).VideoCreationCompleted += OnVideoCreationCompleted;

            ((GifViewModel)this.DataContext).OnSelectionChanged -= OnSelectionChanged;
            ((GifViewModel)this.DataContext).OnSelectionChanged += OnSelectionChanged;

            // When playback reaches its end it is treated like a stop, so the editor tools come
            // back through OnVideoPlayingChanged(false).
            this.VideoMediaPlayer.MediaEL.MediaEnded -= this.VideoMediaEnded;
            this.VideoMediaPlayer.MediaEL.MediaEnded += this.VideoMediaEnded;

            ((GifViewModel)this.DataContext).CloseWindow -= () => Close();
            ((GifViewModel)this.DataContext).CloseWindow += () => Close();

            ((GifViewModel)this.DataContext).RenameAndTaggingComplete -= OnRenameAndTaggingComplete;
            ((GifViewModel)this.DataContext).RenameAndTaggingComplete += OnRenameAndTaggingComplete;

            // This event comes from a different control and may concern other files;
            // OnTagsAndRenameResponseProcessed filters it by fileID.
            UC_Media.ProcessedTagsOrRenameAPIResponse -= OnTagsAndRenameResponseProcessed;
            UC_Media.ProcessedTagsOrRenameAPIResponse += OnTagsAndRenameResponseProcessed;

            ((GifViewModel)this.DataContext).OnSameVideoOutputCreated -= ForcePlayVideo;
            ((GifViewModel)this.DataContext).OnSameVideoOutputCreated += ForcePlayVideo;

            ((GifViewModel)this.DataContext).OnSameGIFOutputCreated -= ForcePlayGIF;
            ((GifViewModel)this.DataContext).OnSameGIFOutputCreated += ForcePlayGIF;

            ((GifViewModel)this.DataContext).ResetGIFSource -= ResetGIFSource;
            ((GifViewModel)this.DataContext).ResetGIFSource += ResetGIFSource;

            ((GifViewModel)this.DataContext).SetPropertiesPopupVisibility -= SetFrameDelayVisibility;
            ((GifViewModel)this.DataContext).SetPropertiesPopupVisibility += SetFrameDelayVisibility;

            ((GifViewModel)this.DataContext).NotifyForStartingNote -= OnNotifyForStartingNote;
            ((GifViewModel)this.DataContext).NotifyForStartingNote += OnNotifyForStartingNote;

            ((GifViewModel)this.DataContext).EnableControls -= OnOutputGenerationStartChanged;
            ((GifViewModel)this.DataContext).EnableControls += OnOutputGenerationStartChanged;

            ((GifViewModel)this.DataContext).NotifyAspectRatioChanged -= OnAspectRatioChanged;
            ((GifViewModel)this.DataContext).NotifyAspectRatioChanged += OnAspectRatioChanged;
        }

        /// <summary>
        /// Syncs the tray checkbox with the view model's aspect-ratio flag and disables the preview
        /// checkbox while output is regenerated. If a preview is showing, the progress bar is reset
        /// to 0 with its current status text, and the preview is stopped and restarted in
        /// currentMode. If anything throws, the checkbox is re-enabled and the progress bar hidden.
        /// On success it stays disabled; the only other place shown that enables it is
        /// OnOutputGenerationStartChanged.
        /// </summary>
        private void OnAspectRatioChanged()
        {
            try
            {
                EditorIconTray.chkboxMaintainAspectRatio.IsChecked = GetViewModel().IsMaintainAspectRatio;
                this.chkPreviewMaintainAspectRatio.UpdateLayout();
                this.chkPreviewMaintainAspectRatio.IsEnabled = false;

                if (GetViewModel().IsMediaElementVisible)
                {
                    GetViewModel().SetGifCreationProgressBar(0, GetViewModel().CurrentProgressBarStatusString);
                    GetViewModel().IsProgressBarControlVisible = true;
                    // The media source is stopped before the preview starts again, so the
                    // restarted preview loads afresh rather than continuing on the old source.
                    StopCurrentmediElement();
                    StartPreview();
                }
            }
            catch (Exception ex)
            {
                this.chkPreviewMaintainAspectRatio.IsEnabled = true;
                GetViewModel().IsProgressBarControlVisible = false;
                Utilityhelper.WriteToLogFile("OnAspectRatioChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Dispatcher.Invoke is synchronous, so the source is already cleared when the call returns
        /// and StartPreview follows. A mode other than GIF or Video leaves both elements as they
        /// are.
        /// </summary>
        private void StopCurrentmediElement()
        {
            try
            {
                if (currentMode == GifViewModel.OutputMode.GIF)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.GifMediaElement.Source = null;
                    });
                }
                else if (currentMode == GifViewModel.OutputMode.Video)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.VideoMediaPlayer.VideoSource = string.Empty;
                    });
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("StopCurrentmediElement ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Calls the preview handlers directly with this as the sender and null event args. Any
        /// mode other than GIF takes the video path.
        /// </summary>
        private void StartPreview()
        {
            try
            {
                if (currentMode == GifViewModel.OutputMode.GIF)
                {
                    OnPreviewGIF(this, null);

                }
                else
                {
                    OnPreviewVideo(this, null);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("StartPreview ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Uses BeginInvoke, so the view model can raise EnableControls from any thread without
        /// waiting on the UI.
        /// </summary>
        private void OnOutputGenerationStartChanged(bool isEnabled)
        {
            try
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    this.txtAddMoreImages.IsEnabled = isEnabled;
                    this.chkPreviewMaintainAspectRatio.IsEnabled = isEnabled;
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnOutputGenerationStartChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Runs synchronously on the UI thread through Invoke, so when this returns the tray and
        /// menu already match the starting-note state.
        /// </summary>
        private void OnNotifyForStartingNote()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    // While the starting note is visible, the editor tools stay disabled; once it
                    // is gone (the frames have loaded) the tray and the menu items come back, unless
                    // a preview is showing: OnVideoPlayingChanged brings them back when it stops.
                    if (GetViewModel().IsStartingNoteVisible)
                    {
                        EditorIconTray.DisableforSlideshowEffect();
                        // This branch runs only while the note is visible, so the argument here
                        // always evaluates to false.
                        RefreshEditorMenuOptions(!GetViewModel().IsStartingNoteVisible);
                    }
                    else if (!GetViewModel().IsMediaElementVisible)
                    {
                        EditorIconTray.IsEnabled = true;
                        EditorIconTray.EnableForSlideshowEffect();
                        RefreshEditorMenuOptions(true);
                    }
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnNotifyForStartingNote ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Only clears the GIF element's source, synchronously on the UI thread.
        /// </summary>
        private void ForcePlayGIF(string outputGIFPath)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.GifMediaElement.Source = null;
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ForcePlayGIF ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Sets an empty source before the output path. When the new output has the same path as
        /// the previous one, the player therefore gets two distinct assignments instead of one
        /// identical one.
        /// </summary>
        private void ForcePlayVideo(string outputVideoPath)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.VideoMediaPlayer.VideoSource = string.Empty;
                    this.VideoMediaPlayer.VideoSource = outputVideoPath;
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ForcePlayVideo ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private bool isTaggingSuccessful = false;
        private string taggingResponseErrorMessage = string.Empty;
        private bool isRenamingSuccessful = false;
        private string renamingResponseErrorMessage = string.Empty;
        /// <summary>
        /// Returns early only when another caller reports a different file while this window has a
        /// fileID. When the IDs match, Tags and FileName are reloaded from the capture-history
        /// cache. In every case that gets past the early return, including an empty fileID or a
        /// GifWindow caller with another ID, the edit window is closed.
        /// </summary>
        private void OnTagsAndRenameResponseProcessed(Type callerType, string fileID)
        {
            try
            {
                if (callerType != typeof(GifWindow) && !string.IsNullOrEmpty(this.fileID) && !this.fileID.Equals(fileID))
                {
                    return;
                }

                if (!string.IsNullOrEmpty(this.fileID) && this.fileID.Equals(fileID))
                {
                    // If the cache returns no row, indexing dr throws; the exception is caught and
                    // logged, and the edit window is not closed.
                    DataRow dr = MS_CaptureHistory.Instance.GetFileObjectFromCache(fileID, Constant.Constant.SelectedMode.Media);
                    string tags = dr["tags"].ToString();
                    if (string.IsNullOrEmpty(tags))
                    {
                        this.Tags = new List<string>();
                    }
                    else
                    {
                        // Split keeps empty entries, so "a,,b" becomes three tags, one of them
                        // empty; "a,b" becomes ["a","b"].
                        string[] arrayTags = tags.Split(',');
                        this.Tags = new List<string>();
                        this.Tags.AddRange(arrayTags);
                    }
                    // Set after Tags so that the setter's HasTags and TagsListString notifications
                    // report the new list.
                    this.FileName = dr["filename"].ToString();
                }
                this.CloseEditAndRenameWindow(false, true);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnTagsAndRenameResponseProcessed ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Does nothing when no rename/tag window is open. The loading flag is cleared before Close
        /// so the closing window no longer shows it as busy.
        /// </summary>
        private void OnRenameAndTaggingComplete(bool isComplete)
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    editNameAndTagsWindow.GetViewModel().IsLoading = false;
                    editNameAndTagsWindow.Close();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnRenameAndTaggingComplete ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The order of steps matters. The frame delay popup is hidden and playback treated as
        /// stopped, then in-progress text edits and the selection on the canvas are dropped. Next
        /// the outgoing frame is flattened while its image is still on screen, and only then is the
        /// new frame shown.
        /// </summary>
        private void OnSelectionChanged(GifImageComponent oldValue, GifImageComponent newValue)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    SetFrameDelayVisibility(false);
                    OnVideoPlayingChanged(false);
                    var drawingCanvas = GetCurrentDrawingCanvas();
                    if (drawingCanvas!=null)
                    {
                        drawingCanvas.HideEditText();
                        drawingCanvas.UnselectAll();
                        drawingCanvas.ReleaseMouseCapture();
                    }
                    // Skipped on the first selection, when oldValue is null, and when the same
                    // Order is selected again, so an unchanged frame is not rendered and saved
                    // again.
                    if(oldValue!=null && newValue!=null && oldValue.Order!=newValue.Order)
                    {
                        OnImageAnnotated(oldValue);
                    }
                    if (newValue != null)
                    {
                        // Each frame gets its own canvas the first time it is selected, starting
                        // at scale 1.0. Later selections reuse that canvas and its stored
                        // ActualScale, which OnImageAnnotated records.
                        if (newValue.Canvas == null)
                        {
                            newValue.Canvas = GetDrawingCanvas();
                            newValue.ActualScale = 1.0;
                        }
                        GetViewModel().ImageSliderValue = newValue.ActualScale;
                        SetImage(newValue, newValue.BaseImagePath, true, false);
                    }

                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.Selection changed ::: " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Builds the canvas on the UI thread through Invoke and returns it to the caller on any
        /// thread. Every binding is one-way from the view model or ImageViewer, so the canvas
        /// follows the viewer's visibility, zoom and size but never writes back to them.
        /// </summary>
        public DrawToolsLib.DrawingCanvas GetDrawingCanvas()
        {
            return this.Dispatcher.Invoke(() =>
            {
                DrawToolsLib.DrawingCanvas drawingCanvas = new DrawToolsLib.DrawingCanvas();

                Binding bindingIsImageViewerVisible = new Binding();
                bindingIsImageViewerVisible.Path = new PropertyPath("IsImageViewerVisible");
                // False maps to Collapsed, so the canvas disappears whenever the image viewer is
                // hidden.
                bindingIsImageViewerVisible.Converter = new System.Windows.Controls.BooleanToVisibilityConverter();
                bindingIsImageViewerVisible.Mode = BindingMode.OneWay;
                bindingIsImageViewerVisible.Source = GetViewModel();
                BindingOperations.SetBinding(drawingCanvas, DrawToolsLib.DrawingCanvas.VisibilityProperty, bindingIsImageViewerVisible);

                // A transparent brush, unlike a null background, makes WPF hit-test the whole
                // canvas area, so mouse drawing works on empty regions.
                drawingCanvas.Background = System.Windows.Media.Brushes.Transparent;
                drawingCanvas.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
                drawingCanvas.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;

                Binding bindingActualScale = new Binding();
                bindingActualScale.Path = new PropertyPath("ImageSliderValue");
                bindingActualScale.Mode = BindingMode.OneWay;
                bindingActualScale.Source = GetViewModel();
                // The canvas zoom tracks the slider; OnSelectionChanged sets the slider to the
                // selected frame's stored scale.
                BindingOperations.SetBinding(drawingCanvas, DrawToolsLib.DrawingCanvas.ActualScaleProperty, bindingActualScale);

                Binding bindingWidth = new Binding();
                bindingWidth.Path = new PropertyPath("ActualWidth");
                bindingWidth.Mode = BindingMode.OneWay;
                bindingWidth.Source = this.ImageViewer;
                // Width and height follow the ImageViewer's rendered size, so annotations line up
                // with the frame under them.
                BindingOperations.SetBinding(drawingCanvas, DrawToolsLib.DrawingCanvas.WidthProperty, bindingWidth);

                Binding bindingHeight = new Binding();
                bindingHeight.Path = new PropertyPath("ActualHeight");
                bindingHeight.Mode = BindingMode.OneWay;
                bindingHeight.Source = this.ImageViewer;
                BindingOperations.SetBinding(drawingCanvas, DrawToolsLib.DrawingCanvas.HeightProperty, bindingHeight);

                return drawingCanvas;
            });
        }

        private void VideoMediaEnded(object sender, RoutedEventArgs e)
        {
            OnVideoPlayingChanged(false);
        }

        /// <summary>
        /// Uses BeginInvoke so players can report from any thread. Playing disables the tray and
        /// menu; stopping hands back to CustomEditorIconTraySetting.
        /// </summary>
        private void OnVideoPlayingChanged(bool isPlaying)
        {
            try
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (isPlaying)
                    {
                        EditorIconTray.DisableforSlideshowEffect();
                        RefreshEditorMenuOptions(false);
                    }
                    else
                    {
                        CustomEditorIconTraySetting();
                    }
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnVideoPlayingChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Invoke lets worker threads read DataContext; the call waits for the UI thread. A null
        /// DataContext returns null, and a DataContext of another type throws an invalid cast.
        /// </summary>
        private GifViewModel GetViewModel()
        {
            return this.Dispatcher.Invoke(() =>
            {
                return ((GifViewModel)this.DataContext);
            });
        }

        /// <summary>
        /// Flattens the current viewer image and its annotations into a JPEG for the given frame.
        /// Nothing is saved unless ImageViewer exists as an Image and the first child of CanvasGrid
        /// is a DrawingCanvas. Memory failures warn the user and are logged; any other exception is
        /// only logged.
        /// </summary>
        private void OnImageAnnotated(GifImageComponent selectedItem)
        {
            if (selectedItem != null)
            {
                try
                {
                    object obj = this.FindName("ImageViewer");
                    if (obj != null)
                    {
                        System.Windows.Controls.Image visualElement = obj as System.Windows.Controls.Image;
                        if (visualElement != null)
                        {
                            if (CanvasGrid != null && CanvasGrid.Children != null && CanvasGrid.Children.Count > 0)
                            {
                                var drawingCanvas = CanvasGrid.Children[0] as DrawToolsLib.DrawingCanvas;
                                if (drawingCanvas != null)
                                {
                                    // Recorded on the frame so that OnSelectionChanged can restore
                                    // this zoom when the frame is selected again.
                                    double sliderValue = GetViewModel().ImageSliderValue;
                                    selectedItem.ActualScale = sliderValue;
                                    
                                    int width = (int)Utilityhelper.GetDIPIndependentHorizontal(drawingCanvas.ActualWidth);
                                    int height = (int)Utilityhelper.GetDIPIndependentVertical(drawingCanvas.ActualHeight);
                                    // RenderTargetBitmap takes pixel dimensions plus DPI; the
                                    // canvas size is passed through Utilityhelper's conversion,
                                    // and the DPI comes from Utilityhelper.graphics.
                                    RenderTargetBitmap bitmap = new RenderTargetBitmap(width, height, Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY, System.Windows.Media.PixelFormats.Default);
                                    if (bitmap != null)
                                    {
                                        // The image is rendered first and the canvas second, so
                                        // the annotations are drawn on top of the frame in the
                                        // saved bitmap.
                                        bitmap.Render(this.ImageViewer);
                                        bitmap.Render(drawingCanvas);

                                        // Using ticks as the file name gives every save a new
                                        // file. For example, TempGifProject "C:\t\proj" and
                                        // LocalImageName "img1.png" give
                                        // C:\t\proj\AnnotatedImages\img1.png\<ticks>.jpg.
                                        string savePath = System.IO.Path.Combine(TempGifProject, "AnnotatedImages", selectedItem.LocalImageName, DateTime.UtcNow.Ticks.ToString() + ".jpg");
                                        ClearPreviousAnnotations(selectedItem);
                                        SaveBitmapSourceImageToFile(bitmap, savePath);
                                        bitmap.Clear();
                                        bitmap = null;
                                        // The frame's annotation data and path are updated only
                                        // when the file really exists; otherwise the frame keeps
                                        // its earlier values and an info entry is logged.
                                        if (System.IO.File.Exists(savePath))
                                        {
                                            // Stores the canvas's graphics string alongside the
                                            // flattened image path.
                                            selectedItem.AnnotationList = drawingCanvas.GetGraphicsString();
                                            selectedItem.AnnotatedImagePath = savePath;
                                        }
                                        else
                                        {
                                            Utilityhelper.WriteToLogFile("Slideshow.GetAnnotatedImage FileNotFound", true, false, Utilityhelper.LogType.Info);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (System.InsufficientMemoryException ex)
                {
                    CustomMessageBox msg = new CustomMessageBox();
                    string error = "Insufficient memory. Some functions might not work.";
                    msg.MessageBox(error, this);
                    Utilityhelper.WriteToLogFile("Slideshow.OnImageAnnotated.InsufficientMemoryException ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
                catch (System.OutOfMemoryException ex)
                {
                    CustomMessageBox msg = new CustomMessageBox();
                    string error = "Insufficient memory. Some functions might not work.";
                    msg.MessageBox(error, this);
                    Utilityhelper.WriteToLogFile("Slideshow.OnImageAnnotated.OutOfMemory ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("Slideshow.OnImageAnnotated ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }

            }
        }

        #endregion // Methods
    }
}
