/*
 * Editing, saving and uploading for a window that builds a GIF or video from a list of image
 * components held by a GifViewModel. The naming dialog supplies tags, file name and output mode
 * before generation starts. Cropping switches to a separate crop viewer and canvas, writes
 * numbered crop files into the project's temp folders, points the selected component at the
 * result, then restores the editor. After upload, UploadingComplete runs on the UI thread, reports
 * errors or updates history, renames the project and applies tags; video output also uploads a
 * thumbnail, whose completion reaches UpdateUI to show the link dialog and close the window. These
 * paths share editNameAndTagsWindow, TempGifProject, progressBar, currentMode and URL/StorageUrl,
 * and the drawing canvas is taken as the first child of CanvasGrid.
 */
using DrawToolsLib;
using Google.Apis.Util;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Image = System.Windows.Controls.Image;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// Interaction logic for GifWindow.xaml
    /// </summary>
    public partial class GifWindow : Window
    {
        #region Naming and Tagging
        /// <summary>
        /// Starts generation from the values in the open naming dialog, and does nothing once the
        /// dialog is closed, because OnEditNameAndTagsWindowClosing sets the field to null. Any
        /// exception is logged and not rethrown, so the dialog stays open if a step throws.
        /// </summary>
        private void OnSavingFirstTimeNamingAndTagging()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    IEnumerable<Hashtag> tags = editNameAndTagsWindow.GetTagsList();
                    // A null tag list from the dialog gives a null Tags, not an empty list; each
                    // Hashtag is stored as its ToString text.
                    Tags = tags == null ? null : tags.Select(x => x.ToString()).ToList();
                    string newFilename = editNameAndTagsWindow.GetFileName();
                    // currentMode is assigned before SetOutputPreRequisites and
                    // StartGIFGeneration, so any later call to GetCurrentModeExtension sees the
                    // mode chosen in the dialog.
                    currentMode = editNameAndTagsWindow.GetSelectedOutputMode();
                    SetOutputPreRequisites();
                    StartGIFGeneration(newFilename, currentMode);
                    // The dialog is closed only after generation has been started without an
                    // exception.
                    editNameAndTagsWindow.Close();
                }
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.OnSavingFirstTimeNamingAndTagging:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }
        /// <summary>
        /// Clearing the field makes OnSavingFirstTimeNamingAndTagging skip a closed dialog and
        /// makes FireTagsAPICall create a new RenameAndTaggingWindow the next time it runs.
        /// </summary>
        private void OnEditNameAndTagsWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            editNameAndTagsWindow = null;
        }

        #endregion
        #region Cropping
        #region Cropping Events
        private void OnCropApplyCancel(object sender, RoutedEventArgs e)
        {
            CancelCrop();
        }
        #endregion

        #region Cropping Methods
        /// <summary>
        /// Leaves crop mode. It removes the crop rectangle, deselects the tool, shows the main
        /// viewer and drawing canvas again, hides the crop viewer, crop canvas and crop tray, and
        /// unblocks the tools. OnCropApply also calls it after saving, so it only changes the view
        /// and does not touch the component's image paths.
        /// </summary>
        public void CancelCrop()
        {
            try
            {
                // The rectangle is removed so the next crop session starts without the previous
                // selection.
                this.DrawingCanvasCrop.Remove(this.DrawingCanvasCrop.GetCropRectangleAre());
                EditorIconTray.CheckTool_Selected(null, null);
                ImageViewer.Visibility = Visibility.Visible;
                GetCurrentDrawingCanvas().Visibility = Visibility.Visible;
                this.ImageViewerCrop.Visibility = Visibility.Collapsed;
                this.DrawingCanvasCrop.Visibility = Visibility.Collapsed;
                EditorIconTray.Crop_Tray.Visibility = Visibility.Collapsed;
                this.CustomEditorIconTraySetting();
                EditorIconTray.Total_UnBlockTools();
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.CancelCrop:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Saves the selected area as a new numbered file in the component's AnnotatedImages folder
        /// and copies it into Images. It then points the component's BaseImagePath and
        /// AnnotatedImagePath at these files, redraws, and leaves crop mode. A null rectangle just
        /// leaves crop mode.
        /// </summary>
        private void OnCropApply(object sender, RoutedEventArgs e)
        {
            try
            {
                GraphicsRectangle grect = this.DrawingCanvasCrop.GetCropRectangleAre();
                grect = SimpleShareWPF.Helpers.Utilityhelper.SetCorners(grect);
                if (grect != null)
                {
                    // Each component has its own folder, named after its LocalImageName, so crop
                    // numbering is kept per image.
                    string cropFolder = Path.Combine(TempGifProject, "AnnotatedImages", GetViewModel().SelectedGifComponent.LocalImageName);
                    SimpleShareWPF.Helpers.Utilityhelper.CreateDirectory(cropFolder);
                    DirectoryInfo dirInfo = new DirectoryInfo(cropFolder);
                    if (dirInfo != null)
                    {
                        int fileCount = dirInfo.GetFiles().Count();
                        // The new index is the number of files already in the folder plus one. For
                        // example, with 2 files the crop is saved as "3" plus the extension of
                        // BaseImagePath. This works only while the folder holds nothing but these
                        // numbered crops.
                        int fileIndex = fileCount + 1;
                        double k, j;
                        string fileNameandLocation = Path.Combine(cropFolder, fileIndex.ToString() + Path.GetExtension(GetViewModel().SelectedGifComponent.BaseImagePath));
                        // Left, top, width and height are converted from device-independent units
                        // before cropping. Math.Abs on the sizes keeps the width and height
                        // positive when the rectangle was dragged right-to-left or bottom-to-top.
                        bool status = Helpers.Utilityhelper.SaveCroppedImage(Helpers.Utilityhelper.GetDIPIndependentHorizontal(grect.Left),
                                               Helpers.Utilityhelper.GetDIPIndependentVertical(grect.Top),
                                                Helpers.Utilityhelper.GetDIPIndependentHorizontal(Math.Abs(grect.Right - grect.Left)),
                                               Helpers.Utilityhelper.GetDIPIndependentVertical(Math.Abs(grect.Bottom - grect.Top)),
                                                  GetViewModel().SelectedGifComponent.BaseImagePath, fileNameandLocation,
                                                  this.DrawingCanvasCrop, this, out k, out j);
                        // The two out values are negated and stored as the last canvas position;
                        // this happens whether or not the save succeeded.
                        lastXPositionCanvas = -1 * k;
                        lastyPositionCanvas = -1 * j;
                        if (status)
                        {
                            // crop keeps the index of the latest crop and is shared with the
                            // drawing canvas.
                            crop = fileIndex;
                            GetCurrentDrawingCanvas().crop = crop;
                            // The crop is saved again into Images as the LocalImageName stem plus
                            // "_" plus the index plus the extension, for example "frame_3.png".
                            // BaseImagePath then points at this file, so the next crop of this
                            // component starts from the cropped image. Image.FromFile keeps its
                            // file open until disposed, which the using block does.
                            using (System.Drawing.Image b = System.Drawing.Image.FromFile(fileNameandLocation))
                            {
                                string newImage = Path.Combine(TempGifProject, "Images", Path.GetFileNameWithoutExtension(GetViewModel().SelectedGifComponent.LocalImageName) + "_" + crop + Path.GetExtension(GetViewModel().SelectedGifComponent.BaseImagePath));
                                b.Save(newImage);
                                b.Dispose();
                                GetViewModel().SelectedGifComponent.BaseImagePath = newImage;
                            }
                            // AnnotatedImagePath keeps the AnnotatedImages copy, while
                            // BaseImagePath holds the copy in Images.
                            GetViewModel().SelectedGifComponent.AnnotatedImagePath = fileNameandLocation;
                            this.SetImage(GetViewModel().SelectedGifComponent, fileNameandLocation, false, true);
                        }
                        // Crop mode is left whether or not SaveCroppedImage reported success.
                        CancelCrop();
                    }
                }
                else
                {
                    CancelCrop();
                }
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.OnCropApply :::" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }

        private void OnCrop(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion
        #endregion

        #region Save to file Events
        /// <summary>
        /// Renders the image viewer and the drawing canvas into one bitmap at zoom 1, and crops the
        /// bitmap to the image area when the canvas is offset from the image. After an exception it
        /// returns whatever target holds at that point: null, or the uncropped render.
        /// </summary>
        public BitmapSource GetCroppedImage()
        {
            // Deselecting and hiding the text editor keeps selection handles and the edit box out
            // of the rendered output.
            GetCurrentDrawingCanvas().UnselectAll();
            GetCurrentDrawingCanvas().HideEditText();
            RenderTargetBitmap target = null;
            // The slider zoom is saved, set to 1 and followed by Refresh before any size or
            // position is measured, so the bitmap is made at unscaled size.
            double currentImageScale = GetViewModel().ImageSliderValue;
            GetViewModel().ImageSliderValue = 1;
            this.Refresh();
            try
            {
                object imageObject;
                if ((imageObject = this.FindName("ImageViewer")) != null)
                {
                    Image imgSource;
                    if ((imgSource = imageObject as Image) != null)
                    {
                        // The width and height are the canvas's own actual size, so cropx and
                        // cropy work out to 0 and the bounds start at the origin.
                        double actWidth = 0;
                        double actheight = 0;
                        actWidth = GetCurrentDrawingCanvas().ActualWidth;
                        actheight = GetCurrentDrawingCanvas().ActualHeight;
                        System.Windows.Point baseCanvasPoint = this.ImageViewer.TranslatePoint(new System.Windows.Point(0, 0),
                             Window.GetWindow(this.ImageViewer));
                        System.Windows.Point drawingCanvasPoint = GetCurrentDrawingCanvas().TranslatePoint(new System.Windows.Point(0, 0),
                            Window.GetWindow(GetCurrentDrawingCanvas()));
                        // x and y are the absolute distance between the canvas's and the image's
                        // top-left corners in window coordinates. For example, an image at
                        // (100,50) and a canvas at (80,50) give x=20 and y=0.
                        double x = Math.Abs(drawingCanvasPoint.X - baseCanvasPoint.X);
                        double y = Math.Abs(drawingCanvasPoint.Y - baseCanvasPoint.Y);
                        double cropx = (GetCurrentDrawingCanvas().ActualWidth - actWidth) / 2;
                        double cropy = (GetCurrentDrawingCanvas().ActualHeight - actheight) / 2;
                        Rect bounds = new Rect(cropx, cropy, actWidth, actheight);
                        double ratioWidth = (actWidth / GetCurrentDrawingCanvas().Width);
                        double scale = GetCurrentDrawingCanvas().ActualScale;
                        GetCurrentDrawingCanvas().ActualScale = (scale);
                        bounds = new Rect(cropx, cropy, actWidth, actheight);
                        // The bounds are converted from device-independent units to the pixel size
                        // of the bitmap, which uses the DPI of the shared graphics object.
                        actWidth = SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentHorizontal(bounds.Width);
                        actheight = SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentVertical(bounds.Height);
                        target = new RenderTargetBitmap((int)actWidth, (int)actheight, SimpleShareWPF.Helpers.Utilityhelper.graphics.DpiX, SimpleShareWPF.Helpers.Utilityhelper.graphics.DpiY, PixelFormats.Default);
                        BitmapSource output = null;
                        if (target != null)
                        {
                            // The image is rendered first and the canvas second, so annotations
                            // are drawn over the picture.
                            target.Render(this.ImageViewer);
                            target.Render(GetCurrentDrawingCanvas());
                            output = target;
                            // With a nonzero offset, the output is the region that starts at the
                            // converted (x,y) and is sized to the Image control's Width and
                            // Height, also converted. In the example above, the region starts 20
                            // units in horizontally.
                            if (x != 0 || y != 0)
                            {

                                CroppedBitmap crop = new CroppedBitmap((BitmapSource)target,
                                                 new Int32Rect((int)SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentHorizontal(x), (int)SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentVertical(y), (int)SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentHorizontal(imgSource.Width), (int)SimpleShareWPF.Helpers.Utilityhelper.GetDIPIndependentVertical(imgSource.Height))
                                                 );
                                output = crop;
                            }
                            // The saved zoom is restored only on this path, after a bitmap was
                            // created.
                            GetViewModel().ImageSliderValue = (currentImageScale);
                        }
                        return output;
                    }
                }
            }
            catch (Exception ex)
            {

                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.GetImage:" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);

            }
            // Reached after an exception or when no Image named ImageViewer is found.
            return target;
        }
        private void OnSaveLocally(object sender, MouseButtonEventArgs e)
        {
            OnSaveLocally();
        }
        /// <summary>
        /// Saves using the FileName field and always passes Video mode, whatever currentMode holds;
        /// exceptions are only logged.
        /// </summary>
        private void OnSaveLocally()
        {
            try
            {
                SetOutputPreRequisites();
                GetViewModel().SaveLocally(FileName, GifViewModel.OutputMode.Video);
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.OnSaveLocally :: ex::" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }
        #endregion
        #region Copy Image events
        private void OnCopyToClipboard(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile(ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }
        #endregion
        #region Application Methods
        /// <summary>
        /// Needs CanvasGrid's first child to be a DrawingCanvas; any other first child gives a null
        /// cast before HideEditText is called.
        /// </summary>
        private void HideEditText()
        {
            if(CanvasGrid.Children!=null && CanvasGrid.Children.Count>0)
            {
           ((CanvasGrid.Children[0] as DrawingCanvas)).HideEditText();
            }
        }
        /// <summary>
        /// Returns null when CanvasGrid has no children or when its first child is not a
        /// DrawingCanvas. Most callers in this file use the result directly, so they need a canvas
        /// to be present.
        /// </summary>
        public DrawingCanvas GetCurrentDrawingCanvas()
        {
          if(CanvasGrid.Children!=null && CanvasGrid.Children.Count>0)
            {
                return (CanvasGrid.Children[0] as DrawingCanvas);
            }
          return null;
        }
        /// <summary>
        /// Copies editor settings from AppConfig onto the current canvas and onto the static
        /// Constant_DrawTools values. It returns early when there is no canvas and skips the
        /// settings when AppConfig.GetInstance returns null.
        /// </summary>
        private void InitializeDrawingCanvas()
        {
            try
            {
                if (GetCurrentDrawingCanvas() == null) return;
                EditorIconTray.drawingCanvas.IsEnabled = true;
                EditorIconTray.InitSettings();
                AppConfig config = AppConfig.GetInstance();
                if (config != null)
                {
                    GetCurrentDrawingCanvas().LineWidth = config.Editor_Thickness;
                    // Each colour is rebuilt from its A, R, G and B bytes, because the config
                    // colours are converted into WPF Color values.
                    GetCurrentDrawingCanvas().ObjectTextColor = System.Windows.Media.Color.FromArgb(config.TextColor.A, config.TextColor.R, config.TextColor.G, config.TextColor.B);
                    GetCurrentDrawingCanvas().ObjectColor = System.Windows.Media.Color.FromArgb(config.Editor_ForeColor.A, config.Editor_ForeColor.R, config.Editor_ForeColor.G, config.Editor_ForeColor.B);
                    GetCurrentDrawingCanvas().ObjectFillColor = System.Windows.Media.Color.FromArgb(config.Editor_BackColor.A, config.Editor_BackColor.R, config.Editor_BackColor.G, config.Editor_BackColor.B);
                    GetCurrentDrawingCanvas().ObjectSetShadow = config.Editor_SetShadow;
                    GetCurrentDrawingCanvas().TextFontSize = config.Editor_Font.Size;
                    GetCurrentDrawingCanvas().TextFontFamilyName = config.Editor_Font.FontFamily.Name;
                    GetCurrentDrawingCanvas().ObjectBackgroundColor = System.Windows.Media.Color.FromArgb(config.SlideshowEditor_BGColor.A, config.SlideshowEditor_BGColor.R, config.SlideshowEditor_BGColor.G, config.SlideshowEditor_BGColor.B);
                    // Removing the handler before adding it keeps repeated calls from attaching
                    // OnBGColorChanged to the same canvas more than once.
                    GetCurrentDrawingCanvas().OnObjectBackgroundColorChanged -= OnBGColorChanged;
                    GetCurrentDrawingCanvas().OnObjectBackgroundColorChanged += OnBGColorChanged;
                    // The shared static values get the text, fore and fill colours and the font;
                    // line width, shadow and background colour are set on the canvas instance
                    // only.
                    Constant_DrawTools.ObjectTextColor = System.Windows.Media.Color.FromArgb(config.TextColor.A, config.TextColor.R, config.TextColor.G, config.TextColor.B);
                    Constant_DrawTools.ObjectColor = System.Windows.Media.Color.FromArgb(config.Editor_ForeColor.A, config.Editor_ForeColor.R, config.Editor_ForeColor.G, config.Editor_ForeColor.B);
                    Constant_DrawTools.ObjectFillColor = System.Windows.Media.Color.FromArgb(config.Editor_BackColor.A, config.Editor_BackColor.R, config.Editor_BackColor.G, config.Editor_BackColor.B);
                    Constant_DrawTools.TextFontSize = config.Editor_Font.Size;
                    Constant_DrawTools.TextFontFamilyName = config.Editor_Font.FontFamily.Name;
                }

            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.InitializeDrawingCanvas ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// A background colour change on the canvas is passed to the view model, which applies it
        /// to every component.
        /// </summary>
        private void OnBGColorChanged(System.Windows.Media.Color color)
        {
            try
            {
                GetViewModel().UpdateBackgroundColorForAll(color);
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.OnBGColorChanged ex:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }
        /// <summary>
        /// Builds a component from the path and TempGifProject, then assigns a new collection: a
        /// copy of the current items plus the new one, or just the new one when there was none.
        /// Code still holding the old collection object will not see the new item. DataContext must
        /// be a GifViewModel for the casts to succeed.
        /// </summary>
        public void AddImageToItemSource(string imagePath)
        {
            try
            {
                GifImageComponent imageGIfCompnent = new GifImageComponent(imagePath, TempGifProject);
                ObservableCollection<GifImageComponent> components = ((GifViewModel)this.DataContext).GifComponents;
                if (components == null)
                    components = new ObservableCollection<GifImageComponent>() { imageGIfCompnent };
                else
                {
                    ObservableCollection<GifImageComponent> newCollection = new ObservableCollection<GifImageComponent>(components);
                    newCollection.Add(imageGIfCompnent);
                    components = newCollection;
                }
                ((GifViewModel)this.DataContext).GifComponents = components;
                ImagesList.Items.Refresh();
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.AddImageToItemSource ex:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region Mouse Scroll
        /// <summary>
        /// Scrolls by the raw wheel delta: a delta of -120 (wheel down) moves the offset 120 units
        /// down. Marking the event handled keeps the ScrollViewer from also applying its own wheel
        /// scrolling.
        /// </summary>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollviwer = (ScrollViewer)sender;
            scrollviwer.ScrollToVerticalOffset(scrollviwer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        #endregion

        #region Upload
        /// <summary>
        /// Resets the progress window to 0 of 0 with "Connecting..." and shows it, after hiding the
        /// tray popup.
        /// </summary>
        private void UploadingStatus()
        {
            try
            {


                EditorIconTray.SetPopupVisibility(false);
                progressBar.SetStatus(0, 0, "Connecting...");
                progressBar.Show();
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.UploadingStatus ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Called by the upload manager. The update goes through the dispatcher without waiting,
        /// and it needs data to hold at least two values, which are passed to SetStatus as its
        /// first two arguments.
        /// </summary>
        private void ProgressBarUpdated(long[] data)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
                {

                    progressBar.SetStatus(data[0], data[1], "Uploading");
                }));
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.ProgressBarUpdated ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Handles the end of the main upload on the UI thread. It resets the cursor and then takes
        /// one of three paths: code 40301, a non-empty error, or success. With a non-empty error,
        /// handling runs only when url is empty; otherwise only the cursor is reset.
        /// </summary>
        private void UploadingComplete(string url, string error, int errorCode, UploadResponse obj)
        {
            this.Dispatcher.BeginInvoke(new UpdateUIDelegate(() =>
            {
                this.Cursor = Cursors.Arrow;
                // For code 40301 the progress window's cancel handler runs and nothing else is
                // done.
                if (errorCode == 40301)
                {
                    progressBar.button_cancel_Click(null, null);
                    return;
                }
                if (error.Length > 0)
                {
                    try
                    {
                        if (url.Length <= 0)
                        {
                            // Errors other than these two messages are reported to the user and
                            // end with the progress bar hidden; the two listed messages fall to
                            // the else branch below.
                            if (!error.Equals("Thread was being aborted.") && !error.Equals("The write operation failed, see inner exception."))
                            {
                                string connectionFail2 = "You must provide a request body if you set ContentLength>0 or SendChunked==true.  Do this by calling [Begin]GetRequestStream before [Begin]GetResponse.";
                                string erromessage = "The remote server returned an error: (502) Bad Gateway.";
                                // Both special cases are exact matches against the message text,
                                // ignoring case, so a message worded differently goes to the
                                // generic branch, which shows the raw error text.
                                if (error.Equals(connectionFail2, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    CustomMessageBox msgBox = new CustomMessageBox();
                                    msgBox.MessageBox("Unable to connect to the internet. Please check your internet and proxy settings and try again later.");
                                }
                                else if (error.Equals(erromessage, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // When the second message matches, the current plan is fetched
                                    // before the generic connection-failure message is shown.
                                    MyPlan.Instance.GetCurrentPlan();
                                    CustomMessageBox msgBox = new CustomMessageBox();
                                    msgBox.MessageBox(Constant.Constant.ConnectionFailure);
                                }
                                else
                                {
                                    // The generic failure is tracked, logged as Info with the url
                                    // and code, and shown to the user as the raw error text.
                                    Helpers.TrackingHelper.TrackEvent("Save Online", "Save and Share Gif", Constant.Constant.FAILED + "--Error--" + error);
                                    Utilityhelper.WriteToLogFile("Slideshow.UploadingComplete error=" + error
                                         + "\nParameters:url:" + url + " errorCode:" + errorCode.ToString(), true
                                         , false, Helpers.Utilityhelper.LogType.Info);
                                    CustomMessageBox msgBox = new CustomMessageBox();
                                    msgBox.MessageBox(error);
                                }
                                progressBar.Hide();
                                return;
                            }
                            else
                            {
                                if (error.Equals(Constant.Constant.Login_FenroDor_Account))
                                {
                                    progressBar.Hide();
                                    // The history window is shown when it is collapsed or hidden,
                                    // and otherwise brought to the front.
                                    MS_CaptureHistory msobj = MS_CaptureHistory.Instance;
                                    if (msobj.Visibility == Visibility.Collapsed || msobj.Visibility == Visibility.Hidden)
                                    {
                                        msobj.Show();
                                    }
                                    else
                                    {
                                        msobj.Activate();
                                    }
                                }
                                else
                                    ShowWindow();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An exception while handling an error is tracked and logged, and no
                        // message is shown.
                        Helpers.TrackingHelper.TrackEvent("Save Online", "Save and Share Gif", Constant.Constant.FAILED + "--Error--" + error);
                        SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.UploadingComplete ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error); 
                    }
                }
                else
                {
                    try
                    {
                        // On success the current-file path is cleared and the image is flagged as
                        // changed.
                        Constant.Constant.Path_CurrentFile = string.Empty;
                        Constant.Constant.Dirty_Image = true;
                        // The uploaded file name's extension is compared with ".mp4". For other
                        // output the link dialog opens here; video output opens it later from
                        // UpdateUI after the thumbnail upload. obj must be non-null with at least
                        // one info entry, because it is read here before the null checks below.
                        if (!Path.GetExtension(obj.info[0].fileName).Equals(GetExtensionByOutputMode(GifViewModel.OutputMode.Video), StringComparison.InvariantCultureIgnoreCase))
                        {
                            
                            Helpers.Utilityhelper.OpenAfterUploadDialog(url, Constant.Constant.Text_AfterUploaded, "The image has been successfully uploaded to TinyTake. You can access it online using the following link:", obj.info[0].storageURL, false);
                        }
                        Constant.Constant.Path_CurrentFile = string.Empty;
                        // The progress window is closed here; UploadThumbnail creates a new one
                        // only when the field is null.
                        this.progressBar.Close();
                        SimpleShareWPF.Helpers.TrackingHelper.TrackEvent("Save on Cloud", "Save and Share Gif", Constant.Constant.SUCCESS);
                        // A project folder named after outputPath's file name is renamed through
                        // RenamingHelper using the server id and the server file name.
                        if (obj != null)
                            if (Directory.Exists(Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS + Path.GetFileNameWithoutExtension(outputPath)))
                            {
                                RenamingHelper rHelper = new RenamingHelper();
                                rHelper.RenameProjectDirectory(obj.info[0].id.ToString(), Path.GetFileName(outputPath), obj.info[0].fileName, RenamingHelper.FileType.Slideshow);
                            }
                        if (obj != null && !string.IsNullOrEmpty(outputPath))
                        {
                            // The project path is rebuilt from the server file name, and
                            // TempGifProject moves to it only if that folder exists, so the
                            // thumbnail is written into the renamed project.
                            string projectpath = Path.Combine(Constant.Constant.Path_TinTakeGifDirectory + Constant.Constant.STR_PROJECTS, Path.GetFileNameWithoutExtension(obj.info[0].fileName));
                            if (Directory.Exists(projectpath))
                            {
                                this.TempGifProject = projectpath;
                            }
                            // For an existing .mp4 output, a frame is extracted to
                            // VideoThumbnail.png and its upload is started on another thread.
                            // UploadThumbnail returns the local path from CheckTempImageImage, or
                            // an empty string when the thumbnail is missing or an error occurs,
                            // and that value is what UpdateHistory receives.
                            if (File.Exists(outputPath) && Path.GetExtension(outputPath).Equals(GetExtensionByOutputMode(GifViewModel.OutputMode.Video), StringComparison.InvariantCultureIgnoreCase))
                            {
                                string thumbNailPath = Path.Combine(TempGifProject, "VideoThumbnail.png");
                                Helpers.Utilityhelper.SetThumbnailFromVideo(outputPath, thumbNailPath);
                                string thumbnailStorageURL = UploadThumbnail(obj.info[0].id, url, obj.info[0].storageURL, thumbNailPath);
                                UpdateHistory(obj, thumbnailStorageURL, TagsListString);
                                FireTagsAPICall(TagsListString, obj.info[0].id.ToString(), true);
                            }
                            else
                            {
                                // Other output updates history without a thumbnail. The tags come
                                // from the cached history row for this id, and no tag call is made
                                // when that row is not found.
                                UpdateHistory(obj, TagsListString);
                                DataRow rowInfo = MS_CaptureHistory.Instance.GetFileObjectFromCache(obj.info[0].id.ToString(), Constant.Constant.SelectedMode.Media);
                                if (rowInfo != null)
                                    FireTagsAPICall(rowInfo["tags"].ToString(), obj.info[0].id.ToString(), true);
                            }
                        }
                        
                        // The window closes here if it is still loaded; for video, UpdateUI also
                        // calls Close when the thumbnail upload ends.
                        if (this.IsLoaded) this.Close();
                        
                    }
                    catch (Exception ex)
                    {
                        // A failure on the success path is tracked and logged, and the message
                        // with its stack trace is shown to the user.
                        Helpers.TrackingHelper.TrackEvent("Save on Cloud", "Save and Share Image", Constant.Constant.FAILED);
                        SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.UploadingComplete GIF ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
                        CustomMessageBox commsg = new CustomMessageBox();
                        commsg.MessageBox(ex.Message + ex.StackTrace);
                        return;
                    }

                }
            }));
        }

        /// <summary>
        /// Stores url and storageURL in fields for UpdateUI, then starts the thumbnail upload on a
        /// new STA thread kept on progressBar.UploadlthrThread, and returns without waiting. When
        /// the thumbnail file does not exist, UpdateUI runs straight away, so the link dialog is
        /// still shown and the window still closes.
        /// </summary>
        private string UploadThumbnail(string id, string url, string storageURL, string thumbNailPath)
        {
            this.URL = url;
            this.StorageUrl = storageURL;
            string outputPath = string.Empty;
            try
            {
                if (File.Exists(thumbNailPath))
                {
                    outputPath = Utilityhelper.CheckTempImageImage(id, thumbNailPath, false);
                    if (this.progressBar == null)
                    {
                        this.progressBar = new Notification_Progressbar(true);
                    }
                    AppConfig appconfig = AppConfig.GetInstance();
                    string userName = appconfig.UserName;
                    string email = appconfig.Email;
                    this.UploadingStatus();
                    engine.SSTransactionManager manager = new engine.SSTransactionManager();
                    // Completion goes to UploadingThumbnailComplete rather than UploadingComplete,
                    // so finishing the thumbnail does not run the history and rename steps again.
                    manager.UploadingComplete -= new engine.SSTransactionManager.UploadEventHandler(this.UploadingThumbnailComplete);
                    manager.UploadingComplete += new engine.SSTransactionManager.UploadEventHandler(this.UploadingThumbnailComplete);
                    manager.ProgressBarUpdated -= new engine.SSTransactionManager.ProgressbarUpdateHandler(this.ProgressBarUpdated);
                    manager.ProgressBarUpdated += new engine.SSTransactionManager.ProgressbarUpdateHandler(this.ProgressBarUpdated);
                    this.Cursor = Cursors.Wait;

                    // The thumbnail is uploaded under the id of the video just uploaded.
                    this.progressBar.UploadlthrThread = new Thread(delegate () { manager.UploadImage(id, outputPath); });
                    this.progressBar.UploadlthrThread.SetApartmentState(ApartmentState.STA);
                    this.progressBar.UploadlthrThread.Start();
                }
                else
                {
                    UpdateUI();
                }
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.UploadThumbnail " + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
            
            return outputPath;
        }

        /// <summary>
        /// Code 40301 cancels through the progress window. Every other outcome, errors included,
        /// goes to UpdateUI, so a failed thumbnail upload still shows the link dialog and closes
        /// the window.
        /// </summary>
        private void UploadingThumbnailComplete(string url, string error, int errorCode, UploadResponse obj)
        {

            if (errorCode == 40301)
            {
                progressBar.button_cancel_Click(null, null);
                return;
            }
            UpdateUI();
        }

        /// <summary>
        /// On the UI thread, shows the link dialog when URL is not empty, then clears URL and
        /// StorageUrl so a second call shows nothing. It then closes the window and hides the
        /// progress bar.
        /// </summary>
        private void UpdateUI()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    if (URL != string.Empty)
                    {
                        Helpers.Utilityhelper.OpenAfterUploadDialog(URL, Constant.Constant.Text_AfterUploadedVideo, "The video has been successfully uploaded to TinyTake. You can access it online using the following link:", StorageUrl, true);
                        URL = string.Empty;
                        StorageUrl = string.Empty;
                    }
                    Close();
                    this.progressBar.Hide();
                }
                catch (Exception ex2)
                {
                    SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.UpdateUI" + ex2.Message, true, true, Helpers.Utilityhelper.LogType.Error);
                }
            }));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Maps GIF to ".gif" and Video to ".mp4"; any other value returns an empty string.
        /// </summary>
        private string GetExtensionByOutputMode(GifViewModel.OutputMode mode)
        {
            try
            {
                switch (mode)
                {
                    case GifViewModel.OutputMode.GIF:
                        return ".gif";
                    case GifViewModel.OutputMode.Video:
                        return ".mp4"; 
                }
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.GetCurrentModeExtention GIF ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
            }

            return string.Empty;
        }
        /// <summary>
        /// Same mapping applied to currentMode, which OnSavingFirstTimeNamingAndTagging sets from
        /// the dialog.
        /// </summary>
        private string GetCurrentModeExtension()
        {
            try
            {
               return GetExtensionByOutputMode(currentMode);
            }
            catch (Exception ex)
            {
                SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.GetCurrentModeExtention GIF ex=" + ex.Message + ex.StackTrace, true, true, Helpers.Utilityhelper.LogType.Error);
            }
            
            return string.Empty;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Runs through Dispatcher.Invoke at ApplicationIdle priority, so the caller blocks until
        /// the UI is idle and the work is done. A dialog is created when none exists, which also
        /// leaves editNameAndTagsWindow non-null. After upload the given tags and fileID are sent
        /// with ApplyTagsResponseForNonUI; otherwise the tags are read from the dialog.
        /// </summary>
        private void FireTagsAPICall(string tags = null, string fileID = null, bool isPostUpload = false)
        {
            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
                 new Action(() =>
                 {
                     try
                     {
                         if (editNameAndTagsWindow == null)
                         {
                             editNameAndTagsWindow = new RenameAndTaggingWindow();
                         }
                         if (isPostUpload)
                         {
                             ApplyTagsAPICall(tags, fileID, ApplyTagsResponseForNonUI);
                         }
                         else
                         {
                             IEnumerable<Hashtag> tagsList = editNameAndTagsWindow.GetTagsList();
                             ApplyTagsAPICall(tagsList);
                         }
                     }
                     catch (Exception ex)
                     {
                         SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("Slideshow.FireTagsAPICall ex=" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
                     }
                 }));
        }
        #endregion
    }
}
