/*
 * Sizes every component's final image to one common frame size for the video and sums their frame
 * durations. Without a chosen resolution, the frame is the largest width and largest height found
 * across all images; with one, it is the template's size. Scaled files go to a ScaledImages folder
 * that is emptied first, and each component's ScaledImagePath is set for later use by the FFmpeg
 * input list.
 */
using SimpleShareWPF.Gif.Model;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.TemplateWindowModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace SimpleShareWPF.Gif
{
    public static class GifImageComponentExtension
    {
   
        /// <summary>
        /// 1. This method Will maintain the aspect ratio of selectedOutputResolution and pad the image if required.
        /// 2. Without isMaintainAspectRatio set the image size to selectedOutputResolution. It would upscale and downscale the image.
        /// </summary>
        public static bool PrepareImagesForVideo(this IEnumerable<GifImageComponent> gifComponents, string projectPath, WindowTemplate selectedOutputResolution, bool isMaintainAspectRatio)
        {
            // An empty or null sequence counts as success and leaves the folder untouched.
            if (gifComponents == null || gifComponents.Count() == 0) return true;

            int maxWidth = 0;
            int maxHeight = 0;

            if (selectedOutputResolution == null)
            {
                // Calculate biggest width and height from all the images/components.
                foreach (var gifComponent in gifComponents)
                {
                    using (var image = System.Drawing.Image.FromFile(gifComponent.FinalImagePath))
                    {
                        // Width and height are maximised independently, so images of 800x600 and
                        // 640x900 give an 800x900 frame.
                        if (maxWidth < image.Width) { maxWidth = image.Width; }
                        if (maxHeight < image.Height) { maxHeight = image.Height; }
                        image.Dispose();
                    }
                }
                Utilityhelper.WriteToLogFile("PrepareImagesForVideo when no output resol is selected:maxWidth=" + maxWidth + " maxHeight=" + maxHeight, true, false);
            }
            else
            {
                // A missing width or height in the template becomes 0.
                maxWidth = (int)selectedOutputResolution.Width.GetValueOrDefault();
                maxHeight = (int)selectedOutputResolution.Height.GetValueOrDefault();
                Utilityhelper.WriteToLogFile("PrepareImagesForVideo for "+ selectedOutputResolution.TemplateName + ":maxWidth=" + maxWidth + " maxHeight=" + maxHeight, true, false);
            }

            var scaledImagesPath = Path.Combine(projectPath, "ScaledImages");

            //Clean the Folder.
            Utilityhelper.DeleteFileFromDirectory(scaledImagesPath, "");

            // Only the fit branch checks the returned path; in the contain branch an empty result
            // is stored and true is still returned.
            if (isMaintainAspectRatio)
            {
                foreach (var gifComponent in gifComponents)
                {
                    var reponsePath = GifEncoder.ScaleToContain(gifComponent.FinalImagePath, maxWidth, maxHeight, scaledImagesPath, gifComponent.BackgroundColor);
                    gifComponent.ScaledImagePath = reponsePath;
                }
            }
            else
            {
                foreach (var gifComponent in gifComponents)
                {
                    var reponsePath = GifEncoder.ScaleToFit(gifComponent.FinalImagePath, maxWidth, maxHeight, scaledImagesPath, gifComponent.BackgroundColor);
                    gifComponent.ScaledImagePath = reponsePath;

                    // Returning on the first failure leaves later components with whatever
                    // ScaledImagePath they held before.
                    if (String.IsNullOrEmpty(reponsePath)) return false;
                }
            }

            return true;
        }
        public static TimeSpan GetTotalFrameTime(this IEnumerable<GifImageComponent> gifComponents)
        {
            TimeSpan ts = new TimeSpan(0, 0, 0);
            if (gifComponents == null || gifComponents.Count() == 0) return ts;

            foreach (var gifComponent in gifComponents)
            {
                // FrameDelay is read as seconds, so delays of 0.5 and 1.5 add up to 2 seconds.
                ts += TimeSpan.FromSeconds(gifComponent.FrameDelay);
            }
            return ts;
        }
    }
}
