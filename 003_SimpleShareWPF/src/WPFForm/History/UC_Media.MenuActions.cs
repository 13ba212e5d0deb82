/*
 * Handles the context-menu actions of the media history list and the rename-and-tag dialog. Each
 * action works on the search result list when AreSearchResultsVisible is true, or on the main
 * listview otherwise. Delete and copy pass that list and MasterList to CaptureHistory. The edit
 * path finds the selected row in MasterList by id, keeps it in selectedItem, and shows a modal
 * RenameAndTaggingWindow whose SaveChanges event runs SaveTagsAndFileName, which starts either a
 * rename or a tags call. Closing the dialog clears editNameAndTagsWindow and selectedItem and
 * refilters the search results.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using SimpleShareWPF.engine;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using MediaList = System.Windows.Controls.ListView;
using UserControl = System.Windows.Controls.UserControl;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_Media.xaml
    /// </summary>
    public partial class UC_Media : UserControl, INotifyPropertyChanged
    {
        #region Private Method

        private void lmiDeleteMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Delete acts on whichever list is on screen, and MasterList goes along with it.
                // Any exception is logged and not rethrown, so the menu click never fails loudly.
                if (AreSearchResultsVisible)
                    CaptureHistory.DeleteFiles(searchResultView, MasterList);
                else
                    CaptureHistory.DeleteFiles(listview, MasterList);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media lmiDeleteMenu_Click:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }

        }

        private void lmiDownloadMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The main list's selection is used first and replaced by the search view's
                // selection when search results are shown. itemView is therefore null when the
                // visible list has nothing selected, even if the hidden list does.
                DataRowView itemView = (DataRowView) listview.SelectedItem;

                if (AreSearchResultsVisible)
                {
                    itemView = (DataRowView)searchResultView.SelectedItem;
                }

                Constant.Constant.MediaMode mode =  GetSelectedItemType();

                // A download starts only when the item type resolves to something other than
                // NOTSET and the visible list has a selection.
                if (mode != Constant.Constant.MediaMode.NOTSET && itemView != null)
                {
                    DownloadSelectedFile(false,mode);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("lmiDownloadMenu_Click:::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void lmiCopyClipBoardMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (AreSearchResultsVisible)
                    CaptureHistory.CopyToClipboard(searchResultView, MasterList);
                else
                    CaptureHistory.CopyToClipboard(listview, MasterList);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media lmiCopyClipBoardMenu_Click:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void lmiEditMenu_Click(object sender, RoutedEventArgs e)
        {
            // Edit reuses the double-click handler with a null sender and null event args, so that
            // handler must not rely on either.
            listview_MouseDoubleClick(null, null);
        }

        private void EditTagsAndRename_Click(object sender, RoutedEventArgs e)
        {
            OpenEditAndRenameWindow();
        }

        #endregion
        
        #region Edit and Rename Window

        private void OpenEditAndRenameWindow()
        {
            try
            {
                if (MasterList != null)
                {

                    IEnumerable<DataRow> result = null;
                    // The selection is matched against MasterList by its "id" column, compared as
                    // strings ignoring case, so the dialog edits the MasterList row rather than
                    // the view's DataRowView. With no selection in the visible list, result stays
                    // null and no dialog opens.
                    if (listview != null && listview.SelectedItem != null && !AreSearchResultsVisible)
                    {
                        result = MasterList.Rows.Cast<DataRow>().Where(_row => _row["id"].ToString().Equals(((DataRowView)listview.SelectedItem)["id"].ToString(), StringComparison.InvariantCultureIgnoreCase));
                    }
                    else if (searchResultView != null && searchResultView.SelectedItem != null && AreSearchResultsVisible)
                    {
                        result = MasterList.Rows.Cast<DataRow>().Where(_row => _row["id"].ToString().Equals(((DataRowView)searchResultView.SelectedItem)["id"].ToString(), StringComparison.InvariantCultureIgnoreCase));
                    }
                    if (result != null && result.Count() > 0)
                    {
                        // If several rows share the same id, only the first match is edited.
                        selectedItem = result.ElementAtOrDefault(0);
                        if (selectedItem == null)
                            return;

                        string fileName = selectedItem["filename"].ToString();
                        string tagString = selectedItem["tags"].ToString();

                        if (editNameAndTagsWindow == null)
                        {
                            editNameAndTagsWindow = new RenameAndTaggingWindow();
                        }
                        else
                        {
                            editNameAndTagsWindow.Focus();
                        }

                        // The dialog gets the name without its extension, for example "shot.png"
                        // becomes "shot". TagAndRenameOnServer adds the stored extension back when
                        // it compares names.
                        editNameAndTagsWindow.GetViewModel().FileName = Path.GetFileNameWithoutExtension(fileName);
                        editNameAndTagsWindow.GetViewModel().TagsString = tagString;
                        editNameAndTagsWindow.Owner = MS_CaptureHistory.Instance;
                        ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);

                        // Each handler is removed before it is added, so it is attached only once
                        // even when an existing window is reused.
                        editNameAndTagsWindow.GetViewModel().SaveChanges -= SaveTagsAndFileName;
                        editNameAndTagsWindow.GetViewModel().SaveChanges += SaveTagsAndFileName;
                        editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                        editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                        // ShowDialog blocks until the dialog closes, and the Closing handler then
                        // clears the window field.
                        editNameAndTagsWindow.ShowDialog();

                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OpenEditAndRenameWindow :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        void OnEditNameAndTagsWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing both fields makes the next edit build a new window and look up the
            // selection again.
            editNameAndTagsWindow = null;
            selectedItem = null;
            RefreshSearchResultView();
        }

        private void RefreshSearchResultView()
        {
            try
            {
                // Only the search view is refiltered after an edit. The main list is not touched
                // here.
                if ( AreSearchResultsVisible)
                    FilterMediaElements();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("UC_Media RefreshSearchResultView ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void SaveTagsAndFileName()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    // The flag is reset on each save, and TagAndRenameOnServer sets it to true
                    // only when it takes the rename path.
                    isRenameAPIFired = false;

                    string filename = editNameAndTagsWindow.GetFileName();
                    // The dialog is put into its loading state before the server call starts.
                    editNameAndTagsWindow.GetViewModel().IsLoading = true;
                    TagAndRenameOnServer(filename);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Save Tags:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void TagAndRenameOnServer(string newFileName)
        {
            try
            {
                if (selectedItem != null)
                {
                    // A rename is requested only when the stored filename is non-empty and differs
                    // from the new name plus the stored extension. With "shot.png" stored, a new
                    // name "shot" matches and only tags are sent, while "trip" triggers a rename.
                    // An empty stored name also falls through to the tags call.
                    if (selectedItem["filename"] != null 
                        && !string.IsNullOrEmpty(selectedItem["filename"].ToString()) 
                        && !selectedItem["filename"].ToString().Equals(newFileName + Path.GetExtension(selectedItem["filename"].ToString())))
                    {
                        isRenameAPIFired = true;
                        RenameFileAPICall(selectedItem,newFileName);
                    }
                    else
                    {
                        FireTagsAPICall();
                    }
                   
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("TagAndRenameOnServer UC_Media:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion

        #region Tags and Rename API call


        private void ApplyTagsAPICall(DataRow selectedItem, IEnumerable<Hashtag> tagsList)
        {
            try
            {
                // The status fields are reset before each call, so the result of an earlier call
                // is not read as this one's.
                isTaggingSuccessful = false;
                isWaitingTagsAPIResponse = false;
                taggingResponseErrorMessage = string.Empty;

                SSTransactionManager manager = new SSTransactionManager();
                // The response handler is wired on a new manager for each call, so
                // ApplyTagsResponse receives this call's outcome.
                manager.UpdateTags -= ApplyTagsResponse;
                manager.UpdateTags += ApplyTagsResponse;

                UpdateTags content = new UpdateTags();
                content.fileID = selectedItem["id"].ToString();
                content.transactionType = TransactionType.ETransUpdateTags;
                // The tags are sent as one comma-separated string built from each Hashtag's string
                // form.
                content.tags = string.Join(",", tagsList);
                ThreadStart starter = delegate
                {
                     manager.EncodeTransaction(content);
                };
               // EncodeTransaction runs on a background STA thread, so the UI thread is not
               // blocked. Being a background thread, it does not keep the process alive on exit.
               Thread encodeThread = new Thread(starter);
                encodeThread.IsBackground = true;
                encodeThread.SetApartmentState(ApartmentState.STA);
                encodeThread.Start();
                // The waiting flag is set only after the thread has started. If any earlier step
                // throws, the flag stays false and the error is logged.
                isWaitingTagsAPIResponse = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Tags API call from UC_Media:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


        #endregion
    }
}
