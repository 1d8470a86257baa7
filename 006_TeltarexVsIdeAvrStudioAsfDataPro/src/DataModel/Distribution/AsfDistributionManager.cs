namespace Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution
{
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Linq;
	using System.Threading;

	using Teltarex.Studio.Services;
	using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
	using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Properties;

	/// <summary>
	/// Has all the asf distributions.
	/// </summary>
	public class AsfDistributionManager
	{
		/// <summary>
		/// Custom distribution category name
		/// </summary>
		public const string CustomDistributionCategoryName = "Teltarex Software Framework";
		/// <summary>
		/// Custom distribution localized category name
		/// </summary>
		public const string CustomDistributionPageName = "Custom Distribution Settings";

		/// <summary>
		/// A single instance that has to be used everywhere.
		/// </summary>
		private static AsfDistributionManager manager;

		/// <summary>
		/// Lock object for synchronization when manager is created.
		/// </summary>
		private static readonly object LockObject = new object();

		/// <summary>
		/// The initialization start event.
		/// </summary>
		private static readonly ManualResetEventSlim InitializationStartEvent = new ManualResetEventSlim(initialState: false);

		/// <summary>
		/// Has all the distributions.
		/// </summary>
		private readonly List<AsfDistribution> distributions = new List<AsfDistribution>();

		/// <summary>
		/// Whether initialized.
		/// </summary>
		private static bool _initialized = false;

		/// <summary>
		/// Private default constructor.
		/// </summary>
		private AsfDistributionManager()
		{
		}

		/// <summary>
		/// Should be used only in test cases.
		/// </summary>
		/// <param name="test">The test.</param>
		private AsfDistributionManager(string test)
		{
		}

		/// <summary>
		/// Custom distribution reloaded event handler.
		/// </summary>
		public event EventHandler<EventArgs> CustomDistributionReloaded;

		/// <summary>
		/// Mark the beginning of AsfDistributionManager instance initialization.
		/// </summary>
		public static void BeingInitialization()
		{
			// Takes the monitor and holds it until EndInitialization; the Instance getter blocks
			// on the same monitor, so callers wait until initialization ends. Must be paired with
			// EndInitialization on the same thread, since Monitor.Exit fails on any other thread.
			LockInstance();
			// Setting the event after the lock is held means a caller that sees it set will block
			// on the lock instead of reading a half-built state.
			InitializationStartEvent.Set();
		}

		/// <summary>
		/// Initializes the manager instance.
		/// </summary>
		/// <param name="bInitializationStatus">if set to <c>true</c> [b initialization status].</param>
		public static void EndInitialization(bool bInitializationStatus)
		{
			// Set before releasing so that waiters released by the monitor see the final status.
			_initialized = bInitializationStatus;
			// The fast path of Instance returns the field unchecked, so a start that found no
			// distribution still leaves an (empty) manager.
			if (_initialized && manager == null)
			{
				manager = new AsfDistributionManager();
			}
			// Must run on the thread that called BeingInitialization, or Monitor.Exit throws
			// SynchronizationLockException.
			ReleaseInstance();
		}

		/// <summary>
		/// Gets or sets an initialization exception.
		/// </summary>
		/// <value>
		/// The initialization exception.
		/// </value>
		public static Exception InitializationException { get; set; }

		/// <summary>
		/// multi-thread locking of manager instance
		/// </summary>
		private static void LockInstance()
		{
			Monitor.Enter(LockObject);
		}

		/// <summary>
		/// release lock of manager instance
		/// </summary>
		private static void ReleaseInstance()
		{
			Monitor.Exit(LockObject);
		}

		/// <summary>
		/// Gets the instance of AsfDistributionManager.
		/// </summary>
		public static AsfDistributionManager Instance
		{
			get
			{
				// Fast path without locking once initialization succeeded; manager may still be
				// null here if no caller has yet gone through the locked path.
				if (_initialized)
				{
					return manager;
				}

				// A zero timeout only polls the event: if BeingInitialization has not run yet,
				// this fails at once instead of waiting.
				if (!InitializationStartEvent.Wait(millisecondsTimeout: 0))
				{
					throw new InvalidOperationException("AsfDistributionManager Instance not initialized..");
				}
				else
				{
					// Blocks while initialization is still in progress, because
					// BeingInitialization holds this monitor.
					LockInstance();

					try
					{
						if (InitializationException != null)
						{
							// A stored initialization failure is rethrown to every caller, and is
							// then wrapped by the catch below.
							throw InitializationException;
						}

						// Creates the single instance lazily under the lock, so two callers cannot
						// create two managers.
						return manager ?? (manager = new AsfDistributionManager());
					}
					catch (Exception ex)
					{
						Logging.Logger.LogMessage(
							Logging.MessageCategory.Error,
							string.Format(Resources.FailedToInitializeAsfDistibution, ex.Message),
							ex.InnerException);
						// The wrapper carries only the formatted text; the original exception is
						// not kept as its inner exception.
						throw new Exception(
							string.Format(Resources.FailedToInitializeAsfDistibution, ex));
					}
					finally
					{
						ReleaseInstance();
					}
				}
			}
		}

		/// <summary>
		/// Gets the source directory names.
		/// </summary>
		/// <returns>The path to the source directory.</returns>
		public IEnumerable<string> GetSourceDirectoryNames()
		{
			return distributions.Select(asfDistribution => asfDistribution.SrcDir).ToList();
		}

		/// <summary>
		/// Gets the config directory names.
		/// </summary>
		/// <returns>The path to the config directory.</returns>
		public IEnumerable<string> GetConfigDirectoryNames()
		{
			return distributions.Select(asfDistribution => asfDistribution.ConfigDir).ToList();
		}

		/// <summary>
		/// Gets the distributions.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>
		/// Available distributions.
		/// </returns>
		public IEnumerable<AsfDistribution> GetDistributions(string id)
		{
			// Deferred query over the live list, so adding or removing distributions before
			// enumeration changes the result.
			return distributions.Where(d => d.ContentId == id);
		}

		/// <summary>
		/// Gets the distributions.
		/// </summary>
		/// <param name="uuid">The universal unique identifier.</param>
		/// <param name="version">The version.</param>
		/// <returns>
		/// Available distributions.
		/// </returns>
		public AsfDistribution GetDistribution(string uuid, string version)
		{
			// Matches the uuid against ExtensionWrapper, so GetCustomDistribution can pass a
			// content id here as the uuid.
			return distributions.FirstOrDefault(asfDistribution => asfDistribution.ExtensionWrapper.Uuid == uuid && asfDistribution.ExtensionWrapper.Version == version);
		}
		
		/// <summary>
		/// Gets the distributions.
		/// </summary>
		/// <param name="isVisible">if set to <c>true</c> [is visible].</param>
		/// <returns>
		/// Available distributions as per visibility
		/// </returns>
		public IEnumerable<AsfDistribution> GetDistributions(bool isVisible)
		{
			return distributions.Where(d => d.IsVisible == isVisible);
		}

		/// <summary>
		/// Gets the content ids.
		/// </summary>
		/// <returns>The different contentIds.</returns>
		public IEnumerable<string> GetContentIds()
		{
			List<string> contentIds = new List<string>();

			foreach (var asf in distributions)
			{
				// Keeps first-seen order and drops duplicates; List.Contains makes this quadratic
				// in the number of distributions.
				if (!contentIds.Contains(asf.ContentId))
				{
					contentIds.Add(asf.ContentId);
				}
			}

			return contentIds;
		}

		/// <summary>
		/// Gets the least version of the distribution.
		/// </summary>
		/// <param name="id">The contentId.</param>
		/// <returns>The least version.</returns>
		public AsfDistribution GetLeastVersion(string id)
		{
			// Relies on list order for "least"; returns null when there is no non-custom
			// distribution with that id.
			return GetInstalledAsfDistributions(id).FirstOrDefault();
		}

		/// <summary>
		/// Gets the latest version of the distribution.
		/// </summary>
		/// <param name="id">The contentId.</param>
		/// <returns>The latest version.</returns>
		public AsfDistribution GetLatest(string id)
		{
			// Throws InvalidOperationException when there is no non-custom distribution with that
			// id, unlike GetLeastVersion.
			return GetInstalledAsfDistributions(id).Last();
		}

		/// <summary>
		/// Gets the all the custom distributions.
		/// </summary>
		/// <returns>The all the custom distributions.</returns>
		public IEnumerable<AsfDistribution> GetCustomDistributions()
		{
			List<AsfDistribution> customDistributionList = new List<AsfDistribution>();
			// Works on a snapshot so the list can change while this loop runs without invalidating
			// the enumerator.
			AsfDistribution[] asfDistributions = this.distributions.ToArray();

			foreach (AsfDistribution asfDistribution in asfDistributions)
			{
				if (asfDistribution.IsCustomDistribution())
				{
					customDistributionList.Add(asfDistribution);
				}
			}

			return customDistributionList;
		}

		/// <summary>
		/// Get Installed Custom Distribution Matching Version Number and Content ID
		/// </summary>
		/// <param name="contentId">ContentId</param>
		/// <param name="version">Version Number</param>
		/// <returns>AsfDistribution</returns>
		public AsfDistribution GetCustomDistribution(string contentId, string version)
		{
			AsfDistribution distribution = this.GetDistribution(contentId, version);

			if((distribution != null) && (distribution.IsCustomDistribution()))
			{
				return distribution;
			}

			return null;
		}

		/// <summary>
		/// Gets the installed custom distributions based on Content ID.
		/// </summary>
		/// <param name="contentId">The content Id.</param>
		/// <returns>The list of installed custom distributions.</returns>
		public IEnumerable<AsfDistribution> GetCustomDistributions(string contentId)
		{
			return distributions.Where(asfDistribution => asfDistribution.IsCustomDistribution() && asfDistribution.ContentId == contentId).ToList();
		}

		/// <summary>
		///  Gets the latest distribution as per visibility.
		/// </summary>
		/// <param name="isVisible">Distribution Visibility</param>
		/// <returns>The newest version</returns>
		public AsfDistribution GetLatest(bool isVisible)
		{
			// Throws when no distribution has the requested visibility.
			return GetDistributions(isVisible).Last();
		}

		/// <summary>
		/// Gets the oldest version.
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>Oldest version</returns>
		public AsfDistribution GetOldest(string id)
		{
			// Throws when there is no non-custom distribution with that id.
			return GetInstalledAsfDistributions(id).First();
		}

		/// <summary>
		/// Gets the version.
		/// </summary>
		/// <param name="id">The content id.</param>
		/// <param name="versionString">The version string.</param>
		/// <returns>Specific version</returns>
		public AsfDistribution GetVersion(string id, string versionString)
		{
			return GetDistributions(id).Where(
					d => d.Version.VersionText == versionString).FirstOrDefault();
		}

		/// <summary>
		/// Gets the installed ASF distributions. i.e., Remove all the custom distributions.
		/// </summary>
		/// <param name="containerId">The container id.</param>
		/// <returns>The distributions other than custom.</returns>
		public IEnumerable<AsfDistribution> GetInstalledAsfDistributions(string containerId)
		{
			return GetDistributions(containerId).Where(d => !d.IsCustomDistribution());
		}

		/// <summary>
		/// Adds new distributions to the existing list.
		/// </summary>
		/// <param name="newDistributions">The new distributions.</param>
		public void AddRange(IEnumerable<AsfDistribution> newDistributions)
		{
			distributions.AddRange(newDistributions);
		}

		/// <summary>
		/// Add a distribution object to the list
		/// </summary>
		/// <param name="newDistribution">new distribution</param>
		public void Add(AsfDistribution newDistribution)
		{
			this.distributions.Add(newDistribution);
		}

		/// <summary>
		/// Gets the extension content Id installed.
		/// </summary>
		/// <returns>Extension content id</returns>
		public IEnumerable<string> GetExtensionContentIdInstalled()
		{
			HashSet<string> extensionContentId = new HashSet<string>();

			foreach (var asfDistribution in distributions)
			{
				extensionContentId.Add(asfDistribution.ContentId);
			}

			return extensionContentId;
		}

		/// <summary>
		/// Gets the different version of the same content Id Installed
		/// </summary>
		/// <param name="contentId">content Id</param>
		/// <returns>different distribution versions of same content Id</returns>
		public IEnumerable<AsfDistribution> GetDifferentVersionOfSameContentId(string contentId)
		{
			return this.distributions.Where(asfDistribution => asfDistribution.ContentId == contentId).ToList();
		}

		/// <summary>
		/// Remove all the custom distributions present.
		/// </summary>
		public void RemoveCustomDistributions()
		{
			// Iterates a copy because items are removed from the live list inside the loop.
			AsfDistribution[] asfDistributions = this.distributions.ToArray();

			foreach (AsfDistribution asfDistribution in asfDistributions)
			{
				if (asfDistribution.IsCustomDistribution())
				{
					string contentId = asfDistribution.ContentId;
					string extensionVersion = asfDistribution.Version.VersionText;

					// Unregisters the extension before the entry leaves the list, so both stay in
					// step.
					AsfExtensionManager.Instance.RemoveCustomExtension(contentId, extensionVersion);

					this.distributions.Remove(asfDistribution);
				}
			}
		}

		/// <summary>
		/// Adds Custom Distribution. Also added old content Id and version for handling update of
		/// Custom distribution. This is optional parameter. This is not used for zip as zip
		/// doesnot use ExtensionManager
		/// </summary>
		/// <param name="extensionXmlPath">extension XML path</param>
		/// <param name="oldContentId">Old ContentId of already installed</param>
		/// <param name="oldversion">old version of already installed distribution</param>
		public void AddCustomDistribution(string extensionXmlPath, string oldContentId = "", string oldversion = "")
		{
			// Both old values must be given; with only one of them, nothing is unregistered.
			if(!string.IsNullOrEmpty(oldContentId) && !string.IsNullOrEmpty(oldversion))
			{
				AsfExtensionManager.Instance.RemoveCustomExtension(oldContentId, oldversion);
			}

			this.AddCustomDistribution(extensionXmlPath);

			// Raised even when the private overload returned early without adding anything.
			if (this.CustomDistributionReloaded != null)
			{
				this.CustomDistributionReloaded(this, new EventArgs());
			}
		}
		
		/// <summary>
		/// Reloads the custom distribution, if already present.
		/// </summary>
		/// <param name="customDistributionDir">The custom distribution dir.</param>
		public void ReloadCustomDistribution(string customDistributionDir)
		{
			// Only a custom, directory-based entry whose BasePath equals the given folder exactly
			// counts as already loaded; the path comparison is case-sensitive.
			AsfDistribution customDistribution = this.distributions.FirstOrDefault(asfDistribution => asfDistribution.IsCustomDistribution() && asfDistribution is DirectoryBasedAsfDistribution && asfDistribution.BasePath == customDistributionDir);
			string toReloadDistributionDir;
			string contentId = string.Empty;
			string version = string.Empty;

			if (customDistribution != null && customDistribution is DirectoryBasedAsfDistribution)
			{
				toReloadDistributionDir = (customDistribution as DirectoryBasedAsfDistribution).BasePath; 
				contentId = customDistribution.ContentId;
				version = customDistribution.Version.VersionText;

				// Unregisters the old extension, then drops the entry, so the reload below does
				// not meet a duplicate version.
				AsfExtensionManager.Instance.RemoveCustomExtension(contentId, version);

				// extension is registered or invalidated here, but not removed from the list(no method in Distribution manager) so removing here
				this.distributions.Remove(customDistribution);
			}
			else
			{
				// set the custom extension directory input path as work folder path
				toReloadDistributionDir = customDistributionDir;
			}

			// Deletes the generated caches so that they are rebuilt from the current folder
			// contents; AddCustomDistribution regenerates them when ExampleProjects.xml is
			// missing.
			if (File.Exists(Path.Combine(toReloadDistributionDir, "ExampleProjects.xml")))
			{
				File.Delete(Path.Combine(toReloadDistributionDir, "ExampleProjects.xml"));
			}

			if (File.Exists(Path.Combine(toReloadDistributionDir, "content.xml.cache")))
			{
				File.Delete(Path.Combine(toReloadDistributionDir, "content.xml.cache"));
			}

			bool extensionLoaded;

			// Loads once here only to check that the folder holds a valid extension;
			// AddCustomDistribution loads it again.
			AsfExtensionManager.Instance.LoadDistribution(toReloadDistributionDir, out extensionLoaded);

			if (extensionLoaded)
			{
				// contentId and version are empty for a folder not yet loaded, so no old extension
				// gets unregistered then.
				this.AddCustomDistribution(toReloadDistributionDir, contentId, version);
			}
		}

		/// <summary>
		/// Check for Valid Custom Distribution Version
		/// </summary>
		/// <param name="version">Version Number</param>
		/// <param name="contentId">ContentID</param>
		/// <returns>true /false</returns>
		public bool IsValidCustomDistributionVersion(string version, string contentId)
		{
			IEnumerable<AsfDistribution> distributions = this.GetDistributions(contentId);

			foreach (AsfDistribution asf in distributions)
			{
				// Any existing distribution with the same content id and version, compared without
				// regard to case, makes the version invalid, whether or not it is custom.
				if (asf.Version.VersionText.Equals(version, StringComparison.InvariantCultureIgnoreCase))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Adds a customDistribution.
		/// </summary>
		/// <param name="extensionXmlPath">The extension XML path.</param>
		private void AddCustomDistribution(string extensionXmlPath)
		{
			if (string.IsNullOrEmpty(extensionXmlPath))
			{
				return;
			}

			var statusService = ATServiceProvider.StatusService;
			string extensionXmlFile = Path.Combine(extensionXmlPath, "extension.xml");

			// When the status service is null the check does not return, and the parser below
			// throws on the missing file.
			if (!File.Exists(extensionXmlFile) && statusService != null)
			{
				statusService.WriteOutputWindow("Custom directory does not contain extension.xml file ");
				return;
			}

			ExtensionXmlParser extensionXmlParser = new ExtensionXmlParser(extensionXmlFile);
			AsfVersion asfVersion = new AsfVersion();
			string extensionVersion = extensionXmlParser.Version;

			// As above, an empty version only stops the add while a status service is present.
			if (string.IsNullOrEmpty(extensionVersion) && statusService != null)
			{
				statusService.WriteOutputWindow("custom distribution version is empty");
				return;
			}

			// The uuid of extension.xml is used as the content id for the duplicate check and for
			// the manifest.
			if (this.IsValidCustomDistributionVersion(extensionVersion, extensionXmlParser.Uuid))
			{
				asfVersion.VersionText = extensionVersion;
			}
			else
			{
				if (statusService != null)
				{
					statusService.WriteOutputWindow(
						string.Format("Extension version {0} and with UUID {1} specified in the custom distribution option is already present in the installed version(s).", extensionVersion, extensionXmlParser.Uuid),
						"General",
						StatusSeverity.Warning);
				}

				return;
			}

			// generate cache xmls if not already present
			if (!File.Exists(Path.Combine(extensionXmlPath, "ExampleProjects.xml")))
			{
				AsfExtensionManager.Instance.GenerateExtensionCacheXmls(extensionXmlPath);
			}

			bool extensionLoaded;
			AsfExtensionManager.Instance.LoadDistribution(extensionXmlPath, out extensionLoaded);

			if (extensionLoaded)
			{
				// The AsfVersion overload marks this entry as custom; BasePath and the scripts
				// path are both the extension folder.
				DirectoryBasedAsfDistribution customDistribution = new DirectoryBasedAsfDistribution(
					new AsfManifest(extensionXmlParser.Uuid, null, this.CanFollowFolderStructure(extensionXmlParser.Uuid)),
					asfVersion,
					extensionXmlPath,
					extensionXmlPath);

				this.distributions.Add(customDistribution);
			}
		}

		/// <summary>
		/// check older versions for folder structure
		/// </summary>
		/// <param name="contentId">The extension content Id.</param>
		/// <returns>Die structure used</returns>
		private bool CanFollowFolderStructure(string contentId)
		{
			foreach (AsfDistribution asfDistribution in distributions)
			{
				if (asfDistribution.ContentId == contentId)
				{
					// Takes the folder layout of the first existing distribution with the same id,
					// so a custom copy matches what is installed.
					return asfDistribution.FollowFolderStructure;
				}
			}

			// With no earlier version, the folder structure layout is the default.
			return true;
		}
	}
}
