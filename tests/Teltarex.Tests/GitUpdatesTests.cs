/*
 * Builds a throwaway git "remote" with LibGit2Sharp, tags three commits of the extension key
 * files, clones it before the last tag, and drives the installed-extension repository classes
 * against the clone. xUnit creates a new instance for each test, so the constructor gives every
 * test fresh repositories under its own temp root, and Dispose removes them. The theories run each
 * scenario twice, once with the default backend and once with IsGitInstalled forced to false.
 * Fetch reports its result through an event, so FetchAndWait blocks until a status arrives. The
 * last test checks how the git output parser and the log view model handle progress lines.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Asf.SourceControlManager;
using Asf.SourceControlManager.BaseClasses;
using Asf.SourceControlManager.FileExtractor;
using Asf.SourceControlManager.GitOutputLogParser;
using Asf.SourceControlManager.UI.Model;
using Asf.SourceControlManager.UI.ViewModel;
using GitOutputLogger.UI.ViewModel;
using LibGit2Sharp;
using Xunit;

namespace Teltarex.Tests
{
    /// <summary>
    /// Git updates of version-controlled ASF extensions (022): an installed extension repository
    /// cloned from a local 'remote' repository, both made in a temp folder. The remote has the
    /// tags v1.0 (lightweight), v1.1 (annotated) and, after the clone, v1.2 (annotated).
    /// </summary>
    public class GitUpdatesTests : IDisposable
    {
        /// <summary>
        /// The GUID suffix keeps test instances from sharing or deleting each other's folders.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "git-updates-" + Guid.NewGuid().ToString("N"));
        private readonly string _remote;
        private readonly string _local;

        public GitUpdatesTests()
        {
            _remote = Path.Combine(_root, "remote");
            _local = Path.Combine(_root, "local");
            // The order is load-bearing: the clone is made after v1.1, so the local repository
            // holds v1.0 and v1.1 and the remote holds one more tag, which is what the update
            // checks rely on.
            Repository.Init(_remote);
            using (var repo = new Repository(_remote))
            {
                repo.Tags.Add("v1.0", CommitExtension(repo, "v1.0"));
                repo.Tags.Add("v1.1", CommitExtension(repo, "v1.1"), Signature(), "Release 1.1");
                Repository.Clone(_remote, _local);
                // The tagger differs from the commit author "Tester", so the bare-repository test
                // can tell the tag's own metadata from its commit's.
                repo.Tags.Add("v1.2", CommitExtension(repo, "v1.2"), new Signature("Releaser", "releaser@example.com", DateTimeOffset.Now), "Release 1.2");
            }
        }

        public void Dispose()
        {
            try
            {
                // Git writes object files read-only, and Directory.Delete fails on those on
                // Windows, so the attributes are cleared first; a failed cleanup is swallowed so
                // it cannot fail the test.
                foreach (var file in Directory.GetFiles(_root, "*", SearchOption.AllDirectories))
                {
                    File.SetAttributes(file, FileAttributes.Normal);
                }
                Directory.Delete(_root, true);
            }
            catch (IOException)
            {
            }
        }

        private static Signature Signature()
        {
            return new Signature("Tester", "tester@example.com", DateTimeOffset.Now);
        }

        /// <summary>Commits the extension's key files, each naming the given version.</summary>
        private static Commit CommitExtension(Repository repo, string version)
        {
            // Every version writes the same file names with different contents, so each commit
            // changes every key file.
            foreach (var fileName in KeyFileExtractor.FileNames)
            {
                File.WriteAllText(Path.Combine(repo.Info.WorkingDirectory, fileName), KeyFile(fileName, version));
                Commands.Stage(repo, fileName);
            }
            return repo.Commit("Version " + version, Signature(), Signature());
        }

        private static string KeyFile(string fileName, string version)
        {
            // For example, "extension.xml" and "v1.2" give <extension version="v1.2" />; the
            // extension is dropped from the element name.
            return "<" + Path.GetFileNameWithoutExtension(fileName) + " version=\"" + version + "\" />";
        }

        private static string Read(Stream stream)
        {
            // Disposing the reader also closes the stream it wraps.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        private static EFetchState FetchAndWait(AsfGitRepository repo)
        {
            var state = EFetchState.None;
            var done = new ManualResetEventSlim();
            // The handler keeps the latest reported state, and the first report releases the wait;
            // the handler is never removed, but each repository object is used by one test only.
            repo.EventFetchStatus += (fetchState, message) => { state = fetchState; done.Set(); };
            repo.Fetch();
            // A fetch that reports nothing within a minute fails the test with a message instead
            // of hanging it.
            Assert.True(done.Wait(TimeSpan.FromMinutes(1)), "fetch reported nothing");
            return state;
        }

        private string RemoteTip()
        {
            using (var repo = new Repository(_remote))
            {
                // CommitExtension commits on the remote's current branch, so its tip is the v1.2
                // commit.
                return repo.Head.Tip.Sha;
            }
        }

        /// <summary>The fetch backend that the repository picks when no git executable is found.</summary>
        private class WithoutGitExecutable : AsfGitRepository
        {
            public WithoutGitExecutable(string repoPath) : base(repoPath)
            {
            }

            public override bool IsGitInstalled()
            {
                return false;
            }
        }

        private AsfGitRepository Installed(bool gitExecutable)
        {
            // With true, the base class picks its backend itself; with false, the subclass forces
            // the backend used when no git executable is found.
            return gitExecutable ? new AsfGitRepository(_local) : new WithoutGitExecutable(_local);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RemoteTagIsOfferedFetchedAndReadAtEveryTag(bool gitExecutable)
        {
            var repo = Installed(gitExecutable);
            // Before the fetch, the local tags are only the cloned ones, while the remote lists
            // v1.2 as well, so an update is reported.
            Assert.Equal(new[] { "v1.0", "v1.1" }, repo.Tags.Select(t => t.Name));
            Assert.Equal(new[] { "v1.0", "v1.1", "v1.2" }, repo.RemoteTags.Select(t => t.Name));
            Assert.True(repo.IsRemoteConnectionAndUpdateAvailable());

            Assert.Equal(EFetchState.Succeeded, FetchAndWait(repo));

            // After the fetch, v1.2 is local too, so no update is left.
            Assert.False(repo.IsRemoteConnectionAndUpdateAvailable());
            Assert.Equal(new[] { "v1.0", "v1.1", "v1.2" }, repo.Tags.Select(t => t.Name));
            foreach (var tag in repo.Tags)
            {
                // Lightweight and annotated tags alike: the key files are extracted as for a new
                // tag, and the sha is the one a distribution of that version reads by.
                string dir = Directory.CreateDirectory(Path.Combine(_root, "dist", tag.Name)).FullName;
                KeyFileExtractor.ExtractKeyFiles(tag, repo, dir);
                foreach (var fileName in KeyFileExtractor.FileNames)
                {
                    Assert.Equal(KeyFile(fileName, tag.Name), File.ReadAllText(Path.Combine(dir, fileName)));
                }
                Assert.Equal(KeyFile("extension.xml", tag.Name), Read(repo.GetFileStream(tag.Sha, "extension.xml")));
            }
            // Both backends move the installed branch to the fetched origin/HEAD.
            using (var local = new Repository(_local))
            {
                Assert.Equal(RemoteTip(), local.Head.Tip.Sha);
            }
        }

        [Fact]
        public void SelectedExtensionListsRemoteOnlyTagFirstAndOffersUpdate()
        {
            // Registers the clone with the shared manager, so GetRepo returns the repository that
            // the view models read.
            AsfGitRepositoryManager.Instance.Add(_local, "Extension", "Teltarex.ASF", Path.Combine(_root, "dist"));
            var repo = AsfGitRepositoryManager.Instance.GetRepo(_local);

            Assert.Equal("Update Available", new GitExtensionListItemViewModel(repo).UpdateStatus);
            var model = new GitSelectedExtensionModel(repo);
            // Tags are listed newest first, and only v1.2 is flagged as available in the remote,
            // because it is the one not yet fetched.
            Assert.Equal(new[] { "v1.2", "v1.1", "v1.0" }, model.AllUniqueVersiontags.Select(t => t.Name));
            Assert.Equal(new[] { true, false, false }, model.AllUniqueVersiontags.Select(t => t.IsAvailableInRemote));
            Assert.True(model.IsUpdateButtonEnabled);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void UnreachableRemoteGivesUnknownStateAndFailedFetch(bool gitExecutable)
        {
            // The second argument is a folder under the temp root that nothing creates.
            GitTestHelper.SetConfigs(_local, Path.Combine(_root, "missing"));
            var repo = Installed(gitExecutable);

            // Null means the state is unknown, as distinct from false, which means there is no
            // update.
            Assert.Null(repo.IsRemoteConnectionAndUpdateAvailable());
            Assert.Empty(repo.RemoteTags);
            Assert.Equal("Connection Failed", new GitExtensionListItemViewModel(repo).UpdateStatus);
            Assert.Equal(EFetchState.Failed, FetchAndWait(repo));
        }

        [Fact]
        public void FetchWithoutARepositoryAtItsPathReportsFailed()
        {
            Assert.Equal(EFetchState.Failed, FetchAndWait(new WithoutGitExecutable(Path.Combine(_root, "missing"))));
        }

        [Fact]
        public void BareRepositoryReadsAnnotatedTagAndFilesByCommitSha()
        {
            // Clone returns the path of the new bare repository, which the class under test opens
            // directly.
            string bare = Repository.Clone(_remote, Path.Combine(_root, "bare.git"), new CloneOptions { IsBare = true });
            var repo = new AsfGitRepository(bare);

            Assert.True(repo.IsBareRepository);
            var tag = repo.Tags.Last();
            Assert.Equal("v1.2", tag.Name);
            // The annotated tag's own message and tagger, not its commit's; the sha stays the commit's.
            Assert.Equal(new[] { "Release 1.2\n", "Releaser" }, new[] { tag.Message, tag.Author });
            Assert.Equal(KeyFile("extension.xml", "v1.2"), Read(repo.GetFileStream(tag.Sha, "extension.xml")));
            // A file absent at that commit gives null rather than an exception.
            Assert.Null(repo.GetFileStream(tag.Sha, "missing.xml"));
        }

        [Theory]
        [InlineData("\n")]
        [InlineData("\r\n")]
        public void ProgressLineEndingInCarriageReturnIsReplacedByTheNextInTheLog(string newLine)
        {
            var log = new OutputLoggerControlViewModel();
            var parser = new GitOutputLogParser();
            parser.OutPutReceived += (sender, e) => log.Log(new OutputLogDataModel(e.Data, e.ShouldBeOverwrittten));
            // The bare \r marks a progress update, so "50% (1/2)" must be replaced in place by
            // "100% (2/2), done."; whichever line ending the input uses, the log shows two lines
            // ending in Environment.NewLine.
            var output = "From remote" + newLine + "Receiving objects:  50% (1/2)\rReceiving objects: 100% (2/2), done." + newLine;
            parser.ParseOutputStream(new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(output))));

            Assert.Equal("From remote" + Environment.NewLine + "Receiving objects: 100% (2/2), done." + Environment.NewLine, log.ConsoleOutput);
        }
    }
}
