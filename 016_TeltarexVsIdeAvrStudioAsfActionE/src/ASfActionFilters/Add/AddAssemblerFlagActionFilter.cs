/*
 * Rejects an add-assembler-flag action when the execution context's final action groups already
 * hold another add-assembler-flag action for the same symbol. CanIncludeAction only delegates to
 * the duplicate scan and passes its reason out; the project and module arguments are not
 * consulted.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Add
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Microsoft.VisualStudio.Project;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;

    /// <summary>
    /// Filter for add assembler flag action.
    /// </summary>
    class AddAssemblerFlagActionFilter : ModuleActionFilter
    {
        /// <summary>
        /// The action being filtered; its SymbolName is the key compared against the actions
        /// already queued.
        /// </summary>
        AddAssemblerFlagActionInfo _addAssemblerFlagActionInfo = null;

        public AddAssemblerFlagActionFilter(AddAssemblerFlagActionInfo addAssemblerFlagActionInfo)
        {
            _addAssemblerFlagActionInfo = addAssemblerFlagActionInfo;
        }

        public override bool CanIncludeAction(object projectObject, Module module, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            if (IsAddAssemblerFlagOperationDuplicate(executionContext, out excludeReason))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every action in every group of FinalExecutionActionGroups and compares SymbolName
        /// ignoring case, so "F_CPU" and "f_cpu" count as the same symbol. The break ends only the
        /// current group's scan and later groups are still checked, so when several groups match,
        /// the last one found is the group that gets reported.
        /// </summary>
        private bool IsAddAssemblerFlagOperationDuplicate(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool isAddAssemblerFlagOperationDuplicate = false;
            reason = string.Empty;
            Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo actionGroup = null;

            foreach (var action in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in action.Actions)
                {
                    var addAssemblerFlagOperation = actionInfo as ActionBase.ActionInfo.Add.AddAssemblerFlagActionInfo;
                    if (addAssemblerFlagOperation != null)
                    {
                        if (string.Compare(addAssemblerFlagOperation.SymbolName, _addAssemblerFlagActionInfo.SymbolName, true) == 0)
                        {
                            actionGroup = action;
                            isAddAssemblerFlagOperationDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (isAddAssemblerFlagOperationDuplicate)
            {
                // The reason names the symbol, with null shown as empty, and the group that holds
                // the earlier action.
                reason = string.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.AddAssemblerFlaglFilterAlreadyDefined, (_addAssemblerFlagActionInfo.SymbolName ?? string.Empty), actionGroup.Name);
            }

            return isAddAssemblerFlagOperationDuplicate;
        }

    }
}
