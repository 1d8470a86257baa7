/*
 * Finds the compiler version of a package by running its xc8 executable with the version option
 * once, in the constructor, and caching the major.minor text. A null package or a missing
 * executable leaves that text empty, and getXC8ToolchainVersion then returns 0.0.
 */
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Library.Toolchain;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace Toolchain.XC8ToolchainProvider.XC8Common
{
    public class XC8VersionProvider : IXC8VersionProvider
    {
        private ToolchainPackage _toolchainPackage;
        private string toolchainBinaryPath = string.Empty;
        private string versionOption = "--ver";
        private string toolchainVersionAsString = string.Empty;

        public XC8VersionProvider(ToolchainPackage _package)
        {
            if (_package != null)
            {
                _toolchainPackage = _package;
                toolchainBinaryPath = Path.Combine(_toolchainPackage.BasePath, ToolchainNames.xc8Binary);
                toolchainVersionAsString = computeToolchainVersion();
            }
        }
        public Version getXC8ToolchainVersion()
        {
            // new Version() is 0.0, and it is returned when no version text was found.
            Version versionNumber = new Version();
            if (toolchainVersionAsString != string.Empty)
            {
                versionNumber = Version.Parse(toolchainVersionAsString);
            }

            return versionNumber;
        }

        private string computeToolchainVersion()
        {
            string version = string.Empty;
            if (File.Exists(toolchainBinaryPath))
            {
                string versionString = ToolchainUtils.GetUtilityVersion(toolchainBinaryPath, versionOption);
                if (!string.IsNullOrEmpty(versionString))
                {
                    // The pattern needs a space, a capital V, digits, a dot and more digits,
                    // followed by a line end or the end of the text. Output ending in " V2.36\n"
                    // matches, and the second pattern then takes "2.36". A three-part version such
                    // as V2.36.1 does not match, and the result stays empty.
                    Regex pattern = new Regex(@"( V\d+)\.(\d+)(\r\n|\n|$)");
                    Match match = pattern.Match(versionString);

                    if (match.Success)
                    {
                        var numPat = new Regex(@"(\d+)\.(\d+)");
                        version = numPat.Match(match.Value).Value;
                    }
                }
            }
            return version;
        }
    }
}
