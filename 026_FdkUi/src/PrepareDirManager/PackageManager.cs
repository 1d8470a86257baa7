using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Asf.Service.Interface;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using EnvDTE;
using Fdk.ActionBase;
using Fdk.ActionBase.ActionExecutors;
using Fdk.Common;
using Fdk.Common.FdkManifest;
using Fdk.Common.OutputLogger;
using Fdk.DataProvider.DataModel;
using Fdk.Ui.Automation;
using Fdk.Ui.ExtensionManifestWindow;
using Fdk.Ui.ExtensionManifestWindow.View;
using FDK.Validator;
using Microsoft.VisualStudio.Shell;
using Project = EnvDTE.Project;
using Task = System.Threading.Tasks.Task;

namespace Fdk.Ui.PrepareDirManager
{
    /// <summary>
    /// Singleton class, so that one instance is used from each package process
    /// </summary>
    public class PackageManager
    {
        /// <summary>
        /// This is the get instance of the singleton class
        /// </summary>
        public static PackageManager GetInstance
        {
            get
            {
                return _packageManager ?? (_packageManager = new PackageManager());
            }
        }

        #region Public methods

        /// <summary>
        /// When called on Build done, we invoke our custom build and package the libs
        /// </summary>
        /// <param name="scope">Indicates build scope</param>
        /// <param name="action">Indicates the build action like Clean or Build</param>
        public void BuildEvents_OnBuildDone(vsBuildScope scope, vsBuildAction action)
        {
            // Only builds started by DoPackage for a rebuild lead to packaging; any other build
            // the user runs is ignored.
            if (_isCallFromGenerateExampleProject)
            {
                try
                {
                    // A non-zero LastBuildInfo is the number of projects that failed to build, so
                    // packaging stops at the first failure.
                    if (_dte.Solution.SolutionBuild.LastBuildInfo != 0)
                    {
                        throw new Exception(
                            "Compilation Failed...Packaging can be done only for projects that build correctly.");
                    }
                    PackageMyExtension();
                }
                catch (Exception)
                {
                    FdkStatusBarUpdater.UpdateStatusBarText(
                        "Export as Example Extension (.vsix) Failed..");
                    // Automation waits on IsPackagingDone, so it must be set on the failure path
                    // too.
                    FdkAutomation.Instance.IsPackagingDone = true;
                    FdkAutomation.Instance.PackagingSuccessful = false;
                }
                finally
                {
                    // The flag is cleared whatever happened, so a later unrelated build does not
                    // package again.
                    _isCallFromGenerateExampleProject = false;
                }
            }
        }

        /// <summary>
        /// Package selected project
        /// </summary>
        public void PackageProject(FdkManifestInfo fdkManifestInfo = null, bool isAutomationContext = false)
        {
            // Each packaging run starts with a fresh output window, and the chosen manager
            // replaces the previous one in the static field.
            FdkPackageOutputLogger.ActivateOutputWindow();
            FdkPackageOutputLogger.Clear();
            _prepareDirManager = new ProjectPrepareDirManager(Fdk.Common.ProjectUtilities.GetFirstSelectedProject(), fdkManifestInfo, isAutomationContext);
            DoPackage();
        }

        /// <summary>
        /// Package selected solution
        /// </summary>
        public void PackageSolution(FdkManifestInfo fdkManifestInfo = null, bool isAutomationContext = false)
        {
            FdkPackageOutputLogger.ActivateOutputWindow();
            FdkPackageOutputLogger.Clear();
            _prepareDirManager = new SolutionPrepareDirManager(fdkManifestInfo, isAutomationContext);
            DoPackage();
        }

        #endregion

        /// <summary>
        /// Common package method, which does package depending on the Prepare Dir Manager which is initialized
        /// </summary>
        private void DoPackage()
        {
            // The manifest is saved and closed first, so edits open in the editor are on disk
            // before the manifest window reads the file.
            CloseXdkManifestIfOpen();
            if (!_prepareDirManager.ShowManifestUIAndCheckUserNotCancelled())
            {
                FdkStatusBarUpdater.UpdateStatusBarText("Packaging Cancelled");
                return;
            }
            // When a rebuild is requested, packaging moves to BuildEvents_OnBuildDone, which runs
            // once the build ends; the flag must be set before that callback fires.
            if (_prepareDirManager.PerformRebuild())
            {
                _isCallFromGenerateExampleProject = true;
                return;
            }
            PackageMyExtension();
        }

        /// <summary>
        /// Save and close the manifest in case it is open already
        /// </summary>
        private void CloseXdkManifestIfOpen()
        {
            foreach (Document document in _dte.Documents)
            {
                if (document.Name.Equals("extension.xdkmanifest", StringComparison.OrdinalIgnoreCase))
                {
                    document.Close(vsSaveChanges.vsSaveChangesYes);
                }
            }
        }

        /// <summary>
        /// Shows the FDK package complete info window.
        /// </summary>
        private static void ShowFdkPackageCompleteInfo()
        {
            // No dialog is shown in automation or when no VSIX manager was created, for example
            // with the project manager, which never sets one.
            if (_prepareDirManager == null || _prepareDirManager.VsixPackageManager == null)
            {
                return;
            }
            if (_prepareDirManager.IsAutomationContext)
            {
                return;
            }
            var vsixPackageFilePath = _prepareDirManager.VsixPackageManager.VsixFilePath;
            var fdkPackageCompleteInfo = new FdkPackageCompleteInfo(vsixPackageFilePath);
            // The completion dialog is shown only when the package file really exists on disk.
            if (fdkPackageCompleteInfo.IsPackageCompleteInfo && File.Exists(vsixPackageFilePath))
            {
                fdkPackageCompleteInfo.SetDteMainWindowAsOwner();
                fdkPackageCompleteInfo.ShowModal();
            }
        }

        /// <summary>
        /// Core packaging method
        /// </summary>
        private static void PackageMyExtension()
        {
            var errorTasks = new List<ErrorTask>();
            try
            {
                FdkStatusBarUpdater.UpdateStatusBarText("Packaging Started...Please wait...");
                // Package returns validation warnings as well as build errors; any error counts as
                // failure and goes to the catch block.
                errorTasks = _prepareDirManager.Package().ToList();
                if (errorTasks.GetErrorCount() > 0)
                {
                    // This throw only reaches the shared failure path, which shows whatever errors
                    // were collected.
                    throw new Exception();
                }
                if (errorTasks.GetWarningCount() > 0)
                {
                    // Warnings alone do not stop packaging, but the error list is still shown.
                    ShowErrorWindow(errorTasks);
                }
                FdkStatusBarUpdater.UpdateStatusBarText("Packaging Completed");
                ShowFdkPackageCompleteInfo();
                FdkAutomation.Instance.PackagingSuccessful = true;
            }
            catch (Exception)
            {
                // If Package itself throws, errorTasks is still the empty list, so an empty error
                // list is shown.
                ShowErrorWindow(errorTasks);
                FdkStatusBarUpdater.UpdateStatusBarText("Export as Example Extension (.vsix) Failed..");
                FdkAutomation.Instance.PackagingSuccessful = false;
            }
            finally
            {
                FdkAutomation.Instance.IsPackagingDone = true;
            }
        }

        private static void ShowErrorWindow(List<ErrorTask> listErrorTask)
        {
            ErrorListManager.WriteVisualStudioErrorList(listErrorTask);
            DTE dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                dte.ExecuteCommand("View.ErrorList", "");
            }
        }

        /// <summary>
        /// This will be called while during query status to see if package extension as vsix is supported or not
        /// </summary>
        /// <param name="result">By default output will be FDKQueryStatusResult.Unsupported, if current context is set to supported use this method and set it</param>
        public void GetQueryStatusResultForPackageSolutionAsVsix(ref FDKQueryStatusResult result)
        {
            // The result is reset first, so it is Unsupported unless some project supports ASF
            // packaging.
            result = FDKQueryStatusResult.NOTSUPPORTED;
            try
            {
                var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
                if (dte != null && dte.Solution != null && dte.Solution.Projects != null && dte.Solution.Projects.Count>0)
                {
                    var projects = dte.Solution.Projects.Cast<Project>().ToList();
                    foreach (var item in projects)
                    {
                        if (item != null)
                        {
                            // Projects whose Object is not an AvrProjectNode give AsfProject a
                            // null node.
                            var asfProject = new AsfProject(item.Object as AvrProjectNode);
                            if (asfProject.IsAsfPackagingSupportedProject())
                            {
                                result = FDKQueryStatusResult.SUPPORTED | FDKQueryStatusResult.ENABLED;
                                break; //at least one asf project is available, so show option to package as example ext vsix
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure only makes the command unavailable and is reported as a warning, so
                // the query never throws back into the IDE.
                var status = new Status(12000, StatusSeverity.Warning, ex.Message, ex.InnerException);
                if (StatusReporter != null)
                {
                    StatusReporter.ReportStatus(status);
                }
            }
        }

        /// <summary>
        /// The status service is looked up once, when the type is first used, and may be null if it
        /// is not available then.
        /// </summary>
        private static readonly IStatusReportService StatusReporter =
            Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(SStatusReportService)) as
                IStatusReportService;

        #region private members
        /// <summary>
        /// These fields are static, so the rebuild flag and the current manager are shared across
        /// the process regardless of instance.
        /// </summary>
        private static bool _isCallFromGenerateExampleProject = false;
        private static PrepareDirManager _prepareDirManager;
        private readonly DTE _dte;
        private static PackageManager _packageManager;
        private BuildEvents _buildEvents;
        #endregion

        /// <summary>
        /// Initializes the DTE
        /// </summary>
        private PackageManager()
        {
            _dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (_dte != null)
            {
                // Packaging after a requested rebuild continues when the build is done.
                _buildEvents = _dte.Events.BuildEvents;
                _buildEvents.OnBuildDone += BuildEvents_OnBuildDone;
            }
        }
    }
}
