using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.Dialog
{
    /// <summary>
    /// Interaction logic for CustomMessageBox.xaml: the program's modal message box.
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        public CustomMessageBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the given message and blocks until the user closes the box. A closed box cannot be
        /// shown again, so each message needs a new instance.
        /// </summary>
        public void MessageBox(string Message)
        {
            image_icon.Source = new BitmapImage(new Uri("pack://application:,,,/SimpleShare(WPF);component/icons/Common/Msg_Exclamation.png"));
            textBlock_text.Text = Message;
            this.ShowDialog();
        }

        /// <summary>
        /// Shows the message centred over the caller when the caller is a window.
        /// </summary>
        public void MessageBox(string Message, object owner)
        {
            Window window = owner as Window;
            if (window != null)
            {
                Owner = window;
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            MessageBox(Message);
        }

        private void Btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void grid_header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CustomMessageBox grid_header_MouseLeftButtonDown ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
