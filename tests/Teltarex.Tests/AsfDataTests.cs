/*
 * Exercises the ASF data layer against a temporary copy of the stubs/asf tree. The Distribution
 * property starts the extension manager and the distribution manager once per process, and every
 * test reads that shared distribution or the manager singletons it registers. Module stores for a
 * device are built over the distribution's McuStore. Further copies of the tree serve as zip, git,
 * custom and deliberately broken distributions, so the shared copy's files stay as they were
 * copied. The managers are process-wide, so tests that add state (the custom distribution, the
 * delay configuration) undo it before they end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using LibGit2Sharp;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The ASF data layer (006) over a copy of the stand-in distribution stubs/asf, started as the
    /// content discoverer starts it.
    /// </summary>
    public class AsfDataTests
    {
        /// <summary>
        /// Serialises the first start, since xUnit may run test classes in parallel and several
        /// classes read Distribution.
        /// </summary>
        private static readonly object StartLock = new object();
        /// <summary>
        /// Set once the distribution is built; later calls return it without starting the managers
        /// again.
        /// </summary>
        private static AsfDistribution _distribution;

        /// <summary>
        /// The installed directory distribution; the first call starts both managers. Other test
        /// classes that need a started data layer use this too.
        /// </summary>
        public static AsfDistribution Distribution
        {
            get
            {
                lock (StartLock)
                {
                    if (_distribution == null)
                    {
                        // No IronPython library folder is installed here; the script needs none.
                        Environment.SetEnvironmentVariable("IRONPYTHONPATH", Path.GetTempPath());
                        // The copy is made before the managers start, so whatever they read or
                        // write about the content points into the temporary folder.
                        string root = CopyDistribution();
                        // Both managers enter initialisation before any extension or distribution
                        // is registered; each Begin call is paired with an End call in the finally
                        // block.
                        AsfDistributionManager.BeingInitialization();
                        AsfExtensionManager.BeingInitialization();
                        // Tells EndInitialization whether the start succeeded; it stays false if
                        // any step in the try block throws.
                        bool done = false;
                        try
                        {
                            // Only the copy's 3.0.0/extension.xml is registered with the extension
                            // manager.
                            AsfExtensionManager.Instance.Initialize(new List<string> { Path.Combine(root, "3.0.0", "extension.xml") });
                            _distribution = CreateDistribution(root, Path.Combine(root, "3.0.0"), false);
                            // Registering the instance with the manager is what lets GetLatest
                            // return this same object, as the first test checks.
                            AsfDistributionManager.Instance.Add(_distribution);
                            done = true;
                        }
                        finally
                        {
                            // The managers are ended in the reverse of the order they began, the
                            // extension manager first, and both receive the same success flag.
                            AsfExtensionManager.EndInitialization(done);
                            AsfDistributionManager.EndInitialization(done);
                        }
                    }
                    return _distribution;
                }
            }
        }

        /// <summary>
        /// CallerFilePath fills path with this source file's path at compile time, so stubs/asf is
        /// found two folders above this file's folder whatever the working directory is.
        /// </summary>
        private static string SourceDir([CallerFilePath] string path = null)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", "stubs", "asf"));
        }

        /// <summary>
        /// A fresh copy of stubs/asf in a temporary folder, so that generated files stay out of the tree.
        /// </summary>
        private static string CopyDistribution()
        {
            string source = SourceDir();
            // Each call gets a new GUID-named folder, so several copies in one run never collide.
            string target = Path.Combine(Path.GetTempPath(), "asfdata-" + Guid.NewGuid().ToString("N"));
            // Files whose path contains "scripts" are not copied; the interface script the
            // extension manager runs is the one beside the assembly, as the last test shows.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("scripts")))
            {
                // source.Length + 1 drops the source folder and its separator, so
                // <source>/3.0.0/extension.xml becomes 3.0.0/extension.xml under target.
                string copy = Path.Combine(target, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return target;
        }

        /// <summary>
        /// Builds the distribution of version 3.0.0 as the content discoverer does for a "dir" or "zip" manifest.
        /// </summary>
        private static AsfDistribution CreateDistribution(string manifestDir, string basePath, bool zip)
        {
            var version = new AsfContentVersion("3.0.0", "", "", "3.0.0", Path.Combine("3.0.0", "content.xml.cache"), true);
            // ManifestFileDir is set by hand, as a manifest read from disk would carry it; the
            // content type follows the zip flag.
            var manifest = new AsfManifest("Teltarex.ASF", new AsfContent(zip ? AsfContentType.Zip : AsfContentType.Directory, ".", new[] { version }), true) { ManifestFileDir = manifestDir };
            var installed = new InstalledAsfVersion { VersionText = "3.0.0", CommitTag = "3.0.0" };
            // The cache path is made absolute against manifestDir, so in both cases its folder is
            // <manifestDir>/3.0.0, while basePath is the folder or the zip file.
            string dbXml = Path.Combine(manifestDir, version.ContentCacheFilePath);
            return zip
                ? (AsfDistribution)new ZipBasedAsfDistribution(manifest, installed, basePath, Path.GetDirectoryName(dbXml), dbXml)
                : new DirectoryBasedAsfDistribution(manifest, installed, basePath, Path.GetDirectoryName(dbXml), dbXml);
        }

        /// <summary>
        /// Each call builds a new store for the device, but always over the one McuStore of the
        /// shared distribution.
        /// </summary>
        private static McuModuleStore Store(string device)
        {
            // McuStore asks the IDE's ASF service whether the project is an FDK project; that
            // service needs the VS shell, so the store for a plain project is built directly.
            return new McuModuleStore(device, "AVRGCC", Distribution.McuStore, false);
        }

        [Fact]
        public void ExtensionManagerRunsInterfaceScriptOverDistribution()
        {
            // Reading Distribution first makes sure both managers are started before their
            // singletons are queried.
            AsfDistribution distribution = Distribution;
            AsfExtensionManager manager = AsfExtensionManager.Instance;

            // Device names are stored in lower case; the list is sorted before it is compared.
            Assert.Equal(new[] { "at32uc3a0512", "atmega328p" }, manager.Devices.OrderBy(d => d));
            // Device lookup ignores case: ATmega328P matches the stored atmega328p.
            Assert.True(manager.IsMcuSupported("ATmega328P"));
            Assert.False(manager.IsMcuSupported("atxmega128a1"));
            // Extension ids also match regardless of case: teltarex.asf finds the extension
            // registered as Teltarex.ASF.
            Assert.Equal("Teltarex Software Framework", manager.GetExtension("teltarex.asf", "3.0.0").Fullname);
            Assert.Same(distribution, AsfDistributionManager.Instance.GetLatest("Teltarex.ASF"));
            Assert.Equal("asf", distribution.ShortName);
            Assert.Equal("Teltarex.ASF(3.0.0)", distribution.DisplayDistributionName);
            Assert.Contains("com.teltarex.avr32.sf.uc3a.drivers.gpio", manager.get_remote_ids("at32uc3a0512", "avr32.drivers.gpio#uc3"));
        }

        [Fact]
        public void ModuleStoreHoldsModulesOfDeviceWithDependenciesAndBuildItems()
        {
            McuModuleStore store = Store("ATmega328P");

            // "meta" and "application" modules are not offered at the top level; modules of the
            // other device are nowhere.
            Assert.Equal(new[] { "common.drivers.gpio", "common.services.delay" }, store.TopLevelModules.Keys.OrderBy(k => k));
            // common.utils is hidden, so it appears in AllModules but not among the top-level
            // modules.
            Assert.Contains("common.utils", store.AllModules.Keys);
            Assert.DoesNotContain("common.drivers.gpio#uc3", store.AllModules.Keys);
            Assert.DoesNotContain("common.applications.blink", store.AllModules.Keys);

            Module gpio = store.GetModule("common.drivers.gpio");
            Assert.Equal(ModuleElementType.SelectByDevice, gpio.ModuleElementType);
            Assert.Equal("driver", gpio.ModuleType);
            Assert.Equal("https://localhost/asf/megaavr/gpio", gpio.HelpUrl);
            Assert.Equal(new[] { "common.drivers.gpio#megaavr" }, gpio.TopLevelDependentModuleIDList);
            // CompleteDependentList includes indirect dependencies: gpio depends directly only on
            // the #megaavr variant, yet common.utils is listed as well.
            Assert.Equal(new[] { "common.drivers.gpio#megaavr", "common.utils" }, gpio.CompleteDependentList);
            // GetModulesDependedBy is the reverse lookup, from a dependency to the modules that
            // need it.
            Assert.Equal(new[] { gpio }, store.GetModulesDependedBy("common.drivers.gpio#megaavr"));

            Module driver = store.GetModule("common.drivers.gpio#megaavr");
            // Source and include paths keep the forward slashes written in the content.
            Assert.Equal(new[] { "common/drivers/gpio/megaavr/gpio.c" }, driver.CSource);
            Assert.Equal(new[] { "common/drivers/gpio" }, driver.Include);

            Module utils = store.GetModule("common.utils");
            Assert.Equal(new[] { "F_CPU=8000000", "NDEBUG" }, utils.Defines);
            Assert.Equal(new[] { "m" }, utils.CompilerLibraries);
            Assert.Empty(utils.BuildLinkerScript);
            Assert.Equal("ASF", utils.LicenseType);
            Assert.True(utils.IsHidden);

            Module delay = store.GetModule("common.services.delay#cycle");
            Assert.Equal(new[] { "common/services/delay/config/conf_delay.h" }, delay.ModuleConfigs);
            Assert.Equal(new[] { "common/services/delay/delay.h" }, delay.BuildHeaders);
            Assert.Equal(new[] { "conf_delay.h" }, delay.ModuleConfigRequiredHeaderFiles);
        }

        [Fact]
        public void ConfigurationChoosesModuleAndOnlyOffersOptionsOfDevice()
        {
            // The AVR8 device is offered only the cycle delay, while the UC3 device below is
            // offered both cycle and timer.
            Assert.Equal(new[] { "cycle" }, Store("atmega328p").GetModule("common.services.delay").Configurations);

            Module delay = Store("at32uc3a0512").GetModule("common.services.delay");
            Assert.Equal(new[] { "cycle", "timer" }, delay.Configurations);
            Assert.Equal("cycle", delay.CurrentConfiguration);
            // The configuration is set back to cycle in finally, even when an assert fails, so
            // timer is not left selected for anything else reading the same data.
            try
            {
                // Choosing timer swaps the module's top-level dependency to the #timer variant and
                // records the choice under the key config.common.services.delay.
                delay.CurrentConfiguration = "timer";
                Assert.Equal(new[] { "common.services.delay#timer" }, delay.TopLevelDependentModuleIDList);
                Assert.Equal("timer", delay.GetConfiguration()["config.common.services.delay"]);

                // An option the module does not offer is ignored.
                delay.CurrentConfiguration = "fast";
                Assert.Equal("timer", delay.CurrentConfiguration);
                // The timer variant's ModuleConfigs is joined with Path.Combine, so the expected
                // value uses the platform separator between the folder and the file name.
                Assert.Equal(new[] { Path.Combine("common/services/delay/config", "conf_delay.h") },
                    Store("at32uc3a0512").GetModule("common.services.delay#timer").ModuleConfigs);
            }
            finally
            {
                delay.CurrentConfiguration = "cycle";
            }
        }

        [Fact]
        public void BoardsOfDistributionAndDevice()
        {
            Assert.Equal(new[] { "board.evk_b", "board.xplained_a" }, Distribution.Boards.Select(b => b.Id).OrderBy(i => i));
            var boards = Distribution.GetBoardsForDevice("ATmega328P").ToList();
            // GetBoardsForDevice keeps content order and also returns board.dummy, a user board
            // that is not listed among the distribution's Boards.
            Assert.Equal(new[] { "board.xplained_a", "board.dummy" }, boards.Select(b => b.Id));
            Assert.True(boards[0].IsTeltarexBoard);
            Assert.True(boards[1].IsUserBoard);
            Assert.Equal("XPLAINED A", boards[0].Caption);
            Assert.Equal(new[] { "at32uc3a0512" }, Distribution.GetBoard("board.evk_b").DeviceSupport);
        }

        [Fact]
        public void DeviceGroupsFollowGroupMapsOfDevices()
        {
            Assert.NotNull(Distribution);
            var groups = AsfExtensionManager.Instance.DeviceGroups;

            Assert.Equal(new[] { "avr32", "avr8" }, groups.GetAllTopLevelGroups().Select(g => g.Name).OrderBy(n => n));
            // A group lists itself among its own subgroups: avr8 yields avr8 and megaavr.
            Assert.Equal(new[] { "avr8", "megaavr" }, groups.GetSubgroupsInGroup("avr8"));
            Assert.Equal(new[] { "atmega328p" }, groups.GetDevicesInGroup("avr8"));
            // A group with no devices of its own gives an empty list rather than an error.
            Assert.Empty(groups.GetDevicesInGroup("xmega"));
        }

        [Fact]
        public void DirectoryZipAndGitDistributionsReadSameFile()
        {
            const string file = "common/drivers/gpio/gpio.h";
            // The reference hash, taken from the shared directory distribution.
            string sha1 = Distribution.GetFileSha1(file);
            string zipRoot = CopyDistribution();
            string zipPath = Path.Combine(zipRoot, "asf-3.0.0.zip");
            // CreateFromDirectory does not include the base folder, so entry names start below
            // 3.0.0; the zip itself is written one level up, outside that folder.
            ZipFile.CreateFromDirectory(Path.Combine(zipRoot, "3.0.0"), zipPath);
            AsfDistribution zip = CreateDistribution(zipRoot, zipPath, true);
            // The zip's example projects are generated beside its content cache, where they are read.
            Assert.Equal(2, zip.ExampleProjects.Count());

            // The git distribution reads the file at the commit its version names.
            string repoPath = Path.Combine(zipRoot, "3.0.0");
            // The repository is created in the copy's 3.0.0 folder; the zip in the parent folder
            // is not staged.
            Repository.Init(repoPath);
            string sha;
            using (var repo = new Repository(repoPath))
            {
                Commands.Stage(repo, "*");
                var author = new Signature("t", "t@localhost", DateTimeOffset.Now);
                sha = repo.Commit("3.0.0", author, author).Sha;
            }
            // The working file is changed after the commit, so the matching hash below shows that
            // the git distribution reads the committed content, not the file on disk.
            File.WriteAllText(Path.Combine(repoPath, file), "changed after the commit");
            var manifest = new AsfManifest("Teltarex.ASF", null, true);
            string dbXml = Path.Combine(repoPath, "content.xml.cache");
            // CommitTag carries the raw commit SHA here instead of a tag name.
            var git = new VersionControlledAsfDistribution(manifest, new InstalledAsfVersion { VersionText = "3.0.0", CommitTag = sha }, repoPath, repoPath, dbXml);
            Assert.Equal(sha1, git.GetFileSha1(file));

            // 40 hex characters, the length of a SHA-1 digest written in hex.
            Assert.Equal(40, sha1.Length);
            // The zip distribution accepts a path written with backslashes and finds the same
            // entry.
            Assert.Equal(sha1, zip.GetFileSha1(file.Replace('/', '\\')));
            Assert.Equal(sha1, AsfDistribution.GetSha1HashForFile(Path.Combine(Distribution.BasePath, file)));
            Assert.Null(zip.GetFileStream("common/drivers/gpio/missing.h"));
            // A file that does not exist gives an empty hash string instead of an exception; in
            // the same way, an absent zip entry gives a null stream.
            Assert.Equal(string.Empty, AsfDistribution.GetSha1HashForFile(Path.Combine(Distribution.BasePath, "missing.h")));
        }

        [Fact]
        public void ExampleProjectsAndBoardTemplatesFromExampleProjectsXml()
        {
            var examples = Distribution.ExampleProjects.ToList();

            Assert.True(File.Exists(Distribution.ExampleProjectsXmlPath));
            Assert.Equal(new[] { "common.applications.blink.evk_b", "common.applications.blink.xplained_a" }, examples.Select(p => p.Id).OrderBy(i => i));
            var blink = Distribution.GetExampleProject("common.applications.blink.xplained_a");
            // Keywords keep content order, so GPIO comes before Delay.
            Assert.Equal(new[] { "GPIO", "Delay" }, blink.GetKeyWords("Technology"));
            Assert.Equal("3.0.0", blink.AsfVersion);
            Assert.True(blink.IsTeltarexBoard);
            // Only the user-board template serves the AVR8 device, and the UC3 device has none.
            Assert.Equal(new[] { "common.boards.user_board.megaavr" }, Distribution.GetBoardTemplatesForDevice("ATmega328P").Select(p => p.Id));
            Assert.False(Distribution.HasBoardTemplatesForDevice("at32uc3a0512"));
        }

        [Fact]
        public void CustomDistributionAddedOnlyWithNewVersionAndRemovedAgain()
        {
            Assert.NotNull(Distribution);
            var manager = AsfDistributionManager.Instance;
            string custom = Path.Combine(CopyDistribution(), "3.0.0");

            // Same uuid and version as the installed distribution: refused.
            manager.AddCustomDistribution(custom);
            Assert.Empty(manager.GetCustomDistributions());

            // Every "3.0.0" in the copy's extension.xml is replaced, which gives the copy version
            // 3.1.0, so the manager now accepts it.
            File.WriteAllText(Path.Combine(custom, "extension.xml"), File.ReadAllText(Path.Combine(custom, "extension.xml")).Replace("3.0.0", "3.1.0"));
            manager.AddCustomDistribution(custom);
            AsfDistribution added = manager.GetCustomDistributions().Single();
            // Custom distributions show their version with a -Custom suffix.
            Assert.Equal("3.1.0-Custom", added.DisplayVersionText);
            // Adding the custom distribution writes ExampleProjects.xml into its folder.
            Assert.True(File.Exists(Path.Combine(custom, "ExampleProjects.xml")));
            Assert.True(AsfExtensionManager.Instance.IsExtensionInstalled("Teltarex.ASF", "3.1.0"));
            // The custom 3.1.0 does not displace the installed distribution as the one GetLatest
            // returns.
            Assert.Same(Distribution, manager.GetLatest("Teltarex.ASF"));

            // Removal drops the custom distribution and also the extension registered for it, as
            // the next two asserts show.
            manager.RemoveCustomDistributions();
            Assert.Empty(manager.GetCustomDistributions());
            Assert.False(AsfExtensionManager.Instance.IsExtensionInstalled("Teltarex.ASF", "3.1.0"));
        }

        [Fact]
        public void SanityCheckReportsBrokenDatabase()
        {
            Assert.NotNull(Distribution);
            string broken = Path.Combine(CopyDistribution(), "3.0.0");
            // An unchanged copy passes the check with no errors.
            Assert.Empty(AsfExtensionManager.Instance.DoSanityCheckToExtension(Path.Combine(broken, "extension.xml")));

            string boards = Path.Combine(broken, "common", "boards", "asf.xml");
            // Pointing the board at a module id the content does not have, and then deleting a
            // file the content lists, gives broken references.
            File.WriteAllText(boards, File.ReadAllText(boards).Replace("\"common.drivers.gpio\"", "\"common.drivers.led\""));
            File.Delete(Path.Combine(broken, "common", "utils", "readme.txt"));

            var errors = AsfExtensionManager.Instance.DoSanityCheckToExtension(Path.Combine(broken, "extension.xml"));
            // Three errors in all, of which two are matched by their text here.
            Assert.Equal(3, errors.Count);
            Assert.Contains(errors, e => e.Contains("board.xplained_a requires common.drivers.led"));
            Assert.Contains(errors, e => e.Contains("common/utils/readme.txt does not exist"));
        }

        [Fact]
        public void MissingInterfaceScriptOrExtensionXmlStopsStart()
        {
            Assert.NotNull(Distribution);
            // Initialize fails on an extension.xml that does not exist and names that path in the
            // message.
            var e = Assert.Throws<FileNotFoundException>(() => AsfExtensionManager.Instance.Initialize(new List<string> { "/nowhere/extension.xml" }));
            Assert.Contains("/nowhere/extension.xml", e.Message);

            // The interface script is looked up under scripts/tools/project_generator, in the
            // folder of the assembly that holds AsfExtensionManager.
            string script = Path.Combine(Path.GetDirectoryName(typeof(AsfExtensionManager).Assembly.Location), "scripts", "tools", "project_generator", "asf_avrstudio5_interface.py");
            // The script is moved aside instead of deleted, and it is moved back in finally, so
            // later tests and later runs still find it.
            File.Move(script, script + ".away");
            try
            {
                // With an empty list there is no extension.xml to read, and the absent script
                // alone still makes Initialize throw.
                e = Assert.Throws<FileNotFoundException>(() => AsfExtensionManager.Instance.Initialize(new List<string>()));
                Assert.Matches("The framework interface script .*asf_avrstudio5_interface.py is missing", e.Message);
            }
            finally
            {
                File.Move(script + ".away", script);
            }
        }
    }
}
