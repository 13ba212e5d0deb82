/*
 * A modal message window that shows a message beside an icon. Callers create it and then call
 * MessageBox for a warning icon, or ShowSuccessMessageBox for a tick icon and a set title text.
 * Both calls block until the OK button closes the window. The header grid lets the user drag the
 * borderless window, and any failure while dragging is logged instead of thrown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for WarningDialogBox.xaml
    /// </summary>
    public partial class WarningDialogBox : Window
    {
        #region C'Tor
        public WarningDialogBox()
        {
            InitializeComponent();
        }
        #endregion C'Tor

        #region Public Methods
        /// <summary>
        /// Given Error Message will display when calling this method. Pass Message as a parameter.
        /// </summary>
       
        public void MessageBox(string Message)
        {
            image_icon.Source = new BitmapImage(new System.Uri("pack://application:,,,/SimpleShare(WPF);component/icons/Common/Msg_Exclamation.png"));
            textBlock_text.Text = Message;
            // ShowDialog blocks the caller until Btn_Ok_Click closes the window, so code after
            // MessageBox runs only once the user has dismissed it.
            this.ShowDialog();
        }
        #endregion Public Methods

        #region Private Methods
        /// <summary>
        /// Close this Window when user clicks on Ok button
        /// </summary>
        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        #endregion Private Methods

        private void grid_header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left mouse button is no longer down when it runs, so the
                // catch logs the error instead of letting it reach the dispatcher.
                this.DragMove();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Warning Message grid_header_MouseLeftButtonDown ex:" + ex.Message, log: true, emailTransfer: true, logType: Utilityhelper.LogType.Error);
            }
        }
        public void ShowSuccessMessageBox(string message)
        {
            image_icon.Source = new BitmapImage(new System.Uri("pack://application:,,,/SimpleShare(WPF);component/icons/Common/msg_tick.png"));
            textBlock_text.Text = message;
            // Only the success variant overwrites the title text; the warning variant keeps
            // whatever title the XAML supplies.
            WindowTitle.Text = "TinyTake";
            this.ShowDialog();
        }
    }
}
