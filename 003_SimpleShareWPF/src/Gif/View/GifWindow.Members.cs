using DrawToolsLib;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.engine;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// The maker's starts (from the history and from a saved project), the frame shown for
    /// editing, the output and its upload, and the handlers of GifWindow.xaml.
    /// </summary>
    public partial class GifWindow : Window, INotifyPropertyChanged
    {
        private int crop = 1;
        private GifFrameDelayWindow frameDelayWindow;

        #region Starting a project
        /// <summary>
        /// Adds the history's images (all on disk) as frames; an image annotated before keeps its
        /// annotation objects.
        /// </summary>
        public void StartProject(Dictionary<string, AnnotationInfo> imageFilesToAnnotationDictionary)
        {
            List<string> imagePaths = imageFilesToAnnotationDictionary.Keys.ToList();
            LoadGifComponents(() => GetGifComponents(imagePaths, imageFilesToAnnotationDictionary), true);
        }

        /// <summary>
        /// As StartProject once the history's downloads of the missing images have ended (the
        /// images land at the paths given); a download that makes no progress for two minutes is
        /// left out. lstAllImagePaths gives the frames' order.
        /// </summary>
        public void StartProjectAndWaitForImageDownload(List<string> lstAlreadyAvailableImagePaths, List<string> lstToBeDownloadedImagePaths, Dictionary<string, AnnotationInfo> imageFilesToAnnotationDictionary, List<string> lstAllImagePaths, List<string> lstAllThumbnailPaths)
        {
            LoadGifComponents(() =>
            {
                List<string> waiting = new List<string>(lstToBeDownloadedImagePaths);
                DateTime lastProgress = DateTime.Now;
                while (waiting.Count > 0 && DateTime.Now - lastProgress < TimeSpan.FromMinutes(2))
                {
                    Thread.Sleep(500);
                    if (waiting.RemoveAll(IsDownloaded) > 0)
                    {
                        lastProgress = DateTime.Now;
                    }
                }
                return GetGifComponents(lstAllImagePaths, imageFilesToAnnotationDictionary);
            }, true);
        }

        /// <summary>
        /// Opens a saved project (OpenProject): its folder and the frames saved in it.
        /// </summary>
        public void LoadProject(string projectDirectory, List<string> xmlFiles, string tags, string fileID)
        {
            try
            {
                this.fileID = fileID;
                Tags = string.IsNullOrEmpty(tags) ? new List<string>() : tags.Split(',').ToList();
                SetProject(projectDirectory);
                GetViewModel().openProjectFile = openProjectFile;
                GetViewModel().IsProjectDataLoading = true;
                LoadGifComponents(() => new ObservableCollection<GifImageComponent>(xmlFiles.Select(ReadGifComponent).Where(x => x != null).OrderBy(x => x.Order)), false);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.LoadProject ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private static GifImageComponent ReadGifComponent(string xmlFile)
        {
            try
            {
                using (FileStream stream = File.OpenRead(xmlFile))
                {
                    GifImageComponent gifComponent = (GifImageComponent)new BinaryFormatter().Deserialize(stream);
                    if (!string.IsNullOrEmpty(gifComponent.BackgroundColorString))
                    {
                        gifComponent.BackgroundColor = (Color)ColorConverter.ConvertFromString(gifComponent.BackgroundColorString);
                    }
                    // Frames added later must not take the order (and file name) of a saved one.
                    GifImageComponent.counter = Math.Max(GifImageComponent.counter, gifComponent.Order);
                    return gifComponent;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.ReadGifComponent ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        private static bool IsDownloaded(string path)
        {
            try
            {
                // The download keeps the file open until it has ended.
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return stream.Length > 0;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        private ObservableCollection<GifImageComponent> GetGifComponents(List<string> imagePaths, Dictionary<string, AnnotationInfo> annotations)
        {
            string[] images = imagePaths.Where(File.Exists).ToArray();
            ObservableCollection<GifImageComponent> components = GifImageComponent.GetGifComponentsFromSource(images,
                images.Select(x => annotations.ContainsKey(x) ? annotations[x].AnnotationDataFilePath : null).ToArray(),
                images.Select(x => annotations.ContainsKey(x) ? annotations[x].AnnotatedImagePath : null).ToArray(), TempGifProject);
            return new ObservableCollection<GifImageComponent>(components.Where(x => !string.IsNullOrEmpty(x.BaseImagePath)));
        }

        /// <summary>
        /// Makes the frames off the UI thread, then shows them (after the frames there are, when
        /// append) and selects the first when none is selected.
        /// </summary>
        private void LoadGifComponents(Func<ObservableCollection<GifImageComponent>> getComponents, bool append)
        {
            Thread thread = new Thread(() =>
            {
                ObservableCollection<GifImageComponent> components = new ObservableCollection<GifImageComponent>();
                try
                {
                    components = getComponents();
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("Slideshow.LoadGifComponents ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    GifViewModel viewModel = GetViewModel();
                    if (append && viewModel.GifComponents != null)
                    {
                        components = new ObservableCollection<GifImageComponent>(viewModel.GifComponents.Concat(components));
                    }
                    viewModel.GifComponents = components;
                    viewModel.IsProjectDataLoading = false;
                    if (viewModel.SelectedGifComponent == null || !components.Contains(viewModel.SelectedGifComponent))
                    {
                        viewModel.SelectedGifComponent = components.FirstOrDefault();
                    }
                }));
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }
        #endregion

        #region Frame shown for editing
        /// <summary>
        /// Shows the picture of a frame with the frame's drawing canvas over it. A newly selected
        /// frame's canvas takes the tray's settings and, when empty, the frame's saved annotation
        /// objects; after a crop the objects move with the picture.
        /// </summary>
        private void SetImage(GifImageComponent gifComponent, string imagePath, bool isNewSelection, bool isCropped)
        {
            try
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(imagePath);
                bitmap.EndInit();
                currentImageInImageViewer = bitmap;
                ImageViewer.Source = bitmap;
                ImageViewer.Width = bitmap.Width;
                ImageViewer.Height = bitmap.Height;

                DrawingCanvas drawingCanvas = gifComponent.Canvas;
                if (isNewSelection)
                {
                    CanvasGrid.Children.Clear();
                    CanvasGrid.Children.Add(drawingCanvas);
                    EditorIconTray.drawingCanvas = drawingCanvas;
                    InitializeDrawingCanvas();
                    if (gifComponent.HasAnnotation && !drawingCanvas.GraphicsList.Any())
                    {
                        string dataFile = Path.GetTempFileName();
                        File.WriteAllText(dataFile, gifComponent.AnnotationList);
                        drawingCanvas.Load(dataFile, drawingCanvas.crop);
                        File.Delete(dataFile);
                    }
                }
                if (isCropped)
                {
                    drawingCanvas.SetTools(lastXPositionCanvas, lastyPositionCanvas);
                }
                drawingCanvas.SetImage(bitmap);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.SetImage ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Shows (for the selected frame) or hides the frame delay window.
        /// </summary>
        public void SetFrameDelayVisibility(bool isVisible)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    GifImageComponent selectedItem = GetViewModel().SelectedGifComponent;
                    if (!isVisible || selectedItem == null)
                    {
                        if (frameDelayWindow != null)
                        {
                            frameDelayWindow.Hide();
                        }
                        return;
                    }
                    if (frameDelayWindow == null)
                    {
                        GifFrameDelayViewModel frameDelayViewModel = new GifFrameDelayViewModel();
                        frameDelayViewModel.FrameDelayChanged += OnFrameDelayChanged;
                        frameDelayWindow = new GifFrameDelayWindow { Owner = this, DataContext = frameDelayViewModel };
                        System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(frameDelayWindow);
                    }
                    ((GifFrameDelayViewModel)frameDelayWindow.DataContext).FrameDelay = selectedItem.FrameDelay;
                    frameDelayWindow.Show();
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.SetFrameDelayVisibility ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The selected frame takes the delay (in seconds, at least 1 as the delay box allows).
        /// </summary>
        private void OnFrameDelayChanged(object sender, EventArgs e)
        {
            GifFrameDelayViewModel frameDelayViewModel = (GifFrameDelayViewModel)sender;
            GifImageComponent selectedItem = GetViewModel().SelectedGifComponent;
            if (selectedItem != null && frameDelayViewModel.FrameDelay >= 1)
            {
                selectedItem.FrameDelay = frameDelayViewModel.FrameDelay;
                ImagesList.Items.Refresh();
            }
        }

        private void ShowChangesSavePopup()
        {
            ChangesUpdate.Visibility = Visibility.Visible;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                ChangesUpdate.Visibility = Visibility.Collapsed;
            };
            timer.Start();
        }
        #endregion

        #region Output and upload
        /// <summary>
        /// Makes the GIF or the video named fileName (its name without folder and extension) in the
        /// project folder; when done OnVideoCreationCompleted uploads it.
        /// </summary>
        public void StartGIFGeneration(string fileName, GifViewModel.OutputMode mode)
        {
            try
            {
                SaveLastAnnotationState();
                GifViewModel viewModel = GetViewModel();
                string name = Path.GetFileNameWithoutExtension(fileName);
                if (string.IsNullOrEmpty(name))
                {
                    name = viewModel.ProjectName;
                }
                string output = Path.Combine(TempGifProject, name + GetExtensionByOutputMode(mode));
                Thread thread = new Thread(() => viewModel.CreateOutput(output, mode));
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.StartGIFGeneration ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Uploads the finished GIF or video; UploadingComplete then shows the after-upload dialog,
        /// writes the history and applies the tags.
        /// </summary>
        private void OnVideoCreationCompleted(string path)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                try
                {
                    outputPath = path;
                    FileName = path;
                    this.progressBar = new Notification_Progressbar(this);
                    SSTransactionManager uploader = new SSTransactionManager();
                    manager = uploader;
                    uploader.UploadingComplete += new SSTransactionManager.UploadEventHandler(this.UploadingComplete);
                    uploader.ProgressBarUpdated += new SSTransactionManager.ProgressbarUpdateHandler(this.ProgressBarUpdated);
                    this.Cursor = Cursors.Wait;
                    UploadingStatus();
                    this.progressBar.UploadlthrThread = new Thread(() => uploader.UploadGIF(path));
                    this.progressBar.UploadlthrThread.SetApartmentState(ApartmentState.STA);
                    this.progressBar.UploadlthrThread.Start();
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("Slideshow.OnVideoCreationCompleted ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }
        #endregion

        #region Handlers of GifWindow.xaml
        private void menuSaveAsGIF_Click(object sender, RoutedEventArgs e)
        {
            OnExportAs(GifViewModel.OutputMode.GIF);
        }

        private void menuSaveAsVideo_Click(object sender, RoutedEventArgs e)
        {
            OnExportAs(GifViewModel.OutputMode.Video);
        }

        private void menuSaveas_Click(object sender, RoutedEventArgs e)
        {
            OnSaveLocally();
        }

        private void menuRenameAndTag_Click(object sender, RoutedEventArgs e)
        {
            OnEditNameAndTagsClick();
        }

        private void btnFrameDelay_Click(object sender, RoutedEventArgs e)
        {
            SetFrameDelayVisibility(true);
        }

        private void txtAddMoreImages_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.Multiselect = true;
                dlg.Filter = "Image Files|" + string.Join(";", Constant.Constant.ValidImageExtensions.Select(x => "*" + x));
                if (dlg.ShowDialog(this) == true)
                {
                    foreach (string file in dlg.FileNames)
                    {
                        AddImageToItemSource(file);
                    }
                    if (GetViewModel().SelectedGifComponent == null)
                    {
                        GetViewModel().SelectedGifComponent = GetViewModel().GifComponents.FirstOrDefault();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.txtAddMoreImages ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// A size picked in the preview's list makes the preview again at that size.
        /// </summary>
        private void PreviewResolutionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((ComboBox)sender).IsDropDownOpen && GetViewModel().IsMediaElementVisible)
            {
                StopCurrentmediElement();
                StartPreview();
            }
        }

        /// <summary>
        /// A preset colour becomes the background of every frame (kept in the settings, as the
        /// tray's colour chooser does) and the preview is made again with it.
        /// </summary>
        private void PresetColor_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                SolidColorBrush brush = (SolidColorBrush)((Border)sender).Background;
                AppConfig config = AppConfig.GetInstance();
                config.SlideshowEditor_BGColor = System.Drawing.Color.FromArgb(brush.Color.A, brush.Color.R, brush.Color.G, brush.Color.B);
                config.Store();
                BorderBGColor.Background = brush;
                EditorIconTray.BorderBGColor.Background = brush;
                GetViewModel().UpdateBackgroundColorForAll(brush.Color);
                StopCurrentmediElement();
                StartPreview();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.PresetColor ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void btnClosePreview_Click(object sender, RoutedEventArgs e)
        {
            StopCurrentmediElement();
            VideoMediaPlayer.OnCloseMediaElement();
            GetViewModel().IsMediaElementVisible = false;
        }

        private void GifMediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            GifMediaElement.Position = TimeSpan.Zero;
            GifMediaElement.Play();
        }

        /// <summary>
        /// The next start makes a new window; a project that was never saved is left for deletion.
        /// </summary>
        private void Gif_Window_Closed(object sender, EventArgs e)
        {
            try
            {
                GifViewModel viewModel = GetViewModel();
                viewModel.OnCancelGifCreation();
                VideoMediaPlayer.OnCloseMediaElement();
                GifMediaElement.Close();
                if (string.IsNullOrEmpty(viewModel.openProjectFile) && !string.IsNullOrEmpty(TempGifProject))
                {
                    ProjectFilesCleaner.ToBeDeleted(TempGifProject);
                }
                Constant.Constant.CreatingMovie = false;
                instance = null;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.Gif_Window_Closed ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion
    }
}
