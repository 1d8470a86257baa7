/*
 * Code-behind for a user control that opens its hyperlinks through the shell and reports any
 * failure to the status service.
 */
using System.Windows.Controls;
using System.Windows.Navigation;
using System;
using System.Diagnostics;
using Microsoft.VisualStudio.Shell;
using Teltarex.Studio.Services;

namespace Teltarex.Acme.Wizard.Pages.View
{
	/// <summary>
	/// Interaction logic for FileCompareCommandLineInfo.xaml
	/// </summary>
	public partial class FileCompareCommandLineInfo : UserControl
	{
		public FileCompareCommandLineInfo()
		{
			InitializeComponent();
		}

		private void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// The URI's original string is handed to Process.Start, so the shell chooses which
				// handler opens it.
				Process.Start(e.Uri.OriginalString);
			}
			catch (Exception ex)
			{
				// If no status service can be obtained, the failure is dropped silently.
				IStatusReportService statusService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
				if (statusService != null)
				{
					statusService.ReportStatus(new Status((long)StatusID.Utilities, StatusSeverity.Failure, ex.Message));
				}
			}
		}
	}
}
