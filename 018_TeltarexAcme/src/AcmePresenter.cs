/*
 * Builds the ordered action list for importing or reconfiguring a CMSIS pack in a project.
 * ComputeActions updates the env_conf files, then collects backup, remove and add actions.
 * GetFilteredComponentActionInfos drops what SkipAction rejects and merges the per-folder include
 * additions and removals into one aggregate action each.
 */
using System.Collections.Generic;
using System.Linq;
using Acme.Actions;
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.ActionInfo.Remove;
using Acme.Actions.Toolchain.EnvConfig;
using Acme.DataModel.Model;
using Acme.Utils;
using Acme.Utils.StatusLogger;

namespace Teltarex.Acme
{
	public class AcmePresenter
	{
		/// <summary>
		/// Only newCmsisPackInfo is required: its device name is read here, so passing null fails
		/// at once.
		/// </summary>
		public AcmePresenter(CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo = null, bool isReconfiguration = false, IAcmeProject project = null, ModifiedFileListModel modifiedFileListModel = null, bool backUpOverWrittenFiles = false)
		{
			_deviceDetails = new DeviceDetails(newCmsisPackInfo.DeviceName);
			_isReconfiguration = isReconfiguration;
			_project = project;
			_modifiedFileListModel = modifiedFileListModel;
			_backUpOverWrittenFiles = backUpOverWrittenFiles;
			_oldCmsisPackInfo = oldCmsisPackInfo;
			_newCmsisPackInfo = newCmsisPackInfo;
		}

		/// <summary>
		/// Recomputed on every read, so each access also reruns the env_conf update in
		/// ComputeActions.
		/// </summary>
		public List<IComponentActionInfo> AllActionInfos => ComputeActions().ToList();

		public List<IComponentActionInfo> GetFilteredComponentActionInfos()
		{
			List<IComponentActionInfo> actionInfos = new List<IComponentActionInfo>();
			// Sets collapse duplicates: two include actions for the same folder give a single
			// path.
			HashSet<string> includeFoldersToAdd = new HashSet<string>();
			HashSet<string> includeFoldersToRemove = new HashSet<string>();

			foreach (IComponentActionInfo componentActionInfo in AllActionInfos)
			{
				if (SkipAction(componentActionInfo))
					continue;

				// Include and remove-include actions are held back here and come out only through
				// the two aggregate actions.
				if (componentActionInfo is IncludeActionInfo includeActionInfo)
					includeFoldersToAdd.Add(includeActionInfo.IncludeFolderPath);
				else if (componentActionInfo is RemoveIncludeActionInfo removeActionInfo)
					includeFoldersToRemove.Add(removeActionInfo.IncludeFolderPath);
				else
					actionInfos.Add(componentActionInfo);
			}

			// Both aggregates are appended even when empty, removals before additions, so the
			// result always has at least two entries.
			var removeIncludeAllActionInfo = new RemoveIncludeAllActionInfo { IncludeFolderPaths = includeFoldersToRemove.ToList() };
			actionInfos.Add(removeIncludeAllActionInfo);

			var includeAllActionInfo = new IncludeAllActionInfo { IncludeFolderPaths = includeFoldersToAdd.ToList() };
			actionInfos.Add(includeAllActionInfo);

			return actionInfos;
		}

		private IEnumerable<IComponentActionInfo> ComputeActions()
		{
			EnvConfFilesHandler envConfFilesHandler = new EnvConfFilesHandler(_project, _newCmsisPackInfo, _oldCmsisPackInfo, _isReconfiguration);
			envConfFilesHandler.UpdateEnvConfDuringImport();

			List<IComponentActionInfo> actionInfos = new List<IComponentActionInfo>();
			// Backups are added only when requested and a modified-file model exists. They go
			// first in the list, so the executor runs them before the remove and add actions.
			if (_backUpOverWrittenFiles && _modifiedFileListModel != null)
				actionInfos.AddRange(AcmeActionBuilder.ComputeBackupActions(_modifiedFileListModel.FileListToOverwrite));

			actionInfos.AddRange(AcmeActionBuilder.ComputeRemoveActions(_oldCmsisPackInfo, _newCmsisPackInfo));
			actionInfos.AddRange(AcmeActionBuilder.ComputeAddActions(_newCmsisPackInfo, _oldCmsisPackInfo, _deviceDetails, _isReconfiguration, _project));

			return actionInfos;
		}

		/// <summary>
		/// Skipping applies only during reconfiguration with a modified-file model. In that case an
		/// action is dropped when the name of the file it touches is in FileListToKeep.
		/// </summary>
		private bool SkipAction(IComponentActionInfo componentActionInfo)
		{
			if (_modifiedFileListModel == null || !_isReconfiguration)
				return false;

			// Check for SkipAction on respective action with a specific behavior
			if (componentActionInfo is ImportActionInfo)
			{
				ImportActionInfo importActionInfo = componentActionInfo as ImportActionInfo;

				if (_modifiedFileListModel.FileListToKeep.Any(x => importActionInfo.File.Name == x.Name))
					return true;
			}

			if (componentActionInfo is RemoveFileActionInfo)
			{
				RemoveFileActionInfo removeInfo = componentActionInfo as RemoveFileActionInfo;

				if (_modifiedFileListModel.FileListToKeep.Any(x => x.Name == removeInfo.AcmeFile.Name))
					return true;
			}

			// Skip File copy as File Already Existing on Project
			if (componentActionInfo is FileCopyActionInfo)
			{
				FileCopyActionInfo fileCopyInfo = componentActionInfo as FileCopyActionInfo;

				// Only the TeltarexStart.env_conf copy checks the keep list; every other file copy
				// proceeds.
				if (fileCopyInfo.FileName == "TeltarexStart.env_conf")
				{
					if (_modifiedFileListModel.FileListToKeep.Any(x => x.Name == fileCopyInfo.FileName))
						return true;
				}
			}

			// Skip Add toolchain Info 
			if (componentActionInfo is AddToolchainActionInfo)
			{
				// Keeping that env_conf file also suppresses every toolchain addition.
				if (_modifiedFileListModel.FileListToKeep.Any(x => x.Name == "TeltarexStart.env_conf"))
					return true;
			}

			return false;
		}

		private readonly ModifiedFileListModel _modifiedFileListModel;
		private readonly bool _backUpOverWrittenFiles;
		private readonly IAcmeProject _project;
		private readonly CmsisPackInfo _oldCmsisPackInfo;
		private readonly CmsisPackInfo _newCmsisPackInfo;
		private readonly bool _isReconfiguration;
		private readonly DeviceDetails _deviceDetails;
	}
}
