/*
 * Holds static values: the supported culture names, the last captured screen rectangle, and image
 * format names taken from ImageFormat's ToString.
 */
using System.Drawing;
using System.Drawing.Imaging;

namespace SimpleShareWPF.Configuration
{
    public abstract class RuntimeConfig
    {
        public static string[] SupportedLanguages = { "en-US", "de-DE" };

        public static Rectangle LastCapturedRegion;

        public static string[] SupportedImageFormats = { ImageFormat.Jpeg.ToString(), ImageFormat.Gif.ToString(), ImageFormat.Png.ToString(), ImageFormat.Bmp.ToString() };

        protected RuntimeConfig()
        {
        }



    }
}
