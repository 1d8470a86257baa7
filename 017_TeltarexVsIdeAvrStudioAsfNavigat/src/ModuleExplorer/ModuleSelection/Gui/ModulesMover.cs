namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;
    using System.Collections.Generic;

    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;

    public class ModulesMover
    {
        /// <summary>
        /// Moves module from selected modules to available modules
        /// </summary>
        /// <param name="presenter">Presenter for the module selection wizard</param>
        /// <param name="selectedModuleInfo">Selected module info</param>
        /// <returns>'true' after module is moved to available modules 'false' otherwise</returns>
        public static bool MoveSelectedModulesToAvailableModules(IModuleSelectionWizardPresenter presenter, ModuleInfo selectedModuleInfo)
        {
            // Check whether removal confirmation is necessary
            IDictionary<string, ModuleInfoWithSelectionStatus> moduleInfoWithSelectionRemovalStatusTable = new Dictionary<string, ModuleInfoWithSelectionStatus>(StringComparer.InvariantCultureIgnoreCase);
            // This builds the same table the dialog would build, with every optional removal
            // marked true. It is used as-is when no dialog is shown.
            bool confirmationNecessary = ModuleNeedsRemovalConfirmation(selectedModuleInfo, presenter, moduleInfoWithSelectionRemovalStatusTable);

            bool updateSelectedModulesList = true;
            // Under integration tests the dialog is never shown, and all optional dependents found
            // by the check above are removed.
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                confirmationNecessary = false;
            }

            if (confirmationNecessary)
            {
                // Present the removal confirmation window
                var selectionRemovalWindow = new ModuleSelectionRemovalWindow();
                selectionRemovalWindow.Initialize(presenter, selectedModuleInfo);

                // Check whether the user wants to proceed with removal
                bool? removalConfirmedByUser = selectionRemovalWindow.ShowModal();
                // A dialog closed by any means other than OK returns false or null, and nothing is
                // changed.
                if (removalConfirmedByUser != null && removalConfirmedByUser.Value)
                {
                    // The window's table replaces the precomputed one so the user's unticked
                    // choices are applied. It holds only the modules that received a checkbox.
                    moduleInfoWithSelectionRemovalStatusTable = selectionRemovalWindow.ModuleInfoWithRemovalSelectionStatusTable;
                }
                else
                {
                    updateSelectedModulesList = false;
                }
            }

            if (updateSelectedModulesList)
            {
                // Construct the list of modules for removal from the selected and dependency modules
                var moduleIdentifierListForSelectedModuleRemoval = new Dictionary<string, string>();
                var moduleIdentifierListForDependencyModulesRemoval = new Dictionary<string, string>();

                // First add the module for removal
                moduleIdentifierListForSelectedModuleRemoval.Add(selectedModuleInfo.ModuleId, selectedModuleInfo.ModuleProxy.AsfDistribution.ContentId);

                // Then add the rest of the modules { those that cannot be removed, those that can be removed but is explicitly selected(not dependency) }
                foreach (ModuleInfoWithSelectionStatus moduleInfoWithSelectionStatus in moduleInfoWithSelectionRemovalStatusTable.Values)
                {
                    // Ticked modules are removed with the chosen module. Unticked ones go to the
                    // second list and are added back after the removal.
                    if (moduleInfoWithSelectionStatus.CanRemoveFromSelection)
                    {
                        moduleIdentifierListForSelectedModuleRemoval.Add(moduleInfoWithSelectionStatus.ModuleInfo.ModuleId, moduleInfoWithSelectionStatus.ModuleInfo.ModuleProxy.AsfDistribution.ContentId);
                    }
                    else
                    {
                        moduleIdentifierListForDependencyModulesRemoval.Add(moduleInfoWithSelectionStatus.ModuleInfo.ModuleId, moduleInfoWithSelectionStatus.ModuleInfo.ModuleProxy.AsfDistribution.ContentId);
                    }
                }

                // Remove the modules from selected modules list
                presenter.RemoveModuleFromSelection(moduleIdentifierListForSelectedModuleRemoval);

                // Add the retained modules back to the selected modules list
                presenter.AddModuleToSelection(moduleIdentifierListForDependencyModulesRemoval);
            }

            // The return value is false only when the user declined the dialog. When no
            // confirmation is needed, the removal proceeds and true is returned.
            return updateSelectedModulesList;
        }

        /// <summary>
        /// Moves the module from available modules to selected modules
        /// </summary>
        /// <param name="selectedModuleId">Selected module id</param>
        /// <param name="contentId">Content id for the module</param>
        /// <param name="presenter">Presenter for the module selection wizard</param>
        public static void MoveAvailableModulesToSelectedModules(string selectedModuleId, string contentId, IModuleSelectionWizardPresenter presenter)
        {
            // Add the module to selected modules list
            var moduleIdentifierToAddForSelection = new Dictionary<string, string> { { selectedModuleId, contentId } };
            presenter.AddModuleToSelection(moduleIdentifierToAddForSelection);
        }

        /// <summary>
        /// Check whether module can be removed from selection
        /// </summary>
        /// <param name="selectedModuleInfoForRemoval">Modules for removal</param>
        /// <param name="presenter">Presenter for the wizard</param>
        /// <param name="removedModulesSelectionStatus">Attempts to capture the list of modules which can be removed</param>
        /// <returns>'true' if module can be removed from selection 'false' otherwise</returns>
        private static bool ModuleNeedsRemovalConfirmation(ModuleInfo selectedModuleInfoForRemoval, IModuleSelectionWizardPresenter presenter, IDictionary<string, ModuleInfoWithSelectionStatus> removedModulesSelectionStatus)
        {
            // Get the upstream modules of selected module
            IList<ModuleInfo> downstreamModuleDependencies = presenter.GetDependsOnModules(selectedModuleInfoForRemoval.ModuleId, selectedModuleInfoForRemoval.ModuleProxy.AsfDistribution.ContentId);

            var moduleIsDependencyOfOthers = false;
            // Without dependents nothing is recorded and no confirmation is asked.
            if (downstreamModuleDependencies.Count > 0)
            {
                foreach (ModuleInfo moduleInfo in downstreamModuleDependencies)
                {
                    CheckModuleNeedsRemovalConfirmation(selectedModuleInfoForRemoval, moduleInfo, presenter, removedModulesSelectionStatus);
                }

                // Dependents alone do not require confirmation. At least one of them must be
                // removable and present in the available list, so that the user has a real choice.
                moduleIsDependencyOfOthers = removedModulesSelectionStatus.Count > 0;
            }

            return moduleIsDependencyOfOthers;
        }

        /// <summary>
        /// Check whether module can be removed from selection
        /// </summary>
        /// <param name="selectedModuleInfoForRemoval">Module selected for removal</param>
        /// <param name="moduleInfoDependsOn">A module which depends on the current module</param>
        /// <param name="presenter">Presenter for the wizard</param>
        /// <param name="removedModulesSelectionStatus">Attempts to capture the list of modules which can be removed</param>
        private static void CheckModuleNeedsRemovalConfirmation(ModuleInfo selectedModuleInfoForRemoval, ModuleInfo moduleInfoDependsOn, IModuleSelectionWizardPresenter presenter, IDictionary<string, ModuleInfoWithSelectionStatus> removedModulesSelectionStatus)
        {
            // The walk stops at the first module in a branch that cannot be removed. Its own
            // dependents are never visited, even if they would qualify on their own.
            if (presenter.CanModuleBeRemovedFromSelection(selectedModuleInfoForRemoval, moduleInfoDependsOn))
            {
                var moduleIdentifier = new ModuleIdentifier(moduleInfoDependsOn.ModuleId, moduleInfoDependsOn.ContentId);

                // Tick the checkbox only if the module is independently selected for usage(Aka is already present in the available modules list)
                IDictionary<ModuleIdentifier, ModuleInfo> availableModuleListDictionary = presenter.GetAvailableModules(moduleInfoDependsOn.ContentId);
                // A removable module missing from the available list is not recorded, but the walk
                // still continues into its dependents.
                if (availableModuleListDictionary.ContainsKey(moduleIdentifier))
                {
                    // Entries are keyed by module id, so a module reached through several paths is
                    // recorded once.
                    removedModulesSelectionStatus[moduleInfoDependsOn.ModuleId] = new ModuleInfoWithSelectionStatus(moduleInfoDependsOn, true);
                }
            }
            else
            {
                return;
            }

            // Get the upstream modules of selected module
            IList<ModuleInfo> dependentModules = presenter.GetDependsOnModules(moduleInfoDependsOn.ModuleId, moduleInfoDependsOn.ModuleProxy.AsfDistribution.ContentId);
            // The recursion has no visited set. It ends only because the presenter's dependency
            // graph has no cycles.
            foreach (ModuleInfo dependentModule in dependentModules)
            {
                CheckModuleNeedsRemovalConfirmation(selectedModuleInfoForRemoval, dependentModule, presenter, removedModulesSelectionStatus);
            }
        }
    }
}
