/*
 * Drives one packaging run. Package runs the pre-package actions, then PackageFdkProject builds
 * the contents directory by calling Create on each PrepareDir that the subclass returns, in order,
 * and zips the directory into a .vsix. Finally it runs the post-package actions and logs the
 * result. Each step's error list is copied into ErrorTasks, which Package returns. When not in an
 * automation context, the work runs on a background task while a modal progress dialog blocks the
 * UI thread. A continuation on the UI context closes that dialog. IsActionsSucceeded is shared
 * between the steps and gates both .vsix generation and the post actions.
 */
namespace Fdk.VsixGenerator.VsixPackageManager
{
    using Teltarex.VsIde.AvrStudio.Utils.Windows;
    using Fdk.Common.FdkManifest;
    using Fdk.VsixGenerator.PrepareDir;
    using Fdk.VsixGenerator.PrePostActions;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Shell;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// VSIX package actions.
    /// </summary>
    public abstract class VsixPackageManager
    {
        #region Fields
        /// <summary>
        /// When true, Package runs PackageFdkProject synchronously and shows no progress dialog.
        /// </summary>
        protected bool IsAutomationContext = false;
        /// <summary>
        /// Set to false by DoActions when a preparation step throws; GenerateVsix and
        /// PostPackageActions are then skipped.
        /// </summary>
        protected bool IsActionsSucceeded = true;
        private Common.FdkManifest.FdkManifestInfo _fdkManifestSettings;
        private string _vsixContentsDirectory = string.Empty;
        private string _vsixFilePath;
        private ProgressBar.ProgressHostForm _progressHostForm;

        #endregion Fields

        #region Constructors

        protected VsixPackageManager(bool isAutomationContext)
        {
            ErrorTasks = new List<ErrorTask>(0);
            IsAutomationContext = isAutomationContext;
        }

        #region Properties

        /// <summary>
        /// Gets or sets the fdk manifest settings.
        /// </summary>
        /// <value>The fdk manifest settings.</value>
        public Common.FdkManifest.FdkManifestInfo FdkManifestSettings
        {
            get
            {
                // Loaded lazily on the first read; if Read yields null, the next read tries again.
                if (_fdkManifestSettings == null)
                    _fdkManifestSettings = FdkManifestReader.Read(FdkManifestFilePath);

                return _fdkManifestSettings;
            }

            set => _fdkManifestSettings = value;
        }

        public abstract string FdkManifestFilePath { get; }

        public abstract string PackageContextName { get; }

        public List<ErrorTask> ErrorTasks { get; set; }

        /// <summary>
        /// Gets the VSIX contents directory.
        /// </summary>
        /// <value>The VSIX contents directory.</value>
        public string VsixContentsDirectory
        {
            get
            {
                // Cached after the first non-blank value, so later changes to VsixOutputDirectory
                // do not move it; for example, output "C:\out" gives "C:\out\.vsixContents".
                if (string.IsNullOrWhiteSpace(_vsixContentsDirectory))
                    _vsixContentsDirectory = Path.Combine(VsixOutputDirectory, ".vsixContents");

                return _vsixContentsDirectory;
            }
        }

        /// <summary>
        /// Gets the VSIX file path.
        /// </summary>
        /// <value>The VSIX file path.</value>
        public string VsixFilePath
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_vsixFilePath))
                    return _vsixFilePath;

                var fdkManifestInfo = FdkManifestSettings;

                if (fdkManifestInfo != null)
                {
                    // Org "A", ShortName "B" and Version "1.0" give "A-B-1.0.vsix" in the output
                    // directory; with no manifest info the path stays null and GenerateVsix does
                    // nothing.
                    var fileName = $"{fdkManifestInfo.Org}-{fdkManifestInfo.ShortName}-{fdkManifestInfo.Version}";
                    _vsixFilePath = Path.Combine(VsixOutputDirectory, fileName) + ".vsix";
                }

                return _vsixFilePath;
            }
        }

        /// <summary>
        /// Gets or sets the VSIX output directory.
        /// </summary>
        /// <value>The VSIX output directory.</value>
        public virtual string VsixOutputDirectory { get; set; }

        public virtual PrePackageActions PrePackageActions { get; set; }
        public virtual PostPackageActions PostPackageActions { get; set; }
      

        #endregion Properties

        #endregion Constructors

        #region Methods

        public virtual IEnumerable<ErrorTask> Package()
        {
            try
            {
                if (VsixContentsDirectory != null)
                {
                    Log(string.Format(Resource.PackagingStarted, PackageContextName));

                    PrePackageActions.Execute();

                    if (!IsAutomationContext)
                    {
                        //Call PackageFdkProject as asynchronous task
                        Task.Factory.StartNew(PackageFdkProject)
                            .ContinueWith(retstate =>
                            {
                                CloseModalProgressDialog();//Close the progress dlg.
                            }, TaskScheduler.FromCurrentSynchronizationContext());

                        // The task is started before ShowModal, which pumps messages until Close
                        // is called; the continuation is queued to this UI context, so it runs
                        // inside that modal loop after the form exists, even if packaging finishes
                        // at once.
                        ShowModalProgressDialog();
                    }
                    else
                    {
                        PackageFdkProject();
                    }

                    // Reached only after packaging has finished in either mode, because ShowModal
                    // returns only once the continuation has closed the dialog.
                    if (IsActionsSucceeded)
                        PostPackageActions.Execute();

                    LogPackagingResult();
                }
                else
                {
                    Log(string.Format(Resource.NoProjectInstancePkgFailed));
                }
            }
            catch (Exception ex)
            {
                // Failures from the pre-package actions or from the dialog become an ErrorTask,
                // and the dialog is closed in case it is still open.
                ErrorTasks.Add(new ErrorTask(ex));
                CloseModalProgressDialog();//Close the progress dlg.
                LogPackagingResult();
            }

            return ErrorTasks;
        }

        public virtual void PackageFdkProject()
        {
            // ContructVsixContents logs and swallows any exception from DoActions, so a failed
            // step is seen here only through IsActionsSucceeded.
            ContructVsixContents();

            if (IsActionsSucceeded)
            {
                //generate .vsix
                GenerateVsix(); //Log about Fdk package created
            }
        }

        public virtual void ContructVsixContents()
        {
            try
            {
                DoActions();
            }
            catch (Exception ex)
            {
                Log(ex);
                Log(new Exception(string.Format(Resource.PackagingFailed, PackageContextName)));
            }
        }

        public virtual void DoActions()
        {
            Log(string.Format(Resource.CreatingTemDirForVsixContent, VsixContentsDirectory));

            CreateDirectory(new DirectoryInfo(VsixContentsDirectory));

            // Returning here leaves IsActionsSucceeded true, so GenerateVsix still runs on the
            // missing directory.
            if (!Directory.Exists(VsixContentsDirectory))
            {
                Common.OutputLogger.FdkPackageOutputLogger.Log($"Failed to create {VsixContentsDirectory}");
                return;
            }

            // Steps run in list order, and the first step that throws stops the rest.
            foreach (var prepareDir in GetPrepareDirActions())
            {
                try
                {
                    prepareDir.Create();

                    // Copied after every step, so warnings from steps that succeed also reach
                    // ErrorTasks.
                    UpdateErrorTasks(ErrorTasks, prepareDir);
                }
                catch (Exception)
                {
                    // Copied before rethrowing, so the failing step's errors are kept.
                    UpdateErrorTasks(ErrorTasks, prepareDir);

                    IsActionsSucceeded = false;
                    throw;
                }
            }
        }

        public abstract List<PrepareDir> GetPrepareDirActions();

        private void ShowModalProgressDialog()
        {
            ProgressDialog(true);
        }

        private void CloseModalProgressDialog()
        {
            ProgressDialog(false);
        }

        private void ProgressDialog(bool show)
        {
            if (show)
            {
                var progressControl = new ProgressBar.ProgressControl();
                _progressHostForm = new ProgressBar.ProgressHostForm(progressControl);
                // Makes the IDE main window the owner, so the modal dialog blocks that window.
                _progressHostForm.SetDteMainWindowAsOwner();
                progressControl.SetStatusMessage($"Packaging project(s)...");
                progressControl.SetProgressStatusIndeterminate(true);
                // Blocks here until ProgressDialog(false) closes the form.
                _progressHostForm.ShowModal();
            }
            else
            {
                // The form is null when no dialog was shown, as in automation context or when
                // Package failed before showing it.
                _progressHostForm?.Close();
            }
        }

        public abstract void LogPackagingResult();

        /// <summary>
        /// Logs to Outputlogger.
        /// </summary>
        /// <param name="logMessage">
        /// The log Message.
        /// </param>
        public void Log(string logMessage)
        {
            Common.OutputLogger.FdkPackageOutputLogger.Log(logMessage);
        }

        /// <summary>
        /// Logs the specified exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public void Log(Exception exception)
        {
            Log(exception.Message);

            // Logs at most three levels of messages: the exception, its inner exception and that
            // one's inner exception.
            if (exception.InnerException != null)
            {
                Log(exception.InnerException.Message);

                if (exception.InnerException.InnerException != null)
                    Log(exception.InnerException.InnerException.Message);
            }
        }

        /// <summary>
        /// Update Visual Studio error task.
        /// </summary>
        /// <param name="tasks">List of error task.</param>
        /// <param name="prepareDir">Prepare directory object.</param>
        protected static void UpdateErrorTasks(List<ErrorTask> tasks, PrepareDir prepareDir)
        {
            if (prepareDir.Errorlist != null && prepareDir.Errorlist.Count > 0)
            {
                tasks.AddRange(prepareDir.Errorlist);
            }
        }

        /// <summary>
        /// Generates the VSIX.
        /// </summary>
        protected void GenerateVsix()
        {
            Log(Resource.CreatingVsixContainer);

            try
            {
                // Empty when the manifest could not be read, and then no container is built.
                if (!string.IsNullOrEmpty(VsixFilePath))
                {
                    var vsixGen = new VsixGenerator();

                    vsixGen.GenerateVsix(VsixContentsDirectory, VsixFilePath);

                    Log($"Created {Path.GetFileNameWithoutExtension(VsixFilePath)}.vsix");
                }
            }
            catch (Exception exception)
            {
                // Only logged; ErrorTasks and IsActionsSucceeded are left unchanged, so Package
                // still runs the post actions.
                Log(new Exception(Resource.FailedToCreateVsix, exception));
            }
        }

        internal static void CreateDirectory(DirectoryInfo instance)
        {
            // Walks up to the root first and then creates each missing directory from the top
            // down.
            if (instance.Parent != null)
                CreateDirectory(instance.Parent);

            if (!instance.Exists)
                instance.Create();
        }

        #endregion Methods
    }
}
