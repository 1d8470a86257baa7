using System.Collections.Generic;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Microsoft.VisualStudio.Shell.Interop;

namespace Fdk.MetaGenerator
{
    /// <summary>
    /// The open IDE project as seen by the metadata generators: device, toolchain, output folders,
    /// files and framework configuration.
    /// </summary>
    public interface IEnvDteProject
    {
        string FileName { get; }
        string FullName { get; }
        /// <summary>
        /// Read as a property, so each access may give a different value depending on the
        /// implementation.
        /// </summary>
        string NewGuid { get; }
        string Name { get; }

        string Device { get; }

        Platforms Platform { get; }
        bool HasApplicationModule { get; }
        bool HasBoardInfo { get; }
        string OutputDirectory { get; }
        string ToolchainName { get; }
        string ProjectDirectory { get; }

        /// <summary>
        /// Separate from OutputDirectory, which is a property; this is the method form of reaching
        /// the output folder.
        /// </summary>
        string GetProjectOutputDirectory();

        string ActiveConfiguration { get; }

        IEnumerable<string> UserLibraries { get; }

        ProjectItemsInfo ProjectItemsInfo { get; }
        FdkManifestInfo FdkManifestInfo { get; }
        ProjectFrameworkConfig ProjectFrameworkConfig { get; }
        IToolchain Toolchain { get; }
        ProjectToolchainOptions ToolchainOptions { get; }

        List<string> ModuleFiles { get; }
        /// <summary>
        /// The name is kept as spelled because implementers bind to it.
        /// </summary>
        List<string> ModuleIncluepaths { get; }
        List<string> DeviceComponentIncludeList { get; }
        /// <summary>
        /// Unlike ModuleFiles, these entries carry imported-file info from the framework
        /// configuration rather than plain paths.
        /// </summary>
        List<ProjectFrameworkConfigImportedFileInfo> NonModuleFiles { get; }

        /// <summary>
        /// Gets the Avr Project Config key.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">The content identifier.</param>
        string GetConfigKey(string moduleId, string contentId);

        /// <summary>
        /// Checks if file is dirty i.e; file referenced in project is not the one used to build. Ex: frameworkcomponents.xml
        /// </summary>
        /// <param name="filePath">The file path.</param>
        bool IsFileDirty(string filePath);

        /// <summary>
        /// Checks if file is added to project.asmdef through add_file_to_project
        /// </summary>
        /// <param name="filePath">The file path.</param>
        bool IsFrameworkFile(string filePath);

        /// <summary>
        /// Determines whether [is library specified in tool chain] [the specified file full path].
        /// </summary>
        /// <param name="fileFullPath">The file full path.</param>
        bool IsLibSpecifiedInToolChain(string fileFullPath);

        /// <summary>
        /// Determines whether file exists in project.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        bool DoesFileExist(string filePath);

        /// <summary>
        /// Adds the file item to the project.
        /// </summary>
        /// <param name="absoluteFilePath">The absolute file path.</param>
        /// <param name="parentFolderName">Name of the parent folder.</param>
        void AddFileItemToTheProject(string absoluteFilePath, string parentFolderName, bool isAddAsLink);

        /// <summary>
        /// Gets the project hierarchy.
        /// </summary>
        IVsHierarchy GetProjectHierarchy();

        /// <summary>
        /// Removes the asf XML project items added as link.
        /// </summary>
        void RemoveAsfXmlAddedAsLink();

        /// <summary>
        /// Gets the project item.
        /// </summary>
        string GetProjectItem(string fileName);
    }
}
