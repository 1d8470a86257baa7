// Stand-in for the IDE (Teltarex Studio host): the service type under which the host registers the ASF service.
using System.Runtime.InteropServices;

namespace Teltarex.Studio.Services
{
    [Guid("3A6C0E1B-4E0F-4B8C-9D21-6F2B1D7C5A10")]
    public interface SAsfService
    {
    }
}
