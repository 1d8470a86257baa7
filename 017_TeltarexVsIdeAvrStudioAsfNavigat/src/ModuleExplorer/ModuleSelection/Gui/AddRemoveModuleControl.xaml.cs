namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Controls;

    using global::Asf.Service.Interface;
    using global::Asf.Service.Interface.Events;

    using DataProvider.DataModel.AsfModule;

    /// <summary>
    /// Interaction logic for AddRemoveModuleControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class AddRemoveModuleControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddRemoveModuleControl" /> class.
        /// </summary>
        public AddRemoveModuleControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Occurs when on remove module from selected module list.
        /// </summary>
        public event EventHandler<ModuleSelectionEventArgs> ModuleRemoved;

        /// <summary>
        /// Occurs when on add module to selected module list.
        /// </summary>
        public event EventHandler<ModuleSelectionEventArgs> ModuleAdded;

        /// <summary>
        /// Occurs when [cancel module changes].
        /// </summary>
        public event EventHandler<ModuleSelectionEventArgs> CancelModuleChanges;

        /// <summary>
        /// Occurs when [apply module changes].
        /// </summary>
        public event EventHandler<ModuleSelectionEventArgs> ApplyModuleChanges;

        /// <summary>
        /// Occurs when [show summary].
        /// </summary>
        public event EventHandler<ModuleSelectionEventArgs> ShowSummary;

        /// <summary>
        /// Gets or sets the selected module information.
        /// </summary>
        /// <value>
        /// The selected module information.
        /// </value>
        public ModuleInfo SelectedModuleInfo { get; set; }

        /// <summary>
        /// Gets or sets the available module information.
        /// </summary>
        /// <value>
        /// The available module information.
        /// </value>
        public ModuleInfo AvailableModuleInfo { get; set; }

        /// <summary>
        /// Enables the apply revert and summary buttons.
        /// </summary>
        /// <param name="isEnable">if set to <c>true</c> [is enable].</param>
        public void EnableApplyRevertAndSummaryButtons(bool isEnable)
        {
            this.BtnApply.IsEnabled = this.BtnCancel.IsEnabled = this.BtnSummary.IsEnabled = isEnable;
        }

        /// <summary>
        /// Handle the Add button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void AddToSelectionButtonClick(object sender, RoutedEventArgs e)
        {
            // Nothing is raised when no available module is set, so subscribers never receive a
            // null ModuleInfo.
            if (this.AvailableModuleInfo != null)
            {
                if (this.ModuleAdded != null)
                {
                    // The event args carry the available module with the add action; the remove
                    // handler sends the selected module instead.
                    var eventArg = new ModuleSelectionEventArgs(
                        this.AvailableModuleInfo,
                        ModuleEventType.Add);

                    // Raise the event for Add Module
                    this.ModuleAdded(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Remove module from the selected module list when the Button click.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void RemoveFromSelectionButtonClick(object sender, RoutedEventArgs e)
        {
            // Mirrors the add handler but uses the selected module and the remove action.
            if (this.SelectedModuleInfo != null)
            {
                if (this.ModuleRemoved != null)
                {
                    var eventArg = new ModuleSelectionEventArgs(
                        this.SelectedModuleInfo,
                        ModuleEventType.Remove);

                    // Raise the event for Remove Module
                    this.ModuleRemoved(this, eventArg);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonApply control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonApplyClick(object sender, RoutedEventArgs e)
        {
            if (this.ApplyModuleChanges != null)
            {
                // Raised with a null sender and null args, so subscribers must not read either.
                this.ApplyModuleChanges(null, null);
            }
        }

        /// <summary>
        /// Handles the Click event of the ButtonCancel control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonCancelClick(object sender, RoutedEventArgs e)
        {
            // Also raised with null sender and args.
            if (this.CancelModuleChanges != null)
            {
                // Raise the revert module event
                this.CancelModuleChanges(null, null);
            }

            // Disable the Apply and Revert button
            this.EnableApplyRevertAndSummaryButtons(false);
        }

        /// <summary>
        /// Handles the Click event of the ButtonSummary control.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonSummaryClick(object sender, RoutedEventArgs e)
        {
            if (this.ShowSummary != null)
            {
                // Raised with null sender and args like Apply and Revert.
                this.ShowSummary(null, null);
            }
        }
    }
}
