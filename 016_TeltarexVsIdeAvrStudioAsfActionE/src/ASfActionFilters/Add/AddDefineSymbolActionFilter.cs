/*
 * Rejects an add-define-symbol action when the execution context's final action groups already
 * hold another add-define-symbol action with the same symbol name. CanIncludeAction consults
 * nothing but this duplicate scan, so a symbol already defined in the project settings is not
 * checked here.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Add
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Microsoft.VisualStudio.Project;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;

    /// <summary>
    /// Filter for add define symbol action.
    /// </summary>
    class AddDefineSymbolActionFilter : ModuleActionFilter
    {
        /// <summary>
        /// The action being filtered; its SymbolName is the only field compared.
        /// </summary>
        AddDefineSymbolActionInfo _addDefineSymbolActionInfo = null;

        public AddDefineSymbolActionFilter(AddDefineSymbolActionInfo addDefineSymbolActionInfo)
        {
            _addDefineSymbolActionInfo = addDefineSymbolActionInfo;
        }

        public override bool CanIncludeAction(object projectObject, Module module,  Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            if (IsAddDefineSymbolOperationDuplicate(executionContext, out excludeReason))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compares SymbolName ignoring case across all actions of all final groups; for example,
        /// "DEBUG" queued by one module makes a later "debug" a duplicate. The inner break ends
        /// only the current group's scan, so if several groups match, the last matching group is
        /// the one named.
        /// </summary>
        private bool IsAddDefineSymbolOperationDuplicate(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool isAddDefineSymbolOperationDuplicate = false;
            reason = string.Empty;
            Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo actionGroup = null;

            foreach (var action in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in action.Actions)
                {
                    var addDefineSymbolOperation = actionInfo as ActionBase.ActionInfo.Add.AddDefineSymbolActionInfo;
                    if (addDefineSymbolOperation != null)
                    {
                        if (string.Compare(addDefineSymbolOperation.SymbolName, _addDefineSymbolActionInfo.SymbolName, true) == 0)
                        {
                            actionGroup = action;
                            isAddDefineSymbolOperationDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (isAddDefineSymbolOperationDuplicate)
            {
                // A null symbol name is formatted as empty; actionGroup is never null here because
                // the flag is set only together with it.
                reason = string.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.AddDefineSymbolFilterAlreadyDefined, (_addDefineSymbolActionInfo.SymbolName ?? string.Empty), actionGroup.Name);
            }

            return isAddDefineSymbolOperationDuplicate;
        }

    }
}
