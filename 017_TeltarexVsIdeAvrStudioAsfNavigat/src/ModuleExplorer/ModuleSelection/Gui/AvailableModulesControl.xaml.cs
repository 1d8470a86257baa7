using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Teltarex.Studio.Services;

using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Logging;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.DataModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.View;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

using Teltarex.VsIde.AvrStudio.Utils.DragAndDrop.Framework;

using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    /// <summary>
    /// Interaction logic for AvailableModulesControl.xaml
    /// </summary>
    [global::Asf.Service.Interface.ExcludeFromCoverage]
    public partial class AvailableModulesControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Set once by Initialize; every later handler reads the project and refresh events through
        /// it, so none of them may run before Initialize.
        /// </summary>
        private IModuleSelectionWizardPresenter _presenter;

        /// <summary>
        /// Changes only when a parent node is selected, so it stays on the owning module while a
        /// child item under it is selected.
        /// </summary>
        private ModuleInfo _selectedModuleInfo;
        /// <summary>
        /// Follows every selection, parent or child, and is raised again when the tree view gets
        /// focus.
        /// </summary>
        private ModuleInfo _currentSelectedModuleInfo;

        private AvailableModulesTreeViewModel _availableModulesTreeViewModel;

        /// <summary>
        /// Maps each extension combo text back to its distribution content id; the combo text is
        /// the lookup key, so two distributions with the same org, short name and version text
        /// would share one entry.
        /// </summary>
        private Dictionary<string, string> _mapItemtoContentId = new Dictionary<string, string>();

        private string _selectedExtension = string.Empty;

        #region Construction

        /// <summary>
        /// Constructor
        /// </summary>
        public AvailableModulesControl()
        {
            // Initialize common items
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets AvailableModulesTreeViewModel
        /// </summary>
        public AvailableModulesTreeViewModel AvailableModulesTreeViewModel
        {
            get { return _availableModulesTreeViewModel; }
            // Raises PropertyChanged, but InitAvailableModulesTreeView writes the field directly,
            // so replacing the view model there sends no notification.
            set { _availableModulesTreeViewModel = value; OnPropertyChanged("AvailableModulesTreeViewModel"); }
        }



        #endregion

        #region Public Methods

        /// <summary>
        /// Initialize the available modules view
        /// </summary>
        /// <param name="presenter">IModuleSelectionWizardPresenter</param>
        public void Initialize(IModuleSelectionWizardPresenter presenter)
        {
            // The presenter must be stored first, because filling both combos reads its project.
            _presenter = presenter;
            // Initialize combo box with module types
            InitializeComboBoxWithModuleTypes();

            // Subscribed after the combo is filled, so selecting the first type during setup does
            // not reach the view model, which does not exist yet.
            ComboFilterModuleType.SelectionChanged += ComboFilterModuleTypeSelectionChanged;

            // Cleared so InitializeAvailableExtensions picks the default framework content id
            // again.
            _selectedExtension = string.Empty;

            InitializeAvailableExtensions();

            // Subscribed after filling for the same reason: the initial SelectedItem set must not
            // reload modules before the tree view model is built.
            ComboFilterExtension.SelectionChanged += ComboFilterExtension_SelectionChanged;

            _presenter.ModulesRefreshRequired += new EventHandler<ModuleSelectionChangedEventArgs>(OnModulesRefreshRequired);
            // Initialize available modules tree view
            InitAvailableModulesTreeView();

            // Load data
            LoadAvailableModuleTreeViewData();

            // Update enabled of addbutton after load
            if (CanAddButtonEnable != null)

            {
                // A null argument means no tree item is selected, so the add button can be updated
                // before the user picks anything.
                CanAddButtonEnable(this, null);
            }
            InitializeAutomation();
        }



        private void ComboFilterExtension_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = e.AddedItems;

            if (selectedItems.Count > 0)
            {
                string selectedItem = selectedItems[0] as string;
                if (!string.IsNullOrEmpty(selectedItem))
                {
                    // Throws KeyNotFoundException if the text was never added to the map; the map
                    // and combo items are rebuilt together, so this relies on that staying true.
                    string contentId = _mapItemtoContentId[selectedItem];
                    _availableModulesTreeViewModel.Filter.ContentId = contentId;
                    _selectedExtension = selectedItem;
                }
            }
            // Runs even when the selection was cleared, reloading with the previous content id.
            LoadModules();
        }

        private void InitializeAutomation()
        {
            AsfModuleExplorerAutomation.Instance.AvailableModulesTreeViewModel = _availableModulesTreeViewModel;
        }

        /// <summary>
        /// Initialize available modules tree view
        /// </summary>
        private void InitAvailableModulesTreeView()
        {
            // Defaults are used on first build: no search term, no type, and the framework content
            // id.
            string currentSearchTerm = string.Empty;
            string currentSearchType = string.Empty;
            string currentContentId = GlobalNames.AsfContentId;
            bool isold = false;
            // On a rebuild the previous filter is kept so the user's search and type choice
            // survive.
            if (_availableModulesTreeViewModel != null)
            {
                //  Get the last available modules search term
                currentSearchTerm = _availableModulesTreeViewModel.Filter.SearchTerm;
                // Get the last available modules module type
                currentSearchType = _availableModulesTreeViewModel.Filter.ModuleType;
                currentContentId = _availableModulesTreeViewModel.Filter.ContentId;
                isold = true;
            }
            _availableModulesTreeViewModel = new AvailableModulesTreeViewModel(_presenter);
            if (isold)
            {
                _availableModulesTreeViewModel.Filter.SearchTerm = currentSearchTerm;
                _availableModulesTreeViewModel.Filter.ModuleType = currentSearchType;

            }
            // Applied in both cases; the new view model always gets the content id, the default
            // one on first build.
            _availableModulesTreeViewModel.Filter.ContentId = currentContentId;
            _availableModulesTreeViewModel.SelectedItemChangedEvent += AvailableModulesTreeViewSelectedItemChangedEvent;
            // Binds through the property so the view reads the same instance that the field now
            // holds.
            ctrlAvailableModulesTreeView.DataContext = AvailableModulesTreeViewModel;
        }

        /// <summary>
        /// Load available module tree view data
        /// </summary>
        private void LoadAvailableModuleTreeViewData()
        {
            if (_availableModulesTreeViewModel != null)
            {
                // Refresh applies the current filter, so the filter must be set before this is
                // called.
                _availableModulesTreeViewModel.RefreshModules();
                // Enable or disable add button
                if (_availableModulesTreeViewModel.ModuleNodes == null ||
                    _availableModulesTreeViewModel.ModuleNodes.Count <= 0)
                    if (CanAddButtonEnable != null)
                    {
                        // Also fires only when the result is empty, with a null item, so the add
                        // button is updated when nothing is left to add.
                        CanAddButtonEnable(this, null);
                    }
            }
        }

        /// <summary>
        /// Handle selected item changed event of available modules' tree view
        /// </summary>
        /// <param name="sender">Object sender of event</param>
        /// <param name="treeViewItem">AvailableModulesTreeViewEventArgs</param>
        private void AvailableModulesTreeViewSelectedItemChangedEvent(object sender, AvailableModulesTreeViewEventArgs treeViewItem)
        {
            // A null argument carries no module, so the selection fields stay unchanged.
            if (treeViewItem == null) return;

            if (treeViewItem.IsParent)
            {
                _selectedModuleInfo = treeViewItem.ModuleInfo;
            }

            _currentSelectedModuleInfo = treeViewItem.ModuleInfo;
            // Raised for child items too, while SelectedModuleInfo only tracks parents.
            RaiseSelectedModuleChangedEvent(treeViewItem.ModuleInfo);

            // Enable or disable add button
            if (CanAddButtonEnable != null)
            {
                CanAddButtonEnable(this, treeViewItem);
            }
        }

        /// <summary>
        /// Gets selected <see cref="ModuleInfo"/> from tree view.
        /// </summary>
        public ModuleInfo SelectedModuleInfo
        {
            get { return _selectedModuleInfo; }
        }

        /// <summary>
        /// SelectedModuleInfoChanged event handler. This event is triggered when the selection changed.
        /// </summary>
        public event EventHandler<ModuleInfoEventArgs> SelectedModuleChanged;

        /// <summary>
        /// Event triggered when Add button need to be Enabled or Disabled
        /// </summary>
        public event EventHandler<AvailableModulesTreeViewEventArgs> CanAddButtonEnable;

        /// <summary>
        /// Initialize drag manager for given control. Will be called by the project Custom wizard completion page
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dragDropProvider"></param>
        public void InitializeDragManager(Type type, IDataProvider dragDropProvider)
        {
            if (type == typeof(TreeView))
            {
                // The manager is not kept in a field; its lifetime depends on what it attaches to
                // the tree.
                new DragManager(this.ctrlAvailableModulesTreeView.AvailableModulesTree, dragDropProvider);
            }
        }


        /// <summary>
        /// Initialize drop manager for given control. Will be called by the project Custom wizard completion page
        /// </summary>
        /// <param name="type"></param>
        /// <param name="dragDropConsumer"></param>
        public void InitializeDropManager(Type type, IDataConsumer dragDropConsumer)
        {
            if (type == typeof(TreeView))
            {
                new DropManager(this.ctrlAvailableModulesTreeView.AvailableModulesTree, dragDropConsumer);
            }
        }

        /// <summary>
        /// Set focus to the Search Textbox
        /// </summary>
        public void SetFocusToSearchTextBox()
        {
            this.ModuleSearchTextbox.Focus();
        }


        #endregion

        #region Events Binding

        private readonly static string[] AvailableModuleTypes = {
                "All",
                "Drivers",
                "Components",
                "Services"
        };

        private readonly static string[] AvailableModuleTypesForFdk = {
                "All",
                "Drivers",
                "Components",
                "Services",
                "Application",
                "Build-specific",
                "Library"
        };

        #endregion

        #region Private Methods

        /// <summary>
        /// Searched for available frameworks.
        /// </summary>
        private void InitializeAvailableExtensions()
        {
            // Cleared together with the combo items so stale texts cannot map to old content ids.
            _mapItemtoContentId.Clear();

            if (ComboFilterExtension.Items.Count > 0)
            {
                ComboFilterExtension.Items.Clear();
            }

            var distributions = _presenter.Project.GetProject().GetDistributionsForProject();
            foreach (var distribution in distributions)
            {
                var modules = distribution.GetModules(_presenter.Project.GetDeviceName(), _presenter.Project.GetToolchain(), _presenter.Project);
                // Distributions with no module for this device and toolchain are left out of the
                // combo.
                if (modules.Count() <= 0)
                {
                    continue;
                }
                // Example of the text built: Org "X", ShortName "Y", version "1.2" gives "X
                // Y(1.2)".
                string extension = String.Format("{0} {1}({2})", distribution.Org, distribution.ShortName, distribution.DisplayVersionText);
                ComboFilterExtension.Items.Add(extension);
                _mapItemtoContentId[extension] = distribution.ContentId;
                // Only the first match is taken as default, and only when nothing was selected
                // before.
                if (string.IsNullOrEmpty(_selectedExtension))
                {
                    if (distribution.ContentId == GlobalNames.AsfContentId)
                    {
                        _selectedExtension = extension;
                    }
                }

            }

            // If the earlier selection is gone after a refresh, the combo is left without a
            // selection.
            if (ComboFilterExtension.Items.Contains(_selectedExtension))
            {
                ComboFilterExtension.SelectedItem = _selectedExtension;
            }
        }

        /// <summary>
        /// Initialize combo box with module types.
        /// </summary>
        private void InitializeComboBoxWithModuleTypes()
        {
            if (ComboFilterModuleType.Items.Count > 0)
            {
                ComboFilterModuleType.Items.Clear();
            }
            // The cast yields null if the service is not that interface, and the next line would
            // then throw.
            var asfService = (Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SAsfService)) as global::Asf.Service.Interface.IAsfServiceEx);
            if (asfService.IsFdkProject(_presenter.Project))
            {
                Array.ForEach(AvailableModuleTypesForFdk, moduleType => ComboFilterModuleType.Items.Add(moduleType));
            }
            else
            {
                Array.ForEach(AvailableModuleTypes, moduleType => ComboFilterModuleType.Items.Add(moduleType));
            }
            if (ComboFilterModuleType.Items.Count > 0)
            {
                // Selects "All"; the handler is not subscribed yet on first fill.
                ComboFilterModuleType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Changes module filter on selection changed event of module type combo box
        /// </summary>
        /// <param name="sender">Object sender of the event</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void ComboFilterModuleTypeSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IList selectedItems = e.AddedItems;

            if (selectedItems.Count > 0)
            {
                // The combo shows plural labels; the filter uses singular type names, other values
                // pass unchanged, and anything unmatched falls back to "All".
                switch (selectedItems[0] as string)
                {
                    case "Drivers":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Driver";
                        break;
                    case "Components":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Component";
                        break;
                    case "Services":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Service";
                        break;
                    case "Application":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Application";
                        break;
                    case "Build-specific":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Build-specific";
                        break;
                    case "Library":
                        _availableModulesTreeViewModel.Filter.ModuleType = "Library";
                        break;
                    default:
                        _availableModulesTreeViewModel.Filter.ModuleType = "All";
                        break;
                }

                LoadModules();
            }
        }


        /// <summary>
        /// Filters modules based on given tag.
        /// </summary>
        private void LoadModules()
        {
            try
            {
                LoadAvailableModuleTreeViewData();
            }
            catch (Exception ex)
            {
                // Load failures are logged only, so a bad filter leaves the old tree in place
                // without an error dialog.
                Logger.LogMessage(MessageCategory.Error, ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Search for given search term from available list of modules
        /// </summary>
        /// <param name="sender">Object sender of the event</param>
        /// <param name="eventArgs">RoutedEventArgs</param>
        private void ModuleSearchTextboxSearch(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                //Get search term
                var searchTerm = ModuleSearchTextbox.Text;

                // Search for the module based on given search criteria
                _availableModulesTreeViewModel.Filter.SearchTerm = searchTerm;

                LoadAvailableModuleTreeViewData();
            }
            catch (Exception ex)
            {
                // A failed load is logged as a warning and the tree keeps its last state.
                Logger.LogMessage(MessageCategory.Warning, ex.Message, ex.InnerException);
            }
        }

        /// <summary>
        /// Raise SelectedModuleChanged events to it's subscribers
        /// </summary>
        /// <param name="moduleInfo">Currently selected ModuleInfo</param>
        private void RaiseSelectedModuleChangedEvent(ModuleInfo moduleInfo)
        {
            if (SelectedModuleChanged != null)
            {
                SelectedModuleChanged(this, new ModuleInfoEventArgs(moduleInfo));
            }
        }

        private void OnModulesRefreshRequired(object sender, ModuleSelectionChangedEventArgs e)
        {
            // Rebuilds the extension list first, since the distributions may have changed, then
            // reloads with the kept filter.
            InitializeAvailableExtensions();
            LoadModules();
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises an event, if somebody has registered for it
        /// </summary>
        /// <param name="propertyName">Property name that triggers the event</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region EventHandler

        private void ctrlAvailableModulesTreeView_GotFocus(object sender, RoutedEventArgs e)
        {
            if (this._currentSelectedModuleInfo != null)
            {
                // Raised again on focus so listeners resync to this tree after another control had
                // the selection.
                RaiseSelectedModuleChangedEvent(this._currentSelectedModuleInfo);
            }
        }



        #endregion



    }
}
