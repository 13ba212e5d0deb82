using System;
using System.Windows;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Link and embed code of an uploaded file, opened by the "Get Link or Embed Code" button of
    /// NotifyPopup.
    /// </summary>
    public partial class MS_AfterUpload : Window
    {
        /// <summary>
        /// Argument order must match the placeholders of each format constant: the video format
        /// takes url, url, storageUrl, and the image format takes url, storageUrl, the product
        /// name, then url again.
        /// </summary>
        public MS_AfterUpload(string url, string helpText, string storageUrl, bool isVideo)
        {
            InitializeComponent();
            txtHelp.Text = helpText;
            txtLink.Text = url;
            if (isVideo)
            {
                txtDescription.Text = Constant.Constant.Text_GetEmbedCode_Video;
                txtEmbed.Text = string.Format(Constant.Constant.EmbedSyntex_Video, url, url, storageUrl);
            }
            else
            {
                txtDescription.Text = Constant.Constant.Text_GetEmbedCode_Image;
                txtEmbed.Text = string.Format(Constant.Constant.EmbedSyntex_Image, url, storageUrl, Utilityhelper.ProductName, url);
            }
        }

        private void CopyText(string text)
        {
            try
            {
                // Clipboard.SetText throws when another process holds the clipboard. The catch
                // only logs, so txtCopied is not shown and the user gets no confirmation.
                Clipboard.SetText(text);
                txtCopied.Text = Constant.Constant.Text_GetLink;
                txtCopied.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MS_AfterUpload CopyText ex=" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void CopyLink_Click(object sender, RoutedEventArgs e)
        {
            CopyText(txtLink.Text);
        }

        private void CopyEmbed_Click(object sender, RoutedEventArgs e)
        {
            CopyText(txtEmbed.Text);
        }

        private void OpenLink_Click(object sender, RoutedEventArgs e)
        {
            Utilityhelper.Browser(txtLink.Text);
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
