namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{

    /// <summary>
    /// AvrDragType is an enumeration that is used when performing drag/drop operations.  This is used to
    /// identify where the object has been dragged from.
    /// </summary>
    public enum AvrDragType
    {
        /// <summary>
        /// The dragged item came from the list of modules to add.
        /// </summary>
        AddModule,
        /// <summary>
        /// The dragged item came from the list of modules to remove.
        /// </summary>
        RemoveModule
    }
}
