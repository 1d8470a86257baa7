/*
 * Groups the manifest editor's view model with a button-bar view model created here from it, so
 * both share one instance.
 */
namespace Fdk.Ui.ExtensionManifestWindow.ViewModel
{
	public class FdkManifestMainViewModel
	{
		public FdkManifestMainViewModel(FdkManifestControlViewModel fdkManifestControlViewModel)
		{
			FdkManifestControlViewModel = fdkManifestControlViewModel;
			BtnCtrlViewModel = new BtnCntrlViewModel(this.FdkManifestControlViewModel);
		}

		public BtnCntrlViewModel BtnCtrlViewModel { get; set; }

		public FdkManifestControlViewModel FdkManifestControlViewModel { get; set; }
	}
}
