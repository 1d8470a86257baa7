/*
 * Connects one project's ASF version selection to an AsfVersionsModel and runs the upgrade when
 * the model asks for one. Load must run first, because it builds the model and records the project
 * folder, name and node that the other members read. The model's VersionChanged is passed on
 * unchanged. The model's UpgradeTriggered starts the upgrade: the user confirms it, the
 * modified-file cache is cleared, and an AsfVersionUpgradeSequence is built with a wizard callback
 * and a missing-module prompt and then run asynchronously. When the upgrade completes, or when its
 * data cannot be initialised, UpgradeTriggeredAsfVersionConversion is raised.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.Conversion;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    using Microsoft.VisualStudio.Project;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;
    using Microsoft.VisualStudio.VSHelp;

    using AsfVersion = Teltarex.Studio.Services.AsfVersion;

    /// <summary>
    /// Single shared controller. Every Load overwrites its project fields and model, so the last
    /// project loaded is the one all later calls act on.
    /// </summary>
    public class AsfVersionConversion : Studio.Services.IAsfVersionInfoSelectorControl
    {
        /// <summary>
        /// Raised with the target version and project name in two cases: after the completion
        /// window closes, or straight away when InitUpgradeData returns false.
        /// </summary>
        public event EventHandler<UpgradeTriggeredEventArgs> UpgradeTriggeredAsfVersionConversion;

        /// <summary>
        /// Null until Load runs. Save, SelectVersionInProject, the combo handler and the upgrade
        /// handler all dereference it.
        /// </summary>
        private AsfVersionsModel model;
        /// <summary>
        /// Read by the completion window after an upgrade, which can be well after Load.
        /// </summary>
        private string projectFolderPath = string.Empty;
        /// <summary>
        /// Given to the conversion wizard state and to the progress display.
        /// </summary>
        private string projectName = string.Empty;
        /// <summary>
        /// Held so ConfirmUpgrade can find the root ASF folder under this project.
        /// </summary>
        private AvrProjectNode projectNode = null;

        public static AsfVersionConversion Instance
        {
            get { return versionConversion; }
        }

        private AsfVersionConversion()
        {
        }

        public AsfVersionsModel Model
        {
            get { return this.model; }
            set { this.model = value; }
        }

        /// <summary>
        /// Built eagerly during static initialisation, so Instance never returns null.
        /// </summary>
        private static readonly AsfVersionConversion versionConversion = new AsfVersionConversion();

        /// <summary>
        /// Casts the project to AvrProjectNode, so any other implementation throws
        /// InvalidCastException. The model is built before the handlers are attached, so its first
        /// selection is saved without raising VersionChanged here. If the project's version text
        /// matches no distribution, the initial version is null.
        /// </summary>
        public void Load(IVsProject project)
        {
            var all = AsfVersionInfoService.Instance.GetAllAsfVersions();

            this.projectNode = (AvrProjectNode)project;
            AsfProject asfProject = new AsfProject(this.projectNode);

            this.projectFolderPath = this.projectNode.ProjectFolder;

            this.projectName = this.projectNode.ProjectName;

            var version = AsfVersionInfoService.Instance.GetAsfVersion(asfProject.GetAsfVersionText());
            this.model = new AsfVersionsModel(all, version, asfProject, GlobalNames.AsfContentId);

            this.model.VersionChanged += this.HandleVersionChanged;
            this.model.UpgradeTriggered += this.HandleUpdateTriggered;
        }

        /// <summary>
        /// Ignores its argument and writes the model's selected version into the project the model
        /// was built from.
        /// </summary>
        public void Save(IVsProject projectNode)
        {
            this.model.SaveVersionInProject();
        }

        /// <summary>
        /// Reads the version text from the given project and routes it through the model's setter.
        /// Depending on the model's rules, this either applies and saves the version or raises
        /// UpgradeTriggered.
        /// </summary>
        public void SelectVersionInProject(IVsProject project)
        {
            var asfProject = new AsfProject((AvrProjectNode)project);
            var versionText = asfProject.GetAsfVersionText();

            this.model.SelectedVersion = AsfVersionInfoService.Instance.GetAsfVersion(versionText);
        }

        public event EventHandler<EventArgs> VersionChanged;

        /// <summary>
        /// Forwards the model's event with this controller as the sender, so subscribers see the
        /// controller rather than the model.
        /// </summary>
        private void HandleVersionChanged(object sender, EventArgs e)
        {
            if (this.VersionChanged != null)
            {
                this.VersionChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fills the wizard state before showing it. The from-version comes from the project and
        /// the to-version from the target, and ProjectPath is set to the state's own BackupPath.
        /// The backup data is returned whatever the dialog result, but the method returns true only
        /// when the dialog closed with true; a null result counts as a cancel.
        /// </summary>
        private bool GetDataFromWizard(AsfVersion targetVersion, out AsfUpgradeData data)
        {
            var host = new AsfWizardHostForm();

            var wizardObject = new AsfConversionWizard(host);
            var state = (ConversionState)wizardObject.State;

            state.ProjectPath = state.BackupPath;
            state.ProjectName = this.projectName;
            state.FromVersion = this.model.ProjectNode.GetAsfVersionText();
            state.ToVersion = targetVersion.VersionText;

            host.Wizard = wizardObject;
            host.Initialize();
            host.SetDteMainWindowAsOwner();

            var dialogResult = host.ShowModal();

            data = new AsfUpgradeData() { BackupPath = state.BackupPath, BackupChosen = state.BackupChosen };

            if (!dialogResult.HasValue || !dialogResult.Value)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// If the user declines, an InvalidOperationException is thrown back through the model's
        /// setter to whoever set SelectedVersion; the model's selection is left unchanged on that
        /// path.
        /// </summary>
        private void HandleUpdateTriggered(object sender, UpgradeTriggeredEventArgs e)
        {
            bool confirmation = this.ConfirmUpgrade();
            if (!confirmation)
            {
                throw new System.InvalidOperationException("User rejected the upgrade");
            }

            // Before asf version may be once again downloaded, there can be modified ASF files in ASF cache folder, so clear cache at first.
            AsfFileTracker.Instance.ClearModifiedFileCache();

            // Adapts GetDataFromWizard to the TryGetFunc delegate the sequence expects, capturing
            // the target version from the event.
            TryGetFunc<AsfUpgradeData> tryGetFunc = (out AsfUpgradeData data) => this.GetDataFromWizard(e.Version, out data);

            // Both the fatal-error and completion handlers and the progress display are attached
            // before InitUpgradeData and RunAsync, so they are in place for anything either call
            // raises.
            var upgradeSequence = new AsfVersionUpgradeSequence(this.model.ProjectNode, tryGetFunc, this.ConfirmUpgradeWithMissingModules, e.Version, GlobalNames.AsfContentId);
            upgradeSequence.FatalErrorOccurred += this.HandleFatalError;
            this.SetupProgressDisplayForUpgradeSequence(upgradeSequence);
            upgradeSequence.UpgradeCompleted += this.HandleUpgradeCompleted;

            if (upgradeSequence.InitUpgradeData())
            {
                upgradeSequence.RunAsync();
            }
            else
            {
                // No run happens in this case, so the outer event is raised at once with the
                // model's original sender and arguments.
                this.UpgradeTriggeredAsfVersionConversion(sender, e);
            }
        }

        /// <summary>
        /// Returns false when no root ASF folder is found, which makes the caller throw. Returns
        /// true when that folder holds no modified files. Otherwise it returns the user's answer in
        /// the warning window.
        /// </summary>
        private bool ConfirmUpgrade()
        {
            string rootAsfFolder = ProjectUtilities.GetRootAsfFolder();

            if (!string.IsNullOrEmpty(rootAsfFolder))
            {
                List<HierarchyNode> selectedListOfNodes = ProjectUtilities.GetListOfFileNodeFromSelectedNode(this.projectNode.FindChild(rootAsfFolder));
                List<HierarchyNode> modifiedFilesList = ProjectUtilities.GetListOfModifiedFileNodes(selectedListOfNodes);

                if (modifiedFilesList.Count != 0)
                {
                    var warningWindow = new ASFVersionUpgradeWarningWindow(modifiedFilesList);
                    warningWindow.UpdateWarningWindowMessageContent("ASF Version Upgrade Warning", " ASF Upgrade.", "Upgrade");
                    warningWindow.SetDteMainWindowAsOwner();
                    return warningWindow.ShowModal().Value;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Lists the captions of the missing modules. Closing the window without a result counts as
        /// a rejection.
        /// </summary>
        private bool ConfirmUpgradeWithMissingModules(IEnumerable<Asf.DataProvider.DataModel.AsfModule.Module> missingModules)
        {
            var missingModulesWindow = new MissingModulesWindow(missingModules.Select(m => m.Caption));
            missingModulesWindow.SetDteMainWindowAsOwner();
            var modalResult = missingModulesWindow.ShowModal();

            if (!modalResult.HasValue)
            {
                return false;
            }

            return modalResult.Value;
        }

        /// <summary>
        /// Event arguments are built from the model's selected version at the moment the window
        /// closes, not from the version in the original trigger.
        /// </summary>
        private void HandleUpgradeCompleted(object sender, EventArgs e)
        {
            // This method is not called from the main thread,
            // so an extra dispatch of the showing of the window is needed.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => 
                {
                    var upgradeCompleteWindow = new AsfConversionCompleteWindow(this.projectFolderPath);
                    upgradeCompleteWindow.SetDteMainWindowAsOwner();
                    upgradeCompleteWindow.ShowModal();
                    this.UpgradeTriggeredAsfVersionConversion(sender, new UpgradeTriggeredEventArgs(this.Model.SelectedVersion, this.Model.ProjectNode.ProjectName));
                }));
        }

        /// <summary>
        /// Shows the full exception text, stack trace included, in a modal error box.
        /// </summary>
        private void HandleFatalError(object sender, System.IO.ErrorEventArgs e)
        {
            MessageBox.Show(e.GetException().ToString(), "Fatal error occurred during ASF upgrade", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// The display hooks itself onto the sequence's events, so the handlers keep it alive for
        /// as long as the sequence exists.
        /// </summary>
        private void SetupProgressDisplayForUpgradeSequence(AsfVersionUpgradeSequence versionUpgradeSequence)
        {
            // The VersionUpgradeProgressDisplay class isn't used for anything else
            // so we do not need to hold a reference to it in the class scope.
            var versionUpgradeProgressDisplay = new VersionUpgradeProgressDisplay(versionUpgradeSequence, this.projectName);
            versionUpgradeProgressDisplay.SetupProgressForVersionUpgradeEvents(versionUpgradeSequence);
        }

        /// <summary>
        /// Undoes a user's combo change by putting the model's selection back, so only the model
        /// decides the shown version. A null SelectedValue or model selection is compared as null.
        /// </summary>
        public void VersionSelecterComboBoxSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Senders that are not a ComboBox are ignored.
            var comboBox = sender as System.Windows.Controls.ComboBox;

            if (comboBox == null)
            {
                return;
            }

            // Both sides are compared as strings: the combo's selected value against the model's
            // VersionText. A change therefore counts as a change of text, not of object identity.
            string presentSelectedValue = comboBox.SelectedValue == null ? null : comboBox.SelectedValue.ToString();
            string originalSelectedValue = this.model.SelectedVersion == null ? null : this.model.SelectedVersion.VersionText.ToString();

            if (presentSelectedValue != originalSelectedValue)
            {
                // The SelectedItem value must be reset
                // because the ComboBox List is bound directly to the list.
                comboBox.SelectedItem = this.model.SelectedVersion;
            }
        }

        /// <summary>
        /// For Launching help for Version Selection, added it here because of the complexity of code
        /// </summary>
        public void OnHelpRequest(object sender, System.Windows.Input.CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            // Fetches the shell help service and opens the topic tied to version selection. The
            // can-execute arguments are never read.
            var help = (Help)Package.GetGlobalService(typeof(SVsHelp));
                        
            help.DisplayTopicFromF1Keyword("Teltarex.VsIde.AvrStudio.Project.ASF_Version_Selection");
        }
    }
}
