/*
 * Context menu for media history entries: one method sets the text of each single-item entry and
 * each multi-selection entry ending in _Multi, and another shows or hides single-item entries to
 * suit the media mode. The constructor calls neither, so headers are set only when
 * CreateHeaderEvents runs.
 */
using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_FileSelectMenuControlMedia.xaml
    /// </summary>
    public partial class UC_FileSelectMenuControlMedia : UserControl
    {

        public UC_FileSelectMenuControlMedia()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Only assigns header text; no event handlers are attached here.
        /// </summary>
        public void CreateHeaderEvents()
        {
            mnuPlay.Header = "Play";
            mnuUploadYoutube.Header = "Upload to YouTube";
            mnuEditImage.Header = "Edit Image";
            mnuEditVideo.Header = "Edit Video";
            mnuEditNameAndTags.Header = "Edit Name and Tags";
            mnuCopyclipboard.Header = "Copy link to clipboard";
            mnuDownload.Header = "Download";
            mnuDelete.Header = "Delete";
            mnuEmbed.Header = "Get Link or Embed Code";

            mnuCopyclipboard_Multi.Header = "Copy link to clipboard";
            mnuDownload_Multi.Header = "Download";
            mnuDelete_Multi.Header = "Delete";
            mnuCreateMovieOrGif_Multi.Header = "Create a Movie or GIF";
        }
        public void SetMenuOptionAsPerMode(Constant.Constant.MediaMode mediaMode)
        {
            // Any other mode skips both branches, leaving Play, YouTube upload and both edit items
            // as they were, while the items below are still shown.
            if(mediaMode == Constant.Constant.MediaMode.Only_Images)
            {
                mnuPlay.Visibility = Visibility.Collapsed;
                mnuUploadYoutube.Visibility = Visibility.Collapsed;
                mnuEditVideo.Visibility = Visibility.Collapsed;
                mnuEditImage.Visibility = Visibility.Visible;
            }
            else if(mediaMode == Constant.Constant.MediaMode.Only_Videos)
            {
                mnuEditImage.Visibility = Visibility.Collapsed;
                mnuEditVideo.Visibility = Visibility.Visible;
                mnuPlay.Visibility = Visibility.Visible;
                // When this check returns false, the upload item keeps whatever visibility it
                // already had.
                if(Helpers.Utilityhelper.IsTTCloudUploadEnabled())
                    mnuUploadYoutube.Visibility = Visibility.Visible;
            }
            // These items are made visible in every mode.
            mnuEditNameAndTags.Visibility = Visibility.Visible;
            mnuCopyclipboard.Visibility = Visibility.Visible;
            mnuDownload.Visibility = Visibility.Visible;
            mnuDelete.Visibility = Visibility.Visible;
            mnuEmbed.Visibility = Visibility.Visible;

        }
    }
}
