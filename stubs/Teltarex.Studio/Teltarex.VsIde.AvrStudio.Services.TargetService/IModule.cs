// Stand-in for the IDE (Teltarex Studio host): a module of the target service (an image to program).
namespace Teltarex.VsIde.AvrStudio.Services.TargetService
{
    public interface IModule
    {
    }
}
