/*
 * Backs the "Version" tab: the view control is created on first access of Control, and Refresh and
 * LoadData are forwarded to it. The host loads it synchronously and it never reports loading.
 */
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel
{
    public class VersionInfoTabViewModel : IAsfModuleExplorerTabViewModel
    {
        private IAsfExplorerTabViewControl _versionInfoView;
        private readonly AsfModuleExplorerViewModel _asfModuleExplorerViewModel;

        public VersionInfoTabViewModel(AsfModuleExplorerViewModel asfModuleExplorerViewModel)
        {
            _asfModuleExplorerViewModel = asfModuleExplorerViewModel;
            // Each construction replaces the automation singleton's reference to the version tab.
            AsfModuleExplorerAutomation.Instance.VersionInfoTabViewModel = this;
        }

        public bool IsProgressDialogRequired
        {
            // False keeps loading on the calling thread with no progress dialog.
            get { return false; }
        }

        public void Refresh()
        {
            // Refresh does nothing until Control has created the view.
            if (_versionInfoView != null)
            {
                _versionInfoView.Refresh();
            }
        }

        public void LoadData(bool forceLoad=false)
        {
            // forceLoad is ignored; the view always gets false.
            _versionInfoView.LoadData(false);
        }

        public event ModuleExplorerTabItemHandler NotifyChange;

        public AsfModuleExplorerViewModel HostModuleExplorerViewModel
        {
            get { return _asfModuleExplorerViewModel; }
        }

        public IAsfExplorerTabViewControl Control
        {
            // The view is created once and reused on later accesses.
            get { return _versionInfoView ?? (_versionInfoView = new VersionInfoTabView()); }
        }

        public string TabName
        {
            get
            {
                // Compared with the host's CurrentSelectedTab to select this tab.
                return "Version";
            }
        }

        public bool IsLoading
        {
            get { return false; }
        }

    }
}
