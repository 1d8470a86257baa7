using System;
using System.IO;
using System.Linq;
using Teltarex.Studio.Services;
using Toolchain.XC8ToolchainProvider.XC8Common.DeviceSupport;

namespace Toolchain.XC8ToolchainProvider.XC8Common.ToolchainOptionsHelper
{
	/// <summary>
	/// Finds a device's MDFP folder inside the pack named by the Device_Startup_ROOT environment
	/// variable.
	/// </summary>
	public class XC8MdfpPathProvider
	{
		//User can provide environment variable or Environment/MachineProject contains this setting
		public const string PackPathEnvironmentVariableName = "Device_Startup_ROOT";
		private const string PackRepoDirectoryName = "PackRepoDir";

		//Parsers
		private PDSCParser parser;

		public XC8MdfpPathProvider() : this(new PDSCParser())
		{
		}

		public XC8MdfpPathProvider(PDSCParser parser)
		{
			if (parser == null)
			{
				throw new ArgumentNullException("parser");
			}
			this.parser = parser;
		}

		/// <summary>
		/// Gets the pack path from environment or project settings.
		/// </summary>
		/// <value>
		/// The pack path from enviroment variable.
		/// </value>
		public string PackPathFromEnviromentVariable
		{
			get
			{
				// Read only from the process environment, not from user or machine variables.
				string packPath = Environment.GetEnvironmentVariable(PackPathEnvironmentVariableName, EnvironmentVariableTarget.Process);
				string packPathFromProject = string.Empty;
				if(!string.IsNullOrEmpty(packPath))
				{
					if(Directory.Exists(packPath))
					{
						packPathFromProject = packPath;
					}
					else
					{
						// A path missing on disk is mapped into PackRepoDir using its last three
						// parts.
						packPathFromProject = getPackFromRepo(packPath);
					}		
				}
				return packPathFromProject;
			}
		}

		/// <summary>
		/// Gets the pack root directory from environment
		/// </summary>
		/// <value>
		/// The pack root directory from environment.
		/// </value>
		public static string PackRepoDirectory
		{
			get
			{
				return Environment.GetEnvironmentVariable(PackRepoDirectoryName, EnvironmentVariableTarget.Process);
			}
		}

		/// <summary>
		/// Gets the pack path from packRepoDirectory.
		/// </summary>
		/// <param name="packPathFromProject">The pack path from project.</param>
		/// <returns>MDFP path from pack repo directory</returns>
		private string getPackFromRepo(string packPathFromProject)
		{
			string packPath = string.Empty;

			try
			{
				// E.g. "X\Root\Pack\1.0" gives version "1.0", pack "Pack" and root "Root".
				string version = Path.GetFileName(packPathFromProject);
				string packName = Path.GetFileName(Path.GetDirectoryName(packPathFromProject));
				string rootFolder = Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(packPathFromProject)));

				// With PackRepoDir unset, Path.Combine throws and the catch returns an empty
				// string.
				string combinedPath = Path.Combine(PackRepoDirectory, rootFolder, packName, version);
				if (Directory.Exists(combinedPath))
				{
					packPath = combinedPath;
				}
			}
			catch (Exception ex)
			{
				packPath = string.Empty;
				ATServiceProvider.StatusService.ReportStatus(new Status(17000, StatusSeverity.None,
					string.Format("Unable to retrieve pack path due to exception: {0}", ex.Message)));
			}

			return packPath;
		}



		/// <summary>
		/// Gets the MDFP path for the specified device.
		/// </summary>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="mdfpPath">The.</param>
		/// <returns>True if MDFP path exists otherwise false</returns>
		public virtual bool GetMdfpPath(string deviceName, out string mdfpPath)
		{
			bool status = false;
			mdfpPath = string.Empty;

			if (!string.IsNullOrEmpty(deviceName))
			{
				string packLocation = PackPathFromEnviromentVariable;
				string mdfpDirectory = string.Empty;
				try
				{
					// Parser exceptions are reported; mdfpDirectory stays empty and the method
					// returns false.
					mdfpDirectory = parser.getXC8MetadataFromPDSC(deviceName, GetPDSCPath(packLocation));
				}
				catch
				{
					ATServiceProvider.StatusService.ReportStatus(new Status(17000, StatusSeverity.None, "Unable to parse PDSC"));
				}
				
				if (!string.IsNullOrEmpty(mdfpDirectory))
				{
					// The PDSC name is relative to the pack folder and must exist there to count.
					if (Directory.Exists(Path.Combine(packLocation, mdfpDirectory)))
					{
						mdfpPath = Path.Combine(packLocation,mdfpDirectory);
						status = true;
					}
				}
			}

			return status;
		}

		/// <summary>
		/// Gets the PDSC path in a specified pack path.
		/// </summary>
		/// <param name="packPath">The pack path.</param>
		/// <returns>Full path of the PDSC in a pack</returns>
		private string GetPDSCPath(string packPath)
		{
			string pdscPath = string.Empty;
			if(!string.IsNullOrEmpty(packPath) && Directory.Exists(packPath))
			{
				// Takes the first .pdsc found; enumeration order is set by the file system.
				pdscPath = Directory.EnumerateFiles(packPath, "*.pdsc").FirstOrDefault();
			}
			return pdscPath;
		}
		
		/// <summary>
		/// Determines whether MDFP path exists in the current pack path (environment setting) for the specified device.
		/// </summary>
		/// <param name="deviceName">Name of the device.</param>
		/// <returns>True if MDFP path exists for the device in the current pack.</returns>
		public virtual bool IsMdfpPathExistsForCurrentPack(string deviceName)
		{
			string mdfpPath = string.Empty;

			return GetMdfpPath(deviceName, out mdfpPath);
		}
	}
}
