using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.VideoRecording;
using SimpleShareWPF.WPFForm;

namespace SimpleShareWPF.Video
{
    /// <summary>
    /// The buttons of a recording: pause/resume, mute, the audio device, the time and audio level,
    /// upload, finish (to the video editor; for a webcam photo, take it) and cancel.
    /// </summary>
    public partial class VideoControlStrip : UserControl
    {
        internal RecordingController recordingController;

        public VideoControlStrip()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The audio choice: the system sound (screen recordings), then the microphones.
        /// </summary>
        internal void Setup(int limitMinutes)
        {
            // A webcam photo has no time, pause or audio, so only the finish button, relabelled,
            // is left. The audio list stays empty and Refresh is never run for it.
            if (recordingController.WebcamImage)
            {
                panelRecording.Visibility = Visibility.Collapsed;
                btn_finish.Content = "Capture";
                return;
            }
            txtTime.ToolTip = string.Format(Constant.Constant.RECORDINGTIME, limitMinutes);
            // "System sound" exists only for screen recordings. There, device i sits at list index
            // i + 1; for a webcam it sits at index i.
            if (!recordingController.Webcam)
            {
                comboAudio.Items.Add("System sound");
            }
            foreach (string device in recordingController.recordingDevices)
            {
                comboAudio.Items.Add(device);
            }
            // With no devices at all on a webcam, nothing is selected and SelectionChanged never
            // sets the audio choice.
            if (comboAudio.Items.Count > 0)
            {
                comboAudio.SelectedIndex = 0;
            }
            Refresh();
        }

        internal void Refresh()
        {
            RecordingController controller = recordingController;
            // Pause, finish and upload need a started recording, or a pause that is ready to
            // resume. Nothing is enabled once the recording is finished.
            bool canStop = !controller.Finished && (controller.Paused ? controller.ResumeReady : controller.Started);
            txtTime.Text = string.Format("{0:00}:{1:00}", Display.minutes, Display.seconds);
            btn_pause.Content = controller.Paused ? "Resume" : "Pause";
            btn_pause.IsEnabled = canStop;
            btn_finish.IsEnabled = canStop;
            image_upload.IsEnabled = canStop;
            btn_mute.Content = controller.Manuallymute ? Constant.Constant.AudioRemoved : Constant.Constant.AudioDisabled;
            // The audio source can change only before the start or during a pause, never while
            // recording or after the finish.
            comboAudio.IsEnabled = !controller.Finished && (!controller.Started || controller.Paused);
        }

        /// <summary>
        /// The level of the last audio samples (-1 to 1).
        /// </summary>
        public void DrawAudioWave(float minValue, float maxValue)
        {
            // The value is set through the dispatcher, so this may be called from any thread. The
            // level is the larger peak: min -0.8 and max 0.5 give 0.8.
            Dispatcher.BeginInvoke(new Action(() => progressAudio.Value = Math.Max(-minValue, maxValue)));
        }

        /// <summary>
        /// Upload: finishes the recording for the video editor's upload, after signing in when
        /// nobody is (the sign-in calls this again).
        /// </summary>
        public void image_upload_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                AppConfig appConfig = AppConfig.GetInstance();
                // With no session the recording is not finished here. The sign-in calls this
                // method again once a session exists.
                if (appConfig == null || string.IsNullOrEmpty(appConfig.SessionCookie))
                {
                    MS_SignIn signIn = MS_SignIn.Instance;
                    signIn.pre_Login(this);
                    signIn.Show();
                    signIn.Activate();
                    return;
                }
                recordingController.Finish(true);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoControlStrip image_upload ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void btn_pause_Click(object sender, RoutedEventArgs e)
        {
            recordingController.PauseResume();
        }

        private void btn_mute_Click(object sender, RoutedEventArgs e)
        {
            recordingController.Mute();
        }

        private void btn_finish_Click(object sender, RoutedEventArgs e)
        {
            recordingController.Finish(false);
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            recordingController.Cancel();
        }

        private void comboAudio_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            bool system = !recordingController.Webcam && comboAudio.SelectedIndex == 0;
            recordingController.audioSelected = system ? RecordingController.AudioSelected.System : RecordingController.AudioSelected.Microphone;
            // This undoes the offset of the "System sound" entry. A screen recording at index 2
            // gives device 1; a webcam at index 2 gives device 2. System sound gives 0.
            recordingController.audioDeviceSelected = system ? 0 : comboAudio.SelectedIndex - (recordingController.Webcam ? 0 : 1);
        }
    }
}
