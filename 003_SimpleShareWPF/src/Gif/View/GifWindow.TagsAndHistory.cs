/*
 * Sends a GIF's tags to the server, handles the reply, and closes or keeps open the name-and-tags
 * edit window. A tag list is joined with commas and passed to EncodeTransaction on a background
 * thread. The reply comes back through an UpdateTags handler, which clears
 * isWaitingTagsAPIResponse, records the outcome and stores the returned tags in history and in
 * Tags. CloseEditAndRenameWindow runs on the UI dispatcher and does nothing while a tag or rename
 * reply is still pending. It reads the shared success flags and error messages to choose between
 * closing the window and reporting an error.
 */
using SimpleShareWPF.Constant;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.engine;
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
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Controls.Primitives;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// Interaction logic for GifWindow.xaml
    /// </summary>
    /// 
    public partial class GifWindow : Window, INotifyPropertyChanged
    {
        #region Tags

        /// <summary>
        /// Uses the fileID field and ApplyTagsResponseForUIUpdate as the reply handler. For tags
        /// "a" and "b", Hashtag.ToString decides the text on each side of the comma.
        /// </summary>
        void ApplyTagsAPICall(IEnumerable<Hashtag> tagsList)
        {
            try
            {
                ApplyTagsAPICall(string.Join(",", tagsList), fileID, ApplyTagsResponseForUIUpdate);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.Tags API call from Slideshow Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Reply handler for the tags request; its fileID parameter hides the field of the same
        /// name. It leaves isTaggingSuccessful false when error is true or the reply has no success
        /// message.
        /// </summary>
        private void ApplyTagsResponseForNonUI(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared first so that CloseEditAndRenameWindow stops waiting, even if the reply
                // later fails to parse.
                isWaitingTagsAPIResponse = false;
                if (error != true)
                {
                    // A reply that is not a JSON object throws here, and the catch below only logs
                    // it.
                    dynamic jsonString = Newtonsoft.Json.Linq.JObject.Parse(str);

                    // Any missing level of ms_response.success.message means the reply is ignored,
                    // apart from the cleared waiting flag.
                    if (jsonString.ms_response != null && jsonString.ms_response.success != null && jsonString.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;

                        dynamic data = jsonString.ms_response.success.message;
                        // The trimmed message is reformatted before being saved and split, so
                        // history and Tags hold the same text.
                        data = Hashtag.GetFormattedTagsString(((string)data).Trim());

                        MS_CaptureHistory cStore = MS_CaptureHistory.Instance;
                        cStore.SaveChangesForTags(fileID, String.Join(",", (string)data), Constant.Constant.SelectedMode.Media, typeof(GifWindow), false);

                        // An empty formatted string gives an empty list rather than a list holding
                        // one empty tag.
                        if (!string.IsNullOrEmpty((string)data))
                        {
                            Tags = (((string)data).Split(',')).ToList();
                        }
                        else
                        {
                            Tags = new List<string>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ApplyTagsResponseForNonUI API response processing in Slideshow Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Resets the result flags and the error text before each request, so
        /// CloseEditAndRenameWindow never reads values left from an earlier attempt.
        /// </summary>
        private void ApplyTagsAPICall(string tags, string fileID, SSTransactionManager.UpdateTagsHandle ApplyTagsResponse)
        {
            try
            {
                isTaggingSuccessful = false;
                isWaitingTagsAPIResponse = false;
                taggingResponseErrorMessage = String.Empty;

                SSTransactionManager manager = new SSTransactionManager();
                manager.UpdateTags -= new SSTransactionManager.UpdateTagsHandle(ApplyTagsResponse);
                // A new manager is created for every call, so each request has exactly one handler
                // attached to its own event.
                manager.UpdateTags += new SSTransactionManager.UpdateTagsHandle(ApplyTagsResponse);
                UpdateTags data = new UpdateTags();
                // With no file ID there is nothing to update on the server. The tags are kept
                // locally and the edit window closes without waiting for a reply.
                if (String.IsNullOrEmpty(fileID))
                {
                    SaveTagsTemporarily();
                    CloseEditAndRenameWindow(true);
                    return;
                }
                else
                {
                    data.fileID = fileID;
                }
                data.transactionType = TransactionType.ETransUpdateTags;
                data.tags = tags;

                // EncodeTransaction runs on a background STA thread, so the caller returns at once
                // and the reply arrives through the handler.
                Thread threadRecord = new Thread(new ThreadStart(() => manager.EncodeTransaction(data)));
                threadRecord.IsBackground = true;
                threadRecord.SetApartmentState(ApartmentState.STA);
                threadRecord.Start();

                // The handler set on this manager clears this flag when the reply arrives.
                isWaitingTagsAPIResponse = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.Tags API call from Slideshow Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion


        /// <summary>
        /// Copies the tags shown in the edit window into Tags as strings. It does nothing if the
        /// window or its tag list is null.
        /// </summary>
        private void SaveTagsTemporarily()
        {
            if (editNameAndTagsWindow != null)
            {

                var tagsList = editNameAndTagsWindow.GetTagsList();
                // Cast to object so that the null check is a reference comparison.
                if ((object)tagsList != null)
                {
                    Tags = tagsList.Select(x => x.ToString()).ToList();
                }
            }
        }

        /// <summary>
        /// Posts its work to the UI dispatcher and returns at once, so it can be called from the
        /// request threads.
        /// </summary>
        private void CloseEditAndRenameWindow(bool noServerResponseRequired = true, bool showResults = false)
        {
            try
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        if (editNameAndTagsWindow != null)
                        {

                            // Leaves the window open while a reply is pending. The close has to be
                            // requested again once both replies are in.
                            if (isWaitingTagsAPIResponse || isWaitingReameAPIResponse)
                            {
                                return;
                            }
                            else if (noServerResponseRequired)
                            {
                                // Local-only changes, such as tags with no file ID, close the
                                // window without any result message.
                                editNameAndTagsWindow.GetViewModel().IsLoading = false;
                                editNameAndTagsWindow.Close();
                                return;
                            }
                            else if (showResults)
                            {
                                // Both flags false leaves the window untouched. Here the results
                                // are reported even if the box is never shown.
                                editNameAndTagsWindow.GetViewModel().IsLoading = false;
                                var box = new CustomMessageBox();
                                // The box is centred on the edit window only when that window is
                                // visible; otherwise it opens in the centre of the screen.
                                if (editNameAndTagsWindow.Visibility == Visibility.Visible)
                                {
                                    box.Owner = editNameAndTagsWindow;
                                    box.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                }
                                else
                                {
                                    box.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                }
                                string error = String.Empty;
                                // Success needs tagging to succeed, and renaming to succeed too if
                                // a rename request was sent.
                                if (isTaggingSuccessful == true && ((isRenamingSuccessful == true && isTaggingSuccessful == true) || isRenameAPIFired == false))
                                {
                                    error = "Changes done successfully!";
                                    ShowChangesSavePopup();
                                }
                                else
                                {
                                    // If only tagging failed, the message starts with a newline.
                                    // If both failed, it reads "rename error\ntag error".
                                    if (isRenameAPIFired == true && isRenamingSuccessful == false)
                                    {
                                        error = renamingResponseErrorMessage;
                                    }
                                    if (isTaggingSuccessful == false)
                                    {
                                        error = error + "\n" + taggingResponseErrorMessage;
                                    }
                                    box.MessageBox(error);
                                }
                                Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow result:" + error, Constant.Constant.ENABLEDEBUGLOGS, false, Utilityhelper.LogType.Info);

                                // Same test as above: the window closes on success, and on failure
                                // stays open with loading turned off so the user can retry.
                                if (isTaggingSuccessful == true && ((isRenameAPIFired == true && isRenamingSuccessful == true) || isRenameAPIFired == false))
                                {

                                    editNameAndTagsWindow.Close();
                                }
                                else
                                {
                                    editNameAndTagsWindow.GetViewModel().IsLoading = false;
                                }
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("Slideshow.CloseEditNameAndTagsWindow.UIThreadException :" + ex.Message, true, true, Utilityhelper.LogType.Error);
                    }
                }), null);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Slideshow.CloseEditNameAndTagsWindow :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Passes null for the first image. Only the file-name part of FileName is stored in the
        /// history cache.
        /// </summary>
        private void UpdateHistory(UploadResponse obj, string tags = null)
        {
            MS_CaptureHistory cStore = MS_CaptureHistory.Instance;
            cStore.UpdateHistoryCache(obj, null, tags, Path.GetFileName(this.FileName));
        }

        /// <summary>
        /// Same as the overload above, but it also passes the first image.
        /// </summary>
        private void UpdateHistory(UploadResponse obj, string firstImage = null, string tags = null)
        {
            MS_CaptureHistory cStore = MS_CaptureHistory.Instance;
            cStore.UpdateHistoryCache(obj, firstImage, tags, Path.GetFileName(this.FileName));
        }


        private string GetGifImagePath()
        {
            // Throws if DataContext is null or is not a GifViewModel.
            return ((GifViewModel)DataContext).GifImagePath;
        }

        /// <summary>
        /// Runs on the dispatcher after the current work. It resets the cursor and hides the
        /// progress bar even when the window is not shown.
        /// </summary>
        public void ShowWindow()
        {
            this.Dispatcher.BeginInvoke((Delegate)new UpdateUIDelegate(() =>
            {
                this.Cursor = Cursors.Arrow;
                // Show is skipped if the window has not loaded yet.
                if (this.IsLoaded) Show();
                progressBar.Hide();
            }));
        }
    }
}
