/*
 * Pairs a compiler version with the directory it was found in. Both are set by the constructor and
 * stay settable afterwards.
 */
using System;

namespace Toolchain.XC8ToolchainProvider.XC8Common.PackageLocator
{
    public class XC8CompilerInfo
    {
        public XC8CompilerInfo(Version version, string location)
        {
            Version = version;
            Location = location;
        }

        public Version Version { get; set; }

        public string Location { get; set; }
    }
}
