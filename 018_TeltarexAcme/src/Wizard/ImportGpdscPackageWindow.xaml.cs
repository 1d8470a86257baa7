/*
 * Code-behind for a dialog that hosts an ImportGpdscPackageWindowViewModel built from a new and an
 * old CmsisPackInfo plus a reconfigure flag. The view model drives the dialog's content and can
 * close the window by raising its Close event. Two help handlers start external pages, and a
 * further handler closes the dialog before opening a project property page.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using Acme.DataModel.Model;
using Acme.Utils;
using Microsoft.VisualStudio.PlatformUI;

namespace Teltarex.Acme.Wizard
{
    /// <summary>
    /// Interaction logic for ImportGpdscPackageWindow.xaml
    /// </summary>
    public partial class ImportGpdscPackageWindow : DialogWindow
    {
        private readonly ImportGpdscPackageWindowViewModel _importGpdscPackageWindowViewModel;

        public ImportGpdscPackageWindow(CmsisPackInfo newCmsisPackInfo, CmsisPackInfo oldCmsisPackInfo, bool isReconfigure)
        {
            InitializeComponent();

            // The two trailing arguments are passed as null; the view model is created after
            // InitializeComponent and then becomes the binding source.
            _importGpdscPackageWindowViewModel = new ImportGpdscPackageWindowViewModel(newCmsisPackInfo, oldCmsisPackInfo, isReconfigure, null, null);
            DataContext = _importGpdscPackageWindowViewModel;
            // Subscribing here lets the view model close the window without holding a reference to
            // it.
            _importGpdscPackageWindowViewModel.Close += importGpdscPackageWindowViewModel_Close;
        }

        private void importGpdscPackageWindowViewModel_Close(object sender, EventArgs e)
        {
            Close();
        }

        private void Open_Device_SelectionPage(object sender, EventArgs e)
        {
            // The dialog closes first, so the property page for the currently selected project
            // opens with no wizard window left over it.
            Close();
            Utilities.ActivatePropertyPage(AcmeProjectUtils.GetSelectedProject().Project, new Guid("59844f5a-3f4e-3229-864e-6585473e477a"));
        }

        private void HelpExecuted(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Process.Start("http://www.vendor.example/search.aspx?filter=p&q=start");
        }

        private void buttonHelp_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Process.Start("http://docs.vendor.example/keyword/START.USINGSTUDIO/redirect");
        }
    }
}
