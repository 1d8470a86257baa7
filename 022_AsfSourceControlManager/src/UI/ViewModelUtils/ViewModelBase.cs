namespace Asf.SourceControlManager.UI.ViewModelUtils
{
    using System;
    using System.Linq;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// This is an implementation of INotifyPropertyChanged. All ViewModels should be derived from this model.
    /// </summary>
    /// <typeparam name="T">Type of the class derived from ViewModelBase - for down casting</typeparam>
    public abstract  class ViewModelBase<T> :  INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name. Nothing is raised when no handler is
        /// attached.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
 
}
