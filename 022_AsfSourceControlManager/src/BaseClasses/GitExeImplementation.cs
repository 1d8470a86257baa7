/*
 * Runs a fetch through the git executable as two chained processes: `git fetch --progress -v`,
 * then, once that exits with code zero, `git reset --soft origin/HEAD` in the same working
 * directory. Each step gets a fresh ProcessCaller, whose stdout and stderr lines are forwarded as
 * reference-name events and whose completion or failure drives the next step. Only after the reset
 * finishes does it report 100 of 100 objects and a Succeeded fetch status; a failure in either
 * step reports the message as a line and then Failed. Abort cancels the current ProcessCaller and
 * reports Aborted.
 */
namespace Asf.SourceControlManager.BaseClasses
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Asf.SourceControlManager.Commands;
    using Asf.SourceControlManager.ProcessCaller;
    public class GitExeImplementation: IAsfGitApi, IDisposable
    {
        #region
        /// <summary>
        /// Points at the ProcessCaller of the most recently started step, so once the reset has
        /// begun, Abort cancels the reset rather than the fetch.
        /// </summary>
        private ProcessCaller _processCaller;
        /// <summary>
        /// Serialises the forwarding of stdout and stderr lines, which arrive on two separate
        /// reader threads.
        /// </summary>
        private object _sysLock = new object();
        /// <summary>
        /// False while the fetch step runs and true once the reset step has been launched; Fetch
        /// sets it back to false so a repeated fetch chains the reset again.
        /// </summary>
        private bool _resetCall = false;
        #endregion
        #region constructors
        public GitExeImplementation(string repoPath)
        {
            this.RepositoryPath = repoPath;           
        }
        #endregion
        #region public properties
        public string RepositoryPath { get; set; }
        public ICollection<AsfTag> Tags
        {
            get { throw new NotImplementedException(); }
        }
        public ICollection<AsfTag> RemoteTags
        {
            get { throw new NotImplementedException(); }
        }
        public string RemoteUrl
        {
            get { throw new NotImplementedException(); }
        }
        public bool IsBareRepository
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region public methods
        public Stream GetFileStream(AsfTag asfTag, string relativePathOfFile)
        {
            throw new NotImplementedException();
        }

        public void Fetch()
        {            
            this._resetCall = false;
            var processParams = new ProcessParams { ExecutableName = GitCommands.GitExePath, Arguments = GitCommands.Fetch, WorkingDirectory = this.RepositoryPath };
            StartProcess(processParams);
        }
        #endregion
        #region events
        public event UpdateReferenceNameHandler EventUpdateReferenceNameHandler;
        public event TransferProgressHandler EventTransferProgressHandler;                
        #endregion
        #region private methods
        private void StartProcess(ProcessParams processParams)
        {
            this._processCaller = new ProcessCaller();
            this._processCaller.StdOutReceived += new DataReceivedHandler(ProcessCallerStdOutReceived);
            this._processCaller.StdErrReceived += new DataReceivedHandler(ProcessCallerStdErrReceived);
            this._processCaller.Completed += new EventHandler(ProcessCallerCompleted);
            this._processCaller.Failed += new System.Threading.ThreadExceptionEventHandler(ProcessCallerFailed);
            this._processCaller.Start(processParams);
        }

        private void ProcessCallerFailed(object sender, ThreadExceptionEventArgs e)
        {
            // The failure is logged as a reference-name line when a subscriber exists.
            if (this.EventUpdateReferenceNameHandler != null)
            {
                this.EventUpdateReferenceNameHandler(e.Exception.Message, false);
            }
            SignalCompletion(false);
            if (this.EventFetchStatus != null)
            { 
                EventFetchStatus(EFetchState.Failed, e.Exception.Message);
            }
        }

        /// <summary>
        /// ProcessCaller raises Completed only when its process exited with code zero and was not
        /// cancelled, so the reset runs only after a successful fetch, and the second call reports
        /// success.
        /// </summary>
        private void ProcessCallerCompleted(object sender, EventArgs e)
        {
            if (this._resetCall == false)
            {
                this._resetCall = true;
                var processParams = new ProcessParams { ExecutableName = GitCommands.GitExePath, Arguments = "reset --soft origin/HEAD", WorkingDirectory = this.RepositoryPath };
                StartProcess(processParams);                                
            }
            else
            {
                SignalCompletion(true);
                if (this.EventFetchStatus != null)
                {
                    EventFetchStatus(EFetchState.Succeeded, null);
                }
            }

        }

        /// <summary>
        /// With false nothing is raised here; the failure is reported by the Failed status that
        /// follows.
        /// </summary>
        void SignalCompletion(bool bsuccess)
        {
            if (bsuccess)
            {
                if (this.EventTransferProgressHandler != null)
                {
                    // Fixed equal counts mark the transfer as complete, since the git executable's
                    // progress is passed on only as text lines.
                    var transferProgress = new TransferProgress { RecivedObjects = 100, TotalObjects = 100};
                    this.EventTransferProgressHandler(transferProgress);
                }
            }
        }
        private void ProcessCallerStdOutReceived(object sender, DataReceivedEventArgs e)
        {
            lock (this._sysLock)
            {
                if (this.EventUpdateReferenceNameHandler != null)
                {
                    this.EventUpdateReferenceNameHandler(e.Data, e.ShouldBeOverwrittten);                
                }
            }
        }

        private void ProcessCallerStdErrReceived(object sender, DataReceivedEventArgs e)
        {
            lock (this._sysLock)
            {
                if (this.EventUpdateReferenceNameHandler != null)
                {
                    this.EventUpdateReferenceNameHandler(e.Data, e.ShouldBeOverwrittten);
                }
            }
        }
        #endregion
        /// <summary>
        /// Raises Aborted in the finally block even when no process was ever started and the cancel
        /// call throws.
        /// </summary>
        public void Abort()
        {
            try
            {
                this._processCaller.Cancel();
            }
            catch (Exception)
            {
                // nothing to cancel
            }
            finally
            {
                if (this.EventFetchStatus != null)
                {
                    EventFetchStatus(EFetchState.Aborted, null);
                }
            }
        }
        public void Dispose()
        {
            
        }

        public event FetchStatus EventFetchStatus;
    }
}
