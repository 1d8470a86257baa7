/*
 * Decides whether a module's remove-define-symbol action may run during module selection. A remove
 * is rejected when another remove of the same symbol sits in the final execution groups, or when
 * an add of that symbol appears in the final execution or unaltered groups. Symbols match ignoring
 * case under the current culture. CanIncludeAction runs the duplicate check before the override
 * check and leaves the first failing check's message in excludeReason, or an empty string when
 * both pass.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Remove
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using System;
    using System.Collections.Generic;

    internal class RemoveDefineSymbolActionFilter : ModuleActionFilter
    {
        #region Private Fields

        /// <summary>
        /// The remove action being judged; its SymbolName is the only field compared.
        /// </summary>
        private RemoveDefineSymbolActionInfo _removeDefineSymbolActionInfo;

        #endregion

        #region Public Methods
        
        public RemoveDefineSymbolActionFilter(RemoveDefineSymbolActionInfo removeDefineSymbolActionInfo)
        {
            _removeDefineSymbolActionInfo = removeDefineSymbolActionInfo;
        }

        public override bool CanIncludeAction(object projectObject, Module module, ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            // A duplicate ends the checks, so its reason takes precedence over any override.
            bool isDuplicateOfPreviousConfigurationActionElement = IsRemoveDefineSymbolOperationDuplicate(executionContext, out excludeReason);
            if (isDuplicateOfPreviousConfigurationActionElement)
            {
                return false;
            }
            bool isConfigurationOverriden = IsRemoveDefineSymbolOverridden(executionContext, out excludeReason);
            if (isConfigurationOverriden)
            {
                return false;
            }
            return true;
        }
        
        #endregion

        #region Private Methods

        private bool IsRemoveDefineSymbolOperationDuplicate(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool duplicationDetected = false;

            reason = string.Empty;
            ModuleSelectionActionGroupInfo foundDefinedActionGroup = null;
            // Only final execution groups are searched for duplicates. The break ends just the
            // inner loop, so with matches in several groups the reason names the last one.
            foreach (var unalteredActionGroup in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in unalteredActionGroup.Actions)
                {
                    var previouslyDefinedRemoveDefineSymbolActionElement = actionInfo as RemoveDefineSymbolActionInfo;
                    if (previouslyDefinedRemoveDefineSymbolActionElement != null && string.Compare(previouslyDefinedRemoveDefineSymbolActionElement.SymbolName, _removeDefineSymbolActionInfo.SymbolName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        foundDefinedActionGroup = unalteredActionGroup;
                        duplicationDetected = true;
                        break;
                    }
                }
            }

            if (duplicationDetected)
            {
                // A null symbol name prints as empty. string.Compare counts two nulls as equal, so
                // nameless removes are duplicates of each other.
                reason = string.Format(ActionExecutor.Properties.Resources.RemoveDefineSymbolFilterAlreadyDefined, _removeDefineSymbolActionInfo.SymbolName ?? string.Empty, foundDefinedActionGroup.Name);
            }

            return duplicationDetected;
        }

        private bool IsRemoveDefineSymbolOverridden(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            reason = string.Empty;
            bool isOverridden = false;
            AddDefineSymbolActionInfo foundActionInfo = null;

            // The list holds final execution groups first, then unaltered ones. The search below
            // stops at the first group holding a matching add, so an add in a final group supplies
            // the reason.
            List<ModuleSelectionActionGroupInfo> actionGroupsForOverridingCheck = new List<ModuleSelectionActionGroupInfo>();
            actionGroupsForOverridingCheck.AddRange(executionContext.FinalExecutionActionGroups);
            actionGroupsForOverridingCheck.AddRange(executionContext.UnalteredActionGroups);

            foreach (var group in actionGroupsForOverridingCheck)
            {
                foreach (var action in group.Actions)
                {
                    if (action is AddDefineSymbolActionInfo)
                    {
                        foundActionInfo = (AddDefineSymbolActionInfo)action;
                        if (IsRemoveDefineSymbolSameAsAddDefineSymbol(foundActionInfo))
                        {
                            isOverridden = true;
                            break;
                        }
                    }
                }

                if (isOverridden)
                {

                    // The reason names the module of the group that holds the add, and the add's
                    // description.
                    reason = string.Format(ActionExecutor.Properties.Resources.RemoveDefineSymbolOperationOverriddenByAddDefineSymbolOperation, group.Module.Id, foundActionInfo.ActionDescription);
                    break;
                }
            }

            return isOverridden;
        }

        private bool IsRemoveDefineSymbolSameAsAddDefineSymbol(AddDefineSymbolActionInfo addDefineSymbolActionInfo)
        {
            bool sameConfigOperation = false;
            string actionToBeCheckedSymbolValue = addDefineSymbolActionInfo.SymbolName;
            // Example: removing "F_CPU" is overridden by an add of "f_cpu", since case is ignored.
            if (string.Compare(_removeDefineSymbolActionInfo.SymbolName, actionToBeCheckedSymbolValue, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                sameConfigOperation = true;
            }
            return sameConfigOperation;
        }
        
        #endregion
    }
}
