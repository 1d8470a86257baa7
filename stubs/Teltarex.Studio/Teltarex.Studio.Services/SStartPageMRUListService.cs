// Stand-in for the IDE (Teltarex Studio host): the service type the recent projects list is registered under.
namespace Teltarex.Studio.Services
{
    public interface SStartPageMRUListService
    {
    }
}
