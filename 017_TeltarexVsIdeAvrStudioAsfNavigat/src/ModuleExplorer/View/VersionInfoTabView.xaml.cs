/*
 * Shows the ASF and extension versions used by the selected project in the module explorer's
 * version tab. LoadData builds a map from each extension's Uuidref to all distributions sharing
 * that content id, read from the project's framework config. Refresh then calls LoadUi, which
 * swaps the "no project" text and the version panel and rebuilds one row per version: first an
 * editable ASF row bound to the shared AsfVersionConversion model, then a read-only row for each
 * other extension. The tab's data context is the same shared model, and an upgrade raised by it
 * makes the explorer select the project named in the event.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// Interaction logic for VersionInfoTabView.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class VersionInfoTabView : UserControl, IAsfExplorerTabViewControl
    {
        /// <summary>
        /// Filled by LoadData and read by the row builder and the automation getter; keys are
        /// extension Uuidrefs and values are every distribution with that content id.
        /// </summary>
        private IDictionary<string, IEnumerable<AsfDistribution>> _usedExtensionModules;

        public VersionInfoTabView()
        {
            InitializeComponent();
            // The tab binds to the shared conversion model, so this view and the ASF combo box
            // observe the same state.
            this.DataContext = AsfVersionConversion.Instance.Model;
            AsfVersionConversion.Instance.UpgradeTriggeredAsfVersionConversion += Model_UpgradeTriggered;
        }

        private void LoadUi()
        {
            try
            {
                // With no host yet there is nothing to draw; the finally block still clears
                // IsLoading.
                if (HostTabViewModel == null)
                {
                    return;
                }
                PrepareUIForExtension();
            }
            finally
            {
                // Runs even when PrepareUIForExtension throws, so IsLoading is never left set by a
                // failed refresh; the exception itself still propagates.
                IsLoading = false;
            }
        }

        public void Refresh()
        {
            LoadUi();
        }

        public void LoadData(bool forceLoad = false)
        {
            IsLoading = true;
            _usedExtensionModules = GetUsedExtensionModule();
        }

        public IAsfModuleExplorerTabViewModel HostTabViewModel { get; set; }

        public bool IsLoading { get; set; }

        private void PrepareUIForExtension()
        {
            // With no project selected the version panel is hidden and the text is shown; the
            // Contains checks make repeated refreshes leave a single copy of each in the panel.
            if (HostTabViewModel.HostModuleExplorerViewModel.SelectedProject == null)
            {
                if (VersionRootStackPanel.Children.Contains(VersionStackPanel))
                {
                    VersionRootStackPanel.Children.Remove(VersionStackPanel);
                }
                if ( ! VersionRootStackPanel.Children.Contains(this.noProjectsTextBlock))
                {
                    VersionRootStackPanel.Children.Add(this.noProjectsTextBlock);
                }

                this.noProjectsTextBlock.UpdateText(HostTabViewModel.HostModuleExplorerViewModel.IsUiSelectedProjectEnabled);
                return;
            }
            
            if (VersionRootStackPanel.Children.Contains(this.noProjectsTextBlock))
            {
                VersionRootStackPanel.Children.Remove(this.noProjectsTextBlock);
            }

            if ( ! VersionRootStackPanel.Children.Contains(VersionStackPanel))
            {
                VersionRootStackPanel.Children.Add(VersionStackPanel);
            }

            // Rows are rebuilt on every refresh from the map filled by the last LoadData.
            AddChildStackPanelExtensions();
        }

        public IDictionary<string, IEnumerable<AsfDistribution>> GetUsedExtensionModuleAutomation()
        {
            if (AsfModuleExplorerAutomation.Instance.IsRunFromIntegrationTestContext)
            {
                return _usedExtensionModules;
            }
            return null;
        }

        private void AddChildStackPanelExtensions()
        {
            // Clearing first means old rows and combo boxes are dropped; the ASF row is always
            // created first, and its key is skipped in the loop so it appears only once.
            VersionGroupStackPanel.Children.Clear();
            CreateVersionItem(GlobalNames.AsfContentId, null);
            foreach (KeyValuePair<string, IEnumerable<AsfDistribution>> usedExtension in _usedExtensionModules)
            {
                if (usedExtension.Key == GlobalNames.AsfContentId)
                {
                    continue;
                }
                CreateVersionItem(usedExtension.Key, usedExtension.Value);
            }
        }

        /// <summary>
        /// Builds one label and combo box row; for a non-ASF extension with a null or empty
        /// distribution list, an empty StackPanel is still added to the group.
        /// </summary>
        private void CreateVersionItem(string extension, IEnumerable<AsfDistribution> distributionVersion)
        {
            StackPanel stackPanel = new StackPanel();
            stackPanel.SetResourceReference(StyleProperty, "StackPanelStyle");

            ComboBox versionComboBox = new ComboBox();
            versionComboBox.SetResourceReference(StyleProperty, "ComboBoxStyle");

            Label versionLabel = new Label();
            versionLabel.SetResourceReference(StyleProperty, "LabelStyle");

            if (extension == GlobalNames.AsfContentId)
            {
                versionLabel.Content = "ASF";

                DoAsfHandling(versionComboBox,AsfVersionConversion.Instance);

                stackPanel.Children.Add(versionLabel);
                stackPanel.Children.Add(versionComboBox);
            }
            else if (distributionVersion != null && distributionVersion.Count() > 0)
            {
                // The label comes from the first distribution, the items are every distribution's
                // version text, and the selection is the version string recorded in the project,
                // or an empty string when the extension is not found there.
                versionLabel.Content = distributionVersion.FirstOrDefault().ShortName;
                versionComboBox.ItemsSource = distributionVersion.Select(x => x.Version.VersionText);
                versionComboBox.SelectedItem = GetVersionUsedInProject(extension);
                // Only the ASF version can be changed from this tab; extension rows only display
                // the version.
                versionComboBox.IsEnabled = false;
                stackPanel.Children.Add(versionLabel);
                stackPanel.Children.Add(versionComboBox);
            }
            VersionGroupStackPanel.Children.Add(stackPanel);
        }

        /// <summary>
        /// Loads the project into the selector, wires the selection handler, fills and preselects
        /// the versions, then replaces the items and selection with bindings to the model's
        /// AvailableVersions and SelectedVersion so later model changes reach the combo box.
        /// </summary>
        private void DoAsfHandling(ComboBox comboBox, IAsfVersionInfoSelectorControl asfVersionInfoSelectorControl)
        {
            var selectedProject = AsfModuleExplorerModel.Instance.SelectedProject;
            var project = selectedProject.Object as Microsoft.VisualStudio.Shell.Interop.IVsProject;

            asfVersionInfoSelectorControl.Load(project);
            // A new combo box is created on each refresh, and each one gets its own subscription
            // to the shared handler.
            comboBox.SelectionChanged += AsfVersionConversion.Instance.VersionSelecterComboBoxSelectionChanged;
            comboBox.ItemsSource = AsfVersionConversion.Instance.Model.AvailableVersions;
            asfVersionInfoSelectorControl.SelectVersionInProject(project);
  
            var selectedVersionBinding = new Binding("SelectedVersion")
            {
                Source = AsfVersionConversion.Instance.Model,
            };
            comboBox.SetBinding(Selector.SelectedItemProperty, selectedVersionBinding);

            var availableVersionListBinding = new Binding("AvailableVersions")
            {
                Source = AsfVersionConversion.Instance.Model,
            };
            comboBox.SetBinding(ItemsControl.ItemsSourceProperty, availableVersionListBinding);

            var triggerUpgradeBinding = new Binding("TriggerUpgrade")
            {
                Source = AsfVersionConversion.Instance.Model,
            };
            // The upgrade toggle's checked state follows the model's TriggerUpgrade property.
            this.triggerUpgrade.SetBinding(ToggleButton.IsCheckedProperty, triggerUpgradeBinding);
        }

        /// <summary>
        /// Invoke runs the assignment synchronously on this control's dispatcher thread; selecting
        /// the named project in the explorer reloads the tabs for it.
        /// </summary>
        private void Model_UpgradeTriggered(object sender, UpgradeTriggeredEventArgs e)
        {
            this.Dispatcher.Invoke((Action)(() =>
                {
                    ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = e.ProjectName;
                }));
        }

        private void onHelpRequest(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            AsfVersionConversion.Instance.OnHelpRequest(sender,canExecuteRoutedEventArgs);
        }

        /// <summary>
        /// Adds one entry per extension used in the project; Dictionary.Add throws if two
        /// extensions share the same Uuidref.
        /// </summary>
        private IDictionary<string, IEnumerable<AsfDistribution>> GetUsedExtensionModule()
        {
            Dictionary<string, IEnumerable<AsfDistribution>> usedExtensionModules = new Dictionary<string, IEnumerable<AsfDistribution>>();
            foreach (KeyValuePair<string, ProjectFrameworkConfigExtensionInfo> extension in _selectedProjectFrameworkConfig.ExtensionsUsed)
            {
                string uuid = extension.Value.Uuidref;
                IEnumerable<AsfDistribution> distribution = AsfDistributionManager.Instance.GetDifferentVersionOfSameContentId(uuid);
                usedExtensionModules.Add(uuid, distribution);
            }
            return usedExtensionModules;
        }

        /// <summary>
        /// Linear search over the project's extensions; the first matching Uuidref wins, and an
        /// empty string is returned when none matches.
        /// </summary>
        private string GetVersionUsedInProject(string distributionId)
        {
            string versionUsedInProject = string.Empty;
            foreach (KeyValuePair<string, ProjectFrameworkConfigExtensionInfo> extension in _selectedProjectFrameworkConfig.ExtensionsUsed)
            {
                ProjectFrameworkConfigExtensionInfo usedExtension = extension.Value;

                if (usedExtension.Uuidref == distributionId)
                {
                    versionUsedInProject = usedExtension.Version;
                    break;
                }
            }
            return versionUsedInProject;
        }

        /// <summary>
        /// A new AsfProject is built on every read from the currently selected project's node, so
        /// each use of the framework config below reflects the present selection.
        /// </summary>
        private AsfProject _selectedAsfProject 
        { 
            get
            {
                return new AsfProject(HostTabViewModel.HostModuleExplorerViewModel.SelectedProject.Object as Project.Management.AvrProjectNode);
            } 
        }

        private ProjectFrameworkConfig _selectedProjectFrameworkConfig
        {
            get
            {
                return _selectedAsfProject.GetProjectFrameworkConfig();
            }
        }
    }
}
