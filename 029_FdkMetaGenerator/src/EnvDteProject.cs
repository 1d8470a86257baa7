using System.IO;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Teltarex.Studio.Services.Pack;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using EnvDTE;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;

namespace Fdk.MetaGenerator
{
    using ProjectUtilities = Fdk.Common.ProjectUtilities;
    using ProjectItemsInfo = Fdk.Common.ProjectItemsInfo;

    /// <summary>
    /// Class which encapsulates access to an EnvDte project given a using instance of projects.
    /// </summary>
    public partial class EnvDteProject : IEnvDteProject
    {
        #region Private Fields

        /// <summary>
        /// Env dte project
        /// </summary>
        private readonly Project _project;

        /// <summary>
        /// Created lazily by the AsfProject property and then reused for the life of this instance.
        /// </summary>
        private AsfProject _asfProject;

        /// <summary>
        /// Common MCU parameters
        /// </summary>
        private const string AvrDevice = "avrdevice";

        /// <summary>
        /// Cached on first read, so changes made to the framework config afterwards are not seen by
        /// this instance.
        /// </summary>
        private ProjectFrameworkConfig _projectFrameworkConfig;

        /// <summary>
        /// Cached on first read of ModuleFiles; NonModuleFiles depends on this cache.
        /// </summary>
        private List<string> _moduleFiles;

        /// <summary>
        /// Cached on first read; it is computed from the cached ModuleFiles.
        /// </summary>
        private List<ProjectFrameworkConfigImportedFileInfo> _nonModuleFiles;

        #endregion

        #region Constructor

        /// <summary>
        /// This constructor takes in an envdte project
        /// </summary>
        /// <param name="project"></param>
        public EnvDteProject(Project project)
        {
            _project = project;
        }

        #endregion

        #region IEnvDteProject Implementation

        /// <summary>
        /// Get the project path
        /// </summary>
        public string FileName
        {
            get
            {
                return _project.FileName;
            }
        }

        /// <summary>
        /// Get the project path
        /// </summary>
        public string FullName
        {
            get
            {
                return _project.FullName;
            }
        }

        /// <summary>
        /// Gets the asf project instance
        /// </summary>
        protected AsfProject AsfProject
        {
            get
            {
                // If the project object is not an AvrProjectNode, the cast yields null and that
                // null is passed to the AsfProject constructor.
                return _asfProject ?? (_asfProject = new AsfProject(_project.Object as AvrProjectNode));
            }
        }

        /// <summary>
        /// Gets the instance of IAsfService
        /// </summary>
        protected Asf.Service.Interface.IAsfServiceEx AsfService
        {
            get
            {
                // The service lookup is repeated on every access until it returns a non-null
                // value, because only a non-null result is cached.
                return _asfService ?? (_asfService = Package.GetGlobalService(typeof(SAsfService)) as Asf.Service.Interface.IAsfServiceEx);
            }
        }

        /// <summary>
        ///  Gets the name of the project
        /// </summary>
        public virtual string Name
        {
            get
            {
                return _project.Name;
            }
        }

        /// <summary>
        /// Gets a fresh new guid in all lower cases
        /// </summary>
        public string NewGuid
        {
            get
            {
                return System.Guid.NewGuid().ToString().ToLower();
            }
        }

        /// <summary>
        /// Get the fdk manifest instance for the current project
        /// </summary>
        public FdkManifestInfo FdkManifestInfo
        {
            get
            {
                // The manifest is looked up and read again on every access; null is returned when
                // the file does not exist.
                var xdkManifestFilePath = ProjectUtilities.GetProjectItem(_project, "extension.xdkmanifest");
                FdkManifestInfo info = null;
                if (File.Exists(xdkManifestFilePath))
                {
                    info = FdkManifestReader.Read(xdkManifestFilePath);
                }
                return info;
            }
        }

        /// <summary>
        /// Gets the target device on which this project is targeted for builds
        /// </summary>
        public string Device
        {
            get
            {
                var project = _project.Object as AvrProjectNode;

                if (project != null)
                {
                    return project.GetProjectPropertyDispatch(AvrDevice);
                }

                // Returns an empty string for projects whose object is not an AvrProjectNode.
                return string.Empty;
            }
        }

        /// <summary>
        /// Get the platform for this project
        /// </summary>
        public Platforms Platform
        {
            get
            {
                if (ATServiceProvider.DeviceService != null)
                {
                    // The device is looked up by the Device name, which may be empty for non-AVR
                    // project objects.
                    var device = ATServiceProvider.DeviceService.GetDeviceFromName(Device);
                    return ATServiceProvider.DeviceService.GetPlatformFromFamilyName(device.Family);
                }

                // Falls back to AVR8 when no device service is available.
                return Platforms.AVR8;
            }
        }

        /// <summary>
        /// Get associated project framework config file
        /// </summary>
        public ProjectFrameworkConfig ProjectFrameworkConfig
        {
            get
            {
                return _projectFrameworkConfig ?? (_projectFrameworkConfig = _project.GetProjectFrameworkConfig());
            }
        }

        /// <summary>
        /// True if the framework config records a project id or the project is based on an
        /// application-module template.
        /// </summary>
        public bool HasApplicationModule
        {
            get
            {
                var projectFrameworkConfig = ProjectFrameworkConfig;

                // ProjectFrameworkConfig is dereferenced here with no null check.
                var hasApplicationModule = (projectFrameworkConfig.ProjectInfo != null
                    && !string.IsNullOrEmpty(projectFrameworkConfig.ProjectInfo.Id));

                var isTemplatesBasedProject = (AsfProject.HasApplicationModule());

                return (hasApplicationModule || isTemplatesBasedProject);
            }
        }

        /// <summary>
        /// Gets toolchain used for the given project
        /// </summary>
        public IToolchain Toolchain
        {
            get
            {
                return ProjectUtilities.GetToolchain(_project);
            }
        }

        /// <summary>
        /// Gets the toolchain options
        /// </summary>
        public ProjectToolchainOptions ToolchainOptions
        {
            get
            {
                return ProjectUtilities.GetProjectToolchainOptions(_project);
            }
        }

        /// <summary>
        /// Gets the toolchain name
        /// </summary>
        public string ToolchainName
        {
            get
            {
                return ProjectUtilities.GetProjectToolchainName(_project);
            }
        }

        /// <summary>
        /// Gets the build output directory
        /// </summary>
        public string OutputDirectory
        {
            get
            {
                return ProjectUtilities.GetProjectOutputDirectory(_project);
            }
        }

        /// <summary>
        /// Gets the project output folder
        /// </summary>
        /// <returns></returns>
        public string GetProjectOutputDirectory()
        {
            // The result is the project folder joined with the active configuration name, for
            // example "C:\proj" and "Debug" give "C:\proj\Debug".
            return Path.Combine(Path.GetDirectoryName(_project.FullName), ActiveConfiguration);
        }

        /// <summary>
        /// Gets the active configuration of this project
        /// </summary>
        public string ActiveConfiguration
        {
            get
            {
                var projectNode = _project.Object as AvrProjectNode;
                // Returns an empty string when the project object is not an AvrProjectNode.
                return projectNode == null ? string.Empty : projectNode.ConfigurationManager.GetActiveConfigProperties().Name;
            }
        }

        /// <summary>
        /// Computed fresh from the project each time it is read, with no caching.
        /// </summary>
        public bool HasBoardInfo
        {
            get
            {
                return AsfProject.HasBoardInfo();
            }
        }

        /// <summary>
        /// Gets the collection of user linked libraries
        /// </summary>
        public IEnumerable<string> UserLibraries
        {
            get
            {
                return ToolchainHelper.GetUserLibs(_project);
            }
        }

        /// <summary>
        /// Whether the user libs are specified in the toolchain manually
        /// </summary>
        /// <param name="fileFullPath"></param>
        /// <returns></returns>
        public bool IsLibSpecifiedInToolChain(string fileFullPath)
        {
            var libPaths = ToolchainHelper.GetUserLibs(_project);
            // The comparison is case-insensitive and needs an exact full-path match; a null
            // library list counts as no match.
            return libPaths != null && libPaths.Any(libPath => string.Equals(fileFullPath, libPath, System.StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Gets the list of include paths from modules present in this project
        /// </summary>
        public List<string> ModuleIncluepaths
        {
            get
            {
                var listOfincludePaths = new List<string>();

                var projectFrameworkConfig = ProjectFrameworkConfig;

                // An empty list is returned rather than null when the service, the config or the
                // project is missing.
                if (AsfService == null || projectFrameworkConfig == null || _project == null)
                {
                    return listOfincludePaths;
                }

                foreach (var moduleInfo in projectFrameworkConfig.SelectedOptions)
                {
                    // Each module is queried with the extension version that matches its content
                    // id, or an empty version when no match is found.
                    listOfincludePaths.AddRange(AsfService.GetAllIncludePathsInModule(_project, moduleInfo.Value.ModuleId, moduleInfo.Value.ContentId, GetVersionFromContentId(projectFrameworkConfig, moduleInfo.Value.ContentId)));
                }

                // Board include paths are added only when the board info has a non-empty id.
                if (projectFrameworkConfig.BoardInfo != null && !string.IsNullOrEmpty(projectFrameworkConfig.BoardInfo.Id))
                {
                    listOfincludePaths.AddRange(AsfService.GetAllIncludePathsInModule(_project, projectFrameworkConfig.BoardInfo.Id, projectFrameworkConfig.BoardInfo.ContentId, GetVersionFromContentId(projectFrameworkConfig, projectFrameworkConfig.BoardInfo.ContentId)));
                }

                // Duplicate paths that several modules share are collapsed; the first occurrence
                // keeps its position.
                return listOfincludePaths.Distinct().ToList();
            }
        }

        /// <summary>
        /// Returns include paths from device components file. 
        /// </summary>
        public List<string> DeviceComponentIncludeList
        {
            get
            {
                return GetIncludePathsFromDeviceComponents();
            }
        }

        /// <summary>
        /// Returns include paths from device components file. 
        /// </summary>
        /// <returns></returns>
        private List<string> GetIncludePathsFromDeviceComponents()
        {
            var deviceComponentIncludeList = new List<string>();

            var packService = ATServiceProvider.PackService;
            if (packService != null)
            {
                var projectNode = _project.Object as IProjectHandle;
                var projectComponentManager = packService.GetProjectComponentManager(projectNode);
                var componentList = projectComponentManager.DeviceComponentsPresentInProject;

                // Only files whose category is "Include", compared case-insensitively, are kept,
                // and their absolute paths are returned.
                deviceComponentIncludeList.AddRange(componentList.SelectMany(projectComponent => projectComponent.Files, (projectComponent, fileInfo) => new { projectComponent, fileInfo }).Where(s => s.fileInfo.Category.Equals("Include", System.StringComparison.InvariantCultureIgnoreCase)).Select(s => s.fileInfo.AbsolutePath));
            }
            return deviceComponentIncludeList;
        }

        /// <summary>
        /// Gets the content version information from framework config
        /// </summary>
        /// <param name="projectFrameworkConfig"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        private static string GetVersionFromContentId(ProjectFrameworkConfig projectFrameworkConfig, string contentId)
        {
            // A null or empty content id returns an empty version string without searching.
            if (string.IsNullOrEmpty(contentId))
            {
                return string.Empty;
            }

            // The first extension whose key matches the content id, ignoring case, supplies the
            // version.
            foreach (var projectFrameworkConfigExtensionInfo in projectFrameworkConfig.ExtensionsUsed)
            {
                if (projectFrameworkConfigExtensionInfo.Key.Equals(contentId, System.StringComparison.InvariantCultureIgnoreCase))
                {
                    return projectFrameworkConfigExtensionInfo.Value.Version;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the list of files present in all the modules included in this project
        /// </summary>
        public List<string> ModuleFiles
        {
            get
            {
                // When AsfService is null, an empty list is cached here and returned, and the list
                // is never filled later even if the service becomes available.
                if (_moduleFiles == null)
                {
                    _moduleFiles = new List<string>();

                    if (AsfService == null)
                    {
                        return _moduleFiles;
                    }

                    var projectFrameworkConfig = ProjectFrameworkConfig;

                    foreach (var moduleInfo in projectFrameworkConfig.SelectedOptions)
                    {
                        // Module files are keyed by the option's dictionary key, while the
                        // include-path lookup uses ModuleId.
                        _moduleFiles.AddRange(AsfService.GetAllFilesInModule(_project, moduleInfo.Key, moduleInfo.Value.ContentId, GetVersionFromContentId(projectFrameworkConfig, moduleInfo.Value.ContentId), moduleInfo.Value.ConfigValue));
                    }

                    // Board files are added only when the project reports board info, and
                    // BoardInfo.Id is then read from the config.
                    if (AsfProject.HasBoardInfo())
                    {
                        _moduleFiles.AddRange(AsfService.GetAllFilesInBoard(_project, projectFrameworkConfig.BoardInfo.Id));
                    }

                    // Duplicates are removed once, before the list is cached.
                    _moduleFiles = _moduleFiles.Distinct().ToList();
                }

                return _moduleFiles;
            }
        }

        /// <summary>
        /// Gets the project directory path
        /// </summary>
        public string ProjectDirectory
        {
            get
            {
                return ProjectUtilities.GetProjectDirectory(_project);
            }
        }

        /// <summary>
        /// Gets all the project items 
        /// </summary>
        public ProjectItemsInfo ProjectItemsInfo
        {
            get
            {
                return ProjectUtilities.PopulateSourceFilesInProject(_project);
            }
        }

        /// <summary>
        /// Get the config key for the asf xml for a given module and content
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public string GetConfigKey(string moduleId, string contentId)
        {
            if (AsfService == null)
            {
                return string.Empty;
            }

            return AsfService.GetConfigKey(_project, moduleId, contentId);
        }
        /// <summary>
        /// Whetther the given file part of framework or not
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsFrameworkFile(string filePath)
        {
            return AsfService != null && AsfService.IsFrameworkFile(_project, filePath);
        }

        /// <summary>
        /// Whether the given file is dirty or not
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool IsFileDirty(string filePath)
        {
            return AsfService != null && AsfService.IsFileDirty(_project, filePath);
        }

        /// <summary>
        /// Lists imported framework files that do not belong to any selected module or board,
        /// matched by their source path.
        /// </summary>
        public List<ProjectFrameworkConfigImportedFileInfo> NonModuleFiles
        {
            get
            {
                if (_nonModuleFiles == null)
                {
                    _nonModuleFiles = new List<ProjectFrameworkConfigImportedFileInfo>();
                    var moduleFiles = ModuleFiles;

                    // This reads the config through AsfProject and not through the cached
                    // ProjectFrameworkConfig property.
                    foreach (var importedFiles in AsfProject.GetProjectFrameworkConfig().ImportedFiles)
                    {
                        // The source path is changed to forward slashes before the ordinal,
                        // case-sensitive Contains check, so module file paths are expected in that
                        // form.
                        if (!moduleFiles.Contains(importedFiles.Value.FrameworkSourcePath.Replace("\\","/")))
                        {
                            _nonModuleFiles.Add(importedFiles.Value);
                        }
                    }
                }

                return _nonModuleFiles;
            }
        }

        /// <summary>
        /// Checks wether the given file exists
        /// </summary>
        /// <param name="filePath"></param>
        public bool DoesFileExist(string filePath)
        {
            return File.Exists(filePath);
        }

        /// <summary>
        /// Adds the given file item to the project 
        /// </summary>
        /// <param name="absoluteFilePath"></param>
        /// <param name="parentFolderName"></param>
        /// <param name="isAddAsLink"></param>
        public void AddFileItemToTheProject(string absoluteFilePath, string parentFolderName, bool isAddAsLink)
        {
            ProjectUtilities.AddFileItemToTheProject(_project.Object as ProjectNode,
                _project.ProjectItems, absoluteFilePath, parentFolderName, isAddAsLink);
        }

        /// <summary>
        /// Gets the fdk manifest folder name
        /// </summary>
        /// <returns></returns>
        protected string GetFdkManifestFolderName()
        {
            var xdkManifestFilePath = ProjectUtilities.GetProjectItem(_project,
                "extension.xdkmanifest");

            // The manifest's parent folder name is returned, or an empty string when no manifest
            // item is found.
            if (!string.IsNullOrEmpty(xdkManifestFilePath))
            {
                var fileInfo = new FileInfo(xdkManifestFilePath);
                return fileInfo.Directory.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Removes asf xml added as link from the project
        /// </summary>
        public void RemoveAsfXmlAddedAsLink()
        {
            // A linked asf.xml is always removed from the VSIX folder, and also from the manifest
            // folder when that folder has a different name.
            ProjectUtilities.RemoveFileItemFromTheProject(_project.Object as ProjectNode,
                _project.ProjectItems, "asf.xml", "VSIX", true);

            var fdkManifestFolderName = GetFdkManifestFolderName();
            // The manifest folder is skipped when it is VSIX, compared case-insensitively, so the
            // same folder is not removed twice.
            if (!string.IsNullOrEmpty(fdkManifestFolderName) &&
                !fdkManifestFolderName.Equals("VSIX", System.StringComparison.InvariantCultureIgnoreCase))
            {
                ProjectUtilities.RemoveFileItemFromTheProject(_project.Object as ProjectNode,
                                        _project.ProjectItems, "asf.xml", fdkManifestFolderName, true);
            }
        }

        /// <summary>
        /// Gets the project item for the given file within the project
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string GetProjectItem(string fileName)
        {
            return ProjectUtilities.GetProjectItem(_project, fileName);
        }
        #endregion
    }
}
