/*
 * A modal picker for watermark images that exposes a bindable list of image paths and the current
 * selection through INotifyPropertyChanged. The list always starts with one packaged default
 * image. For paid users, PNG files saved earlier in the app-data Watermark folder are added and
 * sorted newest first. BrowseImageCommand lets a paid user add a new image, and it shows an
 * upgrade window to everyone else. After the window closes, the caller reads
 * SelectedGrayScaleImage: the X and Cancel buttons leave it null, meaning no watermark, while the
 * select button keeps the chosen path.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DrawToolsLib;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for WatermarkSelector.xaml
    /// </summary>
    public partial class WatermarkSelector : Window, INotifyPropertyChanged
    {
        #region Private Members
        ObservableCollection<string> _grayScaleImageList;
        string _selectedGrayScaleImage;
        private RelayCommand _browseImageCommand;

        #endregion Private Members

        #region C'Tor
        public WatermarkSelector()
        {
            InitializeComponent();

            // The default is added and selected first, so a non-paid user, or a paid user with no
            // saved files, still starts with one selectable entry; PopulateWithExistingWatermarks
            // may then replace both the list and the selection.
            GrayScaleImageList = new ObservableCollection<string>();
            GrayScaleImageList.Add("pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/TT_Watermark.png");
            SelectedGrayScaleImage = GrayScaleImageList.ElementAtOrDefault(0);
            PopulateWithExistingWatermarks();
        }
        #endregion C'Tor

        #region Public Properties

        public ObservableCollection<string> GrayScaleImageList
        {
            get { return _grayScaleImageList; }
            set { _grayScaleImageList = value; NotifyPropertyChanged("GrayScaleImageList"); }
        }

        public string SelectedGrayScaleImage
        {
            get { return _selectedGrayScaleImage; }
            set
            {
                _selectedGrayScaleImage = value;
                NotifyPropertyChanged("SelectedGrayScaleImage");
            }
        }
        #endregion Public Properties

        #region ICommand properties

        public ICommand BrowseImageCommand
        {
            get
            {
                // The command is created on the first get and the same instance is returned
                // afterwards; the command parameter is expected to be a Window, and anything else
                // reaches BrowseImages as null.
                return _browseImageCommand ??
                       (_browseImageCommand = new RelayCommand(param => BrowseImages(param as Window)));
            }
        }

        #endregion ICommand properties

        #region Private Methods

        /// <summary>
        /// Method to browse Watermark Images for Condition Paid user or show upgrade window
        /// </summary>
        /// <param name="parent"></param>
        private void BrowseImages(Window parent)
        {
            try
            {
                if (Constant.Constant.PAIDUSER)
                {
                    // The folder is created before the helper is asked to write into it.
                    Utilityhelper.CreateDirectory(Path.Combine(Constant.Constant.Path_ApplicationData, "Watermark"));
                    // The file name carries the current UTC tick count, so each save gets its own
                    // name, and names with tick values of equal length sort in time order.
                    var filePath = Path.Combine(Constant.Constant.Path_ApplicationData, "Watermark",
                        "TT_Watermark_" + DateTime.UtcNow.Ticks + Constant.Constant.PNG_Extention);
                    ImageHelpers.GetWatermarkImage(filePath);
                    // The list is changed only when a file really exists at the chosen path after
                    // the helper returns; otherwise it is left untouched.
                    if (File.Exists(filePath))
                    {
                        GrayScaleImageList.Add(filePath);
                        SelectedGrayScaleImage = filePath;
                        // A new sorted collection replaces the old one rather than reordering it
                        // in place, and the setter raises the change notice so bindings pick up
                        // the new instance; the selection is a path string, so it still matches an
                        // item in the new list.
                        GrayScaleImageList =
                            new ObservableCollection<string>(
                                GrayScaleImageList.OrderByDescending(x => x));
                        // Sorting in descending order can put the packaged default anywhere, so it
                        // is moved back to the end after every sort.
                        FixTinyTakeDefaultWatermarkPosition();
                    }
                    NotifyPropertyChanged("GrayScaleImageList");
                }
                else
                {
                    // For users who are not paid, the upgrade window opens modally and is owned by
                    // this picker.
                    UpgradePlanWindow upgradePlanWindow = new UpgradePlanWindow();
                    upgradePlanWindow.Owner = this;
                    upgradePlanWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("BrowseImages Watermark selector:::" + ex.Message,
                    true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Method to populate with existing watermarks saved by a paid user
        /// </summary>
        private void PopulateWithExistingWatermarks()
        {
            try
            {
                if (Constant.Constant.PAIDUSER)
                {
                    string path = Path.Combine(Constant.Constant.Path_ApplicationData, "Watermark");
                    if (Directory.Exists(path))
                    {
                        // Every file in the folder is listed, but only names ending in the PNG
                        // extension, compared without regard to case, are added.
                        string[] filePaths = Directory.GetFiles(path);
                        filePaths = filePaths.OrderBy(x => x).ToArray();
                        foreach (var filePath in filePaths)
                        {
                            if (filePath.EndsWith(Constant.Constant.PNG_Extention, StringComparison.InvariantCultureIgnoreCase))
                            {
                                GrayScaleImageList.Add(filePath);
                            }
                        }
                        GrayScaleImageList =
                           new ObservableCollection<string>(
                               GrayScaleImageList.OrderByDescending(x => x));
                        FixTinyTakeDefaultWatermarkPosition();
                        // The newest saved image is selected in place of the default; for example,
                        // files ..._100.png and ..._200.png give the list [_200, _100, default]
                        // with _200 selected.
                        SelectedGrayScaleImage = GrayScaleImageList.ElementAtOrDefault(0);
                        NotifyPropertyChanged("GrayScaleImageList");
                    }

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("PopulateWithExistingWatermarks:::" + ex.Message,
                   true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Move the default watermark to the end of the list
        /// </summary>
        private void FixTinyTakeDefaultWatermarkPosition()
        {
            try
            {
                // With one entry or fewer there is nothing to reorder. Remove followed by Add
                // moves the default to the end, and if the default is missing, Add appends it
                // anyway.
                if (GrayScaleImageList != null && GrayScaleImageList.Count > 1)
                {
                    GrayScaleImageList.Remove("pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/TT_Watermark.png");
                    GrayScaleImageList.Add("pack://application:,,,/SimpleShare(WPF);component/icons/ms_images/TT_Watermark.png");
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("FixTinyTakeDefaultWatermarkPosition:::" + ex.Message,
                   true, true, Utilityhelper.LogType.Error);
            }
        }
        private void CloseButtonClick(object sender, MouseButtonEventArgs e)
        {
            // if close button was clicked, clear the selection - NO WATERMARK
            SelectedGrayScaleImage = null;
            CloseWindow();
        }

        /// <summary>
        /// ScrollViewer Mouse Wheel event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var scrollViewer = (ScrollViewer)sender;
            // Delta is positive when the wheel turns away from the user, so subtracting it moves
            // the view up. Marking the event handled stops inner controls from scrolling as well.
            scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            e.Handled = true;
        }
        #endregion Private Methods
        #region Public Methods

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify Property Changed
        /// </summary>
        /// <param name="property"></param>
        public void NotifyPropertyChanged([CallerMemberName]string property = "")
        {
            // The handler is checked for null first because raising the event with no subscribers
            // would throw.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion Public Methods
        #region EventHandlers
        /// <summary>
        /// Clear the selected watermark image when cancel button was clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            CloseWindow();
            // The selection is cleared in the same handler that closes the window, so code that
            // reads it after the modal call returns sees null.
            SelectedGrayScaleImage = null;
        }

        /// <summary>
        /// Keep the selected watermark image and close window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void WatermarkSelected_Click(object sender, RoutedEventArgs e)
        {
            // The selection is left as it is, so the caller receives the chosen path.
            CloseWindow();
        }

        private void CloseWindow()
        {
            this.Close();
        }
        #endregion Event Handlers
    }
}
