/*
 * Declares a one-method contract for obtaining license information as a string, so callers can
 * depend on an interface instead of an implementation.
 */
using System.Xml.Schema;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Toolchain.XC8ToolchainProvider.XC8Common;
using Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics;
using Toolchain.XC8ToolchainProvider.XC8Common.XC8LicenseInfo;

namespace Toolchain.XC8ToolchainProvider.XC8Common.XC8LicenseInfo {
    public interface IXCLicenseManagerExecutor {
        /// <summary>
        /// The shown contract sets no string format and no failure behaviour.
        /// </summary>
        string executeXCLMForLicenseInfo();
    }
}
