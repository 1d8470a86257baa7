/*
 * Hosts the ASF Explorer tree for the tool window. The constructor builds the tree view model from
 * the provider's project nodes, binds it as DataContext, and subscribes to static package events
 * for menu execution and query status, and to the module listener's refresh event. Menu commands
 * reach this control through those events and are told apart by command ID; the query-status
 * handler decides which toolbar items are enabled. The refresh, focus and menu paths each pull
 * fresh nodes from the same provider and replace the view model's project collection. Each rebuild
 * then re-registers the view model with the automation singleton when automation is on.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.ComponentModel.Design.Serialization;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using global::Asf.Service.Interface;

    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer.ViewModel;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.Providers;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    using Microsoft.VisualStudio.Shell;

    /// <summary>
    /// Interaction logic for AsfExplorerControl.xaml
    /// </summary>
    [ExcludeFromCoverage]
    public partial class AsfExplorerControl : System.Windows.Controls.UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Source of project nodes, created once in the constructor. It is also handed to the tree
        /// view model, which passes it on to every project view model it builds.
        /// </summary>
        private IAsfExplorerProvider _Provider;
        /// <summary>
        /// Backing field for the bound view model. LoadData writes it directly, without a change
        /// notification.
        /// </summary>
        private AsfExplorerTreeViewModel _asfExplorerTreeViewModel;

        public AsfExplorerControl()
        {
            InitializeComponent();
            _Provider = new AsfExplorerProvider();
            // Must run before the DataContext assignment below, because that line reads the view
            // model this call creates.
            LoadData();

            // Menu clicks and query-status checks from the package arrive here with the
            // MenuCommand as sender; the handlers switch on its command ID.
            AsfExplorerPackage.AsfExplorerMenuCallBack += new EventHandler(AsfExplorerPackageMenuCallBack);
            AsfExplorerPackage.AsfExplorerBeforeQueryStatusMenuCallBack += new EventHandler(
                AsfExplorerPackageMenuItemBeforeQueryStatusCallBack);

            // Module events go straight to Refresh, so unload and delete events can drop the
            // affected project by name.
            AsfExplorerPackage.ModuleEventListener.AsfExplorerRefreshRequired += new EventHandler<ModuleEventArgs>(this.Refresh);
            this.DataContext = this.AsfExplorerTreeViewModel;
        }

        private void InitializeAutomation()
        {
            if (AsfExplorerAutomation.Instance.AutomationEnabled)
            {
                // The tree view model instance stays the same across refreshes and only its
                // ProjectNodes are replaced, so later calls reassign the same object.
                AsfExplorerAutomation.Instance.AsfExplorerTreeViewModel = AsfExplorerTreeViewModel;
            }
        }

        public AsfExplorerTreeViewModel AsfExplorerTreeViewModel
        {
            get
            {
                return this._asfExplorerTreeViewModel;
            }

            set
            {
                this._asfExplorerTreeViewModel = value;
                // Notification fires only when the property is set; LoadData bypasses it, which
                // does no harm because DataContext is assigned after loading.
                OnPropertyChanged("AsfExplorerTreeViewModel");
            }
        }

        private IEnumerable<AsfExplorerProjectNode> GetProjectNodes()
        {
            return this._Provider.GetAsfExplorerProjectNodes();
        }

        void AsfExplorerPackageMenuCallBack(object sender, EventArgs e)
        {
            var command = sender as MenuCommand;
            // Senders that are not a MenuCommand are ignored.
            if (command == null)
            {
                return;
            }

            switch (command.CommandID.ID)
            {
                case (int)PkgCmdIDList.cmdidRefreshCommand:
                    this.Refresh(sender, new ModuleEventArgs());
                    break;
                case (int)PkgCmdIDList.cmdidSortCommand:
                    this.SortHandler(sender, new EventArgs());
                    break;
                case (int)PkgCmdIDList.cmdidASFWizardCommand:
                    // Static call that acts on the project last selected in the tree, not on this
                    // control's state.
                    AsfExplorerTreeViewModel.OnInvokeAppBuilder();
                    break;
                case (int)PkgCmdIDList.cmdidGettingStartedCommand:
                    AsfWizardControl.OpenUrl("http://www.vendor.example/Images/asf-user-guide.pdf");
                    break;
                case (int)PkgCmdIDList.cmdidReferenceManualCommand:
                    AsfWizardControl.OpenUrl("http://www.vendor.example/Images/asf-api-reference.pdf");
                    break;
            }
        }

        void AsfExplorerPackageMenuItemBeforeQueryStatusCallBack(object sender, EventArgs e)
        {
            var command = sender as OleMenuCommand;
            if (command == null)
            {
                return;
            }

            // Disabled by default, so an unlisted command ID or an unmet condition leaves the item
            // disabled.
            command.Enabled = false;
            switch (command.CommandID.ID)
            {
                case (int)PkgCmdIDList.cmdidRefreshCommand:
                    // Refresh checks the solution's loaded projects rather than the tree, so it
                    // can be enabled while the tree is still empty.
                    if (!ProjectUtilities.IsDebuggingMode() && !ProjectUtilities.IsBuildInProgress()
                        && ProjectUtilities.LoadedProjects.Count() > 0)
                    {
                        command.Enabled = true;
                    }

                    break;
                case (int)PkgCmdIDList.cmdidSortCommand:
                    // Sort needs at least one project node in the tree.
                    if (ContainsProjectNode())
                    {
                        command.Enabled = true;
                    }

                    break;
                case (int)PkgCmdIDList.cmdidASFWizardCommand:
                    if (!ProjectUtilities.IsDebuggingMode() && !ProjectUtilities.IsBuildInProgress() && ContainsProjectNode())
                    {
                        command.Enabled = true;
                    }

                    break;
                case (int)PkgCmdIDList.cmdidGettingStartedCommand:
                case (int)PkgCmdIDList.cmdidReferenceManualCommand:
                    if (!ProjectUtilities.IsDebuggingMode() && !ProjectUtilities.IsBuildInProgress() && ContainsProjectNode())
                    {
                        command.Enabled = true;
                    }

                    break;
            }
        }

        /// <summary>
        /// Null-safe: returns false if the view model or its collection is not yet set.
        /// </summary>
        private bool ContainsProjectNode()
        {
            return this.AsfExplorerTreeViewModel != null && this.AsfExplorerTreeViewModel.ProjectNodes != null
                   && this.AsfExplorerTreeViewModel.ProjectNodes.Count > 0;
        }

        private void LoadData()
        {
            var projectNodes = GetProjectNodes();
            // The provider is shared with the view model so both fetch nodes from the same source.
            _asfExplorerTreeViewModel = new AsfExplorerTreeViewModel(projectNodes, this._Provider);
            this.InitializeAutomation();
        }

        private void Refresh(object sender, ModuleEventArgs e)
        {
            var projectNodes = this.GetProjectNodes();

            // Example: the provider returns A, B and C, and a ProjectUnloaded event names B; the
            // tree is rebuilt with A and C only.
            if ((e.EventType == ModuleEventType.ProjectUnloaded)
                || (e.EventType == ModuleEventType.ProjectDeleted))
            {
                // Where is lazy; the filter runs when SetProjectNodes materialises the sequence,
                // using the captured event name.
                projectNodes = projectNodes.Where(proj => { return proj.Name != e.ProjectName; });
            }

            this.AsfExplorerTreeViewModel.SetProjectNodes(projectNodes);
            this.InitializeAutomation();
        }

        private void SortHandler(object sender, EventArgs e)
        {
            // Snapshot of the current project view models, so the loop below is unaffected if the
            // collection is replaced meanwhile.
            var _projectNodes = this._asfExplorerTreeViewModel.ProjectNodes.ToList();
            if (_projectNodes.Count == 0)
            {
                System.Diagnostics.Trace.WriteLine("No Elements to Sort");
                return;
            }

            // Flipped once for all projects, before any sort runs. The early return above leaves
            // the flag unchanged when nothing is sorted. Example: the flag starts true, so the
            // first Sort click sets it to false.
            AsfExplorerContext.SortAsc = !AsfExplorerContext.SortAsc;
            foreach (var _item in _projectNodes)
            {
                // Each project's command reads the shared flag when it sorts; the null argument is
                // ignored by the handler.
                _item.SortCommand.Execute(null);
            }
        }

        #region "INotifyPropertyChanged related Methods and Definitions"

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion "INotifyPropertyChanged related Methods and Definitions"

        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            IEnumerable<AsfExplorerProjectNode> projectNodes = this.GetProjectNodes();
            // Only the counts are compared. Example: the tree holds 2 projects and the provider
            // now returns 3, so the collection is rebuilt.
            if (this.AsfExplorerTreeViewModel.ProjectNodes.Count != projectNodes.Count())
            {
                this.AsfExplorerTreeViewModel.SetProjectNodes(projectNodes);
                this.InitializeAutomation();
            }
        }
    }
}
