using System.Collections.Generic;
using System.IO;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Fdk.Common;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace FDK.Validator.Validation
{
    /// <summary>
    /// Entity that support to validate the Dependent Files
    /// </summary>
    public sealed class DependentIncludeFileValidator : FdkValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DependentIncludeFileValidator" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public DependentIncludeFileValidator(Project project)
            : base(project)
        {
            Errorlist = new List<ErrorTask>();
        }

        #region Public Properties

        /// <summary>
        /// Gets or sets the errorlist.
        /// </summary>
        /// <value>The errorlist.</value>
        public override List<ErrorTask> Errorlist
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the file paths.
        /// </summary>
        /// <value>The file paths.</value>
        public override List<string> FilePaths
        {
            get;
            set;
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            Errorlist.Clear();
            ValidateDepenencyFiles();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Validates the depenendency files.
        /// </summary>
        private void ValidateDepenencyFiles()
        {
            Log("Validating if all Dependent files are added to project ");
            // Dependency data comes from the build output, so it depends on the output directory,
            // type and file name for the active configuration.
            var navigationViewInformation = avrProjectNode.GetCurrentToolchain().GetNavigationViewInformationProvider(ProjectOutputDir, ProjectOutputType, ProjectOutputFile);
            if (navigationViewInformation==null)
            {
                // With no dependency data the check stops with a warning and no further entries,
                // and validation still passes.
                AddToWarningList("Couldn't get Dependent Include Files Informations, might be you havn't built the project yet",string.Empty);
                return;
            }
            var missingDependentIncludeFileInfo = GetMissingDepenentIncludeFiles(navigationViewInformation);

            foreach (var data in missingDependentIncludeFileInfo)
            {
                // Each missing header is a warning pointing at its absolute path, so missing
                // headers never fail validation.
                AddToWarningList(string.Format("Dependent file {0} not included in the project", data.File),data.AbsolutePath);
            }
        }

        /// <summary>
        /// Gets the missing depenent include files.
        /// </summary>
        /// <returns></returns>
        private IEnumerable<DependenciesNavigationViewData> GetMissingDepenentIncludeFiles(INavigationViewInformation navigationViewInformation)
        {
            // Project items are read again here, so files added since construction are seen.
            var dependentProjectItems = ProjectUtilities.PopulateSourceFilesInProject(Project);

            HashSet<DependenciesNavigationViewData> dependenciesNavigationViewDatas = new HashSet<DependenciesNavigationViewData>();
            IEnumerable<string> toolchainIncludePaths = GetToolchainIncludePaths(Project);
            // Without toolchain include paths nothing is reported, which avoids flagging every
            // system header as missing.
            if (!toolchainIncludePaths.Any())
            {
                return dependenciesNavigationViewDatas;
            }

            foreach (DependenciesNavigationViewData dependency in navigationViewInformation.GetExternalDependencyFiles())
            {
                // A dependency counts as missing only when it is outside every toolchain include
                // directory and its absolute path is not a project item key.
                if (!IsToolchainHeader(dependency.AbsolutePath, toolchainIncludePaths) && !dependentProjectItems.ProjectItems.ContainsKey(dependency.AbsolutePath))
                {
                    dependenciesNavigationViewDatas.Add(dependency);
                }
            }
            return dependenciesNavigationViewDatas;
        }

        /// <summary>
        /// Determines whether [is toolchain header] [the specified file path].
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="toolchainIncludePaths">The toolchain include paths.</param>
        /// <returns>
        ///   <c>true</c> if [is toolchain header] [the specified file path]; otherwise, <c>false</c>.
        /// </returns>
        private static bool IsToolchainHeader(string filePath, IEnumerable<string> toolchainIncludePaths)
        {
            // Slashes are unified before comparing so C:/avr/include/io.h matches the root
            // C:\avr\include, ignoring case; this is a plain string prefix test.
            return toolchainIncludePaths.Any(path =>
                filePath.Replace("/", "\\")
                    .StartsWith(path.Replace("/", "\\"), System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the toolchain include paths.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        private static IEnumerable<string> GetToolchainIncludePaths(Project project)
        {
            var toolchain = ProjectUtilities.GetToolchain(project);

            if (toolchain == null)
            {
                return Enumerable.Empty<string>();
            }

            var projectNode = project.Object as AvrProjectNode;
            if (projectNode == null)
            {
                return Enumerable.Empty<string>();
            }

            string projectLanguage = ProjectUtilities.GetProjectPropertyDispatcher(projectNode, "Language");
            string projectDevice = ProjectUtilities.GetProjectPropertyDispatcher(projectNode, "avrdevice");
            ProjectToolchainOptions projectToolchainOptions = null;

            // C and Cpp projects ask their compiler's toolchain; any other language yields no include paths.
            if (string.Compare(projectLanguage, "C", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                projectToolchainOptions =
                        (toolchain as ICCompilerToolchain)
                            .CreateProjectToolchainOptions("", projectDevice);
            }
            else if (string.Compare(projectLanguage, "Cpp", System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                projectToolchainOptions =
                        (toolchain as ICppCompilerToolchain)
                            .CreateProjectToolchainOptions("", projectDevice);
            }

            if (projectToolchainOptions != null)
            {
                return GetIncludePaths(projectToolchainOptions); ;
            }
            return Enumerable.Empty<string>();
        }

        /// <summary>
        /// Gets the include paths.
        /// </summary>
        /// <param name="projectToolchainOptions">The project toolchain options.</param>
        /// <returns></returns>
        private static IEnumerable<string> GetIncludePaths(ProjectToolchainOptions projectToolchainOptions)
        {
            List<string> includePaths = new List<string>();

            if (projectToolchainOptions.CCompiler != null)
            {
                // Get all CC Standard include paths
                if (projectToolchainOptions.CCompiler.DefaultIncludePaths != null)
                {
                    // Paths are made absolute so they can be compared as prefixes against the
                    // absolute dependency paths.
                    includePaths.AddRange(projectToolchainOptions.CCompiler.DefaultIncludePaths.Select(Path.GetFullPath));
                }
                // Get all CC user defined include paths
                if (projectToolchainOptions.CCompiler.IncludePaths != null)
                {
                    includePaths.AddRange(projectToolchainOptions.CCompiler.IncludePaths.Select(Path.GetFullPath));
                }
            }
            if (projectToolchainOptions.CppCompiler != null)
            {
                // Get all CPP Standard include paths
                if (projectToolchainOptions.CppCompiler.DefaultIncludePaths != null)
                {
                    includePaths.AddRange(
                        projectToolchainOptions.CppCompiler.DefaultIncludePaths.Select(Path.GetFullPath));
                }
                // Get all CPP user defined include paths
                if (projectToolchainOptions.CppCompiler.IncludePaths != null)
                {
                    includePaths.AddRange(projectToolchainOptions.CppCompiler.IncludePaths.Select(Path.GetFullPath));
                }
            }
            return includePaths;
        }
        #endregion
    }
}
