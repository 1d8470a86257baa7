using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.Common.EventArg;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Forms;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
	/// <summary>
	/// AsfModuleExplorerViewModel is singleton class, which contains business logic related
	/// to view model for ASF Explorer.
	/// </summary>
	public class AsfModuleExplorerViewModel : ViewModelBase<AsfModuleExplorerViewModel>
	{
		#region Fields

		public System.Windows.Controls.UserControl _hostControl;
		private readonly ICommand _selectionChanged;
		private bool _isUiSelectedProjectEnabled = true;
        private List<IAsfModuleExplorerTabViewModel> _tabPages;
        private ProgressHostForm _progressHostForm;
        /// <summary>
        /// The instance is created during type initialization, so the constructor's event
        /// subscriptions and automation registration happen the first time this class is touched.
        /// </summary>
        private static readonly AsfModuleExplorerViewModel AsfModuleExplorerViewModelObject = new AsfModuleExplorerViewModel();
		#endregion

		#region Properties

		/// <summary>
		/// Get singleton instance of AsfModuleExplorerViewModel
		/// </summary>
		public static AsfModuleExplorerViewModel Instance
		{
			get
			{
				return AsfModuleExplorerViewModelObject;
			}
		}

		#endregion

        #region ConstuctorFinalizer

		/// <summary>
		/// prevent invoking of public constructor
		/// </summary>
		private AsfModuleExplorerViewModel()
		{
			// The singleton never unsubscribes, so these handlers stay attached to the listener
			// for the life of the package.
			AsfExplorerPackage.ModuleEventListener.AsfExplorerRefreshRequired += AsfExplorerRefreshRequired;
			AsfExplorerPackage.ModuleEventListener.BuildDebugStatusChanged += BuildDebugStatusChanged;

            _selectionChanged = new RelayCommand<DependencyPropertyEventArgs>(OnSelectionChanged);
            AsfModuleExplorerAutomation.Instance.AsfModuleExplorerViewModel = this;

            // "Modules" must match a TabName in TabPages, or LoadCurrentTab finds no tab view
            // model.
            CurrentSelectedTab = "Modules";
            // A non-null placeholder, so bindings on SelectedItem never see null before the user
            // picks anything.
            SelectedItem = new object();
		}

		#endregion

        #region Commands

        public virtual ICommand SelectionChanged
        {
            get
            {
                return _selectionChanged;
            }
        }

        /// <summary>
        /// Selected item
        /// </summary>
        public object SelectedItem { get; set; }

        /// <summary>
        /// Callback for the selection change
        /// </summary>
        /// <param name="args"></param>
        private void OnSelectionChanged(DependencyPropertyEventArgs args)
        {
            // Null means a deselection; only a newly selected tab triggers a reload.
            if (args.DependencyPropertyChangedEventArgs.NewValue == null)
            {
                return; // we don't care if things got deselected
            }
            var tabItemNewValue = args.DependencyPropertyChangedEventArgs.NewValue as System.Windows.Controls.TabItem;
            if (tabItemNewValue != null)
            {
                var rSelectedTab = tabItemNewValue.Content as IAsfExplorerTabViewControl;
                // The selected tab name is used as the lookup key in GetTabViewModel, so a blank
                // name would match no tab.
                if (rSelectedTab != null && !string.IsNullOrWhiteSpace(rSelectedTab.HostTabViewModel.TabName))
                {
                    CurrentSelectedTab = rSelectedTab.HostTabViewModel.TabName;

                    Refresh(false);
                }
            }
        }

		#endregion

		#region Fields

		/// <summary>
		/// This method gets the status whether the module explorer is busy retrieving/filtering
		/// the data.
		/// </summary>
		public bool IsLoading
		{
            // Forces the tab list to be built, and asks every tab, not just the current one.
            get { return TabPages.Any(page => page.IsLoading); }
		}

		/// <summary>
		/// List of all projects loaded in studio
		/// </summary>
		public ObservableCollection<string> UiProjects
		{
			get
			{
				var projectNames = new ObservableCollection<string>();

				foreach (EnvDTE.Project project in AsfModuleExplorerModel.Instance.Projects)
				{
					projectNames.Add(project.Name);
				}

				// The combo box is enabled or disabled here only while no project is chosen; once
				// one is chosen its state is left alone. Setting it also calls Refresh.
				if (String.IsNullOrWhiteSpace(UiSelectedProject))
				{
					IsUiSelectedProjectEnabled = projectNames.Count != 0;
				}

				return projectNames;
			}
		}

		/// <summary>
		/// name of project selected in UI
		/// </summary>
		public String UiSelectedProject
		{
			get
			{
				return AsfModuleExplorerModel.Instance.UiSelectedProject;
			}
			set
			{
				AsfModuleExplorerModel.Instance.UiSelectedProject = value;

                // Raise these before Refresh so bindings show the new project's version and device
                // while its tab loads.
                OnPropertyChanged("AsfVersion");
                OnPropertyChanged("SelectedDevice");
                OnPropertyChanged("UiSelectedProject");

                Refresh(false);
                // Must run after the model's selection changes, because it compares each project
                // with SelectedProject to decide which device event to subscribe.
                RegisterDeviceChangeEventHandler();

                // No need to do this action in Automation mode.
                if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
                {
                    // give a message if the project imported from Teltarex Start (ACME)
                    HandleAcmeProject(this.SelectedProject);

                    // Check if the project got a board defined in the project and if it has a board header file
                    CheckBoardDefinitionAndBoardHeader(this.SelectedProject);
                }
            }
		}

		/// <summary>
		/// selected project
		/// </summary>
		public EnvDTE.Project SelectedProject
		{
			get { return AsfModuleExplorerModel.Instance.SelectedProject; }
		}

		/// <summary>
		/// select ASF version
		/// </summary>
		public String AsfVersion
		{
		    get { return AsfModuleExplorerModel.Instance.AsfVersion; }
		}

		/// <summary>
		/// selected device
		/// </summary>
		public String SelectedDevice
		{
		    get { return AsfModuleExplorerModel.Instance.SelectedDevice; }
		}

        /// <summary>
        /// List of tabs for selecting modules
        /// </summary>
        public List<IAsfModuleExplorerTabViewModel> TabPages
        {
            // Built once on first use. The order fixes the tab order, and each tab's constructor
            // registers itself with the automation object.
            get { return _tabPages ?? (_tabPages = new List<IAsfModuleExplorerTabViewModel>
            {
                new DeviceSelectionTabViewModel(this),
                new ModuleSelectionTabViewModel(this),
                new VersionInfoTabViewModel(this)
            }); }
            set
            {
                _tabPages = value;
            }
        }

		/// <summary>
		/// tab selected by user
		/// </summary>
        public string CurrentSelectedTab { get; set; }


		/// <summary>
		/// Message to be displayed to the user
		/// </summary>
		public string StatusMessage
		{
			get { return AsfModuleExplorerModel.Instance.StatusMessage; }
			set
			{
				AsfModuleExplorerModel.Instance.StatusMessage = value;
				OnPropertyChanged("StatusMessage");
			}
		}

		/// <summary>
		/// Determines whether the StatusMessage should be displayed
		/// </summary>
		public bool ShowStatusMessage
		{
			get { return AsfModuleExplorerModel.Instance.ShowStatusMessage; }
			set
			{
				AsfModuleExplorerModel.Instance.ShowStatusMessage = value;
				OnPropertyChanged("ShowStatusMessage");
			}
		}

		/// <summary>
		/// Boolean variable that indicates whether Module Explorer is accessible to the user;
		/// Module Explorer is disabled during build and debug process.
		/// </summary>
		public bool IsEnabled
		{
			get { return AsfModuleExplorerModel.Instance.IsEnabled; }
			set
			{
				AsfModuleExplorerModel.Instance.IsEnabled = value;
				OnPropertyChanged("IsEnabled");
			}
		}

		/// <summary>
		/// Variable to set the data context for project combobox.
		/// </summary>
		public bool IsUiSelectedProjectEnabled
		{
			get { return _isUiSelectedProjectEnabled; }
			set
			{
				_isUiSelectedProjectEnabled = value;
				OnPropertyChanged("IsUiSelectedProjectEnabled");

                // Every change to this flag, including from the UiProjects getter, reloads the
                // current tab.
                Refresh(false);
			}
		}
		#endregion

		#region Public Method

        private void ShowModalProgressDialog()
        {
            ProgressDialog(true);
        }

        private void CloseModalProgressDialog()
        {
            ProgressDialog(false);
        }

        /// <summary>
        /// Both calls run on the host control's dispatcher, so _hostControl must be set before any
        /// tab that needs a progress dialog loads.
        /// </summary>
        private void ProgressDialog(bool show)
        {
            if (show)
            {
                var progressControl = new ProgressControl();
                _progressHostForm = new ProgressHostForm(progressControl);
                _progressHostForm.SetDteMainWindowAsOwner();
                progressControl.SetStatusMessage("Preparing ASF Wizard...");
                progressControl.SetProgressStatusIndeterminate(true);

                _hostControl.Dispatcher.Invoke(new Action(() =>
                {
                    // ShowModal blocks until Close is called from the load task's continuation.
                    _progressHostForm.ShowModal();
                }));
            }
            else
            {
                _hostControl.Dispatcher.Invoke(new Action(() =>
                {
                    _progressHostForm.Close();
                }));
            }
        }

        /// <summary>
        /// Reload Current Tab
        /// </summary>
        public void Refresh(bool forceLoad = false)
        {
            LoadCurrentTab(forceLoad);
        }

        /// <summary>
        /// Check if:
        /// 1) There is a definition for the board symbol.
        /// 2) The board header file exists in the project.
        /// </summary>
        /// <param name="project">EnvDte project</param>
        private static void CheckBoardDefinitionAndBoardHeader(EnvDTE.Project project)
        {
            try
            {
                if (project == null)
                {
                    // In case something is wrong with the project, quickly return.
                    return;
                }

                // Only AVR projects are checked.
                if (!(project.Object is AvrProjectNode))
                {
                    return;
                }

                string programmingLanguage;
                // A C++ project only gets a warning; the board check below still runs.
                if (ProjectUtilities.HasProgrammingLanguage(project, out programmingLanguage) && programmingLanguage == "cpp")
                {
                    MessageBox.Show(Resources.AsfWizardStartedforCppProject, Resources.AsfWizardStartedWithCppProjectTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                var ext = (IAsfServiceEx)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SAsfService));

                if (ext != null && ext.ProjectDeviceHasBoards(project))
                {
                    // Get the board symbol in the project
                    var asfProject = project.GetProject();
                    var boardId = asfProject.GetBoardId();

                    // Check if we got a board include file
                    var boardIncludeFile = project.ContainsBoardIncludeFile();

                    // Check if we got a board definition ("#define BOARD BOARD_XXX" in the project)

                    var boardDefined = project.ContainsBoardDefinition();

                    // A board id, a board include file and a board definition are all required; if
                    // any one is missing, the user is offered the board wizard.
                    if (string.IsNullOrEmpty(boardId) || boardIncludeFile == false || boardDefined == false)
                    {
                        if (MessageBox.Show(Resources.NoBoardWarning, Resources.BoardSymbolNotDefinedTitle, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.OK)
                        {
                            ext.ShowBoardWizard();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                var lStatusService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
                if (lStatusService == null)
                {
                    return;
                }
                var lStatus = new Status(14000, StatusSeverity.Error, string.Format(Resources.ErrorCheckingPresenceOfBoardDefinitionAndHeaderFile, e.Message), e.InnerException);
                lStatusService.ReportStatus(lStatus);
            }
        }

		/// <summary>
		/// Check whether an ACME project (Imported from Teltarex Start)
		/// </summary>
		/// <param name="project"></param>
        private static void HandleAcmeProject(EnvDTE.Project project)
        {
            try
            {
                // A null project ends up in the catch below and is reported as a warning, not
                // thrown.
                if (ProjectUtilities.IsAcmeProject(project))
                {
                    MessageBox.Show("The project has been imported from Teltarex Start." + Environment.NewLine +
                                    "Adding ASF modules is not guaranteed to work", "Warning: Teltarex Start Project", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                var statusService = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof (SStatusReportService)) as IStatusReportService;
                if (statusService == null)
                {
                    return;
                }
                var lStatus = new Status(14000, StatusSeverity.Warning, "Failed to determine whether it is an ACME project", ex.InnerException);
                statusService.ReportStatus(lStatus);
            }
        }
		#region Private Methods

		#region Event Handlers

		/// <summary>
		/// Callback on AsfExplorerRefreshRequired event of AsfExplorerSolutionEventListener.
		/// </summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="e">Event information to send to registered event handlers.</param>
		private void AsfExplorerRefreshRequired(Object sender, ModuleEventArgs e)
		{
			var isRenameEvent = false;

			// During a rename the old selected name is no longer in the project list. The flag
			// makes sure the selection is set again, to the new name, after the model refreshes.
			if (e.EventType == ModuleEventType.ProjectRenamed)
			{
				// UiSelectedProject does not have it until the end of rename operation. so when UiSelected is set by rename, its ignored and default project for UiProject
                // is first UiProject.  so later in AsfExplorerRefresh UiSelectedProject is set 
				if (!UiProjects.Contains(UiSelectedProject))
				{
					isRenameEvent = true;
				}
			}

			AsfModuleExplorerModel.Instance.RefreshModuleExplorer(e);
			OnPropertyChanged("UiProjects");

			if (isRenameEvent)
			{
				// Setting the property reruns the whole selection sequence: refresh, device
				// handler and project warnings.
				UiSelectedProject = e.ProjectName;
			}
		}

		/// <summary>
		/// Fetch the list of open projects in studio and notifies that the UiProjects property
		/// has changed.
		/// </summary>
		public void LoadUiProjects()
		{
			AsfModuleExplorerModel.Instance.LoadUi();
			OnPropertyChanged("UiProjects");
		}

		/// <summary>
		/// Callback on OnBuildDebugStatusChanged event of AsfExplorerSolutionEvents
		/// </summary>
		/// <param name="sender">Sender of this event</param>
		/// <param name="args">Event information to send to registered event handlers </param>
		private static void BuildDebugStatusChanged(object sender, BuildDebugEventArgs args)
		{
			AsfModuleExplorerModel.Instance.BuildDebugStatusChanged(args);
		}

		/// <summary>
		/// Device event to be subscribed by all projects except selected projects
		/// </summary>
		private void RegisterDeviceChangeEventHandler()
		{
            foreach (EnvDTE.Project item in AsfModuleExplorerModel.Instance.Projects)
            {
                var project = item.Object as AvrProjectNode;
                if (project != null)
                {
                    // Removing a handler that was never added does nothing, so only the selected
                    // project keeps its DeviceNameChanged subscription.
                    if (item != SelectedProject)
                    {
                        project.PlatformSettings.DeviceNameChanged -= DeviceNameChanged;
                    }
                    else
                    {
                        project.PlatformSettings.DeviceNameChanged += DeviceNameChanged;
                    }
                }
            }
		}

		private void DeviceNameChanged(object sender, DeviceNameChangedEventArgs args)
		{
		    OnPropertyChanged("SelectedDevice");
		    Refresh(false);
		}

		#endregion

		/// <summary>
		/// Get tab viewmodel from tabname
		/// </summary>
		/// <param name="tabName">name of tab for which the data is required</param>
		/// <returns>NavigatorTabItemBase object</returns>
        private IAsfModuleExplorerTabViewModel GetTabViewModel(string tabName)
        {
            // Returns null for an unknown name, and LoadCurrentTab would then fail on the null.
            // Two tabs with the same name would throw.
            return TabPages.Where(tabViewModel => tabViewModel.TabName == tabName).SingleOrDefault();
        }
		/// <summary>
		/// Loads the current selected tab view and data
		/// </summary>
		private void LoadCurrentTab(bool forceLoad)
		{
            var currentTabVm = GetTabViewModel(CurrentSelectedTab);

			// With no project selected, data is not loaded and only the view is refreshed.
			if (UiSelectedProject != null)
			{
                if (currentTabVm.IsProgressDialogRequired)
                {
                    // The load runs on a worker thread. Its continuation closes the dialog on the
                    // UI context, so it can only run after ShowModal below has started its modal
                    // loop.
                    Task.Factory.StartNew(() =>
                    {
                        currentTabVm.LoadData(forceLoad);
                    }).ContinueWith(retstate =>
                    {
                        CloseModalProgressDialog();
                    }, TaskScheduler.FromCurrentSynchronizationContext());

                    // Shown after the task starts, because ShowModal blocks this thread until the
                    // continuation closes it.
                    ShowModalProgressDialog();
                }
                else
                {
                    currentTabVm.LoadData(forceLoad);
                }
			}
            // Runs right after the load is started, even when data is still loading in the
            // background.
            currentTabVm.Refresh();

		}
		#endregion
		#endregion
	}
}
