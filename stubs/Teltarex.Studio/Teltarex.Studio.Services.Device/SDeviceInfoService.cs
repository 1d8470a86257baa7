// Stand-in for the IDE (Teltarex Studio host): service type of the device information service.
namespace Teltarex.Studio.Services.Device
{
    public interface SDeviceInfoService
    {
    }
}
