using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.DeviceSelection
{
    /// <summary>
    /// What the device information panel shows about one device: its name, family and memory
    /// sizes, the sizes taken from the device service's full description of the device.
    /// </summary>
    public class DeviceInfo
    {
        public DeviceInfo(IDeviceSummary deviceSummary)
        {
            Name = deviceSummary.Name;
            Family = deviceSummary.Family;
            var deviceService = ATServiceProvider.DeviceService;
            var device = deviceService == null ? null : deviceService.GetDeviceFromName(deviceSummary.Name);
            if (device != null)
            {
                ProgramMemory = FormatSize(device.GetMemorySize("prog"));
                DataMemory = FormatSize(device.GetMemorySize("data"));
                EepromMemory = FormatSize(device.GetMemorySize("eeprom"));
            }
        }

        public string Name { get; private set; }

        public string Family { get; private set; }

        public string ProgramMemory { get; private set; }

        public string DataMemory { get; private set; }

        public string EepromMemory { get; private set; }

        /// <summary>
        /// Whole kilobytes as "32 KB", other sizes in bytes, no memory as "None".
        /// </summary>
        public static string FormatSize(ulong bytes)
        {
            if (bytes == 0)
            {
                return "None";
            }
            return bytes % 1024 == 0 ? string.Format("{0} KB", bytes / 1024) : string.Format("{0} bytes", bytes);
        }
    }
}
