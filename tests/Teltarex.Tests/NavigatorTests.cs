/*
 * Drives the framework navigator's non-UI services against the test distribution exposed by
 * AsfDataTests. One test writes an upgrade log and renders it with the stylesheet saved beside it,
 * one queries the installed framework versions, and one migrates an older Framework.config. Each
 * test instance owns a temp folder, created by NewProject or directly and removed in Dispose.
 * PropertyAsfProject lets AsfProject read its framework config XML straight from the project
 * node's properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Xsl;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.VersionManagement.ConversionLog;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The ASF navigator (017) below its windows, over stubs/asf: version upgrade log, version
    /// service, framework-config migration. (The linker-script actions and the module-selection
    /// engine read project properties on the IDE's UI thread, which Mono cannot start.)
    /// </summary>
    public class NavigatorTests : IDisposable
    {
        /// <summary>
        /// The folder name holds a fresh Guid, and xUnit creates one instance per test, so no two
        /// tests share a folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "nav-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // The check is needed because Dispose also runs for tests that never created the
            // folder.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        /// <summary>
        /// Creates the folder first so files can be written into it, then returns a project node
        /// rooted there with the device and toolchain properties set.
        /// </summary>
        private AvrProjectNode NewProject(string device, string toolchain)
        {
            Directory.CreateDirectory(_folder);
            var node = new AvrProjectNode { ProjectName = "App", ProjectFolder = _folder };
            node.SetProjectProperty("avrdevice", device);
            node.SetProjectProperty("ToolchainName", toolchain);
            return node;
        }

        [Fact]
        public void UpgradeLogIsWrittenWithStylesheetThatRendersIt()
        {
            // A real module from the distribution's MCU store gives the log a caption to render.
            Module missing = new McuModuleStore("ATmega328P", "AVRGCC", AsfDataTests.Distribution.McuStore, false).GetModule("common.utils");
            Directory.CreateDirectory(_folder);
            var logger = new UpgradeLogger("2.9.0", "3.0.0", _folder);
            logger.Log("Project unloaded");
            logger.LogMissingModules(new[] { missing });
            logger.LogModulesToBeAdded(new Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionGroup.ModuleSelectionActionGroupInfo[0]);
            // Save puts both the log and its XSLT into the folder, and the transform below loads
            // each from there.
            logger.Save();

            var transform = new XslCompiledTransform();
            transform.Load(Path.Combine(_folder, ConversionLogElementNames.ConversionLogXsltFileName));
            var html = new StringWriter();
            // Rendering to HTML checks that the stylesheet actually shows each logged item, not
            // only that the XML holds it.
            transform.Transform(XmlReader.Create(Path.Combine(_folder, ConversionLogElementNames.ConversionLogFileName)), null, html);

            Assert.Contains("Project unloaded", html.ToString());
            Assert.Contains(missing.Caption, html.ToString());
            Assert.Contains("Upgrading to version 3.0.0", html.ToString());
        }

        [Fact]
        public void VersionServiceListsInstalledDistributions()
        {
            Assert.NotNull(AsfDataTests.Distribution);
            // AsfDataTests.Distribution is read first so its setup has run before the version
            // service is asked for anything.
            AsfVersionInfoService service = AsfVersionInfoService.Instance;

            Assert.Contains("3.0.0", service.GetAllAsfVersions().Select(v => v.VersionText));
            Assert.Equal("3.0.0", service.GetLatestAsfVersion().VersionText);
            Assert.Equal("3.0.0", service.GetAsfVersion("3.0.0").VersionText);
            // An unknown version gives null rather than an exception.
            Assert.Null(service.GetAsfVersion("9.9.9"));
        }

        [Fact]
        public void MigrationImportsOldFrameworkConfigWithVersionAndContentIds()
        {
            // The old config holds one option with an empty content id and one with its own, plus
            // an imported file at version 3.5-1 with no content id.
            var old = new ProjectFrameworkConfig();
            old.SelectedOptions["com.teltarex.avr8.utils"] = new ModuleActionItem("com.teltarex.avr8.utils", string.Empty, ModuleSelectionActionType.Add) { ConfigValue = "x" };
            old.SelectedOptions["common.utils"] = new ModuleActionItem("common.utils", "Other.Content", ModuleSelectionActionType.Add);
            old.ImportedFiles["src/asf/compiler.h"] = new ProjectFrameworkConfigImportedFileInfo
            {
                ProjectItemPath = "src/asf/compiler.h", FrameworkSourcePath = "common/compiler.h", FrameworkId = "asf", FrameworkVersion = "3.5-1", ContentId = string.Empty
            };
            AvrProjectNode node = NewProject("ATmega328P", "com.Teltarex.AVRGCC8.C");
            // The old config is written as Framework.config in the project folder, where the
            // migrator reads it.
            File.WriteAllText(Path.Combine(_folder, "Framework.config"), ProjectFrameworkConfigWriter.GetXML(old).ToString());
            var project = new PropertyAsfProject(node);

            new FrameworkConfigMigrator(project, "Teltarex.ASF").Migrate();

            // The imported file's 3.5-1 gives project version 3.5; an empty content id takes the
            // id passed to the migrator, while existing content ids and config values are kept.
            Assert.Equal("3.5", project.GetAsfVersionText());
            ProjectFrameworkConfig migrated = project.GetProjectFrameworkConfig();
            Assert.Equal("Teltarex.ASF", migrated.SelectedOptions["com.teltarex.avr8.utils"].ContentId);
            Assert.Equal("x", migrated.SelectedOptions["com.teltarex.avr8.utils"].ConfigValue);
            Assert.Equal("Other.Content", migrated.SelectedOptions["common.utils"].ContentId);
        }

        /// <summary>
        /// The project's framework data read from its properties directly: the IDE reads them on
        /// its UI thread, which does not exist here.
        /// </summary>
        private class PropertyAsfProject : AsfProject
        {
            public PropertyAsfProject(AvrProjectNode node) : base(node)
            {
            }

            /// <summary>
            /// Returns the raw XML stored on the node under AsfFrameworkConfigProjectPropertyName.
            /// </summary>
            public override string GetAppBuilderFrameworkConfigXml()
            {
                return Node.GetProjectProperty(AsfFrameworkConfigProjectPropertyName);
            }
        }
    }
}
