/*
 * Collects logged lines and republishes them as one newline-joined string in ConsoleOutput,
 * raising PropertyChanged so a bound view refreshes. A line logged with ShouldBeOverWritten stays
 * visible only until the next Log call. That call removes it before rebuilding the text, so it
 * acts as a temporary status line.
 */
namespace GitOutputLogger.UI.ViewModel
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    public class OutputLoggerControlViewModel : INotifyPropertyChanged
    {
        private readonly ObservableCollection<OutputLogDataModel> _outputLogsCache = new ObservableCollection<OutputLogDataModel>();
        /// <summary>
        /// The last line logged with ShouldBeOverWritten, or null; it is removed from the cache on
        /// the next Log.
        /// </summary>
        private OutputLogDataModel _outputLogCache;
        private string _consoleOutput = string.Empty;

        public void Log(OutputLogDataModel outputLogData)
        {
            if (outputLogData == null)
            {
                return;
            }

            _outputLogsCache.Add(outputLogData);

            PumpLogToLoggerControl(outputLogData);
        }

        public string ConsoleOutput
        {
            get
            {
                return _consoleOutput;
            }

            set
            {
                _consoleOutput = value;
                OnPropertyChanged("ConsoleOutput");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void PumpLogToLoggerControl(OutputLogDataModel outPutLogData)
        {
            if (_outputLogCache != null)
            {
                // Runs after the new line was added, so Log(A, true) followed by Log(B, false)
                // changes the text from "A" to just "B", not to "A" and "B".
                _outputLogsCache.Remove(_outputLogCache);
            }

            SerializeToOutput();
            _outputLogCache = outPutLogData.ShouldBeOverWritten ? outPutLogData : null;
        }

        private void SerializeToOutput()
        {
            var tempConsoleOutput = string.Empty;
            foreach (var outputLogDataModel in _outputLogsCache)
            {
                tempConsoleOutput += outputLogDataModel.ConsoleOutputLine + Environment.NewLine;
            }

            ConsoleOutput = tempConsoleOutput;
        }
    }
}
