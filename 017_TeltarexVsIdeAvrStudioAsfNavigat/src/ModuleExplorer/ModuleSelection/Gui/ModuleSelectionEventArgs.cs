namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using System;

    using global::Asf.Service.Interface.Events;

    using DataProvider.DataModel.AsfModule;

    /// <summary>
    /// The event args for handling module selection events.
    /// </summary>
    public class ModuleSelectionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleSelectionEventArgs" /> class.
        /// </summary>
        /// <param name="moduleInfo">The module info.</param>
        /// <param name="eventType">Type of the event.</param>
        public ModuleSelectionEventArgs(ModuleInfo moduleInfo, ModuleEventType eventType)
        {
            // Both values are fixed at construction; handlers can read them but cannot change
            // them.
            this.ModuleInfo = moduleInfo;
            this.Action = eventType;
        }

        /// <summary>
        /// Gets the module event type.
        /// </summary>
        public ModuleEventType Action { get; private set; }

        /// <summary>
        /// Gets the module info.
        /// </summary>
        public ModuleInfo ModuleInfo { get; private set; }
    }
}
