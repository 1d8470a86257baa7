/*
 * Finds installed compilers by reading the machine-wide uninstall entries in the Windows registry.
 * It first collects the uninstall subkey names that start with the compiler's display-name prefix.
 * It then opens each of those subkeys, reads DisplayVersion and InstallLocation, and keeps
 * installs at version 2.20 or above. Each kept install is keyed by its version, with the bin
 * folder under its install location as the path. The registry view follows the operating system's
 * bitness, so a 32-bit process on 64-bit Windows still reads the 64-bit view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace Toolchain.XC8ToolchainProvider.XC8Common.PackageLocator
{
    public class XC8RegistryParser : IRegistryParser
    {
        #region Private methods
        private string GetWindowsRegistrationHive()
        {
            return @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        }

        private List<string> GetInstalledXC8RegistryKeyNames()
        {
            RegistryKey localKey = null;
            RegistryKey xc8RegistryKey = null;
            List<string> xc8Subkeys = new List<string>();
            var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

            // To locate XC8 compilers, it requires to inspect registered software for install instance that creates key MPLAB XC8 C Compiler v:1.*
            using (localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
            using (xc8RegistryKey = localKey.OpenSubKey(GetWindowsRegistrationHive()))
            {
                if (xc8RegistryKey == null)
                {
                    // A missing uninstall key gives an empty list, and so no discovered installs.
                    return xc8Subkeys;
                }
                xc8Subkeys =
                    xc8RegistryKey.GetSubKeyNames().
                    Where(x => x.StartsWith("MPLAB XC8 C Compiler")).ToList();
                return xc8Subkeys;
            }
        }
        #endregion

        public SortedDictionary<Version, XC8CompilerInfo> DiscoverInstalledXC8Toolchains()
        {
            List<string> xc8Subkeys = GetInstalledXC8RegistryKeyNames();

            var installedXC8Toolchains = new SortedDictionary<Version, XC8CompilerInfo>();
            RegistryKey localKey = null;
            RegistryKey xc8RegistryKey = null;
            var registryView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;
            // Installs below this version are left out. Components compare numerically, so 2.3 is
            // dropped (3 < 20) while 2.20 and 2.40 are kept.
            var minimumSupportedVersion = new Version("2.20");

            xc8Subkeys.ForEach(xc8Subkey =>
            {
                // The base key is reopened for each subkey, and both handles are disposed at the
                // end of each iteration.
                using (localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                using (xc8RegistryKey = localKey.OpenSubKey(Path.Combine(GetWindowsRegistrationHive(), xc8Subkey)))
                {
                    if (xc8RegistryKey != null)
                    {
                        // Keeps only digits and dots, so "v2.36" becomes "2.36"; entries without a
                        // valid version or an install location are skipped.
                        string xc8Version = Regex.Replace(Convert.ToString(xc8RegistryKey.GetValue("DisplayVersion")), "[^0-9.]", "");
                        // Convert.ToString turns a missing value into an empty string, which the
                        // check below rejects.
                        string installLocation = Convert.ToString(xc8RegistryKey.GetValue("InstallLocation"));
                        Version thisXC8Version;
                        if (Version.TryParse(xc8Version, out thisXC8Version) && !string.IsNullOrEmpty(installLocation))
                        {
                            if (thisXC8Version >= minimumSupportedVersion)
                            {
                                // Example: an InstallLocation of "C:/tools/cc/" becomes
                                // "C:/tools/cc/bin" and then "C:\tools\cc\bin".
                                string thisxc8Location = normalizeSlashes(Path.Combine(installLocation, "bin"));
                                // Of two entries with the same version, the later one is kept.
                                installedXC8Toolchains[thisXC8Version] = new XC8CompilerInfo(thisXC8Version, thisxc8Location);
                            }
                        }
                    }
                }
            });

            return installedXC8Toolchains;
        }

        /// <summary>
        /// Will return Normalized path in format
        /// c:\tmp
        /// i.e. With back slash and with no trailing slash 
        /// </summary>
        /// <param name="xc8CompilerPath"></param>
        private string normalizeSlashes(string xc8CompilerPath)
        {
            // Only one trailing backslash is removed, so "c:\tmp\\" becomes "c:\tmp\".
            string normalizedPath = xc8CompilerPath.Replace("/", "\\");
            if (normalizedPath.EndsWith(@"\"))
            {
                normalizedPath = normalizedPath.Remove(normalizedPath.Length - 1, 1);
            }

            return normalizedPath;
        }
    }
}
