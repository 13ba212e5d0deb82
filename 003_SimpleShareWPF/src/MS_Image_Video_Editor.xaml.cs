/*
 * Code-behind for a WPF window that loads its XAML layout and exposes two public mode fields: one
 * picks images or videos, the other picks playing or annotating video.
 */
using AForge.Video.FFMPEG;
using Microsoft.Win32;
using System.Drawing;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using Point = System.Windows.Point;

namespace SimpleShareWPF
{
    public partial class MS_Image_Video_Editor : Window
    {
        public enum SelctedMode
        {
            Images,
            Videos
        }

        public enum VideoMode
        {
            Play,
            Annotation
        }

        /// <summary>
        /// Plain public fields with no change notification, so readers see only the current value;
        /// they start as Images and Play.
        /// </summary>
        public SelctedMode SELECTMODE = SelctedMode.Images;
        public VideoMode VIDEOMODE = VideoMode.Play;

        public MS_Image_Video_Editor()
        {
            InitializeComponent();
        }
    }
}
