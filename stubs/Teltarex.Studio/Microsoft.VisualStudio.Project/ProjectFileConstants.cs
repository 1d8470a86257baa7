// Stand-in for the IDE (Teltarex Studio host): the MPF names of MSBuild item metadata.
namespace Microsoft.VisualStudio.Project
{
    public static class ProjectFileConstants
    {
        public const string Include = "Include";
    }
}
