/*
 * Wraps a delegate as a WPF ICommand whose Execute hands the command parameter to the action as T,
 * with an optional predicate deciding whether it can run.
 */
using System;
using System.Diagnostics;
using System.Windows.Input;
using Asf.Service.Interface;

namespace Fdk.Ui.ViewModelUtils
{
    public class RelayCommand<T> : ICommand where T : EventArgs
    {
        private readonly Action<T> execute;

        /// <summary>
        /// Optional; when null, the command can always execute.
        /// </summary>
        private readonly Func<bool> canExecute;

        public RelayCommand(Action<T> execute) : this(execute, null)
        {
        }

        public RelayCommand(Action<T> execute, Func<bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            // Subscribing to RequerySuggested lets WPF run CanExecute again whenever it re-queries
            // commands, with no manual raise needed.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // ReSharper disable once ArrangeRedundantParentheses
            return canExecute == null || (canExecute());
        }

        public void Execute(object parameter)
        {
            // The as-cast passes null when the parameter is null or not a T, so the action must
            // accept null.
            execute(parameter as T);
        }
    }
}
