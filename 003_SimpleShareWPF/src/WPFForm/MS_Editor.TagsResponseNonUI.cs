/*
 * Handles the tag service's reply for a file that is not open in the editor. A successful JSON
 * reply is formatted, saved to capture history for that file, and then copied into the Tags list.
 * An error flag, a reply without a success message, or any exception leaves Tags unchanged, and an
 * exception is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Threading;
using System.ComponentModel;
using SimpleShareWPF.WPFForm.History;
using CO = SimpleShareWPF.Constant.Constant;
using System.Windows.Shapes;
using SimpleShareWPF.Constant;
using Path = System.Windows.Shapes.Path;
using System.Windows.Interop;
using SimpleShareWPF.engine;
using SimpleShareWPF.TagsModel;
using System.Windows.Media.Effects;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_Editor.xaml
    /// </summary>
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Applies tags response for non ui.
        /// </summary>
        /// <param name="error">if set to <c>true</c> [error].</param>
        /// <param name="str">The string.</param>
        /// <param name="fileID">The file identifier.</param>
        private void ApplyTagsResponseForNonUI(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared before anything can throw, so the waiting state ends even for error or
                // unparsable replies.
                isWaitingTagsAPIResponse = false;
                if (!error)
                {
                    dynamic res = Newtonsoft.Json.Linq.JObject.Parse(str);

                    // On a dynamic JObject a missing property reads as null, so this chain checks
                    // each level; a reply without success.message is skipped without logging.
                    if (res.ms_response != null && res.ms_response.success != null && res.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;
                        var Tag = res.ms_response.success.message;
                        Tag = Hashtag.GetFormattedTagsString(((string)Tag).Trim());

                        MS_CaptureHistory history = MS_CaptureHistory.Instance;
                        // History is updated in media mode before Tags is assigned, using the
                        // formatted string.
                        history.SaveChangesForTags(fileID, string.Join(",", ((string)Tag)), CO.SelectedMode.Media, typeof(MS_Editor), false);

                        // Tests the raw message rather than the formatted one; an empty reply
                        // gives an empty list instead of one empty entry.
                        if (string.IsNullOrEmpty((string)res.ms_response.success.message))
                        {
                            Tags = new List<string>();
                        }
                        else
                        {
                            // Split on commas only; entries are not trimmed here.
                            Tags = ((string)Tag).Split(',').ToList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches parse and history failures; Tags keeps its previous value.
                Helpers.Utilityhelper.WriteToLogFile("ApplyTagsResponseForNonUI API response processing in Image Editor:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }
    }
}
