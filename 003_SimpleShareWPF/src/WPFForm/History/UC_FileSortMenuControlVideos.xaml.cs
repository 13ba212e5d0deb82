/*
 * Sort-direction menu for the Videos history tab. The stored ascending or descending setting in
 * the shared app configuration sets the initial check marks and arrow. Picking the other direction
 * saves the setting, marks a video request pending on the capture-history hub and asks the hub to
 * refresh the video list. Clicking the label flips the direction through the same two handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_FileSortMenuControlVideos.xaml
    /// </summary>
    public partial class UC_FileSortMenuControlVideos : UserControl
    {
        /// <summary>
        /// Capture-history hub that is assigned from outside; it supplies the requestVideo flag,
        /// the video-list refresh and the Videos tab used by Select All.
        /// </summary>
        MS_CaptureHistory _captureHistory;

        public UC_FileSortMenuControlVideos()
        {
            // Has to run before InitMenuSettings, which uses the named menu items and the arrow
            // image.
            InitializeComponent();
            InitMenuSettings();
        }

        private void InitMenuSettings()
        {
            AppConfig config = AppConfig.GetInstance();

            // Modified is always checked; only ascending or descending comes from the stored
            // setting.
            mnuModified.IsChecked = true;
            if (config.StortAscending_Videos)
            {
                mnuAscending.IsChecked = true;
                mnuDescending.IsChecked = false;
                imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpArrow));
            }
            else
            {
                mnuAscending.IsChecked = false;
                mnuDescending.IsChecked = true;
                imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpDown));
            }
        }

        private void mnuAscending_Click(object sender, RoutedEventArgs e)
        {
            AppConfig config = AppConfig.GetInstance();

            // Does nothing unless the stored direction is descending, a hub is set and
            // requestVideo is false, so repeated clicks while a request is pending have no effect.
            if (config.StortAscending_Videos == false)
            {
                if (captureHistory != null && captureHistory.requestVideo == false)
                {
                    config.StortAscending_Videos = true;
                    config.Store();

                    // Raised before UpdateList, so both handlers and the label toggle ignore input
                    // until the flag is false again.
                    captureHistory.requestVideo = true;
                    mnuDescending.IsChecked = false;
                    mnuAscending.IsChecked = true;

                    imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpArrow));
                    UpdateList();
                }
            }


        }

        private void mnuDescending_Click(object sender, RoutedEventArgs e)
        {
            AppConfig config = AppConfig.GetInstance();
            // Same steps as the ascending handler, reversed: it runs only when ascending is stored
            // and shows the Path_UpDown arrow.
            if (config.StortAscending_Videos == true)
            {
                if (captureHistory != null && captureHistory.requestVideo == false)
                {
                    config.StortAscending_Videos = false;
                    config.Store();

                    captureHistory.requestVideo = true;
                    mnuDescending.IsChecked = true;
                    mnuAscending.IsChecked = false;

                    imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpDown));
                    UpdateList();
                }
            }
        }

        /// <summary>
        /// Flips the direction: descending stored leads to the ascending handler, otherwise the
        /// descending one; it passes nulls because the handlers never read sender or args.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (captureHistory != null)
                if (captureHistory.requestVideo == false)
                {
                    AppConfig config = AppConfig.GetInstance();
                    if (config.StortAscending_Videos == false)
                    {
                        mnuAscending_Click(null, null);
                    }
                    else
                    {
                        mnuDescending_Click(null, null);
                    }
                }
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // The hub's Videos tab holds the tab that holds this control.
            ((UC_Videos)captureHistory.tabVideos.Content).listview.SelectAll();
        }



       

        public MS_CaptureHistory captureHistory
        {
            get { return _captureHistory; }
            set { _captureHistory = value; }

        }

        #region helpFunc
        delegate void DoWorkDelegate();
        /// <summary>
        /// Forwards to the hub's video-list refresh and is skipped when no hub is assigned.
        /// </summary>
        private void UpdateList()
        {
            if (captureHistory != null)
            {
                captureHistory.UpdateVideoList();
            }
        }



        #endregion
    }
}
