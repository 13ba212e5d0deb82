/*
 * Wraps a delegate as a WPF ICommand so view models can bind actions to controls, with an optional
 * predicate deciding whether the command is enabled.
 */
using System;
using System.Windows.Input;

namespace SimpleShareWPF
{
    /// <summary>
    /// A class that hold reusable tasks/functions. Acts as a command.
    /// </summary>
    public class RelayCommand : ICommand
    {
        readonly Action<object> _execute;

        readonly Predicate<object> _canExecute;


        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            // A null action is rejected at construction, so Execute never calls a null delegate.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always enabled.
            return _canExecute == null || _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers join CommandManager.RequerySuggested, so WPF re-queries CanExecute on
                // its own input and focus events.
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        public void Execute(object parameter)
        {
            // CanExecute is not checked here; a call to Execute runs the action regardless of the
            // predicate.
            _execute(parameter);
        }


    }
}
