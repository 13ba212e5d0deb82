/*
 * Hosts a video player whose playback is driven by a media element, a seek slider, a progress bar
 * and play, rewind and forward buttons. Setting a non-empty VideoSource creates a one-second timer
 * and starts playback. Each timer tick copies the media position, in whole seconds, into
 * SeekBarValue and TimeElapsed, and the slider and buttons write SeekBarValue back to the media
 * position. When the media ends, the CloseMediaElement event resets the player to zero and closes
 * the media.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using SimpleShareWPF.Helpers;

namespace SimpleShareWPF.VideoMediaPlayer
{
    /// <summary>
    /// Interaction logic for VideoMediaPlayer.xaml
    /// </summary>
    public partial class VideoMediaPlayer : UserControl, System.ComponentModel.INotifyPropertyChanged
    {
        #region Parameters Declaration

        /// <summary>
        /// Attached string property holding the media path; its change callback creates the timer
        /// and starts playback whenever the new value is not null or empty.
        /// </summary>
        public static readonly DependencyProperty VideoSourceProperty =
                DependencyProperty.RegisterAttached("VideoSource", typeof(string), typeof(VideoMediaPlayer), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnVideoSourceChangedCallBack)));

        /// <summary>
        /// Dependecy property for video width
        /// </summary>
        public static readonly DependencyProperty MediaElementWidthProperty =
                DependencyProperty.RegisterAttached("MediaElementWidth", typeof(double), typeof(VideoMediaPlayer), new FrameworkPropertyMetadata((double)0));

        /// <summary>
        /// Created only when a non-empty VideoSource is set, so it stays null until then; PlayVideo
        /// and the button handlers reach it only after that check.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// True while the slider thumb is held, so timer ticks do not move the thumb under the
        /// user.
        /// </summary>
        bool isDragging = false;
        TimeSpan _timeElapsed;
        TimeSpan _totalTime;
        /// <summary>
        /// Playback position in seconds, shared by the slider, the timer and the rewind and forward
        /// steps.
        /// </summary>
        double _seekBarValue;
        bool _isPlaying = false;

        public delegate void MediaElementCloseEventHandler();
        public event MediaElementCloseEventHandler CloseMediaElement;
        #endregion Parameters Declaration

        #region Constructor

        public VideoMediaPlayer()
        {
            InitializeComponent();
            IsPlaying = false;

            // Removing before adding leaves exactly one subscription, and it also makes
            // CloseMediaElement non-null before MediaEnded can raise it.
            CloseMediaElement -= OnCloseMediaElement;
            CloseMediaElement += OnCloseMediaElement;
        }

        #endregion Constructor

        #region Dependency Property

        public string VideoSource
        {
            get
            {
                return (string)GetValue(VideoSourceProperty);
            }
            set
            {
                SetValue(VideoSourceProperty, value);
            }
        }

        /// <summary>
        /// Width of the video
        /// </summary>
        public double MediaElementWidth
        {
            get
            {
                return (double)GetValue(MediaElementWidthProperty);
            }
            set
            {
                SetValue(MediaElementWidthProperty, value);
            }
        }

        #endregion Dependency Property

        #region Properties

        public bool IsPlaying
        {
            get
            {
                return _isPlaying;
            }
            set
            {
                // Notifies only on a real change, unlike the time and seek properties, which
                // notify on every set.
                if (_isPlaying != value)
                {
                    _isPlaying = value;
                    NotifyPropertyChanged("IsPlaying");
                }
            }
        }

        public TimeSpan TimeElapsed
        {
            get
            {
                return _timeElapsed;
            }
            set
            {
                _timeElapsed = value;
                NotifyPropertyChanged("TimeElapsed");
            }
        }

        public TimeSpan TotalTime
        {
            get
            {
                return _totalTime;
            }
            set
            {
                _totalTime = value;
                NotifyPropertyChanged("TotalTime");
            }
        }

        public double SeekBarValue
        {
            get
            {
                return _seekBarValue;
            }
            set
            {
                _seekBarValue = value;
                NotifyPropertyChanged("SeekBarValue");
            }
        }

        #endregion Properties

        #region Method Definition

        private static void OnVideoSourceChangedCallBack(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            VideoMediaPlayer player = d as VideoMediaPlayer;
            player.OnVideoSourceChangedCallBack(e);
        }

        private void OnVideoSourceChangedCallBack(DependencyPropertyChangedEventArgs e)
        {
            string newValue = e.NewValue as string;
            if(!string.IsNullOrEmpty(newValue))
            {
                // The timer is built here rather than in the constructor, so it exists only once a
                // source is known.
                timer = new System.Windows.Threading.DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(1);
                timer.Tick += timer_Tick;
                //Load media
                PlayVideo();
            }
        }

        void timer_Tick(object sender, EventArgs e)
        {
            // Position is rounded to whole seconds, so 12.6 s becomes 13 for both the slider and
            // the elapsed time.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!isDragging)
                {
                    double sliderValue = Math.Round(MediaEL.Position.TotalSeconds, 0);
                    SeekBarValue = sliderValue;
                    TimeElapsed = TimeSpan.FromSeconds(sliderValue);
                }
            }));
        }

        public void OnCloseMediaElement()
        {
            try
            {
                if (MediaEL != null)
                {
                    // Stopping the timer first keeps a pending tick from putting the old position
                    // back after the reset to zero.
                    if (timer != null)
                        timer.Stop();

                    IsPlaying = false;

                    SeekBarValue = 0;
                    TimeElapsed = TimeSpan.Zero;
                    MediaEL.Close();
                    // Applies the zeroed SeekBarValue so the next play starts from the beginning.
                    SetMediaPositionToSeekBarValue();
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("VideoMediaPlayer.OnCloseMediaElement:" + ex.StackTrace, true, true, Utilityhelper.LogType.Error);
            }
        }

        #region Media Methods

        private void MediaEL_MediaOpened(object sender, RoutedEventArgs e)
        {
            // Slider and progress bar maxima are in seconds to match SeekBarValue; LargeChange of
            // 10 is the step used by rewind and forward.
            if (MediaEL.NaturalDuration.HasTimeSpan)
            {
                TimeSpan timespan = MediaEL.NaturalDuration.TimeSpan;
                SeekBar.Maximum = timespan.TotalSeconds;
                SeekBar.LargeChange = 10;

                //Show the slider traveling as the video is being played
                ProgressBarControl.Maximum = timespan.TotalSeconds;
                ProgressBarControl.LargeChange = 10;
                TotalTime = TimeSpan.FromSeconds(timespan.TotalSeconds);
            }
            // Starts even when the duration is unknown, so ticks still report the elapsed
            // position.
            timer.Start();
        }

        private void SeekBar_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            isDragging = true;
            // Pausing while dragging keeps playback from fighting the thumb; DragCompleted then
            // seeks to the released value and resumes.
            PauseVideo();
        }

        private void SeekBar_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            isDragging = false;
            SetMediaPositionToSeekBarValue();
            PlayVideo();
        }

        private void SeekBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A click jumps to the slider value: pause, move the media there, then resume.
            PauseVideo();
            SetMediaPositionToSeekBarValue();
            PlayVideo();
        }

        #endregion Media Methods

        private void MediaEL_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Raises the event wired to OnCloseMediaElement in the constructor, which stops the
            // timer and rewinds to zero.
            CloseMediaElement();
        }

        /// <summary>
        /// Toggles between pause and play; clicks are ignored until a source is set.
        /// </summary>
        private void btnPlay_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(VideoSource))
            {
                if (IsPlaying)
                {
                    PauseVideo();
                }
                else
                {
                    PlayVideo();
                }
            }
        }

        private void PauseVideo()
        {
            // IsPlaying is cleared even when the media cannot pause; the timer is stopped only
            // after an actual pause.
            IsPlaying = false;
            if (MediaEL.CanPause)
            {
                MediaEL.Pause();
                timer.Stop();
            }
        }

        private void PlayVideo()
        {
            // Deferred through the dispatcher so it runs after any pending layout or open work on
            // the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(VideoSource))
                {
                    // When the slider sits exactly at the end, playback restarts from zero; for
                    // example, with a 95 s clip and SeekBarValue 95 the position is reset to 0
                    // first.
                    if (MediaEL.NaturalDuration.HasTimeSpan && SeekBarValue == MediaEL.NaturalDuration.TimeSpan.TotalSeconds)
                    {
                        SeekBarValue = 0;
                        SetMediaPositionToSeekBarValue();
                    }

                    timer.Start();
                    MediaEL.Play();
                    IsPlaying = true;
                }
            }));
        }

        private void btnRewind_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(VideoSource))
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (MediaEL.NaturalDuration.HasTimeSpan)
                    {
                        // Steps back by LargeChange and clamps at zero: 25 becomes 15, while 7
                        // becomes 0.
                        if (SeekBarValue - SeekBar.LargeChange >= 0)
                        {
                            SeekBarValue = SeekBarValue - SeekBar.LargeChange;
                        }
                        else
                        {
                            SeekBarValue = 0;
                        }
                        SetMediaPositionToSeekBarValue();
                        PlayVideo();
                    }
                }));
            }
        }

        private void btnForword_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!string.IsNullOrEmpty(VideoSource))
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (MediaEL.NaturalDuration.HasTimeSpan)
                    {
                        // Steps forward by LargeChange and clamps at the duration: with 95 s
                        // total, 90 becomes 95 rather than 100.
                        if (SeekBarValue + SeekBar.LargeChange <= MediaEL.NaturalDuration.TimeSpan.TotalSeconds)
                        {
                            SeekBarValue = SeekBarValue + SeekBar.LargeChange;
                        }
                        else
                        {
                            SeekBarValue = MediaEL.NaturalDuration.TimeSpan.TotalSeconds;
                        }
                        SetMediaPositionToSeekBarValue();
                        // Calls Play directly instead of PlayVideo, which would restart from zero
                        // when the value equals the duration after the clamp above.
                        MediaEL.Play();//Wpf Media bug
                        IsPlaying = true;
                        timer.Start();
                    }
                }));
            }
        }

        private void SetMediaPositionToSeekBarValue()
        {
            // SeekBarValue is in seconds, so 42.0 sets the position to 00:00:42.
            MediaEL.Position = TimeSpan.FromSeconds(SeekBarValue);
        }

        private void MediaEL_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reads the width values into locals only; no field or property is changed here.
            double videoWidth = MediaElementWidth;
            double mediaElWidth = MediaEL.Width;
            int actaulWidth = MediaEL.NaturalVideoWidth;
        }

        #endregion Method Definition

        #region INotifyProperty Changed

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills the name when a setter calls this without an argument; the
        /// properties above pass their names explicitly.
        /// </summary>
        public void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName]string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property));
            }
        }

        #endregion INotifyProperty Changed
    }
}
