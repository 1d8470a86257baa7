/*
 * Presents one repository as a row in the extension list, showing its short name, an update status
 * and a command that opens the update dialog for it. The cached remote check drives UpdateStatus.
 * IsVisible instead queries the repository anew on each read and returns false when the check
 * yields null.
 */
namespace Asf.SourceControlManager.UI.ViewModel
{
    using System.Windows.Input;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;
    using BaseClasses;
    using Microsoft.VisualStudio.PlatformUI;
    using View;
    using ViewModelUtils;

    /// <summary>
    /// One row of the extension list; the update check runs at construction, after the update
    /// dialog closes, and again for IsVisible.
    /// </summary>
    public class GitExtensionListItemViewModel : ViewModelBase<GitExtensionListItemViewModel>
    {
        #region member objects

        private readonly AsfGitRepository _asfGitRepository;
        /// <summary>
        /// Null means the remote check failed; true and false mean an update is or isn't available.
        /// </summary>
        private bool? _isUpdateAvailable;

        #endregion

        #region constructor

        private GitExtensionListItemViewModel()
        {
            // The public constructor chains here, so the command is created for every instance.
            ShowUpdate = new RelayCommand(ShowUpdateButtonClickHandler);
        }

        #endregion constructor

        #region public methods

        public GitExtensionListItemViewModel(AsfGitRepository asfGitRepository)
            : this()
        {
            _asfGitRepository = asfGitRepository;
            _isUpdateAvailable = _asfGitRepository.IsRemoteConnectionAndUpdateAvailable();
        }

        public string ExtensionName
        {
            get
            {
                return _asfGitRepository.ShortName;
            }
        }

        public string UpdateStatus
        {
            get
            {
                if (_isUpdateAvailable.HasValue)
                {
                    // For example, true gives "Update Available" and false gives "Up To Date";
                    // null falls through to "Connection Failed".
                    return !_isUpdateAvailable.Value ? "Up To Date" : "Update Available";
                }
                return "Connection Failed";
            }
        }

        public bool IsVisible
        {
            get { return _asfGitRepository.IsRemoteConnectionAndUpdateAvailable().HasValue; }
        }

        #endregion public methods

        public ICommand ShowUpdate { get; private set; }

        private void ShowUpdateButtonClickHandler()
        {
            var selectedExtension = new GitSelectedExtensionWindow(new Model.GitSelectedExtensionModel(_asfGitRepository));
            selectedExtension.SetDteMainWindowAsOwner();
            // Blocks until the dialog closes, so the recheck below sees the result of any update.
            selectedExtension.ShowModal();
            // Rechecks the availability and raises a change for the status.
            _isUpdateAvailable = _asfGitRepository.IsRemoteConnectionAndUpdateAvailable();
            OnPropertyChanged("UpdateStatus");
        }
    }
}
