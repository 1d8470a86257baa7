// Stand-in for the IDE (Teltarex Studio host): the evaluated MSBuild project behind an MPF project node.
namespace Microsoft.VisualStudio.Project
{
    public class MSBuildProject
    {
        private readonly ProjectNode _node;

        public MSBuildProject(ProjectNode node)
        {
            _node = node;
        }

        /// <summary>The property's value; an empty string when the project does not define it, as MSBuild gives.</summary>
        public string GetPropertyValue(string name)
        {
            return _node.GetProjectProperty(name) ?? string.Empty;
        }
    }
}
