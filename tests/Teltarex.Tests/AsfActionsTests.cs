/*
 * Checks that module action lists built from the distribution's MCU store run against an AVR
 * project in a temp folder, changing files, project items and each configuration's toolchain
 * options, and that the framework config records what was imported. The static constructor
 * registers the AVR Studio app-builder provider and makes it current before any test builds action
 * groups. Group loads one module's Add or Remove list. NewProject creates a project with Debug and
 * Release configurations, and Options reads their toolchain options in that order. xUnit makes a
 * new instance for each test, so each test gets its own folder, which Dispose deletes with its
 * contents.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.VisualStudio.Project;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Library.Toolchain;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionExecutors;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.AppBuilder;
using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor.Providers;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// Module action lists (007), their executors and filters for the AVR project system (016) and the
    /// project's framework config (030), over the stand-in distribution and a stand-in project on disk.
    /// </summary>
    public class AsfActionsTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format (32 hex digits, no hyphens) makes the folder name unique per
        /// instance, so repeated or parallel runs never share files; only NewProject and the
        /// compare test create the folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "asfactions-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Runs once, before the first instance is made. The provider is registered first, then its
        /// id (the enum member's name, through ToString) is made the current one.
        /// </summary>
        static AsfActionsTests()
        {
            // As the package starts it: the provider registers, then becomes the current one.
            AppBuilderProviderRegistrar.RegisterProvider(new AvrStudioAppBuilderProvider());
            AppBuilderContext.CurrentProviderId = AppBuilderProviderType.AvrStudio5.ToString();
        }

        /// <summary>
        /// The Exists check covers tests that never create the folder, such as those that only
        /// build action groups or round-trip the config; the true argument deletes everything
        /// inside.
        /// </summary>
        public void Dispose()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// Builds the action list of one module for the ATmega328P with AVRGCC, from the shared
        /// distribution's store. LoadActions runs before the group is returned, so callers can read
        /// Actions directly.
        /// </summary>
        private static ModuleSelectionActionGroupInfo Group(string moduleId, ModuleSelectionActionType type)
        {
            var store = new McuModuleStore("ATmega328P", "AVRGCC", AsfDataTests.Distribution.McuStore, false);
            var group = new ModuleSelectionActionGroupInfo(store.GetModule(moduleId), type, null);
            group.LoadActions(false, new List<string>());
            return group;
        }

        /// <summary>An AVR8 C project with Debug and Release configurations in a new folder.</summary>
        private AvrProjectNode NewProject()
        {
            // CreateDirectory does nothing when the folder already exists, so a second call in the
            // same test would reuse the folder.
            Directory.CreateDirectory(_folder);
            var node = new AvrProjectNode { ProjectName = "App", ProjectFolder = _folder };
            node.SetProjectProperty("ToolchainName", "com.Teltarex.AVRGCC8.C");
            foreach (var name in new[] { "Debug", "Release" })
            {
                var options = new ProjectToolchainOptions { PreprocessingAssembler = null };
                // Each configuration gets its own options object. Debug is added before Release,
                // so Options yields Debug first, and the index checks in the property-setter test
                // rely on that.
                node.ConfigurationManager.ProjectConfigurations.Add(new AvrProjectConfig(name, new AvrProjectConfigProperties { Name = name, ToolchainOptions = options }));
            }
            return node;
        }

        private static IEnumerable<ProjectToolchainOptions> Options(AvrProjectNode node)
        {
            // The cast to the AVR properties type is what gives access to ToolchainOptions; the
            // order is that of ProjectConfigurations.
            return node.ConfigurationManager.ProjectConfigurations.Select(c => ((AvrProjectConfigProperties)c.ConfigurationProperties).ToolchainOptions);
        }

        [Fact]
        public void RemoveListOfModuleUndoesItsAddList()
        {
            // The Add and Remove lists of the same module are loaded separately, so they can be
            // compared item by item.
            var add = Group("common.utils", ModuleSelectionActionType.Add);
            var remove = Group("common.utils", ModuleSelectionActionType.Remove);

            var imported = add.Actions.OfType<ImportActionInfo>().Select(a => a.DestinationPath).ToList();
            // Paths are compared with / separators, so the check holds whichever separator the
            // actions produce.
            Assert.Equal(new[] { "src/asf/common/utils/readme.txt", "src/asf/common/utils/compiler.h" }, imported.Select(p => p.Replace('\\', '/')));
            // Each deleted path equals an imported path, in the same order, and each removed
            // include folder matches an added one.
            Assert.Equal(imported, remove.Actions.OfType<DeleteActionInfo>().Select(a => a.Path));
            Assert.Equal(add.Actions.OfType<AddIncludeActionInfo>().Select(a => a.IncludeFolderPath), remove.Actions.OfType<RemoveIncludeActionInfo>().Select(a => a.IncludeFolderPath));
            // A define goes to the C compiler and, as -D, to the assembler; both are taken back.
            Assert.Equal(new[] { "F_CPU=8000000", "NDEBUG" }, add.Actions.OfType<AddDefineSymbolActionInfo>().Select(a => a.SymbolName));
            Assert.Equal(new[] { "F_CPU=8000000", "NDEBUG" }, add.Actions.OfType<AddAssemblerFlagActionInfo>().Select(a => a.SymbolName));
            Assert.Equal(new[] { "F_CPU=8000000", "NDEBUG" }, remove.Actions.OfType<RemoveAssemblerFlagActionInfo>().Select(a => a.SymbolName));
            // Assert.Single both checks that there is exactly one library removal and returns it
            // for the name check.
            Assert.Equal("m", Assert.Single(remove.Actions.OfType<RemoveLibraryActionInfo>()).LibraryName);
            // An action's description is "Define symbol " followed by the full name=value text.
            Assert.Equal("Define symbol F_CPU=8000000", add.Actions.OfType<AddDefineSymbolActionInfo>().First().ActionDescription);

            // A config header among the module's headers is imported to the config folder once, and deleted once.
            Assert.Equal(new[] { "src/asf/common/services/delay/cycle/delay.c", "src/asf/common/services/delay/delay.h", "src/Config/conf_delay.h" },
                Group("common.services.delay#cycle", ModuleSelectionActionType.Add).Actions.OfType<ImportActionInfo>().Select(a => a.DestinationPath.Replace('\\', '/')));
            // The config header is imported to src/Config, away from the module's own path, and
            // its delete must still appear exactly once.
            Assert.Single(Group("common.services.delay#cycle", ModuleSelectionActionType.Remove).Actions.OfType<DeleteActionInfo>(), a => a.Path.EndsWith("conf_delay.h"));
        }

        [Fact]
        public void ActionListsRunOnProjectAndRecordImportedFiles()
        {
            AvrProjectNode node = NewProject();
            // Executors act on the node's EnvDTE automation object, not on the node itself.
            var project = (EnvDTE.Project)node.GetAutomationObject();
            var config = new ProjectFrameworkConfig();
            // gpio's actions run first, then utils', then the header action; the ImportedFiles
            // order asserted below follows this run order.
            var adds = Group("common.drivers.gpio#megaavr", ModuleSelectionActionType.Add).Actions.Concat(Group("common.utils", ModuleSelectionActionType.Add).Actions).ToList();
            adds.Add(new AddAsfHeaderActionInfo { AsfHeaderContent = "#include <gpio.h>\n" });
            // Each action runs, and then its executor updates the config. The cast assumes every
            // executor here implements IFrameworkProjectFileModifier; one that doesn't would throw
            // InvalidCastException.
            foreach (IModuleActionInfo action in adds)
            {
                IModuleActionExecutor executor = action.ActionExecutor;
                executor.Execute(project);
                ProjectFrameworkConfigManager.UpdateProjectFrameworkConfig((IFrameworkProjectFileModifier)executor, config);
            }

            string gpio = Path.Combine(_folder, "src", "asf", "common", "drivers", "gpio", "megaavr", "gpio.c");
            // The imported gpio.c must have the same text as the distribution's file.
            Assert.Equal(File.ReadAllText(Path.Combine(AsfDataTests.Distribution.BasePath, "common", "drivers", "gpio", "megaavr", "gpio.c")), File.ReadAllText(gpio));
            // The item is reached by walking down the src/asf/common/drivers/gpio/megaavr folders.
            // Its BuildAction metadata shows the C file was added as Compile.
            var gpioNode = (FileNode)ProjectUtilities.GetProjectItem("gpio.c", project.ProjectItems.Item("src").ProjectItems.Item("asf").ProjectItems.Item("common")
                .ProjectItems.Item("drivers").ProjectItems.Item("gpio").ProjectItems.Item("megaavr").ProjectItems, null, out bool found).Object;
            Assert.Equal("Compile", gpioNode.ItemNode.GetMetadata("BuildAction"));
            // The header action writes its content to src/asf.h.
            Assert.Equal("#include <gpio.h>\n", File.ReadAllText(Path.Combine(_folder, "src", "asf.h")));
            // Only the four module files are recorded; asf.h, written by the header action, is not
            // in ImportedFiles.
            Assert.Equal(new[] { "src/asf/common/drivers/gpio/megaavr/gpio.c", "src/asf/common/drivers/gpio/gpio.h", "src/asf/common/utils/readme.txt", "src/asf/common/utils/compiler.h" },
                config.ImportedFiles.Keys.Select(p => p.Replace('\\', '/')));
            // Both Debug and Release get the same include paths (with a ../ prefix), defines,
            // assembler -D flags and the m library.
            foreach (ProjectToolchainOptions options in Options(node))
            {
                Assert.Equal(new[] { "../src/asf/common/drivers/gpio", "../src/asf/common/utils" }, options.CCompiler.IncludePaths);
                Assert.Equal(new[] { "../src/asf/common/drivers/gpio", "../src/asf/common/utils" }, options.Assembler.IncludePaths);
                Assert.Equal(new[] { "F_CPU=8000000", "NDEBUG" }, options.CCompiler.SymbolDefines);
                Assert.Contains("-DF_CPU=8000000", options.Assembler.MiscellaneousSettings);
                Assert.Equal(new[] { "m" }, options.Linker.Libraries);
            }

            // Running utils' Remove list must delete its folder while leaving gpio's files and
            // settings in place.
            foreach (IModuleActionInfo action in Group("common.utils", ModuleSelectionActionType.Remove).Actions)
            {
                IModuleActionExecutor executor = action.ActionExecutor;
                executor.Execute(project);
                ProjectFrameworkConfigManager.UpdateProjectFrameworkConfig((IFrameworkProjectFileModifier)executor, config);
            }

            Assert.False(Directory.Exists(Path.Combine(_folder, "src", "asf", "common", "utils")));
            // Running a fresh delete action after the folder is gone throws.
            // Assert.Throws<Exception> requires the exact Exception type, not a subclass.
            var again = Group("common.utils", ModuleSelectionActionType.Remove).Actions.OfType<DeleteActionInfo>().First();
            Assert.Contains("the folder utils could not be resolved", Assert.Throws<Exception>(() => again.ActionExecutor.Execute(project)).Message);
            Assert.True(File.Exists(gpio));
            // Four files were recorded and utils' two were removed, which leaves gpio's two.
            Assert.Equal(2, config.ImportedFiles.Count);
            foreach (ProjectToolchainOptions options in Options(node))
            {
                Assert.Equal(new[] { "../src/asf/common/drivers/gpio" }, options.CCompiler.IncludePaths);
                Assert.Empty(options.CCompiler.SymbolDefines);
                // Looking for "-D" covers every define flag at once, not just the two that were
                // added.
                Assert.DoesNotContain("-D", options.Assembler.MiscellaneousSettings);
                Assert.Empty(options.Linker.Libraries);
            }
        }

        [Fact]
        public void PropertySetterChangesOnlyTheChosenConfiguration()
        {
            AvrProjectNode node = NewProject();
            // ProjectConfiguration.Release limits the setter to the Release configuration.
            var action = new PropertySetterActionInfo { ProjectConfiguration = ProjectConfiguration.Release };
            action.SetProperty("avrgcc.compiler.optimization.level", "Optimize for size (-Os)");

            action.ActionExecutor.Execute(node.GetAutomationObject());

            var options = Options(node).ToList();
            // options[0] is Debug, whose optimization level stays the empty string.
            Assert.Equal(string.Empty, options[0].CCompiler.OptimizationLevel);
            Assert.Equal("Optimize for size (-Os)", options[1].CCompiler.OptimizationLevel);
        }

        /// <summary>A C toolchain with an options template; it keeps each settings text that options are made from.</summary>
        private class TemplateToolchain : ICCompilerToolchain, IToolchainOptionsXmlTemplateProvider
        {
            /// <summary>
            /// Holds the options text of each CreateProjectToolchainOptions call, so a test can
            /// count how many configurations were rebuilt from settings.
            /// </summary>
            public readonly List<string> Settings = new List<string>();

            public ToolchainInfo Info => null;

            public object GetToolchainOptionsControlProvider() => new ToolchainOptionsControlProvider { TemplateProvider = this };

            public INavigationViewInformation GetNavigationViewInformationProvider(string outputDirectory, string outputType, string outputFile) => null;

            /// <summary>
            /// The device argument is ignored. The text is recorded and an empty options object is
            /// returned.
            /// </summary>
            public ProjectToolchainOptions CreateProjectToolchainOptions(string options, string device)
            {
                Settings.Add(options);
                return new ProjectToolchainOptions();
            }
        }

        [Fact]
        public void PropertySetterWithOnlyListPropertiesUpdatesATemplateToolchain()
        {
            AvrProjectNode node = NewProject();
            node.SetProjectProperty("Language", "C");
            var toolchain = new TemplateToolchain();
            node.Toolchain = toolchain;
            var action = new PropertySetterActionInfo();
            // The only property set is a list; its single entry, ../src, is expected as element
            // text in the settings.
            action.SetProperty("avrgcc.compiler.directories.IncludePaths", new List<string> { "../src" });

            action.ActionExecutor.Execute(node.GetAutomationObject());

            // Two settings texts, one each for Debug and Release, must carry the path. The
            // trailing "</" checks that the value ends the element.
            Assert.Equal(2, toolchain.Settings.Count(s => s.Contains("<avrgcc.compiler.directories.IncludePaths>../src</")));
        }

        [Fact]
        public void RemovingAnAssemblerFlagAlsoTakesItFromTheStartOfTheSettings()
        {
            AvrProjectNode node = NewProject();
            // The options are read, changed and then assigned back, so the change is stored
            // whether the getter hands out the stored object or a copy.
            foreach (var properties in node.ConfigurationManager.ProjectConfigurations.Select(c => (AvrProjectConfigProperties)c.ConfigurationProperties))
            {
                var options = properties.ToolchainOptions;
                options.Assembler.MiscellaneousSettings = "-DNDEBUG -Wa,-g";
                properties.ToolchainOptions = options;
            }

            // Removing NDEBUG from "-DNDEBUG -Wa,-g" must take the flag and the space after it,
            // leaving exactly "-Wa,-g" in each configuration.
            new RemoveAssemblerFlagActionInfo { SymbolName = "NDEBUG" }.ActionExecutor.Execute(node.GetAutomationObject());

            Assert.All(Options(node), o => Assert.Equal("-Wa,-g", o.Assembler.MiscellaneousSettings));
        }

        [Fact]
        public void FiltersSkipDuplicateDefineAndRemoveStillNeededByAnotherModule()
        {
            AvrProjectNode node = NewProject();
            var project = (EnvDTE.Project)node.GetAutomationObject();
            var utils = Group("common.utils", ModuleSelectionActionType.Add);
            // utils is the only group to execute and the other two lists are empty, so only utils
            // can already supply a symbol or still need one.
            var context = new ModuleSelectionWizardExecutionContext
            {
                FinalExecutionActionGroups = new List<ModuleSelectionActionGroupInfo> { utils },
                UnalteredActionGroups = new List<ModuleSelectionActionGroupInfo>(),
                ApplicableActionGroups = new List<ModuleSelectionActionGroupInfo>()
            };
            Module module = utils.Module;

            // Lower-case f_cpu=8000000 still counts as a duplicate of utils' F_CPU=8000000, so the
            // match ignores case, and the reason names the defining group.
            var duplicate = new AddDefineSymbolActionInfo { SymbolName = "f_cpu=8000000" };
            Assert.False(duplicate.ActionFilter.CanIncludeAction(project, module, context, out string reason));
            Assert.Equal("The symbol f_cpu=8000000 is already defined by " + utils.Name + ".", reason);
            // The same name with another value, F_CPU=16000000, is not a duplicate, so the whole
            // name=value text is compared.
            Assert.True(new AddDefineSymbolActionInfo { SymbolName = "F_CPU=16000000" }.ActionFilter.CanIncludeAction(project, module, context, out reason));

            // Removing a symbol that a module kept in the project still adds is skipped.
            var stillNeeded = new RemoveDefineSymbolActionInfo { SymbolName = "NDEBUG" };
            Assert.False(stillNeeded.ActionFilter.CanIncludeAction(project, module, context, out reason));
            Assert.Equal("Module common.utils still needs the symbol: Define symbol NDEBUG.", reason);
            // Removing an assembler flag is filtered the same way as removing a define.
            var flag = new RemoveAssemblerFlagActionInfo { SymbolName = "NDEBUG" };
            Assert.False(flag.ActionFilter.CanIncludeAction(project, module, context, out reason));
            // DEBUG is allowed even though it ends NDEBUG, so the match is on the whole symbol,
            // not a substring.
            Assert.True(new RemoveDefineSymbolActionInfo { SymbolName = "DEBUG" }.ActionFilter.CanIncludeAction(project, module, context, out reason));

            // A module that stays selected still needs the symbol and its assembler flag.
            context.UnalteredActionGroups = context.FinalExecutionActionGroups;
            // With utils moved from the execution list to the unaltered list, it still counts as
            // needing NDEBUG for both the define and the flag.
            context.FinalExecutionActionGroups = new List<ModuleSelectionActionGroupInfo>();
            Assert.False(stillNeeded.ActionFilter.CanIncludeAction(project, module, context, out reason));
            Assert.False(flag.ActionFilter.CanIncludeAction(project, module, context, out reason));
        }

        [Fact]
        public void FrameworkConfigRoundTripKeepsOptionsWithoutConfigValue()
        {
            var config = new ProjectFrameworkConfig();
            // common.utils is stored with no ConfigValue, and delay with "cycle".
            config.SelectedOptions["common.utils"] = new ModuleActionItem("common.utils", "Teltarex.ASF", ModuleSelectionActionType.Add);
            config.SelectedOptions["common.services.delay"] = new ModuleActionItem("common.services.delay", "Teltarex.ASF", ModuleSelectionActionType.Add) { ConfigValue = "cycle" };
            config.ImportedFiles["src/asf/common/utils/compiler.h"] = new ProjectFrameworkConfigImportedFileInfo
            {
                ProjectItemPath = "src/asf/common/utils/compiler.h", FrameworkSourcePath = "common/utils/compiler.h", FrameworkId = "Teltarex.ASF", FrameworkVersion = "3.0.0", ContentId = "Teltarex.ASF"
            };

            // The config is written to XML, turned into text and read back.
            ProjectFrameworkConfig read = ProjectFrameworkConfigReader.Read(ProjectFrameworkConfigWriter.GetXML(config).ToString());

            // The keys are sorted before comparing, so the check does not depend on the order the
            // reader fills SelectedOptions.
            Assert.Equal(new[] { "common.services.delay", "common.utils" }, read.SelectedOptions.Keys.OrderBy(k => k));
            // An option written without a config value comes back as the empty string, not null.
            Assert.Equal(string.Empty, read.SelectedOptions["common.utils"].ConfigValue);
            Assert.Equal("cycle", read.SelectedOptions["common.services.delay"].ConfigValue);
            Assert.Equal(ModuleSelectionActionType.Add, read.SelectedOptions["common.utils"].ActionType);
            var file = read.ImportedFiles["src/asf/common/utils/compiler.h"];
            Assert.Equal("common/utils/compiler.h", file.FrameworkSourcePath);
            Assert.Equal("3.0.0", file.FrameworkVersion);

            // Data that is no XML fails with its cause in the message.
            string cause = Assert.ThrowsAny<Exception>(() => XElement.Parse("<framework-data>")).Message;
            // Parsing the same unclosed element directly gives the parser's own message. The
            // reader's message must end with it, so the cause is passed along inside a plain
            // Exception.
            Assert.EndsWith(cause, Assert.Throws<Exception>(() => ProjectFrameworkConfigReader.Read("<framework-data>")).Message);
        }

        [Fact]
        public void CompareFindsOriginalFileOfVersionAndSeesEdits()
        {
            // Fails early if the shared distribution is null, before the extractor calls below.
            Assert.NotNull(AsfDataTests.Distribution);
            Directory.CreateDirectory(_folder);
            string original = Path.Combine(_folder, "compiler.h");
            // Extracts version 3.0.0's compiler.h into the temp folder, and the copy becomes the
            // "mine" file.
            FileExtractor.GetFileFromAsfDistribution("3.0.0", "common/utils/compiler.h", original, "Teltarex.ASF");
            string mine = Path.Combine(_folder, "mine.h");
            File.Copy(original, mine);

            // An exact copy hashes equal to the original, and appending one comment line makes the
            // hashes differ.
            Assert.True(FileHash.AreHashesEqual(original, mine));
            File.AppendAllText(mine, "// edited\n");
            Assert.False(FileHash.AreHashesEqual(original, mine));
            Assert.True(FileExtractor.IsFileExists("3.0.0", "common/utils/compiler.h", "Teltarex.ASF"));
            // Version 9.9.9 is not in the distribution: IsFileExists reports false, and extracting
            // it throws a plain Exception.
            Assert.False(FileExtractor.IsFileExists("9.9.9", "common/utils/compiler.h", "Teltarex.ASF"));
            Assert.Throws<Exception>(() => FileExtractor.GetFileFromAsfDistribution("9.9.9", "common/utils/compiler.h", original, "Teltarex.ASF"));
        }
    }
}
