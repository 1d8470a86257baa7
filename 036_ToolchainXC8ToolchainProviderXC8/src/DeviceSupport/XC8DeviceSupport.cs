/*
 * Decides whether a named device can be built with this toolchain. A device passes only if its
 * name is non-empty, it is not on a fixed exclusion list, and the device information service
 * reports its platform as AVR8. A failed lookup is reported as an error status and counts as
 * unsupported.
 */
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Toolchain.XC8ToolchainProvider.XC8Common.DeviceSupport
{
    public class XC8DeviceSupport
    {
        /// <summary>
        /// service to read device specific info
        /// </summary>
        private IDeviceInfoService deviceInfoService;
        #region Public Constructors
        /// <summary>
        /// Parameterless construction takes the device service from the shared service provider.
        /// The other constructor throws if that service is null, so deviceInfoService is set for
        /// every instance built through either constructor.
        /// </summary>
        public XC8DeviceSupport() : this(ATServiceProvider.DeviceService)
        {
        }

        /// <summary>
        /// Names listed here are rejected whatever their platform. Matching ignores case, so
        /// "attiny11" is rejected as well.
        /// </summary>
        private List<string> unsupportedDevices = new List<string>(new string[]
        {
            "ATA5832", "ATA5833", "ATA5781", "ATA5783", "ATA8215", "ATA8515",
            "ATtiny11","ATtiny12","ATtiny15" });

        public XC8DeviceSupport(IDeviceInfoService devInfoService)
        {
            if (devInfoService == null)
            {
                throw new ArgumentException("Unable to initialize DeviceInfoService");
            }
            this.deviceInfoService = devInfoService;
        }
        #endregion

        #region Public methods
        /// <summary>
        /// checks deives support
        /// </summary>
        public bool isDeviceSupported(string deviceName)
        {
            bool isDeviceSupported= false;

            if (!string.IsNullOrEmpty(deviceName) && !unsupportedDevices.Contains(deviceName, StringComparer.OrdinalIgnoreCase))
            {
                try
                {

                    if (deviceInfoService != null)
                    {
                        // Platforms are compared by their string forms, ignoring case. An
                        // exception from GetPlatform goes to the catch below and leaves the result
                        // false.
                        if (deviceInfoService.GetPlatform(deviceName).ToString().Equals(Platforms.AVR8.ToString(), StringComparison.OrdinalIgnoreCase))
                        {
                            isDeviceSupported = true;
                        }
                    }
                }
                catch(Exception ex)
                {
                   (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService).ReportStatus(
                       new Status(17000, StatusSeverity.Error, ex.ToString()));
                }
            }
            return isDeviceSupported;
        }
        #endregion
    }
}
