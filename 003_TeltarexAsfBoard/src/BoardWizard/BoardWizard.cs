/*
 * Runs a two-page wizard that lets the user pick a board template for an existing project and then
 * changes the project's board files to match. The first page edits a shared BoardInfoViewModel and
 * the summary page reads from it. On finish, the chosen template id goes to AddBoardToProject on a
 * background task while the UI thread shows a wait cursor. AddBoardToProject chooses between doing
 * nothing, removing the current board, or replacing it, and both removal and addition go through
 * one ExampleProjectTemplateCreator cached in static fields per project. UI work such as warning
 * dialogs, post-project actions and listener notification is sent back to the WPF dispatcher with
 * Invoke.
 */
using Teltarex.Asf_Board.BoardWizard.View;
using Teltarex.Asf_Board.BoardWizard.ViewModel;
using Teltarex.Studio.UI.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase;
using Teltarex.VsIde.AvrStudio.Asf.ActionBase.ActionInfo.Remove;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.Globals;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectGeneration;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.PostProjectAction;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using EnvDTE;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application = System.Windows.Application;

namespace Teltarex.Asf_Board.BoardWizard
{
    public class BoardWizard : TeltarexWizard
    {
        /// <summary>
        /// Both pages are built once in the constructor and returned by Pages in this order.
        /// </summary>
        private readonly List<TeltarexWizardPage> _pages = new List<TeltarexWizardPage>();
        private readonly Project _project;
        /// <summary>
        /// Both pages share this view model, so the summary page shows whatever the board page
        /// selected; OnWizardFinished reads SelectedTemplate from it.
        /// </summary>
        private readonly BoardInfoViewModel _boardInfoViewModel;
        /// <summary>
        /// When true, choosing any board other than the removal entry asks the user for
        /// confirmation first.
        /// </summary>
        private bool _showWarning;
        /// <summary>
        /// This static cache is shared by every wizard instance and every static helper here; it is
        /// paired with the project field below so a cached creator is only reused for the same
        /// project.
        /// </summary>
        private static ExampleProjectTemplateCreator _exampleProjectTemplateCreator = null;
        private static Project _exampleProjectTemplateCreatorProject;

        public BoardWizard(Project project, bool showWarning)
        {
            _project = project;
            _showWarning = showWarning;
            // Clearing the cache makes the first board operation after opening the wizard build a
            // fresh creator from the project's current ASF version and device, even for the same
            // project.
            _exampleProjectTemplateCreator = null;
            // The template list is collected once here, from all distributions, for the project's
            // device.
            _boardInfoViewModel = new BoardInfoViewModel(project, GetBoardProjectTemplates(_project));
            _pages.Add(new TeltarexWizardPage(new BoardView(), _boardInfoViewModel));
            _pages.Add(new TeltarexWizardPage(new ModuleSelectionSummaryControl(), new BoardSummaryInfoViewModel(_boardInfoViewModel)));
        }

        /// <summary>
        /// Returns true when at least one distribution offers a board template for the project's
        /// device; the templates are copied into a list only to count them.
        /// </summary>
        public static bool ProjectDeviceHasBoards(Project project)
        {
            var boardProjectTemplates = new List<ProjectTemplateData>();
            boardProjectTemplates.AddRange(BoardWizard.GetBoardProjectTemplates(project));

            return boardProjectTemplates.Count > 0;
        }

        /// <summary>
        /// Joins the board templates of every distribution for the project's device name, in
        /// distribution order. No distributions or no matches gives an empty list, and a template
        /// offered by two distributions appears twice.
        /// </summary>
        public static IEnumerable<ProjectTemplateData> GetBoardProjectTemplates(EnvDTE.Project project)
        {
            var distributions = project.GetProject().GetDistributionsForProject();
            var boardProjectTemplates = new List<ProjectTemplateData>();
            var deviceName = project.GetDeviceName();
            foreach (var distribution in distributions)
            {
                boardProjectTemplates.AddRange(distribution.GetBoardTemplatesForDevice(deviceName));
            }
            return boardProjectTemplates;
        }

        /// <summary>
        /// The removal entry "NONE - Remove Board" skips the warning. For any other board, when
        /// warnings are enabled, a declined dialog ends the method here with no change.
        /// </summary>
        public override void OnWizardFinished()
        {
            bool operationConfirmed = true;
            if (_showWarning && _boardInfoViewModel.SelectedTemplate.BoardTemplate.Id != "NONE - Remove Board")
            {
                View.BoardWarning boardWarning = new View.BoardWarning();
                operationConfirmed  = boardWarning.CreateWarningWindow(Resources.AddBoardTitle, Resources.AddBoardWarning);
            }
            if (operationConfirmed)
            {
                // The board change runs off the UI thread. The continuation is scheduled on the UI
                // synchronization context captured here, so it can reset the cursor and show a
                // message box, and it reports the innermost exception of a faulted task.
                Task.Factory.StartNew(() => AddBoardToProject(_project, _boardInfoViewModel.SelectedTemplate.BoardTemplate.Id)
                                    ).ContinueWith((Task retstate) =>
                                    {
                                        ChangeCursorToArrow();
                                        if (retstate.IsFaulted && retstate.Exception != null)
                                        {
                                            System.Windows.MessageBox.Show(retstate.Exception.GetBaseException().Message, Title);
                                        }
                                    }, TaskScheduler.FromCurrentSynchronizationContext());
                // The cursor is set after the task starts, but the continuation is posted to this
                // thread's context, so it can only run after this handler returns and then
                // restores the arrow.
                System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Wait;
            }
        }
      
        private void ChangeCursorToArrow()
        {
            System.Windows.Application.Current.MainWindow.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// There are four cases. Same board already installed: nothing happens. User declines the
        /// modified-files warning: nothing happens. Removal entry chosen: the board is removed and
        /// the listener notified. Any other id: the old board is removed, then the new one added.
        /// With no existing board, the id is added directly. Example: board A is installed and B is
        /// chosen, giving RemoveBoard(A), AddBoard(B) and one notification.
        /// </summary>
        public static void AddBoardToProject(Project project, string boardTemplateId)
        {
            string existingBoardId;
            if (project.GetProject().IsBoardTemplateProject(out existingBoardId))
            {
                if (existingBoardId.Equals(boardTemplateId))
                {
                    return;
                }

                // The helper returns false only when the user dismisses the warning that lists
                // modified board files; the board is then left untouched.
                if (!IsAnyBoardFileModified(project, existingBoardId))
                {
                    return;
                }

                if (boardTemplateId == "NONE - Remove Board")
                {
                    RemoveBoard(project, existingBoardId);
                    if (Application.Current.Dispatcher != null)
                    {
                        // This runs synchronously on the UI thread because the method normally
                        // runs on the background task started by OnWizardFinished; it is skipped
                        // when no dispatcher exists.
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            AsfWizardEventListener.Instance.OnBoardModulesAdded(project.GetProject());
                        });
                    }
                    return;
                }

                // After the old board's files are removed, control falls through to add the new
                // board.
                BoardWizard.RemoveBoard(project, existingBoardId);
            }
            BoardWizard.AddBoard(project, boardTemplateId);
            if (Application.Current.Dispatcher != null)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    AsfWizardEventListener.Instance.OnBoardModulesAdded(project.GetProject());
                });
            }         
        }

        /// <summary>
        /// Returns true when the change may go ahead: no modified file belongs to the existing
        /// board, or the user confirms the warning window. It also returns true when there is no
        /// dispatcher to show the window.
        /// </summary>
        private static bool IsAnyBoardFileModified(Project project, string existingBoardId)
        {
            var noBoardFilesModified = true;
            // Only delete actions of the existing board's template count, and their Path values
            // are compared with project-relative paths below. The query is lazy, so it is
            // evaluated again for each modified node.
            var boardActions = BoardWizard.GetExampleProjectTemplateCreator(project).GetExampleProjectTemplateActions(existingBoardId, false).Where(deleteInfo => deleteInfo is DeleteActionInfo);

            // Only files under the root ASF folder are checked; modified files elsewhere in the
            // project never trigger the warning.
            var boardFolderNode = ((AvrProjectNode)project.Object).FindChild(ProjectUtilities.GetRootAsfFolder());
            var fileNodeItems = ProjectUtilities.GetListOfFileNodeFromSelectedNode(boardFolderNode);
            var modifiedNodeItems = ProjectUtilities.GetListOfModifiedFileNodes(fileNodeItems);

            if (modifiedNodeItems.Count != 0)
            {
                var listOfBoardFileModified = new List<Microsoft.VisualStudio.Project.HierarchyNode>();
                foreach (var hierarchyNode in modifiedNodeItems)
                {
                    // Example: a modified node whose path below the ASF root equals a
                    // DeleteActionInfo Path is listed once, because the break stops after the
                    // first matching action.
                    string nodePathWithoutAsfRoot = ProjectUtilities.GetRelativePathOfSelectedItem(hierarchyNode);
                    foreach (var boardFile in boardActions)
                    {
                        if (((DeleteActionInfo)boardFile).Path.Equals(nodePathWithoutAsfRoot))
                        {
                            listOfBoardFileModified.Add(hierarchyNode);
                            break;
                        }
                    }
                }

                if (listOfBoardFileModified.Count != 0)
                {
                    if (Application.Current.Dispatcher != null)
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            var window = new ASFVersionUpgradeWarningWindow(listOfBoardFileModified);
                            const string windowTitle = "Board Wizard Warning";
                            const string proceedButtonText = " Continue";
                            const string infoTextHeader = "Continue";
                            window.UpdateWarningWindowMessageContent(windowTitle, proceedButtonText, infoTextHeader);
                            window.SetDteMainWindowAsOwner();
                            // ShowModal returns a nullable bool and only an explicit true counts
                            // as confirmation, so closing the window also stops the change.
                            noBoardFilesModified = window.ShowModal() == true;
                        });
                    }
                }
            }
            return noBoardFilesModified;
        }


       
        /// <summary>
        /// RemoveBoard, AddBoard and IsAnyBoardFileModified all call this, so one board change
        /// reuses the creator built by the first of these calls.
        /// </summary>
        public static ExampleProjectTemplateCreator GetExampleProjectTemplateCreator(Project project)
        {
            // Lazily creates the creator on first use; later calls for the same project return the
            // cached one, and another project gets a creator of its own.
            if (_exampleProjectTemplateCreator == null || _exampleProjectTemplateCreatorProject != project)
            {
                _exampleProjectTemplateCreator = CreateExampleProjectCreator(project);
                _exampleProjectTemplateCreatorProject = project;
            }
            return _exampleProjectTemplateCreator;
        }

        /// <summary>
        /// Cancelling is never refused.
        /// </summary>
        public override bool TryCancelWizard()
        {
            return true;
        }

        public override string Title
        {
            get { return "Board Selection Wizard"; }
        }

        public override IEnumerable<TeltarexWizardPage> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Builds a post-project action state for the given add or remove and lets the manager
        /// decide whether linker scripts or the SAM4L device settings need updating. The manager
        /// executes only when it reports actions. Callers run this on the UI dispatcher.
        /// </summary>
        private static void HandleSamProjects(Project project, ModuleSelectionActionType actionType)
        {
            var state = new PostProjectActionState();
            var manager = new PostProjectActionManager(project, state);

            state.ActionType = actionType;
            state.IsUpdatingLinkerScriptsRequired = manager.IsAddingLinkerScriptsRequired();
            state.IsUpdatingArmSam4LDeviceRequired = manager.IsUpdatingArmSam4LDeviceRequired();

            if (manager.HasActions)
            {
                manager.Execute();
            }
        }

        /// <summary>
        /// Post-project actions for removal run before the template's files are taken out; AddBoard
        /// uses the reverse order and runs them after the files are added.
        /// </summary>
        private static void RemoveBoard(EnvDTE.Project project, string boardTemplateId)
        {
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleSamProjects(project, ModuleSelectionActionType.Remove);
                });
            }
            var exampleProjectTemplateCreator = GetExampleProjectTemplateCreator(project);
            // AddBoard passes true here instead of false; this flag is the only difference between
            // the two calls.
            exampleProjectTemplateCreator.UpdateExampleOrBoardProject(boardTemplateId, project, false);
        }

        private static void AddBoard(EnvDTE.Project project, string boardTemplateId)
        {
            var exampleProjectTemplateCreator = GetExampleProjectTemplateCreator(project);
            exampleProjectTemplateCreator.UpdateExampleOrBoardProject(boardTemplateId, project, true);
            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    HandleSamProjects(project, ModuleSelectionActionType.Add);
                });
            }
        }

        /// <summary>
        /// Parameters come from the project: the directory from the project file's folder, plus its
        /// name, ASF version and device. The content id is fixed, the solution name is empty and
        /// the creation type is "Add to Solution". Only AddBoardToNewProject passes
        /// deleteExistingMainFile as true.
        /// </summary>
        private static ExampleProjectTemplateCreator CreateExampleProjectCreator(Project project, bool deleteExistingMainFile = false)
        {
            return new ExampleProjectTemplateCreator
            (
             new ExampleProjectParams
             {
                 AsfVersion = project.GetAsfVersion(),
                 DistributionId = GlobalNames.AsfContentId,
                 ProjectDirectory = System.IO.Path.GetDirectoryName(project.FullName),
                 ProjectName = project.Name,
                 SolutionName = string.Empty,
                 SelectedCreationType = "Add to Solution",
                 DeviceName = project.GetDeviceName(),
                 DeleteExistingMainFile = deleteExistingMainFile
             }
            );
        }

        /// <summary>
        /// This path uses a new creator that is not stored in the static cache and has
        /// DeleteExistingMainFile set. It skips the existing-board checks and warnings of
        /// AddBoardToProject.
        /// </summary>
        public static void AddBoardToNewProject(Project project, string boardTemplateId, string distributionId, string asfversion)
        {
            var distribution = AsfDistributionManager.Instance.GetVersion(distributionId, asfversion);
            // For a custom distribution backed by a directory, the project's link setting follows
            // the global ExampleProjectActionBuilder flag before files are added; other
            // distributions leave the setting unchanged.
            if (distribution.IsCustomDistribution() && distribution is DirectoryBasedAsfDistribution)
            {
                project.GetProject().AddCustomDistributionFilesAsLink = ExampleProjectActionBuilder.GlobalCanAddAsLink;
            }
            var exampleProjectTemplateCreator = CreateExampleProjectCreator(project, true);
            exampleProjectTemplateCreator.UpdateExampleOrBoardProject(boardTemplateId, project, true);

            if (Application.Current.Dispatcher != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // Post-project add actions run after the files are in place, as in AddBoard.
                    HandleSamProjects(project, ModuleSelectionActionType.Add);
                });
            }        
        }
    }


}
