namespace Teltarex.VsIde.AvrStudio.AsfPackage.Automation
{
    using System.Collections;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.Service;
    using EnvDTE;
    using global::Asf.Service.Interface;
    using global::Asf.SourceControlManager;
    using global::Asf.SourceControlManager.BaseClasses;
    using Microsoft.VisualStudio.ExtensionManager;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// AutoDual exposes these methods to COM callers such as automation scripts, so changing the
    /// public signatures changes the interface those scripts bind to.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), ExcludeFromCoverage]
    public class AsfAutomation
    {
        /// <summary>
        /// One shared instance; the protected constructor stops outside code creating others.
        /// </summary>
        public static AsfAutomation Instance
        {
            get { return ModuleSelectionAutomation; }
        }

        static readonly AsfAutomation ModuleSelectionAutomation = new AsfAutomation();

        protected AsfAutomation()
        {
        }

        public void SetProjectAsfVersion(string versionText)
        {
            AsfProject asfProjectNode = this.GetAsfProjectNode();
            // A project with no stored version gets the latest installed one first, so the lookup
            // below has a version to compare against.
            if (string.IsNullOrWhiteSpace(asfProjectNode.GetAsfVersionText()))
            {
                //// This means that the ConfigureAsfProject is invoked before ModuleSelection UI
                //// is shown. ModuleSelection UI contains the logic to set the default ASF version if ASF version
                //// attribute is missing from project.
                asfProjectNode.SetAsfVersionText(AsfDistributionManager.Instance.GetLatest(GlobalNames.AsfContentId).Version.VersionText);
            }

            AsfVersion version = AsfVersionInfoService.Instance.GetAsfVersion(asfProjectNode.GetAsfVersionText());
            // The comparison ignores case, so "3.1.0" and "3.1.0" in another case count as equal
            // and no upgrade runs.
            if (string.Compare(version.VersionText, versionText, true) == 0)
            {
                return;
            }

            // Version not same as project, trigger upgrade
            AsfVersionsModel versionsModel = new AsfVersionsModel(
                AsfVersionInfoService.Instance.GetInstalledAsfVersions(),
                version,
                asfProjectNode,
                GlobalNames.AsfContentId);

            // The handler must be attached before SelectedVersion is set, because setting the
            // selection is what raises UpgradeTriggered.
            versionsModel.UpgradeTriggered += (sender, args) =>
            {
                // The module filter accepts every module, and the upgrade data callback always
                // succeeds with the temp folder as backup path, so the upgrade runs without
                // prompting.
                AsfVersionUpgradeSequence asfVersionUpgrade = new AsfVersionUpgradeSequence(
                    versionsModel.ProjectNode,
                    this.TryGetAsfUpgradeData,
                    modules => true,
                    args.Version, GlobalNames.AsfContentId);
                if (asfVersionUpgrade.InitUpgradeData())
                {
                    asfVersionUpgrade.Run();
                }
            };

            versionsModel.SelectedVersion = AsfVersionInfoService.Instance.GetAsfVersion(versionText);
            // The project node is fetched again after the upgrade, so the new version text is
            // written to the current project object.
            asfProjectNode = this.GetAsfProjectNode();
            asfProjectNode.SetAsfVersionText(versionText);
        }

        AsfProject GetAsfProjectNode()
        {
            return new AsfProject((Teltarex.VsIde.AvrStudio.Project.Management.AvrProjectNode)this.GetProject().Object);
        }

        EnvDTE.Project GetProject()
        {
            // Falls back to the first loaded project when nothing is selected; with no loaded
            // projects First throws.
            return ProjectUtilities.GetFirstSelectedProject()
                   ?? ProjectUtilities.GetDTEProjectFromVsProject(ProjectUtilities.LoadedProjects.First());
        }

        public string GetProjectAsfVersion()
        {
            return this.GetAsfProjectNode().GetAsfVersionText();
        }

        bool TryGetAsfUpgradeData(out AsfUpgradeData data)
        {
            data = new AsfUpgradeData
                       {
                           BackupPath = Path.GetTempPath(),
                       };
            return true;
        }

        /// <summary>
        /// Returns an ArrayList of installed ASF extension versions
        /// </summary>
        /// <returns>Version texts as an ArrayList</returns>
        public ArrayList GetExtensionVersions(string contentId)
        {
            // Returns an ArrayList because COM callers cannot consume generic lists.
            return new ArrayList(AsfDistributionManager.Instance.GetDistributions(contentId).Select(asfDistribution => asfDistribution.Version.VersionText).ToList());
        }

        /// <summary>
        /// Removes the existing remote repository and sets the new specified one.
        /// </summary>
        public void SetRemoteRepo(string contentId, string remoteRepoPath)
        {
            // Only the first distribution for the content id is changed; others with the same id
            // are left untouched.
            AsfDistribution asfDistribution = AsfDistributionManager.Instance.GetDistributions(contentId).FirstOrDefault();
            if (asfDistribution != null && asfDistribution is VersionControlledAsfDistribution)
            {
                GitTestHelper.SetConfigs((asfDistribution as VersionControlledAsfDistribution).RepoPath, remoteRepoPath);
            }
        }

        /// <summary>
        /// Returns whether there are updates to pull/merge
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        /// <returns>True if there are updates, false otherwise</returns>
        public bool AreUpdatesFound(string contentId)
        {
            AsfGitRepositoryManager manager = AsfGitRepositoryManager.Instance;
            foreach (AsfGitRepository asfGitRepository in manager.GetAllRepositories())
            {
                if (string.Compare(asfGitRepository.ContentId, contentId, true) == 0)
                {
                    // A null result, meaning the remote state is unknown, counts as no updates.
                    // The check runs twice, so it may contact the remote twice.
                    return asfGitRepository.IsRemoteConnectionAndUpdateAvailable().HasValue && asfGitRepository.IsRemoteConnectionAndUpdateAvailable().Value;
                }
            }

            // Also returned when no repository matches the content id.
            return false;
        }


        /// <summary>
        /// Applies update to asf
        /// </summary>
        /// <param name="contentId">The content identifier.</param>
        public void ApplyUpdates(string contentId)
        {
            AsfDistribution asfDistribution = AsfDistributionManager.Instance.GetDistributions(contentId).FirstOrDefault();
            if (asfDistribution != null && asfDistribution is VersionControlledAsfDistribution)
            {
                // The manager's repository is used when it knows the path; otherwise it is opened only
                // by path, the three empty strings filling constructor parameters Fetch does not use.
                string repoPath = (asfDistribution as VersionControlledAsfDistribution).RepoPath;
                AsfGitRepository repo = AsfGitRepositoryManager.Instance.GetRepo(repoPath) ?? new AsfGitRepository(repoPath, string.Empty, string.Empty, string.Empty);
                // Fetch runs asynchronously; wait for its end so the updates are applied on return.
                using (var fetched = new System.Threading.ManualResetEvent(false))
                {
                    FetchStatus onFetchStatus = (state, error) => fetched.Set();
                    repo.EventFetchStatus += onFetchStatus;
                    repo.Fetch();
                    fetched.WaitOne();
                    repo.EventFetchStatus -= onFetchStatus;
                }
            }
        }
    }
}
