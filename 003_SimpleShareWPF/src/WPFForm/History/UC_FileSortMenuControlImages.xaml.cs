/*
 * Sort-direction menu for the Images history tab. It shows the ascending or descending choice
 * stored in the shared app configuration. When the user picks the other direction, it saves that
 * choice, sets a pending request on the capture-history hub and asks the hub to rebuild the image
 * list. Clicking the label toggles the direction by reusing the two menu handlers.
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
    /// Interaction logic for UC_FileSortMenuControlImages.xaml
    /// </summary>
    public partial class UC_FileSortMenuControlImages : UserControl
    {
        /// <summary>
        /// The Images tab that holds this control, set by the tab; Select All selects its list.
        /// </summary>
        UC_Images uC_Images;
        /// <summary>
        /// Capture-history hub whose requestImage flag and image-list refresh this control uses;
        /// while it is null, direction changes do nothing.
        /// </summary>
        MS_CaptureHistory _captureHistory;
        public UC_FileSortMenuControlImages()
        {
            // Must come first, because InitMenuSettings uses the menu items and arrow image that
            // are created here.
            InitializeComponent();
            InitMenuSettings();
        }

        private void InitMenuSettings()
        {
            AppConfig config = AppConfig.GetInstance();

            // Modified is always checked; only the direction comes from the stored setting.
            mnuModified.IsChecked = true;          
            if (config.StortAscending_Images)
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

            // Acts only when the direction really changes, the hub is set and no image request is
            // pending; clicks while requestImage is true are ignored.
            if (config.StortAscending_Images == false)
            {
                if(captureHistory != null && captureHistory.requestImage == false)
                {
                    config.StortAscending_Images = true;
                    config.Store();

                    // Set before UpdateList; until it is false again, this handler, the descending
                    // handler and the label toggle all do nothing.
                    captureHistory.requestImage = true;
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
            // Mirror of the ascending handler: it runs only when the stored direction is ascending
            // and shows the Path_UpDown arrow.
            if (config.StortAscending_Images == true)
            {
                if (captureHistory != null && captureHistory.requestImage == false)
                {
                    config.StortAscending_Images = false;
                    config.Store();

                    captureHistory.requestImage = true;
                    mnuDescending.IsChecked = true;
                    mnuAscending.IsChecked = false;

                    imgSortArrow.Source = new BitmapImage(new Uri(Constant.Constant.Path_UpDown));
                    UpdateList();
                }
            }
        }

        /// <summary>
        /// Toggles the direction: with descending stored it calls the ascending handler, otherwise
        /// the descending one; it passes nulls because neither handler reads its arguments.
        /// </summary>
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if(captureHistory != null)
            if(captureHistory.requestImage == false)
            {
                AppConfig config = AppConfig.GetInstance();
                if (config.StortAscending_Images == false)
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
            // Requires UC_Images to have been assigned; selects every item in that tab's list
            // view.
            UC_Images.listview.SelectAll();
        }



        public UC_Images UC_Images
        {
            get { return uC_Images; }
            set { uC_Images = value; }
        }

        public MS_CaptureHistory captureHistory
        {
            get { return _captureHistory; }
            set { _captureHistory = value; }

        }

        #region helpFunc
        delegate void DoWorkDelegate();
        /// <summary>
        /// Asks the hub to rebuild the image list and does nothing when no hub is set.
        /// </summary>
        private void UpdateList()
        {
            if (captureHistory != null)
            {
                captureHistory.UpdateImageList();
            }
        }



        #endregion
    }
}
