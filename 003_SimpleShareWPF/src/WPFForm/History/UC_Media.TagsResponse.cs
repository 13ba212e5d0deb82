/*
 * Handles the reply to a tags request for a media item. A transport error or an ms_errors payload
 * is stored as taggingResponseErrorMessage and closes the edit/rename window on the UI thread. An
 * ms_response success message is formatted and saved to capture history. Any exception is logged
 * and swallowed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TagsModel;

namespace SimpleShareWPF.WPFForm.History
{
    public partial class UC_Media
    {
        private void ApplyTagsResponse(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared first so the waiting flag is reset even when parsing below throws.
                isWaitingTagsAPIResponse = false;
                if (error)
                {
                    // Invoke runs the delegate on the UI thread at idle priority and blocks this
                    // caller until it finishes.
                    Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        taggingResponseErrorMessage = str;
                        CloseEditAndRenameWindow(false, true);
                    }));
                }
                else
                {
                    // Malformed JSON throws here and goes to the catch; on a dynamic JObject an
                    // absent member reads as null instead of throwing.
                    dynamic JsonData = Newtonsoft.Json.Linq.JObject.Parse(str);
                    if (JsonData.ms_errors != null)
                    {
                        Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            taggingResponseErrorMessage = JsonData.ms_errors.error.message.ToString();
                            CloseEditAndRenameWindow(false, true);
                        }));
                    }
                    else if (JsonData.ms_response != null && JsonData.ms_response.success != null && JsonData.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;
                        dynamic Tag = JsonData.ms_response.success.message;
                        // Cast to string so Trim and the formatter get plain text rather than the
                        // JSON token.
                        Tag = Hashtag.GetFormattedTagsString(((string)Tag).Trim());
                        MS_CaptureHistory.Instance.SaveChangesForTags(fileID, (string)Tag, Constant.Constant.SelectedMode.Media, typeof(UC_Media), true);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ApplyTags API response processing in UC_Media:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
