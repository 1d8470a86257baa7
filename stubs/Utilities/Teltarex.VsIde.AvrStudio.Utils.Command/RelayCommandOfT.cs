// Stand-in for the IDE (Teltarex Studio host): a command that runs an action on its parameter, from the IDE's Utilities assembly.
using System;
using System.Windows.Input;

namespace Teltarex.VsIde.AvrStudio.Utils.Command
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _execute;

        public RelayCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException("execute");
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>A parameter of another type is passed on as default(T).</summary>
        public void Execute(object parameter)
        {
            _execute(parameter is T ? (T)parameter : default(T));
        }
    }
}
