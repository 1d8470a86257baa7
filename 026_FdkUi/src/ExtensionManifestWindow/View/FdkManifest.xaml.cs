/*
 * Hosts the manifest editor and an OK/Cancel button bar in one window, both bound to a
 * FdkManifestMainViewModel built from the given control view model. Button clicks flow from
 * BtnCntrlViewModel events into this window. The window sets its dialog result, closes, and then
 * raises its own PackageButtonClicked or CancelButtonClicked event for callers. A command binding
 * also opens Visual Studio help for the view model's HelpIndexTerm.
 */
using System;
using Asf.Service.Interface;
using Fdk.DataProvider;
using Fdk.Ui.ExtensionManifestWindow.ViewModel;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.VSHelp;

namespace Fdk.Ui.ExtensionManifestWindow.View
{
	/// <summary>
	/// This is the main Window which hosts and connects all user-controls
	/// </summary>
	[ExcludeFromCoverage]
	public partial class FdkManifest
	{
		private readonly FdkManifestMainViewModel _fdkManifestMainViewModel;

		public event EventHandler PackageButtonClicked;
		public event EventHandler CancelButtonClicked;

		public FdkManifest(FdkManifestControlViewModel fdkManifestControlViewModel)
		{
			InitializeComponent();
 			_fdkManifestMainViewModel = new FdkManifestMainViewModel(fdkManifestControlViewModel);
			DataContext = _fdkManifestMainViewModel;
			_fdkManifestMainViewModel.BtnCtrlViewModel.PackageButtonClicked += BtnCtrlViewModel_PackageButtonClicked;
			_fdkManifestMainViewModel.BtnCtrlViewModel.CancelButtonClicked += BtnCtrlViewModel_CancelButtonClicked;

			var fdkManifestUserControl = new FdkManifestUserControl(_fdkManifestMainViewModel.FdkManifestControlViewModel);
			var okCancelUserControl = new OkCancelUserControl(_fdkManifestMainViewModel.BtnCtrlViewModel);
			// Children are added in this order, so the manifest editor sits before the button bar
			// in the panel.
			HostPanel.Children.Add(fdkManifestUserControl);
			HostPanel.Children.Add(okCancelUserControl);
		}

		private void BtnCtrlViewModel_PackageButtonClicked(object sender, EventArgs e)
		{
			DialogResult = true;
			// The window is closed before the event fires, so subscribers run after the dialog is
			// gone and DialogResult already holds true.
			Close();
			if (PackageButtonClicked != null)
			{
				PackageButtonClicked(this, new EventArgs());
			}
		}

		private void BtnCtrlViewModel_CancelButtonClicked(object sender, EventArgs e)
		{
			DialogResult = false;
			Close();
			if (CancelButtonClicked != null)
			{
				CancelButtonClicked(this, new EventArgs());
			}
		}

		/// <summary>
		/// Executed only by Help dialog
		/// </summary>
		private void CommandBindingExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
		{
			// Nothing happens when the term is null or empty, or when the help service cannot be
			// obtained.
			if (!string.IsNullOrEmpty(_fdkManifestMainViewModel.FdkManifestControlViewModel.HelpIndexTerm) )
			{
				var help = (Help) Package.GetGlobalService(typeof(SVsHelp));
				if (help != null)
				{
					help.DisplayTopicFromF1Keyword(_fdkManifestMainViewModel.FdkManifestControlViewModel.HelpIndexTerm);
				}
			}
		}
	}
}
