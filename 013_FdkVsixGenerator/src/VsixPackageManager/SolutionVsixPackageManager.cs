namespace Fdk.VsixGenerator.VsixPackageManager
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Common.FdkManifest;
    using MetaGenerator;
    using PrepareDir;
    using PrepareDir.PrepareMetaData;
    using PrepareDir.PrepareProjectData;
    using EnvDTE;
    using EnvDTE80;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using PrePostActions;

    /// <summary>
    /// Vsix package manager for solution - considers the project as 'source'
    /// </summary>
    public sealed class SolutionVsixPackageManager : VsixPackageManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SolutionVsixPackageManager" /> class.
        /// </summary>
        /// <param name="isAutomationContext">if set to <c>true</c> [is automation context].</param>
        public SolutionVsixPackageManager(bool isAutomationContext)
            : base(isAutomationContext)
        {
            // The package is written next to the solution file, not into any project output
            // folder.
            VsixOutputDirectory = SolutionDirectory;
            PrePackageActions = new SolutionPrePackageActions(this);
            PostPackageActions = new SolutionPostPackageActions(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the package context name.
        /// </summary>
        /// <value>
        /// The name of the package context.
        /// </value>
        public override string PackageContextName
        {
            get
            {
                return CurrentDteSolution.FullName;
            }
        }

        /// <summary>
        /// Gets the FDK manifest file (<code>extension.FdkManifest</code>) path.
        /// </summary>
        /// <value>
        /// The FDK manifest file path.
        /// </value>
        public override string FdkManifestFilePath
        {
            get
            {
                // The manifest is expected in a VSIX folder beside the solution; EventListener
                // cleans from the same path.
                return Path.Combine(SolutionDirectory, "VSIX", "extension.xdkmanifest");
            }
        }

        #endregion

        public override List<PrepareDir> GetPrepareDirActions()
        {
            var results = new List<PrepareDir>();
            results.AddRange(GetVsixMetaDataActions());
            results.AddRange(GetLoadedProjectActions());
            // Cache and zip are appended after all per-project actions, so they see the content of
            // every project.
            results.Add(new PrepareExtensionCacheXml(VsixContentsDirectory, FdkManifestFilePath));
            results.Add(new PrepareZipPackage(VsixContentsDirectory, FdkManifestFilePath));
            return results;
        }

        /// <summary>
        /// Logs the packaging result.
        /// </summary>
        public override void LogPackagingResult()
        {
            if (File.Exists(VsixFilePath))
            {
                Log(@"""" + VsixFilePath + @"""");
                Log(string.Format(@"========== Packaging Completed: Solution: {0} ==========", CurrentDteSolution.FullName));
            }
            else
            {
                Log(string.Format(@"========== Packaging Failed: Solution: {0} ==========",CurrentDteSolution.FullName));
            }
        }

        /// <summary>
        /// Gets the solution directory.
        /// </summary>
        /// <value>
        /// The solution directory.
        /// </value>
        private string SolutionDirectory
        {
            get
            {
                return Path.GetDirectoryName(CurrentDteSolution.FullName);
            }
        }

        /// <summary>
        /// Gets the current DTE solution.
        /// </summary>
        /// <value>
        /// The current DTE solution.
        /// </value>
        private Solution _currentDteSolution;
        private EnvDTE.Solution CurrentDteSolution
        {
            get
            {
                // The solution is looked up once and cached for the lifetime of this manager.
                return _currentDteSolution ?? (_currentDteSolution = ProjectUtilities.GetCurrentDteSolution);
            }
        }

        /// <summary>
        /// Gets the edte projects.
        /// </summary>
        /// <value>
        /// The edte projects.
        /// </value>
        public IEnumerable<Project> EnvDteProjects
        {
            get
            {
                return ProjectUtilities.GetAsfSupportedProjects;
            }
        }

        /// <summary>
        /// Gets the projects.
        /// </summary>
        public IEnumerable<IEnvDteProject> Projects
        {
            get
            {
                // Each access builds new wrappers, so callers get separate instances on every
                // call.
                var envDteProjects = from project in EnvDteProjects select new EnvDteProject(project);
                return envDteProjects.ToList();
            }
        }

        /// <summary>
        /// Gets the loaded project actions.
        /// </summary>
        private IEnumerable<PrepareDir> GetLoadedProjectActions()
        {
            var results = new List<PrepareDir>();
            foreach (var project in Projects)
            {
                // Each project gets its own sub-folder named after it; two projects with the same
                // name would share one folder.
                var vsixContentsDirectorySubDir = Path.Combine(VsixContentsDirectory, project.Name);
                // Created here, at plan time, so the folder exists before the actions in the list
                // run.
                CreateDirectory(new DirectoryInfo(vsixContentsDirectorySubDir));
                results.Add(new PrepareAsfXml(vsixContentsDirectorySubDir, project, FdkManifestFilePath));
                results.Add(new PrepareSourceFiles(vsixContentsDirectorySubDir, project, FdkManifestFilePath));
                results.Add(new PrepareLibFiles(vsixContentsDirectorySubDir, project, FdkManifestFilePath));

                var solutionConfigDirectorySubDir = Path.Combine(project.GetProjectOutputDirectory(), ".vsixContents");
                // A second asf.xml is written into the project's own output folder as well as into
                // the package contents.
                results.Add(new PrepareAsfXml(solutionConfigDirectorySubDir, project, FdkManifestFilePath));
            }
            return results;
        }

        /// <summary>
        /// Gets the VSIX meta data actions.
        /// </summary>
        private IEnumerable<PrepareDir> GetVsixMetaDataActions()
        {
            var results = new List<PrepareDir>
                              {
                                  new PrepareVsixManifest(VsixContentsDirectory, FdkManifestFilePath),
                                  new PrepareAsfManifestXml(VsixContentsDirectory, FdkManifestFilePath),
                                  new PrepareExtensionXml(VsixContentsDirectory, FdkManifestFilePath, Projects),
                                  new PrepareLicense(VsixContentsDirectory, FdkManifestFilePath),
                                  new PrepareIconsAndImages(VsixContentsDirectory, FdkManifestFilePath)
                              };

            return results;
        }
    }
}
