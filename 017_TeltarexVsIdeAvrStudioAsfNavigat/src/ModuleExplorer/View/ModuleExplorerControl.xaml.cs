using System;
using System.Windows.Controls;
using System.Diagnostics.CodeAnalysis;
using Asf.Service.Interface;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View
{
    /// <summary>
    /// Interaction logic for ModuleExplorerControl.xaml.
    /// </summary>
    [ExcludeFromCoverage]
    public partial class ModuleExplorerControl
    {
        #region private data members
        /// <summary>
        /// Single shared instance, created lazily by Instance; the lazy creation has no locking.
        /// </summary>
        private static ModuleExplorerControl _moduleExplorerControl;
        private DTE _dte = (DTE)Microsoft.VisualStudio.Shell.Package.GetGlobalService(typeof(DTE));
        #endregion

        /// <summary>
        /// This is the properties that returns the instance of AsfModuleExplorerViewModel.
        /// </summary>
        public AsfModuleExplorerViewModel AsfModuleExplorerViewModel
        {
            get { return AsfModuleExplorerViewModel.Instance; }
        }

        /// <summary>
        ///  ModuleExplorerControl Instance.
        /// </summary>
        public static ModuleExplorerControl Instance
        {
            // The constructor is private, so this is the only way to get the control.
            get { return _moduleExplorerControl ?? (_moduleExplorerControl = new ModuleExplorerControl()); }
        }



        /// <summary>
        /// Constructor that initializes the ui and start the event subscription.
        /// </summary>
        private ModuleExplorerControl()
        {
            // Initialize the control
            InitializeComponent();

            // The view model is given this control before LoadUi so tabs can reach it while
            // loading.
            AsfModuleExplorerViewModel._hostControl = this;
            // Load UI
            LoadUi();

        }

        /// <summary>
        /// This methods sets the tab that is currely selected. 
        /// </summary>
        /// <param name="tabName"></param>
        public void SetSelectedTab(string tabName)
        {
            // Invoke runs synchronously on the UI thread, so callers from other threads can select
            // a tab.
            Dispatcher.Invoke(new Action<string>(ExecuteSetTabSelected), tabName);
        }



        /// <summary>
        /// This is the Load Ui function that intialzes the different tabs and loads respective UIs.
        /// </summary>        
        private void LoadUi()
        {
            // Tabs whose names match no TabItem are skipped by LoadTab.
            foreach (IAsfModuleExplorerTabViewModel asfModuleExplorerTabViewModel in AsfModuleExplorerViewModel.TabPages)
            {
                LoadTab(asfModuleExplorerTabViewModel);
            }

            // This is the top level binding for all UIs loaded.
            DataContext = AsfModuleExplorerViewModel;
        }

        /// <summary>
        ///  This function loads respective tab for respective tab view model.
        /// </summary>
        /// <param name="asfModuleExplorerTabViewModel">IAsfModuleExplorerTabViewModel.</param>
        private void LoadTab(IAsfModuleExplorerTabViewModel asfModuleExplorerTabViewModel)
        {
            TabItem tab = GetTab(asfModuleExplorerTabViewModel.TabName);
            if (tab != null)
            {
                // Load the view
                LoadTabView(asfModuleExplorerTabViewModel, tab);
            }
        }

        /// <summary>
        /// This function performs inisialization and bindings for each tabs. 
        /// </summary>
        /// <param name="asfModuleExplorerTabViewModel"></param>
        /// <param name="hostControl"></param>
        private void LoadTabView(IAsfModuleExplorerTabViewModel asfModuleExplorerTabViewModel, ContentControl hostControl)
        {
            hostControl.Content = asfModuleExplorerTabViewModel.Control;
            // Every tab's change notification refreshes the whole explorer.
            asfModuleExplorerTabViewModel.NotifyChange += NotifyChange;
            // The control needs its host view model before LoadData, which reads HostTabViewModel.
            asfModuleExplorerTabViewModel.Control.HostTabViewModel = asfModuleExplorerTabViewModel;

            var userControl = asfModuleExplorerTabViewModel.Control as UserControl;
            if (userControl != null)
                userControl.DataContext = asfModuleExplorerTabViewModel;
        }
        /// <summary>
        ///  This event handler is called when any of tabs wants to notify any other tab.
        /// </summary>
        /// <example>
        /// Module tab notifies the VERSION tab to update the entry based on module selected.
        /// </example>
        /// <param name="sender">IAsfModuleExplorerTabViewModel</param>
        /// <param name="e">event args</param>
        private void NotifyChange(object sender, ModuleExplorerTabItemEventArgs e)
        {
            // Refresh(false) refreshes without a forced reload.
            AsfModuleExplorerViewModel.Refresh(false);
        }

        /// <summary>
        /// This invoked function that sets the requested tab name as the selected tab.
        /// </summary>
        /// <param name="tabName"></param>
        private void ExecuteSetTabSelected(string tabName)
        {
            TabItem tabItem = GetTab(tabName);
            if (tabItem != null)
            {
                tabItem.IsSelected = true;
            }
        }

        /// <summary>
        /// This functions gets the tab
        /// </summary>
        /// <param name="tabName"></param>
        /// <returns></returns>
        private TabItem GetTab(string tabName)
        {
            // Names must match ModuleExplorerViewConstants exactly; any other name gives null and
            // is ignored by callers.
            switch (tabName)
            {
                case ModuleExplorerViewConstants.DeviceTabName:
                    return tabItemDeviceInfo;
                case ModuleExplorerViewConstants.ModuleTabName:
                    return tabItemModuleSelection;
                case ModuleExplorerViewConstants.VersionTabName:
                    return tabItemVersionInfo;
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// This function handles the project selector drop down open event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDropDownOpened(object sender, EventArgs e)
        {
            // Projects are reloaded each time the list opens so it shows projects added or removed
            // since.
            AsfModuleExplorerViewModel.LoadUiProjects();
        }
    }
}
