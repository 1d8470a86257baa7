// Stand-in for the IDE (Teltarex Studio host): toolchain helpers.
using System.Diagnostics;

namespace Teltarex.Studio.Library.Toolchain
{
    public static class ToolchainUtils
    {
        /// <summary>Runs the utility with the option and returns what it writes to standard output.</summary>
        public static string GetUtilityVersion(string utilityPath, string versionOption)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(utilityPath, versionOption)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(startInfo))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
