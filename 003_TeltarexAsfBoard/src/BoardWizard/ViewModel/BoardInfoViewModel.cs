using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.ProjectData;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.KitInformation;
using Microsoft.VisualStudio.Shell;
using EnvDTE;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Asf.Service.Interface;
using Asf.Service.Interface.ProjectTemplates;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.Studio.UI.Wizard;

namespace Teltarex.Asf_Board.BoardWizard.ViewModel
{
    /// <summary>
    /// A view-model for the ASF Board Selection wizard
    /// </summary>
    public class BoardInfoViewModel : TeltarexWizardPageViewModel
    {
        /// <summary>
        /// The kit image url format
        /// </summary>
        private const string KitImageUrlFormat = "pack://application:,,,/Asf.Navigator;component/Resources/{0}";

        /// <summary>
        /// A text for the "None" object
        /// </summary>
        public const string None = "NONE - Remove Board";

        /// <summary>
        /// A text for the "All" object
        /// </summary>
        private const string BoardVendorAll = "All";

        /// <summary>
        /// The Board kit image default file name
        /// </summary>
        private const string DefaultKitImageFileName = "PreviewImage.jpg";

        /// <summary>
        /// A list of available boards
        /// </summary>
        private IEnumerable<BoardDataItem> _boards;

        /// <summary>
        /// The string that we are searching for
        /// </summary>
        private string _searchString = string.Empty;

        /// <summary>
        /// The currently selected extension
        /// </summary>
        private string _selectedExtension;

        /// <summary>
        /// A string representing the current board vendor filter
        /// </summary>
        private string _selectedVendor = BoardVendorAll;

        /// <summary>
        /// The currently selected board
        /// </summary>
        private BoardDataItem _selectedTemplate;

        /// <summary>
        /// The instance whose handler is currently attached to the static selection event
        /// </summary>
        private static BoardInfoViewModel _subscribedInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardInfoViewModel"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="boardTemplates">The Board templates.</param>
        public BoardInfoViewModel(Project project, IEnumerable<ProjectTemplateData> boardTemplates)
        {
            // BoardTypes starts empty so that bindings have a collection before
            // LoadBoardAndExtensionTypes replaces it with the real vendor list.
            BoardTypes = new ObservableCollection<string>();

            BoardItems = new ObservableCollection<BoardDataItem>();

            // _boards starts as an empty collection so the filtering and selection code can
            // enumerate it even when the service lookup below finds nothing.
            _boards = new Collection<BoardDataItem>();

            Project = project;

            // Boards must be loaded before the vendor and extension lists are built, because those
            // lists are taken from _boards.
            LoadAvailableBoards(boardTemplates);

            // The handler is attached to a static event, so every board item in the process
            // reports here. The handler of the previous wizard's instance is detached first, so
            // only the latest instance stays referenced by that event.
            if (_subscribedInstance != null)
            {
                BoardDataItem.BoardSelectionChangedEvent -= _subscribedInstance.BoardDataItemBoardSelectionChangedEvent;
            }

            BoardDataItem.BoardSelectionChangedEvent += BoardDataItemBoardSelectionChangedEvent;
            _subscribedInstance = this;

            // This call sets the initial filters and checks the project's current board, so it has
            // to run after the boards and the event handler are in place.
            LoadBoardAndExtensionTypes();
        }

        /// <summary>
        /// Gets or sets the Board items.
        /// </summary>
        /// <value>
        /// The Board items.
        /// </value>
        public ObservableCollection<BoardDataItem> BoardItems { get; set; }

        /// <summary>
        /// Gets or sets the project.
        /// </summary>
        /// <value>
        /// The project.
        /// </value>
        public Project Project { get; set; }

        /// <summary>
        /// Gets or sets the example project info.
        /// </summary>
        /// <value>
        /// The example project info.
        /// </value>
        public ExampleProjectInfo ExampleProjectInfo { get; set; }

        /// <summary>
        /// Gets the list of Board types
        /// </summary>
        public ObservableCollection<string> BoardTypes { get; set; }

        /// <summary>
        /// Gets the list of extensions
        /// </summary>
        public ObservableCollection<string> ExtensionTypes { get; set; }

        /// <summary>
        /// Gets or sets the search string that we are looking for
        /// </summary>
        public string SearchString
        {
            get
            {
                return _searchString;
            }
            set
            {
                _searchString = value;

                // Each change to the search text rebuilds the visible list from the full _boards
                // set rather than narrowing the current list, so deleting characters brings boards
                // back.
                BoardItems = GetBoardsBasedOnSearch();

                // The selection is re-read from the radio-button state, so it becomes null when
                // the checked board is filtered out of view.
                SelectedTemplate = GetSelectedItem();

                // The Next button is re-evaluated because filtering may have hidden the checked
                // board.
                EnableNextButton();

                OnPropertyChanged("SelectedTemplate");
                OnPropertyChanged("BoardItems");
            }
        }

        /// <summary>
        /// Gets/sets the selected vendor
        /// </summary>
        public string SelectedVendor
        {
            get
            {
                return _selectedVendor;
            }
            set
            {
                _selectedVendor = value;

                // Changing the vendor filter follows the same rebuild, reselect and re-enable
                // steps as a change to the search text.
                BoardItems = GetBoardsBasedOnSearch();

                SelectedTemplate = GetSelectedItem();

                EnableNextButton();

                OnPropertyChanged("SelectedVendor");

                OnPropertyChanged("BoardItems");

                OnPropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Gets/sets the selected extension
        /// </summary>
        public string SelectedExtension
        {
            get
            {
                return _selectedExtension;
            }
            set
            {
                _selectedExtension = value;

                // Changing the extension filter follows the same rebuild, reselect and re-enable
                // steps as a change to the search text.
                BoardItems = GetBoardsBasedOnSearch();

                SelectedTemplate = GetSelectedItem();

                EnableNextButton();

                OnPropertyChanged("SelectedExtension");
                OnPropertyChanged("BoardItems");
                OnPropertyChanged("SelectedTemplate");
            }
        }

        /// <summary>
        /// Gets/sets the selected board
        /// </summary>
        public BoardDataItem SelectedTemplate
        {
            get
            {
                return _selectedTemplate;
            }

            set
            {
                _selectedTemplate = value;

                // Setting the selection also refreshes ExampleProjectInfo, so a null selection is
                // passed on to BoardWizardHelper as well.
                var example = BoardWizardHelper.GetExampleProjectInfo(SelectedTemplate);

                ExampleProjectInfo = example;
                OnPropertyChanged("ExampleProjectInfo");
            }
        }

        /// <summary>
        /// Load the available boards
        /// </summary>
        /// <param name="boardTemplates">The Board templates.</param>
        private void LoadAvailableBoards(IEnumerable<ProjectTemplateData> boardTemplates)
        {
            // When the service is not available no boards are added, and _boards keeps the empty
            // collection from the constructor, without even the None item.
            var asfService = Package.GetGlobalService(typeof(SAsfService)) as IAsfServiceEx;
            if (asfService != null)
            {
                foreach (var templateData in boardTemplates)
                {
                    // When the template has no Kit keyword, kitId is null and is still passed to
                    // GetKitInfo.
                    string kitId = templateData.GetKeyWords("Kit").FirstOrDefault();

                    // Try get kit info by  project template series
                    var kitInfo = asfService.GetKitInfo(kitId, templateData.DeviceSeries);

                    // A board whose kit information is missing is still listed, only with a null
                    // kit.
                    BoardItems.Add(kitInfo != null ? new BoardDataItem(templateData, kitInfo, GetDisplayItem(templateData)) : new BoardDataItem(templateData, null, GetDisplayItem(templateData)));
                }

                // The None item is always added last, so it appears at the end of every filtered
                // list.
                BoardItems.Add(GetNoneItem());
                // _boards and BoardItems refer to the same collection here, and they stay that way
                // until the first filter assigns a new collection to BoardItems.
                _boards = BoardItems;
            }
        }

        /// <summary>
        /// Gets the 'None' board item
        /// </summary>
        private BoardDataItem GetNoneItem()
        {
            // Caption, Id and Name are all set to the None text, because IsNoneItem and
            // SelectCurrentBoard recognise this item by those values.
            var template = new ProjectTemplateData
            {
                Caption = None,
                Description = "Select this item to remove the existing board files and settings.",
                HelpPath = string.Empty,
                HelpUrl = string.Empty,
                BoardVendor = BoardVendorAll,
                Id = None,
                Name = None,
                Device = None,
                DeviceSeries = None
            };

            var kitInfo = new KitInfo
            {
                KitImageUrl = string.Empty,
                DeviceSeriesImageUrl = string.Format(KitImageUrlFormat, "warning.png"),
                KitName = None,
                KitInfoWebPageUrl = string.Empty,
                BuyKitWebPageUrl = string.Empty
            };

            // The empty display string gives the None item no extension, which is why the filter
            // lets it through without an extension match.
            return new BoardDataItem(template, kitInfo, string.Empty);
        }

        /// <summary>
        /// Determines whether [is None item].
        /// </summary>
        /// <param name="boardDataItem">The board data item.</param>
        /// <returns><c>true</c> if [is none item]; otherwise, <c>false</c>.</returns>
        private bool IsNoneItem(BoardDataItem boardDataItem)
        {
            if ((boardDataItem != null) &&
               (boardDataItem.Caption.Equals(None) &&
                (boardDataItem.BoardId.Equals(None))))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Boards the data item board selection changed event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="BoardEventArgs"/> instance containing the event data.</param>
        private void BoardDataItemBoardSelectionChangedEvent(object sender, BoardEventArgs e)
        {
            foreach (var item in _boards)
            {
                // This emulates a single radio group: only the board that raised the event stays
                // checked. Boards are compared by BoardId.
                if ((item.IsRadioButtonChecked) && (!item.BoardId.Equals(e.BoardDataItem.BoardId)))
                {
                    item.IsRadioButtonChecked = false;
                }
            }

            SelectedTemplate = e.BoardDataItem;
            EnableNextButton();
        }

        /// <summary>
        /// Loads the board and extension types.
        /// </summary>
        private void LoadBoardAndExtensionTypes()
        {
            var types = new ObservableCollection<string>();
            var extensions = new ObservableCollection<string>();
            // The collection was just created, so this check always passes and "All" always
            // becomes the first vendor entry.
            if (!types.Contains(BoardVendorAll))
            {
                types.Add(BoardVendorAll);
            }

            foreach (var item in _boards)
            {
                if (!types.Contains(item.BoardTemplate.BoardVendor))
                {
                    types.Add(item.BoardTemplate.BoardVendor);
                }

                if (!string.IsNullOrEmpty(item.Extension) && !extensions.Contains(item.Extension))
                {
                    extensions.Add(item.Extension);
                }
            }

            BoardTypes = types;
            ExtensionTypes = extensions;

            // The first extension found becomes the default filter, so boards from other
            // extensions stay hidden until the user picks a different one.
            SelectedExtension = extensions.FirstOrDefault();

            // Setting the vendor here rebuilds BoardItems once more, with the extension filter
            // from the line above already applied.
            SelectedVendor = BoardVendorAll;

            // The current board is checked only after filtering, so if the project's board is
            // hidden by the default extension it stays unchecked.
            SelectCurrentBoard();
        }

        /// <summary>
        /// Gets the currently checked Board item.
        /// </summary>
        /// <returns>The checked Board data item, or <c>null</c> if none is checked.</returns>
        private BoardDataItem GetSelectedItem()
        {
            return BoardItems.FirstOrDefault(boardDataItem => boardDataItem.IsRadioButtonChecked);
        }

        /// <summary>
        /// Selects the current board.
        /// </summary>
        private void SelectCurrentBoard()
        {
            string currentBoardTypeId;
            Project.GetProject().IsBoardTemplateProject(out currentBoardTypeId);
            if (string.IsNullOrEmpty(currentBoardTypeId))
            {
                // A project with no board maps to the None item, whose Id is the None text.
                currentBoardTypeId = None;
            }

            foreach (var item in BoardItems)
            {
                // Ids are matched without regard to case here, but IsValidItemSelected compares
                // them with a case-sensitive match.
                if (item.BoardTemplate.Id.Equals(currentBoardTypeId, StringComparison.InvariantCultureIgnoreCase))
                {
                    item.IsRadioButtonChecked = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Determines whether [is selected vendors Board] [the specified item].
        /// </summary>
        /// <param name="board">The Board data item model.</param>
        /// <returns>
        ///   <c>true</c> if [is selected vendors Board] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSelectedVendorsBoard(IBoardTemplate board)
        {
            return board.BoardVendor.Equals(_selectedVendor);
        }

        /// <summary>
        /// Determines whether [is selected extensions Board] [the specified item].
        /// </summary>
        /// <param name="boardDataItem">The Board data item.</param>
        /// <returns>
        ///   <c>true</c> if [is selected extensions Board] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSelectedExtensionsBoard(BoardDataItem boardDataItem)
        {
            return boardDataItem.Extension.Equals(_selectedExtension);
        }
        /// <summary>
        /// Gets the Boards based on search.
        /// </summary>
        /// <returns>The Boards collection</returns>
        private ObservableCollection<BoardDataItem> GetBoardsBasedOnSearch()
        {
            var items = new ObservableCollection<BoardDataItem>();

            if (BoardItems != null)
            {
                foreach (var boardDataItem in _boards)
                {
                    var isSelectedVenders =
                        (IsNoneItem(boardDataItem) || (((_selectedVendor.Equals(BoardVendorAll)) || (IsSelectedVendorsBoard(boardDataItem.BoardTemplate)))
                         && (IsSelectedExtensionsBoard(boardDataItem))));

                    // An empty search string matches every caption, because IndexOf returns 0 for
                    // an empty string.
                    if (((boardDataItem.BoardTemplate.Caption.IndexOf(_searchString, StringComparison.OrdinalIgnoreCase) >= 0) && isSelectedVenders))
                    {
                        items.Add(boardDataItem);
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Gets the displayitem for board in combobox
        /// </summary>
        /// <param name="templateData">The project template data.</param>
        /// <returns>Display item</returns>
        private string GetDisplayItem(ProjectTemplateData templateData)
        {
            string foundExtensionId = templateData.ExtensionId;

            var pack = AsfDistributionManager.Instance.GetDistribution(templateData.ExtensionId, templateData.AsfVersion);
            if (pack != null)
            {
                // Example: org "X", short name "ASF", version 3.1 give "X ASF(3.1)". This text is
                // also the board's Extension value used in filtering.
                foundExtensionId = string.Format("{0} {1}({2})", pack.Org, pack.ShortName, templateData.AsfVersion);
            }

            return foundExtensionId;
        }

        /// <summary>
        /// Gets the default wizard state during page load.
        /// </summary>
        public override WizardPageCustomizer DefaultWizardStateDuringPageLoad
        {
            get
            {
                const string Header = "Select Board";
                const string Message = "ASF needs a board in order to continue. Please select one of the supported board.";
                // The four booleans set the initial enabled state of the wizard buttons. Next is
                // then set by EnableNextButton.
                return new WizardPageCustomizer(Header, Message, false, false, false, true, "Previous", "Next", "Finish", "Cancel");
            }
        }

        /// <summary>
        /// This is used by the wizard to load the page before displaying it
        /// </summary>
        public override void LoadPage()
        {
            EnableNextButton();
        }

        /// <summary>
        /// Enable or disable the next wizard button
        /// </summary>
        private void EnableNextButton()
        {
            var args = new WizardButtonEnableStatusChangedEventArgs(IsValidItemSelected());

            ChangeWizardNextAllowedStatus(args);
        }

        /// <summary>
        /// Checks whether a valid item is selected, i.e. not the same Board
        /// </summary>
        /// <returns>True, if the selected board is different from the current board, false otherwise</returns>
        private bool IsValidItemSelected()
        {
            var selectedBoard = GetSelectedItem();
            if (selectedBoard != null)
            {
                // If an existing board and the None item is selected, return true
                string currentBoardTypeId;
                var isBoardConfigured = Project.GetProject().IsBoardTemplateProject(out currentBoardTypeId);
                // Choosing None is only valid when the project has a board to remove.
                if (selectedBoard.BoardId == None)
                {
                    return isBoardConfigured;
                }

                // If an existing board and a new Board is selected, return true
                if (currentBoardTypeId.Equals(selectedBoard.BoardId))
                {
                    return false;
                }

                return true;
            }

            return false;
        }
    }
}
