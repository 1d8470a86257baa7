/*
 * Drives the dialog for importing a START package into a new project or reconfiguring an existing
 * one. The constructor builds the project-info and importer page view models. It hooks the page's
 * error callback to flags that enable or disable the buttons and show error text, and it adds XC8
 * compiler choices when an XC toolchain and an XC8 condition are both present. On OK the project
 * is saved when reconfiguring, a summary may be shown, and the import runs through an action
 * executor, normally on a background task under a modal progress dialog. After the actions run,
 * the device pack version the package was built with is matched against the installed packs, and
 * the user may be offered an elevated pack install.
 */
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.StartupComponentHandler;
using Teltarex.Acme.Wizard.Pages.View;
using Teltarex.Acme.Wizard.Pages.ViewModel.ImportActionExecutor;
using Acme.DataModel.Model;
using Acme.Utils;
using Teltarex.Acme.Utils;
using Teltarex.Acme.Utils.ProgressControl;
using Teltarex.Acme.Utils.ViewModelUtils;
using Teltarex.Studio.Extensibility.Toolchain;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Pack;
using Acme.PackManager.PackDistribution;
using Acme.Actions.Toolchain.EnvConfig;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Teltarex.Acme.Wizard.Pages.ViewModel
{
    public class ImportGpdscPackageWindowViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Pack info of the project being reconfigured; the constructor allows it to be null, which
        /// is the new-import case.
        /// </summary>
        private readonly CmsisPackInfo _oldCmsisPackInfo;
        private readonly Acme.Utils.ProgressControl.ProgressControlManager _progressControlManager;
        private ProjectInfoViewModel _projectInfoViewModel;
        private readonly CmsisImporterPageViewModel _cmsisImporterPageViewModel;
        private bool _isReconfiguring;
        private ModifiedFileListViewModel _modifiedFileListViewModel;
        private bool _isMissingComponentErrorVisible;

        public CmsisPackInfo NewCmsisPackInfo { get; set; }

        /// <summary>
        /// Wraps a toolchain's info so that ToString yields its display name.
        /// </summary>
        private class ToolchainInfoModal
        {
            public readonly ToolchainInfo Modal;

            public ToolchainInfoModal(ToolchainInfo info)
            {
                this.Modal = info;
            }
            public override string ToString()
            {
                return Modal.DisplayName;
            }
        }

        /// <summary>
        /// Asks the toolchain service for every toolchain and wraps each one's info.
        /// </summary>
        private IList<ToolchainInfoModal> GetAvailableToolchainInfo()
        {
            var toolchains = ATServiceProvider.ToolchainService.GetAllToolchains();
            var infos = toolchains.Select(toolchain => new ToolchainInfoModal(toolchain.Info));
            return infos.ToList();
        }

        private bool _isOkButtonEnabled = false;
        private bool _isSummaryButtonEnabled = false;
        private bool _isErrorButtonVisible = false;
        private bool _isdeviceErrorVisible = false;
        private string _errorText = String.Empty;

        /// <summary>
        /// Handed to the importer page view model, which calls them with a pack location to add it
        /// to or remove it from the pack distribution manager.
        /// </summary>
        private readonly Action<string> RegisterPackCallback = packLocation => PackDistributionManager.Instance.AddDistribution(packLocation);
        private readonly Action<string> UnRegisterPackCallback = packLocation => PackDistributionManager.Instance.RemoveDistribution(packLocation);


        /// <summary>
        /// Set by the automation object after construction. When true, the import actions run
        /// synchronously on the dispatcher.
        /// </summary>
        public bool IsFromIntegrationTest = false;

        /// <summary>
        /// The order of assignments matters. HasErrorCallBack must be set before
        /// ConstructCmsisImporterPageViewModel, which subscribes it and calls Refresh, and Refresh
        /// can raise errors at once. _isReconfiguring and CurrentProject must be set before
        /// GetProjectInfoViewModel reads them.
        /// </summary>
        public ImportGpdscPackageWindowViewModel(CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo, bool isReconfigure, ProjectInfoViewModel projInfoViewModel = null, IAcmeProject acmeProject = null)
        {
            this.HasErrorCallBack = cmsisImporterPageViewModel_HasErrors;
            this._oldCmsisPackInfo = oldCmsisPackInfo;
            this.NewCmsisPackInfo = newCmsisPackInfo;

            this._isReconfiguring = isReconfigure;
            this.CurrentProject = acmeProject;
            this._projectInfoViewModel = projInfoViewModel == null ? GetProjectInfoViewModel() : projInfoViewModel;
            this._cmsisImporterPageViewModel = ConstructCmsisImporterPageViewModel(newCmsisPackInfo, oldCmsisPackInfo, this.ProjectInfoViewModel, isReconfigure);
            // Only in a reconfigure, when there is an old pack, is a device mismatch reported; the
            // dialog offers only Continue, so its result does not change the flow.
            if (oldCmsisPackInfo != null)
                if (newCmsisPackInfo.DeviceName != oldCmsisPackInfo.DeviceName)
                {
                    String Message = "Warning: Device in opened file: " + newCmsisPackInfo.DeviceName + "\nis different from device in project: " + oldCmsisPackInfo.DeviceName + ".\nDevice will not be changed, so hhis will probably not work. Select Cancel in Summary dialog to abort update";
                    var result = ATServiceProvider.DialogService.ShowDialog(Application.Current.MainWindow, Message, "Teltarex Start Update", DialogButtonSet.Continue, DialogIcon.Warning);
                }

            OkButtonClickCmd = new RelayCommand<EventArgs>(ButtonOkClick);
            PackButtonClickCmd = new RelayCommand<EventArgs>(ButtonPackClick);
            CancelButtonClickCmd = new RelayCommand<EventArgs>(ButtonCancelClick);
            SummarBtnClicked = new RelayCommand<EventArgs>(ButtonSummaryClicked);
            _progressControlManager = new ProgressControlManager(false, !IsFromIntegrationTest);
            var toolchainInfo = GetAvailableToolchainInfo();
            // For each toolchain whose type contains "XC", every pack condition whose id contains
            // "XC8" reveals the XC8 option. "xc8" is added to the compiler list only once, because
            // the Contains check skips later matches.
            foreach (var info in toolchainInfo)
            {
                if (info.Modal.ToolchainType.Contains("XC"))
                {
                    Global.IdeName = "Microchip Studio";
                    for (int i = 0; i < newCmsisPackInfo.Conditions.Count; i++)
                    {
                        if (newCmsisPackInfo.Conditions[i].ConditionId.Contains("XC8"))
                        {
                            ProjectInfoViewModel.IsXC8Available = Visibility.Visible;
                            if (ProjectInfoViewModel.Compilers.Contains("xc8")) { }
                            else
                            {
                                ProjectInfoViewModel.Compilers.Add("xc8");
                                // Opens the per-user key read-only and, if it holds a "compiler"
                                // value, preselects that stored compiler.
                                RegistryKey selectedCompiler = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microchip\Studio\AcmeImporter", false);
                                if (null != selectedCompiler)
                                {
                                    if (selectedCompiler.GetValueNames().Contains("compiler"))
                                    {
                                        string value = selectedCompiler.GetValue("compiler").ToString();
                                        if (null != value)
                                        {
                                            ProjectInfoViewModel.SelectedCompiler = selectedCompiler.GetValue("compiler").ToString();
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }

            // FindAndSetReconfiguredCmsisType must run first, because the next call branches on
            // the IsSecuredProject value it sets.
            if (_isReconfiguring)
            {
                FindAndSetReconfiguredCmsisType();
                PopulateNonsecuredAcmeFilesFromProjectConfig();
            }
        }
        /// <summary>
        /// Raised by FireClose once an import has been handed to the executor, or on Cancel.
        /// </summary>
        public event EventHandler Close;

        public ICommand OkButtonClickCmd { get; set; }
        public ICommand PackButtonClickCmd { get; set; }
        public ICommand CancelButtonClickCmd { get; set; }
        public ICommand SummarBtnClicked { get; set; }



        public ProjectInfoViewModel ProjectInfoViewModel
        {
            get
            {
                return _projectInfoViewModel;
            }
            internal set
            {
                _projectInfoViewModel = value;
            }
        }

        public CmsisImporterPageViewModel cmsisImporterPageViewModel
        {
            get
            {
                return _cmsisImporterPageViewModel;
            }
        }

        public string WindowTitle
        {
            get
            {
                return "START Project Importer";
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

        public bool IsSummaryButtonEnabled
        {
            get { return _isSummaryButtonEnabled; }
            set
            {
                _isSummaryButtonEnabled = value;
                OnPropertyChanged("IsSummaryButtonEnabled");
            }
        }

        public bool IsErrorButtonVisible
        {
            get { return _isErrorButtonVisible; }
            set
            {
                _isErrorButtonVisible = value;
                OnPropertyChanged("IsErrorButtonVisible");
            }
        }

        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                OnPropertyChanged("ErrorText");
            }
        }

        public bool IsDeviceErrorVisible
        {
            get { return _isdeviceErrorVisible; }
            set
            {
                _isdeviceErrorVisible = value;
                OnPropertyChanged("IsDeviceErrorVisible");
            }
        }

        public bool IsMissingComponentErrorVisible
        {
            get { return _isMissingComponentErrorVisible; }
            set
            {
                _isMissingComponentErrorVisible = value;
                OnPropertyChanged("IsMissingComponentErrorVisible");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public IAcmeProject CurrentProject { get; set; }

        /// <summary>
        /// Runs only when ValidateSettings passes. The non-secure toolchain file list replaces the
        /// new pack's list only when it has entries, so an empty list keeps whatever was already
        /// there. The project is saved before the summary is computed.
        /// </summary>
        private void ButtonOkClick(EventArgs eventArgs)
        {
            if (ProjectInfoViewModel.ValidateSettings())
            {
                var nonSecureCmsisFilePathInfoList = cmsisImporterPageViewModel.nonSecureProjectPathinfoViewModel.GetNonsecureToolchainFiles();
                if (nonSecureCmsisFilePathInfoList.Count > 0)
                    NewCmsisPackInfo.NonsecurecmsisFilesPathInfo = nonSecureCmsisFilePathInfoList;
                SaveProjectOnReconfigure();
                ShowReconfigureSummaryWindow();
            }
        }

        /// <summary>
        /// Starts the pack manager executable from the studio's install folder with the "runas"
        /// verb, which requests elevation. A Win32Exception, which Process.Start throws for example
        /// when the elevation prompt is declined, is ignored; any other error is shown in a message
        /// box.
        /// </summary>
        private void ButtonPackClick(EventArgs eventArgs)
        {
            var app_path = System.IO.Path.GetDirectoryName(ATServiceProvider.StudioInfoService.ExecutablePath);
            try
            {
                ProcessStartInfo start = new ProcessStartInfo(app_path + @"\atpackmanager\PackManager.exe");
                start.Verb = "runas";
                start.UseShellExecute = true;
                Process.Start(start);
            }
            catch (Win32Exception)
            {
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public ModifiedFileListModel ModifiedFileListModel { get; set; }

        /// <summary>
        /// A new import stops when a component version is missing and the user declines. Both new
        /// imports and reconfigures stop when the package is flagged as an incompatible version and
        /// the user declines. Otherwise the actions are started first, the window is closed, and
        /// then the modal progress dialog is shown; ExecuteActions closes that dialog when it
        /// finishes.
        /// </summary>
        private void ImportProject(ImportActionExecutorData importExecutorData)
        {
            if (!_isReconfiguring && IsComponetVersionMissing() && !ConfirmProjectCreation())
                return;

            if (!_cmsisImporterPageViewModel.IsCompatibleAtzipVersion && !ConfirmProjectCreationForInCompatibleVersion())
                return;

            ExecuteActionOnDispatcher(importExecutorData);
            FireClose();
            _progressControlManager.ShowModalProgressDialog();
        }

        /// <summary>
        /// The env-conf files are updated and the modified-file list is computed before
        /// ConstructActionExecutorData, because that method copies ModifiedFileListModel and
        /// _modifiedFileListViewModel into the executor data.
        /// </summary>
        private void ShowReconfigureSummaryWindow()
        {
            var acmePresenter = new AcmePresenter(NewCmsisPackInfo, _oldCmsisPackInfo, _isReconfiguring, CurrentProject, null, false);
            var envConfFilesHandler = new EnvConfFilesHandler(CurrentProject, NewCmsisPackInfo, _oldCmsisPackInfo, _isReconfiguring);
            envConfFilesHandler.UpdateEnvConfFilesDuringReconfigure();
            ModifiedFileListModel = ProjectSettingsManager.GetUserEditedAcmeFilesList(CurrentProject, NewCmsisPackInfo, _oldCmsisPackInfo);
            _modifiedFileListViewModel = new ModifiedFileListViewModel(ModifiedFileListModel);

            var importExecutorData = ConstructActionExecutorData();
            // When reconfiguring, the import proceeds only if the summary dialog returns OK. Its
            // backup file name and backup choice are then copied into the executor data and the
            // modified-file view model. A new import skips the summary.
            if (_isReconfiguring)
            {
                var viewModel = new ReconfigureSummaryViewModel(acmePresenter.AllActionInfos, NewCmsisPackInfo,
                                                _oldCmsisPackInfo, ModifiedFileListModel, CurrentProject);
                var reConfigureCmsisSummaryView = new ReconfigureSummaryView(viewModel);
                reConfigureCmsisSummaryView.ShowModal();

                if (viewModel.DialogResult.Equals(System.Windows.Forms.DialogResult.OK))
                {
                    importExecutorData.BackupProjectName = viewModel.BackupFileName;
                    importExecutorData.BackupCurrentProject = viewModel.IsBackupRequired;
                    _modifiedFileListViewModel.BackupOverwrittenFiles = viewModel.IsBackupRequired;
                    ImportProject(importExecutorData);
                }
            }
            else
            {
                ImportProject(importExecutorData);
            }
        }

        /// <summary>
        /// Removes the folder the package was unzipped into, then closes the window.
        /// </summary>
        private void ButtonCancelClick(EventArgs eventArgs)
        {
            DeletePackDir(_cmsisImporterPageViewModel.ParentUnzipLocation);
            FireClose();
        }

        /// <summary>
        /// Shows the planned actions for preview only, with an empty modified-file list and no
        /// project; nothing is imported, whatever the dialog returns.
        /// </summary>
        private void ButtonSummaryClicked(EventArgs eventArgs)
        {
            var acmePresenter = new AcmePresenter(NewCmsisPackInfo, _oldCmsisPackInfo, _isReconfiguring, CurrentProject, null, false);
            var viewModel = new ReconfigureSummaryViewModel(acmePresenter.AllActionInfos, NewCmsisPackInfo,
                                                            _oldCmsisPackInfo, new ModifiedFileListModel(new List<ModifiedFileItem>()), null);
            var reConfigureCmsisSummaryView = new ReconfigureSummaryView(viewModel);
            reConfigureCmsisSummaryView.ShowModal();
        }

        /// <summary>
        /// Saves only when reconfiguring. A failure is written to the output window's General pane
        /// rather than thrown, so the summary step still follows.
        /// </summary>
        private void SaveProjectOnReconfigure()
        {
            try
            {
                if (_isReconfiguring)
                    CurrentProject.Project.Save();
            }
            catch (Exception ex)
            {
                var statusService = ATServiceProvider.StatusService;
                if (statusService != null)
                    statusService.WriteOutputWindow("Failed to save project " + ex.Message, "General", StatusSeverity.Error);
            }

        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private void FireClose()
        {
            if (Close != null)
                Close(this, new EventArgs());
        }

        /// <summary>
        /// Nothing runs when there is no WPF application. When IsFromIntegrationTest is true,
        /// GetCurrrentDispatcher returns Dispatcher.Invoke, so the actions run synchronously at
        /// Send priority. Otherwise they run on a thread-pool task, and ExecuteActions marshals its
        /// UI work back to the dispatcher.
        /// </summary>
        private void ExecuteActionOnDispatcher(ImportActionExecutorData importExecutorData)
        {
            if (Application.Current == null)
                return;

            if (IsFromIntegrationTest)
            {
                var dispatcher = GetCurrrentDispatcher();
                dispatcher(DispatcherPriority.Send, new Action(() => ExecuteActions(importExecutorData)));
            }
            else
            {
                Task.Factory.StartNew(() => ExecuteActions(importExecutorData));
            }
        }

        /// <summary>
        /// Reads the project's current pack info and looks for a "TeltarexStart.env_conf" file in
        /// its unzipped folder. From that file's first device-pack element it takes the version,
        /// name, vendor and device attributes. The pack-version update runs only when all four were
        /// found and a project is given. If the attribute is absent or the version text is
        /// malformed, an exception is thrown, and ExecuteActions catches it and shows it.
        /// </summary>
        public void CheckDfpVersion(IAcmeProject currentProject)
        {
            var packService = ATServiceProvider.PackService;

            ProjectSettingsManager projectSettingsManager = new ProjectSettingsManager();

            CmsisPackInfo cmsisPackInfo = projectSettingsManager.ReadCurrentProjectCmsisPackInfo(currentProject as AcmeProject);

            DirectoryInfo directoryInfo = new DirectoryInfo(cmsisPackInfo.CmsisPackUnZippedFilePath);

            Version v = null;
            string pname = "";
            string pid = "";
            string pvendor = "";

            string metapath = Path.Combine(cmsisPackInfo.CmsisPackUnZippedFilePath, "TeltarexStart.env_conf");
            if (File.Exists(metapath))
            {
                using (XmlReader reader = XmlReader.Create(metapath))
                {
                    reader.MoveToContent();
                    if (reader.ReadToDescendant("device-pack"))
                    {
                        // Read the <device-pack> element.
                        XElement devicePackElement = (XElement)XNode.ReadFrom(reader);

                        v = new Version(devicePackElement.Attribute("version").Value);
                        pname = devicePackElement.Attribute("name").Value;
                        pvendor = devicePackElement.Attribute("vendor").Value;
                        pid = devicePackElement.Attribute("device").Value;
                    }
                }
            }

            if ((v != null) && (pname != "") && (pid != "") && (pvendor != ""))
            {
                if (currentProject != null)
                {
                    // A false result means no project component had a pack of the recorded
                    // version, so the user is asked whether to install that exact version.
                    if (!ThreadUtils.RunInDispatcher(Application.Current.Dispatcher, UpdateProjectDfpVersion, v, currentProject))
                    {
                        // ===== Ask user =====
                        IDialogService dialogService = ATServiceProvider.DialogService;

                        // Show dialog
                        var result = dialogService.ShowDialog(null, "The imported project is generated using version " + v.ToString() + " of " + pname +
                            ",\nthis version of the device definition file is not installed on your system\n\nClick Yes to install (Ignore Restart Studio message)\nClick No to use latest version",
                            "Teltarex Start", Teltarex.Studio.Services.DialogButtonSet.YesNo, Teltarex.Studio.Services.DialogIcon.Warning);

                        if (result == DialogButton.Yes)
                        {
                            // Launches the pack manager elevated from the running executable's
                            // folder with "-i" and the quoted name, vendor, version (passed twice)
                            // and device. It blocks until the process exits, then retries the
                            // component update on the dispatcher so the newly installed version
                            // can be picked.
                            string packs_share_dir = Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"atpackmanager");
                            ProcessStartInfo start = new ProcessStartInfo
                            {
                                WorkingDirectory = packs_share_dir,
                                Verb = "runas",
                                FileName = @"PackManager.exe",
                                Arguments = string.Format("-i \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\"",
                                                          EscapeArgument(pname),
                                                          EscapeArgument(pvendor),
                                                          v.ToString(),
                                                          v.ToString(),
                                                          EscapeArgument(pid))
                            };

                            var process = new Process
                            {
                                StartInfo = start
                            };
                            process.EnableRaisingEvents = true;
                            int exitProcess = -1;
                            process.Start();
                            process.WaitForExit();
                            if (process != null)
                                exitProcess = process.ExitCode;

                            ThreadUtils.RunInDispatcher(Application.Current.Dispatcher, UpdateProjectDfpVersion, v, currentProject);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Escapes a value for use inside double quotes on a Windows command line. Backslashes that
        /// come before a quote are doubled and the quote itself is escaped; a trailing run of
        /// backslashes is doubled so it cannot escape the closing quote. For example, a\"b becomes
        /// a\\\"b, and dir\ becomes dir\\.
        /// </summary>
        private static string EscapeArgument(string value)
        {
            var escaped = Regex.Replace(value, @"(\\*)""", @"$1$1\""");
            return Regex.Replace(escaped, @"(\\+)$", @"$1$1");
        }

        /// <summary>
        /// Returns true at once when the project has no components. Otherwise, every available
        /// version of every component whose pack version equals dfpversion is applied, and the
        /// project is saved after each update. Example: with dfpversion 1.2.3 and a component
        /// offered from packs 1.2.3 and 1.3.0, the 1.2.3 one is applied and the result is true. If
        /// no pack matches, the result is false.
        /// </summary>
        private bool UpdateProjectDfpVersion(Version dfpversion, IAcmeProject currentProject)
        {
            Version maxversion = new Version("0.0.0");
            bool updated = false;
            var acmeProject = currentProject as AcmeProject;

            var service = ATServiceProvider.PackService;
            var handle = acmeProject.Project.Object as IProjectHandle;
            var projectComponentManager = service.GetProjectComponentManager(handle);
            var components = projectComponentManager.ProjectComponents;
            if (!components.Any())
            {
                return true;
            }

            // Iterates over a copy of the component list, so the updates made inside the loop
            // enumerate a fixed set.
            foreach (var component in components.ToList())
            {
                var versions = projectComponentManager.GetVersions(component);
                foreach (var version in versions)
                {
                    Version thisversion = version.PackContext.PackVersion;
                    if (thisversion > maxversion)
                    {
                        maxversion = thisversion;
                    }

                    if (thisversion == dfpversion)
                    {
                        projectComponentManager.UpdateComponentToSpecificVersion(component, version, new ComponentActionSetting());
                        acmeProject.Project.Save();
                        updated = true;
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Runs the pre-import, import and post-import phases in that order, then checks the device
        /// pack version. For TrustZone devices it then removes the default linker scripts on the
        /// dispatcher. Any exception is shown in a message box on the UI thread. The progress
        /// dialog is closed in every case, so it never stays open after a failure.
        /// </summary>
        private void ExecuteActions(ImportActionExecutorData importExecutorData)
        {
            try
            {
                var actionExecutor = GetActionExecutor(importExecutorData);

                actionExecutor.ExecutePreImportActions();

                actionExecutor.ExecuteImportActions();

                actionExecutor.ExecutePostImportActions();

                CheckDfpVersion(importExecutorData.CurrentProject);

                if (NewCmsisPackInfo.IsTrustZoneDevice)
                {
                    ThreadUtils.RunInDispatcher(Application.Current.Dispatcher, RemoveDefaultLinkerScriptFiles, importExecutorData.CurrentProject);
                }
            }
            catch (Exception exception)
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() => MessageBox.Show(exception.Message)));
            }
            finally
            {
                _progressControlManager.CloseModalProgressDialog();
            }
        }

        /// <summary>
        /// Builds the script names from the device name in lower case without its first two
        /// characters; for example, ABC123 gives c123_flash.ld and c123_sram.ld. Each script found
        /// in the Device_Startup folder is deleted, and then the project is saved.
        /// </summary>
        private void RemoveDefaultLinkerScriptFiles(IAcmeProject currentProject)
        {
            var acmeProject = currentProject as AcmeProject;
            string device_name = NewCmsisPackInfo.DeviceName.ToLower().Substring(2);
            RemoveProjectItemFromDevice_StartupFolder(acmeProject, string.Format("{0}_flash.ld", device_name));
            RemoveProjectItemFromDevice_StartupFolder(acmeProject, string.Format("{0}_sram.ld", device_name));
            acmeProject.Project.Save();
        }

        private void RemoveProjectItemFromDevice_StartupFolder(AcmeProject project, string name)
        {
            var projectItem = project.Project.ProjectItems.Item("Device_Startup").ProjectItems.Item(name);
            if (null != projectItem)
                projectItem.Delete();
        }

        /// <summary>
        /// A reconfigure uses the reconfigure executor; a new project uses the atzip import
        /// executor.
        /// </summary>
        private ActionExecutorBase GetActionExecutor(ImportActionExecutorData importExecutorData)
        {
            if (_isReconfiguring)
                return new ReconfigureActionExecutor(importExecutorData);
            else
                return new AtzipImportActionExecutor(importExecutorData);
        }

        /// <summary>
        /// Collects the state the executors need. It must be called after the modified-file model
        /// and view model have been built, or those entries would be stale.
        /// </summary>
        private ImportActionExecutorData ConstructActionExecutorData()
        {
            return new ImportActionExecutorData()
            {
                ModifiedFileListViewModel = _modifiedFileListViewModel,
                ModifiedFileListModel = ModifiedFileListModel,
                NewCmsisPackInfo = NewCmsisPackInfo,
                OldCmsisPackInfo = _oldCmsisPackInfo,
                ProgressControlManager = _progressControlManager,
                CmsisImporterPageViewModel = _cmsisImporterPageViewModel,
                ProjectInfoViewModel = _projectInfoViewModel,
                CurrentProject = CurrentProject,
                IsReConfiguring = _isReconfiguring,
            };
        }

        /// <summary>
        /// Subscribed to the importer page's HasErrors event when that page is constructed.
        /// </summary>
        public CmsisImporterPageViewModel.HasErrorsHandler HasErrorCallBack { get; set; }

        /// <summary>
        /// Maps one error report to the UI. An error disables OK and Summary and shows the error
        /// button and text. The device error flag is set only when the message exactly matches the
        /// device-invalid message.
        /// </summary>
        private void cmsisImporterPageViewModel_HasErrors(bool hasError, string errorMessage, bool hasMissingComponents)
        {
            IsOkButtonEnabled = !hasError;
            IsErrorButtonVisible = hasError;
            ErrorText = errorMessage;
            IsDeviceErrorVisible = IsDeviceNotValidError(errorMessage);
            IsSummaryButtonEnabled = !hasError;
            IsMissingComponentErrorVisible = hasMissingComponents;

        }

        private void DeletePackDir(string packLocation)
        {
            global::Acme.Utils.Utilities.DeleteDirectory(packLocation);
        }

        /// <summary>
        /// Formats the resource message with the package's device and the project-info device, and
        /// compares it with the reported message by exact, case-sensitive equality. If either
        /// source is null, it returns false.
        /// </summary>
        private bool IsDeviceNotValidError(string errorMessage)
        {
            if ((null != NewCmsisPackInfo) && (null != _projectInfoViewModel))
            {
                var deviceNotValidError = string.Format(Resources.DeviceInValidErrorMessaage, NewCmsisPackInfo.DeviceName, _projectInfoViewModel.DeviceName);
                return errorMessage.Equals(deviceNotValidError);
            }

            return false;
        }

        /// <summary>
        /// When reconfiguring, it fills directory, name, solution and device from CurrentProject,
        /// which must then be non-null; otherwise it returns an empty view model for a new project.
        /// </summary>
        private ProjectInfoViewModel GetProjectInfoViewModel()
        {
            if (_isReconfiguring)
            {
                var activeAcmeProject = CurrentProject;
                var projectInfo = new ProjectInfoViewModel(true)
                {
                    ProjectDirectory = Path.GetDirectoryName(activeAcmeProject.FullName),
                    ProjectName = Path.GetFileNameWithoutExtension(activeAcmeProject.Name),
                    SolutionName = activeAcmeProject.SolutionName,
                    DeviceName = activeAcmeProject.DeviceName
                };

                return projectInfo;
            }

            return new ProjectInfoViewModel(false);
        }

        /// <summary>
        /// The page view model is wired to the error handler and the pack callbacks before Refresh,
        /// so errors and registrations raised during that first refresh reach this class.
        /// </summary>
        private CmsisImporterPageViewModel ConstructCmsisImporterPageViewModel(CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo, ProjectInfoViewModel projectInfoViewModel, bool isReconfigure)
        {
            var cmsisImporterPageViewModel = new CmsisImporterPageViewModel(newCmsisPackInfo, oldCmsisPackInfo, projectInfoViewModel, isReconfigure);
            cmsisImporterPageViewModel.HasErrors += HasErrorCallBack;
            cmsisImporterPageViewModel.RegisterPackCallback += RegisterPackCallback;
            cmsisImporterPageViewModel.UnRegisterPackCallback += UnRegisterPackCallback;

            cmsisImporterPageViewModel.Refresh();
            return cmsisImporterPageViewModel;
        }

        /// <summary>
        /// Picks Dispatcher.Invoke, which is synchronous, when IsFromIntegrationTest is true, and
        /// BeginInvoke, which is asynchronous, otherwise.
        /// </summary>
        private Func<DispatcherPriority, Delegate, object> GetCurrrentDispatcher()
        {
            Func<DispatcherPriority, Delegate, object> dispatcher;
            if (IsFromIntegrationTest)
                dispatcher = Application.Current.Dispatcher.Invoke;
            else
                dispatcher = Application.Current.Dispatcher.BeginInvoke;
            return dispatcher;
        }

        /// <summary>
        /// A null action list counts as nothing missing; otherwise it returns true if any startup
        /// component's version is not available.
        /// </summary>
        private bool IsComponetVersionMissing()
        {
            if (_cmsisImporterPageViewModel.StartUpComponentActionInfos == null)
                return false;

            return _cmsisImporterPageViewModel.StartUpComponentActionInfos.Any(actionInfo => actionInfo.State == StartupComponentState.ComponentVersionNotAvailable);
        }

        /// <summary>
        /// Lists each component whose version is unavailable as class, group and requested version,
        /// and adds the latest installed version when one exists. The list is placed in a Yes/No
        /// dialog, and only Yes returns true. A null action list returns true without asking.
        /// </summary>
        private bool ConfirmProjectCreation()
        {
            if (_cmsisImporterPageViewModel.StartUpComponentActionInfos == null)
                return true;

            var missingVersions = new StringBuilder();
            missingVersions.AppendLine();
            missingVersions.AppendLine();

            foreach (StartupComponentActionInfo actionInfo in _cmsisImporterPageViewModel.StartUpComponentActionInfos)
            {
                if (actionInfo.State == StartupComponentState.ComponentVersionNotAvailable)
                {
                    if (string.IsNullOrEmpty(actionInfo.LatestInstalledComponentVersion))
                        missingVersions.AppendFormat(string.Format(" - Name: {0} {1}, Version: {2}  ", actionInfo.Cclass, actionInfo.Cgroup, actionInfo.Cversion));
                    else
                        missingVersions.AppendFormat(string.Format(" - Name: {0} {1}, Version: {2} (Latest installed : {3}) ", actionInfo.Cclass, actionInfo.Cgroup, actionInfo.Cversion, actionInfo.LatestInstalledComponentVersion));
                    missingVersions.AppendLine();
                }
            }
            missingVersions.AppendLine();

            var selectedDeviceName = _cmsisImporterPageViewModel.CmsisPackInfoViewModel.DeviceName;
            var dialogService = ATServiceProvider.DialogService;
            string message = "The project you are importing have dependencies to device file(s) for " + selectedDeviceName + " and version(s) that is not installed on your system. It is recommended to install the following component(s) before resuming the import:";
            message = message + missingVersions;
            message += "How to update the components:\n\n1. Click No to cancel this import\n2. Open the Device Pack Manager\n3. Click ‘Check for Updates’\n4. Install the version of the components listed above\n5. Restart Studio\n6. Import Start project\n\nTo create the project anyway, select Yes. (This may result in compilation errors.)\n\nContinue import ?";
            var result = dialogService.ShowDialog(Application.Current.MainWindow, message,
                                                  "Teltarex Start Import - Component Version missing",
                                                  DialogButtonSet.YesNo, DialogIcon.Question);

            return result == DialogButton.Yes;
        }

        /// <summary>
        /// Asks whether to continue with a package flagged as too new; only Yes returns true.
        /// </summary>
        private bool ConfirmProjectCreationForInCompatibleVersion()
        {
            string message = "The selected .atzip is too new, it may not work properly with this version of TELTAREX START extension, please update the extension to latest version to work seamlessly.\n\nDo you still want to create project with the current version?";
            var dialogService = ATServiceProvider.DialogService;
            var result = dialogService.ShowDialog(Application.Current.MainWindow, message,
                                                  "Teltarex Start Import - Incompatible version",
                                                  DialogButtonSet.YesNo, DialogIcon.Question);

            return result == DialogButton.Yes;
        }

        /// <summary>
        /// If the unzipped package contains the START config file, the new pack is marked as
        /// secured according to whether that config adds TrustZone middleware; otherwise the flag
        /// is left as it was.
        /// </summary>
        private void FindAndSetReconfiguredCmsisType()
        {
            var teltarex_env_conf = Path.Combine(NewCmsisPackInfo.CmsisPackUnZippedFilePath, "teltarex_start_config.atstart");
            if (File.Exists(teltarex_env_conf))
            {
                NewCmsisPackInfo.IsSecuredProject = global::Acme.Utils.Utilities.FindIfTrustzoneMiddlewareAdded(teltarex_env_conf);
            }
        }

        /// <summary>
        /// Relies on _oldCmsisPackInfo being non-null, which holds when reconfiguring. A project
        /// going from non-secured to secured gets only the old pack's non-secure path info from the
        /// project. When both are non-secured, the old and new packs share the same list. A project
        /// that was already secured is left unchanged.
        /// </summary>
        private void PopulateNonsecuredAcmeFilesFromProjectConfig()
        {
            if (!_oldCmsisPackInfo.IsSecuredProject && NewCmsisPackInfo.IsSecuredProject)
            {
                var nonsecureAcmeFiles = ProjectSettingsManager.GetNonSecureAcmeFile(CurrentProject, _oldCmsisPackInfo.CmsisPackUnZippedFilePath);
                var nonsecureCmsisFilesPathInfo = ProjectSettingsManager.GetNonsecureCmsisFilesPathInfo(CurrentProject);
                _oldCmsisPackInfo.NonsecurecmsisFilesPathInfo = nonsecureCmsisFilesPathInfo;
            }
            else if (!_oldCmsisPackInfo.IsSecuredProject && !NewCmsisPackInfo.IsSecuredProject)
            {
                var nonsecureCmsisFilesPathInfo = ProjectSettingsManager.GetNonsecureCmsisFilesPathInfo(CurrentProject);
                NewCmsisPackInfo.NonsecurecmsisFilesPathInfo = nonsecureCmsisFilesPathInfo;
                _oldCmsisPackInfo.NonsecurecmsisFilesPathInfo = nonsecureCmsisFilesPathInfo;
            }
        }
    }
}
