/*
 * Before packaging a solution, unlinks asf.xml from every project and then tries to delete the
 * shared VSIX contents directory. Link removal runs whatever the auto-generation flag says, while
 * the post-package step relinks only when the flag is set.
 */
using Fdk.VsixGenerator.VsixPackageManager;
using Fdk.Common;
using System;
using Fdk.MetaGenerator;

namespace Fdk.VsixGenerator.PrePostActions
{
    public class SolutionPrePackageActions : PrePackageActions
    {
        private readonly SolutionVsixPackageManager _vsixPackageManager;

        public SolutionPrePackageActions(SolutionVsixPackageManager solutionVsixPackageManager)
        {
            _vsixPackageManager = solutionVsixPackageManager;
        }

        public override void Execute()
        {
            _vsixPackageManager.Log("PrePackageEvent: ");
            _vsixPackageManager.Log(String.Format("Remove Asf Xml Added As Link : {0}", "asf.xml"));
            // Links are removed from every project first, so none of them refers into the
            // directory that is deleted next.
            RemoveAllAsfXmlAddedAsLink();

            _vsixPackageManager.Log(String.Format("Deleting Vsix Contents Directory: {0}", _vsixPackageManager.VsixContentsDirectory));
            TryDeleteVsixContentsDirectory();
        }

        /// <summary>
        /// A delete failure is logged with the cause as the inner exception and does not stop the
        /// pre-package step.
        /// </summary>
        private void TryDeleteVsixContentsDirectory()
        {
            try
            {
                FileSystemHelper.DirectoryDelete(_vsixPackageManager.VsixContentsDirectory);
            }
            catch (Exception e)
            {
                _vsixPackageManager.Log(new Exception(String.Format("Failed to delete existing vsix dir : {0}", e.Message), e));
            }
        }

        /// <summary>
        /// Runs once for each project in the manager's Projects, and does nothing when there are
        /// none.
        /// </summary>
        private void RemoveAllAsfXmlAddedAsLink()
        {
            foreach (IEnvDteProject project in _vsixPackageManager.Projects)
            {
                project.RemoveAsfXmlAddedAsLink();
            }
        }
    }
}
