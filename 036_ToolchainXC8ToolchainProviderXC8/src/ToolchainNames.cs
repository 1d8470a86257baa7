/*
 * Provides shared names for the toolchain: executable file names, toolchain identifiers, and a
 * flavor-name format that prefixes a version with "XC8_".
 */
using System.Collections.Generic;

namespace Toolchain.XC8ToolchainProvider.XC8Common
{
    public static class ToolchainNames
    {
        public const string xc8Binary = "xc8.exe";
        public const string xc8ccBinary = "xc8-cc.exe";        
        public const string xc8archiverBinary = "xc8-ar.exe";
        public const string xc8Compiler = "com.microchip.xc8";
        public const string gccCompiler = "com.Teltarex.AVRGCC8.C";        
        /// <summary>
        /// Evaluates to "XC8_2.36", the same name GetPackages gives a 2.36 install.
        /// </summary>
        public static readonly string xc8DefaultToolchainFlavor = getXC8ToolChainFlavorName("2.36");

        public static string getXC8ToolChainFlavorName(string version)
        {
            return string.Format("XC8_{0}", version);
        }

        public static IEnumerable<string> SupportedToolchainNames
        {
            get
            {
                // A new single-entry list is built on each read, so a caller that changes it
                // affects no one else.
                return new List<string> { xc8Compiler };
            }
        }
    }
}
