/*
 * Removes one file or folder, named by a relative path in the action info, from the project and
 * then prunes folders left empty. Execute splits the path on '/', walks the project tree one
 * folder at a time using the folder kind GUID, and then looks up the last part as a file or a
 * folder. If the distribution allows linked files, the item is only removed from the project;
 * otherwise it is deleted, and the path is recorded in FilesDeletedFromProject.
 * DeleteFolderItemIfEmpty then checks the direct parent folder, and DeleteEmptyFolders works down
 * from the first folder of the path. Errors are rethrown only when the action info asks for
 * not-found errors to be reported.
 */
using System;
using System.IO;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Remove
{
    using Project = EnvDTE.Project;

    public class DeleteActionExecutor : ModuleActionExecutor
    {
        private DeleteActionInfo _DeleteActionInfo;
        /// <summary>
        /// The first folder of the path, set during the folder walk in Execute. It is the starting
        /// point for DeleteEmptyFolders.
        /// </summary>
        private ProjectItem _rootProjectItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeleteActionExecutor" /> class.
        /// </summary>
        /// <param name="DeleteActionInfo">Set delete ActionInfo object.</param>
        public DeleteActionExecutor(DeleteActionInfo DeleteActionInfo)
        {
            _DeleteActionInfo = DeleteActionInfo;
        }

        /// <summary>
        /// Performs the delete operation specified in ActionInfo.
        /// </summary>
        /// <param name="projectObject">The project object.</param>
        public override void Execute(object projectObject)
        {
            try
            {
                // Cleared so that the list reflects only the item removed by this run.
                FilesDeletedFromProject.Clear();

                // Remove the file from project.
                var project = (Project) projectObject;
                var deletingFileRelativePath = _DeleteActionInfo.Path.ReplaceWithAltDirectorySeparator();
                var projectItems = project.ProjectItems;
                // Empty entries are dropped, so leading, trailing or doubled separators do not
                // count as parts. For example, "/src//board.c" yields "src" and "board.c".
                var filePathParts = deletingFileRelativePath.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
                // A path that is empty or made only of separators leaves no parts at all.
                if (filePathParts.Length == 0)
                {
                    throw new Exception(string.Format(Resources.InvalidPathSpecifiedInDeleteOperationActionElement, _DeleteActionInfo.Path ?? string.Empty));
                }
                var fileNameToRemove = filePathParts[filePathParts.Length - 1];
                ProjectItem selectedPathProjectItem = null;
                // A single part means the item sits directly in the project root. In that case no
                // folder walk happens and selectedPathProjectItem stays null.
                if (filePathParts.Length > 1)
                {
                    // Each step looks for a folder with this name among the current level's items
                    // and then descends into its children. For "src/asf/board.c" it visits "src"
                    // and then "asf", leaving projectItems set to the children of "asf".
                    for (var currentLevel = 0; currentLevel < filePathParts.Length - 1; currentLevel++)
                    {
                        var currentFolderName = filePathParts[currentLevel];

                        bool isProjectItemForCurrentFolderFound;
                        selectedPathProjectItem = ProjectUtilities.GetProjectItem(currentFolderName, projectItems, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}",
                                                                                  out isProjectItemForCurrentFolderFound);
                        if (!isProjectItemForCurrentFolderFound)
                        {
                            throw new Exception(string.Format(Resources.CouldNotFindPathSpecifiedFolderResolutionFailed, _DeleteActionInfo.Path ?? string.Empty, currentFolderName));
                        }

                        if (currentLevel == 0)
                        {
                            _rootProjectItem = selectedPathProjectItem;
                        }

                        projectItems = selectedPathProjectItem.ProjectItems;
                    }
                }

                if (projectItems != null)
                {
                    // The kind to match depends on whether the action targets a folder or a file.
                    // The folder GUID here is the same one used for the walk above.
                    var fileOrFolderKind = _DeleteActionInfo.IsFolder ? "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}" : "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}";
                    bool found;
                    var projectItem = ProjectUtilities.GetProjectItem(fileNameToRemove, projectItems, fileOrFolderKind, out found);
                    if (!found)
                    {
                        throw new Exception(string.Format(Resources.CouldNotFindPathSpecifiedFileResolutionFailed, _DeleteActionInfo.Path ?? string.Empty, fileNameToRemove));
                    }
                    AsfDistribution selectedStackDistribution = null;
                    // When the action info has no distribution, null is passed to
                    // CanAddFilesAsLink.
                    if (_DeleteActionInfo.Distribution != null)
                    {
                        selectedStackDistribution = AsfDistributionManager.Instance.GetVersion(_DeleteActionInfo.Distribution.ContentId, _DeleteActionInfo.Distribution.Version.VersionText);
                    }
                    // Remove takes the item out of the project only, while Delete also removes it
                    // from disk.
                    if (CustomDistributionUtil.CanAddFilesAsLink(selectedStackDistribution, project))
                    {
                        projectItem.Remove();
                    }
                    else
                    {
                        projectItem.Delete();
                    }

                    FilesDeletedFromProject.Add(deletingFileRelativePath);

                    // Checks the direct parent folder first. For an item in the project root the
                    // parent is null, and this call does nothing.
                    DeleteFolderItemIfEmpty(project, deletingFileRelativePath, selectedPathProjectItem);
                    // Then prunes empty folders under the first folder of the path, including that
                    // folder itself.
                    if (_rootProjectItem != null)
                    {
                        DeleteEmptyFolders(project, _rootProjectItem);
                    }
                }
            }
            catch (Exception exception)
            {
                // When reporting is off, every failure is swallowed, including a missing folder or
                // file and a failed delete, and Execute returns normally.
                if (_DeleteActionInfo.ReportErrorIfFileNotFound)
                {
                    throw new Exception(string.Format(Resources.DeleteOperationFailed, exception.Message), exception.InnerException);
                }
            }
        }

        public override bool CanDeleteFiles
        {
            get { return true; }
        }

        /// <summary>
        /// Builds the item's path relative to the project by putting each ancestor's caption in
        /// front, stopping at the project node. For example, a folder "asf" inside "src" gives
        /// "src\asf" on Windows. Returns an empty string for null.
        /// </summary>
        private static string GetRelativePathOfSelectedFolderItem(HierarchyNode hierarchyNode)
        {
            var path = string.Empty;
            if (hierarchyNode != null)
            {
                path = hierarchyNode.Caption;
                HierarchyNode item;
                for (item = hierarchyNode.Parent; item != null && !(item is ProjectNode); item = item.Parent)
                {
                    path = Path.Combine(item.Caption, path);
                }
            }
            return path;
        }
        
        /// <summary>
        /// Works depth-first: child folders are processed before the folder itself is checked.
        /// </summary>
        private static void DeleteEmptyFolders(Project project, ProjectItem folderProjectItem)
        {
            foreach (ProjectItem childItem in folderProjectItem.ProjectItems)
            {
                // If childItem is a folder then recursively delete its empty subfolders.
                if (string.Compare(childItem.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", true) == 0)
                {
                    DeleteEmptyFolders(project, childItem);
                }
            }

            // Check if the current folderProjectItem is empty
            var folderHierarchyNode = folderProjectItem.Object as HierarchyNode;
            if (folderHierarchyNode != null)
            {
                var folderPath = GetRelativePathOfSelectedFolderItem(folderHierarchyNode).ReplaceWithAltDirectorySeparator();
                // A folder is deleted only when it has no project items and its directory exists
                // on disk with no entries at all. A folder that still holds files outside the
                // project is kept.
                if (folderProjectItem.ProjectItems != null && folderProjectItem.ProjectItems.Count == 0)
                {
                    // Relative paths are resolved against the directory that contains the project
                    // file.
                    var projectBaseFolderPath = Path.GetDirectoryName(project.FullName);
                    if (projectBaseFolderPath != null)
                    {
                        var folderPathToCheck = Path.Combine(projectBaseFolderPath, folderPath);

                        // Delete the folder if it does not contain any files and folders
                        if (!string.IsNullOrEmpty(folderPathToCheck) && Directory.Exists(folderPathToCheck) && IsDirectoryEmpty(folderPathToCheck))
                        {
                            folderProjectItem.Delete();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Deletes the folder item that held the removed file when it has no project children and
        /// its directory on disk is empty. The directory is the directory part of the project
        /// folder combined with the file path, so a project at C:\p\app.cproj and "src/a.c" give
        /// C:\p\src.
        /// </summary>
        private void DeleteFolderItemIfEmpty(Project project, string destinationRelativePath, ProjectItem folderProjectItem)
        {
            try
            {
                // Check whether the folderProjectItem exists and has no child items.
                if (folderProjectItem != null && folderProjectItem.ProjectItems != null && folderProjectItem.ProjectItems.Count == 0)
                {
                    // Check whether the folder is not having any files and folder.
                    // If the files and folder exists then not to delete the selected folderProjectItem else delete the folderProjectItem.
                    var projectBaseFolderPath = Path.GetDirectoryName(project.FullName);
                    if (projectBaseFolderPath != null)
                    {
                        var folderPathToCheck = Path.GetDirectoryName(Path.Combine(projectBaseFolderPath, destinationRelativePath));
                        if (!string.IsNullOrEmpty(folderPathToCheck) && Directory.Exists(folderPathToCheck) && IsDirectoryEmpty(folderPathToCheck))
                        {
                            folderProjectItem.Delete();
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors here do not fail the delete. They are reported as a warning, if the
                // status service is available, and written to the action's log.
                var deletingFileRelativePath = _DeleteActionInfo.Path ?? string.Empty;
                var errorToReport = string.Format(Resources.ErrorCheckingEmptyDirectoryDeletionAfterFileDelete, deletingFileRelativePath, exception.Message);
                var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (statusReportService != null)
                {
                    statusReportService.ReportStatus(new Status(14000, StatusSeverity.Warning, errorToReport, exception.InnerException));
                }
                _DeleteActionInfo.Log = new ModuleActionLogInfo()
                {
                    Status = LogStatus.ERROR,
                    StatusDescription = errorToReport + exception.InnerException
                };
            }
        }

        private static bool IsDirectoryEmpty(string folderPath)
        {
            // The enumeration is lazy, so Any stops at the first entry it finds instead of listing
            // the whole directory.
            return !Directory.EnumerateFileSystemEntries(folderPath).Any();
        }
    }
}
