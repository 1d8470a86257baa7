/*
 * Builds Doxygen documentation by starting the configured Doxygen program once per configuration
 * file.
 */
using System.Diagnostics;
using System.IO;
using Acme.Utils.StatusLogger;

namespace Acme.Utils
{
    /// <summary>Runs the Doxygen executable of the options page on each Doxygen configuration file.</summary>
    public class RunDoxygen
    {
        public void Build(FileInfo[] doxygenFiles)
        {
            var doxygen = DoxygenSettings.DoxygenApplicationPath;
            // A path that is set but no longer exists is treated like an unset one: an error is
            // logged and nothing starts.
            if (string.IsNullOrWhiteSpace(doxygen) || !File.Exists(doxygen))
            {
                Logger.LogMessage(MessageCategory.Error, "No Doxygen application is set in Tools->Options->Teltarex Start->Doxygen.");
                return;
            }
            foreach (var file in doxygenFiles)
            {
                // Every file gets its own hidden process, and none is awaited. Running in the
                // file's own folder makes relative paths inside the configuration resolve from
                // there.
                Process.Start(new ProcessStartInfo(doxygen, $"\"{file.FullName}\"")
                {
                    WorkingDirectory = file.DirectoryName,
                    UseShellExecute = false,
                    CreateNoWindow = true
                });
            }
        }
    }
}
