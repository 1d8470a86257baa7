/*
 * Decides whether an import action, described by a source path and a project destination path, may
 * run. CanIncludeAction runs three checks in order. The first asks whether the destination can
 * take the import, using the project's framework config record of imported files and the project
 * item tree. The second refuses an asf.xml destination unless CanAddAsLink allows it. The third
 * refuses a pair of source and destination already queued in the final action groups. The first
 * check that fails sets the reason and stops the rest.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASfActionFilters.Add
{
    using System;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionFilters;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Teltarex.VsIde.AvrStudio.Utils;
    using Microsoft.VisualStudio.Project;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using EnvDTE;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
    using System.Collections.Generic;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using System.Collections;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;



    public class ImportActionFilter : ModuleActionFilter
    {
        #region member variables

        ImportActionInfo _ImportActionInfo = null;

        #endregion

        #region Constructor

        public ImportActionFilter(ImportActionInfo ImportActionInfo)
        {
            _ImportActionInfo = ImportActionInfo;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// True only when a project is given, the distribution reports itself as a custom
        /// distribution, and the project node has AddCustomDistributionFilesAsLink set.
        /// </summary>
        private bool CanAddAsLink(EnvDTE.Project project, AsfDistribution distribution)
        {
            if ((project != null) && (distribution.IsCustomDistribution()))
            {
                AsfProject projectNode = project.GetProject();

                if(projectNode.AddCustomDistributionFilesAsLink)
                {
                    return true;
                }
            }
            return false;
        }


        public override bool CanIncludeAction(object projectObject, Module module, Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string excludeReason)
        {
            excludeReason = string.Empty;
            var project = (EnvDTE.Project)projectObject;
            if (!IsImportPerformable(project, out excludeReason))
            {

                return false;
            }

            // Without linking, a destination whose file name is asf.xml in any letter case, such
            // as config/ASF.XML, is refused.
            if (!CanAddAsLink(project, _ImportActionInfo.Distribution))
            {
                if (Path.GetFileName(_ImportActionInfo.DestinationPath).ToLower() == "asf.xml")
                {
                    excludeReason = "Cannot add asf.xml to project without links";
                    return false;
                }
            }

            // The duplicate scan resets excludeReason to empty first, so text left by
            // IsImportPerformable on a passing path does not reach the caller.
            if (IsImportOperationDuplicate(executionContext, out excludeReason))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An import is a duplicate only when both SourcePath and DestinationPath match ignoring
        /// case; the same destination with a different source does not count. As elsewhere, the
        /// inner break lets later groups overwrite actionGroup.
        /// </summary>
        private bool IsImportOperationDuplicate(ActionBase.ActionGroup.ModuleSelectionWizardExecutionContext executionContext, out string reason)
        {
            bool isImportOperationDuplicate = false;
            reason = string.Empty;
            Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo actionGroup = null;

            foreach (var action in executionContext.FinalExecutionActionGroups)
            {
                foreach (var actionInfo in action.Actions)
                {
                    var importOperation = actionInfo as ImportActionInfo;
                    if (importOperation != null)
                    {
                        if (string.Compare(importOperation.SourcePath, _ImportActionInfo.SourcePath, true) == 0 &&
                            string.Compare(importOperation.DestinationPath, _ImportActionInfo.DestinationPath, true) == 0)
                        {
                            actionGroup = action;
                            isImportOperationDuplicate = true;
                            break;
                        }
                    }
                }
            }

            if (isImportOperationDuplicate)
            {
                reason = string.Format(global::Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties.Resources.ImportActionFilterAlreadyDefined, (_ImportActionInfo.SourcePath ?? string.Empty), (_ImportActionInfo.DestinationPath ?? string.Empty), actionGroup.Name);
            }

            return isImportOperationDuplicate;
        }

        /// <summary>
        /// If the framework config already records this destination with a different source, the
        /// import is allowed at once; for example, destination src/foo.c recorded from a/foo.c
        /// while this action imports b/foo.c. Otherwise the import is refused only when the
        /// destination file is found in the project tree.
        /// </summary>
        private bool IsImportPerformable(EnvDTE.Project project, out string reason)
        {
            //first check if the import file path already exists and source path is not present in the project's framework config file.
            string destinationPath = _ImportActionInfo.DestinationPath.ReplaceWithAltDirectorySeparator();
            IDictionary<string, ProjectFrameworkConfigImportedFileInfo> importedFiles = project.GetProjectFrameworkConfig().ImportedFiles;
            if (importedFiles.ContainsKey(destinationPath))
            {
                if (string.Compare(importedFiles[destinationPath].FrameworkSourcePath, _ImportActionInfo.SourcePath.ReplaceWithAltDirectorySeparator(), true) != 0)
                {
                    reason = string.Empty;
                    return true; //file import operation is different . so file import is possible
                }
            }

            // When IsFileInProject returns false, its reason says why the file was not found; that
            // text stays in reason even though true is returned.
            if (IsFileInProject(project, out reason))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only when every folder segment of the destination and then the file name
        /// are found as project items. Every failure on the way, including the exceptions thrown
        /// below, ends in false with the exception message as the reason.
        /// </summary>
        private bool IsFileInProject(EnvDTE.Project project, out string reason)
        {
            reason = string.Empty;
            bool isValidPath = false;
            try
            {

                string destinationPath = _ImportActionInfo.DestinationPath.ReplaceWithAltDirectorySeparator();
                ProjectItems items = project.ProjectItems;
                // Splits on '/' only and drops empty segments; for example, "/src/asf/foo.h" gives
                // src, asf and foo.h. The folders src and asf are walked from the project root,
                // and foo.h is looked up in the last of them.
                string[] temp = destinationPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                // An empty path, or one made only of separators, yields no segments; the thrown
                // message reaches reason through the catch below.
                if (temp.Length == 0)
                {
                    throw new Exception(String.Format(Resources.InvalidPathSpecifiedInImportOperationActionElement, _ImportActionInfo.DestinationPath ?? string.Empty));
                }
                string fileName = temp[temp.Length - 1];

                if (temp.Length > 1)
                {
                    for (int folderLevel = 0; folderLevel < temp.Length - 1; folderLevel++)
                    {
                        bool isFolderInSolution;
                        string folderName = temp[folderLevel];
                        var folderItem = ProjectUtilities.GetProjectItem(folderName, items, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out isFolderInSolution);
                        if (!isFolderInSolution)
                        {
                            throw new Exception(String.Format(Resources.CouldNotFindPathSpecifiedFolderResolutionFailed, _ImportActionInfo.DestinationPath ?? string.Empty, folderName));
                        }
                        else
                        {
                            items = folderItem.ProjectItems;
                        }
                    }
                }

                if (items != null)
                {
                    bool isFileInSolution;
                    ProjectUtilities.GetProjectItem(fileName, items, EnvDTE.Constants.vsProjectItemKindPhysicalFile, out isFileInSolution);
                    if (!isFileInSolution)
                    {
                        throw new Exception(String.Format(Resources.CouldNotFindPathSpecifiedFileResolutionFailed, _ImportActionInfo.DestinationPath ?? string.Empty, fileName));
                    }
                    else
                    {
                        isValidPath = true;
                    }
                }
            }
            catch (Exception ex)
            {
                reason = ex.Message;
            }

            return isValidPath;
        }
        #endregion
    }
}
