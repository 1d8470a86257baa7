/*
 * After packaging one project, links the generated asf.xml from the project's VSIX contents
 * directory back into the project, but only when ProjectUtilities reports that asf.xml
 * auto-generation is on. This undoes the link removal done by the project pre-package step.
 */
using System;
using System.IO;
using Fdk.VsixGenerator.VsixPackageManager;
using Fdk.MetaGenerator;
using Fdk.Common;

namespace Fdk.VsixGenerator.PrePostActions
{
    public class ProjectPostPackageActions : PostPackageActions
    {
        private readonly ProjectVsixPackageManager _vsixPackageManager;

        public ProjectPostPackageActions(ProjectVsixPackageManager vsixPackageManager)
        {
            _vsixPackageManager = vsixPackageManager;
        }

        public override void Execute()
        {
            _vsixPackageManager.Log("PostPackageEvent: ");
            if (Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetAsfXmlAutoGenerationFlag())
            {
                // The path is VsixContentsDirectory plus asf.xml, the same file the pre-package
                // step unlinked before the contents directory was wiped.
                _vsixPackageManager.Project.AddFileItemToTheProject(Path.Combine(_vsixPackageManager.VsixContentsDirectory, "asf.xml"), "VSIX", true);
                _vsixPackageManager.Log(String.Format("Adding to project as link : {0}", Path.Combine(_vsixPackageManager.VsixContentsDirectory, "asf.xml")));
            }
        }
    }
}
