using Acme.Utils.AcmeDebugStatus;

namespace Acme.Utils.StatusLogger
{
    /// <summary>
    /// Logs categorised messages of the START importer to the output window.
    /// </summary>
    public static class Logger
    {
        private static readonly OutputWindowLogger _outputWindowLogger = new OutputWindowLogger();

        public static void LogMessage(MessageCategory category, string message)
        {
            _outputWindowLogger.LogMessage(string.Format("{0}: {1}", category, message));
        }
    }
}
