namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer
{
    /// <summary>
    /// Class that has the string constants for moduleexplorer.
    /// </summary>
    public class ModuleExplorerViewConstants
    {
        /// <summary>
        /// Const string for the device tab name.
        /// </summary>
        public const string DeviceTabName = "Device";

        /// <summary>
        /// Const string for the module tab name.
        /// </summary>
        public const string ModuleTabName = "Modules";

        /// <summary>
        /// Const string for the version tab name.
        /// </summary>
        public const string VersionTabName = "Version";
    }
}
