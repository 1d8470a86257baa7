// Stand-in for the IDE (Teltarex Studio host): how a file is added to a project.
namespace Teltarex.Studio.Framework
{
    public enum AddFileMode
    {
        Overwrite,
        Link
    }
}
