/*
 * Checks the helpers of the source-link add-in and the snippet editor: token replacement across
 * resolvers, path shortening and comparison, and registry reads with type conversion. They also
 * cover the command invoker's argument checks and folder copy, and saving, loading and filtering a
 * snippet library. Tests that touch the registry, current directory, console or temp folders
 * restore or delete them in finally blocks.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using TelvoVanSoftware.SourceLinks;
using VASnippetEditor;
using Xunit;

namespace Teltarex.Tests
{
    public class AddInTests
    {
        [Fact]
        public void ReplaceTokens_FirstNonNullResolverWins()
        {
            Func<string, string> none = anchor => null;
            // Resolvers are tried in order and the first non-null result wins. An empty string
            // counts as a result, so $(EMPTY) vanishes.
            Func<string, string> dirs = anchor => anchor == "SOLUTIONDIR" ? "/sln" : anchor == "EMPTY" ? "" : null;
            string source = "$(solutionDir)/a$(EMPTY)b $(OTHER) $(A B)";
            Assert.Equal(source, SourceLinkUtilities.ReplaceTokens(source, none));
            // The resolver sees SOLUTIONDIR for $(solutionDir), so names are upper-cased before
            // lookup. Unresolved names and names containing a space stay as written.
            Assert.Equal("/sln/ab $(OTHER) $(A B)", SourceLinkUtilities.ReplaceTokens(source, none, dirs));
            // Input without tokens comes back unchanged.
            Assert.Equal(" ", SourceLinkUtilities.ReplaceTokens(" ", dirs));
        }

        [Fact]
        public void ShortenPath_DropsSuffixesAndKeepsLastParts()
        {
            // The expected results drop trailing parts of the file name (Store, _12) and keep only
            // the last n folders, with ../ marking that folders were dropped.
            Assert.Equal("../sub/Game.sln", SourceLinkUtilities.ShortenPath("/d/win64/sub/GameStore.sln", 1));
            Assert.Equal("App.sln", SourceLinkUtilities.ShortenPath("App_12.sln", 3));
        }

        [Fact]
        public void SanitizeFileNameAndPathsEqual()
        {
            // Path separators become underscores.
            Assert.Equal("a_b", SourceLinkUtilities.SanitizeFileName("a/b"));

            string file = Path.GetTempFileName();
            try
            {
                // A path running through . names the same file, while an existing file and a
                // missing one compare unequal.
                Assert.True(SourceLinkUtilities.PathsEqual(file, Path.Combine(Path.GetDirectoryName(file), ".", Path.GetFileName(file))));
                Assert.False(SourceLinkUtilities.PathsEqual(file, file + ".missing"));
                Assert.True(SourceLinkUtilities.PathsEqual(file + ".a", file + ".b"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadRegistryValue_ConvertsNumbers()
        {
            string key = @"Software\TeltarexAddInTests";
            // Uses the current-user hive; the key is deleted in finally.
            SourceLinkUtilities.SetRegistryHive(Registry.CurrentUser);
            try
            {
                Assert.True(SourceLinkUtilities.WriteRegistryValue(key, "Count", 3));
                // The stored 3 comes back converted to decimal, and a missing value returns the
                // supplied default.
                Assert.Equal(3m, SourceLinkUtilities.ReadRegistryValue<decimal>(key, "Count"));
                Assert.Equal(7L, SourceLinkUtilities.ReadRegistryValue<long>(key, "Missing", 7L));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        [Fact]
        public void Invoker_ChecksArgumentsOfEachCommand()
        {
            // Console output is captured because bad calls are expected to be reported there while
            // the test still runs on.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                new TagSource();
                AstInvoker invoker = AstInvoker.AcquireInstance(true);
                // Notify with two arguments passes. The two log commands called without arguments
                // are reported as wrong argument counts, and an unknown name is reported with its
                // name.
                invoker.Invoke("Notify", new object[] { "Logging", true });
                invoker.Invoke("LogLinks", new object[0]);
                invoker.Invoke("LogLinkProperties", new object[0]);
                invoker.Invoke("Nothing", null);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Invalid args count for SourceLinksAST:LogLinks", log.ToString());
            Assert.Contains("Invalid args count for SourceLinksAST:LogLinkProperties", log.ToString());
            Assert.Contains("Unknown SourceLinksAST invoker method: 'Nothing'", log.ToString());
        }

        [Fact]
        public void Invoker_CopiesSolutionLinksIntoTheOverriddenFolder()
        {
            // The current directory is process-wide, so it is restored in finally together with
            // clearing the override.
            string original = Directory.GetCurrentDirectory();
            string sln = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sln-" + Guid.NewGuid())).FullName;
            Directory.SetCurrentDirectory(sln);
            try
            {
                // Solution links are looked up relative to the current directory, which is now the
                // temp solution folder.
                string links = Directory.CreateDirectory(Path.Combine(sln, ".va\\shared\\SourceLinks")).FullName;
                File.WriteAllText(Path.Combine(links, "links.xml"), "solution");
                AstInvoker invoker = AstInvoker.AcquireInstance(true);
                invoker.Invoke("OverrideXmlSlnPath", new object[] { "t" });
                // The overridden folder for t is expected at _AST/t under the solution folder and
                // is created before the copy.
                string overridden = Directory.CreateDirectory(Path.Combine(sln, "_AST", "t")).FullName;
                invoker.Invoke("CopyXmlSlnPathToOverridden", new object[] { "false" });

                // The links file lands under the same relative path inside the overridden folder.
                Assert.Equal("solution", File.ReadAllText(Path.Combine(overridden, ".va\\shared\\SourceLinks", "links.xml")));
            }
            finally
            {
                SolutionPaths.OverrideSlnDirPath(null, null);
                Directory.SetCurrentDirectory(original);
                Directory.Delete(sln, true);
            }
        }

        [Fact]
        public void SnippetLibrary_SavesLoadsAndFilters()
        {
            string dir = Path.Combine(Path.GetTempPath(), "snippets-" + Guid.NewGuid());
            try
            {
                // The first argument becomes the private folder and the second the shared one.
                EditorParams start = EditorParams.FromArguments(new[] { dir, Path.Combine(dir, "shared") });
                var library = new SnippetLibrary();
                // Loading from folders that do not exist yet gives an empty library.
                library.Load(start.mAutotextFileDirectory, Snippet.Scope.Private);
                library.Load(start.mSharedAutotextFileDirectory, Snippet.Scope.Shared);
                Assert.Empty(library.Snippets);
                library.Snippets.Add(new Snippet { Title = "z", Shortcut = "for", Code = "for ($selected$)" });
                library.Snippets.Add(new Snippet { Title = "Refactor Rename", Code = "$end$" });
                library.Snippets.Add(new Snippet { Title = "a", Shortcut = "for", SnippetLanguage = Snippet.Language.CSharp });
                library.Snippets.Add(new Snippet { Title = "shared", SnippetScope = Snippet.Scope.Shared });
                // Save writes private and shared snippets to separate files, so reloading only the
                // private folder yields three snippets.
                library.Save();

                var loaded = new SnippetLibrary();
                loaded.Load(dir, Snippet.Scope.Private);
                Assert.Equal(3, loaded.Snippets.Count);
                Assert.True(File.Exists(Path.Combine(dir, "shared", SnippetLibrary.FileName)));
                // Filtering for C++ in private scope excludes the CSharp snippet, returns the rest
                // sorted by title, and matches snippets without a language.
                Assert.Equal(new[] { "Refactor Rename", "z" }, loaded.Filter(Snippet.Scope.Private, Snippet.Language.Cpp, new SF_AllByTitle()).ConvertAll(x => x.Title));
                Assert.Equal("for ($selected$)", loaded.Filter(Snippet.Scope.Private, Snippet.Language.Cpp, new SF_WithSelected()).Single().Code);
                Assert.Equal("Refactor Rename", loaded.Filter(Snippet.Scope.Private, Snippet.Language.Cpp, new SF_Required()).Single().Title);
                // A shortcut counts as duplicate only when another snippet of the same language
                // shares it. Switching the CSharp for snippet to C++ creates the clash.
                Assert.False(loaded.HasDuplicateShortcut(loaded.Snippets[0]));
                loaded.Snippets[2].SnippetLanguage = Snippet.Language.Cpp;
                Assert.True(loaded.HasDuplicateShortcut(loaded.Snippets[0]));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
