// Stand-in for the IDE (Teltarex Studio host): the MPF build action of a project item.
namespace Microsoft.VisualStudio.Project
{
    public enum BuildAction
    {
        None,
        Compile
    }
}
