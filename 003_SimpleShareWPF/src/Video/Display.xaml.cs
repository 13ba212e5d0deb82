using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using AForge.Video;
using AForge.Video.DirectShow;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.VideoRecording;

namespace SimpleShareWPF.Video
{
    /// <summary>
    /// The window of a recording: its control strip, and the webcam's picture when the webcam is
    /// recorded or photographed. minutes and seconds are the time recorded so far.
    /// </summary>
    public partial class Display : Window
    {
        public static int minutes;
        public static int seconds;
        public VideoCaptureDevice LocalWebCam;
        private readonly RecordingController recordingController;

        public Display(RecordingController recordingController)
        {
            InitializeComponent();
            this.recordingController = recordingController;
            controlstrip.recordingController = recordingController;
        }

        /// <summary>
        /// Opens the first webcam and shows its picture; false when there is none or it fails.
        /// </summary>
        internal bool StartWebCam()
        {
            try
            {
                FilterInfoCollection devices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                if (devices.Count == 0)
                {
                    return false;
                }
                LocalWebCam = new VideoCaptureDevice(devices[0].MonikerString);
                LocalWebCam.DesiredFrameSize = new System.Drawing.Size(640, 480);
                LocalWebCam.NewFrame += LocalWebCam_NewFrame;
                LocalWebCam.Start();
                imageWebcam.Visibility = Visibility.Visible;
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Display StartWebCam ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
                return false;
            }
        }

        internal void StopWebCam()
        {
            if (LocalWebCam != null)
            {
                LocalWebCam.NewFrame -= LocalWebCam_NewFrame;
                LocalWebCam.SignalToStop();
                LocalWebCam.WaitForStop();
                LocalWebCam = null;
            }
        }

        /// <summary>
        /// On the camera's thread: shows the frame and, for a photo, keeps it as the picture.
        /// </summary>
        private void LocalWebCam_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            try
            {
                BitmapImage picture = new BitmapImage();
                using (MemoryStream stream = new MemoryStream())
                {
                    eventArgs.Frame.Save(stream, ImageFormat.Bmp);
                    stream.Position = 0;
                    picture.BeginInit();
                    picture.CacheOption = BitmapCacheOption.OnLoad;
                    picture.StreamSource = stream;
                    picture.EndInit();
                }
                picture.Freeze();
                if (recordingController.WebcamImage)
                {
                    Bitmap last = recordingController.firstImage;
                    recordingController.firstImage = (Bitmap)eventArgs.Frame.Clone();
                    if (last != null)
                    {
                        last.Dispose();
                    }
                }
                Dispatcher.BeginInvoke(new Action(() => imageWebcam.Source = picture));
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Display LocalWebCam_NewFrame ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            recordingController.Cancel();
        }
    }
}
