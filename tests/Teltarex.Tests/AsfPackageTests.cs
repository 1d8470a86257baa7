/*
 * Checks the example-project automation against the shared distribution from AsfDataTests, and
 * checks that ApplyUpdates on a git-backed distribution fetches tags created after the local
 * clone. The git test builds a remote repository from stubs/asf/3.0.0 under a content id of its
 * own. It clones that remote, then adds a newer tag to the remote. Finally it registers a
 * version-controlled distribution over the clone with the distribution manager before calling the
 * automation.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using LibGit2Sharp;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.AsfPackage.Automation;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// The ASF package (021) below its windows: the example-project automation object over the
    /// stand-in distribution. (ASFCommandManager holds WPF fields and does not load under Mono.)
    /// </summary>
    public class AsfPackageTests
    {
        [Fact]
        public void ExampleProjectAutomationListsExampleProjectsOfDistribution()
        {
            var distribution = AsfDataTests.Distribution;
            var automation = AsfExampleProjectAutomation.Instance;
            var ids = distribution.ExampleProjects.Select(p => p.Id).ToList();
            Assert.NotEmpty(ids);

            // The automation answers with ids joined by commas, in the distribution's own order.
            Assert.Equal(string.Join(",", ids), automation.GetExampleProjectsInLatestVersion());
            Assert.Equal(string.Join(",", ids), automation.GetExampleProjectsInVersion("3.0.0"));

            var first = distribution.ExampleProjects.First();
            var sameSeries = distribution.ExampleProjects.Where(p => string.Equals(p.DeviceSeries, first.DeviceSeries, StringComparison.OrdinalIgnoreCase)).Select(p => p.Id);
            // Device series match regardless of case, so the upper-cased series yields the same
            // ids.
            Assert.Equal(string.Join(",", sameSeries), automation.GetExampleProjectsInVersionAndDevice("3.0.0", first.DeviceSeries.ToUpperInvariant()));
            // An unknown series gives an empty string, not null.
            Assert.Equal(string.Empty, automation.GetExampleProjectsInVersionAndDevice("3.0.0", "no-such-series"));
        }
    
        /// <summary>
        /// CallerFilePath locates stubs/asf/3.0.0 relative to this source file, whatever the
        /// working directory is.
        /// </summary>
        private static string StandInDir([CallerFilePath] string path = null)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(path), "..", "..", "stubs", "asf", "3.0.0"));
        }

        [Fact]
        public void ApplyUpdatesFetchesNewTagsBeforeReturning()
        {
            // Reading Distribution starts the managers that ApplyUpdates works through.
            Assert.NotNull(AsfDataTests.Distribution);
            // An id of its own keeps this distribution apart from the shared one registered by
            // AsfDataTests.
            const string contentId = "Teltarex.ApplyUpdatesTest";
            string root = Path.Combine(Path.GetTempPath(), "asfpkg-git-" + Guid.NewGuid().ToString("N"));
            string remote = Path.Combine(root, "remote"), local = Path.Combine(root, "local");
            string source = StandInDir();
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string copy = Path.Combine(remote, file.Substring(source.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                // Each file is read as text and its uuid attribute rewritten to the test's id
                // before it is written under remote.
                File.WriteAllText(copy, File.ReadAllText(file).Replace("uuid=\"Teltarex.ASF\"", "uuid=\"" + contentId + "\""));
            }
            Repository.Init(remote);
            var author = new LibGit2Sharp.Signature("t", "t@localhost", DateTimeOffset.Now);
            using (var repo = new Repository(remote))
            {
                Commands.Stage(repo, "*");
                repo.Tags.Add("v1.0", repo.Commit("1.0", author, author));
                // The clone is made while only v1.0 exists, so v1.1 can reach local only by a
                // fetch.
                Repository.Clone(remote, local);
                // Appending a space gives the second commit a change to record.
                File.AppendAllText(Path.Combine(remote, "extension.xml"), " ");
                Commands.Stage(repo, "extension.xml");
                repo.Tags.Add("v1.1", repo.Commit("1.1", author, author));
            }

            // The extension is registered as a custom one, the git distribution built over it,
            // then the custom directory entry dropped so that only the git one carries the id.
            AsfDistributionManager.Instance.AddCustomDistribution(local);
            var manifest = new AsfManifest(contentId, null, true);
            // The distribution starts at tag v1.0.
            var git = new VersionControlledAsfDistribution(manifest, new InstalledAsfVersion { VersionText = "3.0.0", CommitTag = "v1.0" }, local, local, Path.Combine(local, "content.xml.cache"));
            AsfDistributionManager.Instance.RemoveCustomDistributions();
            AsfDistributionManager.Instance.Add(git);

            AsfAutomation.Instance.ApplyUpdates(contentId);

            using (var repo = new Repository(local))
            {
                // v1.1 exists in the clone only if ApplyUpdates fetched from the remote before
                // returning.
                Assert.NotNull(repo.Tags["v1.1"]);
            }
        }
    }
}
