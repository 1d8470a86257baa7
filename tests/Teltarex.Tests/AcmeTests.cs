/*
 * Exercises the pack importer against a throwaway project folder. The constructor builds a temp
 * tree holding a generator pack description (Gpdsc), its config files and every source it names,
 * then wraps a project node in the AcmeProject that the tests read through. The tests cover
 * reading the description into a CmsisPackInfo, finding edited files, building import and remove
 * actions for a reconfigure, and checking startup components against a faked pack service. They
 * also take and restore zip snapshots, and list and download examples from a local HTTP server.
 * Several tests change process-wide state (the distribution list, the service provider, the
 * backend URL, the revision limit) and put it back in finally blocks, so later tests see the
 * defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Text;
using Acme.Actions.ActionInfo.Add;
using Acme.Actions.ActionInfo.Remove;
using Acme.DataModel.Model;
using Acme.PackManager;
using Acme.PackManager.Exceptions;
using Acme.PackManager.PackDistribution;
using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;
using Microsoft.VisualStudio.Project.Automation;
using Teltarex.Acme;
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.Server;
using Teltarex.Acme.StartupComponentHandler;
using Teltarex.Studio.Extensibility.Toolchain;
using Teltarex.Studio.Services;
using Teltarex.Studio.Services.Pack;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>START importer (018): pack description, snapshots, example provider.</summary>
    public class AcmeTests : IDisposable
    {
        /// <summary>
        /// Pack description that the tests parse. Its single component has four files of different
        /// categories. main.c is gated by Either, which accepts HasRtos or HasStartup; conf.h is
        /// gated by HasRtos alone. The component itself is Device/Startup 1.2.0 and no RTOS
        /// component exists, so main.c is expected to resolve and conf.h not to. The Core condition
        /// names CMSIS CORE 5.0.0, which the validator test expects among the startup components it
        /// checks.
        /// </summary>
        private const string Gpdsc = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<package>
  <vendor>Teltarex</vendor>
  <name>Blinky</name>
  <description>A START project</description>
  <generators>
    <generator id=""TeltarexStart""><description>START</description><select Dname=""ATSAME54P20A"" Dvendor=""Teltarex"" /></generator>
  </generators>
  <conditions>
    <condition id=""HasStartup""><require Cclass=""Device"" Cgroup=""Startup"" Cversion=""1.2.0"" /></condition>
    <condition id=""HasRtos""><require Cclass=""RTOS"" Cgroup=""Kernel"" /></condition>
    <condition id=""Core""><require Cclass=""CMSIS"" Cgroup=""CORE"" Cversion=""5.0.0"" /></condition>
    <condition id=""Either""><accept condition=""HasRtos"" /><accept condition=""HasStartup"" /></condition>
  </conditions>
  <components>
    <component generator=""TeltarexStart"" Cvendor=""Teltarex"" Cclass=""Device"" Cgroup=""Startup"" Cversion=""1.2.0"">
      <description>Startup</description>
      <RTE_Components_h>#define RTE_STARTUP</RTE_Components_h>
      <files>
        <file category=""sourceC"" name=""src/main.c"" condition=""Either"" />
        <file category=""header"" attr=""config"" name=""include/conf.h"" condition=""HasRtos"" />
        <file category=""doc"" name=""doc/readme.txt"" />
        <file category=""linkerScript"" name=""Device_Startup/flash.ld"" />
      </files>
    </component>
  </components>
</package>";

        /// <summary>
        /// Unique folder for each test instance. xUnit creates the class anew for every fact, so
        /// tests never share files, and Dispose removes the folder.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "acme18-" + Guid.NewGuid().ToString("N"));
        private readonly AvrProjectNode _node = new AvrProjectNode { ProjectName = "Blinky" };
        private readonly AcmeProject _project;

        /// <summary>
        /// Lays out the project on disk before the AcmeProject wraps the node. Each listed file
        /// gets the text "content of &lt;path&gt;", which later asserts compare against to tell
        /// edited files from restored ones.
        /// </summary>
        public AcmeTests()
        {
            Directory.CreateDirectory(Path.Combine(_root, ".teltarex_start"));
            foreach (var file in new[] { "src/main.c", "include/conf.h", "doc/readme.txt", "Device_Startup/flash.ld", "Blinky.cproj",
                                         ".teltarex_start/teltarex_start_config.atstart" })
                Write(file, "content of " + file);
            Write(".teltarex_start/TeltarexStart.gpdsc", Gpdsc);
            Write(".teltarex_start/TeltarexStart.env_conf", "<environment><configurations /></environment>");
            // The two property paths below are relative. The expected CmsisPackUnZippedFilePath of
            // <root>/.teltarex_start shows that they are resolved against this folder.
            _node.ProjectFolder = _root;
            _node.SetProjectProperty(ProjectPropertyNames.GpdscFilePathElementName, ".teltarex_start/TeltarexStart.gpdsc");
            _node.SetProjectProperty(ProjectPropertyNames.AtStartFilePathElementName, ".teltarex_start/teltarex_start_config.atstart");
            // Single Debug configuration with empty toolchain options. The snapshot test expects
            // its settings to appear as Toolchain_Settings/Debug.xml inside the zip.
            _node.ConfigurationManager.ProjectConfigurations.Add(new AvrProjectConfig("Debug", new AvrProjectConfigProperties { ToolchainOptions = new ProjectToolchainOptions() }));
            _project = new AcmeProject(new OAProject(_node));
        }

        public void Dispose()
        {
            // Recursive delete also removes snapshots, unzipped copies and files added by
            // individual tests.
            Directory.Delete(_root, true);
        }

        [Fact]
        public void ProjectPackInfoIsReadFromItsPackDescription()
        {
            var info = new ProjectSettingsManager().ReadCurrentProjectCmsisPackInfo(_project);

            // The name comes from the package element, the device from the generator's select
            // Dname, and the path is the folder that holds the description.
            Assert.Equal(new[] { "Blinky", "ATSAME54P20A", Path.Combine(_root, ".teltarex_start") }, new[] { info.Name, info.DeviceName, info.CmsisPackUnZippedFilePath });
            var component = Assert.Single(info.Components);
            Assert.Equal(new[] { "Device", "Startup", "1.2.0", "#define RTE_STARTUP" }, new[] { component.Cclass, component.Cgroup, component.Cversion, component.RteComponentsDotH });
            // Category strings in the description map to enum names, for example sourceC to Source
            // and linkerScript to LinkerScript.
            Assert.Equal(new[] { "Source", "Header", "Doc", "LinkerScript" }, component.Files.Select(f => f.Category.ToString()));
            var header = component.Files[1];
            Assert.Equal(AcmeFileAttributeEnum.Config, header.Attribute);
            // File names are combined with the description's folder, so the forward-slash name
            // keeps its slash inside the resulting path.
            Assert.Equal(Path.Combine(_root, ".teltarex_start", "include/conf.h"), header.OriginalFilePath);
            // Conditions are joined to their filters: main.c's holds through its accept of
            // HasStartup, the header's requires a component that is not there.
            Assert.Equal(4, info.Conditions.Count);
            Assert.True(component.Files[0].ResolveFile());
            Assert.False(header.ResolveFile());
            // The project's folder is a distribution only while the project is read.
            var empty = new CmsisPackInfo();
            new CmsisPackInfoConstructor().Construct(Global.TeltarexStartGeneratorId, new Dictionary<string, string>(), ref empty);
            Assert.Empty(empty.Components);
        }

        [Fact]
        public void DescriptionOfAnotherGeneratorIsNotRead()
        {
            // The folder is registered so that a description is available. An empty result
            // therefore comes from the generator id mismatch, not from a missing description.
            PackDistributionManager.Instance.AddDistribution(Path.Combine(_root, ".teltarex_start"));
            try
            {
                var info = new CmsisPackInfo();
                new CmsisPackInfoConstructor().Construct("OtherGenerator", new Dictionary<string, string>(), ref info);
                Assert.Empty(info.Components);
            }
            finally
            {
                // Distributions live in a process-wide singleton, so removing this one in finally
                // keeps other tests from seeing the folder.
                PackDistributionManager.Instance.RemoveDistribution(Path.Combine(_root, ".teltarex_start"));
            }
        }

        [Fact]
        public void ImportedFilesThatTheUserEditedAreFound()
        {
            // Copies placed in the description's own folder match the project copies, so at first
            // nothing counts as edited.
            foreach (var file in new[] { "src/main.c", "include/conf.h" })
                Write(".teltarex_start/" + file, "content of " + file);
            // conf.h has attr=config. The test expects its project copy at Config/conf.h: deleting
            // that copy later makes include/conf.h count as edited.
            Write("Config/conf.h", "content of include/conf.h");
            var info = new ProjectSettingsManager().ReadCurrentProjectCmsisPackInfo(_project);
            // Reading the pack info writes no config, so the project is not yet marked as
            // imported.
            Assert.False(_project.IsACMEProject());

            // Writing the config built from the read info is what turns IsACMEProject true.
            ProjectSettingsManager.WriteAcmeProjectConfig(ProjectSettingsManager.ConstructAcmeProjectConfigInstance(info, _root), _project);

            Assert.True(_project.IsACMEProject());
            Assert.Empty(ProjectSettingsManager.GetUserEditedAcmeFilesList(_project, new CmsisPackInfo(), info).ModifiedFileList);
            // One changed file and one deleted file both count as edited. They are listed in the
            // description's file order.
            Write("src/main.c", "edited");
            File.Delete(Path.Combine(_root, "Config/conf.h"));
            Assert.Equal(new[] { "src/main.c", "include/conf.h" },
                ProjectSettingsManager.GetUserEditedAcmeFilesList(_project, new CmsisPackInfo(), info).ModifiedFileList.Select(f => f.Name));
        }

        [Fact]
        public void ReconfigureLeavesTheFilesTheUserKeeps()
        {
            // The old pack holds main.c and old.c and the new pack holds only main.c. The user's
            // list names main.c.
            var old = Pack("old", "src/main.c", "src/old.c");
            var current = Pack("new", "src/main.c");
            var keepMain = new ModifiedFileListModel(new List<ModifiedFileItem> { new ModifiedFileItem("src/main.c", false) });

            // Reconfigure against the old pack: main.c is kept, so nothing is imported. old.c has
            // left the pack, so it gets a remove action. An include-all action ends the list.
            var actions = new AcmePresenter(current, old, true, _project, keepMain).GetFilteredComponentActionInfos();

            Assert.Empty(actions.OfType<ImportActionInfo>());
            Assert.Equal(new[] { "src/old.c" }, actions.OfType<RemoveFileActionInfo>().Select(a => a.AcmeFile.Name));
            Assert.IsType<IncludeAllActionInfo>(actions.Last());
            // A new import keeps nothing back.
            actions = new AcmePresenter(current, null, false, _project, keepMain).GetFilteredComponentActionInfos();
            Assert.Equal(new[] { "src/main.c" }, actions.OfType<ImportActionInfo>().Select(a => a.File.Name));
        }

        [Fact]
        public void StartupComponentsAreCheckedAgainstTheInstalledPacks()
        {
            // Returns the VERSION condition's value of a query, or null when the query has none.
            // The fake finder keys its answers on this value.
            string Version(object query) => ((ComponentQuery)query).Conditions.FirstOrDefault(c => c.ConditionType == Teltarex.Studio.Services.Pack.QueryConditionType.VERSION)?.Value;
            // Classes that the fake reports as installed. Removing CMSIS later drives the failing
            // path.
            var installed = new List<string> { "Device", "CMSIS" };
            // In the fake finder, a versioned query is available in the latest pack only at 1.2.0.
            // An unversioned query succeeds when its class is in installed. The latest packs
            // always report version 5.1.0.
            var finder = Fake.Of<IComponentInfoFinder>(new Dictionary<string, Func<object[], object>>
            {
                ["IsComponentAvailableInLatestPack"] = a => Version(a[0]) == "1.2.0",
                ["IsComponentAvailable"] = a => Version(a[0]) == null && installed.Contains(((ComponentQuery)a[0]).Conditions.First(c => c.ConditionType == Teltarex.Studio.Services.Pack.QueryConditionType.CLASS).Value),
                ["GetComponentInfoListFromLatestPacks"] = a => new[] { Fake.Of<IComponentInfo>(new Dictionary<string, Func<object[], object>> { ["get_CVersion"] = b => "5.1.0" }) },
            });
            // Registers the fake as the pack service, so the validator reaches the finder through
            // the service provider.
            ATServiceProvider.AddService(typeof(SPackService), Fake.Of<IPackService>(new Dictionary<string, Func<object[], object>> { ["get_ComponentInfoFinder"] = a => finder }));
            PackDistributionManager.Instance.AddDistribution(Path.Combine(_root, ".teltarex_start"));
            try
            {
                var infos = new StartupComponentValidator("ATSAME54P20A", Global.TeltarexStartGeneratorId).ValidateStartupComponentsVersion();

                // Device Startup 1.2.0 matches the latest pack, so its latest-installed column
                // stays empty. CMSIS CORE 5.0.0 does not match, but the unversioned check passes
                // on the CMSIS class, and 5.1.0 is reported as the latest installed version.
                Assert.Equal(new[] { "Device Startup 1.2.0 ComponentVersionLatest ", "CMSIS CORE 5.0.0 ComponentVersionNotAvailable 5.1.0" },
                    infos.Select(i => $"{i.Cclass} {i.Cgroup} {i.Cversion} {i.State} {i.LatestInstalledComponentVersion}"));
                installed.Remove("CMSIS");
                // Once CMSIS is no longer installed, a component for which neither its version nor
                // any version is available makes validation throw.
                Assert.Throws<AtzipVersionNotInstalledException>(() => new StartupComponentValidator("ATSAME54P20A", Global.TeltarexStartGeneratorId).ValidateStartupComponentsVersion());
            }
            finally
            {
                PackDistributionManager.Instance.RemoveDistribution(Path.Combine(_root, ".teltarex_start"));
                // Clears the registration so later tests do not reach this fake.
                ATServiceProvider.AddService(typeof(SPackService), null);
            }
        }

        [Fact]
        public void SnapshotsAreTakenListedAndLoadedBack()
        {
            // Before any snapshot exists the list is null, not empty, and the suggested name is
            // the project name plus _1.
            Assert.Null(ProjectVersionController.GetAvailableSnapShots(_project));
            Assert.Equal("Blinky_1", ProjectVersionController.GetNextFileNameSuggestion(_project));

            // A bare name and a name ending in .atzip both end up as .zip files in the backup
            // folder.
            ProjectVersionController.TakeSnapshotOfCurrentState(_project, "Blinky_1");
            ProjectVersionController.TakeSnapshotOfCurrentState(_project, "release.atzip");

            var snapshots = ProjectVersionController.GetAvailableSnapShots(_project).Select(Path.GetFileName).OrderBy(x => x);
            Assert.Equal(new[] { "Blinky_1.zip", "release.zip" }, snapshots);
            var folder = Path.Combine(_root, "unzipped");
            // Unzips one snapshot to inspect it. The expected contents show that sources, the
            // description folder and per-configuration toolchain settings are packed, while
            // doc-category files are left out.
            Utilities.Decompress(Path.Combine(_root, ProjectVersionController.BackupFolderName, "Blinky_1.zip"), folder, true);
            var files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1).Replace('\\', '/')).ToList();
            Assert.Contains("src/main.c", files);
            Assert.Contains("include/conf.h", files);
            Assert.Contains(".atmelstart/TeltarexStart.gpdsc", files);
            Assert.Contains("Toolchain_Settings/Debug.xml", files);
            Assert.DoesNotContain("doc/readme.txt", files);
            Assert.Equal("content of src/main.c", File.ReadAllText(Path.Combine(folder, "src/main.c")));

            // Loaded after a change (the wizard's steps below its WPF pages: the pack description read from the folder
            // that holds it, then the import), the snapshot gives back the sources and the toolchain settings.
            Write("src/main.c", "edited");
            File.Delete(Path.Combine(_root, "Device_Startup/flash.ld"));
            // The description is read back from the unzipped folder, which is registered as a
            // distribution only around the Construct call.
            var snapshot = new CmsisPackInfo { CmsisPackUnZippedFilePath = Path.Combine(folder, ".atmelstart") };
            PackDistributionManager.Instance.AddDistribution(snapshot.CmsisPackUnZippedFilePath);
            try
            {
                new CmsisPackInfoConstructor().Construct(Global.TeltarexStartGeneratorId, new Dictionary<string, string>(), ref snapshot);
            }
            finally
            {
                PackDistributionManager.Instance.RemoveDistribution(snapshot.CmsisPackUnZippedFilePath);
            }
            // Actions are built from the snapshot as the new pack and the current project's pack
            // as the old one, then executed against the automation project.
            foreach (var action in new AcmePresenter(snapshot, new ProjectSettingsManager().ReadCurrentProjectCmsisPackInfo(_project), true, _project).GetFilteredComponentActionInfos())
                action.ActionExecutor.Execute(_project.Project);

            // The edited main.c and the deleted flash.ld come back with their snapshot text. The
            // ToolchainSettings property equals the Debug.xml now in the project folder.
            Assert.Equal("content of src/main.c", File.ReadAllText(Path.Combine(_root, "src/main.c")));
            Assert.Equal("content of Device_Startup/flash.ld", File.ReadAllText(Path.Combine(_root, "Device_Startup/flash.ld")));
            Assert.Equal(File.ReadAllText(Path.Combine(_root, "Debug.xml")), _node.GetProjectProperty("ToolchainSettings"));
        }

        [Fact]
        public void UnnamedSnapshotsDropTheOldestAndOverwriteNone()
        {
            // Process-wide limit, saved here and restored in finally.
            var keep = AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep;
            AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep = 2;
            try
            {
                var backup = Path.Combine(_root, ProjectVersionController.BackupFolderName);
                // Unnamed snapshots get numbered names starting at 1.
                ProjectVersionController.TakeSnapshotOfCurrentState(_project);
                ProjectVersionController.TakeSnapshotOfCurrentState(_project);
                // Write times are set apart so that the oldest snapshot is unambiguous rather than
                // tied.
                File.SetLastWriteTime(Path.Combine(backup, "Teltarex_Start_1.zip"), DateTime.Now.AddMinutes(-2));
                File.SetLastWriteTime(Path.Combine(backup, "Teltarex_Start_2.zip"), DateTime.Now.AddMinutes(-1));

                // With the limit at 2, the third snapshot drops _1, the oldest. It takes the next
                // number, _3, rather than reusing a free one, so no existing zip is overwritten.
                ProjectVersionController.TakeSnapshotOfCurrentState(_project);

                Assert.Equal(new[] { "Teltarex_Start_2.zip", "Teltarex_Start_3.zip" },
                    ProjectVersionController.GetAvailableSnapShots(_project).Select(Path.GetFileName).OrderBy(x => x));
            }
            finally
            {
                AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep = keep;
            }
        }

        [Fact]
        public void SnapshotOfAProjectWithoutPackDescriptionIsNotTaken()
        {
            File.Delete(Path.Combine(_root, ".teltarex_start", "TeltarexStart.gpdsc"));

            // With the description deleted, no snapshot is written and the list stays null.
            ProjectVersionController.TakeSnapshotOfCurrentState(_project, "none");

            Assert.Null(ProjectVersionController.GetAvailableSnapShots(_project));
        }

        [Fact]
        public void ExamplesAreListedAndDownloadedFromTheStartServer()
        {
            // Filled on the listener's thread with the POST body, and checked after the download.
            var posted = string.Empty;
            // Answers three routes: the group list, one project's details and generate. A null
            // answer turns any other request into a 404.
            using (var server = new Server(request =>
            {
                var path = request.Url.AbsolutePath;
                // One group with two projects. p1 gives its board inline and p2 gives none. The
                // download is expected to fetch p2's detail route and post the board found there.
                if (path == "/api/v1/projectgroups/")
                    return @"{""result"":[{""identifier"":""blink"",""name"":""Blink"",""description"":""LED"",""categories"":[""io""],
                             ""projects"":[{""identifier"":""p1"",""board"":""xpro""},{""identifier"":""p2""}]}]}";
                if (path == "/api/v1/projectgroups/blink/projects/p2")
                    return @"{""result"":{""board"":""none""}}";
                if (path == "/api/v1/generate/" && request.HttpMethod == "POST")
                {
                    posted = new StreamReader(request.InputStream).ReadToEnd();
                    return "ATZIP";
                }
                return null;
            }))
            {
                var provider = new AcmeExampleProvider(new HttpRequestHandler());
                // Each project in a group becomes one entry carrying the group's name.
                var projects = provider.GetAvailableProjects();

                Assert.Equal(new[] { "p1", "p2" }, projects.Select(p => p.ProjectIdentifier));
                Assert.All(projects, p => Assert.Equal("Blink", p.Name));
                Assert.Equal(new[] { "xpro", null }, projects.Select(p => p.Board));

                // The response body is written to a file that the caller must delete.
                var file = provider.DownloadProject(projects[1]);
                try
                {
                    Assert.Equal("ATZIP", File.ReadAllText(file));
                    // Line breaks and double spaces are removed from the posted JSON, so only its
                    // content and order are compared.
                    Assert.Equal(@"{""jsonForm"":""1"", ""formatVersion"":2,""board"": ""none""}", posted.Replace("\r", "").Replace("\n", "").Replace("  ", ""));
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void ServerErrorsReachTheCaller()
        {
            // Every request gets a 404, and the handler is expected to let the WebException reach
            // the caller with the response attached.
            using (new Server(request => null))
            {
                var error = Assert.Throws<WebException>(() => new HttpRequestHandler().GetResponse(AcmeDebugStatusSettings.TeltarexStartBackendURL + "/api/v1/devices/"));
                Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)error.Response).StatusCode);
            }
        }

        /// <summary>
        /// Builds an in-memory pack of one Device/Startup component. Its files are written under
        /// &lt;root&gt;/&lt;folder&gt; with their own names as text, so the old and new packs have
        /// separate bases.
        /// </summary>
        private CmsisPackInfo Pack(string folder, params string[] files)
        {
            var component = new AcmeComponent { Cclass = "Device", Cgroup = "Startup", PackBasePath = Path.Combine(_root, folder) };
            foreach (var file in files)
            {
                Write(Path.Combine(folder, file), file);
                component.Files.Add(new AcmeFile { Name = file, Category = AcmeFileCategoryEnum.Source, PackBasePath = component.PackBasePath });
            }
            var pack = new CmsisPackInfo { DeviceName = "ATSAME54P20A" };
            pack.Components.Add(component);
            return pack;
        }

        /// <summary>
        /// Paths are relative to the temp root. Missing folders are created first, so nested names
        /// such as src/main.c work.
        /// </summary>
        private void Write(string relativePath, string text)
        {
            var path = Path.Combine(_root, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
        }

        /// <summary>A local START backend on 127.0.0.1; the settings point the program at it.</summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly Func<HttpListenerRequest, string> _answer;
            /// <summary>
            /// The backend URL in effect before the server replaced it; Dispose puts it back.
            /// </summary>
            private readonly string _backend = AcmeDebugStatusSettings.TeltarexStartBackendURL;

            public Server(Func<HttpListenerRequest, string> answer)
            {
                _answer = answer;
                // Binding a loopback TcpListener to port 0 lets the OS pick a free port. That port
                // is released and handed to HttpListener, and the settings point the program at
                // it.
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                var port = ((IPEndPoint)socket.LocalEndpoint).Port;
                socket.Stop();
                AcmeDebugStatusSettings.TeltarexStartBackendURL = $"http://127.0.0.1:{port}";
                _listener.Prefixes.Add($"http://127.0.0.1:{port}/");
                _listener.Start();
                // Starts the accept loop; OnRequest re-arms it after each request.
                _listener.BeginGetContext(OnRequest, null);
            }

            private void OnRequest(IAsyncResult result)
            {
                HttpListenerContext context;
                try
                {
                    // EndGetContext throws once Dispose has closed the listener, and returning
                    // then ends the loop.
                    context = _listener.EndGetContext(result);
                }
                catch (Exception)
                {
                    return;
                }
                // Re-arms before answering, so the next request can be accepted while this one is
                // served.
                _listener.BeginGetContext(OnRequest, null);
                var body = _answer(context.Request);
                // A null answer means an unknown route: the response is a 404 with a text body.
                context.Response.StatusCode = body == null ? 404 : 200;
                context.Response.KeepAlive = false;
                var bytes = Encoding.UTF8.GetBytes(body ?? "not found");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }

            public void Dispose()
            {
                // Closing stops the accept loop. Restoring the URL makes later code talk to the
                // configured backend again.
                _listener.Close();
                AcmeDebugStatusSettings.TeltarexStartBackendURL = _backend;
            }
        }
    }

    /// <summary>Implements an interface of the IDE from a table of its members (getters are "get_Name").</summary>
    internal class Fake : RealProxy
    {
        /// <summary>
        /// Maps member names to implementations. Property getters appear as get_Name because that
        /// is the method name the proxy receives.
        /// </summary>
        private readonly Dictionary<string, Func<object[], object>> _members;

        private Fake(Type type, Dictionary<string, Func<object[], object>> members) : base(type)
        {
            _members = members;
        }

        /// <summary>
        /// Every call on the returned transparent proxy is routed to Invoke.
        /// </summary>
        public static T Of<T>(Dictionary<string, Func<object[], object>> members) => (T)new Fake(typeof(T), members).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            var call = (IMethodCallMessage)msg;
            // A member missing from the table throws an exception naming it, so an unexpected call
            // fails the test.
            if (!_members.TryGetValue(call.MethodName, out var member))
                throw new NotImplementedException(call.MethodName);
            // Returns the delegate's result with no out arguments.
            return new ReturnMessage(member(call.Args), null, 0, call.LogicalCallContext, call);
        }
    }
}
