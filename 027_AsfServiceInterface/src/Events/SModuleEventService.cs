using System.Runtime.InteropServices;

namespace Asf.Service.Interface.Events
{
    /// <summary>
    /// The service type under which the IModuleEventService is registered with the IDE.
    /// </summary>
    [Guid("8E2B6A41-05C3-4F7D-A9B8-2C61E0D4F3A7")]
    public interface SModuleEventService
    {
    }
}
