/*
 * Adapts an Action and an optional Func<bool> to WPF's ICommand, ignoring the command parameter.
 */
namespace Asf.SourceControlManager.UI.ViewModelUtils
{
    using System;
    using System.Diagnostics;    
    using System.Windows.Input;
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;
        public RelayCommand(Action execute)
            : this(execute, null)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute)
        {
            // The execute action is required, while canExecute may be null.
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <summary>
        /// Subscribing hands the handler to CommandManager.RequerySuggested, so WPF asks CanExecute
        /// again on its own requery cycles rather than on an explicit raise.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // A null predicate makes the command always executable.
            return this.canExecute == null || this.canExecute();
        }

        public void Execute(object parameter)
        {
            this.execute();
        }
    }
}
