/*
 * Handles the rename-and-tag dialog used when saving online, window teardown, Ctrl+wheel zoom, and
 * keeping the icon tray's popups aligned with the window. SaveOnlineWithNameAndTags creates or
 * reuses the dialog held in the shared editNameAndTagsWindow field, wires its handlers and shows
 * it modally. When the dialog raises SaveChanges, OnSavingFirstTimeNamingAndTagging copies the
 * entered tags and name into the editor and starts the upload. CloseEditAndRenameWindow later
 * reads shared flags and error messages set elsewhere to decide whether to close the dialog, show
 * a result or keep it open.
 */
using DrawToolsLib;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimpleShareWPF.WPFForm
{
    public partial class MS_Editor : Window, IDisposable, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// The body is queued with Dispatcher.BeginInvoke so it runs on the UI thread. The catch
        /// below covers only the queuing call, because exceptions thrown inside the queued delegate
        /// surface on the dispatcher instead.
        /// </summary>
        void CloseEditAndRenameWindow(bool noServerResponseRequired = true, bool showResults = false)
        {
            try
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {

                    if (editNameAndTagsWindow != null)
                    {
                        // While either API response is still pending, the call does nothing.
                        // Another call is needed after both wait flags clear before the dialog
                        // closes or reports.
                        if (isWaitingTagsAPIResponse || isWaitingReameAPIResponse)
                            return;

                        // With the default noServerResponseRequired=true, the dialog closes at
                        // once and no results are examined. showResults is consulted only when
                        // that flag is false, and if both are false nothing happens.
                        if (noServerResponseRequired)
                        {
                            editNameAndTagsWindow.GetViewModel().IsLoading = false;
                            editNameAndTagsWindow.Close();
                        }
                        else if (showResults)
                        {
                            editNameAndTagsWindow.GetViewModel().IsLoading = false;
                            CustomMessageBox custommMsgbox = new CustomMessageBox();

                            // The message box is owned by the dialog only while the dialog is
                            // visible; otherwise it is centred on the screen.
                            if (editNameAndTagsWindow.Visibility == Visibility.Visible)
                            {
                                custommMsgbox.Owner = editNameAndTagsWindow;
                                custommMsgbox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            }
                            else
                            {
                                custommMsgbox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            }

                            string result = string.Empty;
                            // Success needs tagging to succeed and renaming to have either
                            // succeeded or never been fired. For example, tagging succeeded and
                            // rename fired but failed goes to the else branch.
                            if (isTaggingSuccessful && (isRenamingSuccessful || !isRenameAPIFired))
                            {
                                result = "Changes done successfully!";
                                ShowChangesSavePopup();
                            }

                            else
                            {
                                // The messages are concatenated. If both fail, the result is the
                                // rename error, a newline, then the tagging error. If only tagging
                                // fails, the result starts with a newline.
                                if (isRenameAPIFired && !isRenamingSuccessful)
                                {
                                    result = renamingResponseErrorMessage;
                                }
                                if (!isTaggingSuccessful)
                                {
                                    result += "\n" + taggingResponseErrorMessage;
                                }

                                custommMsgbox.MessageBox(result);
                            }

                            // The outcome is written with LogType.Error even when the changes
                            // succeeded.
                            Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow result:" + result, true, true, Utilityhelper.LogType.Error);

                            // This is the same condition as the success test above, written
                            // differently. On failure the dialog stays open with its loading state
                            // cleared.
                            if (isTaggingSuccessful && (isRenameAPIFired && isRenamingSuccessful || !isRenameAPIFired))
                            {
                                editNameAndTagsWindow.Close();
                            }
                            else
                            {
                                editNameAndTagsWindow.GetViewModel().IsLoading = false;
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CloseEditNameAndTagsWindow :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Tags are split on commas with no trimming, so "a, b" yields "a" and " b". Null or empty
        /// tags leave the existing Tags untouched, while fileID is overwritten on every call.
        /// </summary>
        public static void SetRenameAndTagsParams(MS_Editor editor, string tags, string fileID)
        {
            if (!string.IsNullOrEmpty(tags))
            {
                editor.Tags = tags.Split(',').ToList();
            }
            editor.fileID = fileID;
        }


        /// <summary>
        /// The dialog instance is reused if the field is already set. ShowDialog blocks until the
        /// dialog closes.
        /// </summary>
        public void SaveOnlineWithNameAndTags()
        {
            try
            {
                if (editNameAndTagsWindow == null)
                {
                    editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }

                editNameAndTagsWindow.GetViewModel().FileName = System.IO.Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.WindowHeader = "Save Online";
                editNameAndTagsWindow.IsTipVisible = true;
                editNameAndTagsWindow.Owner = this;
                // This lets the WPF window receive keyboard input when it is hosted alongside
                // Windows Forms.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);

                // Handlers are removed before being added so that repeated calls on a reused
                // dialog do not subscribe twice.
                editNameAndTagsWindow.GetViewModel().SaveChanges -= new RenameAndTaggingViewModel.SaveChangesEventHandler(OnSavingFirstTimeNamingAndTagging);
                editNameAndTagsWindow.GetViewModel().SaveChanges += new RenameAndTaggingViewModel.SaveChangesEventHandler(OnSavingFirstTimeNamingAndTagging);

                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveOnline with naming and tags:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }           
        }

        /// <summary>
        /// A null tag list from the dialog sets Tags to null rather than an empty list. The entered
        /// name is stored globally with the PNG extension appended, while UploadImageToServer
        /// receives the bare name. The dialog is closed right after the upload call returns.
        /// </summary>
        private void OnSavingFirstTimeNamingAndTagging()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    IEnumerable<Hashtag> lstTagsList = editNameAndTagsWindow.GetTagsList();
                    Tags = lstTagsList == null ? null : lstTagsList.Select(x => x.ToString()).ToList();
                    string renameStr = editNameAndTagsWindow.GetFileName();
                    Constant.Constant.Rename_FileName = renameStr + Constant.Constant.PNG_Extention;
                    UploadImageToServer(false, renameStr);
                    editNameAndTagsWindow.Close();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnSavingFirstTimeNamingAndTagging:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


        #region INotifyPropertyChanged Member

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name when a setter calls this without
        /// an argument.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }

        #endregion
        /// <summary>
        /// Clears the background image source before dropping the field. It then disposes the
        /// canvas, deletes the working directory and forces a collection. All exceptions are
        /// swallowed, so closing is never cancelled by a cleanup failure.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                imageBackground.Source = null;
                imageBackground = null;
                drawingCanvas.Dispose();
                Utilityhelper.DeleteDirectory(dir);
                drawingCanvas.UpdateLayout();
                this.UpdateLayout();
                Utilityhelper.RunGC();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Only Ctrl+wheel is intercepted. A positive delta zooms in around the pointer position
        /// relative to drawingCanvas, and a negative delta zooms out. Marking the event handled
        /// stops normal scrolling, whereas without Ctrl the event passes through.
        /// </summary>
        private void GridView_OnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
            {
                if (e.Delta > 0)
                {
                    ZoomIn(e.GetPosition(drawingCanvas));
                }
                if (e.Delta < 0)
                {
                    ZoomOut();
                }
                e.Handled = true;
            }
        }
        #region Window related events
        /// <summary>
        /// Tray popups are repositioned only when the window style is not SingleBorderWindow.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (WindowStyle != WindowStyle.SingleBorderWindow)
                {
                    Uc_IconTray.ReadjustMagnifierPopup();
                    Uc_IconTray.ReadjustEraserPopup();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Editor.Window_LocationChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }   
        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if(WindowStyle != WindowStyle.SingleBorderWindow)
                {
                    Uc_IconTray.ReadjustMagnifierPopup();
                    Uc_IconTray.ReadjustEraserPopup();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Editor.Window_SizeChanged ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Only the magnifier popup is closed when the window loses activation; the eraser popup is
        /// left as it is.
        /// </summary>
        private void Window_Deactivated(object sender, EventArgs e)
        {
            try
            {
                if (WindowStyle != WindowStyle.SingleBorderWindow)
                {
                    Uc_IconTray.CloseMagnifierPopup();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_Editor.Window_Deactivated ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion
    }
}
