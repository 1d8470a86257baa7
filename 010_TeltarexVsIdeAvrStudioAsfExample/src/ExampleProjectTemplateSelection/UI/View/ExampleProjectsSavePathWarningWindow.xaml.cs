namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.View
{
    using System.Windows;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject;
    using global::Asf.Service.Interface;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.PlatformUI;
    using EnvDTE80;
    using EnvDTE;
/// <summary>
    /// Interaction logic for ExampleProjectsSavePathWarningWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ExampleProjectsSavePathWarningWindow : DialogWindow
    {
        /// <summary>
        /// The title is set in code, so a title in the XAML would be overwritten.
        /// </summary>
        public ExampleProjectsSavePathWarningWindow()
        {
            this.InitializeComponent();
            this.Title = "Teltarex Software Framework";
        }

        /// <summary>
        /// Click handler for the OK button on the Warning Window
        /// </summary>
        /// <param name="sender">OK Button</param>
        /// <param name="e">Click event args</param>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            // Without a DTE the preference is not saved, but the dialog still closes with a true
            // result.
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                dynamic automationObj = dte.GetObject("AsfExampleProjectSelection.Automation");

                // The flag is inverted: a ticked "do not show" box passes false, meaning the
                // warning is turned off.
                automationObj.SetWarning(chkBoxDontShowAgain.IsChecked != true);
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Click handler for the Cancel button on the Warning Window
        /// </summary>
        /// <param name="sender">Cancel Button</param>
        /// <param name="e">Click event args</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }
    }
}
