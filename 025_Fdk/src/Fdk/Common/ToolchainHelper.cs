using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;

using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.Shell;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;

namespace Fdk.Common
{
    public class ToolchainHelper
    {
        /// <summary>
        /// Candidate extensions that FileSystemHelper tries when it resolves a bare library name in
        /// the search paths.
        /// </summary>
        private static readonly List<string> PossibleFileExtn = new List<string> {".a", ".lib"};
        /// <summary>
        /// Prefix tried together with the extensions above, so that a name like "m" can resolve to
        /// "libm.a".
        /// </summary>
        private const string PossibleFilePrefix = "lib";

        /// <summary>
        /// Retrieves the list of user specific libraries that are linked with the project.
        /// </summary>
        /// <param name="project">The loaded project the user user libraries are</param>
        /// <returns>
        ///     List of absolute path to the library files
        /// </returns>
        public static IEnumerable<string> GetUserLibs(Project project)
        {
            if (project == null)
                return Enumerable.Empty<string>();

            // Both the toolchain options and the output directory are needed; if either is
            // missing, the result is empty instead of an exception.
            ProjectToolchainOptions toolchainOptions = ProjectUtilities.GetProjectToolchainOptions(project);
            string outputDir = ProjectUtilities.GetProjectOutputDirectory(project);
            if (toolchainOptions == null || string.IsNullOrEmpty(outputDir))
                return Enumerable.Empty<string>();

            // Search paths are relative to the output directory, which is why outputDir must be
            // non-empty.
            return GetUserLibs(toolchainOptions, outputDir);
        }

        /// <summary>
        /// Retrieves the list of compiler specific libraries that are linked with the project.
        /// </summary>
        /// <param name="project">The loaded project the library files are</param>
        /// <returns>
        ///     List of absolute path to the library files
        /// </returns>
        public static IEnumerable<string> GetCompilerLibs(Project project)
        {
            if (project == null)
                return Enumerable.Empty<string>();

            ProjectToolchainOptions toolchainOptions = ProjectUtilities.GetProjectToolchainOptions(project);
            string outputDir = ProjectUtilities.GetProjectOutputDirectory(project);
            if (toolchainOptions == null || string.IsNullOrEmpty(outputDir))
                return Enumerable.Empty<string>();

            return GetCompilerLibs(toolchainOptions, outputDir);
        }

        /// <summary>
        /// Retrieves the list of libraries specified in the ProjectProperties
        /// </summary>
        /// <param name="toolchainOptions">The ProjectProperties retrieved from the toolchain</param>
        /// <param name="outputDir">The output directory of the project</param>
        /// <returns>
        ///     List of absolute path to the library files
        /// </returns>
        /// <remarks>
        ///     This doesnt check if the linker is actually gcc or armcc as all we need is to get the project path
        /// </remarks>
        public static IEnumerable<string> GetUserLibs(ProjectToolchainOptions toolchainOptions, string outputDir)
        {
            if (toolchainOptions == null || toolchainOptions.Linker == null)
                return Enumerable.Empty<string>();

            var libraries = toolchainOptions.Linker.Libraries;
            // Relative search paths are joined onto outputDir. An absolute path passes through
            // Path.Combine unchanged. A null list yields no search paths, so no library will
            // resolve.
            var libararySearchPaths = toolchainOptions.Linker.LibrarySearchPaths == null ? new List<string>() : 
                toolchainOptions.Linker.LibrarySearchPaths.Select(path => Path.Combine(outputDir, path));

            var fsh = FileSystemHelper.Instance;
            // Only libraries that resolve to a file are kept. The query is lazy, so the file
            // system is read each time the result is enumerated. Linker.Libraries is not
            // null-checked.
            return libraries.Select(library => fsh.GetMatchingFilePath(library, libararySearchPaths, PossibleFilePrefix, PossibleFileExtn))
                            .Where(absolutePath => !string.IsNullOrEmpty(absolutePath));
        }

        /// <summary>
        /// Retrieves the list of compiler libraries specified in the ProjectProperties
        /// </summary>
        /// <param name="toolchainOptions">The ProjectProperties retrieved from the toolchain</param>
        /// <param name="outputDir">The output directory of the project</param>
        /// <returns>
        ///     List of absolute path to the library files
        /// </returns>
        /// <remarks>
        ///     This doesnt check if the linker is actually gcc or armcc as all we need is to get the project path
        /// </remarks>
        public static IEnumerable<string> GetCompilerLibs(ProjectToolchainOptions toolchainOptions, string outputDir)
        {
            if (toolchainOptions == null || toolchainOptions.Linker == null)
                return Enumerable.Empty<string>();

            var libraries = toolchainOptions.Linker.Libraries;
            var libararySearchPaths = toolchainOptions.Linker.LibrarySearchPaths == null ? new List<string>() :
                toolchainOptions.Linker.LibrarySearchPaths.Select(path => Path.Combine(outputDir, path));

            var fsh = FileSystemHelper.Instance;
            // This is the complement of GetUserLibs: it returns the bare names that do not resolve
            // under the search paths, which are taken to be compiler libraries. The result is
            // names, not paths.
            return libraries.Where(library => string.IsNullOrEmpty(fsh.GetMatchingFilePath(library, libararySearchPaths, PossibleFilePrefix, PossibleFileExtn)));
        }
    }
}
