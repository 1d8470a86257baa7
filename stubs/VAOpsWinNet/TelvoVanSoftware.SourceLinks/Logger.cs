// Stand-in for the IDE (Teltarex Studio host): the add-in's logger and its current options; the log goes to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace TelvoVanSoftware.SourceLinks
{
    /// <summary>
    /// Switches, options and installed plugin factories are all static; DebugHandleMsgFast writes
    /// only after SetLogging(true), and LogMessageToFile appends to or overwrites SourceLinks.log
    /// in the temp folder.
    /// </summary>
    public class Logger
    {
        private static readonly Logger instance = new Logger();
        private static readonly List<PluginFactory> pluginFactories = new List<PluginFactory>();
        private static bool logging;
        private static bool verbose;

        public static HwOptions Options { get; private set; } = new HwOptions();

        public static Logger GetInstance()
        {
            return instance;
        }

        public void WriteToLog(string text)
        {
            Console.WriteLine(text);
        }

        public static void SetOptions(object sender, HwOptions options)
        {
            Options = options;
        }

        public static void InstallPluginFactory(PluginFactory factory, object owner)
        {
            pluginFactories.Add(factory);
        }

        public static void SetLogging(bool enabled)
        {
            logging = enabled;
        }

        public static bool IsLoggingEnabled()
        {
            return logging;
        }

        public static void DebugHandleMsgVerbose(bool enabled)
        {
            verbose = enabled;
        }

        public static bool IsDebugOn()
        {
            return verbose;
        }

        /// <summary>True inside the IDE, which sets VisualStudioVersion for its processes.</summary>
        public static bool IsDevStudio()
        {
            return Environment.GetEnvironmentVariable("VisualStudioVersion") != null;
        }

        public static void DebugHandleMsgFast(string message)
        {
            if (logging)
            {
                instance.WriteToLog(message);
            }
        }

        public static void ErrorNagWholeLineCustomAssert(string message, bool wholeLine)
        {
            instance.WriteToLog(message);
        }

        public static void LogMessageToFile(string message, bool append)
        {
            string file = Path.Combine(Path.GetTempPath(), "SourceLinks.log");
            if (append)
            {
                File.AppendAllText(file, message + Environment.NewLine);
            }
            else
            {
                File.WriteAllText(file, message + Environment.NewLine);
            }
        }
    }
}
