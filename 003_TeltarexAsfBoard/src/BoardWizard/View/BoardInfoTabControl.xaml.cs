/*
 * Code-behind for the board info tab. Once bound to a BoardSelectionViewModel, it refreshes device
 * details and board example info whenever the view model raises UpdateInfoPageEvent or the tab
 * selection changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection.UI.ViewModel;
using Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.DeviceSelection;
using Teltarex.VsIde.AvrStudio.Asf.ExampleProject.ExampleProjectTemplateSelection;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.Board;
using Teltarex.Asf_Board.BoardWizard.ViewModel;


namespace Teltarex.Asf_Board.BoardWizard.View
{
    /// <summary>
    /// Interaction logic for BoardInfoTabControl.xaml
    /// </summary>
    public partial class BoardInfoTabControl
    {
        /// <summary>
        /// This is null until Initialize is called, and Refresh dereferences it.
        /// </summary>
        private BoardSelectionViewModel _boardSelectionViewModel;

        public BoardInfoTabControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize must run before Refresh can work; subscribing here is what makes the view
        /// model's update event redraw this tab.
        /// </summary>
        public void Initialize(BoardSelectionViewModel boardSelectionViewModel)
        {
            _boardSelectionViewModel = boardSelectionViewModel;
            _boardSelectionViewModel.UpdateInfoPageEvent += BoardSelectionViewModelUpdateInfoPageEvent;
        }

        private void BoardSelectionViewModelUpdateInfoPageEvent(object sender, EventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Tab changes before Initialize are ignored because there is no view model yet.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_boardSelectionViewModel != null)
            {
                Refresh();
            }
        }

        /// <summary>
        /// Device and board are refreshed independently, so a missing device or board leaves that
        /// control showing its previous content.
        /// </summary>
        private void Refresh()
        {
            if (_boardSelectionViewModel.SelectedDevice != null)
            {
                DeviceInfo deviceInfo = new DeviceInfo(_boardSelectionViewModel.SelectedDevice);
                deviceInfoControl.LoadDeviceInformation(deviceInfo);
            }
            if (_boardSelectionViewModel.SelectedBoard != null)
            {
                // The info object is rebuilt and stored on the view model before it becomes the
                // data context, so both hold the same instance.
                _boardSelectionViewModel.ExampleProjectInfo = BoardWizardHelper.GetExampleProjectInfo(_boardSelectionViewModel.SelectedBoard);
                boardInfoControl.DataContext = _boardSelectionViewModel.ExampleProjectInfo;
            }
        }
    }
}
