/*
 * Reads the custom distribution setting, a comma-separated list of base paths, from the IDE
 * options and turns it into a list of directories. For each directory it reads the extension.xml
 * there for a uuid and version; GetCustomDistributionData calls GetCustomDistributionPaths, which
 * calls GetCustomDistributionCsv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
	public class CustomDistributionSettings
	{
		public static string GetCustomDistributionCsv()
		{
			var csv = ((EnvDTE.DTE)Package.GetGlobalService(typeof(EnvDTE.DTE))).Properties["Teltarex Software Framework", "Custom Distribution Settings"].Item("AsfDistributionBasePath").Value;
			// A null property value becomes an empty string, so callers never get null.
			if (csv != null)
				return csv.ToString();
			else
				return string.Empty;
		}

		public static bool IsCustomDistributionOptionSet()
		{
			return !string.IsNullOrEmpty(GetCustomDistributionCsv());
		}

		public static IEnumerable<string> GetCustomDistributionPaths()
		{
			// Example: "C:\a, D:\b" gives "C:\a" and "D:\b"; an empty setting gives one empty
			// entry.
			var enumerable = from c in GetCustomDistributionCsv().Split(',') select c.Trim();
			return enumerable.ToList();
		}

		public static IEnumerable<Tuple<string, string, string>> GetCustomDistributionData()
		{
			IEnumerable<string> csv = GetCustomDistributionPaths();
			List<Tuple <string, string, string>> list = new List<Tuple<string, string, string>>();
			foreach (string distributionDir in csv)
			{
				string extensionFilePathname = Path.Combine(distributionDir, @"extension.xml");
				DataProvider.DataModel.Distribution.ExtensionXmlParser extensionXml = new DataProvider.DataModel.Distribution.ExtensionXmlParser(extensionFilePathname);
				// Item1 is the directory, Item2 the uuid, Item3 the version.
				Tuple<string, string, string> tuple = new Tuple<string, string, string>(distributionDir, extensionXml.Uuid, extensionXml.Version);
				list.Add(tuple);
			}
			return list;
		}
	}
}
