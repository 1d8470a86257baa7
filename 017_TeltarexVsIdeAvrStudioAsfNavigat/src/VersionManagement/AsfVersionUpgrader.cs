/*
 * Moves a project's framework module selection from its current framework version to a target
 * version. The constructor snapshots the selected modules and the board id. Upgrade first finds
 * selected modules absent from the target distribution and lets an optional callback cancel. Then,
 * on the WPF dispatcher, it removes the board and modules using the current version's
 * distribution, switches the version text and refreshes help links. Finally it re-adds the board
 * and modules from the target distribution. Progress goes to the UpgradeLogger and to events
 * raised at each stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement
{
    using Project = EnvDTE.Project;
	public class AsfVersionUpgrader
	{
		private readonly AsfProject projectNode;
		/// <summary>
		/// Receives the missing modules and returns true to go on. When this is null the upgrade
		/// proceeds without asking.
		/// </summary>
		private Func<IEnumerable<Module>, bool> CanUpgradeWithMissingModules;
		private readonly string contentId;
		/// <summary>
		/// Read once at construction so the same board can be looked up again after the project's
		/// version text has changed.
		/// </summary>
		private readonly string _selectedBoardId;
		private UpgradeLogger upgradeLogger;

		/// <summary>
		/// Snapshot of the selection taken before anything is removed. The missing-module check,
		/// the removal and the re-adding all work from this same list.
		/// </summary>
		private readonly IEnumerable<Module> selectedModules;

		public AsfVersionUpgrader(AsfProject projectNode, Func<IEnumerable<Module>, bool> canUpgradeWithMissingModules, UpgradeLogger upgradeLogger, string contentId)
		{
			this.projectNode = projectNode;
			this.contentId = contentId;
			this.selectedModules = this.projectNode.GetSelectedModules(contentId);
			this.CanUpgradeWithMissingModules = canUpgradeWithMissingModules;
			this.upgradeLogger = upgradeLogger;
			this._selectedBoardId = this.projectNode.GetBoardId();
		}

		public void Upgrade(AsfVersion targetVersion)
		{
			try
			{
				this.upgradeLogger.Log("Upgrading of project started.");
				if (NoModulesSelectedInProject())
				{
					this.upgradeLogger.Log("No modules found in project. Nothing to upgrade.");
					return;
				}

				IEnumerable<Module> missingModules = GetMissingModules(targetVersion);
				this.upgradeLogger.LogMissingModules(missingModules);
				// The upgrade stops only when all three hold: some modules are missing, a callback
				// is set, and the callback returns false.
				if (missingModules.Any() && CanUpgradeWithMissingModules != null && !CanUpgradeWithMissingModules(missingModules))
				{
					this.upgradeLogger.Log("User chose to cancel because of missing modules.Skipping upgrade.");
					return;
				}

				// Captured before the dispatcher block because UpdateAsfVersion overwrites it, and
				// removal must use the old version's distribution.
				string currentVersion = this.projectNode.GetAsfVersionText();

				// Invoke runs the block synchronously on the UI thread. An exception thrown inside
				// reaches the catch below, which logs it and rethrows.
				System.Windows.Application.Current.Dispatcher.Invoke(() =>
				{
					// The order matters. GetBoardTemplate reads the project's current version
					// text, so the board is removed before the version switch (old distribution)
					// and added after it (new distribution).
					this.RemoveBaord();
					RemoveModulesForCurrentVersion(currentVersion);

					UpdateAsfVersion(targetVersion);
					UpdateHelp();

					this.AddBoard();
					AddModulesForTargetVersion(targetVersion);

				EnvDTE.Project project = ((Microsoft.VisualStudio.Project.HierarchyNode)this.projectNode.Node).ProjectMgr as EnvDTE.Project;
				if (project != null && project.Object != null && project.Object is AvrProjectNode)
				{
					(project.Object as AvrProjectNode).OnInvalidateItems((project.Object as AvrProjectNode));
				}
					return;
				});

				this.upgradeLogger.Log("Project upgrade complete");
			}
			catch (Exception ex)
			{
				// Logs the full exception text; the bare throw keeps the original stack trace.
				this.upgradeLogger.Log("Project upgrade failed with error: " + ex.ToString());
				throw;
			}
		}

		/// <summary>
		/// Started and Completed are paired through try/finally, so listeners see Completed even
		/// when removal throws.
		/// </summary>
		private void RemoveModulesForCurrentVersion(string version)
		{
			try
			{
				RaiseRemoveModulesFromPreviousVersionStarted();

				DoActionsForDistribution(projectNode.GetAsfDistribution(version, contentId),
					presenter => presenter.RemoveModuleFromSelection,
					upgradeLogger.LogModulesToBeRemoved);
			}
			finally
			{
				RaiseRemoveModulesFromPreviousVersionCompleted();
			}
		}

		private void AddModulesForTargetVersion(AsfVersion targetVersion)
		{
			try
			{
				RaiseAddModulesInNewVersionStarted();

				AsfDistribution distribution = AsfDistributionManager.Instance.GetVersion(contentId, targetVersion.VersionText);

				DoActionsForDistribution(distribution,
					presenter => presenter.AddModuleToSelection,
					upgradeLogger.LogModulesToBeAdded);
			}
			finally
			{
				RaiseAddModulesInNewVersionCompleted();
			}
		}

		/// <summary>
		/// Builds a module selection presenter over the distribution's MCU module store for the
		/// project's device and toolchain, then initializes it. presenterAction selects either the
		/// add or the remove operation. That operation is applied to a map of module id to
		/// distribution content id built from the snapshot. Option values are then set, the planned
		/// action groups are logged, and the operations run synchronously. Their status is
		/// forwarded to OperationStatusChanged.
		/// </summary>
		private void DoActionsForDistribution(AsfDistribution distribution,
			Func<ModuleSelectionWizardPresenter, Action<Dictionary<string, string>>> presenterAction,
			Action<IEnumerable<ModuleSelectionActionGroupInfo>> conversionLogAction)
		{
			var project = projectNode.GetEnvDteProject();
			ModuleSelectionWizardPresenter presenter = new ModuleSelectionWizardPresenter(project, null,
			distribution.GetMcuModuleStore(project.GetDeviceName(), project.GetToolchain(), project));

			presenter.Initialize();

			var action = presenterAction.Invoke(presenter);

			Dictionary<string, string> moduleContentIdDictionary = new Dictionary<string, string>();
			foreach (Module module in selectedModules)
			{
				// The indexer assignment means a repeated module id keeps the last content id
				// instead of throwing.
				moduleContentIdDictionary[module.Id] = module.AsfDistribution.ContentId;
			}

			action(moduleContentIdDictionary);
			presenter.SetOptionValuesForSelectedModules(distribution.ContentId);

			conversionLogAction(presenter.ExecutionGroupEntities);

			presenter.ExecuteOperationsSync((sender, args) => this.RaiseOperationStatusChanged(args));
		}

		private void UpdateAsfVersion(AsfVersion targetVersion)
		{
			this.projectNode.SetAsfVersionText(targetVersion.VersionText);
			RaiseAsfVersionUpdated();
		}

		/// <summary>
		/// Runs only for projects with a project id. It copies the help URL and path from the
		/// matching example project. The config is written back only when that example is found.
		/// </summary>
		private void UpdateHelp()
		{
			if (!String.IsNullOrWhiteSpace(this.projectNode.GetProjectId()))
			{
				ProjectFrameworkConfig projectFrameworkConfig = this.projectNode.GetProjectFrameworkConfig();
				ProjectTemplateData projectTemplateData = GetExampleProjectTemplateData(projectFrameworkConfig);

				if (projectTemplateData != null)
				{
					projectFrameworkConfig.HelpFileUrl = projectTemplateData.HelpUrl;
					projectFrameworkConfig.HelpFilePath = projectTemplateData.HelpPath;

					ProjectFrameworkConfigWriter.Write(projectFrameworkConfig, this.projectNode.GetEnvDteProject());
				}
			}
		}

		private ProjectTemplateData GetExampleProjectTemplateData(ProjectFrameworkConfig projectFrameworkConfig)
		{
			// Any exception during the lookup yields null, so the help settings are simply left
			// unchanged.
			try
			{
				if (projectFrameworkConfig != null && projectFrameworkConfig.ProjectInfo != null)
				{
					// The distribution is chosen by the project info's own ContentId, not by the
					// upgrader's contentId.
					AsfDistribution asfDistribution = projectNode.GetEnvDteProject().GetAsfDistribution(projectFrameworkConfig.ProjectInfo.ContentId);
					if (asfDistribution != null)
					{
						return asfDistribution.GetExampleProject(projectFrameworkConfig.ProjectInfo.Id);
					}
				}
			}
			catch (Exception) 
			{ }

			return null;
		}

		private bool NoModulesSelectedInProject()
		{
			return !selectedModules.Any();
		}

		private IEnumerable<Module> GetMissingModules(AsfVersion newVersion)
		{
			RaiseCheckingForMissingModules();

			AsfDistribution newVersionDistribution = AsfDistributionManager.Instance.GetVersion(contentId, newVersion.VersionText);
			var appBuilderContext = AppBuilderContext.CurrentProvider;
			EnvDTE.Project project = projectNode.GetEnvDteProject();

			IEnumerable<Module> modulesInNewVersion = newVersionDistribution.GetModules(project.GetDeviceName(), project.GetToolchain(), project);

			// A module counts as missing when its Id is absent from the target module list. For
			// example, selected {A, B} against target {A, C} gives {B}. The query is deferred, so
			// it is re-evaluated each time the result is enumerated.
			var missingModules = selectedModules.Where(module => !modulesInNewVersion.Any(newVersionModule => newVersionModule.Id == module.Id));
			return missingModules;
		}

		/// <summary>
		/// If the stored board exists for the device in the current version's distribution,
		/// BoardManager removes its actions and the removed groups are logged.
		/// </summary>
		private void RemoveBaord()
		{

			Board currentBoard = GetBoardTemplate();
			if (null != currentBoard)
			{

				BoardManager boardManager = new BoardManager(this.projectNode.GetEnvDteProject(), currentBoard, ModuleSelectionActionType.Remove);
				boardManager.ExecuteActions(false);

				this.upgradeLogger.LogModulesToBeRemoved(boardManager.ActionGroupInfos);
			}

		}

		private void AddBoard()
		{
			Board currentBoard = GetBoardTemplate();
			if (null != currentBoard)
			{
				BoardManager boardManager = new BoardManager(this.projectNode.GetEnvDteProject(), currentBoard, ModuleSelectionActionType.Add);
				boardManager.ExecuteActions(false);

				this.upgradeLogger.LogModulesToBeAdded(boardManager.ActionGroupInfos);
			}
		}

		private Board GetBoardTemplate()
		{
			// A null stored board id matches no board, so both board steps are skipped.
			return this.projectNode.GetAsfDistribution(projectNode.GetAsfVersionText(), contentId).GetBoardsForDevice(projectNode.Device).
				FirstOrDefault(projectTemplateData => projectTemplateData.Id.Equals(this._selectedBoardId));
		}

		public event FrameworkOperationExecutionStatusChangedEventHandler OperationStatusChanged;
		public void RaiseOperationStatusChanged(FrameworkWizardOperationExecutionStatusEventArgs eventargs)
		{
			// The handler is copied to a local so that an unsubscribe between the null check and
			// the call cannot cause a null invocation; the other Raise methods follow the same
			// pattern.
			FrameworkOperationExecutionStatusChangedEventHandler handler = this.OperationStatusChanged;

			if (null != handler)
			{
				handler(this, eventargs);
			}
		}

		public event EventHandler<EventArgs> CheckingForMissingModules;
		private void RaiseCheckingForMissingModules()
		{
			EventHandler<EventArgs> handler = this.CheckingForMissingModules;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<EventArgs> RemoveModulesFromPreviousVersionStarted;
		private void RaiseRemoveModulesFromPreviousVersionStarted()
		{
			EventHandler<EventArgs> handler = this.RemoveModulesFromPreviousVersionStarted;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<EventArgs> RemoveModulesFromPreviousVersionCompleted;
		private void RaiseRemoveModulesFromPreviousVersionCompleted()
		{
			EventHandler<EventArgs> handler = this.RemoveModulesFromPreviousVersionCompleted;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Raised right after the version text is written, before help, board and modules are
		/// updated.
		/// </summary>
		public event EventHandler<EventArgs> AsfVersionUpdated;
		private void RaiseAsfVersionUpdated()
		{
			EventHandler<EventArgs> handler = this.AsfVersionUpdated;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<EventArgs> AddModulesInNewVersionStarted;
		private void RaiseAddModulesInNewVersionStarted()
		{
			EventHandler<EventArgs> handler = this.AddModulesInNewVersionStarted;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public event EventHandler<EventArgs> AddModulesInNewVersionCompleted;
		private void RaiseAddModulesInNewVersionCompleted()
		{
			EventHandler<EventArgs> handler = this.AddModulesInNewVersionCompleted;

			if (null != handler)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}
