/*
 * Shows one download's status in a row and passes its background work on to whoever owns the row.
 * A BackgroundWorker held in a public field reports progress. The ProgressChanged handler stores
 * the percentage and the long-array user state, then raises CustomBackgroundProgressChnged, but
 * only when something has subscribed to it. Clicking the close image raises CustomImageClicked, or
 * cancels the worker when nothing has subscribed. The status text's Tag holds a path that the
 * context menu opens as a file or shows selected in Explorer, and the hover styling and the
 * submenu only apply while menuGrid is visible.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for UC_DownloadFilestatusbar.xaml
    /// </summary>
    public partial class UC_DownloadFilestatusbar : UserControl
    {
        #region "Public"
        public string FilePath = string.Empty;
        public DownloadFilesorFolderList DownloadList = null;
        /// <summary>
        /// Status string that starts as "waiting"; nothing in this class changes it.
        /// </summary>
        public string IsSuccessed = "waiting";
        public long TotalFileSize = 0;
        /// <summary>
        /// Set by the field initializer when the control is constructed, not when the worker
        /// starts.
        /// </summary>
        public DateTime m_operationStart = DateTime.Now;
        /// <summary>
        /// The constructor subscribes to ProgressChanged, so progress reports from this worker pass
        /// through this control.
        /// </summary>
        public BackgroundWorker mobjBackgroundWorker = new BackgroundWorker();
        /// <summary>
        /// Last UserState from a progress report, or null when that state was not a long array,
        /// because it is cast with as.
        /// </summary>
        public long[] llngarrProgressdata = null;
        public int Progresspercentage = 0;
        public Exception exc = null;
        #endregion

        public UC_DownloadFilestatusbar()
        {
            InitializeComponent();
            mobjBackgroundWorker.ProgressChanged += mobjBackgroundWorker_ProgressChanged;
        }

        private void mobjBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // The data is stored only when a subscriber exists, so without one these fields keep
            // their previous values.
            if (CustomBackgroundProgressChnged != null)
            {

                llngarrProgressdata = e.UserState as long[];
                Progresspercentage = e.ProgressPercentage;
                CustomBackgroundProgressChnged(this, e);
            }

        }

        private void imgClose_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A subscriber takes over the close action entirely. Cancellation is requested only
            // when there is none, and BackgroundWorker throws InvalidOperationException unless
            // WorkerSupportsCancellation is true.
            if (CustomImageClicked != null)
                CustomImageClicked(this, e);
            else
                mobjBackgroundWorker.CancelAsync();
        }

        public delegate void CustomImageClickedHandler(object sender, EventArgs e);

        public event CustomImageClickedHandler CustomImageClicked;

        public delegate void CustomProgressbarClickedHandler(object sender, ProgressChangedEventArgs e);

        public event CustomProgressbarClickedHandler CustomBackgroundProgressChnged;

        /// <summary>
        /// Opens the path stored in the status text's Tag with its associated program. On any
        /// failure it first falls back to showing the item in Explorer and then logs the error.
        /// </summary>
        private void openfilemnu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtStatus.Tag != null)
                {

                    Process.Start(txtStatus.Tag.ToString());


                }
            }
            catch (Exception ex)
            {
                // Passing nulls works because the folder handler reads neither argument.
                openfodermnu_Click(null, null);
                Helpers.Utilityhelper.WriteToLogFile("openfilemnu_Click" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }


        }

        /// <summary>
        /// Opens Explorer with the Tag's path selected, collapsing doubled backslashes first.
        /// </summary>
        private void openfodermnu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (txtStatus.Tag != null)
                {
                    string txtfilepath = txtStatus.Tag.ToString();
                    // Any doubled backslash anywhere in the path triggers the rewrite, not only a
                    // leading network prefix.
                    if (txtfilepath.Contains("\\\\"))//folder for network path
                    {
                        // Collapses each doubled backslash to one, keeping a leading network prefix,
                        // e.g. C:\\a\\b.txt becomes C:\a\b.txt.
                        txtfilepath = (txtfilepath.StartsWith("\\\\") ? "\\" : "") + txtfilepath.Replace("\\\\", "\\");
                    }
                    // The /select switch makes Explorer open the containing folder and highlight
                    // the item.
                    string argument = "/select, " + txtfilepath;
                    Process.Start("explorer.exe", argument);
                }
            }
            catch (Exception ex)
            {
                Helpers.Utilityhelper.WriteToLogFile("openfodermnu_Click" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// A left click on the status text opens the _Options submenu, but only while the menu grid
        /// is shown.
        /// </summary>
        private void txtStatus_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (menuGrid.Visibility == Visibility.Visible)
                {
                    _Options.IsSubmenuOpen = true;
                }
            }
            catch (Exception ex) { Helpers.Utilityhelper.WriteToLogFile("txtStatus_MouseLeftButtonUp " + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error); }
        }

        /// <summary>
        /// Makes the text look like a link only when the menu is available; MouseLeave resets these
        /// same three properties.
        /// </summary>
        private void txtStatus_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (menuGrid.Visibility == Visibility.Visible)
                {
                    txtStatus.Cursor = Cursors.Hand;
                    txtStatus.Foreground = Brushes.Blue;
                    txtStatus.TextDecorations = TextDecorations.Underline;
                }
            }
            catch (Exception ex) { Helpers.Utilityhelper.WriteToLogFile("txtStatus_MouseEnter " + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error); }
        }


        /// <summary>
        /// Restores the arrow cursor, black text and no underline. If the grid was hidden during
        /// the hover, the link style stays.
        /// </summary>
        private void txtStatus_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                if (menuGrid.Visibility == Visibility.Visible)
                {
                    txtStatus.Cursor = Cursors.Arrow;
                    txtStatus.Foreground = Brushes.Black;
                    txtStatus.TextDecorations = null;
                }
            }
            catch (Exception ex) { Helpers.Utilityhelper.WriteToLogFile("txtStatus_MouseLeave " + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error); }
        }


    }
}
