namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;

    using global::Asf.Service.Interface;
    using global::Asf.Service.Interface.Events;

    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    using EnvDTE;

    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// Interaction logic for ConfirmDialogWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ConfirmDialogWindow : DialogWindow
    {
        /// <summary>
        /// The Environment Document Working (DTE) which is used to track event document opened in VS.
        /// </summary>
        private readonly DTE _dte;

        /// <summary>
        /// The module selection summary view model
        /// </summary>
        private readonly ModuleSelectionSummaryViewModel _moduleSelectionSummaryViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDialogWindow" /> class.
        /// </summary>
        public ConfirmDialogWindow()
        {
            this.InitializeComponent();

            // The DTE is looked up once here; it is null if the service is unavailable, and
            // IsConfirmWindowShowToolOption would then throw.
            this._dte = Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE)) as EnvDTE.DTE;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmDialogWindow"/> class.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        public ConfirmDialogWindow(IModuleSelectionWizardPresenter presenter) : this()
        {
            // This overload also fills the embedded summary control with the operations the
            // presenter would execute, so the dialog lists what will change.
            var summaryActionComposer = new ModuleSelectionSummaryActionComposer();
            summaryActionComposer.Initialize(presenter);

            this._moduleSelectionSummaryViewModel = new ModuleSelectionSummaryViewModel();
            // The view model is initialized with the project before its SummaryInfos are assigned.
            this._moduleSelectionSummaryViewModel.Initialize(presenter.Project);

            this._moduleSelectionSummaryViewModel.SummaryInfos = summaryActionComposer.LoadOperationsToExecute();
            this.summaryUserControl.DataContext = this._moduleSelectionSummaryViewModel;
        }

        /// <summary>
        /// Creates the confirm window.
        /// </summary>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <returns>
        /// Window result.
        /// </returns>
        public bool CreateConfirmWindow(ModuleEventType eventType, string moduleId)
        {
            string mesageToBeWritten = string.Empty;
            string title = string.Empty;
            // Produces "message->moduleId" followed by a newline; for example "Adding
            // ...\n->mymodule\n".
            const string DialogTextFormat = "{0}->{1}{2}";
            const string ConfigurationChangedMessage = "You are changing the configuration of the below module \n";
            const string RemoveModuleMessage = "You are removing the below module from the current project\n";
            const string AddModuleMessage = "You are adding the below module to the current project\n";

            if (eventType == ModuleEventType.Add)
            {
                title = "Adding Module";
                mesageToBeWritten = AddModuleMessage;
            }
            else if (eventType == ModuleEventType.Remove)
            {
                title = "Removing Module";
                mesageToBeWritten = RemoveModuleMessage;
            }
            else if (eventType == ModuleEventType.ConfigurationChange)
            {
                title = "Configuration Change";
                mesageToBeWritten = ConfigurationChangedMessage;
            }

            // An unrecognised event type leaves the title and lead text empty, so only the module
            // id is shown.
            mesageToBeWritten = string.Format(DialogTextFormat, mesageToBeWritten, moduleId, "\n");

            return this.CreateConfirmWindow(title, mesageToBeWritten);
        }

        /// <summary>
        /// Creates the confirm window.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="displayText">The display text.</param>
        /// <param name="readOnlyContext">Whether the window is shown read only.</param>
        /// <returns>
        /// Window result.
        /// </returns>
        public bool CreateConfirmWindow(string title, string displayText, bool readOnlyContext = false)
        {
            this.Title = title;

            this.WarningMessage.Text = displayText;
            this.ReadOnlyContext = readOnlyContext;
            // The main IDE window becomes the owner before ShowModal so that CenterOwner places
            // the dialog over it.
            this.SetDteMainWindowAsOwner();

            var result = this.ShowModal();

            // A dialog closed without a result, for example by the close button, counts as false.
            return result.HasValue && result.Value;
        }

        /// <summary>
        /// Handles the Click event of the BtnOk control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            // The setting is saved only on OK; cancelling ignores the checkbox. Passing false
            // turns the confirm prompt off.
            if (this.chkBoxDontShowAgain.IsChecked.HasValue && this.chkBoxDontShowAgain.IsChecked.Value)
            {
                this.SaveProjectSettings(false);
            }

            // Setting DialogResult ends the modal loop; the Close call follows.
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the BtnCancel control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs" /> instance containing the event data.</param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Gets a value indicating whether the confirm window show tool option is enable/disable.
        /// </summary>
        /// <value>
        /// <c>true</c> if [confirm window].
        /// </value>
        public bool IsConfirmWindowShowToolOption
        {
            get
            {
                // The cast assumes the tools option exists and holds a bool; a missing category or
                // item throws.
                return (bool)this._dte.Properties["Teltarex Software Framework", "General"].Item("ConfirmDialogtWarning").Value;
            }
        }

        /// <summary>
        /// Sets a value indicating whether this instance is in read only context.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is in read only context; otherwise, <c>false</c>.
        /// </value>
        public bool ReadOnlyContext
        {
            set
            {
                // Setting false does nothing, so read-only mode cannot be undone on the same
                // instance.
                if (!value)
                {
                    return;
                }

                // In read-only mode only the Close button is left, so the dialog can never return
                // true.
                this.chkBoxDontShowAgain.Visibility = Visibility.Hidden;
                this.btnOK.Visibility = Visibility.Hidden;
                this.btnCancel.Content = "Close";
            }
        }

        /// <summary>
        /// Saves the project settings by enabling or disabling the Confirm Window.
        /// </summary>
        /// <param name="value">Enables the confirm window.</param>
        private void SaveProjectSettings(bool value)
        {
            // Save the project settings through the registered project settings saver.
            try
            {
                var projectSettingsSaver = ProjectSettingsContext.projectSettingsSaver;
                // With no registered saver nothing is stored, and any exception from saving is
                // swallowed, so the checkbox may silently have no effect.
                if (projectSettingsSaver != null)
                {
                    ProjectSettingsContext.ConfirmDialogtWarning = value;
                    projectSettingsSaver.SaveProjectSettings();
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
