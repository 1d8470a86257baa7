using Teltarex.Studio.Services;
using System;
using System.IO;
using System.Xml;

namespace Toolchain.XC8ToolchainProvider.XC8Common.DeviceSupport
{
	/// <summary>
	/// Reads the xc8 extension name for a device from a pack PDSC file.
	/// </summary>
	public class PDSCParser
	{
		/// <summary>
		/// Gets the XC8 name attribute from PDSC file, which represents the MDFP path for the given device.
		/// </summary>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="pdscPath">The PDSC path.</param>
		/// <returns>XC8 MDFP Path</returns>
		public virtual string getXC8MetadataFromPDSC(string deviceName,string pdscPath)
		{
			if(deviceName == null || deviceName == string.Empty)
			{
				throw new ArgumentException("Please provide a valid device name");
			}

			// An invalid path throws rather than returning an empty string.
			if(pdscPath == null || pdscPath == string.Empty || !File.Exists(pdscPath))
			{
				throw new ArgumentException("Please provide a valid pdsc path");
			}

			string mdfpPath = string.Empty;
			/*
			package
			  |`-devices
			     |-family 
			        |-device       Dname==deviceName            
			           |-environment  name==microchip             
			              |-extension 
			                  |-xc8 name==mdfpPath
			
			*/
			string xpath = "//package/devices/family/device[@Dname=" + toXPathLiteral(deviceName) + "]/environment[@name='microchip']/mchp:extension/mchp:xc8/@name";
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				// No resolver, so external DTDs and entities are not loaded.
				xmlDoc.XmlResolver = null;
				xmlDoc.Load(pdscPath);
				XmlNamespaceManager ns = new XmlNamespaceManager(xmlDoc.NameTable);
				// The mchp prefix must map to the namespace the PDSC extension elements use, or
				// nothing matches.
				ns.AddNamespace("mchp", "http://crownking/pack-device-microchip-extension");
				XmlNode node = xmlDoc.SelectSingleNode(xpath, ns);
				if (node != null)
				{
					mdfpPath = node.Value;
				}
			}
			catch(Exception ex)
			{
				(Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService).ReportStatus(new Status(17000, 
					StatusSeverity.Error, "Failed to load pdsc file, please provide valid pdsc file full path"));
			}

			return mdfpPath;
		}

		private static string toXPathLiteral(string value)
		{
			if (!value.Contains("'"))
			{
				return "'" + value + "'";
			}
			if (!value.Contains("\""))
			{
				return "\"" + value + "\"";
			}
			// Both quote types present: concat joins pieces, e.g. a'b"c becomes concat('a', "'",
			// 'b"c').
			return "concat('" + value.Replace("'", "', \"'\", '") + "')";
		}
	}
}
