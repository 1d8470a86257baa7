/*
 * Copies a project file to a sibling .bak file before the file is changed. Execute finds the file
 * through GetSourceFilePath, using the info's ModifiedFileItem, and copies it only if the file
 * exists. Any failure is rethrown with the file name in the message.
 */
using Acme.Actions.ActionInfo.Backup;
using Acme.Utils;
using System;
using System.IO;

namespace Acme.Actions.ActionExecutor.Backup
{
	public class BackupActionExecutor : ComponentActionExecutor
	{
		private readonly BackUpActionInfo _backUpActionInfo;

		public BackupActionExecutor(BackUpActionInfo backUpActionInfo)
		{
			_backUpActionInfo = backUpActionInfo;
		}

		public override void Execute(Object project)
		{
			try
			{
				EnvDTE.Project projectNode = project as EnvDTE.Project;
				if (projectNode != null)
				{
					// An empty path comes back when there is no ModifiedFileItem. File.Exists is
					// then false, so the copy is skipped.
					string sourcefilePath = GetSourceFilePath(projectNode);
					if (File.Exists(sourcefilePath))
					{
						// For example, <projectFolder>\main.c becomes <projectFolder>\main.c.bak.
						// The true flag overwrites a backup left by an earlier run.
						string destFilePath = string.Format("{0}.bak", sourcefilePath);
						File.Copy(sourcefilePath, destFilePath, true);
					}
				}
			}
			catch (Exception ex)
			{
				throw new Exception($"Failed to take Back up for the file {_backUpActionInfo.ModifiedFileItem.Name}. {ex.Message}");
			}
		}
		/// <summary>
		/// Resolves the file against the folder that holds the project file. Config files first
		/// have their name mapped through GetRelativeConfigFilePath.
		/// </summary>
		private string GetSourceFilePath(EnvDTE.Project projectNode)
		{
			var projectFolder = Path.GetDirectoryName(projectNode.FullName);
			if (_backUpActionInfo.ModifiedFileItem != null)
			{
				if (_backUpActionInfo.ModifiedFileItem.IsConfigFile)
				{
					return Path.Combine(projectFolder, ((_backUpActionInfo.ModifiedFileItem.Name)).GetRelativeConfigFilePath());
				}
				else
				{
					return Path.Combine(projectFolder, _backUpActionInfo.ModifiedFileItem.Name);
				}
			}
			return string.Empty;
		}
	}
}
