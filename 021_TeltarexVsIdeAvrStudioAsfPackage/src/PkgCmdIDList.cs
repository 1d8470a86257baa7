namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    /// <summary>
    /// These ids must match the command ids in the package's command table; a value changed here
    /// alone no longer reaches its command.
    /// </summary>
    static class PkgCmdIDList
    {
        public const uint cmdidSoftwareFramework         = 0x0100;
        public const uint cmdidCreateExampleProject      = 0x0101;
        public const uint cmdidCompareSoftwareFrameworkFileFromItem = 0x0105;
        public const uint cmdidRevertToSoftwareFrameworkFileFromItem = 0x0106;
        /// <summary>
        /// 0x108 is the same as 0x0108; the values are written without a common width, and 0x0107
        /// and 0x0109 are used by other commands below.
        /// </summary>
        public const uint cmdidRevertToSoftwareFrameworkFileFromFolder = 0x108;
        public const uint cmdidViewExampleProjectOnlineHelp = 0x1043;
        public const uint cmdidViewExampleProjectOfflineHelp = 0x1044;
        public const uint ExampleProjectHelpMenu = 0x1041;
        public const uint cmdReloadAsfDistributions = 0x0107;
        public const uint cmdCheckForXdkUpdates = 0x1045;
        public const uint cmdReloadAsfProject = 0x0109;
        public const uint cmdValidateAsfDistributions = 0x0110;
        public const uint cmdInvokeAddFileToCustomDistribution = 0x1046;
    }
}
