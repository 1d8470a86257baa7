namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare
{
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Properties;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Utils;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
    using EnvDTE;
    using Microsoft.Win32;
    using Microsoft.VisualStudio.Project;

    /// <summary>
    /// This class implements methods to compare files
    /// </summary>
    public static class FileComparer
    {
        #region constants
        /// <summary>
        /// Placeholder token in the configured command line that is replaced by the quoted path of
        /// the left file, which is the framework or first-version file.
        /// </summary>
        public const string CommandLineSwitchOriginalSoftwareFrameworkFile = "%original";
        /// <summary>
        /// Placeholder token replaced by the quoted path of the right file. ProcessCommandLineArgs
        /// requires both tokens to be present in the configured command line, otherwise it throws.
        /// </summary>
        public const string CommandLineSwitchCurrentFile = "%mine";
        #endregion

        #region static data
        /// <summary>
        /// Not read or written by any method in this class.
        /// </summary>
        public static List<string> versionContainingFile;
        #endregion

        /// <summary>
        /// Checks whether the imported source file represented by the project-relative source file path byt he <paramref name="projectItemRelativePath"/> is present in the <paramref name="asfVersion"/>
        /// </summary>
        /// <param name="projectItemRelativePath">project-relative file path of the imported file for which to check for its presence in the target ASf version</param>
        /// <param name="asfVersion">Version of ASF</param>
        /// <param name="project">project object</param>
        /// <returns>true or false</returns>
        public static bool CheckIsFilePresentInVersion(string projectItemRelativePath, string asfVersion, Project project)
        {
            // Stays false when the file has no imported-file entry or its entry is null, so an
            // untracked file reports as absent rather than throwing.
            bool fileExists = false;
            ProjectFrameworkConfig projectFrameworkConfig = ProjectFrameworkConfigReader.Read(project);

            // Keys are project-relative paths as stored in the framework config. Callers must pass
            // the same separator form, as CompareSoftwareFrameworkFile does by normalising to the
            // alternate separator.
            if (projectFrameworkConfig.ImportedFiles.ContainsKey(projectItemRelativePath))
            {
                ProjectFrameworkConfigImportedFileInfo importedFileInfo = projectFrameworkConfig.ImportedFiles[projectItemRelativePath];
                if (importedFileInfo != null)
                {
                    // Presence is judged by the file's framework source path and content id within
                    // the requested version, not by the project file itself.
                    fileExists = FileExtractor.IsFileExists(asfVersion, importedFileInfo.FrameworkSourcePath, importedFileInfo.ContentId);
                }
            }
            return fileExists;
        }

        /// <summary>
        /// Compares 2 given files
        /// </summary>
        /// <param name="asfFileLeftpath">file for comparison (source)</param>
        /// <param name="asfFileRightPath">file for comparison (target)</param>
        public static void CompareFiles(string asfFileLeftpath, string asfFileRightPath)
        {
            //Get file comparison application path
            string fileCompareApplicationPath = FileComparer.GetFileCompareApplicationPath();

            //Get command line args
            string fileCompareCommandLineArgs = FileComparer.GetCommandLineArgs(asfFileLeftpath, asfFileRightPath);

            //Invoke file comparison tool
            FileComparer.ExecFileCompare(fileCompareApplicationPath, fileCompareCommandLineArgs);
        }

        /// <summary>
        /// This methods extracts the project-relative imported file from both the ASF versions and opens the extracted files in the 
        /// external comparison tool to compare them
        /// </summary>
        /// <param name="projectItemRelativePath">project-relative file path of the imported file for which to create and compare</param>
        /// <param name="ASfVersion">The two different versions of ASF</param>
        /// <param name="project">current project</param>
        public static void CompareFileBetweenTwoDiftVersions(string projectItemRelativePath, string[] ASfVersion, Project project)
        {
            try
            {
                ProjectFrameworkConfig projectFrameworkConfig = ProjectFrameworkConfigReader.Read(project);

                if (projectFrameworkConfig.ImportedFiles.ContainsKey(projectItemRelativePath))
                {
                    ProjectFrameworkConfigImportedFileInfo importedFileInfo = projectFrameworkConfig.ImportedFiles[projectItemRelativePath];

                    if (importedFileInfo != null)
                    {
                        string tempDirPath;
                        string[] asFiles = new string[2];
                        try
                        {
                            // Each version gets its own temporary folder because both extracted
                            // copies keep the same file name. Extracting into one folder would
                            // make the second copy overwrite the first, so the tool would compare
                            // a file with itself.
                            for (int i = 0; i < 2; i++)
                            {
                                tempDirPath = DirectoryHelper.CreateTemporaryFolder();
                                asFiles[i] = tempDirPath + Path.DirectorySeparatorChar + Path.GetFileName(importedFileInfo.FrameworkSourcePath);
                                // Index 0 becomes the left side and index 1 the right side of the
                                // comparison. ASfVersion must therefore hold at least two entries,
                                // or this throws inside the wrapping catch.
                                FileExtractor.GetFileFromAsfDistribution(ASfVersion[i], importedFileInfo.FrameworkSourcePath, asFiles[i], importedFileInfo.ContentId);
                            }
                        }
                        catch (Exception exp)
                        {
                            // The wrapper carries exp.InnerException rather than exp, so the
                            // extractor's own exception and stack trace are dropped and only its
                            // message survives in the text.
                            throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.ErrorExtractingFileForCompare, importedFileInfo.FrameworkSourcePath ?? string.Empty, exp.Message), exp.InnerException);
                        }
                        // The tool is only launched after both extractions succeed, so a partial
                        // extraction never opens a one-sided diff.
                        CompareFiles(asFiles[0], asFiles[1]);
                    }
                    else
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotGetFrameworkConfigInformationForFile, projectItemRelativePath ?? string.Empty));
                    }
                }
                else
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotGetFrameworkConfigInformationForFile, projectItemRelativePath ?? string.Empty));
                }
            }
            catch (Exception exp)
            {
                Logger.LogMessage(MessageCategory.Error, String.Format(CultureInfo.InvariantCulture, Resources.ErrorComparingFileWithSoftwareFramework, projectItemRelativePath ?? string.Empty, exp.Message), exp.InnerException);
                // The error is logged here and then rethrown, so callers still see the failure. A
                // caller that logs it again will record it twice.
                throw;
            }
        }

        /// <summary>
        /// This method extracts the imported file for the specified ASF version and opens in the external app with the current project file
        /// for eiiter note comparison; 
        /// 
        /// Typically used to compare the framework file with the existing project file.
        /// </summary>
        /// <param name="projectItemRelativePath">project relative path of the imported file</param>
        /// <param name="projectItemAbsolutePath">Absolute path of the imported file in the current project</param>
        /// <param name="project">current project</param>
        public static void CompareFileWithBase(string projectItemRelativePath, string projectItemAbsolutePath, Project project)
        {
            try
            {
                ProjectFrameworkConfig projectFrameworkConfig = ProjectFrameworkConfigReader.Read(project);

                if (projectFrameworkConfig.ImportedFiles.ContainsKey(projectItemRelativePath))
                {
                    ProjectFrameworkConfigImportedFileInfo importedFileInfo = projectFrameworkConfig.ImportedFiles[projectItemRelativePath];
                    if (importedFileInfo != null)
                    {
                        // Not used by the comparison below.
                        string deviceName = project.GetDeviceName();
                        string asfFile = string.Empty;
                        try
                        {
                            string tempDirPath = DirectoryHelper.CreateTemporaryFolder();
                            asfFile = tempDirPath + Path.DirectorySeparatorChar + Path.GetFileName(importedFileInfo.FrameworkSourcePath);
                            // The left side is the framework copy of the project's distribution and
                            // the right side is the live project file at projectItemAbsolutePath.
                            FileExtractor.GetFileFromAsfDistribution(importedFileInfo.FrameworkSourcePath, asfFile, importedFileInfo.ContentId, project);
                        }
                        catch (Exception exp)
                        {
                            throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.ErrorExtractingFileForCompare, importedFileInfo.FrameworkSourcePath ?? string.Empty, exp.Message), exp.InnerException);
                        }
                        CompareFiles(asfFile, projectItemAbsolutePath);
                    }
                    else
                    {
                        throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotGetFrameworkConfigInformationForFile, projectItemRelativePath ?? string.Empty));
                    }
                }
                else
                {
                    throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotGetFrameworkConfigInformationForFile, projectItemRelativePath ?? string.Empty));
                }
            }
            catch (Exception exp)
            {
                Logger.LogMessage(MessageCategory.Error, string.Format(CultureInfo.InvariantCulture, Resources.ErrorComparingFileWithSoftwareFramework, projectItemRelativePath ?? string.Empty, exp.Message), exp.InnerException);
                throw;
            }
        }

        /// <summary>
        /// Returns the WinMerge installation path if present in the registry else returns empty string
        /// </summary>
        public static string WinMergeExePath
        {
            get
            {
                string executablePath = string.Empty;

                //Verify if winmerge is present
                RegistryKey localMachine = Registry.LocalMachine;
                // Only the machine-wide registry hive is checked. A per-user install registered
                // under HKCU is not found, and the result is then an empty string.
                RegistryKey subkey = localMachine.OpenSubKey(@"SOFTWARE\Thingamahoochie\WinMerge");
                if (subkey != null)
                {
                    object executableValue = subkey.GetValue("Executable");
                    if (executableValue != null)
                    {
                        executablePath = executableValue.ToString();
                    }
                    // The key is closed only when it was opened. A missing key returns the empty
                    // default.
                    subkey.Close();
                }
                return executablePath;
            }
        }

        /// <summary>
        /// This method looks for the configured file compare application and falls back to WinMerge when none is configured
        /// </summary>
        /// <returns>path of the file compare application</returns>
        public static string GetFileCompareApplicationPath()
        {
            string fileCompareApplicationPath;

            try
            {
                // A configured path always takes precedence, and WinMerge is used only when this
                // value is null or empty. The cast throws if the stored value is not a string, and
                // that lands in the catch below.
                fileCompareApplicationPath = (string)AppBuilderContext.GetPropertyValue(AppBuilderContextPropertyNames.FileCompareApplicationPath);
            }
            catch (Exception exp)
            {
                // Failed to read file compare application path value from the App.config;Log it and throw exception
                Logger.LogMessage(MessageCategory.Error, String.Format(CultureInfo.InvariantCulture, Resources.CouldNotObtainFileCompareApplicationPath, exp.Message), exp.InnerException);
                // The user-facing message replaces the underlying error text with configuration
                // instructions, while the original message goes only to the log.
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotObtainFileCompareApplicationPath, Resources.InstructionsConfigureFileCompareApplicationPath));
            }

            if (string.IsNullOrEmpty(fileCompareApplicationPath))
            {
                //check whether Winmerge is present in user's machine
                if (!string.IsNullOrEmpty(WinMergeExePath))
                {
                    // WinMergeExePath reads the registry on every access, so the check and this
                    // assignment perform two separate lookups.
                    fileCompareApplicationPath = WinMergeExePath;
                }
            }
            // A whitespace-only value, such as a configured "   ", passes the null-or-empty test
            // at the WinMerge fallback and is rejected only here, so no WinMerge fallback is
            // attempted for it.
            if ((string.IsNullOrEmpty(fileCompareApplicationPath)) || (string.IsNullOrEmpty(fileCompareApplicationPath.Trim())))
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.InvalidFileCompareAppplicationPath, Resources.InstructionsConfigureFileCompareApplicationPath));
            }

            return fileCompareApplicationPath;
        }

        /// <summary>
        /// This method executes an external process, viz., file Comparison app. with the specified commandlineArgs
        /// </summary>
        private static void ExecFileCompare(string fileCompareApplicationPath, string commandLineArgs)
        {
            try
            {
                // The process is started without waiting for it, so this method returns while the
                // diff tool is still open. Temporary extracted files are not removed here.
                System.Diagnostics.Process.Start(new ProcessStartInfo(fileCompareApplicationPath.Trim(), commandLineArgs.Trim()));
            }
            catch (Exception exp)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.FailedToStartFileCompareProcess, fileCompareApplicationPath, exp.Message), exp.InnerException);
            }
        }


        /// <summary>
        /// This method reads the CommandLine parameters from AppBuilder.exe.config and passes the file_paths the command line
        /// </summary>
        /// <param name="frameworkFilePath">Absolute Path to Framework file</param>
        /// <param name="filePathInProject">Absolute path of the file in the project in the VS IDE - which is to be compared</param>
        private static string GetCommandLineArgs(string frameworkFilePath, string filePathInProject)
        {
            string fileCompareCommandLineArgs;

            //Get fileCompareApplication CommandLineArgs string - specific to the file compare application
            try
            {
                fileCompareCommandLineArgs = (string)AppBuilderContext.GetPropertyValue(AppBuilderContextPropertyNames.FileCompareApplicationCommandLineArgs);
            }
            catch (Exception exp)
            {
                // Failed to read File Compare application commandlineArgs
                Logger.LogMessage(MessageCategory.Error, string.Format(CultureInfo.InvariantCulture, Resources.CouldNotObtainFileCompareCommandLine, exp.Message), exp.InnerException);
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.CouldNotObtainFileCompareCommandLine, GetConfigurationInstructionsForCommandLine()));
            }

            return (ProcessCommandLineArgs(frameworkFilePath, filePathInProject, fileCompareCommandLineArgs));
        }

        /// <summary>
        /// This method processes the command line args to replace the file paths at the appropriate positions
        /// </summary>
        private static string ProcessCommandLineArgs(string frameworkFilePath, string filePathInProject, string commandLineArgs)
        {
            //Check and ensure that the required command line switches are present in the command line string
            if (commandLineArgs.IndexOf(CommandLineSwitchOriginalSoftwareFrameworkFile) == -1)
            {
                // The check is a plain IndexOf with the current culture and is case-sensitive, so
                // "%Original" does not count as the placeholder.
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.FailedToFindRequiredCommandLineSwitch, CommandLineSwitchOriginalSoftwareFrameworkFile, GetConfigurationInstructionsForCommandLine()));
            }

            if (commandLineArgs.IndexOf(CommandLineSwitchCurrentFile) == -1)
            {
                throw new Exception(string.Format(CultureInfo.InvariantCulture, Resources.FailedToFindRequiredCommandLineSwitch, CommandLineSwitchCurrentFile, GetConfigurationInstructionsForCommandLine()));
            }

            //Replace the original software framework file placeholder from the command line string
            commandLineArgs = commandLineArgs.Replace(CommandLineSwitchOriginalSoftwareFrameworkFile, string.Format(CultureInfo.InvariantCulture, " \"{0}\"", frameworkFilePath));

            //Replace the current working file placeholder from the command line string
            commandLineArgs = commandLineArgs.Replace(CommandLineSwitchCurrentFile, string.Format(CultureInfo.InvariantCulture, " \"{0}\"", filePathInProject));

            return commandLineArgs;
        }

        /// <summary>
        /// This method returns the instructions to configure the application to perform file comparisons
        /// </summary>
        private static string GetConfigurationInstructionsForCommandLine()
        {
            return string.Format(CultureInfo.InvariantCulture, Resources.InstructionsConfigureFileCompareCommandLine, CommandLineSwitchOriginalSoftwareFrameworkFile, CommandLineSwitchCurrentFile);
        }

        /// <summary>
        /// This method checks whether file compare  is possible and then executes the file with the external file compare application
        /// </summary>
        /// <param name="fileNode">fileNode of the selected file</param>
        public static void CompareSoftwareFrameworkFile(FileNode fileNode)
        {
            // selected file is supported and an imported file, is compared.
            if (fileNode != null)
            {
                string relativePath = ProjectUtilities.GetRelativePathOfSelectedItem(fileNode);
                // Normalised to the separator form used as keys in ImportedFiles, so the lookup in
                // CompareFileWithBase can match.
                relativePath = relativePath.ReplaceWithAltDirectorySeparator();

                if (!string.IsNullOrEmpty(relativePath))
                {
                    // If the automation object is not an EnvDTE.Project, null is passed and
                    // reading the framework config receives no project.
                    CompareFileWithBase(relativePath,  fileNode.Url, ((fileNode.ProjectMgr.GetAutomationObject() as EnvDTE.Project)));
                }
            }
        }
    }
}
