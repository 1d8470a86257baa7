using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System.IO;

namespace Fdk.Common
{
    /// <summary>
    /// Utility class that wraps access to the current solution
    /// </summary>
    public class SolutionUtilities
    {
        /// <summary>
        /// Gets path to the directory in which the solution file is placed.
        /// </summary>
        /// <returns>Path to the directory in which solution is placed.</returns>
        /// <remarks>
        /// This API does not expect any parameters because currently there is no use case where the
        /// client does not have any other item selected other than the solution item itself.
        /// If the use case arises, then an appropriate API can be added. 
        /// </remarks>
        public static string GetSolutionDirectory()
        {
            // The DTE service may be missing, for instance while the shell starts, so both it and
            // its Solution are checked before use.
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;

            if (dte != null && dte.Solution != null && !string.IsNullOrEmpty(dte.Solution.FullName))
            {
                // A saved solution gives its folder. The result is only as good as
                // Solution.FullName, which is checked for being empty.
                return Path.GetDirectoryName(dte.Solution.FullName);
            }

            // Callers get an empty string, never null, when there is no DTE or solution.
            return string.Empty;
        }

        /// <summary>
        /// Return the name of the current solution.
        /// </summary>
        public static string GetSolutionName()
        {
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null && dte.Solution != null)
            {
                // "C:\src\Kit.sln" gives "Kit"; the extension and folder are removed.
                return Path.GetFileNameWithoutExtension(dte.Solution.FullName);
            }

            return string.Empty;
        }
    }
}
