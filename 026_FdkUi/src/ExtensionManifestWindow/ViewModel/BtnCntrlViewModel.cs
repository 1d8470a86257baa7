/*
 * Supplies the commands behind the dialog's buttons. Save and Package first push the edited values
 * into settings through FdkManifestControlViewModel.UpdateSettings and then raise their matching
 * event, while Cancel only raises its event.
 */
using System;
using System.Windows.Input;
using Fdk.Ui.ViewModelUtils;

namespace Fdk.Ui.ExtensionManifestWindow.ViewModel
{
	public class BtnCntrlViewModel
	{
		private readonly FdkManifestControlViewModel _fdkManifestControlViewModel;
		
		public ICommand PackageButtonClick { get; set; }
		public ICommand SaveButtonClick { get; set; }
		public ICommand CancelButtonClick { get; set; }

		public BtnCntrlViewModel(FdkManifestControlViewModel fdkManifestControlContrlViewModel)
		{
			SaveButtonClick = new RelayCommand<EventArgs>(SaveButtonClickHandler,CanExeute);
			PackageButtonClick = new RelayCommand<EventArgs>(PackageButtonClickHandler,CanExeute);
			CancelButtonClick = new RelayCommand<EventArgs>(CancelButtonClickHandler);
			_fdkManifestControlViewModel = fdkManifestControlContrlViewModel;
		}

		/// <summary>
		/// Save and Package can run only while NoOfErrors is 0; Cancel is created without this
		/// check, so it can always run.
		/// </summary>
		public bool CanExeute()
		{
			return _fdkManifestControlViewModel.NoOfErrors == 0;
		}

		private void SaveButtonClickHandler(EventArgs obj)
		{
			_fdkManifestControlViewModel.UpdateSettings();
			if (SaveButtonClicked != null)
			{
				SaveButtonClicked(this, new EventArgs());
			}
		}

		private void PackageButtonClickHandler(EventArgs obj)
		{
			// Settings are saved before the event is raised, so listeners such as the hosting
			// window act on an already written manifest.
			_fdkManifestControlViewModel.UpdateSettings();
			if (PackageButtonClicked != null)
			{
				PackageButtonClicked(this, new EventArgs());
			}
		}

		private void CancelButtonClickHandler(EventArgs obj)
		{
			if (CancelButtonClicked != null)
			{
				CancelButtonClicked(this, new EventArgs());
			}
		}

		public event EventHandler SaveButtonClicked;
		public event EventHandler PackageButtonClicked;
		public event EventHandler CancelButtonClicked;
	}
}
