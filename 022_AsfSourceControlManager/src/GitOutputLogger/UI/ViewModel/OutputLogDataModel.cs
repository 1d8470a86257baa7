/*
 * Holds one line of logger output and a flag telling the logger to drop that line once the next
 * one is logged.
 */
namespace GitOutputLogger.UI.ViewModel
{
    public class OutputLogDataModel
    {
        public OutputLogDataModel()
        {
        }

        public OutputLogDataModel(string consoleOutputLine, bool shouldBeOverWritten)
        {
            ConsoleOutputLine = consoleOutputLine;
            ShouldBeOverWritten = shouldBeOverWritten;
        }

        public string ConsoleOutputLine { get; set; }

        public bool ShouldBeOverWritten { get; set; }
    }
}
