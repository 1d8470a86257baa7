namespace Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage
{
    using System;
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectSettingsSaver;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    /// <summary>
    /// Interaction logic for ReloadWarning.xaml
    /// </summary>
    public partial class ReloadWarning
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReloadWarning"/> class.
        /// </summary>
        public ReloadWarning()
        {
            InitializeComponent();
            // Owning the dialog to the IDE main window keeps it centred over and in front of the
            // IDE (CenterOwner).
            this.SetDteMainWindowAsOwner();
            WarningMessage.Text = "Changes in 'id' will not be handled when the project is reloaded. If so project must be re-created manually.";
        }
       
        /// <summary>
        /// Handles the Click event of the btnOK control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnOkClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so the indeterminate state counts as unchecked.
            if (chkBoxDontShowAgain.IsChecked == true)
            {
                // Written only on OK; choosing Cancel with the box ticked does not suppress the
                // warning.
                SaveProjectSettings(false);
            }

            // Setting DialogResult already closes a window shown with ShowDialog; Close covers the
            // case where it was not shown that way.
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Handles the Click event of the BtnCancel control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void BtnCancelClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            this.Close();
        }

        /// <summary>
        /// Saves the project settings.
        /// </summary>
        /// <param name="value">if set to <c>true</c> [value].</param>
        private static void SaveProjectSettings(bool value)
        {
            try
            {
                // If LoadProjectSettings never ran there is no saver and the choice is silently
                // dropped, not even kept in the context.
                IProjectSettingsSaver projectSettingsSaver = ProjectSettingsContext.projectSettingsSaver;
                if (projectSettingsSaver == null)
                {
                    return;
                    
                }

                // The context is changed before saving, so it keeps the new value even if saving
                // then fails.
                ProjectSettingsContext.ReloadWarning = value;
                projectSettingsSaver.SaveProjectSettings();
            }
            catch (Exception)
            {
            }
        }
    }
}
