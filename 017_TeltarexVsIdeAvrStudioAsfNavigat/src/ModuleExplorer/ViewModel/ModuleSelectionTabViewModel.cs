/*
 * Backs the "Modules" tab, the one the host view model selects when it is constructed. Because
 * IsProgressDialogRequired is true, the host runs LoadData on a background task, shows a modal
 * progress dialog, and closes it in a continuation scheduled on the UI synchronization context.
 * Its IsLoading is read from the view and feeds the host's IsLoading.
 */
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
    public class ModuleSelectionTabViewModel : IAsfModuleExplorerTabViewModel
    {
        private IAsfExplorerTabViewControl _moduleSelectionView;
        private readonly AsfModuleExplorerViewModel _asfModuleExplorerViewModel;
        public ModuleSelectionTabViewModel(AsfModuleExplorerViewModel asfModuleExplorerViewModel)
        {
            _asfModuleExplorerViewModel = asfModuleExplorerViewModel;
            AsfModuleExplorerAutomation.Instance.ModuleSelectionTabViewModel = this;
        }

        public bool IsProgressDialogRequired
        {
            // True sends this tab's loading through the host's background task and progress dialog
            // path.
            get { return true; }
        }

        public void Refresh()
        {
            if (_moduleSelectionView != null)
            {
                    _moduleSelectionView.Refresh();
            }
        }

        public void LoadData(bool forceLoad=false)
        {
                // Unlike the device and version tabs, forceLoad is passed through to the view.
                _moduleSelectionView.LoadData(forceLoad);
        }

        public event ModuleExplorerTabItemHandler NotifyChange;

        public AsfModuleExplorerViewModel HostModuleExplorerViewModel
        {
            get { return _asfModuleExplorerViewModel; }
        }

        public IAsfExplorerTabViewControl Control
        {
            // Created once on first access; LoadData, Refresh and IsLoading all use this same
            // instance.
            get { return _moduleSelectionView ?? (_moduleSelectionView = new ModuleSelectionTabView()); }
        }

        public string TabName
        {
            get
            {
                // Matches the host's initial CurrentSelectedTab value, so this tab is the first
                // one loaded.
                return "Modules";
            }
        }
        
        public bool IsLoading
        {
            // The host's IsLoading is true if any tab reports loading, and the other two tabs
            // always report false.
            get { return _moduleSelectionView.IsLoading; }
        }
    }
}
