/*
 * Shows the user's image upload history as a date-grouped, paged list and passes the actions on
 * the selection to the shared history window. UpdateList resets state and calls GetDataFromCache
 * for page 1 on a background STA thread. That thread reads the page from a cache file chosen by
 * the current sort settings, or falls back to GetDataFromServer, whose GetList callback handles
 * the reply. In both paths SetDataToTable turns raw rows into display rows in CurrentList, grouped
 * by date through GetGroup, while MasterList keeps the raw rows and is saved back to the cache
 * file. Scrolling to the bottom loads the next page, and the static alreadyRequestSended flag
 * allows one load at a time.
 */
using System.Linq;

namespace SimpleShareWPF.WPFForm.History
{
	public partial class UC_Images : System.Windows.Controls.UserControl, System.IDisposable, System.Windows
		.Markup.IComponentConnector
	{
		/// <summary>
		/// Shared history window that receives the list view and MasterList for edit, drag, copy,
		/// delete, download and embed actions.
		/// </summary>
		public SimpleShareWPF.WPFForm.History.MS_CaptureHistory CaptureHistory;

		/// <summary>
		/// One-based page number for paging. UpdateList resets it to 1, a scroll to the bottom
		/// raises it by one, and a failed scroll fetch lowers it again. Scroll paging stops at
		/// 1000.
		/// </summary>
		private System.Int32 offsetValue = 1;

		private System.String orderType;

		private System.String order;

		public System.Windows.Controls.ContextMenu mnuContextMenu;

		private System.Windows.Controls.Separator losepMenuSeparator;

		/// <summary>
		/// True while a fetch started by scrolling is still pending, so further scroll events in
		/// that time start no second fetch.
		/// </summary>
		private bool isInScrollBarFetchingList = false;

		/// <summary>
		/// Raw rows from the server or the cache file, holding every column the server sends (such
		/// as size and updated_at). Lookups by id, drag, delete and download use this table. The
		/// cache file for the current sort order is written from it.
		/// </summary>
		private System.Data.DataTable MasterList;

		/// <summary>
		/// Display rows with only the five columns made by AddColoumsToTable. The list view is
		/// bound to its default view and grouped on the "group" column.
		/// </summary>
		private System.Data.DataTable CurrentList;

		private SimpleShareWPF.Helpers.ImageCache imageCache;

		private System.Threading.Thread backgroundThread;

		private SimpleShareWPF.Helpers.ContextMenuHelper contextMenuHelper;

		private SimpleShareWPF.WPFForm.History.MS_CaptureHistory mS_CaptureHistory;

		private System.Object lockUpdateImages = new System.Object();

		/// <summary>
		/// Grouping state carried from one row to the next by GetGroupTime: how many rows are in
		/// the open group, its year and month, the days it holds so far, and its current label.
		/// CleanCurrentList resets all of it, and a zero year means no group is open.
		/// </summary>
		private System.Int32 currentGroupMemberCount = 0;

		private System.Int32 lastGroupYear = 0;

		private System.Int32 lastGroupMonth = 0;

		private System.Collections.Generic.List<int> lastGroupDays = new System.Collections.Generic.List
			<int>();

		private System.DateTime LastGroupTime = new System.DateTime();

		private System.Int32 MinGroupvalue = 0;

		private System.String lastGroupName = string.Empty;

		/// <summary>
		/// Static, so every instance shares it. Set to true at the start of a background load.
		/// SetUIAfterDataReceived, AfterError, the error branch of GetList and a failing load reset
		/// it. While it is true, UpdateList, refresh and scroll paging do nothing.
		/// </summary>
		public static bool alreadyRequestSended = false;

		/// <summary>
		/// Set when the server sends an empty page or a total count of zero. It stops scroll paging
		/// from asking for more pages.
		/// </summary>
		private bool NoMoreRows = false;

		/// <summary>
		/// InitializeComponent has to run first because every later step uses named controls. Any
		/// exception is only logged, so the control can stay partly set up.
		/// </summary>
		public UC_Images(SimpleShareWPF.WPFForm.History.MS_CaptureHistory mS_CaptureHistory
			)
		{
			try
			{
				InitializeComponent();
				alreadyRequestSended = false;
				CaptureHistory = mS_CaptureHistory;
				imageCache = new SimpleShareWPF.Helpers.ImageCache();
				// Gives the sort control this window and this list, so it can reach back to them,
				// for example to call UpdateList.
				UC_Sort.captureHistory = mS_CaptureHistory;
				UC_Sort.UC_Images = this;
				// Starts the first load before the context menu helper and the selection menu
				// headers are set up. The load runs on a background thread, so this order does not
				// block.
				UpdateList();
				contextMenuHelper = new SimpleShareWPF.Helpers.ContextMenuHelper(mS_CaptureHistory
					);
				CreateHeaderEvents();
				imageRefresh.MouseLeftButtonUp += new System.Windows.Input.MouseButtonEventHandler
					(imageRefresh_MouseLeftButtonUp);
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_Images =" + e.Message, true
					, true);
			}
		}

		/// <summary>
		/// The refresh image forwards to the public refresh handler with null arguments. That
		/// handler does not read them.
		/// </summary>
		private void imageRefresh_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			imgRefresh_MouseLeftButtonUp(null, null);
		}

		/// <summary>
		/// Replaces the display table and rebinds the list view to a grouped collection view of it.
		/// The grouping counters are cleared here so that the first row added afterwards starts a
		/// new group.
		/// </summary>
		private void CleanCurrentList()
		{
			try
			{
				listview.ItemsSource = null;
				// AddColoumsToTable ignores the table passed in and always returns a new empty
				// table. Any old rows are dropped here.
				CurrentList = AddColoumsToTable(CurrentList);
				listview.Items.Clear();
				// Grouping is set on the default view of the table's DataView. Rows added to
				// CurrentList later appear under their "group" value without a new binding.
				System.ComponentModel.ICollectionView view = System.Windows.Data.CollectionViewSource
					.GetDefaultView(CurrentList.DefaultView);
				view.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription("group"
					));
				listview.ItemsSource = view;
				currentGroupMemberCount = 0;
				lastGroupYear = 0;
				lastGroupMonth = 0;
				lastGroupDays = new System.Collections.Generic.List<int>();
				LastGroupTime = new System.DateTime();
				MinGroupvalue = 0;
				lastGroupName = string.Empty;
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_Images CleanCurrentList =" 
					+ e.Message, true, true);
			}
		}

		/// <summary>
		/// Does nothing while another load is pending. Otherwise it starts one STA thread that
		/// tries the cache file first and asks the server only when the cache yields no rows.
		/// </summary>
		private void GetDataFromCache(int offsetValue)
		{
			try
			{
				if (!alreadyRequestSended)
				{
					backgroundThread = new System.Threading.Thread(delegate()
					{
						try
						{
							// The flag is set inside the thread, not before Start. A second call
							// made before the thread runs can still pass the check above.
							alreadyRequestSended = true;
							SimpleShareWPF.Helpers.Utilityhelper.CreateDirectory(SimpleShareWPF.Constant.Constant
								.Path_ApplicationData_CacheFolder);
							// A null or empty result covers three cases: no cache file, a file
							// that cannot be read, or every cached row already on screen. In all
							// three the page is requested from the server.
							System.Data.DataTable data = GetDataFromCache_FilterOrder(offsetValue);
							if (data != null && data.Rows.Count > 0)
							{
								SetDataToTable(data);
							}
							else
							{
								GetDataFromServer(offsetValue);
							}
						}
						catch (System.Exception e)
						{
							// Only a failure here clears the flag directly. On success the UI
							// callbacks that run after the rows are shown clear it.
							alreadyRequestSended = false;
							SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image GetDataFromCache+" 
								+ e.Message, true, true);
						}
					});
					// The thread is made STA, which WPF-related objects on it may need. UI
					// controls are still reached only through the Dispatcher.
					backgroundThread.SetApartmentState(System.Threading.ApartmentState.STA);
					backgroundThread.Start();
				}
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_Images GetDataFromCache =" 
					+ e.Message, true, true);
			}
		}

		/// <summary>
		/// Returns page offsetValue of the cached rows as a table with MasterList's columns. It
		/// returns null if the file is missing, cannot be read, or the screen already shows as many
		/// rows as the file holds. MasterList is replaced by the file's contents each time.
		/// </summary>
		private System.Data.DataTable GetDataFromCache_FilterOrder(int offsetValue)
		{
			System.Data.DataTable data = null;
			try
			{
				System.String fileName = GetFileName();
				System.String path = SimpleShareWPF.Constant.Constant.Path_ApplicationData_CacheFolder
					 + "\\" + fileName;
				if (System.IO.File.Exists(path))
				{
					if (MasterList == null)
					{
						MasterList = new System.Data.DataTable();
					}
					data = new System.Data.DataTable();
					MasterList = SimpleShareWPF.Helpers.DataTable_ExportImport.GetDataSourceFromFile(
						path);
					if (MasterList != null)
					{
						data = MasterList.Clone();
						// When the display count equals the cached count, the cache has nothing
						// new. The null result then sends the caller to the server for the next
						// page.
						if (!(CurrentList.Rows.Count == MasterList.Rows.Count))
						{
							// Copies rows from index (offsetValue-1)*ROWSCOUNT up to just below
							// offsetValue*ROWSCOUNT. For example, with ROWSCOUNT 20 and offset 3,
							// rows 40 through 59 are copied, and the loop stops early when the
							// file has fewer rows.
							for (int i = offsetValue * SimpleShareWPF.Constant.Constant.ROWSCOUNT - SimpleShareWPF.Constant.Constant.ROWSCOUNT; i < offsetValue * SimpleShareWPF.Constant.Constant.ROWSCOUNT; i++)
							{
								if (MasterList.Rows.Count > i)
								{
									data.ImportRow(MasterList.Rows[i]);
								}
								else
								{
									break;
								}
							}
							return data;
						}
					}
				}
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image GetDataFromCache_FilterOrder+"
					 + e.Message, true, true);
			}
			data = null;
			return null;
		}

		/// <summary>
		/// Picks the cache file name from the two image sort flags. Neither flag gives "1000", name
		/// with descending gives "2000", name with ascending gives "0002", and ascending alone
		/// gives "0001". UpdateList reads the same two flags for the server order, so each file
		/// matches one server ordering.
		/// </summary>
		private System.String GetFileName()
		{
			SimpleShareWPF.Configuration.AppConfig appConfig = SimpleShareWPF.Configuration.AppConfig
				.GetInstance();
			if (!appConfig.StortTypeName_Images && !appConfig.StortAscending_Images)
			{
				return "1000";
			}
			else
			{
				if (appConfig.StortTypeName_Images && !appConfig.StortAscending_Images)
				{
					return "2000";
				}
				else
				{
					if (appConfig.StortTypeName_Images && appConfig.StortAscending_Images)
					{
						return "0002";
					}
					else
					{
						if (!appConfig.StortTypeName_Images && appConfig.StortAscending_Images)
						{
							return "0001";
						}
					}
				}
			}
			return "1000";
		}

		/// <summary>
		/// Builds a new table with the five display columns. preview_url defaults to a packaged
		/// image resource, and the others default to empty.
		/// </summary>
		private System.Data.DataTable AddColoumsToTable(System.Data.DataTable CurrentList
			)
		{
			CurrentList = new System.Data.DataTable();
			CurrentList = SimpleShareWPF.Helpers.DataTableHelper.AddColumnsToDT("preview_url"
				, CurrentList, "/SimpleShare(WPF);component/Resource/file_image.png");
			CurrentList = SimpleShareWPF.Helpers.DataTableHelper.AddColumnsToDT("filename", CurrentList
				, string.Empty);
			CurrentList = SimpleShareWPF.Helpers.DataTableHelper.AddColumnsToDT("ModifiedDate"
				, CurrentList, string.Empty);
			CurrentList = SimpleShareWPF.Helpers.DataTableHelper.AddColumnsToDT("id", CurrentList
				, string.Empty);
			CurrentList = SimpleShareWPF.Helpers.DataTableHelper.AddColumnsToDT("group", CurrentList
				, string.Empty);
			return CurrentList;
		}

		/// <summary>
		/// Sends a history request for page offsetValue, using the sort column and direction set by
		/// UpdateList. The reply comes to GetList through the transaction manager's GetHistory
		/// event.
		/// </summary>
		private void GetDataFromServer(int offsetValue)
		{
			SimpleShareWPF.engine.SSTransactionManager sMMTransactionManger = new SimpleShareWPF.engine.SSTransactionManager
				();
			sMMTransactionManger.GetHistory += GetList;
			SimpleShareWPF.engine.GetHistory getHistory = new SimpleShareWPF.engine.GetHistory
				();
			getHistory.view = offsetValue;
			getHistory.type = "4";
			getHistory.order = order;
			getHistory.orderType = orderType;
			sMMTransactionManger.EncodeTransaction(getHistory);
		}

		/// <summary>
		/// Handles the server reply. Without an error, the JSON is parsed into tables. A "files"
		/// table is merged into MasterList and shown. A missing "files" table together with
		/// total_count "0" marks the end of the data and, if nothing is on screen, shows the
		/// no-data label. Every other outcome only resets the loading state through AfterError.
		/// </summary>
		private void GetList(bool error, string str)
		{
			if (!error)
			{
				System.Data.DataSet ds = SimpleShareWPF.Helpers.DataTableHelper.GetDataFromJSON(
					str, string.Empty
					);
				if (ds.Tables.Contains("ms_response"))
				{
					if (ds.Tables.Contains("files"))
					{
						AppentDataToMasterList(ds.Tables["files"]);
						SetDataToTable(ds.Tables["files"]);
						// An empty page still goes through SetDataToTable, which clears the flags.
						// AfterError then also hides the "Please wait" label shown by scroll
						// paging.
						if (ds.Tables["files"].Rows.Count == 0)
						{
							NoMoreRows = true;
							AfterError();
						}
					}
					else
					{
						if (ds.Tables["ms_response"].Rows.Count > 0 && ds.Tables["ms_response"].Rows[0][
							"total_count"].ToString().Trim() == "0")
						{
							NoMoreRows = true;
							if (CurrentList != null && CurrentList.Rows.Count == 0)
							{
								this.Dispatcher.BeginInvoke((System.Action)(() =>
								{
									lblError.Visibility = System.Windows.Visibility.Hidden;
									lblNoData.Visibility = System.Windows.Visibility.Visible;
								}));
							}
						}
						AfterError();
					}
				}
				else
				{
					AfterError();
				}
			}
			else
			{
				// On a failed request, a visible fetching label means the failure came from scroll
				// paging. In that case the message appears in that label, and the page number is
				// lowered so the next scroll asks for the same page again. Otherwise, during an
				// initial load, the error label is shown.
				this.Dispatcher.BeginInvoke((System.Action)(() =>
				{
					if (lblFetching.Visibility != System.Windows.Visibility.Visible)
					{
						lblError.Visibility = System.Windows.Visibility.Visible;
						AfterError();
					}
					else
					{
						lblFetching.Text = "Unable to reach the server. Please ensure that you are connec"
							 + "ted to the internet before trying again.";
						// This changes the offsetValue field, because GetList has no parameter of
						// that name.
						offsetValue--;
					}
					progressBar.Visibility = System.Windows.Visibility.Hidden;
					alreadyRequestSended = false;
					isInScrollBarFetchingList = false;
				}));
			}
		}

		/// <summary>
		/// Used for end-of-data and failure outcomes. On the UI thread it clears both loading flags
		/// and hides the progress bar and the fetching label.
		/// </summary>
		private void AfterError()
		{
			this.Dispatcher.BeginInvoke((System.Action)(() =>
			{
				alreadyRequestSended = false;
				isInScrollBarFetchingList = false;
				progressBar.Visibility = System.Windows.Visibility.Hidden;
				lblFetching.Visibility = System.Windows.Visibility.Hidden;
			}));
		}

		/// <summary>
		/// The first page becomes MasterList itself, so the same table object is shared. Rows from
		/// later pages are added only when no row with the same id exists yet, so a page loaded
		/// twice does not create duplicates.
		/// </summary>
		private void AppentDataToMasterList(System.Data.DataTable dataTable)
		{
			if (MasterList == null)
			{
				MasterList = new System.Data.DataTable();
				MasterList = dataTable;
			}
			else
			{
				for (int currentRowNumber = 0; currentRowNumber < dataTable.Rows.Count; currentRowNumber
					++)
				{
					System.Data.DataRow dataRow = dataTable.Rows[currentRowNumber];
					// The id is placed into the filter expression without quotes, so it is
					// compared as a number.
					System.Data.DataRow[] foundRows = MasterList.Select("id=" + dataRow["id"]);
					if (foundRows.LongLength == 0)
					{
						MasterList.ImportRow(dataRow);
					}
				}
			}
		}

		/// <summary>
		/// Queued on the UI thread. It hides the loading indicators, shows the list, and clears
		/// both flags so that the next refresh or scroll fetch can start.
		/// </summary>
		private void SetUIAfterDataReceived()
		{
			this.Dispatcher.BeginInvoke((System.Action)(() =>
			{
				try
				{
					progressBar.Visibility = System.Windows.Visibility.Hidden;
					lblFetching.Visibility = System.Windows.Visibility.Hidden;
					listview.Visibility = System.Windows.Visibility.Visible;
					isInScrollBarFetchingList = false;
					alreadyRequestSended = false;
				}
				catch (System.Exception e)
				{
					SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("SetUIAfterDataReceived" + e.
						Message, true, true);
				}
			}));
		}

		/// <summary>
		/// Turns each raw row into a display row: file name, a placeholder preview, a formatted
		/// updated_at time, and a date group. A row that fails, for example because updated_at is
		/// not a number, is logged and skipped. After the rows are added, the view is refreshed,
		/// the image cache is updated, and MasterList is saved to the cache file for the current
		/// sort.
		/// </summary>
		private void SetDataToTable(System.Data.DataTable dataTable)
		{
			try
			{
				if (CurrentList == null)
				{
					CurrentList = AddColoumsToTable(CurrentList);
				}
				// Rows must arrive in display order, because GetGroup builds each group from the
				// state the previous row left behind.
				foreach (System.Data.DataRow dataRow in dataTable.Rows)
				{
					try
					{
						System.Data.DataRow newRow = CurrentList.NewRow();
						newRow["filename"] = dataRow["filename"].ToString();
						newRow["preview_url"] = "/SimpleShare(WPF);component/icons/Common/file_image.png"
							;
						newRow["ModifiedDate"] = FormatTime(dataRow["updated_at"].ToString());
						newRow["group"] = GetGroup(dataRow["updated_at"].ToString());
						newRow["id"] = dataRow["id"].ToString();
						// Rows are added on the background thread when the data comes from the
						// cache. The lock on the table guards against the UI thread's DeleteRowUI,
						// which locks the same table.
						lock (CurrentList)
						{
							CurrentList.Rows.Add(newRow);
						}
					}
					catch (System.Exception e)
					{
						SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image SetDataToTable+" + e
							.Message, true, true);
					}
				}
				// Invoke waits for the UI thread. The list is refreshed before the image cache
				// starts working on CurrentList.
				this.Dispatcher.Invoke((System.Action)(() =>
				{
					CurrentList.AcceptChanges();
					listview.Refresh();
					SetUIAfterDataReceived();
				}));
				imageCache.UpdateImages(dataTable, "010101", CurrentList);
				System.String path = SimpleShareWPF.Constant.Constant.Path_ApplicationData_CacheFolder
					 + "\\" + GetFileName();
				// On the cache path, MasterList was just read from this same file, so the write
				// leaves its contents unchanged. On the server path, the write saves the merged
				// pages.
				SimpleShareWPF.Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path
					);
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image SetDataToTable+" + e
					.Message, true, true);
			}
		}

		/// <summary>
		/// Turns an updated_at value (a number in a string) into a DateTime and returns its group
		/// label. It starts a new group when none is open, or when GetGroupTime returns empty
		/// because the row cannot join the open group.
		/// </summary>
		private System.String GetGroup(System.String time)
		{
			System.String group = string.Empty;
			System.DateTime imageTime = SimpleShareWPF.Helpers.Utilityhelper.GetDateTime(System.Convert
				.ToInt64(time));
			if (lastGroupYear == 0)
			{
				return group = GetGroupTime(imageTime, LastGroupTime, true);
			}
			else
			{
				System.String tempGroup = GetGroupTime(imageTime, LastGroupTime, false);
				if (tempGroup == string.Empty)
				{
					tempGroup = GetGroupTime(imageTime, LastGroupTime, true);
				}
				return group = tempGroup;
			}
		}

		/// <summary>
		/// Worked trace in one month: day 10 opens a group labelled "&lt;month&gt; 10,
		/// &lt;year&gt;" with count 1. A second day-10 image joins with count 2 and reuses that
		/// label. A day-8 image makes the days [10, 8], relabels every earlier row as
		/// "&lt;month&gt; 10 - 8, &lt;year&gt;", and raises the count to 3. When the count is 4, a
		/// new day of the same month gets an empty result, and GetGroup opens a new group for it.
		/// </summary>
		private System.String GetGroupTime(System.DateTime imageTime, System.DateTime LastGroupTime
			, bool New)
		{
			System.String group = string.Empty;
			// A new group resets the counter and day list and stores this image's year, month and
			// day. The open group's state is kept in fields, while the LastGroupTime parameter is
			// not read.
			if (New)
			{
				currentGroupMemberCount = 0;
				lastGroupDays = new System.Collections.Generic.List<int>();
				lastGroupYear = imageTime.Year;
				lastGroupMonth = imageTime.Month;
				lastGroupDays.Add(imageTime.Day);
				this.LastGroupTime = imageTime;
				group = SimpleShareWPF.Helpers.Utilityhelper.GetMonth(lastGroupMonth) + " " + imageTime
					.Day.ToString() + ", " + lastGroupYear;
				currentGroupMemberCount++;
				lastGroupName = group;
			}
			else
			{
				// The grouping rules assume rows arrive in display order, since each row's group
				// is decided from the state the previous row left behind. The first image starts a
				// group labelled month, day and year. A later image joins the current group when
				// the group has fewer than 4 members and the year and month match. An image of the
				// same year and month also joins whenever its day is already listed, whatever the
				// count.
				if (lastGroupYear == imageTime.Year && lastGroupMonth == imageTime.Month && lastGroupDays
					[lastGroupDays.Count - 1] == imageTime.Day && !lastGroupDays.Contains(imageTime.
					Day))
				{
					group = SimpleShareWPF.Helpers.Utilityhelper.GetMonth(lastGroupMonth) + " " + imageTime
						.Day.ToString() + ", " + lastGroupYear;
					currentGroupMemberCount++;
					lastGroupName = group;
				}
				else
				{
					if ((currentGroupMemberCount < 4 || lastGroupDays.Contains(imageTime.Day)) && lastGroupYear == imageTime.Year && lastGroupMonth
						 == imageTime.Month)
					{
						currentGroupMemberCount++;
						if (!lastGroupDays.Contains(imageTime.Day))
						{
							lastGroupDays.Add(imageTime.Day);
							// The label covers the first and the last day added, not the lowest
							// and highest. In a newest-first list, the first day is the latest
							// one.
							group = SimpleShareWPF.Helpers.Utilityhelper.GetMonth(lastGroupMonth) + " " + lastGroupDays
								[0] + " - " + lastGroupDays[lastGroupDays.Count - 1] + ", " + lastGroupYear;
							// Rows already in CurrentList carry the old label as text, so they are
							// relabelled to stay in the same visual group as the new row.
							ReplaceGroupName(lastGroupName, group);
							lastGroupName = group;
						}
						else
						{
							// The day is already covered by the current label, so it stays
							// unchanged and no rows are relabelled.
							group = lastGroupName;
							return group;
						}
					}
				}
			}
			return group;
		}

		/// <summary>
		/// Rewrites the group column of every display row whose label equals lastGroupName.
		/// Failures, such as a quote character in the label breaking the filter, are logged, and
		/// the rows keep the old label.
		/// </summary>
		private void ReplaceGroupName(System.String lastGroupName, System.String group)
		{
			try
			{
				System.Data.DataRow[] rows = CurrentList.Select("group='" + lastGroupName + "'");
				for (int i = 0; i < rows.LongLength; i++)
				{
					rows[i]["group"] = group;
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("ReplaceGroupName=" + ex.Message
					, true, true);
			}
		}

		/// <summary>
		/// Converts the numeric time string to a DateTime and formats it. A value that is not a
		/// number throws, and SetDataToTable catches that per row.
		/// </summary>
		private System.String FormatTime(System.String time)
		{
			return SimpleShareWPF.Helpers.Utilityhelper.GetDateFormat(SimpleShareWPF.Helpers.Utilityhelper
				.GetDateTime(System.Convert.ToInt64(time)));
		}

		/// <summary>
		/// Full reload from page 1, used at startup, after a sort change, after a refresh and after
		/// an upload. It does nothing while a load is pending. It aborts this control's loader
		/// thread and the image cache thread, sets the server sort from the same flags as
		/// GetFileName, and empties both tables before loading.
		/// </summary>
		public void UpdateList()
		{
			if (!alreadyRequestSended)
			{
				if (backgroundThread != null)
				{
					backgroundThread.Abort();
				}
				if (imageCache.backgroundThread != null)
				{
					imageCache.backgroundThread.Abort();
					imageCache.inProcess = false;
				}
				// Paging starts over, so the first request reads rows 0 to ROWSCOUNT-1 again.
				offsetValue = 1;
				SimpleShareWPF.Configuration.AppConfig appConfig = SimpleShareWPF.Configuration.AppConfig
					.GetInstance();
				if (!appConfig.StortTypeName_Images && !appConfig.StortAscending_Images)
				{
					orderType = "updated_at";
					order = "desc";
				}
				else
				{
					if (appConfig.StortTypeName_Images && !appConfig.StortAscending_Images)
					{
						orderType = "filename";
						order = "desc";
					}
					else
					{
						if (appConfig.StortTypeName_Images && appConfig.StortAscending_Images)
						{
							orderType = "filename";
							order = "asc";
						}
						else
						{
							if (!appConfig.StortTypeName_Images && appConfig.StortAscending_Images)
							{
								orderType = "updated_at";
								order = "asc";
							}
						}
					}
				}
				lblError.Visibility = System.Windows.Visibility.Hidden;
				lblNoData.Visibility = System.Windows.Visibility.Hidden;
				// MasterList is set to null so the first page becomes its new contents, instead of
				// being merged with rows from the old sort order.
				MasterList = null;
				CleanCurrentList();
				progressBar.Visibility = System.Windows.Visibility.Visible;
				if (listview != null)
				{
					GetDataFromCache(offsetValue);
				}
			}
		}

		private void listview_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			try
			{
				if (listview != null && listview.Items.Count > 0)
				{
					OpenSelectedFile();
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image listview_MouseDoubleClick+"
					 + ex.Message, true, true);
			}
		}

		/// <summary>
		/// Opens the selected image. If a project folder named after the file (without extension)
		/// holds a *.tinytake file, that project is opened in the editor. Otherwise the local copy
		/// in the image folder is opened. If there is none, the file is downloaded with the open
		/// flag set.
		/// </summary>
		private void OpenSelectedFile()
		{
			try
			{
				CaptureHistory.SendToAnalytics(listview, "Edit");
				System.Data.DataRowView dataRowView = (System.Data.DataRowView)listview.SelectedItem;
				// Only the single item in SelectedItem is used. With a multi-selection, the first
				// selected row decides which file opens.
				System.String selectedFile = System.IO.Path.GetFileNameWithoutExtension(dataRowView
					["filename"].ToString());
				System.String selectedFilePath = SimpleShareWPF.Constant.Constant.Path_TinTakeImageDirectory
					 + SimpleShareWPF.Constant.Constant.STR_PROJECTS + "\\" + selectedFile;
				if (System.IO.Directory.Exists(selectedFilePath))
				{
					System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(selectedFilePath);
					System.IO.FileInfo[] files = dir.GetFiles("*.tinytake");
					if (files.Length > 0 && System.IO.File.Exists(files[0].FullName))
					{
						MS_Editor editor = new MS_Editor(SimpleShareWPF.Helpers.Utilityhelper.CropSettings
							(), true);
						editor.OpenProjectFromExplorer(files[0]);
						System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editor);
						return;
					}
				}
				selectedFilePath = SimpleShareWPF.Constant.Constant.Path_TinTakeImageDirectory + 
					"\\" + dataRowView["filename"];
				if (System.IO.File.Exists(selectedFilePath))
				{
					SimpleShareWPF.Helpers.Utilityhelper.OpenFile(selectedFilePath, true);
				}
				else
				{
					// The true argument tells the history window to open the file once the
					// download finishes.
					DownloadSelectedFile(true);
				}
			}
			catch (System.Exception e)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image OpenSelectedFile+" + 
					e.Message, true, true);
			}
		}

		private void listview_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs
			 e)
		{
		}

		private void listview_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
		}

		private void listview_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			// Passes MasterList because drag needs raw columns that the display rows do not have.
			CaptureHistory.Drag(listview, MasterList);
		}

		private void listview_MouseEnter(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
		}

		private void listview_MouseLeave(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
		}

		/// <summary>
		/// Shows the selection toolbar for one or more selected items and the sort bar when nothing
		/// is selected. It also switches between the single-item and multi-item menus and the size
		/// text.
		/// </summary>
		private void listview_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs
			 e)
		{
			int selectedItemCount = listview.SelectedItems.Count;
			if (selectedItemCount == 1)
			{
				SelectionChangeUI();
				UpdateSelectionUI(true);
			}
			else
			{
				if (selectedItemCount > 1)
				{
					SelectionChangeUI();
					UpdateSelectionUI(false);
				}
				else
				{
					SelectionChangeUI(false);
				}
			}
		}

		/// <summary>
		/// Depth-first search of the visual tree. It returns the first descendant of type
		/// childItem, checking each child before that child's own children, or null when there is
		/// none.
		/// </summary>
		public static childItem FindVisualChild<childItem>(System.Windows.DependencyObject
			 obj) where childItem : System.Windows.DependencyObject
		{
			for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(obj);
				 i++)
			{
				System.Windows.DependencyObject child = System.Windows.Media.VisualTreeHelper.GetChild
					(obj, i);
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
		/// Rebuilds the context menu on each right click, based on the selection count. With
		/// nothing selected, the old menu is cleared and closed and no new one is built.
		/// </summary>
		private void listview_MouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			if (mnuContextMenu != null)
			{
				mnuContextMenu.Items.Clear();
				mnuContextMenu.IsOpen = false;
			}
			int selectedItemCount = listview.SelectedItems.Count;
			if (selectedItemCount == 1)
			{
				CreateSingleItemMenu();
			}
			else
			{
				if (selectedItemCount > 1)
				{
					CreateItemMultipleItemMenu();
				}
			}
		}

		private void SelectionChangeUI(bool selected = true)
		{
			if (selected)
			{
				UC_Selection.Visibility = System.Windows.Visibility.Visible;
				UC_Sort.Visibility = System.Windows.Visibility.Hidden;
			}
			else
			{
				UC_Selection.Visibility = System.Windows.Visibility.Hidden;
				UC_Sort.Visibility = System.Windows.Visibility.Visible;
			}
		}

		private void chkBoxfileItem_Click(object sender, System.Windows.RoutedEventArgs e
			)
		{
		}

		/// <summary>
		/// Loads the next page when the list is scrolled to within one unit of the bottom. It does
		/// nothing when the scrollbar is collapsed, because the content already fits, when a scroll
		/// fetch is pending, when the page number is 1000, or after the end of the data.
		/// </summary>
		private void listview_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs
			 e)
		{
			try
			{
				if (offsetValue != 1000 && !isInScrollBarFetchingList)
				{
					System.Windows.Controls.ScrollViewer scroll = null;
					if (e != null)
					{
						scroll = e.OriginalSource as System.Windows.Controls.ScrollViewer;
					}
					else
					{
                        // A null event argument means the call came from code, so the list's
                        // ScrollViewer is found by searching the visual tree.
                        scroll = SimpleShareWPF.WPFForm.History.UC_Images.FindVisualChild<System.Windows.Controls.ScrollViewer>
							(listview);
					}
					if (scroll.ComputedVerticalScrollBarVisibility != System.Windows.Visibility.Collapsed)
					{
						if (scroll.VerticalOffset >= scroll.ScrollableHeight - 1)
						{
							if (!NoMoreRows && !alreadyRequestSended)
							{
								isInScrollBarFetchingList = true;
								// The page number goes up before the fetch. If the server call
								// fails, GetList lowers it again.
								offsetValue++;
								lblFetching.Text = "Please wait...";
								lblFetching.Visibility = System.Windows.Visibility.Visible;
								GetDataFromCache(offsetValue);
							}
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image listview_ScrollChanged+"
					 + ex.Message, true, true);
			}
		}

		/// <summary>
		/// Manual refresh. It deletes all four sort-order cache files so the reload must come from
		/// the server, then calls UpdateList. It does nothing while a load is pending. Retry, the
		/// refresh image and failed cache updates also call it.
		/// </summary>
		public void imgRefresh_MouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs
			 e)
		{
			try
			{
				if (!alreadyRequestSended)
				{
					lblFetching.Visibility = System.Windows.Visibility.Hidden;
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "1000");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "0001");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "0002");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "2000");
					UpdateList();
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("imgRefresh_MouseLeftButtonUp="
					 + ex.Message, true, true);
			}
		}

		/// <summary>
		/// Picks the action by the menu item's header text. These strings must match the headers
		/// set in CreateHeaderEvents exactly, or the click does nothing.
		/// </summary>
		private void mnuClick_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			System.Windows.Controls.MenuItem item = sender as System.Windows.Controls.MenuItem;
			if (item != null)
			{
				string header = item.Header.ToString();
				if (header != null)
				{
					if (header == "Edit")
					{
						lmiEditMenu_Click(null, null);
					}
					else
					{
						if (header == "Copy link to clipboard")
						{
							lmiCopyClipBoardMenu_Click(null, null);
						}
						else
						{
							if (header == "Download")
							{
								lmiDownloadMenu_Click(null, null);
							}
							else
							{
								if (header == "Delete")
								{
									lmiDeleteMenu_Click(null, null);
								}
								else
								{
									if (header == "Get Link or Embed Code")
									{
										lmiGetEmbedMenu_Click(null, null);
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the headers on the selection toolbar's menu items and sends all their clicks to
		/// mnuClick_Click. It is called once, from the constructor. Calling it again would add the
		/// handlers twice.
		/// </summary>
		private void CreateHeaderEvents()
		{
			if (UC_Selection != null)
			{
				UC_Selection.mnuEdit.Header = "Edit";
				UC_Selection.mnuCopyclipboard.Header = "Copy link to clipboard";
				UC_Selection.mnuDownload.Header = "Download";
				UC_Selection.mnuDelete.Header = "Delete";
				UC_Selection.mnuEmbed.Header = "Get Link or Embed Code";
				UC_Selection.mnuCopyclipboard_Multi.Header = "Copy link to clipboard";
				UC_Selection.mnuDownload_Multi.Header = "Download";
				UC_Selection.mnuDelete_Multi.Header = "Delete";
				UC_Selection.mnuEdit.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuCopyclipboard.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuEmbed.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuDownload.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuDelete.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuCopyclipboard_Multi.Click += new System.Windows.RoutedEventHandler
					(mnuClick_Click);
				UC_Selection.mnuDownload_Multi.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
				UC_Selection.mnuDelete_Multi.Click += new System.Windows.RoutedEventHandler(mnuClick_Click
					);
			}
		}

		private void linkGrid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			lmiCopyClipBoardMenu_Click(null, null);
		}

		/// <summary>
		/// Despite the grid's name, clicking it deletes the selected files.
		/// </summary>
		private void editImageGrid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			lmiDeleteMenu_Click(null, null);
		}

		/// <summary>
		/// Menu for a multi-selection: copy link, download and delete. Edit and embed are left out
		/// because they act on one item.
		/// </summary>
		private void CreateItemMultipleItemMenu()
		{
			try
			{
				mnuContextMenu = new System.Windows.Controls.ContextMenu();
				mnuContextMenu.Style = (System.Windows.Style)FindResource("contextMenuStyle");
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Copy link to clipboard", 
					"SimpleTopMenuItem", new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate
					(lmiCopyClipBoardMenu_Click)));
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem"
					, new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate(lmiDownloadMenu_Click
					)));
				losepMenuSeparator = new System.Windows.Controls.Separator();
				losepMenuSeparator.Style = (System.Windows.Style)FindResource("SimpleSeparator");
				mnuContextMenu.Items.Add(losepMenuSeparator);
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem"
					, new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate(lmiDeleteMenu_Click
					)));
				listview.ContextMenu = mnuContextMenu;
				mnuContextMenu.PlacementTarget = listview;
				mnuContextMenu.IsOpen = true;
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message
					, true, true);
			}
		}

		/// <summary>
		/// Menu for a single selected item. It is attached to the list and opened at once, because
		/// the right click has already happened.
		/// </summary>
		private void CreateSingleItemMenu()
		{
			try
			{
				mnuContextMenu = new System.Windows.Controls.ContextMenu();
				mnuContextMenu.Style = (System.Windows.Style)FindResource("contextMenuStyle");
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Edit", "SimpleTopMenuItem"
					, new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate(lmiEditMenu_Click
					)));
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Copy link to clipboard", 
					"SimpleMenuItem", new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate
					(lmiCopyClipBoardMenu_Click)));
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Get Link or Embed Code", 
					"SimpleMenuItem", new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate
					(lmiGetEmbedMenu_Click)));
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Download", "SimpleMenuItem"
					, new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate(lmiDownloadMenu_Click
					)));
				losepMenuSeparator = new System.Windows.Controls.Separator();
				losepMenuSeparator.Style = (System.Windows.Style)FindResource("SimpleSeparator");
				mnuContextMenu.Items.Add(losepMenuSeparator);
				mnuContextMenu.Items.Add(contextMenuHelper.GetMenuItem("Delete", "SimpleBottomMenuItem"
					, new SimpleShareWPF.Helpers.ContextMenuHelper.RoutedEventHandlerDelegate(lmiDeleteMenu_Click
					)));
				listview.ContextMenu = mnuContextMenu;
				mnuContextMenu.PlacementTarget = listview;
				mnuContextMenu.IsOpen = true;
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("CreateSingleItemMenu=" + ex.Message
					, true, true);
			}
		}

		private void lmiGetEmbedMenu_Click(object sender, System.Windows.RoutedEventArgs
			 e)
		{
			try
			{
				CaptureHistory.GetEmbedCode(listview, MasterList, false);
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("lmiGetEmbedMenu_Click=" + ex.
					Message, true, true);
			}
		}

		/// <summary>
		/// Deletion is handed to the history window. Rows leave this list later through
		/// DeleteRowUI.
		/// </summary>
		private void lmiDeleteMenu_Click(object sender, System.Windows.RoutedEventArgs e
			)
		{
			CaptureHistory.DeleteFiles(listview, MasterList);
		}

		private void lmiRenameMenu_Click(object sender, System.Windows.RoutedEventArgs e
			)
		{
			System.Windows.MessageBox.Show("comming soon..");
		}

		private void lmiDownloadMenu_Click(object sender, System.Windows.RoutedEventArgs
			 e)
		{
			DownloadSelectedFile(false);
		}

		/// <summary>
		/// Downloads every selected item. "Images" is passed to the history window as the category.
		/// </summary>
		private void DownloadSelectedFile(bool open)
		{
			CaptureHistory.DownloadFiles(listview, MasterList, open, "Images");
		}

		private void lmiCopyClipBoardMenu_Click(object sender, System.Windows.RoutedEventArgs
			 e)
		{
			CaptureHistory.CopyToClipboard(listview, MasterList);
		}

		/// <summary>
		/// Edit reuses the double-click path, so it does the same as a double click.
		/// </summary>
		private void lmiEditMenu_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			listview_MouseDoubleClick(null, null);
		}

		/// <summary>
		/// For one selected item, it looks up the raw row by id in MasterList and shows its size.
		/// If no row is found, the previous text stays. For several items, it shows the count, for
		/// example "3 Files".
		/// </summary>
		private void UpdateSelectionUI(bool singleItem)
		{
			if (singleItem)
			{
				System.Data.DataRowView DRV = (System.Data.DataRowView)listview.SelectedItem;
				System.String selectedFileID = DRV["id"].ToString();
				if (MasterList != null && MasterList.Rows.Count > 0)
				{
					System.Data.DataRow[] rows = MasterList.Select("id='" + selectedFileID + "'");
					if (rows.LongLength > 0)
					{
						System.String size = rows[0]["size"].ToString();
						UC_Selection.lblSize.Text = SimpleShareWPF.Helpers.Utilityhelper.GetFileSize(System.Convert
							.ToInt64(size));
					}
				}
				if (UC_Selection != null)
				{
					UC_Selection.gridMoreMenuSingleItem.Visibility = System.Windows.Visibility.Visible;
					UC_Selection.gridMoreMenuMultipleItem.Visibility = System.Windows.Visibility.Hidden;
				}
			}
			else
			{
				if (UC_Selection != null)
				{
					// The multi-item branch changes only the toolbar and does not read MasterList.
					UC_Selection.lblSize.Text = listview.SelectedItems.Count + " Files";
					UC_Selection.gridMoreMenuSingleItem.Visibility = System.Windows.Visibility.Hidden;
					UC_Selection.gridMoreMenuMultipleItem.Visibility = System.Windows.Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// Puts a new upload at the top of the "1000" cache file and reloads the list. The other
		/// three sort files are deleted, because inserting at the top fits only that order, and
		/// they are rebuilt from the server when next used.
		/// </summary>
		public void UpdateCache(SimpleShareWPF.Parsing.UploadResponse obj)
		{
			UpdateCache_Sort(obj, "1000", "M", "D");
			SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
				Path_ApplicationData_CacheFolder + "0001");
			SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
				Path_ApplicationData_CacheFolder + "0002");
			SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
				Path_ApplicationData_CacheFolder + "2000");
		}

		/// <summary>
		/// Reads the cache file, inserts a raw row from the first upload info entry at index 0,
		/// writes the file back, and reloads the list. If the file is missing or cannot be read, it
		/// does a full refresh instead.
		/// </summary>
		private void UpdateCache_Sort(SimpleShareWPF.Parsing.UploadResponse obj, string 
			filename, string orderType, string order)
		{
			try
			{
				System.String path = SimpleShareWPF.Constant.Constant.Path_ApplicationData_CacheFolder
					 + filename;
				if (System.IO.File.Exists(path))
				{
					if (MasterList == null)
					{
						MasterList = new System.Data.DataTable();
					}
					MasterList = SimpleShareWPF.Helpers.DataTable_ExportImport.GetDataSourceFromFile(
						path);
					if (MasterList != null)
					{
						System.Data.DataRow drNew = MasterList.NewRow();
						drNew["filename"] = obj.info[0].fileName;
						drNew["id"] = obj.info[0].id;
						drNew["size"] = obj.info[0].size;
						drNew["preview_url"] = obj.info[0].previewURL2;
						drNew["preview_url2"] = obj.info[0].previewURL2;
						drNew["updated_at"] = obj.info[0].mtime;
						drNew["short_url"] = obj.info[0].shortURL;
						drNew["public_link"] = obj.info[0].publicUrl;
						drNew["storage_url"] = obj.info[0].storageURL;
						// Index 0 puts the upload first, ahead of the rows already cached.
						MasterList.Rows.InsertAt(drNew, 0);
						SimpleShareWPF.Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path
							);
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
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_image UpdateCache_Sort+" 
					+ ex.Message, true, true);
			}
		}

		/// <summary>
		/// Removes a deleted file's row from both tables on the UI thread. It then deletes all four
		/// sort cache files and saves the trimmed MasterList under the current sort's file, so only
		/// that order is kept.
		/// </summary>
		public void DeleteRowUI(string lstrFileID)
		{
			this.Dispatcher.BeginInvoke((System.Action)(() =>
			{
				try
				{
					System.Collections.Generic.IEnumerable<System.Data.DataRow> rows;
					System.Data.DataRow drow;
					// Locks the same table objects that the background loader locks when it adds
					// rows.
					lock (MasterList)
					{
						rows = MasterList.Rows.Cast<System.Data.DataRow>().Where(_row => System.Convert.ToString(_row["id"]) == lstrFileID);
						foreach (System.Data.DataRow foundRow in rows)
						{
							drow = foundRow;
							MasterList.Rows.Remove(drow);
							// Stops after the first match. Removing a row while the lazy Where
							// query is still being enumerated would change the collection under
							// the enumerator.
							break;
						}
					}
					lock (CurrentList)
					{
						rows = CurrentList.Rows.Cast<System.Data.DataRow>().Where(_row => System.Convert.ToString(_row["id"]) == lstrFileID);
						foreach (System.Data.DataRow foundRow in rows)
						{
							drow = foundRow;
							CurrentList.Rows.Remove(drow);
							break;
						}
					}
					// The sort orders' files are deleted rather than edited. The current MasterList
					// is written to the file of the current sort order.
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "1000");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "0001");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "0002");
					SimpleShareWPF.Helpers.Utilityhelper.DeleteFile(SimpleShareWPF.Constant.Constant.
						Path_ApplicationData_CacheFolder + "2000");
					System.String path = SimpleShareWPF.Constant.Constant.Path_ApplicationData_CacheFolder
						 + GetFileName();
					SimpleShareWPF.Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path
						);
				}
				catch (System.Exception ex)
				{
					SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("DeleteRowUI" + ex.Message, true
						, true);
				}
			}));
		}

		private void StackPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
			try
			{
				System.Windows.Controls.StackPanel mItem = sender as System.Windows.Controls.StackPanel;
				System.Object child = mItem.Children[0];
				System.Windows.Controls.Border border = child as System.Windows.Controls.Border;
				border.BorderBrush = (new System.Windows.Media.BrushConverter().ConvertFromString
					(SimpleShareWPF.Constant.Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush
					);
			}
			catch
			{
			}
		}

		private void StackPanel_MouseLeave(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
			try
			{
				System.Windows.Controls.StackPanel mItem = sender as System.Windows.Controls.StackPanel;
				System.Object child = mItem.Children[0];
				System.Windows.Controls.Border border = child as System.Windows.Controls.Border;
				border.BorderBrush = System.Windows.Media.Brushes.Transparent;
			}
			catch
			{
			}
		}

		private void listview_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			try
			{
				if (listview != null)
				{
					listview.UnselectAll();
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("listview_MouseLeftButtonDown =" 
					+ ex.Message, true, true);
			}
		}

		/// <summary>
		/// Empties the list view and both tables. If the image cache thread exists, it is aborted,
		/// the cache is replaced with a new one, and this control's loader thread is aborted as
		/// well.
		/// </summary>
		internal void Clear()
		{
			try
			{
				if (listview != null)
				{
					listview.ItemsSource = null;
					listview.Items.Clear();
				}
				if (CurrentList != null)
				{
					CurrentList.Clear();
				}
				if (MasterList != null)
				{
					MasterList.Clear();
				}
				if (imageCache.backgroundThread != null)
				{
					imageCache.backgroundThread.Abort();
					imageCache.inProcess = false;
					imageCache = null;
					imageCache = new SimpleShareWPF.Helpers.ImageCache();
					backgroundThread.Abort();
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_Images CleanCurrentList =" 
					+ ex.Message, true, true);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		public bool disposed = false;

		/// <summary>
		/// The disposed flag makes a second Dispose do nothing. Clear runs only for an explicit
		/// dispose, not from a finalizer.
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

		/// <summary>
		/// Moves the current item with the arrow keys, staying on the first or last item at the
		/// ends. Right and Down move forward, Left and Up move back. Any other key returns early
		/// and is left for normal handling.
		/// </summary>
		private void listview_KeyDown(object sender, System.Windows.Input.KeyEventArgs e
			)
		{
			try
			{
				if (object.ReferenceEquals(sender, listview))
				{
					if (listview.Items.Count > 0)
					{
						switch (e.Key)
						{
							case System.Windows.Input.Key.Right:
							case System.Windows.Input.Key.Down:
							{
								if (!listview.Items.MoveCurrentToNext())
								{
									listview.Items.MoveCurrentToLast();
								}
								break;
							}

							case System.Windows.Input.Key.Left:
							case System.Windows.Input.Key.Up:
							{
								if (!listview.Items.MoveCurrentToPrevious())
								{
									listview.Items.MoveCurrentToFirst();
								}
								break;
							}

							default:
							{
								return;
							}
						}
						// The key is marked handled so the list view does not move the item a
						// second time. Focus then moves to the container of the selected item. If
						// that container does not exist, the null reference is caught and logged.
						e.Handled = true;
						System.Windows.Controls.ListViewItem item = ((System.Windows.Controls.ListViewItem
							)listview.ItemContainerGenerator.ContainerFromItem(listview.SelectedItem));
						item.Focus();
					}
				}
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("UC_Images listview_KeyDown =" 
					+ ex.Message, true, true);
			}
		}

		private void gridCapture_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			CaptureHistory.CaptureAction(16);
		}

		/// <summary>
		/// The hover colour comes from a shared constant, and MouseLeave sets back a fixed colour.
		/// </summary>
		private void label_Capture_MouseEnter(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
			_lblNoData.Background = (new System.Windows.Media.BrushConverter().ConvertFromString
				(SimpleShareWPF.Constant.Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush
				);
		}

		private void label_Capture_MouseLeave(object sender, System.Windows.Input.MouseEventArgs
			 e)
		{
			_lblNoData.Background = (new System.Windows.Media.BrushConverter().ConvertFromString
				("#d7390c") as System.Windows.Media.SolidColorBrush);
		}

		private void gridCapture_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			try
			{
			}
			catch (System.Exception ex)
			{
				SimpleShareWPF.Helpers.Utilityhelper.WriteToLogFile("gridCapture_MouseLeftButtonDown "
					 + ex.Message, true, true);
			}
		}

		/// <summary>
		/// Hides the error label, then runs the same full refresh as the refresh button, which does
		/// nothing if a load is still pending.
		/// </summary>
		private void Retry_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			lblError.Visibility = System.Windows.Visibility.Hidden;
			imgRefresh_MouseLeftButtonUp(null, null);
		}

		private void _lblNoData_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			CaptureHistory.CaptureAction(16);
		}
	}
}
