/*
 * An ICommand that hands Execute and CanExecute on to the delegates it was built with. WPF asks
 * CanExecute again whenever the CommandManager suggests a requery.
 */
using System;
using System.Windows.Input;

namespace Resources.Helpers
{
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        /// <param name="execute">Runs on Execute.</param>
        /// <param name="canExecute">Decides CanExecute; with none the command can always run.</param>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
