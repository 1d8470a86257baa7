using System;

using Teltarex.VsIde.AvrStudio.Asf.Common.EventArg;

namespace Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel
{
    /// <summary>
    /// It contains the view model for all tree views
    /// </summary>
    public abstract class ExampleProjectTabItemModel
    {
        private readonly ExampleProjectSelectionViewModel _hostExampleProjectControlViewModel;

        /// <summary>
        /// Header for treeView items
        /// </summary>
        public string Header
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets example project tree view
        /// </summary>
        public ExampleProjectTreeViewModelBase CurrExampleProjectTreeViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for tab item view model 
        /// </summary>
        /// <param name="hostExampleProjectControlViewModel">Host control view model</param>
        /// <param name="exampleProjectTreeViewModelBase">Current tree view</param>
        protected ExampleProjectTabItemModel(ExampleProjectSelectionViewModel hostExampleProjectControlViewModel, ExampleProjectTreeViewModelBase exampleProjectTreeViewModelBase)
        {
            _hostExampleProjectControlViewModel = hostExampleProjectControlViewModel;
            CurrExampleProjectTreeViewModel = exampleProjectTreeViewModelBase;
            // The tree view model is created by the subclass constructor and passed in;
            // subscribing here ties every tree's selection to the host.
            CurrExampleProjectTreeViewModel.SelectedTreeViewItemChanged += MyAllExampleProjectTreeViewModelSelectedTreeViewItemChanged;
        }

        /// <summary>
        /// Reloads the tree view
        /// </summary>
        public void ReloadContent()
        {
            CurrExampleProjectTreeViewModel.Reload();
        }

        /// <summary>
        /// Updates the count
        /// </summary>
        public void UpdateCount()
        {
            CurrExampleProjectTreeViewModel.UpdateCount();
        }

        /// <summary>
        /// Invoked on changing the selected example project
        /// </summary>
        /// <param name="eventArgs">Dependency property event</param>
        private void MyAllExampleProjectTreeViewModelSelectedTreeViewItemChanged(object sender, EventArgs eventArgs)
        {
            // Stays null when the event carries no project, so the host is told the selection was
            // cleared rather than keeping the previous project.
            ExampleProjectInfo exampleProjectInfo = null;
            // The boolean result is ignored on purpose: the null out value already signals failure
            // to the host.
            TryGetExampleProjectInfo(eventArgs, out exampleProjectInfo);
            _hostExampleProjectControlViewModel.SetSelectedExampleProject(exampleProjectInfo);
        }

        /// <summary>
        /// Gets example project info from dependency property event
        /// </summary>
        /// <param name="eventArguments">Dependency property event</param>
        /// <param name="exampleProjectInfo">Example project info</param>
        /// <returns>Returns true if able to extract project info</returns>
        private static bool TryGetExampleProjectInfo(EventArgs eventArguments, out ExampleProjectInfo exampleProjectInfo)
        {
            exampleProjectInfo = null;
            // Only events raised through the tree's RelayCommand carry
            // DependencyPropertyEventArgs; any other EventArgs yields no project.
            DependencyPropertyEventArgs dependencyPropertyEvent = eventArguments as DependencyPropertyEventArgs;
            if (dependencyPropertyEvent == null)
            {
                return false;
            }
            // Category or organization nodes are not ExampleProjectInfo, so selecting them
            // produces null.
            ExampleProjectInfo projectInfo = dependencyPropertyEvent.DependencyPropertyChangedEventArgs.NewValue as ExampleProjectInfo;
            if (projectInfo == null)
            {
                return false;
            }
            exampleProjectInfo = projectInfo;
            return true;
        }
    }
}
