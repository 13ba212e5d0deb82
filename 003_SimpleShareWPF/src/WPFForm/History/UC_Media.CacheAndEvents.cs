/*
 * Keeps the media history list, its selection toolbar and an on-disk copy of the list in step when
 * files are uploaded, deleted, renamed or retagged. Each cache edit changes MasterList (plus
 * matching rows in CurrentList or SearchResultsList), writes MasterList to the cache file named by
 * GetFileName, and calls DeleteRestOfTheCacheFiles to drop the other known cache files. Work that
 * touches list controls or the edit window is posted through the Dispatcher. Rename and tag
 * results meet in CloseEditAndRenameWindow, which checks the waiting and success flags before
 * closing the edit window or reporting errors.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Parsing;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.TagsModel;
namespace SimpleShareWPF.WPFForm.History {
	using Constant = SimpleShareWPF.Constant.Constant;
	/// <summary>
	/// Interaction logic for UC_Media.xaml
	/// </summary>
	public partial class UC_Media: UserControl, IDisposable, INotifyPropertyChanged {
		#region Private Methods
		/// <summary>
		/// Switches the selection toolbar between single-item mode (file size, single-item menu,
		/// Play only for GIFs) and multi-item mode (file count, multi-item menu); any exception is
		/// logged, not rethrown.
		/// </summary>
		private void UpdateSelectionUI(bool singleItem, DataRowView row) {
			try {
				if (row == null || row.Row == null || row.Row.ItemArray.Length == 0) return;
				if (singleItem) {
					var fileId = row["id"].ToString();
					if (MasterList != null && MasterList.Rows.Count > 0) {
						// The size is read from the matching MasterList row, not from the row
						// passed in, so it reflects the cached master data.
						var selectedFile = MasterList.Select($"id='{fileId}'");
						if (selectedFile.Count() > 0) {
							// Despite the variable name this holds the size column, which is
							// parsed as Int64 and formatted by GetFileSize.
							var fullPath = selectedFile[0]["size"].ToString();
							UC_Selection.lblSize.Text = Utilityhelper.GetFileSize(Convert.ToInt64(fullPath));
						}
					}
					if (UC_Selection != null) {
						UC_Selection.gridMoreMenuSingleItem.Visibility = Visibility.Visible;
						UC_Selection.gridMoreMenuMultipleItem.Visibility = Visibility.Hidden;
					}
					// The Play entry is shown only when IsGifFile returns true, and hidden
					// otherwise.
					if (IsGifFile()) {
						UC_Selection.mnuPlay.Visibility = Visibility.Visible;
					} else {
						UC_Selection.mnuPlay.Visibility = Visibility.Hidden;
					}
				} else {
					if (UC_Selection != null) {
						// The count comes from listview first and is replaced by the search view's
						// count while search results are visible; e.g. three items selected in
						// search gives "3 Files".
						UC_Selection.lblSize.Text = listview.SelectedItems.Count.ToString() + " Files";
						if (AreSearchResultsVisible) UC_Selection.lblSize.Text = searchResultView.SelectedItems.Count.ToString() + " Files";
						UC_Selection.gridMoreMenuSingleItem.Visibility = Visibility.Hidden;
						UC_Selection.gridMoreMenuMultipleItem.Visibility = Visibility.Visible;
						UC_Selection.mnuCreateMovieOrGif_Multi.Visibility = Visibility.Visible;
						// The create-movie entry is always visible in multi-item mode; only its
						// enabled state follows SetCreateMovieContextMenu.
						if (SetCreateMovieContextMenu()) {
							UC_Selection.mnuCreateMovieOrGif_Multi.IsEnabled = true;
						} else {
							UC_Selection.mnuCreateMovieOrGif_Multi.IsEnabled = false;
						}
					}
				}
			} catch(Exception ex) {
				Utilityhelper.WriteToLogFile("UC_Media UpdateSelectionUI :" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Adds an uploaded file to the current cache file, then removes the other cache files; the
		/// write happens before the deletions so the current file is never among them.
		/// </summary>
		public void UpdateCache(UploadResponse obj, string firstImage = null, string tags = null, string filename = null) {
			var cachefilename = GetFileName();
			UpdateCache_Sort(obj, cachefilename, "M", "D", firstImage, tags, filename);
			DeleteRestOfTheCacheFiles(cachefilename);
		}
		/// <summary>
		/// Given one of six known cache names, deletes the other five from the cache folder; any
		/// other name deletes nothing. E.g. "110000" removes "1100000", "0000011", "1110000",
		/// "1000011" and "000011" and keeps itself. Errors are logged.
		/// </summary>
		private void DeleteRestOfTheCacheFiles(string cache_filename) {
			try {
				if (cache_filename == "1100000") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "0000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "000011");
				} else if (cache_filename == "0000011") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1100000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "000011");
				} else if (cache_filename == "1110000") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1100000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "0000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "000011");
				} else if (cache_filename == "1000011") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1100000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "0000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "000011");
				} else if (cache_filename == "110000") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1100000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "0000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "000011");
				} else if (cache_filename == "000011") {
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1100000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "0000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1110000");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "1000011");
					Utilityhelper.DeleteFile(Constant.Path_ApplicationData_CacheFolder + "110000");
				}
			} catch(Exception e) {
				Utilityhelper.WriteToLogFile("DeleteRestOfTheCacheFiles ex:" + e.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Reloads MasterList from the cache file, puts a row built from the upload response at
		/// index 0, saves it back, and refreshes the view only when the file fits the current
		/// MediaMode. A missing file or a null load falls back to RefreshMediaList.
		/// </summary>
		private void UpdateCache_Sort(UploadResponse obj, string cachefilename, string orderType, string order, string image = null, string tags = null, string filename = null) {
			try {
				var path = $"{Constant.Path_ApplicationData_CacheFolder}{cachefilename}";
				if (File.Exists(path)) {
					if (MasterList == null) {
						MasterList = new DataTable();
					}
					// The table loaded from disk replaces whatever MasterList held, so in-memory
					// rows not yet saved are dropped here.
					MasterList = Helpers.DataTable_ExportImport.GetDataSourceFromFile(path);
					if (MasterList != null) {
						// Runs before NewRow, so any column it adds is part of the schema the new
						// row is created with.
						AddTagsNodeIfRequired();
						DataRow obj1 = MasterList.NewRow();
						// Only the first entry of obj.info is used; an empty info list throws, and
						// the exception is logged by the catch below.
						obj1["filename"] = obj.info[0].fileName;
						obj1["id"] = obj.info[0].id;
						obj1["size"] = obj.info[0].size;
						obj1["preview_url"] = obj.info[0].previewURL2;
						obj1["updated_at"] = obj.info[0].mtime;
						obj1["short_url"] = obj.info[0].shortURL;
						obj1["public_link"] = obj.info[0].publicUrl;
						obj1["storage_url"] = obj.info[0].storageURL;
						obj1["doc_type"] = obj.info[0].contentType;
						obj1["tags"] = tags;
						// preview_url2 takes the caller's image when one is given; otherwise it
						// repeats the response preview URL also stored in preview_url.
						if (!string.IsNullOrEmpty(image)) {
							obj1["preview_url2"] = image;
						} else {
							obj1["preview_url2"] = obj.info[0].previewURL2;
						}
						// Inserting at index 0 keeps the newest upload first in both the table and
						// the saved file.
						MasterList.Rows.InsertAt(obj1, 0);
						Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path);
						// Uploads of another document type update the cache file without touching
						// the visible list.
						if (IsMatchingDocumentToMediaMode(obj1["doc_type"].ToString(), MediaMode)) {
							UpdateList();
						}
					} else
						RefreshMediaList();
				} else
					RefreshMediaList();
			} catch(Exception e) {
				Utilityhelper.WriteToLogFile("UC_Media UpdateCache_Sort+" + e.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Queues the removal on the UI thread and returns at once, so the row is still present
		/// when this method returns. The first row whose id matches case-insensitively is removed
		/// from MasterList and CurrentList, then the cache is rewritten.
		/// </summary>
		public void DeleteRowUI(string lstrFileID) {
			try {
				Dispatcher.BeginInvoke(new Action(() => {
					try {
						// The lock is taken on the table instance itself and only excludes other
						// code that locks the same object.
						lock(MasterList) {
							IEnumerable < DataRow > query =
							from _row in MasterList.Rows.Cast < DataRow > ()
							where _row["id"].ToString().Equals(lstrFileID, StringComparison.InvariantCultureIgnoreCase)
							select _row;
							// The break stops after the first match, so at most one row per id is
							// removed and the lazy query is not walked again after the collection
							// has changed.
							foreach(DataRow row in query) {
								MasterList.Rows.Remove(row);
								break;
							}
						}
						lock(CurrentList) {
							IEnumerable < DataRow > query =
							from _row in CurrentList.Rows.Cast < DataRow > ()
							where _row["id"].ToString().Equals(lstrFileID, StringComparison.InvariantCultureIgnoreCase)
							select _row;
							foreach(DataRow row in query) {
								CurrentList.Rows.Remove(row);
								break;
							}
						}
						// Deletes the other cache files before saving, so only the file for the
						// current name remains afterwards.
						DeleteRestOfTheCacheFiles(GetFileName());
						var path = Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
						Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path);
					} catch(Exception e) {
						Utilityhelper.WriteToLogFile("DeleteRowUI" + e.Message, true, true, Utilityhelper.LogType.Error);
					}
				}));
			} catch(Exception e) {
				Utilityhelper.WriteToLogFile("UC_Media DeleteRowUI:" + e.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Hover highlight expects the panel's first child to be a Border; any other layout fails
		/// silently in the empty catch.
		/// </summary>
		private void StackPanel_MouseEnter(object sender, MouseEventArgs e) {
			try {
				var source = sender as StackPanel;
				var tmpBorder = source.Children[0];
				var Bor = tmpBorder as Border;
				Bor.BorderBrush = new System.Windows.Media.BrushConverter().ConvertFromString(Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush;
			} catch {}
		}
		/// <summary>
		/// Clears the hover highlight set on mouse enter by making the same Border transparent.
		/// </summary>
		private void StackPanel_MouseLeave(object sender, MouseEventArgs e) {
			try {
				var source = sender as StackPanel;
				var tmpBorder = source.Children[0];
				var Bor = tmpBorder as Border;
				Bor.BorderBrush = System.Windows.Media.Brushes.Transparent;
			} catch {}
		}
		/// <summary>
		/// Clean Current list
		/// </summary>
		internal void Clear() {
			// ItemsSource is cleared before Items.Clear because WPF does not allow Items to be
			// modified while ItemsSource is set.
			try {
				if (listview != null) {
					listview.ItemsSource = null;
					listview.Items.Clear();
				}
				if (CurrentList != null) {
					CurrentList.Clear();
				}
				if (MasterList != null) {
					MasterList.Clear();
				}
				// When the image cache has a worker thread, that thread and this control's
				// backgroundThread are aborted and imageCache is replaced with a new instance.
				if (imageCache.backgroundThread != null) {
					imageCache.backgroundThread.Abort();
					imageCache.inProcess = false;
					imageCache = null;
					imageCache = new ImageCache();
					backgroundThread.Abort();
				}
			} catch(Exception e) {
				Utilityhelper.WriteToLogFile("UC_Media CleanCurrentList =" + e.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		private void OnThumbnailsDownloadCompleted(bool success) {
		}
		/// <summary>
		/// Standard dispose pattern: Clear runs once on explicit disposal and finalization is
		/// suppressed.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The disposed flag makes repeated calls return at once, so Clear is not run twice.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if(disposed) return;
			if(disposing) {
				Clear();
			}
			disposed = true;
		}
		/// <summary>
		/// Arrow keys move the current item, clamping at the ends: when MoveCurrentToPrevious or
		/// MoveCurrentToNext runs off the list it returns false and the first or last item is made
		/// current. Other keys return unhandled, so normal processing continues.
		/// </summary>
		private void listview_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (sender == listview) {
					if (listview.Items.Count > 0) {
						switch (e.Key) {
							case Key.Left:
							case Key.Up: {
								if (!listview.Items.MoveCurrentToPrevious())
									listview.Items.MoveCurrentToFirst();
								break;
							}
							case Key.Right:
							case Key.Down: {
								if (!listview.Items.MoveCurrentToNext())
									listview.Items.MoveCurrentToLast();
								break;
							}
							default:
								return;
						}
						e.Handled = true;
						// After the move, focus goes to the container of the selected item so
						// later key presses reach the list item.
						var item = (ListBoxItem) listview.ItemContainerGenerator.ContainerFromItem(listview.SelectedItem);
						item.Focus();
					}
				}
			} catch (Exception ex) {
				Utilityhelper.WriteToLogFile("UC_Media listview_KeyDown =" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Same arrow-key navigation and clamping as listview_KeyDown, applied to the search
		/// results view.
		/// </summary>
		private void searchResultView_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (sender == searchResultView) {
					if (searchResultView.Items.Count > 0) {
						switch (e.Key) {
							case Key.Left:
							case Key.Up: {
								if (!searchResultView.Items.MoveCurrentToPrevious())
									searchResultView.Items.MoveCurrentToFirst();
								break;
							}
							case Key.Right:
							case Key.Down: {
								if (!searchResultView.Items.MoveCurrentToNext())
									searchResultView.Items.MoveCurrentToLast();
								break;
							}
							default:
								return;
						}
						e.Handled = true;
						var item = (ListBoxItem) searchResultView.ItemContainerGenerator.ContainerFromItem(searchResultView.SelectedItem);
						item.Focus();
					}
				}
			} catch(Exception ex) {
				Utilityhelper.WriteToLogFile("UC_Media searchResultView_KeyDown =" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Starts the same capture action as the no-data button, passing an empty rectangle.
		/// </summary>
		private void gridCapture_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			CaptureHistory.CaptureAction(16, true, new System.Drawing.Rectangle());
		}
		private void label_Capture_MouseEnter(object sender, MouseEventArgs e) {
			// Hover highlight for the no-data capture label.
			_lblNoData.Background = new System.Windows.Media.BrushConverter().ConvertFromString(Constant._ColorMouseLeaveBackground) as System.Windows.Media.SolidColorBrush;
		}
		private void label_Capture_MouseLeave(object sender, MouseEventArgs e) {
			// Restores the label's fixed colour when the pointer leaves.
			_lblNoData.Background = new System.Windows.Media.BrushConverter().ConvertFromString("#d7390c") as System.Windows.Media.SolidColorBrush;
		}
		/// <summary>
		/// Hides the error label before reloading so it does not stay visible over a successful
		/// refresh.
		/// </summary>
		private void Retry_Click(object sender, RoutedEventArgs e) {
			lblError.Visibility = Visibility.Hidden;
			RefreshMediaList();
		}
		private void _lblNoData_Click(object sender, RoutedEventArgs e) {
			CaptureHistory.CaptureAction(16, true, new System.Drawing.Rectangle());
		}
		#endregion
		#region Play/Tags/GetLink
		private void Play_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
			OpenSelectedFile(false);
		}
		/// <summary>
		/// Reuses the Play handler with null arguments, which it ignores, so clicking the image
		/// opens the selected file the same way.
		/// </summary>
		private void Image_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
			Play_MouseLeftButtonUp(null, null);
		}
		#endregion
		#region More
		/// <summary>
		/// Clicking the mode selector opens the options submenu.
		/// </summary>
		private void ModeSelection_Click(object sender, MouseButtonEventArgs e) {
			OptionsItem.IsSubmenuOpen = true;
		}
		#endregion
		#region Edit Name & Tags
		/// <summary>
		/// Sets filename and tags on the first MasterList row with the given id, copies them to
		/// matching CurrentList rows, refreshes listview on the UI thread and rewrites the cache.
		/// When no row matches, nothing is saved.
		/// </summary>
		public void UpdateNameAndTagsInCache(string fileID, string tagsListString, string fileName) {
			try {
				if (MasterList != null) {
					IEnumerable < DataRow > query =
						from x in MasterList.Rows.Cast < DataRow > ()
					where x["id"].ToString().Equals(fileID, StringComparison.InvariantCultureIgnoreCase)
					select x;
					AddTagsNodeIfRequired();
					// Count() runs the query once and FirstOrDefault runs it again; both return
					// the same first match.
					if (query != null && query.Count() > 0) {
						var node = query.FirstOrDefault();
						if (node != null) {
							node["filename"] = fileName;
							node["tags"] = tagsListString;
							var rows = CurrentList.Select($"id='{node["id"]?.ToString()}'");
							if (rows != null && rows.Length>0) {
								rows.ToList().ForEach(x=>x["tags"] = tagsListString);
								rows.ToList().ForEach(x=>x["filename"] = fileName);
							}
						}
						// AcceptChanges marks the copied values as unchanged.
						CurrentList.AcceptChanges();
						Dispatcher.BeginInvoke(new Action(() => {
							listview.Refresh();
						}));
						DeleteRestOfTheCacheFiles(GetFileName());
						var path = Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
						Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path);
					}
				}
			} catch(Exception ex) {
				Utilityhelper.WriteToLogFile("UpdateNameAndTagsInCache :" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Like UpdateNameAndTagsInCache but for the name only; it also renames the project
		/// directory from the old name to the new one and closes the edit window without waiting
		/// for a result.
		/// </summary>
		public void UpdateNameInCache(string fileID, string fileName, bool UIHandlingRequired = false) {
			try {
				if (MasterList != null) {
					IEnumerable < DataRow > query =
						from x in MasterList.Rows.Cast < DataRow > ()
					where x["id"].ToString().Equals(fileID, StringComparison.InvariantCultureIgnoreCase)
					select x;
					string oldFileName = null;
					AddTagsNodeIfRequired();
					if (query != null && query.Count() > 0) {
						var node = query.FirstOrDefault();
						if (node != null) {
							// The old name must be read before the overwrite, since
							// RenameProjectDirectory needs both names.
							oldFileName = node["filename"].ToString();
							node["filename"] = fileName;
							var rows = CurrentList.Select($"id='{node["id"]?.ToString()}'");
							if (rows != null && rows.Length > 0) {
								rows.ToList().ForEach(x => x["filename"] = fileName);
							}
						}
						CurrentList.AcceptChanges();
						Dispatcher.BeginInvoke(new Action(() => {
							listview.ItemsSource = null;	//this is needed for grouping to work properly.
							var defaultView = CollectionViewSource.GetDefaultView(CurrentList.DefaultView);
							// The default view is shared for the same source, so clearing first
							// keeps one grouping level instead of stacking a new group on each
							// rename.
							defaultView.GroupDescriptions.Clear();
							defaultView.GroupDescriptions.Add(new PropertyGroupDescription("group"));
							listview.ItemsSource = defaultView;
						}));

						new RenamingHelper().RenameProjectDirectory(fileID, oldFileName, fileName, RenamingHelper.FileType.None);
						// Passes noServerResponseRequired, so the window closes directly unless a
						// tags or rename response is still awaited.
						CloseEditAndRenameWindow(true, false);
						DeleteRestOfTheCacheFiles(GetFileName());
						var path = Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
						Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path);
					}
				}
			}
			catch (Exception ex) {
				Utilityhelper.WriteToLogFile("UpdateNameAndTagsInCache :" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Forwards the caller type and file id to subscribers; nothing happens when none are
		/// attached.
		/// </summary>
		private void RaiseTagsOrRenameProcessedEvent(Type callerType, string fileID) {
			if (ProcessedTagsOrRenameAPIResponse != null) {
				ProcessedTagsOrRenameAPIResponse(callerType, fileID);
			}
		}
		/// <summary>
		/// Updates tags in MasterList, CurrentList and, while shown, SearchResultsList, then saves
		/// the cache. With UIHandlingRequired it also closes the edit window with results and
		/// raises the processed event.
		/// </summary>
		public void UpdateTagsInCache(string fileID, string tagsListString, Type callerType,bool UIHandlingRequired = true) {
			try {
				if (MasterList != null) {
					IEnumerable < DataRow > query =
						from x in MasterList.Rows.Cast < DataRow > ()
					where x["id"].ToString().Equals(fileID, StringComparison.InvariantCultureIgnoreCase)
					select x;
					AddTagsNodeIfRequired();
					if (query != null && query.Count() > 0) {
						var node = query.FirstOrDefault();
						if (node != null) {
							node["tags"] = tagsListString;
							var rows = CurrentList.Select($"id='{node["id"]?.ToString()}'");
							if (rows != null && rows.Length > 0) {
								rows.ToList().ForEach(x=>x["tags"] = tagsListString);
							}
							CurrentList.AcceptChanges();
							// Search rows are updated only while search results are visible;
							// otherwise SearchResultsList is left as it is.
							if (AreSearchResultsVisible) {
								rows = SearchResultsList.Select($"id='{node["id"]?.ToString()}'");
								if (rows != null && rows.Length > 0) {
									rows.ToList().ForEach(x=>x["tags"] = tagsListString);
								}
								SearchResultsList.AcceptChanges();
							}
						}
						if(UIHandlingRequired)
							CloseEditAndRenameWindow(false, true);
						DeleteRestOfTheCacheFiles(GetFileName());
						var path = Constant.Path_ApplicationData_CacheFolder + "\\" + GetFileName();
						Helpers.DataTable_ExportImport.SetDataSourceToFile(MasterList, path);
					}
					// This sits outside the match check, so the event is raised even when no row
					// had the id, provided MasterList exists.
					if (UIHandlingRequired)
						RaiseTagsOrRenameProcessedEvent(callerType, fileID);
				}
			} catch(Exception ex) {
				Utilityhelper.WriteToLogFile("UpdateNameAndTagsInCache :" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Refreshes the lists, hides the spinner and closes the edit window once no response is pending,
		/// showing the results when requested.
		/// </summary>
		private void CloseEditAndRenameWindow(bool noServerResponseRequired = false,bool showResults=false) {
			try {
				Dispatcher.BeginInvoke(new Action(() => {
					try {
						// The lists are refreshed on every call, even when no edit window is open.
						listview.Refresh();
						if (AreSearchResultsVisible) {
							searchResultView.Refresh();
						}
						if (editNameAndTagsWindow != null) {
							//if the calls are still waiting to receive response, then do not proceed with UI Handling, when both responses are received, it will call the same method with appropriate flags.
							if (isWaitingTagsAPIResponse || isWaitingReameAPIResponse) {
								return;
							}
							//Close window straight away.
							if (noServerResponseRequired) {
								editNameAndTagsWindow.GetViewModel().IsLoading = false;
								editNameAndTagsWindow.Close();
								return;
							}
							//Show the results, then close the window.
							if (showResults) {
								editNameAndTagsWindow.GetViewModel().IsLoading = false;
								CustomMessageBox customMessageBox = new CustomMessageBox();
								// The message box is owned by and centered on the edit window only
								// while it is visible; otherwise it centers on the screen.
								if (editNameAndTagsWindow.Visibility == Visibility.Visible) {
									customMessageBox.Owner = editNameAndTagsWindow;
									customMessageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
								} else {
									customMessageBox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
								}
								string messageTitle = string.Empty;
								// Success means tagging succeeded and the rename either was not
								// sent or also succeeded; success shows the saved popup instead of
								// a message box.
								if (isTaggingSuccessful && ((isRenamingSuccessful && isTaggingSuccessful) || !isRenameAPIFired)) {
									messageTitle = "Changes done successfully!";
									ShowChangesSavePopup();
								} else {
									// The rename error comes first and the tagging error is
									// appended on a new line. E.g. rename sent and failed with
									// tagging fine shows only the rename error, and the window
									// stays open.
									if (isRenameAPIFired && !isRenamingSuccessful) {
										messageTitle = renamingResponseErrorMessage;
									}
									if (!isTaggingSuccessful) {
										messageTitle += "\n" + taggingResponseErrorMessage;
									}
									customMessageBox.MessageBox(messageTitle);
								}
								// The outcome is logged with the Error log type on success as
								// well.
								Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow result:" + messageTitle, true, true, Utilityhelper.LogType.Error);
								//Even if one of them failed, do not close the window
								if (isTaggingSuccessful && ((isRenameAPIFired && isRenamingSuccessful) || !isRenameAPIFired)) {
									editNameAndTagsWindow.Close();
								} else {
									editNameAndTagsWindow.GetViewModel().IsLoading = false;
									return;
								}
							}
						}
					} catch(Exception e) {
						Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow :" + e.Message, true, true, Utilityhelper.LogType.Error);
					}
				}));
			} catch (Exception e) {
				Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow :" + e.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		/// <summary>
		/// Shows the saved banner and hides it after two seconds. Invoke is synchronous, so the
		/// banner is visible before the method returns.
		/// </summary>
		private void ShowChangesSavePopup() {
			try {
				Dispatcher.Invoke(new Action(
									  () => {
                    ChangesUpdate.Visibility = Visibility.Visible;
                    DispatcherTimer timer = new DispatcherTimer() {
                        Interval = TimeSpan.FromSeconds(2)
                    };
                    timer.Tick += delegate(object senderObject, EventArgs args) {
                        // Stopping the timer first makes the tick run once.
                        timer.Stop();
                        Dispatcher.BeginInvoke(new Action(() => {
                            // Hides the banner only if it is still visible when the timer fires.
                            if (ChangesUpdate.IsVisible) ChangesUpdate.Visibility = Visibility.Hidden;
                        }));
                    };
                    timer.Start();
                }));
			} catch (Exception ex) {
				Utilityhelper.WriteToLogFile("ShowChangesSavedpopup.UC_Media ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
			}
		}
		#endregion
	}
}
