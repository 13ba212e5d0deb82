/*
 * Manages the folders and files that back a GIF or video project and prepares what FFmpeg reads.
 * GifProjectManager picks between creating a new numbered folder under DownloadLocation\Gif and
 * rewriting an existing project file, logging failures instead of throwing. After the components
 * have scaled images, PrepareInputFileForFFmpeg writes a concat list from their ScaledImagePath
 * and FrameDelay values. SaveAndGetAnnotatedImage flattens a drawing canvas over its base image
 * into a temporary JPEG.
 */
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Windows;
using System.Windows.Media.Imaging;

namespace SimpleShareWPF.Gif
{
    public partial class GifHelper
    {
        public static void GifProjectManager(string fileName)
        {
            // AlreadySavedProject as shown returns false, so this call always goes to
            // SaveNewPoject.
            if (AlreadySavedProject(fileName))
            {
                UpdateExistingProject(fileName);
            }
            else
            {
                SaveNewPoject(fileName);
            }
        }

        static void SaveNewPoject(string fileName)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                string appDataLocation = appConfig.DownloadLocation + "\\Gif\\";
                DirectoryInfo dir = new DirectoryInfo(appDataLocation);

                if (!dir.Exists)
                {
                    Directory.CreateDirectory(appDataLocation);
                }
                // The next number is the count of existing subfolders plus one: with 3 folders the
                // new one is "4". A number that is already taken is passed over.
                int projectCount = dir.GetDirectories().Length;
                while (Directory.Exists(appDataLocation + (projectCount + 1).ToString()))
                {
                    projectCount++;
                }
                // The pre-increment makes the created folder and the file path on the next line
                // use the same number.
                Directory.CreateDirectory(appDataLocation + (++projectCount).ToString());
                // Dispose releases the handle from File.Create, leaving an empty file that later
                // code can open.
                File.Create(appDataLocation + (projectCount).ToString() + "\\" + fileName).Dispose();

            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile("SaveNewPoject Gif editor" + e.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Writes the project file again in the numbered project folder that already holds it.
        /// </summary>
        static void UpdateExistingProject(string fileName)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                string appDataLocation = appConfig.DownloadLocation + "\\Gif\\";
                // The search covers every numbered subfolder, and Take(1) limits the rewrite to
                // the first match if the name occurs in several projects.
                foreach (string projectFile in Directory.GetFiles(appDataLocation, fileName, SearchOption.AllDirectories).Take(1))
                {
                    // File.Create on an existing file truncates it to zero length.
                    File.Create(projectFile).Close();
                }
            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile("UpdateExistingProject Gif editor" + e.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private static bool AlreadySavedProject(string fileName)
        {
            return false;
        }

        public static void SwapOrder(GifImageComponent left, GifImageComponent right)
        {
            // Only the Order values are exchanged; the two objects keep their places in any
            // collection that holds them.
            long orderTemp = left.Order;
            left.Order = right.Order;
            right.Order = orderTemp; 
        }

        /// <summary>
        /// Creates a Input Text File for passing to the FFMpeg.
        /// Check the Ffmpeg documentation for Input Text File
        /// </summary>
        /// <param name="gifComponents">Represents the GifImageComponents List</param>
        /// <returns>Returns created file's path. If fails, return null.</returns>
        public static string PrepareInputFileForFFmpeg(IEnumerable<GifImageComponent> gifComponents, string projectPath)
        {
            // An empty sequence returns null without creating a file, while a non-empty one with
            // no eligible images still returns a path to an empty list file.
            if (gifComponents == null || gifComponents.Count() == 0)
            {
                return null;
            }

            var file = Path.Combine(projectPath, "VideoInput.txt");
            using (StreamWriter sw = File.CreateText(file))
            {
                bool isOneSlideRequired = false;
                String path = null;
                foreach (var gifComponent in gifComponents)
                {
                    if (IsImageEligibleForFFmpeg(gifComponent.ScaledImagePath))
                    {
                        // Single quotes in the path are closed, escaped and reopened as '\'' so
                        // the path stays inside FFmpeg's quoting.
                        path = "file '" + gifComponent.ScaledImagePath.Replace("'", "'\\''") + "'";
                        sw.WriteLine(path);
                        sw.WriteLine("duration " + gifComponent.FrameDelay);
                        isOneSlideRequired = true;
                    }
                }

                // path holds the last eligible entry, so that file is listed again after its
                // duration line. For two eligible images with delays 2 and 3, the lines are file
                // 'a', duration 2, file 'b', duration 3, file 'b'.
                if (isOneSlideRequired)
                {
                    // only one slide renderring by FFmpeg
                    sw.WriteLine(path);
                }
                sw.Close();
            }
            return file;
        }

        private static bool IsImageEligibleForFFmpeg(string path)
        {
            // GetExtension includes the leading dot, such as ".png", so the list entries have to
            // match that form.
            return Constant.Constant.ValidExtForFFmpegImageToVideoConversion.Contains(System.IO.Path.GetExtension(path)) ;
        }

        /// <summary>
        /// This method will save annotated canvas as image file.
        /// it would save it in temp folder
        /// </summary>
        /// <param name="canvas">Current Drawing Canvas</param>
        /// <returns>File Path of the saved image</returns>
        public static string SaveAndGetAnnotatedImage(DrawToolsLib.DrawingCanvas canvas)
        {
            double width = Utilityhelper.GetDIPIndependentHorizontal(canvas.baseImage.Width);
            double height = Utilityhelper.GetDIPIndependentVertical(canvas.baseImage.Height);
            
            // The pixel size comes from the base image after conversion through the Utilityhelper
            // DIP helpers, and the bitmap uses the system DPI.
            RenderTargetBitmap bmp = new RenderTargetBitmap((Int32)width, (Int32)height, Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY, System.Windows.Media.PixelFormats.Default);
            if (bmp != null)
            {
                // The base image is rendered first so the annotations on the canvas are drawn over
                // it.
                bmp.Render(canvas.baseImage);
                bmp.Render(canvas);
            }

          

            JpegBitmapEncoder encoder = new JpegBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bmp));
            // Tick count in the name gives each save its own file in the temp folder.
            var path = Path.Combine(Path.GetTempPath(), "TT_Annotated_" + DateTime.Now.Ticks + ".jpg");

            using (System.IO.Stream stream = File.Create(path))
            {
                encoder.Save(stream);
            }

            return path;
        }

       
    }
}
