/*
 * Packages a whole solution. Before the manifest editor opens, it makes sure a VSIX folder holding
 * extension.xdkmanifest and license.txt exists next to the solution file. It also gives each
 * ASF-supported project that has no manifest item its own manifest and license. The editor then
 * opens on the solution-level manifest, and validation runs over the projects that the solution
 * VSIX package manager reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using EnvDTE;
using Fdk.ActionBase;
using Fdk.ActionBase.ActionExecutors;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.Common.OutputLogger;
using Fdk.DataProvider.DataModel;
using Fdk.Ui.ExtensionManifestWindow;
using Fdk.Ui.ExtensionManifestWindow.View;
using FDK.Validator;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using Fdk.VsixGenerator.VsixPackageManager;

namespace Fdk.Ui.PrepareDirManager
{
    public class SolutionPrepareDirManager : PrepareDirManager
    {
        #region derivative class methods

        protected override string BuildType { get; set; }

        public SolutionPrepareDirManager(FdkManifestInfo fdkManifestInfo = null, bool isAutomationContext = false) :
            base(fdkManifestInfo, isAutomationContext)
        {
            // This is the command the base class runs when a rebuild is requested before export.
            BuildType = "Build.RebuildSolution";
            VsixPackageManager = new SolutionVsixPackageManager(isAutomationContext);
        }

        /// <summary>
        /// Always false, so the base class always calls CreateFdkManifestMetaData, which checks
        /// each file itself and creates only what is missing.
        /// </summary>
        protected override bool CheckIfFdkManifestMetaDataExists()
        {
            return false;
        }

        /// <summary>
        /// Create the meta data in the SlN and each ASF Project folder if it doesn't exists.
        /// </summary>
        protected override void CreateFdkManifestMetaData()
        {
            string solutionDir = Path.GetDirectoryName(Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetCurrentDteSolution.FullName);
            // A null or empty directory skips the solution-level files, but the per-project step
            // below still runs.
            if (!string.IsNullOrEmpty(solutionDir))
            {
                string manifestFilePath = Path.Combine(solutionDir, "VSIX", "extension.xdkmanifest");
                // An existing manifest is kept as it is, so values saved earlier in the editor
                // survive a repeat export.
                if (!File.Exists(manifestFilePath))
                {
                    CreateMetaDataInSlnFolder(solutionDir);
                }
            }
            foreach (var item in Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetAsfSupportedProjects)
            {
                // This is the same check as in the project packager: a blank item result means the
                // project has no manifest yet.
                if (string.IsNullOrWhiteSpace(item.GetProjectItem("extension.xdkmanifest")))
                {
                    // Each project gets a contributor with its own name but the same shared
                    // FdkManifestInfo fields.
                    IFdkProject asfProject = ConstructDummyAsfExampleProjectContributor(item.Name);
                    FdkProjectActions actions = new FdkProjectActions
                    {
                        new AddExtensionManifestActionExecutor(), // Add the extension.xdkmanifest
                        new AddLicenseFileActionExecutor()        // Add the license.txt
                    };
                    foreach (var addExtensionManifestActionExecutor in actions)
                    {
                        addExtensionManifestActionExecutor.Execute(asfProject);
                    }
                }
            }
        }

        /// <summary>
        /// Put user inputs in the shared view model for solution
        /// </summary>
        /// <returns></returns>
        protected override bool CollectFdkManifestMetaDataFromUser()
        {
            // Built the same way as in the project case, from the solution file's directory with
            // forward slashes; for a solution in C:\work\Demo this gives
            // C:/work/Demo/VSIX/extension.xdkmanifest.
            string xdkPath = Path.Combine(Path.GetDirectoryName(Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetCurrentDteSolution.FullName).Replace("\\", "/") + "/",
                "VSIX/extension.xdkmanifest").Replace("\\", "/");
            if (!File.Exists(xdkPath))
            {
                System.Windows.MessageBox.Show(string.Format("File : {0} does not exists. Please check", xdkPath), "Teltarex Studio",
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                // Returning false makes the package manager report Packaging Cancelled.
                return false;
            }
            var fdkManifestInvoker = new SlnContextFdkManifestDesignViewInvoker(xdkPath);
            return fdkManifestInvoker.ShowFdkManifestDesignView();
        }

        /// <summary>
        /// Falls back to an empty list when the package manager is not the solution kind, so
        /// Validate never gets null.
        /// </summary>
        public IEnumerable<Project> Projects
        {
            get
            {
                return VsixPackageManager is SolutionVsixPackageManager
                    ? (VsixPackageManager as SolutionVsixPackageManager).EnvDteProjects
                    : new List<Project>();
            }
        }

        protected override bool Validate()
        {
            return PackageValidator.ValidateSolution(Projects);
        }
        #endregion

        #region Helper methods

        private static void CreateMetaDataInSlnFolder(string solutionDir)
        {
            CreateManifestFileInSlnFolder(solutionDir);
            CreateLicenseFileInSolutionFolder(solutionDir);
        }

        private static void CreateManifestFileInSlnFolder(string solutionDir)
        {
            string manifestFilePath = Path.Combine(solutionDir, "VSIX", "extension.xdkmanifest").Replace(@"\", "/");

            string dirPath = Path.GetDirectoryName(manifestFilePath);
            // The VSIX folder is created first, along with any missing parents, through the base
            // class's recursive CreateDirectory.
            if (dirPath != null && !Directory.Exists(dirPath))
            {
                CreateDirectory(new DirectoryInfo(dirPath));
            }
            var fdkManifestWriter = new FdkManifestWriter(manifestFilePath);
            // A fresh FdkManifestInfo is written, giving a manifest with default values for the
            // user to fill in through the editor.
            fdkManifestWriter.Write(new FdkManifestInfo());
        }

        private static void CreateLicenseFileInSolutionFolder(string solutionDir)
        {
            string licensePath = Path.Combine(solutionDir, "VSIX", "license.txt").Replace(@"\", "/");

            string dirPath = Path.GetDirectoryName(licensePath);
            if (dirPath != null && !Directory.Exists(dirPath))
            {
                CreateDirectory(new DirectoryInfo(dirPath));
            }
            // The stream is empty, so license.txt is created with zero bytes.
            using (MemoryStream stream = new MemoryStream())
            {
                SolutionPrepareDirManager.CopyFile(stream, licensePath);
            }
        }

        private static void CopyFile(Stream inputStream, string dst)
        {
            // FileMode.Create replaces any file already at dst.
            using (FileStream fs = new FileStream(dst, FileMode.Create))
            {
                inputStream.CopyTo(fs);
            }
        }

        #endregion
    }
   
}
