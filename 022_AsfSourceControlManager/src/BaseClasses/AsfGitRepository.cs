/*
 * Wraps one repository path and reaches it through two backends, a LibGit2Sharp one and one that
 * runs the git executable, each built on first use from RepositoryPath. Every backend's
 * transfer-progress, reference-name and fetch-status events are routed through private handlers
 * into this object's own events, so callers subscribe once whichever backend runs. Fetch and Abort
 * use the git executable whenever a `git --version` probe exits with code zero, and LibGit2Sharp
 * otherwise. Tags, the remote URL, file streams, the bare check and the update check always go
 * through LibGit2Sharp.
 */
namespace Asf.SourceControlManager.BaseClasses
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;    
    using LibGit2Sharp;

    public class AsfGitRepository : IDisposable
    {
        /// <summary>
        /// Created lazily by the LibGit2SharpImplementation property with the RepositoryPath
        /// current at that moment; later changes to RepositoryPath do not reach an instance already
        /// built.
        /// </summary>
        private LibGit2SharpImplementation _libGit2SharpImplementation;
        private GitExeImplementation _gitExeImplementation;
        public virtual string RepositoryPath { get; set; }
        public string ShortName { get; set; }
        public string ContentId { get; set; }
        public string DistributionDirectory { get; set; }
        public AsfGitRepository(string repoPath, string shortName = "", string contentId = "", string distributionDir = "")
        {
            RepositoryPath = repoPath;
            ShortName = shortName;
            ContentId = contentId;
            DistributionDirectory = distributionDir;
        }
        /// <summary>
        /// Builds the backend once and wires its three events to the forwarding handlers before
        /// returning it, so subscribers of this class see events from the first call on.
        /// </summary>
        internal LibGit2SharpImplementation LibGit2SharpImplementation
        {
            get
            {
                if (this._libGit2SharpImplementation == null)
                {
                    this._libGit2SharpImplementation = new LibGit2SharpImplementation(RepositoryPath);
                    this._libGit2SharpImplementation.EventTransferProgressHandler += LibGit2SharpImplementation_TransferProgressHandler;
                    this._libGit2SharpImplementation.EventUpdateReferenceNameHandler += LibGit2SharpImplementation_UpdateReferenceNameHandler;
                    this._libGit2SharpImplementation.EventFetchStatus += LibGit2SharpImplementationEventFetchStatus;
                }
                return _libGit2SharpImplementation;
            }
        }
        /// <summary>
        /// Same lazy pattern as LibGit2SharpImplementation, and both backends share the same
        /// forwarding handlers.
        /// </summary>
        internal GitExeImplementation GitExeImplementation
        {
            get
            {
                if (this._gitExeImplementation == null)
                {
                    this._gitExeImplementation = new GitExeImplementation(RepositoryPath);
                    this._gitExeImplementation.EventTransferProgressHandler += LibGit2SharpImplementation_TransferProgressHandler;
                    this._gitExeImplementation.EventUpdateReferenceNameHandler += LibGit2SharpImplementation_UpdateReferenceNameHandler;
                    this._gitExeImplementation.EventFetchStatus += LibGit2SharpImplementationEventFetchStatus;
                }
                return _gitExeImplementation;
            }
        }

        #region Public Properties
        public virtual string RemoteUrl
        {
            get
            {
                return LibGit2SharpImplementation.RemoteUrl;
            }
        }
        public virtual ICollection<AsfTag> Tags
        {
            get
            {
                return this.LibGit2SharpImplementation.Tags;
            }
        }
        public virtual ICollection<AsfTag> RemoteTags
        {
            get
            {
                return LibGit2SharpImplementation.RemoteTags;
            }
        }
        public bool IsBareRepository
        {
            get
            {
                return this.LibGit2SharpImplementation.IsBareRepository;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Method to get a file stream from the path in current repository
        /// </summary>
        /// <param name="asfTag">Tag whose content is read.</param>
        /// <param name="relativePathOfFile">Path of the file relative to the repository root.</param>
        /// <returns>Stream with the file content.</returns>
        public Stream GetFileStream(AsfTag asfTag, string relativePathOfFile)
        {
            return LibGit2SharpImplementation.GetFileStream(asfTag, relativePathOfFile);
        }

        public Stream GetFileStream(string sha, string relativePathOfFile)
        {
            return LibGit2SharpImplementation.GetFileStream(sha, relativePathOfFile);
        }
        
        /// <summary>
        /// Probes for git on each call, so every fetch costs one extra process launch; the chosen
        /// backend reports progress and status through the forwarded events.
        /// </summary>
        public void Fetch()
        {
            if (this.IsGitInstalled())
            {
                this.GitExeImplementation.Fetch();
            }
            else
            {
                this.LibGit2SharpImplementation.Fetch();
            }
        }
        
        /// <summary>
        /// Repeats the probe so the abort goes to the backend a Fetch would have used, provided the
        /// probe result has not changed in between.
        /// </summary>
        public void Abort()
        {
            if (this.IsGitInstalled())
            {
                this.GitExeImplementation.Abort();
            }
            else
            {
                this.LibGit2SharpImplementation.Abort();
            }
        }
        
        /// <summary>
        /// Launches `git --version` from the search path and blocks until it exits; exit code zero
        /// gives true and any other code gives false.
        /// </summary>
        public virtual bool IsGitInstalled()
        {
            var processStartInfo = new ProcessStartInfo("git")
            {
                Arguments = "--version",
                CreateNoWindow = true,
                WindowStyle = ProcessWindowStyle.Hidden
            };

            try
            {
                var process = Process.Start(processStartInfo);
                process.WaitForExit();

                if (process.ExitCode == 0)
                {
                    return true;
                }
            }
            catch (Win32Exception)
            {
                // Process.Start throws Win32Exception when no git executable can be found, and
                // that counts as git not being installed.
                return false;
            }

            return false;
        }
        #endregion

        #region Events
        /// <summary>
        /// When the git executable backend runs, these are raised from ProcessCaller's background
        /// threads, except Aborted, which comes from the thread calling Abort.
        /// </summary>
        public event UpdateReferenceNameHandler EventUpdateReferenceNameHandler;
        public event TransferProgressHandler EventTransferProgressHandler;
        public event FetchStatus EventFetchStatus;
        #endregion

        /// <summary>
        /// Disposes only the LibGit2Sharp backend, and only if it was ever created.
        /// </summary>
        public void Dispose()
        {
            if (this._libGit2SharpImplementation != null)
            {
                this._libGit2SharpImplementation.Dispose();
            }
        }
        public virtual bool? IsRemoteConnectionAndUpdateAvailable() //API can return three values, true, false, null.
        {
            return LibGit2SharpImplementation.IsRemoteConnectionAndUpdateAvailable();
        }
        #region private methods
        /// <summary>
        /// Returns 0 to the backend whether or not anyone is subscribed to
        /// EventTransferProgressHandler.
        /// </summary>
        int LibGit2SharpImplementation_TransferProgressHandler(TransferProgress progress)
        {
            if (EventTransferProgressHandler != null)
                EventTransferProgressHandler(progress);
            return 0;
        }

        int LibGit2SharpImplementation_UpdateReferenceNameHandler(string referenceName, bool shouldBeOverWritten = false)
        {
            if (EventUpdateReferenceNameHandler != null)
                EventUpdateReferenceNameHandler(referenceName, shouldBeOverWritten);
            return 0;
        }

        /// <summary>
        /// Passes the fetch state and error message through unchanged.
        /// </summary>
        void LibGit2SharpImplementationEventFetchStatus(EFetchState fetchState, string errorMessage)
        {
            if (EventFetchStatus != null)
            {
                EventFetchStatus(fetchState, errorMessage);
            }
        }
        #endregion
    }

    #region  public classes
    /// <summary>
    /// Tag data handed out by the Tags and RemoteTags properties and passed back to GetFileStream
    /// and KeyFileExtractor to read files at that tag.
    /// </summary>
    public class AsfTag
    {
        public string CanonicalName { get; set; }
        public string Name { get; set; }
        public Object TargetObject { get; set; }
        public DateTimeOffset When { get; set; }
        public string Message { get; set; }
        public string Author { get; set; }
        public Boolean IsAvailableInRemote { get; set; }
        public string Sha { get; set; }
    }
    #endregion
}
