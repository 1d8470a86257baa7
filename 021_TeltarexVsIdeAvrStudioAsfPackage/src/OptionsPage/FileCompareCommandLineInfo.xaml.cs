/*
 * Code-behind for a WPF panel that FileCompareOptionsControl hosts through an ElementHost. Its
 * hyperlink opens the link target through the shell. A failure is reported to the status report
 * service rather than thrown.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    #region Using namespaces
    using global::Asf.Service.Interface;
    #endregion
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Navigation;
    using Teltarex.Studio.Services;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// Interaction logic for FileCompareCommandLineInfo.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class FileCompareCommandLineInfo
    {
        public FileCompareCommandLineInfo()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Handles the RequestNavigate event of the Hyperlink control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RequestNavigateEventArgs"/> instance containing the event data.</param>
        private void HyperlinkRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                // Process.Start passes the link's original text to the shell, so a URL opens in
                // the default browser.
                Process.Start(e.Uri.OriginalString);
            }
            catch (Exception ex)
            {
                // If the status report service cannot be obtained, the error goes unreported and
                // the click does nothing.
                var reportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (reportService != null)
                {
                    // The resource text is formatted with the exception message, and the inner
                    // exception, which may be null, is attached.
                    IStatus status = new Status(
                        StatusCode: 14000,
                        StatusSeverity: StatusSeverity.Error,
                        StatusText: string.Format(global::Teltarex.VsIde.AvrStudio.AsfPackage.Resources.FailedToLoadPageHelpFileCompare, ex.Message),
                        InnerException: ex.InnerException);
                    reportService.ReportStatus(status);
                }
            }
        }
    }
}
