using System;
using System.Collections.Generic;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard
{
    /// <summary>
    /// IModuleSelectionWizardPresenter is the presenter handling the presentation and business logic of the Module selection wizard
    /// </summary>
    public interface IModuleSelectionWizardPresenter : IAsfWizardPresenter
    {
        /// <summary>
        /// Gets the current project
        /// </summary>
        EnvDTE.Project Project { get; }

        /// <summary>
        /// Gets the device name
        /// </summary>
        string DeviceName { get; }
        
        /// <summary>
        /// Gets the project FileName
        /// </summary>
        string ProjectFileName { get; }

        /// <summary>
        /// Initializes the presenter
        /// </summary>
        void Initialize();

        /// <summary>
        /// Resets the presenter
        /// </summary>
        void Reset();

        /// <summary>
        /// Gets or sets if toolchain attributes need to be reset
        /// </summary>
        bool ShouldSetToolChainAttributes { get; set; }

        /// <summary>
        /// Gets the execution group entities
        /// </summary>
        IList<ModuleSelectionActionGroupInfo> ExecutionGroupEntities { get; }

        /// <summary>
        /// Compute list of execution groups that must be executed to add or remove a module
        /// </summary>
        /// <param name="moduleInfo">The module for which execution groups are required</param>
        /// <param name="actionType">The wizard action that triggered the execution groups</param>
        /// <param name="displayDetailedInfo">True if the caller wants full results</param>
        /// <returns>Module selection action group info</returns>
        IList<ModuleSelectionActionGroupInfo> GetSelectedModuleActionGroupInfo(ModuleInfo moduleInfo, ModuleSelectionActionType actionType, bool displayDetailedInfo);
        
        /// <summary>
        /// Check if license agreement was accepted for this solution
        /// </summary>
        /// <returns>True if license agreement for this file set has been accepted</returns>
        bool HasAcceptedLicenseAgreement();
        
        /// <summary>
        /// Was there an execution error?
        /// </summary>
        Exception ExecutionError { get; }

        /// <summary>
        /// Gets the ModuleInfo for the given moduleId.
        /// </summary>
        /// <param name="moduleId">ModuleId for the require module info.</param>
        /// <returns>ModuleInfo by moduleId</returns>
        ModuleInfo GetModuleInfo(string moduleId);

        ModuleInfo GetModuleInfoFromModuleId(string moduleId);
        /// <summary>
        /// Gets available modules by content Id
        /// </summary>
        /// <param name="contentId">Content identifier for available modules</param>
        /// <returns>Available modules by content Id</returns>
        IDictionary<ModuleIdentifier, ModuleInfo> GetAvailableModules(string contentId);

        /// <summary>
        /// Gets selected modules by content Id
        /// </summary>
        /// <param name="contentId">Content identifier for selected modules</param>
        /// <returns>Selected modules by content Id</returns>
        IDictionary<ModuleIdentifier, ModuleInfo> GetSelectedModules(string contentId);

        /// <summary>
        /// Gets all modules defined by the projects' ASF distribution (including those that were added by ModuleInstances)
        /// </summary>
        /// <param name="contentId">The Content_ID of the project to which this user control is related.</param>
        /// <returns>Collection of all modules defined in the current project (Key=moduleId). Indexed by moduleId (with ":" delimiter if required)</returns>
        IDictionary<string, DataProvider.DataModel.AsfModule.Module> GetAllModulesInDistribution(string contentId);

        /// <summary>
        /// Gets the modules that are dependent on the given module.
        /// </summary>
        /// <param name="moduleId">Module identifier.</param>
        /// <param name="contentId">Content identifier.</param>
        /// <returns>List of dependent modules.</returns>
        IList<ModuleInfo> GetDependsOnModules(string moduleId, string contentId);

        /// <summary>
        /// Executes the operations for the selected wizard options.
        /// </summary>
        /// <param name="executionStatusChangedHandler">Handler notified when the execution status changes</param>
        void ExecuteOperations(FrameworkOperationExecutionStatusChangedEventHandler executionStatusChangedHandler);

        /// <summary>
        /// Indicates that the module requested for addition has successfully been added in current project
        /// </summary>
        /// <param name="mapModuleIdToContentId">Module id vs Content Id</param>
        void AddModuleToSelection(Dictionary<string, string> mapModuleIdToContentId);

        /// <summary>
        /// Gets the default value for config key
        /// </summary>
        /// <param name="configKey">Configkey for default value</param>
        /// <returns>Default value for the given config key</returns>
        string GetDefaultAddValue(string configKey);

        /// <summary>
        /// Indicates that the module requested for removal has successfully been removed from current project
        /// </summary>
        /// <param name="mapModuleIdToContentId">Module id vs Content Id</param>
        void RemoveModuleFromSelection(Dictionary<string, string> mapModuleIdToContentId);

        /// <summary>
        /// Gets the removal dependencies involved in the selected module.
        /// </summary>
        /// <param name="removedParentModuleId">Parent module id removed</param>
        /// <param name="dependentModuleInfo">Module whose removal dependencies need to be found</param>
        /// <param name="independentlySelectedModule">True if the module was selected independent of its dependencies</param>
        /// <returns>Removal dependencies involved in the selected module</returns>
        IDictionary<string, ModuleInfo> GetModuleRemovalDependencies(string removedParentModuleId, ModuleInfo dependentModuleInfo, out bool independentlySelectedModule);

        /// <summary>
        /// Sets the option values for the selected modules
        /// </summary>
        /// <param name="contentId">Content Id of the operation</param>
        void SetOptionValuesForSelectedModules(string contentId);

        /// <summary>
        /// Checks whether the module can be removed from the selection
        /// </summary>
        /// <param name="selectedModuleInfoForRemoval">Selected module info to be removed from solution</param>
        /// <param name="moduleInfoDependsOn">Module dependency on the module identified to be removed</param>
        /// <returns>True if the module can be removed from the selection, false otherwise</returns>
        bool CanModuleBeRemovedFromSelection(ModuleInfo selectedModuleInfoForRemoval, ModuleInfo moduleInfoDependsOn);

        /// <summary>
        /// Raised when modules refresh is required to reflect the toolchain through UI elements
        /// </summary>
        event EventHandler<ModuleSelectionChangedEventArgs> ModulesRefreshRequired;

        /// <summary>
        /// Gets or sets the user control presented within the module selection wizard dialog
        /// </summary>
        IModuleSelectionControl ModuleSelectionControl { get; set; }
    }
}
