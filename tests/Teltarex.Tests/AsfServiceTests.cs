/*
 * Tests content discovery and manifest reading for installed extensions, and the service queries
 * that run over the shared distribution from AsfDataTests. Each test instance works in its own
 * GUID-named temporary folder, which Dispose deletes. In that folder, extension folders are laid
 * out with a generated extension.vsixmanifest whose one content entry names asf-manifest.xml.
 * Manifests are read through AsfContentDiscoverer.GetAsfManifest for the directory, zip and git
 * content types. The git case also writes a cache under GitAsfManifestReader's local application
 * data root and removes it afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LibGit2Sharp;
using Asf.Service.Interface.Events;
using Microsoft.VisualStudio.ExtensionManager;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.Navigator;
using Teltarex.VsIde.AvrStudio.Asf.Service;
using Teltarex.VsIde.AvrStudio.Asf.Service.ManifestReader;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The ASF service (005): content discovery over installed extensions on disk, the manifest
    /// readers, and the service queries that run without the IDE shell.
    /// </summary>
    public class AsfServiceTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "asfservice-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            // Tests that never create the folder leave nothing to delete.
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        private static string StubsAsf([CallerFilePath] string path = null)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", "stubs", "asf"));
        }

        /// <summary>The stand-in distribution, as an extension installed in the given folder.</summary>
        private static string InstallExtension(string folder, string name, string contentType)
        {
            string source = StubsAsf();
            // As in AsfDataTests, paths containing "scripts" are not copied.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories).Where(f => !f.Contains("scripts")))
            {
                string copy = Path.Combine(folder, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            return WriteVsixManifest(folder, name, contentType);
        }

        private static string WriteVsixManifest(string folder, string name, string contentType)
        {
            Directory.CreateDirectory(folder);
            // The manifest declares one custom content entry of the given type, pointing at
            // asf-manifest.xml, with extension version 3.0.0.
            File.WriteAllText(Path.Combine(folder, "extension.vsixmanifest"),
                "<Vsix Version=\"1.0.0\" xmlns=\"http://schemas.microsoft.com/developer/vsx-schema/2010\"><Identifier Id=\"" + name + "\"><Name>" + name +
                "</Name><Version>3.0.0</Version></Identifier><Content><CustomExtension Type=\"" + contentType + "\">asf-manifest.xml</CustomExtension></Content></Vsix>");
            return folder;
        }

        private static AsfManifest ReadManifest(string path, string xml, IInstalledExtension extension = null)
        {
            File.WriteAllText(path, xml);
            // The extension argument is optional; the git case passes it, and its name becomes
            // part of the cache path.
            return AsfContentDiscoverer.GetAsfManifest(path, extension);
        }

        [Fact]
        public void DiscoveryReadsAsfManifestOfEachEnabledExtension()
        {
            string extensions = Path.Combine(_folder, "Extensions");
            string asf = InstallExtension(Path.Combine(extensions, "Teltarex", "ASF", "3.0.0"), "Teltarex.ASF", "asf-manifest");
            // A second extension, of another content type, that discovery must pass over.
            WriteVsixManifest(Path.Combine(extensions, "Other"), "Other", "VsPackage");

            // As the content discoverer walks the extensions the IDE lists.
            IInstalledExtension extension = new FolderExtensionManager(extensions).GetEnabledExtensions("asf-manifest").Single();
            ExtensionContent content = extension.Content.Single(c => c.ContentTypeName == "asf-manifest");
            AsfManifest manifest = AsfContentDiscoverer.GetAsfManifest(Path.Combine(extension.InstallPath, content.RelativePath), extension);

            Assert.Equal("Teltarex.ASF", manifest.Id);
            Assert.Equal(AsfContentType.Directory, manifest.Content.Type);
            // ManifestFileDir is the extension's install folder, the one that holds
            // asf-manifest.xml.
            Assert.Equal(asf, manifest.ManifestFileDir);
            AsfContentVersion version = manifest.Content.Versions.Single();
            Assert.Equal("3.0.0", version.VersionText);
            Assert.Equal("3.0.0", version.Locator);
            Assert.Equal(new[] { Path.Combine(asf, "3.0.0", "extension.xml") }, manifest.ExtensionXmlPaths);
        }

        [Fact]
        public void ManifestReaderOrdersVersionsAndRejectsUnknownTypes()
        {
            Directory.CreateDirectory(_folder);
            AsfManifest manifest = ReadManifest(Path.Combine(_folder, "zip.xml"),
                "<AsfManifest><Identifier Id=\"Teltarex.QTouch\"><FollowFolderStructure>false</FollowFolderStructure></Identifier><AsfContent Type=\"zip\" Path=\"zips\">" +
                "<Content><Version>1.0</Version><Locator>a.zip</Locator><DbXMLPath>1.0/db.xml</DbXMLPath><IsVisible>false</IsVisible></Content>" +
                "<Content><Version>1.1</Version><Description>d</Description><Locator>b.zip</Locator><DbXMLPath>1.1/db.xml</DbXMLPath></Content></AsfContent></AsfManifest>");

            Assert.Equal(AsfContentType.Zip, manifest.Content.Type);
            Assert.False(manifest.FollowFolderStructure);
            // The last Content element comes first; a missing IsVisible means visible.
            Assert.Equal(new[] { "1.1", "1.0" }, manifest.Content.Versions.Select(v => v.VersionText));
            Assert.Equal(new[] { true, false }, manifest.Content.Versions.Select(v => v.IsVisible));
            // An absent Description reads as an empty string.
            Assert.Equal(new[] { "d", "" }, manifest.Content.Versions.Select(v => v.Description));
            // Zip content yields no extension.xml paths.
            Assert.Empty(manifest.ExtensionXmlPaths);

            // Content type names are case-sensitive, so "Dir" is refused.
            Assert.Throws<InvalidOperationException>(() => AsfManifestReader.ParseContentType("Dir"));
            // An unknown type such as svn makes the whole manifest read throw.
            Assert.Throws<InvalidOperationException>(() => ReadManifest(Path.Combine(_folder, "svn.xml"), "<AsfManifest><Identifier Id=\"x\"/><AsfContent Type=\"svn\" Path=\".\"/></AsfManifest>"));
        }

        [Fact]
        public void GitManifestTakesItsVersionsFromTheRepositoryTags()
        {
            string repoPath = Path.Combine(_folder, "repo");
            Repository.Init(repoPath);
            string sha;
            using (var repo = new Repository(repoPath))
            {
                // Each key file holds a minimal root element named after it: extension.xml gets
                // <extension/> and content.xml.cache gets <contentxml/>.
                foreach (string name in new[] { "extension.xml", "content.xml.cache", "ExampleProjects.xml" })
                {
                    File.WriteAllText(Path.Combine(repoPath, name), "<" + Path.GetFileNameWithoutExtension(name).Replace(".", "") + "/>");
                }
                Commands.Stage(repo, "*");
                var author = new Signature("t", "t@localhost", DateTimeOffset.Now);
                sha = repo.Commit("3.2.0", author, author).Sha;
                // The tag name becomes VersionText, and the commit SHA it points at becomes the
                // Locator.
                repo.ApplyTag("3.2.0");
            }
            string extensionName = "git-" + Guid.NewGuid().ToString("N");
            // The cache folder is named after the extension, so a unique name keeps it apart from
            // other runs.
            var extension = InstalledExtension.Load(Path.Combine(WriteVsixManifest(Path.Combine(_folder, "ext"), extensionName, "asf-manifest"), "extension.vsixmanifest"));
            string cache = Path.Combine(GitAsfManifestReader.RootPathInLocalAppData, extensionName);
            try
            {
                // Path="repo" is resolved against the folder of git.xml, where the repository was
                // created.
                AsfManifest manifest = ReadManifest(Path.Combine(_folder, "git.xml"), "<AsfManifest><Identifier Id=\"Teltarex.ASF\"/><AsfContent Type=\"git\" Path=\"repo\"/></AsfManifest>", extension);

                Assert.Equal(AsfContentType.Git, manifest.Content.Type);
                AsfContentVersion version = manifest.Content.Versions.Single();
                Assert.Equal("3.2.0", version.VersionText);
                Assert.Equal(sha, version.Locator);
                // The tag's key files are taken out beside the version's content cache.
                Assert.Equal("<extension/>", File.ReadAllText(manifest.ExtensionXmlPaths.Single()));
                // The cache path is the root, then the extension name, then the extension's
                // version 3.0.0 from the vsixmanifest, then the tag.
                Assert.Equal(Path.Combine(cache, "3.0.0", "3.2.0", "content.xml.cache"), version.ContentCacheFilePath);
            }
            finally
            {
                if (Directory.Exists(cache))
                {
                    Directory.Delete(cache, true);
                }
            }
        }

        [Fact]
        public void ServiceAnswersBoardDeviceAndVersionQueries()
        {
            Assert.NotNull(AsfDataTests.Distribution);
            // These queries are answered from the managers that reading AsfDataTests.Distribution
            // has started.
            var service = new AsfService(null);

            Assert.Equal(new[] { "board.evk_b", "board.xplained_a" }, service.GetBoards("3.0.0").Select(b => b.Id).OrderBy(i => i));
            // An unknown version gives an empty list, not an error.
            Assert.Empty(service.GetBoards("9.9.9"));
            Assert.Equal(new[] { "avr32", "avr8" }, service.GetDeviceGroups("3.0.0").Select(g => g.Name).OrderBy(n => n));
            // The series matches regardless of case: AVR8 finds the avr8 devices.
            Assert.Equal(new[] { "atmega328p" }, service.GetDevicesInSeries(null, "AVR8"));
            Assert.Equal(new[] { "3.0.0" }, service.GetVersion("Teltarex.ASF").Select(v => v.VersionText));
            Assert.Contains("3.0.0", service.GetAsfVersionsSupported().Select(v => v.VersionText));
            Assert.True(service.IsExtensionAvailable("teltarex.asf", "3.0.0"));
            Assert.False(service.IsExtensionAvailable("teltarex.asf", "9.9.9"));
            Assert.True(service.IsBoardProjectTemplate("common.boards.user_board.megaavr", "3.0.0"));
            Assert.False(service.IsBoardProjectTemplate("common.applications.blink.evk_b", "9.9.9"));
        }

        [Fact]
        public void ModuleEventServiceRelaysModuleChangesAsItsOwn()
        {
            // The service is already subscribed once constructed, and it re-raises the static
            // ModuleEvent with itself as sender but passes the same args object through.
            var service = new ModuleEventService();
            object sender = null;
            ModuleEventArgs received = null;
            service.ModuleChanged += (s, e) =>
            {
                sender = s;
                received = e;
            };
            var args = new ModuleEventArgs(null, null, ModuleEventType.Remove);

            ModuleEvent.RaiseModuleEventChanged(this, args);

            Assert.Same(service, sender);
            Assert.Same(args, received);
        }
    }
}
