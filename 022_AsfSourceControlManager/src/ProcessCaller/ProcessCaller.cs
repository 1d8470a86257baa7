namespace Asf.SourceControlManager.ProcessCaller
{
    using System;
    using System.Diagnostics;
    using System.Management;
    using System.Threading;
    using System.Windows.Forms;
    using Asf.SourceControlManager.GitOutputLogParser;
    /// <summary>
    /// Provide easy access to externel process from C#.
    /// Workback thread and events are used to monitor the running process.
    /// </summary>
    public class ProcessCaller
    {
        #region Private fields

        /// <summary>
        /// Copied from ProcessParams by Start, then read by the worker thread when it launches the
        /// process.
        /// </summary>
        private string _executableName;
        private string _arguments;
        private string _workingDirectory;
        private Process _process;
        private bool _failedFlag = false;
        /// <summary>
        /// Set to true by Start and back to false on completion or failure.
        /// </summary>
        public bool _isRunning = false;
        private bool _cancelledFlag = false;
        private object _sysLock = new object();

        /// <summary>
        /// Handles failed event.
        /// </summary>
        public event ThreadExceptionEventHandler Failed;

        /// <summary>
        /// Handles finished event.
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// Handles printing data from the standard output stream the spawned process instance.
        /// </summary>
        public event DataReceivedHandler StdOutReceived;

        /// <summary>
        /// Handles printing data from the standard error stream the spawned process instance.
        /// </summary>
        public event DataReceivedHandler StdErrReceived;
        #endregion

        #region Public methods

        /// <summary>
        /// Start the process.
        /// </summary>
        /// <remarks>
        /// This method is normally called from the user interface (main) thread. To avoid
        /// blocking of user interface, a new thread is spawned for execution of the external
        /// process.
        /// </remarks>
        public void Start(Object threadParameter)
        {
            lock (_sysLock)
            {
                // For any argument other than ProcessParams, the values from the previous start
                // are reused.
                if (threadParameter is ProcessParams)
                {
                    var param = threadParameter as ProcessParams;
                    _executableName = param.ExecutableName;
                    _arguments = param.Arguments;
                    _workingDirectory = param.WorkingDirectory;
                }

                // Mark start of thread execution
                _isRunning = true;
                _failedFlag = false;
                lock (this)
                {
                    _cancelledFlag = false;
                }

                // Start worker thread
                MethodInvoker methodInvoker = new MethodInvoker(DoWork);
                // The delegate's BeginInvoke runs DoWork on a thread-pool thread, so Start returns
                // without waiting for the process.
                methodInvoker.BeginInvoke(null, null);
            }
        }

        public void Cancel()
        {
            // Cancel locks this instance rather than _sysLock, so it does not serialize with
            // Start. DoWork reads the flag without locking.
            lock (this)
            {
                this._cancelledFlag = true;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Kills child processes first, recursively, because killing only the git process could
        /// leave its helper processes running.
        /// </summary>
        private static void KillProcessAndChildren(int pid)
        {
            var searcher = new ManagementObjectSearcher
                ("Select * From Win32_Process Where ParentProcessID=" + pid);
            var moc = searcher.Get();
            foreach (var mo in moc)
            {
                KillProcessAndChildren(Convert.ToInt32(mo["ProcessID"]));
            }
            try
            {
                // GetProcessById throws ArgumentException once the process has already exited.
                // That case is treated as already killed.
                var proc = Process.GetProcessById(pid);
                proc.Kill();
            }
            catch (ArgumentException)
            {
                //already killed
            }
        }

        /// <summary>
        /// Do the work.
        /// </summary>
        /// <remarks>
        /// This method is used for the external process execution thread.
        /// It calls StartProcess to run the external process and then waits for its termination.
        /// When execution fails or is cancelled, FailOperation raises the Failed event.
        /// Otherwise the Completed event is raised when the process has finished.
        /// </remarks>
        private void DoWork()
        {
            // Polls every 5 ms for exit or cancellation. A cancel request raises Failed with an
            // abort message and never raises Completed.
            try
            {
                // Start the process
                StartProcess();

                // Wait till process is finished
                while (!this._process.HasExited)
                {
                    Thread.Sleep(5);
                    if (this._cancelledFlag)
                    {
                        KillProcessAndChildren(this._process.Id);
                        FailOperation(new Exception("Update operation is aborted"));
                        return;
                    }
                }
                // A non-zero exit code, such as a fetch that cannot reach the remote, fails the
                // operation.
                if (this._process.ExitCode != 0)
                {
                    FailOperation(new Exception(string.Format("{0} {1} exited with code {2}", _executableName, _arguments, this._process.ExitCode)));
                }
            }
            catch (Exception e)
            {
                // Exceptions thrown by Failed handlers are swallowed so they cannot escape the
                // worker thread.
                try
                {
                    // Handle failure
                    FailOperation(e);
                }
                catch (Exception)
                {
                    //Just handled the user notification or cancellation. So, no need for any further notification.
                }
            }

            // If process completed successfully, raise the Completed event. Avoid raising it
            // if the operation failed
            if (!_failedFlag)
            {
                // Completed fires as soon as the process exits. The output reader threads may
                // still be delivering their last lines.
                _isRunning = false;
                if (Completed != null)
                {
                    Completed(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Start the process.
        /// </summary>
        private void StartProcess()
        {
            // Initialize process instance
            _process = new Process();

            // Set start information of the process.
            _process.StartInfo.UseShellExecute = false;
            // Both streams are redirected and drained on separate threads, so a full pipe buffer
            // cannot stall git.
            _process.StartInfo.RedirectStandardOutput = true;
            _process.StartInfo.RedirectStandardError = true;
            _process.StartInfo.CreateNoWindow = true;

            _process.StartInfo.FileName = _executableName;
            _process.StartInfo.Arguments = _arguments;
            _process.StartInfo.WorkingDirectory = _workingDirectory;

            // Start the process
            _process.Start();

            // Reading starts only after Start, because StandardOutput and StandardError are
            // unavailable before the process has launched.
            MethodInvoker outputReader = new MethodInvoker(ReadStandarddOutput);
            outputReader.BeginInvoke(null, null);

            MethodInvoker errorReader = new MethodInvoker(ReadStandardError);
            errorReader.BeginInvoke(null, null);
        }

        private void ReadStandarddOutput()
        {
            // Each stream gets its own parser, so line state is never shared between stdout and
            // stderr.
            var gitOutputLogParser = new GitOutputLogParser();
            gitOutputLogParser.OutPutReceived += new GitOutputLogParser.DataReceivedHandler(OutPutReceived);
            gitOutputLogParser.ParseOutputStream(_process.StandardOutput);
        }

        private void ReadStandardError()
        {
            var gitOutputLogParser = new GitOutputLogParser();
            gitOutputLogParser.OutPutReceived += new GitOutputLogParser.DataReceivedHandler(ErrorReceived);
            gitOutputLogParser.ParseOutputStream(_process.StandardError);
        }

        private void OutPutReceived(object sender, DataReceivedEventArgs e)
        {
            if (StdOutReceived != null)
            {
                StdOutReceived(this, e);
            }
        }

        private void ErrorReceived(object sender, DataReceivedEventArgs e)
        {
            if (StdErrReceived != null)
            {
                StdErrReceived(this, e);
            }
        }
        /// <summary>
        /// Fail the process.
        /// </summary>
        /// <param name="e">The exception causes the process to call this method.</param>
        private void FailOperation(Exception e)
        {
            // Mark failed flag
            _failedFlag = true;

            // Clears the running flag so that a failed run is not reported as still in progress.
            _isRunning = false;
            // Raise failed event
            if (Failed != null)
            {
                Failed(this, new ThreadExceptionEventArgs(e));
            }
        }
        #endregion
    }
}
