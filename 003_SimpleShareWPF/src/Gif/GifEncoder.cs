using SimpleShareWPF.Helpers;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.Gif
{
    /// <summary>
    /// Scales the frames to the output size (as JPEG, the input ffmpeg takes) and writes the
    /// animated GIF: each frame is encoded alone, then the frames are joined into one GIF89a that
    /// loops for ever and keeps each frame's own delay (which WPF's encoder does not write).
    /// </summary>
    public static class GifEncoder
    {
        /// <summary>
        /// Stretches the picture to exactly width x height. Returns the scaled file, or null.
        /// </summary>
        public static string ScaleToFit(string imagePath, int width, int height, string outputFolder, System.Windows.Media.Color backgroundColor)
        {
            return Scale(imagePath, width, height, outputFolder, backgroundColor, false);
        }

        /// <summary>
        /// Fits the whole picture into width x height with its proportions, centred on the
        /// background colour. Returns the scaled file, or null.
        /// </summary>
        public static string ScaleToContain(string imagePath, int width, int height, string outputFolder, System.Windows.Media.Color backgroundColor)
        {
            return Scale(imagePath, width, height, outputFolder, backgroundColor, true);
        }

        /// <summary>
        /// Where a picture of imageWidth x imageHeight lies when fitted, proportions kept, into
        /// width x height (centred; enlarged or reduced).
        /// </summary>
        public static Rectangle GetContainRectangle(int imageWidth, int imageHeight, int width, int height)
        {
            double factor = Math.Min((double)width / imageWidth, (double)height / imageHeight);
            int scaledWidth = (int)Math.Round(imageWidth * factor);
            int scaledHeight = (int)Math.Round(imageHeight * factor);
            return new Rectangle((width - scaledWidth) / 2, (height - scaledHeight) / 2, scaledWidth, scaledHeight);
        }

        private static string Scale(string imagePath, int width, int height, string outputFolder, System.Windows.Media.Color backgroundColor, bool keepProportions)
        {
            try
            {
                Directory.CreateDirectory(outputFolder);
                string outputPath = Path.Combine(outputFolder, Path.GetFileNameWithoutExtension(imagePath) + ".jpg");
                using (Image image = Image.FromFile(imagePath))
                using (Bitmap scaled = new Bitmap(width, height, PixelFormat.Format24bppRgb))
                using (Graphics graphics = Graphics.FromImage(scaled))
                {
                    graphics.Clear(System.Drawing.Color.FromArgb(backgroundColor.R, backgroundColor.G, backgroundColor.B));
                    graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    Rectangle target = keepProportions ? GetContainRectangle(image.Width, image.Height, width, height) : new Rectangle(0, 0, width, height);
                    graphics.DrawImage(image, target);
                    scaled.Save(outputPath, ImageFormat.Jpeg);
                }
                return outputPath;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GifEncoder.Scale ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// One picture as a single-frame GIF, with a palette made for that picture.
        /// </summary>
        public static byte[] EncodeFrame(string imagePath)
        {
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(imagePath);
            image.EndInit();
            FormatConvertedBitmap indexed = new FormatConvertedBitmap(image, System.Windows.Media.PixelFormats.Indexed8, new BitmapPalette(image, 256), 0);
            GifBitmapEncoder encoder = new GifBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(indexed));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Joins single-frame GIFs into one animated GIF89a: the screen size of the first, the
        /// NETSCAPE2.0 block (loop for ever), and per frame a graphic control extension with its
        /// delay (hundredths of a second) before its image, whose colour table becomes local. The
        /// frames' own extensions are left out.
        /// </summary>
        public static byte[] JoinFrames(IList<byte[]> frames, IList<int> delays)
        {
            using (MemoryStream output = new MemoryStream())
            {
                byte[] first = frames[0];
                output.Write(Encoding.ASCII.GetBytes("GIF89a"), 0, 6);
                output.Write(first, 6, 4);
                output.Write(new byte[] { (byte)(first[10] & 0x70), 0, 0 }, 0, 3);
                byte[] loop = { 0x21, 0xFF, 0x0B, (byte)'N', (byte)'E', (byte)'T', (byte)'S', (byte)'C', (byte)'A', (byte)'P', (byte)'E', (byte)'2', (byte)'.', (byte)'0', 0x03, 0x01, 0x00, 0x00, 0x00 };
                output.Write(loop, 0, loop.Length);
                for (int i = 0; i < frames.Count; i++)
                {
                    byte[] gif = frames[i];
                    int globalTableSize = (gif[10] & 0x80) != 0 ? 3 << ((gif[10] & 0x07) + 1) : 0;
                    int position = 13 + globalTableSize;
                    while (gif[position] == 0x21)
                    {
                        position += 2;
                        while (gif[position] != 0)
                        {
                            position += gif[position] + 1;
                        }
                        position++;
                    }
                    output.Write(new byte[] { 0x21, 0xF9, 0x04, 0x04, (byte)(delays[i] & 0xFF), (byte)((delays[i] >> 8) & 0xFF), 0x00, 0x00 }, 0, 8);

                    byte[] descriptor = new byte[10];
                    Array.Copy(gif, position, descriptor, 0, 10);
                    position += 10;
                    int localTableSize = (descriptor[9] & 0x80) != 0 ? 3 << ((descriptor[9] & 0x07) + 1) : 0;
                    if (localTableSize == 0 && globalTableSize > 0)
                    {
                        descriptor[9] = (byte)(0x80 | (descriptor[9] & 0x40) | (gif[10] & 0x07));
                        output.Write(descriptor, 0, 10);
                        output.Write(gif, 13, globalTableSize);
                    }
                    else
                    {
                        output.Write(descriptor, 0, 10);
                    }
                    // The local table if any, the LZW code size and the data blocks up to their end.
                    int end = position + localTableSize + 1;
                    while (gif[end] != 0)
                    {
                        end += gif[end] + 1;
                    }
                    output.Write(gif, position, end + 1 - position);
                }
                output.WriteByte(0x3B);
                return output.ToArray();
            }
        }
    }
}
