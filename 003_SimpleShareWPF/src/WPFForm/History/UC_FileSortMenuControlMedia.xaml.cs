/*
 * A sort-direction control for the media history list. Clicking its label swaps the arrow icon at
 * once, disables the sort panel and shows the host's progress bar. After 1.5 seconds a
 * DispatcherTimer tick runs the actual sort, which flips and saves the StortAscending_Images
 * setting and asks the host to reload its media list. Beyond the icon swap, nothing happens unless
 * captureHistory has been assigned.
 */
using SimpleShareWPF.Configuration;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.WPFForm.History
{
    /// <summary>
    /// Interaction logic for UC_FileSortMenuControlMedia.xaml
    /// </summary>
    public partial class UC_FileSortMenuControlMedia : UserControl
    {
        /// <summary>
        /// Assigned by the host after construction; when null, a click only swaps the icon and
        /// re-enables the panel.
        /// </summary>
        public MS_CaptureHistory captureHistory { get; set; }
        /// <summary>
        /// A single timer per control, reused across clicks.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
        public UC_FileSortMenuControlMedia()
        {
            InitializeComponent();
            InitMenuSettings();
        }
        private void InitMenuSettings()
        {
            var config = AppConfig.GetInstance();
            // The arrow shows the saved direction: the plain icon when the flag is false, the
            // ascending icon when it is true.
            if (!config.StortAscending_Images)
            {
                imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu.png"))
                    as ImageSource;
            }
            else
            {
                imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu_ascending.png"))
                    as ImageSource;
            }
        }

        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                stckSortFieldName.IsEnabled = false;
                var config = AppConfig.GetInstance();
                if (captureHistory != null)
                {
                    captureHistory.ShowProgressBar();
                }
                // The icon shows the direction the sort is about to switch to, before the setting
                // itself changes in Sort.
                if (!config.StortAscending_Images)
                {
                    imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu_ascending.png"))
                    as ImageSource;
                }
                else
                {
                    imgSortArrow.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare%28WPF%29;component/icons/UserControl/filesort_menu.png"))
                    as ImageSource;
                }
                timer.Interval = TimeSpan.FromSeconds(1.5);
                // Removing the handler before adding it keeps exactly one subscription, so
                // repeated clicks never run Sort several times per tick.
                timer.Tick -= OnSortTimerTick;
                timer.Tick += OnSortTimerTick;
                timer.Start();
            }
            catch (Exception ex)
            {
                Helpers.Utilityhelper.WriteToLogFile("UC_FileSortMenuControlMedia.Label_MouseLeftButtonDown ex:" + ex.Message, true, true, Helpers.Utilityhelper.LogType.Error);
            }
        }
        private void OnSortTimerTick(object sender, EventArgs e)
        {
            // Stopping first makes each timer start produce a single sort.
            timer.Stop();
            Sort();
        }
        private void Sort()
        {
            stckSortFieldName.IsEnabled = true;
            if (captureHistory != null)
            {
                var config = AppConfig.GetInstance();
                // Runs only while the host's requestImage flag is false; otherwise neither branch
                // runs and the setting is neither toggled nor reloaded.
                if (!config.StortAscending_Images && captureHistory != null && !captureHistory.requestImage)
                {
                    config.StortAscending_Images = true;
                    config.Store();
                    // The host's flag is set before reloading, so another sort that reaches this
                    // check while it stays true changes nothing.
                    captureHistory.requestImage = true;
                    UpdateList();
                }
                else if (config.StortAscending_Images && captureHistory != null && !captureHistory.requestImage)
                {
                    config.StortAscending_Images = false;
                    config.Store();
                    captureHistory.requestImage = true;
                    UpdateList();
                }
            }

        }
        private void UpdateList()
        {
            if (captureHistory != null)
            {
                captureHistory.UpdateMediaList();
            }
        }
    }
}
