/*
 * Decides whether an add-include-path action may run for a project. When the action carries a
 * distribution and CustomDistributionUtil.CanAddFilesAsLink agrees, CanIncludeAction first
 * rewrites IncludeFolderPath to an absolute path. It then rejects the action if that folder is
 * already in the project's include path settings. Finally it rejects the action if the final
 * action groups already hold an add-include action for the same folder. Because the rewrite comes
 * first, both checks see the absolute path.
 */
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio.Project;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Add
{
    public class AddIncludeActionFilter : ModuleActionFilter
    {
        #region Member Variables

        AddIncludeActionInfo _AddIncludeActionInfo = null;

        #endregion

        #region Constructor

        public AddIncludeActionFilter(AddIncludeActionInfo addIncludeActionInfo)
        {
            _AddIncludeActionInfo = addIncludeActionInfo;
        }

        #endregion

        #region AsfActionFilter Overrides

        public override bool CanIncludeAction(object projectObject, Module module, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            excludeReason = string.Empty;
            var project = (EnvDTE.Project)projectObject;

            // The new path is stored back into the action info object itself, so every later
            // reader of IncludeFolderPath, including the duplicate scans of other filters, sees
            // the rewritten value.
            if (_AddIncludeActionInfo.Distribution != null && CustomDistributionUtil.CanAddFilesAsLink(_AddIncludeActionInfo.Distribution, project))
            {
                (_AddIncludeActionInfo as AddIncludeActionInfo).IncludeFolderPath = CustomDistributionUtil.GetAbsolutePathOfCustomDistroIncludePath(_AddIncludeActionInfo.Distribution, (_AddIncludeActionInfo as AddIncludeActionInfo).IncludeFolderPath);
            }

            // The settings check runs before the duplicate scan, so when both would fail, the
            // reason reported is the settings one.
            if (!IsAddIncludeDirectoryPathPerformable(project, out excludeReason))
            {
                return false;
            }

            if (IsAddIncludePathOperationDuplicate(executionContext, out excludeReason))
            {
                return false;
            }
            return true;
        }

        private bool IsAddIncludePathOperationDuplicate(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool isAddIncludePathOperationDuplicate = false;
            reason = string.Empty;
            ModuleSelectionActionGroupInfo actionGroup = null;

            foreach (ModuleSelectionActionGroupInfo action in executionContext.FinalExecutionActionGroups)
            {
                foreach (ActionBase.ActionInfo.IModuleActionInfo actionInfo in action.Actions)
                {
                    AddIncludeActionInfo addIncludePathOperation = actionInfo as AddIncludeActionInfo;
                    if (addIncludePathOperation != null)
                    {
                        if (string.Compare(addIncludePathOperation.IncludeFolderPath, _AddIncludeActionInfo.IncludeFolderPath, true) == 0)
                        {
                            actionGroup = action;
                            isAddIncludePathOperationDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (isAddIncludePathOperationDuplicate)
            {
                reason = string.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.AddIncludePathFilterAlreadyDefined, (_AddIncludeActionInfo.IncludeFolderPath ?? string.Empty), actionGroup.Name);
            }

            return isAddIncludePathOperationDuplicate;
        }
        /// <summary>
        /// Negates the lookup made with IncludePathFilterType.All: the action is performable only
        /// when the folder is not found, and the lookup itself supplies the reason when it is
        /// found.
        /// </summary>
        private bool IsAddIncludeDirectoryPathPerformable(EnvDTE.Project project, out string reason)
        {
            return !IncludePathFilterManager.IsFolderPathInIncludePathSettings(_AddIncludeActionInfo.IncludeFolderPath, project, IncludePathFilterType.All, out reason);
        }
        #endregion
    }
}
