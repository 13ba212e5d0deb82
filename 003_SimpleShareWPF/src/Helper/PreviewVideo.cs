/*
 * Plays the video while showing only the annotations whose time window contains the current
 * position. A DispatcherTimer ticks every 100 ms and calls Update with the player position. Update
 * deletes shapes whose CurrentList_BackEnd rows ended before that time or start after it, and
 * loads the saved XML of rows active at it. StartPreview clears the canvas and restarts the video
 * with the timer running; Stop halts the timer and, after a preview, reloads the drawing from
 * PREVIEW.xml.
 */
using DrawToolsLib;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SimpleShareWPF.Helper
{
    public class PreviewVideo
    {
        DispatcherTimer timer;
        VideoPlayerCanvasHelper videoPlayerCanvasHelper = null;
        public bool preview = false;
        int timeSecond = 0;
        public PreviewVideo(VideoPlayerCanvasHelper videoPlayerCanvasHelper)
        {
            this.videoPlayerCanvasHelper = videoPlayerCanvasHelper;
            // A DispatcherTimer fires on the UI thread, so Update can touch the canvas and list
            // directly.
            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += timer_Tick;
        }
        /// <summary>
        /// While the video plays, the annotations follow its time.
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            Update(videoPlayerCanvasHelper.videoPlayerCanvas.VideoPlayer.Position.TotalSeconds);
        }
        void CheckTools(double totalSecond)
        {
            
        }
        public void StartPreview()
        {
            // Repeated calls during a preview do nothing until Stop resets the flag.
            if (!preview)
            {
                timer.Stop();
                // The canvas clear handler is called directly, with null sender and arguments,
                // before the timer and the video start again.
                videoPlayerCanvasHelper.videoPlayerCanvas.Clear_Click(null, null);
                Start();
                videoPlayerCanvasHelper.videoPlayerCanvas.StartVideoFromStart();
                preview = true;
            }
        }
        /// <summary>
        /// Starts following the video without clearing or restarting it, unlike StartPreview.
        /// </summary>
        public void Start()
        {
            timer.Start();
        }
        /// <summary>
        /// Stops following the video; a preview gives the drawing back as it was before it.
        /// </summary>
        public void Stop()
        {
            timer.Stop();
            StopPreview();
        }
        void StopPreview()
        {
            if (preview)
            {
                // Only after a preview: the canvas is cleared and, if PREVIEW.xml exists, reloaded
                // from it; the file is then deleted so a later Stop won't load it again.
                videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.Clear();
                String previewpath = System.IO.Path.Combine(Constant.Constant.Path_ApplicationData_Xmls, "PREVIEW.xml");
                if (System.IO.File.Exists(previewpath))
                {
                    videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.Load(previewpath, 1);
                    System.IO.File.Delete(previewpath);
                }
                preview = false;
            }
        }

        public void Update(double totalSecond)
        {
            try
            {
                if (videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd != null)
                {
                    // Rounding to two decimals (5.2468 becomes 5.25) and formatting with
                    // InvariantCulture keeps filter text such as "et <5.25" valid whatever the
                    // user's decimal separator is.
                    totalSecond = Math.Round(totalSecond, 2);
                    // Ratio of video pixels to canvas pixels, for example 1920 / 960 = 2.0, passed
                    // to LoadTools for positioning.
                    double videoToCanvasScale = videoPlayerCanvasHelper.videoPlayerCanvas.VideoPlayer.NaturalVideoWidth / videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.ActualWidth;

                    // Example at t = 5: a row (st 1, et 3) is removed here, a row (st 7, et 9) by
                    // the next query, and a row (st 4, et 6) is loaded. A row with st or et
                    // exactly 5 counts as active.
                    String filterExpression = "et <" + totalSecond.ToString(CultureInfo.InvariantCulture);
                    DataRow[] foundRowsOut = videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Select(filterExpression);
                    foreach (DataRow dataRow in foundRowsOut)
                    {
                        String fileName = dataRow["id"].ToString();
                        GraphicsBase mGraphicsBase = videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.GetSelectedTool(Convert.ToInt32(fileName));
                        // A selected shape is deselected, and the list selection cleared, before
                        // the shape is deleted.
                        if (mGraphicsBase != null && mGraphicsBase.IsSelected == true)
                        {
                            videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.listview.SelectedIndex = -1;
                            videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.UnselectAll();
                            mGraphicsBase.IsSelected = false;
                            
                        }
                        videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.Delete(Convert.ToInt32(fileName));
                    }
                    filterExpression = "st > " + totalSecond.ToString(CultureInfo.InvariantCulture);
                    foundRowsOut = videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Select(filterExpression);
                    foreach (DataRow dataRow in foundRowsOut)
                    {
                        String fileName = dataRow["id"].ToString();
                        GraphicsBase mGraphicsBase = videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.GetSelectedTool(Convert.ToInt32(fileName));
                        if (mGraphicsBase != null && mGraphicsBase.IsSelected == true)
                        {
                            videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.listview.SelectedIndex = -1;
                            videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.UnselectAll();
                            mGraphicsBase.IsSelected = false;

                        }
                        videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.Delete(Convert.ToInt32(fileName));
                    }
                    DataRow[] foundRows1 = videoPlayerCanvasHelper.videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Select("st <= " + totalSecond.ToString(CultureInfo.InvariantCulture) + " AND et >= " + totalSecond.ToString(CultureInfo.InvariantCulture));
                    foreach (DataRow dataRow in foundRows1)
                    {
                        String fileName = dataRow["id"].ToString();
                        String pathXml = System.IO.Path.Combine(Constant.Constant.Path_ApplicationData_Xmls, fileName + ".xml");
                        // Rows without a saved XML file are skipped.
                        if (System.IO.File.Exists(pathXml))
                        {
                            videoPlayerCanvasHelper.videoPlayerCanvas.drawingCanvas.LoadTools(pathXml, Convert.ToInt32(fileName), videoToCanvasScale);
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure during a tick is logged under the CheckTools label, and the next tick
                // tries again.
                Utilityhelper.WriteToLogFile("CheckTools" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
