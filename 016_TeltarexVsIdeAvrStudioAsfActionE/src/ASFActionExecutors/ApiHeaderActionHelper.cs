/*
 * Locates, creates and closes the ASF header file that sits in the project's root ASF folder.
 * ProjectContainsAsfHeader and AddAsfHeaderToProject both first find that folder by the name from
 * ParentFolderForAsfIncludeFile among the project's top-level items, then work on the header
 * inside it. Those two methods rethrow any failure wrapped in a formatted resource message.
 * CloseAsfHeaderFileDocumentIfOpen only reports its failure as a status and returns.
 * AddAsfHeaderActionExecutor calls the close method before it overwrites the header on disk.
 */
using System;
using System.IO;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Properties;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.ASFActionExecutors
{
    public static class ApiHeaderActionHelper
    {
        /// <summary>
        /// Serves as a folder name searched among the project's top-level items, and in
        /// AddAsfHeaderActionExecutor also as a path segment under the project's FullPath.
        /// </summary>
        internal static string ParentFolderForAsfIncludeFile
        {
            //Take the root asf folder in solution explorer to maintain asf header file isolation.
            get
            {
                
                return ProjectUtilities.GetRootAsfFolder();
            }
        }

        /// <summary>
        /// Returns true only when both the root ASF folder and a file named Resources.AsfHeaderName
        /// inside it are found; in that case the out value is the file's FullPath property,
        /// otherwise it stays null.
        /// </summary>
        public static bool ProjectContainsAsfHeader(EnvDTE.Project project, out string asfHeaderPathIfAvailable)
        {
            bool isAsfHeaderPresent = false;
            asfHeaderPathIfAvailable = null;

            try
            {
                bool isFolderInSolution;
                var asfItem = ProjectUtilities.GetProjectItem(ParentFolderForAsfIncludeFile, project.ProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out isFolderInSolution);
                bool isFileInSolution = false;
                if (isFolderInSolution)
                {
                    // The file is searched only inside the root ASF folder, so a header with the
                    // same name elsewhere in the project is not counted.
                    var asfHeaderFile = ProjectUtilities.GetProjectItem(Resources.AsfHeaderName, asfItem.ProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFile, out isFileInSolution);
                    if (isFileInSolution)
                    {
                        isAsfHeaderPresent = true;
                        asfHeaderPathIfAvailable = asfHeaderFile.Properties.Item("FullPath").Value.ToString();
                    }
                }
                return isAsfHeaderPresent;
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Resources.CheckForAsfHeaderFailed, ex.Message), ex.InnerException);
            }
        }

        /// <summary>
        /// Makes sure the file exists on disk, adds it under the root ASF folder, saves the project
        /// and only then fills the file with Resources.AsfHeaderTemplate. When project is null or
        /// the folder is not found, only the file-creation step runs.
        /// </summary>
        public static void AddAsfHeaderToProject(EnvDTE.Project project, string asfHeaderFile)
        {
            try
            {
                if (!File.Exists(asfHeaderFile))
                {
                    // Dispose releases the handle that File.Create opens without sharing; if it
                    // stayed open, the later AddFromFile and StreamWriter calls would meet a file
                    // that is still locked.
                    File.Create(asfHeaderFile).Dispose();
                }

                if (project != null)
                {
                    bool isFolderInSolution;
                    var asfItem = ProjectUtilities.GetProjectItem(ParentFolderForAsfIncludeFile, project.ProjectItems, EnvDTE.Constants.vsProjectItemKindPhysicalFolder, out isFolderInSolution);

                    if (isFolderInSolution && asfItem != null)
                    {
                        asfItem.ProjectItems.AddFromFile(asfHeaderFile);
                        project.Save("");
                        // StreamWriter(string) truncates an existing file, so any earlier content
                        // is replaced by the template, not appended to.
                        using (var fs = new StreamWriter(asfHeaderFile))
                        {
                            fs.Write(Resources.AsfHeaderTemplate);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format(Resources.AddAsfHeaderFailed, ex.Message), ex.InnerException);
            }            
        }

        /// <summary>
        /// Closes the ASf.h file, if it is open.
        /// </summary>
        /// <param name="project">project reference</param>
        public static void CloseAsfHeaderFileDocumentIfOpen(EnvDTE.Project project)
        {
            try
            {
                // Matching is a case-insensitive substring test on each open document's full path,
                // so a path such as C:\proj\basf.hpp also matches and gets closed; changes are
                // saved before the close.
                foreach (EnvDTE.Document document in project.DTE.Documents)
                {
                    #region close asf.h
                    if (document.FullName.IndexOf("asf.h", StringComparison.InvariantCultureIgnoreCase) != -1)
                    {
                        document.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes);
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                //Can be ignored as the asfheader won't get replaced if its open..
                IStatusReportService statusReporterService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (statusReporterService != null)
                {
                    statusReporterService.ReportStatus(new Status(14000, StatusSeverity.Information, string.Format(Properties.Resources.ErrorOccuredWhenClosingAsfHeaderFile, ex.Message), ex.InnerException));
                }
            }
        }
    }
}
