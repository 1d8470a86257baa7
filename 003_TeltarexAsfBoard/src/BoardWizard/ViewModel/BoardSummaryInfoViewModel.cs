/*
 * Builds the board wizard's summary page from the board info page's choices. LoadPage finds the
 * project's current board template, marks it false, and marks the selected board true. It passes
 * both to ModuleSelectionSummaryActionComposer, which turns them into the SummaryInfo rows the
 * summary control shows. It then enables Next, so this page never blocks the wizard.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EnvDTE;
using Teltarex.Studio.UI.Wizard;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;

namespace Teltarex.Asf_Board.BoardWizard.ViewModel
{
    /// <summary>
    /// The summary page of the board wizard: the board that is removed and the board that is added,
    /// each with the actions it takes on the project.
    /// </summary>
    public class BoardSummaryInfoViewModel : TeltarexWizardPageViewModel, ISummaryViewModel
    {
        /// <summary>
        /// Shared with the board info page. The project and the chosen template are read from it at
        /// load time, so this page must load after that page has its selection.
        /// </summary>
        private readonly BoardInfoViewModel _boardInfoViewModel;
        private ObservableCollection<SummaryInfo> _summaryInfos = new ObservableCollection<SummaryInfo>();

        public BoardSummaryInfoViewModel(BoardInfoViewModel boardInfoViewModel)
        {
            _boardInfoViewModel = boardInfoViewModel;
        }

        /// <summary>
        /// The setter raises the change notification because LoadPage replaces the whole
        /// collection, and bound views must pick up the new instance.
        /// </summary>
        public ObservableCollection<SummaryInfo> SummaryInfos
        {
            get { return _summaryInfos; }
            set
            {
                _summaryInfos = value;
                OnPropertyChanged("SummaryInfos");
            }
        }

        public Project Project
        {
            get { return _boardInfoViewModel.Project; }
        }

        public override WizardPageCustomizer DefaultWizardStateDuringPageLoad
        {
            get
            {
                return new WizardPageCustomizer("Summary", "The following changes will be applied to the project.",
                                                true, false, true, true, "Previous", "Next", "Finish", "Cancel");
            }
        }

        /// <summary>
        /// Lists the project's current board as removed (when there is one) and the selected board as
        /// added (unless it is the None item).
        /// </summary>
        public override void LoadPage()
        {
            // The value tells the composer which side a board is on: false for the board being
            // replaced, true for the board being added.
            var boards = new Dictionary<BoardDataItem, bool>();
            string currentBoardId;
            if (Project.GetProject().IsBoardTemplateProject(out currentBoardId))
            {
                // The current board id is looked up among the board templates. An id that no
                // template has lists nothing as removed.
                var currentBoard = BoardWizard.GetBoardProjectTemplates(Project).FirstOrDefault(template => template.Id == currentBoardId);
                if (currentBoard != null)
                {
                    boards.Add(new BoardDataItem(currentBoard, null, string.Empty), false);
                }
            }

            var selected = _boardInfoViewModel.SelectedTemplate;
            // A null selection or the None item adds nothing, so the summary may list only a
            // removal, or no rows at all.
            if (selected != null && selected.BoardId != BoardInfoViewModel.None)
            {
                boards.Add(selected, true);
            }

            SummaryInfos = new ModuleSelectionSummaryActionComposer().LoadBoardModules(BoardWizard.GetExampleProjectTemplateCreator(Project), boards);
            // Next is enabled whether or not any rows were produced.
            ChangeWizardNextAllowedStatus(new WizardButtonEnableStatusChangedEventArgs(true));
        }
    }
}
