using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DrawToolsLib;
using Microsoft.Win32;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.WPFForm.History;
using Path = System.IO.Path;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// The image editor's state, its window and menu commands, crop, zoom, projects and the
    /// save-and-share upload.
    /// </summary>
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        #region Variables

        /// <summary>
        /// Frees a GDI object handle and returns false if the handle is not valid.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Working folder of this editor: "1" is the image as opened, each crop adds the next
        /// number. Made by Utilityhelper.CropSettings and deleted on close.
        /// </summary>
        private string dir;
        /// <summary>
        /// Number of the crop file in dir that the background shows.
        /// </summary>
        public int crop = 1;
        public bool IsEnable;
        public bool UsedAnyFeature;
        private bool fromGallery;
        public string imageName = string.Empty;
        private string imagePath = string.Empty;
        /// <summary>
        /// The file the background was loaded from; projects copy it.
        /// </summary>
        public string lastSaveFullPath = string.Empty;
        public string openProjectFile = string.Empty;
        private string alreadySaved_Imagepath = string.Empty;
        private double imageDPIX;
        private double imageDPIY;
        public double lastXPositionCanvas = 0d;
        public double lastyPositionCanvas = 0d;
        private RenameAndTaggingWindow editNameAndTagsWindow = null;
        private bool isRenameAPIFired = false;
        private bool isRenamingSuccessful = false;
        private bool isWaitingReameAPIResponse = false;
        private string renamingResponseErrorMessage = string.Empty;
        private Notification_Progressbar progressBar;
        private bool mailLinkAfterUpload = false;
        /// <summary>
        /// Crop origin (k, j) of each crop number, so undo and redo can move the tools back.
        /// </summary>
        private readonly Dictionary<int, Point> cropOffsets = new Dictionary<int, Point>();
        /// <summary>
        /// Static, so the crop hint appears once per process across all editor windows.
        /// </summary>
        private static bool isCropVisited = false;
        private string fileName = string.Empty;
        private string absoluteFileName = string.Empty;
        private RelayCommand editNameAndTagsCommand;
        private const double ZoomStep = 0.1;
        private const string ImageFilter = "Image Files|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.tif;*.tiff";

        #endregion Variables

        #region Properties

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                // As in the video editor, AbsoluteFileName (and here the title) follow on the
                // dispatcher, since rename responses set FileName on their own thread.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    AbsoluteFileName = Path.GetFileName(value);
                    UpdateTitle();
                }));
                NotifyPropertyChanged("FileName");
                NotifyPropertyChanged("TagsListString");
            }
        }

        public string AbsoluteFileName
        {
            get { return absoluteFileName; }
            set
            {
                absoluteFileName = value;
                NotifyPropertyChanged("AbsoluteFileName");
            }
        }

        public string TagsListString
        {
            // Empty when there are no tags; otherwise the tags are joined with commas and no
            // spaces.
            get { return Tags == null ? string.Empty : string.Join(",", Tags); }
        }

        public ICommand EditNameAndTagsCommand
        {
            get
            {
                // Created on first access and reused afterwards.
                return editNameAndTagsCommand ?? (editNameAndTagsCommand = new RelayCommand(param => OnEditNameAndTagsClick()));
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Callers pass Utilityhelper.CropSettings() as the working folder.
        /// </summary>
        public MS_Editor(string dir, bool isEnable)
        {
            try
            {
                InitializeComponent();
                this.dir = dir;
                IsEnable = isEnable;
                DataContext = this;
                Uc_IconTray.editor = this;
                Uc_IconTray.drawingCanvas = drawingCanvas;
                InitializeDrawingCanvas();
                Uc_IconTray.InitSettings();
                SubscribeToEvents();
                // Removing before adding keeps this editor subscribed at most once. Dispose on
                // Closed removes it, so a closed editor is no longer called by the event.
                UC_Media.ProcessedTagsOrRenameAPIResponse -= OnTagsAndRenameResponseProcessed;
                UC_Media.ProcessedTagsOrRenameAPIResponse += OnTagsAndRenameResponseProcessed;
                Closed += (sender, e) => Dispose();

                Visibility cloud = Utilityhelper.IsTTCloudUploadEnabled() ? Visibility.Visible : Visibility.Collapsed;
                menuSingleClickSave.Visibility = cloud;
                menuSave.Visibility = cloud;
                menuRenameAndTag.Visibility = cloud;
            }
            catch (Exception ex)
            {
                // The exception is only logged, so the window can open with only part of this
                // setup done.
                Utilityhelper.WriteToLogFile("MS_Editor ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void Dispose()
        {
            UC_Media.ProcessedTagsOrRenameAPIResponse -= OnTagsAndRenameResponseProcessed;
            GC.SuppressFinalize(this);
        }

        #endregion Constructor

        #region Menus

        private void EditorCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Menus_Disabled turns menuEdit off during crop, which also turns off every command
            // routed through this handler.
            e.CanExecute = IsEnable && menuEdit.IsEnabled;
        }

        private MenuItem[] EditorMenus
        {
            get { return new[] { menuEdit, menuOpenProject, menuSaveProject, menuSaveFile, menuSaveAs, menuSingleClickSave, menuSave, menuRenameAndTag, menuCopyImage, menuEmail, menuPrint }; }
        }

        /// <summary>
        /// Used while cropping; the crop caller greys menuOpen itself.
        /// </summary>
        public void Menus_Disabled()
        {
            foreach (MenuItem item in EditorMenus)
            {
                item.IsEnabled = false;
                item.Foreground = Brushes.Gray;
            }
        }

        public void Menus_Enabled()
        {
            foreach (MenuItem item in EditorMenus)
            {
                item.IsEnabled = true;
                item.Foreground = Brushes.Black;
            }
            // menuOpen is not in EditorMenus, so it is re-enabled here separately.
            menuOpen.IsEnabled = true;
            menuOpen.Foreground = Brushes.Black;
        }

        private void menuEdit_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                SetMenuState(menuEditDelete, drawingCanvas.CanDelete);
                SetMenuState(menuEditDeleteAll, drawingCanvas.CanDelete);
                SetMenuState(menuEditMoveToBack, drawingCanvas.CanMoveToBack);
                SetMenuState(menuEditMoveToFront, drawingCanvas.CanMoveToFront);
                SetMenuState(menuEditSelectAll, drawingCanvas.CanSelectAll);
                SetMenuState(menuEditUnselectAll, drawingCanvas.CanUnselectAll);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Editor menuEdit_SubmenuOpened ex=" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private static void SetMenuState(MenuItem item, bool isEnabled)
        {
            item.IsEnabled = isEnabled;
            item.Foreground = isEnabled ? Brushes.Black : Brushes.Gray;
        }

        private void menuEditSelectAll_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.SelectAll();
        }

        private void menuEditUnselectAll_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.UnselectAll();
        }

        private void menuEditDelete_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.HideEditText();
            drawingCanvas.Delete();
        }

        private void menuEditDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.DeleteAll();
        }

        private void menuEditMoveToFront_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.MoveToFront();
        }

        private void menuEditMoveToBack_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.MoveToBack();
        }

        private void menuEditUndo_Click(object sender, RoutedEventArgs e)
        {
            // The canvas undo must run first, because CheckCrop reads drawingCanvas.crop to find
            // which crop to show.
            drawingCanvas.Undo();
            btn_undo_MouseLeftButtonDown(null, null);
            Uc_IconTray.CheckTool_Selected(null, null);
        }

        private void menuEditRedo_Click(object sender, RoutedEventArgs e)
        {
            // Same order as undo: canvas first, then CheckCrop.
            drawingCanvas.Redo();
            btn_redo_MouseLeftButtonDown(null, null);
            Uc_IconTray.CheckTool_Selected(null, null);
        }

        /// <summary>
        /// The tray has undone on the canvas already; a crop undone with it is brought back here.
        /// </summary>
        public void btn_undo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckCrop();
        }

        public void btn_redo_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CheckCrop();
        }

        /// <summary>
        /// Copies the selected drawing tools; Paste reads them back.
        /// </summary>
        public void ToolCopy()
        {
            try
            {
                string data = drawingCanvas.GetSelectedGraphicsString();
                // With nothing selected, the clipboard keeps whatever it held before.
                if (!string.IsNullOrEmpty(data))
                {
                    Clipboard.SetData("ToolData", new ToolData { Data = data });
                    TrackingHelper.TrackEvent(Constant.Constant.COPYEDTOOL, Constant.Constant.CATEGORYEDITORTOOLSET);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ToolCopy ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void menuOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog { Filter = ImageFilter };
            if (dlg.ShowDialog() == true)
            {
                OpenImage(dlg.FileName);
            }
        }

        private void menuOpenProject_Click(object sender, RoutedEventArgs e)
        {
            new OpenProject(this);
        }

        private void menuSaveProject_Click(object sender, RoutedEventArgs e)
        {
            SaveImageProject();
            ShowNotice("Project saved.");
        }

        private void menuSingleClickSave_Click(object sender, RoutedEventArgs e)
        {
            UploadImageToServer(true);
        }

        private void menuSave_Click(object sender, RoutedEventArgs e)
        {
            SaveOnlineWithNameAndTags();
        }

        private void menuPrint_Click(object sender, RoutedEventArgs e)
        {
            PrintWithBackgroundImage(imageBackground);
        }

        public void FileSaveCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Saveimage(GetFinalImage(), alreadySaved_Imagepath);
        }

        public void FileSaveAsCommand(object sender, ExecutedRoutedEventArgs e)
        {
            Saveimage(GetFinalImage(), string.Empty);
        }

        public void btn_CopytoClip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                BitmapSource bmp = GetFinalImage();
                if (bmp != null && Utilityhelper.CopyImageToClipboard(GetBitmapImage(bmp)))
                {
                    OnImageCopiedToClipboard();
                }
                // Tracked even when there was no image or the copy failed.
                TrackingHelper.TrackEvent("Copy to Clipboard", Constant.Constant.CATEGORYSAVEIMAGE);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btn_CopytoClip_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void OnImageCopiedToClipboard()
        {
            ShowNotice("Image copied to clipboard.");
        }

        public void menuEmailAsAttachment_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string path = SaveImageToTinyTakeFolder();
                if (!string.IsNullOrEmpty(path))
                {
                    Utilityhelper.MailTo(string.Empty, Path.GetFileName(path), string.Empty, path);
                    TrackingHelper.TrackEvent("Email as Attachment", Constant.Constant.CATEGORYSAVEIMAGE);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("menuEmailAsAttachment_Click ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// The link exists only after an upload, so the mail opens when the upload completes.
        /// </summary>
        public void menuMail_Link_Click(object sender, RoutedEventArgs e)
        {
            // Cleared on an upload error. On success the link is mailed and the window closes.
            mailLinkAfterUpload = true;
            UploadImageToServer(true);
        }

        #endregion Menus

        #region Image

        private static BitmapImage LoadBitmap(string path)
        {
            BitmapImage bitmap = new BitmapImage();
            using (FileStream stream = File.OpenRead(path))
            {
                bitmap.BeginInit();
                // OnLoad reads the whole file during EndInit, so the stream can be closed on
                // leaving the using block. Freeze makes the bitmap read-only and usable from any
                // thread.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                bitmap.Freeze();
            }
            return bitmap;
        }

        /// <summary>
        /// The image with its drawings and the eraser applied, as saved, copied and uploaded.
        /// </summary>
        private BitmapSource GetFinalImage()
        {
            BitmapSource bmp = GetImage();
            return bmp == null ? null : GetErasedImage(bmp, bmp.Width, bmp.Height);
        }

        /// <summary>
        /// Writes the final image as imageName.png into the TinyTake image folder and returns the
        /// path, or null when there is no image.
        /// </summary>
        private string SaveImageToTinyTakeFolder()
        {
            BitmapSource bmp = GetFinalImage();
            if (bmp == null)
            {
                return null;
            }
            // Once generated, the name is kept in imageName, so later saves, the project and
            // uploads reuse it.
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture);
            }
            // CreateDirectory does nothing if the folder exists. File.Create replaces an earlier
            // file of the same name, so repeated saves under one imageName overwrite it.
            Directory.CreateDirectory(Constant.Constant.Path_TinTakeImageDirectory);
            string path = Path.Combine(Constant.Constant.Path_TinTakeImageDirectory, imageName + Constant.Constant.PNG_Extention);
            using (FileStream stream = File.Create(path))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                encoder.Save(stream);
            }
            return path;
        }

        /// <summary>
        /// Inserts an image file as a tool on the canvas.
        /// </summary>
        public void SelectImage()
        {
            try
            {
                OpenFileDialog dlg = new OpenFileDialog { Filter = ImageFilter };
                if (dlg.ShowDialog() == true)
                {
                    drawingCanvas.HideEditText();
                    drawingCanvas.AddImageTool(LoadBitmap(dlg.FileName));
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SelectImage ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void drawingCanvas_IsDirtyChanged(object sender, EventArgs e)
        {
            UpdateTitle();
        }

        private void gridDragMe_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                string path = SaveImageToTinyTakeFolder();
                if (!string.IsNullOrEmpty(path))
                {
                    DragDrop.DoDragDrop(gridDragMe, new DataObject(DataFormats.FileDrop, new[] { path }), DragDropEffects.Copy);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("gridDragMe_MouseLeftButtonDown ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Shows a short message over the image for three seconds.
        /// </summary>
        private void ShowNotice(string text)
        {
            txtNotice.Text = text;
            borderNotice.Visibility = Visibility.Visible;
            DispatcherTimer timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += delegate
            {
                timer.Stop();
                // A newer notice may have replaced the text within the three seconds. Only the
                // timer of the message still shown hides the border.
                if (txtNotice.Text == text)
                {
                    borderNotice.Visibility = Visibility.Collapsed;
                }
            };
            timer.Start();
        }

        #endregion Image

        #region Zoom

        /// <summary>
        /// Zooms one step and keeps the point (canvas units) in view.
        /// </summary>
        public void ZoomIn(Point point)
        {
            sliderScale.Value = Math.Min(sliderScale.Maximum, sliderScale.Value + ZoomStep);
            // Layout must update so the scroll extent reflects the new scale. Example: point X
            // 500, scale 1.2, viewport 800 gives offset 600 - 400 = 200, centring the point.
            scrollViewerMain.UpdateLayout();
            scrollViewerMain.ScrollToHorizontalOffset(point.X * sliderScale.Value - scrollViewerMain.ViewportWidth / 2);
            scrollViewerMain.ScrollToVerticalOffset(point.Y * sliderScale.Value - scrollViewerMain.ViewportHeight / 2);
        }

        public void ZoomOut()
        {
            sliderScale.Value = Math.Max(sliderScale.Minimum, sliderScale.Value - ZoomStep);
        }

        #endregion Zoom

        #region Crop

        /// <summary>
        /// Hint shown the first time crop is opened in this session.
        /// </summary>
        public void CheckFirstTimeVisit()
        {
            if (!isCropVisited)
            {
                isCropVisited = true;
                ShowNotice("Drag over the image to select the area to keep, then click Crop.");
            }
        }

        /// <summary>
        /// Crop apply: the marked area of the current background becomes crop number crop+1, and
        /// the tools move by the crop origin so they stay on the same pixels.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GraphicsRectangle grect = Utilityhelper.SetCorners(drawingCanvasCrop.GetCropRectangleAre());
                if (grect != null)
                {
                    // A new crop always takes the next number after the one shown. After an undo
                    // this reuses a number, and the indexer below replaces that number's old
                    // origin.
                    int fileIndex = crop + 1;
                    // dir is joined to the number with no separator added, so it must end with one
                    // for the files to land inside the folder.
                    string target = dir + fileIndex + Constant.Constant.Image_extention;
                    double k, j;
                    bool status = Utilityhelper.SaveCroppedImage(Utilityhelper.GetDIPIndependentHorizontal(grect.Left),
                        Utilityhelper.GetDIPIndependentVertical(grect.Top),
                        Utilityhelper.GetDIPIndependentHorizontal(Math.Abs(grect.Right - grect.Left)),
                        Utilityhelper.GetDIPIndependentVertical(Math.Abs(grect.Bottom - grect.Top)),
                        dir + crop + Constant.Constant.Image_extention, target, drawingCanvasCrop, this, out k, out j);
                    if (status)
                    {
                        cropOffsets[fileIndex] = new Point(k, j);
                        // The tools shift by the negative crop origin. Example: a crop starting at
                        // (40,25) moves every tool by (-40,-25), so it stays on the same pixels.
                        lastXPositionCanvas = -1 * k;
                        lastyPositionCanvas = -1 * j;
                        crop = fileIndex;
                        drawingCanvas.crop = crop;
                        SetCropImage(target);
                    }
                }
                // Runs whether or not the crop succeeded or an area was marked, so crop mode is
                // always left and the menus come back.
                btn_Crop_Cancle_Click(null, null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Crop Button_Click ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void btn_Crop_Cancle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                drawingCanvasCrop.Clear();
                imageBackground.Visibility = Visibility.Visible;
                drawingCanvas.Visibility = Visibility.Visible;
                imageBackgroundCrop.Visibility = Visibility.Collapsed;
                drawingCanvasCrop.Visibility = Visibility.Collapsed;
                Uc_IconTray.Crop_Tray.Visibility = Visibility.Collapsed;
                Uc_IconTray.grid_Share.Visibility = Visibility.Visible;
                Uc_IconTray.Total_UnBlockTools();
                Uc_IconTray.CheckTool_Selected(null, null);
                Menus_Enabled();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("btn_Crop_Cancle_Click ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// After an undo or redo, shows the crop that the canvas is at and moves the tools back
        /// (undo) or forward (redo) by the crop origins passed.
        /// </summary>
        public void CheckCrop()
        {
            try
            {
                int canvasCrop = drawingCanvas.crop;
                string path = dir + canvasCrop + Constant.Constant.Image_extention;
                // Nothing changes when the canvas is already at this crop or its file is gone.
                // crop and the offsets then stay as they were.
                if (canvasCrop == crop || !File.Exists(path))
                {
                    return;
                }
                double x = 0, y = 0;
                // Sums the crop origins of every step between the shown crop and the canvas crop,
                // excluding the lower end. Example: going from crop 3 back to 1 with origins
                // 2=(40,25) and 3=(10,5) gives (50,30).
                for (int i = Math.Min(crop, canvasCrop) + 1; i <= Math.Max(crop, canvasCrop); i++)
                {
                    if (cropOffsets.ContainsKey(i))
                    {
                        x += cropOffsets[i].X;
                        y += cropOffsets[i].Y;
                    }
                }
                // Undo moves the tools back by the summed origins (+). Redo moves them by the
                // negative, matching the -k, -j a fresh crop applies.
                int sign = canvasCrop < crop ? 1 : -1;
                lastXPositionCanvas = sign * x;
                lastyPositionCanvas = sign * y;
                crop = canvasCrop;
                SetCropImage(path);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CheckCrop ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Shows a crop file as the background; the editor keeps its file name.
        /// </summary>
        private void SetCropImage(string path)
        {
            string currentFileName = FileName;
            string currentImageName = imageName;
            // SetImage is called with the crop file path. FileName and imageName are read before
            // and written back after, so whatever it sets for that path does not stay.
            SetImage(path, false, true);
            FileName = currentFileName;
            imageName = currentImageName;
        }

        #endregion Crop

        #region Projects

        /// <summary>
        /// Saves the image project (background, drawings, .tinytake) under imageName.
        /// </summary>
        private void SaveImageProject()
        {
            // SaveProject saves under imageName, so a name must exist before it runs.
            if (string.IsNullOrEmpty(imageName))
            {
                imageName = "TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture);
            }
            new SaveProject(this, string.Empty).SaveImageProjectFiles(string.Empty);
        }

        /// <summary>
        /// Called by OpenProject with the project's image and drawing files.
        /// </summary>
        public void LoadProject(string imageFile, string xmlFile, string tags, string fileID)
        {
            try
            {
                if (SetImage(imageFile, true, false))
                {
                    // Clearing dirty after the load keeps the freshly opened project from showing
                    // as changed. If SetImage fails, no drawings or tags are loaded.
                    drawingCanvas.Load(xmlFile, 1);
                    drawingCanvas.setDirty(false);
                    fromGallery = true;
                    SetRenameAndTagsParams(this, tags, fileID);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("LoadProject ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void OpenProjectFromExplorer(FileInfo info)
        {
            try
            {
                new OpenProject(this, info);
                Show();
                Activate();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenProjectFromExplorer ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion Projects

        #region Upload

        public void btn_Upload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            UploadImageToServer(true);
        }

        /// <summary>
        /// Save and share: saves the project and uploads the image, asking to sign in first. A
        /// name given by the naming window becomes the project's name.
        /// </summary>
        public void UploadImageToServer(bool isSingleClick, string newFileName = null)
        {
            try
            {
                UsedAnyFeature = true;
                AppConfig appConfig = AppConfig.GetInstance();
                if (appConfig == null || string.IsNullOrEmpty(appConfig.SessionCookie))
                {
                    // Without a session the method ends here. The upload does not resume by itself
                    // after sign-in.
                    MS_SignIn signIn = MS_SignIn.Instance;
                    signIn.pre_Login(this);
                    signIn.Show();
                    signIn.Activate();
                    return;
                }
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    new CustomMessageBox().MessageBox(Constant.Constant.No_Network);
                    return;
                }

                TrackingHelper.TrackEvent(isSingleClick ? "Single Click Save" : "Save Online", Constant.Constant.CATEGORYSAVEIMAGE);
                // Set before both saves, so the project and the uploaded PNG share the new name.
                if (!string.IsNullOrEmpty(newFileName))
                {
                    imageName = newFileName;
                }
                SaveImageProject();
                string uploadPath = SaveImageToTinyTakeFolder();
                if (string.IsNullOrEmpty(uploadPath))
                {
                    return;
                }
                // Shared static path, read by the upload and by the history update, and cleared
                // after a successful upload.
                Constant.Constant.Path_CurrentFile = uploadPath;

                progressBar = new Notification_Progressbar(this);
                progressBar.SetStatus(0, 0, "Connecting...");
                progressBar.Show();

                SSTransactionManager manager = new SSTransactionManager();
                // Handlers are attached before the thread starts, so no progress or completion
                // event is missed.
                manager.UploadingComplete += UploadingComplete;
                manager.ProgressBarUpdated += ProgressBarUpdated;
                Cursor = Cursors.Wait;
                progressBar.UploadlthrThread = new Thread(() => manager.UploadImage());
                // The upload runs on its own STA thread, separate from the UI thread.
                progressBar.UploadlthrThread.SetApartmentState(ApartmentState.STA);
                progressBar.UploadlthrThread.Start();
                // Hidden while uploading; closed when done, shown again on failure or cancel.
                Hide();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UploadImageToServer ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// data[0] and data[1] are passed to SetStatus in that order. progressBar is checked
        /// because the update can arrive when no bar is set.
        /// </summary>
        private void ProgressBarUpdated(long[] data)
        {
            Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
            {
                if (progressBar != null)
                {
                    progressBar.SetStatus(data[0], data[1], "Uploading");
                }
            }));
        }

        /// <summary>
        /// Upload result, raised on the upload thread. Errors are handled as in the GIF maker.
        /// </summary>
        private void UploadingComplete(string url, string error, int errorCode, UploadResponse obj)
        {
            // Raised on the upload thread, so all UI work is marshalled here. error and url must
            // not be null, since their Length is read without a check.
            Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
            {
                Cursor = Cursors.Arrow;
                // For this code the progress bar's cancel handler is run and nothing else happens
                // here.
                if (errorCode == 40301)
                {
                    progressBar.button_cancel_Click(null, null);
                    return;
                }
                if (error.Length > 0)
                {
                    mailLinkAfterUpload = false;
                    // An error that still comes with a url ends here with no message, and the
                    // editor stays hidden.
                    if (url.Length > 0)
                    {
                        return;
                    }
                    // These two messages get no box. They fall through to the last else branch,
                    // which only brings the editor back.
                    if (!error.Equals("Thread was being aborted.") && !error.Equals("The write operation failed, see inner exception."))
                    {
                        if (error.Equals("You must provide a request body if you set ContentLength>0 or SendChunked==true.  Do this by calling [Begin]GetRequestStream before [Begin]GetResponse.", StringComparison.InvariantCultureIgnoreCase))
                        {
                            new CustomMessageBox().MessageBox("Unable to connect to the internet. Please check your internet and proxy settings and try again later.");
                        }
                        else if (error.Equals("The remote server returned an error: (502) Bad Gateway.", StringComparison.InvariantCultureIgnoreCase))
                        {
                            MyPlan.Instance.GetCurrentPlan();
                            new CustomMessageBox().MessageBox(Constant.Constant.ConnectionFailure);
                        }
                        else
                        {
                            TrackingHelper.TrackEvent("Save on Cloud", Constant.Constant.CATEGORYSAVEIMAGE, Constant.Constant.FAILED + "--Error--" + error);
                            Utilityhelper.WriteToLogFile("MS_Editor.UploadingComplete error=" + error + "\nParameters:url:" + url + " errorCode:" + errorCode, true, false, Utilityhelper.LogType.Info);
                            new CustomMessageBox().MessageBox(error);
                        }
                        ShowWindow();
                    }
                    else if (error.Equals(Constant.Constant.Login_FenroDor_Account))
                    {
                        progressBar.Hide();
                        MS_CaptureHistory history = MS_CaptureHistory.Instance;
                        if (history.Visibility == Visibility.Collapsed || history.Visibility == Visibility.Hidden)
                        {
                            history.Show();
                        }
                        else
                        {
                            history.Activate();
                        }
                    }
                    else
                    {
                        ShowWindow();
                    }
                    return;
                }
                try
                {
                    // Everything below reads obj.info[0]. Any exception here, including an empty
                    // info, goes to the catch, which shows the editor again instead of closing it.
                    Constant.Constant.Dirty_Image = true;
                    Utilityhelper.OpenAfterUploadDialog(url, Constant.Constant.Text_AfterUploaded, Constant.Constant.Text_AfterUploaded_AfterUploadDialog, obj.info[0].storageURL, false);
                    progressBar.Close();
                    TrackingHelper.TrackEvent("Save on Cloud", Constant.Constant.CATEGORYSAVEIMAGE, Constant.Constant.SUCCESS);
                    string uploadedName = imageName + Constant.Constant.PNG_Extention;
                    // The project folder exists only if SaveImageProject wrote it under this
                    // imageName. It is renamed to the server's id and file name.
                    if (Directory.Exists(Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS + imageName))
                    {
                        new RenamingHelper().RenameProjectDirectory(obj.info[0].id.ToString(), uploadedName, obj.info[0].fileName, RenamingHelper.FileType.Image);
                    }
                    // Reads Path_CurrentFile before it is cleared below, so this order must stay.
                    MS_CaptureHistory.Instance.UpdateHistoryCache(obj, null, TagsListString, Constant.Constant.Path_CurrentFile);
                    FireTagsAPICall(TagsListString, obj.info[0].id.ToString(), true);
                    if (mailLinkAfterUpload)
                    {
                        Utilityhelper.MailTo(string.Empty, obj.info[0].fileName, url, string.Empty);
                    }
                    Constant.Constant.Path_CurrentFile = string.Empty;
                    // Close on a window that was never loaded or is already closed is skipped.
                    if (IsLoaded)
                    {
                        Close();
                    }
                }
                catch (Exception ex)
                {
                    TrackingHelper.TrackEvent("Save on Cloud", Constant.Constant.CATEGORYSAVEIMAGE, Constant.Constant.FAILED);
                    Utilityhelper.WriteToLogFile("MS_Editor.UploadingComplete ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                    ShowWindow();
                }
            }));
        }

        /// <summary>
        /// Brings the editor back after a failed or cancelled upload.
        /// </summary>
        public void ShowWindow()
        {
            // Marshalled to the dispatcher, so it may be called from any thread. Show on a window
            // that is no longer loaded would throw, hence the IsLoaded check.
            Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
            {
                Cursor = Cursors.Arrow;
                if (IsLoaded)
                {
                    Show();
                }
                if (progressBar != null)
                {
                    progressBar.Hide();
                }
            }));
        }

        #endregion Upload
    }
}
