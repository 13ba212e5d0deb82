using SimpleShareWPF.Video_Annotation;
using System.Windows;

namespace SimpleShareWPF
{
    /// <summary>
    /// Progress of the video editor's render (FinishVideo); when it is done the editor goes on
    /// with the rendered video.
    /// </summary>
    public partial class FinishProcessing : Window
    {
        private MS_VideoEditor videoEditor;

        public FinishProcessing(MS_VideoEditor videoEditor)
        {
            InitializeComponent();
            this.videoEditor = videoEditor;
        }

        /// <summary>
        /// total and current are the video's duration and the time rendered so far, in ticks.
        /// </summary>
        public void finishProcessing(string message, double total, double current)
        {
            txtmsg.Text = message;
            progressBar.IsIndeterminate = false;
            progressBar.Maximum = total;
            progressBar.Value = current;
        }

        public void finishDoneProcessing(string message, double total, double current)
        {
            finishProcessing(message, total, current);
            Close();
            videoEditor.videoPlayerCanvas.VideoRendered();
        }
    }
}
