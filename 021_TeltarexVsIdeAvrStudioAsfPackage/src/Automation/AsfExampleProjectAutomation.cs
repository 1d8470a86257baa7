/*
 * Exposes a COM-visible singleton that test or script callers use to generate ASF example projects
 * and to query which example projects a distribution holds. The three Execute methods first build
 * an ExampleProjectParams through GetExampleProjectParams, which resolves the distribution version
 * and the template id. They then hand it to a template creator or a solution executor. Any
 * exception is caught and returned as the message plus stack trace instead of propagating. The
 * query methods join example project ids into one comma-separated string with the trailing
 * separator trimmed. The custom distribution methods read and write the base path through the DTE
 * options properties.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage.Automation
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
    using ProjectTemplateExecutor = Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration.ProjectTemplateExecutor;
    using Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage;
    using EnvDTE;
    using global::Asf.Service.Interface;
    using Microsoft.VisualStudio.Shell;
    using Project.Management;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
    using Teltarex.VsIde.AvrStudio.Asf.Service;
    using Microsoft.VisualStudio.ExtensionManager;
    using Microsoft.Win32;

    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ExcludeFromCoverage]
    public class AsfExampleProjectAutomation
    {
        /// <summary>
        /// Created once at type initialization and handed out by Instance; the constructor is
        /// protected, so only subclasses can create further instances.
        /// </summary>
        private static readonly AsfExampleProjectAutomation ExampleProjectsAutomation = new AsfExampleProjectAutomation();
        /// <summary>
        /// The same character joins ids in the Get methods and splits projectIdList in
        /// ExecuteSolutionWithSelectedProject, so a string returned by one can be passed straight
        /// to the other.
        /// </summary>
        public const char ExampleProject_Id_Separator = ',';

        protected AsfExampleProjectAutomation()
        {
        }

        public void SetWarning(bool bshowWarning)
        {
            // Stores the flag on the shared options page, so it affects later example project
            // creation, not only this automation object.
            ControlOptionsPage.Page.ExampleProjectWarning = bshowWarning;
        }

        public static AsfExampleProjectAutomation Instance
        {
            get { return ExampleProjectsAutomation; }
        }

        /// <summary>
        /// Returns the creator's message on success, or the exception text with stack trace on
        /// failure, so callers must inspect the string rather than catch exceptions.
        /// </summary>
        public string ExecuteExampleProject(string asfVersion, string projectId, string saveLocation, string contentId, bool bAddToSolution = false)
        {
            try
            {
                ExampleProjectParams exampleProjectParams = this.GetExampleProjectParams(asfVersion, projectId, saveLocation, contentId, bAddToSolution);
                ExampleProjectTemplateCreator exampleProject = new ExampleProjectTemplateCreator(exampleProjectParams);
                // When creating a new solution, any existing folder at saveLocation\ProjectName is
                // removed first so the new project does not collide with an earlier run; when
                // adding to a solution nothing is deleted.
                if (!bAddToSolution)
                {
                    this.DeleteDirectoryIfExists(Path.Combine(saveLocation, exampleProjectParams.ProjectName));
                }

                string msg;
                exampleProject.CreateExampleProject(projectId, out msg);
                return msg;
            }
            catch (Exception e)
            {
                return e.Message + Environment.NewLine + e.StackTrace;
            }
        }

        public string ExecuteSolutionProject(string asfVersion, string solutionId, string saveLocation, string contentId, bool bAddToSolution = false)
        {
            try
            {
                ExampleProjectParams exampleProjectParams = this.GetExampleProjectParams(asfVersion, solutionId, saveLocation, contentId, bAddToSolution);
                // Passes null as the project list to the executor and, unlike
                // ExecuteExampleProject, does not clear the target folder first.
                ProjectTemplateExecutor.SolutionProjectTemplateExecutor solutionExecutor = new ProjectTemplateExecutor.SolutionProjectTemplateExecutor(exampleProjectParams, solutionId, null);
                string msg;
                solutionExecutor.Execute(out msg);
                return msg;
            }
            catch (Exception e)
            {
                return e.Message + Environment.NewLine + e.StackTrace;
            }
        }

        public string ExecuteSolutionWithSelectedProject(string asfVersion, string solutionId, string saveLocation, string contentId, string projectIdList, bool bAddToSolution = false)
        {
            try
            {
                ExampleProjectParams exampleProjectParams = this.GetExampleProjectParams(asfVersion, solutionId, saveLocation, contentId, bAddToSolution);
                // For example, "a,b,c" yields three ids; entries are not trimmed, so "a, b" gives
                // " b" with a leading space.
                var exampleList = projectIdList.Split(ExampleProject_Id_Separator);
                ProjectTemplateExecutor.SolutionProjectTemplateExecutor solutionExecutor = new ProjectTemplateExecutor.SolutionProjectTemplateExecutor(exampleProjectParams, solutionId, exampleList);
                string msg;
                solutionExecutor.Execute(out msg);
                return msg;
            }
            catch (Exception e)
            {
                return e.Message + Environment.NewLine + e.StackTrace;
            }
        }

        /// <summary>
        /// Returns an empty string when the project, its Object, or the cast to AvrProjectNode is
        /// missing, and also when there is no dispatcher.
        /// </summary>
        public string GetProjectProperty(EnvDTE.Project project, string propertyName)
        {
            string sPropertyValue = string.Empty;
            if (project != null
                && project.Object != null)
            {
                AvrProjectNode projectNode = project.Object as AvrProjectNode;

                if (projectNode != null)
                {

                    if (Application.Current.Dispatcher != null)
                    {

                        
                        // Dispatcher.Invoke blocks until the delegate has run on the UI thread, so
                        // sPropertyValue is assigned before it is returned.
                        Application.Current.Dispatcher.Invoke(
                            delegate
                            {
                                sPropertyValue = projectNode.GetProjectProperty(propertyName);
                        });

                    }

                    return sPropertyValue;
                }

                
            }

            return sPropertyValue;
        }

        public void ActivateExperimentalModeforAsfCustomDistribution()
        {

        }

        /// <summary>
        /// Add a new Custom Distribution
        /// </summary>
        public void AddCustomDistribution(string path)
        {
            // Stores the path only when the DTE service is available; the discoverer below still
            // runs either way.
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte != null)
            {
                dte.Properties["Teltarex Software Framework", "Custom Distribution Settings"].Item("AsfDistributionBasePath").Value = path;
            }
            
            // Detection runs after the path has been written, so the option already holds the new
            // value when DetectAndAddCustomDistribution is called.
            AsfContentDiscoverer AsfDiscoverService = new AsfContentDiscoverer(Package.GetGlobalService(typeof(SVsExtensionManager)) as IVsExtensionManager);
            AsfDiscoverService.DetectAndAddCustomDistribution();
        }

        /// <summary>
        /// Checks if the new custom distribution is valid or not by validating that all the examples are present in the custom distribution folder
        /// </summary>
        public bool IsCustomDistributionValid()
        {
            // Without DTE there is no stored path to check, so the result is false.
            EnvDTE.DTE dte = Package.GetGlobalService(typeof(EnvDTE.DTE)) as EnvDTE.DTE;
            if (dte == null)
            {
                return false;
            }

            string path = dte.Properties["Teltarex Software Framework", "Custom Distribution Settings"].Item("AsfDistributionBasePath").Value.ToString();
            bool isValid;
            // The validator reports its verdict through the out parameter; its return value is not
            // used.
            ASFCommandManager.ValidateCustomDistribution(path, out isValid);
            return isValid;
        }
        /// <summary>
        /// Returns the list of example project Ids in the latest version of given distribution.
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        public string GetExampleProjectsInLatestVersion(string contentId = "Teltarex.ASF")
        {
            string exampleProjectIds = string.Empty;

            // Each id is appended with a trailing separator and the last one is trimmed. For ids
            // "A" and "B" this builds "A,B," and returns "A,B"; an empty list returns "".
            exampleProjectIds = AsfDistributionManager.Instance.GetLatest(contentId).ExampleProjects.Aggregate(exampleProjectIds, (current, exampleProject) => current + (exampleProject.Id + ExampleProject_Id_Separator));
            return exampleProjectIds.TrimEnd(ExampleProject_Id_Separator);
        }

        /// <summary>
        /// Returns the list of example project Ids in the given version of ASF.
        /// </summary>
        /// <param name="version">Asf version to query.</param>
        /// <param name="contentId">The content identifier.</param>
        public string GetExampleProjectsInVersion(string version, string contentId = "Teltarex.ASF")
        {
            string exampleProjectIds = string.Empty;

            // A version of "Custom" in any letter case selects the custom distribution, passing
            // the same text as its version. Any other text is looked up as a regular version.
            AsfDistribution distro = string.Compare(version, "Custom", true) == 0 ? AsfDistributionManager.Instance.GetCustomDistribution(contentId, version) : AsfDistributionManager.Instance.GetVersion(contentId, version);
            
            exampleProjectIds = distro.ExampleProjects.Aggregate(exampleProjectIds, (current, exampleProject) => current + (exampleProject.Id + ExampleProject_Id_Separator));
            return exampleProjectIds.TrimEnd(ExampleProject_Id_Separator);
        }

        /// <summary>
        /// Returns the list of example project Ids of the given device family in the given version of ASF.
        /// </summary>
        /// <param name="version">ASF version.</param>
        /// <param name="deviceSeriesName">Device family name.</param>
        /// <param name="contentId">The content identifier.</param>
        public string GetExampleProjectsInVersionAndDevice(string version, string deviceSeriesName, string contentId = "Teltarex.ASF")
        {
            string exampleProjectIds = string.Empty;
            // Unlike the two methods above there is no "Custom" branch, so only regular versions
            // are looked up here.
            AsfDistribution distro = AsfDistributionManager.Instance.GetVersion(contentId, version);
            foreach (ProjectTemplateData templateData in distro.ExampleProjects)
            {
                // The device series is matched case-insensitively, and only matching ids are
                // appended.
                if (string.Compare(templateData.DeviceSeries, deviceSeriesName, true) == 0)
                {
                    exampleProjectIds = exampleProjectIds + templateData.Id + ExampleProject_Id_Separator;
                }
            }

            return exampleProjectIds.TrimEnd(ExampleProject_Id_Separator);
        }

        /// <summary>
        /// Returns the name of example project from the given project id.
        /// </summary>
        /// <param name="projectId">The example project id.</param>
        /// <param name="asfVersion">The asf version.</param>
        /// <param name="contentId">The content identifier.</param>
        public string GetExampleProjectName(string projectId, string asfVersion, string contentId = "Teltarex.ASF")
        {
            // Uses the same "Custom" switch as GetExampleProjectsInVersion and returns the
            // template's Caption for the id.
            AsfDistribution distro = string.Compare(asfVersion, "Custom", true) == 0 ? AsfDistributionManager.Instance.GetCustomDistribution(contentId, asfVersion) : AsfDistributionManager.Instance.GetVersion(contentId, asfVersion);
            return distro.GetExampleProject(projectId).Caption;
        }

        /// <summary>
        /// Returns the list of example project Ids of the given version of ASF distribution.
        /// </summary>
        /// <param name="uuid">Content Id.</param>
        /// <param name="version">The version of ASF distribution.</param>
        public string GetExampleProjects(string uuid, string version)
        {
            string exampleProjectIds = string.Empty;
            var asf = AsfDistributionManager.Instance.GetDistribution(uuid, version);
            // An unknown uuid and version pair returns an empty string instead of throwing.
            if (asf == null)
            {
                return exampleProjectIds;
            }

            foreach (var exampleProject in asf.ExampleProjects)
            {
                // The literal "," is the same character as ExampleProject_Id_Separator, so the
                // TrimEnd below removes it.
                exampleProjectIds = exampleProjectIds + exampleProject.Id + ",";
            }

            return exampleProjectIds.TrimEnd(ExampleProject_Id_Separator);
        }

        #region Private Methods

        /// <summary>
        /// Returns ExampleProjectParams
        /// </summary>
        private ExampleProjectParams GetExampleProjectParams(string asfVersion, string solutionId, string saveLocation, string contentId, bool bAddToSolution)
        {
            // The template is looked up in the requested version only; custom distributions are
            // not consulted here.
            AsfDistribution asf = null;
            asf = AsfDistributionManager.Instance.GetVersion(contentId, asfVersion);
            if (asf.ExampleProjects.Count() > 0)
            {
                var exampleTemplate = asf.GetExampleProject(solutionId);
                // An unknown id throws; the Execute methods catch this and return its message as
                // text.
                if (exampleTemplate == null)
                {
                    throw new InvalidOperationException("Unable to get example project for id: " + solutionId);
                }

                // Both the solution and the project take the template name, and the creation type
                // text is chosen from bAddToSolution.
                ExampleProjectParams exampleProjectParams = new ExampleProjectParams
                {
                    AsfVersion = asf.Version.VersionText,
                    SelectedCreationType = bAddToSolution ? "Add to solution" : "Create New Solution",
                    DeviceName = exampleTemplate.Device,
                    ProjectDirectory = saveLocation,
                    SolutionName = exampleTemplate.Name,
                    ProjectName = exampleTemplate.Name,
                    DistributionId = contentId
                    
                };
                return exampleProjectParams;
            }

            // When the distribution lists no example projects, null is returned, and the caller's
            // first use of it raises an exception that its catch turns into the returned text.
            return null;
        }
        /// <summary>
        /// Deletes a directory if it exists
        /// </summary>
        /// <param name="path">The directory for delete before writing to it.</param>
        private void DeleteDirectoryIfExists(string path)
        {
            // The existence check avoids DirectoryNotFoundException, and the recursive flag
            // removes the folder's contents as well.
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }

        #endregion
    }
}
