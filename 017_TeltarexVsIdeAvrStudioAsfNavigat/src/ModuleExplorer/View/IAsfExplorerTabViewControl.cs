using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// IAsfExplorerTabViewControl is teh view control for an individual tab for an explorer
    /// </summary>
    public interface IAsfExplorerTabViewControl
    {
        /// <summary>
        /// Requests that the associated view control refreshes its data elements.
        /// </summary>
        void Refresh();

        /// <summary>
        /// This is used to display the Loading message if the load takes longer
        /// than a few milliseconds (10ms).
        /// </summary>
        /// <param name="forceLoad">Force the load to really occur.
        /// If false, this just kicks off a thread.
        /// If true, load occurs synchronously and is really necessary.
        /// True is used on a refresh operation.
        /// False is used when showing an explorer tab.
        /// </param>
        void LoadData(bool forceLoad = false);

        /// <summary>
        /// Gets or sets the Host view modle of the current tab view control
        /// </summary>
        IAsfModuleExplorerTabViewModel HostTabViewModel { get; set; }

        /// <summary>
        /// Gets or sets if the view is currently loading data
        /// </summary>
        bool IsLoading { get; set; }
    }
}
