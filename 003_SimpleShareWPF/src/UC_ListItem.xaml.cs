/*
 * Removes a list row from the video editor's item collection after a short fade-out.
 * RemoveFromList stores the editor, plays the "sb" storyboard and starts a 350 ms DispatcherTimer.
 * The timer ticks on the UI thread; its tick collapses the row and removes it from
 * listViewItemCollection. If any step throws, the error is logged and the row is removed at once.
 */
using NAudio.Wave;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.Video_Annotation;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace SimpleShareWPF
{
    /// <summary>
    /// Interaction logic for UC_ListItem.xaml
    /// </summary>
    public partial class UC_ListItem : System.Windows.Controls.UserControl
    {
        DispatcherTimer remove_timer;
        public int id { get; set; }
        public int st { get; set; }


        public bool Removing = false;

        public UC_ListItem()
        {
            InitializeComponent();
        }
        private void start_removal_timer()
        {
            try
            {
                // TryFindResource returns null when no "sb" resource is in scope; Begin then
                // throws, and the catch removes the row with no animation.
                Storyboard s = (Storyboard)TryFindResource("sb");
                s.Begin();
                // Initialize
                remove_timer = new DispatcherTimer();
                // Set to 350ms
                remove_timer.Interval = new TimeSpan(0, 0, 0, 0, 350);
                // Wire the elapsed event to a method
                remove_timer.Tick += remove_timer_Elapsed;
                // Start the timer
                remove_timer.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("start_removal_timer" + ex.Message, true, true, Utilityhelper.LogType.Error);
                // Fallback removal, so a failed animation or timer setup still takes the row out
                // of the list.
                mS_VideoEditor.listViewItemCollection.Remove(this);
            }

        }

        /// <summary>
        /// The timer is stopped on the first tick, so Remove is called only once.
        /// </summary>
        private void remove_timer_Elapsed(object sender, EventArgs e)
        {
            remove_timer.Stop();
            remove_timer.Tick -= remove_timer_Elapsed;
            try
            {
                // Zeroing the height first means the row takes no layout space at the moment it
                // leaves.
                this.Height = 0;
                mS_VideoEditor.listViewItemCollection.Remove(this);
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("start_removal_timer" + ex.Message, true, true, Utilityhelper.LogType.Error);
                mS_VideoEditor.listViewItemCollection.Remove(this);
            }

        }

        internal void RemoveFromList(MS_VideoEditor mS_VideoEditor)
        {
            try
            {
                // This is assigned before the timer starts because the tick handler and the catch
                // blocks read this property.
                this.mS_VideoEditor = mS_VideoEditor;
                start_removal_timer();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("start_removal_timer" + ex.Message, true, true, Utilityhelper.LogType.Error);
                mS_VideoEditor.listViewItemCollection.Remove(this);
            }
        }

        public MS_VideoEditor mS_VideoEditor { get; set; }
    }

}
