// Stand-in for the IDE (Teltarex Studio host): a module entry of the device description that only some devices carry.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    public class Module
    {
    }
}
