/*
 * Burns the annotation frames into the current video by running ffmpeg from the temp folder,
 * showing progress in a FinishProcessing window. The constructor opens that window. Finish then
 * starts a background STA thread that copies the video and frame images into the temp folder and
 * builds one overlay per row of CurrentList_BackEnd. The thread runs ffmpeg and parses its stderr
 * for total duration and elapsed time. Window updates go through the canvas Dispatcher, because
 * the window belongs to the UI thread.
 */
using DrawToolsLib;
using NAudio.Dsp;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.Constant;
using SimpleShareWPF.Helpers;
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Shapes;

namespace SimpleShareWPF.Helper
{
    public class FinishVideo
    {
        VideoPlayerCanvas videoPlayerCanvas;
        Thread threadCompress;
        FinishProcessing finishProcessing = null;
        public FinishVideo(VideoPlayerCanvas videoPlayerCanvas)
        {
            this.videoPlayerCanvas = videoPlayerCanvas;
            finishProcessing = new FinishProcessing(videoPlayerCanvas.MainFrameControl);
            finishProcessing.Show();
        }
        public void Finish()
        {
            // Set on the calling thread before the worker starts.
            finishProcessing.txtmsg.Text = "Saving video..";
            threadCompress = new Thread(new ThreadStart(() =>
            {
                int i = 0;
                int j = 1;
                string CURRENTFILE = Constant.Constant.CURRENTFILE;

                string FFMPEG_Frames = string.Empty;
                string FFMPEG_End = string.Empty;

                // Must run before the arguments are built: it rewrites CURRENTFILE to the copy's
                // name relative to the temp folder and places the PNG frames next to it.
                CopyAllFrames();
                foreach (DataRow dataRow in videoPlayerCanvas.MainFrameControl.CurrentList_BackEnd.Rows)
                {

                    // Input 0 is the video, so the row at index i becomes input j = i + 1.
                    FFMPEG_Frames = FFMPEG_Frames + " -i " + dataRow["id"]?.ToString() + ".png ";

                    if (i == 0)
                    {
                        // Example: rows id 5 (st 1, et 3) and id 7 (st 4, et 6) give " [0:v][1:v]
                        // overlay=0:0:enable='between(t,1,3)' [tmp]; [tmp][2:v]
                        // overlay=0:0:enable='between(t,4,6)'". Each overlay is chained onto the
                        // previous result, and each frame shows only inside its own time range.
                        FFMPEG_End = FFMPEG_End + " [" + i + ":v][" + j + ":v] overlay=0:0:enable='between(t," + dataRow["st"] + "," + dataRow["et"] + ")' ";
                    }
                    else
                    {
                        // The "[tmp];" prefix labels the previous overlay's output so this one can
                        // take it as input; with no rows both strings stay empty.
                        FFMPEG_End = FFMPEG_End + "[tmp]; [tmp][" + j + ":v] overlay=0:0:enable='between(t," + dataRow["st"] + "," + dataRow["et"] + ")'";
                    }
                    i++;
                    j++;

                }
                IFormatProvider provider = CultureInfo.InvariantCulture;

                int currentIndex = 0;
                int total = 1;


                // ffmpeg runs only if it sits in the temp folder; otherwise the thread ends
                // without updating the window.
                string ffmpeg_Path = Constant.Constant.Path_TempFolder + "\\" + "ffmpeg.exe"; // path where ffmpeg.exe is present
                if (File.Exists(ffmpeg_Path))
                {
                    FileInfo fileInfo2 = new FileInfo(Constant.Constant.CURRENTFILE);

                    ProcessStartInfo p = new ProcessStartInfo();
                    p.FileName = ffmpeg_Path;

                    // Paths are relative because WorkingDirectory is the temp folder. That folder
                    // holds the copied input, the frame PNGs and output.mp4, the same file
                    // CopyAllFrames stores in CURRETNOUTPUTFILE.
                    p.Arguments = "-i " + Constant.Constant.CURRENTFILE + " " + FFMPEG_Frames + " -filter_complex \"" + FFMPEG_End + " \" -c:v libx264  -crf 23 output.mp4 ";
                    p.CreateNoWindow = true;
                    p.RedirectStandardInput = true;
                    p.RedirectStandardOutput = true;
                    p.RedirectStandardError = true;
                    p.UseShellExecute = false;
                    p.WorkingDirectory = Constant.Constant.Path_TempFolder;
                    using (Process process = new Process())
                    {
                        process.StartInfo = p;
                        process.Start();

                        double value = 0;
                        var reader = process.StandardError;
                        var writer = process.StandardInput;
                        string pattern = "Duration: ";
                        TimeSpan mediaDuration = TimeSpan.Zero;
                        string pattern1 = "time=";
                        string pattern2 = "bitrate=";
                        TimeSpan timeElapsed = TimeSpan.Zero;

                        // ffmpeg writes its log and progress to stderr, so that stream is read
                        // line by line until ffmpeg closes it.
                        while (!reader.EndOfStream)
                        {
                            string str = reader.ReadLine();

                            // Example: "Duration: 00:01:00.00, start..." yields 00:01:00, so value
                            // becomes 600,000,000 ticks; a zero or unparsed duration leaves value
                            // unchanged.
                            if (str.Contains(pattern))
                            {
                                // Get The Total Duration of The Video and Parse it to TimeSpan
                                int startIndex = str.IndexOf(pattern, StringComparison.CurrentCulture) + pattern.Length;
                                int stopIndex = str.IndexOf(',', startIndex);
                                string val = str.Substring(startIndex, stopIndex - startIndex);
                                bool isSuccess = TimeSpan.TryParse(val, provider, out mediaDuration);

                                if (mediaDuration.Ticks != 0)
                                {
                                    value = mediaDuration.Ticks;
                                }
                            }

                            // Progress lines look like "time=00:00:30.00 bitrate=..."; the text
                            // between the two markers parses to 300,000,000 ticks, half of the
                            // example duration.
                            if (str.Contains(pattern1))
                            {
                                int startIndex1 = str.IndexOf(pattern1, StringComparison.CurrentCulture) + pattern1.Length;
                                int stopIndex2 = str.IndexOf(pattern2, StringComparison.CurrentCulture);
                                string val1 = str.Substring(startIndex1, stopIndex2 - startIndex1);

                                // Parse The current value to TimeSpan
                                bool isSuccess1 = TimeSpan.TryParse(val1, provider, out timeElapsed);

                                if (!isSuccess1) // If current value is not parsable continue
                                    continue;

                                double currentTime = timeElapsed.Ticks;

                                // Percentage Calculation
                                double fileprogress = currentTime / value; // Progress Percentage of File = currentTime / totalDuration
                                double incrementon = 1d / total; // increment on multiple files process will be 1 / no of multiple files e.g 
                                                                 // if 4 files, incrementon=1/4=0.25.

                                videoPlayerCanvas.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    // Marshalled to the UI thread because the window's controls
                                    // can't be touched from this worker; total and current ticks
                                    // are passed as raw numbers.
                                    finishProcessing.finishProcessing("Creating Video...", value, currentTime);
                                }));

                                double additionalprogress = (double)currentIndex / total;
                            }
                        }
                        // stderr reaching its end means ffmpeg has closed it. The wait for exit
                        // lets the exit code be read.
                        process.WaitForExit();
                        // Exit code 0 is the only case reported as success.
                        string doneMessage = process.ExitCode == 0 ? "Video Created" : "Video creation failed";
                        string lastError = reader.ReadLine();

                        // If progress is not 100% after Ffmpeg process completion is 100%, set forcefully. Sometimes it goes to 99.xxx% atlast
                        videoPlayerCanvas.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            Utilityhelper.WriteToLogFile("FFmpeg error =" + lastError, Constant.Constant.ENABLEDEBUGLOGS, false, Utilityhelper.LogType.Info);
                            finishProcessing.finishDoneProcessing(doneMessage, value, value);
                        }));
                    }
                }
            }));
            // The apartment state has to be set before Start, since a running thread can no longer
            // change it.
            threadCompress.SetApartmentState(ApartmentState.STA);
            threadCompress.Start();
        }
        /// <summary>
        /// Copies the video to the temp folder as "input" plus its original extension, overwriting
        /// any earlier copy. It also copies every file in the frames folder there under the same
        /// name. Errors are logged and swallowed, so Finish goes on with whatever was copied.
        /// </summary>
        void CopyAllFrames()
        {
            try
            {
                FileInfo fileInfo2 = new FileInfo(Constant.Constant.CURRENTFILE);
                File.Copy(Constant.Constant.CURRENTFILE, System.IO.Path.Combine(Constant.Constant.Path_TempFolder, "input" + fileInfo2.Extension), true);
                // CURRENTFILE is shared static state, so every later reader gets this
                // temp-relative name instead of the original path.
                Constant.Constant.CURRENTFILE = "input" + fileInfo2.Extension;

                Constant.Constant.CURRETNOUTPUTFILE = System.IO.Path.Combine(Constant.Constant.Path_TempFolder, "output.mp4");



                // Copy All Frame Backup To TemFile Folder
                String[] files = Directory.GetFiles(Constant.Constant.Path_ApplicationData_Frames);
                foreach (string fileName in files)
                {
                    fileInfo2 = new FileInfo(fileName);
                    File.Copy(fileName, System.IO.Path.Combine(Constant.Constant.Path_TempFolder, fileInfo2.Name), true);
                }
                // The number of copied frame files is sent as the event value.
                TrackingHelper.TrackEvent("Frames", "Video annotation", "", files.Count());
                TrackingHelper.TrackEvent("Start Annotation", "Video annotation", null);
            }
            catch (Exception ex3f)
            {
                Utilityhelper.WriteToLogFile("CopyAllFrames" + ex3f.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
