/*
 * Applies the actions of a board module, and of the modules it depends on that the MCU module
 * store can resolve, to a Visual Studio project, then records the outcome in the project's
 * framework configuration. ExecuteActions drives the whole path. LoadProjectData resolves the
 * distribution, the module store and the board module, and builds one action group per module.
 * FilterExecutionEntities keeps the actions that their filters admit, each kept action runs, and
 * any that throw get one retry after the project is saved. Files that executors report as imported
 * or deleted are gathered into this object's own lists, and the object passes itself as the
 * IFrameworkProjectFileModifier when the framework config is updated.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
    using Project = EnvDTE.Project;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using EnvDTE;
    using Teltarex.Studio.Framework;
    using Teltarex.VsIde.AvrStudio.Utils;

    /// <summary>
    /// BoardManager class
    /// </summary>
    public class BoardManager: IFrameworkProjectFileModifier
    {
        /// <summary>
        /// Module selection execution context
        /// </summary>
        private readonly ModuleSelectionWizardExecutionContext _executionContext; 

        /// <summary>
        /// Gets or sets board
        /// </summary>
        public Board Board { get; private set; }

        /// <summary>
        /// Gets or sets Project
        /// </summary>
        public Project Project { get; private set; }

        /// <summary>
        /// Gets or sets Distribution
        /// </summary>
        public AsfDistribution Distribution { get; private set; }

        /// <summary>
        /// Gets or sets ActionType
        /// </summary>
        private ModuleSelectionActionType ActionType { get; set; }

        /// <summary>
        /// Gets or sets ActionGroupInfos
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> ActionGroupInfos { get; set; }

        /// <summary>
        /// Gets or sets McuModuleStore
        /// </summary>
        public McuModuleStore McuModuleStore { get; set; }

        /// <summary>
        /// Gets or sets BoardModule
        /// </summary>
        private Module BoardModule { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardManager"/> class.
        /// </summary>
        /// <param name="project">project object</param>
        /// <param name="board">selected board</param>
        /// <param name="moduleSelectionActionType">AddorRemoveModule</param>
        public BoardManager(Project project, Board board, ModuleSelectionActionType moduleSelectionActionType)
        {
            this.Project = project;
            this.Board = board;
            this.ActionType = moduleSelectionActionType;
            // Starts empty and is filled only by LoadProjectData, which appends to it without
            // clearing it.
            this.ActionGroupInfos = new List<ModuleSelectionActionGroupInfo>();
            this._executionContext = new ModuleSelectionWizardExecutionContext();
            // These two lists collect the file changes of every executor run by this instance and
            // are exposed through the IFrameworkProjectFileModifier members below.
            this.FilesImportedIntoProject = new List<ImportedFileInfo>();
            this.FilesDeletedFromProject = new List<string>();
        }

        /// <summary>
        /// Load project data which is required to execute actions
        /// </summary>
        public void LoadProjectData()
        {
            string boardExtensionId = this.Board.ExtensionId;
            // The distribution is found by the board's extension id and ASF version; the module
            // store and board module below both come from it.
            this.Distribution = AsfDistributionManager.Instance.GetVersion(boardExtensionId, this.Board.AsfVersion);
            // The toolchain is lower-cased before it is passed to both the module store and the
            // board Module.
            string toolchain = this.Project.GetToolchain().ToLower();
            string selectedDevice = this.Project.GetDeviceName();
            this.McuModuleStore = this.Distribution.GetMcuModuleStore(selectedDevice, toolchain, this.Project);
            // The board is wrapped as a Module so that its dependencies and actions can be handled
            // like those of any other module.
            this.BoardModule = new Module(this.Distribution.ExtensionWrapper, this.Board.Id, selectedDevice, toolchain, this.Board.BoardObject, AsfExtensionManager.Instance.Scope);
            this.BoardModule.CanResolve();
            // The list holds the board module first, followed by its dependencies without repeats,
            // so ActionGroupInfos gets one group per module in that order.
            var boardModules = this.GetModuleList(this.BoardModule);
            foreach (var moduleInfo in boardModules)
            {
                this.LoadActions(moduleInfo);
            }
        }

        /// <summary>
        /// Load the actions for the selected module and its dependents
        /// </summary>
        /// <param name="module">Module for which the actions has to be loaded</param>
        private void LoadActions(Module module)
        {
            // Create Module Selection Action Group Info which contains list of actions
            var moduleActionInfo = new ModuleSelectionActionGroupInfo(module, this.ActionType, string.Empty);

            // Get Required Header files and remove their path to get the names
            var requiredHeaderFiles = module.ModuleConfigRequiredHeaderFiles.Select(Path.GetFileName).ToList();
            // Only file names are kept as the headers to skip, e.g. "config/x.h" becomes "x.h",
            // while the group's own LoadActions receives the full paths.
            moduleActionInfo.ModuleConfigRequiredHeadersToBeSkipped = requiredHeaderFiles;
            moduleActionInfo.LoadActions(false, module.ModuleConfigRequiredHeaderFiles);              
            this.ActionGroupInfos.Add(moduleActionInfo);
        }

        /// <summary>
        /// Get list of modules
        /// </summary>
        /// <param name="parentModule">parent module</param>
        /// <returns>returns List of modules</returns>
        private IEnumerable<Module> GetModuleList(
            Module parentModule)
        {
            // Walks depth-first, adding a parent before its dependents and dropping repeats.
            // Example: board B depends on X and Y, and X depends on Y. X's recursion returns [X,
            // Y], so the list becomes [B, X, Y]. Y's own recursion then returns [Y], which is
            // already present, so the result stays [B, X, Y].
            var moduleList = new List<Module>();

            if (parentModule == null)
            {
                return moduleList;
            }

            moduleList.Add(parentModule);
            foreach (var moduleId in parentModule.TopLevelDependentModuleIDList)
            {
                var dependentModule = this.McuModuleStore.GetModule(moduleId);
                // An id that the store cannot resolve is skipped, together with anything only it
                // would have pulled in.
                if (dependentModule == null)
                {
                    continue;
                }

                foreach (var module in this.GetModuleList(dependentModule))
                {
                    if (!moduleList.Contains(module))
                    {
                        moduleList.Add(module);
                    }
                }
            }

            return moduleList;
        }

        /// <summary>
        /// Filters the execution modules by action filters.
        /// </summary>
        private void FilterExecutionEntities()
        {
            // Builds a new group for each applicable group, with the same module, action type and
            // config value, and copies in only the admitted actions.
            foreach (var group in this._executionContext.ApplicableActionGroups)
            {
                var execGroup = new ModuleSelectionActionGroupInfo(group.Module, group.ActionType, group.ConfigValue);
                string actionFilterMessage;
                foreach (var action in group.Actions)
                {
                    if (action.ActionFilter != null)
                    {
                        // The filter receives the project, a null second argument and the shared
                        // execution context, and returns a reason through actionFilterMessage.
                        bool canIncludeAction = action.ActionFilter.CanIncludeAction(this.Project, null, this._executionContext, out actionFilterMessage);
                        if (canIncludeAction)
                        {
                            execGroup.Actions.Add(action);
                        }
                        else
                        {
                            // A rejected action is only logged as a warning that includes the
                            // filter's message; it is not run or retried.
                            Logger.LogMessage(MessageCategory.Warning, string.Format(Resources.OperationActionWasFiltered, action.ActionDescription, group.Name, actionFilterMessage));
                        }
                    }
                    else
                    {
                        // Actions without a filter are always kept.
                        execGroup.Actions.Add(action);
                    }
                }

                // The group is added even if every one of its actions was filtered out.
                this._executionContext.FinalExecutionActionGroups.Add(execGroup);
            }
        }
      
        /// <summary>
        /// Runs the whole board operation end to end. Passing false for isDispatcherCheckRequired
        /// makes executors run on the calling thread even when a dispatcher exists.
        /// </summary>
        public void ExecuteActions(bool isDispatcherCheckRequired = true)
        {
            // Project data is loaded here, so callers do not need to call LoadProjectData first.
            this.LoadProjectData();

            // The context's group lists are reset on every run. UnalteredActionGroups is left
            // empty, and FinalExecutionActionGroups is filled by the filtering step.
            this._executionContext.ApplicableActionGroups = this.ActionGroupInfos;
            this._executionContext.UnalteredActionGroups = new List<ModuleSelectionActionGroupInfo>();
            this._executionContext.FinalExecutionActionGroups = new List<ModuleSelectionActionGroupInfo>();

            this.FilterExecutionEntities();

            var failedActions = new List<IModuleActionInfo>();
            foreach (var group in this._executionContext.FinalExecutionActionGroups)
            {
                foreach (var action in group.Actions)
                {
                    try
                    {
                        var executor = action.ActionExecutor;
                        // With a dispatcher present and the check required, Invoke runs the
                        // executor synchronously on the dispatcher's thread before the loop moves
                        // on.
                        if (Application.Current.Dispatcher != null && isDispatcherCheckRequired)
                        {
                            // An exception inside the delegate is caught there. The action is
                            // marked as failed, but UpdateImportedAndDeletedFilesLog below still
                            // runs for it.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                try
                                {
                                    executor.Execute(Project);
                                }
                                catch
                                {
                                    failedActions.Add(action);
                                }
                            });
                        }
                        else
                        {
                            executor.Execute(Project);
                        }

                        // File changes are collected after each action, so the lists follow
                        // execution order.
                        this.UpdateImportedAndDeletedFilesLog(executor);
                    }
                    catch
                    {
                        // Reached when the direct path throws, when the log update throws, or when
                        // Invoke itself throws.
                        failedActions.Add(action);
                    }
                }
            }
            // The project is saved after the first pass, so the retries work on the saved state.
            this.Project.Save();

            // Each failed action is retried exactly once, in the order it failed.
            foreach (var action in failedActions)
            {
                try
                {
                    var executor = action.ActionExecutor;
                    if (Application.Current.Dispatcher != null && isDispatcherCheckRequired)
                    {
                        // A retry that fails inside this delegate is silently swallowed, so
                        // neither an error log nor action.Log is set for it.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                executor.Execute(Project);
                                this.UpdateImportedAndDeletedFilesLog(executor);
                            }
                            catch
                            {
                            }
                        });
                    }
                    else
                    {
                        // Retried actions on this path add to the imported and deleted files log.
                        executor.Execute(Project);
                        this.UpdateImportedAndDeletedFilesLog(executor);
                    }
                }
                catch (Exception ex)
                {
                    // Concatenating a null InnerException adds nothing; otherwise its ToString
                    // text is appended to the message.
                    string logStatus = ex.Message + ex.InnerException;
                    action.Log = new ModuleActionLogInfo
                    {
                        Status = LogStatus.ERROR,
                        StatusDescription = logStatus
                    };
                    Logger.LogMessage(MessageCategory.ErrorWindowOnly, logStatus);
                }
            }

            // Passes itself, so the file lists collected above are merged into the framework
            // config.
            this.UpdateProjectFrameworkConfig(this);
            // The second save persists the framework config changes and the retried actions.
            this.Project.Save();
        }

        /// <summary>
        /// Gets list of modules the board module depends on
        /// </summary>
        /// <returns>List of selected modules</returns>
        private IEnumerable<Module> GetSelectedModules()
        {
            // Unlike GetModuleList, this returns only the board's direct dependencies and not
            // deeper ones. It needs BoardModule and McuModuleStore to be set by LoadProjectData
            // first.
            var selectedModules = new List<Module>();
            foreach (var moduleId in this.BoardModule.TopLevelDependentModuleIDList)
            {
                Module selectedModule = this.McuModuleStore.GetModule(moduleId);
                if (selectedModule != null)
                {
                    selectedModules.Add(selectedModule);
                }                
            }

            return selectedModules;
        }

        /// <summary>
        /// Update project Framework configuration
        /// </summary>
        private void UpdateProjectFrameworkConfig(IFrameworkProjectFileModifier projectFileModifier)
        {
            // Any exception skips the write below, so the stored config stays unchanged and only a
            // log entry remains.
            try
            {
                var frameworkConfig = ProjectFrameworkConfigReader.Read(this.Project);

                if (projectFileModifier != null)
                {
                    // ExecuteActions always passes this instance, so this branch runs on that
                    // path.
                    ProjectFrameworkConfigManager.UpdateProjectFrameworkConfig(projectFileModifier, frameworkConfig);
                }

                //// Update the selected options in the project Framework Configuration
                this.UpdateFrameworkConfigWithSelectedModules(frameworkConfig);

                //// Update board info
                frameworkConfig.BoardInfo = new ProjectInfo(this.Board.Id, this.Board.ExtensionId);
                // The board entry records this operation's action type with an empty config value.
                frameworkConfig.BoardInfo.ActionType = this.ActionType; 
                frameworkConfig.BoardInfo.ConfigValue = string.Empty;

                ProjectFrameworkConfigWriter.Write(frameworkConfig, this.Project);
            }
            catch (Exception ex)
            {
                // Only the inner exception is passed to the logger, not the caught exception
                // itself.
                Logger.LogMessage(MessageCategory.Error, "Exception occurred while updating framewrok.config when board was added/removed", ex.InnerException);
            }
        }

        /// <summary>
        /// Fill options for the modules the board depends on
        /// </summary>
        private void UpdateFrameworkConfigWithSelectedModules(ProjectFrameworkConfig frameworkConfig)
        {
            try
            {
                // The old options are copied before clearing so they can be merged back after the
                // board's modules are written.
                var oldOptionDictionary = frameworkConfig.SelectedOptions.ToDictionary(
                    item => item.Key, item => item.Value);
                frameworkConfig.SelectedOptions.Clear();
                foreach (var module in this.GetSelectedModules())
                {
                    try
                    {
                        // Each direct dependency is written as an Add entry keyed by module id,
                        // with the module's current configuration.
                        frameworkConfig.SelectedOptions[module.Id] = new ModuleActionItem(module.Id, Board.ExtensionId, ModuleSelectionActionType.Add)
                        {
                            ActionType = ModuleSelectionActionType.Add,
                            ConfigValue = module.CurrentConfiguration
                        };
                    }
                    catch (Exception ex)
                    {
                        Logger.LogMessage(MessageCategory.Error, string.Format("Failed to set the option {0} to the specified value {1} in the Framework.config: {2}", module.Id ?? string.Empty, module.CurrentConfiguration ?? string.Empty, ex.Message), ex.InnerException); 
                    }
                }

                // Old entries survive only if they were not rewritten above and belong to another
                // content id. Example: old {A from this board's extension, C from another}, with B
                // as the board's only dependency, gives {B, C}.
                foreach (var oldOptionItem in oldOptionDictionary)
                {
                    if (!frameworkConfig.SelectedOptions.ContainsKey(oldOptionItem.Key) &&
                        oldOptionItem.Value.ContentId != Board.ExtensionId)
                    {
                        frameworkConfig.SelectedOptions.Add(oldOptionItem);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage(MessageCategory.Error, "FailedToUpdateProjectFrameworkConfigWithSelectedOptions" + ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Updates the imported and deleted files log.
        /// </summary>
        /// <param name="executor">The executor.</param>
        private void UpdateImportedAndDeletedFilesLog(IModuleActionExecutor executor)
        {
            // Executors that do not implement IFrameworkProjectFileModifier contribute nothing.
            var projectFileModifier = executor as IFrameworkProjectFileModifier;
            if (projectFileModifier != null)
            {
                if (projectFileModifier.CanImportFiles)
                {
                    // Entries are appended without checking for repeats.
                    projectFileModifier.FilesImportedIntoProject.ForEach(importedFileInfo => this.FilesImportedIntoProject.Add(importedFileInfo));
                }

                if (projectFileModifier.CanDeleteFiles)
                {
                    projectFileModifier.FilesDeletedFromProject.ForEach(deletedFile => this.FilesDeletedFromProject.Add(deletedFile));
                }
            }
        }             
       
        /// <summary>
        /// Gets a value indicating whether implementation can import files
        /// </summary>
        public bool CanImportFiles
        {
            // Both flags are constant true for this class.
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether implementation can delete files
        /// </summary>
        public bool CanDeleteFiles
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the files imported into project
        /// </summary>
        public IList<ImportedFileInfo> FilesImportedIntoProject { get; private set; }

        /// <summary>
        /// Gets the files deleted from project
        /// </summary>
        public IList<string> FilesDeletedFromProject { get; private set; }
    }
}
