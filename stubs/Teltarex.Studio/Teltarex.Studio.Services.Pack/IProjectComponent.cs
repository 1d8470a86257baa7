// Stand-in for the IDE (Teltarex Studio host): a pack component used by a project.
namespace Teltarex.Studio.Services.Pack
{
    public interface IProjectComponent
    {
        string CClass { get; }

        string CGroup { get; }
    }
}
