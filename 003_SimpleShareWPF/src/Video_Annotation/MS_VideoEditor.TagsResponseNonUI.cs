/*
 * Applies a tags API response for a media file by clearing the waiting flag, parsing the JSON,
 * formatting the returned tag string, saving it to capture history and rebuilding the Tags list
 * from its comma-separated parts.
 */
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForms;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using WinInterop = System.Windows.Interop;

namespace SimpleShareWPF.Video_Annotation
{
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {
        #region tagging
    
        private void ApplyTagsResponseForNonUI(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared before parsing, so an error result or a parse failure still ends the
                // wait.
                isWaitingTagsAPIResponse = false;
                if (!error)
                {
                    dynamic obj = JObject.Parse(str);
                    // A response without the message leaves Tags and history untouched and
                    // isTaggingSuccessful unchanged.
                    if (obj.ms_response != null && obj.ms_response.success != null && obj.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;
                        dynamic tag = obj.ms_response.success.message;
                        // The formatted string, not the raw message, is what gets saved and split.
                        tag = SimpleShareWPF.TagsModel.Hashtag.GetFormattedTagsString(((string)tag).Trim());
                        MS_CaptureHistory.Instance.SaveChangesForTags(fileID, (string)tag, Constant.Constant.SelectedMode.Media, typeof(MS_VideoEditor), false);
                        // An empty string gives an empty list rather than one blank entry; "a,b"
                        // gives "a" and "b".
                        if (!string.IsNullOrEmpty(tag))
                        {
                            Tags = new List<string>();
                            Tags.AddRange(tag.Split(','));
                        }
                        else Tags = new List<string>();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown.
                Utilityhelper.WriteToLogFile("ApplyTagsResponseForNonUI API response processing in Video Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion
    }
}
