/*
 * Checks whether a project's AVR device is supported and can open Visual Studio's Tools Options
 * command. The device check reads the project's avrdevice property and looks it up in a static
 * cache. On a miss it asks AsfExtensionManager and stores the answer, so each device name is
 * resolved once.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder
{
	using System;
	using System.Collections.Generic;
	using EnvDTE;
	using Microsoft.VisualStudio;
	using Microsoft.VisualStudio.Shell;
	using Microsoft.VisualStudio.Shell.Interop;
	using Project.Management;
	using DataProvider.DataModel.Scripting;
	using DataProvider.Logging;
	using Properties;

	public static class AppBuilderCompatibility
	{
		private static readonly Dictionary<string, bool> MapDeviceToExistance = new Dictionary<string, bool>();
		
		public static void NavigateToOptionsPage()
		{
			try
			{
				// This is package guid from asf vsix - adv search for packageGuid
				object packageGuid = "6104BBB0-1BD1-4F50-95A5-DD48F8B99E38";
				Guid guidVSStd97 = VSConstants.GUID_VSStandardCommandSet97;

				// Go the options page of asf extension
				IVsUIShell vsShell = Package.GetGlobalService(typeof(SVsUIShell)) as IVsUIShell;
				if (vsShell != null)
				{
					// Posting queues the ToolsOptions command rather than running it at once, with
					// the package guid passed as its argument; any exception is ignored.
					vsShell.PostExecCommand(ref guidVSStd97, (uint)VSConstants.VSStd97CmdID.ToolsOptions, 0, ref packageGuid);
				}
			}
			catch (Exception)
			{
			}
		}
		
		public static bool IsDeviceSupportedByAsf(Project project)
		{
			bool returnValue = false;
			string deviceName = null;
			try
			{
				AvrProjectNode projectNode = project.Object as AvrProjectNode;

				if (projectNode != null)
				{

					deviceName = projectNode.GetProjectPropertyEx("avrdevice");
					
					if (MapDeviceToExistance.ContainsKey(deviceName))
					{
						return MapDeviceToExistance[deviceName];
					}
					else
					{
						string language = projectNode.GetProjectPropertyEx("Language");
						returnValue = AsfExtensionManager.Instance.IsMcuSupported(deviceName);
						if (!returnValue)
						{
							// The warning is logged only for projects that are not assembly; a
							// null language counts as non-assembly, and the comparison ignores
							// case.
							if (language == null || !language.ToLower().Equals("assembly"))
							{
								Logger.LogMessage(MessageCategory.Warning,
										string.Format(Resources.DeviceInProjectNotSupported,
									deviceName,
									projectNode.ProjectName));
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				// If the exception came before a device name was read, false is returned and
				// nothing is cached; otherwise the warning is logged and the result so far is
				// cached below.
				if (string.IsNullOrEmpty(deviceName))
				{
					return false;
				}
				else
				{
					Logger.LogMessage(MessageCategory.Warning,
					string.Format(Resources.DeviceInProjectNotSupported, deviceName, e.Message), e.InnerException);
				}
			}
			// A project whose Object is not an AvrProjectNode leaves deviceName null, so it gets
			// false without a cache entry.
			if (deviceName != null)
				MapDeviceToExistance.Add(deviceName, returnValue);
			return returnValue;
		}
	}
}
