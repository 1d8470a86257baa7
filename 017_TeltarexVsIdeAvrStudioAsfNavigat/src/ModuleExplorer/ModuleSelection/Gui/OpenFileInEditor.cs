namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Utils;

    using EnvDTE;

    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// A common class to open the source file name in the editor.
    /// </summary>
    public class OpenFileInEditor
    {
        /// <summary>
        /// The ignore file extensions.
        /// </summary>
        private static readonly List<string> IgnoreFileExtensions = new List<string>() { ".a", ".exe" };

        /// <summary>
        /// Open the file name of the provided summary in the editor.
        /// </summary>
        /// <param name="project">The current EnvProject instance.</param>
        /// <param name="summaryInfo">The summary to open.</param>
        public static void OpenCurrentFile(EnvDTE.Project project, SummaryInfo summaryInfo)
        {
            string fullFrameworkSourcePath = "";
            // A copy already in the project folder is preferred; otherwise the file is taken from
            // the installed framework version.
            if (!IsFileExistsInTheProjectFolder(project, summaryInfo.DestinationPath, out fullFrameworkSourcePath))
            {
                if (!string.IsNullOrEmpty(summaryInfo.SourcePath))
                {
                    // Empty means no matching framework distribution exists for the project, and
                    // the method then returns without opening anything.
                    fullFrameworkSourcePath = GetExtractedFilePath(project, summaryInfo.SourcePath, GlobalNames.AsfContentId);

                    if (!File.Exists(fullFrameworkSourcePath) && !string.IsNullOrEmpty(fullFrameworkSourcePath))
                    {
                        // A second extraction is tried only when the temp copy is still missing
                        // after GetExtractedFilePath.
                        FileExtractor.GetFileFromAsfDistribution(
                            summaryInfo.SourcePath,
                            fullFrameworkSourcePath,
                            GlobalNames.AsfContentId,
                            project);

                        // Make the newly extracted file read-only
                        File.SetAttributes(fullFrameworkSourcePath, FileAttributes.ReadOnly);
                    }
                }
            }

            if (string.IsNullOrEmpty(fullFrameworkSourcePath))
            {
                return;
            }

            var extension = Path.GetExtension(fullFrameworkSourcePath);
            // Files without an extension and library or executable files are not opened; the
            // comparison ignores case, so ".EXE" is skipped too.
            if (!string.IsNullOrEmpty(extension) && !IgnoreFileExtensions.Contains(extension.ToLower()))
            {
                OpenCurrentFileInEditor(fullFrameworkSourcePath);
            }
        }

        /// <summary>
        /// Determines whether [is file exists in the project folder] [the specified project] or not.
        /// </summary>
        /// <param name="project">The current EnvProject.</param>
        /// <param name="path">The path to check relative to the project.</param>
        /// <param name="itemFullPath">The full path for the TreeViewLocalNodes</param>
        /// <returns>
        /// <c>true</c> if [is file exists in the project folder] [the specified project] otherwise, <c>false</c>.
        /// </returns>
        private static bool IsFileExistsInTheProjectFolder(EnvDTE.Project project, string path, out string itemFullPath)
        {
            var folder = Path.GetDirectoryName(project.FullName);
            // The out value is always assigned, and is empty whenever the file is missing, so the
            // caller can test for empty.
            if (folder != null && !string.IsNullOrEmpty(path))
            {
                itemFullPath = Path.Combine(folder, path);

                if (File.Exists(itemFullPath))
                {
                    return true;
                }
            }

            itemFullPath = string.Empty;

            return false;
        }

        /// <summary>
        /// Opens the current file.
        /// </summary>
        /// <param name="fullFrameworkSourcePath">The full framework source path.</param>
        private static void OpenCurrentFileInEditor(string fullFrameworkSourcePath)
        {
            DTE dte = (DTE)Package.GetGlobalService(typeof(DTE));
            if (dte != null)
            {
                if (File.Exists(fullFrameworkSourcePath))
                {
                    // The all-zero view kind asks for the default view for the file type.
                    dte.ItemOperations.OpenFile(fullFrameworkSourcePath, "{00000000-0000-0000-0000-000000000000}");
                }
            }
        }

        /// <summary>
        /// Returns the extracted file path.
        /// </summary>
        /// <param name="project">Current Project</param>
        /// <param name="sourcePath">Path of the File to be Extracted</param>
        /// <param name="contentId">Content id of the ASF repository</param>
        /// <returns>Full Path to the extracted file</returns>
        private static string GetExtractedFilePath(EnvDTE.Project project, string sourcePath, string contentId)
        {
            // Determine the version of the current ASF content repository
            var asfDistributionRepository = project.GetProject().GetDistributionsForProject().FirstOrDefault(asfDistribution => asfDistribution.ContentId == contentId);

            if (asfDistributionRepository == null)
            {
                return string.Empty;
            }

            var asfVersion = asfDistributionRepository.Version.VersionText;

            // Determine the vanilla destination
            var temporaryPath = CreateDirectoryInTemp("AsfTemp\\" + asfVersion);
            var fullTempSourcePath = Path.Combine(temporaryPath, Path.GetFileName(sourcePath));

            // Don't extract if the destination is present
            if (!File.Exists(fullTempSourcePath))
            {
                // Copy the file over from the current ASF repository
                FileExtractor.GetFileFromAsfDistribution(asfVersion, sourcePath, fullTempSourcePath, contentId);

                // Make the newly extracted file read-only
                File.SetAttributes(fullTempSourcePath, FileAttributes.ReadOnly);
            }
            else
            {
                // A cached copy is reused, but it is extracted again if its hash differs from the
                // distribution's hash for that file.
                CheckSameFile(asfVersion, sourcePath, fullTempSourcePath, contentId);
            }

            return fullTempSourcePath;
        }

        /// <summary>
        /// Checks if the current file is the same as the extracted file version.
        /// </summary>
        /// <param name="asfversion">The ASF version.</param>
        /// <param name="sourcePath">The source path.</param>
        /// <param name="fullTempSourcePath">The full temporary source path.</param>
        /// <param name="contentId">The content identifier.</param>
        private static void CheckSameFile(string asfversion, string sourcePath, string fullTempSourcePath, string contentId)
        {
            string existingFileSha1 = AsfDistribution.GetSha1HashForFile(fullTempSourcePath);
            string newFileSha1 = AsfDistributionManager.Instance.GetVersion(contentId, asfversion).GetFileSha1(sourcePath);

            // An empty hash on either side is treated as unknown and the cached copy is kept.
            if (existingFileSha1 != string.Empty && newFileSha1 != string.Empty && !existingFileSha1.Equals(newFileSha1))
            {
                // The read-only flag has to be cleared before the file can be overwritten, then it
                // is set again.
                File.SetAttributes(fullTempSourcePath, FileAttributes.Normal);
                FileExtractor.GetFileFromAsfDistribution(asfversion, sourcePath, fullTempSourcePath, contentId);
                File.SetAttributes(fullTempSourcePath, FileAttributes.ReadOnly);
            }
        }

        /// <summary>
        /// Creates the directory in temporary.
        /// </summary>
        /// <param name="directoryName">Name of the directory.</param>
        /// <returns>Created Directory</returns>
        private static string CreateDirectoryInTemp(string directoryName)
        {
            var folderForAddingFiles = DirectoryHelper.GetTempFolderPath();
            // Uses the parent of the helper's temp folder; for example C:\T\x gives
            // C:\T\AsfTemp\<version>. The path must contain a backslash or Substring throws.
            var tempFolderPath = folderForAddingFiles.Substring(0, folderForAddingFiles.LastIndexOf("\\")) + "\\" + directoryName;
            if (!Directory.Exists(tempFolderPath))
            {
                Directory.CreateDirectory(tempFolderPath);
            }

            return tempFolderPath;
        }
    }
}
