/*
 * Code-behind for a dialog whose OK button validates and applies the ProjectInfoViewModel held in
 * its DataContext before closing.
 */
using System.Windows;
using Microsoft.VisualStudio.PlatformUI;
using Teltarex.Acme.Wizard.Pages.ViewModel;

namespace Teltarex.Acme.Wizard.Pages.View
{
    /// <summary>
    /// Interaction logic for AvrProjectInfoDialog.xaml
    /// </summary>
    public partial class AvrProjectInfoDialog : DialogWindow
    {


        public AvrProjectInfoDialog()
        {
            InitializeComponent();
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a ProjectInfoViewModel, OK does nothing and the dialog
            // stays open.
            ProjectInfoViewModel viewModel = DataContext as ProjectInfoViewModel;
            if (viewModel != null)
            {
                bool validSettings = viewModel.ValidateSettings();
                // Failed validation keeps the dialog open so the user can correct the settings.
                if (validSettings)
                {
                    viewModel.OnOkButton();
                    Close();
                }
            }
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
