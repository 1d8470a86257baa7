/*
 * Holds the module-selection state of one Visual Studio project across every distribution the
 * project uses, and turns that state into executed actions and an updated framework config. The
 * constructor builds one McuModuleStore per distribution; Initialize or Reset then reads the
 * project framework config, applies saved configurations to modules, fills the current and saved
 * state managers, and splits every known module into the available or the selected dictionary.
 * AddModuleToSelection, RemoveModuleFromSelection and ChangeConfiguration edit those dictionaries
 * and module configurations, raising ModulesRefreshRequired for the view. ExecuteOperations or
 * ExecuteOperationsSync hands both state managers to a fresh ModuleSelectionActionsFinder, runs
 * its actions, and writes the selected modules, configuration values and used extensions back into
 * the framework config. Initialize or Reset must run before selection edits, because several
 * members read the framework config loaded there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using System.Threading;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Actions;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.Common.Licensing;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using System.IO;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Project.Management;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// Implements both the wizard presenter and the module-selection presenter on one shared
    /// mutable state. When built with the one-argument constructor there is no view, so members
    /// that use ModuleSelectionControl, such as HasAcceptedLicenseAgreement and the threaded
    /// ExecuteOperations, need the three-argument constructor with a control.
    /// </summary>
    public class ModuleSelectionWizardPresenter : IModuleSelectionWizardPresenter, IAsfWizardPresenter
    {
        #region Data

        /// <summary>
        /// One store per distribution of the project, in the order the project reports them.
        /// Lookups by content id go through GetMcuModuleStore. The list is replaced by a new list
        /// when a custom distribution is reloaded.
        /// </summary>
        private List<McuModuleStore> _mcuModuleStoreList;

        /// <summary>
        /// Selection as edited in the wizard. Within this class it is filled from the framework
        /// config and later rebuilt only by SetOptionValuesForSelectedModules; the actions finder
        /// compares it with the saved state.
        /// </summary>
        private ModuleSelectionStateManager _modulesStateCurrent;
        /// <summary>
        /// Selection as loaded from the framework config. Within this class it is filled from the
        /// config and is not changed by later edits; IsModuleASelectedOptionsInSavedState reads it.
        /// </summary>
        private ModuleSelectionStateManager _modulesStateSaved;

        /// <summary>
        /// Modules shown as available, keyed by module id plus content id. LoadAvailableModules
        /// puts each module into this dictionary or the selected one; the add and remove methods
        /// move entries between the two.
        /// </summary>
        private readonly IDictionary<ModuleIdentifier, ModuleInfo> _availableModules =
            new Dictionary<ModuleIdentifier, ModuleInfo>();

        /// <summary>
        /// Modules shown as selected, with the same key as the available dictionary.
        /// UpdateFrameworkConfigWithSelectedModules writes these into the framework config on
        /// execution.
        /// </summary>
        private readonly IDictionary<ModuleIdentifier, ModuleInfo> _selectedModules =
            new Dictionary<ModuleIdentifier, ModuleInfo>();

        /// <summary>
        /// Framework config read in Initialize and Reset. It is null until one of them runs, so
        /// GetDefaultAddValue, IsModuleASelectedOptionsInSavedState and LoadAvailableModules need
        /// one of those calls first.
        /// </summary>
        private ProjectFrameworkConfig _projectFrameworkConfig;

        /// <summary>
        /// Cache from content id to that distribution's modules, filled for all stores at once on
        /// the first GetAllModules call. Reset keeps it; only the custom-distribution reload
        /// handler clears it.
        /// </summary>
        private Dictionary<string, Dictionary<string, ModuleInfo>> _mapContentIdToModuleInfo =
            new Dictionary<string, Dictionary<string, ModuleInfo>>();

        /// <summary>
        /// Error caught on the worker thread during execution. It is cleared at the start of each
        /// run and read through ExecutionError.
        /// </summary>
        private Exception _exErrorInExecution;

        private readonly string _distributionId;

        /// <summary>
        /// Gets the specified moduleStore object for the distribution of the selected content.
        /// </summary>
        /// <param name="contentId">Content ID of the distribution.</param>
        /// <returns>Instance of the moduleStore.</returns>
        private McuModuleStore GetMcuModuleStore(string contentId)
        {
            // The content id comparison ignores case, so "Abc" matches a store whose id is "abc".
            // The first matching store wins, and null comes back when none matches, which every
            // caller in this class checks.
            return _mcuModuleStoreList.FirstOrDefault(
                                mcuModuleStore =>
                                String.Compare(mcuModuleStore.McuStore.AsfDistribution.ContentId, contentId, true) == 0);
        }

        #endregion

        #region Methods

        /// <summary>
        /// A presenter with no control, over the project's own module stores (as the ASF service uses it).
        /// </summary>
        public ModuleSelectionWizardPresenter(Project project) : this(project, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSelectionWizardPresenter"/> class.
        /// </summary>
        public ModuleSelectionWizardPresenter(Project project, IModuleSelectionControl moduleSelectionControl,
                                                                                McuModuleStore mcumoduleStore)
        {
            // Project is set first because LoadMcuModuleStores reads the device name, toolchain
            // and distributions from it.
            Project = project;
            ModuleSelectionControl = moduleSelectionControl;
            // The store list must exist before the state managers are built, since both managers
            // receive it.
            LoadMcuModuleStores(mcumoduleStore);
            
            _modulesStateCurrent = new ModuleSelectionStateManager(this, _mcuModuleStoreList);
            _modulesStateSaved = new ModuleSelectionStateManager(this, _mcuModuleStoreList);

            // Defaults to false. The value is passed to LoadActions for every action group built
            // in GetSelectedModuleActionGroupInfo.
            ShouldSetToolChainAttributes = false;

            // Subscribes to the distribution manager singleton. When a custom distribution
            // reloads, InstanceCustomDistributionReloaded rebuilds the stores and both module
            // dictionaries.
            AsfDistributionManager.Instance.CustomDistributionReloaded += InstanceCustomDistributionReloaded;
        }

        /// <summary>
        /// Builds a fresh store list with one entry per project distribution. A caller-supplied
        /// store takes the place of the store that would be built for the distribution with the
        /// same content id. This comparison is case-sensitive, unlike GetMcuModuleStore.
        /// </summary>
        private void LoadMcuModuleStores(McuModuleStore mcuModuleStoreRequested)
        {
            _mcuModuleStoreList = new List<McuModuleStore>();
            var projectSelected = Project.GetProject();

            var distributions = projectSelected.GetDistributionsForProject();
            foreach (var distribution in distributions)
            {
                // Runs for every distribution, including the one a caller-supplied store replaces,
                // before its store is used.
                ExampleProjectUtils.SetCustomDistributionIfExists(distribution, Project);
                if (mcuModuleStoreRequested != null && mcuModuleStoreRequested.McuStore.AsfDistribution.ContentId == distribution.ContentId)
                {
                    _mcuModuleStoreList.Add(mcuModuleStoreRequested);                    
                    continue;
                }
                // Every other distribution gets a store built for the project's current device and
                // toolchain.
                McuModuleStore mcuModuleStore = distribution.GetMcuModuleStore(Project.GetDeviceName(), 
                                                    Project.GetToolchain(), Project);
                _mcuModuleStoreList.Add(mcuModuleStore);
            }
        }
        #endregion

        #region IModuleSelectionWizardPresenter Members
        /// <summary>
        /// Raised when the module lists have to be refreshed.
        /// </summary>
        public event EventHandler<ModuleSelectionChangedEventArgs> ModulesRefreshRequired;

        /// <summary>
        /// Reference to the view.
        /// </summary>
        public IModuleSelectionControl ModuleSelectionControl { get; set; }

        /// <summary>
        /// Reference to the project.
        /// </summary>
        public Project Project
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the device name of the project, loaded in VS.
        /// </summary>
        public string DeviceName
        {
            // Read from the project on every access, so a device change in the project shows here
            // without rebuilding the presenter.
            get { return Project.GetDeviceName(); }
        }

        /// <summary>
        /// Gets the file name of the project, loaded in VS.
        /// </summary>
        public string ProjectFileName
        {
            get { return Project.Name; }
        }

        /// <summary>
        /// Gets the Toolchain of the project
        /// </summary>
        public string ToolChain
        {
            // Read from the project on each access. GetAllModules lower-cases this value before
            // passing it to ModuleFactory.
            get { return Project.GetToolchain(); }
        }

        /// <summary>
        /// Flag passed to LoadActions when action groups are built. This class only sets it to
        /// false in the constructor.
        /// </summary>
        public bool ShouldSetToolChainAttributes { get; set; }

        /// <summary>
        /// Initialize the control for displaying the Available Modules and Selected Modules.
        /// </summary>
        public void Initialize()
        {
            // Rewrites remote-id keys in the saved config to local ids and writes the config back
            // to the project. This comes before the Read below so the loaded config already uses
            // local ids.
            if (HasRemoteIds())
            {
                UpdateRemoteIdsInProjectFrameworkconfig();
            }
            // The order of the steps below matters. The config is read, both state managers are
            // emptied, and saved configurations are applied to top-level and child modules. The
            // managers are then filled from the config, and only then are modules split into
            // available and selected, because that split compares with the current manager and
            // uses the configurations just set. Unlike Reset, the two dictionaries are not cleared
            // here.
            _projectFrameworkConfig = ProjectFrameworkConfigReader.Read(Project);
            ResetModuleSelectionStateManagers();
            LoadOptionsForChildModules();
            UpdateProjectFrameworkConfigToModuleSelectionStateManagers();
            LoadAvailableModules();
        }

        /// <summary>
        /// Reset the Selected and Available module fro all the distributions.
        /// </summary>
        public void Reset()
        {           
            // Same sequence as Initialize without the remote-id rewrite, plus clearing
            // ChangesApplied on every module and emptying both dictionaries. This lets the lists
            // be rebuilt from the config on disk, discarding unexecuted edits.
            _projectFrameworkConfig = ProjectFrameworkConfigReader.Read(Project);
            ResetAllModules();
            _selectedModules.Clear();
            _availableModules.Clear();
            ResetModuleSelectionStateManagers();
            LoadOptionsForChildModules();
            UpdateProjectFrameworkConfigToModuleSelectionStateManagers();
            LoadAvailableModules();
            // Raised with an empty id list, so subscribers get a signal to reload everything
            // rather than a list of what changed.
            if (ModulesRefreshRequired != null)
            {
                ModulesRefreshRequired(this, new ModuleSelectionChangedEventArgs(new List<string>()));
            }
        }

        /// <summary>
        /// Sets action groups info.
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> ExecutionGroupEntities
        {
            get
            {
                // A new finder is built on every read, so each read reflects the state managers as
                // they are at that moment.
                var actionsFinder = new ModuleSelectionActionsFinder(this, _mcuModuleStoreList, _modulesStateCurrent, _modulesStateSaved);
                return actionsFinder.ExecutionEntities;
            }                
        }

        /// <summary>
        /// Licences the agreement accepted or declined.
        /// </summary>
        /// <returns>True if the license agreement is accepted.</returns>
        public bool HasAcceptedLicenseAgreement()
        {
            // Uses the view's host form as the dialog parent, so this needs a control.
            return AcceptLicenseAgreement(GetOperationExecutor(), ModuleSelectionControl.HostForm, Project);
        }

        /// <summary>
        /// Displays the license agreement and the EULA(End User License Agreement) 
        /// if project has uncompleted licensed data module.
        /// </summary>        
        /// <returns>True if license agreement and EULA is accepted.</returns>
        public static bool AcceptLicenseAgreement(ModuleSelectionActionsFinder actionsFinder, IHostForm parentHostForm, EnvDTE.Project project)
        {
            // Starts as accepted. It turns false only when the license prompt is declined. With no
            // action groups, or none listing license files, it returns true without showing
            // anything.
            bool isAccepted = true;

            IList<ModuleSelectionActionGroupInfo> executionEntities = actionsFinder.ExecutionEntities;
            if (executionEntities.Count > 0)
            {
                // Deferred query. It is enumerated once by Count() and again inside
                // GetLicenseInfoList.
                var entitiesWithLicenses = from executionEntity in executionEntities
                                           where executionEntity.LicenceFiles.Count > 0
                                           select executionEntity;

                if (entitiesWithLicenses.Count() > 0)
                {
                    string tempFolderPathToExtractLicenseFiles = null;
                    try
                    {
                        // License files are extracted into this temporary folder so they can be
                        // shown. The finally block below attempts to delete the folder whether
                        // extraction and prompting succeed or throw.
                        tempFolderPathToExtractLicenseFiles = DirectoryHelper.CreateTemporaryFolder();

                        IList<LicenseInfo> licensesInfoList =
                            GetLicenseInfoList(tempFolderPathToExtractLicenseFiles,
                                                entitiesWithLicenses,
                                                project);

                        if (licensesInfoList.Count > 0)
                        {
                            // The prompt is shown only if at least one license file was actually
                            // collected.
                            isAccepted = LicenseManager.PromptLicenseAcceptance(licensesInfoList, parentHostForm);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure while extracting or prompting is rethrown as a new exception
                        // whose message is built from a resource format string and the original
                        // message.
                        var exceptionMessageBuilder = new StringBuilder();
                        exceptionMessageBuilder.AppendFormat(Resources.LicenseAgreementAcceptanceFailed, ex.Message);
                        throw new Exception(exceptionMessageBuilder.ToString(),
                                            ex.InnerException);
                    }
                    finally
                    {
                        try
                        {
                            // The delete attempt runs on every path out of the try block, and any
                            // exception it raises is ignored so it cannot hide the outcome above.
                            DirectoryHelper.DeleteTemporaryFolder(tempFolderPathToExtractLicenseFiles);
                        }
                        catch
                        {
                            // This can fail if the intermediate directory is locked by another application
                        }
                    }
                }
            }

            return isAccepted;
        }

        /// <summary>
        /// Extracts every listed license file and returns one LicenseInfo per distinct source path,
        /// captioned with the first module that listed it and marked as not yet accepted.
        /// </summary>
        private static IList<LicenseInfo> GetLicenseInfoList(string tempFolderPathToExtractLicenseFiles,
                                                            IEnumerable<ModuleSelectionActionGroupInfo> entitiesWithLicenses,
                                                            EnvDTE.Project project)            
        {
            IList<LicenseInfo> licensesInfoList = null;

            var accumulatedLicenseFiles = new List<string>();
            licensesInfoList = new List<LicenseInfo>();

            foreach (var requestedAction in entitiesWithLicenses)
            {
                string contentId = requestedAction.Module.AsfDistribution.ContentId;
                
                var licenseFilesInCurrentAssembly = requestedAction.LicenceFiles;
                foreach (string licenseFileInCurrentAssembly in licenseFilesInCurrentAssembly)
                {
                    // A random name is prefixed so that equal file names from different modules do
                    // not overwrite each other. For example, two modules listing "license.txt"
                    // produce two files of the form "<random>_license.txt".
                    string extractedPath = tempFolderPathToExtractLicenseFiles +
                        @"\" + Path.GetRandomFileName() + "_" + Path.GetFileName(licenseFileInCurrentAssembly);

                    // If project is not available, get file from ASF distribution path not from older custom distribution
                    if (project == null)
                        FileExtractor.GetFileFromAsfDistribution(licenseFileInCurrentAssembly, extractedPath, contentId);
                    else // get file from older custom distribution
                        FileExtractor.GetFileFromAsfDistribution(licenseFileInCurrentAssembly, extractedPath, contentId, project);

                    // Deduplicates by source path. A file listed by two modules is extracted twice
                    // but shown only once, under the caption of the first module.
                    if (!accumulatedLicenseFiles.Contains(licenseFileInCurrentAssembly))
                    {
                        accumulatedLicenseFiles.Add(licenseFileInCurrentAssembly);

                        var licenseInfo = new LicenseInfo(requestedAction.Module.Caption, extractedPath, false);
                        licensesInfoList.Add(licenseInfo);
                    }
                }
            }

            return licensesInfoList;
        }
        
        /// <summary>
        /// Executes the operations.
        /// </summary>
        /// <param name="executionStatusChangedHandler">The execution status changed handler.</param>
        public void ExecuteOperationsSync(FrameworkOperationExecutionStatusChangedEventHandler executionStatusChangedHandler)
        {
            ModuleSelectionActionsFinder actionExecutor = GetOperationExecutor();
            // The handler is attached to this run's fresh finder only, so it sees status changes
            // of this execution.
            actionExecutor.ExecutionStatusChanged += executionStatusChangedHandler;
            if (actionExecutor.ExecutionEntities.Count > 0)
            {
                // Resolves to the private ExecuteOperations(object) overload because the argument
                // is a finder, not a handler. That overload runs the actions, writes the framework
                // config and signals completion to any control.
                ExecuteOperations(actionExecutor);
            }
            else
            {
                // With no actions to run, the framework config is still rewritten from the
                // selected modules, so configuration-only changes are saved.
                UpdateProjectFrameworkConfig(null);
            }

            // Unlike the threaded ExecuteOperations, this collapses the project node whether or
            // not any action ran. The header is then regenerated in all cases.
            CollapseProjectNode();
            actionExecutor.RegenerateAsfHeader();
        }

        /// <summary>
        ///  Collapses the project node.
        /// </summary>
        private void CollapseProjectNode()
        {
            // Only project objects of type AvrProjectNode are invalidated; any other project
            // object is left untouched.
            var projectNode = Project.Object as AvrProjectNode;
            if (projectNode != null)
            {
                projectNode.OnInvalidateItems(Project.Object as AvrProjectNode);
            }
        }

        /// <summary>
        /// Executes selected operations.
        /// </summary>
        /// <param name="executionStatusChangedHandler">Event handler for updating the execution status.</param>
        public void ExecuteOperations(FrameworkOperationExecutionStatusChangedEventHandler executionStatusChangedHandler)
        {
            // Threaded variant. It starts the worker, then shows the progress dialog on the
            // calling thread, and finishes the wizard in the finally block.
            ModuleSelectionActionsFinder actionExecutor = GetOperationExecutor();
            actionExecutor.ExecutionStatusChanged += executionStatusChangedHandler;
            // Stays 0 if reading ExecutionEntities throws, so the finally block then skips
            // collapsing the project node.
            int executionEntitiesCount = 0;

            try
            {
                executionEntitiesCount = actionExecutor.ExecutionEntities.Count;
                if (executionEntitiesCount > 0)
                {
                    // The method group binds to ExecuteOperations(object), since a thread start
                    // with an argument needs a single object parameter. The finder is passed
                    // through Start.
                    var executorThread = new System.Threading.Thread(ExecuteOperations);
                    // The worker is set to a single-threaded apartment before it starts, which
                    // must happen before Start.
                    executorThread.SetApartmentState(ApartmentState.STA);
                    executorThread.Start(actionExecutor);
                    // Called after Start, so the worker may already be running or finished when
                    // the dialog opens. This method does not itself wait for the thread.
                    ModuleSelectionControl.DisplayExecutionProgressDialog();
                }
                else
                {
                    // As in the synchronous variant, a run with no actions still rewrites the
                    // framework config.
                    UpdateProjectFrameworkConfig(null);
                }
            }
            finally
            {
                // The finally steps run once the dialog call returns or an exception leaves the
                // try block. The header is regenerated and the wizard finished in every case.
                actionExecutor.RegenerateAsfHeader();
                ModuleSelectionControl.FinishWizard();

                if (executionEntitiesCount > 0)
                {
                    CollapseProjectNode();
                }
                // The listener is told that modules changed even when no action ran or an error
                // occurred.
                AsfWizardEventListener.Instance.OnModuleAddedOrRemoved(Project.GetProject());
            }
        }

        /// <summary>
        /// Get a list of module dependencies for a given module information.
        /// </summary>
        /// <param name="moduleInfo">The module info object.</param>
        /// <param name="actionType">Action type.</param>
        /// <param name="detailedInfo">True if detailed info is required.</param>
        /// <returns>A list of module dependencies.</returns>
        public IList<ModuleSelectionActionGroupInfo> GetSelectedModuleActionGroupInfo(ModuleInfo moduleInfo,
                                    ModuleSelectionActionType actionType, bool detailedInfo)
        {
            IEnumerable<ModuleIdentifier> moduleIdList;

            // With detailed info the whole dependency tree of the module is returned, otherwise
            // only the module itself. For example, if A depends on B and B depends on C, detailed
            // gives groups for A, B and C, and non-detailed gives only A.
            if (detailedInfo)
            {
                 moduleIdList = GetModuleIdList(moduleInfo.ModuleId, moduleInfo.ModuleProxy.AsfDistribution.ContentId);
                 return GetSelectedModuleActionGroupInfo(moduleIdList, actionType);
            }
           
            var moduleIdentifier = new List<ModuleIdentifier>();
            moduleIdentifier.Add(ModuleIdentifier.Get(moduleInfo.ModuleId, moduleInfo.ModuleProxy.AsfDistribution.ContentId));

            return GetSelectedModuleActionGroupInfo(moduleIdentifier, actionType);
        }

        private IList<ModuleSelectionActionGroupInfo> GetSelectedModuleActionGroupInfo(IEnumerable<ModuleIdentifier> moduleIdList,
                                                                                       ModuleSelectionActionType actionType)
        {
            // Builds one action group per identifier whose store and module both exist; unknown
            // content ids or module ids are skipped silently.
            var actionGroupInfo = new List<ModuleSelectionActionGroupInfo>();

            foreach (var moduleIdentifier in moduleIdList)
            {
                McuModuleStore mcuModuleStore = GetMcuModuleStore(moduleIdentifier.ContentId);
                if (mcuModuleStore == null)
                {
                    continue;
                }
                var selectedModule = mcuModuleStore.GetModule(moduleIdentifier.ModuleId);

                if (selectedModule != null)
                {
                    // The group is labelled with the module caption, and its actions are loaded
                    // with the toolchain flag and the module's required header files.
                    var selectedActionGroupInfo = new ModuleSelectionActionGroupInfo(selectedModule, actionType, null)
                    { DisplayName = selectedModule.Caption };

                    selectedActionGroupInfo.LoadActions(ShouldSetToolChainAttributes,
                                              selectedModule.ModuleConfigRequiredHeaderFiles);

                    actionGroupInfo.Add(selectedActionGroupInfo);
                }
            }

            return actionGroupInfo;
        }

        /// <summary>
        /// Gets the module info for the specified module id in any of the 
        /// distributions added to any of the McuModuleStores, provided the 
        /// module is completed, i.e., all modules, having headers file, supplement file
        /// or module dependancies, etc., exists on the physical machine.
        /// </summary>
        /// <param name="moduleId">The module id whose info is required.</param>
        /// <returns>Instance of ModuleInfo of the specified module. Null if no module of the
        /// specified module id can be found, provided these module is complete.</returns>
        public ModuleInfo GetModuleInfoFromModuleId(string moduleId)
        {
            // Searches stores in list order by module id alone. If two distributions contain the
            // same id, the one earlier in the list wins, and that store's content id is then used
            // for the dependency walks.
            return (from mcuModuleStore in _mcuModuleStoreList
                    let module = mcuModuleStore.GetModule(moduleId)
                    where (module != null)
                    select module.ModuleInfo).FirstOrDefault();
        }

        /// <summary>
        /// Gets the module Id and Content Id list for the parent module id.
        /// </summary>
        /// <param name="parentModuleId">The id of the module whose module Id and Content Id
        /// list is to be retrived.</param>
        /// <param name="contentId">Content Id of teh distribution.</param>
        /// <returns>A list of ModuleIdentifier for the entire dependency tree.</returns>
        private IEnumerable<ModuleIdentifier> GetModuleIdList(string parentModuleId, string contentId, HashSet<ModuleIdentifier> visited = null)
        {
            // Depth-first walk that lists a module and then its dependencies in discovery order.
            // For example, with A→B, A→C and B→C, the walk gives A, B, C, and the later visit to C
            // returns empty because C is already in the visited set.
            var moduleIDentifiers = new List<ModuleIdentifier>();
            visited = visited ?? new HashSet<ModuleIdentifier>();
            // The visited set is shared by the whole recursion and checked before the store
            // lookup, so a module reached again, even through a cycle, adds nothing.
            if (!visited.Add(ModuleIdentifier.Get(parentModuleId, contentId)))
            {
                return moduleIDentifiers;
            }

            // A content id with no loaded store ends this branch with an empty list.
            McuModuleStore mcuModuleStore = GetMcuModuleStore(contentId);
            if (mcuModuleStore == null)
            {
                return moduleIDentifiers;
            }

            var module = mcuModuleStore.GetModule(parentModuleId);

            // The identifier is listed even if the store has no module with that id; such an entry
            // simply has no dependencies to follow.
            moduleIDentifiers.Add(ModuleIdentifier.Get(parentModuleId, contentId));

            if (module != null)
            {
                foreach (var moduleId in module.TopLevelDependentModuleIDList)
                {
                    // Dependencies are resolved by module id across all stores, so a dependency
                    // may come from another distribution than its parent.
                    ModuleInfo dependentModule = GetModuleInfoFromModuleId(moduleId);

                    if (dependentModule != null)
                    {
                        string dependentDistributionId = dependentModule.ModuleProxy.AsfDistribution.ContentId;

                        // Modules already visited are not walked again, so a dependency cycle
                        // ends; duplicates in the result are filtered.
                        foreach (ModuleIdentifier moduleIdentifier in GetModuleIdList(moduleId, dependentDistributionId, visited))
                        {
                            if (!moduleIDentifiers.Contains(moduleIdentifier))
                            {
                                moduleIDentifiers.Add(moduleIdentifier);
                            }
                        }
                    }
                }
            }

            return moduleIDentifiers;
        }

        /// <summary>
        /// Execution error.
        /// </summary>
        public Exception ExecutionError
        {
            // Set by the worker when executing actions or writing the config throws, and cleared
            // at the start of each run.
            get { return _exErrorInExecution; }
        }


        /// <summary>
        /// Get the available and selected modules for the specified distribution.
        /// </summary>
        /// <param name="contentId">Content id of the distribution.</param>
        /// <returns>Modules list for the specified distribution.</returns>
        private Dictionary<string, ModuleInfo> GetAllModules(string contentId)
        {
            // On the first call, every store's modules are fetched for the project's device and
            // lower-cased toolchain and cached together. If the store list is empty, the cache
            // stays empty and this runs again on the next call.
            if (_mapContentIdToModuleInfo.Count == 0)
            {
                foreach (McuModuleStore mcuModuleStore in _mcuModuleStoreList)
                {
                    AsfDistribution distribution = mcuModuleStore.McuStore.AsfDistribution;
                    Dictionary<string, ModuleInfo> distributionModules = ModuleFactory.GetModules(
                                                                    distribution, DeviceName, ToolChain.ToLower(), Project);
                    _mapContentIdToModuleInfo.Add(distribution.ContentId, distributionModules);
                }
            }
            // Dictionary lookup by exact content id. An id not in the cache gives null, which
            // LoadAvailableModules and UpdateRemoteIdsInProjectFrameworkconfig check.
            if (_mapContentIdToModuleInfo.ContainsKey(contentId) == true)
            {
                return _mapContentIdToModuleInfo[contentId];
            }
            return null;
        }

        /// <summary>
        /// Gets the module info for the specified module id.
        /// </summary>
        /// <param name="moduleId">Module id whose module info is to be retrieved.</param>
        /// <returns>Module info of the specified module id; Null if no such module exists.</returns>
        public ModuleInfo GetModuleInfo(string moduleId)
        {
            // Same search as GetModuleInfoFromModuleId: stores in list order, first module with
            // that id wins, null when none has it.
            foreach (McuModuleStore mcuModuleStore in _mcuModuleStoreList)
            {
                Module storeModule = mcuModuleStore.GetModule(moduleId);

                if (storeModule != null)
                {
                    return storeModule.ModuleInfo;
                }
            }

            return null;
        }


        /// <summary>
        /// Available Modules of all the supported distributions.
        /// </summary>
        public IDictionary<ModuleIdentifier, ModuleInfo> GetAvailableModules(string contentId)
        {
            // With no content id, the live internal dictionary is returned, so changes a caller
            // makes to it change the presenter's state.
            if (string.IsNullOrEmpty(contentId))
            {
                return _availableModules;
            }
            else
            {
                // With a content id, a new dictionary holding the matching entries is returned.
                // The keys are compared with exact, case-sensitive equality.
                Dictionary<ModuleIdentifier, ModuleInfo> availableModules =
                                        new Dictionary<ModuleIdentifier, ModuleInfo>();
                foreach (KeyValuePair<ModuleIdentifier, ModuleInfo> availableModule in _availableModules)
                {
                    if (availableModule.Key.ContentId == contentId)
                    {
                        availableModules[availableModule.Key] = availableModule.Value;
                    }
                }
                return availableModules;
            }
        }

        /// <summary>
        /// Selected Modules of all the supported distributions.
        /// </summary>
        public IDictionary<ModuleIdentifier, ModuleInfo> GetSelectedModules(string contentId)
        {
            // Same contract as GetAvailableModules: with no content id the live dictionary is
            // returned, otherwise a new filtered dictionary.
            if (string.IsNullOrEmpty(contentId))
            {
                return _selectedModules;
            }
            else
            {
                Dictionary<ModuleIdentifier, ModuleInfo> selectedModules =
                                        new Dictionary<ModuleIdentifier, ModuleInfo>();
                foreach (KeyValuePair<ModuleIdentifier, ModuleInfo> selectedModule in _selectedModules)
                {
                    if (selectedModule.Key.ContentId == contentId)
                    {
                        selectedModules[selectedModule.Key] = selectedModule.Value;
                    }
                }

                return selectedModules;
            }
        }

        /// <summary>
        /// Gets all modules in a given distribution even for a different device.
        /// </summary>
        /// <param name="contentId">Content id of the distribution.</param>
        /// <returns>All modules in a given distribution.</returns>
        public IDictionary<string, Module> GetAllModulesInDistribution(string contentId)
        {
            IDictionary<string, Module> mcuModules = new Dictionary<string, Module>();
            McuModuleStore moduleStore = GetMcuModuleStore(contentId);
            // An unknown content id gives a new empty dictionary instead of null.
            if (moduleStore == null)
            {
                return mcuModules;
            }
            return moduleStore.AllModules;            
        }

        /// <summary>
        /// This function determines what are the modules that this 
        /// module depends on. A module depends on Configuration type 
        /// modules and Manual type modules.
        /// </summary>
        /// <param name="moduleId">Module for which dependencies are sought.</param>
        /// <param name="contentId">Content Id of the distribution</param>
        /// <returns>IList<ModuleInfo> containing all the dependent
        /// modules.</returns>
        public IList<ModuleInfo> GetDependsOnModules(string moduleId, string contentId)
        {
            // Returns only direct dependencies, not the whole tree. Each is mapped by its type:
            // Module and SelectByConfig add themselves, SelectByDevice adds the first of its own
            // dependencies instead, and other types add nothing. For example, if A depends on X
            // (Module) and D (SelectByDevice depending on Board1 and Board2), the result is X and
            // Board1.
            IList<ModuleInfo> dependsOnModules = new List<ModuleInfo>();
            McuModuleStore moduleStore = GetMcuModuleStore(contentId);

            if (moduleStore == null)
            {
                return dependsOnModules;
            }

            var module = moduleStore.GetModule(moduleId);

            if (module != null)
            {
                //If the selected module has options and no options are selected, add one
                if (module.ModuleElementType == ModuleElementType.SelectByConfig)
                {
                    // Side effect: a SelectByConfig module with no current configuration gets
                    // ResetOption called with its configuration map, but only when its default
                    // configuration is one of its configurations.
                    if (String.IsNullOrEmpty(module.CurrentConfiguration))
                    {
                        if (module.Configurations.Contains(module.DefaultConfiguration))
                            module.ResetOption(module.GetConfiguration());
                    }

                    // If the current configuration is set but is not among the module's
                    // configurations, no dependencies are reported.
                    if (!String.IsNullOrEmpty(module.CurrentConfiguration))
                        if (!module.Configurations.Contains(module.CurrentConfiguration))
                        {
                            return dependsOnModules;
                        }
                }

                foreach (var topLevelDependentModule in 
                                                module.TopLevelDependentModuleIDList)
                {
                    ModuleInfo dependentModule = GetModuleInfoFromModuleId(topLevelDependentModule);

                    if (dependentModule != null)
                    {
                        Module mcuModule = dependentModule.ModuleProxy;

                        if (mcuModule != null)
                        {
                            ModuleElementType moduleType = mcuModule.ModuleElementType;

                            switch (moduleType)
                            {
                                case ModuleElementType.Module:
                                    dependsOnModules.Add(mcuModule.ModuleInfo);
                                    break;
                                case ModuleElementType.SelectByDevice:
                                    // A SelectByDevice entry with an empty dependency list
                                    // contributes nothing.
                                    if (mcuModule.TopLevelDependentModuleIDList.Count > 0)
                                    {
                                        ModuleInfo boardModule = GetModuleInfoFromModuleId(
                                                                    mcuModule.TopLevelDependentModuleIDList[0]);
                                        if (boardModule != null)
                                        {
                                            Module boardModuleObject = boardModule.ModuleProxy;
                                            if (boardModuleObject != null 
                                                && boardModuleObject.ModuleInfo != null)
                                            {
                                                dependsOnModules.Add(boardModuleObject.ModuleInfo);
                                            }
                                        }
                                    }
                                    break;
                                case ModuleElementType.SelectByConfig:
                                    dependsOnModules.Add(mcuModule.ModuleInfo);
                                    break;
                            }
                        }
                    }
                }
            }

            return dependsOnModules;
        }

        /// <summary>
        /// Get the dependent and selected module set by the user that is being removed
        /// from the selected modules.
        /// </summary>
        /// <param name="dependentModuleInfo">The dependent module to check.</param>
        /// <param name="removedParentModuleId">The parent module which is being removed.</param>
        /// <param name="independentlySelectedModule">Flag that gets set whether the dependent
        /// module is set independently as well.</param>
        /// <returns>The selected modules that still depend on the dependent module.</returns>
        public IDictionary<string, ModuleInfo> GetModuleRemovalDependencies(
                    string removedParentModuleId, ModuleInfo dependentModuleInfo, 
                                            out bool independentlySelectedModule)
        {
            // Collects the selected modules, other than the one being removed, that still need the
            // dependent module. Results are keyed by module id alone, so equal ids from two
            // distributions collapse into one entry.
            IDictionary<string, ModuleInfo> selectedModuleInfoList = new Dictionary<string, ModuleInfo>();

            independentlySelectedModule = false;

            foreach (KeyValuePair<ModuleIdentifier, ModuleInfo> selectedModule in _selectedModules)
            {
                ModuleInfo selectedModuleInfo = selectedModule.Value;
                // Module ids are compared here ignoring case, so the module being removed is
                // skipped even if its id differs only in case.
                if (string.Compare(selectedModuleInfo.ModuleId, removedParentModuleId, true) != 0)
                {
                    if (string.Compare(selectedModuleInfo.ModuleId, dependentModuleInfo.ModuleId, true) == 0)
                    {
                        // The dependent module is itself in the selected list, meaning the user
                        // chose it independently of the parent.
                        independentlySelectedModule = true;
                    }
                    else if (selectedModuleInfo.ModuleProxy.CompleteDependentList.Contains(dependentModuleInfo.ModuleId))
                    {
                        selectedModuleInfoList[selectedModuleInfo.ModuleId] = selectedModuleInfo;
                    }
                }
            }
            return selectedModuleInfoList;
        }


        /// <summary>
        /// Sets option values to the selected modules.
        /// </summary>
        public void SetOptionValuesForSelectedModules(string contentId)
        {
            // Rebuilds the current state manager from scratch: every selected module, from every
            // distribution, is added as a top-level Add with its current configuration.
            IDictionary<ModuleIdentifier, ModuleInfo> selectedModules = _selectedModules;
            _modulesStateCurrent.ResetAllSelections();

            foreach (ModuleInfo module in selectedModules.Values)
            {
                _modulesStateCurrent.AddToTopLevelSelection(
                   module.ModuleProxy.AsfDistribution.ContentId, module.ModuleId,
                   ModuleSelectionActionType.Add, module.ModuleProxy.CurrentConfiguration);
            }
        }

        /// <summary>
        /// Sets a default option value for the added module.
        /// </summary>
        /// <param name="moduleId">Module id to which option is to be set.</param>
        /// <param name="contentId">Content id.</param>
        /// <param name="configuration">Module configuration.</param>
        private void SetCorrectOptionForAddedModule(string moduleId, string contentId, Dictionary<string, string> configuration, HashSet<ModuleIdentifier> visited = null)
        {
            // Applies saved default options to a newly added module and its dependency tree, and
            // copies each visited module's configuration entries into the shared dictionary.
            McuModuleStore moduleStore = GetMcuModuleStore(contentId);

            if (moduleStore == null)
            {
                return;
            }
            visited = visited ?? new HashSet<ModuleIdentifier>();
            // The visited set stops cycles. It is checked after the store lookup, so a missing
            // store returns before the identifier is recorded.
            if (!visited.Add(ModuleIdentifier.Get(moduleId, contentId)))
            {
                return;
            }

            // The walk stops when this module is already selected or is a dependent of a selected
            // module found in the same store. Its options then keep the values the existing
            // selection gave them. Ids are compared with case-sensitive equality here.
            foreach (var key in _selectedModules.Keys)
            {
                Module module = moduleStore.GetModule(key.ModuleId);

                if (module != null)
                {
                    if ((moduleId == key.ModuleId) 
                        || module.CompleteDependentList.Contains(moduleId))
                    {
                        return;
                    }
                }
            }

            var storeModule = moduleStore.GetModule(moduleId);
            if (storeModule == null)
            {
                return;
            }

            //Save the configuration values
            foreach (var configurationEntry in storeModule.GetConfiguration())
            {
                // A key already collected along the recursion is overwritten, and this dictionary
                // is shared across every recursive call.
                configuration[configurationEntry.Key] = configurationEntry.Value;
            }

            // If no module / sub-modules are actually selected and module has any children, 
            // then set its default option from the config.
            var allModuleDefault = GetDefaultAddValue(storeModule.ConfigKey);
            // The saved default for this config key is applied only when it is non-empty and is
            // one of the module's configurations. Otherwise the current configuration is left as
            // it is.
            if (!String.IsNullOrEmpty(allModuleDefault))
            {
                if (storeModule.Configurations.Contains(allModuleDefault))
                {
                    storeModule.CurrentConfiguration = allModuleDefault;
                }
            }

            // Each dependency is resolved by id across all stores and walked with its own
            // distribution's content id, sharing the visited set and configuration dictionary.
            foreach (string dependentModuleId in storeModule.TopLevelDependentModuleIDList)
            {
                ModuleInfo dependentModule = GetModuleInfoFromModuleId(dependentModuleId);

                if (dependentModule != null)
                {
                    var dependentDistributionId = dependentModule.ModuleProxy.AsfDistribution.ContentId;

                    SetCorrectOptionForAddedModule(dependentModuleId, dependentDistributionId, configuration, visited);
                }
            }
        }

        /// <summary>
        /// Moves a module to the available modules.
        /// </summary>
        /// <param name="listModuleIdsSelectedByUser">
        /// The module identifier selected by the user.</param>
        public void AddModuleToSelection(Dictionary<string, string> listModuleIdsSelectedByUser)
        {
            // Each entry maps a module id (key) to a content id (value). Only pairs currently in
            // the available dictionary are moved; any others are ignored.
            foreach (var moduleSelected in listModuleIdsSelectedByUser)
            {
                var moduleIdentifier = new ModuleIdentifier(moduleSelected.Key, moduleSelected.Value);
                if (_availableModules.ContainsKey(moduleIdentifier))
                {
                    _availableModules.Remove(moduleIdentifier);

                    if (!_selectedModules.ContainsKey(moduleIdentifier))
                    {
                        // The pair came from the available dictionary, whose entries are built
                        // from this same cache, so the lookup finds the module. The new ModuleInfo
                        // is marked with the value "true".
                        var moduleInfo = new ModuleInfo(GetAllModules(moduleSelected.Value)[moduleSelected.Key])
                        {
                            ModuleValue = "true"
                        };
                        // ChangesApplied is false when the saved config already selects this
                        // module with the same action, for example re-adding a module that is
                        // still on disk. Otherwise it is true, marking a pending change.
                        moduleInfo.ChangesApplied = IsModuleASelectedOptionsInSavedState(moduleInfo) ? 
                                                                        false : true;

                        var configuration = new Dictionary<string, string>();
                        // Called before the module is placed in the selected dictionary. Otherwise
                        // the early return for already selected modules inside
                        // SetCorrectOptionForAddedModule would fire for the module itself and skip
                        // its options.
                        SetCorrectOptionForAddedModule(moduleInfo.ModuleId, 
                                        moduleInfo.ModuleProxy.AsfDistribution.ContentId, configuration);

                        _selectedModules[moduleIdentifier] = moduleInfo;
                    }
                }
            }

            // Raised once after the whole batch, with an empty id list, even if nothing moved.
            if (ModulesRefreshRequired != null)
            {
                ModulesRefreshRequired(this, new ModuleSelectionChangedEventArgs(new List<string>()));
            }
        }

        /// <summary>
        /// Removes the passed module information and dependent modules from
        /// selected modules.
        /// </summary>
        /// <param name="listModuleIdsSelectedByUser">
        /// The module identifier selected by the user.</param>
        public void RemoveModuleFromSelection(Dictionary<string, string> listModuleIdsSelectedByUser)
        {
            // Reverse of AddModuleToSelection: each module-id to content-id pair found in the
            // selected dictionary moves back to the available dictionary.
            foreach (var removedModule in listModuleIdsSelectedByUser)
            {
                var moduleIdentifier = new ModuleIdentifier(removedModule.Key, removedModule.Value);

                if (_selectedModules.ContainsKey(moduleIdentifier))
                {
                    _selectedModules.Remove(moduleIdentifier);

                    if (!_availableModules.ContainsKey(moduleIdentifier))
                    {
                        var moduleInfo = new ModuleInfo(GetAllModules(removedModule.Value)[removedModule.Key]);
                        // Here the flag is inverted. Removing a module that the saved config
                        // selects is a pending change, so ChangesApplied is true. Removing one
                        // that was only added in this session gives false.
                        moduleInfo.ChangesApplied = IsModuleASelectedOptionsInSavedState(moduleInfo) ? 
                                                                                true : false;
               
                        _availableModules[moduleIdentifier] = moduleInfo;
                    }
                }
            }
            // Raised once after the batch with an empty id list, as in AddModuleToSelection.
            if (ModulesRefreshRequired != null)
            {
                ModulesRefreshRequired(this, new ModuleSelectionChangedEventArgs(new List<string>()));
            }
        }

        /// <summary>
        /// Change the configuration of a module if a new value is given.
        /// </summary>
        /// <param name="moduleId">String that refers to an ASF module.</param>
        /// <param name="contentId">String that refers to content Id.</param>
        /// <param name="configValue">String that refers to a valid configuration 
        /// for the given module.</param>
        /// <param name="isConfigChanged">Output parameter that gets set if the configuration changed.</param>
        public void ChangeConfiguration(string moduleId, string contentId, string configValue, out bool isConfigChanged)
        {
            // A module may be reconfigured only if it is selected or is in the complete dependent
            // list of a selected module. Ids are compared case-sensitively here.
            bool isValidModuleId = false;
            isConfigChanged = false;
            
            foreach (var selected in _selectedModules)
            {
                if (selected.Value.ModuleId.Equals(moduleId) 
                    || selected.Value.ModuleProxy.CompleteDependentList.Contains(moduleId))
                {
                    isValidModuleId = true;
                    break;
                }
            }

            if (!isValidModuleId)
            {
                // For an unknown module, a warning goes to the output window when the status
                // service is available, and the method returns with isConfigChanged still false.
                IStatusReportService statusService = ATServiceProvider.StatusService;

                if (statusService != null)
                {
                    statusService.WriteOutputWindow(
                        string.Format("The Module with module id {0} is not found in the project", moduleId),
                        "General", StatusSeverity.Warning);
                }

                return;
            }

            var moduleStore = GetMcuModuleStore(contentId);
            Module selectedModule = null;

            if (moduleStore != null)
            {
                selectedModule = moduleStore.GetModule(moduleId);
            }
                        
            if (selectedModule != null)
            {
                // The new value must be one of the module's configurations and must differ from
                // the current one. For example, passing the current value again leaves everything
                // unchanged and reports false.
                if (selectedModule.Configurations.Contains(configValue))
                {
                    if (selectedModule.CurrentConfiguration != configValue)
                    {
                        selectedModule.ModuleInfo.ModuleValue = configValue;
                        selectedModule.CurrentConfiguration = configValue;
                        //Reset all selections before setting option values for selected modules.
                        isConfigChanged = true;
                        // After the module value and configuration are updated, the current state
                        // manager is rebuilt from all selected modules so the next action list
                        // sees the new value.
                        SetOptionValuesForSelectedModules(contentId);
                    }
                }
            }
        }

        /// <summary>
        /// Check to see if module being selected can be removed from the selected
        /// modules.
        /// </summary>
        /// <param name="selectedModuleInfoForRemoval">Module to be removed. </param>
        /// <param name="moduleInfoDependsOn">Module that depends on module being removed.</param>
        /// <returns>True if a module can be removed from the list of selected modules.</returns>
        public bool CanModuleBeRemovedFromSelection
            (ModuleInfo selectedModuleInfoForRemoval, ModuleInfo moduleInfoDependsOn)
        {
            bool independentlySelectedModule;
            // True only when no other selected module still needs the dependent module and the
            // user did not select it on its own. For example, if B is selected and needs C,
            // removing A cannot drop C.
            var selectModuleInfo = GetModuleRemovalDependencies(selectedModuleInfoForRemoval.ModuleId, 
                                moduleInfoDependsOn, out independentlySelectedModule);
            
            // Remove the module only if there are no dependents left
            //      and the module isn't independently added as well by the user.
            return selectModuleInfo.Count == 0 && !independentlySelectedModule;
        }

        private bool IsModuleASelectedOptionsInSavedState(ModuleInfo moduleInfo)
        {
            var returnValue = false;
            // Needs Initialize or Reset to have run, since it reads the loaded framework config.
            // True only if the config has an entry for this module id and the saved state manager
            // holds the same action type for the module in its distribution.
            if (_projectFrameworkConfig.SelectedOptions.ContainsKey(moduleInfo.ModuleId))
            {
                var moduleOption = _projectFrameworkConfig.SelectedOptions[moduleInfo.ModuleId];
                var savedModule = _modulesStateSaved.GetModuleActionItem(moduleInfo.ModuleId,
                                                                          moduleInfo.ModuleProxy.AsfDistribution.ContentId);
                if (savedModule.ActionType == moduleOption.ActionType)
                {
                    returnValue = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Get remote equivalent ids for given local module id if there are any.
        /// </summary>
        /// <param name="id">Id of the iterated ASF module.</param>
        /// <returns>Returns all remote ids found for the given id.</returns>
        private IEnumerable<string> GetRemoteModuleIdentifiers(string id)
        {
            string device = Project.GetDeviceName();
            var extensionManager = AsfExtensionManager.Instance;
            // Asks the extension manager singleton for the remote ids that are equivalent to this
            // local id for the project's device.
            return extensionManager.get_remote_ids(device, id);
        }

        /// <summary>
        /// Loads the available modules.
        /// </summary>
        private void LoadAvailableModules()
        {
            // For each store, every cached module ends in the selected dictionary if the framework
            // config selects it, and in the available dictionary otherwise. Existing entries with
            // the same key are overwritten.
            foreach (var mcuModuleStore in _mcuModuleStoreList)
            {
                string contentId = mcuModuleStore.McuStore.AsfDistribution.ContentId;
                var moduleList = GetAllModules(contentId);
                if (moduleList != null)
                {
                    foreach (var module in moduleList.Values)
                    {
                        // A failure for one module is logged and that module is skipped, appearing
                        // in neither list, so the other modules still load.
                        try
                        {
                            var moduleInfo = new ModuleInfo(module);
                            ModuleIdentifier identifier = new ModuleIdentifier(moduleInfo.ModuleId,
                                moduleInfo.ModuleProxy.AsfDistribution.ContentId);

                            var isSelected = false;
                            string usedModuleId = null;
                            mcuModuleStore.GetModule(module.ModuleId);
                            // Also ask extension manager if given id is an equivalent id for a remote module
                            foreach (string id in GetRemoteModuleIdentifiers(module.ModuleId))
                            {
                                if (_projectFrameworkConfig.SelectedOptions.ContainsKey(id))
                                {
                                    isSelected = true;
                                    usedModuleId = id;
                                    break;
                                }
                            }
                            
                            if (isSelected || _projectFrameworkConfig.SelectedOptions.ContainsKey(module.ModuleId))
                            {
                                if (string.IsNullOrEmpty(usedModuleId)) // module id == used module id
                                {
                                    usedModuleId = module.ModuleId;
                                }
                                // When matched through a remote id, the config entry is read under
                                // that remote id, while the state-manager lookup below uses the
                                // local id and content id.
                                var actionItem = _projectFrameworkConfig.SelectedOptions[usedModuleId];

                                // The module counts as selected only when the current manager's
                                // action type matches the config entry. Otherwise it goes to the
                                // available list even though the config names it.
                                if (_modulesStateCurrent.GetModuleActionItem(module.ModuleId,
                                    module.ModuleProxy.AsfDistribution.ContentId).ActionType == actionItem.ActionType)
                                {
                                    // The saved value is used when valid. If it is not, a valid
                                    // current configuration is kept, or else the default is set.
                                    // For example, saved "old" not in the list with current "x"
                                    // valid keeps "x".
                                    if (moduleInfo.ModuleProxy.Configurations.Contains(actionItem.ConfigValue)) // check if Configuration exist
                                    {
                                        moduleInfo.ModuleProxy.CurrentConfiguration = actionItem.ConfigValue; // Set the configuration if the exists
                                    }
                                    else // else set the default
                                    {
                                        if (!moduleInfo.ModuleProxy.Configurations.Contains(moduleInfo.ModuleProxy.CurrentConfiguration))
                                        {
                                            moduleInfo.ModuleProxy.CurrentConfiguration = moduleInfo.ModuleProxy.DefaultConfiguration;
                                        }
                                    }
                                    _selectedModules[identifier] = moduleInfo;
                                    continue;
                                }
                            }

                            // Available modules start with the module's default value from the
                            // cached module of the same id.
                            moduleInfo.ModuleValue = moduleList[module.ModuleId].DefaultModuleValue;
                            _availableModules[identifier] = moduleInfo;
                        }
                        catch (Exception ex)
                        {
                            // Ignore and move on..
                            Logger.LogMessage(MessageCategory.Error,
                                              string.Format(
                                                "Failed to determine if module id '{0}' has been selected. {1}",
                                                module.ModuleId, ex.Message), ex.InnerException);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Reset the current and saved state managers objetc.
        /// </summary>
        private void ResetModuleSelectionStateManagers()
        {
            // Both managers are emptied together so that the following config load fills them with
            // the same entries.
            _modulesStateCurrent.ResetAllSelections();
            _modulesStateSaved.ResetAllSelections();
        }

        /// <summary>
        /// Update the current and saved state manager with data loaded from project framework config file.
        /// </summary>
        private void UpdateProjectFrameworkConfigToModuleSelectionStateManagers()
        {
            try
            {
                // Each config entry with a loaded store is matched to a top-level module by its id
                // or by one of that module's remote ids. It is registered in both managers as Add
                // under the local id, whatever action type the entry holds.
                foreach (var actionItem in _projectFrameworkConfig.SelectedOptions.Values)
                {
                    string moduleIdFromFrameworkConfig = actionItem.ModuleId;
                    string contentId = actionItem.ContentId;
                    McuModuleStore moduleStore = GetMcuModuleStore(contentId);
                    if (moduleStore == null)
                        continue;
                    var topLevelModule = moduleStore.TopLevelModules.Values
                        .Where(module => module.Id == moduleIdFromFrameworkConfig || GetRemoteModuleIdentifiers(module.Id).Contains(moduleIdFromFrameworkConfig))
                        .FirstOrDefault();

                    // Modules of type "build-specific" are not registered in either manager.
                    // LoadOptionsForChildModules still applies their saved configuration.
                    if (topLevelModule != null && topLevelModule.ModuleType != "build-specific")
                    {
                        _modulesStateCurrent.AddToTopLevelSelection(actionItem.ContentId,
                            topLevelModule.Id, ModuleSelectionActionType.Add, actionItem.ConfigValue);

                        _modulesStateSaved.AddToTopLevelSelection(actionItem.ContentId,
                            topLevelModule.Id, ModuleSelectionActionType.Add, actionItem.ConfigValue);
                    }
                }
            }            
            catch (Exception ex)
            {
                // Any failure is rethrown as one exception whose message is built from a resource
                // format string and the original message, so Initialize and Reset stop here.
                throw new Exception(string.Format(Resources.FailedToRestoreProjectFrameworkSettingsFromConfigFile, ex.Message),
                    ex.InnerException);
            }
        }

        /// <summary>
        /// Handles the CustomDistributionReloaded event of the Instance control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void InstanceCustomDistributionReloaded(object sender, EventArgs e)
        {
            // Rebuilds the stores without a caller-supplied store, then clears both dictionaries
            // and the module cache so LoadAvailableModules refetches modules. The framework config
            // and the state managers are not reloaded here, so an earlier Initialize or Reset
            // provides them.
            LoadMcuModuleStores(null);
            _availableModules.Clear();
            _selectedModules.Clear();
            _mapContentIdToModuleInfo.Clear();
            LoadAvailableModules();
            if (ModulesRefreshRequired != null)
            {
                // Raised through the WPF application dispatcher, so subscribers run on the UI
                // thread; Invoke waits until they finish.
                System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
                {
                    ModulesRefreshRequired(this, new ModuleSelectionChangedEventArgs(new List<string>()));
                }));
            }
        }

        /// <summary>
        /// Gets the operation executor.
        /// </summary>
        /// <returns>A new actions finder for the current and saved selection states.</returns>
        private ModuleSelectionActionsFinder GetOperationExecutor()
        {
            // Each call gives a new finder over the shared stores and both state managers, so
            // handlers attached to one run do not carry over.
            return new ModuleSelectionActionsFinder(this, _mcuModuleStoreList, _modulesStateCurrent, _modulesStateSaved);
        }

        /// <summary>
        /// Executes the operations.
        /// </summary>
        /// <param name="executorData">The executor data.</param>
        private void ExecuteOperations(object executorData)
        {
            // Worker entry point. The previous error is cleared first, so ExecutionError reflects
            // only this run.
            _exErrorInExecution = null;

            var actionExecutor = executorData as ModuleSelectionActionsFinder;
            try
            {
                if (actionExecutor != null)
                {
                    // The config is written only after all actions succeed. If actions throw, the
                    // config is left untouched and the error is stored.
                    actionExecutor.ExecuteOperations();
                    UpdateProjectFrameworkConfig(actionExecutor);
                }
            }
            catch (Exception ex)
            {
                _exErrorInExecution = ex;
            }
            finally
            {
                // Completion is signalled whenever a control exists, including after errors or
                // when the argument is not a finder.
                if (ModuleSelectionControl != null)
                {
                    ModuleSelectionControl.ExecutionCompleted();
                }
            }
        }

        /// <summary>
        /// Update the Framework Config for the selected modules.
        /// </summary>
        /// <param name="projectFileModifier">Project file modifier information for
        /// the distribution.</param>
        private void UpdateProjectFrameworkConfig(IFrameworkProjectFileModifier projectFileModifier)
        {
            try
            {
                // The config is re-read from the project, not taken from the copy loaded in
                // Initialize. Changes the actions made to it are therefore kept before selections
                // and extensions are rewritten.
                ProjectFrameworkConfig frameworkConfig = ProjectFrameworkConfigReader.Read(Project);

                if (projectFileModifier != null)
                {
                    ProjectFrameworkConfigManager.UpdateProjectFrameworkConfig(projectFileModifier, frameworkConfig);
                }

                // Selections are written before extensions because the extension list is derived
                // from the content ids of the selected options.
                UpdateFrameworkConfigWithSelectedModules(frameworkConfig);

                UpdateFrameworkConfigWithDependencies(frameworkConfig);

                // Any failure in these steps is logged and not thrown, so a config that fails to
                // update does not stop the wizard from finishing.
                ProjectFrameworkConfigWriter.Write(frameworkConfig, Project);
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageCategory.Error,
                    string.Format(Resources.FailedToUpdateProjectFrameworkConfigForAppBuilder, ex.Message),
                    ex.InnerException);
            }
        }

        private void UpdateFrameworkConfigWithDependencies(
            ProjectFrameworkConfig frameworkConfig)
        {
            // Update used extensions
            var oldGuid = frameworkConfig.ExtensionsUsed.ToDictionary(projectFrameworkConfigExtensionInfo => projectFrameworkConfigExtensionInfo.Key,
                                projectFrameworkConfigExtensionInfo => projectFrameworkConfigExtensionInfo.Value);

            foreach (var oldEntry in oldGuid)
            {
                // Every extension except the base content id, compared ignoring case, is dropped
                // and then rebuilt from the selections.
                if (oldEntry.Key.ToLower() != GlobalNames.AsfContentId.ToLower())
                    frameworkConfig.ExtensionsUsed.Remove(oldEntry.Key);
            }

            // Distinct content ids used by the selected options. For each one with a loaded store,
            // one extension entry keyed by the distribution's extension Uuid is added.
            var usedSelectedOptions = new List<string>();
            foreach (var newSelectedOption in frameworkConfig.SelectedOptions)
            {
                if (!usedSelectedOptions.Contains(newSelectedOption.Value.ContentId))
                    usedSelectedOptions.Add(newSelectedOption.Value.ContentId);
            }

            foreach (var id in usedSelectedOptions)
            {
                McuModuleStore moduleStore = GetMcuModuleStore(id);
                if (moduleStore == null)
                    continue;
                var extensionInfo = new ProjectFrameworkConfigExtensionInfo()
                {
                    Version = moduleStore.McuStore.AsfDistribution.Version.VersionText,
                    Eid = moduleStore.McuStore.AsfDistribution.ContentId.ToLower(),
                    Description = moduleStore.McuStore.AsfDistribution.DisplayDistributionName,
                    Uuidref = moduleStore.McuStore.AsfDistribution.ExtensionWrapper.Uuid
                };

                if (!frameworkConfig.ExtensionsUsed.ContainsKey(extensionInfo.Uuidref))
                    frameworkConfig.ExtensionsUsed.Add(extensionInfo.Uuidref, extensionInfo);
            }

            // Re-add the GUIDS
            foreach (var item in frameworkConfig.SelectedOptions)
            {
                string guid = item.Value.ContentId;

                if ((!frameworkConfig.ExtensionsUsed.ContainsKey(guid)) &&
                        (oldGuid.ContainsKey(guid)))
                {
                    frameworkConfig.ExtensionsUsed[guid] = oldGuid[guid];
                }
            }

        }

        /// <summary>
        /// Update the UI state for the selected framework config.
        /// </summary>
        /// <param name="frameworkConfig">Project framework file config.</param>
        private void UpdateFrameworkConfigWithSelectedModules(ProjectFrameworkConfig frameworkConfig)
        {
            try
            {
                // Copies the old selections, then replaces them with one Add entry per selected
                // module carrying its current configuration. Keys are module ids, so equal ids
                // from two distributions leave only the last one written.
                var oldSelectedOptions = frameworkConfig.SelectedOptions.ToDictionary(item => item.Key, item => item.Value);
                frameworkConfig.SelectedOptions.Clear();
                foreach (ModuleInfo selectedModule in _selectedModules.Values)
                {
                    try
                    {
                        frameworkConfig.SelectedOptions[selectedModule.ModuleId] = 
                                            new ModuleActionItem(selectedModule.ModuleId,
                                    selectedModule.ModuleProxy.AsfDistribution.ContentId, ModuleSelectionActionType.Remove)
                        {
                            ActionType = ModuleSelectionActionType.Add,
                            ConfigValue = selectedModule.ModuleProxy.CurrentConfiguration
                        };
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(MessageCategory.Error,
                            string.Format(Resources.FailedToSetModuleIdToSpecifiedValueInFrameworkConfigFile,
                            selectedModule.ModuleId ?? string.Empty, selectedModule.ModuleValue ?? string.Empty, ex.Message),
                            ex.InnerException);
                    }
                }

                // An old entry that is not rewritten is kept unless its module is now in the
                // available list. For example, old {A, B, Z} with A selected and B available
                // becomes {A, Z}, keeping Z from a distribution that is not loaded.
                foreach (var oldSelectedOption in oldSelectedOptions)
                {
                    if (!frameworkConfig.SelectedOptions.ContainsKey(oldSelectedOption.Key))
                    {
                        var oldSelectedModuleId = new ModuleIdentifier(oldSelectedOption.Key, oldSelectedOption.Value.ContentId);

                        if (!_availableModules.ContainsKey(oldSelectedModuleId))
                        {
                          ((ICollection<KeyValuePair<string, ModuleActionItem>>)frameworkConfig.SelectedOptions).Add(oldSelectedOption);
                        }
                    }
                }

                // Configuration values of the selected modules and their dependencies are written
                // after the selections are settled.
                UpdateConfigurationInfo(frameworkConfig.ConfigurationInfo);
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageCategory.Error,
                    string.Format(Resources.FailedToUpdateProjectFrameworkConfigWithSelectedOptions, ex.Message),
                    ex.InnerException);
            }
        }

        /// <summary>
        /// Update remote ids inside SelectedOptions to work with older asf installations.
        /// </summary>
        private void UpdateRemoteIdsInProjectFrameworkconfig()
        {
            // Reads the config from the project, renames remote-id entries of base-distribution
            // modules to their local ids with the same action and value, then writes it back. The
            // write happens even if nothing was renamed.
            ProjectFrameworkConfig projectFrameworkconfig = ProjectFrameworkConfigReader.Read(Project);
            if (projectFrameworkconfig == null)
            {
                return;
            }
            Dictionary<string,ModuleInfo> availableModules = GetAllModules(GlobalNames.AsfContentId);
            if (availableModules == null)
            {
                return;
            }
            foreach (var availableModule in availableModules.Values)
            {
                foreach (string remote_id in GetRemoteModuleIdentifiers(availableModule.ModuleId))
                {
                    if (projectFrameworkconfig.SelectedOptions.ContainsKey(remote_id))
                    {
                        ModuleActionItem oldEntry = new ModuleActionItem(availableModule.ModuleId, 
                            availableModule.ModuleProxy.AsfDistribution.ContentId,
                            projectFrameworkconfig.SelectedOptions[remote_id].ActionType);
                        oldEntry.ConfigValue = projectFrameworkconfig.SelectedOptions[remote_id].ConfigValue;
                        projectFrameworkconfig.SelectedOptions.Add(availableModule.ModuleId,oldEntry);
                        projectFrameworkconfig.SelectedOptions.Remove(remote_id);
                        // Only the first matching remote id per module is converted.
                        break;
                    }
                }
            }
            ProjectFrameworkConfigWriter.Write(projectFrameworkconfig, Project);
        }

        private bool HasRemoteIds()
        {
            // True if any saved selection key, lower-cased, begins with the fixed prefix and its
            // content id is empty or exactly the base content id. With no config, the result is
            // false.
            ProjectFrameworkConfig projectFrameworkconfig = ProjectFrameworkConfigReader.Read(Project);

            if (projectFrameworkconfig != null)
            {
                foreach (var selectedOption in projectFrameworkconfig.SelectedOptions)
                {
                    if (selectedOption.Key.ToLower().StartsWith("com.teltarex"))
                    {
                        if (string.IsNullOrEmpty(selectedOption.Value.ContentId) ||
                            selectedOption.Value.ContentId.Equals(GlobalNames.AsfContentId))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Update configuration info for selected modules and its dependent modules.
        /// </summary>
        /// <param name="currentConfiguration">Current configuration collection from 
        /// project framework config.</param>
        private void UpdateConfigurationInfo(IDictionary<string, ConfigurationOption> currentConfiguration)
        {
            // Each selected module's dependency tree is walked with its own visited set, so a
            // dependency shared by two selected modules is updated once per module.
            foreach (var selectedModule in _selectedModules)
            {
                UpdateConfigurationInfoForChildModules(selectedModule.Value.ModuleId,
                    selectedModule.Value.ModuleProxy.AsfDistribution.ContentId,
                    currentConfiguration, _selectedModules.Keys);
            }
        }

        public string GetDefaultAddValue(string configKey)
        {
            // Needs the config loaded by Initialize or Reset. An unknown key gives an empty
            // string, which SetCorrectOptionForAddedModule treats as "no default".
            if (_projectFrameworkConfig.ConfigurationInfo.ContainsKey(configKey))
                return _projectFrameworkConfig.ConfigurationInfo[configKey].DefaultVal;
            else
                return string.Empty;
        }

        /// <summary>
        /// Updates the configuration info for child modules.
        /// </summary>
        /// <param name="moduleId">The module identifier.</param>
        /// <param name="contentId">Content id.</param>
        /// <param name="configurationInfo">The configuration info.</param>
        /// <param name="topLevelModules">The top level modules.</param>
        private void UpdateConfigurationInfoForChildModules(string moduleId, string contentId,
            IDictionary<string, ConfigurationOption> configurationInfo,
                            ICollection<ModuleIdentifier> topLevelModules, HashSet<ModuleIdentifier> visited = null)
        {

            // Writes each module's current configuration into the configuration info and recurses
            // through its dependencies, which are resolved by id across all stores.
            McuModuleStore mcuModuleStore = GetMcuModuleStore(contentId);
            if (mcuModuleStore == null)
                return;
            visited = visited ?? new HashSet<ModuleIdentifier>();
            // The visited set stops cycles within one walk; it is checked after the store lookup.
            if (!visited.Add(ModuleIdentifier.Get(moduleId, contentId)))
            {
                return;
            }

            var module = mcuModuleStore.GetModule(moduleId);
            if (module == null)
            {
                return;
            }

            // An existing key is always overwritten with the current configuration, even for a
            // top-level module or an empty value.
            if (configurationInfo.ContainsKey(module.ConfigKey))
            {
                configurationInfo[module.ConfigKey].Val = module.CurrentConfiguration;
            }
            else
            //If its not a top level module, save the config value to project framework config file 
            //only if it is not empty
            if (module.HasOptions && !topLevelModules.Contains(
                                        new ModuleIdentifier(moduleId, contentId))
                                        && !String.IsNullOrEmpty(module.CurrentConfiguration))
            {
                // A new key is added only for a module with options that is not itself selected
                // and has a non-empty current configuration. For example, child C with current
                // "uart" adds its key with value "uart" and its default, or an empty default.
                configurationInfo[module.ConfigKey] =
                    new ConfigurationOption
                    {
                        ContentId = mcuModuleStore.McuStore.AsfDistribution.ContentId,
                        Key = module.ConfigKey,
                        Val = module.CurrentConfiguration,
                        DefaultVal = (String.IsNullOrEmpty(module.DefaultConfiguration)) ? "" : module.DefaultConfiguration
                    };
            }

            foreach (var topLevelDependentModule in
                                                module.TopLevelDependentModuleIDList)
            {
                ModuleInfo dependentModuleInfo = GetModuleInfoFromModuleId(topLevelDependentModule);
                if (dependentModuleInfo != null)
                {
                    string dependentDistributionId = dependentModuleInfo.ModuleProxy.AsfDistribution.ContentId;

                    UpdateConfigurationInfoForChildModules(topLevelDependentModule,
                            dependentDistributionId, configurationInfo, topLevelModules, visited);
                }
            }
        }

        /// <summary>
        /// Loads options from ProjectFrameworkConfig for child modules.
        /// </summary>
        private void LoadOptionsForChildModules()
        {
            // First pass: each saved selection matched to a top-level module by id or remote id
            // gets its saved configuration, or its default when the saved one is invalid. Second
            // pass: options flow from the config's configuration info into each top-level module's
            // dependency tree.
            var loadedTopLevelModules = new Dictionary<string, Module>();
            foreach (ModuleActionItem actionItem in _projectFrameworkConfig.SelectedOptions.Values)
            {
                string moduleIdFromFrameworkConfig = actionItem.ModuleId;
                string contentId = actionItem.ContentId;
                McuModuleStore moduleStore = GetMcuModuleStore(contentId);
                if (moduleStore == null)
                    continue;

                var topLevelModule = moduleStore.TopLevelModules.Values
                        .Where(module => module.Id == moduleIdFromFrameworkConfig || GetRemoteModuleIdentifiers(module.Id).Contains(moduleIdFromFrameworkConfig))
                        .FirstOrDefault();

                if (topLevelModule != null)
                {
                    // Keyed by local module id, so the child pass can skip top-level modules whose
                    // configuration was just set.
                    loadedTopLevelModules[topLevelModule.Id] = topLevelModule;

                    // Check if the Module Options are the same as in project file, load it.
                    // Else set to  default option from header file.
                    
                    if (topLevelModule.Configurations.Contains(actionItem.ConfigValue))
                        topLevelModule.CurrentConfiguration = actionItem.ConfigValue;
                    else
                        topLevelModule.CurrentConfiguration = topLevelModule.DefaultConfiguration;
                }
            }

            // The child pass runs after all top-level modules are configured, so no child walk
            // overrides a top-level module that appears later in the config.
            foreach (var topLevelModule in loadedTopLevelModules.Values)
            {
                foreach (var dependentModuleId in topLevelModule.TopLevelDependentModuleIDList)
                {
                    ModuleInfo dependentModule = GetModuleInfoFromModuleId(dependentModuleId);

                    if (dependentModule != null)
                    {
                        var dependentDistributionId = dependentModule.ModuleProxy.AsfDistribution.ContentId;

                        SetOptionToAllChildModules(dependentModuleId, dependentDistributionId, loadedTopLevelModules);
                    }
                }
            }
        }

        /// <summary>
        /// Set the current configuration on module and its dependents where modules do not have options
        /// in the headerfile.
        /// </summary>
        /// <param name="moduleId">Module id of the configured module.</param>
        /// <param name="contentId">Content id of the module.</param>
        /// <param name="toplevelModules">Top level modules that already has current configuration set.</param>
        private void SetOptionToAllChildModules(string moduleId, string contentId,
                                                            Dictionary<string, Module> toplevelModules, HashSet<ModuleIdentifier> visited = null)
        {
            // Each call from LoadOptionsForChildModules starts a new visited set, so a module
            // shared by two top-level trees may be set twice with the same result.
            McuModuleStore mcuModuleStore = GetMcuModuleStore(contentId);
            if (mcuModuleStore == null)
            {
                return;
            }
            visited = visited ?? new HashSet<ModuleIdentifier>();
            if (!visited.Add(ModuleIdentifier.Get(moduleId, contentId)))
            {
                return;
            }
            var module = mcuModuleStore.GetModule(moduleId);
            if (module == null)
            {
                return;
            }
            // Only modules with options, a config key, and not in the top-level set are changed.
            // Modules without options are walked through unchanged.
            if (module.HasOptions && !toplevelModules.ContainsKey(moduleId)
                && !String.IsNullOrEmpty(module.ConfigKey))
            {
                if (_projectFrameworkConfig.ConfigurationInfo.ContainsKey(module.ConfigKey))
                {
                    // A saved value is applied only if it is one of the module's configurations.
                    // For example, a saved "v2" that is not listed leaves the current
                    // configuration unchanged, while a missing key resets it to the default.
                    var value = _projectFrameworkConfig.ConfigurationInfo[module.ConfigKey].Val;
                    if (module.Configurations.Contains(value))
                        module.CurrentConfiguration = value;
                }
                else
                {
                    module.CurrentConfiguration = module.DefaultConfiguration;
                }
            }

            foreach (var dependentModuleId in module.TopLevelDependentModuleIDList)
            {
                ModuleInfo dependentModule = GetModuleInfoFromModuleId(dependentModuleId);

                if (dependentModule != null)
                {
                    var dependentContentId = dependentModule.ModuleProxy.AsfDistribution.ContentId;

                    SetOptionToAllChildModules(dependentModuleId, dependentContentId, toplevelModules, visited);
                }
            }
        }

        /// <summary>
        /// Resets all modules.
        /// </summary>
        private void ResetAllModules()
        {
            // Clears ChangesApplied on every module of every non-null store. Any exception is
            // swallowed so that Reset continues with the reload.
            try
            {
                foreach (McuModuleStore distributionModuleStore in _mcuModuleStoreList)
                {
                    if (distributionModuleStore != null)
                    {
                        foreach (KeyValuePair<string, Module> allModule in distributionModuleStore.AllModules)
                        {
                            allModule.Value.ModuleInfo.ChangesApplied = false;
                        }   
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
