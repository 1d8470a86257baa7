// Stand-in for the IDE (Teltarex Studio host): a component of an installed pack.
namespace Teltarex.Studio.Services.Pack
{
    public interface IComponentInfo
    {
        string CVersion { get; }
    }
}
