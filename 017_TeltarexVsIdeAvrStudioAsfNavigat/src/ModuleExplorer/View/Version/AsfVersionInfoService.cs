/*
 * Answers ASF version queries by asking AsfDistributionManager for the distributions registered
 * under the ASF content id and projecting each one to its version object. A single lazily created
 * instance is shared, and its creation is guarded by a lock.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Studio.Services;
    using AsfVersion = Studio.Services.AsfVersion;

    public class AsfVersionInfoService : IAsfVersionInfoService
    {
        private string AsfExtensionId = GlobalNames.AsfContentId;
        private static AsfVersionInfoService _instance = null;
        private static readonly object SyncRoot = new Object();

        private AsfVersionInfoService()
        {
        }

        /// <summary>
        /// Takes the lock on every access, not only the first, so concurrent first calls still
        /// create exactly one instance.
        /// </summary>
        public static AsfVersionInfoService Instance
        {
            get
            {
                lock (SyncRoot)
                {
                    if (_instance == null)
                    {
                        _instance = new AsfVersionInfoService();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The Select is deferred, so each enumeration queries the distribution manager again.
        /// </summary>
        public IEnumerable<AsfVersion> GetAllAsfVersions()
        {
            return AsfDistributionManager.Instance.GetDistributions(AsfExtensionId).Select(distro => distro.Version);
        }

        public IEnumerable<Studio.Services.InstalledAsfVersion> GetInstalledAsfVersions()
        {
            // Each version is cast to InstalledAsfVersion; a version of another runtime type
            // throws InvalidCastException during enumeration.
            return AsfDistributionManager.Instance.GetInstalledAsfDistributions(AsfExtensionId).Select(distro => (Studio.Services.InstalledAsfVersion)distro.Version);
        }

        public Studio.Services.InstalledAsfVersion GetLatestAsfVersion()
        {
            return (Studio.Services.InstalledAsfVersion)AsfDistributionManager.Instance.GetLatest(AsfExtensionId).Version;
        }

        public Studio.Services.InstalledAsfVersion GetOldestAsfVersion()
        {
            return (Studio.Services.InstalledAsfVersion)AsfDistributionManager.Instance.GetOldest(AsfExtensionId).Version;
        }

        /// <summary>
        /// Returns a new launch control on each call rather than a shared instance.
        /// </summary>
        public IAsfVersionInfoSelectorControl GetVersionSelectorControl()
        {
            var versionSelectorControl = new AsfVersionTabLaunchControl();
            return versionSelectorControl;
        }

        /// <summary>
        /// Returns the first version whose text matches exactly, using ordinal and case-sensitive
        /// string equality, or null when there is no match.
        /// </summary>
        public AsfVersion GetAsfVersion(string versionText)
        {
            return this.GetAllAsfVersions().Where(asfVersion => asfVersion.VersionText == versionText).FirstOrDefault();
        }
    }
}
