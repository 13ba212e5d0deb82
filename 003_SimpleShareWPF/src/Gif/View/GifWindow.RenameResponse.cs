/*
 * Processes the rename-file API reply for the GIF window. It clears the waiting flag and fires the
 * tags call, then reads the reply. An error sets the error message. Success saves the new filename
 * to capture history and updates the shown name. Any exception is logged, not rethrown.
 */
#region Using Directives

using AForge.Imaging.Filters;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using System;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Security;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using WinInterop = System.Windows.Interop;
using Path = System.IO.Path;
using ToolTip = System.Windows.Controls.ToolTip;
using System.Resources;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.WPFForm.History;

#endregion Using Directives

namespace SimpleShareWPF.Gif.View
{
    public partial class GifWindow : Window, INotifyPropertyChanged
    {
        #region Private Methods

        private void RenameFileResponse(bool error, string str, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                // Cleared before parsing, so the flag resets even when the reply is malformed and
                // parsing throws.
                isWaitingReameAPIResponse = false;
                // Runs before the reply is inspected, so it fires whether the rename failed or
                // succeeded.
                FireTagsAPICall(null, null, false);
                if (error)
                {
                    renamingResponseErrorMessage = str;
                }
                else
                {
                    dynamic jsonObj = JObject.Parse(str);
                    // An ms_errors object wins over ms_response; if neither is present, no flag or
                    // message changes.
                    if (jsonObj.ms_errors != null)
                    {
                        renamingResponseErrorMessage = (string)jsonObj.ms_errors.error.message.ToString();
                    }
                    else if (jsonObj.ms_response != null && jsonObj.ms_response.file != null)
                    {
                        isRenamingSuccessful = true;
                        dynamic file = jsonObj.ms_response.file;
                        MS_CaptureHistory.Instance.SaveChangesForFilename(file.id.ToString(), file.filename.ToString(), Constant.Constant.SelectedMode.Media);
                        // Only the base name is swapped, keeping the extension; e.g.
                        // AbsoluteFileName "C:\x\clip.gif", FileName "clip.gif", new filename
                        // "party.gif" gives "party.gif". Replace hits every occurrence of the old
                        // base name.
                        FileName = FileName.Replace(System.IO.Path.GetFileNameWithoutExtension(AbsoluteFileName), System.IO.Path.GetFileNameWithoutExtension(file.filename.ToString()));
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing JSON member or bad JSON ends up here, leaving earlier assignments in
                // place.
                Utilityhelper.WriteToLogFile("Rename file API response processing in Slideshow Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion Private Methods
    }
}
