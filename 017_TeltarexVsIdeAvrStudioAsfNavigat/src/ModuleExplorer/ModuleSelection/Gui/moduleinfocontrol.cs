/*
 * Code-behind for a WPF panel that shows the selected module in a module selection wizard and lets
 * the user open its online help or read its license files. Initialize must be called with the
 * presenter before LoadModuleInfo, because loading reads the presenter's project. LoadModuleInfo
 * binds the module as DataContext and caches the module, its distribution id and the project's
 * version. The help and license handlers later read these cached fields rather than the
 * DataContext.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Media;
    using Asf.Common.Licensing;
    using Asf.DataProvider.DataModel.AsfModule;
    using Asf.Navigator.Automation;
    using Asf.ProjectManagement.Utilities;
    using global::Asf.Service.Interface;
    using AsfWizardElements;
    using Teltarex.Studio.Services;
    using Microsoft.VisualStudio.Shell;
    using ModuleExplorer.ModuleSelection.Wizard;
    using Utils;

    /// <summary>
    /// Interaction logic for ModuleInfoControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleInfoControl
    {
        #region Fields

        /// <summary>
        /// Stays null until Initialize runs; LoadModuleInfo and ShowOrHideModuleInformation both
        /// dereference it through its Project.
        /// </summary>
        private IModuleSelectionWizardPresenter _presenter;
        private string _asfVersion = string.Empty;
        private string _distributionId = string.Empty;
        private ModuleInfo _currentModuleInfo;

        #endregion

        #region Construtor

        public ModuleInfoControl()
        {
            InitializeComponent();
        }

        #endregion Construtor

        #region Public Members

        public void Initialize(IModuleSelectionWizardPresenter presenter)
        {
            _presenter = presenter;
        }

        public void LoadModuleInfo(ModuleInfo moduleInfo)
        {
            DataContext = moduleInfo;
            // moduleInfo is dereferenced here, before ShowOrHideModuleInformation checks it for
            // null, so callers must pass a non-null module.
            _distributionId = moduleInfo.ModuleProxy.AsfDistribution.ContentId;
            _currentModuleInfo = moduleInfo;
            _asfVersion = _presenter.Project.GetAsfVersion();
            ShowOrHideModuleInformation(moduleInfo);
        }

        public string[] GetModuleInfoContent()
        {
            // Returns the displayed name and description only when the automation singleton
            // reports an integration-test run; in every other case the result is null.
            if (!AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                return null;
            }
            return new[] { ModuleName.Text, ModuleDescription.Text };
        }
        #endregion Public Members

        #region Private Members

        private void ShowOrHideModuleInformation(ModuleInfo moduleInfo)
        {
            var service = (IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService));
            bool isModuleEnabled = moduleInfo != null;
            bool hasLicenseLink = isModuleEnabled && moduleInfo.EnableLicenseHyperlink;

            ModuleNameLinkPanel.Visibility = isModuleEnabled ? Visibility.Visible : Visibility.Hidden;

            // Only when the service classes the project as FDK and a module is present is the Id
            // panel rebuilt; clearing it first keeps repeated loads from stacking one text box per
            // load.
            if (service.IsFdkProject(_presenter.Project) && isModuleEnabled)
            {
                Id.Children.Clear();
                // A read-only, borderless, transparent text box reads like a label, but its module
                // id text can still be selected.
                var textBox = new TextBox
                {
                    Background = Brushes.Transparent,
                    BorderThickness = new Thickness(0.0),
                    IsReadOnly = true,
                    FontWeight = FontWeights.ExtraBlack,
                    Text = "Module Id : " + moduleInfo.ModuleId
                };
                Id.Visibility = Visibility.Visible;
                Id.Children.Add(textBox);


            }

            // Both buttons are hidden on every load, whatever the module; the branches below only
            // set tooltip text.
            ButtonHelp.Visibility = Visibility.Hidden;
            ButtonLicence.Visibility = Visibility.Hidden;

            bool moduleHelpAvailable = moduleInfo != null && !string.IsNullOrEmpty(moduleInfo.ModuleHelpUrl);
            if (isModuleEnabled && moduleHelpAvailable)
            {
                ButtonHelp.ToolTip = string.Format("Go to online help at: {0}", moduleInfo.ModuleHelpUrl);
                ModuleNameLinkPanel.ToolTip = "Go to online help";
            }
            else
            {
                // The chained assignment gives the panel and the help button the same fallback
                // tooltip, used when no module is loaded or its help URL is empty.
                ModuleNameLinkPanel.ToolTip = ButtonHelp.ToolTip = string.Format("No online help is available");
            }
        }

        private void OnButtonHelpClicked(object sender, RoutedEventArgs e)
        {
            NavigateToHelpUrl();
        }

        private void OnButtonLicenceClicked(object sender, RoutedEventArgs e)
        {
            IList<LicenseInfo> license = new List<LicenseInfo>();
            string tempDirectory = null;
            tempDirectory = DirectoryHelper.CreateTemporaryFolder();
            var licenseFileList = new List<string>();
            // Modules with an empty ModuleId produce no license entries, so the acceptance dialog
            // is skipped. The temporary folder is still created before this check.
            if (!string.IsNullOrEmpty(_currentModuleInfo.ModuleId))
            {
                List<string> licenseFileListFromModuleInfo = _currentModuleInfo.ModuleProxy.LicenseFiles;
                string moduleCaption = _currentModuleInfo.ModuleProxy.Caption;

                foreach (string licenseFile in licenseFileListFromModuleInfo)
                {
                    // Paths repeated in the module's list are extracted and shown only once.
                    if (!licenseFileList.Contains(licenseFile))
                    {
                        licenseFileList.Add(licenseFile);

                        // The random prefix keeps files with the same name but different source
                        // paths apart. For example, "a\LICENSE.txt" and "b\LICENSE.txt" become two
                        // distinct "<random>_LICENSE.txt" files in the same folder.
                        string licenseFilePath = tempDirectory + @"\" + Path.GetRandomFileName() + "_" + Path.GetFileName(licenseFile);

                        // The file is pulled from the distribution that matches the version and
                        // distribution id cached by LoadModuleInfo.
                        FileExtractor.GetFileFromAsfDistribution(_asfVersion, licenseFile, licenseFilePath, _distributionId);

                        license.Add(new LicenseInfo(moduleCaption, licenseFilePath, true));
                    }
                }
            }

            // The acceptance dialog opens only when at least one license file was collected.
            if (license.Count > 0)
            {
                LicenseManager.ShowLicenseAcceptance(license, null);
            }
        }

        private void OnMouseLeftButtonDownForHelpLinkNavigation(object sender, MouseButtonEventArgs e)
        {
            NavigateToHelpUrl();
        }

        private void NavigateToHelpUrl()
        {
            // Does nothing until a module has been loaded, so a click before LoadModuleInfo is
            // ignored.
            if (_currentModuleInfo != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(_currentModuleInfo.ModuleHelpUrl))
                    {
                        // Passing the URL to Process.Start has the shell open it, normally in the
                        // default browser.
                        Process.Start(_currentModuleInfo.ModuleHelpUrl);
                    }
                }
                catch (Exception ex)
                {
                    // A failure to launch is reported in a warning box instead of leaving the
                    // click handler.
                    MessageBox.Show(string.Format("Could not navigate to help page. {0}", ex.Message), "Failed to load help content", MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }
        #endregion Private Members
    }
}
