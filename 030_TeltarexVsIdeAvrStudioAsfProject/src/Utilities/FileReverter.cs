/*
 * Restores a project file to its original software-framework copy. The relative path is looked up
 * in ImportedFiles of the project's framework configuration. The recorded source path and content
 * id are used to extract the framework file into a new temporary folder through FileExtractor, and
 * that copy then overwrites the file at the absolute path. Every failure is logged as a warning
 * and rethrown to the caller.
 */
using System;
using System.IO;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Utils;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
    public static class FileReverter
    {
        public static void RevertToOriginalFile(string projectItemRelativePath, string projectItemAbsolutePath, EnvDTE.Project project)
        {
            try
            {
                var projectConfig = ProjectFrameworkConfigReader.Read(project);

                // Files not recorded as imported, and entries that are null, are rejected with the
                // same message.
                if (projectConfig.ImportedFiles.ContainsKey(projectItemRelativePath))
                {
                    var importedFileEntry = projectConfig.ImportedFiles[projectItemRelativePath];

                    if (importedFileEntry != null)
                    {
                        var deviceName = project.GetDeviceName();

                        string tempfile;

                        try
                        {
                            var tempdirectory = DirectoryHelper.CreateTemporaryFolder();

                            // Keeps the framework file's own name inside the temp folder, so a
                            // source path ending in conf_board.h extracts to
                            // tempfolder\conf_board.h.
                            tempfile = tempdirectory +
                                       Path.DirectorySeparatorChar +
                                       Path.GetFileName(importedFileEntry.FrameworkSourcePath);

                            // get file from given content id, path etc. extract at tempfilepath
                            FileExtractor.GetFileFromAsfDistribution(
                                importedFileEntry.FrameworkSourcePath,
                                tempfile,
                                importedFileEntry.ContentId,
                                project);
                        }
                        catch (Exception e)
                        {
                            // The new exception's inner is the caught exception's InnerException,
                            // not the caught exception itself; its message carries the source path
                            // and the original message.
                            throw new Exception(
                                String.Format(
                                Properties.Resources.ErrorExtractingFileForRevert,
                                    importedFileEntry.FrameworkSourcePath ?? String.Empty,  e.Message), e.InnerException);
                        }

                        // copy from  temp path to projectitemabsolutepath
                        File.Copy(tempfile, projectItemAbsolutePath, true);
                    }
                    else
                    {
                        throw new Exception(
                            String.Format(
                                Properties.Resources.CouldNotGetFrameworkConfigInformationForFile,
                                projectItemRelativePath ?? String.Empty));
                    }
                }
                else
                {
                    throw new Exception(
                        String.Format(
                            Properties.Resources.CouldNotGetFrameworkConfigInformationForFile,
                            projectItemRelativePath ?? String.Empty));
                }
            }
            catch (Exception e)
            {
                // Logs with the caught exception's InnerException, then throw rethrows the
                // original exception with its stack trace intact.
                Logger.LogMessage(
                    MessageCategory.Warning,
                    String.Format(
                        Properties.Resources.ErrorRevertingToOriginalSoftwareFrameworkFile,
                        projectItemRelativePath ?? String.Empty,
                        e.Message), e.InnerException);

                throw;
            }
        }
    }
}
