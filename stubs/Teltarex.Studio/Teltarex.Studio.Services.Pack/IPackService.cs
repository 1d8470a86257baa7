// Stand-in for the IDE (Teltarex Studio host): the device pack service.
namespace Teltarex.Studio.Services.Pack
{
    public interface IPackService
    {
        IComponentInfoFinder ComponentInfoFinder { get; }

        IProjectComponentManager GetProjectComponentManager(IProjectHandle projectHandle);
    }
}
