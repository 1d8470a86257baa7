// Stand-in for the IDE (Teltarex Studio host): the device service's classification of device families.
namespace Teltarex.VsIde.AvrStudio.Services.DeviceService
{
    public static class DeviceFamily
    {
        /// <summary>UC3 and AVR32 families.</summary>
        public static bool Is32BitAVRDeviceFamily(string family)
        {
            string f = family?.ToUpperInvariant() ?? string.Empty;
            return f.StartsWith("UC3") || f.StartsWith("AVR32") || f.Contains("AVR 32");
        }

        /// <summary>SAM and other Cortex families.</summary>
        public static bool Is32BitARMDeviceFamily(string family)
        {
            string f = family?.ToUpperInvariant() ?? string.Empty;
            return f.StartsWith("SAM") || f.Contains("ARM") || f.Contains("CORTEX");
        }

        public static bool Is32BitDeviceFamily(string family)
        {
            return Is32BitAVRDeviceFamily(family) || Is32BitARMDeviceFamily(family);
        }

        /// <summary>The AVR families that are not 32-bit (tinyAVR, megaAVR, AVR XMEGA, AVR Dx, ...).</summary>
        public static bool Is8BitAVRDeviceFamily(string family)
        {
            return (family?.ToUpperInvariant() ?? string.Empty).Contains("AVR") && !Is32BitDeviceFamily(family);
        }
    }
}
