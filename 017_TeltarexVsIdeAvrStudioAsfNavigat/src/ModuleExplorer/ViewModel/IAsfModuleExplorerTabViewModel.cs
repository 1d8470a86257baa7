using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
    /// <summary>
    /// IAsfModuleExplorerTabViewModel is the viewModel for a tab that can host a module view
    /// </summary>
    public interface IAsfModuleExplorerTabViewModel
    {
        /// <summary>
        /// Gets if the progress dialog is required for this view before its loading
        /// </summary>
        bool IsProgressDialogRequired { get; }

        /// <summary>
        /// Refreshes the tab data
        /// </summary>
        void Refresh();

        /// <summary>
        /// Loads the data
        /// </summary>
        /// <param name="forceLoad">Boolean flag indicating whether to force lat self load or not</param>
        void LoadData(bool forceLoad = false);

        /// <summary>
        /// Sends notificationt hat tab item has been changed
        /// </summary>
        event ModuleExplorerTabItemHandler NotifyChange;

        /// <summary>
        /// Gets teh host explorer hte Tab is a member of.
        /// </summary>
        AsfModuleExplorerViewModel HostModuleExplorerViewModel { get; }

        /// <summary>
        /// Gets the associated view control
        /// </summary>
        IAsfExplorerTabViewControl Control { get; }

        /// <summary>
        /// Gets the name of the tab
        /// </summary>
        string TabName { get; }

        /// <summary>
        /// Gets if the view is currently loading data
        /// </summary>
        bool IsLoading { get; }
    }

    /// <summary>
    /// Event handler that gets fired when module tab reference is updated
    /// </summary>
    /// <param name="sender">object reference, the control firing the event</param>
    /// <param name="e">Event arguments for tab item changed</param>
    public delegate void ModuleExplorerTabItemHandler(object sender, ModuleExplorerTabItemEventArgs e);
}
