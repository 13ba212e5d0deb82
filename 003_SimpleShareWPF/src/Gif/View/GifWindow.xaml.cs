/*
 * Code-behind for the GIF and slideshow editor window. When the window loads, it configures the
 * shared editor icon tray and wires the tray's crop, save, copy, preview and save-as controls to
 * handlers. Menu items are enabled or disabled depending on whether the starting note is showing.
 * Preview and save handlers first store the current annotation, set currentMode and push the
 * chosen output resolution into the view model, then either start generation or run the view
 * model's preview on a background STA thread. Renaming and tagging share one
 * RenameAndTaggingWindow field, shown modally and hooked to different SaveChanges handlers
 * depending on the entry point. Every method logs its exceptions through Utilityhelper and does
 * not rethrow them.
 */
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SimpleShareWPF.engine;
using SimpleShareWPF.CaptureTemplatedRegion;
using SimpleShareWPF.Configuration;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// Interaction logic for GifWindow.xaml
    /// </summary>
    public partial class GifWindow : System.Windows.Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Delete annotation files if any exists for the current image before coming to editor screen.
        /// </summary>
        /// <param name="selectedItem"></param>
        private void ClearPreviousAnnotations(GifImageComponent selectedItem)
        {
            try
            {
                // Each image gets its own folder, TempGifProject\AnnotatedImages\<LocalImageName>.
                // For example, a project at C:\tmp\proj and an image named img1.jpg give the
                // directory C:\tmp\proj\AnnotatedImages\img1.jpg.
                var saveFolderDir = System.IO.Path.Combine(this.TempGifProject, "AnnotatedImages", selectedItem.LocalImageName);
                DirectoryInfo drInfo = new DirectoryInfo(saveFolderDir);
                // A missing folder is created so later annotation saves have a target. An existing
                // folder is emptied of its files only; subfolders are left as they are.
                if (drInfo.Exists == false)
                {
                    Directory.CreateDirectory(saveFolderDir);
                }
                else
                {
                    foreach (FileInfo fiSingle in drInfo.GetFiles())
                    {
                        fiSingle.IsReadOnly = false; // User might have set the image as readonly
                        // FileInfo.Delete fails on a read-only file, so the flag must be cleared
                        // first.
                        fiSingle.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                // If one deletion fails, the loop stops there and any files not yet reached stay
                // in the folder; the caller is not told.
                Utilityhelper.WriteToLogFile("Slideshow.ClearPreviousAnnotations ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Writes the bitmap as a single-frame JPEG and replaces any file already at filePath. JPEG
        /// holds no alpha channel, so transparent pixels do not survive.
        /// </summary>
        public static void SaveBitmapSourceImageToFile(BitmapSource bms, string filePath)
        {
            try
            {
                using (FileStream stream = new FileStream(filePath, FileMode.Create))
                {
                    var encoder = new JpegBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(bms));
                    encoder.Save(stream);
                    stream.Close();
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged. Because FileMode.Create opens the file before
                // encoding, a failed save can leave an empty or partial file behind.
                Utilityhelper.WriteToLogFile("Slideshow.SaveBitmapSourceImageToFile ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void Gif_Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Initialization enables the whole tray and every menu item; the lines after it
                // narrow that back down while the starting note is visible.
                InitializeEditorTray();
                // While the starting note is shown, the tray and the save, preview and rename menu
                // items stay disabled. OnNotifyForStartingNote enables them once the note is gone.
                EditorIconTray.IsEnabled = !GetViewModel().IsStartingNoteVisible;

                if (GetViewModel().IsStartingNoteVisible)
                {
                    // This undoes the EnableForSlideshowEffect call made during tray setup.
                    EditorIconTray.DisableforSlideshowEffect();
                }
                // This overrides the RefreshEditorMenuOptions(true) already applied in
                // CustomEditorIconTraySetting, so the starting-note state decides the final menu
                // state.
                RefreshEditorMenuOptions(!GetViewModel().IsStartingNoteVisible);

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Gif_Window_Loaded ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);

            }
        }

        /// <summary>
        /// Enables or disables the preview, save, save-as, single-click-save and rename menu items
        /// together. The visibility of the two save items depends only on the cloud-upload setting,
        /// so an item can be enabled yet collapsed.
        /// </summary>
        private void RefreshEditorMenuOptions(bool isEnabled)
        {
            try
            {
                menuPreview.IsEnabled = isEnabled;
                menuSave.IsEnabled = isEnabled;
                menuSaveas.IsEnabled = isEnabled;
                menuSingleClickSave.IsEnabled = isEnabled;
                menuRenameAndTag.IsEnabled = isEnabled;
                menuSingleClickSave.Visibility = !Utilityhelper.IsTTCloudUploadEnabled() ? Visibility.Collapsed : Visibility.Visible;
                menuSave.Visibility = !Utilityhelper.IsTTCloudUploadEnabled() ? Visibility.Collapsed : Visibility.Visible;
            }
            catch(Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.RefreshEditorMenuOptions ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
       
        

        private void InitializeEditorTray()
        {
            try
            {
                // The tray gets a back reference to this window before it is configured and before
                // any of its events are wired.
                EditorIconTray.gifEditor = this;
                CustomEditorIconTraySetting();
                 RegisterEvents();


            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.InitializeEditorTray ex::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Fixes which tray controls this editor shows. Visibility.Hidden keeps a control's layout
        /// space, unlike Collapsed. Undo, redo, email, the save-locally rectangle and More are
        /// hidden; preview, canvas properties, save locally and share are shown.
        /// </summary>
        private void CustomEditorIconTraySetting()
        {
            try
            {
                EditorIconTray.IconTray_Enabled();
                EditorIconTray.EnableForSlideshowEffect();
                EditorIconTray.Border_TextArrow.IsEnabled = true;
                EditorIconTray.Border_TextArrow.Opacity = 1;
                EditorIconTray.Border_btnUndo.Visibility = Visibility.Hidden;
                EditorIconTray.Border_btnRedo.Visibility = Visibility.Hidden;
                EditorIconTray._menuEmail.Visibility = Visibility.Hidden;
                EditorIconTray.stckPreview.Visibility = Visibility.Visible;
                EditorIconTray.previewRect.Visibility = Visibility.Visible;
                EditorIconTray.gridCanvasProperties.Visibility = Visibility.Visible;
                EditorIconTray.Border_CanvasProperties.Visibility = Visibility.Visible;
                EditorIconTray.stkSavelocally.Visibility = Visibility.Visible;
                EditorIconTray.saveLocallyRect.Visibility = Visibility.Hidden;
                EditorIconTray.stckMore.Visibility = Visibility.Hidden;
                EditorIconTray.grid_Share.Visibility = Visibility.Visible;
                EditorIconTray.imgSaveShareSingleArrowClick.Visibility = Visibility.Visible;


                RefreshEditorMenuOptions(true);

                // LoadColors has no catch of its own, so a configuration error there lands in this
                // method's catch. The settings above it have already been applied by then.
                LoadColors();  //  Load all saved preset colors
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.CustomEditorIconTraySetting ex::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Copies preset colours 4 to 10 from the AppConfig singleton into the matching swatch
        /// backgrounds, keeping each colour's alpha value.
        /// </summary>
        private void LoadColors()
        {

            AppConfig configManager = AppConfig.GetInstance();

            Color4.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color4.A, configManager.Color4.R, configManager.Color4.G, configManager.Color4.B));
            Color5.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color5.A, configManager.Color5.R, configManager.Color5.G, configManager.Color5.B));
            Color6.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color6.A, configManager.Color6.R, configManager.Color6.G, configManager.Color6.B));
            Color7.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color7.A, configManager.Color7.R, configManager.Color7.G, configManager.Color7.B));
            Color8.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color8.A, configManager.Color8.R, configManager.Color8.G, configManager.Color8.B));
            Color9.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color9.A, configManager.Color9.R, configManager.Color9.G, configManager.Color9.B));
            Color10.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(configManager.Color10.A, configManager.Color10.R, configManager.Color10.G, configManager.Color10.B));
        }
        /// <summary>
        /// Each handler is removed before it is added. Removing a handler that is not attached does
        /// nothing, so calling this more than once leaves exactly one subscription per event. Crop
        /// uses PreviewMouseDown, the tunnelling event, so it fires before child elements handle
        /// the click.
        /// </summary>
        private void RegisterEvents()
        {
            //  Event handler for crop
            this.EditorIconTray.buttonToolCrop.PreviewMouseDown -= OnCrop;
            this.EditorIconTray.buttonToolCrop.PreviewMouseDown += OnCrop;
            this.EditorIconTray.btn_Crop.Click -= OnCropApply;
            this.EditorIconTray.btn_Crop.Click += OnCropApply;
            this.EditorIconTray.btn_Crop_Cancle.Click -= OnCropApplyCancel;
            this.EditorIconTray.btn_Crop_Cancle.Click += OnCropApplyCancel;

            //  Save Locally
            this.EditorIconTray.stkSavelocally.MouseLeftButtonUp -= OnSaveLocally;
            this.EditorIconTray.stkSavelocally.MouseLeftButtonUp += OnSaveLocally;

            //  More
            this.EditorIconTray.mnuCopyToClip.Click -= OnCopyToClipboard;
            this.EditorIconTray.mnuCopyToClip.Click += OnCopyToClipboard;

            this.EditorIconTray.mnuPreviewAsGIF.Click -= OnPreviewGIF;
            this.EditorIconTray.mnuPreviewAsGIF.Click += OnPreviewGIF;

            this.EditorIconTray.mnuPreviewAsVideo.Click -= OnPreviewVideo;
            this.EditorIconTray.mnuPreviewAsVideo.Click += OnPreviewVideo;

            this.EditorIconTray.mnuSaveAsVideo.Click -= OnSaveOnCloudAsVideo;
            this.EditorIconTray.mnuSaveAsVideo.Click += OnSaveOnCloudAsVideo;
            this.EditorIconTray.mnuSaveAsGIF.Click -= OnSaveOnCloudAsGIF;
            this.EditorIconTray.mnuSaveAsGIF.Click += OnSaveOnCloudAsGIF;

            ////  Maintain Aspect Ratio
            this.EditorIconTray.chkboxMaintainAspectRatio.Checked -= EditorIconTray_ChkboxMaintainAspectRatioOnChecked;
            // Checked and Unchecked share one handler, which reads the checkbox's current state
            // rather than assuming which event fired.
            this.EditorIconTray.chkboxMaintainAspectRatio.Checked += EditorIconTray_ChkboxMaintainAspectRatioOnChecked;
            this.EditorIconTray.chkboxMaintainAspectRatio.Unchecked -= EditorIconTray_ChkboxMaintainAspectRatioOnChecked;
            this.EditorIconTray.chkboxMaintainAspectRatio.Unchecked += EditorIconTray_ChkboxMaintainAspectRatioOnChecked;
        }
        private void EditorIconTray_ChkboxMaintainAspectRatioOnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Changes are ignored while the media element is visible, so toggling the checkbox
                // then leaves the view model's IsMaintainAspectRatio as it was.
                if (!GetViewModel().IsMediaElementVisible)
                {
                    // GetValueOrDefault turns an indeterminate (null) check state into false.
                    GetViewModel().IsMaintainAspectRatio = (e.Source as System.Windows.Controls.CheckBox).IsChecked.GetValueOrDefault();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.EditorIconTray_ChkboxMaintainAspectRatioOnChecked ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

       
        /// <summary>
        /// Prepares output before a preview or save. It disables adding images, looks up the output
        /// template whose name matches the tray's selected resolution, fills both preview
        /// resolution combo boxes and copies the tray's background colour.
        /// </summary>
        private void SetOutputPreRequisites()
        {
            try
            {
                txtAddMoreImages.IsEnabled = false;
                string resolutionSetting = EditorIconTray.SelectedSlideshowOutputResolution;


                //  Set Output Resolution
                var windowTemplate = new WindowTemplatesManager().GetSlideshowOutputTemplatesFromConf().Where(x => x.TemplateName == resolutionSetting).FirstOrDefault();
                GetViewModel().SelectedOutputResolution = windowTemplate;
                VideoPreviewResolutionComboBox.ItemsSource = GetAllOutputResolutionOptions();
                // Each combo box gets its own list from a separate call, so the configuration is
                // read twice.
                GIFPreviewResolutionComboBox.ItemsSource = GetAllOutputResolutionOptions();                ////  Set Color

                BorderBGColor.Background = EditorIconTray.BorderBGColor.Background;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.SetOutputProperties ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Returns the configured template names with "Customize" appended last. Templates named
        /// "720p" and "1080p" would give ["720p", "1080p", "Customize"].
        /// </summary>
        private System.Collections.IEnumerable GetAllOutputResolutionOptions()
        {
            try
            {
                List<string> allResolutions = new WindowTemplatesManager().GetSlideshowOutputTemplatesFromConf().Select(x => x.TemplateName).ToList();
                allResolutions.Add("Customize");
                return allResolutions;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetAllOutputResolutionOptions ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            // Reached only after a logged failure; the null result clears the combo box's items.
            return null;
        }
        /// <summary>
        /// The order is: set the mode, store the annotation, close the popup, prepare output, and
        /// only then start generation with the current FileName.
        /// </summary>
        private void OnSaveOnCloudAsVideo(object sender, RoutedEventArgs e)
        {
            try
            {
                currentMode = GifViewModel.OutputMode.Video;
                SaveLastAnnotationState();
                EditorIconTray.SetPopupVisibility(false);
                SetOutputPreRequisites();
                StartGIFGeneration(FileName, currentMode);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnSaveOnCloudAsVideo ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void OnSaveOnCloudAsGIF(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same sequence as the video save, with GIF as the mode.
                currentMode = GifViewModel.OutputMode.GIF;
                SaveLastAnnotationState();
                EditorIconTray.SetPopupVisibility(false);
                SetOutputPreRequisites();
                StartGIFGeneration(FileName, currentMode);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnSaveOnCloudAsGIF ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }


        /// <summary>
        /// Reuses the single rename window: it is created on first use, otherwise focused and
        /// reconfigured. Unlike OnExportAs, it does not set Extension, so any value left from an
        /// earlier use stays. ShowDialog blocks until the window closes.
        /// </summary>
        public void SaveOnlineWithNameAndTags()
        {
            try
            {
                if (editNameAndTagsWindow == null)
                {
                    this.editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }
                editNameAndTagsWindow.GetViewModel().FileName = System.IO.Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.Owner = this;
                editNameAndTagsWindow.IsTipVisible = false;
                editNameAndTagsWindow.IsSaveAsTypeVisible = true;
                // Lets keyboard input reach this WPF window when a Windows Forms message loop also
                // runs in the application.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                // Detaching before attaching keeps a single subscription on the reused window
                // across repeated openings.
                editNameAndTagsWindow.GetViewModel().SaveChanges -= OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.GetViewModel().SaveChanges += OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.SaveOnlineWithNameAndTags ex:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Runs the video preview off the UI thread after the same preparation steps as saving.
        /// </summary>
        private void OnPreviewVideo(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveLastAnnotationState();
                currentMode = GifViewModel.OutputMode.Video;
                EditorIconTray.SetPopupVisibility(false);
                SetOutputPreRequisites();
                Thread thrExport = new Thread(() =>
                {
                    GifViewModel viewModel = null;
                    // The view model is fetched on the UI thread because the window's members
                    // belong to that thread; PreviewGIF then runs on the worker.
                    this.Dispatcher.Invoke(() =>
                    {
                        viewModel = GetViewModel();
                    });
                    viewModel.PreviewGIF(GifViewModel.OutputMode.Video);
                });
                // The thread is STA because WPF objects need a single-threaded apartment.
                // IsBackground stops it from keeping the process alive on exit.
                thrExport.SetApartmentState(ApartmentState.STA);
                thrExport.IsBackground = true;
                // The surrounding catch covers only the setup; an exception thrown inside the
                // thread is outside it.
                thrExport.Start();

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnPreviewVideo ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void OnPreviewGIF(object sender, RoutedEventArgs e)
        {
            try
            {
                SaveLastAnnotationState();
                currentMode = GifViewModel.OutputMode.GIF;
                EditorIconTray.SetPopupVisibility(false);
                SetOutputPreRequisites();
                // Identical to the video preview except that PreviewGIF receives GIF mode.
                Thread thrExport = new Thread(() =>
                  {
                      GifViewModel viewModel = null;
                      this.Dispatcher.Invoke(() =>
                      {
                          viewModel = GetViewModel();
                      });
                      viewModel.PreviewGIF(GifViewModel.OutputMode.GIF);
                  });
                thrExport.SetApartmentState(ApartmentState.STA);
                thrExport.IsBackground = true;
                thrExport.Start();

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnPreviewGIF ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);

            }
        }

        /// <summary>
        /// Can be called from a worker thread. Dispatcher.Invoke runs the change synchronously on
        /// the UI thread. new Uri(path) needs an absolute path and throws for a relative one; that
        /// exception comes back through Invoke and is logged here.
        /// </summary>
        private void ResetGIFSource(string path)
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    this.GifMediaElement.Source = new Uri(path);
                    this.GifMediaElement.Play();
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ResetGIFSource ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void SaveLastAnnotationState()
        {
            try
            {
                // Does nothing when there is no current canvas. Otherwise the selection is cleared
                // before the selected component's annotation is stored.
                if (GetCurrentDrawingCanvas() != null)
                {
                    GetCurrentDrawingCanvas().UnselectAll();
                    //  Save last annotation, if any activity happened
                    OnImageAnnotated(GetViewModel().SelectedGifComponent);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveLastAnnotationState ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Same rename-window setup as SaveOnlineWithNameAndTags, plus the file extension. GIF mode
        /// gives ".gif" and every other mode gives ".mp4".
        /// </summary>
        private void OnExportAs(GifViewModel.OutputMode mode)
        {
            try
            {
                currentMode = mode;
                if (editNameAndTagsWindow == null)
                {
                    this.editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }
                editNameAndTagsWindow.GetViewModel().FileName = System.IO.Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.Owner = this;
                editNameAndTagsWindow.IsTipVisible = false;
                editNameAndTagsWindow.IsSaveAsTypeVisible = true;
                editNameAndTagsWindow.Extension = mode == GifViewModel.OutputMode.GIF ? ".gif" : ".mp4";
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                editNameAndTagsWindow.GetViewModel().SaveChanges -= OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.GetViewModel().SaveChanges += OnSavingFirstTimeNamingAndTagging;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.OnExportAs:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

        }
        /// <summary>
        /// Opens the reused rename window for a plain rename or retag, with SaveChanges routed to
        /// SaveTagsAndFileName. IsTipVisible and IsSaveAsTypeVisible are not set here, so the
        /// values from any earlier use remain.
        /// </summary>
        private void OnEditNameAndTagsClick()
        {
            try
            {
                if (editNameAndTagsWindow == null)
                {
                    this.editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }
                editNameAndTagsWindow.GetViewModel().FileName = System.IO.Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.Owner = this;
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                editNameAndTagsWindow.GetViewModel().SaveChanges -= SaveTagsAndFileName;
                editNameAndTagsWindow.GetViewModel().SaveChanges += SaveTagsAndFileName;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.Edit Name and tags click:::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// This method procedds to save file name and tags.
        /// This executes when file name and tags are changed. 
        /// It checks if the name and tags are changed or not.
        /// </summary>
        private void SaveTagsAndFileName()
        {
            try
            {
                // With no open rename window there is nothing to read, so the method does nothing.
                if (editNameAndTagsWindow != null)
                {
                    string newFileName = editNameAndTagsWindow.GetFileName();
                    var tagsList = editNameAndTagsWindow.GetTagsList();
                    // A null tags list leaves Tags null rather than empty.
                    Tags = tagsList == null ? null : tagsList.Select(x => x.ToString()).ToList();
                    editNameAndTagsWindow.GetViewModel().IsLoading = true;
                    // Cleared here; TagAndRenameOnServer sets it only when a rename request is
                    // actually made.
                    isRenameAPIFired = false;
                    TagAndRenameOnServer(newFileName);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.SaveTagsAndFileName:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// This method takes requests for Tagging and renaming
        /// </summary>
        /// <param name="newFileName"></param>
        private void TagAndRenameOnServer(string newFileName)
        {
            try
            {
                // A rename happens only when AbsoluteFileName is set and differs from the new name
                // plus FileName's extension. With FileName "clip.gif", AbsoluteFileName "clip.gif"
                // and newFileName "clip2", "clip2.gif" differs, so a rename is made. With
                // newFileName "clip", only the tags call runs.
                if (!string.IsNullOrEmpty(AbsoluteFileName) && !AbsoluteFileName.Equals(newFileName +Path.GetExtension(FileName)))
                {
                    isRenameAPIFired = true;
                    RenameFileAPICall(newFileName);
                }
                else
                {
                    FireTagsAPICall(null, null, false);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.TagAndRenameOnServer :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// To fire rename file API
        /// </summary>
        /// <param name="newFileName"></param>
        private void RenameFileAPICall(string newFileName)
        {
            try
            {
                // Resets the rename outcome flags and error message before each attempt so no
                // earlier response is read as this one.
                isRenamingSuccessful = false;
                isWaitingReameAPIResponse = false;
                renamingResponseErrorMessage = string.Empty;
                // With no fileID, the rename is applied locally. FileName takes the new name with
                // the old extension, the window closes, tags are kept temporarily, and no server
                // request is sent.
                if (string.IsNullOrEmpty(fileID))
                {
                    if (editNameAndTagsWindow != null)
                    {
                        SimpleShareWPF.Constant.Constant.Rename_FileName = newFileName + Path.GetExtension(FileName);
                        FileName = SimpleShareWPF.Constant.Constant.Rename_FileName;
                        CloseEditAndRenameWindow(true, false);
                        SaveTagsTemporarily();
                        return;
                    }
                }

                // Responses arrive through RenameFileResponse; detaching first keeps a single
                // subscription on this new manager.
                SSTransactionManager manager = new SSTransactionManager();
                manager.RenameFile -= RenameFileResponse;
                manager.RenameFile += RenameFileResponse;
                RenameFile data = new RenameFile();
                data.fileID = fileID;
                data.transactionType = TransactionType.ETransRenameFile;
                data.oldFileName = FileName;
                // The new name keeps the old file's extension, so "clip.gif" renamed to "final"
                // becomes "final.gif".
                data.newFileName = newFileName + Path.GetExtension(data.oldFileName);

                // The request runs on a background STA thread so the UI thread is not blocked.
                Thread thrGetAdContent = new Thread(() => manager.EncodeTransaction(data));
                thrGetAdContent.IsBackground = true;
                thrGetAdContent.SetApartmentState(ApartmentState.STA);
                thrGetAdContent.Start();
                // Set only after the thread has started, marking that a rename response is now
                // pending.
                isWaitingReameAPIResponse = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Rename file API call from Slideshow Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
