using System;
using System.Collections.Generic;
using System.Windows;
using SimpleShareWPF.Gif.ViewModel;
using SimpleShareWPF.TagsModel;

namespace SimpleShareWPF.RenameAndTagging
{
    /// <summary>
    /// Dialog that edits a file's name and tags. Used by the image editor, the video editor, the
    /// GIF maker and the history; each subscribes to GetViewModel().SaveChanges.
    /// </summary>
    public partial class RenameAndTaggingWindow : Window
    {
        private readonly RenameAndTaggingViewModel viewModel = new RenameAndTaggingViewModel();

        public RenameAndTaggingWindow()
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        public RenameAndTaggingViewModel GetViewModel()
        {
            return viewModel;
        }

        /// <summary>
        /// Header text, e.g. "Save Online".
        /// </summary>
        public string WindowHeader
        {
            get { return txtHeader.Text; }
            set { txtHeader.Text = value; Title = value; }
        }

        public bool IsTipVisible
        {
            get { return txtTip.Visibility == Visibility.Visible; }
            set { txtTip.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Shows the GIF / video choice of the GIF maker.
        /// </summary>
        public bool IsSaveAsTypeVisible
        {
            get { return gridSaveAsType.Visibility == Visibility.Visible; }
            set { gridSaveAsType.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Extension of the output; ".gif" selects the GIF type, any other the video type.
        /// </summary>
        public string Extension
        {
            get { return txtExtension.Text; }
            set
            {
                txtExtension.Text = value;
                comboSaveAsType.SelectedIndex = ".gif".Equals(value, StringComparison.InvariantCultureIgnoreCase) ? 0 : 1;
            }
        }

        public GifViewModel.OutputMode GetSelectedOutputMode()
        {
            return comboSaveAsType.SelectedIndex == 0 ? GifViewModel.OutputMode.GIF : GifViewModel.OutputMode.Video;
        }

        public string GetFileName()
        {
            return (viewModel.FileName ?? string.Empty).Trim();
        }

        public IEnumerable<Hashtag> GetTagsList()
        {
            return viewModel.GetTagsList();
        }

        private void comboSaveAsType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (txtExtension != null && IsSaveAsTypeVisible)
            {
                txtExtension.Text = comboSaveAsType.SelectedIndex == 0 ? ".gif" : ".mp4";
            }
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
