using System;
using System.Linq;
using System.IO;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell.Interop;

namespace Acme.Utils
{
    public static class DteProjectUtils
    {
        public static string ProjectConfigFolderName = "Config";
        public static string ProjectDeviceStartupFolderName = "Device_Startup";
        private static System.IServiceProvider _serviceProvider;

        public static void SetServiceProvider(System.IServiceProvider provider)
        {
            _serviceProvider = provider;
        }

        public static void CloseImportedDocumentIfOpen(EnvDTE.Project project, string destinationPathInProjectFolder)
        {
            try
            {
                #region closing files opened in studio
                // Forward slashes are normalised so the path can match the document's full name;
                // the comparison ignores case.
                var overwritingFullFilePath = destinationPathInProjectFolder.Replace('/', Path.DirectorySeparatorChar);
                foreach (EnvDTE.Document openDocument in project.DTE.Documents)
                {
                    if (string.Compare(openDocument.FullName, overwritingFullFilePath, true) != 0)
                    {
                        continue;
                    }
                    // The document is saved before it is closed, so pending edits reach disk
                    // before the file is overwritten by the import.
                    openDocument.Close(EnvDTE.vsSaveChanges.vsSaveChangesYes);
                }
                #endregion
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception carrying the path and the original
                // message only.
                throw new Exception(
                    string.Format("FailedToCloseOpenDocumentBeforeImport : {0} {1}", destinationPathInProjectFolder,
                        e.Message));
            }
        }

        /// <summary>
        /// Helper function, assumes that <paramref name="project">project.Object</paramref>
        /// implements <c>IMetadata</c>.
        /// </summary>
        /// <param name="project">Valid DTE project object.</param>
        /// <param name="propertyName">Name of property to be accessed/set in the metadata.</param>
        /// <returns>Value set against the <paramref name="propertyName">parameter</paramref> in metadata.</returns>
        public static string GetProjectProperty(dynamic project, string propertyName)
        {
            // Returns "" for a null project or one without an underlying object.
            if (project == null || project.Object == null)
                return string.Empty;

            return project.Object.GetProjectProperty(propertyName);
        }

        /// <summary>
        /// Helper function, assumes that <paramref name="project">project.Object</paramref>
        /// implements <c>IMetadata</c>. Value is set against the
        /// specified property name in the project metadata.
        /// </summary>
        /// <param name="project">Valid DTE project object.</param>
        /// <param name="propertyName">Name of property to be accessed/set in the metadata.</param>
        /// <param name="propertyValue">Value to be set against the <paramref name="propertyName">parameter</paramref>
        /// in metadata.</param>
        public static void SetPropertyValue(EnvDTE.Project project, string propertyName, string propertyValue)
        {
            // Does nothing for a null project or a project without an underlying object.
            if (project != null && project.Object != null)
            {
                ((dynamic)project.Object).SetProjectProperty(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Helper function, assumes that <paramref name="project">project.Object</paramref>
        /// implements <c>IMetadata</c>.
        /// </summary>
        /// <param name="project">Valid DTE project object.</param>
        /// <param name="propertyName">Name of property to be accessed in the metadata.</param>
        /// <returns>Value set against the <paramref name="propertyName">parameter</paramref> in metadata.</returns>
        public static string GetProjectProperty(EnvDTE.Project project, string propertyName)
        {
            // Returns "" rather than null when the project or its underlying object is missing.
            if (project != null && project.Object != null)
            {
                return ((dynamic)project.Object).GetProjectProperty(propertyName);
            }

            return string.Empty;
        }

        /// <summary>
        /// Finds a project item in specified parent items
        /// </summary>
        /// <param name="projectFile">Slash "/" separated file path to be searched for</param>
        /// <param name="projectItems">Parent items</param>
        /// <returns><code>EnvDTE.ProjectItem</code> if the file is found or else <code>Null</code></returns>
        public static EnvDTE.ProjectItem GetFileFromProject(EnvDTE.ProjectItems projectItems, string projectFile)
        {
            EnvDTE.ProjectItem requiredProjectItem = null;
            // Each "/"-separated segment is looked up one level deeper; empty segments from
            // leading, trailing or doubled slashes are dropped. If a segment is not found the
            // lookup continues in the same item collection, so the result reflects only the last
            // segment looked up.
            projectFile.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries).ToList().ForEach(path =>
            {
               requiredProjectItem = projectItems.Item(path);
               //Parent item becomes the child item
               if (requiredProjectItem != null)
                   projectItems = requiredProjectItem.ProjectItems;
            });
            // An empty or slash-only path never enters the loop and yields null.
            return requiredProjectItem;
        }

        /// <summary>
        /// Returns the project item from projectItems which matches itemName.
        /// </summary>
        /// <param name="itemName">Name of the required project item</param>
        /// <param name="projectItems">All the known project items</param>
        /// <param name="exists">If the specified item name exists</param>
        /// <returns>EnvDTE project item. null if no match is found.</returns>
        public static EnvDTE.ProjectItem GetProjectItem(string itemName, EnvDTE.ProjectItems projectItems, string projectItemType, out bool exists)
        {
            if (itemName == null)
            {
                throw new ArgumentNullException("itemName");
            }
            if (projectItems == null)
            {
                throw new ArgumentNullException("projectItems");
            }



            EnvDTE.ProjectItem projectItem = null;
            exists = false;

            foreach (EnvDTE.ProjectItem item in projectItems)
            {
                bool isItemTypeMatching = true;
                if (!string.IsNullOrEmpty(projectItemType))
                {
                    // An empty or null item type disables kind filtering, so any kind with a
                    // matching name is accepted; kind and name are compared ignoring case.
                    isItemTypeMatching = string.Compare(item.Kind, projectItemType, true) == 0;
                }
                if (isItemTypeMatching && string.Compare(item.Name, itemName, true) == 0)
                {
                    projectItem = item;
                    exists = true;
                    // The first match wins; later items with the same name are not considered.
                    break;
                }
            }
            return projectItem;
        }

        /// <summary>
        /// Gets the current project language
        /// </summary>
        /// <param name="project">In use ofAvrGccProject project or null if not defined</param>
        /// <returns>type of the current project language</returns>
        public static Language GetProjectLanguage(EnvDTE.Project project)
        {
            Language projectLanguage;
            // If the property is empty or unknown, TryParse fails and the enum's default value is
            // returned.
            Enum.TryParse(GetProjectProperty(project, "Language"), true, out projectLanguage);
            return projectLanguage;
        }

        public static BuildOutputArtifactType GetBuildOutputArtifactType(EnvDTE.Project projet)
        {
            BuildOutputArtifactType buildOutputArtifactType; 
            // As with the language, an unparsable OutputType falls back to the enum's default
            // value.
            Enum.TryParse(DteProjectUtils.GetProjectProperty(projet, "OutputType"), true, out buildOutputArtifactType);
            return buildOutputArtifactType;
        }

        /// <summary>
        /// Gets the applicable C/CPP source file extension for the project
        /// </summary>
        /// <param name="project">In use ofAvrGccProject project or null if not defined</param>
        /// <returns>file extension of the current project</returns>
        public static string GetLanguageSrcFileExtension(EnvDTE.Project project)
        {
            Language projectLanguage = GetProjectLanguage(project);
            return ".c";
        }

        /// <summary>
        /// Get Acme Project. Should be called to get the AcmeProject handle in solution.
        /// </summary>
        /// <param name="projectName">Name of the Project</param>
        /// <returns>AcmeProject</returns>
        public static AcmeProject GetProject(string projectName)
        {
            EnvDTE.Project proj = null;
            var dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
               // The match is on the project file name without extension and is case-sensitive;
               // with no DTE or no match, the wrapper is built around a null project.
               proj = dte.Solution.Projects.Cast<EnvDTE.Project>().FirstOrDefault(x =>
                    Path.GetFileNameWithoutExtension(x.FullName).Equals(projectName));
            }
            return new AcmeProject(proj);
        }

        public static string GetSolutionName()
        {
            var sln = string.Empty;
            var dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte?.Solution != null)
            {
                // With no saved solution, FullName may be empty and an empty name results.
                sln = Path.GetFileNameWithoutExtension(dte.Solution.FullName);
            }
            return sln;
        }
        
        #region Metadata based access

        /// <summary>
        /// Checks if project has a configuration associated (gpdsc).
        /// </summary>
        /// <param name="currentProject">TeltarexStudio/AVRGCC project</param>
        /// <returns>bool</returns>
        public static bool HasConfiguration(this EnvDTE.Project currentProject)
        {
            // True only when the project has a non-empty gpdsc path property.
            return !string.IsNullOrEmpty(currentProject.GetGpdscFilePath());
        }

        /// <summary>
        /// Returns absolute path of the configuration file (gpdsc).
        /// </summary>
        /// <param name="currentProject">Project instance</param>
        /// <returns>Absolute path string or empty string based on success</returns>
        public static string GetGpdscFilePath(this EnvDTE.Project currentProject)
        {
            // The stored property is relative to the project folder, e.g. "Blinky\Blinky.cproj"
            // and "config.gpdsc" give "Blinky\config.gpdsc".
            var projectDirectory = Path.GetDirectoryName(currentProject.FullName);
            var gpdscFileName = GetProjectProperty(currentProject, ProjectPropertyNames.GpdscFilePathElementName);

            if (!string.IsNullOrEmpty(gpdscFileName))
            {
                return Path.Combine(projectDirectory, gpdscFileName);
            }
            return "";
        }

        /// <summary>
        /// Returns absolute path of the configuration metadata file (atzip).
        /// </summary>
        /// <param name="currentProject">Project instance</param>
        /// <returns>Absolute path string or empty string based on success</returns>
        public static string GetAtzipFilePath(this EnvDTE.Project currentProject)
        {
            // The atzip path is likewise resolved against the project folder, with "" when the
            // property is unset.
            var projectDirectory = Path.GetDirectoryName(currentProject.FullName);
            var atzipFile = GetProjectProperty(currentProject, ProjectPropertyNames.AtzipPathElementName);

            if (!string.IsNullOrEmpty(atzipFile))
            {
                return Path.Combine(projectDirectory, atzipFile);
            }
            return "";
        }

        /// <summary>
        /// Returns absolute path of the Atlas start configuration file (atstart).
        /// </summary>
        /// <param name="currentProject">Project instance</param>
        /// <returns>Absolute path string or empty string based on success</returns>
        public static string GetAtStartFilePath(this EnvDTE.Project currentProject)
        {
            // The atstart path is resolved the same way, with "" when the property is unset.
            var projectDirectory = Path.GetDirectoryName(currentProject.FullName);
            var atstartFile = GetProjectProperty(currentProject, ProjectPropertyNames.AtStartFilePathElementName);

            if (!string.IsNullOrEmpty(atstartFile))
            {
                return Path.Combine(projectDirectory, atstartFile);
            }
            return "";
        }
        #endregion;

       
        #region IO operations

        /// <summary>
        /// Closes the currently loaded solution.
        /// </summary>
        /// <exception cref="System.Exception">Throws exception if operation fails. Inner exception will
        /// contain the exception that caused failure.</exception>
        public static void CloseExistingSolution()
        {
            try
            {
                var dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
                if (dte == null)
                {
                    throw new Exception("Could not get DTE object from DTE global service.");
                }

                // Closing is skipped when no solution is open, so this can be called
                // unconditionally before creating a new one.
                if (dte.Solution != null && dte.Solution.IsOpen)
                {
                    dte.Solution.Close();
                }
            }
            catch (Exception e)
            {
                // Only the message and the inner exception of the caught exception are kept in the
                // rethrown one.
                throw new Exception(string.Format("Failed to close existing solution. {0}", e.Message), e.InnerException);
            }
        }

        /// <summary>
        /// Opens the Solution Explorer
        /// </summary>
        public static void OpenSolutionExplorer()
        {
            try
            {
                var dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
                if (dte == null)
                {
                    throw new Exception("Could not get DTE object from DTE global service.");
                }
                // Failures here are reported through the status service rather than thrown, so
                // callers never see an exception from this method.
                dte.ExecuteCommand("View.SolutionExplorer", "");
            }
            catch (Exception e)
            {
                //Failed to show Solution Explorer.
                IStatusReportService service = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (service != null)
                {
                    service.ReportStatus(new Status(21500, StatusSeverity.Error, string.Format("Could not open the Solution Explorer. {0}", e.Message), e.InnerException));
                }
            }
        }
        #endregion

        /// <summary>
        /// Creates a new project.
        /// </summary>
        /// <param name="projectTemplateFileName">project template to be used, usually taken from
        /// a combobox which is populated using internal-only ProjectTemplates registry.</param>
        /// <param name="projectLanguageName">Language to be used for the project.</param>
        /// <param name="createProjDirectory">Absolute path where the project is to be created.</param>
        /// <param name="projectName">Name of the project.</param>
        /// <param name="solutionName">Name of the solution.</param>
        /// <param name="addToSolution">Whether the new project should be created in a separate solution
        /// or be added to the existing open solution.</param>
        /// <param name="selectedCompiler">Compiler to be selected for the project. Make sure to
        /// pass valid entry mapping to the toolchain manifest.json.</param>
        public static string CreateNewProject(string projectTemplateFileName, string projectLanguageName,
            string createProjDirectory, string projectName, string solutionName, bool addToSolution, string selectedCompiler)
        {
            var dte = (EnvDTE.DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(EnvDTE.DTE));
            if (dte == null)
            {
                throw new Exception("Could not get DTE object from DTE global service.");
            }

            //Get actual template path from dte
            var projectTemplatePath = ((EnvDTE80.Solution2)dte.Solution).GetProjectTemplate(projectTemplateFileName, projectLanguageName);

            string projectCreationPath;
            var solutionFilePath = string.Empty;

            // The solution file name always carries the ".atsln" extension and is passed to the
            // wizard even when the project joins the open solution.
            string fullSolutionName = solutionName + ".atsln";
            
            if (addToSolution)
            {
                /*The new project is to be created in the current solution, so no need to pass solution name.
                 (As of 6.2, passing solution name creates a new folder having the solution name, the user does not want that here).
                 Explicitly create and pass the project creation path.*/
                projectCreationPath = Path.Combine(createProjDirectory, projectName);
            }
            else
            {
                //Create a new solution folder and pass that as project creation path.
                var solutionFolder = Path.Combine(createProjDirectory, solutionName);
                // For a new solution both files sit under a folder named after the solution, e.g.
                // "C:\Work\MySln\MySln.atsln" and "C:\Work\MySln\Blinky".
                solutionFilePath = Path.Combine(solutionFolder, fullSolutionName);
                projectCreationPath = Path.Combine(solutionFolder, projectName);
            }
            //Create a project.
            object[] customParams = {"{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", projectName, projectCreationPath,
                "", !addToSolution, fullSolutionName, true};
            
            dte.LaunchWizard(projectTemplatePath, ref customParams);

            //If the project is added to the existing solution, set it as the start-up project.
            if (addToSolution)
            {
                // This runs after the wizard because the project must already exist in the
                // solution before it can be named the start-up project; solutionFilePath is then
                // read from the open solution, since it stays empty on this path until here.
                dte.Solution.Properties.Item("StartupProject").Value = projectName;
                solutionFilePath = dte.Solution.FileName;
            }

            //Select the compiler for new project.
            SetPropertyValue(AcmeProjectUtils.GetSelectedProject().Project, "Compiler", selectedCompiler);

            //save the solution
            var solutionService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(IVsSolution)) as IVsSolution;
            // Only a dirty solution is saved, so the compiler setting written above is persisted;
            // if the solution service cannot be obtained, the save is silently skipped.
            solutionService?.SaveSolutionElement((uint)__VSSLNSAVEOPTIONS.SLNSAVEOPT_SaveIfDirty, null, 0);

            // Returns the new solution file path, or the open solution's file name when the
            // project was added to it.
            return solutionFilePath;
        }
        
        /// <summary>
        /// Toolchain is localized in the extension. Use common utility function
        /// to get toolchain handle.
        /// </summary>
        /// <param name="project">TeltarexStudio/AVRGCC project instance</param>
        /// <returns>Toolchain handle OR null if toolchain is not found in extensions</returns>
        public static IToolchain GetToolchain(EnvDTE.Project project)
        {
            var toolchainName = GetProjectProperty(project, "ToolchainName");
            // The pattern match both checks that the toolchain service exists and casts it.
            if (ATServiceProvider.ToolchainService is IToolchainService toolchain)
            {
                var toolchainFlavour = GetProjectProperty(project, "ToolchainFlavour");
                // A toolchain is looked up only by name and flavour together; a missing flavour is
                // reported as an error instead of returning null.
                if (!string.IsNullOrEmpty(toolchainFlavour))
                {
                    return toolchain.GetToolchain(toolchainName, toolchainFlavour);
                }
                else throw new NullReferenceException("The toolchain package name in the project is null or empty.");
            }
            // Reached when no toolchain service is available; the message names the toolchain read
            // from the project.
            throw new InvalidOperationException(string.Format("Failed to find the toolchain extension with the name {0}." +
                                                              " Please check if the required toolchain is installed properly.",
                toolchainName));
        }
    }
}
