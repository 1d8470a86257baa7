// Stand-in for the IDE (Teltarex Studio host): service type of the message-box service.
namespace Teltarex.Studio.Services
{
    public interface SDialogService
    {
    }
}
