/*
 * Processes the rename API reply for the editor window. It clears the waiting flag and fires the
 * tags call, then either stores the error text or, on a reply with a file object, marks the rename
 * successful, saves the new filename to capture history and swaps the base name inside FileName;
 * exceptions are logged, not rethrown.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Windows.Shapes;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.WPFForm.History;
using Point = System.Windows.Point;

namespace SimpleShareWPF.WPFForm
{
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        private void RenameFileResponse(bool error, string str, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // These two steps run before parsing, so they happen for error and success replies
                // alike.
                this.isWaitingReameAPIResponse = false;
                this.FireTagsAPICall(null, null, false);

                if (error)
                {
                    this.renamingResponseErrorMessage = str;
                }
                else
                {
                    dynamic response = Newtonsoft.Json.Linq.JObject.Parse(str);
                    if (response.ms_errors != null)
                    {
                        this.renamingResponseErrorMessage = response.ms_errors.error.message.ToString();
                        return;
                    }

                    // A reply with neither errors nor a file leaves both the error message and the
                    // success flag untouched.
                    if (response.ms_response == null || response.ms_response.file == null)
                    {
                        return;
                    }

                    this.isRenamingSuccessful = true;
                    MS_CaptureHistory.Instance.SaveChangesForFilename(response.ms_response.file.id.ToString(), response.ms_response.file.filename.ToString(), Constant.Constant.SelectedMode.Media);

                    // Replace swaps every occurrence of the old base name, e.g. "old" in
                    // "old_old.png" becomes "new_new.png" when the new filename is "new.png".
                    this.FileName = FileName.Replace(System.IO.Path.GetFileNameWithoutExtension(AbsoluteFileName), System.IO.Path.GetFileNameWithoutExtension(response.ms_response.file.filename.ToString()));
                }

            }
            catch (Exception ex)
            {
                Helpers.Utilityhelper.WriteToLogFile("Rename file API response processing in Image Editor:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }
    }
}
