/*
 * Tests the XC8 toolchain support: package locating, registry scanning, version probing, device
 * filtering, device-pack lookup and licence statistics. Small stubs supply the registry, device
 * info, metrics and toolchain services. The compiler and licence tools are shell scripts in a
 * per-test temp folder that print fixed text, and the code under test runs them and parses what
 * they print. The licence test registers stubs in the process-wide ATServiceProvider only while
 * the logger is constructed, and the pack test sets an environment variable; both are cleared in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Teltarex.AVRStudio.Branding.UsageExperiencePackage;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Toolchain.XC8ToolchainProvider.XC8Common;
using Toolchain.XC8ToolchainProvider.XC8Common.DeviceSupport;
using Toolchain.XC8ToolchainProvider.XC8Common.PackageLocator;
using Toolchain.XC8ToolchainProvider.XC8Common.ToolchainOptionsHelper;
using Toolchain.XC8ToolchainProvider.XC8Common.XC8LicenseInfo;
using Toolchain.XC8ToolchainProvider.XC8Common.XC8Statistics;
using Xunit;

namespace Teltarex.Tests
{
    public class Xc8Tests : IDisposable
    {
        /// <summary>
        /// Created in the field initializer, so each test instance has its own folder before the
        /// test body runs; Dispose removes it.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "xc8-" + Guid.NewGuid())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private class Registry : IRegistryParser
        {
            public string[] Versions;
            /// <summary>
            /// Each listed version maps to a compiler info whose base path is built from the
            /// version text; for example, 2.36 gives C:\xc8\v2.36\bin.
            /// </summary>
            public SortedDictionary<Version, XC8CompilerInfo> DiscoverInstalledXC8Toolchains() =>
                new SortedDictionary<Version, XC8CompilerInfo>(Versions.ToDictionary(v => new Version(v), v => new XC8CompilerInfo(new Version(v), @"C:\xc8\v" + v + @"\bin")));
        }

        private class Devices : IDeviceInfoService
        {
            /// <summary>
            /// ATSAM names get the platform cast from 99 and every other name gets AVR8; the
            /// device-support test expects the ATSAM name to be rejected.
            /// </summary>
            public Platforms GetPlatform(string deviceName) => deviceName.StartsWith("ATSAM") ? (Platforms)99 : Platforms.AVR8;
            public IEnumerable<IDeviceSummary> GetDeviceSummaries() => throw new NotSupportedException();
            public IDevice GetDeviceFromName(string deviceName) => throw new NotSupportedException();
        }

        private class Metrics : IMetricService
        {
            public List<IDictionary<string, string>> Logged = new List<IDictionary<string, string>>();
            public Task LogAsync(string bucketName, IDictionary<string, string> entries)
            {
                // Fails the test if the logger writes to any bucket other than xc-license.
                Assert.Equal("xc-license", bucketName);
                Logged.Add(entries);
                return Task.CompletedTask;
            }
        }

        private class Toolchains : IToolchainService, IToolchainPackagesManager
        {
            public ToolchainPackage DefaultPackage { get; set; }
            /// <summary>
            /// Only the xc8 toolchain name gets a packages manager, which is this stub; the test
            /// expects DefaultXC8Version to come from its DefaultPackage.
            /// </summary>
            public IToolchainPackagesManager GetPackagesManager(string toolchainName) => toolchainName == ToolchainNames.xc8Compiler ? this : null;
            public IEnumerable<IToolchain> GetAllToolchains() => throw new NotSupportedException();
            public IToolchain GetToolchain(string name, string flavour) => throw new NotSupportedException();
        }

        /// <summary>
        /// Writes an executable sh script that prints output through printf, so the \n escapes in
        /// output become newlines; output must not contain a single quote, since it sits inside
        /// single quotes.
        /// </summary>
        private string Script(string name, string output)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "#!/bin/sh\nprintf '" + output + "'\n");
            // Waiting for chmod makes the script executable before the code under test starts it.
            Process.Start("chmod", "+x " + path).WaitForExit();
            return path;
        }

        [Fact]
        public void Locator_PutsDefaultFirstAndNativeLast()
        {
            // With 2.36 installed it comes first, then 2.20 and 2.40, then Native pointing at the
            // 2.36 bin folder; in the next case, without 2.36, Native points at the latest
            // version, 2.40.
            var packages = new XC8PackageLocator(new Registry { Versions = new[] { "2.20", "2.36", "2.40" } }).GetPackages(ToolchainNames.xc8Compiler);
            Assert.Equal(new[] { "XC8_2.36", "XC8_2.20", "XC8_2.40", "Native" }, packages.Select(p => p.Name));
            Assert.Equal(@"C:\xc8\v2.36\bin", packages.Last().BasePath);

            var locator = new XC8PackageLocator(new Registry { Versions = new[] { "2.40", "2.20" } });
            Assert.Equal(@"C:\xc8\v2.40\bin", locator.GetPackages(ToolchainNames.xc8Compiler).Last().BasePath);
            Assert.Equal(new Version(2, 40), locator.GetLatestInstalledXC8Toolchain().Key);
            // Any toolchain name other than xc8 gets null, not an empty list.
            Assert.Null(locator.GetPackages("com.other.gcc"));
        }

        [Fact]
        public void RegistryParser_NoUninstallKeyMeansNothingInstalled()
        {
            // With no uninstall key, as on this host, discovery returns an empty dictionary rather
            // than throwing.
            Assert.Empty(new XC8RegistryParser().DiscoverInstalledXC8Toolchains());
        }

        [Fact]
        public void VersionProvider_RunsCompilerWithVer()
        {
            // The script named as the compiler binary prints a banner whose V2.36 should parse to
            // version 2.36.
            Script(ToolchainNames.xc8Binary, "Microchip MPLAB XC8 C Compiler V2.36\\nBuild date: Mar  8 2022\\n");
            Assert.Equal(new Version(2, 36), new XC8VersionProvider(new ToolchainPackage("XC8_2.36", dir, true)).getXC8ToolchainVersion());
            // A base path with no compiler gives an empty Version, 0.0, instead of an exception.
            Assert.Equal(new Version(), new XC8VersionProvider(new ToolchainPackage("XC8_2.36", Path.Combine(dir, "none"), true)).getXC8ToolchainVersion());
        }

        [Fact]
        public void DeviceSupport_NeedsAvr8AndNotDenied()
        {
            var support = new XC8DeviceSupport(new Devices());
            // ATmega4809 is AVR8 and allowed; attiny11 is refused even though the stub calls it
            // AVR8; the ATSAM name fails the platform check; an empty name is refused.
            Assert.True(support.isDeviceSupported("ATmega4809"));
            Assert.False(support.isDeviceSupported("attiny11"));
            Assert.False(support.isDeviceSupported("ATSAMD21J18A"));
            Assert.False(support.isDeviceSupported(""));
        }

        [Fact]
        public void MdfpPath_ReadFromPdscOfPackInEnvironment()
        {
            string pack = Directory.CreateDirectory(Path.Combine(dir, "ATmega_DFP", "1.0")).FullName;
            Directory.CreateDirectory(Path.Combine(pack, "xc8"));
            // The pdsc declares an xc8 extension for ATmega4809 only, and the test expects it to
            // resolve to the pack's xc8 subfolder.
            File.WriteAllText(Path.Combine(pack, "Microchip.ATmega_DFP.pdsc"),
                "<package xmlns:mchp='http://crownking/pack-device-microchip-extension'><devices><family><device Dname='ATmega4809'>" +
                "<environment name='microchip'><mchp:extension><mchp:xc8 name='xc8'/></mchp:extension></environment></device></family></devices></package>");
            // The provider finds the pack through this environment variable; clearing it in
            // finally keeps later tests from inheriting it.
            Environment.SetEnvironmentVariable(XC8MdfpPathProvider.PackPathEnvironmentVariableName, pack);
            try
            {
                var provider = new XC8MdfpPathProvider();
                Assert.True(provider.GetMdfpPath("ATmega4809", out string path));
                Assert.Equal(Path.Combine(pack, "xc8"), path);
                // ATmega328P is not in this pdsc, so the current pack has no path for it.
                Assert.False(provider.IsMdfpPathExistsForCurrentPack("ATmega328P"));
            }
            finally
            {
                Environment.SetEnvironmentVariable(XC8MdfpPathProvider.PackPathEnvironmentVariableName, null);
            }
        }

        [Fact]
        public void LicenseLogger_UploadsParsedStatisticsEachRun()
        {
            Script(ToolchainNames.xc8Binary, "XC8 C Compiler V2.36\\n");
            // The licence tool prints two product lines; only the swxc8 one is expected in the
            // statistics.
            Script("xclm.exe", "xclm version 2.0\\nProduct: swxc8 License Type: PRO Mode: Workstation Expiry:\\nProduct: swxc16 License Type: PRO\\n");
            var metrics = new Metrics();
            // These services are registered only while the logger is constructed, so it must take
            // what it needs in its constructor; logging runs after they are cleared.
            ATServiceProvider.AddService(typeof(IToolchainService), new Toolchains { DefaultPackage = new ToolchainPackage("XC8_2.36", dir, true) });
            ATServiceProvider.AddService(typeof(SMetricService), metrics);
            XC8LicenseInfoLogger logger;
            try
            {
                logger = new XC8LicenseInfoLogger();
            }
            finally
            {
                ATServiceProvider.AddService(typeof(IToolchainService), null);
                ATServiceProvider.AddService(typeof(SMetricService), null);
            }
            // Called twice to check that every call uploads, which gives two entries.
            logger.logXCStatistics();
            logger.logXCStatistics();

            Assert.Equal(2, metrics.Logged.Count);
            var stats = metrics.Logged[1];
            Assert.Equal(MetricHelpers.GetMachineId(), stats["id"]);
            Assert.Equal("swxc8", stats["Product"]);
            Assert.Equal("PRO", stats["License Type"]);
            // Mode: Workstation becomes a Workstation key with the value true, and the empty
            // Expiry: is left out.
            Assert.Equal("true", stats["Workstation"]);
            Assert.Equal("2.36", stats["DefaultXC8Version"]);
            Assert.False(stats.ContainsKey("Expiry"));

            // Output without an xc8 line records a free licence.
            logger.uploadLicenseInfo("Product: swxc16 License Type: PRO");
            Assert.Equal("true", metrics.Logged[2]["Free"]);
        }
    }
}
