using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using FDK.Validator.Validation;
using System;
using System.Collections.Generic;
using System.IO;
using Fdk.Common;
using Fdk.Common.OutputLogger;
using Microsoft.VisualStudio.Shell;

namespace FDK.Validator
{
    using ProjectUtilities = Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities;
    using ProjectItemsInfo = Fdk.Common.ProjectItemsInfo;

    /// <summary>
    /// Class that support to validate the  Package.
    /// </summary>
    public static  class PackageValidator
    {
        #region  Public Methods
        /// <summary>
        /// Shared static state; each top-level validation replaces it, so results from a previous
        /// run are dropped and concurrent runs would overwrite each other.
        /// </summary>
        public static List<ErrorTask> ErrorList = new List<ErrorTask>();

        public static string SolutionVsixManifest
        {
            get
            {
                // Paths are normalised to forward slashes, so a solution in C:\work gives
                // C:/work/VSIX/extension.xdkmanifest.
                return Path.Combine(
                    Path.GetDirectoryName(ProjectUtilities.GetCurrentDteSolution.FullName).Replace("\\", "/") + @"/",
                    "VSIX", "extension.xdkmanifest").Replace("\\", "/");
            }
        }
        /// <summary>
        /// Validate the Extension Manifest file in Solution
        /// </summary>
        /// <returns>Returns true if the extension manifest file is valid, Returns false if the extension manifest file is invalid.</returns>
        public static bool ValidateSolution(IEnumerable<Project> projects)
        {
            ErrorList = new List<ErrorTask>();

            string solutionName = Path.GetFileNameWithoutExtension(ProjectUtilities.GetCurrentDteSolution.FullName);
            Log(string.Format("========== Validating Solution: {0} ==========", solutionName));
         
            // The solution manifest is checked before any project, so its messages appear first in
            // the log and the error list.
            RunValidator(new SolutionExtensionManifestValidator(new List<string> {SolutionVsixManifest}));

           foreach (Project project in projects)
            {
                Log(string.Format("========== Validating Project: {0} ==========", project.FileName));
                ValidateProject(project);
            }

            // Only the error count decides the result; warnings alone still let validation pass.
            if (ErrorListManager.GetErrorCount(ErrorList) > 0)
            {
                Log(string.Format("Errors while  validating solution - {0}", ProjectUtilities.GetCurrentDteSolution.FileName));
                return false;
            }

            Log(string.Format("Validation Completed : Solution - {0}", ProjectUtilities.GetCurrentDteSolution.FileName));

            return true;
        }

        /// <summary>
        /// Runs the validator and adds the validation results to the main validator's error list.
        /// </summary>
        /// <param name="validator">The validator.</param>
        private static void RunValidator(FdkValidator validator)
        {
            validator.Validate();
            // Validators that report nothing are skipped so that only real findings are copied and
            // logged.
            if (validator.Errorlist == null || validator.Errorlist.Count <= 0 || ErrorList == null) return;

            ErrorList.AddRange(validator.Errorlist);
            Log(validator.Errorlist);
        }

        /// <summary>
        /// Validate the Extension Manifest file in Project
        /// </summary>
        /// <returns>Returns true if the extension manifest file is valid, Returns false if the extension manifest file is invalid.</returns>
        public static bool ValidateFdkProject(Project project)
        {
            // A fresh list makes this project-only check independent of earlier solution runs.
            ErrorList = new List<ErrorTask>();

            Log(string.Format("========== Validating Project: {0} ==========", project.FileName));
            
            ValidateProject(project);
            if (ErrorListManager.GetErrorCount(ErrorList) > 0)
            {
                 Log(string.Format("Errors in Validating Project - {0}", project.FileName));
                return false;
            }

            Log(string.Format("Validating Completed : Project - {0}", project.FileName));
            return true;
        }

        /// <summary>
        /// Validates the project source and manifest.
        /// </summary>
        /// <param name="project">The project.</param>
        private static void ValidateProject(Project project)
        {
            ProjectItemsInfo projectItemsInfo = Fdk.Common.ProjectUtilities.PopulateSourceFilesInProject(project);
            // Both lookups may return an empty list; the validators receiving them report the
            // missing file themselves.
            var extensionManifestFile = projectItemsInfo.GetProjectItems("extension.xdkmanifest");
            var asfManifestFilePath = projectItemsInfo.GetProjectItems("asf.xml");

            var validatorList = new List<FdkValidator>
            {
                new AsfXmlFdkValidator(asfManifestFilePath, project),
                new ProjectExtensionManifestValidator(extensionManifestFile, project),
                new ExternalMakeFileOptionValidator(project),
                new ToolchainSettingsValidator(project),
                new DependentIncludeFileValidator(project)
            };

            // All validators always run in this order, even after earlier ones have reported
            // errors, so one run collects every problem.
            foreach (FdkValidator validator in validatorList)
            {
                RunValidator(validator);
            }
            
        }

        /// <summary>
        /// Logs the specified log message.
        /// </summary>
        /// <param name="logMessage">The log message.</param>
        private static void Log(string logMessage)
        {
            FdkPackageOutputLogger.Log(logMessage);
        }

        /// <summary>
        /// Logs all the specified error tasks.
        /// </summary>
        /// <param name="errorTasks">The error tasks.</param>
        private static void Log(IEnumerable<ErrorTask> errorTasks)
        {
            foreach (var errorTask in errorTasks)
            {
                switch (errorTask.ErrorCategory)
                {
                    case TaskErrorCategory.Error:
                        Log("Error : " + errorTask.Text);
                        break;                 
                    case TaskErrorCategory.Warning:
                        Log("Warning : " + errorTask.Text);
                        break;
                    // Messages are not prefixed when the category is neither Error nor Warning.
                    default:
                        Log(errorTask.Text);
                        break;
                }
            }
        }

        #endregion
    }
}
