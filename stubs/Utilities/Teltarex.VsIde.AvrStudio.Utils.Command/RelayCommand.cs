// Stand-in for the IDE (Teltarex Studio host): a command that runs an action, from the IDE's Utilities assembly.
using System;
using System.Windows.Input;

namespace Teltarex.VsIde.AvrStudio.Utils.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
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

        public void Execute(object parameter)
        {
            _execute();
        }
    }
}
