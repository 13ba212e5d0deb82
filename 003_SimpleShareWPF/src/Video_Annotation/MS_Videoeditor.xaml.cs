/*
 * A WPF editor window that tracks the open media file's full path, display name, server file ID
 * and tag list, and lets the user rename and tag that file on the server. Editing goes through the
 * command-bound RenameAndTaggingWindow dialog: its SaveChanges event leads to SaveTagsAndFileName,
 * then to TagAndRenameOnServer, which picks either a rename call or a tags call. Tag updates go
 * through SSTransactionManager on a background thread, or stay local when the file has no ID yet.
 * When UC_Media raises ProcessedTagsOrRenameAPIResponse, this window reloads tags and name from
 * the capture history cache and closes the dialog. The dialog reference and the waiting and
 * success flags are shared state across these steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.engine;
using SimpleShareWPF.RenameAndTagging;
using SimpleShareWPF.TagsModel;
using SimpleShareWPF.WPFForm;
using SimpleShareWPF.WPFForm.History;
using System.Windows.Threading;
using System.Windows.Forms.Integration;
using SimpleShareWPF.VideoRecording;
using System.Collections.ObjectModel;
using System.Collections;

namespace SimpleShareWPF.Video_Annotation
{
    /// <summary>
    /// Interaction logic for MS_VideoEditor.xaml
    /// </summary>
    public partial class MS_VideoEditor : Window, INotifyPropertyChanged
    {
        #region Store Any Object Reference
        public DataTable CurrentList_BackEnd;
        private static Storyboard ItemLoadAnimation;
        #endregion

        #region Store Data which is needed by different user control, and Functions in this Controlls
        
        public VideoRecording.RecordingController recordingControll { get; set; }
        public bool IsProjectSavedOnline { get; set; }
        public ObservableCollection<UC_ListItem> listViewItemCollection;
        public string fileID;
        private string fileName;
        /// <summary>
        /// Holds the full path of the open file. Setting it also raises change notifications for
        /// HasTags and TagsListString, so bound views refresh them whenever the file changes.
        /// </summary>
        public string FileName {
            get { return fileName; }
            set
            {
                fileName = value;
                // Queued on the dispatcher rather than run inline, so AbsoluteFileName may still
                // hold the old name right after the setter returns; for example
                // "C:\clips\demo.mp4" becomes "demo.mp4" once the queue runs.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    AbsoluteFileName = System.IO.Path.GetFileName(value);
                }));
                NotifyPropertyChanged("FileName");
                NotifyPropertyChanged("HasTags");
                NotifyPropertyChanged("TagsListString");
            }
        }

        private bool isWaitingReameAPIResponse;
        private bool isWaitingTagsAPIResponse;

        // This is the only variables which contain the absolute file name
        private string absoluteFileName;
        public string AbsoluteFileName
        {
            get { return absoluteFileName; }
            set
            {
                absoluteFileName = value;
                NotifyPropertyChanged("AbsoluteFileName");
            }
        }
        /// <summary>
        /// Both values are computed from Tags on each read; for Tags ["a","b"] the string is "a,b".
        /// Nothing here raises a notification when Tags changes; the FileName setter raises them.
        /// </summary>
        public bool HasTags { get { return Tags.Count > 0;} }
        public string TagsListString { get { return string.Join(",", Tags); }}
        private RelayCommand editNameAndTagsCommand;
        /// <summary>
        /// Created on first read and then reused, so every binding gets the same command instance.
        /// </summary>
        public System.Windows.Input.ICommand EditNameAndTagsCommand
        {
            get
            {
                if (editNameAndTagsCommand == null)
                {
                    editNameAndTagsCommand = new RelayCommand(param => OnEditNameAndTagsClick());
                }
                return editNameAndTagsCommand;
            }
        }
        private RelayCommand singleClickSaveCommand;
        public System.Windows.Input.ICommand SingleClickSaveCommand
        {
            get
            {
                if (singleClickSaveCommand == null)
                {
                    singleClickSaveCommand = new RelayCommand(param => OnSingleClickSave());
                }
                return singleClickSaveCommand;
            }
        }

        /// <summary>
        /// Backing field for the lazily created single window returned by Instance.
        /// </summary>
        private static MS_VideoEditor instance = null;

        public bool ProjectAlreadyOpen = false;//If Double clicked on same file, then the project is already open
        private bool withOutUse = true;
        private string URL = String.Empty;
        private string StorageUrl = String.Empty;
        public string openProjectFile = string.Empty;
        private bool Cancel = false;

        public List<string> Tags = new List<string>();
        private RenameAndTaggingWindow editNameAndTagsWindow = null;
        private bool isRenameAPIFired = false;
        private bool isTaggingSuccessful = false;
        private string taggingResponseErrorMessage = string.Empty;
        private bool isRenamingSuccessful = false;
        private string renamingResponseErrorMessage = string.Empty;
        SimpleShareWPF.WPFForm.Notification_Progressbar progressBar;
        #endregion
        #region Constructor
        private Mode selectedMode;
        /// <summary>
        /// InitializeComponent must run first, because the following steps use named elements such
        /// as videoPlayerCanvas, listview and the menu items.
        /// </summary>
        public MS_VideoEditor()
        {
            try
            {
                this.InitializeComponent();
                this.CleanData();
                this.CleanCurrentList();
                videoPlayerCanvas.MainFrameControl = this;
                listViewItemCollection = new ObservableCollection<UC_ListItem>();
                listview.ItemsSource = listViewItemCollection;
                this.CheckPlanEndDate();
                // The event is reached through the type UC_Media rather than an instance; removing
                // the handler before adding it keeps this window from being attached to it twice.
                UC_Media.ProcessedTagsOrRenameAPIResponse -= OnTagsAndRenameResponseProcessed;
                UC_Media.ProcessedTagsOrRenameAPIResponse += OnTagsAndRenameResponseProcessed;
                // Both cloud-save menu items are shown only while TT cloud upload is enabled.
                if (Utilityhelper.IsTTCloudUploadEnabled())
                {
                    menuSingleClickSave.Visibility = Visibility.Visible;
                    menuSave.Visibility = Visibility.Visible;
                }
                else
                {
                    menuSingleClickSave.Visibility = Visibility.Collapsed;
                    menuSave.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MainWindow" + ex.Message, true, true, SimpleShareWPF.Helpers.Utilityhelper.LogType.Error);
            }
        }
        public void OnSingleClickSave()
        {
            try
            {
                // The setting is checked again because the command can still be invoked while the
                // menu items are collapsed.
                if (Utilityhelper.IsTTCloudUploadEnabled())
                    btn_Upload_MouseLeftButtonDown();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Video Editor.OnSingleClickSave ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Creates the window on first access and returns that same object afterwards; as a WPF
        /// Window it has to be created on a UI (STA) thread.
        /// </summary>
        public static MS_VideoEditor Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MS_VideoEditor();
                }
                return instance;
            }
        }

        #endregion
        public static Duration FadeDuration;

        private int lastSelectedTool = 0;
        public bool changeToolBar = false;
        /// <summary>
        /// Handles a processed tag or rename response. It returns early only when another caller
        /// reports a different file while this window has its own ID. A response for this window's
        /// ID reloads tags and name from the cache. Every other case, such as an ID-less window,
        /// just closes the dialog.
        /// </summary>
        private void OnTagsAndRenameResponseProcessed(Type callerType, string fileID)
        {
            if (callerType != typeof(MS_VideoEditor) &&
                !String.IsNullOrEmpty(this.fileID) && !this.fileID.Equals(fileID))
            {
                return;
            }
            if (!String.IsNullOrEmpty(this.fileID) && this.fileID.Equals(fileID))
            {
                // Processing for this window
                DataRow dr = MS_CaptureHistory.Instance.GetFileObjectFromCache(fileID, Constant.Constant.SelectedMode.Media);
                // The cached row's "tags" column is passed as a string to SetTags, and the
                // "filename" column then replaces FileName so the title and the derived names
                // follow the rename.
                string tags = dr["tags"].ToString();
                SetTags(tags);
                // we assume tags will always be done first and then rename
                // this is only to update this window so that the filename will be also changed
                this.FileName = dr["filename"].ToString();
            }
            CloseEditAndRenameWindow(false , true);
        }
        private void ShowChangesSavePopup()
        {
            try
            {
                // Invoke moves the work onto the UI thread, so background threads can call this
                // method. The timer is therefore created there as well and its Tick runs on the UI
                // thread.
                this.Dispatcher.Invoke(() =>
                {
                    ChangesUpdate.Visibility = Visibility.Visible;
                    DispatcherTimer timer = new DispatcherTimer();
                    // The confirmation banner stays visible for two seconds before the one-shot
                    // timer hides it.
                    timer.Interval = TimeSpan.FromSeconds(2);
                    timer.Tick += (senderObject, args) =>
                    {
                        timer.Stop();
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (ChangesUpdate.IsVisible)
                                ChangesUpdate.Visibility = Visibility.Collapsed;
                        }));
                    };
                    timer.Start();
                });
            }
            catch (Exception ex1)
            {
                Utilityhelper.WriteToLogFile("ShowChangesSavedpopup.MS_VideoEdito ex:" + ex1.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Edit Name and Tags Button Clicked
        /// <summary>
        /// Opens the rename and tag dialog modally. An existing dialog is reused and refocused, and
        /// its fields are refilled each time: "C:\v\demo.mp4" with tags a,b shows "demo" and "a,b".
        /// </summary>
        private void OnEditNameAndTagsClick()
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

                editNameAndTagsWindow.Owner = this;

                // Lets the WPF dialog receive keyboard input when shown alongside Windows Forms
                // interop hosting.
                ElementHost.EnableModelessKeyboardInterop(editNameAndTagsWindow);
                // Remove-then-add keeps a reused dialog from calling these handlers twice.
                editNameAndTagsWindow.GetViewModel().SaveChanges -= SaveTagsAndFileName;
                editNameAndTagsWindow.GetViewModel().SaveChanges += SaveTagsAndFileName;
                editNameAndTagsWindow.Closing -= OnEditNameAndTagsWindowClosing;
                editNameAndTagsWindow.Closing += OnEditNameAndTagsWindowClosing;
                // ShowDialog blocks here until the dialog closes; saving happens through the
                // SaveChanges event while it is open.
                editNameAndTagsWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Edit Name and tags click:::" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Clearing the reference makes the next click build a new dialog instead of reusing a
        /// closed one.
        /// </summary>
        private void OnEditNameAndTagsWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            editNameAndTagsWindow = null;
        }
        #endregion

        #region Save Tags
        /// <summary>
        /// Runs when the dialog's SaveChanges event fires. It switches the dialog to its loading
        /// state and resets isRenameAPIFired before TagAndRenameOnServer decides which call to
        /// make.
        /// </summary>
        private void SaveTagsAndFileName()
        {
            try
            {
                if (editNameAndTagsWindow != null)
                {
                    string fileName = editNameAndTagsWindow.GetFileName();
                    editNameAndTagsWindow.GetViewModel().IsLoading = true;
                    isRenameAPIFired = false;
                    TagAndRenameOnServer(fileName);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Save Tags:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void TagAndRenameOnServer(string newFileName)
        {
            try
            {

                // A rename is sent only when the new name plus the current extension differs from
                // the displayed name: with AbsoluteFileName "demo.mp4" and input "clip",
                // "clip.mp4" differs and the rename path runs. The comparison is case-sensitive,
                // and an empty AbsoluteFileName always goes to the tags-only path.
                if (!String.IsNullOrEmpty(AbsoluteFileName) &&
                    !AbsoluteFileName.Equals(newFileName + System.IO.Path.GetExtension(FileName)))
                {
                    isRenameAPIFired = true;
                    RenameFileAPICall(newFileName);
                }
                else
                {
                    this.FireTagsAPICall(null, null, false);
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("TagAndRenameOnServer :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Copies the dialog's tags into Tags as plain strings using each Hashtag's ToString. A
        /// null list leaves the existing Tags unchanged.
        /// </summary>
        private void SaveTagsTemporarily()
        {
            if (editNameAndTagsWindow != null)
            {
                IEnumerable<Hashtag> tagsLlist = editNameAndTagsWindow.GetTagsList();

                if (tagsLlist != null)
                {
                    Tags = tagsLlist.Select(x => x.ToString()).ToList();
                }
            }
        }
        private void ApplyTagsAPICall(IEnumerable<Hashtag> tagsList)
        {
            try
            {
                // string.Join calls ToString on each Hashtag, so the server receives one
                // comma-separated string, for example "a,b".
                ApplyTagsAPICall(string.Join(",", tagsList), this.fileID,
                    new SSTransactionManager.UpdateTagsHandle(this.ApplyTagsResponseForUIUpdate));
            }
            catch (Exception ex1)
            {
                Utilityhelper.WriteToLogFile("Tags API call from Video Editor:" + ex1.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void ApplyTagsAPICall(string tags, string fileID, SSTransactionManager.UpdateTagsHandle ApplyTagsResponse)
        {
            try
            {
                // Resets the result flags and error text before each attempt, so earlier outcomes
                // are not reported for this request.
                isTaggingSuccessful = false;
                isWaitingTagsAPIResponse = false;
                taggingResponseErrorMessage = string.Empty;

                SSTransactionManager transactionManager = new SSTransactionManager();
                transactionManager.UpdateTags -= new SSTransactionManager.UpdateTagsHandle(ApplyTagsResponse);
                transactionManager.UpdateTags += new SSTransactionManager.UpdateTagsHandle(ApplyTagsResponse);

                SimpleShareWPF.engine.UpdateTags data = new SimpleShareWPF.engine.UpdateTags();
                // A file without a server ID cannot be tagged remotely. The tags are kept only in
                // this window, the dialog is closed, and nothing is sent.
                if (string.IsNullOrEmpty(fileID))
                {
                    SaveTagsTemporarily();
                    CloseEditAndRenameWindow(true, false);
                    return;
                }
                data.fileID = fileID;
                data.transactionType = TransactionType.ETransUpdateTags;
                data.tags = tags;

                // The transaction runs on a background STA thread so the UI is not blocked, and a
                // background thread does not keep the process alive on exit. The result comes back
                // through the UpdateTags handler attached above.
                Thread t = new Thread(() => transactionManager.EncodeTransaction(data));
                t.IsBackground = true;
                t.SetApartmentState(ApartmentState.STA);
                t.Start();
                isWaitingTagsAPIResponse = true;
            }
            catch (Exception ex1)
            {
                Utilityhelper.WriteToLogFile("Tags API call from Video Editor:" + ex1.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        #endregion
    }
}
