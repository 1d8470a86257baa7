namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using Teltarex.VsIde.AvrStudio.Utils;

    /// <summary>
    /// Class that updates the ASF Project
    /// </summary>
    public static class ProjectFrameworkConfigManager
    {
        /// <summary>
        /// Method that updates the Text modifier object.
        /// </summary>
        /// <param name="fileModifier">Denotes the file modifier object.</param>
        /// <param name="frameworkConfig">Denotes the Framework config file object</param>
        public static void UpdateProjectFrameworkConfig(IFrameworkProjectFileModifier fileModifier, ProjectFrameworkConfig frameworkConfig)
        {
            // Imported files are written into the config first, so a file both imported and
            // deleted in the same operation keeps its new entry.
            if (fileModifier.CanImportFiles)
            {
                fileModifier.FilesImportedIntoProject.ForEach(importedFileInfo => UpdateProjectFrameworkConfigForImportedFiles(importedFileInfo, frameworkConfig));
            }

            // Distinct removes repeated paths, which ToDictionary would otherwise reject with a
            // duplicate key exception.
            var importedProjectPaths = fileModifier.FilesImportedIntoProject.Select(importedFileInfo => importedFileInfo.ImportedProjectItemPath).Distinct();
            // Distinct compares paths with default equality while the dictionary ignores case, so
            // two paths differing only in case would still throw here.
            var lookupProjectFilePaths = importedProjectPaths.ToDictionary(importedProjectFilePath => importedProjectFilePath, StringComparer.InvariantCultureIgnoreCase);

            if (fileModifier.CanDeleteFiles)
            {
                fileModifier.FilesDeletedFromProject.ForEach(deletedFile =>
                {
                    // Deletions of paths that were also imported in this batch are skipped, so a
                    // replaced file is not removed from the record.
                    if (!lookupProjectFilePaths.ContainsKey(deletedFile))
                    {
                        UpdateProjectFrameworkConfigForDeletedFiles(deletedFile, frameworkConfig);
                    }
                });
            }
        }

        /// <summary>
        /// Method that updates the framework config for the given file.
        /// </summary>
        /// <param name="importedFileInfo">Denotes the Imported File Information.</param>
        /// <param name="frameworkConfig">Denotes the framework config information.</param>
        private static void UpdateProjectFrameworkConfigForImportedFiles(ImportedFileInfo importedFileInfo, ProjectFrameworkConfig frameworkConfig)
        {
            var projectItemPath = importedFileInfo.ImportedProjectItemPath;

            var projectFrameworkConfigImportedFileInfo = new ProjectFrameworkConfigImportedFileInfo
            {
                ProjectItemPath = projectItemPath,
                FrameworkSourcePath = importedFileInfo.FrameworkSourcePath,
                FrameworkId = "",
                FrameworkVersion = importedFileInfo.ImportedVersion,
                ContentId = importedFileInfo.ContentId,
                IsChanged = false
            };

            // The indexer adds or overwrites, so re-importing a path replaces its earlier entry
            // and resets IsChanged to false.
            frameworkConfig.ImportedFiles[projectItemPath] = projectFrameworkConfigImportedFileInfo;
        }

        /// <summary>
        /// Method that updates the framework config for deleted files.
        /// </summary>
        /// <param name="deletedFile">Denotes the deleted file name.</param>
        /// <param name="frameworkConfig">Denotes the framework config information.</param>
        private static void UpdateProjectFrameworkConfigForDeletedFiles(string deletedFile, ProjectFrameworkConfig frameworkConfig)
        {
            // Removal happens only when the key is present; the dictionary's comparer ignores
            // case, so a deleted path with different casing still matches.
            if (frameworkConfig.ImportedFiles.ContainsKey(deletedFile))
            {
                frameworkConfig.ImportedFiles.Remove(deletedFile);
            }
        }
    }
}
