/*
 * Routes AppBuilder log messages to the IDE status report service. The three shorter overloads
 * forward to the four-argument one, using component 0 when none is given and a null exception when
 * none is given.
 */
using System;
using System.Diagnostics;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    /// <summary>
    /// The AppBuilder logger registered by the package: hands each message to the IDE status report service.
    /// </summary>
    public class StatusReportLogger : IAvrSoftwareFrameworkLogger
    {
        public void LogMessage(int componentId, MessageCategory category, string message)
        {
            LogMessage(componentId, category, message, null);
        }

        public void LogMessage(int componentId, MessageCategory category, string message, Exception exception)
        {
            var statusService = ATServiceProvider.StatusService;
            // Debug messages go only to trace output, as does every message when no status service
            // is available; any exception is dropped there.
            if (category == MessageCategory.Debug || statusService == null)
            {
                Trace.WriteLine(message);
                return;
            }

            // Warning and Info map directly; any other category is reported as an error.
            var severity = category == MessageCategory.Warning ? StatusSeverity.Warning
                : category == MessageCategory.Info ? StatusSeverity.Information : StatusSeverity.Error;
            statusService.ReportStatus(new Status(componentId, severity, message, exception));
        }

        public void LogMessage(MessageCategory category, string message)
        {
            LogMessage(0, category, message, null);
        }

        public void LogMessage(MessageCategory category, string message, Exception exception)
        {
            LogMessage(0, category, message, exception);
        }
    }
}
