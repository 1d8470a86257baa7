/*
 * Shows the modules explicitly selected in the module selection wizard as a WPF tree, with each
 * top-level module's dependency modules nested recursively beneath it. The tree is rebuilt from
 * the presenter whenever the presenter asks for a refresh or a configuration combo box changes.
 * Each rebuild clears all items, so the module just reconfigured, and the top-level module it sits
 * under, is kept in a field and used to re-expand the path to it. Changing a configuration updates
 * the module's proxy, marks whether it now differs from the project's framework config, rebuilds
 * the tree and raises ModuleConfigurationChanged. Nothing is built until Initialize supplies the
 * presenter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils;
using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;
using Microsoft.VisualStudio.Shell;
using Asf.Service.Interface;
using Asf.Service.Interface.Events;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    /// <summary>
    /// Interaction logic for SelectedModulesControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class SelectedModulesControl : UserControl
    {
        /// <summary>
        /// Source of the selected modules, their dependencies and the project; assigned by
        /// Initialize.
        /// </summary>
        private IModuleSelectionWizardPresenter _presenter;
        /// <summary>
        /// Guards RefreshTreeView so no tree is built before a presenter exists.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Dirty flag read by DisplaySelectedModulesTreeView, which rebuilds only while it is set
        /// and clears it afterwards.
        /// </summary>
        private bool _refreshSelectedModulesTree = true;
        /// <summary>
        /// Loaded once in the constructor and shared by every header: this one for top-level
        /// modules, the next for dependency modules.
        /// </summary>
        private readonly BitmapImage _imageDependsOnModule;
        private readonly BitmapImage _imageDependencyModule;
        /// <summary>
        /// Remembers which module was just reconfigured and under which top-level module, so the
        /// following rebuild can expand the path to it; both members are cleared once the matching
        /// top-level item has been rebuilt.
        /// </summary>
        private ModuleInfoAndTopLevelItem _configuredItem = new ModuleInfoAndTopLevelItem();
        private ModuleInfo _selectedModuleInfo;
        /// <summary>
        /// Set for each top-level module before its subtree is built, so GetTreeHeaderForModule can
        /// record the owning top-level module in each combo box's tag.
        /// </summary>
        private ModuleInfo _currentTopLevelModule;

        /// <summary>
        /// Cached on every load and selection change; null when no tree item is selected.
        /// </summary>
        public ModuleInfo SelectedModuleInfo
        {
            get { return _selectedModuleInfo; }
        }

        /// <summary>
        /// Raised when the selected tree item changes so that the remove button can be enabled or disabled.
        /// </summary>
        public event EventHandler<EventArgs> CanRemoveButtonEnable;

        public SelectedModulesControl()
        {   InitializeComponent();

            _imageDependsOnModule = GetImage(@"Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.asftoplevelmodule.ico");
            _imageDependencyModule = GetImage(@"Teltarex.VsIde.AvrStudio.Asf.Navigator.Resources.asfdepmodule.ico");
        }

        private static BitmapImage GetImage(string imagePath)
        {
            var image = new BitmapImage();
            
            // The stream is closed right after EndInit; the image is cached on load, so it is fully
            // loaded at that point.
            var stream = typeof (SelectedModulesControl).Assembly.GetManifestResourceStream(imagePath);
            // The stream is closed in finally even if BeginInit or EndInit throws.
            try
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            finally
            {
                if(stream != null)
                {
                    stream.Close();
                }
            }
            
            return image;
        }

        /// <summary>
        /// Subscribes to the presenter's refresh requests and builds the tree at once; refreshes
        /// requested before this call do nothing.
        /// </summary>
        public void Initialize(IModuleSelectionWizardPresenter presenter)
        {
            _presenter = presenter;
            _initialized = true;
            _presenter.ModulesRefreshRequired += OnModulesRefreshRequired;
            
            RefreshTreeView();
        }

        public event EventHandler<ModuleInfoEventArgs> SelectedModuleChanged;

        /// <summary>
        /// Attaches a drag manager only when the type is TreeView; any other type is ignored.
        /// </summary>
        public void InitializeDragManager(Type type, IDataProvider dragDropProvider)
        {
            if (type == typeof(TreeView))
            {
                new DragManager(TreeViewSelectedModules, dragDropProvider);
            }
        }

        /// <summary>
        /// Attaches a drop manager only when the type is TreeView; any other type is ignored.
        /// </summary>
        public void InitializeDropManager(Type type, IDataConsumer dragDropConsumer)
        {
            if (type == typeof(TreeView))
            {
                new DropManager(TreeViewSelectedModules, dragDropConsumer);
            }
        }

        private void OnModulesRefreshRequired(object sender, ModuleSelectionChangedEventArgs e)
        {
            RefreshTreeView();
        }

        /// <summary>
        /// Sets the dirty flag before loading, so LoadTreeView always rebuilds rather than reusing
        /// the current items.
        /// </summary>
        private void RefreshTreeView()
        {
            if (_initialized)
            {
                _refreshSelectedModulesTree = true;
                LoadTreeView();
            }
        }

        /// <summary>
        /// A rebuild discards the old items and their selection, so the remove-button state and the
        /// cached selected module are recomputed right after it. The event passes null for its
        /// EventArgs.
        /// </summary>
        private void LoadTreeView()
        {
            DisplaySelectedModulesTreeView();
            if (CanRemoveButtonEnable != null)
            {
                CanRemoveButtonEnable(this, null);
            }
            _selectedModuleInfo = GetSelectedModuleInfo();
        }

        private void DisplaySelectedModulesTreeView()
        {
            if (_refreshSelectedModulesTree)
            {
                LoadSelectedModulesTree();
                _refreshSelectedModulesTree = false;
            }
        }

        private void LoadSelectedModulesTree()
        {
            //passing empty string to get only explicitly selected modules.
            var selectedModules = _presenter.GetSelectedModules(string.Empty);
            // Clearing first means every refresh rebuilds the whole tree from the presenter's
            // current selection.
            TreeViewSelectedModules.Items.Clear();
            foreach (var selectedModule in selectedModules.Values)
            {
                _currentTopLevelModule = selectedModule;
                AddSelectedModuleToTree(TreeViewSelectedModules.Items, selectedModule, true);
            }
        }

        //This method traverses the dependency tree and adds each item into the tree.
        private void AddSelectedModuleToTree(ItemCollection parentItemCollection, ModuleInfo moduleInfo, bool isTopLevelModule)
        {
            if (moduleInfo.ModuleProxy.IsHidden)
            {
                return;
            }

            var treeItem = new TreeViewItem
                               {
                                   Header = GetTreeHeaderForModule(moduleInfo, isTopLevelModule),
                                   Tag = new ModuleInfoWithSelectionStatus(moduleInfo, isTopLevelModule)
                               };
            treeItem.Selected += TreeViewItemModuleSelected;
            parentItemCollection.Add(treeItem);

            // Dependencies are added as children after the item is in the tree, recursing with
            // isTopLevelModule false.
            var dependencies = _presenter.GetDependsOnModules(moduleInfo.ModuleId, moduleInfo.ModuleProxy.AsfDistribution.ContentId);
            foreach (var dependentModule in dependencies)
            {
                AddSelectedModuleToTree(treeItem.Items, dependentModule, false);
            }

            if (isTopLevelModule)
            {
                if (_configuredItem.TopLevelItem != null && _configuredItem.TopLevelItem.ModuleId == moduleInfo.ModuleId)
                {
                    // Reference comparison: when the configured module is the top-level object
                    // itself, nothing below it needs expanding.
                    if (_configuredItem.TopLevelItem != _configuredItem.ModuleConfigured && ExpandTreeViewItem(treeItem))
                    {
                        treeItem.IsExpanded = true;
                    }
                    // Cleared so later rebuilds do not expand this path again.
                    _configuredItem.TopLevelItem = null;
                    _configuredItem.ModuleConfigured = null;
                }
            }
        }

        /// <summary>
        /// Every item has this handler and Selected bubbles up through ancestor items, so the
        /// IsSelected check makes sure only the header of the item actually selected is changed.
        /// </summary>
        private void TreeViewItemModuleSelected(object sender, RoutedEventArgs e)
        {
            var treeViewItem = sender as TreeViewItem;
            if (treeViewItem == null)
            {
                return;
            }

            var content = treeViewItem.Header as DockPanel;
            if (treeViewItem.IsSelected && content != null)
            {
                content.SetResourceReference(Control.BackgroundProperty, Brushes.Blue);
            }
        }

        /// <summary>
        /// Depth-first search by ModuleId for the reconfigured module. It returns true if this item
        /// or any descendant matches, and sets IsExpanded on each ancestor along the way, but not
        /// on the matching item itself.
        /// </summary>
        private bool ExpandTreeViewItem(TreeViewItem treeViewItem)
        {
            var module = (treeViewItem.Tag as ModuleInfoWithSelectionStatus).ModuleInfo;

            if (module != null && _configuredItem.ModuleConfigured != null && module.ModuleId == _configuredItem.ModuleConfigured.ModuleId)
            {
                return true;
            }

            foreach (var item in treeViewItem.Items)
            {
                if (ExpandTreeViewItem(item as TreeViewItem))
                {
                    treeViewItem.IsExpanded = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the header from left to right: an icon, then "Name (Type)" (for example "Uart
        /// (driver)", or "Uart ()" when ModuleType is null), then a configuration combo box for
        /// modules with options. Modules with ChangesApplied are shown italic and green; all others
        /// use the theme's tool window text colour.
        /// </summary>
        private DockPanel GetTreeHeaderForModule(ModuleInfo moduleInfo, bool isTopLevelModule)
        {
            var dockPanel = new DockPanel { LastChildFill = false };

            var image = isTopLevelModule ? _imageDependsOnModule : _imageDependencyModule;

            var toplevelImage = new Image
                                    {
                                        Source = image,
                                        Width = 16,
                                        Height = 18,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center,
                                        Margin = new Thickness(2, 2, 2, 2)
                                    };

            DockPanel.SetDock(toplevelImage, Dock.Left);
            dockPanel.Children.Add(toplevelImage);

            string moduleNameWithChanges = string.Format("{0} ({1})", moduleInfo.ModuleName, moduleInfo.ModuleType ?? string.Empty);
            var textBlock = new TextBlock
                                {
                                    VerticalAlignment = VerticalAlignment.Center,
                                    TextAlignment = TextAlignment.Left,
                                    Text = moduleNameWithChanges,
                                    Height = 18,
                                    Margin = new Thickness(2, 2, 2, 2),
                                    FontStyle = moduleInfo.ChangesApplied ? FontStyles.Italic : FontStyles.Normal
                                };
            if (moduleInfo.ChangesApplied)
            {
                textBlock.Foreground = Brushes.Green;
            }
            else
            {
                textBlock.SetResourceReference(Control.ForegroundProperty, VsBrushes.ToolWindowTextKey);
            }

            DockPanel.SetDock(textBlock, Dock.Left);
            dockPanel.Children.Add(textBlock);

            if (moduleInfo.ModuleProxy.HasOptions)
            {
                // The tag lets the change handler know both the module and the top-level module
                // whose subtree must be re-expanded after the rebuild.
                var oModuleInfoConfigItem = new ModuleInfoAndTopLevelItem { ModuleConfigured = moduleInfo, TopLevelItem = _currentTopLevelModule };
                var combobox = new ComboBox
                                   {
                                       VerticalAlignment = VerticalAlignment.Center,
                                       Height = 21,
                                       Margin = new Thickness(1, 1, 1, 1),
                                       Tag = oModuleInfoConfigItem
                                   };

                moduleInfo.ModuleProxy.Configurations.ForEach(nonDefaultEnum => combobox.Items.Add(nonDefaultEnum));

                // The current configuration is kept if it is one of the listed choices; otherwise
                // the first entry is chosen. That choice is then written back to the proxy, so the
                // proxy holds the value the box shows.
                if (moduleInfo.ModuleProxy.Configurations.Contains(moduleInfo.ModuleProxy.CurrentConfiguration))
                {
                    combobox.SelectedItem = moduleInfo.ModuleProxy.CurrentConfiguration;
                }
                else
                {
                    combobox.SelectedIndex = 0;
                }
                moduleInfo.ModuleProxy.CurrentConfiguration = combobox.SelectedItem.ToString();
                // The handler is attached only after the initial selection, so filling in the box
                // does not trigger a configuration change.
                combobox.SelectionChanged += OnComboModuleSelectionValueChanged;

                DockPanel.SetDock(combobox, Dock.Left);
                dockPanel.Children.Add(combobox);

                combobox.EndInit();
            }

            return dockPanel;
        }

        /// <summary>
        /// Items that are not strings are ignored. ModuleValue is always updated, but the rest runs
        /// only when the choice differs from the proxy's current configuration. _configuredItem and
        /// ChangesApplied are set before the rebuild so the new tree is expanded and styled
        /// correctly, and the event is raised after it.
        /// </summary>
        private void OnComboModuleSelectionValueChanged(object sender, SelectionChangedEventArgs e)
        {
            var cb = sender as ComboBox;
            if (cb == null)
            {
                return;
            }

            var oItemConfig = cb.Tag as ModuleInfoAndTopLevelItem;
            if (oItemConfig == null)
            {
                return;
            }

            var oModuleInfo = oItemConfig.ModuleConfigured;
            if (oModuleInfo == null)
            {
                return;
            }

            var strSelectedItem = cb.SelectedItem as string;
            if (strSelectedItem != null)
            {
                oModuleInfo.ModuleValue = strSelectedItem;

                if (oModuleInfo.ModuleProxy.CurrentConfiguration != strSelectedItem)
                {
                    _configuredItem.TopLevelItem = oItemConfig.TopLevelItem;
                    _configuredItem.ModuleConfigured = oModuleInfo;
                    oModuleInfo.ModuleProxy.CurrentConfiguration = strSelectedItem;
                    oModuleInfo.ChangesApplied = IsModuleConfigChanged(oModuleInfo);
                    RefreshTreeView();

                    if (ModuleConfigurationChanged != null)
                    {
                        var args = new ModuleSelectionEventArgs(oModuleInfo, ModuleEventType.ConfigurationChange);
                        ModuleConfigurationChanged(this, args);
                    }
                }
            }
        }

        public event EventHandler<ModuleSelectionEventArgs> ModuleConfigurationChanged;

        /// <summary>
        /// Returns false when the project's framework config already holds the chosen value, and
        /// true otherwise or if reading the config throws. The first check uses the SelectedOptions
        /// entry for the module: if its ConfigValue is "x" and ModuleValue is "x", the result is
        /// false. Otherwise the ConfigurationInfo entries from the same distribution (ContentId
        /// compared ignoring case) are scanned for one whose key maps to this module and whose Val
        /// equals ModuleValue.
        /// </summary>
        private bool IsModuleConfigChanged(ModuleInfo moduleInfo)
        {
            try
            {
                var prjFramworkconfig = new AsfProject(_presenter.Project.Object as AvrProjectNode).GetProjectFrameworkConfig();
                if (prjFramworkconfig.SelectedOptions.ContainsKey(moduleInfo.ModuleId))
                {
                    var assignDataToModuleActionItem = prjFramworkconfig.SelectedOptions[moduleInfo.ModuleId];
                    if (!string.IsNullOrEmpty(assignDataToModuleActionItem.ConfigValue))
                    {
                        if (assignDataToModuleActionItem.ConfigValue == moduleInfo.ModuleValue)
                            return false;
                    }
                }

                var allModules = _presenter.GetAllModulesInDistribution(moduleInfo.ModuleProxy.AsfDistribution.ContentId);

                string contentId = moduleInfo.ModuleProxy.AsfDistribution.ContentId;
                foreach (var configurationInfo in prjFramworkconfig.ConfigurationInfo)
                {
                    if (!string.IsNullOrEmpty(configurationInfo.Value.Key))
                    {
                        if (contentId.Equals(configurationInfo.Value.ContentId, StringComparison.InvariantCultureIgnoreCase))
                        {
                            var moduleFromConfig = GetModuleFromConfigKey(configurationInfo.Value.Key, allModules);
                            if (moduleFromConfig != null)
                            {
                                if (moduleFromConfig.Id.Equals(moduleInfo.ModuleId, StringComparison.InvariantCultureIgnoreCase)
                                    && configurationInfo.Value.Val == moduleInfo.ModuleValue)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return true;
            }
            return true;
        }

        /// <summary>
        /// Returns the first module whose ConfigKey matches the key ignoring case, skipping modules
        /// without a ConfigKey, or null if none match.
        /// </summary>
        private Module GetModuleFromConfigKey(string key, IEnumerable<KeyValuePair<string, Module>> allModules)
        {
            foreach (var module in allModules)
            {
                if (module.Value.ConfigKey != null && module.Value.ConfigKey.Equals(key, StringComparison.InvariantCultureIgnoreCase))
                {
                    return module.Value;
                }
            }
            return null;
        }

        private void TreeViewSelectedModulesSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            HandleModuleSelectionChanged();
        }

        /// <summary>
        /// The remove-button event is raised first, then the cache is updated, then
        /// SelectedModuleChanged is raised with the new module, which is null when nothing is
        /// selected.
        /// </summary>
        private void HandleModuleSelectionChanged()
        {
            if (CanRemoveButtonEnable != null)
            {
                CanRemoveButtonEnable(this, null);
            }
            _selectedModuleInfo = GetSelectedModuleInfo();
            RaiseSelectedModuleChangedEvent();
        }

        private void RaiseSelectedModuleChangedEvent()
        {
            if (SelectedModuleChanged != null)
            {
                SelectedModuleChanged(this, new ModuleInfoEventArgs(_selectedModuleInfo));
            }
        }

        /// <summary>
        /// Returns whether the module of the selected TreeViewItem can be removed from the selection.
        /// </summary>
        /// <remarks>Returns false if no TreeViewItem is selected.</remarks>
        public bool IsTopLevelModuleSelected()
        {
            // Also false when the selected item's Tag is not a ModuleInfoWithSelectionStatus.
            bool moduleModuleIsSelected = false;
            if (TreeViewSelectedModules.SelectedItem != null)
            {
                var treeViewItem = TreeViewSelectedModules.SelectedItem as TreeViewItem;
                if (treeViewItem != null)
                {
                    var selectedInfo = treeViewItem.Tag as ModuleInfoWithSelectionStatus;
                    if (selectedInfo != null)
                    {
                        moduleModuleIsSelected = selectedInfo.CanRemoveFromSelection;
                    }
                }
            }
            return moduleModuleIsSelected;
        }

        private ModuleInfo GetSelectedModuleInfo()
        {
            ModuleInfo returnModuleInfo=null;
            if (TreeViewSelectedModules.SelectedItem != null)
            {
                var treeViewItem = TreeViewSelectedModules.SelectedItem as TreeViewItem;
                if ( treeViewItem != null)
                {
                    var selectedInfo= treeViewItem.Tag as ModuleInfoWithSelectionStatus;
                    if (selectedInfo != null)
                    {
                        returnModuleInfo = selectedInfo.ModuleInfo;
                    }
                }
            }
            return returnModuleInfo;
        }

        /// <summary>
        /// Raises SelectedModuleChanged again when the tree regains focus without a selection
        /// change, so listeners get the current module back; nothing is raised when none is cached.
        /// </summary>
        private void TreeViewSelectedModules_GotFocus(object sender, RoutedEventArgs e)
        {
            if(_selectedModuleInfo != null)
            {
                RaiseSelectedModuleChangedEvent();
            }
        }
      
    }

    /// <summary>
    /// Pairs a configured module with the top-level module it appears under. It serves both as a
    /// combo box's Tag and as the remembered state in _configuredItem.
    /// </summary>
    public class ModuleInfoAndTopLevelItem
    {
        public ModuleInfo ModuleConfigured { get; set; }
        public ModuleInfo TopLevelItem { get; set; }
    }
}
