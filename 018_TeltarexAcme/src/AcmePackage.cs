/*
 * Registers the extension package with the shell, wires its menu commands to handlers, and
 * connects option pages and tool windows. Initialize must run first: it gives the project helper
 * classes this package as their service provider, adds each command with an optional status
 * handler, copies option-page values into static settings, and hooks assembly resolution for the
 * embedded browser. Most status handlers look up the project behind the current selection and show
 * a command only when that project passes IsACMEProject. Three handlers compare or restore the
 * selected file against its copy in the project's archive. Most other commands route to one
 * dashboard tool window, whose close event is caught by WindowFrameNotifier so it can release its
 * browsers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Teltarex.Acme.ChromiumBrowser;
using Teltarex.Acme.DragDropFileManager;
using Teltarex.Acme.OptionsPage;
using Teltarex.Acme.ProjectConfig;
using Teltarex.Acme.Utils;
using Teltarex.Acme.Wizard.Pages.View;
using Teltarex.Acme.Wizard.Pages.ViewModel;
using CefSharp;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Acme.DataModel.Model;
using Acme.Utils;
using Acme.Utils.AcmeDebugStatus;
using Task = System.Threading.Tasks.Task;
using Application = System.Windows.Application;
using Thread = System.Threading.Thread;
using FileDialog = System.Windows.Forms.FileDialog;
using MessageBox = System.Windows.Forms.MessageBox;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

namespace Teltarex.Acme
{
    /// <summary>
    /// This is the class that implements the package exposed by this assembly.
    ///
    /// The minimum requirement for a class to be considered a valid package for Visual Studio
    /// is to implement the IVsPackage interface and register itself with the shell. This package uses
    /// the helper classes defined inside the Managed Package Framework (MPF) to do it: it derives from
    /// the Package class that provides the implementation of the IVsPackage interface and uses the
    /// registration attributes defined in the framework to register itself and its components with the shell.
    /// These attributes tell the pkgdef creation utility what data to put into .pkgdef file.
    ///
    /// To get loaded into VS, the package must be referred by &lt;Asset Type="Microsoft.VisualStudio.VsPackage" ...&gt; in .vsixmanifest file.
    /// </summary>
    [Guid("482e8dae-ac65-4591-b4b5-a2c9a306f590")]
    [ProvideOptionPage(typeof(FileCompareOptionsPage), "Teltarex Start", "File Compare", 0, 0, true)]
    [ProvideOptionPage(typeof(DoxygenOptionPage), "Teltarex Start", "Doxygen", 0, 0, true)]
    [ProvideOptionPage(typeof(ShowDebugInfoOptionsPage), "Teltarex Start", "Settings", 0, 0, true)]

    [ProvideAutoLoad("{ADFC4E64-0397-11D1-9F4E-00A0C911004F}")]
    [ProvideAutomationObject("Acme.Automation")]
    [ProvideMenuResource("Menus.ctmenu", 1)]
    [ProvideToolWindow(typeof(TeltarexStartToolWindow), Style = VsDockStyle.Tabbed, Transient = true)]
    [ProvideToolWindow(typeof(MCCToolWindow), Style = VsDockStyle.Tabbed, Transient = true)]
    [PackageRegistration(UseManagedResourcesOnly = true)]
    [InstalledProductRegistration("#110", "#112", "1.0", IconResourceID = 400)]
    public sealed class AcmePackage : Package
    {
        /// <summary>
        /// Filled in Initialize only when the menu command service was found, and handed to the
        /// drag-drop manager.
        /// </summary>
        private DTE _dte;
        /// <summary>
        /// Created once in Initialize from _dte and kept in a field so it lives as long as the
        /// package.
        /// </summary>
        private DragDropFileManager.DragDropFileManager _dragDropFileManager;
        /// <summary>
        /// Stays null until the dashboard window is first shown; after that the same notifier is
        /// kept, so the view helper is set on a frame only once.
        /// </summary>
        private WindowFrameNotifier _notifier;
        /// <summary>
        /// Default constructor of the package.
        /// Inside this method you can place any initialization code that does not require
        /// any Visual Studio service because at this point the package object is created but
        /// not sited yet inside Visual Studio environment. The place to do all the other
        /// initialization is the Initialize method.
        /// </summary>
        public AcmePackage()
        {


        }

        /////////////////////////////////////////////////////////////////////////////
        // Overriden Package Implementation

        #region Package Members

        /// <summary>
        /// Initialization of the package; this method is called right after the package is sited, so this is the place
        /// where you can put all the initialization code that rely on services provided by Visual Studio.
        /// </summary>
        protected override void Initialize()
        {
            // Must run before the GetService and GetDialogPage calls below, because they resolve
            // through the sited package.
            base.Initialize();

            // Set service provider for DteProjectUtils
            DteProjectUtils.SetServiceProvider(this);

            // Set service provider for AcmeProjectUtils
            AcmeProjectUtils.SetServiceProvider(this);

            // Add our command handlers for menu (commands must exist in the .vsct file)
            var mcs = GetService(typeof(IMenuCommandService)) as OleMenuCommandService;
            // Without the command service no command is registered, and _dte, the drag-drop
            // manager and the copied option settings stay unset; the assembly resolver below is
            // still hooked.
            if (null != mcs)
            {
                // Create the command for the menu item.
                CommandID menuCommandID = new CommandID(GuidList.guidAcmeCmdSet, 258);
                // Ids 258, 275, 273 and 274 all use ReconfigureProjectClickedBeforeQueryStatus,
                // which sets Visible and Enabled on each query; the Visible values given here only
                // apply until the shell first asks for status.
                var reconfigMenuItem = new OleMenuCommand(ReconfigureProjectClicked, menuCommandID);
                reconfigMenuItem.BeforeQueryStatus += ReconfigureProjectClickedBeforeQueryStatus;
                reconfigMenuItem.Text = $"Re-Configure {Global.ProductName} Project";
                reconfigMenuItem.Visible = false;
                mcs.AddCommand(reconfigMenuItem);

                // Lets the user pick an archive file and re-import it into the selected project
                // through UpdateProjectClicked.
                CommandID menuUpdateProjectFromAtzipCommandId = new CommandID(GuidList.guidAcmeCmdSet, 275);
                var updateMenuItem = new OleMenuCommand(UpdateProjectClicked, menuUpdateProjectFromAtzipCommandId);
                updateMenuItem.BeforeQueryStatus += ReconfigureProjectClickedBeforeQueryStatus;
                updateMenuItem.Text = $"Update {Global.ProductName} Project from Start file";
                updateMenuItem.Visible = false;
                mcs.AddCommand(updateMenuItem);

                // Create the command for the menu item.
                CommandID menuCommandIDForSolution = new CommandID(GuidList.guidAcmeCmdSet, 273);
                // Same click handler as id 258, so both open the dashboard on its Config route;
                // only the command id and the starting visibility differ.
                var projectLevelReconfigMenuItem = new OleMenuCommand(ReconfigureProjectClicked, menuCommandIDForSolution);
                projectLevelReconfigMenuItem.BeforeQueryStatus += ReconfigureProjectClickedBeforeQueryStatus;
                projectLevelReconfigMenuItem.Text = $"Re-Configure {Global.ProductName} Project";
                projectLevelReconfigMenuItem.Visible = true;
                mcs.AddCommand(projectLevelReconfigMenuItem);

                CommandID menuCommandIDForSolutionDoxyGen = new CommandID(GuidList.guidAcmeCmdSet, 274);
                // Searches the project folder for Doxygen configuration files and builds
                // documentation from them.
                OleMenuCommand doxygentMenuItem = new OleMenuCommand(DoxygenClicked, menuCommandIDForSolutionDoxyGen);
                doxygentMenuItem.BeforeQueryStatus += ReconfigureProjectClickedBeforeQueryStatus;
                doxygentMenuItem.Text = $"Build documentation for {Global.ProductName} Project";
                doxygentMenuItem.Visible = true;
                mcs.AddCommand(doxygentMenuItem);

                // The two snapshot commands have their own status handlers: viewing needs at least
                // one stored snapshot, while taking one needs readable pack info.
                CommandID viewSnapShotsCommand = new CommandID(GuidList.guidAcmeCmdSet, 263);
                var viewSnapshotsMenuItem = new OleMenuCommand(ViewSnapshotsClicked, viewSnapShotsCommand);
                viewSnapshotsMenuItem.BeforeQueryStatus+= ViewSnapshotsClickedBeforeQueryStatus;
                viewSnapshotsMenuItem.Text = "View Project Snapshots";
                viewSnapshotsMenuItem.Visible = false;
                mcs.AddCommand(viewSnapshotsMenuItem);

                CommandID takeSnapshotCommand = new CommandID(GuidList.guidAcmeCmdSet, 264);
                var takeSnapshotMenuItem = new OleMenuCommand(TakeSnapshotClicked, takeSnapshotCommand);
                takeSnapshotMenuItem.BeforeQueryStatus += TakeSnapshotClickedBeforeQueryStatus;
                takeSnapshotMenuItem.Text = "Take Snapshot";
                takeSnapshotMenuItem.Visible = false;
                mcs.AddCommand(takeSnapshotMenuItem);

                // Connecting context menu handler for project file.
                CommandID refreshStartProjectCmdId = new CommandID(GuidList.guidAcmeCmdSet, 259);
                // Its status handler is empty, so this command keeps whatever state it was created
                // with.
                var reImportGPDSCFileCmd = new OleMenuCommand(FileImportGpdscCallback, refreshStartProjectCmdId);
                reImportGPDSCFileCmd.BeforeQueryStatus += fileMenuItem_BeforeQueryStatus;
                reImportGPDSCFileCmd.Text = $"{Global.ProductName} Project";
                mcs.AddCommand(reImportGPDSCFileCmd);

                // +++++++++++ Main Menu : File->Teltarex Start +++++++++++
                // Connecting new teltarex start project command.
                CommandID newTeltarexStartInvoker = new CommandID(GuidList.guidAcmeCmdSet, 261);
                // Commands 261 and 262 get no status handler; they both open the dashboard, on
                // different routes.
                var newTeltarexStartProjectCmd = new OleMenuCommand(OnNewTeltarexStartProject, newTeltarexStartInvoker);
                mcs.AddCommand(newTeltarexStartProjectCmd);

                // Connecting Browse Teltarex Start command.
                CommandID browseExampleCmd = new CommandID(GuidList.guidAcmeCmdSet, 262);
                var browseTeltarexStartCmd = new OleMenuCommand(BrowseTeltarexStartCallback, browseExampleCmd);
                mcs.AddCommand(browseTeltarexStartCmd);

                // Compare current file  with atzip revision
                var fileRevisionCompareCommandId = new CommandID(GuidList.guidAcmeCmdSet, 265);
                // Compare and Revert share FileRevisionMenuBeforeQueryStatus, which shows them
                // only when the selected file has a matching entry in the project's archive.
                var fileRevisionCompareCommand = new OleMenuCommand(CompareFilesClicked, fileRevisionCompareCommandId);
                fileRevisionCompareCommand.BeforeQueryStatus += FileRevisionMenuBeforeQueryStatus;
                fileRevisionCompareCommand.Text = $"Compare Files";
                fileRevisionCompareCommand.Visible = false;

                mcs.AddCommand(fileRevisionCompareCommand);

                // Revert current file from the revision
                var fileRevisionRevertCommandId = new CommandID(GuidList.guidAcmeCmdSet, 272);
                var fileRevisionRevertCommand = new OleMenuCommand(RevertFileClicked, fileRevisionRevertCommandId);
                fileRevisionRevertCommand.BeforeQueryStatus += FileRevisionMenuBeforeQueryStatus;
                fileRevisionRevertCommand.Text = $"Revert Changes";
                fileRevisionRevertCommand.Visible = false;
                mcs.AddCommand(fileRevisionRevertCommand);

                // Fetched with GetGlobalService here, while GetFileRevisionsData asks this
                // package's GetService for the same DTE type.
                _dte = GetGlobalService(typeof(DTE)) as DTE;
                _dragDropFileManager = new DragDropFileManager.DragDropFileManager(_dte);
                // Option values are copied once at load; this class does not read them again, so
                // later edits on the option pages are not picked up here.
                UpdateAcmeDebugSettings();
            }

            // Add our command handlers for debug subscription for assemblies
            AppDomain currentDomain = AppDomain.CurrentDomain;
            // Hooked outside the command-service check, so browser assemblies can be resolved even
            // when no command was registered.
            currentDomain.AssemblyResolve += OnAppDomainAssemblyResolve;
        }

        protected override int QueryClose(out bool canClose)
        {
            // The browser runtime is shut down before base.QueryClose is asked, and it happens
            // whatever canClose the base then returns.
            Cef.Shutdown();
            return base.QueryClose(out canClose);
        }

        #endregion

        // Connecting menu for AcmePackage project
        private void fileMenuItem_BeforeQueryStatus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Recomputed on every status query: the command is visible and enabled only when the
        /// project containing the selected item passes IsACMEProject and ProjectSettingsManager
        /// returns non-null pack info for it.
        /// </summary>
        private void ReconfigureProjectClickedBeforeQueryStatus(object sender, EventArgs e)
        {
            var menuCmd = sender as MenuCommand;
            // The GUID check keeps the handler from touching commands outside this package's
            // command set.
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                bool isVisible = false;
                var acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
                if (acmeProject != null)
                {
                    if (acmeProject.IsACMEProject())
                    {
                        var projectSettingsMgr = new ProjectSettingsManager();
                        CmsisPackInfo projectCurrentPack = projectSettingsMgr.ReadCurrentProjectCmsisPackInfo(acmeProject);
                        isVisible = projectCurrentPack != null;
                    }
                }
                menuCmd.Visible = isVisible;
                menuCmd.Enabled = isVisible;
            }
        }

        /// <summary>
        /// Enables the command only when the configuration file built by GetAcmeConfigFilePath
        /// exists on disk.
        /// </summary>
        private void RelaunchUrl_BeforeQueryStatus(object sender, EventArgs e)
        {
            var menuCmd = sender as MenuCommand;
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                string configFilePath = GetAcmeConfigFilePath();
                menuCmd.Enabled = File.Exists(configFilePath);
            }
        }

        /// <summary>
        /// Returns a new automation object each time the name registered by ProvideAutomationObject
        /// is asked for; any other name falls through to the base class.
        /// </summary>
        protected override object GetAutomationObject(string name)
        {
            switch (name)
            {
                case "Acme.Automation":
                    return new Automation.AcmeAutomation();
                default:
                    return base.GetAutomationObject(name);
            }
        }

        #region Generated code Handlers 

        // ******* Main Menu : File->Teltarex Start
        // New Teltarex Start Project 
        private void OnNewTeltarexStartProject(object sender, EventArgs e)
        {
            // Any exception from showing the window, including the NotSupportedException raised
            // when the frame cannot be created, is caught and dropped, so the command then does
            // nothing visible.
            try
            {
                ShowAcmeDashboardToolWindow(TeltarexStartRoute.Project);
            }
            catch (Exception)
            {
                 
            }
        }

        // Browse for Teltarex Start Projects
        private void BrowseTeltarexStartCallback(object sender, EventArgs e)
        {
            try
            {
                ShowAcmeDashboardToolWindow(TeltarexStartRoute.Examples);

            }
            catch (Exception)
            {
                
            }
        }

        // Compare Files and Revert Changes menu items status
        private void FileRevisionMenuBeforeQueryStatus(object sender, EventArgs e)
        {
            var menuCmd = sender as MenuCommand;
            var dte = GetGlobalService(typeof(DTE)) as DTE2;

            // With nothing selected the handler leaves Visible and Enabled unchanged, so the
            // starting false values from Initialize hold.
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet &&
                dte?.SelectedItems != null && dte.SelectedItems.Count > 0)
            {
                string _;
                var acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
                // extract is false so a status query only lists archive entries and writes no temp
                // file; the two discarded out values are not used.
                var archiveFileNames = GetFileRevisionsData(out _, out _, out var relativePath, false);
                // A null list, returned when no matching project or no selection exists, hides
                // both commands; otherwise the selected file's relative path must be one of the
                // entry names.
                var menuVisible = archiveFileNames!= null && archiveFileNames.Contains(relativePath);
                menuCmd.Visible = menuVisible;
                menuCmd.Enabled = menuVisible;
            }
        }

        // Compare Files menu item callback
        private void CompareFilesClicked(object sender, EventArgs e)
        {
            var menuCmd = sender as MenuCommand;
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                // Extracts the archived copy into the temp folder; relativePath is not needed
                // after that.
                GetFileRevisionsData(out var sourceFile, out var fileToBeCompared, out var relativePath);
                if (string.IsNullOrEmpty(sourceFile) || string.IsNullOrEmpty(fileToBeCompared))
                    return;
                // The extracted archive copy goes first and the working file second, followed by
                // the fixed argument "/wl".
                FileComparer.CompareFiles(fileToBeCompared, sourceFile, "/wl");
            }
        }

        /// <summary>
        /// Restores the selected working file from the archived copy extracted by
        /// GetFileRevisionsData.
        /// </summary>
        private void RevertFileClicked(object sender, EventArgs e)
        {
            var menuCmd = sender as MenuCommand;
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                GetFileRevisionsData(out var sourceFile, out var fileToBeCompared, out var relativePath);
                if (string.IsNullOrEmpty(sourceFile) || string.IsNullOrEmpty(fileToBeCompared))
                    return;
                try
                {
                    // The copy is read line by line and written back with File.WriteAllLines,
                    // which ends every line with Environment.NewLine, so original line endings are
                    // replaced and a final newline is always present.
                    var list = new List<string>();
                    using (var sr = new StreamReader(new FileStream(fileToBeCompared, FileMode.Open, FileAccess.Read)))
                    {
                        string line;
                        while ((line = sr.ReadLine()) != null)
                        {
                            list.Add(line);
                        }
                    }

                    File.WriteAllLines(sourceFile, list);
                }
                catch{}
            }
        }

        /// <summary>
        /// Finds the first selected item's file, computes its path relative to the project folder,
        /// and, when extract is true and the archive has a matching entry, extracts that entry to
        /// the temp folder. Returns the archive's entry names, or null when there is no selection
        /// or the project fails IsACMEProject. All three out values start empty and stay empty on
        /// any path that does not reach them.
        /// </summary>
        private IReadOnlyCollection<string> GetFileRevisionsData(out string sourceFile, out string extFile, out string relativePath, bool extract = true)
        {
            extFile = string.Empty;
            sourceFile = string.Empty;
            relativePath = string.Empty;
            var dte = GetService(typeof(DTE)) as DTE2;
            var acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
            if (acmeProject != null && acmeProject.IsACMEProject()
                       && dte?.SelectedItems != null && dte.SelectedItems.Count > 0)
            {
                // DTE collections are 1-based: Item(1) is the first selected item and FileNames[1]
                // is its first file path; any further selected items are ignored.
                var selElement = dte.SelectedItems.Item(1);
                sourceFile = selElement.ProjectItem.FileNames[1];
                var atzipFilePath = acmeProject.GetAtzipFilePath();
                // The names are listed before the existence checks below and are returned even
                // when those checks fail.
                var archiveFileNames = Utilities.GetFileNames(atzipFilePath);
                if (!string.IsNullOrEmpty(atzipFilePath) && File.Exists(atzipFilePath) && archiveFileNames != null && archiveFileNames.Any())
                {
                    // Archive entries are keyed by path relative to the project folder. The
                    // trailing backslash makes MakeRelativeUri treat the folder as a directory;
                    // for project C:\p\a.cproj and file C:\p\src\main.c this gives "src/main.c",
                    // with forward slashes.
                    relativePath = Uri.UnescapeDataString(
                        new Uri(Path.GetDirectoryName(acmeProject.Project.FullName) + "\\")
                            .MakeRelativeUri(new Uri(sourceFile)).ToString());
                    // The relative path must equal an entry name exactly, forward slashes
                    // included, before anything is extracted.
                    if (archiveFileNames.Contains(relativePath))
                    {
                        if (extract)
                            extFile = Utilities.ExtractSingleFile(atzipFilePath, Path.GetTempPath(), relativePath);
                    }
                }

                return archiveFileNames;
            }
            return null;
        }

        // Take Snapshot menu
        private void TakeSnapshotClickedBeforeQueryStatus(object sender, EventArgs e)
        {
            // Unlike the reconfigure status, this uses the selected project itself rather than the
            // project containing the selected item; the pack-info rule is the same.
            var menuCmd = sender as MenuCommand;
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                bool isVisible = false;
                var acmeProject = AcmeProjectUtils.GetSelectedProject();
                if (acmeProject != null)
                {
                    if (acmeProject.IsACMEProject())
                    {
                        var projectSettingsMgr = new ProjectSettingsManager();
                        CmsisPackInfo projectCurrentPack = projectSettingsMgr.ReadCurrentProjectCmsisPackInfo(acmeProject);
                        isVisible = projectCurrentPack != null;
                    }
                }
                menuCmd.Visible = isVisible;
                menuCmd.Enabled = isVisible;
            }
             
        }

        // Take Snapshot
        private void TakeSnapshotClicked(object sender, EventArgs e)
        {
            // Takes a snapshot under a name the user confirms; the dialog starts with a suggestion
            // from ProjectVersionController, and cancelling returns without a snapshot.
            var acmeProject = AcmeProjectUtils.GetSelectedProject();
            if (acmeProject != null)
            {
                if (acmeProject.IsACMEProject())
                {
                    var dialog = new NameEditorDialog("Project Snapshot Name", ProjectVersionController.GetNextFileNameSuggestion(acmeProject));
                    dialog.ShowModal();
                    if(!dialog.IsOk) return;
                    string versionName = dialog.EditedName;
                    ProjectVersionController.TakeSnapshotOfCurrentState(acmeProject, versionName);
                }
            }
        }

        // View previous snapshots
        private void ViewSnapshotsClickedBeforeQueryStatus(object sender, EventArgs e)
        {
            // Visible and enabled only when the selected project has at least one snapshot; a null
            // or empty list hides the command.
            var menuCmd = sender as MenuCommand;
            if (menuCmd != null && menuCmd.CommandID.Guid == GuidList.guidAcmeCmdSet)
            {
                bool isVisible = false;
                var acmeProject = AcmeProjectUtils.GetSelectedProject();
                if (acmeProject != null)
                {
                    if (acmeProject.IsACMEProject())
                    {
                        var snapShots = ProjectVersionController.GetAvailableSnapShots(acmeProject);
                        isVisible = snapShots != null && snapShots.Any();
                    }
                }
                menuCmd.Visible = isVisible;
                menuCmd.Enabled = isVisible;
            }

        }

        private void ViewSnapshotsClicked(object sender, EventArgs e)
        {
            var acmeProject = AcmeProjectUtils.GetSelectedProject();
            if (acmeProject != null)
            {
                if (acmeProject.IsACMEProject())
                {
                    // The list is read again at click time rather than reused from the status
                    // query.
                    var snapShots = ProjectVersionController.GetAvailableSnapShots(acmeProject);
                    var vm = new LoadSnapshotsViewModel(snapShots, acmeProject);
                    vm.ShowSnapShotsWindow();
                }
            }
        }

        // Reconfigure project menu.
        private void ReconfigureProjectClicked(object sender, EventArgs e)
        {
            try
            {
                // Opens the dashboard on its Config route; a window open on another route is
                // closed first by ShowAcmeDashboardToolWindow.
                ShowAcmeDashboardToolWindow(TeltarexStartRoute.Config);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Reads the project's current pack info, asks for an archive file, and then queues the
        /// import on the WPF dispatcher.
        /// </summary>
        private void UpdateProjectClicked(object sender, EventArgs e)
        {
            try
            {
                var _acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
                var projectSettingsInstance = new ProjectSettingsManager();
                // Read before the file dialog opens; a null result selects the path below that
                // shows the project configuration window.
                CmsisPackInfo _oldCmsisPackInfo = projectSettingsInstance.ReadCurrentProjectCmsisPackInfo(_acmeProject);
                using (OpenFileDialog fileDialog = new OpenFileDialog())
                {
                    fileDialog.Filter = "File Compare Application (*.atzip)|*.atzip|All Files (*.*)|*.*";
                    if (fileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string targetFile = fileDialog.FileName;
                        // A cancelled dialog, an empty name or a missing file ends the handler
                        // with no change.
                        if (string.IsNullOrEmpty(targetFile) || !File.Exists(targetFile)) return;
                        Application app = Application.Current;
                        // With no WPF Application the import is never queued.
                        if (app != null)
                        {
                            // BeginInvoke queues the lambda and returns at once, so exceptions
                            // thrown inside it occur later on the dispatcher and are not caught by
                            // the catch below.
                            app.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // configChanged is true when the project already had pack info:
                                // the import model then gets no project-detail model and runs
                                // directly. When it is false, the configuration window is shown
                                // first and Cancel stops the import.
                                bool configChanged = _oldCmsisPackInfo != null;
                                CmsisPackInfo newCmsisPackInfo = new CmsisPackInfo { CmisPackZipFilePath = targetFile };
                                var _projectDetailViewModel = new ProjectInfoViewModel(false);
                                ImportGpdscPackageWindowViewModel importGpdscVm =
                                    new ImportGpdscPackageWindowViewModel(newCmsisPackInfo, _oldCmsisPackInfo, configChanged, configChanged? null :_projectDetailViewModel, _acmeProject);

                                _projectDetailViewModel.ProjectName = newCmsisPackInfo.Name;
                                if (!configChanged)
                                {
                                    _projectDetailViewModel.ShowProjectConfigurationWindow(importGpdscVm);
                                    if (_projectDetailViewModel.DialogResult == DialogResult.Cancel)
                                        return;
                                }

                                // Runs the import model's OK command with a null parameter, as if
                                // the user had pressed OK.
                                importGpdscVm.OkButtonClickCmd.Execute(null);
                            }));
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Looks recursively under the project folder for files named doxyfile.doxygen and passes
        /// every match, possibly none, to RunDoxygen.Build. Any exception, for example when no
        /// project is found, is caught and dropped.
        /// </summary>
        private void DoxygenClicked(object sender, EventArgs e)
        {
            try
            {
                var _acmeProject = AcmeProjectUtils.GetProjectContainingSelectedItem();
                var dir = Path.GetDirectoryName(_acmeProject.FullName);
                DirectoryInfo d = new DirectoryInfo(dir);
                FileInfo[] doxygenFile = d.GetFiles("doxyfile.doxygen", SearchOption.AllDirectories);
                RunDoxygen doxyGen = new RunDoxygen();
                doxyGen.Build(doxygenFile);
            }
            catch (Exception)
            {

            }
        }

        // Import .gpdsc command
        private void FileImportGpdscCallback(object sender, EventArgs e)
        {
            try
            {
                // Errors from starting the importer UI are caught and dropped.
                AcmeImporterInvoker.InvokeAcmeImporterHostUi();
            }
            catch (Exception)
            {
                
            }
        }
         
        #endregion

        /// <summary>
        /// Builds &lt;project folder&gt;\&lt;lower-case product name&gt;\&lt;lower-case product
        /// name without spaces&gt;config; for a product name "Foo Bar" that is "foo
        /// bar\foobarconfig" under the project folder.
        /// </summary>
        private string GetAcmeConfigFilePath()
        {
            var acmeProject = AcmeProjectUtils.GetSelectedProject();
            string folderName = Path.GetDirectoryName(acmeProject.FullName);
            return Path.Combine(folderName, Global.ProductName.ToLower(),
                Global.ProductName.RemoveWhiteSpaces().ToLower() + "config");
        }

        private void UpdateAcmeDebugSettings()
        {

            // Each option page is read only if GetDialogPage returns it; a missing page leaves the
            // matching static settings as they were.
            var dialogPage = GetDialogPage(typeof(ShowDebugInfoOptionsPage)) as ShowDebugInfoOptionsPage;
            if (dialogPage != null)
            {
                AcmeDebugStatusSettings.ShowDebugStatus = dialogPage.ShowConditionResolveStatus;
                AcmeDebugStatusSettings.ShowMinimalInfo = dialogPage.LogVerbosity == LogVerbosity.Minimal;
                string backend = dialogPage.TeltarexStartBackURL;
                // An empty URL falls back to the built-in default; otherwise trailing '/'
                // characters are removed, so "a/b//" becomes "a/b".
                AcmeDebugStatusSettings.TeltarexStartBackendURL = string.IsNullOrEmpty(backend) ? "https://start.teltarex.com" : backend.TrimEnd('/');
                string frontEnd = dialogPage.TeltarexStartFrontURL;
                AcmeDebugStatusSettings.TeltarexStartFrontendURL = string.IsNullOrEmpty(frontEnd) ? "https://start.teltarex.com" : frontEnd.TrimEnd('/');
                // StartBrowser is always set to 0, whatever the option page holds.
                AcmeDebugStatusSettings.StartBrowser = 0;
                AcmeDebugStatusSettings.ZoomLevel = dialogPage.ZoomLevel;
                AcmeDebugStatusSettings.NumberOfAtzipRevisionsToKeep = dialogPage.NumberOfAtzipRevisionsToKeep;
            }

            var fileCompareDialogPage = GetDialogPage(typeof(FileCompareOptionsPage)) as FileCompareOptionsPage;
            if (fileCompareDialogPage != null)
            {
                FileComparerSettings.FileCompareApplicationPath = fileCompareDialogPage.FileCompareApplicationPath;
                FileComparerSettings.FileCompareCommandLineArgs = fileCompareDialogPage.FileCompareCommandLineArgs;
            }

            var doxygenDialogPage = GetDialogPage(typeof(DoxygenOptionPage)) as DoxygenOptionPage;
            if (doxygenDialogPage != null)
            {
                DoxygenSettings.DoxygenApplicationPath = doxygenDialogPage.DoxygenApplicationPath;
            }

        }

        /// <summary>
        /// Only one dashboard window exists (instance 0). If it was last opened on a different
        /// route it is closed first, so going from Examples to Config rebuilds it, while the same
        /// route just shows it again; None means no route has been set yet.
        /// </summary>
        private void ShowAcmeDashboardToolWindow(TeltarexStartRoute route)
        {
            if (TeltarexStartHostViewModel.Route != TeltarexStartRoute.None && TeltarexStartHostViewModel.Route != route)
                TeltarexStartHostViewModel.CloseToolWindow();
            TeltarexStartHostViewModel.Route = route;
            ToolWindowPane window = FindToolWindow(typeof(TeltarexStartToolWindow), 0, true);
            if (window == null || window.Frame == null)
                throw new NotSupportedException("Could not create toolwindow");
            IVsWindowFrame frame = (IVsWindowFrame)window.Frame;
            // The notifier is created for the first frame seen and kept, so the view helper is set
            // only once per package lifetime.
            if (frame != null && _notifier == null)
            {
                _notifier = new WindowFrameNotifier(frame);
                frame.SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, _notifier);
            }
            // A failing HRESULT from Show becomes an exception, which the calling command handlers
            // catch.
            ErrorHandler.ThrowOnFailure(frame.Show());
        }

        /// <summary>
        /// Requested assembly names are matched against these entries by substring in list order,
        /// so the longer names must stay ahead of "CefSharp", which is a substring of every
        /// CefSharp name.
        /// </summary>
        private readonly List<string> _cefSharpAssemblies = new List<string>()
        {
            "CefSharp.Wpf",
            "CefSharp.BrowserSubprocess.Core",
            "CefSharp.Core",
            "CefSharp",
            "d3dcompiler_43",
            "d3dcompiler_47",
            "libcef",
            "libEGL",
            "libGLESv2",
            "widevinecdmadapter"
        };

        /// <summary>
        /// Resolves browser assemblies from the folder of this extension's own assembly. Example:
        /// "CefSharp.Core, Version=…" fails against the first two entries, matches "CefSharp.Core",
        /// and loads CefSharp.Core.dll if that file exists. Names containing "resources" (satellite
        /// resource requests) are never matched.
        /// </summary>
        private Assembly OnAppDomainAssemblyResolve(object sender, ResolveEventArgs args)
        {

            Assembly asm = null;
            string targetDllName = "";
            var matchName =
                _cefSharpAssemblies.FirstOrDefault(x => args.Name.Contains(x) && !args.Name.Contains("resources"));
            if (!string.IsNullOrEmpty(matchName))
            {
                targetDllName = matchName + ".dll";
            }
             
            // With no match targetDllName stays empty, so the combined path is the folder itself;
            // File.Exists is false for a folder, and null is returned so other resolvers can try.
            string fileName = new List<string>()
            {
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                targetDllName
            }
                .Aggregate(Path.Combine);
            if (File.Exists(fileName))
            {
                asm = Assembly.LoadFrom(fileName);
            }
            return asm;
        }
    }

    /// <summary>
    /// Attached to the dashboard frame as its view helper; only OnClose does any work, and every
    /// callback returns 0 (S_OK).
    /// </summary>
    public class WindowFrameNotifier : IVsWindowFrameNotify2, IVsWindowFrameNotify
    {
        private IVsWindowFrame _frame;

        public WindowFrameNotifier(IVsWindowFrame frame)
        {
            _frame = frame;
        }

        public int OnClose(ref uint pgrfSaveOptions)
        {
            object toolWindow;
            // The frame's DocView property holds the pane object, which is expected to be the
            // dashboard tool window.
            _frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out toolWindow);
            if (toolWindow != null)
            {
                var atzipToolWindow = toolWindow as TeltarexStartToolWindow;
                if (atzipToolWindow != null)
                {
                    var teltarexStartHost = atzipToolWindow.Content as TeltarexStartHost;
                    if (teltarexStartHost != null)
                    {
                       var viewModel = teltarexStartHost.DataContext as TeltarexStartHostViewModel;
                       // Releases the browsers held by the dashboard view model before the frame
                       // closes; any step that does not yield the expected type is skipped.
                       viewModel?.CleanupBrowsers();
                    }
                }
            }
            // Returning S_OK without changing pgrfSaveOptions lets the close go on as requested.
            return 0;
        }

        public int OnShow(int fShow)
        {
            return 0;
        }

        public int OnMove()
        {
            return 0;
        }

        public int OnSize()
        {
            return 0;
        }

        public int OnDockableChange(int fDockable)
        {
            return 0;
        }
    }

    /// <summary>
    /// Loads an XML file once and checks a backend version string against the maximum version
    /// stored in it.
    /// </summary>
    public class VersionCompactabilityChecker
    {
        private XElement _root;

        public VersionCompactabilityChecker(string filePath)
        {
            // XElement.Load throws here, in the constructor, if the file is missing or not
            // well-formed XML.
            _root = XElement.Load(filePath);
        }

        public bool IsCompatibleVersion(string atzipBackendVersion)
        {
            // Both strings must parse as System.Version with two to four numeric parts, so "2"
            // alone throws. An undefined part counts as lower than 0, so "2.1" is below "2.1.0"
            // and passes, while "2.2" against "2.1.9" fails.
            var version1 = new Version(atzipBackendVersion);
            var version2 = new Version(GetExtensionSupportedVersion());
            return version1 <= version2;
        }

        private string GetExtensionSupportedVersion()
        {
            // Reads the MaxVersion attribute of the root's TeltarexStartBackend child; if either
            // one is absent this throws NullReferenceException.
            return _root.Element("TeltarexStartBackend").Attribute("MaxVersion").Value;
        }
    }
}
