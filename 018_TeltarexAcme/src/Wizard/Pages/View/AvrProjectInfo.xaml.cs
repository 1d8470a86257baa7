/*
 * Code-behind for a user control whose browse button fills the location text box with a folder
 * chosen through the shared dialog service.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using Microsoft.VisualStudio.PlatformUI;
using Teltarex.Studio.Services;

namespace Teltarex.Acme.Wizard.Pages.View
{
	/// <summary>
	/// Interaction logic for AvrProjectInfo.xaml
	/// </summary>
	public partial class AvrProjectInfo : UserControl
	{
		public AvrProjectInfo()
		{
			InitializeComponent();
		}

		private void browseLocation_Click(object sender, RoutedEventArgs e)
		{
			// Without a dialog service the click does nothing.
			IDialogService dlgService = ATServiceProvider.DialogService;
			if (dlgService != null)
			{
				string path = null;
				try
				{
					path = dlgService.ShowEnhancedFolderBrowserDialog("Browse for folder", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "NorvadorStudio"));
				}
				catch (Exception ex)
				{
					// A failing folder dialog is reported interactively as a warning, and path
					// stays null.
					ATServiceProvider.StatusService.ReportStatusInteractive(new Status((long)StatusID.Utilities, StatusSeverity.Warning, ex.Message, ex));
				}
				// A null path leaves the existing location text unchanged.
				if (path != null)
				{
					txtBoxLocation.Text = path;
				}
			}
		}
	}
}
