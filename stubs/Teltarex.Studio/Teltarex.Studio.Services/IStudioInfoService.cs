// Stand-in for the IDE (Teltarex Studio host): facts about the running IDE.
namespace Teltarex.Studio.Services
{
    public interface IStudioInfoService
    {
        string ExecutablePath { get; }
    }
}
