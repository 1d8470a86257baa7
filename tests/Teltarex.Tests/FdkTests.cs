/*
 * Tests the XDK packaging pipeline: generating asf.xml from an open project, the rules for
 * ignoring files, the extension-manifest validator, the new-example-project model, and the prepare
 * steps that end in a .vsix package. Each test gets its own temp folder, deleted in Dispose.
 * StandInProject gives the generators files and toolchain options, and the packaging test answers
 * the IDE's settings query with objects built by Fake.Of from method-name maps. Manifests go under
 * the VSIX subfolder because Validate adds every file in that folder to the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Fdk.ActionBase.ActionExecutors;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.DataProvider.DataModel;
using Fdk.DataProvider.ProjectSettingsSaver;
using Fdk.MetaGenerator;
using Fdk.VsixGenerator.PrepareDir.PrepareMetaData;
using FDK.Validator.Validation;
using Microsoft.VisualStudio.Project;
using Microsoft.VisualStudio.Project.Automation;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Teltarex.FDK;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Library.Toolchain;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    public class FdkTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance; Dispose removes it.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "fdkpkg-" + Guid.NewGuid())).FullName;

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Creates any missing parent folders, writes the text (default "x") and returns the full
        /// path.
        /// </summary>
        private string Write(string relativePath, string text = "x")
        {
            var path = Path.Combine(dir, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The empty write creates the VSIX folder before the writer fills the file. The License,
        /// Icon, PreviewImage and GettingStartedGuide files it names must exist in VSIX for the
        /// validator to pass.
        /// </summary>
        private string WriteManifest(string name = "Blink Example", string shortName = "Blink")
        {
            var path = Write(Path.Combine("VSIX", "extension.xdkmanifest"), "");
            new FdkManifestWriter(path).Write(new FdkManifestInfo
            {
                Name = name, Author = "Example Vendor", Org = "EV", ShortName = shortName, Version = "2.1.0",
                Description = "Blinks a LED", License = "License.txt", Icon = "icon.png", PreviewImage = "preview.png", Kits = "Xplained", GettingStartedGuide = "readme.txt"
            });
            return path;
        }

        [Fact]
        public void AsfXmlOfAProjectListsItsUserFilesToolchainSettingsAndModule()
        {
            var project = new StandInProject(dir);
            // Entries marked true become build items (c-source, header-file); false ones become
            // "distribute" files, as the asserts below show.
            project.Files[Write("main.c")] = true;
            project.Files[Write("notes.c")] = false;
            project.Files[Write("board.h")] = true;
            project.Files[Write("lib/libutils.a")] = false;
            project.Files[Write("asf.h")] = false;
            project.Files[Write(Path.Combine("VSIX", "License.txt"))] = false;
            // "../src/config" is expected back as "src/config", so the leading "../" is removed.
            project.Options.CCompiler.IncludePaths = new List<string> { "../src/config", "." };
            project.Options.CCompiler.SymbolDefines = new List<string> { "F_CPU=8000000" };
            project.Options.CCompiler.OptimizationLevel = "-Os";

            // The generator reads the files, options and names from the project object.
            var asf = XElement.Parse(AsfXmlGenerator.GetAsfXmlString(project));

            var module = asf.Element("module");
            Assert.Equal("application", (string)module.Attribute("type"));
            var builds = module.Elements("build").Select(b => (string)b.Attribute("type") + "|" + (string)b.Attribute("subtype") + "|" + (string)b.Attribute("value")).ToList();
            Assert.Contains("c-source||main.c", builds);
            Assert.Contains("distribute|file|notes.c", builds);
            Assert.Contains("header-file||board.h", builds);
            Assert.Contains("distribute|file|" + Path.Combine("lib", "libutils.a"), builds);
            // asf.h and the VSIX license are left out of the module.
            Assert.DoesNotContain(builds, b => b.Contains("asf.h") || b.Contains("License.txt"));

            var projectElement = asf.Element("project");
            // The project element requires the module by its id.
            Assert.Equal((string)module.Attribute("id"), (string)projectElement.Element("require").Attribute("idref"));
            Assert.Equal("xdk_avrgcc", (string)projectElement.Element("generator").Attribute("value"));
            var projectBuilds = projectElement.Elements("build").ToList();
            Assert.Contains(projectBuilds, b => (string)b.Attribute("type") == "include-path" && (string)b.Attribute("value") == "src/config");
            Assert.Contains(projectBuilds, b => (string)b.Attribute("type") == "define" && ((string)b.Attribute("name")).StartsWith("F_CPU"));
            // The optimization level is written as a toolchain-config element somewhere below the
            // project.
            Assert.Contains(projectElement.Descendants(), e => e.Name.LocalName.StartsWith("toolchain-config") && (string)e.Attribute("value") == "-Os");
        }

        [Fact]
        public void IgnoreRulesMatchFolderAtAnyDepthNameIgnoringCaseAndFullPathAcrossSlashes()
        {
            // The rule text uses backslashes and capitals, yet it matches a lower-case path with
            // forward slashes, and the folder can be at any depth.
            Assert.True(new IgnoreFilesFromFolderRule(@"Src\Drivers").Execute("/p/src/drivers/uart.c"));
            // Folders match by whole name, so "drivers2" does not match "drivers".
            Assert.False(new IgnoreFilesFromFolderRule("drivers").Execute("/p/drivers2/uart.c"));
            Assert.True(new IgnoreFilesWithNameRule("ASF.H").Execute("/p/config/asf.h"));
            // A full-path rule ignores drive-letter case and the slash style.
            Assert.True(new IgnoreFileWithFqnRule(@"C:\p\Main.c").Execute("c:/p/main.c"));
            // An empty rule set ignores nothing.
            Assert.False(new IgnoreFileRuleSet(new IgnoreFileRule[0]).Execute("/p/main.c"));
        }

        private ProjectExtensionManifestValidator Validate(params string[] manifests)
        {
            // Every file already in VSIX becomes a child of the project node; the validator checks
            // the manifests against these items.
            var node = new AvrProjectNode { ProjectFolder = dir, ProjectName = "Blink" };
            foreach (var file in Directory.GetFiles(Path.Combine(dir, "VSIX")))
            {
                node.AddChild(new FileNode(file));
            }
            var validator = new ProjectExtensionManifestValidator(manifests.ToList(), new OAProject(node));
            // Validate fills Errorlist.
            validator.Validate();
            return validator;
        }

        [Fact]
        public void ValidatorAcceptsAGoodManifestAndNamesEachFaultOfABadOne()
        {
            var manifest = WriteManifest();
            foreach (var file in new[] { "License.txt", "readme.txt", "icon.png", "preview.png" })
            {
                Write(Path.Combine("VSIX", file));
            }
            // Only Error entries are checked, so warnings do not fail the test.
            Assert.Empty(Validate(manifest).Errorlist.Where(e => e.ErrorCategory == TaskErrorCategory.Error).Select(e => e.Text));

            // Empties ShortName and changes the SupportedProducts Version from "7.0" to "6.0", so
            // each fault reports its own error.
            File.WriteAllText(manifest, File.ReadAllText(manifest).Replace("<ShortName>Blink</ShortName>", "<ShortName></ShortName>")
                .Replace("Version=\"7.0\"", "Version=\"6.0\""));
            var errors = Validate(manifest).Errorlist.Select(e => e.Text).ToList();
            Assert.Contains(errors, e => e.StartsWith("ShortName"));
            Assert.Contains("Attribute version has invalid value", errors);

            File.WriteAllText(manifest, "<XdkManifest><Identifier Id=\"x\"><Name>n</Name></Identifier></XdkManifest>");
            Assert.NotEmpty(Validate(manifest).Errorlist);
            // Passing the same manifest twice triggers the duplicate-manifest error.
            Assert.Contains("Multiple extension.xdkmanifest files are added to project", Validate(manifest, manifest).Errorlist.Select(e => e.Text));
        }

        [Fact]
        public void NewExampleProjectModelGivesAnAsfXmlAndAManifestTheValidatorAccepts()
        {
            // The base folder as the new-project options page gives it; the command names the project.
            FdkProjectSettingsContext.ProjectLocation = dir;
            // The project name is joined to ProjectLocation to give AsfXmlPath.
            var model = new AsfExampleProjectContributor { ProjectName = "Blink" };
            FDKPackage.FillNewExampleProjectModel(model);
            Assert.Equal(Path.Combine(dir, "Blink"), model.AsfXmlPath);

            // 011's steps find the new project through the IDE (Package.GetGlobalService needs WPF): the texts they write.
            string StepText(object step, string method)
            {
                // Sets the private model field that the step would otherwise fill from the IDE. If
                // the field or method is renamed, reflection returns null and this throws.
                step.GetType().GetField("_fdkProjectModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(step, model);
                var text = step.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(step, null);
                // A step returns either a string or a Stream, which is read to the end.
                return text as string ?? new StreamReader((Stream)text).ReadToEnd();
            }
            // The generated asf.xml uses the model's UniqueId as the project id.
            Assert.Equal(model.UniqueId, (string)XElement.Parse(StepText(new AddAsfXmlProjectItemActionExecutor(), "GetAsfXmlContent")).Element("project").Attribute("id"));
            var manifest = Write(Path.Combine("VSIX", "extension.xdkmanifest"), StepText(new AddExtensionManifestActionExecutor(), "GetManifestContent"));
            // License.txt is placed in VSIX next to the generated manifest before it is validated.
            Write(Path.Combine("VSIX", "License.txt"), "");
            Assert.Empty(Validate(manifest).Errorlist.Where(e => e.ErrorCategory == TaskErrorCategory.Error).Select(e => e.Text));
        }

        [Fact]
        public void PrepareStepsZipAndGenerateVsixMakeAnOpenablePackage()
        {
            var manifest = WriteManifest();
            var contents = Directory.CreateDirectory(Path.Combine(dir, ".vsixContents")).FullName;
            File.WriteAllText(Path.Combine(contents, "asf.xml"), "<asf xmlversion=\"1.0\" />");
            Directory.CreateDirectory(Path.Combine(contents, "src"));
            File.WriteAllText(Path.Combine(contents, "src", "main.c"), "int main(void) { return 0; }");

            // The host's XDK setting "generate asf.xml automatically", read through the IDE's settings.
            var setting = Fake.Of<EnvDTE.Property>(new Dictionary<string, Func<object[], object>> { ["get_Value"] = a => false });
            // The chain answers GetService with the DTE, Properties with the settings, Item with
            // the setting, and Value with false, so automatic asf.xml generation reads as off.
            var settings = Fake.Of<EnvDTE.Properties>(new Dictionary<string, Func<object[], object>> { ["Item"] = a => setting });
            var dte = Fake.Of<EnvDTE.DTE>(new Dictionary<string, Func<object[], object>> { ["get_Properties"] = a => settings });
            Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities.ProjectUtilities.SetServiceProvider(
                Fake.Of<IServiceProvider>(new Dictionary<string, Func<object[], object>> { ["GetService"] = a => dte }));

            // The steps run in this order: the VSIX manifest, then the ASF manifest, then the zip
            // of the content.
            new PrepareVsixManifest(contents, manifest).Create();
            new PrepareAsfManifestXml(contents, manifest).Create();
            new PrepareZipPackage(contents, manifest).Create();
            // The contents folder has no License.txt, so the license step throws with that name in
            // the message.
            Assert.Contains("License.txt", Assert.Throws<Exception>(() => new PrepareLicense(contents, manifest).Create()).Message);
            // After zipping, the src folder is gone from the contents folder; only the zip holds
            // it.
            Assert.False(Directory.Exists(Path.Combine(contents, "src")));
            Assert.True(File.Exists(Path.Combine(contents, "vsixcontents.zip")));
            // The ASF manifest marks its content as a zip.
            Assert.Equal("zip", (string)XDocument.Load(Path.Combine(contents, "asf-manifest.xml")).Descendants("AsfContent").Single().Attribute("Type"));

            // The package name follows Org-ShortName-Version from the manifest.
            var vsix = Path.Combine(dir, "EV-Blink-2.1.0.vsix");
            new Fdk.VsixGenerator.VsixGenerator().GenerateVsix(contents, vsix);

            // Opens the package read-only to list its parts.
            using (var package = System.IO.Packaging.Package.Open(vsix, FileMode.Open, FileAccess.Read))
            {
                // Part names are made from Windows paths (".\\name"); only the name is compared here.
                var parts = package.GetParts().Select(p => "/" + p.Uri.OriginalString.Replace("\\", "/").Split('/').Last()).ToList();
                Assert.Contains("/extension.vsixmanifest", parts);
                Assert.Contains("/asf-manifest.xml", parts);
                Assert.Contains("/vsixcontents.zip", parts);
            }
            // The manifest written by the first step still holds the extension name after
            // packaging.
            Assert.Contains("Blink Example", File.ReadAllText(Path.Combine(contents, "extension.vsixmanifest")));
        }

        [Fact]
        public void GenerateVsixRefusesAMissingContentFolder()
        {
            // A missing content folder throws DirectoryNotFoundException; xUnit needs exactly that
            // type.
            Assert.Throws<DirectoryNotFoundException>(() => new Fdk.VsixGenerator.VsixGenerator().GenerateVsix(Path.Combine(dir, "none"), Path.Combine(dir, "a.vsix")));
        }

        /// <summary>An open project as the generators see it: files on disk, toolchain options of a C project.</summary>
        private class StandInProject : IEnvDteProject, IToolchain
        {
            public StandInProject(string directory)
            {
                ProjectDirectory = directory;
            }

            /// <summary>
            /// Keys ignore case, as Windows paths do; the flag for each file is passed on through
            /// ProjectItemsInfo.
            /// </summary>
            public Dictionary<string, bool> Files { get; } = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
            public ProjectToolchainOptions Options { get; } = new ProjectToolchainOptions();

            public string FileName => Path.Combine(ProjectDirectory, "Blink.cproj");
            public string FullName => FileName;
            public string NewGuid => "1234";
            public string Name => "Blink App";
            public string Device => "ATmega328P";
            public Platforms Platform => Platforms.AVR8;
            public bool HasApplicationModule => false;
            public bool HasBoardInfo => false;
            public string OutputDirectory => Path.Combine(ProjectDirectory, "Debug");
            public string ToolchainName => "com.Teltarex.AVRGCC8.C";
            public string ProjectDirectory { get; }
            public string GetProjectOutputDirectory() => OutputDirectory;
            public string ActiveConfiguration => "Debug";
            public IEnumerable<string> UserLibraries => new string[0];
            /// <summary>
            /// Builds a new dictionary on every read, so changes made by a generator do not reach
            /// Files.
            /// </summary>
            public ProjectItemsInfo ProjectItemsInfo => new ProjectItemsInfo { ProjectItems = new Dictionary<string, bool>(Files), LinkFiles = new Dictionary<string, string>() };
            /// <summary>
            /// The description and license the generators read as this project's manifest data.
            /// </summary>
            public FdkManifestInfo FdkManifestInfo { get; } = new FdkManifestInfo { Description = "Blinks", License = "License.txt" };
            public ProjectFrameworkConfig ProjectFrameworkConfig { get; } = new ProjectFrameworkConfig();
            /// <summary>
            /// The same object serves as both the project and its toolchain.
            /// </summary>
            public IToolchain Toolchain => this;
            public ProjectToolchainOptions ToolchainOptions => Options;
            public List<string> ModuleFiles { get; } = new List<string>();
            public List<string> ModuleIncluepaths { get; } = new List<string>();
            public List<string> DeviceComponentIncludeList { get; } = new List<string>();
            public List<ProjectFrameworkConfigImportedFileInfo> NonModuleFiles { get; } = new List<ProjectFrameworkConfigImportedFileInfo>();
            /// <summary>
            /// The key is the module id only; contentId is ignored.
            /// </summary>
            public string GetConfigKey(string moduleId, string contentId) => moduleId;
            public bool IsFileDirty(string filePath) => false;
            public bool IsFrameworkFile(string filePath) => false;
            public bool IsLibSpecifiedInToolChain(string fileFullPath) => false;
            /// <summary>
            /// Checks the real disk, so only files written in the test folder exist.
            /// </summary>
            public bool DoesFileExist(string filePath) => File.Exists(filePath);
            /// <summary>
            /// Any generator path that adds project items fails with NotSupportedException.
            /// </summary>
            public void AddFileItemToTheProject(string absoluteFilePath, string parentFolderName, bool isAddAsLink) => throw new NotSupportedException();
            public IVsHierarchy GetProjectHierarchy() => null;
            /// <summary>
            /// Removing a linked asf.xml is not supported either and throws.
            /// </summary>
            public void RemoveAsfXmlAddedAsLink() => throw new NotSupportedException();
            /// <summary>
            /// Returns the first key whose file name matches exactly, case included, or null if
            /// none does.
            /// </summary>
            public string GetProjectItem(string fileName) => Files.Keys.FirstOrDefault(f => Path.GetFileName(f) == fileName);

            public ToolchainInfo Info => null;
            /// <summary>
            /// The options control provider carries an empty Template as its template provider.
            /// </summary>
            public object GetToolchainOptionsControlProvider() => new ToolchainOptionsControlProvider { TemplateProvider = new Template() };
            public INavigationViewInformation GetNavigationViewInformationProvider(string outputDirectory, string outputType, string outputFile) => null;

            private class Template : IToolchainOptionsXmlTemplateProvider
            {
            }
        }
    }
}
