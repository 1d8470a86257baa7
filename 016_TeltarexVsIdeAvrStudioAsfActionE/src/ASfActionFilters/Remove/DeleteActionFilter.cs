/*
 * Decides whether a module's delete-file action may run during module selection. CanIncludeAction
 * runs three checks in order and stops at the first that rules the action out. The target file
 * must resolve inside the project, no delete of the same path may already be in the final
 * execution groups, and no import into that path may appear in the unaltered or applicable groups.
 * Each check writes excludeReason, so the reason left behind is that of the failing check, or
 * empty when all pass.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Remove
{
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using EnvDTE;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;

    public class DeleteActionFilter : ModuleActionFilter
    {
        #region Protected Fields

        /// <summary>
        /// The delete action being judged. Its Path is the project-relative file path that is
        /// resolved in the project tree and compared against other actions.
        /// </summary>
        private DeleteActionInfo _DeleteActionInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// The given action info is kept as is and read by each check below.
        /// </summary>
        public DeleteActionFilter(DeleteActionInfo DeleteActionInfo)
        {
            _DeleteActionInfo = DeleteActionInfo;
        }

        #endregion

        #region IActionFilter Members

        public override bool CanIncludeAction(object projectObject, Module module, ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            excludeReason = "";
            Project project = (Project)projectObject;

            bool isDeleteOperationPerformable = IsDeletePerformable(project, out excludeReason);
            // A file that cannot be found ends the checks at once, so duplicates and overrides are
            // only looked for when the file exists.
            if (!isDeleteOperationPerformable)
            {
                return false;
            }

            bool isDuplicateOfPreviousDeleteActionElement = IsDeleteOperationDuplicate(executionContext, out excludeReason);
            if (isDuplicateOfPreviousDeleteActionElement)
            {
                return false;
            }

            bool isDeleteOverridden = IsDeleteOverridden(executionContext, out excludeReason);
            if (isDeleteOverridden)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Private Methods

        private bool IsDeleteOperationDuplicate(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool duplicationDetected = false;

            reason = string.Empty;
            ModuleSelectionActionGroupInfo foundDefinedActionGroup = null;
            // Paths match ignoring case under the current culture, so "Src/A.c" duplicates
            // "src/a.c". The break ends only the scan of this group's actions; later groups are
            // still scanned, so with matches in several groups the reason names the last of them.
            foreach (var unalteredActionGroup in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in unalteredActionGroup.Actions)
                {
                    var previouslyDefinedDeleteActionElement = actionInfo as DeleteActionInfo;
                    if (previouslyDefinedDeleteActionElement != null && string.Compare(previouslyDefinedDeleteActionElement.Path, _DeleteActionInfo.Path, StringComparison.CurrentCultureIgnoreCase) == 0)
                    {
                        foundDefinedActionGroup = unalteredActionGroup;
                        duplicationDetected = true;
                        break;
                    }
                }
            }

            if (duplicationDetected)
            {
                reason = string.Format(CultureInfo.CurrentCulture, Resources.DeleteActionFilterAlreadyDefined, _DeleteActionInfo.Path, foundDefinedActionGroup.Name);
            }

            return duplicationDetected;
        }

        private bool IsDeletePerformable(Project project, out string reason)
        {
            var isPerformable = IsFileInProject(project, out reason);
            return isPerformable;
        }

        private bool IsDeleteOverridden(ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            reason = string.Empty;
            bool isOverridden = false;
            ImportActionInfo foundActionInfo = null;

            List<ModuleSelectionActionGroupInfo> actionGroupsForOverridingCheck = new List<ModuleSelectionActionGroupInfo>();
            // Unaltered groups are searched before applicable ones. The search stops at the first
            // group holding a matching import, and that group's module id and the import's
            // description go into the reason.
            actionGroupsForOverridingCheck.AddRange(executionContext.UnalteredActionGroups);
            actionGroupsForOverridingCheck.AddRange(executionContext.ApplicableActionGroups);

            foreach (var group in actionGroupsForOverridingCheck)
            {
                foreach (var action in group.Actions)
                {
                    if (action is ImportActionInfo)
                    {
                        foundActionInfo = (ImportActionInfo)action;
                        if (IsDeletePathSameAsImportedPath(foundActionInfo))
                        {
                            isOverridden = true;
                            break;
                        }
                    }
                }

                if (isOverridden)
                {
                    reason = string.Format(CultureInfo.CurrentCulture, Resources.DeleteOperationOverriddenByImportOperation, group.Module.Id, foundActionInfo.ActionDescription);
                    break;
                }
            }

            return isOverridden;
        }

        private bool IsFileInProject(Project project, out string reason)
        {
            bool isExisting;
            reason = string.Empty;
            try
            {
                // Example: "src/drivers/uart.c" splits into ["src", "drivers", "uart.c"]. The
                // first two are resolved as physical folders, one level at a time, and "uart.c" as
                // a physical file among the last folder's items. Empty entries are dropped, so
                // "/src//uart.c" resolves like "src/uart.c".
                var deletePath = _DeleteActionInfo.Path.ReplaceWithAltDirectorySeparator();
                ProjectItems projectItems = project.ProjectItems;
                string[] paths = deletePath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                // An empty path, or one made only of separators, leaves nothing to resolve and is
                // reported through the exception message.
                if (paths.Length == 0)
                {
                    throw new Exception(string.Format(CultureInfo.CurrentCulture, Resources.InvalidPathSpecifiedInDeleteOperationActionElement, _DeleteActionInfo.Path ?? string.Empty));
                }
                string fileTobeDeletedName = paths[paths.Length - 1];
                if (paths.Length > 1)
                {
                    for (int i = 0; i < paths.Length - 1; i++)
                    {
                        bool isExistingFolder;
                        string folderName = paths[i];
                        ProjectItem foundProjectItem = ProjectUtilities.GetProjectItem(folderName, projectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out isExistingFolder);
                        if (!isExistingFolder)
                        {
                            throw new Exception(string.Format(CultureInfo.CurrentCulture, Resources.CouldNotFindPathSpecifiedFolderResolutionFailed, _DeleteActionInfo.Path ?? string.Empty, folderName));
                        }
                        // Each step descends into the found folder's items, so the next name is
                        // looked up only beneath it.
                        projectItems = foundProjectItem.ProjectItems;
                    }
                }
                // A folder whose item collection is null yields false with an empty reason, unlike
                // the failure cases above.
                if (projectItems != null)
                {
                    bool isFileExisting;
                    ProjectItem foundProjectItem = ProjectUtilities.GetProjectItem(fileTobeDeletedName, projectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFile, out isFileExisting);
                    if (!isFileExisting)
                    {
                        throw new Exception(string.Format(CultureInfo.CurrentCulture, Resources.CouldNotFindPathSpecifiedFileResolutionFailed, _DeleteActionInfo.Path ?? string.Empty, fileTobeDeletedName));
                    }
                    isExisting = true;
                }
                else
                {
                    isExisting = false;
                }
            }
            catch (Exception exception)
            {
                // Could not resolve path
                isExisting = false;
                // Every resolution failure ends here, including the ones thrown above, and its
                // message becomes the exclude reason returned to CanIncludeAction.
                reason = exception.Message;
            }
            return isExisting;
        }

        private bool IsDeletePathSameAsImportedPath(ImportActionInfo importOperationAction)
        {
            bool imported = false;
            string destinationPath = importOperationAction.DestinationPath;
            string currentDeletePath = _DeleteActionInfo.Path;
            // Only the import's destination path is compared, ignoring case under the current
            // culture. Both strings are used as stored, with none of the splitting IsFileInProject
            // applies.
            if (string.Compare(destinationPath, currentDeletePath, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                imported = true;
            }
            return imported;
        }
        #endregion
    }
}
