/*
 * Imports one file from an ASF distribution into an EnvDTE project at a configured relative
 * destination path. Execute creates or reuses a project folder for each leading section of that
 * path and closes any open editor on the target file. It then either links the file from the
 * distribution's base path or copies it into the project folder and adds it. Both branches then
 * set the item's BuildAction, record the import in FilesImportedIntoProject, and rethrow any
 * failure with a resource message.
 */
using System;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;
using Microsoft.VisualStudio.Project;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors.Add
{
    using Project = EnvDTE.Project;

    public class ImportActionExecutor : ModuleActionExecutor
    {        
        ///<summary>ImportActionExecutor Constructor</summary>
        /// <param name="ImportActionInfo">Import action parameter configured by user for import action</param>
        public ImportActionExecutor(ImportActionInfo ImportActionInfo) 
        {
            // Both Execute and SetBuildAction read their settings from this stored object.
            _ImportActionInfo = ImportActionInfo;
        }

        public override void Execute(object projectObject)
        {
            string unzipDirPath = null;
            try
            {
                // The result list is cleared first and filled only at the end, so after a failure
                // it stays empty.
                this.FilesImportedIntoProject.Clear();

                Project project = (EnvDTE.Project)projectObject;
                if (project == null)
                {
                    return;
                }
                if (_ImportActionInfo.Distribution == null)
                {
                    return;
                }

                string sourcePath = _ImportActionInfo.SourcePath;
                // The split on '/' further down depends on the separators being normalized here.
                string destinationPath = _ImportActionInfo.DestinationPath.ReplaceWithAltDirectorySeparator();
                // The relative destination is resolved against the directory that holds the
                // project file.
                string destinationPathInProjectFolder = Path.Combine(Path.GetDirectoryName(project.FullName), destinationPath).ReplaceWithAltDirectorySeparator();
                //Ensure destination folder exists
                Directory.CreateDirectory(Path.GetDirectoryName(destinationPathInProjectFolder));
                ProjectItems parentProjectItems = project.ProjectItems;
                EnvDTE.ProjectItem prevProjectFolder = null;
                // For a destination of "src/asf/x.c" the sections are src, asf and x.c. The loop
                // walks src and asf, leaving prevProjectFolder on asf and parentProjectItems on
                // its items. For plain "x.c" the loop is skipped, prevProjectFolder stays null and
                // the file goes to the project root.
                string[] relativePathSections = destinationPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (relativePathSections.Length > 1)
                {
                    bool created = false;
                    for (int pathSectionsCount = 0; pathSectionsCount < relativePathSections.Length - 1; pathSectionsCount++)
                    {
                        // Each pass returns the folder item under the current parent, and the next
                        // pass descends into it.
                        prevProjectFolder = ProjectUtilities.CreateFolder(relativePathSections[pathSectionsCount], parentProjectItems, out created);
                        parentProjectItems = prevProjectFolder.ProjectItems;
                    }
                }

                string sourcePathInAsfRepo = sourcePath;
                // Any editor showing the target is closed, with its changes saved, before the file
                // is replaced or linked.
                CloseImportedDocumentIfOpen(project, destinationPathInProjectFolder);

                // The distribution is looked up again by content id and version text to get its
                // base path.
                AsfDistribution asfDist = AsfDistributionManager.Instance.GetVersion(this._ImportActionInfo.Distribution.ContentId, this._ImportActionInfo.Distribution.Version.VersionText);
                if (CustomDistributionUtil.CanAddFilesAsLink(asfDist, project) && prevProjectFolder != null)
                {
                    // The linked item points into the distribution's own folder, so nothing is
                    // copied into the project.
                    string fullPath = Path.Combine(asfDist.BasePath, sourcePath);
                    // A linked file is added only when the destination has at least one folder
                    // level; a file going to the project root is copied instead.
                    if (prevProjectFolder != null)
                    {
                        ProjectUtilities.AddFileItemToTheProject(project.Object as ProjectNode, prevProjectFolder.Object as FolderNode, fullPath, true);
                        bool fileExists;
                        // The newly added item is found again by file name inside the folder, so
                        // its build action can be set.
                        ProjectItem addedItem = ProjectUtilities.GetProjectItem(Path.GetFileName(fullPath), prevProjectFolder.ProjectItems, Microsoft.VisualStudio.VSConstants.ItemTypeGuid.PhysicalFile_string, out fileExists);
                        SetBuildAction(addedItem);
                    }
                }
                else
                {
                    // The file is copied into the project folder first, then the copy is added to
                    // the project.
                    CopyFile(asfDist, sourcePathInAsfRepo, destinationPathInProjectFolder);
                    ProjectItem item = parentProjectItems.AddFromFile(destinationPathInProjectFolder);
                    SetBuildAction(item);
                }                
                this.FilesImportedIntoProject.Add(new ImportedFileInfo(_ImportActionInfo.SourcePath, destinationPath, this._ImportActionInfo.Distribution.ContentId, this._ImportActionInfo.Distribution.Version.VersionText));
            }
            catch (Exception ex)
            {
                // The resource message is filled with the caught exception's message.
                throw new Exception(string.Format(Properties.Resources.ImportOperationFailed, ex.Message), ex.InnerException);
            }
            finally
            {
                // Errors during cleanup are swallowed so they cannot replace an exception already
                // in flight.
                try
                {
                    DirectoryHelper.DeleteTemporaryFolder(unzipDirPath);
                }
                catch 
                {
                }
            }
        }

        public override bool CanImportFiles
        {
            get
            {
                return true;
            }
        }

        private static void CloseImportedDocumentIfOpen(EnvDTE.Project project, string destinationPathInProjectFolder)
        {
            try
            {
                // DTE document names use the platform separator, so '/' is turned back. The
                // comparison below ignores case.
                string pathToSearch = destinationPathInProjectFolder.Replace('/', Path.DirectorySeparatorChar);

                foreach (Document item in project.DTE.Documents)
                {
                    if (string.Compare(item.FullName, pathToSearch, true) == 0)
                    {
                         item.Close(vsSaveChanges.vsSaveChangesYes);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Properties.Resources.FailedToCloseOpenDocumentBeforeImport, destinationPathInProjectFolder, ex.Message));
            }
        }

        private void SetBuildAction(ProjectItem item)
        {
            if (item != null)
            {
                // The DTE Properties collection is indexed from 1, and the method returns at the
                // first BuildAction property.
                for (int propertyIndex = 1; propertyIndex <= item.Properties.Count; propertyIndex++)
                {  
                    if (item.Properties.Item(propertyIndex).Name == "BuildAction")
                    {
                        // Compile is applied only when requested. Any other requested action, or
                        // no request at all, gives None.
                        if (_ImportActionInfo.SetBuildAction && _ImportActionInfo.BuildAction == BuildAction.Compile)
                        {
                            item.Properties.Item(propertyIndex).Value = this._ImportActionInfo.BuildAction;
                            return;
                        }
                        else
                        {
                            item.Properties.Item(propertyIndex).Value = BuildAction.None;
                            return;
                        }
                    }
                }
            }
        }
        
        ImportActionInfo _ImportActionInfo;
    }
}
