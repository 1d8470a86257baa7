/*
 * Base for view models that raises PropertyChanged for a named property.
 */
using System.ComponentModel;
using Asf.Service.Interface;

namespace Fdk.Ui.ViewModelUtils
{
    public abstract class ViewModelBase<T> : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler first avoids a null call if the last subscriber leaves after the
            // check.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
