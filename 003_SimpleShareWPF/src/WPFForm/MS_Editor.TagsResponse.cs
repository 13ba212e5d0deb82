/*
 * Processes the reply to a tags API request for the image editor. The waiting flag is cleared
 * first. A transport error or an ms_errors payload is passed to the UI thread, which stores the
 * message and closes the edit-and-rename window. A success message is normalized, saved to capture
 * history under fileID, and split into the Tags list. Any exception is logged, not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SimpleShareWPF.engine;
using SimpleShareWPF.WPFForm.History;
using SimpleShareWPF.TagsModel;
using Newtonsoft.Json.Linq;

namespace SimpleShareWPF.WPFForm
{
    public partial class MS_Editor : System.Windows.Window, System.IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        private void ApplyTagsResponseForUIUpdate(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // This is cleared before any branch, so even a failing or unparseable response
                // ends the wait.
                isWaitingTagsAPIResponse = false;

                if (error)
                {
                    // Invoke blocks until the UI thread runs this at ApplicationIdle priority; the
                    // message is set before the window is closed.
                    this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        taggingResponseErrorMessage = str;
                        CloseEditAndRenameWindow(false, true);
                    }));
                }
                else
                {
                    // A non-object or malformed str throws here and is only logged, leaving Tags
                    // unchanged.
                    dynamic resultData = JObject.Parse(str);

                    if (resultData.ms_errors != null)
                    {
                        this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            taggingResponseErrorMessage = resultData.ms_errors.error.message.ToString();
                            CloseEditAndRenameWindow(false, true);
                        }));
                    }
                    else if (resultData.ms_response != null && resultData.ms_response.success != null && resultData.ms_response.success.message != null)
                    {
                        // A response with neither ms_errors nor a success message changes no state
                        // beyond the waiting flag.
                        isTaggingSuccessful = true;

                        string tagsStr = (string)resultData.ms_response.success.message;

                        tagsStr = Hashtag.GetFormattedTagsString(tagsStr.Trim());

                        MS_CaptureHistory.Instance.SaveChangesForTags(fileID, string.Join(",", tagsStr), Constant.Constant.SelectedMode.Media, typeof(MS_Editor), true);

                        // An empty message yields an empty list rather than the one empty entry
                        // that Split would produce.
                        if (!string.IsNullOrEmpty((string)resultData.ms_response.success.message))
                            Tags = tagsStr.Split(',').ToList();
                        else
                            Tags = new List<string>();
                    }
                }
            }
            catch (System.Exception ex)
            {
                Helpers.Utilityhelper.WriteToLogFile("ApplyTagsResponseForUIUpdate API response processing in Image Editor:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }
    }
}
