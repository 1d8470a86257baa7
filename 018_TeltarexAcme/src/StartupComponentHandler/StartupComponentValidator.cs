/*
 * Builds one StartupComponentActionInfo per default component, the type StartupComponentUpdater
 * consumes, by finding the version the generator requires and classifying it against the installed
 * packs. For each class and group pair it reads the required version from the generator's
 * conditions, then ValidateComponent tries four cases in order: no version or found in the latest
 * pack, exact version installed, some other version installed, nothing installed. The last case
 * throws and aborts the whole validation. Other failures are reported as a warning status and the
 * entries built so far are returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acme.PackManager.Exceptions;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Pack;
using Acme.PackManager.PackDistribution;
using Acme.PackManager;
using QueryConditionType = Acme.PackManager.QueryConditionType;

namespace Teltarex.Acme.StartupComponentHandler
{
	public class StartupComponentValidator
	{
		private string _deviceName;
		private string _generatorId;

		public StartupComponentValidator(string deviceName, string generatorId)
		{
			_deviceName = deviceName;
			_generatorId = generatorId;
		}

		public List<StartupComponentActionInfo> ValidateStartupComponentsVersion()
		{
			List<StartupComponentActionInfo> actionInfos = new List<StartupComponentActionInfo>();
			try
			{
				foreach (var component in Helper.DefaultComponents)
				{
					// Null when the generator's conditions do not name this class and group;
					// ValidateComponent then classifies it as latest.
					var cVersion = GetComponentVersion(component.Item1, component.Item2);
					var attribDic = new Dictionary<QueryConditionType, string>
					{
						{ QueryConditionType.Class, component.Item1},
						{ QueryConditionType.Group, component.Item2 },
						{ QueryConditionType.Version, cVersion},
						{ QueryConditionType.TargetDeviceName, _deviceName}
					};
					var actionInfo = ValidateComponent(attribDic);
					actionInfos.Add(actionInfo);
				}
			}
			catch (AtzipVersionNotInstalledException ex)
			{
				// A component missing from the PC is passed to the caller rather than reported, so
				// no partial list is returned in that case.
				throw ex;
			}
			catch (Exception ex)
			{
				var statusService = ATServiceProvider.StatusService;
				if (statusService != null)
				{
					statusService.ReportStatus(new Status(1000, StatusSeverity.Warning, ex.Message));
				}
			}
			return actionInfos;
		}

		/// <summary>
		/// The dictionary must hold Class, Group and Version keys, or the indexers throw
		/// KeyNotFoundException. The branch order matters: each check runs only after the earlier
		/// ones fail. For example, with a required version that is installed but not found in the
		/// latest pack, the first check fails and the second returns ComponentVersionNotLatest.
		/// </summary>
		public StartupComponentActionInfo ValidateComponent(Dictionary<QueryConditionType, string> attribDic)
		{
			if (string.IsNullOrEmpty(attribDic[QueryConditionType.Version]) || IsComponentAvailableInLatestPack(attribDic))
			{
				return new StartupComponentActionInfo(attribDic[QueryConditionType.Class],attribDic[QueryConditionType.Group],attribDic[QueryConditionType.Version],StartupComponentState.ComponentVersionLatest);
			}
			else if (IsComponentAvailable(attribDic))
			{
				return new StartupComponentActionInfo(attribDic[QueryConditionType.Class], attribDic[QueryConditionType.Group], attribDic[QueryConditionType.Version], StartupComponentState.ComponentVersionNotLatest);
			}
			else if (IsComponentAvailableWithoutVersion(attribDic))
			{
				return new StartupComponentActionInfo(attribDic[QueryConditionType.Class], attribDic[QueryConditionType.Group], attribDic[QueryConditionType.Version], StartupComponentState.ComponentVersionNotAvailable)
				{
					LatestInstalledComponentVersion = GetLatestInstalledComponentVersion(attribDic)
				};
			}
			else
			{
				throw new AtzipVersionNotInstalledException(string.Format("The required component {0} {1} is not installed in your PC", attribDic[QueryConditionType.Class], attribDic[QueryConditionType.Group]));
			}
		}

		protected virtual bool IsComponentAvailable(Dictionary<QueryConditionType, string> attribDic)
		{
			var packInfoFinder = ATServiceProvider.PackService.ComponentInfoFinder;
			ComponentQuery componentQuery = Helper.GetComponentQuery(attribDic);
			return packInfoFinder.IsComponentAvailable(componentQuery);
		}

		protected virtual bool IsComponentAvailableWithoutVersion(Dictionary<QueryConditionType, string> attribDic)
		{
			// Works on a copy so the caller's dictionary keeps its Version condition.
			var attribDicWithoutVersion = new Dictionary<QueryConditionType, string>(attribDic);
			attribDicWithoutVersion.Remove(QueryConditionType.Version);
			return IsComponentAvailable(attribDicWithoutVersion);
		}

		protected virtual bool IsComponentAvailableInLatestPack(Dictionary<QueryConditionType, string> attribDic)
		{
			var packInfoFinder = ATServiceProvider.PackService.ComponentInfoFinder;
			ComponentQuery componentQuery = Helper.GetComponentQuery(attribDic);
			return packInfoFinder.IsComponentAvailableInLatestPack(componentQuery);
		}

		/// <summary>
		/// Takes the first entry returned from the latest packs. Returns an empty string when none
		/// is found or the lookup throws, reporting the failure as a warning.
		/// </summary>
		protected virtual string GetLatestInstalledComponentVersion(Dictionary<QueryConditionType, string> attribDic)
		{
			try
			{
				var attribDicWithoutVersion = new Dictionary<QueryConditionType, string>(attribDic);
				attribDicWithoutVersion.Remove(QueryConditionType.Version);
				var packInfoFinder = ATServiceProvider.PackService.ComponentInfoFinder;
				ComponentQuery componentQuery = Helper.GetComponentQuery(attribDicWithoutVersion);
				var IComponentInfo = packInfoFinder.GetComponentInfoListFromLatestPacks(componentQuery).FirstOrDefault();
				if (IComponentInfo != null)
					return IComponentInfo.CVersion;
			}
			catch(Exception ex)
			{
				var _statusService = ATServiceProvider.StatusService;
				if (_statusService != null)
				{
					_statusService.ReportStatus(new Status(1000, StatusSeverity.Warning, "Failed to get Latest component version " + ex.Message));
				}
			}
			return string.Empty;
		}

		private string GetComponentVersion(string cClass, string cGroup)
		{
			// Conditions without requires are skipped. Class and group are compared
			// case-insensitively, and the first matching requirement wins.
			foreach (var pdscCondition in PackDistributionManager.Instance.GetGeneratorConditions(_generatorId, new Dictionary<string, string>()).Where(x => x.requires != null))
			{
				foreach (var require in pdscCondition.requires)
				{
					if (cClass.Equals(require.Cclass, StringComparison.InvariantCultureIgnoreCase) && cGroup.Equals(require.Cgroup, StringComparison.InvariantCultureIgnoreCase))
						return require.Cversion;
				}
			}
			return null;
		}
	}
}
