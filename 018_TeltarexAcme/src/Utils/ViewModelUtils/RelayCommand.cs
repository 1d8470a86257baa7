/*
 * Turns a pair of delegates into a WPF ICommand whose parameter is passed on as T.
 */
using System;
using System.Windows.Input;

namespace Teltarex.Acme.Utils.ViewModelUtils
{
    public class RelayCommand<T> : ICommand where T : class
    {
        private readonly Action<T> _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action<T> execute, Func<bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Linking to RequerySuggested makes WPF ask CanExecute again whenever it re-checks its
            // commands, so no manual raise is needed.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            // A parameter that is not a T reaches the action as null.
            _execute(parameter as T);
        }
    }
}
