/*
 * Renames the file being edited, either only in local state when it has no fileID and the
 * name-and-tags window is open, or by sending a rename transaction on a background thread whose
 * reply goes to RenameFileResponse. After a local rename, the hashtags from that window are copied
 * into Tags.
 */
using AForge.Video.FFMPEG;
using SimpleShareWPF.Constant;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MSEditor.xaml
    /// </summary>
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Used to rename file
        /// </summary>
        /// <param name="newFileName"></param>
        private void RenameFileAPICall(string newFileName)
        {
            try
            {
                // The result flags and error message are reset before every attempt, so values
                // from an earlier rename are not read as this one's outcome.
                isRenamingSuccessful = false;
                isWaitingReameAPIResponse = false;
                renamingResponseErrorMessage = string.Empty;
                if (string.IsNullOrEmpty(fileID) && editNameAndTagsWindow != null)
                {
                    // The old extension is kept: newFileName "trip" with FileName "a.png" gives
                    // "trip.png".
                    Constant.Constant.Rename_FileName = newFileName + Path.GetExtension(FileName);
                    FileName = Constant.Constant.Rename_FileName;
                    CloseEditAndRenameWindow(true, false);
                    SaveTagsTemporarily();
                }
                else
                {
                    SSTransactionManager TranMgr = new SSTransactionManager();
                    // Removing the handler before adding it keeps RenameFileResponse attached only
                    // once.
                    TranMgr.RenameFile -= RenameFileResponse;
                    TranMgr.RenameFile += RenameFileResponse;
                    RenameFile renameFile = new RenameFile();
                    renameFile.fileID = fileID;
                    renameFile.transactionType = TransactionType.ETransRenameFile;
                    renameFile.oldFileName = FileName;
                    renameFile.newFileName = newFileName + Path.GetExtension(renameFile.oldFileName);
                    //Rename file API thread
                    Thread renameFileAPI = new Thread(() => TranMgr.EncodeTransaction(renameFile));
                    // A background thread does not keep the process alive on exit, and
                    // EncodeTransaction runs off the calling thread in an STA apartment.
                    renameFileAPI.IsBackground = true;
                    renameFileAPI.SetApartmentState(ApartmentState.STA);
                    renameFileAPI.Start();
                    // Set only after Start, so true means the request was dispatched and a reply
                    // is pending.
                    isWaitingReameAPIResponse = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers get no error signal beyond the
                // reset flags.
                Utilityhelper.WriteToLogFile("Rename file API call from Image Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Copies each hashtag's string form into Tags; if the window or its list is null, Tags is
        /// left unchanged.
        /// </summary>
        private void SaveTagsTemporarily()
        {
            if (editNameAndTagsWindow != null)
            {
                IEnumerable<SimpleShareWPF.TagsModel.Hashtag> tagsList = editNameAndTagsWindow.GetTagsList();
                if (tagsList != null)
                {
                    Tags = tagsList.Select(x => x.ToString()).ToList();
                }
            }
        }
    }
}
