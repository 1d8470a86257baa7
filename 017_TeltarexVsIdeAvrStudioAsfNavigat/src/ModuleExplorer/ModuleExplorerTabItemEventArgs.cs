using System;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer
{
    /// <summary>
    /// Carries the tab view model that raised a change notification.
    /// </summary>
    public class ModuleExplorerTabItemEventArgs : EventArgs
    {
        /// <summary>
        /// Property that gets/sets the AsfModuleExplorerTabViewModel for the ModuleExplorerEventArgs.
        /// </summary>
        public IAsfModuleExplorerTabViewModel AsfModuleExplorerTabViewModel { get; private set; }

        /// <summary>
        /// Constructor that initializes the the AsfModuleExplorerTabViewModel member.
        /// </summary>
        /// <param name="asfModuleExplorerTabViewModel"></param>
        public ModuleExplorerTabItemEventArgs(IAsfModuleExplorerTabViewModel asfModuleExplorerTabViewModel)
        {
            // Can be null when the caller passes null; nothing here checks it.
            AsfModuleExplorerTabViewModel = asfModuleExplorerTabViewModel;
        }
    }
}
