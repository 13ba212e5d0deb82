using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using NAudio.Wave;
using ScreenCapture;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Dialog;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video;
using SimpleShareWPF.Video_Annotation;
using SimpleShareWPF.VideoRecording.Helper;
using SimpleShareWPF.VideoRecording.VideoRecordingRectangle;
using SimpleShareWPF.WPFForm;

namespace SimpleShareWPF.VideoRecording
{
    /// <summary>
    /// Drives one recording started from the tray or its hotkey: the region (or the webcam), the
    /// countdown, the frame around the region, the control strip (pause, mute, audio device), the
    /// plan's time limit, and at the end hands the video to the video editor or its upload. The
    /// editor's upload compresses through StartCompress when the settings ask for it.
    /// Each pause closes a segment file (0.mp4, 1.mp4 ... in the temp folder) that
    /// RecordingModel joins when the recording is finished.
    /// </summary>
    public class RecordingController
    {
        public enum AudioSelected
        {
            System,
            Microphone
        }

        /// <summary>
        /// The recording under way; there is one at a time.
        /// </summary>
        private static RecordingController current;

        private const string NoWebcam = "No webcam detected.";

        public bool Webcam;
        public bool WebcamImage;
        public bool Manuallymute;
        public AudioSelected audioSelected = AudioSelected.System;

        /// <summary>
        /// The microphones: DirectShow names for ffmpeg (screen), WaveIn devices for the webcam.
        /// </summary>
        public List<string> recordingDevices = new List<string>();
        public int audioDeviceSelected;
        public Bitmap firstImage;
        public Display display;

        /// <summary>
        /// Started: the recording runs (the clock counts); ResumeReady: after a pause, the last
        /// segment is closed, so the recording may resume or finish.
        /// </summary>
        internal bool Started, Paused, ResumeReady, Finished;

        private bool upload;
        private int segment;
        private int limitMinutes;
        private Rectangle region;
        private RecordingModel recordingModel;
        private RectangleFrame frame;
        private DispatcherTimer clock;

        /// <summary>
        /// Capture Video (false, false), Video From Webcam (true, false), Image From Webcam (true, true).
        /// </summary>
        public void Start(bool webcam, bool webcamImage)
        {
            try
            {
                if (current != null)
                {
                    current.display.Activate();
                    return;
                }
                Webcam = webcam;
                WebcamImage = webcamImage;
                if (!webcam)
                {
                    region = CaptureOverlay.SelectRegion(Constant.Constant.TXTCURSORVIDEO);
                    if (region.IsEmpty)
                    {
                        return;
                    }
                }
                limitMinutes = AppConfig.GetInstance().General_Video_Recording_Limit.GetValueOrDefault(5);
                clock = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
                clock.Tick += Clock_Tick;
                display = new Display(this);
                ElementHost.EnableModelessKeyboardInterop(display);
                current = this;
                Constant.Constant.RecordingVideo = true;
                Display.minutes = 0;
                Display.seconds = 0;
                if (!webcamImage)
                {
                    Utilityhelper.CreateDirectory(Constant.Constant.Path_TempFolder);
                    // Segments left by an earlier recording would be joined into this one.
                    Utilityhelper.DeleteFileFromDirectory(Constant.Constant.Path_TempFolder, "*.mp4");
                    GetAudioDevice();
                }
                display.controlstrip.Setup(limitMinutes);
                if (webcam)
                {
                    if (!display.StartWebCam())
                    {
                        Cancel();
                        new CustomMessageBox().MessageBox(NoWebcam);
                        return;
                    }
                    display.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    display.Show();
                    if (!webcamImage)
                    {
                        ShowCountdown(display.Left, display.Top, display.ActualWidth, display.ActualHeight);
                    }
                    return;
                }
                double left = region.X * 96 / Utilityhelper.graphics.DpiX;
                double top = Utilityhelper.GetDIPDependentVertical(region.Y);
                double width = region.Width * 96 / Utilityhelper.graphics.DpiX;
                double height = Utilityhelper.GetDIPDependentVertical(region.Height);
                // The 3-pixel strips lie just outside the region, so they are not recorded.
                frame = new RectangleFrame(left - 3, top - 3, width + 3, height + 3, display.controlstrip);
                display.Left = left;
                display.Top = top + height + 4;
                display.Show();
                if (display.Top + display.ActualHeight > SystemParameters.VirtualScreenTop + SystemParameters.VirtualScreenHeight)
                {
                    display.Top = Math.Max(top - display.ActualHeight - 4, SystemParameters.VirtualScreenTop);
                }
                ShowCountdown(left, top, width, height);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RecordingController Start ex:" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                Cancel();
            }
        }

        private void ShowCountdown(double left, double top, double width, double height)
        {
            CountdownTimerWindow countdown = new CountdownTimerWindow(top, left, height, width);
            countdown.Closed += (sender, e) => BeginRecording();
            countdown.Show();
        }

        private void BeginRecording()
        {
            try
            {
                if (Finished)
                {
                    return;
                }
                recordingModel = new RecordingModel(this, region);
                RecordSegment();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RecordingController BeginRecording ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                Error_VideoRecording();
            }
        }

        /// <summary>
        /// Records the next segment file. The screen goes through ffmpeg, whose audio is off
        /// (silence) when muted; the webcam's frames go through the writer, which writes silence
        /// itself while Manuallymute is set.
        /// </summary>
        private void RecordSegment()
        {
            Paused = false;
            ResumeReady = false;
            string fileName = Path.Combine(Constant.Constant.Path_TempFolder, segment++ + Constant.Constant.Video_extentionEXTENTION);
            bool audio = Webcam ? recordingDevices.Count > 0 : !Manuallymute && (audioSelected == AudioSelected.System || recordingDevices.Count > 0);
            recordingModel.StartRecording(fileName, audioDeviceSelected, audio, region, !Webcam);
            display.controlstrip.Refresh();
        }

        internal void PauseResume()
        {
            if (recordingModel == null || Finished)
            {
                return;
            }
            if (!Paused)
            {
                Paused = true;
                // ffmpeg ends the segment after the "q"; UI_Update tells when it has ended.
                ResumeReady = Webcam;
                clock.Stop();
                recordingModel.StopRecording();
            }
            else if (ResumeReady)
            {
                RecordSegment();
            }
            display.controlstrip.Refresh();
        }

        /// <summary>
        /// For ffmpeg the change takes effect with the next segment.
        /// </summary>
        internal void Mute()
        {
            Manuallymute = !Manuallymute;
            if (recordingModel != null)
            {
                if (Manuallymute)
                {
                    recordingModel.SetMute();
                }
                else
                {
                    recordingModel.SetUnMute();
                }
            }
            display.controlstrip.Refresh();
        }

        /// <summary>
        /// Ends the recording; RecordingModel joins the segments and calls CollapsedProgressbar
        /// when the video is in the videos folder. upload: the strip's Upload, else Finish.
        /// </summary>
        internal void Finish(bool upload)
        {
            if (Finished)
            {
                return;
            }
            if (WebcamImage)
            {
                TakePicture();
                return;
            }
            if (recordingModel == null)
            {
                Cancel();
                return;
            }
            this.upload = upload;
            Finished = true;
            clock.Stop();
            CloseFrame();
            recordingModel.StopRecording(true, Paused);
            display.controlstrip.Refresh();
        }

        /// <summary>
        /// Closes everything without a video; also when the recording's window is closed.
        /// </summary>
        internal void Cancel()
        {
            if (current != this)
            {
                return;
            }
            if (recordingModel != null)
            {
                recordingModel.StopRecording();
            }
            RecordingModel.KillFFMPEG();
            Constant.Constant.RecordingVideo = false;
            End();
        }

        private void End()
        {
            Finished = true;
            current = null;
            clock.Stop();
            CloseFrame();
            display.StopWebCam();
            display.Close();
        }

        private void CloseFrame()
        {
            if (frame != null)
            {
                frame.Close();
                frame = null;
            }
        }

        private void Clock_Tick(object sender, EventArgs e)
        {
            Display.seconds++;
            if (Display.seconds == 60)
            {
                Display.seconds = 0;
                Display.minutes++;
            }
            display.controlstrip.Refresh();
            // The plan's limit (General_Video_Recording_Limit minutes) ends the recording.
            if (Display.minutes >= limitMinutes)
            {
                Finish(false);
                new CustomMessageBox().MessageBox(string.Format(Constant.Constant.RECORDINGTIME, limitMinutes));
            }
        }

        /// <summary>
        /// Image From Webcam: the last frame of the webcam goes to the image editor.
        /// </summary>
        private void TakePicture()
        {
            try
            {
                if (firstImage == null)
                {
                    return;
                }
                End();
                string path = Utilityhelper.SaveImage(firstImage, Constant.Constant.Path_ApplicationData_UntitedImages, "TinyTake");
                MS_Editor editor = new MS_Editor(Utilityhelper.CropSettings(), true);
                if (editor.SetImage(path, true, true))
                {
                    ElementHost.EnableModelessKeyboardInterop(editor);
                    editor.Show();
                    editor.Activate();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("RecordingController TakePicture ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Lists the microphones into recordingDevices; true when there is one.
        /// </summary>
        public bool GetAudioDevice()
        {
            try
            {
                List<string> devices = new List<string>();
                if (Webcam)
                {
                    for (int i = 0; i < WaveIn.DeviceCount; i++)
                    {
                        devices.Add(WaveIn.GetCapabilities(i).ProductName);
                    }
                }
                else
                {
                    devices.AddRange(new GetDirectShowDevices().Get_DirectShowDevices().AudioDevices);
                }
                recordingDevices = devices;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("GetAudioDevice ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return recordingDevices.Count > 0;
        }

        /// <summary>
        /// Called when a segment has started (the clock runs from here) and, for ffmpeg, two
        /// seconds after a segment has ended.
        /// </summary>
        public void UI_Update()
        {
            display.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (Finished)
                {
                    return;
                }
                if (Paused)
                {
                    ResumeReady = true;
                }
                else
                {
                    Started = true;
                    clock.Start();
                }
                display.controlstrip.Refresh();
            }));
        }

        /// <summary>
        /// The segments are being joined.
        /// </summary>
        public void VisibilityProgressbar()
        {
            display.Dispatcher.BeginInvoke(new Action(() => display.controlstrip.progressBar.Visibility = Visibility.Visible));
        }

        /// <summary>
        /// The video is Constant.Path_CurrentFile: it goes to the video editor, and for the strip's
        /// Upload on to the editor's upload.
        /// </summary>
        public void CollapsedProgressbar()
        {
            display.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    End();
                    MS_VideoEditor editor = MS_VideoEditor.Instance;
                    editor.recordingControll = this;
                    Utilityhelper.OpenAnnotationWindow(Constant.Constant.Path_CurrentFile);
                    if (upload)
                    {
                        editor.btn_Upload_MouseLeftButtonDown();
                    }
                }
                catch (Exception ex)
                {
                    Utilityhelper.WriteToLogFile("RecordingController CollapsedProgressbar ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                }
            }));
        }

        public void Error_VideoRecording(string error = "")
        {
            display.Dispatcher.BeginInvoke(new Action(() =>
            {
                // An error of a recording that has already ended (cancelled) is not shown.
                if (current != this)
                {
                    return;
                }
                Cancel();
                new CustomMessageBox().MessageBox(string.IsNullOrEmpty(error) ? Constant.Constant.CloseVideoAfterError : error);
            }));
        }

        #region Compress

        /// <summary>
        /// Compresses Constant.Path_CurrentFile in place; the caller shows the
        /// Notification_Progressbar whose recordingControll is this controller.
        /// </summary>
        public void StartCompress()
        {
            recordingModel.CompressVideo(Constant.Constant.Path_CurrentFile);
        }

        /// <summary>
        /// Percent done, shown on the progress window whose recordingControll is this controller.
        /// </summary>
        public void ReportProgress(int value)
        {
            display.Dispatcher.BeginInvoke(new Action(() =>
            {
                Notification_Progressbar progressBar = Application.Current.Windows.OfType<Notification_Progressbar>().FirstOrDefault(window => window.recordingControll == this);
                if (progressBar != null)
                {
                    progressBar.SetStatusCompress(value);
                }
            }));
        }

        /// <summary>
        /// The progress window's Skip: ffmpeg is stopped and the uncompressed video is uploaded.
        /// </summary>
        public void SkipCompress_StartUpload()
        {
            recordingModel.SkipCompress(Constant.Constant.Path_CurrentFile);
        }

        /// <summary>
        /// Compressed or skipped: the video editor uploads it, reusing its progress window.
        /// </summary>
        public void AfterCompress_StartUpload()
        {
            try
            {
                MS_VideoEditor.Instance.StartUploading();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("AfterCompress_StartUpload ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        #endregion
    }
}
