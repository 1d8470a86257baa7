// Stand-in for the IDE (Teltarex Studio host): the status report service, writing to the console.
using System;

namespace Teltarex.Studio.Services
{
    public class StatusReportService : IStatusReportService
    {
        public void ReportStatus(IStatus status)
        {
            Console.WriteLine("{0} {1}: {2}", status.StatusSeverity, status.StatusCode, status.StatusText);
        }

        public void ReportInformation(string message)
        {
            Console.WriteLine(message);
        }
    
        public void WriteOutputWindow(string message)
        {
            Console.WriteLine(message);
        }

        public void WriteOutputWindow(string message, string paneName, StatusSeverity severity)
        {
            Console.WriteLine("[{0}] {1}: {2}", paneName, severity, message);
        }

        /// <summary>The IDE shows the report in a message box as well; here it goes to the console.</summary>
        public void ReportStatusInteractive(IStatus status)
        {
            ReportStatus(status);
        }
}
}
