namespace Teltarex.FDK {
    /// <summary>
    /// Helper class that exposes all command IDs used across VS Package.
    /// </summary>
    internal static class PkgCmdIDList {
        public const uint cmdidFdkCommand = 0x100;
        public const int cmdidFdkAsfExample = 0x0105;
        public const int cmdidFdkAsfModule = 0x0106;
        public const int cmdidFdkThirdPartyAsfExample = 0x0107;
        public const int cmdidFdkThirdPartyAsfModule = 0x0108;
        public const int cmdInvokeValidatePackageFromProjectNode = 0x0114;
        public const int cmdInvokeGenerateVsixFromProjectNode = 0x0115;
        public const int cmdidInvokeGenerateExtensionFromSolutionNode = 0x0109;
    };
}
