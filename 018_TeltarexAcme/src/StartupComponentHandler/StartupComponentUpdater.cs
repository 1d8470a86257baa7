/*
 * Switches project components to the versions named in a list of action infos. For each entry it
 * finds the project's device component with the same class and group, asks the project component
 * manager for that component's versions and updates to the first one equal to the parsed version.
 * Any exception ends the loop, so later entries are not processed, and it is reported as a warning
 * status when a status service exists.
 */
using Acme.Utils;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Pack;
using System;
using System.Collections.Generic;

namespace Teltarex.Acme.StartupComponentHandler
{
	public class StartupComponentUpdater
	{
		private IEnumerable<StartupComponentActionInfo> _actionInfos;
		private IAcmeProject _project;

		public StartupComponentUpdater(IEnumerable<StartupComponentActionInfo> actionInfos, IAcmeProject project)
		{
			_actionInfos = actionInfos;
			_project = project;
		}

		public void Update()
		{
			try
			{
				UpdateComponents();
			}
			catch (Exception ex)
			{
				var statusService = ATServiceProvider.StatusService;
				if (statusService != null)
				{
					statusService.ReportStatus(new Status(1000, StatusSeverity.Warning, ex.Message));
				}
			}
		}

		/// <summary>
		/// A null or malformed Cversion makes Version.Parse throw, which stops every remaining
		/// entry through the catch in Update.
		/// </summary>
		private void UpdateComponents()
		{
			IProjectComponentManager projectComponentManager = GetProjectComponentManager();
			foreach (var actionInfo in _actionInfos)
			{
				var projectComponent = GetProjectComponent(actionInfo);
				// Entries with no matching component in the project are skipped without a status.
				if (projectComponent != null)
				{
					var componentContexts = projectComponentManager.GetVersions(projectComponent);
					foreach (var componentContext in componentContexts)
					{
						if (componentContext.ComponentVersion.Equals(Version.Parse(actionInfo.Cversion)))
						{
							projectComponentManager.UpdateComponentToSpecificVersion(projectComponent, componentContext, new ComponentActionSetting());
							// Only the first matching version is applied.
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first device component whose class and group both match, or null when none
		/// does.
		/// </summary>
		private IProjectComponent GetProjectComponent(StartupComponentActionInfo actionInfo)
		{
			IProjectComponentManager projectComponentManager = GetProjectComponentManager();
			foreach (var component in projectComponentManager.DeviceComponentsPresentInProject)
			{
				if (component.CClass.Equals(actionInfo.Cclass) && component.CGroup.Equals(actionInfo.Cgroup))
					return component;
			}
			return null;
		}

		private IProjectComponentManager GetProjectComponentManager()
		{
			IPackService packService = ATServiceProvider.PackService;
			// If the project object is not an IProjectHandle, the cast yields null and that null
			// is handed to the pack service.
			IProjectHandle projectHandle = _project.Project.Object as IProjectHandle;
			IProjectComponentManager projectComponentManager = packService.GetProjectComponentManager(projectHandle);
			return projectComponentManager;
		}
	}
}
