using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using Asf.Service.Interface;
using Asf.Service.Interface.ProjectTemplates;
using Asf.Service.Interface.KitInfo;
using Teltarex.Asf_Board.BoardWizard;
using Teltarex.Studio.Services;
using Teltarex.Studio.UI.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Service
{
    using Project = EnvDTE.Project;

    public class AsfService : IAsfServiceEx
    {
        private readonly IServiceProvider serviceProvider;

        public AsfService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        #region Public APIs
        /// <summary>
        /// Adds the specified module version to the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to add</param>
        /// <param name="configValue">the config value for the same</param>
        /// <param name="version">the version of the module</param>
        public void AddModule(Project project, string contentId, string moduleId, string configValue, string version)
        {
            DoActionForModification(project, contentId, moduleId, presenter => presenter.AddModuleToSelection, configValue, version);
        }

        /// <summary>
        /// Adds the specified module to the background Asf example project the user has open as template - this api becomes a no-op, if the passed in project
        /// is not a native avr project or the user is not in a valid state to start editing in the background asf project
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="userBoardTemplateProjectId">The template project Id we are attempting to add a module to</param>
        /// <param name="requestingContentId">The ContentID of the Module to Add</param>
        /// <param name="requestingContentversion">The version of the Module to add</param>
        public void AddAsfUserBoardTemplate(Project project, string userBoardTemplateProjectId, string requestingContentId, string requestingContentversion)
        {
            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistribution(requestingContentId, requestingContentversion);
            // A mapped custom distribution takes priority over the installed one for the same
            // content id; the first custom entry is used.
            if (AsfProject.IsACustomDistributionMapped(requestingContentId))
            {
                distribution = AsfDistributionManager.Instance.GetCustomDistributions(requestingContentId).FirstOrDefault();
            }

            // A null distribution is reported as error status 14000 and the call returns without
            // touching the project.
            if (distribution == null)
            {
                // It's normal for GetDistribution to return NULL, 
                // if "requesting content" is a custom/development package.
                // (Currently, ASF-module addition is the only action in VS that can trigger this API,
                //  which is used only custom ASF examples that use modules that are not only in ASF distribution)
                IStatusReportService statusSvc = ATServiceProvider.StatusService;

                if (statusSvc != null)
                {
                    string strStatusMessage = string.Format("Error obtaining distribution for content id '{0}' and version '{1}' for adding user board template '{2}'",
                        requestingContentId, requestingContentversion, userBoardTemplateProjectId);

                    statusSvc.ReportStatus(new Status(14000, StatusSeverity.Error, strStatusMessage));
                }
                return;
            }
            // Only a directory-based custom distribution sets this flag; other custom kinds keep
            // the project's current setting.
            if (distribution.IsCustomDistribution() && distribution is DirectoryBasedAsfDistribution)
            {
                //// When a project is added with custom asf we do not want to add files as link or copy
                //// the content
                project.GetProject().AddCustomDistributionFilesAsLink = ExampleProjectActionBuilder.GlobalCanAddAsLink;
            }
            string strAsfVersion = string.Empty;

            // For the main framework content the requested version is the framework version
            // itself; for other content it is read from the distribution's dependency on the main
            // framework.
            if (requestingContentId.Equals(GlobalNames.AsfContentId))
            {
                strAsfVersion = requestingContentversion;
            }
            else
            {
                dynamic dynDistribution = distribution.ExtensionWrapper.ExtensionObject;
                dynamic dynMainASF = dynDistribution.get_dependency_by_uuid(GlobalNames.AsfContentId);

                // The dependency result is indexed, and element 1 holds the version string; it is
                // taken as it stands.
                if (dynMainASF != null && dynMainASF[1] != null)
                {
                    strAsfVersion = dynMainASF[1];
                }
            }

            // With no resolvable framework version, or an id that is not a board project in that
            // version, nothing is created.
            if (!string.IsNullOrEmpty(strAsfVersion) && IsBoardProjectTemplate(userBoardTemplateProjectId, strAsfVersion))
            {
                ExampleProjectParams exampleProject = new ExampleProjectParams();
                exampleProject.AsfVersion = strAsfVersion;
                exampleProject.DistributionId = GlobalNames.AsfContentId;
                exampleProject.ProjectDirectory = Path.GetDirectoryName(project.FullName);
                exampleProject.ProjectName = project.Name;
                exampleProject.SolutionName = string.Empty;
                // This creation type tells the creator to add to the current solution rather than
                // make a new one, which is why the solution name is empty.
                exampleProject.SelectedCreationType = "Add to Solution";
                exampleProject.DeviceName = project.GetDeviceName();

                ExampleProjectTemplateCreator creator = new ExampleProjectTemplateCreator(exampleProject);

                // The null and true arguments are passed through as they are to the creator's
                // update.
                creator.UpdateExampleOrBoardProject(userBoardTemplateProjectId, null, true);
            }
        }

        /// <summary>
        /// Adds the specified module to the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to add</param>
        /// <param name="configValue">the config value for the same</param>
        public void AddModule(Project project, string contentId, string moduleId, string configValue)
        {
            // An empty version string is passed through to the presenter lookup when no version is
            // given.
            AddModule(project, contentId, moduleId, configValue, "");
        }

        /// <summary>
        /// Adds the specified module to the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to add</param>
        public void AddModule(Project project, string contentId, string moduleId)
        {
            AddModule(project, contentId, moduleId, "","");
        }

        /// <summary>
        /// Removes the specified module from the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to remove</param>
        /// <param name="configValue">the config value for the same</param>
        /// <param name="version">the version of the module</param>
        public void RemoveModule(Project project, string contentId, string moduleId, string configValue, string version)
        {
            DoActionForModification(project, contentId, moduleId, presenter => presenter.RemoveModuleFromSelection, configValue, version);
        }

        /// <summary>
        /// Removes the specified module from the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to remove</param>
        /// <param name="configValue">the config value for the same</param>
        public void RemoveModule(Project project, string contentId, string moduleId, string configValue)
        {
            RemoveModule(project, contentId, moduleId, configValue, "");
        }

        /// <summary>
        /// Removes the specified module from the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        /// <param name="moduleId">The module id to remove</param>
        public void RemoveModule(Project project, string contentId, string moduleId)
        {
            RemoveModule(project, contentId, moduleId, "","");
        }

        /// <summary>
        /// returns back the list of distribution objects associated with the content id
        /// </summary>
        /// <param name="ContentID">Asf Content ID</param>
        /// <returns>list of distribution objects associated with the content id</returns>
        public IEnumerable<AsfDistribution> GetDistribution(string ContentID)
        {
            return AsfDistributionManager.Instance.GetDistributions(ContentID);
        }

        /// <summary>
        /// Gets the list of Asf modules added to the project for a given content id
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="contentId">The content id of the module</param>
        public IEnumerable<string> GetAddedModules(Project project, string contentId)
        {
            // Keys of the selected options whose content id matches; the result is lazy and reads
            // the config each time it is enumerated.
            return project.GetProjectFrameworkConfig().SelectedOptions.Where(item => item.Value.ContentId == contentId).Select(item => item.Key);
        }

        /// <summary>
        /// Returns back a list of versions available for a given content id
        /// </summary>
        /// <param name="ContentID">Asf Content ID</param>
        /// <returns>list of version string available for the content id which can be used to create an AsfDistribution Object later</returns>
        public IEnumerable<AsfVersion> GetVersion(string ContentID)
        {
            return (from distribution in AsfDistributionManager.Instance.GetInstalledAsfDistributions(ContentID) select distribution.Version).Cast<AsfVersion>();
        }

        /// <summary>
        /// Gets the list of all devices in a device series/device group.
        /// the device name has to be supported by the ASF for the project passed in
        /// </summary>
        /// <param name="project">The project for which we get the devices</param>
        /// <param name="deviceSeriesName">The device series name</param>
        /// <returns>The list of devices in the group</returns>
        public IEnumerable<string> GetDevicesInSeries(Project project, string deviceSeriesName)
        {
            // The series name is lowercased before lookup, so group keys are expected in lower
            // case; a null name throws here.
            return AsfExtensionManager.Instance.DeviceGroups.GetDevicesInGroup(deviceSeriesName.ToLower());
        }

        /// <summary>
        /// Gets the list of device groups
        /// </summary>
        /// <returns>
        /// List of groups
        /// </returns>
        public IEnumerable<IDeviceGroup> GetDeviceGroups(string asfVersion)
        {
            // asfVersion is not used: all top-level groups are returned whatever version is
            // passed.
            return AsfExtensionManager.Instance.DeviceGroups.GetAllTopLevelGroups();
        }

        /// <summary>
        /// Get all boards supported by the installed ASF distributions
        /// </summary>
        /// <param name="asfVersion">Version of ASF distribution</param>
        /// <returns>List of IBoardTemplate</returns>
        public IEnumerable<IBoardTemplate> GetBoards(string asfVersion)
        {
            List<IBoardTemplate> boards = new List<IBoardTemplate>();
            // The version match ignores case; if no installed main-framework distribution has that
            // version, an empty list comes back.
            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistributions(GlobalNames.AsfContentId).FirstOrDefault(asfDistribution => string.Compare(asfDistribution.Version.VersionText, asfVersion, true) == 0);

            if (distribution != null)
            {
                boards.AddRange(distribution.Boards);
            }

            return boards;
        }

        /// <summary>
        /// Returns the template for the given board
        /// </summary>
        /// <param name="boardId">ID of the board</param> 
        /// <returns>IBoardTemplate interface</returns>
        public static IBoardTemplate GetBoardTemplate(string boardId, string asfVersion)
        {
            // Goes through the globally registered service, so this static helper works only once
            // that service is registered; board ids match ignoring case.
            return ((IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService))).GetBoards(asfVersion).FirstOrDefault(boardTemplate => string.Compare(boardTemplate.Id, boardId, true) == 0);
        }

        /// <summary>
        /// Checks if the given project template is a board project.
        /// </summary>
        /// <param name="id">Project template Id</param>
        /// <returns>True if it is a board project, False otherwise</returns>
        public bool IsBoardProjectTemplate(string id, string asfVersion)
        {
            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistribution(GlobalNames.AsfContentId, asfVersion);

            if (distribution != null && distribution.GetBoardProject(id) != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the specified board the selection and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="boardId">The board id to add</param>
        public void AddBoard(Project project, string boardId)
        {
            // The board is looked up in the framework version the project uses; an unknown board
            // id does nothing.
            IBoardTemplate boardTemplate = GetBoardTemplate(boardId, project.GetAsfVersion());
            if (boardTemplate != null)
            {
                // The `as` cast yields null for a template of another type, and that null goes to
                // BoardManager.
                BoardManager boardManager = new BoardManager(project, boardTemplate as Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board.Board, ModuleSelectionActionType.Add);
                boardManager.ExecuteActions(true);
            }
        }

        /// <summary>
        /// unselects the board and executes actions
        /// </summary>
        /// <param name="project">The project to modify</param>
        /// <param name="boardId">The board id to add</param>
        public void RemoveBoard(Project project, string boardId)
        {
            IBoardTemplate boardTemplate = GetBoardTemplate(boardId, project.GetAsfVersion());
            if (boardTemplate != null)
            {
                BoardManager boardManager = new BoardManager(project, boardTemplate as Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board.Board, ModuleSelectionActionType.Remove);
                boardManager.ExecuteActions(true);
            }
        }

        /// <summary>
        /// Whether the specified project is an FDK/framework development project
        /// </summary>
        /// <param name="project">The project to test</param>
        /// <returns>True if the project is a framework development project, false otherwise</returns>
        public bool IsFdkProject(Project project)
        {
            return (project).IsFdkProject();
        }

        /// <summary>
        /// Whether the specified project has custom boards arch based on the given device name.
        /// Checks custom boards arch in order of modules can be listed.
        /// Used to list custom boards in device and board tree hierarchy. 
        /// </summary>
        /// <param name="project">Active Project</param>
        /// <returns>True/False</returns>
        public bool ProjectDeviceHasBoards(Project project)
        {
            return BoardWizard.ProjectDeviceHasBoards(project);
        }

        /// <summary>
        /// Show Custom board wizard.
        /// This API will use currently active project in solution explorer for Project information.
        /// </summary>
        public void ShowBoardWizard()
        {
            Project project = ProjectUtilities.GetFirstSelectedProject();
            ShowBoardWizard(project);
        }

        /// <summary>
        /// Show custom board wizard. 
        /// </summary>
        /// <param name="project">Project information for Distribution, Mcu and Tool-chain.</param>
        public void ShowBoardWizard(Project project)
        {
            if (project != null)
            {
                TeltarexWizardHelper.ShowWizard(new BoardWizard(project, true));
            }
        }

        /// <summary>
        /// True when filePath matches a linker script or distributed file of any build-specific
        /// module in the project's distributions; paths are compared after combining with SrcDir,
        /// normalising separators and ignoring case.
        /// </summary>
        private bool IsBuildSpecificModule(Project project, string filePath)
        {
            var asfProject = project.GetProject();
            var distributions = asfProject.GetDistributionsForProject();

            foreach (var asfProjectDistribution in distributions)
            {
                // Get McuModuleStore
                McuModuleStore moduleStore = asfProjectDistribution.GetMcuModuleStore(asfProject.Device, asfProject.ToolChain, project);

                foreach (var module in moduleStore.BuildSpecificModules)
                {
                    foreach (string linkerFile in module.Value.BuildLinkerScript)
                    {
                        if (string.Compare((Path.Combine(asfProjectDistribution.SrcDir, linkerFile)).ReplaceWithAltDirectorySeparator(),
                            filePath.ReplaceWithAltDirectorySeparator(), true) == 0)
                        {
                            return true;
                        }
                    }
                    foreach (string distributeFile in module.Value.DistributeFiles)
                    {
                        if (string.Compare((Path.Combine(asfProjectDistribution.SrcDir, distributeFile)).ReplaceWithAltDirectorySeparator(),
                            filePath.ReplaceWithAltDirectorySeparator(), true) == 0)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public bool IsFrameworkFile(Project project, string filePath)
        {
            bool bIsFrameWorkFile = false;

            try
            {
                string fileName = Path.GetFileName(filePath);
                // asf.h is never treated as a framework file, even when it is listed among the
                // imported files.
                if (!string.IsNullOrEmpty(fileName) && fileName.Equals("asf.h", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Constant framework asf.h file we don't want to include.
                    return false;
                }
                ProjectFrameworkConfig projectFrameworkConfig = project.GetProjectFrameworkConfig();
                if (projectFrameworkConfig != null)
                {
                    // Convert to framework relpath format so that we can check against ImportedFiles
                    string relPath = GetRelativePath(project, filePath);

                    bIsFrameWorkFile = projectFrameworkConfig.ImportedFiles.ContainsKey(relPath);
                    // Imported files that belong to build-specific modules are reported as not
                    // framework-owned.
                    if (bIsFrameWorkFile && IsBuildSpecificModule(project, relPath))
                    {
                        return false;
                    }
                }
            }
            catch
            {
                //lets not crash the editor if the IsFrameworkFile implementation barfs
            }
            return bIsFrameWorkFile;
        }

        /// <summary>
        /// A framework file is dirty when its current SHA-1 differs from the one in its
        /// distribution; if that distribution cannot be found the file counts as dirty.
        /// </summary>
        public bool IsFileDirty(Project project, string filePath)
        {
            try
            {
                bool bIsDirty = false;

                if (IsFrameworkFile(project, filePath))
                {
                    string fileSha1 = AsfDistribution.GetSha1HashForFile(filePath);

                    string relPath = GetRelativePath(project, filePath);

                    ProjectFrameworkConfig projectFrameworkConfig = project.GetProjectFrameworkConfig();

                    // This indexer is only reached after IsFrameworkFile found relPath in
                    // ImportedFiles, so the key is present.
                    ProjectFrameworkConfigImportedFileInfo importedFileInfo = projectFrameworkConfig.ImportedFiles[relPath];

                    AsfDistribution distribution = null;

                    if (projectFrameworkConfig.ExtensionsUsed.ContainsKey(importedFileInfo.ContentId))
                    {
                        string frameWorkVersion = projectFrameworkConfig.ExtensionsUsed[importedFileInfo.ContentId].Version;
                        distribution = AsfDistributionManager.Instance.GetDistribution(importedFileInfo.ContentId, frameWorkVersion);
                    }

                    if (distribution == null)
                    {
                        return true;
                    }
                    string sha1FromFramework = distribution.GetFileSha1(importedFileInfo.FrameworkSourcePath);

                    // An empty hash on either side means no comparison is possible, and the file
                    // is then treated as clean.
                    if (fileSha1 != string.Empty && sha1FromFramework != string.Empty 
                        && !fileSha1.Equals(sha1FromFramework))
                    {
                        bIsDirty = true;
                    }
                }
                return bIsDirty;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string GetRelativePath(Project project, string filePath)
        {
            string relPath = ProjectUtilities.GetPathRelativeToProjectDir(project, filePath);
            if (!string.IsNullOrEmpty(relPath))
            {
                // One leading backslash is stripped so that "\src\a.c" becomes "src/a.c", matching
                // the ImportedFiles keys; a bare "\" stays as it is.
                if (relPath.StartsWith("\\") && relPath.Length > 1)
                {
                    relPath = relPath.Substring(1);
                }
                relPath = relPath.ReplaceWithAltDirectorySeparator();
                return relPath;
            }
            // An empty result never matches an ImportedFiles key.
            return string.Empty;
        }

        /// <summary>
        /// Gets the kit info for the particular kit
        /// </summary>
        /// <param name="kitName">The kit name acting as a key to look up</param>
        /// <param name="deviceSeries">The device series of the device to get fully resolved image url</param>
        /// <returns>the ikitinfo interface</returns>
        public IKitInfo GetKitInfo(string kitName, string deviceSeries)
        {
            KitInfo kitInfo;
            KitInfo returnInfo = null;
            KitInfoProvider.TryGetKitInfo(kitName ?? string.Empty, out kitInfo);
            if (kitInfo != null)
            {
                // The cached kit info is cloned so that setting the series image URL does not
                // change the shared entry; a missing or unknown kit returns null.
                returnInfo = kitInfo.Clone();
                returnInfo.DeviceSeriesImageUrl = ExampleProjectTemplateInfoProvider.GetDeviceSeriesImageUrl(deviceSeries);
            }

            return returnInfo;
        }

         /// <summary>
        /// Modules that are allowed to be added based on the chip family
        /// </summary>
        /// <param name="project">Project to get the device family for</param>
        /// <param name="contentId">The content id of the module</param>
        public IEnumerable<IAsfModule> GetAvailableModules(Project project, string contentId)
        {
                return DoActionForModuleStatus(project, contentId, presenter => presenter.GetAvailableModules(contentId));
           
        }

        /// <summary>
        /// Modules that are currently selected on the project
        /// </summary>
        /// <param name="project">Project to get the selected modules for</param>
        public IEnumerable<IAsfModule> GetSelectedModules(Project project, string contentId)
        {
            return DoActionForModuleStatus(project, contentId, presenter => presenter.GetSelectedModules(contentId));
        }

        ////SAsfService supported methods start here
        /// <summary>
        /// Gets the list of ASF installations found on the system that can compile the 
        /// currently active project
        /// </summary>
        /// <returns>the list of ASF installations</returns>
        public IEnumerable<AsfVersion> GetAsfVersionsSupported()
        {
            return (from asfDistribution in AsfDistributionManager.Instance.GetDistributions(GlobalNames.AsfContentId)
                         select asfDistribution.Version).ToList();
        }

        /// <summary>
        /// Generates the cache xml's for all devices for all tool chains in all distribution in the given extension
        /// </summary>
        /// <param name="fdkXmlPath">Framework development xml path</param>        
        /// <remarks>
        /// This is a lengthy process and is expected to only be used by SAM Support and not by Users directly
        /// If the passed in argument is empty/null we use the already loded ADK/FDK dev_setup xml
        /// </remarks>
        public void GenerateExtensionCacheXmls(string fdkXmlPath)
        {
            AsfExtensionManager.Instance.GenerateExtensionCacheXmls(fdkXmlPath);
        }

        /// <summary>
        /// Performs a set of sanity check on the given extension. If the path is null the FDK the one already loaded is used
        /// </summary>
        /// <param name="fdkXmlPath">Framework development xml path</param>        
        /// <remarks>
        /// This is a lengthy process and is expected to only be used by SAM Support and not by Users directly.
        /// If the passed in argument is empty/null we use the already loded ADK/FDK dev_setup xml
        /// </remarks>
        /// <returns>List of errors as a string in html format</returns>
        public List<string> DoSanityCheckForExtension(string fdkXmlPath)
        {
            return AsfExtensionManager.Instance.DoSanityCheckToExtension(fdkXmlPath);
        }

        /// <summary>
        /// A module counts as present if the presenter lists it as either available or selected;
        /// otherwise error 14000 is reported.
        /// </summary>
        private static bool IsModulePresent(ModuleSelectionWizardPresenter presenter, string moduleid, string contentId)
        {
            IDictionary<ModuleIdentifier, ModuleInfo> dicAvailableModuleInfo = presenter.GetAvailableModules(contentId);
            IDictionary<ModuleIdentifier, ModuleInfo> dicSelectedModuleInfo = presenter.GetSelectedModules(contentId);
            var moduleIdentifier = new ModuleIdentifier(moduleid, contentId);
            bool isModulePresent = dicAvailableModuleInfo.ContainsKey(moduleIdentifier) || dicSelectedModuleInfo.ContainsKey(moduleIdentifier);
            if (!isModulePresent)
            {
                IStatusReportService statusSvc = ATServiceProvider.StatusService;

                if (statusSvc != null)
                {
                    string strStatusMessage = string.Format("Unable to find module with module id '{0}' and content id '{1}'. Please check if the module is present and has all dependencies resolvable.",
                        moduleid, contentId);

                    statusSvc.ReportStatus(new Status(14000, StatusSeverity.Error, strStatusMessage));
                }
            }
            return isModulePresent;
        }

        /// <summary>
        /// Shared path for adding and removing a module: picks the presenter operation through the
        /// selector, runs it and then notifies the wizard listener.
        /// </summary>
        private static void DoActionForModification(Project project, string contentId, string moduleId, Func<ModuleSelectionWizardPresenter, Action<Dictionary<string, string>>> action, string configValue, string version)
        {
            ModuleSelectionWizardPresenter presenter = null;
            // The presenter is built and mutated on the WPF dispatcher thread; if there is no
            // dispatcher, presenter stays null and the whole call does nothing.
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    presenter = GetPresenter(project, contentId, version);
                    // An unknown module id reports error status 14000 and returns from the lambda
                    // with presenter already set, so the operations below still run with no
                    // selection change.
                    if (!IsModulePresent(presenter, moduleId, contentId))
                    {
                        return;
                    }
                    // The dictionary maps module id to content id, one entry only; the selector
                    // picks whether this adds to or removes from the selection.
                    Dictionary<string, string> cfgValue = new Dictionary<string, string>();
                    cfgValue[moduleId] = contentId;
                    action(presenter)(cfgValue);
                    // Option values must be set after the selection changes so that they cover the
                    // module just added or removed.
                    presenter.SetOptionValuesForSelectedModules(contentId);
                });
            }

            if (presenter != null)
            {
                // The queued operations run synchronously on the calling thread, outside the
                // dispatcher, with a no-op completion callback; the listener below is told only
                // once they have finished.
                presenter.ExecuteOperationsSync((sender, args) => { });

                if (Application.Current.Dispatcher != null)
                {
                    // The change notification goes back through the dispatcher because listeners
                    // may touch UI state.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        AsfWizardEventListener.Instance.OnModuleAddedOrRemovedViaService(project.GetProject());
                    });
                }
            }
        }

        /// <summary>
        /// Public so other components can build a presenter configured the same way; the version
        /// argument is not used in this body.
        /// </summary>
        public static ModuleSelectionWizardPresenter GetPresenter(Project project, string contentId,string version)
        {
            ModuleSelectionWizardPresenter presenter = new ModuleSelectionWizardPresenter(project);

            //// On a SAM C10 variant the QTouch Library will not get selected by default, the reason being the Library checks
            //// for the tool chain value to see if a module is allowded to be viewed and the tool chain value for a SAM C10 variant is unknown.
            //// Hence we set the flag to know the presenter to set the value as unknown by the AIR and archieve the appropriate result
            if (string.Compare(contentId, GlobalNames.QTouchContentId, true) == 0)
            {
                presenter.ShouldSetToolChainAttributes = true;
            }
            presenter.Initialize();
            return presenter;
        }

        /// <summary>
        /// Runs a read-only presenter query on the dispatcher and returns the module proxies, or
        /// null when there is no dispatcher or the query returned null.
        /// </summary>
        private static IEnumerable<IAsfModule> DoActionForModuleStatus(Project project, string contentId, Func<ModuleSelectionWizardPresenter, IDictionary<ModuleIdentifier, ModuleInfo>> funcDelegate)
        {
            ModuleSelectionWizardPresenter presenter = null;
            IDictionary<ModuleIdentifier, ModuleInfo> dicModuleInfo = null;

            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    presenter = GetPresenter(project, contentId, string.Empty);
                    dicModuleInfo = funcDelegate(presenter);
                    presenter.SetOptionValuesForSelectedModules(contentId);
                });
            }

            if (presenter != null)
            {
                // Operations queued by SetOptionValuesForSelectedModules are still executed here,
                // even though the caller only reads module status.
                presenter.ExecuteOperationsSync((sender, args) => { });
            }

            if (dicModuleInfo != null)
            {
                // ToList copies the result so it does not depend on the presenter's dictionary
                // after return.
                return dicModuleInfo.Values.Select(moduleInfo => moduleInfo.ModuleProxy).ToList();
            }

            return null;
        }

        public bool IsExtensionAvailable(string uuid, string version)
        {
            return AsfExtensionManager.Instance.GetExtension(uuid, version) != null;
        }

        /// <summary>
        /// Collects the source paths of import actions, leaving out the module's config files so
        /// that only the module's own files are listed.
        /// </summary>
        private static void LoadActions(List<string> fileList, ModuleSelectionActionGroupInfo moduleSelActionGroupInfo)
        {
            // Reloads the group's actions with an empty exclusion list, so the actions seen below
            // reflect a fresh load.
            moduleSelActionGroupInfo.LoadActions(false, new List<string>());
            List<string> moduleConfigs = moduleSelActionGroupInfo.Module.ModuleConfigs;

            foreach (IModuleActionInfo action in moduleSelActionGroupInfo.Actions)
            {
                ActionBase.ActionInfo.Add.ImportActionInfo importActionInfo = action as ActionBase.ActionInfo.Add.ImportActionInfo;
                if (importActionInfo != null && !moduleConfigs.Contains(importActionInfo.SourcePath))
                {
                    fileList.Add(importActionInfo.SourcePath.ReplaceWithAltDirectorySeparator());
                }
            }
        }

        /// <summary>
        /// Any missing argument or an unknown distribution gives an empty list rather than an
        /// exception; config is not used.
        /// </summary>
        public List<string> GetAllFilesInModule(Project project, string moduleId, string contentId, string version, string config)
        {
            List<string> fileList = new List<string>();

            if (project == null || string.IsNullOrEmpty(moduleId) || string.IsNullOrEmpty(contentId) || string.IsNullOrEmpty(version))
            {
                return fileList;
            }

            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistribution(contentId, version);

            if (distribution == null)
            {
                return fileList;
            }

            var presenter = GetPresenter(project, contentId, version);

            if (presenter == null)
            {
                return fileList;
            }

            ModuleInfo moduleInfo = presenter.GetModuleInfoFromModuleId(moduleId);

            // A module that is not selected in the project is resolved straight from the extension
            // database for the presenter's device and tool chain.
            if (moduleInfo == null)
            {
                ////Module is not selected from UI. Calls the general function for the module
                dynamic moduleExt = distribution.ExtensionWrapper.ExtensionObject;
                dynamic moduleData = moduleExt.get_database().lookup_by_id(moduleId);

                if (moduleData != null)
                {
                    Module module = new Module(distribution.ExtensionWrapper, moduleId, presenter.DeviceName, presenter.ToolChain, moduleData, AsfExtensionManager.Instance.Scope);

                    if (module != null && module.CanResolve())
                    {
                        ModuleSelectionActionGroupInfo moduleSelActionGroupInfo = new ModuleSelectionActionGroupInfo(module, ModuleSelectionActionType.Add, string.Empty);

                        moduleSelActionGroupInfo.LoadActions(false, new List<string>());

                        LoadActions(fileList, moduleSelActionGroupInfo);
                    }
                }

                // Files of build-specific modules for the presenter's device and tool chain are added too.
                McuModuleStore mcuModuleStore = distribution.GetMcuModuleStore(presenter.DeviceName, presenter.ToolChain, project);

                if (mcuModuleStore != null)
                {
                    foreach (KeyValuePair<string, Module> buildSpecificModule in mcuModuleStore.BuildSpecificModules)
                    {
                        if (buildSpecificModule.Value.CanResolve())
                        {
                            ModuleSelectionActionGroupInfo moduleSelActionGroupInfo = new ModuleSelectionActionGroupInfo(buildSpecificModule.Value, ModuleSelectionActionType.Add, string.Empty);

                            moduleSelActionGroupInfo.LoadActions(false, new List<string>());

                            LoadActions(fileList, moduleSelActionGroupInfo);
                        }
                    }
                }

                return fileList;
            }

            // For a selected module, every action group the selection would bring in is walked,
            // dependencies included, so the list can repeat paths.
            foreach (ModuleSelectionActionGroupInfo moduleSelActionGroupInfo in presenter.GetSelectedModuleActionGroupInfo(moduleInfo, ModuleSelectionActionType.Add, true))
            {
                LoadActions(fileList, moduleSelActionGroupInfo);
            }

            return fileList;
        }

        /// <summary>
        /// Failures are swallowed, so the caller always gets a list, possibly partial.
        /// </summary>
        public List<string> GetAllFilesInBoard(Project project, string boardId)
        {
            List<string> fileList = new List<string>();
            try
            {
                IBoardTemplate boardTemplate = GetBoardTemplate(boardId, project.GetAsfVersion());
                if (boardTemplate == null)
                {
                    return fileList;
                }
                BoardManager boardManager = new BoardManager(project, boardTemplate as Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board.Board, ModuleSelectionActionType.Add);
                boardManager.LoadProjectData();
                foreach (var module in boardManager.ActionGroupInfos)
                {
                    foreach (IModuleActionInfo action in module.Actions)
                    {
                        ActionBase.ActionInfo.Add.ImportActionInfo importActionInfo = action as ActionBase.ActionInfo.Add.ImportActionInfo;
                        if (importActionInfo != null)
                        {
                            fileList.Add(importActionInfo.SourcePath.ReplaceWithAltDirectorySeparator());
                        }
                    }
                }
            }
            catch (Exception)
            { }
            return fileList;
        }

        /// <summary>
        /// Empty string means no project or ids, or a module unknown to the presenter.
        /// </summary>
        public string GetConfigKey(Project project, string moduleId, string contentId)
        {
            if (project == null || string.IsNullOrEmpty(moduleId) || string.IsNullOrEmpty(contentId))
            {
                return string.Empty;
            }

            var presenter = GetPresenter(project, contentId, string.Empty);

            if (presenter == null)
            {
                return string.Empty;
            }

            ModuleInfo moduleInfo = presenter.GetModuleInfoFromModuleId(moduleId);
            if (moduleInfo == null || moduleInfo.ModuleProxy == null)
            {
                return string.Empty;
            }

            return moduleInfo.ModuleProxy.ConfigKey;
        }

        /// <summary>
        /// Same lookup order as GetAllFilesInModule, but collects include folders of add-include
        /// actions; paths are lowercased, so callers must compare ignoring case.
        /// </summary>
        public List<string> GetAllIncludePathsInModule(Project project, string moduleId, string contentId, string version)
        {
            List<string> includePathList = new List<string>();

            if (project == null || string.IsNullOrEmpty(moduleId) || string.IsNullOrEmpty(contentId) || string.IsNullOrEmpty(version))
            {
                return includePathList;
            }

            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistribution(contentId, version);

            if (distribution == null)
            {
                return includePathList;
            }

            var presenter = GetPresenter(project, contentId, version);

            if (presenter == null)
            {
                return includePathList;
            }

            ModuleInfo moduleInfo = presenter.GetModuleInfoFromModuleId(moduleId);

            if (moduleInfo == null)
            {
                dynamic moduleExt = distribution.ExtensionWrapper.ExtensionObject;
                dynamic moduleData = moduleExt.get_database().lookup_by_id(moduleId);

                if (moduleData != null)
                {
                    Module module = new Module(distribution.ExtensionWrapper, moduleId, presenter.DeviceName, presenter.ToolChain, moduleData, AsfExtensionManager.Instance.Scope);

                    if (module != null && module.CanResolve())
                    {
                        ModuleSelectionActionGroupInfo moduleSelActionGroupInfo = new ModuleSelectionActionGroupInfo(module, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ModuleSelectionActionType.Add, string.Empty);

                        moduleSelActionGroupInfo.LoadActions(false, new List<string>());

                        foreach (var action in moduleSelActionGroupInfo.Actions)
                        {
                            ActionBase.ActionInfo.Add.AddIncludeActionInfo actionInclude = action as ActionBase.ActionInfo.Add.AddIncludeActionInfo;
                            if (actionInclude != null)
                            {
                                includePathList.Add(actionInclude.IncludeFolderPath.ToLower());
                            }
                        }
                    }
                }

                return includePathList;
            }

            foreach (var moduleSelActionGroupInfo in presenter.GetSelectedModuleActionGroupInfo(moduleInfo, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ModuleSelectionActionType.Add, true))
            {
                foreach (var actionInfo in moduleSelActionGroupInfo.Actions)
                {
                    ActionBase.ActionInfo.Add.AddIncludeActionInfo actionInclude = actionInfo as ActionBase.ActionInfo.Add.AddIncludeActionInfo;
                    if (actionInclude != null)
                    {
                        includePathList.Add(actionInclude.IncludeFolderPath.ToLower());
                    }
                }
            }
            return includePathList;
        }

        /// <summary>
        /// Registers a version-controlled copy only when LoadDistribution reports an existing
        /// repository; otherwise this call only loads the distribution.
        /// </summary>
        public void AddGitTag(string distributionDir, string repoPath, string version, string contentId, string sha)
        {
            bool repoExists = false;
            AsfExtensionManager.Instance.LoadDistribution(distributionDir, out repoExists);

            AsfDistribution distribution = AsfDistributionManager.Instance.GetDistributions(contentId).FirstOrDefault();
            // The manifest of the first known distribution for the content id is reused; with
            // none, a new manifest for that id is used.
            AsfManifest asfManifest = distribution != null ? distribution.AsfManifest : new AsfManifest(contentId, null, true);

            if (repoExists)
            {
                VersionControlledAsfDistribution newAsfDistribution = new VersionControlledAsfDistribution(asfManifest,
                                                                             new InstalledAsfVersion() { VersionText = version, CommitTag = sha },
                                                                             repoPath,
                                                                             distributionDir,
                                                                             Path.Combine(distributionDir, "content.xml.cache"));
                AsfDistributionManager.Instance.Add(newAsfDistribution);
            }
        }
        #endregion
    }
}
