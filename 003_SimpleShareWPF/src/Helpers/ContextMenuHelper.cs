/*
 * Builds the WPF menu items for the capture history window's context menus. The shorter
 * GetMenuItem overloads fill in default arguments and forward to the five-argument overload. That
 * overload sets the header, an optional name, a style looked up in the history window's resources,
 * an optional click handler and a 32×32 icon.
 */
using SimpleShareWPF.WPFForm.History;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
namespace SimpleShareWPF.Helpers
{
    public class ContextMenuHelper
    {
        /// <summary>
        /// Has the same signature as RoutedEventHandler, so a handler given as this type can be
        /// wrapped into a RoutedEventHandler for MenuItem.Click.
        /// </summary>
        public delegate void RoutedEventHandlerDelegate(object sender, RoutedEventArgs e);

        /// <summary>
        /// This is the window whose resources supply the item styles through FindResource.
        /// </summary>
        MS_CaptureHistory MS_CaptureHistory;
        /// <summary>
        /// Ctor of ContextMenuHelper Class
        /// </summary>
        /// <param name="MS_CaptureHistory"></param>
        public ContextMenuHelper(MS_CaptureHistory MS_CaptureHistory)
        {
            this.MS_CaptureHistory = MS_CaptureHistory;
        }
        /// <summary>
        /// Returns Required menu item based on the input passed
        /// </summary>
        /// <param name="pstrHeader"></param>
        /// <param name="pstrResourceName"></param>
        /// <param name="poEventHandlerDelegate"></param>
        /// <returns></returns>
        public MenuItem GetMenuItem(string pstrHeader, string pstrResourceName, RoutedEventHandlerDelegate poEventHandlerDelegate)
        {
            // Passes an empty image path, so the item gets a blank icon slot and no bitmap.
            return GetMenuItem(pstrHeader, pstrResourceName, string.Empty, poEventHandlerDelegate);
        }
        /// <summary>
        /// Returns Required menu item based on the input passed
        /// </summary>
        /// <param name="pstrHeader"></param>
        /// <param name="pstrResourceName"></param>
        /// <param name="pstrImagePath"></param>
        /// <param name="poEventHandlerDelegate"></param>
        /// <returns></returns>
        public MenuItem GetMenuItem(string pstrHeader, string pstrResourceName, string pstrImagePath, RoutedEventHandlerDelegate poEventHandlerDelegate)
        {
            // Passes a null name, so the item's Name stays at its default.
            return GetMenuItem(pstrHeader, null, pstrResourceName, pstrImagePath, poEventHandlerDelegate);
        }
        /// <summary>
        /// Get menu item
        /// </summary>
        /// <param name="pstrHeader"></param>
        /// <param name="pstrName"></param>
        /// <param name="pstrResourceName"></param>
        /// <param name="pstrImagePath"></param>
        /// <param name="poEventHandlerDelegate"></param>
        /// <returns></returns>
        public MenuItem GetMenuItem(string pstrHeader, string pstrName, string pstrResourceName, string pstrImagePath, RoutedEventHandlerDelegate poEventHandlerDelegate)
        {
            MenuItem oMenuItem = null;
            try
            {
                oMenuItem = new MenuItem();
                oMenuItem.Header = pstrHeader;
                if (pstrName != null)
                    oMenuItem.Name = pstrName;
                // A non-empty key that is not in the resources makes FindResource throw. A null
                // key is not equal to string.Empty, so it is also looked up and throws. In both
                // cases the catch returns the item as built up to that point.
                if (pstrResourceName != string.Empty)
                    oMenuItem.Style = (Style)this.MS_CaptureHistory.FindResource(
                        pstrResourceName);
                if (poEventHandlerDelegate != null)
                    oMenuItem.Click += new RoutedEventHandler(poEventHandlerDelegate);
                // Every item gets a 32×32 Image, with or without a bitmap, so all items have an
                // icon of the same size.
                Image oImage = new Image();
                if (pstrImagePath != string.Empty)
                {
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // The embedded colour profile is ignored when the bitmap is decoded. The URI
                    // may be relative or absolute, and a null path throws when the Uri is built.
                    bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                    bitmapImage.UriSource = new System.Uri(pstrImagePath, UriKind.RelativeOrAbsolute);
                    bitmapImage.EndInit();
                    oImage.Source = bitmapImage;
                    oImage.Opacity = 0.8;
                }
                oImage.Width = 32;
                oImage.Height = 32;
                oMenuItem.Icon = oImage;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("ContextMenu.GetMenuItem_" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            // The item is created first, so after a caught error the result is usually a partly
            // set MenuItem rather than null.
            return oMenuItem;
        }
    }
}
