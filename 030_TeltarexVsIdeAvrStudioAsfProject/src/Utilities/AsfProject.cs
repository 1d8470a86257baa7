/*
 * Wraps an AVR project node to read and write ASF-related project state. That state is the
 * framework configuration XML kept in the AsfFrameworkConfig project property, plus flags such as
 * TriggerUpgrade, and the toolchain, device, language and output type that decide FDK and
 * packaging support. Most queries re-parse that XML through GetProjectFrameworkConfig, and setters
 * change the parsed config and write it back with ProjectFrameworkConfigWriter; the class itself
 * holds only the node. Distribution lookups merge the extensions recorded in the config with those
 * the distribution manager has cached, and module queries then go through the chosen distribution.
 * GetModifiedFiles walks the DTE item tree for files the tracker marks dirty.
 */
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities
{
	public class AsfProject
	{
		/// <summary>
		/// Names of project properties this class reads and writes; changing a value makes existing
		/// projects' stored settings unreachable.
		/// </summary>
		public const string AsfFrameworkConfigProjectPropertyName = "AsfFrameworkConfig";
		public const string FdkProject = "FdkProject";
		public const string AutoGenerateAsfXmlProjectPropertyName = "AutoGenerateAsfXml";
		public const string TriggerUpgradeProjectPropertyName = "TriggerUpgrade";
		readonly AvrProjectNode projectNode;

		public AsfProject(AvrProjectNode projectNode)
		{
			this.projectNode = projectNode;
		}

		public AvrProjectNode Node { get { return this.projectNode; } }

		public EnvDTE.Project GetEnvDteProject()
		{
			return this.projectNode.GetAutomationObject() as EnvDTE.Project;
		}

		public virtual string ProjectFolder
		{
			get { return this.Node.ProjectFolder; }
		}

		public string ProjectName{ get { return this.Node.ProjectName; } }

		/// <summary>
		/// Each read fetches the DTE automation object again, so a toolchain change in the project
		/// is seen on the next read.
		/// </summary>
		public string ToolChain{ get { return GetEnvDteProject().GetToolchain(); } }

		public string Device{ get { return this.projectNode.GetProjectPropertyDispatch("avrdevice"); } }

		/// <summary>
		/// Nothing is written if the config or its extension map is null. Otherwise the ASF entry's
		/// version is updated, or a new entry is created whose Eid is the lower-cased content id.
		/// The whole config is then serialized back into the project.
		/// </summary>
		public void SetAsfVersionText(string version)
		{
			ProjectFrameworkConfig projectFrameworkConfig = GetProjectFrameworkConfig();

			if (projectFrameworkConfig != null && projectFrameworkConfig.ExtensionsUsed != null)
			{
				if (projectFrameworkConfig.ExtensionsUsed.ContainsKey(DataProvider.Globals.GlobalNames.AsfContentId))
				{
					projectFrameworkConfig.ExtensionsUsed[DataProvider.Globals.GlobalNames.AsfContentId].Version = version;
					ProjectFrameworkConfigWriter.Write(projectFrameworkConfig, GetEnvDteProject());
				}
				else
				{
					ProjectFrameworkConfigExtensionInfo projectFrameworkConfigExtensionInfo = new ProjectFrameworkConfigExtensionInfo
							{
								Uuidref = DataProvider.Globals.GlobalNames.AsfContentId,
								Version = version,
								Eid = DataProvider.Globals.GlobalNames.AsfContentId.ToLower(),
								Description = string.Empty
							};

					projectFrameworkConfig.ExtensionsUsed.Add(DataProvider.Globals.GlobalNames.AsfContentId, projectFrameworkConfigExtensionInfo);
					ProjectFrameworkConfigWriter.Write(projectFrameworkConfig, GetEnvDteProject());
				}
			}
		}

		/// <summary>
		/// Gets the asf framework version from the project framework configuration.
		/// </summary>
		/// <returns>null if no version is recorded.</returns>
		public string GetAsfVersionText()
		{
			ProjectFrameworkConfig projFrameworkConfig = GetProjectFrameworkConfig();

			if (projFrameworkConfig != null && projFrameworkConfig.ExtensionsUsed != null)
			{
				if (projFrameworkConfig.ExtensionsUsed.ContainsKey(DataProvider.Globals.GlobalNames.AsfContentId))
				{
					return projFrameworkConfig.ExtensionsUsed[DataProvider.Globals.GlobalNames.AsfContentId].Version;
				}
			}

			return null;
		}

		public void SetTriggerUpgradeFlag(bool isUpgrade)
		{
			this.projectNode.SetProjectProperty(AsfProject.TriggerUpgradeProjectPropertyName, isUpgrade ? "true" : "false");
		}

		public bool GetTriggerUpgradeFlag()
		{
			// A missing or empty property counts as true, so projects that never stored the flag
			// are treated as needing an upgrade; only a case-insensitive "true" or an absent value
			// gives true, and any other text, such as "no", gives false.
			string flag = this.projectNode.GetProjectPropertyDispatch(AsfProject.TriggerUpgradeProjectPropertyName);

			if (string.IsNullOrEmpty(flag))
			{
				return true;
			}

			if (flag.Equals("true", StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// Only the three GCC toolchain names, compared case-insensitively, qualify; a null or
		/// empty toolchain is unsupported.
		/// </summary>
		public bool IsToolchainSupportedForFdk()
		{
			string toolchain = GetEnvDteProject().GetToolchain();

			if (!string.IsNullOrEmpty(toolchain))
			{
				if (toolchain.Equals("Avr32Gcc", StringComparison.OrdinalIgnoreCase) ||
					toolchain.Equals("AvrGcc", StringComparison.OrdinalIgnoreCase) ||
					toolchain.Equals("ArmGcc", StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}

			return false;
		}

		public bool HasSupportedProgrammingLanguageForFdk()
		{
			if (this.projectNode == null)
			{
				return false;
			}

			string projectLanguageProperty = this.projectNode.GetProjectPropertyDispatch("Language");
			// ToLower makes "C" match as well, while "C++" or an absent property is rejected.
			if (projectLanguageProperty != null && projectLanguageProperty.ToLower() == "c")
			{
				return true;
			}

			return false;
		}
		public bool HasSupportedOutputType()
		{
			if (this.projectNode == null)
			{
				return false;
			}

			string projectOutputTypeProperty = this.projectNode.GetProjectPropertyDispatch("OutputType");
			if (projectOutputTypeProperty != null && projectOutputTypeProperty.ToLower() == "executable")
			{
				return true;
			}

			return false;
		}

		public bool HasSupportedProjectTypeForFdk()
		{
			if (this.projectNode == null)
			{
				return false;
			}

			// Compares the node's ToString text with a fixed type name, so only that exact text
			// marks an unsupported project; any other text is accepted.
			if (this.projectNode.ToString() == "Teltarex.VsIde.AvrStudio.Project.ObjProjects.ObjProjectsNode")
			{
				return false;
			}

			return true;
		}

		public bool AddCustomDistributionFilesAsLink
		{
			get
			{
				bool addAsLink = false;
				// The setter stores bool.ToString, "True" or "False", which bool.TryParse reads
				// back case-insensitively; an empty or unparsable value leaves the result false.
				string addProjectFilesAsLink = this.Node.GetProjectProperty("AddCustomDistributionFilesAsLink");
				if (!string.IsNullOrEmpty(addProjectFilesAsLink))
				{
					bool.TryParse(addProjectFilesAsLink, out addAsLink);
					return addAsLink;
				}
				return addAsLink;
			}
			set
			{
				this.Node.SetProjectProperty("AddCustomDistributionFilesAsLink", value.ToString());
			}
		}

		public bool IsAsfSupportedMcu()
		{
			// Uses the Device property, so the check follows the project's current "avrdevice"
			// value.
			return AsfExtensionManager.Instance.IsMcuSupported(Device);
		}

		/// <summary>
		/// Get the current toolchain name
		/// </summary>
		/// <returns>Name of the toolchain</returns>
		public string GetCurrentToolChainName()
		{
			return this.projectNode.GetProjectPropertyDispatch("ToolchainName");
		}

		public virtual string GetAppBuilderFrameworkConfigXml()
		{
			return this.projectNode.GetProjectPropertyDispatch(AsfFrameworkConfigProjectPropertyName);
		}

		public virtual ProjectFrameworkConfig GetProjectFrameworkConfig()
		{
			// Parses the stored XML on every call, so callers each get their own config object and
			// edits to it reach the project only through ProjectFrameworkConfigWriter.
			return ProjectFrameworkConfigReader.Read(GetAppBuilderFrameworkConfigXml());
		}

		/// <summary>
		/// Returns a list of ModuleActionItems that have been selected.
		/// </summary>
		public ICollection<ModuleActionItem> GetSelectedModuleActionItems()
		{
			return this.GetProjectFrameworkConfig().SelectedOptions.Values;
		}

		public bool HasSelectedModules(string extensionId)
		{
			// True when at least one selected item's ContentId equals extensionId exactly.
			return GetSelectedModuleActionItems().Where(moduleActionItem => moduleActionItem.ContentId == extensionId).Count() > 0;
		}

		private AsfDistribution GetDistributionForProject(string contentId)
		{
			return GetDistributionsForProject().FirstOrDefault(asfDistribution => asfDistribution.ContentId == contentId);
		}

		public IEnumerable<AsfDistribution> GetCustomDistributionsForProject()
		{
			return GetDistributionsForProject().Where(asfDistribution => asfDistribution.IsCustomDistribution()).ToList();
		}

		public bool HasApplicationModule()
		{
			// For each selected option, the distribution is resolved by the option's content id
			// and asked whether its module is an application; the first match ends the loop.
			ProjectFrameworkConfig config = GetProjectFrameworkConfig();
			foreach (KeyValuePair<string, ModuleActionItem> option in config.SelectedOptions)
			{
				if (IsApplicationModule(GetDistributionForProject(option.Value.ContentId), option.Value.ModuleId))
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsApplicationModule(AsfDistribution distribution, string moduleId)
		{
			if (distribution == null)
			{
				return false;
			}

			// The extension object is dynamic, so get_database, lookup_by_id and the @type member
			// are resolved at run time, and a missing member fails only when this line runs.
			dynamic moduleExtension = distribution.ExtensionWrapper.ExtensionObject.get_database().lookup_by_id(moduleId);
			if (moduleExtension == null)
			{
				return false;
			}
			if (moduleExtension.@type == "application")
			{
				return true;
			}
			return false;
		}

		public IEnumerable<Module> GetSelectedModules(string extensionId)
		{
			// The distribution and DTE project are captured now, but the query runs lazily each
			// time it is enumerated. GetModules is called again for every selected item. A module
			// matches by its own id or when the selected id is among the remote ids the extension
			// manager reports for it on this device.
			AsfDistribution distro = GetAsfDistribution(extensionId);
			EnvDTE.Project project = this.GetEnvDteProject();
			return
				from currentModuleData in this.GetSelectedModuleActionItems()
				from module in distro.GetModules(project.GetDeviceName(), project.GetToolchain(), project)
				where currentModuleData.ModuleId == module.Id
					|| AsfExtensionManager.Instance.get_remote_ids(Device, module.Id).Contains(currentModuleData.ModuleId)
				select module;
		}

		/// <summary>
		/// Returns null when the extension has no distribution for this project or the distribution
		/// has no module store for the current Device and ToolChain.
		/// </summary>
		public Module GetModule(string moduleId, string extensionId)
		{
			AsfDistribution distribution = GetAsfDistribution(extensionId);

			if (distribution != null)
			{
				McuModuleStore mcuModuleStore = distribution.GetMcuModuleStore(Device, ToolChain, GetEnvDteProject());
				if (mcuModuleStore != null)
				{
					return mcuModuleStore.GetModule(moduleId);
				}
			}

			return null;
		}

		public void SetAppBuilderFrameworkConfigXml(string value)
		{
			this.projectNode.SetProjectProperty(AsfFrameworkConfigProjectPropertyName, value);
		}

		public AsfDistribution GetAsfDistribution(string versionStringInProject, string extensionId)
		{
			// An empty version string means no pinned version, so the latest installed
			// distribution of the extension is used.
			if (!string.IsNullOrEmpty(versionStringInProject))
			{
				return AsfDistributionManager.Instance.GetVersion(extensionId, versionStringInProject);
			}

			return AsfDistributionManager.Instance.GetLatest(extensionId);
		}

		internal AsfDistribution GetAsfDistribution(string extensionId)
		{
			// Picks the first distribution from GetDistributionsForProject whose ContentId
			// matches, or null if none does.
			return GetDistributionsForProject().FirstOrDefault( asfDistribution => asfDistribution.ContentId == extensionId);
		}

		/// <summary>
		/// Returns a list of distributions for extensions which are used in a project, which are installed in the cache
		/// </summary>
		/// <returns>IEnumerable<AsfDistribution></returns>
		public IEnumerable<AsfDistribution> GetDistributionsForProject()
		{
			List<AsfDistribution> asfDistributions = new List<AsfDistribution>();
			IEnumerable<string> cachedContentIds = AsfDistributionManager.Instance.GetContentIds();
			ProjectFrameworkConfig projFrameworkConfig = GetProjectFrameworkConfig();
			// For each content id the manager has cached, the source is chosen in order. An
			// extension recorded in the project uses its recorded version. The ASF id, when
			// unrecorded, goes through GetAsfVersionText, which then returns null, so
			// GetDistribution falls back to the latest version. A mapped custom distribution uses
			// the first custom match. Anything else uses the latest. Lookups that give null are
			// skipped.
			foreach (string contentId in cachedContentIds)
			{
				AsfDistribution distro;
				if (projFrameworkConfig.ExtensionsUsed.ContainsKey(contentId))
				{
					ProjectFrameworkConfigExtensionInfo extInfo = projFrameworkConfig.ExtensionsUsed[contentId];
					distro = GetDistribution(extInfo.Uuidref, extInfo.Version);
				}
				else if (contentId == DataProvider.Globals.GlobalNames.AsfContentId)
				{
					string asfVersionText = GetAsfVersionText();
					distro = GetDistribution(contentId, asfVersionText);
				}
				else if (IsACustomDistributionMapped(contentId))
				{
					distro = AsfDistributionManager.Instance.GetCustomDistributions(contentId).FirstOrDefault();
				}
				else
				{
					distro = AsfDistributionManager.Instance.GetLatest(contentId);
				}

				if (distro != null)
				{
					asfDistributions.Add(distro);
				}
			}

			//Check if there is any custom distribution which is mapped with no content id
			IEnumerable<AsfDistribution> customDistributionsForCASRepo = AsfDistributionManager.Instance.GetCustomDistributions();
			// Adds at most one custom distribution, the first whose ContentId is not among the
			// cached ids, then stops.
			foreach (AsfDistribution customDistro in customDistributionsForCASRepo)
			{
				if (!cachedContentIds.Contains(customDistro.ContentId))
				{
					asfDistributions.Add(customDistro);
					break;
				}
			}

			return asfDistributions;
		}
		public static bool IsACustomDistributionMapped(string contentId)
		{
			IEnumerable<AsfDistribution> customDistributions = AsfDistributionManager.Instance.GetCustomDistributions();
			foreach (AsfDistribution dist in customDistributions)
			{
				if (dist.ContentId == contentId)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Only updates an extension already recorded in the config; an unknown contentId leaves
		/// the project unchanged and nothing is written.
		/// </summary>
		public void UpdateDependentExtensionVersion(string contentId, string versionText)
		{
			ProjectFrameworkConfig projFrameworkConfig = GetProjectFrameworkConfig();

			if (projFrameworkConfig != null && projFrameworkConfig.ExtensionsUsed != null)
			{
				if (projFrameworkConfig.ExtensionsUsed.ContainsKey(contentId))
				{
					projFrameworkConfig.ExtensionsUsed[contentId].Version = versionText;
					ProjectFrameworkConfigWriter.Write(projFrameworkConfig, GetEnvDteProject());
				}
			}
		}

		/// <summary>
		/// Looks up the project template by ProjectInfo.Id in the ASF distribution of the recorded
		/// version; true only when that template exists and is flagged as a user board.
		/// </summary>
		public bool IsUserBoardProject()
		{
			bool isUserBoard = false;
			string projectId = this.GetProjectFrameworkConfig().ProjectInfo.Id;
			AsfDistribution asfDistribution = AsfDistributionManager.Instance.GetVersion(DataProvider.Globals.GlobalNames.AsfContentId, this.GetAsfVersionText());
			if (asfDistribution != null && asfDistribution.GetBoardProject(projectId) != null && asfDistribution.GetBoardProject(projectId).IsUserBoard)
			{
				isUserBoard = true;
			}

			return isUserBoard;
		}

		public bool IfUserBoardHasDevice()
		{
			// Starts as true and becomes false only when the template is found and its Device is
			// blank or whitespace, so a missing distribution or template still reports true.
			bool ifUserBoardHasDevice = true;
			string projectId = this.GetProjectFrameworkConfig().ProjectInfo.Id;
			AsfDistribution asfDistribution = AsfDistributionManager.Instance.GetVersion(DataProvider.Globals.GlobalNames.AsfContentId, this.GetAsfVersionText());
			if (asfDistribution != null && asfDistribution.GetBoardProject(projectId) != null && string.IsNullOrWhiteSpace(asfDistribution.GetBoardProject(projectId).Device))
			{
				ifUserBoardHasDevice = false;
			}

			return ifUserBoardHasDevice;
		}

		/// <summary>
		/// A given version is looked up exactly. If that version is not installed, for example
		/// "3.5" with only later ones cached, the least installed version is used instead. A blank
		/// or whitespace version goes straight to the latest.
		/// </summary>
		private static AsfDistribution GetDistribution(string contentId, string currentVersion)
		{
			AsfDistribution distro;

			if (!string.IsNullOrWhiteSpace(currentVersion))
			{
				distro = AsfDistributionManager.Instance.GetVersion(contentId, currentVersion)
                   ?? AsfDistributionManager.Instance.GetLeastVersion(contentId);
			}
			else
			{
				distro = AsfDistributionManager.Instance.GetLatest(contentId);
			}

			return distro;
		}

		public string GetProjectId()
		{
			ProjectFrameworkConfig projFrameworkConfig = this.GetProjectFrameworkConfig();

			if (projFrameworkConfig != null && projFrameworkConfig.ProjectInfo != null)
			{
				return projFrameworkConfig.ProjectInfo.Id;
			}

			// An empty string, not null, signals that no config or project info is present.
			return string.Empty;
		}

		public string GetBoardId()
		{
			ProjectFrameworkConfig projFrameworkConfig = this.GetProjectFrameworkConfig();

			if (projFrameworkConfig != null && projFrameworkConfig.BoardInfo != null)
			{
				return projFrameworkConfig.BoardInfo.Id;
			}

			return string.Empty;
		}

		public bool IsFdkProject()
		{
			// Any non-empty value of the FdkProject property marks the project, whatever that
			// value is.
			return (!string.IsNullOrEmpty(this.projectNode.GetProjectPropertyDispatch(AsfProject.FdkProject)));
		}

		public bool ContainsBoardDefinition()
		{
			if (this.projectNode == null)
			{
				return false;
			}

			bool found = false;
			
			// Checks only the active configuration's C compiler defines; a define such as
			// "BOARD=USER_BOARD" or "board_x" matches because the prefix test ignores case.
			var prop = this.projectNode.ConfigurationManager.GetActiveConfigProperties();
			var symbolDf = prop.ToolchainOptions.CCompiler.SymbolDefines;
			foreach (string symbol in symbolDf)
			{
				if (symbol.StartsWith("BOARD", StringComparison.InvariantCultureIgnoreCase))
				{
					found = true;
					break;
				}
			}
			return found;
		}

		public IEnumerable<string> GetModifiedFiles()
		{
			List<string> listOfModifiedFiles = new List<string>();

			EnvDTE.Project dteProject = this.GetEnvDteProject();

			// Each top-level item is handed to CheckForModifiedFiles, which recurses into folders
			// and adds dirty file paths to the shared list.
			foreach (ProjectItem projectItem in dteProject.ProjectItems)
			{
				//files in the root folder
				CheckForModifiedFiles(projectItem, listOfModifiedFiles);
			}

			return listOfModifiedFiles;
		}

		public bool HasBoardInfo()
		{
			ProjectFrameworkConfig projFrameworkConfig = this.GetProjectFrameworkConfig();
			// Requires both a board Id and a board ContentId to be non-empty; either one missing
			// gives false.
			if (projFrameworkConfig != null && projFrameworkConfig.BoardInfo != null && !string.IsNullOrEmpty(projFrameworkConfig.BoardInfo.Id) && !string.IsNullOrEmpty(projFrameworkConfig.BoardInfo.ContentId))
			{
				return true;
			}

			return false;
		}

		public bool IsAsfPackagingSupportedProject()
		{
			// The && chain stops at the first failing check, so IsAsfSupportedMcu is consulted
			// only when type, language, toolchain and output type all qualify.
			if (HasSupportedProjectTypeForFdk() &&
				HasSupportedProgrammingLanguageForFdk() &&
				IsToolchainSupportedForFdk() &&
				HasSupportedOutputType() &&
				IsAsfSupportedMcu())
			{
				return true;
			}
			return false;
		}

		public bool IsBoardTemplateProject(out string boardTemplateId)
		{
			// The out value is set whenever ProjectInfo.Id is non-empty, even when the method then
			// returns false because no distribution or template is found.
			boardTemplateId = string.Empty;
			ProjectFrameworkConfig projFrameworkConfig = this.GetProjectFrameworkConfig();
			if (projFrameworkConfig != null && projFrameworkConfig.ProjectInfo != null && !string.IsNullOrEmpty(projFrameworkConfig.ProjectInfo.Id))
			{
				boardTemplateId = projFrameworkConfig.ProjectInfo.Id;
				AsfDistribution asfDistribution = this.GetDistributionForProject(projFrameworkConfig.ProjectInfo.ContentId);
				if (asfDistribution != null)
				{
					ProjectTemplateData projectTemplateData = asfDistribution.GetBoardProject(projFrameworkConfig.ProjectInfo.Id);
					if (projectTemplateData != null)
					{
						// A template found in the project's distribution counts as a board
						// template only when it is not an example project.
						return !projectTemplateData.IsExampleProject;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Items are told apart by their Kind GUID. The first kind is returned from at once. Items
		/// of the second kind are cast to AvrFileNode and recorded when the tracker reports them
		/// dirty. Any other item has its children scanned.
		/// </summary>
		private static void CheckForModifiedFiles(ProjectItem item, List<string> listOfModifiedFiles)
		{
			// Solution folders are skipped
			if (String.Compare(item.Kind, "{6BB5F8F0-4483-11D3-8BCF-00C04F8EC28C}", ignoreCase: true) == 0)
			{
				return;
			}

			if (String.Compare(item.Kind, "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}", ignoreCase: true) == 0)
			{
				AvrFileNode avrFileNode = item.Object as AvrFileNode;
				if (avrFileNode != null && AsfFileTracker.Instance.IsFileDirty(avrFileNode))
				{
					// A top-level file is recorded by FileName, while files found under folders
					// are recorded by Url.
					listOfModifiedFiles.Add(avrFileNode.FileName);
				}
				return;
			}

			foreach (ProjectItem subItem in item.ProjectItems)
			{
				// Among children, only the second kind is checked as a file and only the third
				// kind is recursed into; children of other kinds are ignored.
				if (String.Compare(subItem.Kind, "{6BB5F8EE-4483-11D3-8BCF-00C04F8EC28C}", ignoreCase: true) == 0)
				{
					AvrFileNode subAvrFileNode = subItem.Object as AvrFileNode;
					if (subAvrFileNode != null && AsfFileTracker.Instance.IsFileDirty(subAvrFileNode))
					{
						listOfModifiedFiles.Add(subAvrFileNode.Url);
					}
				}
				if (String.Compare(subItem.Kind, "{6BB5F8EF-4483-11D3-8BCF-00C04F8EC28C}", ignoreCase: true) == 0)
				{
					// On recursion the folder passes the two Kind checks above and reaches this
					// loop, so nesting of any depth is scanned.
					CheckForModifiedFiles(subItem, listOfModifiedFiles);
				}
			}
		}
	}
}
