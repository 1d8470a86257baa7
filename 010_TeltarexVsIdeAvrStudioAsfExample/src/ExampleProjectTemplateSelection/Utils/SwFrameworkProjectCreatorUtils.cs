/*
 * CanCreateDirectory checks whether a project directory path is usable and creates the directory
 * when it is missing, which is a side effect on disk. It returns false for a missing relative
 * path, for any path starting with a backslash, and when an exception occurs. Exceptions are also
 * reported through the IDE status service when that service is available.
 */
using System;
using System.IO;
using Teltarex.Studio.Services;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils
{
	public static class SwFrameworkProjectCreatorUtils
	{
		public static bool CanCreateDirectory(string dirName)
		{
			var canCreateDirectory = true;
			try
			{
				if (!Directory.Exists(dirName))
				{
					if (Path.IsPathRooted(dirName))
					{
						var isDirectoryCreated = Directory.CreateDirectory(dirName).Exists;
						if (!isDirectoryCreated)
						{
						    canCreateDirectory = false;
						}
					}
					else
					{
						canCreateDirectory = false;
					}
				}
				// This check runs even when the directory already exists, so "\\server\share\proj"
				// always gives false.
				if (dirName.StartsWith("\\"))
				{
					canCreateDirectory = false;
				}
			}
			catch (Exception exception)
			{
				// The result is false whether or not the status service can be obtained.
				var statusReportService = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
				if (statusReportService != null)
				{
					statusReportService.ReportStatus(
						new Status(StatusCode.AsfExampleProjectDirectoryCouldNotBeCreated, StatusSeverity.Error,
							string.Format("Failed to create project directory {0}", exception.Message), exception.InnerException)
					);
				}
				canCreateDirectory = false;
			}
			return canCreateDirectory;
		}
	}
}
