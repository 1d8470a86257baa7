namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging
{
    using System;
    using System.Diagnostics;

    using Teltarex.Studio.Services;

    /// <summary>
    /// Writes framework messages to the output window of the status service; debug messages, and
    /// all messages when the IDE has no status service, go to Trace.
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// The output window pane the messages go to.
        /// </summary>
        public const string OutputPane = "Teltarex Software Framework";

        public static void LogMessage(MessageCategory category, string message)
        {
            LogMessage(category, message, null);
        }

        public static void LogMessage(MessageCategory category, string message, Exception exception)
        {
            string text = exception == null ? message : message + Environment.NewLine + exception.Message;
            IStatusReportService statusService = ATServiceProvider.StatusService;
            if (statusService != null && category != MessageCategory.Debug)
            {
                statusService.WriteOutputWindow(text, OutputPane, ToSeverity(category));
            }
            else
            {
                Trace.WriteLine(text, category.ToString());
            }
        }

        private static StatusSeverity ToSeverity(MessageCategory category)
        {
            switch (category)
            {
                case MessageCategory.Error:
                case MessageCategory.ErrorWindowOnly:
                    return StatusSeverity.Error;
                case MessageCategory.Warning:
                    return StatusSeverity.Warning;
                default:
                    return StatusSeverity.Information;
            }
        }
    }
}
