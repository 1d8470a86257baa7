/*
 * Packages a single project: the base class drives the steps and this subclass supplies the
 * project-specific parts. The manifest counts as present when the project has an
 * extension.xdkmanifest item; otherwise a manifest and a license file are added through action
 * executors. It then opens the manifest editor on the project's VSIX/extension.xdkmanifest and
 * validates the project before the VSIX is built.
 */
using System.IO;
using System.Windows;
using Asf.Service.Interface;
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
    public class ProjectPrepareDirManager : PrepareDirManager
    {
        public ProjectPrepareDirManager(Project project, FdkManifestInfo fdkManifestInfo = null, bool isAutomationContext = false) :
            base(fdkManifestInfo, isAutomationContext)
        {
            _project = project;
            // The selected project is rebuilt with this command before packaging.
            BuildType = "Build.RebuildSelection";
            VsixPackageManager = new ProjectVsixPackageManager(project, isAutomationContext);
        }

        #region derivative class methods

        protected override string BuildType { get { return _buildType; } set { _buildType = value; } }

        protected override bool CheckIfFdkManifestMetaDataExists()
        {
            // GetProjectItem yields a string, and any non-blank value counts as the manifest item
            // being there.
            if (!string.IsNullOrWhiteSpace(_project.GetProjectItem("extension.xdkmanifest")))
            {
                return true;
            }
            return false;
        }

        protected override void CreateFdkManifestMetaData()
        {
            // Both executors run in order on the same contributor, which is built from the project
            // name and the current FdkManifestInfo fields.
            IFdkProject asfProject = ConstructDummyAsfExampleProjectContributor(_project.Name);
            FdkProjectActions actions = new FdkProjectActions
            {
                new AddExtensionManifestActionExecutor(), // Add the extension.xdkmanifest
                new AddLicenseFileActionExecutor()        // Add the license.txt
            };
            foreach (var item in actions)
            {
                item.Execute(asfProject);
            }
        }

        /// <summary>
        /// Put user inputs in the shared view model for project
        /// </summary>
        /// <returns></returns>
        protected override bool CollectFdkManifestMetaDataFromUser()
        {
            // Separators are turned into forward slashes, so a project at C:\work\App\App.cproj
            // gives C:/work/App/VSIX/extension.xdkmanifest.
            string xdkPath = Path.Combine(Path.GetDirectoryName(_project.FullName).Replace("\\", "/") + "/",
                "VSIX/extension.xdkmanifest").Replace("\\", "/");
            if (!File.Exists(xdkPath))
            {
                MessageBox.Show(string.Format("File : {0} does not exists. Please check", xdkPath), "Teltarex Studio",
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                // Returning false counts as a user cancel, so the package manager stops with a
                // Packaging Cancelled status.
                return false;
            }
            var fdkManifestInvoker = new ProjContextFdkManifestDesignViewInvoker(xdkPath, _project);
            // The dialog's accept or cancel becomes this method's result.
            return fdkManifestInvoker.ShowFdkManifestDesignView();
        }

        protected override bool Validate()
        {
            return PackageValidator.ValidateFdkProject(_project);
        }
        #endregion

        #region Private members
        private readonly Project _project;
        private string _buildType;
        #endregion
    }
}
