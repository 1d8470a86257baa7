/*
 * Caches WPF bitmaps for device series and keyword icons, built once in the static constructor
 * from relative resource URIs. Lookups ignore case. A keyword without its own image gets the
 * generic keyword icon, while an unmatched device series gets null. An exception from
 * PopulateDeviceSeriesImages is not caught, so it surfaces as a TypeInitializationException on
 * first use of the class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils
{
	public static class ImageMapper 
	{
		private static readonly IDictionary<string, BitmapImage> _deviceSeriesImageLookup;
		private static readonly IDictionary<string, BitmapImage> _keywordImageLookup;

		/// <summary>
		/// Each row maps a keyword name in column 0 to a file in Resources/Keywords in column 1;
		/// for example "I/O" maps to "IO.png".
		/// </summary>
		private static readonly string[,] _keywordImageList = new[,]{
				{"Accelerometer", "Accelerometer.png"},
				{"Audio", "Audio.png"},
				{"Bluetooth", "Bluetooth.png"},
				{"Clocks", "Clocks.png"},
				{"Communication", "Communication.png"},
				{"CPU", "CPU.png"},
				{"Cryptography", "Cryptography.png"},
				{"Display", "Display.png"},
				{"DSP", "DSP.png"},
				{"Encryption", "Encryption.png"},
				{"Ethernet", "Ethernet.png"},
				{"Graphics", "Graphics.png"},
				{"I/O", "IO.png"},
				{"Interrupt", "Interrupts.png"},
				{"Memory", "Memory.png"},
				{"OS", "OS.png"},
				{"Storage", "Storage.png"},
				{"Timers", "Timers.png"},
				{"Touch", "Touch.png"},
				{"USB", "USB.png"},
				{"Watchdog", "Watchdog.png"},
				{"Wireless", "Wireless.png"},
				{"Digital signal processing", "Digital.png"},
				{"Peripheral Event System", "Event.png"},
				{"Sensors", "Sensors.png"},
			};

		public static BitmapImage ImageKeyword { get; private set; }
		public static BitmapImage ImageProject { get; private set; }

		static ImageMapper()
		{
			// With the case-insensitive comparer, "usb" finds the "USB" entry.
			_deviceSeriesImageLookup = new Dictionary<string, BitmapImage>(StringComparer.InvariantCultureIgnoreCase);
			_keywordImageLookup = new Dictionary<string, BitmapImage>(StringComparer.InvariantCultureIgnoreCase);

			ImageKeyword = new BitmapImage(new Uri("../../../Resources/Keyword.ico", UriKind.Relative));
			ImageProject = new BitmapImage(new Uri("../../../Resources/ExampleProject.png", UriKind.Relative));

			PopulateDeviceSeriesImages();
			PopulateKeywordImages();
		}

		public static BitmapImage GetKeywordImage(string keywordName)
		{
			BitmapImage returnValue = null;
			try
			{
				// An empty or unknown keyword gets the generic ImageKeyword; an exception leaves
				// the null default.
				if (!string.IsNullOrEmpty(keywordName) && _keywordImageLookup.ContainsKey(keywordName))
				{
					return _keywordImageLookup[keywordName];
				}
				returnValue = ImageKeyword;
			
			}
            catch
            {
            }
			return returnValue;
		}

		public static BitmapImage GetDeviceSeriesImage(ExampleProjectTemplateConfigurationInfo exampleProjectTemplate)
		{
			BitmapImage returnValue = null;

			try
			{
				// A null template or null metadata throws here and is caught, giving null. The
				// device name and the series must both be non-empty, and there is no generic
				// fallback image.
				var deviceName = exampleProjectTemplate.TemplateMetadata.Device;
				var deviceSeriesName = exampleProjectTemplate.TemplateMetadata.DeviceSeries;
				if (!string.IsNullOrEmpty(deviceName) && !string.IsNullOrEmpty(deviceSeriesName) && _deviceSeriesImageLookup.ContainsKey(deviceSeriesName))
				{
					return _deviceSeriesImageLookup[deviceSeriesName];
				}
			}
            catch
            {
            }

			return returnValue;
		}

		private static void PopulateDeviceSeriesImages()
		{
		    foreach (var deviceSeriesName in ExampleProjectTemplateInfoProvider.DeviceSeriesList)
		    {
		        // The file is named after the series, so series "xmegaa" gives
		        // "../../../Resources/DeviceSeries/xmegaa.png". A repeated series name overwrites
		        // the earlier entry.
		        var deviceSeriesImageRelativeUri = string.Format("../../../Resources/DeviceSeries/{0}.png", deviceSeriesName);
				_deviceSeriesImageLookup[deviceSeriesName] = new BitmapImage(new Uri(deviceSeriesImageRelativeUri, UriKind.Relative));
			}
		}

		private static void PopulateKeywordImages()
		{
			try
			{   
				// GetUpperBound(0) is the last row index, 24 for the 25 rows, so `<=` visits every
				// row. If one row fails, the rows already added stay in the lookup and a warning
				// is logged.
				for (var i = 0; i <= _keywordImageList.GetUpperBound(0); ++i)
				{
					var keywordName = _keywordImageList[i, 0];
					var keywordImageUrl = string.Format("../../../Resources/Keywords/{0}", _keywordImageList[i, 1]);
					_keywordImageLookup[keywordName] = new BitmapImage(new Uri(keywordImageUrl, UriKind.Relative));
				}
			}
			catch (Exception exception)
			{
				Logger.LogMessage(MessageCategory.Warning, string.Format("Failed to get information on images for keywords in example projects. {0}", exception.Message), exception.InnerException);
			}
		}
	}
}
