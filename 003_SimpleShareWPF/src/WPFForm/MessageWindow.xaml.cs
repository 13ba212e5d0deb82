using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MessageWindow.xaml: the message and question box that ConnectorHelper shows.
    /// </summary>
    public partial class MessageWindow : Window
    {
        /// <summary>
        /// The answer of the button the user clicked: "OK", "Yes", "No" or "Stay" (cancel of Save/Don't save/Cancel).
        /// Empty until a button is clicked.
        /// </summary>
        public string lstrMsgResult = string.Empty;

        public MessageWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills in the message, the title, the buttons named by pstrButtonCaption ("OK", "YesNo",
        /// "DeleteCancel", "ProceedCancel", "SaveDontCancel") and the icon named by pstrImagePath ("Error", "Question",
        /// "Exclamation"; anything else shows the information icon). The caller then shows the window.
        /// </summary>
        public void Show(string pstrMessage, string pstrWindowTitle, string pstrButtonCaption, string pstrImagePath)
        {
            textBlock_message.Text = pstrMessage;
            textBlock_title.Text = pstrWindowTitle;
            Title = pstrWindowTitle;

            switch (pstrButtonCaption)
            {
                case "YesNo":
                    SetButton(button1, "Yes", "Yes");
                    SetButton(button2, "No", "No");
                    break;
                case "DeleteCancel":
                    SetButton(button1, "Delete", "Yes");
                    SetButton(button2, "Cancel", "No");
                    break;
                case "ProceedCancel":
                    SetButton(button1, "Proceed", "Yes");
                    SetButton(button2, "Cancel", "No");
                    break;
                case "SaveDontCancel":
                    SetButton(button1, "Save", "Yes");
                    SetButton(button2, "Don't Save", "No");
                    SetButton(button3, "Cancel", "Stay");
                    break;
                default:
                    SetButton(button1, pstrButtonCaption, "OK");
                    break;
            }

            System.Drawing.Icon icon = System.Drawing.SystemIcons.Information;
            if (pstrImagePath == "Error")
                icon = System.Drawing.SystemIcons.Error;
            else if (pstrImagePath == "Question")
                icon = System.Drawing.SystemIcons.Question;
            else if (pstrImagePath == "Exclamation")
                icon = System.Drawing.SystemIcons.Exclamation;
            image_icon.Source = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        private void SetButton(Button button, string caption, string result)
        {
            button.Content = caption;
            button.Tag = result;
            button.Visibility = Visibility.Visible;
            // Escape answers with the last button shown: OK, No or Cancel.
            button1.IsCancel = button2.IsCancel = button3.IsCancel = false;
            button.IsCancel = true;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            lstrMsgResult = (string)((Button)sender).Tag;
            Close();
        }

        private void grid_header_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MessageWindow grid_header_MouseLeftButtonDown ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
