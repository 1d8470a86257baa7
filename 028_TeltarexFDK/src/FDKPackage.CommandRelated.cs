/*
 * Connects the package's menu commands to their actions. The class decides each command's
 * visibility and enabled state before its menu shows, and runs project validation, project or
 * solution packaging, and example-project creation when a command is invoked. Packaging commands
 * are gated first on the IDE being idle, meaning no build is running and the debugger is in design
 * mode, and then on a check of the selected project or solution. One error list provider is
 * created at construction and handed to ErrorListManager, so validation results written there show
 * up under this provider.
 */
namespace Teltarex.FDK
{
    using System;
    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Microsoft.VisualStudio.Shell;
    using Asf.Service.Interface;
    using Fdk.Common;
    using EnvDTE;
    using System.ComponentModel.Design;
    using Fdk.Common.FdkManifest;
    using Fdk.Ui.PrepareDirManager;
    using global::FDK.Validator;
    using Fdk.ActionBase;
    using Fdk.DataProvider.DataModel;
    using ProjectUtilities = Fdk.Common.ProjectUtilities;

    public class FdkCommandManager
    {
        #region Members

        /// <summary>
        /// Resolved once, when the class is first used, and may be null, so every use checks it
        /// before reporting.
        /// </summary>
        private static readonly IStatusReportService StatusReporter = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;
        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Created in the constructor and registered with ErrorListManager; the project-node
        /// commands do nothing when it is null.
        /// </summary>
        private ErrorListProvider _errorListProvider;
        private readonly DTE _dte;

        #endregion

        #region Constructors

        /// <summary>
        /// The service provider must be stored before InitErrorListProvider runs, because that
        /// method builds the provider from it.
        /// </summary>
        public FdkCommandManager(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
            _dte = serviceProvider.GetService(typeof(DTE)) as DTE;
            InitErrorListProvider();
        }

        #endregion

        #region Callbacks

        public void OnMenuItemBeforeQueryStatus(object sender, EventArgs e)
        {
            OleMenuCommand osender = sender as OleMenuCommand;
            // Starts as not supported, so an ASF-group command whose check never runs is hidden
            // unless one of the cases below overrides it.
            var queryStatus = FDKQueryStatusResult.NOTSUPPORTED;
            if (osender != null && osender.CommandID.Guid == GuidList.guidAsfMenuGroupCmdSet)
            {
                switch (osender.CommandID.ID)
                {
                    case PkgCmdIDList.cmdInvokeValidatePackageFromProjectNode:
                        GetQueryStatusResultForValidateProjectMenuItem(ref queryStatus);
                        SetAccessSpecificsToMenuItem(osender, queryStatus);
                        break;

                    case PkgCmdIDList.cmdInvokeGenerateVsixFromProjectNode:
                        // This handler first sets Enabled from the IDE state; if it leaves the
                        // command disabled, the project check is skipped and visibility is left as
                        // it was.
                        menuItemFdkPackaging_BeforeQueryStatus(sender, e);
                        if (osender.Enabled)
                        {
                            GetQueryStatusResultForGenerateFdkProjectMenuItem(ref queryStatus);
                            SetAccessSpecificsToMenuItem(osender, queryStatus);
                        }
                        break;

                    case PkgCmdIDList.cmdidInvokeGenerateExtensionFromSolutionNode:
                        menuItemFdkPackaging_BeforeQueryStatus(sender, e);
                        if (osender.Enabled)
                        {
                            PackageManager.GetInstance.GetQueryStatusResultForPackageSolutionAsVsix(ref queryStatus);
                            SetAccessSpecificsToMenuItem(osender, queryStatus);
                        }
                        break;

                    default:
                        break;
                }
            }
        }

        public void ProjectNodeMenuItemCallback(object sender, EventArgs e)
        {
            // Commands that are not MenuCommand instances are ignored.
            if (!(sender is MenuCommand menuCommand))
            {
                return;
            }
            if (menuCommand.CommandID.Guid == GuidList.guidAsfMenuGroupCmdSet)
            {
                switch (menuCommand.CommandID.ID)
                {
                    case PkgCmdIDList.cmdInvokeValidatePackageFromProjectNode:
                        if (this._errorListProvider == null)
                        {
                            break;
                        }
                        // Old package tasks are cleared first so that only results from this
                        // validation run stay in the list.
                        this._errorListProvider.Tasks.Clear();
                        if (ProjectUtilities.HasErrors(_errorListProvider))
                        {
                            break;
                        }
                        // Only the first selected project is validated, and the validator's error
                        // list is then copied into the Visual Studio error list.
                        PackageValidator.ValidateFdkProject(ProjectUtilities.GetFirstSelectedProject());
                        ErrorListManager.WriteVisualStudioErrorList(PackageValidator.ErrorList);
                        break;

                    case PkgCmdIDList.cmdInvokeGenerateVsixFromProjectNode:
                        if (_errorListProvider != null)
                        {
                            // A null manifest and a non-automation context are passed, so
                            // packaging takes its interactive path.
                            PackageManager.GetInstance.PackageProject(fdkManifestInfo: null, isAutomationContext: false);
                        }
                        break;
                    default: break;
                }
            }
        }

        public void SolutionNodeMenuItemCallback(object sender, EventArgs e)
        {
            if (!(sender is MenuCommand menuCommand))
            {
                return;
            }
            if (menuCommand.CommandID.Guid == GuidList.guidAsfMenuGroupCmdSet)
            {
                switch (menuCommand.CommandID.ID)
                {
                    case PkgCmdIDList.cmdidInvokeGenerateExtensionFromSolutionNode:
                        PackageManager.GetInstance.PackageSolution(fdkManifestInfo: null, isAutomationContext: false);
                        break;
                    default:
                        break;
                }
            }
        }

        public void NewFdkProjectMenuItemCallback(object sender, EventArgs e)
        {
            if (!(sender is MenuCommand menuCommand))
            {
                return;
            }
            if (menuCommand.CommandID.Guid == GuidList.guidFDKCmdSet)
            {
                // Only the ASF example has a project model (019's contributor) and a creator
                // (011's factory); the module and third-party kinds have neither.
                if (menuCommand.CommandID.ID != PkgCmdIDList.cmdidFdkAsfExample)
                {
                    return;
                }
                var fdkProject = new AsfExampleProjectContributor();
                // The default name is derived from the given base name by the contributor itself.
                fdkProject.ProjectName = fdkProject.GetDefaultProjectNameForProjectCreation("FdkExampleProject");
                FDKPackage.FillNewExampleProjectModel(fdkProject);
                string reason;
                // A failed check stops creation; the reason is shown with status code 12000 only
                // when a reporter exists and the reason is not empty.
                if (!fdkProject.ValidateProjectInfo(out reason))
                {
                    if (StatusReporter != null && !string.IsNullOrEmpty(reason))
                    {
                        StatusReporter.ReportStatus(new Status(12000, StatusSeverity.Error, reason, null));
                    }
                    return;
                }
                // The factory may return null, in which case nothing is created and nothing is
                // reported.
                var projectCreator = FdkProjectCreatorFactory.GetProjectCreator(fdkProject);
                if (projectCreator != null)
                {
                    projectCreator.Create();
                }
            }
        }

        private void InitErrorListProvider()
        {
            this._errorListProvider = new ErrorListProvider(_serviceProvider);
            this._errorListProvider.ProviderName = "Package Errors/Warnings";
            this._errorListProvider.ProviderGuid = new Guid("D911564C-BB9A-4B3B-B919-18D654D75C50"); ;
            // Registering the provider here lets the static ErrorListManager write validation
            // results into it.
            ErrorListManager.SetErrorListprovider(_errorListProvider);
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Applies the flag result to the command, but only for commands in the ASF menu group. If
        /// the NOTSUPPORTED flag is set, the command is hidden and disabled. Otherwise it is marked
        /// supported, and it is visible and enabled only when both SUPPORTED and ENABLED are set;
        /// SUPPORTED alone leaves it hidden.
        /// </summary>
        private static void SetAccessSpecificsToMenuItem(MenuCommand menuCommand, FDKQueryStatusResult asfQueryStatusResult)
        {
            if (menuCommand != null && menuCommand.CommandID.Guid == GuidList.guidAsfMenuGroupCmdSet)
            {
                if ((asfQueryStatusResult & FDKQueryStatusResult.NOTSUPPORTED) == FDKQueryStatusResult.NOTSUPPORTED)
                {
                    menuCommand.Visible = menuCommand.Enabled = false;
                }
                else
                {
                    menuCommand.Supported = true;
                    menuCommand.Visible = menuCommand.Enabled = asfQueryStatusResult.HasFlag((FDKQueryStatusResult.SUPPORTED | FDKQueryStatusResult.ENABLED));
                }
            }
        }

        internal void GetQueryStatusResultForValidateProjectMenuItem(ref FDKQueryStatusResult result)
        {
            // The result is reset before the check, so an exception or a null selection leaves the
            // command not supported.
            result = FDKQueryStatusResult.NOTSUPPORTED;
            try
            {
                var asfService = (IAsfServiceEx)Package.GetGlobalService(typeof(SAsfService));
                var project = ProjectUtilities.GetFirstSelectedProject();
                if (project != null)
                {
                    // The ASF service decides whether the selected project is an FDK project; an
                    // exception from the lookup or the call is reported as status 12000 and the
                    // result stays not supported.
                    if (asfService.IsFdkProject(project))
                    {
                        result = (FDKQueryStatusResult.SUPPORTED | FDKQueryStatusResult.ENABLED);
                    }
                    else
                    {
                        result = FDKQueryStatusResult.NOTSUPPORTED;
                    }
                }

            }
            catch (Exception ex)
            {
                var status = new Status(12000, StatusSeverity.Error, ex.Message, ex.InnerException);
                if (StatusReporter != null)
                {
                    StatusReporter.ReportStatus(status);
                }
            }
        }

        internal void GetQueryStatusResultForGenerateFdkProjectMenuItem(ref FDKQueryStatusResult result)
        {
            result = FDKQueryStatusResult.NOTSUPPORTED;
            try
            {
                var project = ProjectUtilities.GetFirstSelectedProject();
                if (project != null)
                {
                    // The project object is cast to AvrProjectNode, which may be null for other
                    // project types, and wrapped in AsfProject; any exception from that wrapping
                    // or from the check is reported.
                    var avrNode = project.Object as AvrProjectNode;
                    AsfProject asfProject = new AsfProject(avrNode);
                    if (asfProject.IsAsfPackagingSupportedProject())
                    {
                        result = (FDKQueryStatusResult.SUPPORTED | FDKQueryStatusResult.ENABLED);
                    }
                    else
                    {
                        result = FDKQueryStatusResult.NOTSUPPORTED;
                    }
                }
            }
            catch (Exception ex)
            {
                var status = new Status(12000, StatusSeverity.Error, ex.Message, ex.InnerException);
                if (StatusReporter != null)
                {
                    StatusReporter.ReportStatus(status);
                }
            }
        }

        private void menuItemFdkPackaging_BeforeQueryStatus(object sender, EventArgs e)
        {
            if (sender is OleMenuCommand menuCommand)
            {
                // Enabled only while no solution build is in progress and the debugger is in
                // design mode, that is, neither running nor in break mode.
                menuCommand.Enabled = _dte.Solution.SolutionBuild.BuildState != vsBuildState.vsBuildStateInProgress
                    && _dte.Debugger.CurrentMode == dbgDebugMode.dbgDesignMode;
            }
        }
        #endregion
    }
}
