/*
 * Shows a short countdown over a given screen rectangle, then closes itself. The four-argument
 * constructor stores the bounds, and the Loaded handler applies them, sets the count to 3 and
 * starts a one-second DispatcherTimer. Each tick lowers the count through CountdownValue, which
 * raises PropertyChanged for the bound display. At zero the timer stops and the window closes.
 */
using SimpleShareWPF.Helpers;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace SimpleShareWPF.VideoRecording.VideoRecordingRectangle
{
    /// <summary>
    /// Interaction logic for CountdownTimerWindow.xaml
    /// which is used to display a countdown beeore recording starts
    /// 
    /// </summary>
    public partial class CountdownTimerWindow : Window, INotifyPropertyChanged
    {


        /// <summary>
        /// Bounds are held here by the constructor and applied only once the window has loaded.
        /// </summary>
        private double W_Top;
        private double W_Left;
        private double W_Height;
        private double W_Width;

        /// <summary>
        /// This constructor attaches nothing to Loaded, so no bounds are applied and no countdown
        /// starts on its own.
        /// </summary>
        public CountdownTimerWindow()
        {
            InitializeComponent();

         }

       	/// <summary>
	    ///  Window used to show the countdown for the video recording start time
	    /// </summary>
	    public CountdownTimerWindow(double top, double left, double height, double width)
	    {
		    InitializeComponent();
            W_Top = top;
	        W_Left = left;
	        W_Height = height;
	        W_Width = width;
            // Removing before adding leaves exactly one subscription to Loaded.
            Loaded -= OnCountdownTimerWindowLoaded;
            Loaded += OnCountdownTimerWindowLoaded;
        }

	    private void OnCountdownTimerWindowLoaded(object sender, RoutedEventArgs e)
	    {
	        Top = W_Top;
	        Left = W_Left;
	        Height = W_Height;
	        Width = W_Width;

	        // With a one-second interval, ticks give 2, 1, then 0, so the window closes about
	        // three seconds after loading.
	        CountdownValue = 3;
	        StartTimer();
	    }

	    internal void StartTimer()
	    {
	        try
	        {
	            // DispatcherTimer ticks run on the UI thread, so the property update and Close
	            // happen there.
	            var timer = new DispatcherTimer
	            {
	                Interval = TimeSpan.FromSeconds(1)
	            };
	            timer.Tick += (sender, args) =>
	            {
	                
	                CountdownValue = CountdownValue - 1;

	                if (CountdownValue == 0)
	                {
	                    timer.Stop();
	                    this.Close();
	                }

	            };
	            timer.Start();
	        }
	        catch (Exception ex)
	        {
	            Utilityhelper.WriteToLogFile(
	                "CountdownTimerWindow StartTimer ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
	        }
	    }

	    #region Public Properties
        /// <summary>
        /// the timer value to be displayed, this value is a countdown clock value before recording stars
        /// </summary>
        public int CountdownValue
        {
            get
            {
                return _countdownValue;
            }
            set
            {
                _countdownValue = value;
                    // Zero is never announced, so the display still shows 1 when the window closes
                    // on that same tick.
                    if(value != 0) NotifyPropertyChanged();
            }
        }

        #region Field
        private int _countdownValue;
        #endregion

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        #region Notifyproperty change
        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion

    }
}
