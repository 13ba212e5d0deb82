// Stand-in for the AForge.NET libraries (not served): AForge.Video, AForge.Video.FFMPEG,
// AForge.Video.DirectShow, AForge.Controls and AForge.Imaging.Filters, only the members that the
// recording code uses. It has no encoder and no camera: the device list is empty, and opening a
// video file or starting a camera throws VideoException, which the callers log and report.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AForge.Video
{
    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);

    public class NewFrameEventArgs : EventArgs
    {
        public NewFrameEventArgs(Bitmap frame)
        {
            Frame = frame;
        }

        public Bitmap Frame { get; private set; }
    }

    public class VideoSourceErrorEventArgs : EventArgs
    {
        public VideoSourceErrorEventArgs(string description)
        {
            Description = description;
        }

        public string Description { get; private set; }
    }

    public class VideoException : Exception
    {
        public VideoException(string message) : base(message)
        {
        }
    }

    public class ScreenCaptureStream
    {
    }
}

namespace AForge.Video.FFMPEG
{
    public enum VideoCodec
    {
        H264
    }

    public enum AudioCodec
    {
        AAC
    }

    public class VideoFileWriter : IDisposable
    {
        internal const string NoEncoder = "The AForge FFMPEG encoder is not part of this build.";

        /// <summary>
        /// Always false here, whereas the AForge writer reports true after a successful Open.
        /// </summary>
        public bool IsOpen { get { return false; } }

        public void Open(string fileName, int width, int height, int frameRate, VideoCodec codec, int bitRate)
        {
            throw new VideoException(NoEncoder);
        }

        public void Open(string fileName, int width, int height, int frameRate, VideoCodec codec, int bitRate, AudioCodec audioCodec, int audioBitRate, int sampleRate, int channels)
        {
            throw new VideoException(NoEncoder);
        }

        public void WriteVideoFrame(Bitmap frame, TimeSpan timestamp)
        {
            throw new VideoException(NoEncoder);
        }

        public void WriteAudioFrame(byte[] buffer)
        {
            throw new VideoException(NoEncoder);
        }

        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    public class VideoFileReader
    {
        public void Open(string fileName)
        {
            throw new VideoException(VideoFileWriter.NoEncoder);
        }

        public Bitmap ReadVideoFrame()
        {
            throw new VideoException(VideoFileWriter.NoEncoder);
        }
    }
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11d0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; set; }

        public string MonikerString { get; set; }
    }

    /// <summary>
    /// The DirectShow devices of a category: none in this stand-in.
    /// </summary>
    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
        }
    }

    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        public event NewFrameEventHandler NewFrame;

        public Size DesiredFrameSize { get; set; }

        public void Start()
        {
            throw new VideoException("No camera access in this build.");
        }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }
    }
}

namespace AForge.Controls
{
    public class VideoSourcePlayer : IDisposable
    {
        /// <summary>
        /// Always false here, unlike the AForge player, which reports true while its video source
        /// runs.
        /// </summary>
        public bool IsRunning { get { return false; } }

        public void SignalToStop()
        {
        }

        public void WaitForStop()
        {
        }

        public void Dispose()
        {
        }
    }
}

namespace AForge.Imaging.Filters
{
    public class Crop
    {
        public Crop(Rectangle rect)
        {
        }
    }
}
