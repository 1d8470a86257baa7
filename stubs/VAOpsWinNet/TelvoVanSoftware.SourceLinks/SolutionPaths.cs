// Stand-in for the IDE (Teltarex Studio host): the solution's directory, which the automated tests may override.
using System.ComponentModel;
using System.IO;

namespace TelvoVanSoftware.SourceLinks
{
    /// <summary>
    /// GetSlnDirPath returns the folder given to OverrideSlnDirPath once it is non-null, else the
    /// process's current directory.
    /// </summary>
    public class SolutionPaths
    {
        private static readonly SolutionPaths instance = new SolutionPaths();
        private static string overriddenSlnPath;
        private static string overriddenSlnDirPath;

        public static SolutionPaths Instance()
        {
            return instance;
        }

        /// <summary>The IDE runs in the solution's directory.</summary>
        public string GetOriginalSlnDirPath()
        {
            return Directory.GetCurrentDirectory();
        }

        public string GetSlnDirPath()
        {
            return overriddenSlnDirPath ?? GetOriginalSlnDirPath();
        }

        public static void OverrideSlnDirPath(string slnPath, string slnDirPath)
        {
            overriddenSlnPath = slnPath;
            overriddenSlnDirPath = slnDirPath;
        }

        public static bool IsSlnDirPathOverridden()
        {
            return overriddenSlnDirPath != null;
        }

        public static bool IsInDesignMode()
        {
            return LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        }
    }
}
