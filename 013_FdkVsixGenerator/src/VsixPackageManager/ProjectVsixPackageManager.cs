namespace Fdk.VsixGenerator.VsixPackageManager
{
    using System.Collections.Generic;
    using System.IO;
    using Common.FdkManifest;
    using MetaGenerator;
    using PrepareDir;
    using PrepareDir.PrepareMetaData;
    using PrepareDir.PrepareProjectData;
    using EnvDTE;
    using EnvDTE80;
    using PrePostActions;

    /// <summary>
    /// Vsix package manager for a project
    /// </summary>
    public sealed class ProjectVsixPackageManager : VsixPackageManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectVsixPackageManager"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="isAutomationContext">if set to <c>true</c> [is automation context].</param>
        public ProjectVsixPackageManager(Project project, bool isAutomationContext)
            : base(isAutomationContext)
        {
            // All paths below are taken from the project at construction, so later project changes
            // are not picked up.
            Project = new EnvDteProject(project);
            VsixOutputDirectory = Project.GetProjectOutputDirectory();
            PrePackageActions = new ProjectPrePackageActions(this);
            PostPackageActions = new ProjectPostPackageActions(this);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the FDK manifest file (<code>extension.FdkManifest</code>) path.
        /// </summary>
        /// <value>
        /// The FDK manifest file path.
        /// </value>
        public override string FdkManifestFilePath
        {
            // The manifest must be an item of the project; its path is whatever GetProjectItem
            // returns for that name.
            get { return Project.GetProjectItem("extension.xdkmanifest"); }
        }

        /// <summary>
        /// The project related to the packaging operations
        /// </summary>
        public readonly IEnvDteProject Project;

        #endregion

        public override List<PrepareDir> GetPrepareDirActions()
        {
            // Order matters: metadata and content are prepared first, the cache XML is built from
            // them, and zipping comes last so the package holds every earlier output.
            return new List<PrepareDir>
                       {
                           new PrepareVsixManifest(VsixContentsDirectory, FdkManifestFilePath),
                           new PrepareAsfManifestXml(VsixContentsDirectory, FdkManifestFilePath),
                           new PrepareExtensionXml(VsixContentsDirectory, FdkManifestFilePath, new List<IEnvDteProject>{Project}),
                           new PrepareLicense(VsixContentsDirectory, FdkManifestFilePath), 
                           new PrepareIconsAndImages(VsixContentsDirectory, FdkManifestFilePath),
                           new PrepareAsfXml(VsixContentsDirectory, Project, FdkManifestFilePath),
                           new PrepareSourceFiles(VsixContentsDirectory, Project, FdkManifestFilePath),
                           new PrepareLibFiles(VsixContentsDirectory, Project, FdkManifestFilePath),
                           new PrepareExtensionCacheXml(VsixContentsDirectory, FdkManifestFilePath),
                           new PrepareZipPackage(VsixContentsDirectory, FdkManifestFilePath)
                       };
        }

        /// <summary>
        /// Logs the packaging result.
        /// </summary>
        public override void LogPackagingResult()
        {
            // Success is judged only by the presence of the package file after packaging, not by
            // the result of each step.
            if (File.Exists(VsixFilePath))
            {
                Log(@"""" + VsixFilePath + @"""");
                Log(string.Format(Resource.PackagingCompletedForProject, Project.FileName));
            }
            else
            {
                Log(string.Format(Resource.PkgingFailedForProject, Project.FileName));
            }
        }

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
                // This name identifies the packaging context in log output.
                return Project.Name;
            }
        }
    }
}
