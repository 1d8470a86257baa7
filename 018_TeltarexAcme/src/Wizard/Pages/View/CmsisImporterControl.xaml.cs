/*
 * Code-behind for a user control whose browse click disables the selectAtzip element.
 */
using System.Windows;
using System.Windows.Controls;

namespace Teltarex.Acme.Wizard.Pages.View
{
	/// <summary>
	/// Interaction logic for CmsisImporterControl.xaml
	/// </summary>
	public partial class CmsisImporterControl : UserControl
	{
		public CmsisImporterControl()
		{
			InitializeComponent();
		}

		private void browseLocation_Click(object sender, RoutedEventArgs e)
		{
			selectAtzip.IsEnabled = false;
		}
	}
}
