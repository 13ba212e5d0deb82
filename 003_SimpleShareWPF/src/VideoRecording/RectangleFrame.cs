/*
 * Outlines a screen rectangle with four borderless, topmost Window_Position windows, one per edge.
 * Each window shows a single strip grid sized to the rectangle. The constructor stores the bounds
 * and shows the left window first, because the other three take windowLeft as their Owner. In WPF,
 * closing an owner window also closes the windows it owns, so Close only closes windowLeft.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SimpleShareWPF.VideoRecording
{
    public class RectangleFrame
    {
        private double  Left;
        private double Top;
        private double Width;
        double Height;
        Window_Position windowBottom = null;
        Window_Position windowRight = null;
        Window_Position windowTop = null;
        Window_Position windowLeft = null;
        SimpleShareWPF.Video.VideoControlStrip display;
        public RectangleFrame(double Left, double Top,double Width, double Height, SimpleShareWPF.Video.VideoControlStrip display)
        {
            this.Left = Left;
            this.Top = Top;
            this.Width = Width;
            this.Height = Height;
            this.display = display;
            // This order matters: ShowLeft must run first so that windowLeft is not null when the
            // other windows assign it as Owner. Otherwise those windows would be unowned and Close
            // would not remove them.
            ShowLeft();
            ShowTop();
            ShowRigth();
            ShowBottom();
        }

        private void ShowBottom()
        {
            
            // The window is created only once, and later calls reposition and reshow the existing
            // one.
            if (windowBottom == null)
            {
                windowBottom = new Window_Position();
            }
            windowBottom.Left = Left;
            // The bottom edge sits at Top+Height and reuses the horizontal top strip. For example,
            // Left=100, Top=50, Width=800, Height=600 places it at (100,650) with a strip width of
            // 804.
            windowBottom.Top = Top + (Height);
            windowBottom.grid_leftStrip.Visibility = Visibility.Collapsed;
            windowBottom.grid_rightStrip.Visibility = Visibility.Collapsed;
            windowBottom.grid_TopStrip.Visibility = Visibility.Visible;
            windowBottom.grid_bottomStrip.Visibility = Visibility.Collapsed;
            windowBottom.grid_TopStrip.Width = (Width + 4);
            windowBottom.BorderThickness = new Thickness(0, 0, 0, 0);
            windowBottom.Owner = windowLeft;
            // Topmost keeps each edge above other application windows while the frame is shown.
            windowBottom.Topmost = true;
            windowBottom.Show();
        }

        private void ShowRigth()
        {
            if (windowRight == null)
            {
                windowRight = new Window_Position();
            }
            // The right edge sits at Left+Width and reuses the vertical left strip, with its
            // height set to the rectangle's Height.
            windowRight.Left = Left +Width;
            windowRight.Top = Top;
            windowRight.grid_leftStrip.Visibility = Visibility.Visible;
            windowRight.grid_rightStrip.Visibility = Visibility.Collapsed;
            windowRight.grid_TopStrip.Visibility = Visibility.Collapsed;
            windowRight.grid_bottomStrip.Visibility = Visibility.Collapsed;
            windowRight.grid_leftStrip.Height = Height;
            windowRight.BorderThickness = new Thickness(0, 0, 0, 0);
            windowRight.Owner = windowLeft;
            windowRight.Topmost = true;
            windowRight.Show();
        }

        private void ShowTop()
        {
            if (windowTop == null)
            {
                windowTop = new Window_Position();
            }
            windowTop.Left = Left;
            windowTop.Top = Top;
            windowTop.grid_leftStrip.Visibility = Visibility.Collapsed;
            windowTop.grid_rightStrip.Visibility = Visibility.Collapsed;
            windowTop.grid_TopStrip.Visibility = Visibility.Visible;
            windowTop.grid_bottomStrip.Visibility = Visibility.Collapsed;
            windowTop.grid_TopStrip.Width = Width;
            windowTop.BorderThickness = new Thickness(0, 0, 0, 0);
            windowTop.Owner = windowLeft;
            windowTop.Topmost = true;
            windowTop.Show();
        }

        private void ShowLeft()
        {          
            
            if (windowLeft == null)
            {
                windowLeft = new Window_Position();
            }
            windowLeft.Left = Left;
            windowLeft.Top = Top;
            // Only the left window gets a title; the other three share its ownership instead.
            windowLeft.Title = "Display";
            windowLeft.grid_leftStrip.Visibility = Visibility.Visible;
            windowLeft.grid_rightStrip.Visibility = Visibility.Collapsed;
            windowLeft.grid_TopStrip.Visibility = Visibility.Collapsed;
            windowLeft.grid_bottomStrip.Visibility = Visibility.Collapsed;
            windowLeft.grid_leftStrip.Height = Height;
            windowLeft.BorderThickness = new Thickness(0, 0, 0, 0);
            windowLeft.Topmost = true;
            windowLeft.Show();
        }

        /// <summary>
        /// Closing the owner also closes the three owned edge windows. Any exception from closing
        /// is ignored.
        /// </summary>
        internal void Close()
        {
            
            try
            {
                windowLeft.Close();
            }
            catch (Exception)
            {
              
            }
      
        }
    }
}
