namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// String helpers for the paths written into projects and compared with distribution paths.
    /// </summary>
    public static class Sugars
    {
        /// <summary>
        /// Replaces each '\' with '/', e.g. "src\asf\common" gives "src/asf/common".
        /// </summary>
        public static string ReplaceWithAltDirectorySeparator(this string path)
        {
            return path.Replace('\\', '/');
        }

        /// <summary>
        /// The form project files use: '/' separators, repeated separators and "./" parts dropped,
        /// no trailing separator. E.g. @"..\src\\config\" gives "../src/config".
        /// </summary>
        public static string GetConventionalFilePath(this string path)
        {
            string result = Regex.Replace(path.ReplaceWithAltDirectorySeparator(), "/+", "/");
            result = Regex.Replace(result, "(^|/)(\\./)+", "$1");
            return result.Length > 1 ? result.TrimEnd('/') : result;
        }
    }
}
