// Stand-in for the IDE (Teltarex Studio host): the service type the pack service is registered under.
namespace Teltarex.Studio.Services.Pack
{
    public interface SPackService
    {
    }
}
