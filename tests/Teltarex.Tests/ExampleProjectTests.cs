/*
 * Tests the example-project features: loading and searching the template catalogue, building an
 * example's add and remove actions, looking up kit information, and extracting offline help. They
 * read the shared distribution from AsfDataTests and assert it is non-null before using it. Load
 * registers the Devices service only when none is set, so the order tests run in does not matter.
 * The kit-list test swaps the kit XML source through a static property and restores it in a
 * finally block, so later kit lookups read the normal list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Add;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The New Example Project jobs (010) over the stand-in distribution stubs/asf: catalogue and
    /// search, an example's actions, kit information, offline help.
    /// </summary>
    public class ExampleProjectTests
    {
        /// <summary>
        /// Content id passed to the template loader; the action test expects it back as the
        /// project's ContentId and as the key of ExtensionsUsed.
        /// </summary>
        private const string Asf = "Teltarex.ASF";
        /// <summary>
        /// Id of the megaAVR blink example; it is the only template in the megaavr family and is
        /// used as the example that gets built and removed.
        /// </summary>
        private const string XplainedBlink = "common.applications.blink.xplained_a";

        /// <summary>The IDE's device database knows the two devices of the distribution.</summary>
        private class Devices : IDeviceInfoService
        {
            /// <summary>
            /// Every device reports the AVR8 platform, and the summary list is empty.
            /// </summary>
            public Platforms GetPlatform(string deviceName) => Platforms.AVR8;
            public IEnumerable<IDeviceSummary> GetDeviceSummaries() => Enumerable.Empty<IDeviceSummary>();
            /// <summary>
            /// The name is lowercased first, so "ATmega328P" is found. A known name gives a proxy
            /// and an unknown one gives null, so callers can only rely on null versus non-null.
            /// </summary>
            public IDevice GetDeviceFromName(string deviceName) =>
                new[] { "atmega328p", "at32uc3a0512" }.Contains(deviceName.ToLower()) ? (IDevice)new Device().GetTransparentProxy() : null;
        }

        /// <summary>
        /// A transparent proxy for IDevice. Any member call reaches Invoke and throws
        /// NotSupportedException carrying the method name, so an unexpected use of the device shows
        /// up in the test failure.
        /// </summary>
        private class Device : RealProxy
        {
            public Device() : base(typeof(IDevice)) { }
            public override IMessage Invoke(IMessage msg) => throw new NotSupportedException(((IMethodCallMessage)msg).MethodName);
        }

        /// <summary>
        /// Loads the version "3.0.0" templates for one device family; "All" returns every family.
        /// The service is added only when DeviceService is null, so calling Load again from other
        /// tests does not register it twice.
        /// </summary>
        private static ExampleProjectTemplates Load(string deviceFamily)
        {
            Assert.NotNull(AsfDataTests.Distribution);
            if (ATServiceProvider.DeviceService == null)
            {
                ATServiceProvider.AddService(typeof(SDeviceInfoService), new Devices());
            }
            var presenter = new ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>>(null);
            return presenter.LoadExampleProjectTemplates(Asf, "3.0.0", deviceFamily);
        }

        /// <summary>
        /// Casts each item to ExampleProjectTemplateConfigurationInfo, which throws on any other
        /// item type. It sorts the ids so the asserts do not depend on dictionary order.
        /// </summary>
        private static List<string> Ids(IEnumerable<object> items) => items.Cast<ExampleProjectTemplateConfigurationInfo>().Select(i => i.Id).OrderBy(i => i).ToList();

        [Fact]
        public void CatalogueLoadsAndSearchFiltersByTextFamilyAndCategory()
        {
            // "All" returns both blink templates; the megaavr family below returns only the
            // Xplained one.
            var all = Load("All");
            var templates = all.AllExampleProjectTemplatesForDeviceFamily.Values.ToList();
            Assert.Equal(new[] { "common.applications.blink.evk_b", XplainedBlink }, Ids(templates));
            Assert.Contains("Technology", all.AllCategories.Categories.Keys);
            Assert.Equal(new[] { XplainedBlink }, Load("megaavr").AllExampleProjectTemplatesForDeviceFamily.Keys);

            // The dialog's trees hand the searcher each template's tree items and their category flags.
            var data = new SearchData(templates.ToDictionary(t => t, t => (IList<object>)new List<object> { t }),
                templates.ToDictionary(t => (object)t, t => t.TemplateMetadata.CategoryFilter));
            // Each search call below gets fresh search data built from the same templates.
            var searcher = new ExampleProjectTemplateSearcher<SearchData, ICollection<List<object>>>();
            // Takes only the first entry of SearchResults and reduces it to sorted ids.
            Func<string, ExampleProjectTemplateCategoryFilter, List<string>> search = (text, filter) =>
                Ids(searcher.Search(text, filter, new ExampleProjectTemplateSearchData<SearchData>(data)).SearchResults.First());

            // The upper-case query still finds the template.
            Assert.Equal(new[] { XplainedBlink }, search("XPLAINED", ExampleProjectTemplateCategoryFilter.All));
            // Empty text matches both templates when the filter is All.
            Assert.Equal(2, search("", ExampleProjectTemplateCategoryFilter.All).Count);
            // The Drivers filter keeps the EVK B template.
            Assert.Equal(new[] { "common.applications.blink.evk_b" }, search("blink", ExampleProjectTemplateCategoryFilter.Drivers));
            // The filter drops the Xplained template even though its text matches.
            Assert.Empty(search("xplained", ExampleProjectTemplateCategoryFilter.Drivers));
        }

        [Fact]
        public void FamilyWithTemplatesHasProjectTemplates()
        {
            var presenter = new ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>>(null);
            // ATtiny has no templates in the distribution, so HasProjectTemplates gives false.
            Assert.True(presenter.HasProjectTemplates(Load("megaavr")));
            Assert.False(presenter.HasProjectTemplates(Load("ATtiny")));
        }

        [Fact]
        public void ActionListOfExampleProject()
        {
            Assert.NotNull(AsfDataTests.Distribution);
            // Builds the add actions of the example for atmega328p; the removal call below passes
            // false for the opposite direction.
            var builder = ExampleProjectUtils.ConstructExampleOrBoardProjectActionBuilder(AsfDataTests.Distribution, "3.0.0", XplainedBlink, "atmega328p");
            var actions = builder.Actions.ToList();

            // Backslashes become forward slashes so the paths compare on any OS. ToDictionary
            // throws on a repeated destination, so this also checks that each file is imported
            // once.
            var imports = actions.OfType<ImportActionInfo>().ToDictionary(a => a.DestinationPath.Replace('\\', '/'));
            Assert.Contains("src/main.c", imports.Keys);
            Assert.Contains("src/config/conf_delay.h", imports.Keys);
            // The gpio driver is picked per device: the megaavr copy is imported and the uc3 copy
            // is left out.
            Assert.Contains("src/asf/common/drivers/gpio/megaavr/gpio.c", imports.Keys);
            Assert.DoesNotContain("src/asf/common/drivers/gpio/uc3/gpio.c", imports.Keys);
            // Names are sorted because the actions come in no fixed order; the value of each
            // define comes after '='.
            Assert.Equal(new[] { "BOARD=XPLAINED_A", "F_CPU=8000000", "NDEBUG" }, actions.OfType<AddDefineSymbolActionInfo>().Select(a => a.SymbolName).OrderBy(n => n));
            Assert.Contains("../src/asf/common/boards", actions.OfType<AddIncludeActionInfo>().Select(a => a.IncludeFolderPath));
            Assert.Single(actions.OfType<AddAsfHeaderActionInfo>());
            Assert.Contains(actions.OfType<AddBuildEventsActionInfo>(), a => a.ProjectConfiguration == "Release" && a.PostBuildCommand == "avr-size \"$(OutputFileName).elf\"");

            // The project records its template, the extension it depends on and each file it imports.
            var config = ProjectFrameworkConfigReader.Read(builder.FramworkConfig);
            // The project's Id is the template and its ContentId is the extension.
            Assert.Equal(new[] { XplainedBlink, Asf }, new[] { config.ProjectInfo.Id, config.ProjectInfo.ContentId });
            Assert.Equal("3.0.0", config.ExtensionsUsed[Asf].Version);
            // The config lists exactly the files that were imported.
            Assert.Equal(imports.Keys.OrderBy(k => k), config.ImportedFiles.Keys.OrderBy(k => k));
            // The source path is relative to the framework root, without the project's src/asf
            // prefix.
            Assert.Equal("common/drivers/gpio/megaavr/gpio.c", config.ImportedFiles["src/asf/common/drivers/gpio/megaavr/gpio.c"].FrameworkSourcePath);

            // Removing the template deletes the same files and takes its settings back out.
            var removal = ExampleProjectUtils.ConstructExampleOrBoardProjectActionBuilder(AsfDataTests.Distribution, "3.0.0", XplainedBlink, "atmega328p", false).Actions.ToList();
            // Each delete action names its file after the "Delete " prefix. Stripping it gives the
            // same set as the imports.
            Assert.Equal(imports.Keys.OrderBy(k => k), removal.OfType<DeleteActionInfo>().Select(a => a.ActionDescription.Substring("Delete ".Length).Replace('\\', '/')).OrderBy(k => k));
            // Three define removals match the three defines added.
            Assert.Equal(3, removal.OfType<RemoveDefineSymbolActionInfo>().Count());
            Assert.Empty(removal.OfType<ImportActionInfo>());
            Assert.Empty(removal.OfType<AddAsfHeaderActionInfo>());
            // An unknown example id gives null rather than an empty builder.
            Assert.Null(ExampleProjectUtils.ConstructExampleOrBoardProjectActionBuilder(AsfDataTests.Distribution, "3.0.0", "no.such.example", "atmega328p"));
        }

        [Fact]
        public void KitInformationOfExampleAndOfUnknownKit()
        {
            // Kit ids are looked up in lower case.
            Assert.True(KitInfoProvider.TryGetKitInfo("xplained_a", out KitInfo kit));
            Assert.Equal("Xplained A", kit.KitName);
            Assert.Equal("https://localhost/kits/xplained_a", kit.KitInfoWebPageUrl);
            // The image is a WPF pack URI into the example-project assembly's resources.
            Assert.Equal("pack://application:,,,/Asf.ExampleProject;component/KitInformation/Images/xplained_a.png", kit.KitImageUrl);
            Assert.False(KitInfoProvider.TryGetKitInfo("no_such_kit", out kit));

            var presenter = new ExampleProjectTemplateSelectionPresenter<SearchData, ICollection<List<object>>>(null);
            var template = Load("All").AllExampleProjectTemplatesForDeviceFamily["common.applications.blink.evk_b"];
            // The tree sets the distribution of the version shown when it lists the template.
            template.AsfDistribution = AsfDataTests.Distribution;
            var info = presenter.GetExampleProjectInfo(template);
            Assert.Equal("EVK B", info.ProjectKitName);
            Assert.Equal("https://localhost/kits/evk_b/buy", info.ProjectKitBuyKitWebPageUrl);
            // The kit panel shows when the kit image is set; its links carry the kit page.
            Assert.NotEmpty(info.ProjectKitImage);
            Assert.Equal("https://localhost/kits/evk_b", info.ProjectKitInfoWebPageUrl);
        }

        [Fact]
        public void KitListThatIsNotXmlFailsWithReason()
        {
            // The unclosed elements make the kit XML fail to parse.
            KitXmlStreamProvider.TestContextString = "<Kits><KitInfo Id=\"a\">";
            try
            {
                // xUnit's Throws<Exception> needs exactly System.Exception, not a subclass, so the
                // reader wraps the parse error.
                var e = Assert.Throws<Exception>(() => KitInfoReader.ReadKitInformation());
                Assert.StartsWith("Failed to read kit information. Error reading kit information from XML resource.", e.Message);
            }
            finally
            {
                // Clears the override so the other kit tests read the normal list.
                KitXmlStreamProvider.TestContextString = null;
            }
        }

        [Fact]
        public void OfflineHelpExtractsEntryOfDistributionArchive()
        {
            // A GUID folder name keeps parallel runs from colliding.
            string folder = Path.Combine(Path.GetTempPath(), "exhelp-" + Guid.NewGuid().ToString("N"));
            string archive = folder + ".zip";
            Directory.CreateDirectory(Path.Combine(folder, "docs"));
            File.WriteAllText(Path.Combine(folder, "docs", "blink.html"), "<html>blink</html>");
            // The zip entries are relative to the folder, so the entry is "docs/blink.html".
            ZipFile.CreateFromDirectory(folder, archive);

            string extracted = ExampleProjectHelpHandler.ExtractHelpFile(archive, "docs/blink.html");
            // The file is extracted to the entry's relative path under the system temp folder, not
            // under the archive's folder.
            Assert.Equal(Path.Combine(Path.GetTempPath(), "docs", "blink.html"), extracted);
            Assert.Equal("<html>blink</html>", File.ReadAllText(extracted));

            // No such entry, or one that would land outside the temp folder: nothing is extracted.
            Assert.Null(ExampleProjectHelpHandler.ExtractHelpFile(archive, "docs/missing.html"));
            // A "../" entry would resolve outside the temp folder, so it is refused and null is
            // returned.
            Assert.Null(ExampleProjectHelpHandler.ExtractHelpFile(archive, "../docs/blink.html"));
        }
    }
}
