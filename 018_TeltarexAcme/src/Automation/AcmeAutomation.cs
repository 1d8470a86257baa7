/*
 * COM-visible entry point that imports an .atzip package with no user steps. It wraps the path in
 * a CmsisPackInfo and builds the import wizard view model with no old pack info and no snapshot.
 * It marks the view model as an integration test, refreshes the importer page and runs the OK
 * command.
 */
using Acme.DataModel.Model;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using EnvDTE;
using EnvDTE80;
using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Teltarex.Acme.Automation
{
    [ComVisible(true),ClassInterface(ClassInterfaceType.AutoDual)]
    public class AcmeAutomation
    {
        public void OpenAtZip(string atzipFilePath)
        {
            CmsisPackInfo cmsisPackInfo = new CmsisPackInfo();
            cmsisPackInfo.CmisPackZipFilePath = atzipFilePath;

            ImportGpdscPackageWindowViewModel wizardViewModel = new ImportGpdscPackageWindowViewModel(cmsisPackInfo, null, false, null, null);
            wizardViewModel.IsFromIntegrationTest = true;

            // Subscribed before Refresh, so any error the page reports from then on becomes an
            // exception.
            wizardViewModel.cmsisImporterPageViewModel.HasErrors += cmsisImporterPageViewModel_HasErrors;
            wizardViewModel.cmsisImporterPageViewModel.Refresh();
            wizardViewModel.OkButtonClickCmd.Execute(null);
        }

        private void cmsisImporterPageViewModel_HasErrors(bool hasError, string errorMessage, bool hasMissingComponents)
        {
            // Missing components alone do not throw.
            if (hasError)
                throw new Exception(errorMessage);
        }
    }
}
