using DrawToolsLib;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Serialization;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Data;

namespace SimpleShareWPF.Helper
{
    /// <summary>
    /// Bridges a VideoPlayerCanvas and its drawing layer. It renders shapes into bitmaps at the
    /// video's natural size, saves them per tool ID as PNG and XML, and keeps the backend DataTable
    /// and the list items in step.
    /// </summary>
    public class VideoPlayerCanvasHelper
    {
        public VideoPlayerCanvas videoPlayerCanvas;
        public PreviewVideo previewVideo = null;
        ImageConverter imageConverter = new ImageConverter();
        /// <summary>
        /// previewVideo is created here with this helper, so it is already set when the constructor
        /// returns.
        /// </summary>
        public VideoPlayerCanvasHelper(VideoPlayerCanvas videoPlayerCanvas)
        {
            this.videoPlayerCanvas = videoPlayerCanvas;
            previewVideo = new PreviewVideo(this);
        }

        /// <summary>
        /// Renders the whole drawing canvas at the video's native pixel size. Any exception is
        /// swallowed and the method then returns null.
        /// </summary>
        public RenderTargetBitmap GetImage()
        {
            // Hides the in-place text editor first so it is not drawn into the image.
            videoPlayerCanvas.drawingCanvas.HideEditText();
            RenderTargetBitmap bmp = null;
            try
            {
                double width = 0, height = 0;
                width = videoPlayerCanvas.VideoPlayer.NaturalVideoWidth;

                height = videoPlayerCanvas.VideoPlayer.NaturalVideoHeight;

                // These are window-relative positions of the player and the canvas. Their distance
                // is taken off the translation so the drawing lines up with the video area.
                var element1Position = videoPlayerCanvas.VideoPlayer.TranslatePoint(new Point(), Window.GetWindow(videoPlayerCanvas.VideoPlayer));
                var element2Position = videoPlayerCanvas.drawingCanvas.TranslatePoint(new Point(),Window.GetWindow(videoPlayerCanvas.drawingCanvas));
               
                //// Get the zero pixel offset (gray role line size)..
                double offsetX = (videoPlayerCanvas.VideoPlayer.NaturalVideoWidth - width) / 2;
                double offsetY = (videoPlayerCanvas.VideoPlayer.NaturalVideoHeight - height) / 2;
                //// build the final screen shot rect
                Rect rect = new Rect(offsetX, offsetY, width, height);
                Rect orignalRect = new Rect(offsetX, offsetY, width, height);
                DrawingVisual dv = new DrawingVisual();
                DrawingContext dc = dv.RenderOpen();

                dc.DrawRectangle(null, new Pen(Brushes.Transparent, 1), new Rect(orignalRect.Left - 1, orignalRect.Top - 1, orignalRect.Width + 2, orignalRect.Height + 2));
                // Maps canvas units to video pixels. For example, a 1920-wide video on a canvas
                // 960 units wide gives scale 2.
                double scale = width / videoPlayerCanvas.drawingCanvas.ActualWidth;

                double scaleActual = videoPlayerCanvas.drawingCanvas.ActualScale;
                videoPlayerCanvas.drawingCanvas.ActualScale = scaleActual;

                // The canvas clip is removed only while drawing into dc. RefreshClip puts it back
                // straight after Draw.
                videoPlayerCanvas.drawingCanvas.RemoveClip();
                rect = new Rect(offsetX, offsetY, width, height);
                dc.PushClip(new RectangleGeometry(rect));
                double differenceX = Math.Abs(element2Position.X - element1Position.X);
                double differenceY = Math.Abs(element2Position.Y - element1Position.Y);
                double posX = 0;
                double posY = 0;
                dc.PushTransform(new TranslateTransform((posX + offsetX) - differenceX, (posY + offsetY) - differenceY));
                dc.PushTransform(new ScaleTransform(scale,scale));
                videoPlayerCanvas.drawingCanvas.Draw(dc);

                videoPlayerCanvas.drawingCanvas.RefreshClip();

                // These three pops match the clip and the two transforms pushed above. Close must
                // come before the visual is rendered.
                dc.Pop(); dc.Pop(); dc.Pop();
                dc.Close();

                // The sizes go through Utilityhelper's DPI conversion and are truncated by the
                // (int) casts. The bitmap uses the same graphics DPI.
                width = Utilityhelper.GetDIPIndependentHorizontal(rect.Width);
                height = Utilityhelper.GetDIPIndependentVertical(rect.Height);
               
                bmp = new RenderTargetBitmap((int)width, (int)height, Utilityhelper.graphics.DpiX, Utilityhelper.graphics.DpiY, PixelFormats.Default);

                if (bmp != null)
                    bmp.Render(dv);
            }
            catch (Exception)
            { }
            return bmp;
        }

        /// <summary>
        /// Renders one shape on its own at native video size and saves it under ID. A null visual
        /// returns at once, and errors are swallowed, so a failed save leaves no file or row.
        /// </summary>
        public void GetImage(Visual visual, int ID)
        {
            if (visual == null)
                return;
            videoPlayerCanvas.drawingCanvas.HideEditText();
            RenderTargetBitmap bmp = null;
            try
            {
                double scale = videoPlayerCanvas.drawingCanvas.ActualScale;
                double width = 0, height = 0;
                width = videoPlayerCanvas.VideoPlayer.NaturalVideoWidth;

                height = videoPlayerCanvas.VideoPlayer.NaturalVideoHeight;

                var element1Position = videoPlayerCanvas.VideoPlayer.TranslatePoint(new Point(), Window.GetWindow(videoPlayerCanvas.VideoPlayer));
                var element2Position = videoPlayerCanvas.drawingCanvas.TranslatePoint(new Point(), Window.GetWindow(videoPlayerCanvas.drawingCanvas));

                //// Get the zero pixel offset (gray role line size)..
                double offsetX = (videoPlayerCanvas.VideoPlayer.NaturalVideoWidth - width) / 2;
                double offsetY = (videoPlayerCanvas.VideoPlayer.NaturalVideoHeight - height) / 2;
                //// build the final screen shot rect
                Rect rect = new Rect(offsetX, offsetY, width, height);

                double scaleToSave = width / videoPlayerCanvas.drawingCanvas.ActualWidth;
                // ActualScale keeps this value after the method returns.
                videoPlayerCanvas.drawingCanvas.ActualScale = scaleToSave;
                // Works on a serialized copy, so clearing IsSelected does not touch the shape on
                // the canvas. If Clone returns null, the cast throws and nothing is saved.
                Visual v = Clone(visual);
                GraphicsBase g = (GraphicsBase)v;

                g.IsSelected = false;
                GraphicsText t = g as GraphicsText;

                ContainerVisual cnt = new ContainerVisual();
                cnt.Transform = new ScaleTransform(scaleToSave, scaleToSave);
                cnt.Children.Add(g);

                // This overload uses a fixed 96 DPI, unlike the full-canvas overload.
                bmp = new RenderTargetBitmap((int)width, (int)height, 96, 96, PixelFormats.Default);
                if (bmp != null)
                    bmp.Render(cnt);
                SaveFrame(bmp, ID, g);
            }

            catch (Exception ex)
            { }
        }

        /// <summary>
        /// Round-trips the visual through SerializationHelper and rebuilds only the first graphic.
        /// Returns null when none was serialized.
        /// </summary>
        public Visual Clone(Visual visual)
        {
            SerializationHelper data = new SerializationHelper(visual);
            PropertiesGraphicsBase[] graphicsCollection = data.Graphics;
            foreach (PropertiesGraphicsBase p in graphicsCollection)
            {
                Visual v = p.CreateGraphics();
                return v;
            }

            return null;
        }

        /// <summary>
        /// Writes the frame PNG, then the thumbnail, then the XML (FileMode.Create overwrites it),
        /// then the list row. All files are named by ID.
        /// </summary>
        public void SaveFrame(RenderTargetBitmap bmp, int ID, Visual visual)
        {
            Utilityhelper.SaveCaptureImagePNG(bmp, Constant.Constant.Path_ApplicationData_Frames + "\\" + ID.ToString() + ".png");
            string imagePath = GetSelectedTool(visual, ID);

            string targetFile = Constant.Constant.Path_ApplicationData_Xmls + "\\" + ID.ToString() + ".xml";
            SerializationHelper data = new SerializationHelper(visual);
            XmlSerializer ser = new XmlSerializer(typeof(SerializationHelper));
            using (Stream s = new FileStream(targetFile, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                ser.Serialize(s, data);
            }
            SaveDataToController(ID, imagePath);
        }

        /// <summary>
        /// For an ID already in the table, seeks the thumbnail player to its stored start second;
        /// otherwise uses the current position truncated to whole seconds. The thumbnail path is
        /// returned even when the capture failed.
        /// </summary>
        private string GetSelectedTool(Visual visual, int ID)
        {
            try
            {
                double videoPosition = videoPlayerCanvas.VideoPlayer.Position.TotalSeconds;
                // The filter quotes the ID as text, matching how SaveDataToController stores "id".
                DataRow[] listBackEnd = videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Select("id='" + ID.ToString() + "'");
                if (listBackEnd.Count() > 0) {
                    videoPosition =  Convert.ToInt32(listBackEnd[0]["st"]);
                } else { 
                    videoPosition = (int)videoPosition;
                }
                videoPlayerCanvas.VideoPlayerFroThumbnal.Position = TimeSpan.FromSeconds(videoPosition);
                System.Windows.Media.Imaging.TransformedBitmap tempThumbImg = ScreenShot.GetScreenShot(videoPlayerCanvas.VideoPlayerFroThumbnal, visual);
                if (tempThumbImg != null)
                {
                    string thumbPath = Utilityhelper.SaveCaptureImageThumbnail(tempThumbImg, Constant.Constant.Path_ApplicationData_FramesThumbnail + "\\" + ID.ToString() + ".png");
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetSelectedTool" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return Constant.Constant.Path_ApplicationData_FramesThumbnail + "\\" + ID.ToString() + ".png";
        }

        /// <summary>
        /// A new ID gets a list item and a backend row. An existing ID only has its icon refreshed,
        /// and its times stay unchanged.
        /// </summary>
        public void SaveDataToController(int ID, string imagePath)
        {
            System.Data.DataRow _exportRow = videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.NewRow();
            _exportRow["id"] = ID.ToString() ?? "";
            // Times are stored as whole seconds. At 12.7 s, st is 12 and et is 22 when the video
            // is longer than 22.7 s.
            _exportRow["st"] = (int)videoPlayerCanvas.VideoPlayer.Position.TotalSeconds;
            _exportRow["et"] = (int)SetEndTime();

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(imagePath);
            _exportRow["preview_url"] = fileInfo.Name;
            lock (videoPlayerCanvas.MainFrameControl.listViewItemCollection)
            {
                UC_ListItem item = videoPlayerCanvas.MainFrameControl.listViewItemCollection.Where(z => z.id.Equals(ID)).FirstOrDefault();
                if (item == null)
                {
                    UC_ListItem item_new = new UC_ListItem();
                    item_new.id = ID;
                    item_new.st = (int)videoPlayerCanvas.VideoPlayer.Position.TotalSeconds;
                    item_new.toolTime.Text = GetFormattedText(_exportRow["st"].ToString()) + " - " + GetFormattedText(_exportRow["et"].ToString());
                    item_new.imgFileTypeIcon.Source = (System.Windows.Media.ImageSource)imageConverter.Convert(imagePath, null, null, null);
                    videoPlayerCanvas.MainFrameControl.AddItemInList(item_new);
                    videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Rows.Add(_exportRow);
                }
                else
                {
                    item.imgFileTypeIcon.Source = (System.Windows.Media.ImageSource)imageConverter.Convert(imagePath, null, null, null);
                }
            }
        }

        /// <summary>
        /// The end is ten seconds past the current position, capped at the video length. If reading
        /// either value throws, for example while NaturalDuration has no TimeSpan, the result is
        /// 10.
        /// </summary>
        public double SetEndTime()
        {
            double et = 10;
            try
            {
                et = Math.Round(videoPlayerCanvas.VideoPlayer.Position.TotalSeconds, 2) + 10;
                if (et > videoPlayerCanvas.VideoPlayer.NaturalDuration.TimeSpan.TotalSeconds)
                {
                    et = (videoPlayerCanvas.VideoPlayer.NaturalDuration.TimeSpan.TotalSeconds);
                }
            }
            catch
            { }
            return et;
        }

        /// <summary>
        /// converts st into mm:ss format
        /// </summary>
        /// <param name="sec"></param>
        /// <returns></returns>
        public string GetFormattedText(string sec)
        {
            // Throws on text that is not numeric.
            return System.TimeSpan.FromSeconds(Convert.ToDouble(sec)).ToString(Constant.Constant.TIMEFORMAT);
        }

        /// <summary>
        /// Returns the Id of the first listed graphic type the visual matches, and 0 for any other
        /// visual or null.
        /// </summary>
        public int GetVisualID(System.Windows.Media.Visual visual)
        {
            int id=0;
            GraphicsRectangle _rectangle = visual as GraphicsRectangle;
            GraphicsEllipse _ellipse = visual as GraphicsEllipse;
            GraphicsLine _line = visual as GraphicsLine;
            GraphicsArrow _arrow = visual as GraphicsArrow;
            GraphicsHighlighter _highlighter = visual as GraphicsHighlighter;
            GraphicsText _text = visual as GraphicsText;
            GraphicsPolyLine _polyline = visual as GraphicsPolyLine;
            if (_rectangle != null)
                id=_rectangle.Id;
            else if (_ellipse != null)
                id=_ellipse.Id;
            else if (_line != null)
                id=_line.Id;
            else if (_arrow != null)
                id=_arrow.Id;
            else if (_highlighter != null)
                id=_highlighter.Id;
            else if (_text != null)
                id=_text.Id;
            else if (_polyline != null)
                id=_polyline.Id;

                return id;
        }

        /// <summary>
        /// The canvas is saved before the editor is hidden and the preview starts. A failure is
        /// logged and the preview is not started.
        /// </summary>
        public void SaveCurrentXML()
        {
            try
            {
                videoPlayerCanvas.drawingCanvas.Save(Constant.Constant.Path_ApplicationData_Xmls + @"\PREVIEW.xml");
                videoPlayerCanvas.drawingCanvas.HideEditText();
                previewVideo.StartPreview();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SaveCurrentXML " + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        static object lockTable = new object();
        /// <summary>
        /// Scale is native video width over canvas width, the same ratio used when saving. Does
        /// nothing if no XML exists for the id.
        /// </summary>
        public void Load(string id)
        {
            double scale = videoPlayerCanvas.VideoPlayer.NaturalVideoWidth / videoPlayerCanvas.drawingCanvas.ActualWidth;
            string path = System.IO.Path.Combine(Constant.Constant.Path_ApplicationData_Xmls, id + ".xml");
            if (File.Exists(path))
            {
                videoPlayerCanvas.drawingCanvas.LoadTools(path, 0, scale);
            }
           
        }

        /// <summary>
        /// Removes the list item first and then the backend row. All errors are swallowed.
        /// </summary>
        internal void DeleteFromList(int ID)
        {
            try
            {
                UC_ListItem item = videoPlayerCanvas.MainFrameControl.listViewItemCollection.Where(z => z.id.Equals(ID)).FirstOrDefault();
                if (item != null)
                {
                    videoPlayerCanvas.MainFrameControl.DeleteTool(item);
                }
                DataRow[] listBackEnd = videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Select("id='" + ID.ToString() + "'");
                lock (lockTable)
                {
                    if (listBackEnd.Length > 0)
                    {
                        videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Rows.Remove(listBackEnd[0]);
                    }
                }

            }
            catch
            { }
        }

        public void GetMediaScreenShot()
        {
        }
    }
}
