/*
 * Modal dialog for the advanced manifest options, bound directly to the same
 * FdkManifestControlViewModel as the main editor, so edits apply to it at once; OK only closes it.
 */
using System.Windows;
using Asf.Service.Interface;
using Fdk.Ui.ExtensionManifestWindow.ViewModel;

namespace Fdk.Ui.ExtensionManifestWindow.View
{
	/// <summary>
	/// Interaction logic for FdkManifestAdvancedOptionsView.xaml
	/// </summary>
	[ExcludeFromCoverage]
	public partial class FdkManifestAdvancedOptionsView 
	{
		private readonly FdkManifestControlViewModel _fdkManifestControlViewModel;

		public FdkManifestAdvancedOptionsView(FdkManifestControlViewModel fdkManifestControlViewModel)
		{
			_fdkManifestControlViewModel = fdkManifestControlViewModel;
			InitializeComponent();
			DataContext = _fdkManifestControlViewModel;
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
