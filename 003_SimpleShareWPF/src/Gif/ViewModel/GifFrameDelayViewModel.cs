/*
 * Holds an integer delay value and exposes view-bound commands: two step the value by one, and one
 * hides the window passed as the command parameter. Each assignment through the FrameDelay setter
 * raises PropertyChanged for bindings and then FrameDelayChanged for other listeners. Each command
 * is created on its first get and cached afterwards.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace SimpleShareWPF.Gif.ViewModel
{
    public class GifFrameDelayViewModel : INotifyPropertyChanged
    {
        private int _frameDelay = 0;

        private RelayCommand _windowMinimizeCommand;

        private RelayCommand _increaseFrameDelayCommand;

        private RelayCommand _decreaseFrameDelayCommand;

        public event EventHandler FrameDelayChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand WindowMinimizeCommand
        {
            get
            {
                return _windowMinimizeCommand ?? (_windowMinimizeCommand = new RelayCommand(param =>
                {
                    // The parameter must be a Window. Hide keeps the window alive rather than
                    // closing it.
                    var window = (Window)param;
                    window.Hide();
                }));
            }
        }

        public ICommand IncreaseFrameDelayCommand
        {
            get
            {
                return _increaseFrameDelayCommand ?? (_increaseFrameDelayCommand = new RelayCommand(param =>
                {
                    FrameDelay = FrameDelay + 1;
                }));
            }
        }

        public ICommand DecreaseFrameDelayCommand
        {
            get
            {
                return _decreaseFrameDelayCommand ?? (_decreaseFrameDelayCommand = new RelayCommand(param =>
                {
                    // No lower bound is applied, so decreasing from 0 gives -1.
                    FrameDelay = FrameDelay - 1;
                }));
            }
        }

        /// <summary>  
        ///  FrameDelay of GifFrame.
        /// </summary>  
        public int FrameDelay
        {
            get { return _frameDelay; }
            set
            {
                // There is no equality check, so assigning the current value still raises both
                // events.
                _frameDelay = value;
                NotifyPropertyChanged();
                // This runs after the value is stored, so FrameDelayChanged handlers read the new
                // delay. They receive null event arguments.
                OnFrameChanged();
            }
        }

        private void OnFrameChanged()
        {
            FrameDelayChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Notifies observers of the specified property.
        /// </summary>
        /// <param name="property">The property.</param>
        public void NotifyPropertyChanged([CallerMemberName] string property = "")
        {
            // When called from the FrameDelay setter, CallerMemberName supplies "FrameDelay".
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }
    }
}
