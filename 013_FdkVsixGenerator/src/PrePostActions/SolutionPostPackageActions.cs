/*
 * After packaging a solution, relinks asf.xml into each project in the package manager's Projects,
 * again only when the asf.xml auto-generation flag is set.
 */
using Fdk.VsixGenerator.VsixPackageManager;
using Fdk.MetaGenerator;
using System.IO;
namespace Fdk.VsixGenerator.PrePostActions
{
    public class SolutionPostPackageActions : PostPackageActions
    {
        private readonly SolutionVsixPackageManager _vsixPackageManager;

        public SolutionPostPackageActions(SolutionVsixPackageManager solutionVsixPackageManager)
        {
            _vsixPackageManager = solutionVsixPackageManager;
        }

        public override void Execute()
        {
            if (Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.GetAsfXmlAutoGenerationFlag())
            {
                foreach (IEnvDteProject project in _vsixPackageManager.Projects)
                {
                    // Each project's asf.xml is found under its own output directory in a
                    // ".vsixContents" folder, not under the manager's shared
                    // VsixContentsDirectory.
                    string vsixContentsPath = Path.Combine(project.GetProjectOutputDirectory(), ".vsixContents");
                    project.AddFileItemToTheProject(Path.Combine(vsixContentsPath, "asf.xml"), "VSIX", true);
                }
            }
        }
    }
}
