using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;

namespace Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.UI.Pages.DeviceSelection
{
    /// <summary>
    /// The devices the device service knows, as listed on the device selection page.
    /// </summary>
    public class Devices : IEnumerable<IDeviceSummary>
    {
        private List<IDeviceSummary> _devices = new List<IDeviceSummary>();

        /// <summary>
        /// Reads the device summaries from the device service; without the service the list is empty.
        /// </summary>
        public void Load()
        {
            var deviceService = ATServiceProvider.DeviceService;
            _devices = deviceService == null
                ? new List<IDeviceSummary>()
                : deviceService.GetDeviceSummaries().OrderBy(d => d.Name, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// The loaded device with the name (ignoring case), or null.
        /// </summary>
        public IDeviceSummary GetDevice(string deviceName)
        {
            return _devices.FirstOrDefault(d => string.Equals(d.Name, deviceName, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<IDeviceSummary> GetEnumerator()
        {
            return _devices.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
