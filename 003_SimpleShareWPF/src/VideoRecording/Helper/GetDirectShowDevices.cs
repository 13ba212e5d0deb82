/*
 * Lists DirectShow video and audio devices by running ffmpeg with -list_devices and parsing its
 * console text. Get_DirectShowDevices attaches FFmpegHelper_DataReceived to both output events of
 * the ExternalCLIManager base, starts ffmpeg through Open, and parses the collected Output.
 * Section header lines switch between the video and audio lists, and quoted device names found by
 * a regex go into the current list. The handlers are detached in finally. If the ffmpeg executable
 * is missing or parsing throws, the result holds whatever was collected, which may be empty.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SimpleShareWPF.Helpers;
using THelpersLib;

namespace SimpleShareWPF.VideoRecording.Helper
{
    public class GetDirectShowDevices : ExternalCLIManager
    {
        /// <summary>
        /// Replaced with a new builder on each call; the event handler appends every non-empty line
        /// to it.
        /// </summary>
        public StringBuilder Output;
        public DirectShowDevices Get_DirectShowDevices()
        {
            var result = new DirectShowDevices();
            try
            {
               
                //-list_devices is a valid option for dshow demuxer, but use generates an exiting status of 1.  We can safely ignore this.
                if (System.IO.File.Exists(RecordingModel.FFMPEGPATH()))
                {
                    string args = "-list_devices true -f dshow -i dummy";
                    // Removing before adding keeps exactly one subscription per event, so repeated
                    // calls do not append each line twice.
                    OutputDataReceived -= FFmpegHelper_DataReceived;
                    ErrorDataReceived -= FFmpegHelper_DataReceived;
                    OutputDataReceived += FFmpegHelper_DataReceived;
                    ErrorDataReceived += FFmpegHelper_DataReceived;
                    Output = new StringBuilder();
                    // Output is read right after Open returns, so parsing sees only the lines
                    // received by then.
                    Open(RecordingModel.FFMPEGPATH(), args);
                    string output = Output.ToString();
                    // Splitting on both characters leaves empty strings between each \r\n pair.
                    // These match neither header nor regex and are skipped.
                    string[] lines = output.Split('\r', '\n');
                    // Starts as true, so any device line seen before a section header is counted
                    // as video.
                    bool IsVideoDevic = true;

                    // Matches lines such as [dshow @ 000001c2]  "Microphone (USB)", where \w+
                    // covers the address and the two spaces are literal. Group 1 yields Microphone
                    // (USB).
                    Regex regex = new Regex("\\[dshow @ \\w+\\]  \"(.+)\"", RegexOptions.Compiled | RegexOptions.CultureInvariant);

                    foreach (string line in lines)
                    {
                        if (line.EndsWith("] DirectShow video devices", StringComparison.InvariantCulture))
                        {
                            IsVideoDevic = true;
                        }
                        else if (line.EndsWith("] DirectShow audio devices", StringComparison.InvariantCulture))
                        {
                            IsVideoDevic = false;
                        }
                        else
                        {
                            Match match = regex.Match(line);
                            if (match.Success)
                            {
                                string deviceName = match.Groups[1].Value; // The first capturing group (indexing starts at 1)
                                if (IsVideoDevic)
                                {
                                    result.VideoDevices.Add(deviceName);
                                }
                                else
                                {
                                    result.AudioDevices.Add(deviceName);
                                }

                                // Drops the virtual capturer from the audio list after each match;
                                // Remove takes out one occurrence. GetCommands_FFMPEG reaches that
                                // device through the "loopback" choice instead.
                                if (result.AudioDevices.Contains(GetCommands_FFMPEG.SourceAudioDevice))
                                {
                                    result.AudioDevices.Remove(GetCommands_FFMPEG.SourceAudioDevice);
                                }
                            }
                        }
                    }





                }
            }
            catch (Exception e)
            {

                Utilityhelper.WriteToLogFile(" GetDirectShowDevices==" + e.Message + e.StackTrace, true, true, Utilityhelper.LogType.Error);
            }

            finally
            {
                OutputDataReceived -= FFmpegHelper_DataReceived;
                ErrorDataReceived -= FFmpegHelper_DataReceived;
            }
            return result;
        }
      
        /// <summary>
        /// Data received while getting directshow devices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FFmpegHelper_DataReceived(object sender, DataReceivedEventArgs e)
        {
            // Output and error events can be raised on different threads, and StringBuilder is not
            // thread-safe, so appends are serialized.
            lock (this)
            {
                // Null or empty data is skipped; a null value marks the end of a stream.
                if (!String.IsNullOrEmpty(e.Data))
                {
                    Output.AppendLine(e.Data);
                }
            }
        }
    }
    /// <summary>
    /// Holds the parsed device names in ObservableCollections, so WPF bindings see additions and
    /// removals.
    /// </summary>
    public class DirectShowDevices
    {
        public System.Collections.ObjectModel.ObservableCollection<string> VideoDevices = new System.Collections.ObjectModel.ObservableCollection<string>();
        public System.Collections.ObjectModel.ObservableCollection<string> AudioDevices = new System.Collections.ObjectModel.ObservableCollection<string>();
    }
}
