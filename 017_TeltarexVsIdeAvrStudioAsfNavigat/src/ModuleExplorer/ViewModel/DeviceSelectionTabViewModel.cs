/*
 * Backs the "Device" tab of the module explorer: it creates its view control on first access of
 * Control and forwards Refresh and LoadData to that view. The host view model's LoadCurrentTab
 * calls LoadData and then Refresh on this tab when its TabName is the current tab. The program
 * memory and device family strings are read back from the view.
 */
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
    public class DeviceSelectionTabViewModel : IAsfModuleExplorerTabViewModel
    {
        #region Constructor and Finalizer
        private readonly AsfModuleExplorerViewModel _asfModuleExplorerViewModel;
        private IAsfExplorerTabViewControl _deviceInfoView;

        public DeviceSelectionTabViewModel(AsfModuleExplorerViewModel asfModuleExplorerViewModel)
        {
            _asfModuleExplorerViewModel = asfModuleExplorerViewModel;
            // Each construction overwrites the automation singleton's reference, so it points at
            // the most recently created device tab.
            AsfModuleExplorerAutomation.Instance.DeviceSelectionTabViewModel = this;
        }
        #endregion

        #region IModuleExplorerTabItem Members

        public bool IsProgressDialogRequired
        {
            // False makes the host's LoadCurrentTab call LoadData directly on the calling thread,
            // with no modal progress dialog.
            get { return false; }
        }

        public void Refresh()
        {
            // Refresh does nothing until Control has created the view.
            if (_deviceInfoView != null)
            {
                _deviceInfoView.Refresh();
            }
        }

        public void LoadData(bool forceLoad = false)
        {
                // The forceLoad argument is not passed on; the view is always asked for a
                // non-forced load.
                _deviceInfoView.LoadData(false);
        }

        #region "Members"

        public event ModuleExplorerTabItemHandler NotifyChange;

        public AsfModuleExplorerViewModel HostModuleExplorerViewModel
        {
            get { return _asfModuleExplorerViewModel; }
        }

        public IAsfExplorerTabViewControl Control
        {
            // The view is created once, on first access, and the same instance is returned
            // afterwards.
            get { return _deviceInfoView ?? (_deviceInfoView = new DeviceSelectionTabView()); }
        }

        public string TabName
        {
            get
            {
                // The host picks a tab by comparing this name with CurrentSelectedTab using
                // SingleOrDefault, so names must be unique among its TabPages.
                return "Device";
            }
        }

        public bool IsLoading
        {
            get { return false; }
        }
        #endregion

        #region Methods

        public string GetProgramMemory()
        {
            if (_deviceInfoView == null)
            {
                // Empty string until Control has created the view; the cast below also yields
                // empty for any other view type.
                return string.Empty;
            }
            var DeviceSelectionTabView = _deviceInfoView as DeviceSelectionTabView;
            if (DeviceSelectionTabView != null)
            {
                return DeviceSelectionTabView.ProgramMemory;
            }
            return string.Empty;
        }

        public string GetDeviceFamily()
        {
            if (_deviceInfoView == null)
            {
                // Same fallback as GetProgramMemory: empty when no view exists or it is not a
                // DeviceSelectionTabView.
                return string.Empty;
            }
            var DeviceSelectionTabView = _deviceInfoView as DeviceSelectionTabView;
            if (DeviceSelectionTabView != null)
            {
                return DeviceSelectionTabView.Family;
            }
            return string.Empty;
        }
        #endregion

        #endregion
    }
}
