/*
 * Sends the editor's tag list for its file through a transaction manager on a separate thread, and
 * hands the manager's response to a caller-supplied handler. The hashtag overload joins the tags
 * and routes the response to ApplyTagsResponseForUIUpdate. Each request first clears the shared
 * success, waiting and error-message fields. When the editor has no file ID, the tags are saved
 * locally and the window closes instead.
 */
using Google.Apis.Util.Store;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SimpleShareWPF.Helpers;
using static SimpleShareWPF.Helpers.Utilityhelper;
using System.Windows.Media.Effects;
using System.Media;
using System.Windows.Interop;
using System.Diagnostics.Eventing.Reader;
using System.Security.AccessControl;
using SimpleShareWPF;
using SimpleShareWPF.engine;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_Editor.xaml
    /// </summary>
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {

        #region Variables

        /// <summary>
        /// Becomes true only after a tags transaction thread has been started; each request resets
        /// it to false first.
        /// </summary>
        private bool isWaitingTagsAPIResponse = false;
        public string fileID;
        public List<string> Tags;

        private bool isTaggingSuccessful = default;
        private string taggingResponseErrorMessage = string.Empty;

        #endregion Variables

        #region TagsAPICalls





        void ApplyTagsAPICall(IEnumerable<TagsModel.Hashtag> tagsList)
        {
            try
            {
                // The tags go as one comma-separated string built from each hashtag's string form.
                ApplyTagsAPICall(string.Join(",", tagsList), fileID, ApplyTagsResponseForUIUpdate);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Tags API call from Image Editor:" + ex.Message, true, true, LogType.Error);
            }
        }
        void ApplyTagsAPICall(string tags, string fileID, SSTransactionManager.UpdateTagsHandle ApplyTagsResponse)
        {
            try
            {
                isTaggingSuccessful = default;
                isWaitingTagsAPIResponse = default;
                taggingResponseErrorMessage = string.Empty;

                SSTransactionManager manager = new SSTransactionManager();

                //unsubscribe and subscribe this event in order revoke another subscription
                manager.UpdateTags -= ApplyTagsResponse.Invoke;
                manager.UpdateTags += ApplyTagsResponse.Invoke;

                //if the file doesnt have a fileid,save the tags for this recording temp until its uploaded to the cloud
                UpdateTags tagsUpdateData = new UpdateTags();
                // Without a file ID there is nothing to update remotely, so no transaction is sent
                // and the waiting flag stays false.
                if (String.IsNullOrEmpty(fileID))
                {
                    SaveTagsTemporarily();
                    CloseEditAndRenameWindow(true, false);                    
                    return;
                }

                tagsUpdateData.fileID = fileID;
                tagsUpdateData.transactionType = TransactionType.ETransUpdateTags;
                tagsUpdateData.tags = tags;

                // Running the transaction on a background STA thread keeps the window thread free,
                // and a background thread does not keep the process alive at exit.
                Thread thread = new Thread(() => manager.EncodeTransaction(tagsUpdateData))
                {
                    IsBackground = true
                };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                isWaitingTagsAPIResponse = true;
            }
            catch (Exception ex)
            {
                // Failures are only logged and not rethrown, so the state fields stay as they were
                // reset above.
                Utilityhelper.WriteToLogFile("Tags API call from Image Editor:" + ex.Message, true, true, LogType.Error);
            }
        }
        #endregion TagsAPICalls
    }
}
