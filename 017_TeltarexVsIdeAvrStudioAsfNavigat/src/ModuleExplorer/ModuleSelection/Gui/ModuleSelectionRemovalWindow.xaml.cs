namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Imaging;

    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;

    using global::Asf.Service.Interface;

    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.PlatformUI;

    /// <summary>
    /// Interaction logic for ModuleSelectionRemovalWindow.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleSelectionRemovalWindow : DialogWindow
    {
        // Presenter for this control
        private IModuleSelectionWizardPresenter _presenter;

        // Module for removal
        private ModuleInfo _moduleForRemoval;

        // Images for the view
        private readonly BitmapImage _imageDependsOnModule;
        private readonly BitmapImage _imageDependencyModule;
        private readonly BitmapImage _imageDeleteModule;

        // Table containing module removal status
        private readonly IDictionary<string, ModuleInfoWithSelectionStatus> _moduleInfoWithSelectionRemovalStatusTable = new Dictionary<string, ModuleInfoWithSelectionStatus>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>
        /// Constructor for the ModuleSelectionRemovalWindow control
        /// </summary>
        public ModuleSelectionRemovalWindow()
        {
            this.InitializeComponent();

            // Load the images for the control
            this._imageDependsOnModule = new BitmapImage(new Uri("../../../Resources/DependsOnModule.png", UriKind.Relative));
            this._imageDependencyModule = new BitmapImage(new Uri("../../../Resources/DependencyModule.png", UriKind.Relative));
            this._imageDeleteModule = new BitmapImage(new Uri("../../../Resources/Delete.png", UriKind.Relative));
        }

        /// <summary>
        /// Initializes the view
        /// </summary>
        /// <param name="presenter">Presenter for this control</param>
        /// <param name="moduleForRemoval">Module to ve removed</param>
        public void Initialize(IModuleSelectionWizardPresenter presenter, ModuleInfo moduleForRemoval)
        {
            // Initialize must run before the window is shown. The Loaded handler reads both fields
            // to build the tree, and a missing presenter or module would throw there.
            this._presenter = presenter;
            this._moduleForRemoval = moduleForRemoval;
        }

        /// <summary>
        /// Gets the module removal tatus dictionary
        /// </summary>
        public IDictionary<string, ModuleInfoWithSelectionStatus> ModuleInfoWithRemovalSelectionStatusTable
        {
            get
            {
                // This table is filled only while the tree is built on Loaded. Read it after the
                // dialog closes, not before it is shown.
                return this._moduleInfoWithSelectionRemovalStatusTable;
            }
        }

        /// <summary>
        /// Handler for the "Loaded" event of the view
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Load the tree view
            this.LoadTreeView();
        }

        /// <summary>
        /// Loads the tree view
        /// </summary>
        private void LoadTreeView()
        {
            // Remove all the items from the tree
            this.TreeViewRemoveSelection.Items.Clear();

            // Add the top level module
            TreeViewItem treeViewItemModule = this.AddTopLevelModule();

            // Add children of the top level module(Aka modules that are upstream)
            this.AddChildrenOfTopLevelModule(treeViewItemModule);

            // Expand all the items in the treeview
            this.ExpandTreeViewItems();
        }

        /// <summary>
        /// Creates the module structure for the top level removal module
        /// </summary>
        /// <returns>The top level treeview item holding the module for removal</returns>
        private TreeViewItem AddTopLevelModule()
        {
            // Create a new item
            var treeViewItem = new TreeViewItem
                              {
                                      Header = this.GetTreeHeaderForModule(this._moduleForRemoval, true, false),
                                      Tag = new ModuleInfoWithSelectionStatus(this._moduleForRemoval, false)
                              };

            // Add the item to the tree
            this.TreeViewRemoveSelection.Items.Add(treeViewItem);

            // The top-level item carries a tag with status false, and the table gets no entry for
            // it. The module being removed is always handled separately by the caller.
            return treeViewItem;
        }

        /// <summary>
        /// Adds the children of the top level removal module
        /// </summary>
        /// <param name="treeViewItemModule">The treeview item for the top level module</param>
        private void AddChildrenOfTopLevelModule(TreeViewItem treeViewItemModule)
        {
            // Get the downstream modules of the actual module
            IEnumerable<ModuleInfo> downstreamModules = this._presenter.GetDependsOnModules(this._moduleForRemoval.ModuleId, this._moduleForRemoval.ModuleProxy.AsfDistribution.ContentId);

            // Create a new treeview item and add it
            foreach (ModuleInfo moduleInfo in downstreamModules)
            {
                // The root itself is not passed through AddModuleToTree, so the removability check
                // is never asked for the module against itself.
                this.AddModuleToTree(treeViewItemModule.Items, moduleInfo, false);
            }
        }

        /// <summary>
        /// Expands the tree view items
        /// </summary>
        private void ExpandTreeViewItems()
        {
            // Only the top-level items are expanded here, and nested items keep their default
            // state.
            foreach (TreeViewItem treeViewItem in this.TreeViewRemoveSelection.Items)
            {
                treeViewItem.IsExpanded = true;
            }
        }

        /// <summary>
        /// Adds a module to a tree ASF HierarchicalModule
        /// </summary>
        /// <param name="parentItemCollection">Parent item collection to which the removal module will be added</param>
        /// <param name="moduleInfo">Module to be added to the hierarchy</param>
        /// <param name="isTopLevelModule">Flag to indicate whether it is the top level module</param>
        private void AddModuleToTree(ItemCollection parentItemCollection, ModuleInfo moduleInfo, bool isTopLevelModule)
        {
            // Check whether module can be removed from selection
            bool canRemoveModuleFromSelection = this._presenter.CanModuleBeRemovedFromSelection(this._moduleForRemoval, moduleInfo);

            // Create a new treeview item and add it
            var treeViewItem = new TreeViewItem
                               {
                                       Header = this.GetTreeHeaderForModule(moduleInfo, isTopLevelModule, canRemoveModuleFromSelection),
                                       Tag = new ModuleInfoWithSelectionStatus(moduleInfo, isTopLevelModule)
                               };

            parentItemCollection.Add(treeViewItem);

            // Get the downstream modules of the actual module
            IEnumerable<ModuleInfo> downstreamModules = this._presenter.GetDependsOnModules(moduleInfo.ModuleId, moduleInfo.ModuleProxy.AsfDistribution.ContentId);
            foreach (ModuleInfo dependsOnModuleInfo in downstreamModules)
            {
                // The tree recurses through every dependent whether or not it can be removed, so
                // the whole chain of modules that depend on it is shown.
                this.AddModuleToTree(treeViewItem.Items, dependsOnModuleInfo, false);
            }
        }

        /// <summary>
        /// Gets the tree header for the module
        /// </summary>
        /// <param name="moduleInfo">Module for which the tree header needs to be created</param>
        /// <param name="isTopLevelModule">Flag to indicate whether the module is a top level module</param>
        /// <param name="canRemoveFromSelection">Flag to indicate whether the module can be removed from selection</param>
        /// <returns>Dock panel representing the tree view items</returns>
        private DockPanel GetTreeHeaderForModule(ModuleInfo moduleInfo, bool isTopLevelModule, bool canRemoveFromSelection)
        {
            // Create a new dock panel
            var dockPanel = new DockPanel { LastChildFill = false };

            // Get the image type
            BitmapImage img = isTopLevelModule ? this._imageDependsOnModule : canRemoveFromSelection ? this._imageDeleteModule : this._imageDependencyModule;

            // Add the image to ebbed into the dock panel
            var imageToBeAdded = new Image
                                 {
                                         Source = img,
                                         Width = 16,
                                         Height = 18,
                                         HorizontalAlignment = HorizontalAlignment.Left,
                                         VerticalAlignment = VerticalAlignment.Center,
                                         Margin = new Thickness(2, 2, 2, 2)
                                 };
            // Docking each part to the left with LastChildFill off keeps image, checkbox and label
            // in a row at their natural width.
            DockPanel.SetDock(imageToBeAdded, Dock.Left);
            dockPanel.Children.Add(imageToBeAdded);

            string labelToBeShown;

            // Check whether the module can be removed and add the appropriate label to it
            if (canRemoveFromSelection)
            {
                // A null module type is shown as empty parentheses, e.g. "Remove X ()", rather
                // than failing the format.
                labelToBeShown = string.Format("Remove {0} ({1})", moduleInfo.ModuleName, moduleInfo.ModuleType ?? string.Empty);

                // Tick the checkbox only if the module is independently selected for usage(Aka is already present in the available modules list)
                var moduleIdentifier = new ModuleIdentifier(moduleInfo.ModuleId, moduleInfo.ContentId);
                // The presenter is asked once per removable tree node, which means once per
                // occurrence in the tree, not once per distinct module.
                IDictionary<ModuleIdentifier, ModuleInfo> availableModuleListDictionary = this._presenter.GetAvailableModules(moduleInfo.ContentId);
                // A checkbox is offered only when the module is in the available list for its
                // content id. Other removable modules show the delete icon and label but have no
                // table entry, so the user cannot keep them.
                if (availableModuleListDictionary.ContainsKey(moduleIdentifier))
                {
                    var checkBox = new CheckBox
                                   {
                                           VerticalAlignment = VerticalAlignment.Center,
                                           Height = 18,
                                           Margin = new Thickness(2, 2, 2, 2),
                                           IsChecked = true
                                   };
                    checkBox.Tag = moduleInfo;

                    // Both events share one handler, so the table always follows the checkbox
                    // state in either direction.
                    checkBox.Checked += this.OnCheckedStatusChangedModuleRemoval;
                    checkBox.Unchecked += this.OnCheckedStatusChangedModuleRemoval;

                    // Add resources
                    checkBox.SetResourceReference(Control.ForegroundProperty, VsBrushes.ToolWindowTextKey);
                    checkBox.SetResourceReference(Control.BackgroundProperty, VsBrushes.ToolWindowBackgroundKey);

                    // The entry starts as true to match the initially ticked checkbox. Only
                    // modules that get a checkbox are recorded, so this table lists exactly the
                    // optional removals. Keys are module ids compared case-insensitively, so a
                    // module that appears in several branches shares one entry.
                    this._moduleInfoWithSelectionRemovalStatusTable[moduleInfo.ModuleId] = new ModuleInfoWithSelectionStatus(moduleInfo, true);
                    DockPanel.SetDock(checkBox, Dock.Left);
                    dockPanel.Children.Add(checkBox);
                }
            }
            else
            {
                labelToBeShown = string.Format("{0} ({1})", moduleInfo.ModuleName, moduleInfo.ModuleType ?? string.Empty);
            }

            // Add the text part
            var textBlock = new TextBlock
                            {
                                    VerticalAlignment = VerticalAlignment.Center,
                                    TextAlignment = TextAlignment.Left,
                                    Text = labelToBeShown,
                                    Height = 18,
                                    Margin = new Thickness(2, 2, 2, 2)
                            };

            // Add resources
            textBlock.SetResourceReference(Control.ForegroundProperty, VsBrushes.ToolWindowTextKey);

            DockPanel.SetDock(textBlock, Dock.Left);
            dockPanel.Children.Add(textBlock);

            // Set the tooltip
            dockPanel.ToolTip = this.GetToolTipForTreeViewItem(moduleInfo, isTopLevelModule, canRemoveFromSelection);

            return dockPanel;
        }

        /// <summary>
        /// Handler for the "Checked" event of the removal selection treeview
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCheckedStatusChangedModuleRemoval(object sender, RoutedEventArgs e)
        {
            var checkedValue = sender as CheckBox;
            if (checkedValue != null)
            {
                var moduleInfo = checkedValue.Tag as ModuleInfo;
                ModuleInfoWithSelectionStatus moduleInfoWithSelectionStatus;
                // Checkboxes are only created together with a table entry, so the lookup should
                // succeed. The guard still ignores a sender whose tag is not a ModuleInfo.
                if (moduleInfo != null && this._moduleInfoWithSelectionRemovalStatusTable.TryGetValue(moduleInfo.ModuleId, out moduleInfoWithSelectionStatus))
                {
                    // An indeterminate (null) state counts as unchecked, so the module is
                    // retained.
                    moduleInfoWithSelectionStatus.CanRemoveFromSelection = checkedValue.IsChecked != null && checkedValue.IsChecked.Value;
                }
            }
        }

        /// <summary>
        /// Gets the tool tip for the tree at the moment
        /// </summary>
        /// <param name="moduleInfo">Module for which the tool tip is needed</param>
        /// <param name="isTopLevelModule">Flag to indicate whether the module is top level</param>
        /// <param name="canRemoveModuleFromSelection">Flag to indicate whether the module can be removed from selection</param>
        /// <returns>Tool tip for the item</returns>
        private string GetToolTipForTreeViewItem(ModuleInfo moduleInfo, bool isTopLevelModule, bool canRemoveModuleFromSelection)
        {
            // Create the dock panel
            var dockPanel = new DockPanel { Width = 220 };

            string toolTip;

            // Add the removal tool tip
            if (isTopLevelModule)
            {
                var toolTipTextBuilder = new System.Text.StringBuilder();
                toolTipTextBuilder.AppendLine(string.Format("Module '{0}' selected for removal.", moduleInfo.ModuleName));
                toolTipTextBuilder.AppendLine("Uncheck any module dependencies that must be retained in the selected modules list.");
                toolTip = toolTipTextBuilder.ToString();
            }

                // Check whether module can be deleted from selection
            else if (canRemoveModuleFromSelection)
            {
                var toolTipTextBuilder = new System.Text.StringBuilder();
                toolTipTextBuilder.AppendLine(string.Format("Dependency module '{0}' will also be removed.", moduleInfo.ModuleName));
                toolTipTextBuilder.AppendLine("Uncheck if it must be retained in the selected modules list.");
                toolTip = toolTipTextBuilder.ToString();
            }
            else
            {
                var toolTipTextBuilder = new System.Text.StringBuilder();
                toolTipTextBuilder.AppendLine(string.Format("Module '{0}' cannot be removed.", moduleInfo.ModuleName));

                bool independentSelection;
                // independentSelection reports whether the user selected this module directly,
                // apart from its role as a dependency. Either reason, or both, may be listed as a
                // reason to keep it.
                IDictionary<string, ModuleInfo> selectedModulesDependency = this._presenter.GetModuleRemovalDependencies(this._moduleForRemoval.ModuleId, moduleInfo, out independentSelection);

                if (independentSelection)
                {
                    toolTipTextBuilder.AppendLine(string.Format("'{0}' exists as an independent selection in the list of selected modules.", moduleInfo.ModuleName));
                }

                // With no selected dependents, the tooltip may hold only the "cannot be removed"
                // line, or that line plus the independent-selection line.
                if (selectedModulesDependency.Count > 0)
                {
                    toolTipTextBuilder.AppendLine("The following selected modules depend on it:");

                    int dependentCounter = 0;
                    foreach (ModuleInfo selectedModuleInfo in selectedModulesDependency.Values)
                    {
                        // Numbering starts at 1, so two dependents produce "1. A" and "2. B", in
                        // the dictionary's enumeration order.
                        toolTipTextBuilder.AppendLine(string.Format("{0}. {1}", ++dependentCounter, selectedModuleInfo.ModuleName));
                    }
                }

                toolTip = toolTipTextBuilder.ToString();
            }

            // Create the tool tip for displaying in the browse window
            var textBlock = new TextBlock
                            {
                                    VerticalAlignment = VerticalAlignment.Center,
                                    TextAlignment = TextAlignment.Left,
                                    TextWrapping = TextWrapping.Wrap,
                                    Width = 200,
                                    Margin = new Thickness(2, 2, 2, 2),
                                    Text = toolTip
                            };
            DockPanel.SetDock(textBlock, Dock.Left);

            // Add text block to dockpanel
            dockPanel.Children.Add(textBlock);

            // The string is returned and used as the item's tooltip.
            return toolTip;
        }

        /// <summary>
        /// Handler for the "OK" button click event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnOkButtonClicked(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes the modal dialog, and ShowModal returns true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Handler for the "Cancel" button click event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCancelButtonClicked(object sender, RoutedEventArgs e)
        {
            // The Cancel button also has IsCancel, so Escape ends with the same result. The caller
            // treats false as "leave the selection unchanged".
            this.DialogResult = false;
        }
    }
}
