// Stand-in for the IDE (Teltarex Studio host): directory helpers of the IDE's Utilities assembly.
namespace Teltarex.VsIde.AvrStudio.Utils
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    public static class DirectoryHelper
    {
        public static string GetTempFolderPath()
        {
            return Path.GetTempPath();
        }

        /// <summary>Creates a new, empty folder with a unique name under the temp folder.</summary>
        public static string CreateTemporaryFolder()
        {
            string path = Path.Combine(GetTempFolderPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(path);
            return path;
        }

        public static void DeleteTemporaryFolder(string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// Whether the list holds the directory, ignoring case, separator style and trailing separators.
        /// </summary>
        public static bool DirectoryPathInList(string directoryPath, IEnumerable<string> directoryPaths)
        {
            string path = Normalize(directoryPath);
            return directoryPaths != null && directoryPaths.Any(p => string.Equals(Normalize(p), path, StringComparison.OrdinalIgnoreCase));
        }

        private static string Normalize(string path)
        {
            return (path ?? string.Empty).Trim().Replace('/', '\\').TrimEnd('\\');
        }
    }
}
