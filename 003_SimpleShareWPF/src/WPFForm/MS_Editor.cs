/*
 * Lets the user rename a capture and edit its tags from the editor. It opens a modal
 * RenameAndTaggingWindow pre-filled with the current name and tags, and hooks that window's save
 * and closing events. On save, it reads the new name and tag list and fires either a rename call
 * or a tags call, depending on whether the name changed. When a response arrives for this editor's
 * file, it reloads tags and name from the capture-history cache and closes the edit window. The
 * shared editNameAndTagsWindow field is cleared when that window closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm.History;

namespace SimpleShareWPF.WPFForm
{
    public partial class MS_Editor : Window, IDisposable, INotifyPropertyChanged
    {
        #region Edit Name and Tags

        private void OnEditNameAndTagsClick()
        {
            try
            {
                // An existing window instance is reused and only brought to focus, but it is still
                // refilled below with the current name and tags.
                if (editNameAndTagsWindow == null)
                {
                    editNameAndTagsWindow = new RenameAndTaggingWindow();
                }
                else
                {
                    editNameAndTagsWindow.Focus();
                }

                // The view model gets the name without its extension; TagAndRenameOnServer adds
                // the extension of FileName back when comparing.
                editNameAndTagsWindow.GetViewModel().FileName = Path.GetFileNameWithoutExtension(FileName);
                editNameAndTagsWindow.GetViewModel().TagsString = TagsListString;
                editNameAndTagsWindow.Owner = this;
                // Lets keyboard input reach this WPF window when it runs inside a Windows Forms
                // host.
                System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                // Removing each handler before adding it keeps a reused window from holding two
                // subscriptions, which would run SaveTagsAndFileName twice per save.
                editNameAndTagsWindow.GetViewModel().SaveChanges -= SaveTagsAndFileName;
                editNameAndTagsWindow.GetViewModel().SaveChanges += SaveTagsAndFileName;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                // Blocks until the edit window closes; saving and API responses happen while it is
                // open.
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Edit Name and tags click:::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Api response handle - Tags and rename
        /// </summary>
        /// <param name="callerType"></param>
        /// <param name="fileID"></param>
        private void OnTagsAndRenameResponseProcessed(Type callerType, string fileID)
        {
            // A response is acted on if it came from this editor type, if this editor has no file
            // id yet, or if its file id matches this editor's.
            if (callerType == typeof(MS_Editor) || string.IsNullOrEmpty(this.fileID)
                                                || this.fileID.Equals(fileID))
            {
                //Code is updating for both tags and rename
                if (!string.IsNullOrEmpty(this.fileID)
                    && this.fileID.Equals(fileID))
                {
                    // Only a matching file id refreshes state from the cache; the other accepted
                    // cases just close the window.
                    DataRow cachedRow = null;
                    cachedRow = MS_CaptureHistory.Instance.GetFileObjectFromCache(fileID, Constant.Constant.SelectedMode.Media);

                    string tagsString = cachedRow["tags"].ToString();
                    if (String.IsNullOrEmpty(tagsString))
                    {
                        Tags = new List<string>();
                    }
                    else
                    {
                        // Tags are stored comma-separated and are not trimmed, so "a, b" yields
                        // "a" and " b".
                        string[] tagsArray = tagsString.Split(',');
                        Tags = new List<string>();
                        Tags.AddRange(tagsArray);
                    }

                    FileName = cachedRow["filename"].ToString();
                }

                CloseEditAndRenameWindow(false, true);
            }
        }

        /// <summary>
        /// Changes saved popup
        /// </summary>
        private void ShowChangesSavePopup()
        {
            try
            {
                // Runs on the UI thread so the popup can be shown from callbacks on other threads.
                Dispatcher.Invoke(() =>
                {
                    ChangesUpdate.Visibility = Visibility.Visible;

                    // A fresh one-shot timer is made per call; it stops on its first tick and
                    // hides the popup about two seconds after it appeared.
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(2);
                    timer.Tick += delegate (object senderObject, EventArgs args)
                    {
                        timer.Stop();
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Collapses the popup only if it is still visible.
                            if (ChangesUpdate.IsVisible)
                                ChangesUpdate.Visibility = Visibility.Collapsed;
                        }));
                    };

                    timer.Start();
                });
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ShowChangesSavedpopup." + nameof(MS_Editor) + " ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void OnEditNameAndTagsWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the field makes the next click build a new window, since a closed WPF
            // window cannot be shown again.
            editNameAndTagsWindow = null;
        }

        /// <summary>
        /// Saving the changes by firing API's
        /// </summary>
        private void SaveTagsAndFileName()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    string newFileName = editNameAndTagsWindow.GetFileName();
                    var list = editNameAndTagsWindow.GetTagsList();
                    // A null list from the window leaves Tags null rather than empty.
                    Tags = (list == null) ? null : list.Select(x => x.ToString()).ToList();
                    editNameAndTagsWindow.GetViewModel().IsLoading = true;
                    // Reset before choosing a path; TagAndRenameOnServer sets it true only when
                    // the rename branch runs.
                    isRenameAPIFired = false;

                    TagAndRenameOnServer(newFileName);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Save Tags:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Fires tag and rename api calls
        /// </summary>
        /// <param name="newFileName"></param>
        private void TagAndRenameOnServer(string newFileName)
        {
            try
            {
                // Rename fires only when the name changed. For example, FileName "shot.png" and
                // newFileName "shot2" compare AbsoluteFileName to "shot2.png". An empty
                // AbsoluteFileName goes straight to the tags call.
                if (!string.IsNullOrEmpty(AbsoluteFileName) && !AbsoluteFileName.Equals($"{newFileName}{Path.GetExtension(FileName)}"))
                {
                    isRenameAPIFired = true;
                    RenameFileAPICall(newFileName);
                }
                else
                {
                    FireTagsAPICall();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("TagAndRenameOnServer :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Fire Tags API
        /// </summary>
        /// <param name="tags"></param>
        /// <param name="fileID"></param>
        /// <param name="isPostUpload"></param>
        private void FireTagsAPICall(string tags = null, string fileID = null, bool isPostUpload = false)
        {
            // Invoke is synchronous, and ApplicationIdle makes the work wait until the dispatcher
            // has finished higher-priority work.
            Dispatcher.Invoke(DispatcherPriority.ApplicationIdle,
               new Action(() =>
               {
                   try
                   {
                       if (editNameAndTagsWindow == null)
                       {
                           // Ensures GetTagsList has a window to read from; a newly made window
                           // supplies whatever tags its view model starts with.
                           editNameAndTagsWindow = new RenameAndTaggingWindow();
                       }
                       if (isPostUpload)
                       {
                           // After an upload, the caller passes tags and file id directly, and the
                           // response goes to ApplyTagsResponseForNonUI instead of the edit
                           // window.
                           ApplyTagsAPICall(tags, fileID, ApplyTagsResponseForNonUI);
                       }
                       else
                       {
                           var list = editNameAndTagsWindow.GetTagsList();
                           ApplyTagsAPICall(list);
                       }
                   }
                   catch (Exception ex)
                   {
                       Utilityhelper.WriteToLogFile($"{nameof(MS_Editor)}.FireTagsAPICall ex=" + ex.Message, true, true, Utilityhelper.LogType.Error);
                   }
               }));
        }
        #endregion
    }
}
