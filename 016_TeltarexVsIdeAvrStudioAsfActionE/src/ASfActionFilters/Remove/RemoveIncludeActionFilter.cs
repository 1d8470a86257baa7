/*
 * Decides whether a remove-include-path action may run. For a distribution that
 * CustomDistributionUtil.CanAddFilesAsLink accepts, CanIncludeAction first makes IncludeFolderPath
 * absolute. It then requires that folder to be present in the include path settings and rejects a
 * second remove action for the same folder in the final action groups. It also rejects the remove
 * when any add-include action for that folder appears in the unaltered or the applicable action
 * groups. The first failing check sets the reason and stops.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using System;
using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Remove
{
    public class RemoveIncludeActionFilter : Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters.ModuleActionFilter
    {
        #region Member Variables

        RemoveIncludeActionInfo _RemoveIncludeActionInfo = null;

        #endregion

        #region Constructor

        public RemoveIncludeActionFilter(RemoveIncludeActionInfo RemoveIncludeActionInfo)
        {
            _RemoveIncludeActionInfo = RemoveIncludeActionInfo;
        }

        #endregion

        #region AsfActionFilter Overrides

        public override bool CanIncludeAction(object projectObject, Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule.Module module, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            excludeReason = string.Empty;
            var project = (EnvDTE.Project)projectObject;

            // As in AddIncludeActionFilter, the absolute path is written back into the action
            // info, so the checks below and every later reader compare the rewritten form.
            if (_RemoveIncludeActionInfo.Distribution != null && CustomDistributionUtil.CanAddFilesAsLink(_RemoveIncludeActionInfo.Distribution, project))
            {                              
                (_RemoveIncludeActionInfo as RemoveIncludeActionInfo).IncludeFolderPath = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(_RemoveIncludeActionInfo.Distribution, (_RemoveIncludeActionInfo as RemoveIncludeActionInfo).IncludeFolderPath);
            }

            if (!IsRemoveIncludeDirectoryPathPerformable(project, out excludeReason))
            {
                
                return false;
            }

            if (IsRemoveIncludePathOperationDuplicate(executionContext, out excludeReason))
            {
                return false;
            }

            if (IsRemoveIncludePathOverridden(executionContext, out excludeReason))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Matches other remove-include actions by folder path ignoring case across all final
        /// groups; the inner break ends only the current group, so the last matching group is
        /// named.
        /// </summary>
        private bool IsRemoveIncludePathOperationDuplicate(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool isRemoveIncludePathOperationDuplicate = false;
            reason = string.Empty;
            Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo actionGroup = null;

            foreach (var action in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in action.Actions)
                {
                    var removeIncludePathOperation = actionInfo as ActionBase.ActionInfo.Remove.RemoveIncludeActionInfo;

                    if (removeIncludePathOperation != null)
                    {
                        if (string.Compare(removeIncludePathOperation.IncludeFolderPath, _RemoveIncludeActionInfo.IncludeFolderPath, true) == 0)
                        {
                            actionGroup = action;
                            isRemoveIncludePathOperationDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (isRemoveIncludePathOperationDuplicate)
            {
                reason = string.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.RemoveIncludePathFilterAlreadyDefined, _RemoveIncludeActionInfo.IncludeFolderPath, actionGroup.Name);
            }

            return isRemoveIncludePathOperationDuplicate;
        }

        /// <summary>
        /// The reverse of the add filter: the remove is performable only when the folder is found
        /// under IncludePathFilterType.Any, and the lookup's reason is passed out when it is not.
        /// </summary>
        private bool IsRemoveIncludeDirectoryPathPerformable(EnvDTE.Project project, out string reason)
        {
            return IncludePathFilterManager.IsFolderPathInIncludePathSettings(_RemoveIncludeActionInfo.IncludeFolderPath, project, IncludePathFilterType.Any, out reason);
        }

        /// <summary>
        /// Joins UnalteredActionGroups and then ApplicableActionGroups into one list and stops at
        /// the first group that holds an add-include action for the same folder. That group's
        /// module Id and the add action's description form the reason, so a pending add for the
        /// folder makes the remove excluded.
        /// </summary>
        private bool IsRemoveIncludePathOverridden(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {

            reason = string.Empty;
            bool isRemoveIncludePathOperationDuplicate = false;
            global::Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add.AddIncludeActionInfo addIncludePathOperation = null;

            var list = new List<ActionBase.ActionGroup.ModuleSelectionActionGroupInfo>();
            list.AddRange(executionContext.UnalteredActionGroups);
            list.AddRange(executionContext.ApplicableActionGroups);

            foreach (Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo action in list)
            {
                foreach (Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.IModuleActionInfo actionInfo in action.Actions)
                {


                    if (actionInfo is ActionBase.ActionInfo.Add.AddIncludeActionInfo)
                    {
                        addIncludePathOperation = (ActionBase.ActionInfo.Add.AddIncludeActionInfo)actionInfo;
                        if (IsRemoveIncludePathSameAsAddIncludePath(addIncludePathOperation))
                        {
                            isRemoveIncludePathOperationDuplicate = true;
                            break;
                        }
                    }


                }

                if (isRemoveIncludePathOperationDuplicate)
                {
                    reason = String.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.RemoveIncludePathOperationOverriddenByAddIncludePathOperation, action.Module.Id, addIncludePathOperation.ActionDescription);
                    // Unlike the duplicate scans, this outer break ends the whole search, so the
                    // first matching group is the one reported.
                    break;
                }
            }
            return isRemoveIncludePathOperationDuplicate;
        }
        /// <summary>
        /// Plain case-insensitive equality of the two folder paths; for example, "..\Drivers\Usb"
        /// and "..\drivers\USB" are treated as the same path.
        /// </summary>
        private bool IsRemoveIncludePathSameAsAddIncludePath(ActionBase.ActionInfo.Add.AddIncludeActionInfo addIncludeOperationAction)
        {
            bool isRemoveIncludePathSame = false;
            string includePath = addIncludeOperationAction.IncludeFolderPath;

            if (string.Compare(_RemoveIncludeActionInfo.IncludeFolderPath, includePath, true) == 0)
            {
                isRemoveIncludePathSame = true;
            }

            return isRemoveIncludePathSame;
        }

        #endregion
    }
}
