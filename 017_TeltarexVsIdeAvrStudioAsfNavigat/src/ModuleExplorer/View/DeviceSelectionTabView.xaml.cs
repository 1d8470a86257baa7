using System;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;
using Asf.Service.Interface;
using Teltarex.Studio.Services.Device;
using Teltarex.VsIde.AvrStudio.Asf.DataProvider.DataModel.AsfModule;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.DeviceSelection;
using Teltarex.VsIde.AvrStudio.Project.AvrProjectWizards.UI.Pages.DeviceSelection;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// Interaction logic for DeviceSelectionTabView.xaml.
    /// </summary>
    [ExcludeFromCoverage]
    public partial class DeviceSelectionTabView : IAsfExplorerTabViewControl
    {
        private readonly Devices _devices;
        private DeviceInfo _currentDeviceInfo;

        /// <summary>
        /// This Constructor initializes the controls and loads the devices.
        /// </summary>
        public DeviceSelectionTabView()
        {
            InitializeComponent();

            // Starts with the no-project block showing until a device is loaded.
            SetNoDeviceSelectedBlock();

            _devices = new Devices();
            // Devices are loaded once per view and reused by every LoadData call.
            _devices.Load();
        }

        /// <summary>
        /// Method that will refresh the device tab.
        /// </summary>
        public void Refresh()
        {
            // update UI
            LoadUi();
        }

        public IAsfModuleExplorerTabViewModel HostTabViewModel
        {
            get;
            set;
        }

        public bool IsLoading
        {
            get;
            set;
        }

        public void LoadData(bool forceLoad = false)
        {
            // IsLoading stays true until LoadUi runs, since only its finally block clears it.
            IsLoading = true;
            string currentDevice = HostTabViewModel.HostModuleExplorerViewModel.SelectedDevice;
            // When there is no project or device, the previous device info is kept here;
            // LoadDeviceInformation clears it later.
            if (HostTabViewModel.HostModuleExplorerViewModel.SelectedProject != null && string.IsNullOrEmpty(currentDevice) == false)
            {
                var dev = _devices.GetDevice(currentDevice);
                // An unknown device name leaves the info null, which shows the no-project block.
                _currentDeviceInfo = dev != null ? new DeviceInfo(dev) : null;
            }

        }
        /// <summary>
        /// Loads the device information into the device tab.
        /// </summary>
        private void LoadUi()
        {
            try
            {
                // Returning here still clears IsLoading through the finally block.
                if (null == HostTabViewModel) return;

                deviceInfoControl.ShowDetailedInfo = true;
                LoadDeviceInformation();
            }
            finally
            {
                IsLoading = false;
            }
        }

        public string ProgramMemory
        {
            get 
            {
               // Empty string rather than null when no device is loaded.
               if(_currentDeviceInfo==null) return string.Empty;
               else return _currentDeviceInfo.ProgramMemory;
            }
        }
        public string Family
        {
            get
            {
                if (_currentDeviceInfo == null) return string.Empty;
                else return _currentDeviceInfo.Family;
            }
        }

        /// <summary>
        /// Loads the information of the selected device.
        /// </summary>
        private void LoadDeviceInformation()
        {
            try
            {
                if (null != HostTabViewModel.HostModuleExplorerViewModel.SelectedProject &&
                    null != _currentDeviceInfo)
                {
                    SetDeviceInfoControlBlock();
                    deviceInfoControl.LoadDeviceInformation(_currentDeviceInfo);
                 }
                else
                {
                    SetNoDeviceSelectedBlock();
                    // Cleared so ProgramMemory and Family return empty strings.
                    _currentDeviceInfo = null;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Swaps the no-project block out and the device info in; the checks make repeated calls
        /// harmless.
        /// </summary>
        private void SetDeviceInfoControlBlock()
        {
            // Remove the no project block from the DockPanel
            if (DeviceDockPanel.Children.Contains(noProjectsTextBlock))
            {
                DeviceDockPanel.Children.Remove(noProjectsTextBlock);
            }

            // Add the device info block to the DockPanel if not already added
            if (!DeviceDockPanel.Children.Contains(deviceInfoControl))
            {
                DeviceDockPanel.Children.Add(deviceInfoControl);
            }
        }

        /// <summary>
        /// Reverse of SetDeviceInfoControlBlock, also safe to call repeatedly.
        /// </summary>
        private void SetNoDeviceSelectedBlock()
        {
            // Remove the device info block from the DockPanel
            if (DeviceDockPanel.Children.Contains(deviceInfoControl))
            {
                DeviceDockPanel.Children.Remove(deviceInfoControl);
            }

            // Add the no project block to the DockPanel if not already added
            if (!DeviceDockPanel.Children.Contains(noProjectsTextBlock))
            {
                DeviceDockPanel.Children.Add(noProjectsTextBlock);
            }
        }
    }
}
