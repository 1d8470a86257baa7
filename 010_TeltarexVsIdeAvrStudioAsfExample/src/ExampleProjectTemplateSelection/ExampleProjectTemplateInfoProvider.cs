/*
 * Builds WPF pack URIs for device-series icons in two sizes, a 32x32 set and a smaller default
 * set, from a fixed list of series names. Each size has its own dictionary, filled from
 * DeviceSeriesList on the first lookup for that size and keyed without regard to case, so "sam4s"
 * finds the "SAM4S" entry. A null, empty or unknown series gives an empty string for the 32x32
 * lookup and a generic example-project icon for the small lookup.
 */
using System.Collections.Generic;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection
{
    public static class ExampleProjectTemplateInfoProvider
    {
        /// <summary>
        /// Source of keys for both dictionaries; it is read only while a dictionary is still empty,
        /// so entries changed after the first lookup of a size don't reach that size's dictionary.
        /// </summary>
        internal static string[] DeviceSeriesList = new[]
        {
            "SAM3S",
            "SAM3SD",
            "SAM3N",
            "SAM3U",
            "SAM3X",
            "SAM3A",
            "SAM4S",
            "SAM4L",
            "SAM4E",
            "SAM4C",
            "SAM4N",
            "SAM4CP",
            "SAMD20",
            "SAMD21",
            "SAMR21",
            "SAMG",
            "SAML21",
            "UC3A3",
            "UC3A3_A4",
            "UC3A",
            "UC3B",
            "UC3C",
            "UC3D",
            "UC3L",
            "XMEGAA",
            "XMEGAB",
            "XMEGAC",
            "XMEGAD",
            "XMEGAE",
            "XMEGAAU",
            "MEGA"
        };

        /// <summary>
        /// Both lookups ignore case, so callers may pass series names in any casing.
        /// </summary>
        private static readonly IDictionary<string, string> DeviceSeriesImageUrlLookup = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);
        private static readonly IDictionary<string, string> DeviceSeries16x16ImageUrlLookup = new Dictionary<string, string>(System.StringComparer.InvariantCultureIgnoreCase);

        public static string GetDeviceSeriesImageUrl(string deviceSeries)
        {
            var imageUrl = string.Empty;
            // Fills the dictionary on the first call; later calls find a non-zero count and skip
            // this.
            if (DeviceSeriesImageUrlLookup.Count == 0)
            {
                PopulateDeviceSeriesImageUrls();
            }

            // Returned before the lookup because Dictionary.ContainsKey throws
            // ArgumentNullException on a null key.
            if (string.IsNullOrEmpty(deviceSeries))
            {
                return imageUrl;
            }
            if (DeviceSeriesImageUrlLookup.ContainsKey(deviceSeries))
            {
                imageUrl = DeviceSeriesImageUrlLookup[deviceSeries];
            }
            return imageUrl;
        }

        public static string Get16x16DeviceSeriesImageUrl(string deviceSeries)
        {
            // Fallback icon kept when the series is null, empty or not in the list.
            var imageUrl = "pack://application:,,,/Asf.ExampleProject;component/Resources/ExampleProject.png";
            if (DeviceSeries16x16ImageUrlLookup.Count == 0)
            {
                PopulateDeviceSeries16x16ImageUrls();
            }

            if (string.IsNullOrEmpty(deviceSeries))
            {
                return imageUrl;
            }

            if (DeviceSeries16x16ImageUrlLookup.ContainsKey(deviceSeries))
            {
                imageUrl = DeviceSeries16x16ImageUrlLookup[deviceSeries];
            }
            return imageUrl;
        }

        private static void PopulateDeviceSeriesImageUrls()
        {
            foreach (var item in DeviceSeriesList)
            {
                // For "SAM4S" this yields ".../Resources/DeviceSeries/32x32/sam4s.png"; the file
                // names are the series names in lower case.
                var imageUrl = $"pack://application:,,,/Asf.ExampleProject;component/Resources/DeviceSeries/32x32/{item.ToLower()}.png";
                DeviceSeriesImageUrlLookup[item] = imageUrl;
            }
        }

        private static void PopulateDeviceSeries16x16ImageUrls()
        {
            foreach (var item in DeviceSeriesList)
            {
                // Small icons sit directly under DeviceSeries with no size folder, e.g.
                // ".../DeviceSeries/samd21.png".
                var imageUrl = $"pack://application:,,,/Asf.ExampleProject;component/Resources/DeviceSeries/{item.ToLower()}.png";
                DeviceSeries16x16ImageUrlLookup[item] = imageUrl;
            }
        }
    }
}
