/*
 * Wraps LibGit2Sharp to read tags and file contents from a local repository and to fetch from its
 * origin remote on a background thread. Each public read opens its own Repository on
 * RepositoryPath and disposes it before returning. Tags lists local tags and RemoteTags lists tag
 * references advertised by the first configured remote. Both are built by the same tag
 * construction step and sorted ascending with CompareVersions. Fetch starts a thread running
 * StartFetch, which forwards LibGit2Sharp ref-update and progress callbacks to this class's
 * events. The outcome is reported through EventFetchStatus, which Abort also raises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Runtime.ExceptionServices;
using LibGit2Sharp;
using Version = System.Version;

namespace Asf.SourceControlManager.BaseClasses
{
    public class LibGit2SharpImplementation : IAsfGitApi
    {
        /// <summary>
        /// Holds the thread started by the latest Fetch call so Abort can stop it; each Fetch call
        /// replaces it.
        /// </summary>
        private Thread _backgroundThread = null;
        public string RepositoryPath { get; set; }
        /// <summary>
        /// Computed on every read: each access opens the repository and rebuilds and re-sorts the
        /// list, so a caller using it more than once can keep the result.
        /// </summary>
        public ICollection<AsfTag> Tags { get { return GetTags(); } }
        /// <summary>
        /// Also rebuilt on each read, contacting the remote each time; a LibGit2SharpException
        /// while listing remote references yields an empty list instead of an exception.
        /// </summary>
        public ICollection<AsfTag> RemoteTags { get { return GetRemoteTags(); } }

        public event UpdateReferenceNameHandler EventUpdateReferenceNameHandler;

        public event TransferProgressHandler EventTransferProgressHandler;

        public LibGit2SharpImplementation(string repoPath)
        {
            RepositoryPath = repoPath;
        }
        

        #region Properties
        public string RemoteUrl
        {
            get
            {
                // Any exception, such as RepositoryPath not being a repository or the
                // remote.origin.url entry being absent, ends in an empty string.
                try
                {
                    using (Repository repo = new Repository(RepositoryPath))
                    {
                        var url = repo.Config.Get<string>("remote.origin.url");
                        return url.Value;
                    }
                }
                catch
                {
                    return string.Empty;
                }
                
            }
        }

        public bool IsBareRepository
        {
            get
            {
                using (Repository repo = new Repository(RepositoryPath))
                {
                    // When core.bare holds text that bool.TryParse accepts, such as "true", that
                    // value is returned; other text leaves result false.
                    var isBare = repo.Config.Get<string>("core.bare");
                    bool result = false;
                    bool.TryParse(isBare.Value, out result);
                    return result;
                }
            }
        }
        #endregion
        #region public function
        public Stream GetFileStream(AsfTag asfTag, string relativePathOfFile)
        {
            using (Repository repo = new Repository(RepositoryPath))
            {
                // Assumes the tag exists and points, directly or through its annotation, at a
                // commit; a missing name makes the lookup throw.
                Tree tree = ((Commit)repo.Tags[asfTag.Name].PeeledTarget).Tree;
                TreeEntry treeEntry = null;
                // Only the top-level entries of the tagged tree are scanned; the first whose path
                // matches ignoring case is used, e.g. "Readme.md" for "README.MD".
                foreach (var treeItem in tree)
                {
                    if (treeItem.Path.ToLower() == relativePathOfFile.ToLower())
                    {
                        treeEntry = treeItem;
                        break;
                    }
                }
                if(treeEntry == null)
                {
                    // No matching entry gives null rather than an exception.
                    return null;
                }
                else
                {
                    // The blob is looked up by the entry's target sha and its content stream is
                    // returned.
                    return repo.Lookup<Blob>(treeEntry.Target.Id.Sha).GetContentStream();
                }
            }
        }

        private Stream GetFileStream(Repository repo, string sha, string relativePathOfFile)
        {

            // ObjectId throws on a malformed sha; when the lookup returns null, the method returns
            // null.
            GitObject obj = repo.Lookup(new ObjectId(sha), ObjectType.Commit);
            if(obj != null)
            {
                if(obj is Commit)
                {
                    Commit commit = obj as Commit;
                    // Unlike the tag overload, the tree indexer takes a full relative path such as
                    // "dir/file.txt" and matches it exactly; a missing path gives null, and an
                    // entry that is not a blob also ends in null.
                    TreeEntry treeEntry = commit.Tree[relativePathOfFile];
                    if (treeEntry != null)
                    {
                        if (treeEntry.Target is Blob)
                        {
                            return (treeEntry.Target as Blob).GetContentStream();
                        }
                    }
                }
            }
            return null;
        }

        public Stream GetFileStream(string sha, string relativePathOfFile)
        {
            if(IsBareRepository==true)
            {
                // The property is read once more here, and each read opens the repository.
                using (Repository repo = new Repository(RepositoryPath))
                {
                    return GetFileStream(repo, sha, relativePathOfFile);
                }
            }
            else
            {
                using (Repository repo = new Repository(RepositoryPath))
                {
                    return GetFileStream(repo, sha, relativePathOfFile);
                }
            }

            
        }

        
        /// <summary>
        /// Starts category fetch in other thread (Asynchronus command)
        /// Wait for the complete event
        /// </summary>
        public void Fetch()
        {
            // A new thread is created on every call; as a background thread it does not keep the
            // process alive, and completion is reported only through EventFetchStatus.
            _backgroundThread = new Thread(StartFetch);
            _backgroundThread.IsBackground = true;
            _backgroundThread.Start();
            
        }
        /// <summary>
        /// Lets the catch below also receive corrupted-state exceptions raised in native libgit2
        /// code, so they are reported as Failed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void StartFetch()
        {
            Repository repo = null;
            try
            {
                repo = new Repository(RepositoryPath);
                // Uses the refspecs configured for origin; if no remote is named origin, the
                // indexer gives null, the access throws, and the fetch is reported as Failed.
                var refSpecs = repo.Network.Remotes["origin"].FetchRefSpecs.Select(x => x.Specification);
                // TagFetchMode.All downloads all remote tags; both callbacks run on this thread
                // and forward ref updates and progress to the public events.
                LibGit2Sharp.Commands.Fetch(repo, "origin", refSpecs, new FetchOptions { TagFetchMode = TagFetchMode.All, OnUpdateTips = MyUpdateTipsHandler, OnTransferProgress = MyTransferProgressHandler }, null);
                // If origin/HEAD is not present as a remote-tracking branch, the lookup gives
                // null, reading Tip throws, and Failed is reported.
                Commit commit = repo.Branches["origin/HEAD"].Tip;
                // The soft reset moves HEAD to the fetched origin/HEAD, as the command-line
                // backend does, without touching the index or working files; it needs the fetch
                // to have updated refs first.
                repo.Reset(ResetMode.Soft, commit); //Fetch must be done first
                // Subscribers run on the background thread, not on the thread that called Fetch.
                if (EventFetchStatus != null)
                {
                    EventFetchStatus(EFetchState.Succeeded);
                }
            }
            catch (Exception ex)
            {
                if (EventFetchStatus != null)
                {
                    EventFetchStatus(EFetchState.Failed, ex.Message);
                }
            }
            finally
            {
                // Disposal runs in every outcome; when the constructor itself failed, repo is
                // still null and is skipped.
                if (repo != null)
                {
                    repo.Dispose();
                }
            }
        }

        /// <summary>
        /// Update/Fetch need to be called to check for remote tag updates
        /// </summary>
        /// <returns></returns>
        public bool? IsRemoteConnectionAndUpdateAvailable()
        {
            try
            {
                using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(RepositoryPath)) // fetching remote is not required -> To save Time
                {
                    // Without any remote, control falls through to the null return.
                    if (repo.Network.Remotes.Count() > 0)
                    {
                        LibGit2Sharp.Remote remote = repo.Network.Remotes.First();
                        repo.Network.ListReferences(remote); // This will through execption if internet is not available
                        // Availability is judged by count alone, e.g. 5 remote tags against 3
                        // local gives true; RemoteTags and Tags each open the repository again.
                        return RemoteTags.Count > Tags.Count;
                    }
                }
            }
            catch (Exception)
            {
            }
            // Null means no answer: either the repository has no remote, or contacting it or
            // reading tags threw.
            return null;
        }

        #endregion

        /// <summary>
        /// Nothing to release: no repository is held between calls.
        /// </summary>
        public void Dispose()
        {
            
        }

        #region Helper Methods
        /// <summary>
        /// Sort comparison for tags: letters, spaces and hyphens are stripped and the rest parsed
        /// as a Version, so "v1.10" sorts after "v1.9". If either name fails to parse, e.g. "v2"
        /// leaves "2", which Version rejects, the raw names are compared as strings.
        /// </summary>
        public static int CompareVersions(AsfTag left, AsfTag right)
        {
            Regex rgx = new Regex("[a-zA-Z -]");
            string leftName = rgx.Replace(left.Name, "");
            string rightName = rgx.Replace(right.Name, "");
            Version leftVersion;
            bool isLeftValid = Version.TryParse(leftName, out leftVersion);
            Version rightVersion;
            bool isRightValid = Version.TryParse(rightName, out rightVersion);
            if (isLeftValid && isRightValid)
            {
                return leftVersion.CompareTo(rightVersion);
            }
            return left.Name.CompareTo(right.Name);
        }

        private List<AsfTag> GetTags()
        {
            using (var repo = new LibGit2Sharp.Repository(RepositoryPath))
            {
                List<AsfTag> asfTags = new List<AsfTag>();
                asfTags.AddRange(ConstructLocalAsfTags(repo.Tags));
                asfTags.Sort(CompareVersions);
                return asfTags;
            }
        }

        private List<AsfTag> GetRemoteTags()
        {
            using (var repo = new LibGit2Sharp.Repository(RepositoryPath))
            {
                List<AsfTag> asfTags = new List<AsfTag>();
                // Starts empty so a repository with no remotes yields an empty list.
                IEnumerable<DirectReference> remoteTags = new List<DirectReference>();
                try
                {
                    if (repo.Network.Remotes.Count() > 0)
                    {
                        LibGit2Sharp.Remote remote = repo.Network.Remotes.First();
                        // Keeps tag references and drops the peeled "^{}" entries, which repeat
                        // annotated tags pointed at their commits.
                        remoteTags = repo.Network.ListReferences(remote).Where(x => x.CanonicalName.Contains("refs/tags") && !x.CanonicalName.Contains("^{}")).Select(x => x.ResolveToDirectReference());
                    }
                }
                catch (LibGit2SharpException)
                {
                    return asfTags;
                }
                asfTags.AddRange(ConstructRemoteAsfTags(remoteTags));
                asfTags.Sort(CompareVersions);
                return asfTags;
            }
        }

        private static IEnumerable<AsfTag> ConstructRemoteAsfTags(IEnumerable<DirectReference> remoteTags)
        {
            List<AsfTag> asfTags = new List<AsfTag>();
            foreach (var remoteTag in remoteTags)
            {
                // Remote references carry only a canonical name here; Name is filled in by
                // ConstrustAsfTag.
                AsfTag aTag = new AsfTag { CanonicalName = remoteTag.CanonicalName };
                ConstrustAsfTag(remoteTag.Target, ref aTag);
                asfTags.Add(aTag);
            }
            return asfTags;
        }

        private static IEnumerable<AsfTag> ConstructLocalAsfTags(TagCollection localTags)
        {
            List<AsfTag> asfTags = new List<AsfTag>();
            foreach (var localTag in localTags)
            {
                AsfTag aTag = new AsfTag() { CanonicalName = localTag.CanonicalName, Name = localTag.FriendlyName };
                // Annotated tags are read from their annotation object, lightweight tags from
                // their target.
                ConstrustAsfTag(localTag.Annotation ?? localTag.Target, ref aTag);
                asfTags.Add(aTag);
            }
            return asfTags;

        }

        private static void ConstrustAsfTag(GitObject gitObject, ref AsfTag asfTag)
        {
            // A null object leaves Sha, Author, Message and When unset and derives Name from the
            // canonical name only when none was given.
            if (gitObject == null)
            {
                asfTag.Name = string.IsNullOrWhiteSpace(asfTag.Name) ? Helpers.StringHelper.GetNameFromCanonicalName(asfTag.CanonicalName)
                                                                        : asfTag.Name;
                return;
            }

            // For a lightweight tag this is the commit's sha; targets other than annotations and
            // commits keep only this sha.
            asfTag.Sha = gitObject.Sha;
            // An annotated tag takes name, author and date from the tag object, overriding the
            // reference name, and the sha of the commit it points at, which file reads look up.
            if (gitObject is LibGit2Sharp.TagAnnotation)
            {
                asfTag.Sha = ((LibGit2Sharp.TagAnnotation)gitObject).Target.Sha;
                asfTag.Name = ((LibGit2Sharp.TagAnnotation)gitObject).Name;
                asfTag.Author = ((LibGit2Sharp.TagAnnotation)gitObject).Tagger.Name;
                asfTag.Message = ((LibGit2Sharp.TagAnnotation)gitObject).Message;
                asfTag.When = ((LibGit2Sharp.TagAnnotation)gitObject).Tagger.When;
            }
            else if (gitObject is LibGit2Sharp.Commit)
            {
                // A name already given by the caller is kept; otherwise it comes from the
                // canonical name.
                asfTag.Name = string.IsNullOrWhiteSpace(asfTag.Name) ? Helpers.StringHelper.GetNameFromCanonicalName(asfTag.CanonicalName)
                                                                        : asfTag.Name;
                asfTag.Author = ((LibGit2Sharp.Commit)gitObject).Author.Name;
                asfTag.Message = ((LibGit2Sharp.Commit)gitObject).Message;
                asfTag.When = ((LibGit2Sharp.Commit)gitObject).Author.When;
            }
        }

        private bool MyTransferProgressHandler(LibGit2Sharp.TransferProgress progress)
        {
            if (EventTransferProgressHandler != null)
            {
                // Only the received and total object counts are passed on to subscribers.
                TransferProgress transferProgress = new TransferProgress()
                {
                    RecivedObjects = progress.ReceivedObjects,
                    TotalObjects = progress.TotalObjects
                };
                EventTransferProgressHandler(transferProgress); 
            }
            // Returning true lets the transfer continue.
            return true;
        }

        /// <summary>
        /// Reports each reference updated by the fetch by name, leaving shouldBeOverWritten at its
        /// default false; the handler's result is ignored and returning true lets the fetch
        /// continue.
        /// </summary>
        bool MyUpdateTipsHandler(string referenceName, ObjectId oldId, ObjectId newId)
        {
            if(EventUpdateReferenceNameHandler != null)
            {
                EventUpdateReferenceNameHandler(referenceName);
            }
            return true;
        }

        private static ICollection<AsfTag> SortAsfTag(List<AsfTag> tags)
        {
            tags.Sort((x, y) => Version.Parse(x.Name).CompareTo(Version.Parse(y.Name)));
            return tags;
        }
        #endregion
        
        /// <summary>
        /// Stops a running fetch thread if there is one, swallowing any exception from doing so.
        /// Aborted is raised in every case, even when no fetch was running, and an interrupted
        /// thread may also report Failed from its own catch.
        /// </summary>
        public void Abort()
        {
            try
            {
                if (_backgroundThread != null)
                {
                    if (_backgroundThread.IsAlive)
                    {
                        _backgroundThread.Abort();
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (EventFetchStatus != null)
                {
                    EventFetchStatus(EFetchState.Aborted);
                }
            }
            
        }
        public event FetchStatus EventFetchStatus;
    }
}
