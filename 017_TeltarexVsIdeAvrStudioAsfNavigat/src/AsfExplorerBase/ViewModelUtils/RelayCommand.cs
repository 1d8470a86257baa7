/*
 * Adapts a delegate to WPF's ICommand so model nodes can expose actions to bindings. Execute casts
 * the parameter to T with as, so a parameter of another type, or null, reaches the delegate as
 * null. CanExecute is true whenever no predicate was given.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils
{
    /// <summary>
    /// Command that hands its execution to a delegate.
    /// </summary>
    /// <typeparam name="T">Type of the command parameter.</typeparam>
    public class RelayCommand<T> : ICommand where T : EventArgs
    {
        private readonly Action<T> _execute;
        private readonly Func<bool> _canExecute;

        public RelayCommand(Action<T> execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Func<bool> canExecute)
        {
            // A null execute fails at construction instead of on first use.
            if (execute == null)
                throw new ArgumentNullException("execute");
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Handlers are attached to CommandManager.RequerySuggested, so WPF re-queries
            // CanExecute on its own triggers; this class never raises the event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter as T);
        }
    }
}
