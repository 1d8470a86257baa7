/*
 * View model for one project node in the ASF Explorer tree. When its children load, it fetches the
 * top-level module nodes from the provider on a background task, orders them by name with the
 * shared ascending flag, and adds module view models on the UI thread. While loading, IsEnabled is
 * false, ShowProgress is true and a modal progress form is shown; LoadModules re-enables the node
 * and closes the form. The sort command re-sorts the modules already fetched and rebuilds the
 * children.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows.Input;

    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModelUtils;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.Providers;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Utils;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;

    using Microsoft.VisualStudio.PlatformUI;

    public class AsfExplorerProjectTreeViewModel : AsfProjectTreeViewModel
    {
        /// <summary>
        /// Cached module list, null until the first load's background task assigns it. Sorting
        /// reuses it without calling the provider again.
        /// </summary>
        private IEnumerable<AsfExplorerModuleNode> modules;
        private readonly ICommand sortCommand;
        /// <summary>
        /// Kept so that the later call with false can close the same form.
        /// </summary>
        private ProgressHostForm _progressHostForm;
        private bool _showProgress;
        private bool _isEnabled = true;

        public AsfExplorerProjectTreeViewModel(AsfExplorerProjectNode projectNode, IAsfExplorerProvider provider) : base(projectNode, provider)
        {
            this.sortCommand = new RelayCommand<EventArgs>(this.SortModules);
        }

        public override bool ShowProgress
        {
            get { return this._showProgress; }
        }

        public override bool IsEnabled
        {
            get
            {
                return this._isEnabled;
            }

            set
            {
                this._isEnabled = value;
                // ShowProgress always mirrors the inverse of IsEnabled; both notifications are
                // raised so bindings to either one update.
                this._showProgress = !this._isEnabled;
                OnPropertyChanged("IsEnabled");
                OnPropertyChanged("ShowProgress");
            }
        }

        public override ICommand SortCommand
        {
            get { return this.sortCommand; }
        }

        private void ProgressDialog(bool show)
        {
            if (show)
            {
                var ctrl = new AsfWizardElements.ProgressControl();
                this._progressHostForm = new ProgressHostForm(ctrl);
                _progressHostForm.SetDteMainWindowAsOwner();
                ctrl.SetStatusMessage("Preparing ASF Explorer...");
                ctrl.SetProgressStatusIndeterminate(true);
                this._progressHostForm.ShowModal();
            }
            else
            {
                if (this._progressHostForm != null)
                {
                    this._progressHostForm.Close();
                }
            }
        }

        protected override void LoadChildren()
        {
            // Also sets _showProgress to true, which the dialog call at the end of this method
            // reads.
            this.IsEnabled = false;

            Task.Factory.StartNew<IEnumerable<AsfExplorerModuleNode>>(() =>
                {
                    this.modules = GetModules();
                    return this.SortAsfModuleNodes();
                }).ContinueWith(retState =>
                    {
                        // If fetching or sorting faulted, an empty sequence is loaded, so the node
                        // is still re-enabled and the progress form closed.
                        LoadModules(retState.Exception == null ? retState.Result : Enumerable.Empty<AsfExplorerModuleNode>()); 
                    }, 
                TaskScheduler.FromCurrentSynchronizationContext());

            // When called on the UI thread, the continuation cannot run before this line, so
            // _showProgress is still true and the modal form opens. LoadModules later calls
            // ProgressDialog with false to close it.
            this.ProgressDialog(this._showProgress);
        }

        private IEnumerable<AsfExplorerModuleNode> GetModules()
        {
            return Provider.GetAsfExplorerTopLevelModuleNodes(ProjectNode.Project, ProjectNode);
        }

        private void SortModules(EventArgs args)
        {
            // Does nothing until modules have been loaded and at least one exists.
            if (this.modules != null && this.modules.Any())
            {
                Task.Factory.StartNew<IEnumerable<AsfExplorerModuleNode>>(() =>
                {
                    return this.SortAsfModuleNodes();
                }).ContinueWith(retstate =>
                    {
                        // Cleared first so re-adding the sorted modules does not duplicate
                        // children.
                        this.Children.Clear();
                        this.LoadModules(retstate.Result);
                    }, 
                TaskScheduler.FromCurrentSynchronizationContext());
            }
        }

        private IEnumerable<AsfExplorerModuleNode> SortAsfModuleNodes()
        {
            // Passes Name as the key and reads the shared SortAsc flag at call time, on the
            // background thread.
            return this.CustSort<AsfExplorerModuleNode, string>(m => m.Name, AsfExplorerContext.SortAsc, this.modules);
        }

        private void LoadModules(IEnumerable<AsfExplorerModuleNode> asfmodules)
        {
            foreach (AsfExplorerModuleNode _item in asfmodules)
            {
                Children.Add(new AsfModuleTreeViewModel(_item, this, this.Provider));
            }

            // Turns progress off, so the following call closes the form opened in LoadChildren.
            this.IsEnabled = true;
            this.ProgressDialog(this._showProgress);
        }
    }
}
