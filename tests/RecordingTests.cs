using System.Drawing;
using Microsoft.Win32;
using SimpleShareWPF.VideoRecording.Helper;
using Xunit;

namespace SimpleShare.Tests
{
    /// <summary>The ffmpeg command lines that GetCommands_FFMPEG builds for a screen recording.</summary>
    public class RecordingTests
    {
        private static string Command(Rectangle area, string audioDevice, bool audio)
        {
            return new GetCommands_FFMPEG().GetCommands(area, true, @"C:\Temp\0.mp4", audioDevice, audio);
        }

        [Fact]
        public void WithoutAudioASilentSourceIsTheSecondInputAndTheSizeIsRoundedToFour()
        {
            // 1366x767 is rounded down to multiples of four, giving 1364x764. With no audio, a
            // silent anullsrc is the second input.
            Assert.Equal("-y -rtbufsize 100M -f dshow -framerate 60 -i video=\"screen-capture-recorder\" "
                + "-f lavfi -i anullsrc=channel_layout=stereo:sample_rate=44100 -c:v libx264 -r 60 -preset ultrafast "
                + "-tune zerolatency -crf 28 -pix_fmt yuv420p  -s 1364x764 -movflags +faststart \"C:\\Temp\\0.mp4\"",
                Command(new Rectangle(10, 20, 1366, 767), string.Empty, false));
        }

        [Fact]
        public void LoopbackRecordsTheSystemSoundThroughTheAudioCapturerInTheSameInput()
        {
            string command = Command(new Rectangle(0, 0, 800, 600), "LOOPBACK", true);

            // The loopback device's sound comes through virtual-audio-capturer in the same dshow
            // input.
            Assert.Contains("-i video=\"screen-capture-recorder\":audio=\"virtual-audio-capturer\" -c:v", command);
            Assert.Contains("-c:a aac -strict -2 -ac 2 -b:a 128k \"C:\\Temp\\0.mp4\"", command);
            Assert.DoesNotContain("anullsrc", command);
        }

        [Fact]
        public void AMicrophoneIsNamedAndNoneAddsNoAudioInput()
        {
            Assert.Contains(":audio=\"Microphone (USB Audio)\" -c:v", Command(new Rectangle(0, 0, 800, 600), "Microphone (USB Audio)", true));

            // "none" adds no audio input and no silent source.
            string none = Command(new Rectangle(0, 0, 800, 600), "none", true);
            Assert.Contains("-i video=\"screen-capture-recorder\" -c:v", none);
            Assert.DoesNotContain(":audio=", none);
            Assert.DoesNotContain("anullsrc", none);
        }

        [Fact]
        public void ALargeAreaIsScaledIntoFullHdAndTheRecorderGetsTheWholeArea()
        {
            // 3840x1200 is scaled to fit 1920x1080 by min(1920/3840, 1080/1200) = 0.5, giving
            // 1920x600.
            string command = Command(new Rectangle(-1920, 0, 3840, 1200), string.Empty, false);

            Assert.Contains("-s 1920x600 ", command);
            // The recorder's registry key gets the whole unscaled area and its origin.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\screen-capture-recorder"))
            {
                Assert.Equal(-1920, key.GetValue("start_x"));
                Assert.Equal(3840, key.GetValue("capture_width"));
                Assert.Equal(1200, key.GetValue("capture_height"));
                Assert.Equal(1, key.GetValue("capture_mouse_default_1"));
            }
        }

        [Fact]
        public void AudioWithoutADeviceNameGivesNoCommand()
        {
            // Audio requested with no device name gives no command at all.
            Assert.Equal(string.Empty, Command(new Rectangle(0, 0, 800, 600), null, true));
        }
    }
}
