/*
 * Builds the ffmpeg argument string for recording a screen region through a DirectShow capture
 * source. GetCommands scales the requested size down to fit within 1920x1080, passes each side
 * through Utilityhelper.SetDivisibleByFour, and writes the capture rectangle, frame rate and
 * cursor flag into a per-user registry key named after the video source. It then hands the
 * adjusted size to GetFFmpegArgs, which appends input, encoder and output options in a fixed
 * order. Both methods log any exception and return an empty string, so callers must treat an empty
 * result as failure.
 */
using SimpleShareWPF.Helpers;
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Text;

namespace SimpleShareWPF.VideoRecording.Helper
{
    class GetCommands_FFMPEG
    {
        /// <summary>
        /// One value drives three places: the registry default_max_fps, the dshow -framerate input
        /// option and the -r output rate, so they stay in agreement.
        /// </summary>
        private int FPS = 60;
        string SourceGDIGrab = "GDI grab";

        string SourceVideoDevice = "screen-capture-recorder";
        /// <summary>
        /// Public and static because GetDirectShowDevices reads it to drop this device from its
        /// audio list. Here it is used only when the caller selects "loopback".
        /// </summary>
        public static string SourceAudioDevice = "virtual-audio-capturer";


        internal string GetCommands(System.Drawing.Rectangle CaptureArea, bool DrawCursor, string fileName, string audioDeviceSelected, bool AudioAvailable)
        {
            string CaptureCommand = string.Empty;
            try
            {
                int width = CaptureArea.Width;
                int height = CaptureArea.Height;
                // Uses the larger of the two ratios so both sides fit and the aspect ratio is
                // kept. For example, 3840x1200 gives ratios 2.0 and 1.11, so scale 2 gives
                // 1920x600. 2560x1440 gives 1.33 for both, so it becomes 1920x1080.
                if (width > 1920 || height > 1080)
                {
                    double widthScale = width / 1920.0;
                    double heightScale = height / 1080.0;
                    double scale = Math.Max(widthScale, heightScale);
                    int NewWidth = (int)(width / scale);
                    int NewHeight = (int)(height / scale);
                    width = Utilityhelper.SetDivisibleByFour(NewWidth);
                    height = Utilityhelper.SetDivisibleByFour(NewHeight);
                }
                else
                {
                    width = Utilityhelper.SetDivisibleByFour(width);
                    height = Utilityhelper.SetDivisibleByFour(height);
                }
                var registry = new RegistryHelpers();
                if (registry != null)
                {
                    string path = "Software\\screen-capture-recorder";
                    // These values come from the unscaled CaptureArea, not from width and height.
                    // The reduced size only reaches ffmpeg through the -s option.
                    registry.CreateRegistry(path, "start_x", CaptureArea.X);
                    registry.CreateRegistry(path, "start_y", CaptureArea.Y);
                    registry.CreateRegistry(path, "capture_width", CaptureArea.Width);
                    registry.CreateRegistry(path, "capture_height", CaptureArea.Height);
                    registry.CreateRegistry(path, "default_max_fps", FPS);
                    registry.CreateRegistry(path, "capture_mouse_default_1", DrawCursor ? 1 : 0);
                }

                CaptureCommand = GetFFmpegArgs(CaptureArea, fileName, audioDeviceSelected, AudioAvailable, width, height);
            }
            catch (Exception e)
            {
                // On failure the command is reset to empty rather than returning a partly built
                // string.
                Utilityhelper.WriteToLogFile(" GetCommands_FFMPEG==" + e.Message + e.StackTrace, true, true, Utilityhelper.LogType.Error);
                CaptureCommand = string.Empty;
            }

            return CaptureCommand;


        }


        private string GetFFmpegArgs(System.Drawing.Rectangle CaptureArea, string fileName, string audioDeviceSelected, bool AudioAvailable, int width, int height)
        {
            string CaptureCommand = string.Empty;
            try
            {
                var VideoInput = "";
                var VideoCodec = "libx264";
                var Preset = "ultrafast";
                int CRF = 28;

               
                var PixelFormat = "yuv420p ";
                var AudioCodec = "aac";
                var AudioBitrate = 128;

                StringBuilder sb = new StringBuilder();
                // -y overwrites an existing output file without prompting. -rtbufsize enlarges the
                // real-time buffer ffmpeg uses for the live dshow input.
                sb.Append("-y ");
                sb.Append("-rtbufsize 100M ");

                // No trailing space here, so an ":audio=..." suffix can join it into a single
                // dshow input spec, for example
                // video="screen-capture-recorder":audio="virtual-audio-capturer".
                VideoInput = $"-f dshow -framerate {FPS} -i video=\"{SourceVideoDevice}\"";


                if (AudioAvailable)
                {
                    sb.Append($"{VideoInput}");

                    // The comparison ignores case. For "none", only the separating space is added,
                    // so the dshow input carries video only.
                    if (audioDeviceSelected.ToUpper().Equals("none".ToUpper()))
                    {
                        sb.Append(" ");
                    }
                    else if (audioDeviceSelected.ToUpper().Equals("loopback".ToUpper()))
                    {
                        sb.Append($":audio=\"{SourceAudioDevice}\" ");
                    }
                    else
                    {
                        // Any other name is passed through verbatim inside quotes as the dshow
                        // audio device.
                        sb.Append($":audio=\"{audioDeviceSelected}\" ");
                    }
                }
                else
                {
                    sb.Append($"{VideoInput} ");
                }


                if (!AudioAvailable)
                {
                    // When no audio device is available, a second input from lavfi generates a
                    // silent stereo 44.1 kHz source.
                    sb.AppendFormat($"-f lavfi -i anullsrc=channel_layout=stereo:sample_rate=44100 ");
                }

                sb.AppendFormat($"-c:v {VideoCodec} ");
                sb.AppendFormat($"-r {FPS} ");
                sb.AppendFormat($"-preset {Preset} ");
                sb.AppendFormat($"-tune zerolatency ");
                sb.AppendFormat($"-crf {CRF} ");
                sb.AppendFormat($"-pix_fmt {PixelFormat} ");
                // -s sets the encoded frame size to the adjusted width and height, for example
                // 1920x600 for a 3840x1200 capture.
                sb.AppendFormat($"-s {width}x{height} ");
                sb.Append("-movflags +faststart ");


                if (AudioAvailable)
                {
                    // Audio encoding options are added only when AudioAvailable is true. The
                    // bitrate is written as 128k.
                    sb.AppendFormat($"-c:a {AudioCodec} -strict -2 -ac 2 -b:a {AudioBitrate}k ");
                }
                // The output path goes last and is quoted so paths containing spaces stay one
                // argument.
                sb.Append($"\"{fileName}\"");


                CaptureCommand = sb.ToString();
            }
            catch (Exception e)
            {
                Utilityhelper.WriteToLogFile(" GetFFmpegArgs==" + e.Message + e.StackTrace, true, true, Utilityhelper.LogType.Error);
                CaptureCommand = string.Empty;
            }

            return CaptureCommand;
        }

    }


}
