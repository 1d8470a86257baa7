using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Asf.Service.Interface;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Window = EnvDTE.Window;


namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// COM-visible with an auto-dual interface so that test scripts outside the process can call
    /// these members by name. All results come back as plain strings, bools or arrays, and lists
    /// are comma-joined.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ExcludeFromCoverage]
    public class AsfModuleExplorerAutomation
    {
        /// <summary>
        /// Nothing in this class reads this flag.
        /// </summary>
        public bool IsRunFromIntegrationTestContext { get; set; } = false;

        /// <summary>
        /// Singleton instance accessor
        /// </summary>
        public static AsfModuleExplorerAutomation Instance => AsfModuleExplorerAutomationObject;

        /// <summary>
        /// Delegate the operation to AsfModuleExplorerViewModel
        /// </summary>
        /// <returns>Comma-separated string of the project names in the current solution</returns>
        public string GetProjects()
        {
            if (AsfModuleExplorerViewModel == null)
            {
                return string.Empty;
            }
            StringBuilder projects = new StringBuilder();

            foreach (string project in AsfModuleExplorerViewModel.UiProjects)
            {
                projects.Append(project);
                projects.Append(",");
            }
            // With no projects nothing was appended, and ToString(0, -1) would throw, so the empty
            // case returns early.
            if(projects.Length <= 0)
            {
                return string.Empty;
            }

            // Every name is followed by a comma, so dropping the last character removes only the
            // trailing separator. For example, "A,B," becomes "A,B".
            return projects.ToString(0, projects.Length - 1);
        }

        /// <summary>
        /// Delegate the operation to AsfModuleExplorerViewModel
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Indicates whether the operation is successful</returns>
        public bool SelectProject(string project)
        {
            if (AsfModuleExplorerViewModel == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(project))
            {
                return false;
            }
            try
            {
                // The view model drives the Studio UI, so the selection is set on the dispatcher
                // thread. Invoke blocks until the setter has run, so a true result means the
                // assignment completed without throwing.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() => { this.AsfModuleExplorerViewModel.UiSelectedProject = project; }));
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Delegate the operation to AsfModuleExplorerViewModel
        /// </summary>
        /// <returns>The selected project name</returns>
        public string GetSelectedProject()
        {
            if (AsfModuleExplorerViewModel == null) return string.Empty;
            return AsfModuleExplorerViewModel.UiSelectedProject;
        }

        /// <summary>
        /// Delegate the operation to AsfModuleExplorerViewModel
        /// </summary>
        /// <returns>The device for selected project</returns>
        public string GetDeviceForProject()
        {
            if (AsfModuleExplorerViewModel == null) return string.Empty;
            return AsfModuleExplorerViewModel.SelectedDevice;
        }

        /// <summary>
        /// Delegate the operation to AsfModuleExplorerViewModel
        /// </summary>
        /// <returns>The selected ASF version for selected project</returns>
        public string GetAsfVersionForProject()
        {
            if (AsfModuleExplorerViewModel == null) return string.Empty;
            return AsfModuleExplorerViewModel.AsfVersion;
        }

        /// <summary>
        /// Unloads the given project through the Solution Explorer.
        /// </summary>
        /// <param name="projectName"></param>
        public void UnloadProject(string projectName)
        {
            DTE applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (applicationObject == null) return;

            // The Solution Explorer is activated first so that the command executed below acts on
            // its selection.
            Window w = applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            w.Activate();
            UIHierarchy hierarchy = w.Object as UIHierarchy;
            if (hierarchy == null) return;

            string solutionName = applicationObject.Solution.Properties.Item("Name").Value.ToString();

            Project proj = GetProject(projectName);
            if (proj == null) return;
            // UIHierarchy items are addressed by path from the solution root, e.g. solution "S"
            // and project "P" give "S\P". A project nested in a solution folder would need the
            // folder in the path.
            string projectPath = solutionName + "\\" + proj.Name;

            // The selection made here is what "Project.UnloadProject" acts on, so this must come
            // before ExecuteCommand.
            hierarchy.GetItem(projectPath).Select(vsUISelectionType.vsUISelectionTypeSelect);
            applicationObject.ExecuteCommand("Project.UnloadProject", "");
        }

        /// <summary>
        /// Reloads the given project through the Solution Explorer.
        /// </summary>
        /// <param name="projectName"></param>
        public void ReloadProject(string projectName)
        {
            DTE applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (applicationObject == null) return;

            Window w = applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            w.Activate();
            UIHierarchy hierarchy = w.Object as UIHierarchy;
            if (hierarchy == null) return;

            string solutionName = applicationObject.Solution.Properties.Item("Name").Value.ToString();

            Project proj = GetProject(projectName);
            if(proj == null) return;
            string projectPath = solutionName + "\\" + proj.Name;

            // As with unloading, "Project.ReloadProject" acts on the current Solution Explorer
            // selection, so the project is selected first.
            hierarchy.GetItem(projectPath).Select(vsUISelectionType.vsUISelectionTypeSelect);
            applicationObject.ExecuteCommand("Project.ReloadProject", "");
        }

        /// <summary>
        /// Renames the given project.
        /// </summary>
        /// <param name="projectName"></param>
        /// <param name="newName"></param>
        public void RenameProject(string projectName, string newName)
        {
            DTE applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (applicationObject == null) return;

            Window w = applicationObject.Windows.Item(EnvDTE.Constants.vsWindowKindSolutionExplorer);
            w.Activate();

            Project proj = GetProject(projectName);
            if (proj == null) return;

            // Setting Name on the DTE project renames it through the IDE. The project is matched
            // case-insensitively, but the new name is used exactly as given.
            proj.Name = newName;
        }

        /// <summary>
        /// Gets the directory path corresponding to the application's current directory.
        /// </summary>
        /// <returns></returns>
        public string GetStudioStartupPath()
        {
            return System.Windows.Forms.Application.StartupPath;
        }

        /// <summary>
        /// Gets the latest version when ASF is installed offline
        /// </summary>
        /// <returns></returns>
        public string GetLatestVersion()
        {
            return _asfVersionInfoService.GetLatestAsfVersion().ToString();
        }

        /// <summary>
        /// Returns the supported ASF versions in the ASF installer
        /// </summary>
        /// <returns></returns>
        public string GetAllSupportedVersions()
        {
            var asfVersions = _asfVersionInfoService.GetInstalledAsfVersions();
            return string.Join(",", asfVersions.Select((v) => v.VersionText));
        }


        /// <summary>
        /// Imports a module into the selected project through the ASF service.
        /// </summary>
        /// <param name="moduleId">Module Id</param>
        /// <param name="configValue">For infield modify .It is the configuration value in the import XML</param>
        /// <param name="distributionId">Content Id</param>
        /// <param name="version">Version key</param>
        public void ImportModuleUsingAsfService(string moduleId, string configValue, string distributionId = "", string version = "")
        {
            // An empty distribution id falls back to the ASF content id, and an empty version
            // falls back to the latest installed version.
            if (string.IsNullOrEmpty(distributionId)) distributionId = GlobalNames.AsfContentId;
            if(string.IsNullOrEmpty(version)) version = GetLatestVersion();
            IAsfServiceEx asfService = Package.GetGlobalService(typeof(SAsfService)) as IAsfServiceEx;
            // The module goes into whichever project the explorer has selected. If none is
            // selected, GetSelectedProject gives an empty name, GetProject then finds nothing, and
            // a null project is passed on to AddModule.
            Project project = GetProject(GetSelectedProject());
            asfService.AddModule(project, distributionId, moduleId, configValue, version);
        }

        /// <summary>
        /// Delegates the operation to AsfDistributionManager.Instance.GetLatest(contentId)
        /// </summary>
        /// <param name="devicename"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public string GetModulesInLatestVersion(string devicename, string contentId)
        {
            string result = string.Empty;
            // This uses the first project selected in the IDE, not the explorer's selected
            // project. With nothing selected the result is empty.
            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project == null)
            {
                return result;
            }
            foreach (string modid in AsfDistributionManager.Instance.GetLatest(contentId).
                GetMcuModuleStore(devicename.ToLower(), project.GetToolchain(), project).
                TopLevelModules.Keys)
            {
                result += modid + ",";
            }
            // TrimEnd strips the one trailing comma left by the loop. If there are no modules the
            // result is empty.
            return result.TrimEnd(',');
        }

        /// <summary>
        /// Delegates the operation to AsfDistributionManager.Instance.GetVersion()
        /// </summary>
        /// <param name="devicename"></param>
        /// <param name="version"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public string GetModulesInVersion(string devicename, string version, string contentId)
        {
            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project == null)
            {
                return string.Empty;
            }
            string result = string.Empty;
            // Same as GetModulesInLatestVersion, but the distribution is pinned to the given
            // version key instead of the latest.
            foreach (string modid in AsfDistributionManager.Instance.GetVersion(contentId, version).
                GetMcuModuleStore(devicename.ToLower(), project.GetToolchain(), project).
                TopLevelModules.Keys)
            {
                result = result + modid + ",";
            }
            return result.TrimEnd(',');
        }

        /// <summary>
        /// Delegates the operation to Module.GetModuleOptions()
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="modName"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public string GetModuleOptions(string moduleID, out string modName, string contentId)
        {
            // The out value is set before any early return, so callers always receive at least an
            // empty name.
            modName = string.Empty;
            string result = string.Empty;
            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project == null)
            {
                return result;
            }
            McuModuleStore store = AsfDistributionManager.Instance.GetLatest(contentId).
                GetMcuModuleStore(project.GetDeviceName(), project.GetToolchain(), project);
            if (store == null)
            {
                return result;
            }
            // GetModule is called twice for the same id; both calls must resolve the same module
            // for the caption and the options to agree.
            modName = store.GetModule(moduleID).Caption;
            foreach (string option in (store.GetModule(moduleID).Configurations))
            {
                result += option + ",";
            }
            return result.TrimEnd(',');
        }

        /// <summary>
        /// Checks for Device in the IDE.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        public bool IsDeviceValid(string deviceName)
        {
            bool result = false;
            var devInfoService = Package.GetGlobalService(typeof(SDeviceInfoService)) as IDeviceInfoService;
            // A device counts as valid only if the device service is available and resolves the
            // name; a missing service gives false.
            if (devInfoService!= null && devInfoService.GetDeviceFromName(deviceName) != null) result = true;
            return result;
        }

        /// <summary>
        /// Searches with search term and returns all the matching modules.
        /// </summary>
        /// <param name="searchTerm"></param>
        /// <param name="moduleType"></param>
        /// <param name="contentId"></param>
        /// <returns></returns>
        public string GetAvailableModule(string searchTerm, string moduleType, string contentId)
        {
            StringBuilder modules = new StringBuilder();
            // Setting the filter and then refreshing replaces the visible tree, so this call
            // changes what the explorer shows.
            Filter filter = new Filter(searchTerm, moduleType, contentId);
            AvailableModulesTreeViewModel.Filter = filter;
            AvailableModulesTreeViewModel.RefreshModules();
            foreach (AsfExplorerTreeViewItemViewModel module in AvailableModulesTreeViewModel.ModuleNodes)
            {
                // Only module nodes are listed; grouping and other node types in ModuleNodes are
                // skipped.
                if (module is AsfModuleTreeViewModel/*Ignore other child types*/)
                {
                    modules.Append((module as AsfModuleTreeViewModel)?.ModuleNode.ModuelId);
                    modules.Append(",");
                }
            }
            if (modules.Length > 0)
            {
                return modules.ToString(0, modules.Length - 1);
            }
            return string.Empty;
        }

        /// <summary>
        /// Checks the left panel module structure and locates child module which is most matching for
        /// the hierarchy specified. Also expands all the modules in the hierarchy as needed.
        /// </summary>
        /// <param name="parents">Comma separated tree hierarchy</param>
        public string GetModuleChildren(string[] parents)
        {
            // An empty hierarchy gives null, not an empty string, and so does a hierarchy that
            // cannot be matched.
            if (parents.Length == 0) return null;
            AsfModuleTreeViewModel module = null;
            // The tree search runs on the UI thread because it expands nodes as it goes.
            Application.Current.Dispatcher.Invoke(() =>
            {
                module = this.LocateModule(parents.ToList(), null);
            });
            if (module == null) return null;
            var children = GetChildren(module);
            StringBuilder csvChildren = new StringBuilder();
            foreach (string child in children)
            {
                csvChildren.Append(child);
                csvChildren.Append(",");
            }
            // Non-module children are listed by their display name, so the output can mix ids and
            // names.
            return csvChildren.ToString().TrimEnd(',');
        }

        /// <summary>
        /// Searches left side module tree and gets the module type matching for moduleId
        /// </summary>
        /// <param name="moduleId">ID of the module</param>
        public string GetModuleType(string moduleId)
        {
            // Only top-level nodes are searched, so a nested module's id gives an empty string.
            foreach (AsfExplorerTreeViewItemViewModel node in AvailableModulesTreeViewModel.ModuleNodes)
            {
                AsfModuleTreeViewModel module = node as AsfModuleTreeViewModel;
                if (module == null) continue;
                // Unlike GetModule, this match is case-sensitive.
                if (module.ModuleNode.ModuelId.Equals(moduleId))
                {
                    return module.ModuleNode.ModuleType;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the directory of the executing ASF assembly.
        /// </summary>
        /// <returns></returns>
        public string GetAsfInstalledPath()
        {
            // This returns the directory of the assembly holding this class, not the Studio
            // startup folder.
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        #region Private vars.

        /// <summary>
        /// Singleton ASF service instance
        /// </summary>
        private static readonly AsfModuleExplorerAutomation AsfModuleExplorerAutomationObject =
            new AsfModuleExplorerAutomation();

        private IAsfVersionInfoService _asfVersionInfoService;
        #endregion

        /// <summary>
        /// The constructor is private, so Instance is the only entry point. The version service is
        /// fetched once, when the static instance is first created; if it is unavailable then, the
        /// version methods fail later.
        /// </summary>
        private AsfModuleExplorerAutomation()
        {
            _asfVersionInfoService = (IAsfVersionInfoService)Package.GetGlobalService(typeof(IAsfVersionInfoService));
        }

        /// <summary>
        /// Gets the availablemodules in tree view.
        /// </summary>
        /// <value>
        /// The availablemodules tree view.
        /// </value>
        public AvailableModulesTreeViewModel AvailableModulesTreeViewModel { get; set; }

        /// <summary>
        /// Access to the singleton view model. 
        /// The view model iteracts with the Studio UI.
        /// </summary>
        internal AsfModuleExplorerViewModel AsfModuleExplorerViewModel { private get; set; }

        /// <summary>
        /// Gets the program memory of the device from the DeviceSection tab
        /// </summary>
        /// <returns></returns>
        public string GetDeviceProgramMemoryForGivenDevice()
        {
            if (DeviceSelectionTabViewModel != null)
            {
                return DeviceSelectionTabViewModel.GetProgramMemory();
            }
            return string.Empty;
        }
        /// <summary>
        /// Gets the device family of the device from the DeviceSection tab
        /// </summary>
        /// <returns></returns>
        public string GetDeviceFamilyForGivenDevice()
        {
            if (DeviceSelectionTabViewModel != null)
            {
                return DeviceSelectionTabViewModel.GetDeviceFamily();
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets or sets the device selection tab view model.
        /// </summary>
        /// <value>
        /// The device selection tab view model.
        /// </value>
        internal DeviceSelectionTabViewModel DeviceSelectionTabViewModel { private get; set; }
        /// <summary>
        /// Gets or sets the module selection tab view model.
        /// </summary>
        /// <value>
        /// The module selection tab view model.
        /// </value>
        internal ModuleSelectionTabViewModel ModuleSelectionTabViewModel { private get; set; }
        /// <summary>
        /// Gets or sets the version information tab view model.
        /// </summary>
        /// <value>
        /// The version information tab view model.
        /// </value>
        internal VersionInfoTabViewModel VersionInfoTabViewModel { private get; set; }

        /// <summary>
        /// Activates the passed tab.
        /// </summary>
        /// <param name="tabName"></param>
        public void ActivateTab(string tabName)
        {
            ModuleExplorerControl.Instance.SetSelectedTab(tabName);
        }

        /// <summary>
        /// Adds module to Include Section with Latest version and default Config
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="contentId"></param>
        public void AddModule(string moduleId, string contentId)
        {
            // AddModule, RemoveModule and ChangeConfiguration run at Background priority so that
            // pending UI work is done first. Each does nothing unless the tab's control is a
            // ModuleSelectionTabView.
            var control = ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(() => control.AddModule(moduleId, contentId), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Removes module from Included Modules with given Id.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="contentId"></param>
        public void RemoveModule(string moduleId, string contentId)
        {
            var control = ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(() => control.RemoveModule(moduleId, contentId), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Changes the config of Included module.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="contentId"></param>
        /// <param name="option"></param>
        public void ChangeConfiguration(string moduleId, string contentId, string option)
        {
            ModuleSelectionTabView control = this.ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(() => control.ChangeConfig(moduleId, contentId, option), DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Gets the Content in Module Info Panel.
        /// </summary>
        /// <returns></returns>
        public string[] GetModuleInfoPanelContent()
        {
            var control = this.ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            string[] content = null;
            if (control != null)
            {
                // Invoke blocks until the lambda has run, so the captured content is ready when it
                // is returned. If the control is missing, the result is null.
                Application.Current.Dispatcher.Invoke(new Action(() => { content = control.GetModuleInfoPanelContent(); }));
            }
            return content;
        }
        /// <summary>
        /// Loads the module properties in Info Panel.
        /// </summary>
        /// <param name="moduleId"></param>
        /// <param name="contentId"></param>
        public void LoadInfoPanelContent(string moduleId, string contentId)
        {
            var control = this.ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(() => control.LoadInfoPanelContent(moduleId, contentId), DispatcherPriority.Background);
            }
        }
        /// <summary>
        /// Gets the Number Of Modules, For Sinlge selected ContentId And All ContentIds
        /// The Number of modules shown is Top Level Modules, not the Grouping folders.
        /// </summary>
        /// <param name="ContentId"></param>
        /// <returns></returns>
        public int[] GetTheNumberOfModules(string ContentId)
        {
            // Returns null when the module tab control is missing; callers must check before
            // indexing.
            var control = this.ModuleSelectionTabViewModel.Control as ModuleSelectionTabView;
            int[] noOfModules = null;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { noOfModules = control.GetTheNumberOfModules(ContentId); }));
            }
            return noOfModules;
        }
        /// <summary>
        /// Gets the version information.
        /// </summary>
        /// <returns></returns>
        public IDictionary<string, IEnumerable<AsfDistribution>> GetVersionInformation()
        {
            var control = this.VersionInfoTabViewModel.Control as VersionInfoTabView;
            IDictionary<string, IEnumerable<AsfDistribution>> versionInfo = null;
            if (control != null)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => { versionInfo = control.GetUsedExtensionModuleAutomation(); }));
            }
            return versionInfo;
        }

        #region Helper functions

        /// <summary>
        /// Locates the given hierarchy in left-side tree
        /// </summary>
        /// <param name="hierarchy">Tree of hierarchy to locate</param>
        /// <param name="prevParent">The module which most recently matched the search</param>
        /// <returns></returns>
        private AsfModuleTreeViewModel LocateModule(List<string> hierarchy, AsfModuleTreeViewModel prevParent)
        {
            // Only the first id that matches advances the search, because each match returns at
            // once. An id that does not match is skipped and the next one is tried at the same
            // level. So, for "a,x,b" with no "x", the result can still be "b" under "a".
            foreach (string moduleId in hierarchy)
            {
                var module = GetModule(moduleId, prevParent);
                // A top-level match recurses with the rest of the list. When it was the only
                // entry, the matched module itself is returned.
                if (module != null && prevParent == null)
                {
                    if (hierarchy.Count == 1)
                    {
                        return module;
                    }
                    var nHierarchy = new List<string>(hierarchy);
                    nHierarchy.RemoveAt(0);
                    return this.LocateModule(nHierarchy, module);
                }
                else if (module != null && prevParent != null
                    && prevParent.Children.Contains(module))
                {
                    //When second/Next child matches,If this is last child,return the module. 
                    //else search for next child in the hierarchy by passing the matched child module.
                    if (hierarchy.Count == 1)
                    {
                        return module;
                    }
                    var nHierarchy = new List<string>(hierarchy);
                    nHierarchy.RemoveAt(0);
                    return this.LocateModule(nHierarchy, module);
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the specific module from the tree and expands it if a child is found
        /// </summary>
        /// <param name="moduleId">Module id to find</param>
        /// <param name="parent">Parent under which to find</param>
        /// <returns></returns>
        private AsfModuleTreeViewModel GetModule(string moduleId, AsfModuleTreeViewModel parent)
        {
            IEnumerable<AsfModuleTreeViewModel> topLevels = this.GetAllTopLevelModuleModels();
            if (parent == null)
            {//Top Level,First Search in all Top Level Modules
                foreach (var model in topLevels)
                {
                    if (string.Compare(model.ModuleNode.ModuelId, moduleId, true) == 0)
                    {
                        // Matched nodes are expanded so that their children are loaded and visible
                        // to later lookups.
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() => { model.IsExpanded = true; }));
                        return model;
                    }
                }
            }
            else
            {//Second Search in given Parent Module
                var allModules = new List<AsfModuleTreeViewModel>();
                // The list includes the parent itself, so an id equal to the parent's id matches
                // the parent. The Children.Contains check in LocateModule then rejects that match.
                GetAllModulesInTopLevelModule(parent, allModules);
                foreach (var model in allModules)
                {
                    if (string.Compare(model.ModuleNode.ModuelId, moduleId, true) == 0)
                    {
                        Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                            new Action(() => { model.IsExpanded = true; }));
                        return model;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Gets all top level AsfModuleTreeViewModels of the available modules tree
        /// </summary>
        /// <returns></returns>
        private IEnumerable<AsfModuleTreeViewModel> GetAllTopLevelModuleModels()
        {
            var topLevelModuleModels = new List<AsfModuleTreeViewModel>();
            foreach (var viewModel in AvailableModulesTreeViewModel.ModuleNodes)
            {
                if (viewModel is AsfModuleTreeViewModel)
                {
                    topLevelModuleModels.Add(viewModel as AsfModuleTreeViewModel);
                }
            }

            return topLevelModuleModels;
        }

        /// <summary>
        /// Gets all the modules in given parent module
        /// </summary>
        /// <param name="model">Top Level Module</param>
        /// <param name="models">list to append found models</param>
        private static void GetAllModulesInTopLevelModule(AsfModuleTreeViewModel model, List<AsfModuleTreeViewModel> models)
        {
            // Contains guards against adding a node twice when it is reached again.
            if (!models.Contains(model))
            {
                models.Add(model);
            }
            // Each node is expanded before its Children are read, so that the child list is
            // populated.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                new Action(() => model.IsExpanded = true));
            foreach (var child in model.Children)
            {
                if (child is AsfModuleTreeViewModel)
                {
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                        new Action(() => child.IsExpanded = true));
                    GetAllModulesInTopLevelModule(child as AsfModuleTreeViewModel, models);
                }
            }
        }

        /// <summary>
        /// Gets all the children of given parent module
        /// </summary>
        /// <param name="module">module</param>
        /// <returns>Children of the parent</returns>
        private static IEnumerable<string> GetChildren(AsfModuleTreeViewModel module)
        {
            // The node is expanded first so that Children reflects the loaded subtree.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => module.IsExpanded = true));
            List<string> moduleIds = new List<string>();
            foreach (AsfExplorerTreeViewItemViewModel child in module.Children)
            {
                if (child is AsfModuleTreeViewModel)
                {
                    moduleIds.Add((child as AsfModuleTreeViewModel).ModuleNode.ModuelId);
                }
                else
                {
                    moduleIds.Add(child.Name);
                }
            }

            return moduleIds;
        }
        #endregion

        #region Helper Methods
        private static Project GetProject(string projectName)
        {
            DTE applicationObject = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (applicationObject == null) return null;
            // Project names are matched case-insensitively, and the first match wins. A null
            // projectName throws here.
            return applicationObject.Solution.Projects.Cast<Project>().ToList().
                FirstOrDefault(project => project.Name.ToLower() == projectName.ToLower());
        }

        #endregion
    }
}
