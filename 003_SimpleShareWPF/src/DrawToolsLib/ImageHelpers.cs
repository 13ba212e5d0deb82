using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;

namespace DrawToolsLib
{
    public static class ImageHelpers
    {
        /// <summary>
        /// Lets the user pick a picture and saves it in grey (its transparency kept) as a PNG at
        /// filePath, to be used as a watermark. Nothing is written when the user cancels.
        /// </summary>
        public static bool GetWatermarkImage(string filePath)
        {
            OpenFileDialog dialog = new OpenFileDialog
            {
                Filter = "Image files (*.png;*.jpg;*.jpeg;*.bmp;*.gif)|*.png;*.jpg;*.jpeg;*.bmp;*.gif",
                CheckFileExists = true
            };
            if (dialog.ShowDialog() != true)
            {
                return false;
            }
            BitmapImage picture = new BitmapImage();
            picture.BeginInit();
            // OnLoad decodes the whole file at EndInit rather than on first use.
            picture.CacheOption = BitmapCacheOption.OnLoad;
            picture.UriSource = new Uri(dialog.FileName);
            picture.EndInit();

            // Bgra32 makes every pixel four bytes in the order B, G, R, A, which the loop below
            // relies on.
            FormatConvertedBitmap bgra = new FormatConvertedBitmap(picture, PixelFormats.Bgra32, null, 0);
            int stride = bgra.PixelWidth * 4;
            byte[] pixels = new byte[stride * bgra.PixelHeight];
            bgra.CopyPixels(pixels, stride, 0);
            for (int i = 0; i < pixels.Length; i += 4)
            {
                // The weights are in B, G, R order and add up to 1, so the result never exceeds
                // 255. Alpha at i + 3 is left as it is.
                byte grey = (byte)(0.114 * pixels[i] + 0.587 * pixels[i + 1] + 0.299 * pixels[i + 2]);
                pixels[i] = grey;
                pixels[i + 1] = grey;
                pixels[i + 2] = grey;
            }
            BitmapSource result = BitmapSource.Create(bgra.PixelWidth, bgra.PixelHeight, picture.DpiX, picture.DpiY, PixelFormats.Bgra32, null, pixels, stride);

            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(result));
            using (FileStream stream = File.Create(filePath))
            {
                encoder.Save(stream);
            }
            return true;
        }

        /// <summary>
        /// Erases (paints white) a width[i] x height[i] area centred on each x[i], y[i] of bitmap.
        /// </summary>
        public static void Rubber(int[] x, int[] y, int[] width, int[] height, WriteableBitmap bitmap)
        {
            // Rounds bits up to whole bytes: 32 gives 4 and 24 gives 3.
            int bytesPerPixel = (bitmap.Format.BitsPerPixel + 7) / 8;
            // y, width and height must each hold at least x.Length entries.
            for (int i = 0; i < x.Length; i++)
            {
                // Centred on the point using integer halves: x 10 with width 5 covers 8..12. A
                // size of 0 still erases one pixel.
                Int32Rect area = new Int32Rect(x[i] - width[i] / 2, y[i] - height[i] / 2, Math.Max(width[i], 1), Math.Max(height[i], 1));
                int left = Math.Max(area.X, 0);
                int top = Math.Max(area.Y, 0);
                int right = Math.Min(area.X + area.Width, bitmap.PixelWidth);
                int bottom = Math.Min(area.Y + area.Height, bitmap.PixelHeight);
                // The area is clipped to the bitmap, and one wholly outside is skipped, because
                // WritePixels rejects a rectangle outside the bitmap.
                if (right <= left || bottom <= top)
                {
                    continue;
                }
                int stride = (right - left) * bytesPerPixel;
                byte[] white = new byte[stride * (bottom - top)];
                for (int b = 0; b < white.Length; b++)
                {
                    // Every byte 0xFF is white, and opaque where the format has alpha.
                    white[b] = 0xFF;
                }
                bitmap.WritePixels(new Int32Rect(left, top, right - left, bottom - top), white, stride, 0);
            }
        }
    }
}
