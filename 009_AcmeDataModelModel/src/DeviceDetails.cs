/*
 * Fills a set of device attributes once, in the constructor, from the device service. It looks up
 * the device summary by name, picks a processor, and copies its fields. DeviceFilter reads these
 * attributes by property name.
 */
using System;
using Teltarex.Studio.Services;
using System.Linq;
using Teltarex.Studio.Services.Device;

namespace Acme.DataModel.Model
{
    /// <summary>
    /// Device attributes filled once, at construction, from the Teltarex Studio device service and
    /// matched by DeviceFilter.
    /// </summary>
    public class DeviceDetails : IDeviceDetails
    {
        public DeviceDetails(string deviceName)
        {
            // If the service is missing or no summary matches, every property stays null, and any
            // DeviceFilter term will then fail to match.
            PopulateDetails(deviceName);
        }

        public string Dname { get; set; }
        public string Dfamily { get; set; }
        public string DsubFamily { get; set; }
        public string Dvariant { get; set; }
        public string Dcore { get; set; }
        public string Dvendor { get; set; }
        public string Dfpu { get; set; }
        public string Dmpu { get; set; }
        public string Dendian { get; set; }
        public string Pname { get; set; }

        private void PopulateDetails(string deviceName)
        {
            var summary = this.GetDeviceSummary(deviceName);
            if (summary == null)
            {
                return;
            }

            this.Dname = summary.Name;
            this.Dfamily = summary.Family;
            this.DsubFamily = summary.Subfamily;
            // Pname must be set before GetProcessor runs, because that lookup matches processors
            // by this value.
            this.Pname = this.GetPnameFromDeviceName(deviceName);
            var processor = this.GetProcessor(summary);
            if (processor != null)
            {
                this.Dcore = processor.Core;
                this.Dvendor = processor.Vendor;
                this.Dfpu = processor.Fpu;
                this.Dmpu = processor.Mpu;
                this.Dendian = processor.Endian;
            }
            // Only the first variant's order code is kept. This call looks the device up again
            // through the service, separately from the summary.
            this.Dvariant = this.GetDevice(deviceName).Variants[0].OrderCode;
        }

        private IDeviceSummary GetDeviceSummary(string deviceName)
        {
            var deviceInfoService = ATServiceProvider.DeviceService;
            if (deviceInfoService == null)
            {
                return null;
            }
            // The whole deviceName, including any ":" suffix, is compared against summary names,
            // ignoring case.
            return deviceInfoService.GetDeviceSummaries().FirstOrDefault(
               deviceSummary => deviceSummary.Name.Equals(deviceName, StringComparison.InvariantCultureIgnoreCase));
        }

        private IDevice GetDevice(string deviceName)
        {
            var deviceInfoService = ATServiceProvider.DeviceService;
            return deviceInfoService.GetDeviceFromName(deviceName);
        }

        private string GetPnameFromDeviceName(string deviceName)
        {
            // Example: "Dev:P1" gives "P1". A name with no colon gives an empty string, which
            // makes GetProcessor fall back to the first processor.
            var indexOfColon = deviceName.IndexOf(":", StringComparison.InvariantCulture);
            if (indexOfColon < 0)
            {
                return string.Empty;
            }

            return deviceName.Substring(indexOfColon + 1);
        }

        private IProcessor GetProcessor(IDeviceSummary summary)
        {
            if (!string.IsNullOrEmpty(this.Pname))
            {
                // The first processor whose name equals Pname exactly (case-sensitive) is
                // returned. If none match, control falls through to the first processor overall,
                // or null if the summary lists none.
                var processors = summary.Processors.Where(processor => processor.Name == this.Pname);
                foreach (var processor in processors)
                {
                    return processor;
                }
            }

            return summary.Processors.FirstOrDefault();
        }
    }
}
