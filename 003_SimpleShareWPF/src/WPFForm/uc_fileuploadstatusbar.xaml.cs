/*
 * A WPF status-bar control for a single file upload that keeps per-upload state in public fields
 * and handles two image clicks. The close image raises CustomImageClicked, but first asks for
 * Yes/No confirmation when a YouTube upload is unfinished. The copy image puts the upload's public
 * link on the clipboard.
 */
namespace SimpleShareWPF.WPFForm
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using SimpleShareWPF.Helpers;

    /// <summary>
    /// Interaction logic for UC_FileuploadStatusbar.xaml
    /// </summary>
    /// 

    public partial class UC_FileuploadStatusbar
    {
        public delegate void CustomImageClickedHandler(object sender, EventArgs e);

        public event CustomImageClickedHandler CustomImageClicked;
        public string FilePath = string.Empty;
        /// <summary>
        /// Holds a status string that starts as "waiting". Only the exact value "Success" skips the
        /// YouTube abort prompt.
        /// </summary>
        public string IsSuccessed = "waiting";
        public long TotalFileSize = 0;
        public DateTime m_operationStart = DateTime.Now;
        public string exc = null;
        public bool Youtube = false;
        public UC_FileuploadStatusbar()
        {
            this.InitializeComponent();
        }
        private void imgClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // if this is youtube either the status set to cancel or error the progress is working when clicked X
            if (this.Youtube && this.IsSuccessed != "Success")
            {
                ConnectorHelper.ShowMessage("This video has been partially uploaded to Youtube. Are you sure you want to abort? \n\nYou will still need to delete the partially uploaded video from your list under the YouTube tab.", Utilityhelper.ProductName, "YesNo", "Exclamation", null, false);
                // ShowMessage's answer is read back from ConnectorHelper.mstrResult and compared
                // to "YES" ignoring case. Any other answer leaves the event unraised.
                if (ConnectorHelper.mstrResult.ToUpper() == "YES")
                {
                    if (CustomImageClicked != null)
                        CustomImageClicked(this, e);
                }
            }
            else
            {
                if (CustomImageClicked != null)
                    CustomImageClicked(this, e);
            }
        }
        public string uploadPublicURL;
        public string uploadFileID;
        public string totalUploadPublicURL;
        public void imgCopyToClip_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Once totalUploadPublicURL is set, it takes precedence. uploadPublicURL is copied
                // only while it is null.
                if (totalUploadPublicURL == null)
                {
                    // Keeps the data after the application exits, and retries 5 times, 200 ms
                    // apart, if the clipboard is busy.
                    System.Windows.Forms.Clipboard.SetDataObject(uploadPublicURL, true, 5, 200 /*200 milliseconds*/);
                }
                else
                {
                    System.Windows.Forms.Clipboard.SetDataObject(totalUploadPublicURL, true, 5, 200 /*200 milliseconds*/);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so no exception leaves the click handler.
                Utilityhelper.WriteToLogFile("imgCopyToClip_MouseLeftButtonDown " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }


    }
}
