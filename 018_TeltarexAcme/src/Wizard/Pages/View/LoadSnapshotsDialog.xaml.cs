/*
 * Code-behind for a snapshot dialog that enables its buttons according to how many list items are
 * selected.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard.Pages.View
{
	/// <summary>
	/// Interaction logic for LoadSnapshotsDialog.xaml
	/// </summary>
	public partial class LoadSnapshotsDialog : DialogWindow
	{
		public LoadSnapshotsDialog()
		{
			InitializeComponent();
		}

		private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// OK needs exactly one snapshot and the diff button exactly two, so zero or three or
			// more selections disable both.
			okBtn.IsEnabled = listSnapshots.SelectedItems.Count == 1;
			viewDiffBtn.IsEnabled = listSnapshots.SelectedItems.Count == 2;
		}
	}
}
