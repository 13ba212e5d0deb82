/*
 * Renames the selected media row through the transaction manager on a background thread, then
 * handles the reply by recording success or an error message and saving the new filename to
 * capture history. The shared flags isRenamingSuccessful, isWaitingReameAPIResponse and
 * renamingResponseErrorMessage are reset when the request starts and set again when the reply
 * arrives. Every reply also triggers the tags call, whatever the rename outcome.
 */
namespace SimpleShareWPF.WPFForm.History
{
    using Helpers;
    using Newtonsoft.Json.Linq;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows;
    using System.Windows.Controls;
    using SimpleShareWPF.engine;
    using Constant;
    using SimpleShareWPF.TagsModel;
    using System.Threading;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using Path = System.IO.Path;

    public partial class UC_Media : System.Windows.Controls.UserControl, IDisposable, INotifyPropertyChanged
    {
        private void RenameFileAPICall(DataRow selectedItem, string newFileName)
        {
            try
            {
                // Clear the previous result so a new rename does not report stale success or error
                // text.
                this.isRenamingSuccessful = false;
                this.isWaitingReameAPIResponse = false;
                this.renamingResponseErrorMessage = string.Empty;

                SSTransactionManager sstransactionmanager = new SSTransactionManager();
                // Removing before adding leaves exactly one RenameFileResponse subscription on
                // this manager.
                sstransactionmanager.RenameFile -= RenameFileResponse;
                sstransactionmanager.RenameFile += RenameFileResponse;

                RenameFile renamefiledata = new RenameFile();
                renamefiledata.fileID = selectedItem["id"].ToString();
                renamefiledata.transactionType = TransactionType.ETransRenameFile;
                renamefiledata.oldFileName = selectedItem["filename"].ToString();
                // The original extension is kept, so "report.pdf" renamed to "Q3" becomes
                // "Q3.pdf". If the old name has no extension, the new name is used unchanged.
                renamefiledata.newFileName = newFileName + Path.GetExtension(renamefiledata.oldFileName);

                // The request runs off the UI thread. Being a background thread, it does not keep
                // the process alive on exit.
                Thread t = new Thread(delegate ()
                   {
                       sstransactionmanager.EncodeTransaction(renamefiledata);

                   });
                t.IsBackground = true;
                t.SetApartmentState(ApartmentState.STA);
                t.Start();

                // This flag is cleared again in RenameFileResponse.
                this.isWaitingReameAPIResponse = true;
            }
            catch (Exception ex)
            {
                // On failure the flags stay reset, so the rename reads as neither successful nor
                // pending.
                Utilityhelper.WriteToLogFile("Rename file API call from Capture History:" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }

        private void FireTagsAPICall()
        {
            // Runs synchronously on the control's dispatcher thread at idle priority, because it
            // reads from the edit window.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(delegate
            {
                var dataList = editNameAndTagsWindow.GetTagsList();
                ApplyTagsAPICall(selectedItem, dataList); // Firing the Tags API Call
            }));
        }

        private void RenameFileResponse(bool error, string str, SSTransactionData BeforeImplicitLogin)
        {
            try
            {
                this.isWaitingReameAPIResponse = false;

                // Tags are applied before the reply is parsed, even when the rename failed.
                FireTagsAPICall();

                if (error)
                {
                    this.renamingResponseErrorMessage = str;
                }
                else
                {
                    // The reply shape decides the outcome: ms_errors yields an error message,
                    // while ms_response.file means success.
                    dynamic jsonObject = JObject.Parse(str);

                    //if error occurs from API
                    if (jsonObject.ms_errors != null)
                    {
                        this.renamingResponseErrorMessage = jsonObject.ms_errors.error.message.ToString();
                    }
                    else if (jsonObject.ms_response != null && jsonObject.ms_response.file != null)
                    {
                        isRenamingSuccessful = true;

                        // The server-returned id and filename are what get saved, not the locally
                        // built name.
                        var responseFileRow = jsonObject.ms_response.file;

                        //save the edits to Capture History
                        MS_CaptureHistory.Instance.SaveChangesForFilename(responseFileRow.id.ToString(), responseFileRow.filename.ToString(), SimpleShareWPF.Constant.Constant.SelectedMode.Media);
                    }
                }


            }
            catch (Exception ex)
            {
                // Parse failures are only logged, so isRenamingSuccessful stays false.
                Utilityhelper.WriteToLogFile("Rename file API response processing in Capture History:" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }
    }
}
