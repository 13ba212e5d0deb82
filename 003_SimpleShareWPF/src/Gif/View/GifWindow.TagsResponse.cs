/*
 * Handles the reply to a tagging request for one file in the GIF window. An error flag, or an
 * ms_errors object in the parsed JSON, stores the error message and closes the edit window on the
 * UI thread. A success message is formatted, saved to capture history under the file ID, and split
 * into the Tags list. Any exception raised while parsing or saving is logged rather than rethrown.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm;
using static SimpleShareWPF.Helpers.Utilityhelper;
using static SimpleShareWPF.Constant.Constant;
using Timer = System.Threading.Timer;
using static SimpleShareWPF.TagsModel.Hashtag;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// Interaction logic for GifWindow.xaml
    /// </summary>
    public partial class GifWindow : Window, INotifyPropertyChanged
    {


        #region Editing in Video/Image List Support

        /// <summary>
        /// Processes the tagging API response: on error closes the Edit Window with the error message, on success saves the returned tags.
        /// </summary>
        private void ApplyTagsResponseForUIUpdate(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared first so the waiting state ends on every path, including a parse failure
                // caught below.
                isWaitingTagsAPIResponse = false;
                if (error)
                {
                    // Invoke runs the block on the window's dispatcher at idle priority and waits
                    // for it; the message is stored before the close call.
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                    {
                        taggingResponseErrorMessage = str;
                        CloseEditAndRenameWindow(false, true);
                    }));
                }
                else
                {
                    // With dynamic access, a missing property on a JObject yields null instead of
                    // throwing, so the null checks below can probe the shape.
                    dynamic jsonObject = JObject.Parse(str);
                    if (jsonObject.ms_errors != null)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, new Action(() =>
                        {
                            taggingResponseErrorMessage = jsonObject.ms_errors.error.message.ToString();
                            CloseEditAndRenameWindow(false, true);
                        }));
                    }
                    else if (jsonObject.ms_response != null && jsonObject.ms_response.success != null && jsonObject.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;
                        string tagsJson = (string) jsonObject.ms_response.success.message;
                        tagsJson = Hashtag.GetFormattedTagsString(tagsJson.Trim());
                        // Joining a single-element array returns that element, so the formatted
                        // string is saved unchanged.
                        WPFForm.History.MS_CaptureHistory.Instance.SaveChangesForTags(fileID, string.Join(",", new string[] {tagsJson}), SelectedMode.Media, typeof(GifWindow), true);
                        // An empty message gives an empty list, because splitting an empty string
                        // would give one empty tag.
                        if (!string.IsNullOrEmpty((string) jsonObject.ms_response.success.message))
                        {
                            Tags = tagsJson.Split(',').ToList();
                        }
                        else
                        {
                            Tags = new List<string>();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Tags and history keep whatever state they reached before the failure.
                Utilityhelper.WriteToLogFile("Slideshow.ApplyTagsResponseForUIUpdate API response processing in Slideshow Editor:" + e.Message, true, true, LogType.Error);
            }
        }
        #endregion
    }
}
