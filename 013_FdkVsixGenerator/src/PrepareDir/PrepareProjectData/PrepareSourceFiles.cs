namespace Fdk.VsixGenerator.PrepareDir.PrepareProjectData
{
    using Fdk.Common;
    using Fdk.Common.FdkManifest;
    using Fdk.MetaGenerator;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;

    /// <summary>
    /// Class that handles user created files package as src directory content.
    /// </summary>
    public class PrepareSourceFiles : PrepareProjectData
    {
        private readonly string _projectDir;
        /// <summary>
        /// Holds the FdkManifest info.
        /// </summary>
        private FdkManifestInfo _fdkManifestInfo;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="vsixContentsDir">
        /// The vsix contents directory.
        /// </param>
        /// <param name="project">
        /// The project for which we need to include user added files.
        /// </param>
        /// <param name="fdkManifestFilePath">
        /// The path for FDK manifest file for getting the FDK settings
        /// </param>
        public PrepareSourceFiles(string vsixContentsDir, IEnvDteProject project, string fdkManifestFilePath)
            : base(vsixContentsDir, project, fdkManifestFilePath)
        {
            _projectDir = project.ProjectDirectory;
        }

        /// <summary>
        /// Create overrides the base class Create() method.
        /// This loads the FDK settings from the manifest file
        /// and copies the user added files.
        /// </summary>
        public override void Create()
        {
            try
            {
                Log(Resource.StartedCopyingSourceFiles);

                // This must run before GetUserAddedFiles, because the ignore rules read the
                // License value from the loaded manifest.
                LoadFdkManifestSettings();

                var userAddedFiles = GetUserAddedFiles();

                // Any linked file fails the whole step before any source file is copied.
                HandleLinkFiles(userAddedFiles.LinkFiles);

                CopySrcFiles(userAddedFiles.ProjectItems.Keys);
            }
            catch (Exception exception)
            {
                var msg = Resource.ErrorCopyingSourceFiles + exception.Message;
                AddToErrorlist(msg, string.Empty, Project);
               throw new Exception(msg);
            }
        }
        /// <summary>
        /// Calls the utility functions to get FDK settings from the FDK manifest file.
        /// </summary>
        private void LoadFdkManifestSettings()
        {
            _fdkManifestInfo = GetFdkManifestInfo();
        }

        /// <summary>
        /// Iterates through list of project items and copy to the dest directory.
        /// </summary>
        /// <param name="filesList"> List of source paths. </param>
        private void CopySrcFiles(IEnumerable<string> filesList)
        {
            if (_projectDir == null)
            {
                return;
            }

            foreach (var filePath in filesList)
            {
                try
                {
                    // Maps the project tree onto the contents directory by replacing the path
                    // text. Example: "C:\p\src\m.c" becomes "<contents>\src\m.c". A file outside
                    // the project directory keeps its original path.
                    var destFile = filePath.Replace(_projectDir, VsixContentsDirectory);

                    var targetDirectory = Path.GetDirectoryName(destFile);
                    if (targetDirectory != null)
                    {
                        if (!Directory.Exists(targetDirectory))
                        {
                            Directory.CreateDirectory(targetDirectory);
                            // The copy runs only if the new directory now exists; otherwise the
                            // file is skipped silently.
                            if (Directory.Exists(targetDirectory))
                            {
                                Log(string.Format(Resource.CopyingThisFile, filePath));
                                File.Copy(filePath, destFile, true);
                            }
                        }
                        else
                        {
                            Log(string.Format(Resource.CopyingThisFile, filePath));
                            File.Copy(filePath, destFile, true);
                        }
                    }
                }
                catch (Exception)
                {
                    // The original exception's detail is replaced by a message naming only the
                    // file.
                    throw new Exception(string.Format(Resource.FailedCopyingThisFile, filePath));
                }
            }
        }

        /// <summary>
        /// Logs the files added as link to the project and fails if there are any.
        /// </summary>
        /// <param name="linkFiles">
        /// Dictionary of file with actual file path as key, and link path as value.
        /// </param>
        private void HandleLinkFiles(Dictionary<string,string> linkFiles)
        {
            if (_projectDir == null)
            {
                return;
            }

            // Any remaining link entry fails packaging. The loop only logs link paths whose target
            // file exists, and the exception is thrown either way.
            if (linkFiles.Count > 0)
            {
                Log(Resource.FollowingFilesAreAddedToProj);

                foreach (var linkItem in linkFiles)
                {
                    if (File.Exists(linkItem.Key))
                    {
                        if (!string.IsNullOrEmpty(linkItem.Value))
                        {
                            Log(linkItem.Value);
                        }
                    }
                }

                throw new Exception("Cannot package files that are added as link to the project. The Example Project wizard cannot handle linked files.");
            }
        }

        /// <summary>
        /// This method reads the user added files in the package/example project,
        /// leaving out the files matched by the ignore rules.
        /// </summary>
        /// <returns>It returns the project items to be packaged.</returns>
        private ProjectItemsInfo GetUserAddedFiles()
        {
            var ignoreFileRuleSet = GetIgnoreFileRuleSet();
            var projectItems = Project.ProjectItemsInfo;
            // Removes items from Project.ProjectItemsInfo in place, so the excluded items are also
            // missing for later readers of that object.
            var itemToBeRemove = projectItems.ProjectItems.Where(projectItem => ignoreFileRuleSet.Execute(projectItem.Key)).Select(projectItem => projectItem.Key).ToList();
            // Link rules match against the link path (the value), but entries are removed by their
            // actual file path (the key).
            var linkItemToBeRemove = projectItems.LinkFiles.Where(linkItem => ignoreFileRuleSet.Execute(linkItem.Value)).Select(linkItem => linkItem.Key).ToList();

            foreach (var item in itemToBeRemove)
            {
                projectItems.ProjectItems.Remove(item);
            }

            foreach (var item in linkItemToBeRemove)
            {
                projectItems.LinkFiles.Remove(item);
            }

            return projectItems;
        }

        protected IgnoreFileRuleSet GetIgnoreFileRuleSet()
        {
            // Files produced by other steps, such as asf.h, the manifest, the license and the
            // libraries, are excluded here so they are not copied twice into the contents. A null
            // _fdkManifestInfo throws here.
            var tempIgnoreFileRules = new List<IgnoreFileRule>
            {
                new IgnoreFilesFromDistributionRule(Project),
                //Adding rule to ignore files in the VSIX folder
                new IgnoreFilesFromFolderRule(Project.ProjectDirectory + "\\VSIX"),
                new IgnoreFilesWithNameRule("asf.h"),
                new IgnoreFilesWithNameRule("extension.xdkmanifest"),
                new IgnoreFilesWithNameRule(_fdkManifestInfo.License)
            };

            if (Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetAsfXmlAutoGenerationFlag())
            {
                // asf.xml is excluded only when it is generated automatically; otherwise the
                // project's own copy is packaged.
                tempIgnoreFileRules.Add(new IgnoreFilesWithNameRule("asf.xml"));
            }

            var userLibs = Project.UserLibraries;
            if (userLibs != null)
            {
                tempIgnoreFileRules.AddRange(userLibs.Select(userLib => new IgnoreFileWithFqnRule(userLib)));
            }

            return new IgnoreFileRuleSet(tempIgnoreFileRules);
        }
    }
}
