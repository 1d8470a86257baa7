/*
 * Holds the package's numeric command identifiers for its tool windows, toolbar and menu commands
 * as uint constants, so every place that registers or handles a command uses the same value.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator
{
    /// <summary>
    /// Helper class that exposes all command IDs used across VS Package.
    /// </summary>
    internal static class PkgCmdIDList
    {
        /// <summary>
        /// No two constants share a value; a duplicate would make two commands indistinguishable.
        /// </summary>
        public const uint cmdidAsfExplorerToolWindow = 0x100;
        public const uint cmdIdAsfModuleExplorerToolWindow = 0x101;
        public const uint cmdIdAsfExplorerToolBar = 0x1009;
        public const uint cmdidRefreshCommand = 0x1020;
        public const uint cmdidSortCommand = 0x1030;
        public const uint cmdidASFWizardCommand = 0x1040;
        public const uint cmdidGettingStartedCommand = 0x1060;
        public const uint cmdidReferenceManualCommand = 0x1070;
        /// <summary>
        /// Values are not listed in ascending order; a new ID must be checked against every
        /// existing one rather than just the last.
        /// </summary>
        public const uint cmdidEditWithAppBuilder = 0x1035;
        public const uint cmdInvokeAppBuilderFromItemNode = 0x1036;
        public const uint cmdInvokeAppBuilderFromProjectNode = 0x1037;
        public const uint cmdInvokeAppBuilderFromToolBar = 0x1039;
        public const uint cmdInvokeAsfExplorerFromToolBar = 0x1041;
        public const uint cmdAddBoard = 0x1042;
        public const uint cmdAddBoardFromProject = 0x1043;
    };
}
