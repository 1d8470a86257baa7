namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Actions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Collections;
    using System.IO;
    using System.Windows;

    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;

    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;

    using Teltarex.VsIde.AvrStudio.Utils;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

    using Logger = DataProvider.Logging.Logger;

    /// <summary>
    /// Provides the execution context finder actions based on the current and the
    /// last saved state manager.
    /// </summary>
    public class ModuleSelectionActionsFinder : IFrameworkProjectFileModifier
    {
        /// <summary>
        /// The module selection wizard presenter.
        /// </summary>
        private IModuleSelectionWizardPresenter _moduleSelectionPresenter;

        /// <summary>
        /// Gets or sets the state manager for the current execution.
        /// </summary>
        private ModuleSelectionStateManager _moduleSelectionStateManagerCurrent;

        /// <summary>
        /// Gets or sets the state manager for the last saved state.
        /// </summary>
        private ModuleSelectionStateManager _moduleSelectionStateManagerLastSaved;

        /// <summary>
        /// Gets or sets the collection of MCU module store.
        /// </summary>
        private readonly List<McuModuleStore> _listMcuModulesStores;

        /// <summary>
        /// Gets or sets the wizard execution context.
        /// </summary>
        private ModuleSelectionWizardExecutionContext _executionContext;

        /// <summary>
        /// Occurs when the execution status changed.
        /// </summary>
        public event FrameworkOperationExecutionStatusChangedEventHandler ExecutionStatusChanged;
        
        /// <summary>
        /// Get the module store based on the content ID
        /// </summary>
        /// <param name="contentId">The content id</param>
        /// <returns>The module store </returns>
        private McuModuleStore GetModuleStore(string contentId)
        {
            // The content ID match ignores case. The first matching store wins, and null is
            // returned when none matches.
            return _listMcuModulesStores.FirstOrDefault(mcuModuleStore => string.Compare(mcuModuleStore.McuStore.AsfDistribution.ContentId, contentId, true) == 0);
        }

        /// <summary>
        /// The action infos that failed before
        /// </summary>
        private List<IModuleActionInfo> _failedActions = new List<IModuleActionInfo>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSelectionActionsFinder" /> class.
        /// </summary>
        /// <param name="moduleSelectionPresenter">The module selection presenter.</param>
        /// <param name="listMcuModuleStore">The module store collection.</param>
        /// <param name="current">The current state manager.</param>
        /// <param name="lastsaved">The last saved state manager.</param>
        public ModuleSelectionActionsFinder(
            IModuleSelectionWizardPresenter moduleSelectionPresenter,
            List<McuModuleStore> listMcuModuleStore,
            ModuleSelectionStateManager current,
            ModuleSelectionStateManager lastsaved)
        {
            _moduleSelectionPresenter = moduleSelectionPresenter;
            _listMcuModulesStores = listMcuModuleStore;
            _moduleSelectionStateManagerCurrent = current;
            _moduleSelectionStateManagerLastSaved = lastsaved;
            // The log lists are created once here and only cleared later, so references handed out
            // through the properties stay valid.
            FilesImportedIntoProject = new List<ImportedFileInfo>();
            FilesDeletedFromProject = new List<string>();
            this.Reset();
        }

        /// <summary>
        /// Implements the IFrameworkActionsFinder.Reset() method which resets the
        /// the finder state so it defaults to the uninitialized or new state.
        /// </summary>
        public void Reset()
        {
            // A fresh context discards all computed groups. The next read of ExecutionEntities or
            // the next execution rebuilds them.
            _executionContext = new ModuleSelectionWizardExecutionContext();
        }

        /// <summary>
        /// Indicates whether this instance can import files or not
        /// </summary>
        public bool CanImportFiles
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether this instance can delete files or not
        /// </summary>
        public bool CanDeleteFiles
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the list of files imported into the project
        /// </summary>
        public IList<ImportedFileInfo> FilesImportedIntoProject { get; private set; }

        /// <summary>
        /// Gets the list of files deleted from the project
        /// </summary>
        public IList<string> FilesDeletedFromProject { get; private set; }

        /// <summary>
        /// Gets the list of actions that can be executed.
        /// </summary>
        public IList<ModuleSelectionActionGroupInfo> ExecutionEntities
        {
            get
            {
                try
                {
                    // Every read recomputes the groups from the two state managers, so repeated
                    // reads redo the full comparison.
                    this.PopulateOperationsForSelectedOptions();
                    return _executionContext.FinalExecutionActionGroups;
                }

                catch (Exception ex)
                {
                    // The new exception takes the caught exception's message in its text, and its
                    // inner exception is the caught exception's InnerException.
                    throw new Exception(string.Format(Resources.FailedToObtainListOfOperationsToExecuteForSelectedOptions, ex.Message), ex.InnerException);
                }
            }
        }

        /// <summary>
        /// Gets or sets the asf version used.
        /// </summary>
        public string AsfVersion { get; set; }

        /// <summary>
        /// Executes the operations identified for execution.
        /// </summary>
        public void ExecuteOperations()
        {
            try
            {
                PopulateOperationsForSelectedOptions();
                PerformOperationExecution();
                RaiseModuleEvents();
            }

            catch (Exception e)
            {
                throw new Exception(string.Format(Resources.FailedToExecuteOperationsForSelectedOptions, e.Message), e.InnerException);
            }
        }

        /// <summary>
        /// Tells ModuleEvent's subscribers of each module added to or removed from the project.
        /// </summary>
        private void RaiseModuleEvents()
        {
            foreach (ModuleSelectionActionGroupInfo executionEntity in _executionContext.FinalExecutionActionGroups)
            {
                ModuleEvent.RaiseModuleEventChanged(this, new global::Asf.Service.Interface.Events.ModuleEventArgs(
                    _moduleSelectionPresenter.Project, executionEntity.Module,
                    executionEntity.ActionType == ModuleSelectionActionType.Add
                        ? global::Asf.Service.Interface.Events.ModuleEventType.Add
                        : global::Asf.Service.Interface.Events.ModuleEventType.Remove));
            }
        }

        /// <summary>
        /// Populates the operations for selected options.
        /// </summary>
        private void PopulateOperationsForSelectedOptions()
        {
            DetermineApplicableOperations();
            BuildExecutionEntitiesFromApplicableOperations();
        }

        /// <summary>
        /// Builds the execution entities from applicable operations.
        /// </summary>
        private void BuildExecutionEntitiesFromApplicableOperations()
        {
            // The existing list is cleared rather than replaced, so callers holding a reference
            // from ExecutionEntities see the refreshed contents.
            if (_executionContext.FinalExecutionActionGroups != null)
            {
                _executionContext.FinalExecutionActionGroups.Clear();
            }
            else
            {
                _executionContext.FinalExecutionActionGroups = new List<ModuleSelectionActionGroupInfo>();
            }

            this.FilterExecutionEntities();
        }

        /// <summary>
        /// Filter the execution entities
        /// </summary>
        private void FilterExecutionEntities()
        {
            string errorMessage;
            foreach (ModuleSelectionActionGroupInfo actionGroup in _executionContext.ApplicableActionGroups)
            {
                // Groups whose distribution has no matching module store are dropped entirely
                // rather than emptied.
                if (GetModuleStore(actionGroup.Distribution.ContentId) != null)
                {
                    // The filtered group copies the module, action type and config value but
                    // starts with no actions. Only the actions that pass filtering are added back.
                    ModuleSelectionActionGroupInfo filteredActionGroup = new ModuleSelectionActionGroupInfo(
                        actionGroup.Module,
                        actionGroup.ActionType,
                        actionGroup.ConfigValue);

                    foreach (IModuleActionInfo moduleActionInfo in actionGroup.Actions)
                    {
                        // An action with no filter is always kept. An action with a filter is kept
                        // only when the filter accepts it for the current project and context, and
                        // a rejection is logged as a warning with the filter's reason.
                        if (moduleActionInfo.ActionFilter != null)
                        {
                            if (moduleActionInfo.ActionFilter.CanIncludeAction(
                                   _moduleSelectionPresenter.Project,
                                   null,
                                   _executionContext,
                                   out errorMessage))
                            {
                                filteredActionGroup.Actions.Add(moduleActionInfo);
                            }
                            else
                            {
                                DataProvider.Logging.Logger.LogMessage(
                                    DataProvider.Logging.MessageCategory.Warning,
                                    string.Format(Resources.OperationActionWasFiltered, moduleActionInfo.ActionDescription, actionGroup.Name, errorMessage));
                            }
                        }
                        else
                        {
                            filteredActionGroup.Actions.Add(moduleActionInfo);
                        }
                    }

                    _executionContext.FinalExecutionActionGroups.Add(filteredActionGroup);
                }
            }
        }

        /// <summary>
        /// Determines the applicable operations available for selected options.
        /// </summary>
        private void DetermineApplicableOperations()
        {
            // Both lists are rebuilt from scratch on every call, so groups from an earlier
            // comparison never carry over.
            _executionContext.ApplicableActionGroups = new List<ModuleSelectionActionGroupInfo>();
            _executionContext.UnalteredActionGroups = new List<ModuleSelectionActionGroupInfo>();

            foreach (McuModuleStore mcuModuleStore in _listMcuModulesStores)
            {
                foreach (string moduleIdString in mcuModuleStore.AllModules.Keys)
                {
                    ModuleActionItem selectedActionItem = null;
                    ModuleActionItem nonDefaultActionItem = null;

                    string contentId = mcuModuleStore.McuStore.AsfDistribution.ContentId;

                    // A changed module produces an applicable group, and an unchanged module
                    // produces an unaltered group. No module produces both.
                    if (this.TryGetOptionValueChanged(ModuleIdentifier.Get(moduleIdString, contentId), out selectedActionItem, out nonDefaultActionItem))
                    {
                        this.AddApplicableOperation(selectedActionItem);
                    }

                    // This ActionGroup is added to the list of Executed Actions (in EnvDTE
                    // project extensions) even if the Module does not require any changes to soft link.
                    // This is because the Add/Remove actions can be triggered by
                    // settings changed by the soft link wizard.
                    if (nonDefaultActionItem != null)
                    {
                        this.AddUnalteredOperation(nonDefaultActionItem);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the operation to applicable operations if the action type of selected action item is 
        /// not same as action type of default action item, or the config values are not same, for a given module id.
        /// </summary>
        /// <param name="item">The selected ModuleActionItem.</param>
        private void AddApplicableOperation(ModuleActionItem item)
        {
            McuModuleStore moduleStore = this.GetModuleStore(item.ContentId);
            if (moduleStore == null)
            {
                return;
            }

            // Modules unknown to the store are skipped silently.
            if (!moduleStore.AllModules.ContainsKey(item.ModuleId))
            {
                return;
            }

            Module module = moduleStore.GetModule(item.ModuleId);
            List<string> _reqdHeaderFiles = new List<string>();

            if (module != null)
            {
                // When the module cannot be loaded, the group is still built, using an empty list
                // of required headers.
                _reqdHeaderFiles = module.ModuleConfigRequiredHeaderFiles;
            }

            ModuleSelectionActionGroupInfo AppActionGroup = new ModuleSelectionActionGroupInfo(moduleStore.AllModules[item.ModuleId], item.ActionType, item.ConfigValue)
             { DisplayName = moduleStore.AllModules[item.ModuleId].Caption };

            AppActionGroup.LoadActions(_moduleSelectionPresenter.ShouldSetToolChainAttributes, _reqdHeaderFiles);
            _executionContext.ApplicableActionGroups.Add(AppActionGroup);
        }

        /// <summary>
        /// Adds the operation to 'Executed Actions' on the project if the soft link of
        /// Module is reflected in soft-link wizard/Soft-link tab.
        /// This Action group does not require to soft link the module.
        /// The ActionGroup is added to the project extensions so that the configuration
        /// file is updated with the Module, in case the ASF version is changed by
        /// performing Add actions from Soft link wizard.
        /// </summary>
        /// <param name="item">The default ModuleActionItem.</param>
        private void AddUnalteredOperation(ModuleActionItem item)
        {
            McuModuleStore moduleStore = this.GetModuleStore(item.ContentId);
            if (moduleStore == null)
            {
                return;
            }

            if (!moduleStore.AllModules.ContainsKey(item.ModuleId))
            {
                return;
            }

            Module module = moduleStore.GetModule(item.ModuleId);
            List<string> _reqdHeaderFiles = new List<string>();

            if (module != null)
            {
                _reqdHeaderFiles = module.ModuleConfigRequiredHeaderFiles;
            }

            ModuleSelectionActionGroupInfo AppActionGroup = new ModuleSelectionActionGroupInfo(moduleStore.AllModules[item.ModuleId], item.ActionType, item.ConfigValue)
            { DisplayName = moduleStore.AllModules[item.ModuleId].Caption };

            AppActionGroup.LoadActions(_moduleSelectionPresenter.ShouldSetToolChainAttributes, _reqdHeaderFiles);
            _executionContext.UnalteredActionGroups.Add(AppActionGroup);
        }

        /// <summary>
        /// Gets a value indicating whether OptionValue is changed for the given module id.
        /// </summary>
        /// <param name="moduleId">The module id.</param>
        /// <param name="selectedActionItem">The selected ModuleActionItem.</param>
        /// <param name="nonDefaultActionItem">The default ModuleActionItem.</param>
        /// <returns>A value indicating whether OptionValue is changed for the given module id.</returns>
        private bool TryGetOptionValueChanged(ModuleIdentifier moduleId, out ModuleActionItem selectedActionItem, out ModuleActionItem nonDefaultActionItem)
        {
            // A module changes only when it exists in both the current and the last saved state.
            // Its action type must differ, or both config values must be non-empty and differ.
            bool optionChanged = false;
            nonDefaultActionItem = null;

            if (_moduleSelectionStateManagerCurrent.TryGetModuleActionItem(moduleId, out selectedActionItem))
            {
                ModuleActionItem moduleActionItemLastSaved = null;

                if (_moduleSelectionStateManagerLastSaved.TryGetModuleActionItem(moduleId, out moduleActionItemLastSaved))
                {
                    if (selectedActionItem.ActionType != moduleActionItemLastSaved.ActionType)
                    {
                        optionChanged = true;
                    }
                    else if (!string.IsNullOrEmpty(moduleActionItemLastSaved.ConfigValue) && !string.IsNullOrEmpty(selectedActionItem.ConfigValue)
                        && string.Compare(selectedActionItem.ConfigValue, moduleActionItemLastSaved.ConfigValue, true) != 0)
                    {
                        optionChanged = true;
                    }
                    else
                    {
                        // Only an item found in both states and judged unchanged gets a
                        // non-default item. A module missing from either state returns false with
                        // both outputs null, except that selectedActionItem keeps whatever the
                        // current state manager produced.
                        nonDefaultActionItem = moduleActionItemLastSaved;
                    }
                }
            }

            return optionChanged;
        }

        /// <summary>
        /// Gets the total number of operations in all the selected execution 
        /// control entities.
        /// </summary>
        /// <returns>Total number of operations.</returns>
        private int GetTotalNumberOfOperations()
        {
            int totalOperationsCount = 0;

            foreach (ModuleSelectionActionGroupInfo executionEntity in _executionContext.FinalExecutionActionGroups)
            {
                totalOperationsCount += executionEntity.Actions.Count;
            }

            return totalOperationsCount;
        }

        /// <summary>
        /// Performs the operation execution for selected execution entity list.
        /// </summary>
        private void PerformOperationExecution()
        {
            // The total is counted before the first pass and covers first-pass actions only.
            // Retries still call the progress event with this same total.
            int totalOperations = this.GetTotalNumberOfOperations();
            int currentOperationNumber = 0;

            // The file logs and the failure list are cleared so that each execution reports only
            // its own changes and retries.
            this.FilesImportedIntoProject.Clear();
            this.FilesDeletedFromProject.Clear();
            this._failedActions.Clear();

            // Perform the Operation Actions which did not fail before first
            foreach (ModuleSelectionActionGroupInfo executionEntity in _executionContext.FinalExecutionActionGroups)
            {
                foreach (IModuleActionInfo operationAction in executionEntity.Actions)
                {
                    IModuleActionExecutor executor = operationAction.ActionExecutor;
                    if (Application.Current.Dispatcher != null)
                    {
                        // Each action runs on the WPF dispatcher thread when one exists. The
                        // counter is captured by the lambda, so the value assigned inside is what
                        // the next iteration reads.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            currentOperationNumber = ExecuteOperationAction(totalOperations, currentOperationNumber, operationAction, executor);
                        });
                    }
                    else
                    {
                        currentOperationNumber = ExecuteOperationAction(totalOperations, currentOperationNumber, operationAction, executor);
                    }
                }
            }

            // Then execute the failed actions
            foreach (IModuleActionInfo operationAction in this._failedActions)
            {
                IModuleActionExecutor executor = operationAction.ActionExecutor;
                if (Application.Current.Dispatcher != null)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        currentOperationNumber = ExecuteOperationAction(totalOperations, currentOperationNumber, operationAction, executor);
                    });
                }
                else
                {
                    currentOperationNumber = ExecuteOperationAction(totalOperations, currentOperationNumber, operationAction, executor);
                }
            }
        }
        
        /// <summary>
        /// Updates the asf header file
        /// </summary>
        public void RegenerateAsfHeader()
        {
            try
            {
                IModuleActionInfo action = null;
                HashSet<object> allModules = new HashSet<object>();
                AsfDistribution distributuion = null;

                // Modules and prerequisites are collected as Python objects into one set. A
                // prerequisite shared by several modules is therefore passed only once to header
                // generation.
                foreach (McuModuleStore moduleStore in this._listMcuModulesStores)
                {
                        if (moduleStore != null)
                        {
                            // The header is generated with the first store's distribution, even
                            // when several stores contribute modules.
                            if (distributuion == null)
                            {
                                distributuion = moduleStore.McuStore.AsfDistribution;
                            }

                            // grab the modules for this mcu
                            ProjectFrameworkConfig config = this._moduleSelectionPresenter.Project.GetProjectFrameworkConfig();
                            foreach (KeyValuePair<string, ModuleActionItem> moduleInfo in config.SelectedOptions)
                            {
                                string moduleID = moduleInfo.Key;
                                string contentId = moduleInfo.Value.ContentId;
                                // This check only confirms that some store owns the item's content
                                // ID. The module itself is then looked up in the store of the
                                // current loop iteration.
                                if (GetModuleStore(contentId) != null)
                                {
                                    Module dependentModule = moduleStore.GetModule(moduleID);
                                    if (dependentModule != null)
                                    {
                                        allModules.Add(dependentModule.PyObject);
                                        foreach (dynamic prerequisiteModule in dependentModule.PyObject.get_prerequisites(true))
                                        {
                                            allModules.Add(prerequisiteModule);
                                        }
                                    }
                                }
                            }

                            // grab the board modules
                            ProjectInfo boardInfo = config.BoardInfo;
                            IDictionary<string, ConfigurationOption> configInfo = config.ConfigurationInfo;

                            if (boardInfo != null
                                && !string.IsNullOrEmpty(boardInfo.Id)
                                && !string.IsNullOrEmpty(boardInfo.ContentId))
                            {
                                AsfDistribution distribution = this._moduleSelectionPresenter.Project.GetAsfDistribution(boardInfo.ContentId);
                                McuModuleStore mcuModuleStore = this.GetModuleStore(boardInfo.ContentId);

                                if (distribution != null)
                                {
                                    Board board = distribution.GetBoard(boardInfo.Id);

                                    // Include dependent board modules
                                    if (board != null && board.BoardObject != null)
                                    {
                                        allModules.Add(board.BoardObject);

                                        // Apply the saved configuration of the board's configurable modules
                                        foreach (dynamic dependentBoardModule in ((dynamic)board.BoardObject).get_prerequisites(true))
                                        {
                                            if (dependentBoardModule != null
                                                && dependentBoardModule.PythonType == AsfExtensionManager.Instance.Scope.SelectByConfig
                                                && configInfo != null
                                                && configInfo.ContainsKey(dependentBoardModule.name))
                                            {
                                                Module currentModule = mcuModuleStore.GetModule(dependentBoardModule.id);
                                                if (currentModule != null)
                                                {
                                                    ConfigurationOption selectedOption = configInfo[dependentBoardModule.name];
                                                    currentModule.CurrentConfiguration = currentModule.Configurations.Contains(selectedOption.Val) ? selectedOption.Val : currentModule.DefaultConfiguration;
                                                }
                                            }
                                        }

                                        // Board prerequisites are added after the configuration
                                        // step, so the header reflects the configurations just
                                        // applied.
                                        foreach (dynamic prerequisiteModule in ((dynamic)board.BoardObject).get_prerequisites(true))
                                        {
                                            allModules.Add(prerequisiteModule);
                                        }
                                    }
                                }
                            }
                        }
                }

                // The header is built only when at least one module or board was collected and a
                // distribution was found. The toolchain name is lower-cased before it is passed
                // on.
                if (allModules.Count > 0 && distributuion != null)
                {
                    action = new AddAsfHeaderActionInfo() { AsfHeaderContent = distributuion.ExtensionWrapper.GetAsfHeaderContent(this._moduleSelectionPresenter.Project.GetToolchain().ToLower(), allModules, AsfExtensionManager.Instance.AsfHeaderTemplate) };
                }
                else
                {
                    // check project root to see if we had an asf.h but no configured modules/boards that will generate an asf.h on wizard exit
                    EnvDTE.Project project = _moduleSelectionPresenter.Project;
                    if (project != null)
                    {
                        string asfRoot = ProjectUtilities.GetRootAsfFolder();
                        string asfHeaderPath = asfRoot + Path.DirectorySeparatorChar + "asf.h";
                        // The header path is the project's directory, then the framework root
                        // folder, then asf.h. The delete action receives only the relative part.
                        string asfHeaderFile = Path.GetDirectoryName(project.FullName) + Path.DirectorySeparatorChar + asfHeaderPath;

                        // The header is deleted only if it already exists. With nothing to
                        // generate and no file on disk, no action runs.
                        if (File.Exists(asfHeaderFile))
                        {
                            action = new DeleteActionInfo()
                            {
                                Path = asfHeaderPath
                            };
                        }
                    }
                }                
                
                if (action != null)
                {
                    if (Application.Current.Dispatcher != null)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The header action is reported as step 1 of 1, so progress shows 100
                            // percent for it.
                            this.ExecuteOperationAction(
                                1,
                                1,
                                action,
                                action.ActionExecutor);
                        });
                    }
                    else
                    {
                        this.ExecuteOperationAction(
                                1,
                                1,
                                action,
                                action.ActionExecutor);
                    }                             
                         
                }
            }
            catch (Exception e)
            {
                // Failures here are logged and not rethrown, so header regeneration never
                // interrupts the caller.
                DataProvider.Logging.Logger.LogMessage(DataProvider.Logging.MessageCategory.Error, e.Message, e.InnerException);
            }
        }

        /// <summary>
        /// Executes the operation action
        /// </summary>
        /// <param name="totalOperations">Total number of operations</param>
        /// <param name="currentOperationNumber">The current operation number</param>
        /// <param name="operationAction">Operation action info to be executed</param>
        /// <param name="executor">IModuleActionExecutor instance</param>
        /// <returns>The current operation number</returns>
        private int ExecuteOperationAction(int totalOperations, int currentOperationNumber, IModuleActionInfo operationAction, IModuleActionExecutor executor)
        {
            try
            {
                executor.Execute(this._moduleSelectionPresenter.Project);

                // If its a file modifier action, keep track of changes
                this.UpdateImportedAndDeletedFilesLog(executor);
            }

            catch (Exception e)
            {
                // The Contains check keeps each failed action in the list at most once. The retry
                // pass depends on this, because it enumerates this same list.
                if (!this._failedActions.Contains(operationAction))
                {
                    this._failedActions.Add(operationAction);
                }

                // Update the Log Info
                string message = e.Message + e.InnerException;
                operationAction.Log = new ModuleActionLogInfo
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = message
                };

                // Log the error
                DataProvider.Logging.Logger.LogMessage(DataProvider.Logging.MessageCategory.Error, e.Message, e.InnerException);
            }

            finally
            {
                // The counter advances whether the action succeeded or failed. Progress therefore
                // always moves forward once per attempted action, retries included.
                FireExecutionStatusChanged(++currentOperationNumber, totalOperations, operationAction.ActionDescription);
            }
            return currentOperationNumber;
        }

        /// <summary>
        /// Fires the execution status changed event.
        /// </summary>
        /// <param name="currentOperation">The current operation number.</param>
        /// <param name="totalOperations">The total number of operations to be performed.</param>
        /// <param name="description">The operation description to be displayed.</param>
        private void FireExecutionStatusChanged(int currentOperation, int totalOperations, string description)
        {
            // The percentage uses integer division. For example, operation 3 of 8 reports 300 / 8
            // = 37.
            var statusArgs = new FrameworkWizardOperationExecutionStatusEventArgs((int)((100 * currentOperation) / totalOperations), description);

            if (this.ExecutionStatusChanged != null)
            {
                this.ExecutionStatusChanged(this, statusArgs);
            }
        }

        /// <summary>
        /// Updates the imported and deleted files log.
        /// </summary>
        /// <param name="executor">The operation action.</param>
        private void UpdateImportedAndDeletedFilesLog(IModuleActionExecutor executor)
        {
            // Only executors that also modify project files add entries to the logs. Each list is
            // added only when its capability flag allows it.
            var fileModifier = executor as IFrameworkProjectFileModifier;

            if (fileModifier != null)
            {
                if (fileModifier.CanImportFiles)
                {
                    fileModifier.FilesImportedIntoProject.ForEach(importedFileInfo =>
                    {
                        this.FilesImportedIntoProject.Add(importedFileInfo);
                    });
                }

                if (fileModifier.CanDeleteFiles)
                {
                    fileModifier.FilesDeletedFromProject.ForEach(deletedFile =>
                    {
                        this.FilesDeletedFromProject.Add(deletedFile);
                    });
                }
            }
        }
    }
}
