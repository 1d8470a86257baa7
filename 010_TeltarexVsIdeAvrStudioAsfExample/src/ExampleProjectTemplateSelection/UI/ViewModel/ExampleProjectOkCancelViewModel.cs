/*
 * Backs the Ok and Cancel buttons of the example project selection dialog. Ok is enabled only
 * while the host view model has a selected project. On Ok, a fixed chain of checks runs before
 * CreateExampleProject is raised: an optional save-path warning when adding to an open solution,
 * field validation, project name and directory checks, license acceptance, and a prompt to close
 * the current solution. The first failed check returns without raising anything. The selected
 * project is read through the host on every use, and the host's creation parameters object is
 * shared, so the host's edits to its fields are seen here. Cancel only raises
 * CancelExampleProject, and the host answers both events by setting its DialogResult and closing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel;
using ProjectSettingsSaver = Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Teltarex.VsIde.AvrStudio.Asf.Common.Licensing;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.Utils;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.AsfWizardElements;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.VsIde.AvrStudio.Utils.Command;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    public class ExampleProjectOkCancelViewModel : ViewModelBase<ExampleProjectOkCancelViewModel>
    {
        #region Fields

        private bool _enableOk;
        /// <summary>
        /// This is the same object the host exposes as CurrExampleProjectCreationParams when this
        /// instance is built, so field edits made by the host show up here. If the host later
        /// assigns a new parameters object, this field still points to the old one.
        /// </summary>
        private readonly ExampleProjectParams _exampleProjectParams;

        readonly ExampleProjectSelectionViewModel
            _hostExampleProjectSelectionViewModel;

        #region Ok/Cancel

        /// <summary>
        /// Read through the host on every access, so it tracks the host's latest selection. Before
        /// any selection this is the empty ExampleProjectInfo the host creates in its constructor,
        /// not null.
        /// </summary>
        private ExampleProjectInfo _selectedExampleProjectInfo
        {
            get { return _hostExampleProjectSelectionViewModel.CurrentExampleProjectInfo; }
        }

        #endregion

        #endregion

        public ExampleProjectOkCancelViewModel(
            ExampleProjectSelectionViewModel hostExampleProjectSelectionViewModel)
        {
            _hostExampleProjectSelectionViewModel = hostExampleProjectSelectionViewModel;
            _exampleProjectParams =
                hostExampleProjectSelectionViewModel.CurrExampleProjectCreationParams;
            // The host raises this event from SetSelectedExampleProject, including with null,
            // which is how Ok gets disabled again.
            _hostExampleProjectSelectionViewModel.SelectedExampleProjectItemChanged +=
                SelectedExampleProjectItemChanged;
            OkClick = new RelayCommand(OkClickHandler);
            CancelClick = new RelayCommand(CancelClickHandler);
            // Ok starts disabled and is only enabled once the host reports a non-null selection.
            _enableOk = false;
        }

        public ICommand OkClick { get; set; }

        public ICommand CancelClick { get; set; }

        public bool EnableOk
        {
            get { return _enableOk; }
            set
            {
                _enableOk = value;
                NotifyPropertyChanged("EnableOk");
            }
        }

        public event EventHandler CreateExampleProject;

        public event EventHandler CancelExampleProject;

        private void SelectedExampleProjectItemChanged(
            ExampleProjectInfo newexampleProjectInfo)
        {
            // A null selection disables Ok; any non-null ExampleProjectInfo enables it, whether or
            // not it is complete.
            EnableOk = (newexampleProjectInfo) != null;
        }

        private void OkClickHandler()
        {
            // When no DTE service is available, the whole save-path warning block is skipped and
            // validation starts directly.
            var dte = Package.GetGlobalService(typeof (EnvDTE.DTE)) as EnvDTE.DTE;
            // This is an exact, case-sensitive comparison with the literal the host assigns to
            // SelectedCreationType.
            if (_exampleProjectParams.SelectedCreationType == "Add to Solution" && (dte != null))
            {
                string warningMessage =
                    $"Are you sure you want to create this Example Project in the folder \" {_exampleProjectParams.ProjectDirectory} \" ? This project will be added to the your existing solution.";

                // The value comes from the "General" page of the "Teltarex Software Framework"
                // options category and is unboxed straight to bool.
                var isWarningEnabled = (bool) dte.get_Properties("Teltarex Software Framework", "General")
                    .Item("ExampleProjectWarning")
                    .Value;
                if (isWarningEnabled)
                {
                    var warningWindow = new ExampleProjectsSavePathWarningWindow
                    {
                        WarningMessage = {Text = warningMessage}
                    };
                    warningWindow.SetDteMainWindowAsOwner();
                    var result = warningWindow.ShowModal();
                    // Only an explicit non-true answer cancels. A null dialog result falls through
                    // and is treated like confirmation.
                    if (result != null && result.Value != true)
                    {
                        return;
                    }
                    // Ticking "don't show again" writes false through SaveProjectSettings, so
                    // later Ok clicks in this mode skip the dialog.
                    if (warningWindow.chkBoxDontShowAgain.IsChecked != null &&
                        warningWindow.chkBoxDontShowAgain.IsChecked.Value)
                    {
                        SaveProjectSettings(false);
                    }
                }
            }
            // This check fails without any message box; the user only sees Ok doing nothing.
            if (!ValidateProjectInfo(_exampleProjectParams))
            {
                return;
            }
            // The remaining checks each show their own error and stop at the first failure, so the
            // checks after it do not run.
            if (!ProjectCreationValidator.ValidateProjectName(_exampleProjectParams.ProjectName))
            {
                MessageBox.Show(
                    Properties.Resources.InvalidProjectName, "Teltarex Studio", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            if (!ProjectCreationValidator.UniqueProjectInProjectDirectory(
                _exampleProjectParams.ProjectDirectory, _exampleProjectParams.ProjectName))
            {
                MessageBox.Show(
                    string.Format(
                        Properties.Resources.ProjectAlreadyExists,
                        _exampleProjectParams.ProjectName), "Teltarex Studio", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            // This is checked after name validation and the uniqueness check, so an invalid
            // location is reported only once both of those pass.
            if (!SwFrameworkProjectCreatorUtils.CanCreateDirectory(
                _exampleProjectParams.ProjectDirectory))
            {
                MessageBox.Show(
                    "The location entered is invalid.", "Teltarex Studio", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return;
            }

            // License prompts run before the close-solution prompt, so declining a license leaves
            // the open solution untouched.
            if (!HasAcceptedLicenseAgreement())
            {
                return;
            }
            if (!CanCloseExistingSolution())
            {
                return;
            }
            // The project location is remembered before the event is raised, so a handler that
            // closes the dialog cannot skip it.
            SaveNewExampleProjectSettings();
            if (CreateExampleProject != null)
            {
                CreateExampleProject(this, new EventArgs());
            }
            
        }

        private void CancelClickHandler()
        {
            if (CancelExampleProject != null)
            {
                CancelExampleProject(this, new EventArgs());
            }
        }

        /// <summary>
        /// The value is written into ExampleProjectWarning and the settings are saved. This does
        /// nothing when no saver is registered, and any exception is swallowed so the Ok flow
        /// continues.
        /// </summary>
        private void SaveProjectSettings(bool value)
        {
            try
            {
                ProjectSettingsSaver.IProjectSettingsSaver projectSettingsSaver =
                    ProjectSettingsSaver.ProjectSettingsContext.projectSettingsSaver;
                if (projectSettingsSaver != null)
                {
                    ProjectSettingsSaver.ProjectSettingsContext.ExampleProjectWarning = value;
                    projectSettingsSaver.SaveProjectSettings();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false for null parameters, for an empty directory, project name or creation
        /// type, for a whitespace-only solution name, or when the selected template's metadata
        /// reports the device name as empty. The host's initial "No Device" value is judged by that
        /// metadata check, not here.
        /// </summary>
        bool ValidateProjectInfo(ExampleProjectParams projParams)
        {
            var retVal = true;

            if (projParams != null)
            {
                if (String.IsNullOrEmpty(projParams.ProjectDirectory) ||
                    String.IsNullOrEmpty(projParams.ProjectName) ||
                    String.IsNullOrEmpty(projParams.SelectedCreationType) ||
                    String.IsNullOrWhiteSpace(projParams.SolutionName) ||
                    _selectedExampleProjectInfo.ExampleProjectTemplateConfigurationInfo.
                        TemplateMetadata.IsProjectDeviceNameEmpty(
                            projParams.DeviceName))
                {
                    retVal = false;
                }
            }
            else
            {
                retVal = false;
            }

            return retVal;
        }

        bool HasAcceptedLicenseAgreement()
        {
            bool acceptedLicenseAgreement = false;

            try
            {
                // With no selected project or no template configuration, acceptance stays false
                // and Ok stops without a message.
                if ((null != _selectedExampleProjectInfo) &&
                    (null != _selectedExampleProjectInfo.ExampleProjectTemplateConfigurationInfo))
                {
                    if (ShouldBypassLicenseAcceptance())
                    {
                        // Bypass all licensing for devices that aren't supported by the extension 
                        // manager.
                        acceptedLicenseAgreement = true;
                    }
                    else
                    {
                        // The host form is passed so the license prompt can be owned by the dialog
                        // window.
                        acceptedLicenseAgreement = AcceptLicenseAgreement(
                            _selectedExampleProjectInfo.ExampleProjectTemplateConfigurationInfo,
                            _hostExampleProjectSelectionViewModel.HostForm);

                        if (!acceptedLicenseAgreement)
                        {
                            MessageBox.Show(
                                string.Format(
                                    Properties.Resources
                                        .OneOrMoreLicenseAgreementsNotAcceptedExampleProject,
                                    _selectedExampleProjectInfo
                                        .ExampleProjectTemplateConfigurationInfo.TemplateMetadata.
                                        ProjectName ??
                                    string.Empty),
                                Properties.Resources.ExampleProjectLicenseAgreementNotAccepted, MessageBoxButton.OK,
                                MessageBoxImage.Warning);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure from the license path, including the wrapped exception thrown by
                // AcceptLicenseAgreement, ends here. The method then returns false, so Ok stops.
                MessageBox.Show(
                    _hostExampleProjectSelectionViewModel.HostForm.Window, ex.Message,
                    Properties.Resources.ExampleProjectLicenseAgreementFailed, MessageBoxButton.OK, MessageBoxImage.Warning);
            }

            return acceptedLicenseAgreement;
        }

        /// <summary>
        /// Bypass needs both conditions. For example, an unsupported device whose template lists
        /// zero licenses is bypassed, while an unsupported device with one license still gets the
        /// prompt.
        /// </summary>
        bool ShouldBypassLicenseAcceptance()
        {
            var mcuHasLicenses = (_selectedExampleProjectInfo.ExampleProjectTemplateConfigurationInfo
                .TemplateMetadata.Licenses.Count > 0);
            var isMcuUnsupported = false;

            if (
                !AsfExtensionManager.Instance.IsMcuSupported(_exampleProjectParams.DeviceName))
            {
                isMcuUnsupported = true;
            }

            return isMcuUnsupported && (!mcuHasLicenses);
        }

        /// <summary>
        /// Returns true when the template lists no licenses. Otherwise each license file is copied
        /// into a fresh temporary folder and the user is asked to accept them all in one prompt.
        /// The temporary folder is always deleted afterwards.
        /// </summary>
        bool AcceptLicenseAgreement(ExampleProjectTemplateConfigurationInfo selectedExampleProjectTemplate,
            IHostForm parentHostForm)
        {
            var acceptedLicenseAgreement = true;

            IList<LicenseInfo> licenses = new List<LicenseInfo>();
            var licenseNames = new List<string>();

            if (selectedExampleProjectTemplate.TemplateMetadata.Licenses.Count > 0)
            {
                string licenseTempFolder = null;

                try
                {
                    licenseTempFolder = DirectoryHelper.CreateTemporaryFolder();

                    foreach (var license in
                        selectedExampleProjectTemplate.TemplateMetadata.Licenses)
                    {
                        // Produces a path like "<temp folder>\<random name>_<license file name>".
                        // The random part keeps two licenses that share a file name from
                        // overwriting each other.
                        var destFilePath = licenseTempFolder + @"\" + System.IO.Path.GetRandomFileName() +
                                           "_" +
                                           System.IO.Path.GetFileName(license.LicenseFile);
                        // An empty LicenseVersion falls back to the template's AsfVersion. In the
                        // same way, an empty LicenseUuid falls back to ExtensionId on the next
                        // line.
                        var licenseAsfVersion = string.IsNullOrEmpty(license.LicenseVersion)
                            ? license.AsfVersion
                            : license.LicenseVersion;
                        var licenseRepoRelativePath = string.IsNullOrEmpty(license.LicenseUuid)
                            ? license.ExtensionId
                            : license.LicenseUuid;

                        FileExtractor.GetFileFromAsfDistribution(licenseAsfVersion,
                            license.LicenseFile, destFilePath, licenseRepoRelativePath);

                        // Deduplication is by LicenseFile, so a file listed twice is extracted
                        // twice but shown only once. The first entry's name and path are the ones
                        // kept.
                        if (!licenseNames.Contains(license.LicenseFile))
                        {
                            licenseNames.Add(license.LicenseFile);
                            licenses.Add(new LicenseInfo(license.LicenseName, destFilePath, false));
                        }
                    }

                    // Display license agreements only if there is valid license
                    if (licenses.Count > 0)
                    {
                        acceptedLicenseAgreement = LicenseManager.PromptLicenseAcceptance(licenses, parentHostForm);
                    }
                }
                catch (Exception ex)
                {
                    // The failure is rethrown with the resource message wrapping ex.Message, so
                    // the caller can show a readable reason.
                    throw new Exception(
                        String.Format(
                            Properties.Resources.LicenseAgreementAcceptanceFailed,
                            ex.Message),
                        ex.InnerException);
                }
                finally
                {
                    // licenseTempFolder is still null if creating it threw. Delete errors are
                    // ignored so they cannot hide the outcome or the exception above.
                    try
                    {
                        DirectoryHelper.DeleteTemporaryFolder(licenseTempFolder);
                    }
                    catch
                    {
                    }
                }
            }

            return acceptedLicenseAgreement;
        }

        /// <summary>
        /// Returns false only when the user declines the prompt. Errors are reported to the status
        /// service and then rethrown.
        /// </summary>
        private bool CanCloseExistingSolution()
        {
            try
            {
                var dte = Package.GetGlobalService(typeof (EnvDTE.DTE)) as EnvDTE.DTE;
                // The prompt appears only in "Create New Solution" mode with at least one project
                // in the open solution. This comparison ignores case, unlike the "Add to Solution"
                // checks elsewhere.
                if (null != dte
                    && dte.Solution != null
                    && dte.Solution.Count > 0
                    &&
                    (string.Equals(_exampleProjectParams.SelectedCreationType, "Create New Solution",
                        StringComparison.InvariantCultureIgnoreCase)))
                {
                    if (MessageBox.Show(
                        "The current solution would be saved and closed. Would you like to continue ?",
                        "Save and Close current solution ?", MessageBoxButton.OKCancel,
                        MessageBoxImage.Question) != MessageBoxResult.OK)
                        return false;
                }
            }
            catch (Exception ex)
            {
               var statusServ =  Package.GetGlobalService(typeof (Studio.Services.SStatusReportService)) as Studio.Services.IStatusReportService;
                // The status is reported with code 14000, passing the inner exception of the
                // caught error.
                statusServ?.ReportStatus(new Studio.Services.Status(14000,Studio.Services.StatusSeverity.Exception, "Could not check if the studio already has solution opened.", ex.InnerException));
                throw ex;
            }

            return true;
        }

        void SaveNewExampleProjectSettings()
        {
            try
            {
                var exampleProjectSettingsSaver = ExampleProjectSettingsContext.ExampleProjectSettingsSaver;

                // The location is stored only for new solutions. The host reads it back in
                // GetDefaultBaseFolderForProjectCreation to prefill the next dialog, if the folder
                // still exists.
                if ((null != exampleProjectSettingsSaver) &&
                    ((_exampleProjectParams.SelectedCreationType != "Add to Solution")))
                {
                    ExampleProjectSettingsContext.ProjectLocation = _exampleProjectParams.ProjectDirectory;
                    exampleProjectSettingsSaver.SaveProjectLocation();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
