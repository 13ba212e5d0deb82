/*
 * Backs the media-history user control with selection typing, paged scrolling, context menus and
 * the "Create a Movie or GIF" flow. Selection is read from either listview or searchResultView,
 * depending on AreSearchResultsVisible, and rows are resolved against MasterList by their id
 * column. Menu clicks come from the context menus built here and from the UC_Selection header
 * menus. Both routes end in the same lmi* handlers, which are called with null arguments.
 * Scrolling near the bottom raises offsetValue and pulls the next page from the cache. Mode
 * changes and refreshes reset paging and call UpdateList.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System.Diagnostics;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.TagsModel;
using System.ComponentModel;
using System.Linq;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_Media.xaml
    /// </summary>
    public partial class UC_Media : UserControl, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Maps the selected row's doc_type to a media mode, reading from whichever view is
        /// showing. Enum.TryParse ignores case here and also accepts numeric strings. A value that
        /// does not parse but contains "image" counts as an image, and any other value counts as a
        /// video. For example, "image/png" gives Only_Images and "mp4" gives Only_Videos. All_Media
        /// comes back when nothing is selected, the item is not a DataRowView, or an exception was
        /// logged.
        /// </summary>
        private Constant.Constant.MediaMode GetSelectedItemType()
        {
            try
            {
                // The visibility flag decides which view is used, so a leftover selection in the
                // hidden view is ignored.
                if (listview != null && listview.SelectedItem != null && !this.AreSearchResultsVisible)
                {
                    // The direct cast runs before the 'as', so a non-DataRowView item throws here
                    // and lands in the catch rather than reaching the null check.
                    DataRowView dataRowView = (DataRowView)listview.SelectedItem as DataRowView;
                    if (dataRowView != null)
                    {
                        string docType = dataRowView["doc_type"].ToString();
                        Constant.Constant.MediaMode m;
                        if (Enum.TryParse(docType, true, out m))
                        {
                            return m;
                        }
                        else if (docType.IndexOf("image") >= 0)
                        {
                            return Constant.Constant.MediaMode.Only_Images;
                        }
                        else
                        {
                            return Constant.Constant.MediaMode.Only_Videos;
                        }
                    }
                }
                else if (searchResultView != null && searchResultView.SelectedItem != null && this.AreSearchResultsVisible)
                {
                    DataRowView dataRowView = (DataRowView)searchResultView.SelectedItem as DataRowView;
                    if (dataRowView != null)
                    {
                        string docType = dataRowView["doc_type"].ToString();
                        Constant.Constant.MediaMode m;
                        if (Enum.TryParse(docType, true, out m))
                        {
                            return m;
                        }
                        else if (docType.IndexOf("image") >= 0)
                        {
                            return Constant.Constant.MediaMode.Only_Images;
                        }
                        else
                        {
                            return Constant.Constant.MediaMode.Only_Videos;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media GetSelectedItemType:" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
            // All_Media doubles as "unknown". CreateSingleItemMenu then adds no type-specific
            // items, and lmiGetEmbedMenu_Click treats the item as a non-movie.
            return Constant.Constant.MediaMode.All_Media;
        }
        /// <summary>
        /// Loads the next page when the list is scrolled to its bottom. With a null argument it
        /// locates listview's ScrollViewer itself, so it can also be called directly. No fetch
        /// starts when offsetValue equals 1000 or while a scroll fetch is in progress.
        /// </summary>
        private void listview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (offsetValue != 1000 && !isInScrollBarFetchingList)
                {

                    ScrollViewer scrollViewer = null;
                    // OriginalSource is only used when it is a ScrollViewer; any other source
                    // leaves scrollViewer null, which the catch handles.
                    if (e != null)
                        scrollViewer = e.OriginalSource as ScrollViewer;
                    else
                        scrollViewer = FindVisualChild<ScrollViewer>(listview);

                    // When the content fits without a scrollbar, no paging is triggered from
                    // scrolling.
                    if (scrollViewer.ComputedVerticalScrollBarVisibility != System.Windows.Visibility.Collapsed)
                    {
                        // Allows one pixel of slack at the bottom. For example, with
                        // ScrollableHeight 500, an offset of 499.2 passes because 499.2 >= 499,
                        // while 498.9 does not.
                        if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - 1)
                        {
                            // NoMoreRows stops further pages, and alreadyRequestSended blocks
                            // overlapping requests started elsewhere.
                            if (!NoMoreRows && !alreadyRequestSended)
                            {
                                // The flag is set before the page number is raised and the fetch
                                // starts, so further ScrollChanged events during the fetch are
                                // ignored while it stays set.
                                isInScrollBarFetchingList = true;
                                // The page index rises by one per fetch, so a list showing page 2
                                // asks GetDataFromCache for page 3.
                                offsetValue++;
                                lblFetching.Text = "Please wait...";
                                lblFetching.Visibility = Visibility.Visible;
                                GetDataFromCache(offsetValue);                               
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media listview_ScrollChanged+" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Returns from search mode to the normal list. It hides the search view, the selection
        /// header and the not-found grid, then shows the mode/sort grid and listview before
        /// reloading.
        /// </summary>
        public void ResetToAllItemViewPostClearSearch()
        {
            try
            {
                this.IsSearchResultsTextVisible = false;
                this.AreSearchResultsVisible = false;
                this.searchResultView.Visibility = Visibility.Collapsed;
                this.UC_Selection.Visibility = Visibility.Collapsed;
                this.MediaTypeAndSortGrid.Visibility = Visibility.Visible;
                this.listview.Visibility = Visibility.Visible;
                ItemNotFoundGrid.Visibility = Visibility.Collapsed;
                // UpdateList runs before the search text is cleared, so any use of the search
                // string inside it still sees the old value.
                this.UpdateList();
                // The backing field is written directly, and the notification is raised by hand so
                // that bindings on SearchString pick up the empty value.
                _searchString = string.Empty;
                NotifyPropertyChanged("SearchString");
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ResetToAllItemViewPostClearSearch=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }
        
        /// <summary>
        /// Function called when Refresh control clicked
        /// </summary>
        public void RefreshMediaList()
        {
            // Ignored while a request is outstanding, so a refresh cannot start a second load on
            // top of a running one.
            if (!alreadyRequestSended)
            {
                try
                {
                    lblFetching.Visibility = Visibility.Collapsed;
                    //Delete Cache
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "0000011");
                    // The six cache files are removed by fixed names before reloading, so
                    // UpdateList cannot reuse their contents. A missing file here is left to
                    // Utilityhelper.DeleteFile.
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "1100000");
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "1000011");
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "1110000");
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "000011");
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "110000");

                    this.UpdateList();
                    // The capture-history singleton may not exist yet, so the plan check is
                    // skipped when it is null.
                    var _instance = MS_CaptureHistory.Instance;
                    if (_instance != null)
                        _instance.CheckPlan();
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("imgRefresh_MouseLeftButtonUp=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
                }
            }
        }

        /// <summary>
        /// Right Menu click event Actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mnuClick_Click(object sender, RoutedEventArgs e)
        {
            // Dispatches on the menu item's header text. Every case string must match a header set
            // in the menus built in this control or in UC_Selection, and any header with no case
            // does nothing.
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                string menuClickResult = menuItem.Header.ToString();
                switch (menuClickResult)
                {
                    case "Play":
                        // Handlers are invoked with null sender and event args, so none of them
                        // may depend on those arguments.
                        this.lmiPlayMenu_Click(null, null);
                        break;

                    case "Copy link to clipboard":
                        this.lmiCopyClipBoardMenu_Click(null, null);
                        break;

                    case "Download":
                        this.lmiDownloadMenu_Click(null, null);
                        break;

                    case "Delete":
                        this.lmiDeleteMenu_Click(null, null);
                        break;

                    case "Upload to YouTube":
                        this.lmiUploadYoutubeMenu_Click(null, null);
                        break;

                    // Both edit headers share one handler, which is expected to work out the image
                    // or video case on its own.
                    case "Edit Video":
                    case "Edit Image":
                        this.lmiEditMenu_Click(null, null);
                        break;

                    case "Edit Name and Tags":
                        EditTagsAndRename_Click(null, null);
                        break;

                    case "Get Link or Embed Code":
                        this.lmiGetEmbedMenu_Click(null, null);
                        break;

                    // These three headers are the ones assigned in CreateMediaModeDropDownHeaders,
                    // so the text in both places has to stay identical.
                    case "All Media":
                        this.SetMediaMode(Constant.Constant.MediaMode.All_Media);
                        break;

                    case "Only Images":
                        this.SetMediaMode(Constant.Constant.MediaMode.Only_Images);
                        break;

                    case "Only Videos":
                        this.SetMediaMode(Constant.Constant.MediaMode.Only_Videos);
                        break;

                    case "Create a Movie or GIF":
                        CreateMovie();
                        break;
                }
            }
        }

        private void CreateMovie()
        {
            try
            {
                // Takes the multi-selection from whichever view is visible, matching the rest of
                // this control.
                System.Collections.IList selectedItem = listview.SelectedItems;
                if (this.AreSearchResultsVisible)
                {
                    selectedItem = searchResultView.SelectedItems;
                }

                this.DownloadImagesAndLaunchSlideshowEditor(selectedItem);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateMovie ex : " + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Sorts each selected image into one of three groups before opening the slideshow editor.
        /// An image may have a local annotation project folder, a plain local file, or need a
        /// download. Rows are looked up in MasterList by id; selections with no matching row are
        /// skipped entirely. The editor is opened first and the downloads are started afterwards.
        /// </summary>
        private void DownloadImagesAndLaunchSlideshowEditor(System.Collections.IList selectedItems)
        {
            try
            {
                //used to show annotated images and show annotation objects in slideshow
                Dictionary<string, AnnotationInfo> imageFilesToAnnotationDictionary = new Dictionary<string, AnnotationInfo>();
                //used to download images for which files are not available locally
                List<DataRowView> imagesToBeDownloadedList = new List<DataRowView>();

                List<string> imageFileList = new List<string>();
                List<string> imageFilesAlreadyAvailableList = new List<string>();
                List<string> imageThumbnailsFilesToBeUsed = new List<string>();
                for (int i = 0; i < selectedItems.Count; i++)
                {
                    //Get filter data from data row using seleceted row item
                    DataRowView drv = (DataRowView)selectedItems[i] as DataRowView;
                    // The filename comes from the MasterList row, while preview_url comes from the
                    // selected view's row.
                    DataRow[] dr = MasterList.Select("id='" + drv["id"]?.ToString() + "'");
                    if (dr.Count() > 0)
                    {
                        string outputFilename = dr[0]["filename"].ToString();
                        string preview_url = drv["preview_url"].ToString();

                        // Collapse double backslashes in the preview path into single ones
                        if (!string.IsNullOrEmpty(preview_url))
                        {
                            // Empty preview URLs are still added, so the thumbnail list keeps one
                            // entry per matched row. That keeps it index-aligned with
                            // imageFilesAlreadyAvailableList.
                            imageThumbnailsFilesToBeUsed.Add(preview_url.Replace("\\\\", "\\"));
                        }
                        else
                        {
                            imageThumbnailsFilesToBeUsed.Add(preview_url);
                        }

                        // The annotation project folder is named after the file without its
                        // extension. For example, "shot1.png" maps to a folder "shot1" under
                        // Path_TinTakeImageDirectory plus STR_PROJECTS.
                        string annotatedImageFileDirectoryName = Path.GetFileNameWithoutExtension(outputFilename);

                        string annotatedImageFileDirectoryPath = Constant.Constant.Path_TinTakeImageDirectory + Constant.Constant.STR_PROJECTS + "\\" + annotatedImageFileDirectoryName;

                        string outputFilepath = Constant.Constant.Path_TinTakeImageDirectory + @"\" + outputFilename;
                        string lastProducedImageFilePath = string.Empty;
                        string annotationObjectDataFilePath = string.Empty;

                        // The project folder only counts when the base image file also exists
                        // locally; otherwise the next branches apply.
                        if (Directory.Exists(annotatedImageFileDirectoryPath) && File.Exists(outputFilepath))
                        {
                            //means, image is already annotated and annotated image file is available locally
                            //parse directory and get the latest file name and use it as image
                            DirectoryInfo annotatedDirectory = new DirectoryInfo(annotatedImageFileDirectoryPath);
                            FileInfo[] annotatedfiles = annotatedDirectory.GetFiles();

                            // Keeps the last file enumerated whose extension is not ".tinytake" as
                            // the image to show. The extensionless file in the same folder is kept
                            // as the annotation data path.
                            foreach (FileInfo fi in annotatedfiles)
                            {
                                if (!string.IsNullOrEmpty(fi.Extension) && !fi.Extension.Equals(".tinytake", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    //latest image
                                    lastProducedImageFilePath = fi.FullName;
                                }
                                if (string.IsNullOrEmpty(fi.Extension))
                                {
                                    //dte file
                                    annotationObjectDataFilePath = fi.FullName;
                                }
                            }

                            // Dictionary.Add throws if two selections resolve to the same key
                            // path. That ends the whole method in the catch before the editor
                            // opens.
                            imageFilesToAnnotationDictionary.Add(lastProducedImageFilePath, new AnnotationInfo()
                            {
                                AnnotationDataFilePath = annotationObjectDataFilePath,
                                AnnotatedImagePath = outputFilepath
                            });
                            imageFilesAlreadyAvailableList.Add(lastProducedImageFilePath);
                        }
                        else if (File.Exists(outputFilepath))
                        {
                            lastProducedImageFilePath = outputFilepath;
                            imageFilesToAnnotationDictionary.Add(lastProducedImageFilePath, new AnnotationInfo()
                            {
                                AnnotatedImagePath = outputFilepath
                            });
                            // A plain local image with no annotation project is keyed by its own
                            // path, with no annotation data file.
                            imageFilesAlreadyAvailableList.Add(lastProducedImageFilePath);
                        }
                        else
                        {
                            //image is not available locally, so it needs to be downloaded
                            imagesToBeDownloadedList.Add(drv);
                            // The expected local path goes into both lists.
                            // imageFilesAlreadyAvailableList therefore holds one path for every
                            // matched row in selection order, whatever its group.
                            imageFileList.Add(outputFilepath);
                            imageFilesAlreadyAvailableList.Add(outputFilepath);
                        }
                    }
                }
                // The dictionary keys are the paths already on disk. imageFileList holds the paths
                // still to be fetched, and the last two lists cover every matched row.
                this.LaunchGifEditorWithAvailableImages(imageFilesToAnnotationDictionary.Keys.ToList(), imageFileList, imageFilesToAnnotationDictionary, imageFilesAlreadyAvailableList, imageThumbnailsFilesToBeUsed);
                // The downloads start only after the editor has been told which paths to wait for,
                // using the Gif mode.
                CaptureHistory.DownloadFilesParallel(imagesToBeDownloadedList, MasterList, false, Constant.Constant.SelectedMode.Gif);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("DownloadImagesAndLaunchSlideshowEditor ex : " + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Opens the shared GIF editor window and starts a project in one of two ways. If any paths
        /// still need downloading, the editor receives both lists and waits for the downloads;
        /// otherwise it starts straight from the annotation dictionary. Nothing happens if the
        /// window singleton is null.
        /// </summary>
        private void LaunchGifEditorWithAvailableImages(List<string> lstAlreadyAvailableImagePaths, List<string> lstToBeDownloadedImagePaths, Dictionary<string, AnnotationInfo> imageFilesToAnnotationDictionary, List<string> lstAllImagePaths, List<string> lstAllThumbnailPaths)
        {
            try
            {
                SimpleShareWPF.Gif.View.GifWindow gif = SimpleShareWPF.Gif.View.GifWindow.Instance;
                if (gif != null)
                {
                    // A WPF Application object is created when none exists. Explicit shutdown mode
                    // keeps that application alive after the editor window closes.
                    if (System.Windows.Application.Current == null)
                    {
                        new Application() { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                    }

                    // Lets a WPF window shown from a Windows Forms message loop receive keyboard
                    // input properly.
                    System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(gif);
                    // A hidden window is shown and a visible one is only activated, so repeated
                    // launches reuse the same window.
                    if (gif.Visibility == Visibility.Collapsed || gif.Visibility == Visibility.Hidden) gif.Show(); else gif.Activate();

                    // Global flag set before the project starts; other code reads it to know a
                    // movie is being built.
                    Constant.Constant.CreatingMovie = true;

                    // The loading state is set before either start call, so the window shows
                    // progress while the project is being built.
                    gif.SetProjectWithLoading();

                    if (lstToBeDownloadedImagePaths != null && lstToBeDownloadedImagePaths.Count > 0)
                    {
                        gif.StartProjectAndWaitForImageDownload(lstAlreadyAvailableImagePaths, lstToBeDownloadedImagePaths, imageFilesToAnnotationDictionary, lstAllImagePaths, lstAllThumbnailPaths);
                    }
                    else
                    {
                        gif.StartProject(imageFilesToAnnotationDictionary);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("LaunchGifEditorWithAvailableImages ex : " + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Same launch sequence as LaunchGifEditorWithAvailableImages, but without the download
        /// path; it always starts directly from the dictionary.
        /// </summary>
        private void LaunchGifEditorWithImages(Dictionary<string, AnnotationInfo> imageFilesToAnnotationDictionary)
        {
            try
            {
                SimpleShareWPF.Gif.View.GifWindow gif = SimpleShareWPF.Gif.View.GifWindow.Instance;
                if (gif != null)
                {
                    if (System.Windows.Application.Current == null)
                    {
                        new Application() { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                    }

                    System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(gif);
                    if (gif.Visibility == Visibility.Collapsed || gif.Visibility == Visibility.Hidden) gif.Show(); else gif.Activate();

                    Constant.Constant.CreatingMovie = true;
                    gif.SetProjectWithLoading();
                    gif.StartProject(imageFilesToAnnotationDictionary);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("LaunchGifEditorWithImages ex : " + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        private void SetMediaMode(Constant.Constant.MediaMode mediaMode)
        {
            // Assigns through the MediaMode property rather than a field, so any change handling
            // in its setter runs.
            this.MediaMode = mediaMode;
        }

        /// <summary>
        /// Function called after the media mode selection
        /// </summary>
        private void RefreshUI()
        {
            try
            {
                NoMoreRows = false;
                this.ItemNotFoundGrid.Visibility = Visibility.Collapsed;
                this.UpdateList();
                if (listview != null)
                {
                    ScrollViewer scrollViewer = FindVisualChild<ScrollViewer>(listview);
                    if (scrollViewer != null)
                    {
                        // Resetting the offset to 0 keeps the scroll position from the previous
                        // mode from carrying over into the new list.
                        scrollViewer.ScrollToVerticalOffset(0.0);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RefreshUI post mode selection:::" + ex.Message + ex.StackTrace, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Wires every UC_Selection menu item to mnuClick_Click. Removing a delegate that is not
        /// subscribed is a no-op, so the remove-then-add pairs leave exactly one subscription per
        /// item however often this runs.
        /// </summary>
        private void CreateHeaderEvents()
        {
            if (this.UC_Selection != null)
            {
                // UC_Selection sets up its own header handling first, before this control attaches
                // its click handlers.
                this.UC_Selection.CreateHeaderEvents();

                this.UC_Selection.mnuEditImage.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEditVideo.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEditNameAndTags.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuCopyclipboard.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEmbed.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDownload.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDelete.Click -= new RoutedEventHandler(this.mnuClick_Click);

                // The _Multi items are the multi-selection variants and route through the same
                // header-based dispatch.
                this.UC_Selection.mnuCopyclipboard_Multi.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDownload_Multi.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDelete_Multi.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuCreateMovieOrGif_Multi.Click -= new RoutedEventHandler(this.mnuClick_Click);

                this.UC_Selection.mnuEditImage.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEditVideo.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEditNameAndTags.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuCopyclipboard.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuEmbed.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDownload.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDelete.Click += new RoutedEventHandler(this.mnuClick_Click);

                this.UC_Selection.mnuCopyclipboard_Multi.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDownload_Multi.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuDelete_Multi.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuCreateMovieOrGif_Multi.Click += new RoutedEventHandler(this.mnuClick_Click);

                this.UC_Selection.mnuPlay.Click -= new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuUploadYoutube.Click -= new RoutedEventHandler(this.mnuClick_Click);

                this.UC_Selection.mnuPlay.Click += new RoutedEventHandler(this.mnuClick_Click);
                this.UC_Selection.mnuUploadYoutube.Click += new RoutedEventHandler(this.mnuClick_Click);
            }
        }

        private void CreateMediaModeDropDownHeaders()
        {
            // These header strings are what mnuClick_Click switches on to pick the media mode.
            this.mnuAllMedia.Header = "All Media";
            this.mnuOnlyImages.Header = "Only Images";
            this.mnuOnlyVideos.Header = "Only Videos";
        }

        /// <summary>
        /// Clicking the link area copies the selected item's link, the same as the context menu
        /// entry.
        /// </summary>
        private void linkGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.lmiCopyClipBoardMenu_Click(null, null);
        }

        private void lmiPlayMenu_Click(object sender, RoutedEventArgs e)
        {
            // The false argument is passed straight to OpenSelectedFile.
            this.OpenSelectedFile(false);
        }

        private void lmiUploadYoutubeMenu_Click(object sender, RoutedEventArgs e)
        {
            // YouTube upload depends on the configuration. Without YoutubeIntegration the premium
            // dialog is shown. With it, the UNLINkYOUTUBE flag chooses between the
            // gridYoutube_MouseLeftButtonUp path and uploading from the visible view.
            try
            {
                // The config is loaded on first use and then kept in the field.
                if (conf == null)
                    conf = AppConfig.GetInstance();

                if (conf != null && conf.YoutubeIntegration)
                {
                    if (!Constant.Constant.UNLINkYOUTUBE)
                    {
                        if (AreSearchResultsVisible) this.CaptureHistory.UploadToYputube(searchResultView, MasterList); else this.CaptureHistory.UploadToYputube(listview, MasterList);
                    }

                    else
                    {
                        this.CaptureHistory.gridYoutube_MouseLeftButtonUp(null, null);
                    }
                }
                else
                {
                    Utilityhelper.ShowPremiumDialogBox();
                }

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("lmiUploadYoutubeMenu_Click" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Runs the delete action on the current selection.
        /// </summary>
        private void editImageGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.lmiDeleteMenu_Click(null, null);
        }

        /// <summary>
        /// Builds a new context menu for a multi-selection each time it opens. The menu offers
        /// Create a Movie or GIF, Copy link, Download, a separator and Delete, and is attached to
        /// listview and opened at once.
        /// </summary>
        private void CreateItemMultipleItemMenu()
        {
            try
            {
                this.mnuContextMenu = new ContextMenu();
                mnuContextMenu.Style = (Style)this.FindResource("contextMenuStyle");

                MenuItem menuItem = contextMenuHelper.GetMenuItem("Create a Movie or GIF", "SimpleTopMenuItem", delegate (object sender, RoutedEventArgs args)
                {
                    CreateMovie();
                });

                // The movie item stays visible but is disabled when the selection fails the checks
                // in SetCreateMovieContextMenu.
                if (SetCreateMovieContextMenu())
                {
                    menuItem.IsEnabled = true;
                }
                else
                {
                    menuItem.IsEnabled = false;
                }
                this.mnuContextMenu.Items.Add(menuItem);
                this.mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Copy link to clipboard", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(lmiCopyClipBoardMenu_Click)));
                this.mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(lmiDownloadMenu_Click)));
                // A new Separator is made per menu because a WPF element can have only one logical
                // parent.
                this.losepMenuSeparator = new Separator();
                losepMenuSeparator.Style = (Style)this.FindResource("SimpleSeparator");
                this.mnuContextMenu.Items.Add(this.losepMenuSeparator);
                this.mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(lmiDeleteMenu_Click)));

                listview.ContextMenu = this.mnuContextMenu;
                this.mnuContextMenu.PlacementTarget = listview;
                this.mnuContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Function to check whether the selected items can be used to create a movie or GIF
        /// </summary>
        /// <returns></returns>
        private bool SetCreateMovieContextMenu()
        {
            try
            {
                System.Collections.IList selectedItem = listview.SelectedItems;
                if (this.AreSearchResultsVisible)
                {
                    selectedItem = searchResultView.SelectedItems;
                }

                for (int i = 0; i < selectedItem.Count; i++)
                {
                    //Get filter data from data row using seleceted row item
                    DataRowView drv = (DataRowView)selectedItem[i] as DataRowView;
                    DataRow[] dr = MasterList.Select("id='" + drv["id"]?.ToString() + "'");
                    if (dr.Count() > 0)
                    {

                        string outputFilename = dr[0]["filename"].ToString();

                        // GIFs are excluded from movie creation even when their doc_type marks
                        // them as images.
                        if (outputFilename.EndsWith(".gif", StringComparison.InvariantCultureIgnoreCase))
                        {
                            return false;
                        }

                        string docType = dr[0]["doc_type"].ToString();

                        Constant.Constant.MediaMode m;
                        // A doc_type that parses to any media mode other than Only_Images rejects
                        // the whole selection. Numeric strings also parse here.
                        if (Enum.TryParse(docType, true, out m) && m != Constant.Constant.MediaMode.Only_Images)
                        {
                            return false;
                        }

                        // Only "4" or a type containing "image" is accepted; anything else rejects
                        // the selection.
                        if (docType.Equals("4") || docType.IndexOf("image") >= 0)
                        {
                            continue;
                        }

                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetCreateMovieOrGifContextMenu ex:" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }

            return false;
        }

        /// <summary>
        /// Builds the right-click menu for one selected item. GIFs get a leading Play entry and
        /// separator. Videos and images then get their own item sets, and any other type
        /// (All_Media) gets no further items.
        /// </summary>
        private void CreateSingleItemMenu()
        {
            try
            {
                this.mnuContextMenu = new ContextMenu();
                // The menu, and with it the shared separator, is rebuilt on every open.
                this.mnuContextMenu.Style = (Style)base.FindResource("contextMenuStyle");

                this.losepMenuSeparator = new Separator();
                losepMenuSeparator.Style = (Style)this.FindResource("SimpleSeparator");

                if (IsGifFile())
                {
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Play", "SimpleTopMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiPlayMenu_Click)));
                    Separator separator = new Separator();
                    separator.Style = (Style)this.FindResource("SimpleSeparator");
                    this.mnuContextMenu.Items.Add(separator);
                }

                Constant.Constant.MediaMode selectedType = GetSelectedItemType();
                if (selectedType == Constant.Constant.MediaMode.Only_Videos)
                {
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Play", "SimpleTopMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiPlayMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Edit Video", "SimpleTopMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiEditMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Edit Name and Tags", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.EditTagsAndRename_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Copy link to clipboard", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiCopyClipBoardMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Get Link or Embed Code", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiGetEmbedMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiDownloadMenu_Click)));
                    // The YouTube entry appears only when the cloud upload setting allows it, and
                    // only for videos.
                    if (Utilityhelper.IsTTCloudUploadEnabled())
                        this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Upload to YouTube", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiUploadYoutubeMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.losepMenuSeparator);
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiDeleteMenu_Click)));
                }
                else if (selectedType == Constant.Constant.MediaMode.Only_Images)
                {
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Edit Image", "SimpleTopMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiEditMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Edit Name and Tags", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.EditTagsAndRename_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Copy link to clipboard", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiCopyClipBoardMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Get Link or Embed Code", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiGetEmbedMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiDownloadMenu_Click)));
                    this.mnuContextMenu.Items.Add(this.losepMenuSeparator);
                    this.mnuContextMenu.Items.Add(this.contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem", new ContextMenuHelper.RoutedEventHandlerDelegate(this.lmiDeleteMenu_Click)));
                }

                // The menu is attached to whichever view is visible, so it opens over the list the
                // user right-clicked.
                if (this.AreSearchResultsVisible == false)
                {
                    listview.ContextMenu = this.mnuContextMenu;
                    this.mnuContextMenu.PlacementTarget = listview;
                }
                else
                {
                    searchResultView.ContextMenu = this.mnuContextMenu;
                    this.mnuContextMenu.PlacementTarget = searchResultView;

                }
                this.mnuContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// True when the selected row's filename ends in ".gif", ignoring case. With no selection
        /// the cast gives null, the indexer throws, and the result is false after logging.
        /// </summary>
        private bool IsGifFile()
        {
            try
            {
                DataRowView dr = (DataRowView)listview.SelectedItem;
                if (this.AreSearchResultsVisible)
                {
                    dr = (DataRowView)searchResultView.SelectedItem;
                }

                string fn = dr["filename"].ToString();
                if (!string.IsNullOrEmpty(fn) && fn.EndsWith(".GIF", StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("IsGifFile=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
            return false;
        }

        /// <summary>
        /// The embed code is requested as a movie only when the item resolves to Only_Videos.
        /// Images, GIFs not typed as video, and unresolved items are all passed as non-movies.
        /// </summary>
        private void lmiGetEmbedMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                bool isMovieFile = false;
                Constant.Constant.MediaMode selectedType = GetSelectedItemType();
                if (selectedType == Constant.Constant.MediaMode.Only_Videos)
                {
                    isMovieFile = true;
                }

                // The same selected view and MasterList pairing is used as for the other actions.
                if (this.AreSearchResultsVisible) this.CaptureHistory.GetEmbedCode(searchResultView, MasterList, isMovieFile); else this.CaptureHistory.GetEmbedCode(listview, MasterList, isMovieFile);

            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("lmiGetEmbedMenu_Click=" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }
    }
}
