// Stand-in for the IDE (Teltarex Studio host): service type of the usage metric service.
namespace Teltarex.Studio.Services
{
    public interface SMetricService
    {
    }
}
