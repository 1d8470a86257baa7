// Stand-in for the IDE (Teltarex Studio host): the device families of the device database.
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.Studio.Services.Device
{
    public static class DeviceInfoServiceExtensions
    {
        /// <summary>The distinct families of all devices the service knows.</summary>
        public static IEnumerable<string> GetFamilies(this IDeviceInfoService service)
        {
            return service.GetDeviceSummaries().Select(d => d.Family).Where(f => !string.IsNullOrEmpty(f)).Distinct();
        }

        /// <summary>The platform of the family's devices (the platform of its first device).</summary>
        public static Platforms GetPlatformFromFamilyName(this IDeviceInfoService service, string familyName)
        {
            var device = service.GetDeviceSummaries().FirstOrDefault(d => d.Family == familyName);
            return device == null ? Platforms.AVR8 : service.GetPlatform(device.Name);
        }
    }
}
