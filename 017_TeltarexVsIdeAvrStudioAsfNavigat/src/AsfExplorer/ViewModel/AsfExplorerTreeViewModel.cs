/*
 * Root view model of the ASF Explorer tree. It wraps each project node in a project view model
 * that shares one provider, and exposes them as an observable collection that is replaced whole on
 * refresh. It also tracks which project the current tree selection belongs to. That project is
 * kept in a static property, so the static app-builder command acts on the project last selected
 * in any tree instance.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer.ViewModel
{
    using Project = EnvDTE.Project;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Teltarex.VsIde.AvrStudio.Asf.Common.EventArg;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.Providers;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Utils;

    using EnvDTE;

    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    public class AsfExplorerTreeViewModel : ViewModelBase<AsfExplorerTreeViewModel>
    {
        private ObservableCollection<AsfExplorerProjectTreeViewModel> _projectNodes;

        #region ICommands

        private readonly ICommand _selectedItemChanged;

        #endregion

        #region Methods Portion

        public AsfExplorerTreeViewModel(IEnumerable<AsfExplorerProjectNode> projectNodes, IAsfExplorerProvider provider)
        {
            // Must be set before building the collection, because ConstructProjectTreeviewModel
            // passes this.Provider to each project view model.
            this.Provider = provider;
            this._projectNodes = this.ConstructProjectTreeviewModel(projectNodes);
            this._selectedItemChanged = new RelayCommand<DependencyPropertyEventArgs>(OnSelectedItemChanged);
            this.SelectedItem = new object();
            // Static, so constructing a new tree view model also clears the selection shared by
            // all instances.
            CurrentSelectedProject = null;
        }

        public IAsfExplorerProvider Provider { get; private set; }

        public virtual ICommand SelectedItemChanged
        {
            get { return this._selectedItemChanged; }
        }

        public object SelectedItem { get; set; }

        public ObservableCollection<AsfExplorerProjectTreeViewModel> ProjectNodes
        {
            get
            {
                return this._projectNodes;
            }

            // Setting the property raises a change notification, so a bound view switches to the
            // new collection.
            private set
            {
                this._projectNodes = value;
                OnPropertyChanged("ProjectNodes");
            }
        }

        public void SetProjectNodes(IEnumerable<AsfExplorerProjectNode> projectNodes)
        {
            // Replaces the whole collection rather than changing it in place; old project view
            // models are dropped.
            this.ProjectNodes = this.ConstructProjectTreeviewModel(projectNodes);
        }

        private ObservableCollection<AsfExplorerProjectTreeViewModel> ConstructProjectTreeviewModel(
            IEnumerable<AsfExplorerProjectNode> projectNodes)
        {
            // ToList builds every project view model eagerly, one per node, before the collection
            // is created.
            return new ObservableCollection<AsfExplorerProjectTreeViewModel>(
                projectNodes.Select(
                    projectNode =>
                        {
                            return new AsfExplorerProjectTreeViewModel(projectNode, this.Provider);
                        }).ToList());
        }

        public static void OnInvokeAppBuilder()
        {
            // An unloaded project counts as no selection and leads to the error message.
            if (CurrentSelectedProject != null && !CurrentSelectedProject.IsProjectUnloaded())
            {
                // If the DTE service is unavailable, nothing happens and no message is shown.
                var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                if (dte != null)
                {
                    dte.ExecuteCommand("ASF.ASFWizard", string.Empty);
                }
            }
            else
                {
                    MessageBox.Show(Resources.AsfWizardLaunchError, Resources.ToolWindowTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                }
        }

        private static Project CurrentSelectedProject { get; set; }

        private static void OnSelectedItemChanged(DependencyPropertyEventArgs args)
        {
            // Reset first, so a selection that does not resolve to a project leaves it null.
            CurrentSelectedProject = null;

            if (args.DependencyPropertyChangedEventArgs.NewValue != null)
            {
                AsfExplorerTreeViewItemViewModel currentModel =
                    args.DependencyPropertyChangedEventArgs.NewValue as AsfExplorerTreeViewItemViewModel;
                if (currentModel == null)
                {
                    return;
                }

                // Walks up to the root. Example: selecting a module nested under a project stops
                // at that project's view model, whose Parent is null.
                while (currentModel.Parent != null)
                {
                    currentModel = currentModel.Parent;
                }

                // The root counts only if it is a project view model with a non-null project.
                var asfProject = currentModel as AsfProjectTreeViewModel;

                if (asfProject != null && asfProject.ProjectNode != null && asfProject.ProjectNode.Project != null)
                {
                    CurrentSelectedProject = asfProject.ProjectNode.Project;
                }
            }
        }

        #endregion
    }
}
