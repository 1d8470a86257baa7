/*
 * Holds the numeric command identifiers of the package's menu commands as integer constants, one
 * per command, all distinct.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    static class PkgCmdIDList
    {
        public const int cmdidSoftwareFramework         = 0x0100;
        public const int cmdidCreateExampleProject      = 0x0101;
        public const int cmdidCompareSoftwareFrameworkFileFromItem = 0x0105;
        public const int cmdidRevertToSoftwareFrameworkFileFromItem = 0x0106;
        /// <summary>
        /// 0x108 has the same value as 0x0108, and the list is not sorted: 0x0107 appears further
        /// down.
        /// </summary>
        public const int cmdidRevertToSoftwareFrameworkFileFromFolder = 0x108;
        public const int cmdidViewExampleProjectOnlineHelp = 0x1043;
        public const int cmdidViewExampleProjectOfflineHelp = 0x1044;
        public const int ExampleProjectHelpMenu = 0x1041;
        public const int cmdReloadAsfDistributions = 0x0107;
        public const int cmdCheckForXdkUpdates = 0x1045;
        public const int cmdReloadAsfProject = 0x0109;
        /// <summary>
        /// The value is hexadecimal, 272 in decimal, so it does not directly follow 0x0109 (265).
        /// </summary>
        public const int cmdValidateAsfDistributions = 0x0110;
        public const int cmdInvokeAddFileToCustomDistribution = 0x1046;
    }
}
