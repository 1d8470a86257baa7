/*
 * Tests the shared XDK helpers: writing and reading the manifest, the embedded XSLT resources that
 * turn it into ASF and VSIX manifests, the asf.xml element model, the ValidationHelper rules, and
 * library file lookup. xUnit makes a new instance for each test, so each test gets its own temp
 * folder from the field initializer, and Dispose deletes it afterwards. WriteManifest always
 * writes to the same file name in that folder, so a second call overwrites the first.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.DataProvider.DataModel.AsfXml;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// xUnit calls Dispose after each test on its own instance.
    /// </summary>
    public class FdkCommonTests : IDisposable
    {
        /// <summary>
        /// Created while the instance is built, before the test method runs.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fdk-" + Guid.NewGuid())).FullName;

        public void Dispose()
        {
            // The recursive delete also removes manifests and transform outputs.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes to a fixed name and returns the path, for FdkManifestReader or the XSLT input.
        /// </summary>
        private string WriteManifest(FdkManifestInfo info)
        {
            var path = Path.Combine(dir, "extension.xdkmanifest");
            new FdkManifestWriter(path).Write(info);
            return path;
        }

        /// <summary>
        /// Id is not set here, so the transform tests compare against whatever FdkManifestInfo
        /// supplies itself. The '&amp;' in MoreInfoUrl checks escaping through the writer and the
        /// XSLT.
        /// </summary>
        private static FdkManifestInfo SampleManifest()
        {
            return new FdkManifestInfo
            {
                Name = "Blink Example",
                Author = "Example Vendor",
                Org = "EV",
                ShortName = "Blink",
                Version = "2.1.0",
                Description = "Blinks a LED",
                MoreInfoUrl = "http://example.com/docs?a=1&b=2",
                Documentation = "doc/index.html",
                Kits = "Xplained",
                AllUsers = "true"
            };
        }

        [Fact]
        public void ManifestWrittenFromTemplateReadsBackTheSameValues()
        {
            var written = SampleManifest();
            var read = FdkManifestReader.Read(WriteManifest(written));

            // Every public string property is compared by reflection, so a new string property is
            // covered without editing the test.
            foreach (var property in typeof(FdkManifestInfo).GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                Assert.Equal(property.GetValue(written), property.GetValue(read));
            }
            // SupportedProducts is not set in SampleManifest, yet these values come back from the
            // written file.
            Assert.Equal("TeltarexStudio", read.SupportedProducts.IsolatedShell);
            Assert.Equal("7.0", read.SupportedProducts.Version);
        }

        [Fact]
        public void ManifestWithoutIdentifierOrShellVersionKeepsTheDefaults()
        {
            var path = Path.Combine(dir, "extension.xdkmanifest");
            // This manifest has no Identifier and no Version attribute on SupportedProducts.
            File.WriteAllText(path, "<XdkManifest><Name>Blink</Name><SupportedProducts><IsolatedShell>TeltarexStudio</IsolatedShell></SupportedProducts></XdkManifest>");

            var read = FdkManifestReader.Read(path);
            Assert.Equal("Blink", read.Name);
            // A missing identifier is read as a fresh, parseable GUID.
            Assert.True(Guid.TryParse(read.Id, out _));
            Assert.Equal("7.0", read.SupportedProducts.Version);
        }

        [Fact]
        public void AsfManifestXsltTurnsTheManifestIntoAnAsfManifest()
        {
            var info = SampleManifest();
            var output = Path.Combine(dir, "asf-manifest.xml");
            // The resource name must match the embedded resource exactly; the stream is disposed
            // after the transform.
            using (var xslt = typeof(Fdk.Common.Globals.Globals).Assembly.GetManifestResourceStream("Fdk.Common.Resources.asf-manifest.xslt"))
            {
                XsltTransform.TransformAndCreateXml(WriteManifest(info), xslt, output);
            }

            var root = XElement.Load(output);
            Assert.Equal(info.Id, root.Element("Identifier").Attribute("Id").Value);
            var content = root.Element("AsfContent");
            Assert.Equal("zip", content.Attribute("Type").Value);
            Assert.Equal("2.1.0", content.Element("Content").Element("Version").Value);
            // The db.xml path is built as db/<id>/<version>/db.xml.
            Assert.Equal("db/" + info.Id + "/2.1.0/db.xml", content.Element("Content").Element("DbXMLPath").Value);
        }

        [Fact]
        public void VsixManifestXsltCarriesIdentityAndShell()
        {
            var info = SampleManifest();
            var output = Path.Combine(dir, "extension.vsixmanifest");
            XsltTransform.TransformAndCreateXml(WriteManifest(info), typeof(Fdk.Common.Globals.Globals).Assembly.GetManifestResourceStream("Fdk.Common.Resources.extension.vsixmanifest.xslt"), output);

            // The VSIX elements are in this namespace; an unqualified name would make Element
            // return null.
            XNamespace ns = "http://schemas.microsoft.com/developer/vsx-schema/2010";
            var identifier = XElement.Load(output).Element(ns + "Identifier");
            Assert.Equal(info.Id, identifier.Attribute("Id").Value);
            Assert.Equal("Blink Example", identifier.Element(ns + "Name").Value);
            // The '&' comes back unchanged once the XML is parsed.
            Assert.Equal("http://example.com/docs?a=1&b=2", identifier.Element(ns + "MoreInfoUrl").Value);
            Assert.Equal("TeltarexStudio", identifier.Element(ns + "SupportedProducts").Element(ns + "IsolatedShell").Value);
        }

        [Fact]
        public void AsfXmlElementModelWritesTheAsfXmlTree()
        {
            var root = new AsfXmlRootElement();
            var module = new AsfXmlModuleElement("fdk.blink", AsfXmlModuleType.Application, "Blink");
            module.Add(new AsfXmlBuildElement(AsfXmlBuildType.CSource, "src/main.c") { BuildSubType = AsfXmlBuildSubType.None });
            module.Add(new AsfXmlBuildElement(AsfXmlBuildType.LinkerConfig, "link.lds") { BuildSubType = AsfXmlBuildSubType.Script, Toolchain = "armgcc" });
            root.Add(module);
            // The toolchain config is added to the root, next to the module.
            root.Add(new AsfXmlToolchainConfigElement { ConfigName = "optimization", ConfigValue = "-O1", Toolchain = "avrgcc" });

            // ToString of the root is parsed back so the asserts check the XML actually emitted.
            var xml = XElement.Parse(root.ToString());
            Assert.Equal("1.0", xml.Attribute("xmlversion").Value);
            var parsedModule = xml.Element("module");
            Assert.Equal("application", parsedModule.Attribute("type").Value);
            var builds = parsedModule.Elements("build").ToList();
            Assert.Equal("c-source", builds[0].Attribute("type").Value);
            // A subtype of None writes no subtype attribute at all.
            Assert.Null(builds[0].Attribute("subtype"));
            Assert.Equal("script", builds[1].Attribute("subtype").Value);
            Assert.Equal("armgcc", builds[1].Attribute("toolchain").Value);
            Assert.Equal("-O1", xml.Element("toolchain-config").Attribute("value").Value);
        }

        [Fact]
        public void BuildElementsWithTheSameContentAreEqual()
        {
            var a = new AsfXmlBuildElement(AsfXmlBuildType.Define, "1") { BuildName = "F_CPU" };
            // Two build elements with the same type, value and name are equal by value.
            Assert.Equal(a, new AsfXmlBuildElement(AsfXmlBuildType.Define, "1") { BuildName = "F_CPU" });
            // A different subtype alone makes them unequal.
            Assert.NotEqual(a, new AsfXmlBuildElement(AsfXmlBuildType.Define, "1") { BuildName = "F_CPU", BuildSubType = AsfXmlBuildSubType.User });
        }

        /// <summary>
        /// Each rule returns true when the input is invalid. Lower-case GUID text passes; capitals
        /// or non-GUID text fail.
        /// </summary>
        [Theory]
        [InlineData("6f9619ff-8b86-d011-b42d-00cf4fc964ff", false)]
        [InlineData("6F9619FF-8B86-D011-B42D-00CF4FC964FF", true)]
        [InlineData("not-a-guid", true)]
        public void GuidRuleRejectsCapitalsAndNonGuids(string input, bool invalid)
        {
            string error;
            Assert.Equal(invalid, ValidationHelper.GuidValidation(input, out error));
            // The error is set in both cases: empty when valid, non-empty when not.
            Assert.Equal(invalid, error.Length > 0);
        }

        [Fact]
        public void TextRulesFlagTheInvalidValues()
        {
            string error;
            // A string of only spaces counts as empty.
            Assert.True(ValidationHelper.EmptyStringValidation("  ", out error));
            // Letters, digits, '_' and '-' pass; the space makes the second author invalid.
            Assert.False(ValidationHelper.AuthorValidation("Vendor_1-a", out error));
            Assert.True(ValidationHelper.AuthorValidation("Vendor Name", out error));
            Assert.False(ValidationHelper.VersionValidation("1.2.3", out error));
            Assert.True(ValidationHelper.VersionValidation("1.x", out error));
            // An empty URI is allowed; an https URL passes and ftp is rejected.
            Assert.False(ValidationHelper.InvalidUriValidation("", out error));
            Assert.False(ValidationHelper.InvalidUriValidation("https://example.com/x", out error));
            Assert.True(ValidationHelper.InvalidUriValidation("ftp://example.com/x", out error));
            // A '/' in a file name is flagged; this rule has no error text out parameter.
            Assert.True(ValidationHelper.FileNameValidation("a/b"));
        }

        [Fact]
        public void PathRulesCheckExistenceAndRooting()
        {
            // An empty path is not flagged; a path that does not exist is.
            Assert.False(ValidationHelper.FileNotFoundValidation(""));
            Assert.True(ValidationHelper.FileNotFoundValidation(Path.Combine(dir, "missing.txt")));
            Assert.False(ValidationHelper.InvalidDirectoryValidation(dir));
            // A relative directory is flagged even though it is not checked on disk.
            Assert.True(ValidationHelper.InvalidDirectoryValidation("relative/dir"));
        }

        [Fact]
        public void ManifestValidatorKeysReachTheirValidators()
        {
            var info = new FdkManifestInfo();
            // Reads the validator keys declared by attributes on the Org property.
            var keys = typeof(FdkManifestInfo).GetProperty("Org").GetCustomAttributes(typeof(FdkManifestInfoValidatorAttribute), false)
                .Cast<FdkManifestInfoValidatorAttribute>().SelectMany(a => a.Validators);
            string error;
            // Passes if at least one key maps, in info.Validators, to a validator that flags "bad
            // org!".
            Assert.Contains(keys, key => info.Validators.ContainsKey(key) && info.Validators[key]("bad org!", out error));
        }

        [Fact]
        public void FileSystemHelperFindsLibrariesByPrefixAndExtension()
        {
            File.WriteAllText(Path.Combine(dir, "libm.a"), "");
            // The name is searched as prefix + name + extension in each folder in turn; the first
            // folder does not exist and the second has libm.a.
            Assert.Equal(Path.Combine(dir, "libm.a"), FileSystemHelper.Instance.GetMatchingFilePath("m", new[] { Path.Combine(dir, "none"), dir }, "lib", new[] { ".a", ".lib" }));
            // No match gives string.Empty, not null.
            Assert.Equal(string.Empty, FileSystemHelper.Instance.GetMatchingFilePath("z", new[] { dir }, "lib", new[] { ".a" }));
        }
    }
}
