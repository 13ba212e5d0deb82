/*
 * Renames the edited video and applies tags. With no fileID and an open rename window, the new
 * name is only stored locally and tags are saved temporarily. Otherwise a RenameFile transaction
 * is encoded on a background STA thread, and RenameFileResponse receives the result.
 * FireTagsAPICall runs on the dispatcher, creating the rename window if needed, before sending
 * tags.
 */
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using IOPath = System.IO.Path;
using System.Windows.Threading;

namespace SimpleShareWPF.Video_Annotation
{
    /// <summary>
    /// Interaction logic for MS_VideoEditor.xaml
    /// </summary>
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {
        private void RenameFileAPICall(String newFileName)
        {
            try
            {
                // Reset the result state so this attempt starts from a fresh outcome.
                isRenamingSuccessful = false;
                isWaitingReameAPIResponse = false;
                renamingResponseErrorMessage = string.Empty;

                if (string.IsNullOrEmpty(fileID) && editNameAndTagsWindow != null)
                {
                    // Keeps the current file's extension: newFileName "clip" with FileName "a.mp4"
                    // gives "clip.mp4".
                    Constant.Constant.Rename_FileName = newFileName + IOPath.GetExtension(FileName);
                    FileName = Constant.Constant.Rename_FileName;
                    CloseEditAndRenameWindow(true, false);
                    this.SaveTagsTemporarily();
                    return;
                }

                SSTransactionManager uploadManager = new SSTransactionManager();
                // Removing before adding keeps RenameFileResponse from being subscribed twice.
                uploadManager.RenameFile -= RenameFileResponse;
                uploadManager.RenameFile += RenameFileResponse;

                RenameFile data = new RenameFile();
                data.fileID = this.fileID;
                data.transactionType = TransactionType.ETransRenameFile;
                data.oldFileName = FileName;
                data.newFileName = newFileName + IOPath.GetExtension(data.oldFileName);

                // EncodeTransaction runs off the UI thread, so the window stays responsive while
                // the rename is sent.
                System.Threading.Thread thread = new System.Threading.Thread(() => uploadManager.EncodeTransaction(data));
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                // Set only after the thread starts; an earlier exception leaves it false.
                isWaitingReameAPIResponse = true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Rename file API call from Video Editor:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Java Script Callback

        private void FireTagsAPICall(string tags = null, string fileID = null, bool isPostUpload = false)
        {
            // Invoke blocks the caller until the dispatcher runs this at ApplicationIdle priority.
            this.Dispatcher.Invoke(DispatcherPriority.ApplicationIdle, (Action)(() =>
            {
                if (editNameAndTagsWindow == null)
                {
                    editNameAndTagsWindow = new SimpleShareWPF.RenameAndTagging.RenameAndTaggingWindow();
                }

                // After upload, the given tags and fileID go with the non-UI response handler;
                // otherwise tags come from the window.
                if (isPostUpload)
                {
                    ApplyTagsAPICall(tags, fileID, ApplyTagsResponseForNonUI);
                }
                else
                {
                    IEnumerable<Hashtag> tagsList = editNameAndTagsWindow.GetTagsList();
                    ApplyTagsAPICall(tagsList);
                }
            }));
        }
        #endregion
    }
}
