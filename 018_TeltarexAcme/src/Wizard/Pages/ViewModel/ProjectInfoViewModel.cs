/*
 * Collects the settings for a new or reconfigured project in a wizard page: project name, target
 * directory, solution name, whether to add to the open solution, and the compiler choice. The
 * constructor seeds defaults from the IDE automation object and the file system.
 * ShowProjectConfigurationWindow copies state from the import view model, creates the non-secure
 * file view model and opens the dialog bound to this object. ValidateSettings and OnOkButton are
 * then used to accept the input, and OnOkButton stores the non-secure file paths on the new pack
 * info. Several setters cascade, so assigning the mode or the default name also rewrites the
 * solution name and the directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Input;
using Acme.DataModel.Model;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Studio.Services;
using EnvDTE;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Acme.Utils;
using System.Runtime.CompilerServices;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    using System.Windows.Forms;
    using View;

    public class ProjectInfoViewModel : ViewModelBase
    {
        #region Fields

        private string _projectName;
        private string _projectDirectory;
        private string _solutionName;
        /// <summary>
        /// When true, project info is hidden and the constructor skips picking a default name and
        /// directory.
        /// </summary>
        private bool _isReconfigure;

        #endregion

        #region Public Fields

        public const string ProjectNameProp = "ProjectName";
        public const string ProjectDirectoryProp = "ProjectDirectory";
        public const string SolutionNameProp = "SolutionName";
        public const string IsProjectInfoShownPropertyName = "IsProjectInfoShownPropertyName";
        private CmsisPackInfo _newCmsisPackInfo;
        private CmsisPackInfo _oldCmsisPackInfo;
        private bool _addtoSolution;
        /// <summary>
        /// 0 means a new solution named after the project, and 1 means adding to the solution
        /// already open in the IDE.
        /// </summary>
        private int _selectedSolutionCreationMode;
        private DTE _dte;
        private bool _isSolutionEditable;
        private static IVsUIShell _shell;
        private NonSecureCmsisFilePathViewModel _nonSecureCmsisFilesinfoViewModel;
        public NonSecureCmsisFilePathViewModel.CallRefreshModels EnableOkButton { get; set; }
        /// <summary>
        /// The shell service is fetched lazily on first access and then cached in the static field
        /// for all instances.
        /// </summary>
        private static IVsUIShell Shell => _shell ?? (_shell = (IVsUIShell) Package.GetGlobalService(typeof(SVsUIShell)));

        #endregion

        public ProjectInfoViewModel(bool isReconfigure = false)
        {
            _defaultProjectName = string.Empty;
            _selectedCompiler = "gcc";
            _isxc8available = Visibility.Hidden;
            _usexc8 = false;
            _compilers = new List<string>();
            _isOkButtonEnabled = false;
            ViewProjectSummary = new RelayCommand<EventArgs>(OnViewProjectSummary);
            _isReconfigure = isReconfigure;
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Only a fresh project gets a generated name, because reconfiguring keeps the existing
            // one.
            if (!isReconfigure)
            {
                // Going through the DefaultProjectName setter runs GetProjectName, so ProjectName
                // becomes the first name whose folder does not yet exist, and while the mode is 0
                // the solution name follows it.
                DefaultProjectName = string.Concat(Global.ProductName.RemoveWhiteSpaces(), "Project");
                ProjectDirectory = GetDefaultBaseFolderForProjectCreation();
            }

            IsSolutionAvailable = false;
            // Assigning mode 0 here runs its setter, which resets SolutionName and
            // ProjectDirectory and clears AddToSolution.
            SelectedSolutionCreationMode = 0;
            _dte = Package.GetGlobalService(typeof(DTE)) as DTE;

            // A solution with a non-empty file name counts as open, and mode 1 then replaces the
            // directory and solution name with those of the open solution.
            if (!string.IsNullOrEmpty(_dte?.Solution?.FileName))
            {
                IsSolutionAvailable = true;
                SelectedSolutionCreationMode = 1;
            }

            // This delegate is attached to the non-secure file view model's RefreshAllModels event
            // in ShowProjectConfigurationWindow, so adding files there enables OK.
            EnableOkButton = new NonSecureCmsisFilePathViewModel.CallRefreshModels(() => EnableOkButtonAfterFilesAdded());

            IsXC8Available = Visibility.Hidden;
            _compilers.Add("gcc");
        }

        #region Private Fields
        private string _defaultProjectName;
        private string _selectedCompiler;
        private Visibility _isxc8available;
        private bool _usexc8;
        private List<string> _compilers;
        private bool _isOkButtonEnabled;
        #endregion

        public NonSecureCmsisFilePathViewModel nonSecureProjectPathinfoViewModel
        {
            get { return _nonSecureCmsisFilesinfoViewModel; }
        }
        #region Commands
        private void OnViewProjectSummary(EventArgs obj)
        {
            // The summary is built only from the new and old pack info, with an empty
            // modified-file list, and is shown modally.
            AcmePresenter _acmePresenter = new AcmePresenter(_newCmsisPackInfo, _oldCmsisPackInfo, false, null, null, false);
            var reconfigureSummaryViewModel = new ReconfigureSummaryViewModel(_acmePresenter.AllActionInfos, _newCmsisPackInfo, _oldCmsisPackInfo, new ModifiedFileListModel(new List<ModifiedFileItem>()), null);
            var dialog = new ReconfigureSummaryView(reconfigureSummaryViewModel);
            dialog.ShowModal();
        }

        public ICommand ViewProjectSummary { get; private set; }
        #endregion

        #region Properties
        public string ProjectName
        {
            get { return _projectName; }
            set
            {
                // Update Project Name
                _projectName = value;

                // Update solution name
                if (_selectedSolutionCreationMode == 0)
                    SolutionName = _projectName;
                OnPropertyChanged(ProjectNameProp);
            }
        }

        public string ProjectDirectory
        {
            get { return _projectDirectory; }
            set
            {
                _projectDirectory = value;
                OnPropertyChanged(ProjectDirectoryProp);
            }
        }

        public string SolutionName
        {
            get { return _solutionName; }
            set
            {
                _solutionName = value;
                OnPropertyChanged(SolutionNameProp);
            }
        }

        public bool AddToSolution
        {
            get { return _addtoSolution; }
            set
            {
                _addtoSolution = value;
                // Adding to an existing solution locks the solution name, since it must match the
                // open solution.
                IsSolutionEditable = !_addtoSolution;
                OnPropertyChanged("AddToSolution");
            }
        }

        public bool IsSolutionEditable
        {
            get { return _isSolutionEditable; }
            set
            {
                _isSolutionEditable = value;
                OnPropertyChanged("IsSolutionEditable");
            }
        }

        public int SelectedSolutionCreationMode
        {
            get { return _selectedSolutionCreationMode; }
            set
            {
                _selectedSolutionCreationMode = value;
                // With mode 1, the name and folder come from the open solution's file path, and a
                // null DTE or solution yields null for both.
                if (_selectedSolutionCreationMode == 1)
                {
                    SolutionName = Path.GetFileNameWithoutExtension(_dte?.Solution?.FileName);
                    ProjectDirectory = Path.GetDirectoryName(_dte?.Solution?.FullName);
                }
                else
                {
                    SolutionName = ProjectName;
                    ProjectDirectory = GetDefaultBaseFolderForProjectCreation();
                }

                // AddToSolution is set last, so IsSolutionEditable ends up as the inverse of mode
                // 1.
                AddToSolution = _selectedSolutionCreationMode == 1 ? true : false;
                OnPropertyChanged("SelectedSolutionCreationMode");
            }
        }

        /// <summary>
        /// A plain auto-property that raises no change notification, so the view sees only the
        /// value it holds when it binds.
        /// </summary>
        public bool IsSolutionAvailable { get; set; }
        public Visibility IsXC8Available
        {
            get { return _isxc8available; }
            set
            {
                _isxc8available = value;
                OnPropertyChanged("IsXC8Available");
            }
        }

        public List<string> Compilers
        {
            get
            {
                return _compilers;
            }

            set
            {
                OnPropertyChanged("Compilers");
            }
        }

        public bool UseXC8
        {
            get { return _usexc8; }
            set
            {
                _usexc8 = value;
                OnPropertyChanged("UseXC8");
            }
        }

        public string SelectedCompiler
        {
            get
            {
                return _selectedCompiler;
            }

            set
            {
                _selectedCompiler = value;
                OnPropertyChanged("SelectedCompiler");
            }
        }

        public bool IsProjectInfoShown
        {
            get
            {
                // The project info section is shown for new projects and hidden when
                // reconfiguring.
                return !_isReconfigure;
            }
        }
        public string DeviceName{ get; set; }
        public DialogResult DialogResult { get; private set; }

        public string DefaultProjectName
        {
            get { return _defaultProjectName; }
            set
            {
                _defaultProjectName = value;
                // Assigning the default name also recomputes ProjectName against the folders
                // already on disk.
                ProjectName = GetProjectName(DefaultProjectName);
            }
        }

        public bool IsOkButtonEnabled
        {
            get { return _isOkButtonEnabled; }
            set
            {
                _isOkButtonEnabled = value;
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }
        public bool IsErrorTextVisible { get; set; }
        public string ErrorText { get; set; }

        public bool IsProjectSummaryVisibile { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Displays ProjectConfigurationWindow for choosing the project configuration settings
        /// </summary>
        public void ShowProjectConfigurationWindow(ImportGpdscPackageWindowViewModel viewModel)
        {
            // The error and summary state are copied once when the window opens, so later changes
            // on the source view model are not reflected.
            IsOkButtonEnabled = viewModel.IsOkButtonEnabled;
            IsErrorTextVisible = viewModel.IsErrorButtonVisible;
            ErrorText = viewModel.ErrorText;
            IsProjectSummaryVisibile = viewModel.IsSummaryButtonEnabled;
            _newCmsisPackInfo = viewModel.NewCmsisPackInfo;
            // The lambda reads _projectDirectory each time it runs, so the file view model sees
            // directory edits made after this point.
            _nonSecureCmsisFilesinfoViewModel=new NonSecureCmsisFilePathViewModel(() => _projectDirectory);
            _nonSecureCmsisFilesinfoViewModel.RefreshAllModels += EnableOkButton;
            // For devices without TrustZone the flag keeps whatever default the file view model
            // sets.
            if (_newCmsisPackInfo.IsTrustZoneDevice)
            {
                if (!_newCmsisPackInfo.IsSecuredProject)
                {
                    _nonSecureCmsisFilesinfoViewModel.ShowNonSecuredFilesusercontrol = true;
                }
                else
                {
                    _nonSecureCmsisFilesinfoViewModel.ShowNonSecuredFilesusercontrol = false;
                }
            }
            // ShowModal blocks until the dialog closes, and the dialog binds directly to this view
            // model.
            var dialog = new AvrProjectInfoDialog { DataContext = this };
            dialog.ShowModal();
        }

        public bool ValidateSettings()
        {
            // Adding to an existing solution skips the folder check, because the solution folder
            // is expected to exist.
            if (!AddToSolution)
            {
                // For example, with ProjectDirectory C:\Work and SolutionName Demo, an existing
                // C:\Work\Demo rejects the settings.
                if (Directory.Exists(Path.Combine(ProjectDirectory, SolutionName)))
                {
                    var logService = ATServiceProvider.StatusService;
                    // The warning and the false result happen only when the status service is
                    // available, and otherwise the method returns true.
                    if (logService != null)
                    {
                        var message = string.Format("The project cannot be created because another project already {0}exists in the folder {1}", Environment.NewLine, Path.Combine(ProjectDirectory, SolutionName));
                        System.Windows.Forms.MessageBox.Show(message, "MicrochipStudio", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                }
            }
            return true;
        }
        internal void OnOkButton()
        {
            // _nonSecureCmsisFilesinfoViewModel is created in ShowProjectConfigurationWindow, so
            // that method must run before this one.
            if (!_newCmsisPackInfo.IsSecuredProject)
                _newCmsisPackInfo.NonsecurecmsisFilesPathInfo = _nonSecureCmsisFilesinfoViewModel.GetNonsecureToolchainFiles();
            DialogResult = System.Windows.Forms.DialogResult.OK;
        }
        private string GetProjectName(string defaultProjectName)
        {
            int i = 0;
            // Because i starts at 0, the first candidate is the bare default name without a
            // numeric suffix.
            var directoryName = i == 0 ? defaultProjectName : defaultProjectName + i.ToString();

            var defaultBaseFolder = GetDefaultBaseFolderForProjectCreation();
            var myFolder = Path.Combine(defaultBaseFolder, directoryName);
            // Numeric suffixes are tried upward until no folder exists, so if MyProject and
            // MyProject1 exist under the base folder, the method returns MyProject2.
            while (true)
            {
                myFolder = Path.Combine(defaultBaseFolder, directoryName);
                if (!Directory.Exists(myFolder))
                {
                    break;
                }
                i++;
                directoryName = defaultProjectName + i.ToString();
            }
            return directoryName;
        }

        private static string GetDefaultBaseFolderForProjectCreation()
        {
            // The temp-based product folder wins when it exists, and otherwise the IDE projects
            // location or a Documents subfolder is used.
            var solutionDir = Path.Combine(Path.GetTempPath(), Global.ProductName.RemoveWhiteSpaces());
            var defaultDocumentsFolder = string.Empty;
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
                defaultDocumentsFolder = dte.Properties["Environment", "ProjectsAndSolution"].Item("ProjectsLocation").Value.ToString();
            else
            {
                var myDocs = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                defaultDocumentsFolder = Path.Combine(myDocs, Application.ProductName);
            }
            return string.IsNullOrEmpty(solutionDir) || !Directory.Exists(solutionDir) ? defaultDocumentsFolder : solutionDir;
        }

        /// <summary>
        /// Called through the EnableOkButton delegate, this method only ever enables OK and never
        /// disables it again.
        /// </summary>
        internal void EnableOkButtonAfterFilesAdded()
        {                
            IsOkButtonEnabled = true;
        }
        #endregion
    }
}
