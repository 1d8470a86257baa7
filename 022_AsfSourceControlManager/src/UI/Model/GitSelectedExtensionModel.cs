/*
 * Drives the update dialog for one repository: it lists remote-only and local tags, starts a
 * fetch, follows its progress and result through three events raised by the repository, and
 * registers newly arrived tags afterwards. Clicking update checks for administrator rights,
 * records the current local tag names in BeforeUpdateTag, logs a status line and calls Fetch.
 * Transfer reports turn the indeterminate progress bar into a percentage. The fetch status event
 * hides the bar and resets the buttons; on success it passes BeforeUpdateTag to ReloadExtension so
 * only tags absent before the fetch are extracted and registered. ConfirmClose guards both abort
 * and window closing while the bar is visible.
 */
namespace Asf.SourceControlManager.UI.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Security.Principal;
    using System.Windows;
    using System.Windows.Input;
    using Teltarex.Studio.Services;
    using BaseClasses;
    using GitOutputLogger.UI.ViewModel;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Shell;
    using Service.Interface;
    using ViewModel;
    using ViewModelUtils;
    using DialogButton = Teltarex.Studio.Services.DialogButton;

    /// <summary>
    /// Provides data required by UI
    /// </summary>
    public class GitSelectedExtensionModel : ViewModelBase<GitSelectedExtensionModel>
    {
        #region Member Objects
        private string _installedRepositoryPath;
        private bool _isIndeterminate;
        private double _progressValue;
        private bool _isProgressBarVisible;
        #endregion

        #region Public Member objects
        /// <summary>
        /// Local tag names captured when an update starts; ReloadExtension treats them as already
        /// handled. The field stays null until the first update click.
        /// </summary>
        public List<string> BeforeUpdateTag;

        #endregion
        #region Public Properties

        public OutputLoggerControlViewModel OutputLoggerControlViewModel { get; private set; }

        #endregion

        #region Constructor
        public GitSelectedExtensionModel(AsfGitRepository asfGitRepository)
        {
            if (asfGitRepository == null)
            {
                throw new ArgumentNullException("asfGitRepository");
            }
            Initialize(asfGitRepository);
        }
        #endregion

        #region Private Methods

        private void Initialize(AsfGitRepository asfGitRepository)
        {
            UpdateButtonClick = new RelayCommand(UpdateButtonClickHandler);
            AbortButtonClick = new RelayCommand(AbortButtonClickHandler);
            CloseButtonClick = new RelayCommand(CloseButtonClickHandler);
            CurrentExtension = asfGitRepository;
            CurrentExtension.EventTransferProgressHandler += CurrentExtension_EventTransferProgressHandler;
            CurrentExtension.EventUpdateReferenceNameHandler += CurrentExtension_EventUpdateReferenceNameHandler;
            CurrentExtension.EventFetchStatus += CurrentExtension_EventFetchStatus;
            WindowTitle = asfGitRepository.ShortName + " Update Information";
            // Must exist before LoadUi runs, because LoadUi clears and fills it.
            AllUniqueVersiontags = new ObservableCollection<AsfTagViewModel>();
            OutputLoggerControlViewModel = new OutputLoggerControlViewModel();
            // A null result means the remote check failed; both null and false leave the update
            // button disabled.
            var remoteUpdate = CurrentExtension.IsRemoteConnectionAndUpdateAvailable();
            IsUpdateButtonEnabled = remoteUpdate.HasValue && remoteUpdate.Value;
            LoadUi();
        }

        private int CurrentExtension_EventUpdateReferenceNameHandler(string referenceName, bool shouldBeOverWritten = false)
        {
            // Zero is returned for every message; the flag is passed through so a status line can
            // be replaced by the next one.
            OutputLoggerControlViewModel.Log(new OutputLogDataModel(referenceName, shouldBeOverWritten));
            return 0;
        }

        private int CurrentExtension_EventTransferProgressHandler(TransferProgress progress)
        {
            // The first transfer report switches the bar from the indeterminate mode set when the
            // fetch starts to a determinate value.
            if (IsIndeterminate)
            {
                IsIndeterminate = false;
            }
            // For example, 50 received of 200 total objects gives 25.
            var percentage = (((double)progress.RecivedObjects) / ((double)progress.TotalObjects)) * 100;
            ProgressValue = percentage;
            return 0;

        }

        public ICommand UpdateButtonClick { get; set; }

        public ICommand AbortButtonClick { get; set; }

        public ICommand CloseButtonClick { get; set; }

        #endregion

        #region Public methods

        public AsfGitRepository CurrentExtension { get; set; }

        private void LoadUi()
        {
            RemoteRepositoryPath = CurrentExtension.RemoteUrl;
            InstalledRepositoryPath = CurrentExtension.RepositoryPath;
            CreateLocalAndRemoteTagUnique();
        }

        public string WindowTitle { get; set; }

        public string RemoteRepositoryPath { get; set; }

        public string InstalledRepositoryPath
        {
            get
            {
                // Shown with backslashes, so "C:/repos/ext" reads as "C:\repos\ext"; the setter
                // stores the value unchanged.
                return _installedRepositoryPath.Replace("/", "\\");
            }
            set { _installedRepositoryPath = value; }
        }

        public ObservableCollection<AsfTagViewModel> AllUniqueVersiontags { get; set; }

        public bool IsIndeterminate
        {
            get
            {
                return _isIndeterminate;
            }
            set
            {
                _isIndeterminate = value;
                OnPropertyChanged("IsIndeterminate");
            }
        }

        public double ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                _progressValue = value;
                OnPropertyChanged("ProgressValue");
            }
        }

        public bool IsProgressBarVisible
        {
            get
            {
                return _isProgressBarVisible;


            }
            set
            {
                _isProgressBarVisible = value;
                OnPropertyChanged("IsProgressBarVisible");
            }
        }

        public bool IsUpdateButtonEnabled { get; private set; }

        public bool IsAbortButtonEnabled { get; private set; }

        public void UpdateButtonClickHandler()
        {
            // Stops before any state changes when the dialog reported missing administrator
            // rights.
            if(IsApplicationNotRunningAsAdministrator())
            {
                return;
            }
            EnableorDisableAbortButton(true);
            EnableorDisableUpdateButton(false);
            // The snapshot is taken before Fetch so that tags arriving with the fetch can be told
            // apart on success.
            BeforeUpdateTag = CurrentExtension.Tags.Select(tag => tag.Name).ToList();
            OutputLoggerControlViewModel.Log(new OutputLogDataModel("Updating please wait...", true));
            CurrentExtension.Fetch();
            ShowOrHideProgressDialog(true);
        }

        public void AbortButtonClickHandler()
        {
            // ConfirmClose returns true when the user answers No or dismisses the question, so the
            // fetch keeps running. With no bar visible or no dialog service, the abort goes ahead
            // directly.
            if (ConfirmClose())
            {
                return;
            }
            CurrentExtension.Abort();

        }

        private void CurrentExtension_EventFetchStatus(EFetchState fetchState, string errorMessage)
        {

            if (fetchState == EFetchState.Succeeded)
            {
                ShowOrHideProgressDialog(false);
                EnableorDisableAbortButton(false);
                // Re-enables update only while the local and remote tag counts differ, e.g. 5
                // local against 7 remote.
                if (CurrentExtension.Tags.Count != CurrentExtension.RemoteTags.Count)
                {
                    EnableorDisableUpdateButton(true);
                }
                // Tags listed as remote-only lose that flag once a tag of the same Name exists
                // locally after the fetch.
                foreach (var tag in AllUniqueVersiontags)
                {
                    if (tag.IsAvailableInRemote)
                    {
                        tag.IsAvailableInRemote = !IsPresentInLocalRepo(tag.Name);
                    }
                }

                // Relies on BeforeUpdateTag having been set by UpdateButtonClickHandler.
                ReloadExtension(BeforeUpdateTag);
                return;
            }
            // Other fetch states leave the dialog unchanged.
            if (fetchState == EFetchState.Failed || fetchState == EFetchState.Aborted)
            {
                EnableorDisableAbortButton(false);
                ShowOrHideProgressDialog(false);
                EnableorDisableUpdateButton(true);
                // Logged as a replaceable line, so the next logged message removes it.
                OutputLoggerControlViewModel.Log(new OutputLogDataModel(string.Format("Update is not succedded"), true));
            }
        }

        private void EnableorDisableUpdateButton(bool value)
        {
            IsUpdateButtonEnabled = value;
            // The auto-property raises no notification of its own, hence the explicit raise.
            OnPropertyChanged("IsUpdateButtonEnabled");
        }

        private void EnableorDisableAbortButton(bool value)
        {
            IsAbortButtonEnabled = value;
            OnPropertyChanged("IsAbortButtonEnabled");
        }

        public void CloseButtonClickHandler()
        {
            if (CloseButtonClicked != null)
            {
                CloseButtonClicked(this, new EventArgs());
            }
        }

        public event EventHandler CloseButtonClicked;

        #endregion

        #region Private methods

        private void CreateLocalAndRemoteTagUnique()
        {
            // Remote-only tags come first, then every local tag, each group in reverse of its
            // source order. A remote tag counts as local when a local tag has the same
            // CanonicalName.
            AllUniqueVersiontags.Clear();
            foreach (var remoteRepoTags in CurrentExtension.RemoteTags.Reverse())
            {
                if (CurrentExtension.Tags.Where(tag => tag.CanonicalName.Equals(remoteRepoTags.CanonicalName)).Count() == 0)
                {
                    // Sets the flag on the remote tag object itself, which the wrapping view model
                    // then reports.
                    remoteRepoTags.IsAvailableInRemote = true;
                    AllUniqueVersiontags.Add(new AsfTagViewModel(remoteRepoTags));
                }
            }
            foreach (var repoTag in CurrentExtension.Tags.Reverse())
            {
                AllUniqueVersiontags.Add(new AsfTagViewModel(repoTag));
            }
        }

        private void ShowOrHideProgressDialog(bool show)
        {
            IsProgressBarVisible = show;
            IsIndeterminate = show;
        }

        public bool ConfirmClose()
        {
            if (IsProgressBarVisible)
            {
                var dialogService = ATServiceProvider.DialogService;
                if (dialogService != null)
                {
                    var res = dialogService.ShowDialog(null,"Update is in progress. do you want to stop ?", CurrentExtension.ShortName, DialogButtonSet.YesNo, DialogIcon.Question,
                        DialogButton.No);
                    // A true result means keep going: AbortButtonClickHandler skips Abort and the
                    // window cancels its closing.
                    if (res == DialogButton.No || res == null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool IsApplicationNotRunningAsAdministrator()
        {
            // Any exception in the check or the dialog is swallowed and the method returns false,
            // letting the update proceed.
            try
            {
                var isElevated = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
                if (!isElevated)
                {
                    var dialogService = ATServiceProvider.DialogService;
                    if (dialogService != null)
                    {
                        dialogService.ShowDialog(null, "You must run this application as administrator. Before proceeding update", CurrentExtension.ShortName, DialogButtonSet.Ok, DialogIcon.Question);
                        // Returns true only after the message was shown; without a dialog service,
                        // a non-elevated process still proceeds.
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        private void ReloadExtension(List<string> namesToExclude)
        {
            // Without the service, nothing is extracted or registered.
            var services = Package.GetGlobalService(typeof(SAsfService)) as IAsfServiceEx;
            if (services != null)
            {
                foreach (var item in CurrentExtension.Tags)
                {
                    // For example, with BeforeUpdateTag {v1, v2} and local tags {v1, v2, v3}, only
                    // v3 gets a folder named after it under DistributionDirectory, its key files
                    // and a registration with the service.
                    if (!namesToExclude.Contains(item.Name))
                    {
                        string path = Path.Combine(CurrentExtension.DistributionDirectory, item.Name);
                        // Also creates missing parent folders, and does nothing when the folder
                        // already exists.
                        Directory.CreateDirectory(path);
                        FileExtractor.KeyFileExtractor.ExtractKeyFiles(item, CurrentExtension, path);
                        services.AddGitTag(path, CurrentExtension.RepositoryPath, item.Name, CurrentExtension.ContentId, item.Sha);
                    }
                }
            }
        }

        private bool IsPresentInLocalRepo(string name)
        {
            // Compares by Name, whereas CreateLocalAndRemoteTagUnique matches by CanonicalName.
            return CurrentExtension.Tags.Any(tag => tag.Name == name);
        }

        #endregion
    }
}
