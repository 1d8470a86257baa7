// The parts below the import wizard: the pack model and its conditions (009 Acme.DataModel), the
// component actions computed and executed on a project over real temp files (014 Acme.Actions), and the
// TeltarexStart.env_conf toolchain settings merged into the build configurations.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Xml;
using Acme.Actions;
using Acme.Actions.ActionInfo;
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.ActionInfo.Remove;
using Acme.Actions.Toolchain.EnvConfig;
using Acme.DataModel.Model;
using Acme.DataModel.Model.Filter;
using Acme.Utils;
using Microsoft.VisualStudio.Project.Automation;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// Runs the pack import pipeline against a throwaway directory tree. Each test starts with a
    /// fresh temp root that holds a pack folder and a Blinky project folder, a faked EnvDTE project
    /// whose items mirror real files, and a Node whose Debug and Release configurations hold the
    /// toolchain options the actions change. Tests build pack models, compute add and remove
    /// actions with AcmeActionBuilder or EnvConfFilesHandler, and run their executors on the fake
    /// project. They then check files on disk, the item tree, the toolchain options or the env_conf
    /// XML. xUnit creates a new instance for each test and disposes it afterwards, so each test
    /// gets its own root.
    /// </summary>
    public class AcmeActionsTests : IDisposable
    {
        /// <summary>
        /// Kind strings the fake items report; Add's Delete handler uses them to choose File.Delete
        /// or a recursive Directory.Delete.
        /// </summary>
        private const string FolderKind = EnvDTE.Constants.vsProjectItemKindPhysicalFolder;
        private const string FileKind = EnvDTE.Constants.vsProjectItemKindPhysicalFile;
        /// <summary>
        /// A dash-free GUID gives each test instance its own root, and Dispose deletes the whole
        /// tree.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "acme-" + Guid.NewGuid().ToString("N"));
        private readonly string _pack;
        private readonly string _projectDir;
        /// <summary>
        /// Root of the in-memory item tree; its Items is what the project's ProjectItems returns,
        /// so items the actions add land here and later assertions can see them.
        /// </summary>
        private readonly Item _projectRoot;
        /// <summary>
        /// Returned by the project's Object, so properties and toolchain options the actions set
        /// are written into this node.
        /// </summary>
        private readonly Node _node;
        private readonly EnvDTE.Project _project;

        public AcmeActionsTests()
        {
            _pack = Path.Combine(_root, "pack");
            _projectDir = Path.Combine(_root, "Blinky");
            Directory.CreateDirectory(_pack);
            Directory.CreateDirectory(_projectDir);
            _node = new Node { ProjectFolder = _projectDir };
            // Stored as the project's avrdevice property, the same device name CreatePack gives
            // the pack.
            _node.Properties["avrdevice"] = "ATSAME54P20A";
            _projectRoot = new Item { Name = "Blinky", Kind = FolderKind, Path = _projectDir };
            // Items is set after the Item exists because ItemsOf captures the item and reads its
            // Children on each call.
            _projectRoot.Items = ItemsOf(_projectRoot);
            // Documents enumerate as empty, so code that walks open documents through project.DTE
            // finds none.
            var documents = Fake.Of<EnvDTE.Documents>(new Dictionary<string, Func<object[], object>> { ["GetEnumerator"] = a => new object[0].GetEnumerator() });
            var dte = Fake.Of<EnvDTE.DTE>(new Dictionary<string, Func<object[], object>> { ["get_Documents"] = a => documents });
            // Each key names a member and the lambda gives its result, with get_ marking property
            // getters; FullName puts Blinky.cproj inside _projectDir.
            _project = Fake.Of<EnvDTE.Project>(new Dictionary<string, Func<object[], object>>
            {
                ["get_FullName"] = a => Path.Combine(_projectDir, "Blinky.cproj"),
                ["get_Name"] = a => "Blinky",
                ["get_Object"] = a => _node,
                ["get_ProjectItems"] = a => _projectRoot.Items,
                ["get_DTE"] = a => dte,
                ["Save"] = a => null,
            });
            // main.c exists on disk and as a project item, so the import test can check that
            // importing a pack deletes it.
            File.WriteAllText(Path.Combine(_projectDir, "main.c"), "int main(void) { return 0; }");
            Add(_projectRoot, "main.c", FileKind, Path.Combine(_projectDir, "main.c"));
        }

        public void Dispose()
        {
            // The recursive delete also removes every file the actions wrote under the root.
            Directory.Delete(_root, true);
        }

        [Fact]
        public void DeviceDetailsComeFromTheDeviceServiceAndDecideConditions()
        {
            // Props turns each pair into a get_ handler, so each fake returns these fixed values
            // from its property getters.
            var processor = Fake.Of<IProcessor>(Props(("Name", "cm4"), ("Core", "Cortex-M4"), ("Vendor", "Teltarex"), ("Fpu", "SP_FPU"), ("Mpu", "MPU"), ("Endian", "Little-endian")));
            var summary = Fake.Of<IDeviceSummary>(Props(("Name", "ATSAME54P20A"), ("Family", "SAM E"), ("Subfamily", "SAM E54"), ("Processors", new[] { processor })));
            var variant = Fake.Of<IVariant>(Props(("OrderCode", "ATSAME54P20A-AU")));
            var device = Fake.Of<IDevice>(Props(("Name", "ATSAME54P20A"), ("Variants", new List<IVariant> { variant })));
            // Registered under SDeviceInfoService, where DeviceDetails finds the summary and the
            // device; GetDeviceFromName returns the same device for any name.
            ATServiceProvider.AddService(typeof(SDeviceInfoService), Fake.Of<IDeviceInfoService>(new Dictionary<string, Func<object[], object>>
            {
                ["GetDeviceSummaries"] = a => new[] { summary },
                ["GetDeviceFromName"] = a => device,
            }));

            // The argument is lower case, yet the expected Dname below is ATSAME54P20A, the
            // spelling the faked summary and device use.
            var details = new DeviceDetails("atsame54p20a");

            // Dcore and Dfpu come from the processor in the summary's Processors, and Dvariant
            // from the variant's OrderCode.
            Assert.Equal(new[] { "ATSAME54P20A", "SAM E", "Cortex-M4", "SP_FPU", "ATSAME54P20A-AU" },
                new[] { details.Dname, details.Dfamily, details.Dcore, details.Dfpu, details.Dvariant });
            var same54 = new AcmeCondition("SAME54");
            // Dcore is given as cortex-m4 against the detail Cortex-M4 and the condition still
            // resolves true, so this match ignores case.
            same54.RequireFilters.Add(new DeviceFilter(new Dictionary<string, string> { { "Dfamily", "SAM E" }, { "Dcore", "cortex-m4" } }, details));
            Assert.True(same54.ResolveCondition());
            // A deny filter that matches makes the condition false even though every require
            // filter still holds.
            same54.DenyFilters.Add(new DeviceFilter(new Dictionary<string, string> { { "Dfpu", "SP_FPU" } }, details));
            Assert.False(same54.ResolveCondition());
            // Accept filters: one must hold; a condition that is missing from the pack never does.
            var accept = new AcmeCondition("ANY");
            accept.AcceptFilters.Add(new ConditionFilter(null, "missing"));
            Assert.False(accept.ResolveCondition());
            accept.AcceptFilters.Add(new DeviceFilter(new Dictionary<string, string> { { "Dname", "ATSAME54P20A" } }, details));
            Assert.True(accept.ResolveCondition());
        }

        [Fact]
        public void RemoveActionsUndoThePathsTheAddActionsSet()
        {
            var pack = CreatePack();

            var add = AcmeActionBuilder.ComputeAddActions(pack, null, null, false, new AcmeProject(_project)).ToList();
            var remove = AcmeActionBuilder.ComputeRemoveActions(pack, null).ToList();

            // Distinct and OrderBy make the check independent of action order and of how many
            // files share a folder; the three correspond to the Config and inc headers, the inc
            // Include entry and the library's Src.
            var added = add.OfType<IncludeActionInfo>().Select(a => a.IncludeFolderPath).Distinct().OrderBy(p => p);
            Assert.Equal(new[] { "../Config", "../inc", "../lib/inc" }, added);
            Assert.Equal(added, remove.OfType<RemoveIncludeActionInfo>().Select(a => a.IncludeFolderPath).Distinct().OrderBy(p => p));
            Assert.Equal(add.OfType<AddLibraryPathActionInfo>().Single().LibraryFolderPath, remove.OfType<RemoveLibrarySearchPathActionInfo>().Single().LibrarySearchFolderPath);
            Assert.Equal(add.OfType<IncludeLinkerScriptPathInfo>().Single().FilePath, remove.OfType<RemoveLinkerScriptPathActionInfo>().Single().FilePath);
            // Every file of the resolved component is imported and removed again; the denied one is not touched.
            Assert.Equal(5, add.OfType<ImportActionInfo>().Count());
            // The five are conf_clock.h, driver.c, driver.h, libdrv.a and same54.ld; the Doc
            // readme and the Include entry are left out. Comparing names as sequences also
            // requires the remove actions to follow the order of the imports.
            Assert.Equal(add.OfType<ImportActionInfo>().Select(a => a.File.Name), remove.OfType<RemoveFileActionInfo>().Select(a => a.AcmeFile.Name));
            Assert.DoesNotContain(add.OfType<ImportActionInfo>(), a => a.File.Name.Contains("denied"));
        }

        [Fact]
        public void NonSecureFilesOfATrustZoneProjectAreRemovedWithThePathsTheyWereAddedWith()
        {
            // The secure-side files live outside the project, under _root/secure, so their paths
            // leave the project folder.
            var secure = Path.Combine(_root, "secure");
            var pack = new CmsisPackInfo { DeviceName = "ATSAML11E16A" };
            pack.NonsecurecmsisFilesPathInfo.AddRange(new[] { ("HeaderFile", "trustzone/veneer.h"), ("LibraryFile", "Debug/libsecure.a"), ("LinkerScriptFile", "linker/saml11_ns.ld") }
                .Select(f => new NonsecureCmsisFilesPathInfo(f.Item1, Path.Combine(secure, f.Item2), true)));

            var add = AcmeActionBuilder.ComputeAddActions(pack, null, null, false, new AcmeProject(_project)).ToList();
            // On a reconfigure the old pack is read back from its copy in the project's START folder.
            pack.CmsisPackUnZippedFilePath = Path.Combine(_projectDir, Global.AcmeFolderName);
            var remove = AcmeActionBuilder.ComputeRemoveActions(pack, null).ToList();

            // As with ../Config elsewhere, include paths are written as seen from a folder one
            // level inside the project, so _root/secure/trustzone becomes ../../secure/trustzone.
            Assert.Equal("../../secure/trustzone", add.OfType<IncludeActionInfo>().Single().IncludeFolderPath);
            Assert.Equal(add.OfType<IncludeActionInfo>().Single().IncludeFolderPath, remove.OfType<RemoveIncludeActionInfo>().Single().IncludeFolderPath);
            Assert.Equal(add.OfType<AddLibraryPathActionInfo>().Single().LibraryFolderPath, remove.OfType<RemoveLibrarySearchPathActionInfo>().Single().LibrarySearchFolderPath);
            Assert.Equal(add.OfType<IncludeLinkerScriptPathInfo>().Single().FilePath, remove.OfType<RemoveLinkerScriptPathActionInfo>().Single().FilePath);
            // The files go into the project's folders by their kind, the project saved after each.
            var node = new AvrProjectNode { ProjectName = "Blinky", ProjectFolder = _projectDir };
            add.OfType<ImportNonsecureFilesActionInfo>().Single().ActionExecutor.Execute(new OAProject(node));
            // Parents follow the three entries in order: the header goes under Config, the library
            // at the project root (empty caption) and the linker script under Device_Startup.
            Assert.Equal(new[] { "Config", "", "Device_Startup" }, pack.NonsecurecmsisFilesPathInfo.Select(f => node.FindChild(f.filePath).Parent.Caption));
        }

        [Fact]
        public void ImportingAPackAndRemovingItAgainUndoesItsFilesAndPaths()
        {
            var pack = CreatePack();
            // The details carry only Dcore, Cortex-M4; the assertions below then expect
            // -mfloat-abi=softfp among the compiler's other flags.
            var details = Fake.Of<IDeviceDetails>(Props(("Dcore", "Cortex-M4")));

            // Each executor runs on the fake project in the order ComputeAddActions yields, so
            // item changes reach _projectRoot and option changes reach _node.
            foreach (var action in AcmeActionBuilder.ComputeAddActions(pack, null, details, false, new AcmeProject(_project)))
                action.ActionExecutor.Execute(_project);

            // Importing a pack deletes the project's existing main.c from disk.
            Assert.False(File.Exists(Path.Combine(_projectDir, "main.c")));
            foreach (var file in new[] { "Config/conf_clock.h", "src/driver.c", "inc/driver.h", "lib/gcc/libdrv.a", "linker/same54.ld" })
                Assert.True(File.Exists(Path.Combine(_projectDir, file)), file);
            // Only the five folders remain at the top: main.c has also left the item tree, and the
            // Doc readme's doc folder was never created.
            Assert.Equal(new[] { "Config", "inc", "lib", "linker", "src" }, _projectRoot.Children.Select(c => c.Name).OrderBy(n => n));
            // RTE_Components.h is generated in Config and holds the quoted device name and the
            // component's RteComponentsDotH text.
            var rte = File.ReadAllText(Path.Combine(_projectDir, "Config", "RTE_Components.h"));
            Assert.Contains("'ATSAME54P20A'", rte);
            Assert.Contains("#define RTE_DRIVER", rte);
            // Debug and Release get identical settings from the pack.
            foreach (var options in _node.ConfigurationManager.All.Select(c => c.ToolchainOptions))
            {
                Assert.Equal(new[] { "../Config", "../inc", "../lib/inc" }, options.CCompiler.IncludePaths.OrderBy(p => p));
                Assert.Equal(options.CCompiler.IncludePaths, options.Assembler.IncludePaths);
                Assert.Equal(new[] { "libdrv.a" }, options.Linker.Libraries);
                Assert.Equal(new[] { "../lib/gcc" }, options.Linker.LibrarySearchPaths);
                // The linker script goes in as a -T flag, its path relative in the same way as the
                // include folders.
                Assert.Equal("-T\"../linker/same54.ld\"", options.Linker.MiscellaneousSettings);
                Assert.Equal(new[] { "True" }, options.Linker.OtherProperties["armgcc.linker.general.UseNewlibNano"]);
                Assert.Contains("-mfloat-abi=softfp", options.CCompiler.OtherProperties["armgcc.compiler.miscellaneous.OtherFlags"].Single());
            }

            // ComputeRemoveActions is given only the pack; its executors then act on the same fake
            // project.
            foreach (var action in AcmeActionBuilder.ComputeRemoveActions(pack, null))
                action.ActionExecutor.Execute(_project);

            foreach (var file in new[] { "Config/conf_clock.h", "src/driver.c", "inc/driver.h", "lib/gcc/libdrv.a", "linker/same54.ld" })
                Assert.False(File.Exists(Path.Combine(_projectDir, file)), file);
            // MiscellaneousSettings ends as an empty string, not null, once the -T flag is
            // removed.
            foreach (var options in _node.ConfigurationManager.All.Select(c => c.ToolchainOptions))
            {
                Assert.Empty(options.CCompiler.IncludePaths);
                Assert.Empty(options.Linker.Libraries);
                Assert.Empty(options.Linker.LibrarySearchPaths);
                Assert.Equal(string.Empty, options.Linker.MiscellaneousSettings);
            }
        }

        [Fact]
        public void EnvConfSettingsGoToTheBuildConfigurationOfTheSameName()
        {
            // EnvConfiguration gives Release the linker flag -Wl,--gc-sections and Debug an empty
            // one.
            WriteEnvConf(_pack, EnvConfiguration("Debug", "DEBUG", "-O0", "../dbg"), EnvConfiguration("Release", "NDEBUG", "-Os", "../rel"));
            var actions = AcmeActionBuilder.CopyEnvConfigFile(new CmsisPackInfo { CmsisPackUnZippedFilePath = _pack }, null, null, false);

            foreach (var action in actions)
                action.ActionExecutor.Execute(_project);

            // Configurations always lists Debug then Release, so these indexes show values were
            // matched to configurations by name.
            var debug = _node.ConfigurationManager.All[0].ToolchainOptions;
            var release = _node.ConfigurationManager.All[1].ToolchainOptions;
            Assert.Equal(new[] { "DEBUG" }, debug.CCompiler.SymbolDefines);
            Assert.Equal("-O0", debug.CCompiler.OptimizationLevel);
            Assert.Equal(new[] { "../dbg" }, debug.CCompiler.IncludePaths);
            Assert.Equal(new[] { "NDEBUG" }, release.CCompiler.SymbolDefines);
            Assert.Equal("-Os", release.CCompiler.OptimizationLevel);
            Assert.Equal("-Wl,--gc-sections", release.Linker.MiscellaneousSettings);
            // The env_conf itself is copied into the project's START folder and named in the project.
            Assert.True(File.Exists(Path.Combine(_projectDir, Global.AcmeFolderName, "TeltarexStart.env_conf")));
            Assert.Equal(Path.Combine(Global.AcmeFolderName, "TeltarexStart.env_conf"), _node.GetProjectProperty(ProjectPropertyNames.AtStartFilePathElementName));
        }

        [Fact]
        public void ImportFlattensTheAllConfigurationAndStoresTheIdeDefaultsPerConfiguration()
        {
            // Debug-only settings that exist before the import; the stored defaults must keep
            // them.
            _node.ConfigurationManager.All[0].ToolchainOptions.CCompiler.IncludePaths.Add("../debug_inc");
            _node.ConfigurationManager.All[0].ToolchainOptions.CCompiler.SymbolDefines.Add("DEBUG");
            // A single configuration named All, which the import must expand.
            WriteEnvConf(_pack, EnvConfiguration("All", "SHARED", "-O1", "../shared"));

            // UpdateEnvConfDuringImport rewrites the pack's env_conf in place.
            new EnvConfFilesHandler(new AcmeProject(_project), new CmsisPackInfo { CmsisPackUnZippedFilePath = _pack }, null, false).UpdateEnvConfDuringImport();

            var envConf = File.ReadAllText(Path.Combine(_pack, "TeltarexStart.env_conf"));
            // All is replaced by one entry for each project configuration, Debug and Release.
            Assert.DoesNotContain("name=\"All\"", envConf);
            Assert.Contains("name=\"Debug\"", envConf);
            Assert.Contains("name=\"Release\"", envConf);
            // Single requires exactly one *Default.xml anywhere under the root, holding the IDE
            // settings from before the import.
            var defaults = File.ReadAllText(Directory.GetFiles(_root, "*Default.xml", SearchOption.AllDirectories).Single());
            Assert.Contains("../debug_inc", defaults);
            // Splitting on DEBUG gives one more piece than there are matches, so text with one
            // DEBUG splits into 2 pieces and the count is 1. The Debug define is stored once, not
            // once for each configuration.
            Assert.Equal(1, defaults.Split(new[] { "DEBUG" }, StringSplitOptions.None).Length - 1);
        }

        [Fact]
        public void ReconfigureResetsOptionsTheNewEnvConfDropsToTheIdeDefaultsOfEachConfiguration()
        {
            // Each configuration gets a different default so the test can show it is reset from
            // its own stored defaults.
            _node.ConfigurationManager.All[0].ToolchainOptions.CCompiler.IncludePaths.Add("../debug_default");
            _node.ConfigurationManager.All[1].ToolchainOptions.CCompiler.IncludePaths.Add("../release_default");
            var newPack = new CmsisPackInfo { CmsisPackUnZippedFilePath = _pack };
            var oldPack = new CmsisPackInfo { CmsisPackUnZippedFilePath = Path.Combine(_root, "old") };
            // The new env_conf has no include-path option, while the old one set ../dbg and
            // ../rel.
            WriteEnvConf(_pack, EnvConfiguration("Debug", "DEBUG", "-O0", null), EnvConfiguration("Release", "NDEBUG", "-Os", null));
            WriteEnvConf(oldPack.CmsisPackUnZippedFilePath, EnvConfiguration("Debug", "DEBUG", "-O0", "../dbg"), EnvConfiguration("Release", "NDEBUG", "-Os", "../rel"));
            // The import runs first so that the IDE defaults, including ../debug_default and
            // ../release_default, are stored before the reconfigure.
            new EnvConfFilesHandler(new AcmeProject(_project), newPack, null, false).UpdateEnvConfDuringImport();

            new EnvConfFilesHandler(new AcmeProject(_project), newPack, oldPack, true).UpdateEnvConfFilesDuringReconfigure();

            var envConf = new XmlDocument();
            envConf.Load(Path.Combine(_pack, "TeltarexStart.env_conf"));
            // Returns null when the option is missing, so the asserts also fail if the reset wrote
            // no include path.
            string IncludePaths(string configuration) => envConf.SelectSingleNode(
                $"//configuration[@name='{configuration}']/compiler-config/option[@id='armgcc_compiler_directories_IncludePaths']/value")?.InnerText;
            Assert.Equal("../debug_default", IncludePaths("Debug"));
            Assert.Equal("../release_default", IncludePaths("Release"));
        }

        [Fact]
        public void EnvConfLibrariesOfAnAvrGccProjectAreSetInTheirLinkOrder()
        {
            // One configuration whose avrgcc library option lists two names separated by a space.
            WriteEnvConf(_pack, @"<configuration environment=""Teltarex Studio"" name=""Debug"">
  <linker-config><option id=""avrgcc_linker_libraries_Libraries""><value>libdrv.a libm.a</value></option></linker-config>
</configuration>");

            foreach (var action in AcmeActionBuilder.CopyEnvConfigFile(new CmsisPackInfo { CmsisPackUnZippedFilePath = _pack }, null, null, false))
                action.ActionExecutor.Execute(_project);

            // The value is split at the space and the order kept: libdrv.a before libm.a.
            Assert.Equal(new[] { "libdrv.a", "libm.a" }, _node.ConfigurationManager.All[0].ToolchainOptions.Linker.Libraries);
        }

        [Fact]
        public void RemovingSeveralIncludeFoldersTakesEachFromTheCompiler()
        {
            var compiler = _node.ConfigurationManager.All[0].ToolchainOptions.CCompiler;
            // Two folders, and one execution of the action must remove both.
            compiler.IncludePaths = new List<string> { "../inc", "../lib/inc" };

            new RemoveIncludeAllActionInfo { IncludeFolderPaths = new List<string> { "../inc", "../lib/inc" } }.ActionExecutor.Execute(_project);

            Assert.Empty(compiler.IncludePaths);
        }

        [Fact]
        public void RemovingTheMainFileOfAProjectWithoutOneFails()
        {
            var removeMain = new RemoveMainFileActionInfo();
            // The first run removes main.c from the project; the second finds no main file.
            removeMain.ActionExecutor.Execute(_project);

            // xUnit's Assert.Throws matches the exact type Exception, not a subclass.
            Assert.Throws<Exception>(() => removeMain.ActionExecutor.Execute(_project));
        }

        /// <summary>
        /// Builds one TeltarexStart/Drivers component of eight entries that cover each case: a
        /// Config header, a source file, a header, a Doc header, an Include folder, a library with
        /// a Src folder, a linker script, and a source behind a condition that never holds.
        /// </summary>
        private CmsisPackInfo CreatePack()
        {
            var pack = new CmsisPackInfo { DeviceName = "ATSAME54P20A" };
            var component = new AcmeComponent { Cclass = "TeltarexStart", Cgroup = "Drivers", PackBasePath = _pack, RteComponentsDotH = "#define RTE_DRIVER" };
            component.Files.Add(PackFile(AcmeFileCategoryEnum.Header, "Config/conf_clock.h", AcmeFileAttributeEnum.Config));
            component.Files.Add(PackFile(AcmeFileCategoryEnum.Source, "src/driver.c"));
            component.Files.Add(PackFile(AcmeFileCategoryEnum.Header, "inc/driver.h"));
            component.Files.Add(PackFile(AcmeFileCategoryEnum.Header, "doc/readme.h", AcmeFileAttributeEnum.Doc));
            component.Files.Add(PackFile(AcmeFileCategoryEnum.Include, "inc"));
            var library = PackFile(AcmeFileCategoryEnum.Library, "lib/gcc/libdrv.a");
            // Src names the library's include folder, which shows up as ../lib/inc in the include
            // paths.
            library.Src = "lib/inc";
            component.Files.Add(library);
            component.Files.Add(PackFile(AcmeFileCategoryEnum.LinkerScript, "linker/same54.ld"));
            var denied = PackFile(AcmeFileCategoryEnum.Source, "src/denied.c");
            // The condition requires a condition named never that the pack does not define, so it
            // resolves false, like the missing condition in the device test, and denied.c is
            // skipped.
            denied.Condition = new AcmeCondition("never");
            denied.Condition.RequireFilters.Add(new ConditionFilter(null, "never"));
            component.Files.Add(denied);
            pack.Components.Add(component);
            return pack;
        }

        /// <summary>
        /// Writes the file into the pack with a comment naming it, except for Include entries,
        /// which name folders and get no file. It returns the model entry with its base path at the
        /// pack.
        /// </summary>
        private AcmeFile PackFile(AcmeFileCategoryEnum category, string name, AcmeFileAttributeEnum attribute = AcmeFileAttributeEnum.None)
        {
            var path = Path.Combine(_pack, name);
            if (category != AcmeFileCategoryEnum.Include)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, "/* " + name + " */");
            }
            return new AcmeFile { Category = category, Attribute = attribute, Name = name, PackBasePath = _pack };
        }

        /// <summary>
        /// Builds one configuration element. A null include leaves out the include-path option
        /// entirely, and only a configuration named Release gets -Wl,--gc-sections in its linker
        /// flags.
        /// </summary>
        private static string EnvConfiguration(string name, string define, string optimization, string include)
        {
            return $@"<configuration environment=""Teltarex Studio"" name=""{name}"">
  <compiler-config>
    <option id=""armgcc_compiler_symbols_DefSymbols""><value>{define}</value></option>
    <option id=""armgcc_compiler_optimization_level""><value>{optimization}</value></option>
    {(include == null ? "" : $@"<option id=""armgcc_compiler_directories_IncludePaths""><value>{include}</value></option>")}
  </compiler-config>
  <linker-config>
    <option id=""armgcc_linker_miscellaneous_LinkerFlags""><value>{(name == "Release" ? "-Wl,--gc-sections" : "")}</value></option>
  </linker-config>
</configuration>";
        }

        /// <summary>
        /// Wraps the configurations in environment/configurations and writes
        /// TeltarexStart.env_conf, creating the folder first because the old-pack folder does not
        /// exist yet.
        /// </summary>
        private static void WriteEnvConf(string folder, params string[] configurations)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "TeltarexStart.env_conf"),
                "<environment><configurations>" + string.Concat(configurations) + "</configurations></environment>");
        }

        /// <summary>
        /// For example, ("Dcore", "Cortex-M4") becomes get_Dcore returning Cortex-M4; the same name
        /// given twice makes ToDictionary throw.
        /// </summary>
        private static Dictionary<string, Func<object[], object>> Props(params (string Name, object Value)[] values)
        {
            return values.ToDictionary(v => "get_" + v.Name, v => (Func<object[], object>)(a => v.Value));
        }

        /// <summary>
        /// Reads folder.Children on every call, so later additions and deletions show up. Item
        /// looks a name up ignoring case and throws ArgumentException when it is absent. AddFolder
        /// creates the real directory under folder.Path before adding the item.
        /// </summary>
        private EnvDTE.ProjectItems ItemsOf(Item folder)
        {
            return Fake.Of<EnvDTE.ProjectItems>(new Dictionary<string, Func<object[], object>>
            {
                ["GetEnumerator"] = a => folder.Children.Select(c => c.Dte).ToList().GetEnumerator(),
                ["get_Count"] = a => folder.Children.Count,
                ["Item"] = a => (folder.Children.FirstOrDefault(c => string.Equals(c.Name, a[0] as string, StringComparison.OrdinalIgnoreCase))
                                 ?? throw new ArgumentException("No project item " + a[0])).Dte,
                ["AddFromFile"] = a => Add(folder, Path.GetFileName((string)a[0]), FileKind, (string)a[0]).Dte,
                ["AddFolder"] = a => Add(folder, (string)a[0], FolderKind, Directory.CreateDirectory(Path.Combine(folder.Path, (string)a[0])).FullName).Dte,
            });
        }

        private Item Add(Item parent, string name, string kind, string path)
        {
            // An existing child with the same name is returned instead of adding a duplicate, so
            // repeated AddFromFile or AddFolder calls add nothing new.
            var item = parent.Children.FirstOrDefault(c => c.Name == name);
            if (item != null)
                return item;
            item = new Item { Name = name, Kind = kind, Path = path };
            item.Items = ItemsOf(item);
            // The ProjectItem's Object is the Item itself; Delete unlinks it from its parent and
            // removes the real file, or the folder with all its contents.
            item.Dte = Fake.Of<EnvDTE.ProjectItem>(new Dictionary<string, Func<object[], object>>
            {
                ["get_Name"] = a => item.Name,
                ["get_Kind"] = a => item.Kind,
                ["get_ProjectItems"] = a => item.Items,
                ["get_Object"] = a => item,
                ["Delete"] = a =>
                {
                    parent.Children.Remove(item);
                    if (kind == FileKind) File.Delete(path); else Directory.Delete(path, true);
                    return null;
                },
            });
            parent.Children.Add(item);
            return item;
        }

        /// <summary>A project item over a real file or folder; Url is what the project node's item object gives.</summary>
        public class Item
        {
            public string Name { get; set; }
            public string Kind { get; set; }
            public string Path { get; set; }
            public string Url => Path;
            /// <summary>
            /// Kept in insertion order, which the ProjectItems enumeration follows.
            /// </summary>
            public List<Item> Children { get; } = new List<Item>();
            public EnvDTE.ProjectItems Items { get; set; }
            public EnvDTE.ProjectItem Dte { get; set; }
        }

        /// <summary>The project node behind EnvDTE.Project.Object: properties and the Debug/Release configurations.</summary>
        public class Node
        {
            public string ProjectFolder { get; set; }
            public Dictionary<string, string> Properties { get; } = new Dictionary<string, string>();
            public Configurations ConfigurationManager { get; } = new Configurations();
            /// <summary>
            /// A property that was never set reads as an empty string, not null.
            /// </summary>
            public string GetProjectProperty(string name) => Properties.TryGetValue(name, out var value) ? value : string.Empty;
            public void SetProjectProperty(string name, string value) => Properties[name] = value;
        }

        public class Configurations
        {
            /// <summary>
            /// Always Debug then Release, which lets the tests index All[0] as Debug and All[1] as
            /// Release.
            /// </summary>
            public List<Configuration> All { get; } = new List<Configuration> { new Configuration { Name = "Debug" }, new Configuration { Name = "Release" } };
            /// <summary>
            /// Hands each Configuration to the action as an object, in list order.
            /// </summary>
            public void ModifyAllConfigurations(Action<object> modify) => All.ForEach(modify);
        }

        public class Configuration
        {
            public string Name { get; set; }
            /// <summary>
            /// Each configuration gets its own new compiler, assembler and linker option objects,
            /// so configurations never share option lists.
            /// </summary>
            public ProjectToolchainOptions ToolchainOptions { get; set; } = new ProjectToolchainOptions
            {
                CCompiler = new CCompilerOptions(), Assembler = new AssemblerOptions(), Linker = new LinkerOptions()
            };
        }
    }
}
