/*
 * Decides whether a module's remove-assembler-flag action may run during module selection.
 * CanIncludeAction rejects the action when a remove of the same flag is already in the final
 * execution groups, or when an add of the same flag appears in the final execution or unaltered
 * groups. Flag names match ignoring case under the current culture. The first failing check's
 * message is left in excludeReason, which stays empty when both pass.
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
    using System.Linq;

    internal class RemoveAssemblerFlagActionFilter : ModuleActionFilter
    {
        #region Private Fields

        /// <summary>
        /// The remove action being judged; only its SymbolName is compared with other actions.
        /// </summary>
        private RemoveAssemblerFlagActionInfo _removeAssemblerFlagActionInfo;

        #endregion

        #region Public Methods

        public RemoveAssemblerFlagActionFilter(RemoveAssemblerFlagActionInfo removeAssemblerFlagActionInfo)
        {
            _removeAssemblerFlagActionInfo = removeAssemblerFlagActionInfo;
        }

        public override bool CanIncludeAction(object projectObject, Module module, ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            // The duplicate check runs first, so an action that is both duplicated and overridden
            // reports the duplicate.
            bool isDuplicateOfPreviousConfigurationActionElement = IsRemoveAssemblerFlagOperationDuplicate(executionContext, out excludeReason);
            if (isDuplicateOfPreviousConfigurationActionElement)
            {
                return false;
            }
            bool isConfigurationOverriden = IsRemoveAssemblerFlagOverridden(executionContext, out excludeReason);
            if (isConfigurationOverriden)
            {
                return false;
            }
            return true;
        }

        #endregion

        #region Private Methods

        private bool IsRemoveAssemblerFlagOperationDuplicate(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool duplicationDetected = false;

            reason = string.Empty;
            ModuleSelectionActionGroupInfo foundDefinedActionGroup = null;
            // The break leaves only the inner loop, so scanning of later groups continues and the
            // reason names the last group holding a matching remove.
            foreach (var unalteredActionGroup in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in unalteredActionGroup.Actions)
                {
                    var previouslyDefinedRemoveAssemblerFlagActionElement = actionInfo as RemoveAssemblerFlagActionInfo;
                    if (previouslyDefinedRemoveAssemblerFlagActionElement != null && string.Compare(previouslyDefinedRemoveAssemblerFlagActionElement.SymbolName, _removeAssemblerFlagActionInfo.SymbolName, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        foundDefinedActionGroup = unalteredActionGroup;
                        duplicationDetected = true;
                        break;
                    }
                }
            }

            if (duplicationDetected)
            {
                // A null flag name is shown as an empty string in the reason. string.Compare
                // treats two null names as equal, so two removes without a name still count as
                // duplicates.
                reason = string.Format(ActionExecutor.Properties.Resources.RemoveAssemblerFlagFilterAlreadyDefined, _removeAssemblerFlagActionInfo.SymbolName ?? string.Empty, foundDefinedActionGroup.Name);
            }

            return duplicationDetected;
        }

        /// <summary>
        /// Both final execution and unaltered groups are searched for an add of the same flag,
        /// final ones first, so a module that stays selected keeps its flag.
        /// </summary>
        private bool IsRemoveAssemblerFlagOverridden(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            reason = string.Empty;
            bool isOverridden = false;
            AddAssemblerFlagActionInfo foundActionInfo = null;

            // The search stops at the first group holding an add of the same flag. That group's
            // module id and the add's description go into the reason.
            foreach (var group in executionContext.FinalExecutionActionGroups.Concat(executionContext.UnalteredActionGroups))
            {
                foreach (var action in group.Actions)
                {
                    if (action is AddAssemblerFlagActionInfo)
                    {
                        foundActionInfo = (AddAssemblerFlagActionInfo)action;
                        // Only the SymbolName of the add is compared.
                        if (IsRemoveAssemblerFlagSameAsAddAssemblerFlag(foundActionInfo))
                        {
                            isOverridden = true;
                            break;
                        }
                    }
                }

                if (isOverridden)
                {

                    reason = string.Format(ActionExecutor.Properties.Resources.RemoveAssemblerFlagOperationOverriddenByAddAssemblerFlagOperation, group.Module.Id, foundActionInfo.ActionDescription);
                    break;
                }
            }

            return isOverridden;
        }

        private bool IsRemoveAssemblerFlagSameAsAddAssemblerFlag(AddAssemblerFlagActionInfo addAssemblerFlagActionInfo)
        {
            bool sameConfigOperation = false;
            string actionToBeCheckedSymbolValue = addAssemblerFlagActionInfo.SymbolName;
            // Example: removing "DEBUG" is overridden by an add of "debug", since case is ignored.
            if (string.Compare(_removeAssemblerFlagActionInfo.SymbolName, actionToBeCheckedSymbolValue, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                sameConfigOperation = true;
            }
            return sameConfigOperation;
        }

        #endregion
    }
}
