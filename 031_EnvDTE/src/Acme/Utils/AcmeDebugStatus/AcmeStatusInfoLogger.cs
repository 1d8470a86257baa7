/*
 * Filters status messages by two settings and writes the messages that pass to one shared
 * OutputWindowLogger, which is created on first use. Errors appear whenever debug status is on,
 * while successes and plain info are also dropped in minimal mode.
 */
using Acme.Utils.StatusLogger;

namespace Acme.Utils.AcmeDebugStatus
{
    public class AcmeStatusInfoLogger
    {
        private static OutputWindowLogger _outputWindowLogger;
        /// <summary>
        /// Read from the settings on every call, so a changed setting applies to the next message
        /// without a restart.
        /// </summary>
        private static bool ShowDebugInfo => AcmeDebugStatusSettings.ShowDebugStatus;
        private static bool ShowMinimalInfo => AcmeDebugStatusSettings.ShowMinimalInfo;

        public static void Error(string message)
        {
            if (!ShowDebugInfo)
                return;
            Log("Error / Failed : " + message);
        }
        public static void Success(string message)
        {
            if (!ShowDebugInfo || ShowMinimalInfo)
                return;
            Log("Succees : " + message);
        }
        public static void Info(string message)
        {
            if (!ShowDebugInfo || ShowMinimalInfo)
                return;
            Log(message);
        }
        private static void Log(string message)
        {
            GetLogger().LogMessage(message);
        }
        private static OutputWindowLogger GetLogger()
        {
            if (_outputWindowLogger == null)
                _outputWindowLogger = new OutputWindowLogger();
            return _outputWindowLogger;
        }
    }
}
