/*
 * Names and the target directory passed to AcmeExampleProvider.CreateProject.
 */
namespace Teltarex.Acme.Server
{
    public class ProjectCreationInfo
    {
        public string ProjectName { get; set; }
        public string ProjectDirectory { get; set; }

        public string SolutionName { get; set; }
    }
}
