/*
 * Records the screen region, or a webcam feed, into MP4 files in the temp folder, then joins,
 * moves and optionally re-encodes them. With HighDpi set, an external ffmpeg process started
 * through the base CLI manager does the whole capture and is stopped by writing "q" to its input.
 * Otherwise a capture thread grabs the region, draws the cursor and raises playerFrame, and
 * Player_NewFrame writes the resized bitmap to an AForge VideoFileWriter. That writer also
 * receives NAudio input buffers in OnDataAvailable; both writers take syncObj. StopRecording tears
 * down either path and, when final, MergeFiles concatenates the segment files by creation time and
 * moves the result to the video directory. CompressVideo re-encodes a file on its own thread,
 * reports progress parsed from ffmpeg's error stream, and puts the original back when SkipCompress
 * cancels it.
 */
using System.Drawing;
using System;
using System.IO;
using System.Windows.Threading;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.CompilerServices;
using NAudio.Wave;
using AForge.Imaging.Filters;
using AForge.Video;
using AForge.Video.FFMPEG;
using AForge.Controls;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using ScreenCapture;
using System.Threading.Tasks;
using ScreenCapture.Processors;
using System.Net.NetworkInformation;
using System.Diagnostics;
using SimpleShareWPF.VideoRecording.Helper;
using System.Text;
using System.Globalization;

namespace SimpleShareWPF.VideoRecording
{
    /// <summary>
    /// The members WriteInput, Open and ErrorDataReceived come from the ExternalCLIManager base
    /// class. The HighDpi path uses them to drive the ffmpeg process.
    /// </summary>
    public class RecordingModel : THelpersLib.ExternalCLIManager
    {
        /// <summary>
        /// This controller is the single route back to the UI. It supplies the webcam, the audio
        /// device list, the mute state and the firstImage slot, and it receives UI_Update, progress
        /// and error calls.
        /// </summary>
        private RecordingController recordingController;
        private WaveIn waveIn = null;
        private Rectangle rectTemp;


        public enum CaptureRegionOption
        {
            Fixed, Primary, Window
        }

        private CaptureRegionOption captureMode;
        private Crop crop = new Crop(Rectangle.Empty);

        /// <summary>
        /// Serialises VideoFileWriter use between the frame callback, the audio callback and
        /// StopRecording. StopRecording closes and nulls the writer under this lock, so neither
        /// callback can write to it at the same moment.
        /// </summary>
        private object syncObj = new object();
        public string fileName = string.Empty;
        /// <summary>
        /// When false, OnDataAvailable still writes an audio frame, but one made of zero bytes of
        /// the same length. The audio track therefore keeps pace with the video while muted.
        /// </summary>
        public bool AudioAvailable = true;
        ScreenCaptureStream screenStream = null;
        VideoFileWriter videoWriter = null;

        CaptureCursor cursorCapture;

        CaptureClick clickCapture;
        CaptureKeyboard keyCapture;

        private VideoSourcePlayer videoPlayer;
        Thread threadCompress;
        private int height, width;
        /// <summary>
        /// Counts consecutive failures in Player_NewFrame. It is reset to 0 after each frame that
        /// is written.
        /// </summary>
        int error = 0;
        /// <summary>
        /// Chooses between the external ffmpeg capture and the in-process writer. StopRecording
        /// reads it again, so it must still hold the value that StartRecording set.
        /// </summary>
        private bool HighDpi = true;

        public string OutputPath { get; private set; }

        public string CompressOutputPath { get; private set; }
        public Rectangle CaptureRegion { get; set; }
        public bool IsRecording { get; set; }
        public TimeSpan RecordingDuration { get; private set; }

        /// <summary>
        /// Set by StopRecording from its final argument. The HighDpi background task reads it once
        /// ffmpeg returns with status 0, to decide whether to merge the segments.
        /// </summary>
        private bool FinalVideo = false;

        /// <summary>
        /// Counts StopRecording attempts that threw. Once it passes 10, StopRecording reports an
        /// error instead of calling itself again.
        /// </summary>
        private int stopRecordingError = 0;
        public CaptureRegionOption CaptureMode { get; private set; }
        public DateTime RecordingStartTime { get; private set; }
        /// <summary>
        /// Shared by every instance and by the static helpers. CopyFFMPEG resets it to the
        /// architecture-specific binary in the application folder, so later calls use that path
        /// rather than the temp copy that StartRecording sets.
        /// </summary>
        private static string pathFFMPEG = string.Empty;
        /// <summary>
        /// Lets only one MergeFiles worker at a time copy ffmpeg, run the concat, and delete or
        /// move files.
        /// </summary>
        private object lockThread = new object();
        public event PlayerFrame playerFrame;
        public delegate void PlayerFrame(Bitmap value);
        /// <summary>
        /// Collects the lines that the HighDpi ffmpeg process writes to its error stream, for
        /// logging when that process fails.
        /// </summary>
        public StringBuilder Output;
        /// <summary>
        /// The player and the reader for the silent WAV used by the "System" audio option.
        /// Stop_Start_BlankAudio and OnPlaybackStopped replace and release them.
        /// </summary>
        WaveOutEvent outputDevice;
        AudioFileReader audioFile;
        int i = 0;
        /// <summary>
        /// Recording time at which the last frame was written. Player_NewFrame measures the drop
        /// interval from this value.
        /// </summary>
        private TimeSpan lastFrameTime;
        /// <summary>
        /// Number of samples between two level updates in Add. OnDataAvailable1 sets it to the
        /// sample count of each buffer.
        /// </summary>
        public int NotificationCount = 800;
        float maxValue;
        float minValue;
        int count;
        /// <summary>
        /// Set by SkipCompress. The compression loop checks it after each line of ffmpeg output.
        /// </summary>
        private bool compressedCancel = false;
        /// <summary>
        /// Creates new instance for Video model.
        /// </summary>
        public RecordingModel(RecordingController recordingController, Rectangle rect)
        {
            // The rectangle is kept both as CaptureRegion and in rectTemp. StartRecording later
            // replaces CaptureRegion with the rectangle passed to it.
            this.recordingController = recordingController;
            rectTemp = rect;

            clickCapture = new CaptureClick();
            cursorCapture = new CaptureCursor();
            keyCapture = new CaptureKeyboard();

            this.CaptureMode = CaptureRegionOption.Fixed;
            CaptureRegion = rect;
        }

        /// <summary>
        /// Begins video recording
        /// </summary>
        public void StartRecording(string fileName, int audioDeviceSelected, bool AudioAvailable, Rectangle rect, bool HighDpi = true)
        {
            try
            {
                // The in-process path sets this to the temp-folder copy. The HighDpi path
                // overwrites it with FFMPEGPATH a few calls later.
                pathFFMPEG = Constant.Constant.Path_TempFolder + "\\ffmpeg.exe";
                this.HighDpi = HighDpi;
                if (HighDpi)
                {
                    // The HighDpi path returns here. None of the writer, NAudio or capture-thread
                    // setup below runs for it.
                    StartRecording_HighDpi(fileName, audioDeviceSelected, AudioAvailable, rect);
                    return;
                }

                Utilityhelper.WriteToLogFile("StartRecording", Constant.Constant.ENABLEDEBUGLOGS);
                this.AudioAvailable = AudioAvailable;
                CaptureRegion = rect;
                // Rounds the region up to multiples of 4. For example, a region of 1366x767
                // becomes 1368x768.
                height = adjustWindow().Height;
                width = adjustWindow().Width;

                // In webcam mode, frames come from the camera, so the output size follows the
                // camera's frame size instead of the screen region.
                if (recordingController.Webcam)
                {
                    width = recordingController.display.LocalWebCam.DesiredFrameSize.Width;
                    height = recordingController.display.LocalWebCam.DesiredFrameSize.Height;
                }

                Utilityhelper.WriteToLogFile("StartRecording" + " Height= " + height.ToString() + " Width= " + CaptureRegion.Width.ToString(), Constant.Constant.ENABLEDEBUGLOGS);
                int frameRate = 20;
                // 720,000 bits per second for H.264 video. The AAC audio uses 128,000 bits per
                // second at 44.1 kHz in stereo.
                int bitRate = 720 * 1000;
                int audioBitRate = 128 * 1000;
                int sampleRate = 44100;
                int channels = 2;



                // MinValue tells Player_NewFrame to start the clock at the first frame it
                // receives. The recording duration is then measured from that frame, not from this
                // call.
                RecordingStartTime = DateTime.MinValue;

                OutputPath = fileName;
                Utilityhelper.WriteToLogFile("StartRecording" + " FileName= " + OutputPath, Constant.Constant.ENABLEDEBUGLOGS);
                RecordingStartTime = DateTime.MinValue;

                videoWriter = new VideoFileWriter();
                playerFrame += new PlayerFrame(Player_NewFrame);


                // The output is capped at 1920x1080, one side at a time. For example, a 2560x1440
                // region is written as 1920x1080, and every frame is scaled to that size in
                // Player_NewFrame.
                if (width > 1920)
                {
                    width = 1920;
                }

                if (height > 1080)
                {
                    height = 1080;
                }
                recordingController.UI_Update();
                if (AudioAvailable)
                {
                    // The input format set here (44,100 Hz, 16-bit, 2 channels) matches the sample
                    // rate and channel count given to videoWriter.Open. OnDataAvailable passes the
                    // raw buffers straight to the writer.
                    waveIn = new WaveIn();
                    waveIn.DeviceNumber = audioDeviceSelected;
                    waveIn.DataAvailable += OnDataAvailable;
                    waveIn.WaveFormat = new WaveFormat(sampleRate, 16, channels);
                    waveIn.RecordingStopped += new EventHandler<StoppedEventArgs>(OnRecordingStopped);

                    // The file must be open before IsRecording is set and before capture starts.
                    // Player_NewFrame and OnDataAvailable write to videoWriter as soon as
                    // IsRecording is true.
                    videoWriter.Open(OutputPath, width, height, frameRate, VideoCodec.H264, bitRate, AudioCodec.AAC, audioBitRate, sampleRate, channels);
                    Utilityhelper.WriteToLogFile("StartRecording" + " Open Video File With Audio", Constant.Constant.ENABLEDEBUGLOGS);
                }
                else
                {
                    videoWriter.Open(OutputPath, width, height, frameRate, VideoCodec.H264, bitRate);
                    Utilityhelper.WriteToLogFile("StartRecording" + " Open Video File WithOut Audio", Constant.Constant.ENABLEDEBUGLOGS);
                }



                recordingController.firstImage = null;
                // Setting this starts every consumer: the capture loop, the frame handler and the
                // audio handler.
                IsRecording = true;

                if (!recordingController.Webcam)
                {

                    // Screen capture runs in a loop on its own STA thread until IsRecording turns
                    // false.
                    Thread t1 = new Thread(delegate ()
                     {
                         Utilityhelper.WriteToLogFile("StartRecording" + " StartImageCapturing", Constant.Constant.ENABLEDEBUGLOGS);
                         this.StartImageCapture();

                     });
                    t1.SetApartmentState(ApartmentState.STA);
                    t1.Start();
                }
                else
                {

                    // In webcam mode no capture thread is started. The camera's NewFrame event
                    // feeds Player_NewFrame directly.
                    recordingController.display.LocalWebCam.NewFrame += LocalWebCam_NewFrame;

                }
                if (AudioAvailable)
                {
                    waveIn.StartRecording();
                }
                // Applies the controller's mute state after audio has started. This only flips
                // AudioAvailable, which OnDataAvailable reads for each buffer.
                if (recordingController.Manuallymute)
                {
                    this.SetMute();
                }
                else
                {
                    this.SetUnMute();
                }




            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("StartRecording" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                // Any failure during setup is logged and reported to the controller. Resources
                // opened before the failure stay assigned to the fields.
                recordingController.Error_VideoRecording();
            }
        }

        private void StartRecording_HighDpi(string fileName, int audioDeviceSelected, bool AudioAvailable, Rectangle rect)
        {
            try
            {
                // Stops any running ffmpeg processes before the binary is copied into the temp
                // folder again.
                KillFFMPEG();
                CopyFFMPEG();
                string audiDevice = string.Empty;
                // Returns "loopback", "none", a device name from the controller's list, or an
                // empty string. The command builder receives that value.
                audiDevice = GetAudio(audioDeviceSelected, AudioAvailable);

                GetCommands_FFMPEG c = new GetCommands_FFMPEG();
                string cmd = c.GetCommands(rect, true, fileName, audiDevice, AudioAvailable);
                pathFFMPEG = FFMPEGPATH();
                if (!string.IsNullOrEmpty(cmd) && !string.IsNullOrEmpty(pathFFMPEG))
                {
                    Task.Run(() =>
                    {
                        // Output is replaced on each start. The handler is removed before it is
                        // added, so repeated starts never attach it twice.
                        Output = new StringBuilder();
                        ErrorDataReceived -= RecordingModel_ErrorDataReceived;
                        ErrorDataReceived += RecordingModel_ErrorDataReceived;
                        // Asks the controller to refresh the UI two seconds after launch. This
                        // does not wait for ffmpeg.
                        Task recordingStartTask = Task.Delay(2000).ContinueWith(t => recordingController.UI_Update());

                       
                        // Runs ffmpeg with the built command. The code below treats the returned
                        // value as its exit status: 0 counts as success, and anything else as
                        // failure.
                        int statuscode = base.Open(pathFFMPEG, cmd);

                        recordingStartTask = Task.Delay(2000).ContinueWith(t => recordingController.UI_Update());
                        bool success = statuscode == 0;

                        if (!success)
                        {
                            // On failure, the code sends ffmpeg's quit key, kills any remaining
                            // ffmpeg processes, and logs the collected error output before
                            // reporting the error.
                            WriteInput("q");
                            KillFFMPEG();
                            string error = FindError(Output);
                            recordingController.Error_VideoRecording(error);
                        }
                        else
                        {
                            // On a normal exit after StopRecording(final: true), the segments are
                            // merged on the display's dispatcher. FinalVideo is then cleared so
                            // the next exit does not merge again.
                            if (FinalVideo)
                            {
                                Utilityhelper.WriteToLogFile("StopRecording", Constant.Constant.ENABLEDEBUGLOGS);
                                recordingController.display.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    MergeFiles();
                                }));
                                FinalVideo = false;
                            }
                        }
                    });
                }
                else
                {
                    // Reached when the command builder returns nothing or no ffmpeg path can be
                    // resolved.
                    recordingController.Error_VideoRecording();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("StartRecording_HighDpi" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                recordingController.Error_VideoRecording();
            }
        }

        /// <summary>
        /// Logs the whole collected ffmpeg error output and returns an empty string. Callers
        /// receive that value as the error text.
        /// </summary>
        private string FindError(StringBuilder Output)
        {

            try
            {
                string[] data = Output.ToString().Split('\r', '\n');
                Utilityhelper.WriteToLogFile("****VIDEO ERROR*****" + Output.ToString(), true, true, Utilityhelper.LogType.Error);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("FindError" + "==" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return string.Empty;


        }

        /// <summary>
        /// Blank lines are skipped, so Output holds only the non-empty lines ffmpeg writes to its
        /// error stream.
        /// </summary>
        private void RecordingModel_ErrorDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Data))
            {
                Output.AppendLine(e.Data);
            }
        }

        private string GetAudio(int audioDeviceSelected, bool unmute)
        {

            try
            {
                // When unmute is false, no device is chosen and the method returns an empty
                // string.
                if (unmute)
                {
                    if (recordingController.audioSelected == RecordingController.AudioSelected.System)
                    {
                        // For system audio, the method starts playing a silent WAV. It returns
                        // "loopback" if playback started and "none" if setting up the player
                        // threw.
                        if (Stop_Start_BlankAudio())
                        {
                            return "loopback";
                        }
                        else
                        {
                            return "none";
                        }
                    }
                    else if (recordingController.recordingDevices.Count > 0)
                    {
                        // audioDeviceSelected indexes the controller's device list directly. An
                        // index outside the list throws, and the catch block below logs and
                        // reports it, then returns an empty string.
                        return recordingController.recordingDevices[audioDeviceSelected];
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("StartRecording_HighDpi" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                recordingController.Error_VideoRecording();
            }
            return string.Empty;
        }

        private bool Stop_Start_BlankAudio()
        {
            try
            {
                // Releases any player and file left from an earlier start, so each call begins
                // playback from a fresh reader.
                if (outputDevice != null)
                {
                    outputDevice.Dispose();
                    outputDevice = null;
                    if (audioFile != null)
                    {
                        audioFile.Dispose();
                        audioFile = null;
                    }
                }
                if (outputDevice == null)
                {
                    outputDevice = new WaveOutEvent();
                    outputDevice.PlaybackStopped -= OnPlaybackStopped;
                    outputDevice.PlaybackStopped += OnPlaybackStopped;
                }
                if (audioFile == null)
                {
                    // blankaudio.wav is read from the application's base directory. If that file
                    // is missing, the constructor throws and the method returns false.
                    audioFile = new AudioFileReader(System.AppDomain.CurrentDomain.BaseDirectory + "blankaudio.wav");

                    outputDevice.Init(audioFile);
                }

                outputDevice.Play();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Stop_Start_BlankAudio" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fires when the WAV ends or playback is stopped. It releases both player and reader, so
        /// the next call to Stop_Start_BlankAudio recreates them.
        /// </summary>
        private void OnPlaybackStopped(object sender, StoppedEventArgs args)
        {
            try
            {
                outputDevice.Dispose();
                outputDevice = null;
                audioFile.Dispose();
                audioFile = null;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnPlaybackStopped" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
        internal static string FFMPEGPATH()
        {
            try
            {
                // The binary is chosen by architecture, ffmpeg_x64.exe or ffmpeg_x86.exe, from the
                // application folder. An empty string is returned only if that check throws.
                if (Utilityhelper.Is64Bit())
                {
                    return System.AppDomain.CurrentDomain.BaseDirectory + "ffmpeg_x64.exe";
                }
                else
                {
                    return System.AppDomain.CurrentDomain.BaseDirectory + "ffmpeg_x86.exe";
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Webcam frames take the same route as screen frames. Any exception from writing them is
        /// swallowed here, so the camera keeps delivering frames.
        /// </summary>
        void LocalWebCam_NewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            try
            {
                Player_NewFrame(eventArgs.Frame);
            }
            catch (Exception)
            {

            }
        }

        void OnRecordingStopped(object sender, StoppedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("OnRecordingStopped" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// Stop video recording
        /// </summary>
        public void StopRecording(bool final = false, bool videoPause = false)
        {

            try
            {
                // Stored before ffmpeg is told to quit, because the background task in
                // StartRecording_HighDpi reads FinalVideo as soon as ffmpeg returns.
                FinalVideo = final;
                if (HighDpi)
                {
                    // Sends "q" to the running ffmpeg process, which ends its recording. The
                    // background task in StartRecording_HighDpi then handles the exit.
                    WriteInput("q");
                    if (final)
                    {
                        // For a paused final stop, the merge runs here directly. FinalVideo is
                        // cleared so that the background task does not merge a second time.
                        if (videoPause)
                        {
                            Utilityhelper.WriteToLogFile("#StopRecording11", Constant.Constant.ENABLEDEBUGLOGS);
                            MergeFiles();
                            FinalVideo = false;
                        }
                    }
                }
                IsRecording = false;
                // The writer and audio input are released under syncObj. The frame and audio
                // callbacks take the same lock, so none of them can write while the writer is
                // being closed.
                lock (syncObj)
                {
                    if (videoWriter != null)
                    {
                        videoWriter.Close();
                        videoWriter.Dispose();
                        videoWriter = null;
                    }


                    if (waveIn != null)
                    {
                        try
                        {

                            // StopRecording is called on the audio input only when the controller
                            // reports an audio device. Otherwise the input is just disposed.
                            bool audioDevice = recordingController.GetAudioDevice();
                            if (audioDevice)
                            {
                                waveIn.StopRecording();
                                waveIn.Dispose();
                                waveIn = null;

                            }
                            else
                            {
                                waveIn.Dispose();
                                waveIn = null;
                            }
                        }
                        catch (Exception ex)
                        {
                            waveIn = null;
                            Utilityhelper.WriteToLogFile("StopRecording" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                        }
                    }

                    // Dispose, Dispose(true) and Close each null the fields they release.
                    // Repeating them here finds nothing left to release twice.
                    this.Dispose();
                    IsRecording = false;

                }

                this.Dispose(true);
                this.Close();
                if (!HighDpi)
                {
                    if (final)
                    {
                        // The in-process path merges only after the writer has been closed above,
                        // so the last segment file is complete when ffmpeg reads it.
                        this.MergeFiles();
                    }
                }
            }
            catch (Exception ex)
            {
                IsRecording = false;
                stopRecordingError = stopRecordingError + 1;
                Utilityhelper.WriteToLogFile("StopRecording" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);

                // Retries the whole stop after each failure, up to 10 retries, then reports an
                // error. The retry passes only final, so videoPause falls back to false.
                if (stopRecordingError > 10)
                {
                    recordingController.Error_VideoRecording();
                }
                else
                {
                    StopRecording(final);
                }
            }
        }


        /// <summary>
        /// Append second image to the first one to create an image like one would get with stitching.
        /// </summary>
        /// <param name="firstImage">first Image</param>
        /// <param name="secondImage">second Image</param>
        /// <returns>Bitmap of images combined together</returns>
        public Bitmap MergeTwoImages(System.Drawing.Image firstImage, System.Drawing.Image secondImage)
        {
            // Stacks the images vertically with a one-pixel gap between them. For example, 800x600
            // over 640x480 gives an 800x1081 image, with the second image drawn starting at y=601.
            if (firstImage == null)
            {
                throw new ArgumentNullException("firstImage");
            }

            if (secondImage == null)
            {
                throw new ArgumentNullException("secondImage");
            }

            int outputImageWidth = firstImage.Width > secondImage.Width ? firstImage.Width : secondImage.Width;
            int outputImageHeight = firstImage.Height + secondImage.Height + 1;

            Bitmap outputImage = new Bitmap(outputImageWidth, outputImageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (Graphics graphics = Graphics.FromImage(outputImage))
            {
                graphics.DrawImage(firstImage, new Rectangle(new Point(), firstImage.Size),
                    new Rectangle(new Point(), firstImage.Size), GraphicsUnit.Pixel);
                graphics.DrawImage(secondImage, new Rectangle(new Point(0, firstImage.Height + 1), secondImage.Size),
                    new Rectangle(new Point(), secondImage.Size), GraphicsUnit.Pixel);
            }



            return outputImage;
        }

        /// <summary>
        /// Merge two files together, once whole thing has filnished
        /// </summary>
        private void MergeFiles()
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(Constant.Constant.Path_TempFolder);
                // Every MP4 in the temp folder counts as a segment. Sorting by creation time puts
                // them in recording order for the concat list.
                var files = dInfo.GetFiles("*.mp4");
                Array.Sort(files, delegate (FileInfo f1, FileInfo f2)
                { return f1.CreationTime.CompareTo(f2.CreationTime); });
                recordingController.VisibilityProgressbar();
                // With a single segment nothing is joined, and the file named 0.mp4 is moved as
                // is.
                if (files.Length > 1)
                {
                    Utilityhelper.WriteToLogFile("MergeFiles" + " More Than Two File", Constant.Constant.ENABLEDEBUGLOGS);
                    Thread thself = new Thread(() =>
                       {
                           try
                           {
                               string list = Constant.Constant.Path_TempFolder + "\\files.txt";
                               if (System.IO.File.Exists(list))
                               {
                                   Utilityhelper.WriteToLogFile("MergeFile" + " Delete Previous FIle files.txt", Constant.Constant.ENABLEDEBUGLOGS);
                                   System.IO.File.Delete(list);
                               }
                               if (!System.IO.File.Exists(list))
                               {
                                   using (StreamWriter sw = System.IO.File.CreateText(list))
                                   {
                                       foreach (var file in files)
                                       {
                                           // Writes the concat list in ffmpeg's format, one line
                                           // such as file '0.mp4' per segment. Names are relative
                                           // to the temp folder.
                                           sw.WriteLine("file '" + file.Name + "'");
                                       }
                                       Utilityhelper.WriteToLogFile("MergeFile" + " Write FIle files.txt", Constant.Constant.ENABLEDEBUGLOGS);
                                       sw.Close();
                                   }
                               }
                               lock (lockThread)
                               {
                                   CopyFFMPEG();

                                   if (System.IO.File.Exists(pathFFMPEG))
                                   {
                                       Utilityhelper.WriteToLogFile("MergeFile" + " Before Merge", Constant.Constant.ENABLEDEBUGLOGS);
                                       // Stops any process named "ffmpeg", including the
                                       // temp-folder copy, before the concat runs.
                                       Process[] processes = Process.GetProcessesByName("ffmpeg");
                                       foreach (Process proc in processes)
                                       {
                                           proc.Kill();
                                       }
                                       // The working directory of the whole process is changed
                                       // here, so that the relative names files.txt and output.mp4
                                       // resolve inside the temp folder.
                                       Environment.CurrentDirectory = Constant.Constant.Path_TempFolder;
                                       var p = new Process();
                                       p.StartInfo.FileName = pathFFMPEG;
                                       // The concat demuxer with "-codec copy" joins the segments
                                       // without re-encoding, which assumes the segments share
                                       // codec settings.
                                       p.StartInfo.Arguments = "-f concat -i files.txt -codec copy output.mp4";
                                       p.StartInfo.RedirectStandardOutput = true;
                                       p.StartInfo.RedirectStandardInput = true;
                                       p.StartInfo.CreateNoWindow = true;
                                       p.StartInfo.UseShellExecute = false;
                                       p.Start();
                                       p.WaitForExit();
                                       Utilityhelper.WriteToLogFile("MergeFile" + " After Merge", Constant.Constant.ENABLEDEBUGLOGS);
                                       // A merge counts as failed if ffmpeg exits with a non-zero
                                       // code or output.mp4 is missing. On failure the segments
                                       // stay in place and an error is reported.
                                       if (p.ExitCode != 0 || !System.IO.File.Exists(Path.Combine(Constant.Constant.Path_TempFolder, "output.mp4")))
                                       {
                                           Utilityhelper.WriteToLogFile("MergeFiles merge failed, exit code " + p.ExitCode.ToString(), true, true, Utilityhelper.LogType.Error);
                                           recordingController.Error_VideoRecording();
                                           return;
                                       }
                                   }
                                   // Segments are deleted after a successful merge, and the list
                                   // file is deleted as well.
                                   foreach (var file in files)
                                   {
                                       try { System.IO.File.Delete(file.FullName); } catch { }
                                   }
                                   if (System.IO.File.Exists(list))
                                   {
                                       System.IO.File.Delete(list);
                                   }
                                   // output.mp4 was created after the files array was read, so the
                                   // delete loop above leaves it in place for this move.
                                   SendVideoToVidoDirectory("output.mp4");
                               }
                           }
                           catch (Exception ex)
                           {
                               Utilityhelper.WriteToLogFile("MergeFiles " + ex.Message, true, true, Utilityhelper.LogType.Error);
                               recordingController.Error_VideoRecording();
                           }
                       });
                    thself.SetApartmentState(ApartmentState.STA);
                    thself.Start();
                }
                else
                {
                    SendVideoToVidoDirectory("0.mp4");
                }
            }
            catch (Exception ex)
            {
                recordingController.Error_VideoRecording();
                Utilityhelper.WriteToLogFile("MergeFiles" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }


        }

        /// <summary>
        /// Send video to video destination
        /// </summary>
        /// <param name="videoFileName"></param>
        private void SendVideoToVidoDirectory(string videoFileName)
        {
            try
            {
                Utilityhelper.WriteToLogFile("SendVideoToVidoDirectory" + " Before Copy File to Path", Constant.Constant.ENABLEDEBUGLOGS);
                if (!Directory.Exists(Constant.Constant.Path_TinTakeVideoDirectory))
                {
                    Directory.CreateDirectory(Constant.Constant.Path_TinTakeVideoDirectory);
                }
                // The name is TinyTake plus the local time in the form
                // day-month-year-hour-minute-second. The hour uses the 12-hour "hh" specifier.
                Constant.Constant.Path_CurrentFile = Constant.Constant.Path_TinTakeVideoDirectory + "\\TinyTake" + DateTime.Now.ToString("dd-MM-yyyy-hh-mm-ss", CultureInfo.CurrentUICulture) + ".mp4";
                // File.Move throws if the target already exists. The catch below records that as a
                // failed tracking event and leaves the file in the temp folder.
                File.Move(Path.Combine(Constant.Constant.Path_TempFolder, videoFileName), Constant.Constant.Path_CurrentFile);
                recordingController.CollapsedProgressbar();
                // The tracked value is the display's elapsed time in seconds. For example, 2
                // minutes 5 seconds is sent as 125.
                TrackingHelper.TrackEvent(Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.SUCCESS, (SimpleShareWPF.Video.Display.minutes * 60 + SimpleShareWPF.Video.Display.seconds));

                Utilityhelper.WriteToLogFile("SendVideoToVidoDirectory" + " After Copy File to Path", Constant.Constant.ENABLEDEBUGLOGS);
            }
            catch (Exception ex)
            {
                TrackingHelper.TrackEvent(Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.FAILED + "==" + "Error" + ex.Message);
                Utilityhelper.WriteToLogFile("SendVideoToVidoDirectory" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }



        private void StartImageCapture()
        {
            int synccount = 0;
            ICapture screen = null;
            // The loop repeats until IsRecording is cleared. There is no delay between grabs, so
            // Player_NewFrame's interval check decides which frames are written.
            while (this.IsRecording)
            {
                try
                {
                    int cx = 0, cy = 0;
                    screen = WindowCapture.CaptureWindow(CaptureRegion);
                    System.Drawing.Image image = screen.Image;
                    if (!recordingController.Webcam)
                    {
                        var g = Graphics.FromImage(image);
                        var cursor = screen.Cursor;
                        if (cursor != null)
                        {
                            // The cursor's screen position is converted to a position inside the
                            // region. For example, region origin (100,50) and cursor (300,200)
                            // draw the icon at (200,150).
                            cx = (Math.Abs(screen.CursorLocation.X - CaptureRegion.X));
                            cy = (Math.Abs(screen.CursorLocation.Y - CaptureRegion.Y));

                            // The cursor is drawn only when it lies strictly right of and below
                            // the region's top-left corner.
                            if (screen.CursorLocation.X > CaptureRegion.X && screen.CursorLocation.Y > CaptureRegion.Y)
                            {
                                var rect = new Rectangle(cx, cy, cursor.Width, cursor.Height);
                                g.DrawIcon(cursor, rect);
                            }

                            cursor.Dispose();
                        }
                        g.Flush();
                        g.Dispose();
                    }

                    // Raises the event with the captured image. The handler attached in
                    // StartRecording is Player_NewFrame.
                    playerFrame((Bitmap)image);
                    synccount = 0;
                    screen.Dispose();

                }
                catch (Exception ex)
                {
                    synccount++;
                    // More than 20 failed grabs in a row stop the loop and report an error. One
                    // successful frame resets the count.
                    if (synccount > 20)
                    {
                        IsRecording = false;
                        recordingController.Error_VideoRecording();
                    }
                    if (screen != null)
                    {
                        screen.Dispose();
                    }
                    Utilityhelper.WriteToLogFile("StartImageCapture" + " " + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
            }





        }


        private void Player_NewFrame(Bitmap image)
        {
            if (this.IsRecording)
            {
                // The first frame after a start or a Dispose fixes the start time. The duration,
                // and so each frame's timestamp, is measured from that frame.
                if (RecordingStartTime == DateTime.MinValue) RecordingStartTime = DateTime.Now;
                RecordingDuration = DateTime.Now - RecordingStartTime;
                // A frame is written only when the Milliseconds component (0 to 999) of the gap
                // since the last written frame exceeds DROPIMAGETIME. For example, a 0.05 s gap
                // gives 50.
                if (image != null && (RecordingDuration - lastFrameTime).Milliseconds > Constant.Constant.DROPIMAGETIME)
                {
                    try
                    {
                        lock (syncObj)
                        {
                            // Scales each frame to the size given to videoWriter.Open. The
                            // writer's frame size must match the size it was opened with.
                            Bitmap img = new Bitmap(image, new System.Drawing.Size(width, height));
                            // The timestamp is the elapsed recording time, so the video's timing
                            // follows the real time between frames rather than a fixed frame
                            // count.
                            videoWriter.WriteVideoFrame(img, this.RecordingDuration);
                            img.Dispose();
                        }
                        lastFrameTime = RecordingDuration;
                        error = 0;
                        i++;
                    }
                    catch (Exception ex)
                    {
                        image.Dispose();
                        error = error + 1;
                        Utilityhelper.WriteToLogFile("Player_NewFrame Exception " + error.ToString() + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                        // The error is reported only when exactly 20 consecutive failures have
                        // been counted. Further failures are logged but not reported again.
                        if (error == 20)
                        {
                            Utilityhelper.WriteToLogFile("Player_NewFrame Limit of 20 reached " + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                            recordingController.Error_VideoRecording();
                        }
                    }

                }
                if (recordingController.firstImage == null)
                {
                    try
                    {
                        // The controller keeps a reference to the first frame of each recording.
                        // StartRecording clears this slot so that it gets filled again.
                        recordingController.firstImage = image;
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("Player_NewFrame" + " saveimage" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                    }
                }
            }
        }

        private void OnDataAvailable1(object sender, WaveInEventArgs e)
        {

            try
            {
                // Reads 16-bit little-endian samples and scales them to the range -1 to 1. For
                // example, bytes 0x00, 0x40 make 16384, which becomes 0.5.
                byte[] buffer = e.Buffer;
                int bytesRecorded = e.Buffer.Length;
                // The update interval equals the number of samples in one buffer, counted over the
                // whole buffer length. That gives about one level update per buffer.
                NotificationCount = bytesRecorded / 2;
                for (int index = 0; index < bytesRecorded; index += 2)
                {
                    short sample = (short)((buffer[index + 1] << 8) |
                                            buffer[index + 0]);
                    float sample32 = sample / 32768f;
                    Add(sample32);
                }
            }
            catch { }
        }
        private void OnDataAvailable(object sender, WaveInEventArgs e)
        {
            if (this.IsRecording)
            {
                lock (syncObj)
                {
                    // IsRecording is checked again inside the lock, because StopRecording may have
                    // cleared it and closed the writer while this callback was waiting.
                    if (this.IsRecording)
                    {
                        if (AudioAvailable && e != null && e.Buffer != null && e.Buffer != null)
                        {
                            lock (syncObj)
                            {
                                videoWriter.WriteAudioFrame(e.Buffer);
                            }
                        }
                        else
                        {

                            // When muted, a zero-filled buffer of the same length is written
                            // instead of the captured audio. Audio time keeps pace with the video.
                            var None = new byte[e.Buffer.Length];
                            lock (syncObj)
                            {
                                videoWriter.WriteAudioFrame(None);
                            }
                        }

                    }
                }
            }

        }
        public void Add(float value)
        {
            try
            {
                // Tracks the peak range since the last reset. Reset sets both values to 0, so
                // minValue stays at or below 0 and maxValue at or above 0.
                maxValue = Math.Max(maxValue, value);
                minValue = Math.Min(minValue, value);
                count++;
                // Once NotificationCount samples have been seen, the range is drawn on the control
                // strip and the counters restart. A count of 0 or less never draws.
                if (count >= NotificationCount && NotificationCount > 0)
                {
                    if (recordingController != null && recordingController.display != null && recordingController.display.controlstrip != null)
                    {
                        recordingController.display.controlstrip.DrawAudioWave(minValue, maxValue);
                    }
                    Reset();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("Add" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        private void Reset()
        {
            count = 0;
            maxValue = minValue = 0;
        }

        /// <summary>
        /// Set the audio volume to mute
        /// </summary>
        public void SetMute()
        {
            // Only the flag changes. The audio input keeps running, and OnDataAvailable writes
            // silence instead of the captured samples.
            AudioAvailable = false;

        }


        /// <summary>
        /// Set the audio volume to unmute
        /// </summary>
        public void SetUnMute()
        {
            AudioAvailable = true;
        }

        #region picture in picture

        void screenStream_VideoSourceError(object sender, VideoSourceErrorEventArgs eventArgs)
        {
            // Turns a video source error event into a thrown VideoException that carries the
            // event's description.
            throw new VideoException(eventArgs.Description);
        }
        private Rectangle adjustWindow()
        {
            var Rectangle = CaptureRegion;
            // Rounds each side up to the next multiple of 4. For example, 1366 / 4.0 = 341.5,
            // which rounds up to 342, giving a width of 1368.
            Rectangle.Width = (int)(Math.Ceiling(Rectangle.Width / 4.0) * 4);
            Rectangle.Height = (int)(Math.Ceiling(Rectangle.Height / 4.0) * 4);
            return Rectangle;
        }
        #endregion

        #region Disposal

        public void Dispose()
        {
            // Clearing the start time makes Player_NewFrame restart the duration clock at the next
            // recording's first frame.
            RecordingStartTime = DateTime.MinValue;
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose any objects created when recording.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each resource is stopped, disposed and set to null. A second call, or a later
                // Close, skips resources that are already gone.
                if (waveIn != null)
                {
                    waveIn.StopRecording();
                    waveIn.Dispose();
                    waveIn = null;
                }


                if (videoWriter != null)
                {
                    videoWriter.Dispose();
                    videoWriter = null;
                }

                if (videoPlayer != null)
                {
                    videoPlayer.SignalToStop();
                    videoPlayer.Dispose();
                    videoPlayer = null;
                }
            }
        }
        /// <summary>
        /// Stops playback and audio and closes the writer if it is still open. Unlike
        /// Dispose(bool), it leaves the writer object assigned.
        /// </summary>
        public void Close()
        {

            if (videoPlayer != null && videoPlayer.IsRunning)
            {
                videoPlayer.SignalToStop();
                videoPlayer.WaitForStop();
            }
            if (waveIn != null)
            {
                waveIn.StopRecording();
                waveIn.Dispose();
                waveIn = null;
            }
            if (videoWriter != null && videoWriter.IsOpen)
                videoWriter.Close();
        }

        #endregion



        public bool SkipCompress(string path)
        {
            try
            {
                // Setting the flag makes the compression loop stop reading output. The work that
                // follows the loop then moves the original input back, because the flag is set.
                compressedCancel = true;
                // Killing ffmpeg ends its error stream, which also unblocks a ReadLine that is
                // still waiting in CompressVideo.
                KillFFMPEG();
                return true;
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("SkipCompress" + "=" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
            return false;
        }
        public void CompressVideo(string path, int Quality = 23)
        {
            Utilityhelper.WriteToLogFile("CompressVideo" + " ", Constant.Constant.ENABLEDEBUGLOGS);
            // The work runs on its own STA thread, so the caller returns immediately. Progress and
            // completion reach the controller through ReportProgress and the dispatcher.
            threadCompress = new Thread(delegate ()
            {
                try
                {
                    int progressCount = 0;
                    int noofFiles = 1;
                    CopyFFMPEG();

                    if (System.IO.File.Exists(pathFFMPEG))
                    {
                        Environment.CurrentDirectory = Constant.Constant.Path_TempFolder;
                        KillFFMPEG();
                        if (File.Exists(path))
                        {
                            // The recording is moved away under the temp name input..mp4. The
                            // original path stays empty until the encoded or original file is
                            // moved back.
                            File.Move(path, Constant.Constant.Path_TempFolder + "\\input..mp4");
                            Utilityhelper.WriteToLogFile("CompressVideo" + " Moved File to Compress Location", Constant.Constant.ENABLEDEBUGLOGS);
                            CompressOutputPath = Constant.Constant.Path_TempFolder + "\\output..mp4";
                            Utilityhelper.WriteToLogFile("CompressVideo" + " CompressOutputPath= " + CompressOutputPath, Constant.Constant.ENABLEDEBUGLOGS);
                            IFormatProvider format = CultureInfo.InvariantCulture;
                            Utilityhelper.WriteToLogFile("CompressVideo" + " Start Compress", Constant.Constant.ENABLEDEBUGLOGS);
                            System.Diagnostics.ProcessStartInfo proc = new ProcessStartInfo
                            {
                                FileName = pathFFMPEG,
                                Arguments = "-i input..mp4 -c:v libx264 -crf 23 output..mp4 -threads 2",
                                CreateNoWindow = true,
                                RedirectStandardInput = true,
                                RedirectStandardOutput = true,
                                RedirectStandardError = true,
                                UseShellExecute = false
                            };
                            using (Process process = new Process())
                            {
                                process.StartInfo = proc;
                                process.Start();
                                StreamReader reader = process.StandardError;
                                StreamWriter writer = process.StandardInput;
                                string durationMarker = "Duration: ";

                                TimeSpan durationTimeSpan = TimeSpan.Zero;
                                string timeMarker = "time=";
                                string bitrateMarker = "bitrate=";
                                TimeSpan timeSpan = TimeSpan.Zero;

                                while (!reader.EndOfStream)
                                {
                                    string line = reader.ReadLine();
                                    if (line.Contains(durationMarker))
                                    {
                                        // Takes the text between "Duration: " and the next comma.
                                        // For example, "Duration: 00:01:00.04, start" yields
                                        // 00:01:00.04 as the total length.
                                        int indexOfTag = line.IndexOf(durationMarker, StringComparison.CurrentCulture) + durationMarker.Length;
                                        int indexOfCommma = line.IndexOf(',', indexOfTag);
                                        string duration = line.Substring(indexOfTag, indexOfCommma - indexOfTag);
                                        var result = TimeSpan.TryParse(duration, format, out durationTimeSpan);

                                        // Without a usable total length, no percentage can be
                                        // computed, so reading stops.
                                        if (durationTimeSpan.Ticks == 0 || !result)
                                        {

                                            break;
                                        }
                                    }

                                    if (line.Contains(timeMarker))
                                    {
                                        int indexOfTag1 = line.IndexOf(timeMarker, StringComparison.CurrentCulture) + timeMarker.Length;
                                        int indexOfCommma1 = line.IndexOf(bitrateMarker, StringComparison.CurrentCulture);
                                        // Takes the text between "time=" and "bitrate=" on a
                                        // progress line. If that text does not parse as a time
                                        // span, the line is skipped.
                                        string frametime = line.Substring(indexOfTag1, indexOfCommma1 - indexOfTag1);
                                        var resultframe = TimeSpan.TryParse(frametime, format, out timeSpan);
                                        if (!resultframe)
                                        {
                                            continue;
                                        }

                                        double totalDuration = durationTimeSpan.Ticks;
                                        double totalFrameDuration = timeSpan.Ticks;
                                        double currentFrameDuration = totalFrameDuration / totalDuration;
                                        double noofFilesTemp = 1.0 / noofFiles;
                                        double currentFilestemp = progressCount / (double)noofFiles;
                                        // The percentage counts completed files plus the fraction
                                        // of the current file. With one file, time 00:00:30 of a
                                        // 00:01:00 total reports 50.
                                        recordingController.ReportProgress((int)((currentFilestemp + (currentFrameDuration * noofFilesTemp)) * 100));
                                    }
                                    if (compressedCancel)
                                    {
                                        break;
                                    }
                                }

                                // Waits up to two seconds for ffmpeg to exit after its error
                                // stream ends or the loop breaks.
                                process.WaitForExit(2000);
                            }
                            Utilityhelper.WriteToLogFile("CompressVideo" + " Finish Compress", Constant.Constant.ENABLEDEBUGLOGS);
                            // If the encode finished and was not cancelled, the encoded file
                            // replaces the original path. Otherwise the untouched input is moved
                            // back there.
                            if (!compressedCancel && System.IO.File.Exists(Constant.Constant.Path_TempFolder + "\\" + "output..mp4"))
                            {
                                TrackingHelper.TrackEvent(Constant.Constant.Str_Compress, Constant.Constant.CATEGORYEVIDEORECORDING, Constant.Constant.SUCCESS);
                                File.Move(Constant.Constant.Path_TempFolder + "\\" + "output..mp4", path);
                            }
                            else if (System.IO.File.Exists(Constant.Constant.Path_TempFolder + "\\" + "input..mp4"))
                            {
                                File.Move(Constant.Constant.Path_TempFolder + "\\input..mp4", path);
                            }
                            // Deletes the remaining files that end in "..mp4", the two temp names
                            // this method uses.
                            CleanDirectory();
                            Constant.Constant.RecordingVideo = false;
                        }
                        // Upload starts on the display's dispatcher once compression has finished.
                        // This happens even when the source file was not found.
                        recordingController.display.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            recordingController.AfterCompress_StartUpload();
                        }));
                    }
                    else
                    {
                        Constant.Constant.RecordingVideo = false;
                    }
                }
                catch (Exception ex)
                {
                    Constant.Constant.RecordingVideo = false;
                    Utilityhelper.WriteToLogFile("CompressVideo" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                }
            });
            threadCompress.SetApartmentState(ApartmentState.STA);
            threadCompress.Start();
        }

        public static void KillFFMPEG()
        {
            try
            {

                // Kills every process with the names used by the temp copy and the two bundled
                // binaries, not only processes this class started. An exception ends the sweep,
                // and it is ignored.
                Process[] processes = Process.GetProcessesByName("ffmpeg");
                foreach (Process proc in processes)
                {
                    proc.Kill();
                }
                processes = Process.GetProcessesByName("ffmpeg_x86");
                foreach (Process proc in processes)
                {
                    proc.Kill();
                }
                processes = Process.GetProcessesByName("ffmpeg_x64");
                foreach (Process proc in processes)
                {
                    proc.Kill();
                }
            }
            catch { }
        }

        public static void CopyFFMPEG()
        {
            try
            {
                // Resolves the bundled binary for this architecture, stores its path in the shared
                // field, and copies it into the temp folder as ffmpeg.exe.
                pathFFMPEG = FFMPEGPATH();
                if (System.IO.File.Exists(pathFFMPEG))
                {
                    if (!System.IO.Directory.Exists(Constant.Constant.Path_TempFolder))
                    {
                        System.IO.Directory.CreateDirectory(Constant.Constant.Path_TempFolder);
                    }
                    if (Utilityhelper.Is64Bit())
                    {
                        // File.Copy without overwrite throws when ffmpeg.exe is already in the
                        // temp folder. That exception is only logged, and any existing copy is
                        // kept.
                        System.IO.File.Copy(pathFFMPEG, Constant.Constant.Path_TempFolder + "\\" + "ffmpeg.exe");
                    }
                    else
                    {
                        System.IO.File.Copy(pathFFMPEG, Constant.Constant.Path_TempFolder + "\\" + "ffmpeg.exe");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Utilityhelper.WriteToLogFile("CopyFFMPEG :" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
        public void CleanDirectory()
        {
            try
            {
                DirectoryInfo dInfo = new DirectoryInfo(Constant.Constant.Path_TempFolder);
                // Only files whose names end in "..mp4", such as input..mp4 and output..mp4,
                // match. Recording segments like 0.mp4 are kept.
                var files = dInfo.GetFiles("*..mp4");
                foreach (var file in files)
                {
                    try
                    {
                        System.IO.File.Delete(file.FullName);
                    }
                    catch (Exception ex)
                    {
                        Utilityhelper.WriteToLogFile("CleanDirectory" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("CleanDirectory" + "==" + ex.Message + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }
        /// <summary>
        /// Opens the video file and reads one frame into a local bitmap. The method does not return
        /// that bitmap.
        /// </summary>
        public void GetImageFromVide(string filePath)
        {
            VideoFileReader reader = new VideoFileReader();

            reader.Open(filePath);

            Bitmap bitmap = reader.ReadVideoFrame();
        }
    }

}
