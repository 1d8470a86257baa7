using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Asf.Service.Interface.ProjectTemplates;
using Teltarex.Asf_Board.BoardWizard.Model;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Distribution;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.UI.Pages.DeviceSelection;
using Teltarex.VsIde.AvrStudio.Utils.Windows;
using Asf.SourceControlManager.UI.ViewModelUtils;

namespace Teltarex.Asf_Board.BoardWizard.ViewModel
{
    /// <summary>
    /// The Board selection View Model
    /// </summary>
    public class BoardSelectionViewModel : ViewModelBase<BoardSelectionViewModel>
    {
        /// <summary>
        /// An event raised when 'Ok' is clicked
        /// </summary>
        public event EventHandler Ok;

        /// <summary>
        /// An event raised where 'Cancel' is clicked
        /// </summary>
        public event EventHandler Close;

        /// <summary>
        /// An event raised when the info page should be updated
        /// </summary>
        public event EventHandler UpdateInfoPageEvent;

        /// <summary>
        /// The Devices
        /// </summary>
        private Devices _devices;

        /// <summary>
        /// A cached list of device summaries
        /// </summary>
        private ObservableCollection<IDeviceSummary> _deviceSummaryCache;

        /// <summary>
        /// The Board selection model
        /// </summary>
        private readonly BoardSelectionModel _boardSelectionModel;


        /// <summary>
        /// A model to represent the Distribution data item
        /// </summary>
        private AsfDistribution _selectedDistribution;

        /// <summary>
        /// The Device family
        /// </summary>
        private string _selectedDeviceFamily;

        /// <summary>
        /// The Device summary
        /// </summary>
        private IDeviceSummary _selectedDevice;

        /// <summary>
        /// The Board model
        /// </summary>
        private BoardDataItem _selectedBoard;

        /// <summary>
        /// The search string
        /// </summary>
        private string _searchBoardString = string.Empty;

        /// <summary>
        /// The search string
        /// </summary>
        private string _searchDeviceString = string.Empty;

        /// <summary>
        /// Is the 'Ok' button enbled
        /// </summary>
        private bool _enableOkButton = true;

        /// <summary>
        /// A string representing the current board vendor filter
        /// </summary>
        private string _selectedVendor = "All";

        /// <summary>
        /// The select by device radio button is checked
        /// </summary>
        private bool _isSelectByDeviceButtonChecked = true;

        /// <summary>
        ///  The select by board radio button is checked
        /// </summary>
        private bool _isSelectByBoardButtonChecked;

        /// <summary>
        /// Initializes a new instance of the <see cref="BoardSelectionViewModel" /> class.
        /// </summary>
        /// <param name="boardSelectionModel">The Board selection model.</param>
        public BoardSelectionViewModel(BoardSelectionModel boardSelectionModel)
        {
            _boardSelectionModel = boardSelectionModel;

            BoardItems = new ObservableCollection<BoardDataItem>();
            // The "All" entry exists before any distribution loads, so the vendor filter has a
            // value from the start.
            BoardVendorTypes = new ObservableCollection<string> { "All" };
            DeviceItems = new ObservableCollection<IDeviceSummary>();
            _deviceSummaryCache = new ObservableCollection<IDeviceSummary>();

            CancelClick = new RelayCommand(CancelClickedHandler);
            OkClick = new RelayCommand(OkClickHandler);

            // The board filter does nothing here, because selection by board is not yet checked.
            SelectedBoardVendor = BoardVendorTypes.FirstOrDefault();
            IsDeviceSearchEnabled = true;

            // The device list is created now but filled only in Initialize, and
            // LoadDeviceSummaryCache matches device names against it.
            _devices = new Devices();
        }

        /// <summary>
        /// The init method
        /// </summary>
        public void Initialize()
        {
            _boardSelectionModel.Initialize();
            _devices.Load();
        }


        /// <summary>
        /// Gets or sets the cancel click notifier.
        /// </summary>
        /// <value>
        /// The cancel click notifier.
        /// </value>
        public ICommand CancelClick { get; set; }

        /// <summary>
        /// Gets or sets the ok click notifier.
        /// </summary>
        /// <value>
        /// The ok click notifier.
        /// </value>
        public ICommand OkClick { get; set; }


        /// <summary>
        /// Loads all devices.
        /// </summary>
        private void LoadAllDevices()
        {
            if (!ReferenceEquals(DeviceItems, _deviceSummaryCache))
            {
                DeviceItems.Clear();
            }

            // The cache itself is never cleared here. After the assignment, DeviceItems and the cache are
            // the same instance until a filter replaces DeviceItems.
            DeviceItems = _deviceSummaryCache;

            SelectedDevice = DeviceItems.FirstOrDefault();
        }

        /// <summary>
        /// Loads all boards.
        /// </summary>
        private void LoadAllBoards()
        {
            ObservableCollection<string> boardVendors;
            ObservableCollection<BoardDataItem> boardDataItems;
            // The vendor list comes from the distribution, so any vendor filter set earlier is
            // replaced.
            _boardSelectionModel.GetBoardTypesAndTemplatesFromDistribution(SelectedDistribution, out boardVendors, out boardDataItems);

            BoardVendorTypes = boardVendors;
            BoardItems = boardDataItems;

            // BoardItems sends no change notice here. SelectedBoardVendor refilters it and sends
            // the notice itself.
            OnPropertyChanged("BoardVendorTypes");
            SelectedBoardVendor = boardVendors.FirstOrDefault();
            SelectedBoard = BoardItems.FirstOrDefault();
        }

        /// <summary>
        /// Gets or sets the Board items.
        /// </summary>
        /// <value>
        /// The Board items.
        /// </value>
        public ObservableCollection<BoardDataItem> BoardItems { get; set; }

        /// <summary>
        /// Gets or sets the device items.
        /// </summary>
        /// <value>
        /// The device items.
        /// </value>
        public ObservableCollection<IDeviceSummary> DeviceItems { get; set; }

        /// <summary>
        /// Gets the board vendor types.
        /// </summary>
        /// <value>
        /// The board vendor types.
        /// </value>
        public ObservableCollection<string> BoardVendorTypes { get; set; }

        /// <summary>
        /// Gets the distribution list.
        /// </summary>
        /// <value>
        /// The distribution list.
        /// </value>
        public IEnumerable<AsfDistribution> DistributionList
        {
            get
            {
                // Reading this list selects its first distribution, so each time the binding reads
                // it, the lists below are reloaded.
                SelectedDistribution = _boardSelectionModel.DistributionList.FirstOrDefault();
                return _boardSelectionModel.DistributionList;
            }
        }

        /// <summary>
        /// Gets the device family list.
        /// </summary>
        /// <value>
        /// The device family list.
        /// </value>
        public IList<string> DeviceFamilyList
        {
            get
            {
                // As with DistributionList, each read resets the family to the first entry and
                // filters the devices again.
                SelectedDeviceFamily = _boardSelectionModel.DeviceFamilyList.FirstOrDefault();
                return _boardSelectionModel.DeviceFamilyList;
            }
        }

        /// <summary>
        /// Gets or sets the example project info.
        /// </summary>
        /// <value>
        /// The example project info.
        /// </value>
        public ExampleProjectInfo ExampleProjectInfo { get; set; }


        /// <summary>
        /// Gets or sets the selected distribution.
        /// </summary>
        /// <value>
        /// The selected distribution.
        /// </value>
        public AsfDistribution SelectedDistribution
        {
            get
            {
                return _selectedDistribution;
            }

            set
            {
                _selectedDistribution = value;

                // The cache depends on the selected distribution, so it has to be rebuilt
                // before devices are listed or filtered.
                LoadDeviceSummaryCache();

                if(IsSelectByDeviceButtonChecked)
                {
                    LoadAllDevices();
                    FilterDeviceList();
                }

                if (IsSelectByBoardButtonChecked)
                {
                    LoadAllBoards();
                    FilterBoardsBasedOnSearch();
                }

            }
        }

        /// <summary>
        /// Gets or sets the selected device family.
        /// </summary>
        /// <value>
        /// The selected device family.
        /// </value>
        public string SelectedDeviceFamily
        {
            get
            {
                return _selectedDeviceFamily;
            }

            set
            {
                _selectedDeviceFamily = value;

                FilterDeviceList();
            }
        }

        /// <summary>
        /// Gets or sets the selected device.
        /// </summary>
        /// <value>
        /// The selected device.
        /// </value>
        public IDeviceSummary SelectedDevice
        {
            get
            {
                return _selectedDevice;
            }

            set
            {
                _selectedDevice = value;

                if (SelectedDevice != null)
                {
                    UpdateInfoPage();
                    if (IsSelectByDeviceButtonChecked)
                    {
                        BoardItems = _boardSelectionModel.GetBoardDataItemsForDevice(SelectedDistribution, SelectedDevice.Name);

                        // OK is available only when the chosen distribution has at least one board
                        // for this device.
                        EnableOkButton = BoardItems.Count != 0;

                        OnPropertyChanged("BoardItems");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected Board.
        /// </summary>
        /// <value>
        /// The selected Board.
        /// </value>
        public BoardDataItem SelectedBoard
        {
            get
            {
                return _selectedBoard;
            }

            set
            {
                _selectedBoard = value;

                if (SelectedBoard != null)
                {
                    UpdateInfoPage();

                    if (IsSelectByBoardButtonChecked)
                    {
                        // In board mode the device list is limited to devices of the chosen board
                        // that also appear in the cache.
                        DeviceItems = GetDeviceSummaryList(_boardSelectionModel.GetDeviceFromBoard(SelectedBoard));

                        OnPropertyChanged("DeviceItems");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the search board string.
        /// </summary>
        /// <value>
        /// The search board string.
        /// </value>
        public string SearchBoardString
        {
            get
            {
                return _searchBoardString;
            }

            set
            {
                _searchBoardString = value;

                FilterBoardsBasedOnSearch();
            }
        }

        /// <summary>
        /// Gets or sets the search device string.
        /// </summary>
        /// <value>
        /// The search device string.
        /// </value>
        public string SearchDeviceString
        {
            get
            {
                return _searchDeviceString;
            }

            set
            {
                _searchDeviceString = value;

                FilterDeviceList();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [enable Ok button].
        /// </summary>
        /// <value>
        /// <c>true</c> if [enable Ok button]; otherwise, <c>false</c>.
        /// </value>
        public bool EnableOkButton
        {
            get
            {
                return _enableOkButton;
            }

            set
            {
                _enableOkButton = value;

                OnPropertyChanged("EnableOkButton");
            }
        }

        /// <summary>
        /// Gets or sets the selected board vendor.
        /// </summary>
        /// <value>
        /// The selected board vendor.
        /// </value>
        public string SelectedBoardVendor
        {
            get
            {
                return _selectedVendor;
            }

            set
            {
                _selectedVendor = value;

                FilterBoardsBasedOnSearch();
                OnPropertyChanged("SelectedBoardVendor");
                
            }
        }

        /// <summary>
        /// Determines whether [is selected vendors Board] [the specified item].
        /// </summary>
        /// <param name="board">The Board data item model.</param>
        /// <returns>
        /// <c>true</c> if [is selected vendors Board] [the specified item]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsSelectedVendorsBoard(IBoardTemplate board)
        {
            return board.BoardVendor.Equals(_selectedVendor);
        }

        /// <summary>
        /// Gets the filtered Board list based on search string.
        /// </summary>
        private void FilterBoardsBasedOnSearch()
        {
            if (IsSelectByBoardButtonChecked)
            {
                var boardItems = new ObservableCollection<BoardDataItem>();
                foreach (var item in _boardSelectionModel.GetBoardDataItems(SelectedDistribution.BoardProjectTemplates))
                {
                    var isSelectedVendors = (_selectedVendor.Equals("All")) || IsSelectedVendorsBoard(item.BoardTemplate);

                    // The non-short-circuit & gives the same result as && here, because both sides
                    // are plain booleans.
                    if ((item.Caption.IndexOf(_searchBoardString, StringComparison.OrdinalIgnoreCase) >= 0) & isSelectedVendors)
                    {
                        boardItems.Add(item);
                    }
                }
                BoardItems = boardItems;

                // When no board matches, the stale device list is cleared so that OK cannot pair
                // an old device.
                if (BoardItems.Count == 0)
                {
                    DeviceItems.Clear();
                    EnableOkButton = false;
                }
                else
                {
                    EnableOkButton = true;
                }
                

                OnPropertyChanged("BoardItems");

                // The first matching board is selected automatically, and that fills DeviceItems.
                SelectedBoard = BoardItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// Filters the device list.
        /// </summary>
        private void FilterDeviceList()
        {
            // Without a family nothing is filtered, and the current device list stays as it is.
            if (IsSelectByDeviceButtonChecked && !string.IsNullOrWhiteSpace(SelectedDeviceFamily))
            {
                var deviceItems = new ObservableCollection<IDeviceSummary>();

                foreach (var item in GetDeviceSummaryList(_boardSelectionModel.GetDevicesByFamily(SelectedDeviceFamily)))
                {
                    if (item.Name.IndexOf(_searchDeviceString, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        deviceItems.Add(item);
                    }
                }

                DeviceItems = deviceItems;
                // When no device matches, boards are cleared and OK is disabled. When devices do
                // match, OK is set again by SelectedDevice.
                if (DeviceItems.Count == 0)
                {
                    BoardItems.Clear();
                    EnableOkButton = false;
                }
                
                OnPropertyChanged("DeviceItems");
                
                SelectedDevice = DeviceItems.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the device summary list.
        /// </summary>
        /// <param name="deviceItems">The device items.</param>
        /// <returns>The device summary collection</returns>
        private ObservableCollection<IDeviceSummary> GetDeviceSummaryList(IEnumerable<string> deviceItems)
        {
            var items = new ObservableCollection<IDeviceSummary>();
            foreach (var item in deviceItems)
            {
                foreach (var deviceSummary in _deviceSummaryCache)
                {
                    if (item.Equals(deviceSummary.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        // Each device appears at most once, even if the input names repeat.
                        if (items.Contains(deviceSummary))
                        {
                            break;
                        }
                        items.Add(deviceSummary);
                        break;
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// Loads the device summary cache.
        /// </summary>
        private void LoadDeviceSummaryCache()
        {
            _deviceSummaryCache.Clear();

            foreach (var device in _boardSelectionModel.GetAllAsfSupportedDevices())
            {
                // Only devices for which this distribution has board templates are listed.
                if (SelectedDistribution.HasBoardTemplatesForDevice(device))
                {
                    foreach (var deviceSummary in _devices)
                    {
                        if (device.Equals(deviceSummary.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            if (_deviceSummaryCache.Contains(deviceSummary))
                            {
                                break;
                            }
                            _deviceSummaryCache.Add(deviceSummary);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Updates thw Info Page.
        /// </summary>
        private void UpdateInfoPage()
        {
            if (UpdateInfoPageEvent != null)
            {
                UpdateInfoPageEvent(this, new EventArgs());
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is select by device button 
        /// Checked.
        /// </summary>
        public bool IsSelectByDeviceButtonChecked
        {
            get
            {
                return _isSelectByDeviceButtonChecked;
            }

            set
            {
                _isSelectByDeviceButtonChecked = value;

                if (_isSelectByDeviceButtonChecked)
                {
                    // Switching modes turns one search on and the other off. Nothing here clears
                    // the other radio flag, so the view is expected to do that.
                    EnableDisableDeviceAndBoard(true);
                    LoadAllDevices();
                    FilterDeviceList();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is select by board button Checked.
        /// </summary>
        public bool IsSelectByBoardButtonChecked
        {
            get
            {
                return _isSelectByBoardButtonChecked;
            }

            set
            {
                _isSelectByBoardButtonChecked = value;

                if (_isSelectByBoardButtonChecked)
                {
                    EnableDisableDeviceAndBoard(false);
                    LoadAllBoards();
                    FilterBoardsBasedOnSearch();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is device search enabled.
        /// </summary>
        public bool IsDeviceSearchEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is Board search enabled.
        /// </summary>
        public bool IsBoardSearchEnabled { get; set; }

        /// <summary>
        /// Enables the disable device and Board.
        /// </summary>
        /// <param name="enableStatus">if set to <c>true</c> [enable status].</param>
        private void EnableDisableDeviceAndBoard(bool enableStatus)
        {
            if (enableStatus)
            {
                IsDeviceSearchEnabled = true;
                IsBoardSearchEnabled = false;
            }
            else
            {
                IsBoardSearchEnabled = true;
                IsDeviceSearchEnabled = false;
                // Board mode enables OK at first, and FilterBoardsBasedOnSearch then corrects it.
                EnableOkButton = true;
            }

            OnPropertyChanged("IsDeviceSearchEnabled");
            OnPropertyChanged("IsBoardSearchEnabled");
        }

        /// <summary>
        /// This command is used when you select OK
        /// </summary>
        public void OkClickHandler()
        {
            // When a list holds only one item, it is used even if nothing was selected. Setting
            // the fields directly avoids the setter's side effects.
            if (DeviceItems.Count == 1)
            {
                _selectedDevice = DeviceItems.FirstOrDefault();
            }
            if(BoardItems.Count == 1)
            {
                _selectedBoard = BoardItems.FirstOrDefault();
            }

            // Handle null
            if((SelectedBoard == null) || (SelectedDevice == null))
            {
                var parent = Win32Window.FromDteMainWindowHandle();
                System.Windows.Forms.MessageBox.Show(parent, "Please select any board and device", "Select Board And Device", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                
                return;
            }

            if (Ok != null)
            {
                Ok(this, new EventArgs());
            }
        }

        /// <summary>
        /// The cancel click handler 
        /// </summary>
        public void CancelClickedHandler()
        {
            if (Close != null)
            {
                Close(this, new EventArgs());
            }
        }
        
    }
}
