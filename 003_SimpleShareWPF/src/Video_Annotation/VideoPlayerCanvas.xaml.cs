using DrawToolsLib;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Helper;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.VideoRecording;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace SimpleShareWPF
{
    /// <summary>
    /// The video editor's player: the video with the drawing canvas over it, the editor's tool
    /// tray and the play controls. Every object drawn or changed is saved at once as an annotation
    /// frame (VideoPlayerCanvasHelper) shown from its start to its end time while the video plays.
    /// </summary>
    public partial class VideoPlayerCanvas : UserControl
    {
        private static readonly XmlSerializer toolSerializer = new XmlSerializer(typeof(SerializationHelper));
        private MS_VideoEditor mainFrameControl;
        private DispatcherTimer clock;
        private bool isPlaying = false;
        private bool isClockUpdate = false;
        private bool youtube = false;

        public VideoPlayerCanvasHelper canvasHelper;

        /// <summary>
        /// The video shown (the project's video once a project is saved).
        /// </summary>
        public string VideoFile { get; set; }

        /// <summary>
        /// The editor that holds this player; setting it joins the tool tray to the editor.
        /// </summary>
        public MS_VideoEditor MainFrameControl
        {
            get { return mainFrameControl; }
            set
            {
                mainFrameControl = value;
                iconTray.videoEditor = value;
                iconTray.drawingCanvas = drawingCanvas;
                iconTray.InitSettings();
                iconTray.DisbaleEffectForVideoEditor();
            }
        }

        public VideoPlayerCanvas()
        {
            InitializeComponent();
            canvasHelper = new VideoPlayerCanvasHelper(this);
            clock = new DispatcherTimer();
            clock.Interval = TimeSpan.FromMilliseconds(250);
            clock.Tick += clock_Tick;
            drawingCanvas.IsDirtyChanged += drawingCanvas_IsDirtyChanged;
        }

        #region Video

        public void SetFile(string file)
        {
            try
            {
                VideoFile = file;
                drawingCanvas.Clear();
                Uri source = new Uri(file);
                VideoPlayer.Source = source;
                VideoPlayerFroThumbnal.Source = source;
                // Manual media opens on Play; the pause keeps the first frame shown.
                VideoPlayer.Play();
                VideoPlayer.Pause();
                VideoPlayerFroThumbnal.Play();
                VideoPlayerFroThumbnal.Pause();
                isPlaying = false;
                btnPlay.Content = "Play";
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoPlayerCanvas SetFile ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                UnknownError();
            }
        }

        private void VideoPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            videoGrid.Width = VideoPlayer.NaturalVideoWidth;
            videoGrid.Height = VideoPlayer.NaturalVideoHeight;
            if (VideoPlayer.NaturalDuration.HasTimeSpan)
            {
                sliderPosition.Maximum = VideoPlayer.NaturalDuration.TimeSpan.TotalSeconds;
            }
            // After the layout, when the canvas has the video's size.
            Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => ShowTime(VideoPlayer.Position.TotalSeconds)));
        }

        private void VideoPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            VideoPlayerPause();
        }

        private void VideoPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            Utilityhelper.WriteToLogFile("VideoPlayerCanvas MediaFailed " + VideoFile + ": " + e.ErrorException.Message, true, true, Utilityhelper.LogType.Error);
            UnknownError();
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (isPlaying)
            {
                VideoPlayerPause();
            }
            else
            {
                Play();
            }
        }

        private void Play()
        {
            drawingCanvas.HideEditText();
            if (VideoPlayer.NaturalDuration.HasTimeSpan && VideoPlayer.Position >= VideoPlayer.NaturalDuration.TimeSpan)
            {
                VideoPlayer.Position = TimeSpan.Zero;
            }
            VideoPlayer.Play();
            isPlaying = true;
            btnPlay.Content = "Pause";
            clock.Start();
            canvasHelper.previewVideo.Start();
        }

        /// <summary>
        /// Pauses and shows the annotations of the time it stopped at (a preview ends here).
        /// </summary>
        public void VideoPlayerPause()
        {
            try
            {
                VideoPlayer.Pause();
                isPlaying = false;
                btnPlay.Content = "Play";
                clock.Stop();
                canvasHelper.previewVideo.Stop();
                ShowTime(VideoPlayer.Position.TotalSeconds);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoPlayerCanvas VideoPlayerPause ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        public void StartVideoFromStart()
        {
            VideoPlayer.Position = TimeSpan.Zero;
            Play();
        }

        private void btnPreview_Click(object sender, RoutedEventArgs e)
        {
            canvasHelper.SaveCurrentXML();
        }

        /// <summary>
        /// Moves the paused video to this time and shows the annotations of that time.
        /// </summary>
        internal void ShowTime(double seconds)
        {
            VideoPlayer.Position = TimeSpan.FromSeconds(seconds);
            ShowPosition(seconds);
            canvasHelper.previewVideo.Update(seconds);
        }

        private void ShowPosition(double seconds)
        {
            isClockUpdate = true;
            sliderPosition.Value = seconds;
            isClockUpdate = false;
            txtTime.Text = TimeSpan.FromSeconds(seconds).ToString(Constant.Constant.TIMEFORMAT) + " / " + TimeSpan.FromSeconds(sliderPosition.Maximum).ToString(Constant.Constant.TIMEFORMAT);
        }

        private void clock_Tick(object sender, EventArgs e)
        {
            ShowPosition(VideoPlayer.Position.TotalSeconds);
        }

        private void sliderPosition_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (isClockUpdate || VideoPlayer.Source == null)
            {
                return;
            }
            if (isPlaying)
            {
                VideoPlayer.Position = TimeSpan.FromSeconds(e.NewValue);
            }
            else
            {
                ShowTime(e.NewValue);
            }
        }

        /// <summary>
        /// Lets go of the video files (before the project moves them, and on close).
        /// </summary>
        internal void CloseVideo()
        {
            clock.Stop();
            canvasHelper.previewVideo.Stop();
            VideoPlayer.Close();
            VideoPlayer.Source = null;
            VideoPlayerFroThumbnal.Close();
            VideoPlayerFroThumbnal.Source = null;
        }

        #endregion Video

        #region Annotations

        public void Clear_Click(object sender, RoutedEventArgs e)
        {
            drawingCanvas.HideEditText();
            drawingCanvas.Clear();
        }

        /// <summary>
        /// Each change of the drawing (the canvas marks itself dirty) is saved at once.
        /// </summary>
        private void drawingCanvas_IsDirtyChanged(object sender, EventArgs e)
        {
            if (drawingCanvas.IsDirty)
            {
                SaveTools();
                drawingCanvas.setDirty(false);
            }
        }

        /// <summary>
        /// New and changed objects become annotation frames; objects deleted at this time leave
        /// the list.
        /// </summary>
        public void SaveTools()
        {
            if (MainFrameControl == null || MainFrameControl.CurrentList_BackEnd == null)
            {
                return;
            }
            try
            {
                foreach (GraphicsBase tool in drawingCanvas.GraphicsList.ToList())
                {
                    if (!IsToolSaved(tool))
                    {
                        canvasHelper.GetImage(tool, tool.Id);
                    }
                }
                double position = Math.Round(VideoPlayer.Position.TotalSeconds, 2);
                foreach (DataRow row in MainFrameControl.CurrentList_BackEnd.Select())
                {
                    int id = Convert.ToInt32(row["id"]);
                    if (Convert.ToDouble(row["st"]) <= position && Convert.ToDouble(row["et"]) >= position && drawingCanvas.GetSelectedTool(id) == null)
                    {
                        canvasHelper.DeleteFromList(id);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoPlayerCanvas SaveTools ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// True when the object's frame file holds it as it is now.
        /// </summary>
        private bool IsToolSaved(GraphicsBase tool)
        {
            string xml = Path.Combine(Constant.Constant.Path_ApplicationData_Xmls, tool.Id + ".xml");
            if (!File.Exists(xml))
            {
                return false;
            }
            using (MemoryStream stream = new MemoryStream())
            {
                toolSerializer.Serialize(stream, new SerializationHelper(tool));
                return stream.ToArray().SequenceEqual(File.ReadAllBytes(xml));
            }
        }

        public void HideToolBar()
        {
            iconTray.SetPopupVisibility(false);
        }

        #endregion Annotations

        #region Save

        /// <summary>
        /// Saves the project (Videos\Projects) and burns the annotations into a copy of the video;
        /// the editor gets the result in VideoRendered. youtube: the video is for YouTube.
        /// </summary>
        public void SaveProject(string openProjectFile, bool youtube)
        {
            try
            {
                this.youtube = youtube;
                VideoPlayerPause();
                drawingCanvas.HideEditText();
                CloseVideo();
                Constant.Constant.CURRENTFILE = VideoFile;
                new SimpleShareWPF.SaveProject(this, openProjectFile, true).SaveProjectFiles(openProjectFile);
                VideoFile = Constant.Constant.CURRENTFILE;
                if (!File.Exists(Path.Combine(Constant.Constant.Path_TempFolder, "ffmpeg.exe")))
                {
                    RecordingModel.CopyFFMPEG();
                }
                // ffmpeg would ask before overwriting an output left by an earlier run.
                Utilityhelper.DeleteFile(Path.Combine(Constant.Constant.Path_TempFolder, "output.mp4"));
                new FinishVideo(this).Finish();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoPlayerCanvas SaveProject ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                UnknownError();
                MainFrameControl.RestoreProject();
            }
        }

        /// <summary>
        /// The rendered video is ready (Constant.CURRETNOUTPUTFILE).
        /// </summary>
        internal void VideoRendered()
        {
            MainFrameControl.AfterRenderVideo(youtube);
        }

        public void UnknownError()
        {
            Dispatcher.BeginInvoke(new Action(() => new CustomMessageBox().MessageBox(Constant.Constant.CloseAfterError)));
        }

        #endregion Save
    }
}
