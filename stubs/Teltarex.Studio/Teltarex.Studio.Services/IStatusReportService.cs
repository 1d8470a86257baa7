// Stand-in for the IDE (Teltarex Studio host): the status report service (output window, status bar).
namespace Teltarex.Studio.Services
{
    public interface IStatusReportService
    {
        void ReportStatus(IStatus status);

        void ReportInformation(string message);
    
        void WriteOutputWindow(string message);

        void WriteOutputWindow(string message, string paneName, StatusSeverity severity);

        void ReportStatusInteractive(IStatus status);
}
}
