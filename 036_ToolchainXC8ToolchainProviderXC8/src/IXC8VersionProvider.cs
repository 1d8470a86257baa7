using System;

namespace Toolchain.XC8ToolchainProvider.XC8Common
{
    /// <summary>
    /// Gives the version of an XC8 compiler.
    /// </summary>
    public interface IXC8VersionProvider
    {
        Version getXC8ToolchainVersion();
    }
}
