/*
 * Turns a path string bound from XAML into a BitmapImage for display. It returns null when the
 * value is rejected or loading fails, and it supports one-way binding only.
 */
using System;
using System.Linq;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF
{
    ///<summary>
    /// Converter class that loads an image from a path into a BitmapImage
    ///</summary>
    public class ImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                if (value != "")
                {
                    GC.Collect();
                    BitmapImage bitmapImage = new BitmapImage();
                    bitmapImage.BeginInit();
                    // RelativeOrAbsolute accepts both full file paths and relative URIs.
                    bitmapImage.UriSource = new Uri(value.ToString(), UriKind.RelativeOrAbsolute);
                    // OnLoad decodes the whole image during EndInit, so the returned bitmap keeps
                    // no open handle on the source file.
                    bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                    bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                    bitmapImage.EndInit();
                    return bitmapImage;
                }
            }
            catch { }
            // Reached when the value is rejected or any step above throws, for example a null
            // value failing at ToString, so a bad path binds as no image rather than raising an
            // error.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
