using System.Diagnostics;
using Acme.Utils.StatusLogger;

namespace Acme.Utils
{
    /// <summary>The compare tool chosen on the "File Compare" options page.</summary>
    public static class FileComparerSettings
    {
        public static string FileCompareApplicationPath { get; set; }

        /// <summary>Arguments with the placeholders %original (left) and %mine (right).</summary>
        public static string FileCompareCommandLineArgs { get; set; }
    }

    /// <summary>Starts the configured compare tool on two files or folders.</summary>
    public static class FileComparer
    {
        public const string CommandLineSwitchOriginalFile = "%original";
        public const string CommandLineSwitchCurrentFile = "%mine";

        private static Process _process;

        /// <summary>Compares <paramref name="left"/> with <paramref name="right"/>; <paramref name="toolArgs"/> go first on the command line.</summary>
        public static void CompareFiles(string left, string right, string toolArgs)
        {
            var application = FileComparerSettings.FileCompareApplicationPath;
            if (string.IsNullOrWhiteSpace(application))
            {
                Logger.LogMessage(MessageCategory.Error, "No file compare application is set in Tools->Options->Teltarex Start->File Compare.");
                return;
            }
            var args = FileComparerSettings.FileCompareCommandLineArgs;
            args = string.IsNullOrWhiteSpace(args) || !args.Contains(CommandLineSwitchOriginalFile) || !args.Contains(CommandLineSwitchCurrentFile)
                ? $"\"{left}\" \"{right}\""
                : args.Replace(CommandLineSwitchOriginalFile, $"\"{left}\"").Replace(CommandLineSwitchCurrentFile, $"\"{right}\"");
            _process = Process.Start(new ProcessStartInfo(application.Trim(), $"{toolArgs} {args}".Trim()));
        }

        /// <summary>Ends the compare tool started last, if it still runs.</summary>
        public static void QuitProcess()
        {
            try
            {
                if (_process != null && !_process.HasExited)
                    _process.Kill();
            }
            catch
            {
            }
            _process = null;
        }
    }
}
