/*
 * Turns the editor's background image and drawn shapes into bitmaps and moves them between screen,
 * disk, clipboard and printer. GetImage and GetImage_Crop set the zoom slider to 1, render
 * imageBackground and drawingCanvas into one RenderTargetBitmap, crop it to the image area and
 * then restore the zoom; GetImage first passes the background to SetToCanvasData. GetErasedImage
 * applies the canvas's eraser strokes to such a bitmap. Saveimage writes a bitmap either through a
 * WPF encoder chosen by GetEncoder or through a JPEG quality path. SetImage loads a file into
 * imageBackground, sizes drawingCanvas to match, and can resize the window and copy the file into
 * the working folder dir; OpenImage calls it on a new editor window.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DrawToolsLib;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using MessageBox = System.Windows.MessageBox; 
using MS_About = SimpleShareWPF.AboutForm;

namespace SimpleShareWPF.WPFForm
{
    /// <summary>
    /// Interaction logic for MS_Editor.xaml
    /// </summary>
    public partial class MS_Editor : Window
    {

        /// <summary>
        /// Re-encodes a WriteableBitmap as PNG in memory and decodes it back into a frozen
        /// BitmapImage. GetImage uses it so that a BitmapImage can be passed on where the source
        /// would otherwise be cast to that type.
        /// </summary>
        public BitmapImage ConvertWriteableBitmapToBitmapImage(WriteableBitmap wbm)
        {
            BitmapImage bmImage = new BitmapImage();
            using (MemoryStream stream = new MemoryStream())
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(wbm));
                encoder.Save(stream);
                // Rewinds the stream after encoding; without this the decoder would start reading
                // at the end and find no image data.
                stream.Position = 0;

                bmImage.BeginInit();
                // OnLoad reads all pixels during EndInit, which lets the using block dispose the
                // stream before the image is returned.
                bmImage.CacheOption = BitmapCacheOption.OnLoad;
                bmImage.StreamSource = stream;
                bmImage.EndInit();
                // Freezing makes the image read-only and usable from threads other than the one
                // that created it.
                bmImage.Freeze();

            }

            return bmImage;
        }

        /// <summary>
        /// Draw the image and shape on to a bitmapsource
        /// </summary>
        /// <returns></returns>
        public BitmapSource GetImage()
        {
            // Before rendering, the background is passed to SetToCanvasData with false. A
            // WriteableBitmap source is first converted, because the else branch casts the source
            // straight to BitmapImage.
            if (imageBackground.Source is WriteableBitmap)
            {
                WriteableBitmap b = (WriteableBitmap)imageBackground.Source;
                BitmapImage bi = ConvertWriteableBitmapToBitmapImage(b);
                if (bi != null)
                    SetToCanvasData(bi, false);
            }
            else  
             SetToCanvasData((BitmapImage)imageBackground.Source, false);
            // Selection handles and the text editing box are cleared so they do not appear in the
            // rendered bitmap.
            drawingCanvas.UnselectAll();

            drawingCanvas.HideEditText();
            RenderTargetBitmap rnd = null;
            // The current zoom is saved and the slider is forced to 1. Refresh then applies the
            // layout, so the actual sizes and positions below are measured at 100%. The zoom is
            // put back only after a successful render.
            double sliderScale1 = sliderScale.Value;
            sliderScale.Value = 1;
            this.Refresh();
            try
            {

                object imgControl = this.FindName("imageBackground");
                if (imgControl != null)
                {
                    Image img = imgControl as Image;
                    if (img != null)
                    {
                        double actualWidth1 = 0;
                        double actualHeight1 = 0;
                        actualWidth1 = drawingCanvas.ActualWidth;
                        actualHeight1 = drawingCanvas.ActualHeight;
                        // po3 and po4 are the horizontal and vertical distances between the
                        // image's and the canvas's top-left corners in window coordinates; a
                        // nonzero value triggers the crop below.
                        Point po1 = imageBackground.TranslatePoint(new Point(0, 0), Window.GetWindow(imageBackground));
                        Point po2 = drawingCanvas.TranslatePoint(new Point(0, 0), Window.GetWindow(drawingCanvas));
                        double po3 = Math.Abs(po2.X - po1.X);
                        double po4 = Math.Abs(po2.Y - po1.Y);



                        // Because actualWidth1 and actualHeight1 were just set to the canvas's own
                        // actual size, ostx and osty come out as zero, and rect12 starts at the
                        // origin with the canvas size.
                        double ostx = (drawingCanvas.ActualWidth - actualWidth1) / 2;
                        double osty = (drawingCanvas.ActualHeight - actualHeight1) / 2;
                        Rect rect12 = new Rect(ostx, osty, actualWidth1, actualHeight1);
                        double scaleX = actualWidth1 / drawingCanvas.Width;
                        var erhh = drawingCanvas.ActualScale;
                        drawingCanvas.ActualScale = erhh;
                        rect12 = new Rect(ostx, osty, actualWidth1, actualHeight1);
                        // The canvas size is converted with the Utilityhelper DIP helpers and then
                        // truncated to whole pixels. The bitmap uses the screen DPI held in
                        // Utilityhelper.graphics.
                        actualWidth1 = Utilityhelper.GetDIPIndependentHorizontal(rect12.Width);
                        actualHeight1 = Utilityhelper.GetDIPIndependentVertical(rect12.Height);

                        rnd = new RenderTargetBitmap((int)actualWidth1, (int)actualHeight1, Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY, PixelFormats.Default);
                        BitmapSource bmpSource = null;
                        if (rnd != null)
                        {
                            // The background is rendered first and the canvas second, so shapes
                            // are painted over the image.
                            rnd.Render(imageBackground);
                            rnd.Render(drawingCanvas);
                            bmpSource = rnd;


                            // Example: if the canvas starts 20 units right of and 10 units below
                            // the image, the bitmap is cropped from the converted offset (20, 10)
                            // to the image's converted Width by Height. Only the image area is
                            // kept.
                            if (po3 != 0 || po4 != 0)
                            {
                                CroppedBitmap croppedBitmap =
                           new CroppedBitmap(rnd, new Int32Rect(((int)Utilityhelper.GetDIPIndependentHorizontal(po3)), ((int)Utilityhelper.GetDIPIndependentVertical(po4))
                           , (int)Utilityhelper.GetDIPIndependentHorizontal(img.Width), (int)Utilityhelper.GetDIPIndependentVertical(img.Height)));
                                bmpSource = croppedBitmap;


                            }
                            sliderScale.Value = sliderScale1;

                        }


                        // Returns the cropped or the full bitmap. If imageBackground is not found
                        // as an Image, null comes back. After a logged exception, whatever rnd
                        // holds at that point is returned.
                        return bmpSource;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetImage==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return rnd;
        }

        /// <summary>
        /// Apply the eraser strokes to the given bitmapsource
        /// </summary>
        /// <returns></returns>
        public BitmapSource GetErasedImage(BitmapSource source, double width, double height)
        {
            // Starts as the input, so the unchanged source is returned when there is no eraser or
            // when an exception is logged.
            BitmapSource bitmapSource = source;
            try
            {
                ImageSource imgSource = imageBackground.Source;
                // Erasing happens on a WriteableBitmap built from source.
                WriteableBitmap writableBitmap = new WriteableBitmap(source);

                List<ToolEraserModel> pointlist = new List<ToolEraserModel>();
                bool isEraserPresent = false;
                // Every GraphicsEraser in the canvas list contributes points; other graphics are
                // skipped.
                foreach (var graph in drawingCanvas.GraphicsList)
                {
                    if (graph is GraphicsEraser)
                    {
                        isEraserPresent = true;
                        GraphicsEraser eraserObject = (GraphicsEraser)graph;

                        var points = (eraserObject.GetPoints()).ToList();

                        var EraserList = new List<ToolEraserModel>();
                        // Each recorded point becomes a model that carries its eraser's
                        // EraserSize.
                        for (int i = 0; i < points.Count; i++)
                        {
                            var erasermodel = new ToolEraserModel()
                            {
                                X = points[i].X,
                                Y = points[i].Y,
                                Size = eraserObject.EraserSize
                            };
                            EraserList.Add(erasermodel);

                        }

                        // Consecutive points are joined with the points
                        // Utilityhelper.GetAllPointsBetween returns, so a stroke of n points
                        // yields n-1 segments. Example: 3 points give segments 0-1 and 1-2, while
                        // a single-point stroke adds nothing.
                        for (int i = 0; i < EraserList.Count - 1; i++)
                        {
                            var eraser1 = EraserList[i];
                            var eraser2 = EraserList[i + 1];
                            pointlist.AddRange(Utilityhelper.GetAllPointsBetween(eraser1, eraser2));
                        }
                    }
                }

                if (isEraserPresent && pointlist != null)
                {
                    // Coordinates and sizes are truncated to int, and the size array is passed for
                    // both the third and the fourth argument of Rubber.
                    DrawToolsLib.ImageHelpers.Rubber(pointlist.Select(x => (int)x.X).ToArray(), pointlist.Select(x => (int)x.Y).ToArray(),
                        pointlist.Select(x => (int)x.Size).ToArray(),
                        pointlist.Select(x => (int)x.Size).ToArray(), writableBitmap);
                    bitmapSource = writableBitmap;

                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetErasedImage ex:" + ex.Message + ex.StackTrace, true, true,
                    Utilityhelper.LogType.Error);
            }

            return bitmapSource;
        }

        /// <summary>
        /// Renders background and canvas in the same way as GetImage, but skips the step that
        /// passes the background to SetToCanvasData, so the current image source is captured as it
        /// stands. Errors are logged under the same GetImage tag.
        /// </summary>
        public BitmapSource GetImage_Crop()
        {
            drawingCanvas.UnselectAll();
            drawingCanvas.HideEditText();
            RenderTargetBitmap rnd = null;
            var zoomValue = sliderScale.Value;
            sliderScale.Value = 1;
            this.Refresh();
            try
            {

                object imgControl = this.FindName("imageBackground");
                if (imgControl != null)
                {
                    Image img = imgControl as Image;
                    if (img != null)
                    {
                        double actualWidth1 = 0;
                        double actualHeight1 = 0;
                        actualWidth1 = drawingCanvas.ActualWidth;
                        actualHeight1 = drawingCanvas.ActualHeight;
                        Point po1 = imageBackground.TranslatePoint(new Point(0, 0), Window.GetWindow(imageBackground));
                        Point po2 = drawingCanvas.TranslatePoint(new Point(0, 0), Window.GetWindow(drawingCanvas));
                        double po3 = Math.Abs(po2.X - po1.X);
                        double po4 = Math.Abs(po2.Y - po1.Y);

                        double ostx = (drawingCanvas.ActualWidth - actualWidth1) / 2;
                        double osty = (drawingCanvas.ActualHeight - actualHeight1) / 2;
                        Rect rect12 = new Rect(ostx, osty, actualWidth1, actualHeight1);
                        double scaleX = actualWidth1 / drawingCanvas.Width;
                        var erhh = drawingCanvas.ActualScale;
                        drawingCanvas.ActualScale = erhh;
                        rect12 = new Rect(ostx, osty, actualWidth1, actualHeight1);
                        actualWidth1 = Utilityhelper.GetDIPIndependentHorizontal(rect12.Width);
                        actualHeight1 = Utilityhelper.GetDIPIndependentVertical(rect12.Height);

                        rnd = new RenderTargetBitmap((int)actualWidth1, (int)actualHeight1, Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY, PixelFormats.Default);
                        BitmapSource bmpSource = null;
                        if (rnd != null)
                        {
                            rnd.Render(imageBackground);
                            rnd.Render(drawingCanvas);
                            bmpSource = rnd;


                            // The same origin-offset crop as in GetImage; the saved zoom is
                            // restored right after it.
                            if (po3 != 0 || po4 != 0)
                            {
                                CroppedBitmap croppedBitmap =
                           new CroppedBitmap(rnd, new Int32Rect(((int)Utilityhelper.GetDIPIndependentHorizontal(po3)), ((int)Utilityhelper.GetDIPIndependentVertical(po4))
                           , (int)Utilityhelper.GetDIPIndependentHorizontal(img.Width), (int)Utilityhelper.GetDIPIndependentVertical(img.Height)));
                                bmpSource = croppedBitmap;


                            }
                            sliderScale.Value = zoomValue;

                        }


                        return bmpSource;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetImage==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
            return rnd;
        }

        /// <summary>
        /// Renders gridMain into a fixed 800 by 600 bitmap at 96 DPI and writes it as PNG to a
        /// fixed path. FileMode.Create replaces any existing file at that path.
        /// </summary>
        void GetImageWithShadow()
        {
            string outputFilePath = @"C:\Users\jdoe\Downloads\test.png";

            // Save render target to file
            var renderTarget = new RenderTargetBitmap(800, 600, 96, 96, PixelFormats.Default);

            renderTarget.Render(gridMain);
            BitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(renderTarget));
            FileStream fs = File.Open(outputFilePath, FileMode.Create);
            encoder.Save(fs);
            fs.Close();
        }

        /// <summary>
        /// Converts a WPF BitmapSource to a System.Drawing.Bitmap by a PNG round trip through
        /// memory. Returns null after logging if that fails.
        /// </summary>
        private System.Drawing.Bitmap GetBitmapImage(BitmapSource bmp)
        {
            System.Drawing.Bitmap srcBitmap = null;
            try
            {
                using (MemoryStream outStream = new MemoryStream())
                {
                    PngBitmapEncoder enc = new PngBitmapEncoder();
                    enc.Frames.Add(BitmapFrame.Create(bmp as BitmapSource));
                    enc.Save(outStream);
                    using (System.Drawing.Bitmap tempBitmap = new System.Drawing.Bitmap(outStream))
                    {
                        // GDI+ needs the stream behind a Bitmap to stay open for the bitmap's
                        // lifetime. The image is therefore copied into a new Bitmap before the
                        // temporary bitmap and the stream are disposed.
                        srcBitmap = new System.Drawing.Bitmap(tempBitmap);
                    }
                    return srcBitmap;
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetBitmapImage==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);

            }

            return srcBitmap;
        }

        /// <summary>
        /// Saves bmp to Imagepath or, when Imagepath is empty, to a path chosen in a save dialog.
        /// It may also write a second copy to the imagePath field. Exceptions are logged, not
        /// rethrown.
        /// </summary>
        private void Saveimage(BitmapSource bmp, string Imagepath)
        {
            try
            {
                string extension = string.Empty;
                // Set before the dialog appears, so it stays set even when the dialog is
                // cancelled.
                UsedAnyFeature = true;
                AppConfig config = AppConfig.GetInstance();
                SaveFileDialog saveFileDialog = new SaveFileDialog
                {
                    Filter = "Png Image(*.PNG)|*.png|Gif Image(*.GIF)|*.gif|Jpeg Image(*.JPG)|*.jpg|Bitmap Image(*.BMP)|*.bmp",
                    FileName = Path.GetFileNameWithoutExtension(FileName)
                };
                // BMP is the encoder used when a path is passed in and no dialog is shown.
                BitmapEncoder encoder = new BmpBitmapEncoder();

                if (string.IsNullOrEmpty(Imagepath))
                {
                    // On cancel this block does not run, and Imagepath stays empty.
                    if (saveFileDialog.ShowDialog().Value)
                    {
                        // The extension is everything from the last dot. For example, "shot.PNG"
                        // gives ".PNG", which is lowered before the encoder is chosen.
                        extension = saveFileDialog.FileName.Substring(saveFileDialog.FileName.LastIndexOf('.'));
                        TrackingHelper.TrackEvent(Uc_IconTray.txtSavelocally.Text, "Save and Share Image", extension.ToLower(), Utilityhelper.GetLoginState());
                        encoder = GetEncoder(extension.ToLower(), encoder);
                        alreadySaved_Imagepath = saveFileDialog.FileName;
                        Imagepath = saveFileDialog.FileName;
                        // The only case skipped is an unchanged gallery image, whose canvas is
                        // already not dirty.
                        if (!fromGallery || drawingCanvas.IsDirty)
                        {
                            drawingCanvas.setDirty(false);
                        }
                        fromGallery = false;
                        // FileName takes the full chosen path; the dialog above uses it for its
                        // default name.
                        FileName = Imagepath;
                    }
                }

                // Any quality other than exactly 100 goes through Utilityhelper.SaveJpeg with that
                // quality, whatever extension or encoder was chosen. Only 100 uses the WPF
                // encoder.
                if (config.ImageQuality != 100)
                {
                    Utilityhelper.SaveJpeg(Imagepath, GetBitmapImage(bmp), config.ImageQuality);
                    if (imagePath != string.Empty)
                    {
                        Utilityhelper.SaveJpeg(imagePath, GetBitmapImage(bmp), config.ImageQuality);
                    }
                }
                else
                {
                    encoder.Frames.Add(BitmapFrame.Create(bmp as BitmapSource));

                    // The length check skips writing when the dialog was cancelled and no path was
                    // passed in.
                    if (Imagepath.Length > 0)
                    {
                        using (Stream stream = File.Create(Imagepath))
                        {
                            encoder.Save(stream);
                            // The dirty flag is cleared and the title updated only once the stream
                            // has been written.
                            drawingCanvas.setDirty(false);
                            UpdateTitle();
                        }
                    }

                    // extension is still empty when a path was passed in, and in that case
                    // GetEncoder returns a new BMP encoder.
                    encoder = GetEncoder(extension.ToLower(), new BmpBitmapEncoder());
                    // A fresh encoder is built for the second copy because a WPF BitmapEncoder can
                    // be saved only once.
                    encoder.Frames.Add(BitmapFrame.Create(bmp as BitmapSource));
                    if (imagePath.Length > 0)
                    {
                        using (Stream stream = File.Create(imagePath))
                        {
                            encoder.Save(stream);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Saveimage ex=" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);

            }
        }

        /// <summary>
        /// Picks an encoder from a file extension, ignoring case; for example, ".JPG" gives a
        /// JpegBitmapEncoder. An unlisted or empty extension returns the encoder passed in,
        /// unchanged.
        /// </summary>
        private BitmapEncoder GetEncoder(String extension, BitmapEncoder encoder)
        {
            switch (extension.ToLower())
            {
                case ".jpg":
                    encoder = new JpegBitmapEncoder();
                    break;
                case ".png":
                    encoder = new PngBitmapEncoder();
                    break;
                case ".bmp":
                    encoder = new BmpBitmapEncoder();
                    break;
                case ".gif":
                    encoder = new GifBitmapEncoder();
                    break;

            }
            return encoder;
        }

        /// <summary>
        /// Builds a save dialog whose filter lists RuntimeConfig.SupportedImageFormats and
        /// preselects the format that matches the configured output path.
        /// </summary>
        private static SaveFileDialog CreateSaveFileDialog()
        {
            try
            {
                var config = AppConfig.GetInstance();
                // Save file dialog 
                Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();

                String sFileNames = "";
                int defaultIndex = -1;
                for (int i = 0; i < RuntimeConfig.SupportedImageFormats.Length; i++)
                {
                    String sFilename = RuntimeConfig.SupportedImageFormats[i];
                    // "jpeg" is shown as Jpg, so its pattern becomes *.jpg.
                    if (sFilename.ToLower().Equals("jpeg"))
                        sFilename = "Jpg";
                    // Suffix match that ignores case. If several formats match, the last one wins;
                    // with no match, defaultIndex stays -1.
                    if (config.Output_FileAs_Fullpath.EndsWith(sFilename, StringComparison.CurrentCultureIgnoreCase))
                        defaultIndex = i;
                    // Example: formats png and jpeg build "png|*.png|Jpg|*.jpg|", and the trailing
                    // bar is cut off below.
                    sFileNames += sFilename + "|*." + sFilename.ToLower() + "|";
                }
                // With an empty format list the string is empty and Substring(0, -1) throws, so
                // the method logs the error and returns null.
                sFileNames = sFileNames.Substring(0, sFileNames.Length - 1);
                dlg.Filter = sFileNames;

                dlg.AddExtension = false;
                // FilterIndex is 1-based, so format i becomes i+1 and no match becomes 0.
                dlg.FilterIndex = defaultIndex + 1;
                dlg.InitialDirectory = Path.GetDirectoryName(config.Output_FileAs_Fullpath);
                dlg.CheckPathExists = false;
                return dlg;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CreateSaveFileDialog ex=" + ex.Message + ex.StackTrace, true, true,
                    Utilityhelper.LogType.Error);
            }
            return null;
        }

        /// <summary>
        /// Prints only the canvas drawings, without the background image, at half the printable
        /// width and centred on the page.
        /// </summary>
        private void PrintWithoutBackground()
        {
            try
            {
                drawingCanvas.HideEditText();

                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                // Cancelling returns before anything is drawn or the canvas scale is touched.
                if (printDialog.ShowDialog() != true)
                {
                    return;
                }

                // Example: a printable area of 816 by 1056 and a canvas of 400 by 300 give w 408,
                // h 306, left 204 and top 375. The canvas's aspect ratio is kept.
                double w = printDialog.PrintableAreaWidth / 2;
                double h = w * drawingCanvas.ActualHeight / drawingCanvas.ActualWidth;
                double l = (printDialog.PrintableAreaWidth - w) / 2;
                double t = (printDialog.PrintableAreaHeight - h) / 2;

                var rect = new Rect(l, t, w, h);

                DrawingVisual visual = new DrawingVisual();
                DrawingContext drawingContext = visual.RenderOpen();
                // factor maps canvas units to page units (1.02 in the example). ActualScale is set
                // to it only for Draw and then restored. The clip is removed before drawing and
                // refreshed afterwards.
                double factor = w / drawingCanvas.ActualWidth;
                var previousScale = drawingCanvas.ActualScale;
                drawingCanvas.ActualScale = factor;
                drawingCanvas.RemoveClip();
                // The border is grown by one unit on each side, so it lies just outside the clip
                // pushed next.
                drawingContext.DrawRectangle(null, new Pen(Brushes.Black, 1),
                    new Rect(rect.Left - 1, rect.Top - 1, rect.Width + 2, rect.Height + 2));
                drawingContext.PushClip(new RectangleGeometry(rect));
                // Clip, translate and scale are pushed in that order, so canvas coordinates are
                // scaled first and then moved to (l, t). The three Pops below undo them before the
                // context is closed.
                drawingContext.PushTransform(new TranslateTransform(l, t));
                drawingContext.PushTransform(new ScaleTransform(factor, factor));
                drawingCanvas.Draw(drawingContext);
                drawingCanvas.ActualScale = previousScale;
                drawingCanvas.RefreshClip();
                drawingContext.Pop();
                drawingContext.Pop();
                drawingContext.Pop();
                drawingContext.Close();
                printDialog.PrintVisual(visual, "Graphics");
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile(ex.Message ?? "", true, true,
                    Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Prints the composed picture from GetImage (background plus shapes), scaled to fit the
        /// printable area of the page.
        /// </summary>
        private void PrintWithBackgroundImage(Image image)
        {
            try
            {
                System.Windows.Controls.PrintDialog printDialog = new System.Windows.Controls.PrintDialog();
                BitmapSource bmp = GetImage();
                // Orientation is set on the print ticket before the dialog opens, so an image
                // wider than it is tall starts in landscape.
                if (bmp.Width > bmp.Height)
                    printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Landscape;
                else
                    printDialog.PrintTicket.PageOrientation = System.Printing.PageOrientation.Portrait;
                if (printDialog.ShowDialog() == true)
                {
                    PrintCapabilities capabilities = printDialog.PrintQueue.GetPrintCapabilities(printDialog.PrintTicket);
                    double scale = Math.Min(
                        capabilities.PageImageableArea.ExtentWidth / bmp.Width,
                        capabilities.PageImageableArea.ExtentHeight / bmp.Height);

                    StackPanel sp = new StackPanel();
                    sp.Margin = new Thickness(15);

                    var img = new Image();
                    // The image is as wide as the imageable area, and Stretch.Uniform keeps its
                    // aspect ratio.
                    img.Width = capabilities.PageImageableArea.ExtentWidth;
                    img.Stretch = Stretch.Uniform;
                    img.Source = bmp;
                    sp.Children.Add(img);

                    // The panel is not in any window, so Measure and Arrange give it a layout
                    // before PrintVisual; without them it would have no size to print.
                    sp.Measure(new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight));
                    sp.Arrange(new Rect(new System.Windows.Point(10, 10), sp.DesiredSize));
                    printDialog.PrintVisual(sp, "First Fit to Page WPF Print");

                    // The canvas is marked clean after printing only when no save path has been
                    // recorded.
                    if (string.IsNullOrEmpty(alreadySaved_Imagepath))
                    {
                        drawingCanvas.setDirty(false);
                    }
                }

            }
            catch (Exception ex)
            {
                // Errors are shown to the user as well as logged.
                MessageBox.Show(ex.Message);
                Utilityhelper.WriteToLogFile("PrintWithBackgroundImage " + ex.Message, true, true,
                    Utilityhelper.LogType.Error);
            }
        }

        #region Button Actions

        #region Menu Button Actions

        /// <summary>
        /// Loads an image file as the editor background and sizes the canvas to it. Returns true on
        /// success and false if any step throws, for example a missing file, a decode error or a
        /// failed copy.
        /// </summary>
        public bool SetImage(string imagePath, bool ChangeCanvas = true, bool isdirty = true)
        {
            // These are set before loading, so they change even when loading fails.
            imageName = Path.GetFileNameWithoutExtension(imagePath);
            lastSaveFullPath = imagePath;
            try
            {
                BitmapImage bitmap = new BitmapImage();
                using (System.IO.FileStream stream = System.IO.File.OpenRead(imagePath))
                {
                    bitmap.BeginInit();
                    // OnLoad decodes the whole file during EndInit, so the file is released when
                    // the using block ends.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                    bitmap.Freeze();
                }

                imageBackground.Stretch = Stretch.Uniform;
                // BitmapImage sizes are in device-independent units derived from the file's own
                // DPI. When the rounded file DPI differs from the screen DPI in
                // Utilityhelper.graphics, that dimension takes the GetDIPDependent value instead;
                // a file whose DPI matches keeps its size.
                imageBackground.Width = bitmap.Width;
                imageBackground.Height = bitmap.Height;
                if (bitmap != null)
                {
                    System.Drawing.Graphics graphic = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
                    if (Math.Round(bitmap.DpiX, MidpointRounding.ToEven) != Utilityhelper.graphics.DpiX)
                    {
                        imageBackground.Width = Utilityhelper.GetDIPDependent(bitmap.Width, bitmap.DpiX);
                    }
                    if (Math.Round(bitmap.DpiY, MidpointRounding.ToEven) != Utilityhelper.graphics.DpiY)
                    {
                        imageBackground.Height = Utilityhelper.GetDIPDependent(bitmap.Height, bitmap.DpiY);
                    }
                    imageDPIX = bitmap.DpiX;
                    imageDPIY = bitmap.DpiY;
                    imageBackground.Source = bitmap;
                    // The drawing canvas gets the same size as the background image, so both cover
                    // the same area.
                    drawingCanvas.Width = imageBackground.Width;
                    drawingCanvas.Height = imageBackground.Height;
                    drawingCanvas.RefreshClip();
                    drawingCanvas.UpdateState();

                    // With ChangeCanvas, the window is resized to fit the image, and dir is
                    // emptied and given a copy of the file named "1" plus Image_extention. The
                    // copy runs even when DeleteIfExits returns false. File.Copy does not
                    // overwrite, so a leftover file of that name makes SetImage return false.
                    if (ChangeCanvas)
                    {
                        SetSize(bitmap);

                        bool test = DeleteIfExits(dir);
                        File.Copy(imagePath, dir + "1" + Constant.Constant.Image_extention);
                    }

                    this.FileName = imagePath;
                }
                // Runs after FileName is set and passes the bitmap with SetToCanvasData's default
                // second argument.
                SetToCanvasData(bitmap);
                // With isdirty false, the load leaves the dirty flag as it was.
                if (isdirty)
                {
                    drawingCanvas.setDirty(true);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empties dir by deleting it recursively and creating it again. Returns false, without
        /// creating anything, when dir does not exist or when the delete or create throws.
        /// </summary>
        private bool DeleteIfExits(string dir)
        {
            if (Directory.Exists(dir))
            {
                try
                {
                    Directory.Delete(dir, true);
                    Directory.CreateDirectory(dir);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
            else
                return false;
        }
        /// <summary>
        /// Draws source stretched into a width by height rectangle and renders it at 96 DPI, so the
        /// result is exactly width by height pixels.
        /// </summary>
        private ImageSource CreateResizedImage(
            ImageSource source, int width, int height)
        {
            Rect rect = new Rect(0, 0, width, height);

            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext drawingContext = drawingVisual.RenderOpen())
            {
                drawingContext.DrawImage(source, rect);
            }

            RenderTargetBitmap resizedImage = new RenderTargetBitmap(
                (int)rect.Width, (int)rect.Height,
                96, 96, PixelFormats.Default);

            resizedImage.Render(drawingVisual);

            return resizedImage;
        }

        /// <summary>
        /// Sizes the window to the loaded image, within the screen work area.
        /// </summary>
        private void SetSize(BitmapImage bitmap)
        {
            try
            {
                int height = (int)SystemParameters.WorkArea.Height;
                int width = (int)SystemParameters.WorkArea.Width;

                double winWidth = 0;
                double winHeight = 0;

                //height check.
                winWidth = imageBackground.Width;
                winHeight = imageBackground.Height;

                double heightValue1 = 100;
                //for given space to Ruler.
                double heightValue2 = 150;
                //for given space to IconTray.
                double heightValue3 = 230;
                //for given space to blackArea, title, etc...

                double blocks4 = height - 100;
                // blocks5 and blocks4 are the work area less 100 on each axis. 800 is the smallest
                // window width, and 500 is the image height below which both extra heights are
                // added.
                double blocks5 = width - 100;
                double blocks6 = 500;
                double blocks7 = 800;
                // Width example on a 1920 by 1040 work area (blocks5 1820): an image 600 wide
                // gives 800, and one 1000 wide gives 1100. One 1750 wide gives 1850, which reaches
                // 1820 and falls back to 800. One 1900 wide gives 1820.
                if (winWidth < blocks7)
                    winWidth = blocks7;
                else if (winWidth >= blocks5)
                    winWidth = blocks5;
                else if ((blocks5 >= winWidth) && (winWidth >= blocks7))
                {
                    winWidth = imageBackground.Width + heightValue1;

                    if (winWidth >= blocks5)
                        winWidth = blocks7;
                }



                // Height example on the same work area (blocks4 940): 400 gives 780, and 600 gives
                // 830. 900 gives 1130, which is capped to 940, and 1000 gives 940.
                if (winHeight < blocks6)
                    winHeight = winHeight + heightValue2 + heightValue3;
                else if (winHeight >= blocks4)
                    winHeight = blocks4;
                else if ((blocks4 >= winHeight) && (winHeight >= blocks6))
                {
                    winHeight = imageBackground.Height + heightValue3;

                    if (winHeight >= blocks4) winHeight = blocks4;
                }
                // Final caps: a height that reaches the full work-area height becomes 20 less. A
                // width at or above blocks5 widens to the full work-area width, so the 1900-wide
                // example ends at 1920.
                if (winHeight >= height)
                    winHeight = height - 20;
                if (winWidth >= blocks5)
                    winWidth = width;
                this.Height = winHeight;
                this.Width = winWidth;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SetSize =height" + this.Height.ToString() + "width" + this.Width.ToString() + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }

        }

        /// <summary>
        /// Opens imagePath in a new editor window built with Utilityhelper.CropSettings(). Nothing
        /// opens when the path is null or SetImage returns false.
        /// </summary>
        private void OpenImage(string imagePath)
        {
            MS_Editor form = new MS_Editor(Utilityhelper.CropSettings(), true);

            // If this window's rectangle tool button is enabled, this window stays open beside the
            // new one; otherwise it is closed first. Both branches then re-enable this window's
            // icon tray and menus and select its rectangle tool.
            if (Uc_IconTray.buttonToolRectangle.IsEnabled == true && imagePath != null)
            {
                bool isImageSet = form.SetImage(imagePath, true, true);
                if (isImageSet)
                {
                    // Lets the modeless WPF window receive keyboard input when it is shown from a
                    // Windows Forms message loop.
                    System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(form);
                    form.Show();
                    Uc_IconTray.IconTray_Enabled();
                    Uc_IconTray.Total_Unblock();
                    Menus_Enabled();

                    drawingCanvas.Tool = ToolType.Rectangle;

                    Uc_IconTray.CheckTool_Selected(null, null);
                }
            }
            else if (Uc_IconTray.buttonToolRectangle.IsEnabled == false && imagePath != null)
            {
                bool isImageSet = form.SetImage(imagePath, true, true);
                if (isImageSet)
                {
                    Close();
                    System.Windows.Forms.Integration.ElementHost.EnableModelessKeyboardInterop(form);
                    form.Show();
                    Uc_IconTray.IconTray_Enabled();
                    Uc_IconTray.Total_Unblock();
                    Menus_Enabled();

                    drawingCanvas.Tool = ToolType.Rectangle;

                    Uc_IconTray.CheckTool_Selected(null, null);
                }
            }
        }

        /// <summary>
        /// Forwards to the copy-to-clipboard button handler with null arguments.
        /// </summary>
        public void Menu_CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            btn_CopytoClip_MouseLeftButtonDown(null, null);
        }

        #endregion

        #region Help Actions

        private void Menu_Help_Click(object sender, RoutedEventArgs e)
        {
            Utilityhelper.Browser(Constant.Constant.Help);
        }

        private void Menu_About_Click(object sender, RoutedEventArgs e)
        {
            // When the shared Constant.about reference is null, a new About dialog is shown
            // modally; otherwise the existing one is focused and brought to the front.
            if (Constant.Constant.about == null)
            {
                MS_About about = new MS_About();
                about.ShowDialog();
            }
            else
            {
                Constant.Constant.about.Focus();
                Constant.Constant.about.Activate();
            }
        }

        #endregion

        #endregion


    }
}
