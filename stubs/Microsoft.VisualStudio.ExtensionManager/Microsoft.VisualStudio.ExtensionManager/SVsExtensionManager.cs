// Stand-in for the IDE (Teltarex Studio host): the service type under which the host offers its extension manager.
using System.Runtime.InteropServices;

namespace Microsoft.VisualStudio.ExtensionManager
{
    [Guid("316a4d4f-4a6c-4b9e-a9d8-3e5c1f2a7b61")]
    public interface SVsExtensionManager
    {
    }
}
