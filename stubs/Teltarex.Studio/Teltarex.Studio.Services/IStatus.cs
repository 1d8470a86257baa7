// Stand-in for the IDE (Teltarex Studio host): the outcome of a service call.
namespace Teltarex.Studio.Services
{
    public interface IStatus
    {
        bool IsOk();
    }
}
