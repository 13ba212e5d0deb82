using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;

namespace SimpleShareWPF.WPFForm.History
{
    using Constant = SimpleShareWPF.Constant.Constant;

    /// <summary>
    /// The Media tab of the capture history: images and videos together, or one kind only, sorted by
    /// date, loaded page by page from the cache file of the mode and order, else from the server.
    /// </summary>
    public partial class UC_Media
    {
        #region State
        /// <summary>
        /// Raised with the type of the window that asked for a tags change and the file id, once the
        /// history has stored it.
        /// </summary>
        public static event Action<Type, string> ProcessedTagsOrRenameAPIResponse;
        public event PropertyChangedEventHandler PropertyChanged;

        public MS_CaptureHistory CaptureHistory;
        /// <summary>
        /// Every loaded row with all server columns, as written to the cache file. The hub reads it
        /// to find a file by id.
        /// </summary>
        public DataTable MasterList;
        /// <summary>
        /// Display rows of the list: preview, name, date, id, group, doc_type and tags.
        /// </summary>
        DataTable CurrentList;
        DataTable SearchResultsList;
        public ContextMenu mnuContextMenu;
        private Separator losepMenuSeparator;
        private ContextMenuHelper contextMenuHelper;
        private RenameAndTaggingWindow editNameAndTagsWindow;
        private DataRow selectedItem;
        private ImageCache imageCache;
        private Thread backgroundThread;
        private AppConfig conf;
        private Constant.MediaMode mediaMode = Constant.MediaMode.All_Media;
        private string order = Constant.ORDER_DESC;
        private string _searchString = string.Empty;
        private bool areSearchResultsVisible;
        private bool isSearchResultsTextVisible;

        /// <summary>
        /// One-based page number, for the cache slice and the server's view value.
        /// </summary>
        int offsetValue = 1;
        bool isInScrollBarFetchingList = false;
        bool NoMoreRows = false;
        /// <summary>
        /// True while a page load is in flight; cleared by SetUIAfterDataReceived and AfterError.
        /// </summary>
        bool alreadyRequestSended = false;
        bool disposed = false;

        bool isRenameAPIFired;
        bool isRenamingSuccessful;
        bool isTaggingSuccessful;
        bool isWaitingReameAPIResponse;
        bool isWaitingTagsAPIResponse;
        string renamingResponseErrorMessage = string.Empty;
        string taggingResponseErrorMessage = string.Empty;
        #endregion

        public UC_Media(MS_CaptureHistory mS_CaptureHistory)
        {
            try
            {
                InitializeComponent();
                CaptureHistory = mS_CaptureHistory;
                imageCache = new ImageCache();
                UC_Sort.captureHistory = mS_CaptureHistory;
                contextMenuHelper = new ContextMenuHelper(mS_CaptureHistory);
                CreateHeaderEvents();
                CreateMediaModeDropDownHeaders();
                // Setting the mode calls RefreshUI, which starts the first load.
                MediaMode = Constant.MediaMode.All_Media;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Properties
        /// <summary>
        /// Choosing a mode shows its menu items and reloads the list.
        /// </summary>
        public Constant.MediaMode MediaMode
        {
            get { return mediaMode; }
            set
            {
                mediaMode = value;
                UC_Selection.SetMenuOptionAsPerMode(value);
                // The dropdown header shows the chosen mode; any value other than the two
                // single-kind modes shows All Media.
                OptionsItem.Header = value == Constant.MediaMode.Only_Images ? mnuOnlyImages.Header : value == Constant.MediaMode.Only_Videos ? mnuOnlyVideos.Header : mnuAllMedia.Header;
                NotifyPropertyChanged("MediaMode");
                RefreshUI();
            }
        }

        /// <summary>
        /// The search box's text: a file name part, or a tag start after '#'. Empty text brings
        /// the whole list back.
        /// </summary>
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                // Null is treated as empty text, and so is whitespace-only text below, which
                // brings back the full list.
                _searchString = value ?? string.Empty;
                if (_searchString.Trim().Length == 0)
                    ResetToAllItemViewPostClearSearch();
                else
                    FilterMediaElements();
            }
        }

        public bool AreSearchResultsVisible
        {
            get { return areSearchResultsVisible; }
            set { areSearchResultsVisible = value; NotifyPropertyChanged("AreSearchResultsVisible"); }
        }

        public bool IsSearchResultsTextVisible
        {
            get { return isSearchResultsTextVisible; }
            set { isSearchResultsTextVisible = value; NotifyPropertyChanged("IsSearchResultsTextVisible"); }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Loading
        /// <summary>
        /// Restarts the list from page 1 for the current mode and order. Does nothing while a load
        /// is in flight.
        /// </summary>
        public void UpdateList()
        {
            if (!alreadyRequestSended)
            {
                if (backgroundThread != null)
                {
                    // UpdateList runs only when alreadyRequestSended is false. SetDataToTable
                    // clears that flag before it starts the thumbnails and writes the cache file,
                    // so the previous worker may still be doing those steps when it is aborted
                    // here.
                    backgroundThread.Abort();
                }
                if (imageCache.backgroundThread != null)
                {
                    imageCache.backgroundThread.Abort();
                    // The aborted image worker does not reset this itself, so it is cleared here
                    // to let new thumbnails start.
                    imageCache.inProcess = false;
                }
                offsetValue = 1;
                // The sort order is read from the settings on every restart. The list and the
                // cache file name both follow it.
                order = AppConfig.GetInstance().StortAscending_Images ? Constant.ORDER_ASC : Constant.ORDER_DESC;
                lblError.Visibility = Visibility.Collapsed;
                ItemNotFoundGrid.Visibility = Visibility.Collapsed;
                // With MasterList null, the first server page becomes the new MasterList instead
                // of being merged into the old mode's rows.
                MasterList = null;
                // CurrentList must be empty before loading, because the cache read compares its
                // row count with the file's.
                CleanCurrentList();
                progressBar.Visibility = Visibility.Visible;
                GetDataFromCache(offsetValue);
            }
        }

        /// <summary>
        /// Cache file of the mode and sort order (Constant.CACHE_MEDIA_*, CACHE_*_UPDATED_IMAGE,
        /// CACHE_*_UPDATED_VIDEO).
        /// </summary>
        private string GetFileName()
        {
            // If the settings cannot be read, the descending cache file is used.
            bool ascending = false;
            try
            {
                ascending = AppConfig.GetInstance().StortAscending_Images;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media GetFileName=" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            if (MediaMode == Constant.MediaMode.Only_Images)
                return ascending ? Constant.CACHE_ASC_UPDATED_IMAGE : Constant.CACHE_DESC_UPDATED_IMAGE;
            if (MediaMode == Constant.MediaMode.Only_Videos)
                return ascending ? Constant.CACHE_ASC_UPDATED_VIDEO : Constant.CACHE_DESC_UPDATED_VIDEO;
            return ascending ? Constant.CACHE_MEDIA_ASC : Constant.CACHE_MEDIA_DESC;
        }

        private DataTable AddColoumsToTable()
        {
            DataTable table = new DataTable();
            // Rows start with the placeholder image until their thumbnail is cached.
            table = DataTableHelper.AddColumnsToDT("preview_url", table, "/SimpleShare(WPF);component/Resource/file_image.png");
            foreach (string column in new[] { "filename", "ModifiedDate", "id", "group", "doc_type", "tags" })
            {
                table = DataTableHelper.AddColumnsToDT(column, table, "");
            }
            return table;
        }

        private void CleanCurrentList()
        {
            try
            {
                listview.ItemsSource = null;
                CurrentList = AddColoumsToTable();
                listview.Items.Clear();
                ICollectionView view = CollectionViewSource.GetDefaultView(CurrentList.DefaultView);
                // Grouping by the "group" column gives the list its per-day headers.
                view.GroupDescriptions.Add(new PropertyGroupDescription("group"));
                listview.ItemsSource = view;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media CleanCurrentList =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Loads one page on a background thread, from the cache when it has rows for it, otherwise
        /// from the server.
        /// </summary>
        private void GetDataFromCache(int offsetValue)
        {
            try
            {
                if (!alreadyRequestSended)
                {
                    // The flag is set on the calling thread before the worker starts, so a second
                    // call that comes in during this load returns without starting another thread.
                    alreadyRequestSended = true;
                    backgroundThread = new Thread(delegate ()
                    {
                        try
                        {
                            Utilityhelper.CreateDirectory(Constant.Path_ApplicationData_CacheFolder);
                            DataTable dt = GetDataFromCache_FilterOrder(offsetValue);
                            if (dt != null && dt.Rows.Count > 0)
                            {
                                SetDataToTable(dt);
                            }
                            else
                            {
                                GetDataFromServer(offsetValue);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // An aborted load must clear the flag, or UpdateList and later page
                            // loads would stay blocked.
                            alreadyRequestSended = false;
                        }
                        catch (Exception ex)
                        {
                            alreadyRequestSended = false;
                            Utilityhelper.WriteToLogFile("UC_Media GetDataFromCache+" + ex.Message, true, true, Utilityhelper.LogType.Error);
                        }
                    });
                    backgroundThread.SetApartmentState(ApartmentState.STA);
                    backgroundThread.Start();
                }
            }
            catch (Exception ex)
            {
                alreadyRequestSended = false;
                Utilityhelper.WriteToLogFile("UC_Media GetDataFromCache =" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Page offsetValue of the cache file (Constant.ROWSCOUNT rows), or null when the file is
        /// missing or already shown in full. MasterList becomes the file's contents.
        /// </summary>
        private DataTable GetDataFromCache_FilterOrder(int offsetValue)
        {
            try
            {
                // The file name depends on the mode and on the sort setting read at this moment. A
                // setting changed without calling UpdateList would switch files in the middle of
                // the list.
                string fileLocation = Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
                if (File.Exists(fileLocation))
                {
                    // MasterList is replaced by the file's full contents on every page, so rows
                    // that were added in memory but not yet saved are dropped here.
                    MasterList = DataTable_ExportImport.GetDataSourceFromFile(fileLocation);
                    // When every row of the file is already shown, null is returned and the caller
                    // asks the server for this page. A page past the end of the file gives an
                    // empty table, which also goes to the server.
                    if (MasterList != null && CurrentList.Rows.Count != MasterList.Rows.Count)
                    {
                        DataTable page = MasterList.Clone();
                        // Rows of one-based page offsetValue. If ROWSCOUNT were 20, page 3 would
                        // copy rows 40 to 59, or fewer when the file ends sooner.
                        for (int i = (offsetValue - 1) * Constant.ROWSCOUNT; i < offsetValue * Constant.ROWSCOUNT && i < MasterList.Rows.Count; i++)
                        {
                            page.ImportRow(MasterList.Rows[i]);
                        }
                        return page;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media GetDataFromCache_FilterOrder+" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// Asks the server for page offsetValue of the mode's types (Constant.HISTORYFORMEDIA for all
        /// media, else the mode's own code); the reply arrives in GetList.
        /// </summary>
        private void GetDataFromServer(int offsetValue)
        {
            SSTransactionManager manager = new SSTransactionManager();
            manager.GetHistory += GetList;
            GetHistory history = new GetHistory();
            history.view = offsetValue;
            // The enum's numeric value is sent as the type. Only_Images and Only_Videos must
            // therefore keep values the server accepts as history types.
            history.type = MediaMode == Constant.MediaMode.All_Media ? Constant.HISTORYFORMEDIA : ((int)MediaMode).ToString();
            history.order = order;
            // Rows come ordered by update time, the same value that GetGroup and ModifiedDate are
            // built from.
            history.orderType = Constant.ORDERTYPE_UPDATED;
            manager.EncodeTransaction(history);
        }

        private void GetList(bool error, string str)
        {
            try
            {
                if (!error)
                {
                    DataSet ds = DataTableHelper.GetDataFromJSON(str, "");
                    // A reply lacking either table, or with an empty files table, is treated as
                    // the end of the list.
                    if (ds.Tables.Contains("ms_response") && ds.Tables.Contains("files") && ds.Tables["files"].Rows.Count > 0)
                    {
                        // MasterList is updated before SetDataToTable, because SetDataToTable
                        // saves MasterList as the cache file.
                        AppentDataToMasterList(ds.Tables["files"]);
                        SetDataToTable(ds.Tables["files"]);
                        return;
                    }
                    // No files on this page: the end of the list, or nothing at all to show.
                    NoMoreRows = true;
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The empty-list notice is shown only when nothing at all is loaded. On a
                        // later page, an empty reply only ends the list.
                        if (CurrentList != null && CurrentList.Rows.Count == 0)
                            ItemNotFoundGrid.Visibility = Visibility.Visible;
                    }));
                    AfterError();
                }
                else
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // A failed scroll page keeps the list and says so in the footer.
                        if (lblFetching.Visibility != Visibility.Visible)
                            lblError.Visibility = Visibility.Visible;
                        else
                            lblFetching.Text = "Unable to reach the server. Please ensure that you are connected to the internet before trying again.";
                        progressBar.Visibility = Visibility.Collapsed;
                        // The flags are cleared on the UI thread together with the progress bar,
                        // so a retry cannot start before the UI has been reset.
                        alreadyRequestSended = false;
                        isInScrollBarFetchingList = false;
                    }));
                }
            }
            catch (Exception ex)
            {
                AfterError();
                Utilityhelper.WriteToLogFile("UC_Media GetList+" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void AfterError()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                alreadyRequestSended = false;
                isInScrollBarFetchingList = false;
                progressBar.Visibility = Visibility.Collapsed;
                lblFetching.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// The first page becomes MasterList; later pages add the rows whose id is new.
        /// </summary>
        private void AppentDataToMasterList(DataTable dataTable)
        {
            if (MasterList == null)
            {
                // The first reply table itself becomes MasterList; later pages are added to it.
                MasterList = dataTable;
                return;
            }
            foreach (DataRow row in dataTable.Rows)
            {
                // Rows whose id is already present are skipped, so loading the same page twice
                // does not double MasterList.
                if (MasterList.Select("id='" + row["id"] + "'").Length == 0)
                    MasterList.ImportRow(row);
            }
        }

        /// <summary>
        /// Adds display rows for the page, shows them, starts their thumbnails and saves MasterList
        /// as the cache file of the mode and order.
        /// </summary>
        private void SetDataToTable(DataTable dataTable)
        {
            try
            {
                foreach (DataRow dr in dataTable.Rows)
                {
                    try
                    {
                        DataRow newRow = CurrentList.NewRow();
                        newRow["filename"] = dr["filename"].ToString();
                        newRow["id"] = dr["id"].ToString();
                        newRow["doc_type"] = dr["doc_type"].ToString();
                        // Server replies may come without a tags column; such rows get an empty
                        // tag list.
                        newRow["tags"] = dataTable.Columns.Contains("tags") ? dr["tags"].ToString() : string.Empty;
                        // updated_at is a numeric timestamp. A row whose value does not parse
                        // throws and is skipped by the inner catch, while the rest of the page
                        // still loads.
                        newRow["ModifiedDate"] = Utilityhelper.GetDateFormat(Utilityhelper.GetDateTime(Convert.ToInt64(dr["updated_at"].ToString())));
                        newRow["group"] = GetGroup(dr["updated_at"].ToString());
                        // Rows are added from the worker thread. Shown and changed on the UI
                        // thread only after AcceptChanges.
                        lock (CurrentList)
                        {
                            CurrentList.Rows.Add(newRow);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("UC_Media SetDataToTable+" + ex.Message, true, true, Utilityhelper.LogType.Error);
                    }
                }
                // Invoke waits for the UI thread, so the rows are visible and the flags cleared
                // before thumbnails start and the file is written.
                Dispatcher.Invoke(new Action(() =>
                {
                    CurrentList.AcceptChanges();
                    listview.Refresh();
                    SetUIAfterDataReceived();
                }));
                // Thumbnails fill preview_url in CurrentList as they arrive; until then rows show
                // the placeholder image.
                imageCache.UpdateImages(dataTable, Constant.CACHE_MEDIA, CurrentList);
                // The whole MasterList is rewritten on every page, including pages that came from
                // this same file.
                DataTable_ExportImport.SetDataSourceToFile(MasterList, Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName());
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media SetDataToTable+" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Items are grouped by the day they were last changed.
        /// </summary>
        private string GetGroup(string time)
        {
            DateTime date = Utilityhelper.GetDateTime(Convert.ToInt64(time));
            // Rows changed on the same day share a label and so fall into one group of the list.
            return Utilityhelper.GetMonth(date.Month) + " " + date.Day + ", " + date.Year;
        }

        private void SetUIAfterDataReceived()
        {
            progressBar.Visibility = Visibility.Collapsed;
            lblFetching.Visibility = Visibility.Collapsed;
            isInScrollBarFetchingList = false;
            alreadyRequestSended = false;
        }

        private void AddTagsNodeIfRequired()
        {
            // Search reads row["tags"] from every row, so the column has to exist even when the
            // server never sent it.
            if (MasterList != null && !MasterList.Columns.Contains("tags"))
                MasterList.Columns.Add("tags", typeof(string));
        }

        /// <summary>
        /// doc_type is a history type code ("4", "6") or a content type ("image/png", "video/mp4").
        /// </summary>
        private bool IsMatchingDocumentToMediaMode(string docType, Constant.MediaMode mode)
        {
            // Either form matches. Content types are compared by substring, ignoring case.
            bool image = docType == Constant.HISTORYFORIMAGES || docType.IndexOf(Constant.IMAGE_DOCTYPE, StringComparison.OrdinalIgnoreCase) >= 0;
            bool video = docType == Constant.HISTORYFORVIDEO || docType.IndexOf(Constant.VIDEO_DOCTYPE, StringComparison.OrdinalIgnoreCase) >= 0;
            if (mode == Constant.MediaMode.Only_Images)
                return image;
            if (mode == Constant.MediaMode.Only_Videos)
                return video;
            return image || video;
        }

        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            return UC_Videos.FindVisualChild<childItem>(obj);
        }
        #endregion

        #region Search
        /// <summary>
        /// Shows the loaded items whose name contains the search text, or that carry a tag starting
        /// with it ("#" optional). The history's tags become the searchable tag set.
        /// </summary>
        private void FilterMediaElements()
        {
            try
            {
                // Search covers only rows already loaded. Before the first load it does nothing.
                if (MasterList == null)
                    return;
                string search = _searchString.Trim();
                AddTagsNodeIfRequired();
                // The tag set is rebuilt from all loaded rows each time the search text changes.
                Hashtag.hashTagDataSet.Initialize(MasterList.Rows.Cast<DataRow>().Select(x => x["tags"].ToString()).ToList());
                // A null result is treated as no matching tags.
                var tags = (Hashtag.hashTagDataSet.GetTagsStartingWith(search.TrimStart('#')) ?? new System.Collections.Generic.List<Hashtag>()).Select(x => x.hashTag).ToList();

                SearchResultsList = AddColoumsToTable();
                DataTable matches = MasterList.Clone();
                foreach (DataRow row in MasterList.Rows)
                {
                    // Text starting with '#' matches tags only. Other text matches names as well
                    // as tags.
                    bool nameMatches = !search.StartsWith("#") && row["filename"].ToString().IndexOf(search, StringComparison.InvariantCultureIgnoreCase) >= 0;
                    // Tags are comma separated and compared whole, so "#pro" finds a row tagged
                    // "project" only through the tag set returned above.
                    bool tagMatches = row["tags"].ToString().Split(',').Any(t => tags.Contains(t, StringComparer.InvariantCultureIgnoreCase));
                    if (!nameMatches && !tagMatches)
                        continue;
                    matches.ImportRow(row);
                    DataRow newRow = SearchResultsList.NewRow();
                    DataRow[] shown = CurrentList.Select("id='" + row["id"] + "'");
                    if (shown.Length > 0)
                        newRow["preview_url"] = shown[0]["preview_url"];
                    newRow["filename"] = row["filename"].ToString();
                    newRow["id"] = row["id"].ToString();
                    newRow["doc_type"] = row["doc_type"].ToString();
                    newRow["tags"] = row["tags"].ToString();
                    newRow["ModifiedDate"] = Utilityhelper.GetDateFormat(Utilityhelper.GetDateTime(Convert.ToInt64(row["updated_at"].ToString())));
                    SearchResultsList.Rows.Add(newRow);
                }
                SearchResultsList.AcceptChanges();

                UC_Selection.Visibility = Visibility.Collapsed;
                MediaTypeAndSortGrid.Visibility = Visibility.Collapsed;
                listview.Visibility = Visibility.Collapsed;
                searchResultView.ItemsSource = SearchResultsList.DefaultView;
                searchResultView.Visibility = Visibility.Visible;
                ItemNotFoundGrid.Visibility = SearchResultsList.Rows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
                AreSearchResultsVisible = true;
                IsSearchResultsTextVisible = true;
                imageCache.UpdateImages(matches, Constant.CACHE_MEDIA, SearchResultsList);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media FilterMediaElements ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region List events
        private ListView VisibleList()
        {
            return AreSearchResultsVisible ? searchResultView : listview;
        }

        /// <summary>
        /// One or more selected items show the selection bar in place of the mode and sort bar.
        /// </summary>
        private void listview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                ListView list = (ListView)sender;
                int count = list.SelectedItems.Count;
                UC_Selection.Visibility = count > 0 ? Visibility.Visible : Visibility.Collapsed;
                // The mode and sort bar stays hidden while search results are shown, even with
                // nothing selected.
                MediaTypeAndSortGrid.Visibility = count > 0 || AreSearchResultsVisible ? Visibility.Collapsed : Visibility.Visible;
                if (count > 0)
                    UpdateSelectionUI(count == 1, (DataRowView)list.SelectedItem);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media listview_SelectionChanged" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void listview_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (mnuContextMenu != null)
                {
                    // The menu is emptied and closed first, so the items of the last right-click
                    // are not kept.
                    mnuContextMenu.Items.Clear();
                    mnuContextMenu.IsOpen = false;
                }
                int count = ((ListView)sender).SelectedItems.Count;
                if (count == 1)
                    CreateSingleItemMenu();
                else if (count > 1)
                    CreateItemMultipleItemMenu();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media listview_MouseRightButtonUp" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void listview_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CaptureHistory.Drag((ListView)sender, MasterList);
        }

        /// <summary>
        /// Also the Edit menu's action, called with null arguments.
        /// </summary>
        private void listview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click on an empty list does nothing.
                if (VisibleList().Items.Count > 0)
                    OpenSelectedFile(true);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media listview_MouseDoubleClick+" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion

        #region Open and download
        /// <summary>
        /// Edit: an image opens its saved project or file in the image editor, a video its project
        /// in the video editor (VideoAnnotation plan) or its file in the annotation window. Play: a
        /// video plays from disk or from its video_url, an image (GIF) opens from disk. A file that
        /// is not on disk is downloaded and opened.
        /// </summary>
        private void OpenSelectedFile(bool edit)
        {
            try
            {
                ListView list = VisibleList();
                DataRowView dr = (DataRowView)list.SelectedItem;
                if (dr == null)
                    return;
                Constant.MediaMode mode = GetSelectedItemType();
                bool video = mode == Constant.MediaMode.Only_Videos;
                string fileName = dr["filename"].ToString();
                string directory = video ? Constant.Path_TinTakeVideoDirectory : Constant.Path_TinTakeImageDirectory;
                // The analytics label is "EditVideo", "Edit" or "Play", by action and kind.
                CaptureHistory.SendToAnalytics(list, edit ? (video ? "EditVideo" : "Edit") : "Play");

                // Projects are stored under the media folder's projects folder, in a subfolder
                // named after the file without its extension.
                string projectFolder = directory + Constant.STR_PROJECTS + "\\" + Path.GetFileNameWithoutExtension(fileName);
                if (edit && Directory.Exists(projectFolder))
                {
                    FileInfo[] projects = new DirectoryInfo(projectFolder).GetFiles("*.tinytake");
                    // Only the first .tinytake file found is opened.
                    if (projects.Length > 0 && !video)
                    {
                        MS_Editor editor = new MS_Editor(Utilityhelper.CropSettings(), true);
                        editor.OpenProjectFromExplorer(projects[0]);
                        System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editor);
                        return;
                    }
                    if (projects.Length > 0)
                    {
                        if (conf == null)
                            conf = AppConfig.GetInstance();
                        if (conf.VideoAnnotation)
                        {
                            var videoEditor = Video_Annotation.MS_VideoEditor.Instance;
                            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(videoEditor);
                            videoEditor.Show();
                            videoEditor.OpenProjectFromExplorer(projects[0]);
                            return;
                        }
                        // Without the VideoAnnotation plan the premium dialog is shown, and the
                        // code then goes on to open the file itself or download it.
                        Utilityhelper.ShowPremiumDialogBox();
                    }
                }

                string localFile = directory + "\\" + fileName;
                if (File.Exists(localFile))
                {
                    if (edit && video)
                        Utilityhelper.OpenAnnotationWindow(localFile);
                    else if (edit)
                        Utilityhelper.OpenFile(localFile, true);
                    else if (video)
                        Utilityhelper.OpenWindowsPlayer(localFile);
                    else
                        Process.Start(localFile);
                    return;
                }
                if (video && !edit)
                {
                    DataRow[] rows = MasterList.Select("id='" + dr["id"] + "'");
                    // Streaming is used only when the server rows carry a video_url column;
                    // otherwise the file is downloaded.
                    if (rows.Length > 0 && MasterList.Columns.Contains("video_url"))
                    {
                        Utilityhelper.OpenWindowsPlayer(rows[0]["video_url"].ToString());
                        return;
                    }
                }
                // A file that is neither on disk nor streamable is downloaded and then opened.
                DownloadSelectedFile(true, mode);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media OpenSelectedFile" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void DownloadSelectedFile(bool open, Constant.MediaMode mode)
        {
            CaptureHistory.DownloadFiles(VisibleList(), MasterList, open, mode == Constant.MediaMode.Only_Videos ? "Videos" : "Images");
        }
        #endregion
    }
}
