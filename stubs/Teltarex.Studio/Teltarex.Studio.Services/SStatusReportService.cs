// Stand-in for the IDE (Teltarex Studio host): service type of the status report service.
namespace Teltarex.Studio.Services
{
    public interface SStatusReportService
    {
    }
}
