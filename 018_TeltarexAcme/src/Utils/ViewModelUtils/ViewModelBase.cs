/*
 * Base for view models that tell WPF bindings which property has changed.
 */
using System.ComponentModel;

namespace Teltarex.Acme.Utils.ViewModelUtils
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
