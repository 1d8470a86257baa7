/*
 * Abstract base that gives view models INotifyPropertyChanged support; derived classes call
 * NotifyPropertyChanged with the property's name.
 */
using System.ComponentModel;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils
{
	public abstract class ViewModelBase<T> : INotifyPropertyChanged
	{
		#region INotifyPropertyChanged Implementation

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void NotifyPropertyChanged(string propertyName)
		{
			// The handler is copied into a local first, so a handler removed on another thread
			// between the null check and the call cannot cause a null invocation.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
