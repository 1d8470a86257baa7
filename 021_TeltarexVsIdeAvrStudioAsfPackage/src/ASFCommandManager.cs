/*
 * Puts the package's menu commands into the shell's OLE menu command service, then routes both
 * execution and status queries through two switch statements. Both switches are keyed on the
 * command ID, and they act only on commands in the guidAsfCmdSet command set. Status queries look
 * at the current Solution Explorer selection (framework files, modified files, framework folders,
 * custom distribution settings) and set Visible, Enabled and Supported on the menu item. Execution
 * handlers open modal windows for comparing, reverting and adding files. Reload and validate run
 * work on a background task while a progress form is shown, and a continuation on the UI context
 * closes that form. Failures are reported through a shared status report service instead of being
 * thrown; validation errors go to an error list provider that the constructor registers with
 * ErrorListManager.
 */
namespace Teltarex.VsIde.AvrStudio.AsfPackage
{
    #region using Directives

    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Forms;

    using global::Asf.SourceControlManager.UI.View;
    using global::Asf.SourceControlManager.UI.ViewModel;

    using Teltarex.Studio.Framework;
    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
    using Teltarex.VsIde.AvrStudio.Asf.ActionExecutor;
    using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Scripting;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
    using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Utilities;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
    using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FileCompare;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.FrameworkConfig;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using Teltarex.VsIde.AvrStudio.AsfPackage.Control;
    using Teltarex.VsIde.AvrStudio.AsfPackage.Custom;
    using Teltarex.VsIde.AvrStudio.AsfPackage.OptionsPage;
    using Teltarex.VsIde.AvrStudio.AsfWizardElements;
    using Teltarex.VsIde.AvrStudio.Project.Management;
    using Teltarex.VsIde.AvrStudio.Utils.Windows;
    using EnvDTE;
    using ErrorListManager = Fdk.Common.ErrorListManager;

    using Microsoft.VisualStudio;
    using Microsoft.VisualStudio.PlatformUI;
    using Microsoft.VisualStudio.Project;
    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.Shell.Interop;

    using MessageBox = System.Windows.Forms.MessageBox;
    using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
    using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
    using Task = System.Threading.Tasks.Task;
    using WindowExtensions = Teltarex.VsIde.AvrStudio.Utils.Windows.WindowExtensions;
    using WindowStartupLocation = System.Windows.WindowStartupLocation;

    #endregion

    /// <summary>
    /// The manager class for ASF Commands.
    /// </summary>
    public class ASFCommandManager
    {
        #region Fields

        /// <summary>
        /// The _DTE reference.
        /// </summary>
        private readonly DTE _dte;

        /// <summary>
        /// Data storage for Menu Commands of Teltarex Software Framework (ASF)
        /// </summary>
        private readonly OleMenuCommandService OleMenuCommandService;

        /// <summary>
        /// The Status reporter
        /// </summary>
        private static readonly IStatusReportService StatusReporter = Package.GetGlobalService(typeof(SStatusReportService)) as IStatusReportService;

        /// <summary>
        /// The _error list provider.
        /// </summary>
        private ErrorListProvider _errorListProvider;

        /// <summary>
        /// The serviceProvider
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        /// <summary>
        /// The host form holding the progress control.
        /// </summary>
        private ProgressHostForm _progressHostForm;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="ASFCommandManager"/> class.
        /// </summary>
        /// <param name="oleMenuCommandService">OLE Menu Command Service.</param>
        /// <param name="serviceProvider">The service Provider.</param>
        public ASFCommandManager(OleMenuCommandService oleMenuCommandService, IServiceProvider serviceProvider)
        {
            // AddCommand registers every command through this service. The DTE comes from the
            // global service provider, not from the passed serviceProvider, and is later read for
            // build state, debugger mode and the options-page property.
            this.OleMenuCommandService = oleMenuCommandService;
            this._dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            this._serviceProvider = serviceProvider;
            // Hands a new provider to ErrorListManager. The static validation methods write to and
            // clear that shared provider, so they only reach an error list once an instance of
            // this class exists.
            this.InitErrorListProvider();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Add a command.
        /// </summary>
        /// <param name="asfCommand">Teltarex Software Framework Command.</param>
        public void AddCommand(ASFCommand asfCommand)
        {
            // The GUID/ID pair identifies the command. Both default handlers ignore any command
            // whose GUID is not guidAsfCmdSet, so a command from another set that relies on the
            // defaults does nothing and its status is left unchanged.
            var asfCommandId = new CommandID(asfCommand.CommandGUID, asfCommand.CommandID);
            // A handler supplied by the command replaces the shared callback entirely, so its ID
            // is never seen by the switch in OnMenuCommandCallbackHandler.
            var menuItem = new OleMenuCommand(
                asfCommand.MenuCommandHandler ?? OnMenuCommandCallbackHandler,
                asfCommandId);
            // The same fallback applies to the status query: a custom BeforeQueryStatus handler
            // bypasses OnMenuItemBeforeQueryStatus completely.
            menuItem.BeforeQueryStatus += asfCommand.BeforeQueryStatusHandler ?? this.OnMenuItemBeforeQueryStatus;
            this.OleMenuCommandService.AddCommand(menuItem);
        }

        /// <summary>
        /// Callback Handler for all menu commands.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">EventArgs.</param>       
        private void OnMenuCommandCallbackHandler(object sender, EventArgs e)
        {
            // Every dispatched action runs inside this try, so an exception from any branch is
            // turned into a status report with code 12000 and does not propagate into the shell's
            // command routing.
            try
            {
                // The sender is the MenuCommand created in AddCommand. A sender of another type
                // gives null and falls through without action.
                var command = sender as MenuCommand;
                if (command != null && command.CommandID.Guid == GuidList.guidAsfCmdSet)
                {
                    switch (command.CommandID.ID)
                    {
                        // The top-level menu and the help submenu IDs have nothing to execute;
                        // they are listed so these IDs end the switch explicitly.
                        case PkgCmdIDList.cmdidSoftwareFramework:
                        case PkgCmdIDList.ExampleProjectHelpMenu:
                            break;
                        case PkgCmdIDList.cmdidViewExampleProjectOnlineHelp:
                            ExampleProjectHelpHandler.InvokeExampleProjectHelp(ExampleProjectHelpHandler.Projecthelp.Online);
                            break;
                        case PkgCmdIDList.cmdidViewExampleProjectOfflineHelp:
                            ExampleProjectHelpHandler.InvokeExampleProjectHelp(ExampleProjectHelpHandler.Projecthelp.Offline);
                            break;
                        case PkgCmdIDList.cmdidCreateExampleProject:
                            CreateExampleProject();
                            break;
                        case PkgCmdIDList.cmdidCompareSoftwareFrameworkFileFromItem:
                            BeginCompareWithSoftwareFrameworkFiles();
                            break;
                        case PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromItem:
                            BeginRevertToSoftwareFrameworkFiles();
                            break;
                        case PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromFolder:
                            this.BeginRevertToSoftwareFrameworkFilesFromFolderNode();
                            break;
                        case PkgCmdIDList.cmdReloadAsfDistributions:
                            this.ReloadCustomDistribution();
                            break;
                        // The command ID and the action differ in name; this ID opens the
                        // extension list window through ShowGitExtensionsListWindow.
                        case PkgCmdIDList.cmdCheckForXdkUpdates:
                            ShowGitExtensionsListWindow();
                            break;
                        case PkgCmdIDList.cmdReloadAsfProject:
                            this.ReloadAsfProject();
                            break;
                        case PkgCmdIDList.cmdValidateAsfDistributions:
                            this.ValidateCurrentCustomDistribution();
                            break;
                        case PkgCmdIDList.cmdInvokeAddFileToCustomDistribution:
                            AddFileToCustomDistribution();
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                // Only the message and the inner exception are carried over, so the outer
                // exception's own stack trace is not part of the report.
                Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, exp.Message, exp.InnerException);
                StatusReporter.ReportStatus(errorDetails);
            }
        }

        /// <summary>
        /// Clears the in memory cache for example projects and board projects corresponding to the custom distribution.
        /// This is mainly useful when the custom distribution is revalidated.
        /// </summary>
        public static void ClearExmpleProjectInMemoryCacheForCustomDistribution()
        {
            // Only custom distributions are visited. Each cache entry is keyed by content ID plus
            // version text, so built-in distributions keep their cached example and board project
            // templates.
            foreach (AsfDistribution asfDistro in AsfDistributionManager.Instance.GetCustomDistributions())
            {
                ExampleProjectTemplateConfigurationManager.RemoveItemFromCache(asfDistro.ContentId, asfDistro.VersionText);
            }
        }

        /// <summary>
        /// Event Handler For Menu Item BeforeQueryStatus event.
        /// </summary>
        /// <param name="sender">Object.</param>
        /// <param name="e">A <see cref="EventArgs"/> object.</param>
        private void OnMenuItemBeforeQueryStatus(object sender, EventArgs e)
        {
            try
            {
                var menuItem = sender as MenuCommand;
                // Cases that never assign a result leave the menu item's properties exactly as the
                // command table or an earlier query set them.
                var asfQueryStatusResult = ASFQueryStatusResult.NOTSUPPORTED;
                if (menuItem != null && menuItem.CommandID.Guid == GuidList.guidAsfCmdSet)
                {
                    switch (menuItem.CommandID.ID)
                    {
                        // For these three IDs nothing is changed, so their visibility and enabled
                        // state come from elsewhere.
                        case PkgCmdIDList.cmdidSoftwareFramework:
                        case PkgCmdIDList.ExampleProjectHelpMenu:
                        case PkgCmdIDList.cmdCheckForXdkUpdates:
                            break;
                        case PkgCmdIDList.cmdidViewExampleProjectOnlineHelp:
                            // The help handler returns a flag result, and
                            // SetAccessSpecificsToMenuItem maps it onto Supported and Enabled.
                            asfQueryStatusResult = ExampleProjectHelpHandler.GetHelpButtonVisisbilityStatus(ExampleProjectHelpHandler.Projecthelp.Online);
                            SetAccessSpecificsToMenuItem(menuItem, asfQueryStatusResult);
                            break;
                        case PkgCmdIDList.cmdidViewExampleProjectOfflineHelp:
                            asfQueryStatusResult = ExampleProjectHelpHandler.GetHelpButtonVisisbilityStatus(ExampleProjectHelpHandler.Projecthelp.Offline);
                            SetAccessSpecificsToMenuItem(menuItem, asfQueryStatusResult);
                            break;
                        case PkgCmdIDList.cmdidCreateExampleProject:
                            this.menuItemCreateExampleProject_BeforeQueryStatus(sender, e);
                            break;
                        case PkgCmdIDList.cmdidCompareSoftwareFrameworkFileFromItem:

                            // Picking first selected project for calling the method.
                            menuItem.Visible = !ProjectUtilities.IsAcmeProject(ProjectUtilities.GetFirstSelectedProject());
                            // Visible depends only on the first selected project. The enabled
                            // state is then computed from the whole selection, and
                            // SetAccessSpecificsToMenuItem never touches Visible.
                            this.AreAllSelectedFilesAndFolderBelongToSoftwareFrameworkCompare(ref asfQueryStatusResult);
                            SetAccessSpecificsToMenuItem(menuItem, asfQueryStatusResult);
                            break;
                        case PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromItem:

                            // Picking first selected project for calling the method.
                            menuItem.Visible = !ProjectUtilities.IsAcmeProject(ProjectUtilities.GetFirstSelectedProject());
                            // Same pattern as compare: visibility comes from the first project,
                            // and the enabled state comes from the framework and dirty checks over
                            // all selected files.
                            this.AreAllSelectedFilesBelongToSoftwareFrameworkRevert(ref asfQueryStatusResult);
                            SetAccessSpecificsToMenuItem(menuItem, asfQueryStatusResult);
                            break;
                        case PkgCmdIDList.cmdidRevertToSoftwareFrameworkFileFromFolder:

                            // Picking first selected project for calling the method.
                            menuItem.Visible = !ProjectUtilities.IsAcmeProject(ProjectUtilities.GetFirstSelectedProject());
                            // Only the first selected node matters here. A HIDDEN result from this
                            // check still goes through SetAccessSpecificsToMenuItem, which changes
                            // Enabled and Supported but not Visible.
                            this.AreSelectedFolderBelongToSoftwareFramework(ref asfQueryStatusResult);
                            SetAccessSpecificsToMenuItem(menuItem, asfQueryStatusResult);
                            break;
                        case PkgCmdIDList.cmdReloadAsfDistributions:
                            // Reload and validate appear only while the custom distribution option
                            // is set. Enabled simply mirrors Visible, so the item is either fully
                            // available or absent.
                            menuItem.Visible = IsCustomDistributionConfigured();
                            menuItem.Enabled = menuItem.Visible;
                            break;
                        case PkgCmdIDList.cmdReloadAsfProject:
                            // Project reload also needs the first selected project to use at least
                            // one custom distribution.
                            menuItem.Visible = IsCustomDistributionConfigured() && IsCustomDistributionProject();
                            menuItem.Enabled = menuItem.Visible;
                            break;
                        case PkgCmdIDList.cmdValidateAsfDistributions:
                            menuItem.Visible = IsCustomDistributionConfigured();
                            menuItem.Enabled = menuItem.Visible;
                            break;
                        case PkgCmdIDList.cmdInvokeAddFileToCustomDistribution:
                            // The full chain of checks, including the folder-to-distribution
                            // mapping, lives in CanShowAddFileToCustomDistribution.
                            menuItem.Visible = CanShowAddFileToCustomDistribution();
                            menuItem.Enabled = menuItem.Visible;
                            break;
                    }
                }
            }
            catch (Exception exp)
            {
                Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, exp.Message, exp.InnerException);
                StatusReporter.ReportStatus(errorDetails);
            }
        }

        /// <summary>
        /// Method to set the visibility and status for the menuItem.
        /// </summary>
        /// <param name="menuCommand">The menu command</param>
        /// <param name="asfQueryStatusResult">Flags to indicate visibility of a menu command</param>
        private static void SetAccessSpecificsToMenuItem(MenuCommand menuCommand, ASFQueryStatusResult asfQueryStatusResult)
        {
            if (menuCommand != null && menuCommand.CommandID.Guid == GuidList.guidAsfCmdSet)
            {
                // The result is treated as a bit set. If all NOTSUPPORTED bits are present, the
                // item is only disabled and Supported is left as it was. Otherwise the item is
                // marked supported, and it is enabled only when the ENABLED flag is among the
                // bits.
                if ((asfQueryStatusResult & ASFQueryStatusResult.NOTSUPPORTED) == ASFQueryStatusResult.NOTSUPPORTED)
                {
                    menuCommand.Enabled = false;
                }
                else
                {
                    menuCommand.Supported = true;
                    menuCommand.Enabled = asfQueryStatusResult.HasFlag(ASFQueryStatusResult.ENABLED);
                }
            }
        }

        /// <summary>
        /// Is custom distribution setting configured
        /// </summary>
        /// <returns></returns>
        private static bool IsCustomDistributionConfigured()
        {
            // Menu visibility for reload, validate and add-file depends on this option-page
            // setting.
            return CustomDistributionSettings.IsCustomDistributionOptionSet();
        }

        #region Example Project Creation

        /// <summary>
        /// Event Handler for CreateExampleProject menu item.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void menuItemCreateExampleProject_BeforeQueryStatus(object sender, EventArgs e)
        {
            if (sender is OleMenuCommand)
            {
                // Creating a project is allowed only when no build is running and the debugger is
                // in design mode. A running build or a debug or break session disables the item.
                if (this._dte.Solution.SolutionBuild.BuildState != vsBuildState.vsBuildStateInProgress
                    && this._dte.Debugger.CurrentMode == dbgDebugMode.dbgDesignMode)
                {
                    (sender as OleMenuCommand).Enabled = true;
                }
                else
                {
                    (sender as OleMenuCommand).Enabled = false;
                }
            }
        }

        /// <summary>
        /// The example projects preview.
        /// </summary>
        private static void CreateExampleProject()
        {
            try
            {
                ExampleProjectTemplateCreationHandler.CreateProjectTemplate();
            }
            catch (Exception exp)
            {
                // This uses code 14000 and the interactive report path with its own dialog title,
                // so the user sees a message. Most handlers in this class report without user
                // interaction.
                Teltarex.Studio.Services.IStatus errorDetails = new Status(14000, StatusSeverity.Error, string.Format(Resources.ErrorCreatingExampleProject, exp.Message), exp.InnerException);

                errorDetails.InteractiveMessageTitle = Resources.ErrorCreatingExampleProjectMessageBoxTitle;
                StatusReporter.ReportStatusInteractive(errorDetails);
            }
        }
        #endregion

        /// <summary>
        /// Method to display the git Resources Extension list window.
        /// </summary>
        private void ShowGitExtensionsListWindow()
        {
            try
            {
                // The owner is set to the DTE main window before the modal show, so the window is
                // parented to the IDE.
                var docWindow = new GitExtensionListWindow(new GitExtensionListViewModel());
                docWindow.SetDteMainWindowAsOwner();
                docWindow.ShowModal();
            }
            catch (Exception exp)
            {
                Teltarex.Studio.Services.IStatus errorDetails = new Status(14000, StatusSeverity.Error, exp.Message, exp.InnerException);
                StatusReporter.ReportStatus(errorDetails);
            }
        }

        /// <summary>
        /// Method to determine if the project is custom distribution project.
        /// </summary>
        private static bool IsCustomDistributionProject()
        {
            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project != null)
            {
                // Each extension key/version pair in the project's framework config is resolved to
                // a distribution, and the project counts if any of them is custom. For example,
                // extensions {A:1.0, B:2.0} where B resolves to a custom distribution give true.
                return project.GetProject().GetProjectFrameworkConfig().ExtensionsUsed.Select(projectFrameworkConfigExtensionInfo => AsfDistributionManager.Instance.GetVersion(projectFrameworkConfigExtensionInfo.Key, projectFrameworkConfigExtensionInfo.Value.Version)).Any(distribution => distribution.IsCustomDistribution());
            }

            // No selected project means no custom distribution project, which hides project reload
            // and add-file.
            return false;
        }

        /// <summary>
        /// Whether the warning dialog can be shown.
        /// </summary>
        public bool CanShowReloadWarning => (bool)this._dte.Properties["Teltarex Software Framework", "General"].Item("CustomDistributionReloadWarning").Value;

        /// <summary>
        /// Reload ASF Sources.
        /// </summary>
        private void ReloadAsfProject()
        {
            var project = ProjectUtilities.GetFirstSelectedProject();
            if (project != null)
            {
                var frameworkConfig = project.GetProjectFrameworkConfig();
                // Only projects whose framework config carries ProjectInfo (an example or board
                // project ID) are reloaded; other projects are silently skipped.
                if (frameworkConfig.ProjectInfo != null)
                {
                    if (this.CanShowReloadWarning)
                    {
                        ReloadWarning reloadWarningWindow = new ReloadWarning();
                        bool? result = reloadWarningWindow.ShowModal();
                        // A null dialog result counts as cancel, just like false, so closing the
                        // warning without choosing aborts before anything is removed.
                        if (!result.HasValue || result.Value == false)
                        {
                            return;
                        }
                    }

                    // The order matters: the project content is removed with false, then the
                    // selected modules are removed, then every custom distribution the project
                    // uses is reloaded, and finally content and modules are added back with true.
                    // Because the removal runs before the reload and the re-adding after it, the
                    // re-added files come from the reloaded templates.
                    var templateCreator = GetExampleProjectTemplateCreator(project);
                    templateCreator.UpdateExampleOrBoardProject(frameworkConfig.ProjectInfo.Id, project, false);
                    // The selected options are captured once, so exactly the same set of modules
                    // is removed and later re-added.
                    var options = project.GetProjectFrameworkConfig().SelectedOptions;
                    Updatemodules(options, project, false);
                    var customDistributions = project.GetProject().GetCustomDistributionsForProject();
                    foreach (AsfDistribution customDistribution in customDistributions)
                    {
                        // Each call starts its own background reload and progress dialog and
                        // clears the example project cache before returning.
                        this.ReloadCustomDistribution(customDistribution.BasePath);
                    }

                    templateCreator.UpdateExampleOrBoardProject(frameworkConfig.ProjectInfo.Id, project, true);
                    Updatemodules(options, project, true);
                }
            }
        }

        /// <summary>
        /// Updates the modules by removing it and adding it again from the updated templates.
        /// This is required to get the options in the header files updated.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="project">The project.</param>
        /// <param name="isAddition">if set to <c>true</c> [is addition].</param>
        private static void Updatemodules(IEnumerable<KeyValuePair<string, ModuleActionItem>> options, Project project, bool isAddition)
        {
            var asfServiceInterface = Package.GetGlobalService(typeof(SAsfService)) as IAsfService;
            // If the service is not registered or no options exist, the whole update is skipped
            // without any report.
            if (asfServiceInterface != null && options != null)
            {
                foreach (var item in options)
                {
                    if (isAddition)
                    {
                        // Each module is identified by content ID, module ID and config value, and
                        // the project's current ASF version is read again for every item.
                        asfServiceInterface.AddModule(project, item.Value.ContentId, item.Value.ModuleId, item.Value.ConfigValue, project.GetAsfVersion());
                    }
                    else
                    {
                        asfServiceInterface.RemoveModule(project, item.Value.ContentId, item.Value.ModuleId, item.Value.ConfigValue, project.GetAsfVersion());
                    }
                }
            }
        }

        /// <summary>
        /// Creates the template creator.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns>Example Project template creator.</returns>
        public static ExampleProjectTemplateCreator GetExampleProjectTemplateCreator(Project project)
        {
            // The parameters describe an "Add to Solution" creation into the project's own
            // directory. They use the project's device and ASF version, the built-in content ID,
            // an empty solution name, and they keep the existing main file.
            var exampleProjectParams = new ExampleProjectParams()
            {
                AsfVersion = project.GetAsfVersion(),
                DistributionId = GlobalNames.AsfContentId,
                ProjectDirectory = Path.GetDirectoryName(project.FullName),
                ProjectName = project.Name,
                SolutionName = string.Empty,
                SelectedCreationType = "Add to Solution",
                DeviceName = project.GetDeviceName(),
                DeleteExistingMainFile = false
            };

            return new ExampleProjectTemplateCreator(exampleProjectParams);
        }

        /// <summary>
        /// This method initiates the comparison of files with other ASF versions.
        /// </summary>
        private static void BeginCompareWithSoftwareFrameworkFiles()
        {
            bool isFileCompareAppPathFound;

            try
            {
                // The returned path is discarded. The call serves only as a probe: any exception,
                // of whatever type, is taken to mean that no compare application is configured.
                FileComparer.GetFileCompareApplicationPath();
                isFileCompareAppPathFound = true;
            }
            catch (Exception)
            {
                isFileCompareAppPathFound = false;
            }

            // File Compare Application path found
            if (isFileCompareAppPathFound)
            {
                BeginCompareToOtherAsfVersion();
            }
            else
            {
                var result = MessageBox.Show(Win32Window.FromDteMainWindowHandle(), Resources.CompareAppPathNotFound, Resources.FileCompareApplicationConfigurationCheckTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                // Answering No ends the command without comparing. Yes opens the options page so
                // the path can be configured, and the compare is not retried afterwards.
                if (result == DialogResult.Yes)
                {
                    AppBuilderCompatibility.NavigateToOptionsPage();
                }
            }
        }

        /// <summary>
        /// Identifies the files node that are physically in ASFTypeFolder in Sol Expl
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public static bool IsAsFtypeFolder(HierarchyNode node)
        {
            // Climbs from a folder through its parent folders. It stops at a folder whose
            // grandparent is null, which is the folder directly under the project root. A
            // non-folder node skips the loop and is judged by its own caption.
            while (node.ItemNode.ItemName.Equals("Folder"))
            {
                // moving to parent unless it is main folder
                if (node.Parent.Parent == null)
                {
                    break;
                }

                node = node.Parent;
            }

            // Each source directory name is split on the platform separator, and only its first
            // segment is compared with the caption. For example, "src\asf\drivers" gives "src", so
            // any folder under a top-level "src" folder matches.
            if (AsfDistributionManager.Instance.GetSourceDirectoryNames().Select(sourceDirectoryName => sourceDirectoryName.Split(Path.DirectorySeparatorChar)).Any(dirs => dirs.Length != 0 && (node.Caption == dirs[0])))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Method to save all the project files and open the ASF file compare Application with the first selected file node for comparison.
        /// </summary>
        private static void BeginCompareToOtherAsfVersion()
        {
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            var selectedFileNodes = new List<HierarchyNode>();
            foreach (var hierarchyNode in hierarchyNodes)
            {
                // Folders are expanded into the file nodes beneath them; any other selected node
                // is added as it stands.
                if (hierarchyNode.ItemNode.ItemName.Equals("Folder"))
                {
                    var filesBelowFolderNode = ProjectUtilities.GetListOfFileNodeFromSelectedNode(hierarchyNode);
                    selectedFileNodes.AddRange(filesBelowFolderNode);
                }
                else
                {
                    selectedFileNodes.Add(hierarchyNode);
                }
            }       
            
            #region HideTemplateFilesCompareImplementation
            var compareToOtherVersionWindow = new CompareFilesWithOtherAsfVersions(selectedFileNodes);
            #endregion
            // The window gets the IDE main window as owner, is centred on the screen, stays out of
            // the taskbar and blocks until it is closed.
            compareToOtherVersionWindow.SetDteMainWindowAsOwner();
            compareToOtherVersionWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            compareToOtherVersionWindow.ShowInTaskbar = false;
            compareToOtherVersionWindow.ShowModal();
        }

        /// <summary>
        /// Checks if all selected files are Software framework files.
        /// </summary>
        /// <param name="asfQueryStatusResult">Comparision result.</param>
        private void AreAllSelectedFilesAndFolderBelongToSoftwareFrameworkCompare(ref ASFQueryStatusResult asfQueryStatusResult)
        {
            // The result starts as NOTSUPPORTED, so every early return leaves the compare item
            // disabled.
            asfQueryStatusResult = ASFQueryStatusResult.NOTSUPPORTED;
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            if (hierarchyNodes[0].ItemNode == null)
            {
                return;
            }

            // Only the first selected node decides which branch runs. A mixed selection that
            // starts with a file is judged as files, and folders later in it are skipped because
            // they are not FileNodes.
            if (!hierarchyNodes[0].ItemNode.ItemName.Equals("Folder"))
            {
                foreach (var hierarchyNode in hierarchyNodes)
                {
                    if (hierarchyNode is FileNode)
                    {
                        // IsSoftwareFrameworkFile writes into the same ref variable, and the first
                        // file it marks NOTSUPPORTED ends the check with that result. For example,
                        // a.c (framework) then b.c (not framework) gives ENABLED after a.c and
                        // then returns NOTSUPPORTED at b.c.
                        ProjectUtilities.IsSoftwareFrameworkFile(hierarchyNode as FileNode, ref asfQueryStatusResult);
                        if ((asfQueryStatusResult & ASFQueryStatusResult.NOTSUPPORTED) == ASFQueryStatusResult.NOTSUPPORTED)
                        {
                            return;
                        }
                        else
                        {
                            // A lone selected asf.h is reported as HIDDEN, whereas asf.h inside a
                            // multi-file selection is treated like any other framework file.
                            if (hierarchyNodes.Count == 1 && hierarchyNode.Caption == "asf.h")
                            {
                                asfQueryStatusResult = ASFQueryStatusResult.HIDDEN;
                                return;
                            }
                            else
                            {
                                asfQueryStatusResult = ASFQueryStatusResult.ENABLED;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (HierarchyNode hierarchyNode in hierarchyNodes)
                {
                    // The count is reset for each folder, so whether a folder qualifies depends
                    // only on its own files.
                    int count = 0;
                    // Folders outside the distribution's top-level source directories are skipped
                    // and do not change the result.
                    if (IsAsFtypeFolder(hierarchyNode))
                    {
                        var hierarchyNodeFiles = ProjectUtilities.GetListOfFileNodeFromSelectedNode(hierarchyNode);
                        foreach (HierarchyNode hierarchyNodeFile in hierarchyNodeFiles)
                        {
                            ProjectUtilities.IsSoftwareFrameworkFile(hierarchyNodeFile as FileNode, ref asfQueryStatusResult);
                            // Here a file counts when the result is anything other than exactly
                            // NOTSUPPORTED, which is a stricter equality test than the bitwise
                            // test used in the file branch.
                            if (asfQueryStatusResult != ASFQueryStatusResult.NOTSUPPORTED)
                            {
                                count++;
                            }
                        }

                        if (count > 0)
                        {
                            // One framework file is enough: a folder with 10 files of which 1
                            // passes still enables the compare item.
                            asfQueryStatusResult = ASFQueryStatusResult.ENABLED;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compares a file between two versions of client/ASF sources
        /// </summary>
        /// <param name="fileNode">The file node</param>
        /// <param name="versions">the version into concideration.</param>
        /// <returns>Returns 0 if the file comparison went successful, otherwise a non-zero value</returns>
        public static int CompareFileBetweenTwoDiftVersions(FileNode fileNode, string[] versions)
        {
            try
            {
                if (fileNode != null)
                {
                    // The relative path is normalised with alternate directory separators before
                    // it is passed to the comparer.
                    string relativePath = ProjectUtilities.GetRelativePathOfSelectedItem(fileNode);
                    relativePath = relativePath.ReplaceWithAltDirectorySeparator();
                    if (!string.IsNullOrEmpty(relativePath))
                    {
                        // The project is taken from the node's project manager automation object,
                        // so the comparer works against the project that owns the file.
                        FileComparer.CompareFileBetweenTwoDiftVersions(relativePath, versions, fileNode.ProjectMgr.GetAutomationObject() as Project);
                    }
                }

                // A null node or an empty relative path also returns 0, because nothing was
                // attempted. Only an exception returns 1.
                return 0;
            }
            catch (Exception exp)
            {
                Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, string.Format(Resources.CouldNotCompareSoftwareFrameworkFiles, exp.Message), exp.InnerException);
                StatusReporter.ReportStatus(errorDetails);
                return 1;
            }
        }

        /// <summary>
        /// Compares a file with the original software framework file.
        /// </summary>
        /// <param name="fileNode">The file node.</param>
        /// <returns>Returns 0 if the file comparison went successful, otherwise a non-zero value</returns>
        public static int CompareSoftwareFrameworkFile(FileNode fileNode)
        {
            try
            {
                // Unlike the other compare overloads, a failure here is shown to the user in a
                // message box with the configuration-check title instead of going to the status
                // reporter.
                FileComparer.CompareSoftwareFrameworkFile(fileNode);
                return 0;
            }
            catch (Exception exp)
            {
                MessageBox.Show(Win32Window.FromDteMainWindowHandle(), exp.Message, Resources.FileCompareApplicationConfigurationCheckTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 1;
            }
        }

        /// <summary>
        /// Compares a file with the original software framework file based on the ASFversion provided.
        /// </summary>
        /// <param name="fileNode">The file node.</param>
        /// <returns>Returns 0 if the file comparison went successful, otherwise a non-zero value</returns> 
        public static int CompareSoftwareFrameworkFile(FileNode fileNode, string ASFversion)
        {
            try
            {
                if (fileNode != null)
                {
                    string relativePath = ProjectUtilities.GetRelativePathOfSelectedItem(fileNode);
                    relativePath = relativePath.ReplaceWithAltDirectorySeparator();
                    if (!string.IsNullOrEmpty(relativePath))
                    {
                        // Compares the item's relative path against its base copy, using the
                        // node's full path from Url.
                        FileComparer.CompareFileWithBase(relativePath, fileNode.Url, fileNode.ProjectMgr.GetAutomationObject() as Project);
                    }
                }

                return 0;
            }
            catch (Exception exp)
            {
                Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, string.Format(Resources.CouldNotCompareSoftwareFrameworkFiles, exp.Message), exp.InnerException);
                StatusReporter.ReportStatus(errorDetails);
                return 1;
            }
        }

        /// <summary>
        /// Determines if all selected files are Software framework files and are marked as modified in order to show up the 'Revert To Original' option 
        /// in the context menu.
        /// </summary>
        /// <param name="queryStatusResult">ASFQueryStatusResult pointing the visibilty of a menu item.</param>
        private void AreAllSelectedFilesBelongToSoftwareFrameworkRevert(ref ASFQueryStatusResult queryStatusResult)
        {
            // The result starts as NOTSUPPORTED. The first file whose check fails returns at once,
            // and non-file nodes are ignored.
            queryStatusResult = ASFQueryStatusResult.NOTSUPPORTED;
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            foreach (var hierarchyNode in hierarchyNodes)
            {
                var fileNode = hierarchyNode as FileNode;
                if (fileNode != null)
                {
                    ProjectUtilities.IsSoftwareFrameworkFile(fileNode, ref queryStatusResult);
                    if ((queryStatusResult & ASFQueryStatusResult.NOTSUPPORTED) == ASFQueryStatusResult.NOTSUPPORTED)
                    {
                        return;
                    }
                    else
                    {
                        // ENABLED is assigned only when a checked framework file is marked dirty
                        // by the file tracker. If none is dirty, the value written by the last
                        // IsSoftwareFrameworkFile call remains.
                        if (AsfFileTracker.Instance.IsFileDirty(fileNode))
                        {
                            queryStatusResult = ASFQueryStatusResult.ENABLED;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Determines visibility of 'RevertAllFilesToSoftwareFramework' menu item in the context Menu.
        /// </summary>
        /// <param name="asfQueryStatusResult">ASFQueryStatusResult pointing the visibility of menu item.</param>
        private void AreSelectedFolderBelongToSoftwareFramework(ref ASFQueryStatusResult asfQueryStatusResult)
        {
            asfQueryStatusResult = ASFQueryStatusResult.NOTSUPPORTED;
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            if (hierarchyNodes[0].ItemNode == null)
            {
               return;
            }

            // A selected folder is HIDDEN unless the tracker reports it dirty, and a non-folder
            // first node is always HIDDEN.
            if (hierarchyNodes[0].ItemNode.ItemName.Equals("Folder"))
            {
                if (AsfFileTracker.Instance.IsFolderDirty((FolderNode)hierarchyNodes[0]))
                {
                    asfQueryStatusResult = ASFQueryStatusResult.ENABLED;
                }
                else
                {
                    asfQueryStatusResult = ASFQueryStatusResult.HIDDEN;
                }
            }
            else
            {
                asfQueryStatusResult = ASFQueryStatusResult.HIDDEN;
            }
        }

        /// <summary>
        /// This method initiates the reverting all the software framework files to original.
        /// </summary>
        private void BeginRevertToSoftwareFrameworkFilesFromFolderNode()
        {
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            var modifiedfileNodes = new HashSet<HierarchyNode>();
            foreach (var hierarchyNode in hierarchyNodes)
            {
                // Only folder selections contribute here; selected files are ignored by the
                // folder-level revert.
                if (hierarchyNode.ItemNode.ItemName.Equals("Folder"))
                {
                    var filesBelowFolderNode = ProjectUtilities.GetListOfFileNodeFromSelectedNode(hierarchyNode);
                    // Only files that are reported as modified are collected.
                    var listOfModifiedFileNodes = ProjectUtilities.GetListOfModifiedFileNodes(filesBelowFolderNode);
                    foreach (var fileNode in listOfModifiedFileNodes)
                    {
                        // The HashSet drops duplicates. If both a folder and its subfolder are
                        // selected, the subfolder's modified files appear once.
                        modifiedfileNodes.Add(fileNode);
                    }
                }
            }

            // With no modified file under any selected folder, no window opens and the command
            // does nothing.
            if (modifiedfileNodes.Count > 0)
            {
                var revertFileNodeWindow = new RevertToOriginalSoftwareFrameworkFileWindow(modifiedfileNodes);
                revertFileNodeWindow.SetDteMainWindowAsOwner();
                revertFileNodeWindow.ShowModal();
            }
        }

        /// <summary>
        /// Revert a file to original software framework file.
        /// </summary>
        /// <param name="fileNode">The file node.</param>
        /// <returns>Returns 0 if the file revert went successful, otherwise a non-zero value</returns>
        public static int RevertToOriginalSoftwareFrameworkFile(FileNode fileNode)
        {
            try
            {
                if (fileNode != null)
                {
                    string relativePath = ProjectUtilities.GetRelativePathOfSelectedItem(fileNode);
                    relativePath = relativePath.ReplaceWithAltDirectorySeparator();
                    if (!string.IsNullOrEmpty(relativePath))
                    {
                        // The node's on-disk path from Url is replaced using the relative path
                        // within the project.
                        FileReverter.RevertToOriginalFile(relativePath, fileNode.Url, fileNode.ProjectMgr.GetAutomationObject() as Project);
                    }

                    // After the revert, AvrFileNode items are passed to the document tracker for a
                    // check and refresh. Other FileNode types are reverted without that step.
                    if (fileNode is AvrFileNode)
                    {
                        DocumentTracker.Instance.CheckAndRefreshFileNode(fileNode as AvrFileNode);
                    }
                }

                return 0;
            }
            catch (Exception exp)
            {
                Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, string.Format(Resources.CouldNotRevertToOriginalSoftwareFrameworkFile, exp.Message), exp.InnerException);
                // This is the one method here that checks the static reporter for null before
                // using it.
                if (StatusReporter != null)
                {
                    StatusReporter.ReportStatus(errorDetails);
                }

                // The return convention matches the compare methods: 0 for done or nothing to do,
                // 1 when an exception occurred.
                return 1;
            }
        }
        /// <summary>
        /// This method initiates the reverting to software framework files.
        /// </summary>
        private static void BeginRevertToSoftwareFrameworkFiles()
        {
            var hierarchyNodes = ProjectUtilities.GetSelectedNodes();
            if (hierarchyNodes == null)
            {
                return;
            }

            System.Text.StringBuilder contentMessage = new System.Text.StringBuilder();
            contentMessage.AppendLine(Resources.SoftwareFrameworkFileRevertConfirmation);
            contentMessage.AppendLine();
            // The confirmation lists only AvrFileNode names, while the loop below reverts every
            // FileNode, so a file of another node type is reverted without being named in the
            // prompt.
            foreach (HierarchyNode item in hierarchyNodes)
            {
                AvrFileNode fileNode = item as AvrFileNode;
                if (fileNode != null)
                {
                    contentMessage.AppendLine(fileNode.FileName);
                }
            }

            // The default button is No (Button2), so pressing Enter cancels the revert.
            var result = MessageBox.Show(Win32Window.FromDteMainWindowHandle(), contentMessage.ToString(), Resources.SoftwareFrameworkFileRevertConfirmationTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button2);
            if (result == DialogResult.No)
            {
                return;
            }

            foreach (var hierarchyNode in hierarchyNodes)
            {
                var fileNode = hierarchyNode as FileNode;
                if (fileNode != null)
                {
                    // Each file is reverted on its own and reports its own failure, so one failing
                    // file does not stop the rest.
                    RevertToOriginalSoftwareFrameworkFile(fileNode);
                }
            }
        }

        /// <summary>
        /// Executes a sanity check in the specified custom distribution.
        /// </summary>
        public static void ValidateCustomDistribution(string customDistributionDir, out bool isValid)
        {
            // isValid becomes false only if at least one error task is collected.
            isValid = true;
            List<ErrorTask> listErrorTask = new List<ErrorTask>();

            try
            {
                // The cached content file is deleted before the sanity check runs, so a leftover
                // cache file is not present when the check starts.
                if (File.Exists(Path.Combine(customDistributionDir, "content.xml.cache")))
                {
                    File.Delete(Path.Combine(customDistributionDir, "content.xml.cache"));
                }

                List<string> errors = AsfExtensionManager.Instance.DoSanityCheckToExtension(customDistributionDir);
                // Each returned error string is wrapped in an exception and becomes one
                // error-category task.
                listErrorTask.AddRange(errors.Select(error => new ErrorTask(new Exception(error)) { ErrorCategory = TaskErrorCategory.Error }));
            }
            catch (Exception exception)
            {
                // A thrown exception yields a single task. Its Document is the descriptor path
                // extracted from the message, or an empty string when no path can be found.
                ErrorTask errorTask = new ErrorTask(exception) { ErrorCategory = TaskErrorCategory.Error };
                errorTask.Document = GetFilePathFromMessage(customDistributionDir, exception.Message).Trim();
                listErrorTask.Add(errorTask);
            }

            // The shared error list is cleared on every run, so the results of a successful
            // validation replace earlier errors.
            ErrorListManager.ClearErrorListProvider();
            if (listErrorTask.Count > 0)
            {
                isValid = false;
                ShowErrorWindow(listErrorTask);
            }
            else
            {
                // On success, nothing is written to the error list; a single line goes to the
                // General output pane instead.
                ShowMessageInOutputWindow("Custom Validation Succeeded");
            }
        }

        /// <summary>
        /// Initializes the task provider
        /// </summary>
        private void InitErrorListProvider()
        {
            // The provider is created from the constructor's service provider, given a display
            // name and a fixed GUID, and registered with ErrorListManager as the one provider that
            // all static calls write to.
            this._errorListProvider = new ErrorListProvider(this._serviceProvider);
            this._errorListProvider.ProviderName = "Custom Distribution Errors/Warnings";
            this._errorListProvider.ProviderGuid = new Guid("{3DCCF3E5-C9D4-4239-AB01-C3656348205C}");
            ErrorListManager.SetErrorListprovider(this._errorListProvider);
        }

        /// <summary>
        /// Shows the errors in ErrorList window.
        /// </summary>
        private static void ShowErrorWindow(List<ErrorTask> listErrorTask)
        {
            ErrorListManager.WriteVisualStudioErrorList(listErrorTask);
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                // After the tasks are written, the View.ErrorList command brings the window
                // forward. Without a DTE, the tasks are written but the window is not opened.
                dte.ExecuteCommand("View.ErrorList", string.Empty);
            }
        }

        /// <summary>
        /// Gets the content.xml file path from the exception message.
        /// </summary>
        /// <returns>Returns the content.xml file path.</returns>
        private static string GetFilePathFromMessage(string customDistributionDir, string msg)
        {
            // The path runs from the first occurrence of the directory to the end of the first
            // "asf.xml". For example, with message "Bad file C:\d\x\asf.xml" and directory "C:\d",
            // startIndex is 9 and "asf.xml" starts at 16, so the length is 16 - 9 + 7 = 14, which
            // gives "C:\d\x\asf.xml".
            int startIndex = msg.IndexOf(customDistributionDir);
            int endIndex = msg.IndexOf("asf.xml");
            if (startIndex >= 0 && endIndex > 0)
            {
                return msg.Substring(startIndex, endIndex - startIndex + "asf.xml".Length);
            }

            // When the message lacks either the directory or "asf.xml", an empty string is
            // returned, and the task then has no document.
            return string.Empty;
        }

        /// <summary>
        /// Validate current custom distribution
        /// </summary>
        private void ValidateCurrentCustomDistribution()
        {
            bool isValid;
            CustomDistroWindow customDistroWindow = new CustomDistroWindow();
            // The user picks the distribution each time; cancelling or choosing nothing ends the
            // command.
            string customDistributionDir = customDistroWindow.ChooseCustomDistribution();
            if (string.IsNullOrEmpty(customDistributionDir))
            {
                return;
            }

            // Validation runs on a thread-pool task, so the UI stays responsive.
            // FromCurrentSynchronizationContext captures the context of the calling UI thread, so
            // the continuation that closes the progress form runs there.
            Task.Factory.StartNew(() =>
            {
                ValidateCustomDistribution(customDistributionDir, out isValid);
            })
            .ContinueWith(
                (retstate) => { this.ProgressDialog("Validating Custom ASF Distribution...Please Wait...", false); },
                TaskScheduler.FromCurrentSynchronizationContext());
            // The progress form is requested after the task and its continuation have been set up.
            // The continuation closes the form stored in _progressHostForm by this call.
            this.ProgressDialog("Validating Custom ASF Distribution...Please Wait...", true);
        }

        /// <summary>
        /// Reloads the current custom distribution.
        /// </summary>
        private void ReloadCustomDistribution()
        {
            CustomDistroWindow customDistroWindow = new CustomDistroWindow();
            string customDistributionDir = customDistroWindow.ChooseCustomDistribution();
            if (string.IsNullOrEmpty(customDistributionDir))
            {
                return;
            }

            // Hands the chosen path to the overload that also reloads distributions during project
            // reload.
            this.ReloadCustomDistribution(customDistributionDir);
        }

        /// <summary>
        /// Reload the custom distribution based on the parameter value.
        /// </summary>
        private void ReloadCustomDistribution(string customDistributionPath)
        {
            Task.Factory.StartNew(() =>
            {
                // The distribution manager reloads the distribution from this path on a background
                // thread.
                AsfDistributionManager.Instance.ReloadCustomDistribution(customDistributionPath);
            })
            .ContinueWith(
                (retstate) =>
                {
                    this.ProgressDialog("Reloading Custom ASF Distribution...Please Wait...", false);
                    // The progress form is closed first, whatever the outcome. A fault is then
                    // reported using the innermost base exception rather than the aggregate.
                    if (retstate.IsFaulted)
                    {
                        Exception exp = retstate.Exception.GetBaseException();
                        Teltarex.Studio.Services.IStatus errorDetails = new Status(12000, StatusSeverity.Error, exp.Message, exp.InnerException);
                        StatusReporter.ReportStatus(errorDetails);
                    }
                },
                TaskScheduler.FromCurrentSynchronizationContext());
            this.ProgressDialog("Reloading Custom ASF Distribution...Please Wait...", true);
            // The cache is cleared for all custom distributions, not only this one, after the
            // progress call.
            ClearExmpleProjectInMemoryCacheForCustomDistribution();
        }

        /// <summary>
        /// Show progress control during custom distribution extension updation.
        /// </summary>
        /// <param name="progressText">The progress text.</param>
        private void ProgressDialog(string progressText, bool show)
        {
            if (System.Windows.Application.Current.Dispatcher != null)
            {
                if (show)
                {
                    // Each show creates a new control and host form with an indeterminate progress
                    // bar and overwrites _progressHostForm, which a later hide closes.
                    AsfWizardElements.ProgressControl progressControl = new AsfWizardElements.ProgressControl();
                    this._progressHostForm = new ProgressHostForm(progressControl);
                    this._progressHostForm.SetDteMainWindowAsOwner();
                    progressControl.SetStatusMessage(progressText);
                    progressControl.SetProgressStatusIndeterminate(true);
                    // Both show and close go through the WPF application dispatcher's Invoke. When
                    // there is no dispatcher, the method does nothing at all.
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(() => { this._progressHostForm.ShowModal(); }));
                }
                else
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                        new Action(() => { this._progressHostForm.Close(); }));
                }
            }
        }

        /// <summary>
        /// Shows the message in output window.
        /// </summary>
        /// <param name="message">The message.</param>
        private static void ShowMessageInOutputWindow(string message)
        {
            IVsOutputWindowPane pane = null;

            Guid generalPaneGuid = VSConstants.GUID_OutWindowGeneralPane;
            IVsOutputWindow output = Package.GetGlobalService(typeof(SVsOutputWindow)) as IVsOutputWindow;
            // The General pane is created visible (1) and is not cleared with the solution (0);
            // GetPane then fetches it for writing.
            output.CreatePane(ref generalPaneGuid, "General", 1, 0);
            output.GetPane(ref generalPaneGuid, out pane);
            if (pane != null)
            {
                pane.Activate(); // Brings this pane into view
                // The message and the newline are written with the thread-safe output call, so the
                // background validation task can write here.
                pane.OutputStringThreadSafe(message);
                pane.OutputStringThreadSafe("\n");
            }
        }

        /// <summary>
        /// Shows if the menu item for add file to custom distribution should be shown.
        /// </summary>
        private static bool CanShowAddFileToCustomDistribution()
        {
            // The checks run from cheapest to most specific: first the option setting, then
            // whether the first selected project uses a custom distribution, then the
            // per-distribution rules.
            if (IsCustomDistributionConfigured() == false)
            {
                return false;
            }

            if (IsCustomDistributionProject() == false)
            {
                return false;
            }

            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project != null)
            {
                var customDistros = project.GetProject().GetProjectFrameworkConfig().ExtensionsUsed;
                foreach (var distro in customDistros)
                {
                    var distribution = AsfDistributionManager.Instance.GetVersion(distro.Key, distro.Value.Version);
                    // Built-in distributions among the project's extensions are skipped.
                    if (distribution.IsCustomDistribution())
                    {
                        // The first custom distribution that allows adding files as links decides
                        // the answer; later distributions are not tried even if the selected
                        // folder maps into one of them.
                        if (CustomDistributionUtil.CanAddFilesAsLink(distribution, project))
                        {
                            // The item is shown only when a folder is selected and its path lies
                            // under that distribution's source directory inside the project.
                            return string.IsNullOrEmpty(GetCustomDistributionLocation(GetSelectedFolder(), distribution)) == false;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Adds the file to the custom distribution based on the selection.
        /// </summary>
        private static void AddFileToCustomDistribution()
        {
            Project project = ProjectUtilities.GetFirstSelectedProject();
            if (project == null)
            {
                return;
            }

            var customDistros = project.GetProject().GetCustomDistributionsForProject();
            AsfDistribution customDistro = null;
            // Exactly one custom distribution is used without asking. Zero or several make the
            // user choose a directory.
            if (customDistros.Count() == 1)
            {
                customDistro = customDistros.FirstOrDefault();
            }
            else
            {
                CustomDistroWindow customDistroWindow = new CustomDistroWindow();
                string customDistributionDir = customDistroWindow.ChooseCustomDistribution();
                if (string.IsNullOrEmpty(customDistributionDir))
                {
                    return;
                }

                var distributions = AsfDistributionManager.Instance.GetCustomDistributions();
                foreach (var distro in distributions)
                {
                    // The chosen directory is matched to a known custom distribution by base path,
                    // ignoring case. With no match, customDistro stays null and the command ends
                    // without action.
                    if (string.Compare(distro.BasePath, customDistributionDir, true) == 0)
                    {
                        customDistro = distro;
                        break;
                    }
                }
            }

            // The target is the first selected folder; without one, nothing is added.
            FolderNode folderNode = GetSelectedFolder();
            if ((customDistro != null) && (folderNode != null))
            {
                string destFolder = GetCustomDistributionLocation(folderNode, customDistro);
                if (string.IsNullOrEmpty(destFolder))
                {
                    return;
                }

                // The mapped location may not yet exist inside the distribution, so it is created
                // before the dialog opens there.
                if (Directory.Exists(destFolder) == false)
                {
                    Directory.CreateDirectory(destFolder);
                }

                // FilterIndex is 1-based, so 2 preselects "All files" rather than text files.
                SaveFileDialog dialog = new SaveFileDialog()
                {
                    Filter = "txt files (*.txt)|*.txt|All files (*.*)|*.*",
                    FilterIndex = 2,
                    InitialDirectory = destFolder
                };
             
                if (dialog.ShowModal() == System.Windows.Forms.DialogResult.OK)
                {
                    // OpenFile creates the chosen file (truncating it if it exists), and closing
                    // it at once leaves an empty file on disk before it is added.
                    dialog.OpenFile().Close();
                    // The new file is added to the project under the selected folder node through
                    // the project's ProjectNode.
                    ProjectUtilities.AddFileItemToTheProject(project.Object as ProjectNode, folderNode, dialog.FileName, true);
                }
            }
        }

        /// <summary>
        /// Gets the selected folder in solution explorer (if any selected).
        /// </summary>
        /// <returns>Folder Node if any selected or null.</returns>
        private static FolderNode GetSelectedFolder()
        {
            var selectedNodes = ProjectUtilities.GetSelectedNodes();
            if (selectedNodes != null)
            {
                foreach (var node in selectedNodes)
                {
                    // The first selected node named "Folder" is returned, so with several folders
                    // selected, the earlier one in the selection wins.
                    if (node.ItemNode.ItemName.Equals("Folder"))
                    {
                        return node as FolderNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the location in the custom distribution folder that corresponds to the selected folder node.
        /// </summary>
        /// <param name="folderNode">The folder node.</param>
        /// <param name="customDistro">The custom distro.</param>
        /// <returns>Valid location if found, string.Empty otherwise.</returns>
        private static string GetCustomDistributionLocation(FolderNode folderNode, AsfDistribution customDistro)
        {
            if (folderNode != null)
            {
                // The folder's path is matched against the project folder combined with the
                // distribution's source directory, with surrounding whitespace trimmed on both
                // sides.
                string left = Path.Combine(folderNode.ProjectMgr.ProjectFolder, customDistro.SrcDir).Trim();
                string right = folderNode.Url.Trim();
                // The match must be at position 0, so only folders inside that source directory
                // qualify; any other folder yields an empty string, which hides the menu item and
                // aborts the add.
                if (right.IndexOf(left, StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    // For example, with project folder "C:\p", SrcDir "src\ext" and folder Url
                    // "C:\p\src\ext\drivers\", the remainder is "drivers", giving
                    // BasePath\drivers. The source root itself leaves an empty remainder and maps
                    // to BasePath.
                    right = right.Replace(left, string.Empty).Trim('\\');
                    return Path.Combine(customDistro.BasePath, right);
                }
            }

            return string.Empty;
        }

        #endregion
    }
}
