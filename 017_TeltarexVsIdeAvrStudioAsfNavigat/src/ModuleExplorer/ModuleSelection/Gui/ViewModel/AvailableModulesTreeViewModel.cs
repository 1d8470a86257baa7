namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Windows.Input;
    using Asf.DataProvider.DataModel.AsfModule;
    using Asf.Navigator.AsfExplorerBase.Model;
    using Asf.Navigator.AsfExplorerBase.Providers;
    using Asf.Navigator.AsfExplorerBase.ViewModel;
    using Asf.Navigator.AsfExplorerBase.ViewModelUtils;
    using Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;
    using Common.EventArg;
    /// <summary>
    /// Summary info class for change summary dialog
    /// </summary>
    public class SummaryInfo
    {
        public SummaryInfo()
        {
            // The list starts empty rather than null, so a binding can enumerate SummaryInfos
            // before anything assigns it.
            _summaryInfos = new ObservableCollection<SummaryInfo>();
        }

        /// <summary>
        /// Gets or sets the action description.
        /// </summary>
        public string ActionDescription { get; set; }

        /// <summary>
        /// Gets or sets the source path.
        /// </summary>
        public string SourcePath { get; set; }

        /// <summary>
        /// Gets or sets the destination path.
        /// </summary>
        public string DestinationPath { get; set; }

        /// <summary>
        /// Gets or sets the help URL.
        /// </summary>
        public string HelpUrl { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is help URL visible.
        /// </summary>
        public bool IsHelpUrlVisible { get; set; }


        #region Private Members

        private ObservableCollection<SummaryInfo> _summaryInfos;

        /// <summary>
        /// Gets or sets the change summary info.
        /// </summary>
        public ObservableCollection<SummaryInfo> SummaryInfos
        {
            get { return _summaryInfos; }
            set { _summaryInfos = value; }
        }

        #endregion
    }
    /// <summary>
    /// Shows the available modules as a tree filtered by Filter, and reports the selected module,
    /// or the module it depends on, through SelectedItemChangedEvent.
    /// </summary>
    public class AvailableModulesTreeViewModel : ViewModelBase<AvailableModulesTreeViewModel>
    {
        /// <summary>
        /// Occurs when [selected item changed event].
        /// </summary>
        public event EventHandler<AvailableModulesTreeViewEventArgs> SelectedItemChangedEvent;

        /// <summary>
        /// Filter is a struct held in a public field, so callers can set its members in place;
        /// RefreshModules must run afterwards for the tree to reflect the change.
        /// </summary>
        public Filter Filter;

        /// <summary>
        /// Gets the selected item.
        /// </summary>
        /// <value>The selected item.</value>
        public object SelectedItem { get; set; }

        private readonly ICommand _selectedItemChanged;

        /// <summary>
        /// Gets the config selection changed.
        /// </summary>
        /// <value>The config selection changed.</value>
        public virtual ICommand SelectedItemChanged
        {
            get { return _selectedItemChanged; }
        }

        /// <summary>
        /// Gets the module nodes.
        /// </summary>
        /// <value>The module nodes.</value>
        public ObservableCollection<AsfExplorerTreeViewItemViewModel> ModuleNodes
        {
            get { return _moduleNodes; }
            set
            {
                _moduleNodes = value;
                OnPropertyChanged("ModuleNodes");
            }
        }

        /// <summary>
        /// Runs before the public constructor, so Filter, Provider and the command exist before the
        /// presenter is attached and the first node list is built.
        /// </summary>
        private AvailableModulesTreeViewModel()
        {
            Filter = new Filter(string.Empty, string.Empty, string.Empty);
            Provider = new AvailableModuleViewProvider();
            _selectedItemChanged = new RelayCommand<DependencyPropertyEventArgs>(OnSelectedItemChanged);
            // A plain object stands in until the tree reports a real selection, so SelectedItem is
            // never null.
            SelectedItem = new object();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AvailableModulesTreeViewModel"/> class.
        /// </summary>
        /// <param name="presenter">The presenter.</param>
        public AvailableModulesTreeViewModel(IModuleSelectionWizardPresenter presenter)
            : this()
        {
            _presenter = presenter;
            // The provider needs the presenter before SetModuleNodes, because every tree item is
            // built with this Provider.
            Provider.Presenter = _presenter;
            SetModuleNodes(AvailableModulesNodes);
            // This subscribes to a static event, so the static event keeps this instance reachable
            // for as long as the subscription lasts.
            AsfModuleTreeViewModel.ModuleconfigChangedInAvailableModules += AsfConfigModuleTreeViewModelModuleconfigChangedInAvailableModules;
        }

        /// <summary>
        /// Gets the Provider used to control the properties(Fore color,bacground) of the treeview item nodes and also the commands for the popup menu(left hand side)
        /// </summary>
        public IAsfExplorerProvider Provider { get; private set; }

        #region Private Members

        private ObservableCollection<AsfExplorerTreeViewItemViewModel> _moduleNodes;

        private readonly IModuleSelectionWizardPresenter _presenter;

        /// <summary>
        /// Sets the module nodes.
        /// </summary>
        /// <param name="moduleNodes">The module nodes.</param>
        private void SetModuleNodes(IEnumerable<AsfExplorerModuleNode> moduleNodes)
        {
            ModuleNodes = ConstructModulesTreeviewModel(moduleNodes);
        }

        /// <summary>
        /// Constructs the modules treeview model.
        /// </summary>
        /// <param name="treeNodes">The tree nodes.</param>
        private ObservableCollection<AsfExplorerTreeViewItemViewModel> ConstructModulesTreeviewModel(IEnumerable<IAsfExplorerTreeNode> treeNodes)
        {
            // Every node becomes a root item with a null parent; a node that is not an
            // AsfExplorerModuleNode reaches the item as null.
            return new ObservableCollection<AsfExplorerTreeViewItemViewModel>(treeNodes.Select(treeNode => new AsfModuleTreeViewModel(treeNode as AsfExplorerModuleNode, null, Provider)).ToList());
        }

        /// <summary>
        /// Called when [selected item changed].
        /// </summary>
        /// <param name="args">The <see cref="Common.EventArg.DependencyPropertyEventArgs"/> instance containing the event data.</param>
        private void OnSelectedItemChanged(DependencyPropertyEventArgs args)
        {
            AsfModuleTreeViewModel currentNode = null;
            // Only module items that carry a ModuleNode update the info panel; a null or other
            // selection leaves it unchanged.
            if (args.DependencyPropertyChangedEventArgs.NewValue != null)
            {
                var selectedNode = args.DependencyPropertyChangedEventArgs.NewValue as AsfExplorerTreeViewItemViewModel;
                if (selectedNode != null)
                {
                    var moduleTreeNode = selectedNode as AsfModuleTreeViewModel;
                    if (moduleTreeNode != null && moduleTreeNode.ModuleNode != null)
                    {
                        currentNode = moduleTreeNode;
                       
                        UpdateModuleInfoPanel(currentNode);
                    }
                }
            }
        }

        /// <summary>
        /// Updates the module information panel.
        /// </summary>
        /// <param name="asfModuleTreeViewModel">The ASF module tree view model.</param>
        private void UpdateModuleInfoPanel(AsfModuleTreeViewModel asfModuleTreeViewModel)
        {

            // First lookup: a top-level module is found directly by its own id and content id and
            // is reported with isParent true.
            var availableModules = _presenter.GetAvailableModules(Filter.ContentId);
            ModuleInfo moduleInfo;
            ModuleIdentifier moduleIdentifier = new ModuleIdentifier(asfModuleTreeViewModel.ModuleNode.ModuelId ,asfModuleTreeViewModel.ModuleNode.ContentId);
            if (availableModules.TryGetValue(moduleIdentifier, out moduleInfo))
            {
                RaiseSelectedModuleChanged(moduleInfo, true, asfModuleTreeViewModel.Parent == null);
                return;
            }

            // A nested item is not keyed on its own, so the walk climbs to the root module. If any
            // ancestor is not a module item, the walk stops and nothing is raised.
            AsfModuleTreeViewModel parentAsfModule = asfModuleTreeViewModel;
            while (parentAsfModule.Parent != null)
            {
                parentAsfModule = parentAsfModule.Parent as AsfModuleTreeViewModel;
                if (parentAsfModule == null)
                {
                    return;
                }
            }
            ModuleInfo info = null;
            // The root's id is paired with the selected item's content id. For root A with child
            // B, the key is (A.id, B.contentId).
            moduleIdentifier = new ModuleIdentifier(parentAsfModule.ModuleNode.ModuelId, asfModuleTreeViewModel.ModuleNode.ContentId);
            if (availableModules.TryGetValue(moduleIdentifier, out moduleInfo))
            {
                // The dependency graph is searched for the child's id, and a match is reported
                // with isParent false. If there is no match, no event is raised.
                GetDependentOnModuleInfo(moduleInfo, asfModuleTreeViewModel.ModuleNode.ModuelId, ref info);
                if (info != null)
                {
                    RaiseSelectedModuleChanged(info, false, asfModuleTreeViewModel.Parent == null);
                }
            }
        }

        /// <summary>
        /// Depth-first search through the modules that moduleInfo depends on, with result left null
        /// when nothing matches. After a match in a deeper call, the loop in each caller still runs
        /// to the end, so a later match can overwrite result. A cycle in the dependencies would
        /// recurse without end.
        /// </summary>
        private void GetDependentOnModuleInfo(ModuleInfo moduleInfo, string expectedModuleId, ref ModuleInfo result)
        {
            var requiredModules = _presenter.GetDependsOnModules(moduleInfo.ModuleId, moduleInfo.ContentId);

            if (requiredModules != null && requiredModules.Count > 0)
            {
                foreach (var subModule in requiredModules)
                {
                    if (subModule.ModuleId == expectedModuleId)
                    {
                        result = subModule;
                        return;
                    }

                    GetDependentOnModuleInfo(subModule, expectedModuleId, ref result);
                }
            }
        }

        /// <summary>
        /// Gets the available modules nodes.
        /// </summary>
        /// <value>The available modules nodes.</value>
        private IEnumerable<AsfExplorerModuleNode> AvailableModulesNodes
        {
            get
            {
                // The list is rebuilt from the presenter on every read, so each read reflects the
                // current filter and the current module data.
                var availableModulesNodes = new ObservableCollection<AsfExplorerModuleNode>();

                foreach (var asfModule in _presenter.GetAvailableModules(Filter.ContentId))
                {
                    
                    ModuleInfo moduleInfo = asfModule.Value;

                    if (FilteredTopLevelModules(moduleInfo.ModuleName) && IsSelectedModuleType(moduleInfo.ModuleType))
                    {
                       
                        var moduleNode = new AsfExplorerModuleNode(
                            moduleInfo.ModuleId,
                            moduleInfo.ContentId,
                            null,
                            moduleInfo.ModuleName,
                            _presenter.Project,
                            moduleInfo.ModuleType,
                            moduleInfo.Configurations,
                            moduleInfo.CurrentConfiguration,
                            moduleInfo.ChangesApplied
                         );

                        availableModulesNodes.Add(moduleNode);
                    }
                }

                return availableModulesNodes;
            }
        }

        private bool FilteredTopLevelModules(string moduleName)
        {
            // SearchTerm must not be null, since Trim is called on it. A blank term matches every
            // module.
            if (string.IsNullOrEmpty(Filter.SearchTerm.Trim()))
            {
                return true;
            }
            else
            {
                // The search term is matched as literal text anywhere in the name, ignoring case,
                // so a term such as "(" filters instead of failing as a pattern.
                if (Regex.IsMatch(moduleName, Regex.Escape(Filter.SearchTerm), RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }
           
            return false;
        }

        private bool IsSelectedModuleType(string moduleType)
        {
            if (string.IsNullOrEmpty(Filter.ModuleType.Trim()))
            {
                return true;
            }
            else if (Filter.ModuleType.Equals("All"))
            {
                return true;
            }
            else
            {
                if (Regex.IsMatch(moduleType, Filter.ModuleType, RegexOptions.IgnoreCase))
                {
                    return true;
                }
            }

            return false;
        }



        /// <summary>
        /// Raises the selected module changed.
        /// </summary>
        private void RaiseSelectedModuleChanged(ModuleInfo moduleInfo, bool isParent, bool isTopLevelItem)
        {
            if (SelectedItemChangedEvent != null)
            {
                SelectedItemChangedEvent(this, new AvailableModulesTreeViewEventArgs(moduleInfo, isParent, isTopLevelItem));
            }
        }

        /// <summary>
        /// Concepts the config module tree view model moduleconfig changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="moduleConfigChangedEvenArgs">The <see cref="AvailableModuleConfigChangedEvenArgs" /> instance containing the event data.</param>
        private void AsfConfigModuleTreeViewModelModuleconfigChangedInAvailableModules(object sender, AvailableModuleConfigChangedEvenArgs moduleConfigChangedEvenArgs)
        {
            // Only the stored proxy is updated, and only when the chosen configuration is one that
            // the module offers. Otherwise the request is ignored.
            var availableModules = _presenter.GetAvailableModules(Filter.ContentId);
            var moduleId = new ModuleIdentifier(moduleConfigChangedEvenArgs.ModuleNode.ModuelId, moduleConfigChangedEvenArgs.ModuleNode.ContentId);
            ModuleInfo moduleInfo;
            if (availableModules.TryGetValue(moduleId, out moduleInfo))
            {
                if (moduleInfo.ModuleProxy.Configurations.Contains(moduleConfigChangedEvenArgs.SelectedConfig))
                {
                    moduleInfo.ModuleProxy.CurrentConfiguration = moduleConfigChangedEvenArgs.SelectedConfig;
                }
            }
        }

        /// <summary>
        /// Refresh the availablemodules again.
        /// </summary>
        public void RefreshModules()
        {
            // Rebuilds the whole node list, which replaces every tree item, so the current
            // selection and expansion state are lost.
            SetModuleNodes(AvailableModulesNodes);
        }

        #endregion
    }

    /// <summary>
    /// AvailableModulesTreeViewEventArgs class is used for the AvailableModulesTreeView change event.
    /// </summary>
    public class AvailableModulesTreeViewEventArgs : EventArgs
    {
        /// <summary>
        /// True when ModuleInfo is the selected top-level module itself, and false when it is a
        /// dependency found under it.
        /// </summary>
        public bool IsParent { get; private set; }

        public ModuleInfo ModuleInfo { get; private set; }

        /// <summary>
        /// True when the selected tree item has no parent.
        /// </summary>
        public bool IsTopLevelItem { get; private set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="AvailableModulesTreeViewEventArgs"/> class.
        /// </summary>
        /// <param name="moduleInfo">The module information.</param>
        /// <param name="isParent">if set to <c>true</c> [is parent].</param>
        public AvailableModulesTreeViewEventArgs(ModuleInfo moduleInfo, bool isParent,bool isTopLevelItem)
        {
            ModuleInfo = moduleInfo;
            IsParent = isParent;
            IsTopLevelItem = isTopLevelItem;
        }
    }

    /// <summary>
    /// Filter stucture can be used to filter the modules.
    /// </summary>
    public struct Filter
    {
        /// <summary>
        /// SearchTerm is matched as literal text and ModuleType as a regex pattern, and both must
        /// be non-null when the filter is applied.
        /// </summary>
        public string SearchTerm;

        public string ModuleType;

        public string ContentId;

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> struct.
        /// </summary>
        /// <param name="searchTerm">The search term.</param>
        /// <param name="moduleType">Type of the module.</param>
        /// <param name="contentId">Content ID</param>
        public Filter(string searchTerm, string moduleType, string contentId)
        {
            SearchTerm = searchTerm;
            ModuleType = moduleType;
            ContentId = contentId;
        }
    }
}
