/*
 * Shows the user's video history as a date-grouped, paged list, and connects its selection bar and
 * context menus to actions on the shared capture-history object. Loading runs on a worker thread.
 * Each page is sliced from a cache file chosen by the sort order; when the cache has nothing for
 * that page, it is requested from the server, whose reply arrives in GetList. Every loaded page is
 * merged into MasterList, which holds the full server rows and is rewritten to the cache file. It
 * is also copied into CurrentList, the display rows bound to the list through a view grouped on
 * the "group" column. A static in-flight flag blocks a new load while set, and scrolling to the
 * bottom asks for the next page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using SimpleShareWPF.Helpers;
using Microsoft.Win32;
using SimpleShareWPF.engine;
using SimpleShareWPF.Parsing;
using System.Timers;
using SimpleShareWPF.Configuration;
using Drawing = System.Drawing;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_Videos.xaml
    /// </summary>
    public partial class UC_Videos : UserControl
    {
        /// <summary>
        /// Guards Dispose so that Clear runs on the first call only.
        /// </summary>
        bool disposed = false;
        /// <summary>
        /// Static, so every instance shares it. The loading worker sets it, and the UI thread
        /// clears it in SetUIAfterDataReceived, AfterError or the error path of GetList. While it
        /// is true, UpdateList, refresh and scroll paging do nothing.
        /// </summary>
        public static bool alreadyRequestSended = false;
        /// <summary>
        /// One-based page number. Page n covers MasterList indexes (n-1)*ROWSCOUNT up to
        /// n*ROWSCOUNT-1 and is sent as the view of a server request. UpdateList resets it to 1,
        /// scrolling raises it, and a failed scroll fetch lowers it again.
        /// </summary>
        int offsetValue = 1;
        /// <summary>
        /// True from the moment a scroll-triggered fetch starts until its result or failure is
        /// handled, so later scroll events don't start another page.
        /// </summary>
        Boolean isInScrollBarFetchingList = false;
        public MS_CaptureHistory CaptureHistory;
        /// <summary>
        /// Sort column and direction sent to the server. UpdateList sets both together from the
        /// ascending-sort setting.
        /// </summary>
        string orderType = "";
        string order = "";
        /// <summary>
        /// Last context menu built; it is emptied and closed before a new one replaces it.
        /// </summary>
        public System.Windows.Controls.ContextMenu mnuContextMenu;
        private Separator losepMenuSeparator;

        /// <summary>
        /// Full rows as received from the server or read from the cache file. These include columns
        /// the display table lacks, such as size and video_url. Menu actions, playback and
        /// selection details look rows up here by id.
        /// </summary>
        DataTable MasterList;
        object lockUpdateImages = new object();

        /// <summary>
        /// State of the date group being built as rows are added in list order: its member count,
        /// year, month, the distinct days it covers in arrival order, and the time of its first
        /// row. A year of 0 means no group exists yet.
        /// </summary>
        int currentGroupMemberCount = 0;
        int lastGroupYear = 0;
        int lastGroupMonth = 0;
        List<int> lastGroupDays = new List<int>();
        DateTime LastGroupTime = new DateTime();
        int MinGroupvalue = 0;

        /// <summary>
        /// Name of the current group as stored in CurrentList's group column; it is needed to
        /// rename those rows when the group widens to cover another day.
        /// </summary>
        string lastGroupName = string.Empty;
        /// <summary>
        /// Set when the server returns an empty page or reports an empty history; scroll paging
        /// requests no pages while it is true.
        /// </summary>
        bool NoMoreRows = false;


        /// <summary>
        /// Display table bound to the list, with columns preview_url, filename, ModifiedDate, id
        /// and group. Rows are added under a lock on the table itself.
        /// </summary>
        DataTable CurrentList;
        /// <summary>
        /// Loads preview images for newly added rows; its worker thread is aborted on reload and on
        /// Clear.
        /// </summary>
        ImageCache imageCache;
        /// <summary>
        /// Worker that runs the current page load; UpdateList and Clear abort it.
        /// </summary>
        Thread backgroundThread;
        /// <summary>
        /// Builds the styled menu items used by both right-click menus.
        /// </summary>
        private ContextMenuHelper contextMenuHelper = null;
        private MS_CaptureHistory mS_CaptureHistory;

        /// <summary>
        /// Builds the control and starts loading page 1 at once; any exception in these steps is
        /// logged, and the steps after it are skipped.
        /// </summary>
        public UC_Videos(MS_CaptureHistory mS_CaptureHistory)
        {
            try
            {
                InitializeComponent();
                // Clears the shared flag, so a load still marked in flight by an earlier instance
                // does not block this instance's first load.
                UC_Videos.alreadyRequestSended = false;
                this.CaptureHistory = mS_CaptureHistory;
                // The image cache must exist before UpdateList, which reads its worker thread.
                this.imageCache = new ImageCache();
                UC_Sort.captureHistory = mS_CaptureHistory;
                UpdateList();
                this.contextMenuHelper = new ContextMenuHelper(mS_CaptureHistory);
                // Labels and event hookups for the selection bar's menus are set up after the
                // first load has already started on its worker.
                CreateHeaderEvents();
                this.imageRefresh.MouseLeftButtonUp += imageRefresh_MouseLeftButtonUp;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos =" + ex.Message, true);
            }
        }

        /// <summary>
        /// Forwards a click on the refresh image to the same handler that the retry button and
        /// upload updates use.
        /// </summary>
        void imageRefresh_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            imgRefresh_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// Replaces CurrentList with a new empty table and binds a fresh grouped view to the list.
        /// It then resets all grouping state, so the next row added starts a new group.
        /// </summary>
        private void CleanCurrentList()
        {
            try
            {
                // ItemsSource is detached first, because WPF throws on Items.Clear while a list is
                // bound through ItemsSource.
                listview.ItemsSource = null;
                CurrentList = AddColoumsToTable(this.CurrentList);
                listview.Items.Clear();
                // The default view of the table's DataView gets a group description on the "group"
                // column, so rows with equal group text appear under one header.
                ICollectionView view = CollectionViewSource.GetDefaultView(this.CurrentList.DefaultView);
                view.GroupDescriptions.Add(new PropertyGroupDescription("group"));
                listview.ItemsSource = view;
                currentGroupMemberCount = 0;
                lastGroupYear = 0;
                lastGroupMonth = 0;
                lastGroupDays = new List<int>();
                LastGroupTime = new DateTime();
                MinGroupvalue = 0;
                lastGroupName = string.Empty;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos CleanCurrentList =" + ex.Message, true);
            }
        }

        /// <summary>
        /// Starts a worker that fills page offsetValue, and does nothing when a request is already
        /// in flight. The worker first tries the cached slice and falls back to the server when
        /// that slice is null or empty. This happens, for example, when the cache file is missing
        /// or the requested page lies past the cached rows.
        /// </summary>
        private void GetDataFromCache(int offsetValue)
        {
            try
            {
                if (!UC_Videos.alreadyRequestSended)
                {
                    backgroundThread = new Thread(delegate ()
                    {
                        try
                        {
                            // The flag is set on the worker and stays set until the UI thread
                            // clears it, after the page is shown or the load fails.
                            UC_Videos.alreadyRequestSended = true;
                            // Makes sure the cache folder exists before the cache file is read
                            // here or written later by SetDataToTable.
                            Utilityhelper.CreateDirectory(Constant.Constant.Path_ApplicationData_CacheFolder);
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
                        catch (Exception ex)
                        {
                            // A failure here clears only the flag; the progress bar and fetching
                            // label keep their current state.
                            alreadyRequestSended = false;
                            Utilityhelper.WriteToLogFile("UC_Videos GetDataFromCache+" + ex.Message, true);
                        }
                    });

                    backgroundThread.SetApartmentState(ApartmentState.STA);
                    backgroundThread.Start();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos GetDataFromCache =" + ex.Message, true);
            }
        }

        /// <summary>
        /// Reloads MasterList from the cache file for the current sort and returns page offsetValue
        /// of it, as a table with MasterList's columns. It returns null when the file is missing or
        /// unreadable, when CurrentList already holds as many rows as MasterList, or on any
        /// exception. For page 3, the loop imports indexes 2*ROWSCOUNT to 3*ROWSCOUNT-1 and stops
        /// early at the end of the table, so a page past the end comes back empty.
        /// </summary>
        private DataTable GetDataFromCache_FilterOrder(int offsetValue)
        {
            DataTable charImageList = null;
            try
            {
                string FileName = GetFileName();
                string fileLocation = Constant.Constant.Path_ApplicationData_CacheFolder + "\\" + FileName;

                if (File.Exists(fileLocation))
                {
                    if (this.MasterList == null)
                    {
                        this.MasterList = new DataTable();
                    }
                    charImageList = new DataTable();
                    // Each call replaces the MasterList held in memory with the file's content.
                    this.MasterList = DataTable_ExportImport.GetDataSourceFromFile(fileLocation);
                    if (this.MasterList != null)
                    {
                        // Clone copies only the column schema, so the page table starts empty and
                        // ImportRow fills it.
                        charImageList = this.MasterList.Clone();
                        if (!(this.CurrentList.Rows.Count == this.MasterList.Rows.Count))
                        {
                            // The row-count comparison above means that once every cached row is
                            // displayed, the next page is fetched from the server instead of from
                            // this file.
                            for (int i = (((offsetValue * Constant.Constant.ROWSCOUNT) - Constant.Constant.ROWSCOUNT)); i < (offsetValue * Constant.Constant.ROWSCOUNT); i++)
                            {
                                if (this.MasterList.Rows.Count > i)
                                {
                                    charImageList.ImportRow(this.MasterList.Rows[i]);
                                }
                                else
                                {
                                    break;
                                }
                            }
                            return charImageList;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos GetDataFromCache_FilterOrder+" + ex.Message, true);
            }
            charImageList = null;
            return null;
        }

        /// <summary>
        /// Picks the cache file name from the sort setting: "10000" when videos sort descending,
        /// "00001" when ascending, and "10000" if reading the setting throws. The refresh, upload
        /// and delete handlers use the same two names.
        /// </summary>
        private string GetFileName()
        {
            try
            {
                AppConfig ASSetting = AppConfig.GetInstance();
                if (!ASSetting.StortAscending_Videos)
                {
                    return "10000";
                }
                else if (ASSetting.StortAscending_Videos)
                {
                    return "00001";
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetFileName= " + ex.Message, true);
            }
            return "10000";

        }

        /// <summary>
        /// Ignores the table passed in and returns a new table with the five display columns. For
        /// preview_url, the third argument is a packed resource path to a generic file image.
        /// </summary>
        private DataTable AddColoumsToTable(DataTable CurrentList)
        {
            CurrentList = new DataTable();
            CurrentList = DataTableHelper.AddColumnsToDT("preview_url", CurrentList, "/SimpleShare(WPF);component/Resource/file_image.png");
            CurrentList = DataTableHelper.AddColumnsToDT("filename", CurrentList, "");
            CurrentList = DataTableHelper.AddColumnsToDT("ModifiedDate", CurrentList, "");
            CurrentList = DataTableHelper.AddColumnsToDT("id", CurrentList, "");
            CurrentList = DataTableHelper.AddColumnsToDT("group", CurrentList, "");
            return CurrentList;
        }

        /// <summary>
        /// Asks the server for page offsetValue of the history with type "6" and the current order
        /// fields. Each request uses a new transaction manager, whose GetHistory event delivers the
        /// reply to GetList.
        /// </summary>
        private void GetDataFromServer(int offsetValue)
        {
            SSTransactionManager sSTransactionManager = new SSTransactionManager();
            sSTransactionManager.GetHistory += new SSTransactionManager.GetHistoryHandler(GetList);
            GetHistory history = new GetHistory();
            history.view = offsetValue;
            history.type = "6";
            history.order = order;
            history.orderType = orderType;
            sSTransactionManager.EncodeTransaction(history);
        }

        /// <summary>
        /// Handles the server reply. On success with a files table, the rows are merged into
        /// MasterList and shown, and an empty files table marks the end of the history. Without a
        /// files table, a total_count of "0" marks the history as empty and shows the no-data label
        /// if nothing is listed yet. Every other outcome only resets the loading UI through
        /// AfterError.
        /// </summary>
        private void GetList(Boolean error, String str)
        {
            if (!error)
            {
                var ds = DataTableHelper.GetDataFromJSON(str, "");
                if (ds.Tables.Contains("ms_response") == true)
                {
                    if (ds.Tables.Contains("files"))
                    {
                        // The merge must come before SetDataToTable, because that method writes
                        // MasterList to the cache file.
                        AppentDataToMasterList(ds.Tables["files"]);
                        SetDataToTable(ds.Tables["files"]);
                        // An empty page still passes through SetDataToTable, which resets the
                        // loading UI and rewrites the cache before the end of the history is
                        // recorded here.
                        if (ds.Tables["files"].Rows.Count == 0)
                        {
                            NoMoreRows = true;
                            AfterError();
                        }
                    }
                    else
                    {
                        if (ds.Tables["ms_response"].Rows.Count > 0 && ds.Tables["ms_response"].Rows[0]["total_count"].ToString().Trim() == "0")
                        {
                            if (this.CurrentList != null && this.CurrentList.Rows.Count == 0)
                            {
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    lblError.Visibility = Visibility.Collapsed;
                                    lblNoData.Visibility = Visibility.Visible;
                                }));
                            }

                            NoMoreRows = true;
                            AfterError();
                        }
                        else
                        {
                            AfterError();
                        }
                    }
                }
                else
                {
                    AfterError();
                }
            }
            else
            {

                // On the error path, UI work is queued to the dispatcher, because this reply can
                // arrive off the UI thread.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // A hidden fetching label means a first-page load, so the error label is
                    // shown. A visible one means a scroll fetch: the label text becomes the
                    // connection message, and the page number steps back so the next scroll
                    // requests the same page again.
                    if (lblFetching.Visibility != Visibility.Visible)
                    {
                        lblError.Visibility = Visibility.Visible;
                        AfterError();
                    }
                    else
                    {
                        lblFetching.Text = "Unable to reach the server. Please ensure that you are connected to the internet before trying again.";
                        // For example, if page 3 fails, offsetValue drops from 3 to 2, and the
                        // next scroll to the bottom raises it to 3 and asks for that page once
                        // more.
                        offsetValue--;
                    }
                    progressBar.Visibility = Visibility.Collapsed;
                    UC_Videos.alreadyRequestSended = false;
                    isInScrollBarFetchingList = false;

                }));
            }


        }

        /// <summary>
        /// Ends a load that added no rows. On the UI thread it clears both in-flight flags and
        /// hides the progress bar and fetching label, leaving the listed rows untouched.
        /// </summary>
        void AfterError()
        {

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                UC_Videos.alreadyRequestSended = false;
                isInScrollBarFetchingList = false;
                progressBar.Visibility = Visibility.Collapsed;
                lblFetching.Visibility = Visibility.Collapsed;
            }));
        }

        /// <summary>
        /// The first table received becomes MasterList itself. Later tables add only rows whose id
        /// is not yet present, so a page received twice adds no duplicate rows.
        /// </summary>
        void AppentDataToMasterList(DataTable dataTable)
        {
            if (this.MasterList == null)
            {
                this.MasterList = new DataTable();
                this.MasterList = dataTable;
            }
            else
            {
                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow dr = dataTable.Rows[i];
                    DataRow[] drs = this.MasterList.Select("id=" + dr["id"]);
                    if (drs.Count() == 0)
                    {
                        this.MasterList.ImportRow(dr);
                    }
                }
            }
        }

        /// <summary>
        /// Queues the state that follows a successful load: the list becomes visible, the progress
        /// bar and fetching label are hidden, and both in-flight flags are cleared so paging and
        /// refresh work again.
        /// </summary>
        void SetUIAfterDataReceived()
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {

                    progressBar.Visibility = Visibility.Collapsed;
                    lblFetching.Visibility = Visibility.Collapsed;
                    listview.Visibility = Visibility.Visible;
                    isInScrollBarFetchingList = false;
                    UC_Videos.alreadyRequestSended = false;
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("SetUIAfterDataReceived" + ex.Message, true);
                }
            }));
        }

        /// <summary>
        /// Copies each received row into a display row in CurrentList. Then, on the UI thread, it
        /// commits and refreshes the list, starts image loading and writes MasterList to the cache
        /// file for the current sort. Rows must arrive in list order, because GetGroup builds
        /// groups from consecutive rows and may rename groups of rows already added.
        /// </summary>
        private void SetDataToTable(DataTable dataTable)
        {

            try
            {
                // CleanCurrentList normally creates the table; this branch covers a call that
                // comes before it.
                if (CurrentList == null)
                {
                    CurrentList = AddColoumsToTable(this.CurrentList);
                }
                foreach (DataRow dr in dataTable.Rows)
                {
                    try
                    {
                        DataRow newDaRow = CurrentList.NewRow();
                        newDaRow["filename"] = dr["filename"].ToString();
                        // Every video row starts with the default video icon as its preview.
                        newDaRow["preview_url"] = "/SimpleShare(WPF);component/icons/Common/default_video.png";
                        // updated_at is parsed as a 64-bit number. A non-numeric value throws, and
                        // the per-row catch logs it and skips only that row.
                        newDaRow["ModifiedDate"] = FormatTime(dr["updated_at"].ToString());
                        newDaRow["group"] = GetGroup(dr["updated_at"].ToString());
                        newDaRow["id"] = dr["id"].ToString();
                        lock (CurrentList)
                        {
                            CurrentList.Rows.Add(newDaRow);
                        }
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("UC_Videos SetDataToTable+" + ex.Message, true);
                    }
                }

                // Invoke blocks until the UI thread has committed the rows and refreshed the list,
                // so that happens before image loading starts and the cache file is written.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CurrentList.AcceptChanges();
                    listview.Refresh();
                    SetUIAfterDataReceived();
                }));
                imageCache.UpdateImages(dataTable, "01010101", CurrentList);
                // The file is rewritten after every page, so it holds all rows loaded so far in
                // the current sort.
                string fileName = Constant.Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
                DataTable_ExportImport.SetDataSourceToFile(this.MasterList, fileName);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos SetDataToTable+" + ex.Message, true);
            }
        }

        /// <summary>
        /// Returns the group label for a row's updated_at time. With no group yet (year 0), a new
        /// group starts. Otherwise the row joins the current group if GetGroupTime allows it, and
        /// an empty answer starts a new group with this row.
        /// </summary>
        private string GetGroup(string time)
        {
            string group = string.Empty;
            DateTime date = Utilityhelper.GetDateTime(Convert.ToInt64(time));

            if (lastGroupYear == 0)
            {
                return group = GetGroupTime(date, this.LastGroupTime, true);
            }
            else
            {
                string tmpGroup = GetGroupTime(date, this.LastGroupTime, false);
                if (tmpGroup == string.Empty)
                {
                    tmpGroup = GetGroupTime(date, this.LastGroupTime, true);
                }
                return group = tmpGroup;
            }
        }

        /// <summary>
        /// With New set, starts a group at imageTime with one member and one day, named from
        /// Utilityhelper.GetMonth, the day and the year. Otherwise a row joins if it has the same
        /// year and month and the group either has fewer than 4 members or already covers its day;
        /// other rows get an empty name. Example with days 10, 10, 8 of one month: the first row
        /// gets "month 10, year", the second keeps that name, and the third makes "month 10 - 8,
        /// year" and renames both earlier rows.
        /// </summary>
        private string GetGroupTime(DateTime imageTime, DateTime LastGroupTime, bool New)
        {
            string name = string.Empty;
            if (New)
            {
                currentGroupMemberCount = 0;
                this.lastGroupDays = new List<int>();

                this.lastGroupYear = imageTime.Year;
                this.lastGroupMonth = imageTime.Month;
                this.lastGroupDays.Add(imageTime.Day);
                this.LastGroupTime = imageTime;
                name = this.lastGroupName = Utilityhelper.GetMonth(lastGroupMonth) + " " + imageTime.Day.ToString() + ", " + lastGroupYear;
                currentGroupMemberCount++;

            }
            else if (lastGroupYear == imageTime.Year && lastGroupMonth == imageTime.Month && lastGroupDays[lastGroupDays.Count - 1] == imageTime.Day && !lastGroupDays.Contains(imageTime.Day))
            {

                name = this.lastGroupName = Utilityhelper.GetMonth(lastGroupMonth) + " " + imageTime.Day.ToString() + ", " + lastGroupYear;
                currentGroupMemberCount++;

            }
            else if (lastGroupYear == imageTime.Year && lastGroupMonth == imageTime.Month && (currentGroupMemberCount < 4 || lastGroupDays.Contains(imageTime.Day)))
            {
                currentGroupMemberCount++;
                if (!lastGroupDays.Contains(imageTime.Day))
                {
                    lastGroupDays.Add(imageTime.Day);
                    // The first and last days follow arrival order, so a descending list reads "10
                    // - 8" and an ascending one "8 - 10".
                    name = Utilityhelper.GetMonth(lastGroupMonth) + " " + lastGroupDays[0] + " - " + lastGroupDays[lastGroupDays.Count - 1] + ", " + lastGroupYear;
                    ReplaceGroupName(lastGroupName, name);
                    lastGroupName = name;

                }
                else
                {
                    // A row on a day already covered keeps the current name and adds no day.
                    name = this.lastGroupName;
                    return name;
                }
            }
            return name;
        }

        /// <summary>
        /// Sets the group column of every CurrentList row whose group equals the old name to the
        /// new name, so all rows of a widened group stay under one header. On an error, this is
        /// logged and the rows keep the old name.
        /// </summary>
        private void ReplaceGroupName(string lastGroupName, string group)
        {
            try
            {
                var selectedRows = CurrentList.Select("group='" + lastGroupName + "'");
                for (int i = 0; i < selectedRows.Count(); i++)
                {
                    selectedRows[i]["group"] = group;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ReplaceGroupName=" + ex.Message, true);

            }
        }

        /// <summary>
        /// Reads updated_at as a 64-bit number, converts it to a DateTime and formats it, using
        /// Utilityhelper for both steps.
        /// </summary>
        private string FormatTime(string time)
        {
            return Utilityhelper.GetDateFormat(Utilityhelper.GetDateTime(Convert.ToInt64(time)));
        }



        /// <summary>
        /// Reloads from page 1 unless a load is in flight. It stops running loaders, sets the
        /// server order from the ascending-sort setting, hides the error and no-data labels, and
        /// drops MasterList so the cache file is read again. It then empties the display, shows the
        /// progress bar and starts the load.
        /// </summary>
        public void UpdateList()
        {
            if (!UC_Videos.alreadyRequestSended)
            {
                if (backgroundThread != null)
                {
                    // Any earlier page loader and image worker are aborted before the tables they
                    // feed are replaced.
                    backgroundThread.Abort();
                }
                if (imageCache.backgroundThread != null)
                {
                    imageCache.backgroundThread.Abort();
                    imageCache.inProcess = false;
                }
                offsetValue = 1;
                AppConfig ASSetting = AppConfig.GetInstance();
                if (!ASSetting.StortAscending_Videos)
                {

                    orderType = "updated_at";
                    order = "desc";
                }
                else if (ASSetting.StortAscending_Videos)
                {
                    orderType = "updated_at";
                    order = "asc";
                }
                lblError.Visibility = Visibility.Collapsed;
                lblNoData.Visibility = Visibility.Collapsed;
                MasterList = null;
                CleanCurrentList();
                progressBar.Visibility = Visibility.Visible;
                if (this.listview != null)
                {
                    GetDataFromCache(offsetValue);
                }
            }
        }

        /// <summary>
        /// A double-click opens the selected video for editing, provided the list has items.
        /// </summary>
        private void listview_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (this.listview != null && this.listview.Items.Count > 0)
                {
                    EditSelectedFile();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos listview_MouseDoubleClick+" + ex.Message, true);
            }
        }

        /// <summary>
        /// Opens the selected video for editing. If a project folder exists (under the video
        /// directory's projects folder, named after the file without its extension) and video
        /// annotation is enabled, the first *.tinytake file opens in the video editor. With
        /// annotation disabled, the premium dialog appears and the checks below still run. A local
        /// copy of the file then opens in the annotation window; otherwise the file is downloaded
        /// with open set to true.
        /// </summary>
        private void EditSelectedFile()
        {
            try
            {
                AppConfig ASSetting = AppConfig.GetInstance();
                CaptureHistory.SendToAnalytics(listview, "EditVideo");
                // With no selection the cast yields null, and the indexer below throws; the catch
                // logs it.
                DataRowView dr = (DataRowView)listview.SelectedItem;
                string Foldername = System.IO.Path.GetFileNameWithoutExtension(dr["filename"].ToString());

                string filename = Constant.Constant.Path_TinTakeVideoDirectory + Constant.Constant.STR_PROJECTS + "\\" + Foldername;
                if (System.IO.Directory.Exists(filename))
                {
                    if (ASSetting != null && ASSetting.VideoAnnotation)
                    {
                        DirectoryInfo direcotryInfo = new DirectoryInfo(filename);
                        FileInfo[] tinytakeFile = direcotryInfo.GetFiles("*.tinytake");
                        if (tinytakeFile.Length > 0 && File.Exists(tinytakeFile[0].FullName))
                        {
                            var _editor = Video_Annotation.MS_VideoEditor.Instance;
                            // Enables keyboard input in the editor window while it is shown
                            // modelessly next to Windows Forms hosting.
                            System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(_editor);
                            _editor.Show();
                            _editor.OpenProjectFromExplorer(tinytakeFile[0]);
                            return;
                        }
                    }
                    else
                    {
                        Utilityhelper.ShowPremiumDialogBox();
                    }
                }
                filename = Constant.Constant.Path_TinTakeVideoDirectory + "\\" + dr["filename"];
                if (File.Exists(filename))
                {
                    Utilityhelper.OpenAnnotationWindow(filename);
                    return;
                }
                DownloadSelectedFile(true);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("EditSelectedFile" + ex.Message, true);
            }
        }

        /// <summary>
        /// Plays the selected video. A local copy under the video directory is handed to the
        /// Windows player helper; otherwise the video_url of the MasterList row matching the
        /// selected id is used. With no selection or no matching row, nothing plays.
        /// </summary>
        private void OpenSelectedFile()
        {
            try
            {
                CaptureHistory.SendToAnalytics(listview, "Play");
                var item = listview.SelectedItem;
                DataRowView dr = (DataRowView)item;
                String filename;
                if (dr != null)
                {
                    filename = Constant.Constant.Path_TinTakeVideoDirectory + "\\" + dr["filename"];
                    if (File.Exists(filename))
                    {
                        Utilityhelper.OpenWindowsPlayer(filename);
                    }
                    else
                    {
                        DataRowView selectedRow = (DataRowView)listview.SelectedItems[0];
                        DataRow[] drs = MasterList.Select("id='" + selectedRow["id"] + "'");
                        if (drs.Count() > 0)
                        {
                            string f = drs[0]["video_url"].ToString();
                            Utilityhelper.OpenWindowsPlayer(f);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenSelectedFile" + ex.Message, true);
            }
        }

        /// <summary>
        /// Gives the list and MasterList to the capture-history drag helper on every left-button
        /// press.
        /// </summary>
        private void listview_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            CaptureHistory.Drag(listview, MasterList);
        }


        /// <summary>
        /// With one item selected, shows the selection bar with that item's size; with several,
        /// shows it with a file count; with none, shows the sort bar.
        /// </summary>
        private void listview_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int count = listview.SelectedItems.Count;

                if (count == 1)
                {
                    SelectionChangeUI();
                    UpdateSelectionUI(true);

                }
                else if (count > 1)
                {
                    SelectionChangeUI();
                    UpdateSelectionUI(false);

                }
                else
                {
                    SelectionChangeUI(false);
                }
                if (this.Cursor == Cursors.Hand)
                {
                    MessageBox.Show("hand");
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("listview_SelectionChanged" + ex.Message, true);
            }

        }

        /// <summary>
        /// Searches the visual tree depth first and returns the first descendant of type childItem,
        /// or null if there is none. It is used to find the list's ScrollViewer when no scroll
        /// event supplies one.
        /// </summary>
        public static childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the context menu when the right button is released. The previous menu is
        /// emptied and closed, then a single-item or multiple-item menu is built and opened; with
        /// nothing selected, no menu opens.
        /// </summary>
        private void listview_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (mnuContextMenu != null)
                {
                    mnuContextMenu.Items.Clear();
                    mnuContextMenu.IsOpen = false;
                }
                int count = listview.SelectedItems.Count;
                if (count == 1)
                {
                    CreateSingleItemMenu();
                }
                else if (count > 1)
                {
                    CreateItemMultipleItemMenu();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("listview_MouseRightButtonUp" + ex.Message, true);
            }

        }

        /// <summary>
        /// The selection bar and the sort bar occupy the same place, and this makes exactly one of
        /// them visible.
        /// </summary>
        private void SelectionChangeUI(bool selected = true)
        {
            if (selected)
            {
                this.UC_Selection.Visibility = Visibility.Visible;
                this.UC_Sort.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.UC_Selection.Visibility = Visibility.Collapsed;
                this.UC_Sort.Visibility = Visibility.Visible;
            }
        }

        private void chkBoxfileItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Requests the next page when the list is scrolled to within one unit of the bottom, the
        /// vertical scrollbar is showing, and no scroll fetch, end of history or in-flight load
        /// blocks it. Page 1000 is the last page reached by scrolling. Because only a visible
        /// scrollbar triggers paging, a first page that fits without scrolling loads nothing more
        /// here.
        /// </summary>
        private void listview_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            try
            {
                if (offsetValue != 1000 && !isInScrollBarFetchingList)
                {
                    ScrollViewer scrollViewer = null;
                    if (e != null)
                    {
                        scrollViewer = e.OriginalSource as ScrollViewer;
                    }
                    else
                    {
                        // When called without event args, the ScrollViewer is found inside the
                        // list itself.
                        scrollViewer = FindVisualChild<ScrollViewer>(listview);
                    }

                    if (scrollViewer.ComputedVerticalScrollBarVisibility != Visibility.Collapsed)
                    {
                        if (scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight - 1)
                        {
                            if (!NoMoreRows && !UC_Videos.alreadyRequestSended)
                            {
                                isInScrollBarFetchingList = true;
                                offsetValue++;
                                lblFetching.Text = "Please wait...";
                                lblFetching.Visibility = System.Windows.Visibility.Visible;
                                GetDataFromCache(offsetValue);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Videos listview_ScrollChanged+" + ex.Message, true);
            }
        }


        /// <summary>
        /// Deletes both cache file names under the cache folder path and reloads through
        /// UpdateList. While a load is in flight it does nothing, and the cache files are left as
        /// they are.
        /// </summary>
        public void imgRefresh_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!UC_Videos.alreadyRequestSended)
                {
                    lblFetching.Visibility = System.Windows.Visibility.Collapsed;
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "10000");
                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "00001");
                    UpdateList();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("imgRefresh_MouseLeftButtonUp=" + ex.Message, true);
            }

        }

        /// <summary>
        /// Routes clicks from the selection bar's menus by their header text. The headers set in
        /// CreateHeaderEvents must match these labels exactly, and a header with no matching label
        /// does nothing.
        /// </summary>
        void mnuClick_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var item = sender as MenuItem;
                if (item != null)
                {
                    switch (item.Header.ToString())
                    {
                        case "Play":
                            lmiPlayMenu_Click(null, null);
                            break;
                        case "Copy link to clipboard":
                            lmiCopyClipBoardMenu_Click(null, null);
                            break;
                        case "Download":
                            lmiDownloadMenu_Click(null, null);
                            break;
                        case "Delete":
                            lmiDeleteMenu_Click(null, null);
                            break;
                        case "Upload to YouTube":
                            lmiUploadYoutubeMenu_Click(null, null);
                            break;
                        case "Edit":
                            EditSelectedFile();
                            break;
                        case "Get Link or Embed Code":
                            lmiGetEmbedMenu_Click(null, null);
                            break;

                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("mnuClick_Click" + ex.Message, true);
            }

        }

        /// <summary>
        /// Labels the selection bar's single-item and multiple-item menu entries and attaches
        /// mnuClick_Click to each one. The labels also serve as the keys that mnuClick_Click
        /// switches on, so renaming one here requires the matching case to change too.
        /// </summary>
        void CreateHeaderEvents()
        {
            try
            {
                if (UC_Selection != null)
                {
                    UC_Selection.mnuPlay.Header = "Play";
                    UC_Selection.mnuEdit.Header = "Edit";
                    UC_Selection.mnuCopyclipboard.Header = "Copy link to clipboard";
                    UC_Selection.mnuDownload.Header = "Download";
                    UC_Selection.mnuUploadYoutube.Header = "Upload to YouTube";
                    UC_Selection.mnuDelete.Header = "Delete";
                    UC_Selection.mnuEmbed.Header = "Get Link or Embed Code";

                    // Multiple Selection Grid
                    UC_Selection.mnuCopyclipboard_Multi.Header = "Copy link to clipboard";
                    UC_Selection.mnuDownload_Multi.Header = "Download";
                    UC_Selection.mnuDelete_Multi.Header = "Delete";



                    // Header Events
                    UC_Selection.mnuPlay.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuEdit.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuCopyclipboard.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuDownload.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuUploadYoutube.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuDelete.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);

                    //  Multiple Events

                    UC_Selection.mnuCopyclipboard_Multi.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuDownload_Multi.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuDelete_Multi.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);
                    UC_Selection.mnuEmbed.Click += new System.Windows.RoutedEventHandler(mnuClick_Click);

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateHeaderEvents" + ex.Message, true);
            }
        }

        /// <summary>
        /// Clicking the link grid copies the selected files' links, the same as the menu entry.
        /// </summary>
        private void linkGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            lmiCopyClipBoardMenu_Click(null, null);
        }

        /// <summary>
        /// Clicking this grid deletes the selected files through the capture-history object.
        /// </summary>
        private void editImageGrid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            lmiDeleteMenu_Click(null, null);
        }
        /// <summary>
        /// Builds and opens at once the menu for several selected items: copy link, download, a
        /// separator, then delete, styled from resources. The menu becomes the list's ContextMenu
        /// and is placed on the list.
        /// </summary>
        private void CreateItemMultipleItemMenu()
        {
            try
            {
                mnuContextMenu = new System.Windows.Controls.ContextMenu();
                mnuContextMenu.Style = (Style)this.FindResource("contextMenuStyle");
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Copy link to clipboard", "SimpleTopMenuItem", lmiCopyClipBoardMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem", lmiDownloadMenu_Click));
                losepMenuSeparator = new Separator();
                losepMenuSeparator.Style = (Style)this.FindResource("SimpleSeparator");
                mnuContextMenu.Items.Add(losepMenuSeparator);
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem", lmiDeleteMenu_Click));

                listview.ContextMenu = mnuContextMenu;
                mnuContextMenu.PlacementTarget = listview;
                mnuContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message, true);
            }
        }

        /// <summary>
        /// Builds and opens at once the menu for one selected item: play, edit, copy link, embed
        /// code, download, upload to YouTube, a separator, then delete.
        /// </summary>
        private void CreateSingleItemMenu()
        {
            try
            {
                mnuContextMenu = new System.Windows.Controls.ContextMenu();
                mnuContextMenu.Style = (Style)this.FindResource("contextMenuStyle");
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Play", "SimpleTopMenuItem", lmiPlayMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Edit", "SimpleMenuItem", lmiEditMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Copy link to clipboard", "SimpleMenuItem", lmiCopyClipBoardMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Get Link or Embed Code", "SimpleMenuItem", lmiGetEmbedMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem", lmiDownloadMenu_Click));
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Upload to YouTube", "SimpleMenuItem", lmiUploadYoutubeMenu_Click));

                losepMenuSeparator = new Separator();
                losepMenuSeparator.Style = (Style)this.FindResource("SimpleSeparator");
                mnuContextMenu.Items.Add(losepMenuSeparator);
                mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem", lmiDeleteMenu_Click));


                listview.ContextMenu = mnuContextMenu;
                mnuContextMenu.PlacementTarget = listview;
                mnuContextMenu.IsOpen = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message, true);
            }
        }

        /// <summary>
        /// Asks the capture-history object for the embed code of the selection, passing MasterList
        /// so it can read the full rows.
        /// </summary>
        private void lmiGetEmbedMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CaptureHistory.GetEmbedCode(listview, MasterList, true);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("lmiGetEmbedMenu_Click=" + ex.Message, true);
            }
        }


        private void lmiEditMenu_Click(object sender, RoutedEventArgs e)
        {
            EditSelectedFile();
        }


        /// <summary>
        /// Uploading requires the YouTube integration setting; without it, the premium dialog is
        /// shown. When Constant.UNLINkYOUTUBE is true, the capture-history YouTube grid handler
        /// runs instead of the upload.
        /// </summary>
        private void lmiUploadYoutubeMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                AppConfig ASSetting = AppConfig.GetInstance();
                if (ASSetting != null && ASSetting.YoutubeIntegration)
                {
                    if (!Constant.Constant.UNLINkYOUTUBE)
                    {
                        CaptureHistory.UploadToYputube(listview, MasterList);
                    }
                    else
                    {
                        CaptureHistory.gridYoutube_MouseLeftButtonUp(null, null);
                    }
                }
                else
                {
                    Utilityhelper.ShowPremiumDialogBox();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("lmiUploadYoutubeMenu_Click" + ex.Message, true);
            }
        }


        /// <summary>
        /// Deletion is done by the capture-history object, which reads the selection from the list
        /// and the full rows from MasterList.
        /// </summary>
        private void lmiDeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            CaptureHistory.DeleteFiles(listview, MasterList);
        }

        private void lmiDownloadMenu_Click(object sender, RoutedEventArgs e)
        {
            DownloadSelectedFile(false);
        }

        /// <summary>
        /// open is true when called from EditSelectedFile, for a video with no local copy, and
        /// false from the Download menu entry.
        /// </summary>
        private void DownloadSelectedFile(bool open)
        {
            CaptureHistory.DownloadFiles(listview, MasterList, open, "Videos");
        }

        private void lmiCopyClipBoardMenu_Click(object sender, RoutedEventArgs e)
        {
            CaptureHistory.CopyToClipboard(listview, MasterList);
        }

        private void lmiPlayMenu_Click(object sender, RoutedEventArgs e)
        {
            OpenSelectedFile();
        }


        /// <summary>
        /// For one item, shows its size (from MasterList's size column, formatted by GetFileSize)
        /// and the single-item menu. For several items, shows "n Files" and the multiple-item menu.
        /// </summary>
        private void UpdateSelectionUI(Boolean singleItem)
        {
            try
            {
                if (singleItem)
                {

                    DataRowView selectedRow = (DataRowView)listview.SelectedItem;
                    string id = selectedRow["id"].ToString();
                    if (this.MasterList != null && this.MasterList.Rows.Count > 0)
                    {
                        DataRow[] drs = this.MasterList.Select("id='" + id + "'");
                        if (drs.Count() > 0)
                        {
                            string size = drs[0]["size"].ToString();
                            // The size must parse as a 64-bit number; a blank or non-numeric value
                            // throws, and the catch logs it and leaves the previous size text.
                            this.UC_Selection.lblSize.Text = Utilityhelper.GetFileSize(Convert.ToInt64(size));
                        }
                    }
                    if (UC_Selection != null)
                    {
                        UC_Selection.gridMoreMenuSingleItem.Visibility = System.Windows.Visibility.Visible;
                        UC_Selection.gridMoreMenuMultipleItem.Visibility = System.Windows.Visibility.Collapsed;
                    }
                }
                else
                {
                    if (UC_Selection != null)
                    {
                        UC_Selection.lblSize.Text = "" + listview.SelectedItems.Count + " Files";
                        UC_Selection.gridMoreMenuSingleItem.Visibility = System.Windows.Visibility.Collapsed;
                        UC_Selection.gridMoreMenuMultipleItem.Visibility = System.Windows.Visibility.Visible;


                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UpdateSelectionUI" + ex.Message, true);
            }
        }

        /// <summary>
        /// Adds an uploaded video to the descending cache file "10000" and deletes the ascending
        /// file "00001", so an ascending load finds no file and fetches from the server.
        /// </summary>
        public void UpdateCache(UploadResponse obj, String firstImage = null)
        {
            UpdateCache_Sort(obj, "10000", "M", "D", firstImage);
            Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "00001");
        }
        /// <summary>
        /// Loads the cache file, inserts a row built from the upload response's first info entry at
        /// index 0, so it heads the list, then writes the file back and reloads the list. A missing
        /// or unreadable file triggers a full refresh instead. When image is given, it replaces the
        /// response's preview URL in preview_url2.
        /// </summary>
        private void UpdateCache_Sort(UploadResponse obj, String filename, String orderType, String order, String image)
        {
            try
            {
                String fileLocation = Constant.Constant.Path_ApplicationData_CacheFolder + filename;
                if (File.Exists(fileLocation))
                {
                    if (this.MasterList == null)
                    {
                        this.MasterList = new DataTable();
                    }
                    this.MasterList = DataTable_ExportImport.GetDataSourceFromFile(fileLocation);
                    if (this.MasterList != null)
                    {
                        DataRow newRow = MasterList.NewRow();
                        newRow["filename"] = obj.info[0].fileName; ;
                        newRow["id"] = obj.info[0].id;
                        newRow["size"] = obj.info[0].size;
                        newRow["preview_url"] = obj.info[0].previewURL2;
                        if (!string.IsNullOrEmpty(image))
                        {
                            newRow["preview_url2"] = image;
                        }
                        else
                        {
                            newRow["preview_url2"] = obj.info[0].previewURL2;
                        }
                        newRow["updated_at"] = obj.info[0].mtime;
                        newRow["short_url"] = obj.info[0].shortURL;
                        newRow["public_link"] = obj.info[0].publicUrl;
                        newRow["video_url"] = obj.info[0].storageURL;
                        newRow["storage_url"] = obj.info[0].storageURL;
                        MasterList.Rows.InsertAt(newRow, 0);
                        DataTable_ExportImport.SetDataSourceToFile(this.MasterList, fileLocation);
                        UpdateList();
                    }
                    else
                    {
                        imgRefresh_MouseLeftButtonUp(null, null);
                    }
                }
                else
                {
                    imgRefresh_MouseLeftButtonUp(null, null);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Video UpdateCache_Sort+" + ex.Message, true);
            }

        }

        /// <summary>
        /// Queued on the UI thread: removes the first row with the given id from MasterList and
        /// then from CurrentList, locking each table while its row is removed. It then deletes the
        /// ascending cache file and rewrites the "10000" file from MasterList.
        /// </summary>
        public void DeleteRowUI(string lstrFileID)
        {
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                try
                {
                    DataRow dr;
                    lock (this.MasterList)
                    {
                        var selectedRowsMasterList = from row in this.MasterList.Rows.Cast<DataRow>()
                                                     where row["id"].ToString() == lstrFileID
                                                     select row;


                        foreach (var row in selectedRowsMasterList)
                        {
                            dr = (DataRow)row;

                            this.MasterList.Rows.Remove(dr);
                            // Stopping right after the first removal also ends the query's
                            // enumeration before the changed row collection could be read again.
                            break;
                        }
                    }
                    lock (CurrentList)
                    {
                        var selectedRowsCurrentList = from row in CurrentList.Rows.Cast<DataRow>()
                                                      where row["id"].ToString() == lstrFileID
                                                      select row;

                        foreach (var row in selectedRowsCurrentList)
                        {
                            dr = (DataRow)row;

                            CurrentList.Rows.Remove(dr);
                            break;
                        }
                    }


                    Utilityhelper.DeleteFile(Constant.Constant.Path_ApplicationData_CacheFolder + "00001");



                    string fileName = Constant.Constant.Path_ApplicationData_CacheFolder + "10000";
                    DataTable_ExportImport.SetDataSourceToFile(this.MasterList, fileName);
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("DeleteRowUI" + ex.Message, true);
                }
            }));

        }

        /// <summary>
        /// Outlines the hovered item. The StackPanel's first child must be a Border; anything else
        /// throws, and the empty catch ignores it, as the leave handler below also does.
        /// </summary>
        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                StackPanel sp = sender as StackPanel;

                object cchild = sp.Children[0];
                Border Xb = cchild as Border;

                Xb.BorderBrush = (SolidColorBrush)(new BrushConverter().ConvertFromString(SimpleShareWPF.Constant.Constant._ColorMouseLeaveBackground));

            }
            catch
            {
            }
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                StackPanel sp = sender as StackPanel;

                object cchild = sp.Children[0];
                Border Xb = cchild as Border;
                Xb.BorderBrush = Brushes.Transparent;

            }
            catch
            {
            }
        }

        /// <summary>
        /// Clears the whole selection every time this handler runs.
        /// </summary>
        private void listview_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            try
            {
                if (listview != null)
                {
                    listview.UnselectAll();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("listview_MouseLeftButtonDown =" + ex.Message, true);
            }
        }

        /// <summary>
        /// Empties the list and both tables in place. When the image cache has a worker, that
        /// worker is aborted, the cache is replaced with a new one, and the page loader thread is
        /// aborted too.
        /// </summary>
        internal void Clear()
        {
            try
            {
                if (this.listview != null)
                {
                    this.listview.ItemsSource = null;
                    this.listview.Items.Clear();
                }

                if (this.CurrentList != null)
                {
                    this.CurrentList.Clear();
                }

                if (this.MasterList != null)
                {
                    this.MasterList.Clear();
                }
                if (imageCache.backgroundThread != null)
                {
                    imageCache.backgroundThread.Abort();
                    imageCache.inProcess = false;
                    imageCache = null;
                    imageCache = new ImageCache();
                    backgroundThread.Abort();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Video CleanCurrentList =" + ex.Message, true);
            }
        }


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes every call after the first do nothing; Clear runs only when
        /// called with disposing set.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                Clear();
            }

            disposed = true;
        }

        private void Play_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            OpenSelectedFile();
        }

        /// <summary>
        /// Clicking the play image plays the selected video, the same as the Play menu entry.
        /// </summary>
        private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Play_MouseLeftButtonUp(null, null);
        }

        /// <summary>
        /// Swaps the play image to its hover picture; the leave handler below restores the normal
        /// one.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                img.Source = new BitmapImage(new System.Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/Play_thumbnail_hover.png"));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Uc_video Image_MouseEnter=" + ex.Message, true);
            }
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                System.Windows.Controls.Image img = sender as System.Windows.Controls.Image;
                img.Source = new BitmapImage(new System.Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/Common/play_selection.png"));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Uc_video Image_MouseEnter=" + ex.Message, true);
            }
        }

        /// <summary>
        /// Runs the same capture action as the no-data label's click handler.
        /// </summary>
        private void gridCapture_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            CaptureHistory.CaptureAction(3);
        }

        private void label_Capture_MouseEnter(object sender, MouseEventArgs e)
        {
            _lblNoData.Background = (SolidColorBrush)(new BrushConverter().ConvertFromString(SimpleShareWPF.Constant.Constant._ColorMouseLeaveBackground));
        }

        private void label_Capture_MouseLeave(object sender, MouseEventArgs e)
        {
            _lblNoData.Background = (System.Windows.Media.SolidColorBrush)(new BrushConverter().ConvertFromString("#d7390c"));
        }

        /// <summary>
        /// Arrow keys move the list's current item. Right and Down advance and stay on the last
        /// item at the end; Left and Up go back and stay on the first. Other keys return without
        /// marking the event handled. Focus then moves to the selected item's container; if no
        /// container is generated for it, the Focus call throws and the catch logs it.
        /// </summary>
        private void listview_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (ReferenceEquals(sender, listview))
                {
                    if (listview.Items.Count > 0)
                    {
                        switch (e.Key)
                        {
                            case Key.Right:
                            case Key.Down:
                                if (!listview.Items.MoveCurrentToNext())
                                    listview.Items.MoveCurrentToLast();
                                break;
                            case Key.Left:
                            case Key.Up:
                                if (!listview.Items.MoveCurrentToPrevious())
                                    listview.Items.MoveCurrentToFirst();
                                break;

                            default:
                                return;
                        }
                        e.Handled = true;
                        ListBoxItem itemContainer = (ListBoxItem)listview.ItemContainerGenerator.ContainerFromItem(listview.SelectedItem);
                        itemContainer.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Images listview_KeyDown =" + ex.Message, true);
            }
        }

        /// <summary>
        /// Retry hides the error label and runs the full refresh path.
        /// </summary>
        private void Retry_Click(object sender, RoutedEventArgs e)
        {
            lblError.Visibility = Visibility.Collapsed;
            imgRefresh_MouseLeftButtonUp(null, null);
        }

        private void _lblNoData_Click(object sender, RoutedEventArgs e)
        {
            CaptureHistory.CaptureAction(3);
        }
    }
}
