using Asf.Service.Interface.KitInfo;
using Asf.Service.Interface.ProjectTemplates;
using Teltarex.Studio.Services;
using EnvDTE;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Asf.Service.Interface
{
    /// <summary>
    /// Exposes framework-related operations for use by the IDE and its extensions.
    /// </summary>
    [ComVisible(true)]
    [Guid("B76F5602-F780-4418-A8DE-0E8E2839C5E6")]
    public interface IAsfServiceEx : IAsfService
    {
        /// <summary>
        /// Adds the specified module to the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="configValue">The configuration value.</param>
        /// <returns></returns>
        void AddModule(Project project, string contentId, string moduleId, string configValue);

        /// <summary>
        /// Adds the specified module to the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <returns></returns>
        void AddModule(Project project, string contentId, string moduleId);

        /// <summary>
        /// Removes the specified module from the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="configValue">The configuration value.</param>
        /// <returns></returns>
        void RemoveModule(Project project, string contentId, string moduleId, string configValue);

        /// <summary>
        /// Removes the specified module from the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <returns></returns>
        void RemoveModule(Project project, string contentId, string moduleId);

        /// <summary>
        /// Gets the groups of device defined by ASF. Each group is defined by the value of the 
        /// "family" attribute and includes subgroups and a list of devices where this family value
        /// is applicable.
        /// </summary>
        /// <param name="asfVersion">The version of the ASF for which to return device groupings.</param>
        /// <returns></returns>
        IEnumerable<IDeviceGroup> GetDeviceGroups(string asfVersion);

        /// <summary>
        /// Gets all the boards for the given ASF version.
        /// </summary>
        /// <param name="asfVersion">The ASF version.</param>
        /// <returns></returns>
        IEnumerable<IBoardTemplate> GetBoards(string asfVersion);

        /// <summary>
        /// Adds the specified board to the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="boardId">The board identifier.</param>
        void AddBoard(Project project, string boardId);

        /// <summary>
        /// Removes the specified board from the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="boardId">The board identifier.</param>
        void RemoveBoard(Project project, string boardId);

        /// <summary>
        /// Gets the modules available for the specified content within the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <returns></returns>
        IEnumerable<IAsfModule> GetAvailableModules(Project project, string contentId);

        /// <summary>
        /// Gets the modules selected for the specified content within the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <returns></returns>
        IEnumerable<IAsfModule> GetSelectedModules(Project project, string contentId);

        /// <summary>
        /// Gets the ASF versions applicable to the current system.
        /// </summary>
        /// <returns></returns>
        IEnumerable<AsfVersion> GetAsfVersionsSupported();

        /// <summary>
        /// Generates the extension cache XML files in the specified directory.
        /// </summary>
        /// <param name="fdkXmlPath">The FDK XML path.</param>
        void GenerateExtensionCacheXmls(string fdkXmlPath);

        /// <summary>
        /// Performs a sanity check on the extension package by checking the package XML for all files listed in the export node.
        /// </summary>
        /// <param name="fdkXmlPath">The FDK XML path.</param>
        /// <returns></returns>
        List<string> DoSanityCheckForExtension(string fdkXmlPath);

        /// <summary>
        /// Determines whether the specified <see cref="Project"/> is an FDK project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        bool IsFdkProject(Project project);

        /// <summary>
        /// Determines whether the specified file is a symbolically linked to a framework file.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        bool IsFrameworkFile(Project project, string filePath);

        /// <summary>
        /// Determines whether the specified file has been marked as dirty and will be overwritten
        /// when the project gets re-configured.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        bool IsFileDirty(Project project, string filePath);

        /// <summary>
        /// Gets the launch kit information for a device series.
        /// </summary>
        /// <param name="kitName">The name of the kit.</param>
        /// <param name="deviceSeries">The device series.</param>
        /// <returns></returns>
        IKitInfo GetKitInfo(string kitName, string deviceSeries);

        /// <summary>
        /// Determines whether the specified FDK UUID represents an extension package
        /// that is available for download.
        /// </summary>
        /// <param name="uuid">The UUID of the framework extension package.</param>
        /// <param name="version">The version of the framework extension package.</param>
        /// <returns></returns>
        bool IsExtensionAvailable(string uuid, string version);

        /// <summary>
        /// Gets all the files in module.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="contentId">The content ID.</param>
        /// <param name="moduleId">The module ID.</param>
        /// <param name="version">The version.</param>
        /// <param name="config">The configuration.</param>
        /// <returns></returns>
        List<string> GetAllFilesInModule(Project project, string moduleId, string contentId, string version, string config);

        /// <summary>
        /// Gets all the files in board.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="boardId">The board id.</param>
        /// <returns></returns>
        List<string> GetAllFilesInBoard(Project project, string boardId);

        /// <summary>
        /// Gets the configuration key for given module identifier and content identifier.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">The content identifier.</param>
        string GetConfigKey(Project project, string moduleId, string contentId);

        /// <summary>
        /// Gets the all include paths in module.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">The content identifier.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        List<string> GetAllIncludePathsInModule(Project project, string moduleId, string contentId, string version);

        /// <summary>
        /// Tags the given sha with provided tag info
        /// </summary>
        /// <param name="distributionDir">The distribution dir.</param>
        /// <param name="repoPath">The repo path.</param>
        /// <param name="version">The version.</param>
        /// <param name="contentId">The content ID.</param>
        /// <param name="sha">The sha ID.</param>
        void AddGitTag(string distributionDir, string repoPath, string version, string contentId, string sha);

        /// <summary>
        /// Determine whether the specified project device has any boards.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>
        ///   <c>true</c> if specified project device has boards; otherwise, <c>false</c>.
        /// </returns>
        bool ProjectDeviceHasBoards(Project project);

        /// <summary>
        /// Displays the new board wizard.
        /// </summary>
        /// <returns></returns>
        void ShowBoardWizard();

        /// <summary>
        /// Displays the new board wizard.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        void ShowBoardWizard(Project project);
    }
}
