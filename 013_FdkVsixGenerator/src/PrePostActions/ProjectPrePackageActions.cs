/*
 * Before packaging one project, clears the previous build's output: it unlinks asf.xml from the
 * project, removes the VSIX contents directory and deletes the last .vsix file. All three steps
 * share the ProjectVsixPackageManager passed to the constructor, which supplies the project, the
 * paths and the log.
 */
using System;
using System.IO;
using Fdk.VsixGenerator.VsixPackageManager;
using Fdk.Common;

namespace Fdk.VsixGenerator.PrePostActions
{
    public class ProjectPrePackageActions : PrePackageActions
    {
        private readonly ProjectVsixPackageManager _vsixPackageManager;

        public ProjectPrePackageActions(ProjectVsixPackageManager vsixPackageManager)
        {
            _vsixPackageManager = vsixPackageManager;
        }

        public override void Execute()
        {
            _vsixPackageManager.Log("PrePackageEvent: ");
            _vsixPackageManager.Log(String.Format("Remove Asf Xml Added As Link : {0}", "asf.xml"));
            // The link is removed before the directory is deleted, so the project does not keep
            // pointing at a file that no longer exists.
            _vsixPackageManager.Project.RemoveAsfXmlAddedAsLink();

            _vsixPackageManager.Log(String.Format("Deleting Vsix Contents Directory: {0}", _vsixPackageManager.VsixContentsDirectory));
            TryDeleteVsixContentsDirectory();

            DeleteVsixFile();
        }

        /// <summary>
        /// A failed delete is only logged, so packaging goes on over whatever was left in the
        /// directory.
        /// </summary>
        private void TryDeleteVsixContentsDirectory()
        {
            try
            {
                FileSystemHelper.DirectoryDelete(_vsixPackageManager.VsixContentsDirectory);
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so the log can show the
                // underlying cause.
                _vsixPackageManager.Log(new Exception(String.Format("Failed to delete existing vsix dir : {0}", e.Message), e));
            }
        }

        /// <summary>
        /// Rebuilds the previous package's file name from the FDK manifest. If FdkManifestInfo is
        /// null, nothing is deleted.
        /// </summary>
        private void DeleteVsixFile()
        {
            var fdkManifestInfo = _vsixPackageManager.Project.FdkManifestInfo;
            if (fdkManifestInfo != null)
            {
                var vsixName = string.Format("{0}-{1}-{2}.vsix", fdkManifestInfo.Org, fdkManifestInfo.ShortName,
                    fdkManifestInfo.Version);
                // Example: Org "o", ShortName "s", Version "1.2" gives
                // ProjectDirectory\ActiveConfiguration\o-s-1.2.vsix.
                var oldFileName = Path.Combine(_vsixPackageManager.Project.ProjectDirectory, _vsixPackageManager.Project.ActiveConfiguration, vsixName);
                if (File.Exists(oldFileName))
                    File.Delete(oldFileName);
            }
        }
    }
}
