using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using SimpleShareWPF.Helpers;
using Rectangle = System.Drawing.Rectangle;
using SystemInformation = System.Windows.Forms.SystemInformation;

namespace ScreenCapture
{
    /// <summary>
    /// The region selection of the captures: the frozen screen over all monitors, on which the
    /// user drags a rectangle. Esc or the right button cancels.
    /// </summary>
    public partial class CaptureOverlay : Window
    {
        private Point? dragStart;
        private Rectangle region = Rectangle.Empty;

        private CaptureOverlay(BitmapSource screen, string hintText)
        {
            InitializeComponent();
            imageScreen.Source = screen;
            textHint.Text = hintText;
            Left = SystemParameters.VirtualScreenLeft;
            Top = SystemParameters.VirtualScreenTop;
            Width = SystemParameters.VirtualScreenWidth;
            Height = SystemParameters.VirtualScreenHeight;
        }

        /// <summary>
        /// The region the user drags on the screen as it is now, in screen pixels; empty when
        /// cancelled.
        /// </summary>
        public static Rectangle SelectRegion(string hintText)
        {
            return SelectRegion(ImageCapture.CaptureScreen(SystemInformation.VirtualScreen), hintText);
        }

        /// <summary>
        /// The region the user drags on screen, a grab of the whole virtual screen.
        /// </summary>
        public static Rectangle SelectRegion(BitmapSource screen, string hintText)
        {
            CaptureOverlay overlay = new CaptureOverlay(screen, hintText);
            overlay.ShowDialog();
            return overlay.region;
        }

        /// <summary>
        /// A point of the window in screen pixels (the grab fills the window).
        /// </summary>
        private System.Drawing.Point ToScreen(Point point)
        {
            Rectangle screen = SystemInformation.VirtualScreen;
            return new System.Drawing.Point(screen.X + (int)(point.X * screen.Width / ActualWidth), screen.Y + (int)(point.Y * screen.Height / ActualHeight));
        }

        private void MoveHint(Point point)
        {
            Canvas.SetLeft(borderHint, point.X + 16);
            Canvas.SetTop(borderHint, point.Y + 16);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            MoveHint(Mouse.GetPosition(canvasSelection));
            Activate();
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }

        private void Window_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            dragStart = e.GetPosition(canvasSelection);
            borderHint.Visibility = Visibility.Collapsed;
            CaptureMouse();
        }

        private void Window_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(canvasSelection);
            if (dragStart == null)
            {
                MoveHint(point);
                return;
            }
            Point start = dragStart.Value;
            Canvas.SetLeft(rectSelection, System.Math.Min(start.X, point.X));
            Canvas.SetTop(rectSelection, System.Math.Min(start.Y, point.Y));
            rectSelection.Width = System.Math.Abs(point.X - start.X);
            rectSelection.Height = System.Math.Abs(point.Y - start.Y);
            rectSelection.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// A drag with an area ends the selection; a plain click starts over.
        /// </summary>
        private void Window_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (dragStart == null)
            {
                return;
            }
            ReleaseMouseCapture();
            System.Drawing.Point start = ToScreen(dragStart.Value);
            System.Drawing.Point end = ToScreen(e.GetPosition(canvasSelection));
            dragStart = null;
            Rectangle selected = GuiRectangle.GetGuiRectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);
            if (selected.Width > 0 && selected.Height > 0)
            {
                region = selected;
                Close();
                return;
            }
            rectSelection.Visibility = Visibility.Collapsed;
            borderHint.Visibility = Visibility.Visible;
            MoveHint(e.GetPosition(canvasSelection));
        }
    }
}
