/*
 * Button bar control whose bindings resolve against the BtnCntrlViewModel passed in, which
 * supplies the Package, Save and Cancel commands.
 */
using System.Windows.Controls;
using Asf.Service.Interface;
using Fdk.Ui.ExtensionManifestWindow.ViewModel;

namespace Fdk.Ui.ExtensionManifestWindow.View
{
	/// <summary>
	/// Interaction logic for OkCancelUserControl.xaml
	/// </summary>
	[ExcludeFromCoverage]
	public partial class OkCancelUserControl : UserControl
	{
		public OkCancelUserControl(BtnCntrlViewModel btnCntrlViewModel)
		{
			InitializeComponent();
			DataContext = btnCntrlViewModel;
		}
	}
}
