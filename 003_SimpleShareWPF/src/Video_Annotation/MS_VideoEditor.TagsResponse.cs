/*
 * Processes a reply from the tags API for the video editor window. An error flag or an ms_errors
 * object in the JSON stores the message and closes the edit and rename window through the
 * dispatcher at ApplicationIdle priority. A success message is formatted, saved to capture history
 * for the file, and split into the Tags list. Any exception while parsing or applying the reply is
 * logged, not rethrown.
 */
using AForge.Video;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.WPFForm.History;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using File = System.IO.File;
using Path = System.IO.Path;
using Point = System.Windows.Point;

namespace SimpleShareWPF.Video_Annotation
{
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {

		/// <summary>
        /// Applies updates in the UI based on the response from the tags API.
        /// </summary>
        /// <param name="error">Indicates if there is an API error or not.</param>
        /// <param name="str">Response from the Tags API.</param>
        /// <param name="fileID">ID of the file.</param>
        /// <param name="BeforeImplicitLogin">Transaction data before implicit login.</param>
        private void ApplyTagsResponseForUIUpdate(bool error, string str, string fileID, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // The waiting flag is cleared before anything can throw, so it is reset on every
                // path.
                isWaitingTagsAPIResponse = false;

                if (error)
                {
                    // The error text and the window close run inside the dispatcher because
                    // closing a WPF window needs the UI thread; ApplicationIdle defers them until
                    // higher-priority pending work is done.
                    this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (Action)delegate
                    {
                        taggingResponseErrorMessage = str;
                        CloseEditAndRenameWindow(false, true);
                    });
                }
                else
                {
                    // Parsed as dynamic, so missing JSON properties read as null; a reply with
                    // neither ms_errors nor a success message changes nothing further.
                    dynamic results = JObject.Parse(str);
                    if (results.ms_errors != null)
                    {
                        this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (Action)delegate
                        {
                            taggingResponseErrorMessage = results.ms_errors.error.message.ToString();
                            CloseEditAndRenameWindow(false, true);
                        });
                    }
                    else if(results.ms_response != null && results.ms_response.success != null && results.ms_response.success.message != null)
                    {
                        isTaggingSuccessful = true;
                        string str_tags = results.ms_response.success.message;
                        // Trimmed before formatting; the formatted string, which may be empty, is
                        // both saved and split.
                        str_tags = Hashtag.GetFormattedTagsString(((string)str_tags).Trim());
                        MS_CaptureHistory.Instance.SaveChangesForTags(fileID, str_tags, Constant.Constant.SelectedMode.Media, typeof(MS_VideoEditor), true);
                        if (!String.IsNullOrEmpty(str_tags))
                        {
                            Tags = new List<string>();
                            // Splits on each comma with no trimming, so "a,b" gives ["a","b"]
                            // while "a, b" keeps a leading space on the second tag.
                            Tags.AddRange( Regex.Split(str_tags, ","));
                        }
                        else
                        {
                            // An empty result still replaces Tags with a fresh empty list rather
                            // than keeping the previous tags.
                            Tags = new List<string>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Processing stops at the failing step, and the error is only written to the log
                // file.
                Utilityhelper.WriteToLogFile("ApplyTagsResponseForUIUpdate API response processing in Video Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
