using System;
using System.Collections.Generic;

namespace Toolchain.XC8ToolchainProvider.XC8Common.PackageLocator
{
    /// <summary>
    /// Source of the installed XC8 compilers, keyed and ordered by version.
    /// </summary>
    public interface IRegistryParser
    {
        SortedDictionary<Version, XC8CompilerInfo> DiscoverInstalledXC8Toolchains();
    }
}
