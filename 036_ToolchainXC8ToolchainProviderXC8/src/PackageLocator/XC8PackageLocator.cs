/*
 * Turns the compiler installs found by a registry parser into a list of toolchain packages. The
 * constructor runs discovery once and keeps the version-sorted result. GetPackages builds one
 * package per install, named from its version, and puts version 2.36 first. It then appends a
 * "Native" package that points at the 2.36 install or, if there is none, at the last package in
 * the list. GetLatestInstalledXC8Toolchain returns the highest discovered version.
 */
using Teltarex.Studio.Extensibility.Toolchain;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Toolchain.XC8ToolchainProvider.XC8Common.PackageLocator
{
    public class XC8PackageLocator
    {
        /// <summary>
        /// When this is non-null, GetPackages starts from it instead of building a new list.
        /// </summary>
        private static List<ToolchainPackage> _xc8PkgList;
        /// <summary>
        /// Keyed by Version, so enumeration runs from the lowest version to the highest.
        /// </summary>
        SortedDictionary<Version, XC8CompilerInfo> installedXC8Toolchains;
        private IRegistryParser parser;
        #region Public Constructors

        public XC8PackageLocator() : this(new XC8RegistryParser())
        {
        }

        public XC8PackageLocator(IRegistryParser parser)
        {
            this.parser = parser;
            installedXC8Toolchains = parser.DiscoverInstalledXC8Toolchains();
        }
        #endregion

        /// <summary>
        /// Gets list of installed XC8 toolchains.
        /// </summary>
        public List<ToolchainPackage> GetPackages(string toolchainName)
        {
            if (string.IsNullOrEmpty(toolchainName))
            {
                throw new ArgumentException(toolchainName);
            }

            List<ToolchainPackage> XC8PkgLst = _xc8PkgList;

            ToolchainPackage nativeToolChain = null;
            // Packages are built only for the compiler's own toolchain name. Any other non-empty
            // name leaves the list null, and null is returned.
            if (XC8PkgLst == null && toolchainName == ToolchainNames.xc8Compiler)
            {
                XC8PkgLst = new List<ToolchainPackage>();

                foreach(var installedXC8 in installedXC8Toolchains)
                {
                    Version xc8Version = installedXC8.Key;
                    string currentXC8Version = ToolchainNames.getXC8ToolChainFlavorName(xc8Version.ToString());
                    string installedXc8BasePath = installedXC8.Value.Location;

                    ToolchainPackage package = new ToolchainPackage(currentXC8Version, installedXc8BasePath, true);
                    Version defaultXC8Version = new Version("2.36");
                    // Version equality compares every component, so a registry version of 2.36.0
                    // doesn't equal 2.36 and isn't moved to the front.
                    if (xc8Version.Equals(defaultXC8Version))
                    {
                        nativeToolChain = package;
                        // Example: installs 2.32, 2.36 and 2.40 give XC8_2.36, XC8_2.32 and
                        // XC8_2.40, followed by Native with the 2.36 path.
                        XC8PkgLst.Insert(0, package);
                    }
                    else
                    {
                        XC8PkgLst.Add(package);
                    }
                }
            }

            if (nativeToolChain != null)
            {
                XC8PkgLst.Add(new ToolchainPackage("Native", nativeToolChain.BasePath, true));
            }
            else if (XC8PkgLst != null && XC8PkgLst.Count > 0)
            {
                // Without a 2.36 install, Native takes the base path of the last entry, which is
                // the highest version. An empty list gets no Native entry and is returned empty.
                ToolchainPackage XC8 = new ToolchainPackage("Native", XC8PkgLst.LastOrDefault().BasePath, true);
                if (!XC8PkgLst.Contains(XC8))
                {
                    XC8PkgLst.Add(XC8);
                }
            }

            return XC8PkgLst;
        }

        /// <summary>
        /// Gets the latest installed XC8 toolchain available.
        /// </summary>
        public KeyValuePair<Version, XC8CompilerInfo> GetLatestInstalledXC8Toolchain()
        {
            // The dictionary is sorted in ascending order, so the last pair holds the highest
            // version. With no installs this is the default pair, whose key and value are both
            // null.
            return installedXC8Toolchains.LastOrDefault();
        }
    }
}
