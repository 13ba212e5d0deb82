/*
 * Lets the user drag this window by its header and dismiss it from a close element, which hides
 * the window rather than closing it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SimpleShareWPF.Gif.View
{
    /// <summary>
    /// GifFrameDelayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class GifFrameDelayWindow : Window
    {
        public GifFrameDelayWindow()
        {
            InitializeComponent();
        }

        private void grid_header_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws unless the left mouse button is pressed, and the empty catch
                // swallows that case.
                DragMove();
            } catch { }
        }

        private void grid_close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Hiding instead of closing keeps this window object usable for a later Show call.
                Hide();
            } catch { }
        }
    }
}
