/*
 * Defines the concrete tree view models that wrap the model nodes: a project row, module rows and
 * leaf item rows. Project and module rows start lazy. Expanding a module asks its provider for
 * item nodes and dependent module nodes, sorts each by name in the direction
 * AsfExplorerContext.SortAsc gives, and adds items before dependencies. Each dependency becomes
 * another lazy module row, so the tree grows as deep as the provider's answers go. Item rows
 * forward name, icon, tooltip and double-click command to their node, and changing a module's
 * configuration raises a static event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
using Microsoft.VisualStudio.Shell;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel
{
    /// <summary>
    /// Asf Module Node
    /// </summary>
    public class AsfItemTreeViewModel : AsfExplorerTreeViewItemViewModel
    {
        #region Private Fields

        /// <summary>
        /// The wrapped model node; every display property reads through to it.
        /// </summary>
        private readonly AsfExplorerItemNode _asfItem;
        #endregion

        #region Constructors

        /// <summary>
        /// Create a new asf Item.
        /// </summary>
        /// <param name="asfExplorerItemNode">The item node this view model presents.</param>
        /// <param name="asfItem">The parent module view model.</param>
        /// <param name="provider">This is the provider that offer the data for the treeview and the commands that are available for the user,e.g. add Asf.</param>
        public AsfItemTreeViewModel(AsfExplorerItemNode asfExplorerItemNode, AsfModuleTreeViewModel asfItem, IAsfExplorerProvider provider)
            : base(asfItem, false, provider) 
        {
            // Built with lazy loading off, so an item row never gets a placeholder or loads
            // children.
            _asfItem = asfExplorerItemNode;
        }

        #region Properties

        /// <summary>
        /// Name of this node.
        /// </summary>
        public override string Name
        {
            // Only the getter is overridden, so the name always comes from the node.
            get { return _asfItem.Name; }
        }

        public override ImageSource ImageSource 
        {
            get { return _asfItem.ImageSource; }
        }

        /// <summary>
        /// On mouse double click command.
        /// </summary>
        public ICommand OnDoubleClicked
        {
            // Returns the node's command, which opens a file or URL, or runs the caller's
            // callback, depending on the node type.
            get { return _asfItem.OnDoubleClicked; }
        }

        public string ToolTip
        {
            // Forwards the node's tooltip, a file path or link for the item nodes in this
            // namespace.
            get { return _asfItem.ToolTip; }
        }
        #endregion
        #endregion
    }

    public class AsfModuleTreeViewModel : AsfExplorerTreeViewItemViewModel
    {
        #region Private Fields

        private readonly AsfExplorerModuleNode _moduleNode;
        /// <summary>
        /// Holds the same object as the base class's parent reference.
        /// </summary>
        private AsfExplorerTreeViewItemViewModel _parent;
        /// <summary>
        /// Stays empty when the module has no configurations.
        /// </summary>
        private string _selectedConfig = string.Empty;
        #endregion

        /// <summary>
        /// Static, so each subscriber hears changes from all module rows in every tree until it
        /// unsubscribes.
        /// </summary>
        public static event EventHandler<AvailableModuleConfigChangedEvenArgs> ModuleconfigChangedInAvailableModules;

        #region Constructors
        /// <summary>
        /// This is the ViewModel for the dependent modules.
        /// </summary>
        /// <param name="moduleNode">This is module data</param>
        /// <param name="parent">The parent</param>
        /// <param name="provider">Data provider</param>
        public AsfModuleTreeViewModel(AsfExplorerModuleNode moduleNode, AsfExplorerTreeViewItemViewModel parent, IAsfExplorerProvider provider)
            : base(parent, true, provider)
        {
            _parent = parent;
            _moduleNode = moduleNode;
            // Only a module with configurations gets an initial selection: its current
            // configuration when not null or empty, otherwise the first entry. For example,
            // current null with configs {"x","y"} selects "x".
            if (_moduleNode.HasOptions)
                _selectedConfig = !string.IsNullOrEmpty(_moduleNode.CurrentConfiguration) ? _moduleNode.CurrentConfiguration : _moduleNode.Configs.FirstOrDefault();
        }
        #endregion

        #region properties

        #region Configurations
        public IEnumerable<string> Configs
        {
            get
            {
                return ModuleNode.Configs;
            }
        }
        /// <summary>
        /// Does the module have any options configs ?
        /// </summary>
        public bool HasOptions
        {
            get { return ModuleNode.HasOptions; }
        }

        public string SelectedConfig
        {
            get
            {
                return _selectedConfig;
            }
            set
            {
                // The event fires on every set, even when the value is unchanged, and no
                // PropertyChanged is raised for SelectedConfig.
                _selectedConfig = value;
                if (ModuleconfigChangedInAvailableModules != null)
                    ModuleconfigChangedInAvailableModules(this, new AvailableModuleConfigChangedEvenArgs(this._moduleNode, value));
            }
        }
        #endregion
        /// <summary>
        /// This is the module name
        /// </summary>
        public override string Name
        {
            get
            {
                return _moduleNode.Name;
            }
        }

        public string Caption
        {
            get
            {
                return _moduleNode.Caption;
            }
        }

        public override ImageSource ImageSource
        {
            get { return _moduleNode.ImageSource; }
        }

        public AsfExplorerModuleNode ModuleNode
        {
            get { return _moduleNode; }
        }

        public string ForeColor
        {
            get { return _moduleNode.ForeColor; }
        }

        public System.Windows.TextDecorationCollection TextDecoration
        {
            get { return _moduleNode.TextDecoration; }
        }
        #endregion

        protected override void LoadChildren()
        {
            // Items are added first, so they appear above the dependent modules.
            var modules = GetAsfItems();
            foreach (var module in modules)
                this.Children.Add(new AsfItemTreeViewModel(module, this, Provider));

            var dependencies = GetDependentModuleNodes();
            // Each dependency becomes a lazy AsfModuleTreeViewModel, so its own children load only
            // when it is expanded.
            foreach (var dependency in dependencies)
                this.Children.Add(new AsfModuleTreeViewModel(dependency, this, Provider));
        }

        #region PrivateMethods

        private IEnumerable<AsfExplorerDependentModuleNode> GetDependentModuleNodes()
        {
            // The provider is queried with this module's id, content id and project, plus the
            // module node itself.
            var retVal = Provider.GetAsfExplorerDependentModuleNodes(_moduleNode.ModuelId,_moduleNode.ContentId, _moduleNode.Project, _moduleNode);
            // The sort direction is read from AsfExplorerContext.SortAsc at each expansion, so
            // rows loaded later can be ordered differently.
            return CustSort(item => item.Name, AsfExplorerContext.SortAsc, retVal);
        }

        /// <summary>
        /// This method gets the ASF items.
        /// </summary>
        private IEnumerable<AsfExplorerItemNode> GetAsfItems()
        {
            //Get The Project Directory.
            var projectDirectory = string.Empty;


            // Only a module directly under a project row finds its directory here; nested
            // dependency rows have a module row as parent and fall through.
            var projectTreeViewModel = Parent as AsfProjectTreeViewModel;
            if (projectTreeViewModel != null)
                projectDirectory = Path.GetDirectoryName(projectTreeViewModel.ProjectPath);

            // Null and empty both count as missing, so the module's own Project.FullName is used
            // instead; that requires the module's Project to be set.
            if (string.IsNullOrEmpty(projectDirectory))
            {
                //Seems like a top level module. Try getting the project folder from the TargetProject
                projectDirectory = Path.GetDirectoryName(_moduleNode.Project.FullName);
            }

            //get Asf Module items in Project Path.
            var retVal = Provider.GetAsfExplorerAsfItemNodes(_moduleNode.ModuelId, ModuleNode.ContentId, projectDirectory,
                _moduleNode);

            // For example, item names "b.h" and "a.h" come back as "a.h", "b.h" when sorting
            // ascending.
            return CustSort(mod => mod.Name, AsfExplorerContext.SortAsc, retVal);

        }
        #endregion
    }

    /// <summary>
    /// Carries the module whose configuration changed and the newly selected configuration name.
    /// </summary>
    public class AvailableModuleConfigChangedEvenArgs : EventArgs
    {
        public AsfExplorerModuleNode ModuleNode { get; set; }
        public string SelectedConfig { get; set; }
        public AvailableModuleConfigChangedEvenArgs(AsfExplorerModuleNode moduleNode, string selectedConfig)
        {
            ModuleNode = moduleNode;
            SelectedConfig = selectedConfig;
        }
    }


    /// <summary>
    /// this is the top level module ViewModel.
    /// </summary>
    public class AsfProjectTreeViewModel : AsfExplorerTreeViewItemViewModel
    {
        #region Private Fields

        private readonly AsfExplorerProjectNode _projectNode;
        /// <summary>
        /// Changed only through IsEnabled, and always set to the inverse of _isEnabled.
        /// </summary>
        private bool _showProgress;
        private bool _isEnabled = true;
        #endregion
        #region Constructor
        /// <summary>
        /// Built with no parent and lazy loading on, so the first expansion calls LoadChildren.
        /// </summary>
        public AsfProjectTreeViewModel(AsfExplorerProjectNode projectNode, IAsfExplorerProvider provider)
            : base(null, true, provider)
        {
            _projectNode = projectNode;
        }
        #endregion

        #region Properties

        #region Project node and progress
        public override string Name
        {
            get { return _projectNode.Name; }
        }

        public override ImageSource ImageSource
        {
            get { return _projectNode.ImageSource; }
        }

        public string ProjectPath
        {
            // Needs the project node's Project to be set, although the project node's constructor
            // allows null.
            get { return _projectNode.Project.FullName; }
        }

        public AsfExplorerProjectNode ProjectNode
        {
            get { return _projectNode; }
        }

        public virtual bool ShowProgress
        {
            get { return _showProgress; }
        }

        public virtual bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                // Disabling the row turns the progress indicator on and enabling it turns it off;
                // both names are raised so bindings on either refresh.
                _showProgress = !_isEnabled;
                OnPropertyChanged("IsEnabled");//Notify
                OnPropertyChanged("ShowProgress");//Notify
            }
        }

        public virtual ICommand SortCommand
        {
            get
            {
                // Derived view models supply the sort command; reading it on this base type
                // throws.
                throw new NotImplementedException("Should be implemented in the derived class");
            }
        }

        #endregion

        public ICommand SelectedItemChanged { get; set; }
        #endregion
        protected override void LoadChildren()
        {
            // Derived project view models must override this: the constructor makes the row lazy,
            // so the first IsExpanded set reaches here.
            throw new NotImplementedException();
        }
    }
}
