/*
 * Hosts the manifest view and binds it to the given view model, keeping the view model's
 * NoOfErrors count in step with WPF validation errors as they are added and removed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Fdk.Ui.ExtensionManifestWindow.ViewModel;
using Asf.Service.Interface;

namespace Fdk.Ui.ExtensionManifestWindow.View
{
    /// <summary>
    /// Interaction logic for FdkManifestUserControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class FdkManifestUserControl : UserControl
    {
         private readonly FdkManifestControlViewModel _fdkManifestControlViewModel;

        public FdkManifestUserControl(FdkManifestControlViewModel fdkManifestControlViewModel)
        {
            InitializeComponent();
            DataContext = fdkManifestControlViewModel;
            _fdkManifestControlViewModel = fdkManifestControlViewModel;
        }

        private void ValidationError(object sender, ValidationErrorEventArgs e)
        {
            // Added raises the count by one and any other action lowers it by one, so an error
            // that appears and then clears leaves the count where it was.
            if (e.Action == ValidationErrorEventAction.Added)
            {
                _fdkManifestControlViewModel.NoOfErrors++;
            }
            else
            {
                _fdkManifestControlViewModel.NoOfErrors--;
            }
        }
    }
}
