// Stand-in for the IDE (Teltarex Studio host): the device information service.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Device
{
    public interface IDeviceInfoService
    {
        Platforms GetPlatform(string deviceName);

        IEnumerable<IDeviceSummary> GetDeviceSummaries();

        IDevice GetDeviceFromName(string deviceName);
    }
}
