/*
 * Logs messages by category. Each overload may take a component id first, an exception last, both
 * or neither.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging
{
    using System;

    public interface IAvrSoftwareFrameworkLogger
    {
        void LogMessage(int componentId, MessageCategory category, string message);

        void LogMessage(int componentId, MessageCategory category, string message, Exception exception);

        void LogMessage(MessageCategory category, string message);

        void LogMessage(MessageCategory category, string message, Exception exception);
    }
}
