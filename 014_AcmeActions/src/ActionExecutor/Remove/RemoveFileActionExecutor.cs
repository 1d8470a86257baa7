/*
 * Removes a file from an EnvDTE project and then prunes folders that became empty. The file's name
 * is normalized with ReplaceWithAltDirectorySeparator, split on '/', and resolved one folder at a
 * time through the project item tree. After the file item is deleted, DeleteEmptyFolders walks
 * down from the first folder along the remaining folder names and deletes empty ones from the
 * deepest level upward. A missing folder or file is not an error: it records an INFO log on the
 * action info and returns. Any other failure is rethrown as a new exception that names the file.
 */
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Remove;
using Acme.Utils;
using EnvDTE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Acme.Actions.ActionExecutor.Remove
{
    public class RemoveFileActionExecutor : ComponentActionExecutor
    {
        private readonly RemoveFileActionInfo _removeFileActionInfo;
        /// <summary>
        /// Holds the first folder on the path; it is assigned only when the name has at least one
        /// folder segment, and later serves as the starting point for pruning empty folders.
        /// </summary>
        private ProjectItem _rootProjectItem;

        public RemoveFileActionExecutor(RemoveFileActionInfo removeFileActionInfo)
        {
            _removeFileActionInfo = removeFileActionInfo;
        }

        public override void Execute(object projectObject)
        {
            try
            {
                var project = (Project) projectObject;
                var splittedInstalledName = _removeFileActionInfo.AcmeFile.Name.ReplaceWithAltDirectorySeparator();

                var containerProjectItems = project.ProjectItems;

                // For example, "Src/Drivers/uart.c" splits into ["Src", "Drivers", "uart.c"];
                // RemoveEmptyEntries drops segments produced by leading or doubled slashes, so a
                // name of only separators gives zero segments.
                var installedPaths = splittedInstalledName.Split(new[] {'/'}, StringSplitOptions.RemoveEmptyEntries);

                if (installedPaths.Length == 0)
                {
                    throw new Exception(string.Format("Invalid Path is Specified In DeleteOperation ActionElement {0}",
                        _removeFileActionInfo.AcmeFile.Name ?? string.Empty));
                }

                var fileName = installedPaths[installedPaths.Length - 1];

                ProjectItem installedProjectItem = null;

                // A single segment means the file sits at the project root, so the lookup uses
                // project.ProjectItems and no folder pruning happens.
                if (installedPaths.Length > 1)
                {
                    for (var i = 0; i < installedPaths.Length - 1; i++)
                    {
                        bool found;
                        var folderName = installedPaths[i];

                        // Each lookup searches only the current container and only items of the
                        // physical-folder kind, after which the container moves down into the
                        // folder that was found.
                        installedProjectItem = DteProjectUtils.GetProjectItem(folderName, containerProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out found);

                        if (!found)
                        {
                            var logMsg = string.Format("Could not find the specified Folder {0} ", _removeFileActionInfo.AcmeFile.Name ?? string.Empty, folderName);
                            _removeFileActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = logMsg};
                            return;
                        }
                        
                        if (i == 0)
                        {
                            _rootProjectItem = installedProjectItem;
                        }
                        containerProjectItems = installedProjectItem.ProjectItems;
                    }
                }

                if (containerProjectItems != null)
                {
                    const string fileProjItemKind = EnvDTE.Constants.vsProjectItemKindPhysicalFile;

                    var installedFileItem = DteProjectUtils.GetProjectItem(fileName, containerProjectItems, fileProjItemKind, out var found);

                    if (!found)
                    {
                        var logMsg = string.Format("File Not Found {0} ", _removeFileActionInfo.AcmeFile.Name ?? string.Empty, _removeFileActionInfo.AcmeFile.Name);
                        _removeFileActionInfo.Log = new ComponentActionLogInfo {Status = LogStatus.INFO, StatusDescription = logMsg};
                        return;
                    }

                    installedFileItem.Delete();
                    if (_rootProjectItem != null)
                    {
                        // For ["Src", "Drivers", "uart.c"], dropping the last entry and then the
                        // first leaves ["Drivers"], which is the chain of folder names below the
                        // root folder.
                        var listItems = RemoveFirstItem(RemoveLastItem(installedPaths.ToList()));
                        DeleteEmptyFolders(project, _rootProjectItem, listItems);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wraps every failure, including the cast of projectObject, with the file name and
                // the inner exception text.
                throw new Exception(string.Format("Failed to delete file added from the previous configuration {0} {1} {2}", _removeFileActionInfo.AcmeFile.Name, ex.Message, ex.InnerException));
            }
        }

        /// <summary>
        /// Modifies the given list in place and returns that same list; an empty input returns a
        /// new empty list.
        /// </summary>
        private static List<string> RemoveFirstItem(List<string> listItems)
        {
            if (listItems.Count > 0)
            {
                listItems.RemoveAt(0);
                return listItems;
            }

            return new List<string>();
        }

        private static List<string> RemoveLastItem(List<string> listItems)
        {
            if (listItems.Count > 0)
            {
                listItems.RemoveAt(listItems.Count() - 1);
                return listItems;
            }

            return new List<string>();
        }

        /// <summary>
        /// Recurses first into the child folder whose name matches the head of childFolderNames, so
        /// deeper folders are checked before their parent and the parent can see that its children
        /// are gone. A folder is deleted only when its Url is non-empty, it has no project items,
        /// the directory exists on disk, and Utilities.IsDirectoryEmpty reports it empty.
        /// </summary>
        private static void DeleteEmptyFolders(Project project, ProjectItem folderProjectItem, List<string> childFolderNames)
        {
            foreach (ProjectItem projItem in folderProjectItem.ProjectItems)
            {
                if ((string.Compare(projItem.Kind, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, true) == 0) && childFolderNames.Count() > 0 && childFolderNames.First() == projItem.Name)
                    DeleteEmptyFolders(project, projItem, RemoveFirstItem(childFolderNames));
            }


            // The folder's Object is read through dynamic, so the Url property is bound at run
            // time.
            dynamic objPrjItem = folderProjectItem.Object;

            if (objPrjItem != null)
            {
                string url = objPrjItem.Url;
                if (!string.IsNullOrEmpty(url) && folderProjectItem.ProjectItems != null && folderProjectItem.ProjectItems.Count == 0)
                {
                    var folderPathToDelete = Path.GetDirectoryName(project.FullName);
                    if (folderPathToDelete != null)
                    {
                        var folderPath = url.ReplaceWithAltDirectorySeparator();
                        if (!string.IsNullOrEmpty(folderPath) && Directory.Exists(folderPath))
                        {
                            if (Utilities.IsDirectoryEmpty(folderPath))
                            {
                                folderProjectItem.Delete();
                            }
                        }
                    }
                }
            }
        }
    }
}
