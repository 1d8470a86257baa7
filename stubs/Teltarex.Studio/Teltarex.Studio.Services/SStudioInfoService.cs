// Stand-in for the IDE (Teltarex Studio host): the service type the IDE information is registered under.
namespace Teltarex.Studio.Services
{
    public interface SStudioInfoService
    {
    }
}
