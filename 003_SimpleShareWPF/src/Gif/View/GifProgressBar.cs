using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// The maker's progress panel while a preview or an output is made (its content is in
    /// GifWindow.xaml); a button inside it cancels the work.
    /// </summary>
    public class GifProgressBar : ContentControl
    {
        public event Action Cancel;

        public GifProgressBar()
        {
            AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((sender, e) =>
            {
                if (Cancel != null)
                {
                    Cancel();
                }
            }));
        }
    }
}
