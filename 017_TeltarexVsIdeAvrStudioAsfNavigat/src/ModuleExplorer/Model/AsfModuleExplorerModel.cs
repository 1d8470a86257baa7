/*
 * Holds the single shared list of IDE projects shown in the ASF module explorer and reacts to
 * listener events. The constructor fills the list from the explorer provider, which is created
 * lazily on first use. Afterwards, RefreshModuleExplorer adds, removes or reloads entries, or asks
 * the view model singleton to refresh, depending on the event kind. The selected project is found
 * by matching UiSelectedProject against project names, and the version and device text come from a
 * fresh AsfProject wrapper built on each read. Build and debug events disable the view model's tab
 * pages and show a status message until the matching end event re-enables them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Teltarex.Studio.Services;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleEventListener;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.Providers;
using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
using Teltarex.VsIde.AvrStudio.Project.Management;
using EnvDTE;
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.Model
{
    public class AsfModuleExplorerModel
    {
        /// <summary>
        /// The static initializer runs the private constructor once, and that constructor already
        /// queries the provider, so the list is populated before Instance is first read.
        /// </summary>
        private static readonly AsfModuleExplorerModel AsfModuleExplorerModelObject = new AsfModuleExplorerModel();
        private AsfExplorerProvider _asfExplorerProvider = null;
        private readonly ObservableCollection<EnvDTE.Project> _projects = null;
        private string _uiSelectedProject;

        private AsfModuleExplorerModel()
        {
            _projects = new ObservableCollection<EnvDTE.Project>();
            LoadUi();
        }

        private bool _isEnabled = true;

        public static AsfModuleExplorerModel Instance
        {
            get { return AsfModuleExplorerModelObject; }
        }

        public AsfExplorerProvider AsfExplorerProvider
        {
            // Created on first read and then reused, so LoadUi and AddProject query the same
            // provider.
            get { return _asfExplorerProvider ?? (_asfExplorerProvider = new AsfExplorerProvider()); }
        }

        public ObservableCollection<EnvDTE.Project> Projects
        {
            get { return _projects; }
        }

        public EnvDTE.Project SelectedProject
        {
            get
            {
                try
                {
                    // Matches by name only: with duplicate names the first in list order wins, and
                    // any exception during the lookup is swallowed so callers just see null.
                    return _projects.FirstOrDefault(project => project.Name == UiSelectedProject);
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        public string UiSelectedProject {
            get { return _uiSelectedProject; }
            set { _uiSelectedProject = value; }
        }

        public string AsfVersion
        {
            get
            {
                // SelectedAsfProject is evaluated twice here, each time building a new AsfProject
                // from the selected node.
                if (SelectedAsfProject != null)
                {
                    return SelectedAsfProject.GetAsfVersionText();
                }
                return "None";
            }
        }

        public string SelectedDevice
        {
            get
            {
                if (SelectedAsfProject != null)
                {
                    // The returned text is the name reported by the device service for the
                    // project's device string, not that string itself.
                    var avrDevice = ATServiceProvider.DeviceService.GetDeviceFromName(SelectedAsfProject.Device);
                    return avrDevice.Name;
                }
                return "No Device";
            }
        }

        private AsfProject SelectedAsfProject
        {
            get
            {
                // Null when nothing is selected or the selected project's Object is not an
                // AvrProjectNode, which makes AsfVersion and SelectedDevice fall back to their
                // placeholder text.
                var selectedNode = SelectedProject != null ? SelectedProject.Object as AvrProjectNode : null;
                if (selectedNode != null)
                {
                    return new AsfProject(selectedNode);
                }
                return null;
            }
        }

        public string StatusMessage { get; set; }
        public bool ShowStatusMessage { get; set; }
        public bool IsEnabled {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }

        public void RefreshModuleExplorer(ModuleEventArgs args)
        {
            switch (args.EventType)
            {
                // Unload and delete both remove by name; add, reload and example creation all add
                // by name.
                case ModuleEventType.ProjectUnloaded:
                case ModuleEventType.ProjectDeleted:
                    DeleteProject(args.ProjectName);
                    break;
                case ModuleEventType.ProjectAdded:
                case ModuleEventType.ProjectReloaded:
                case ModuleEventType.ExampleProjectCreated:
                    AddProject(args.ProjectName);
                    break;
                case ModuleEventType.ModulesAddedOrRemoved:
                    // The two refresh groups differ only in the flag passed to the view model's
                    // Refresh.
                    AsfModuleExplorerViewModel.Instance.Refresh(false);
                    break;
                case ModuleEventType.ModulesAddedOrRemovedViaService:
                case ModuleEventType.BoardModulesAdded:
                    AsfModuleExplorerViewModel.Instance.Refresh(true);
                    break;

                case ModuleEventType.CustomOptionChanged:
                    // Checks the view model's selected project, not this model's SelectedProject;
                    // on a mismatch it warns with the configured list and clears the view model's
                    // selection.
                    if (ShouldResetSelectedProject(AsfModuleExplorerViewModel.Instance.SelectedProject))
                    {
                        var mightBeMissing = CustomDistributionSettings.GetCustomDistributionCsv();
                        ATServiceProvider.StatusService?.WriteOutputWindow($"The custom distribution used in the project is not present in custom distributions configured. {mightBeMissing} ", "General", StatusSeverity.Warning);
                        AsfModuleExplorerViewModel.Instance.UiSelectedProject = null;
                    }
                    break;
                default:
                    // Any other kind, such as SolutionClosed or ProjectRenamed, rebuilds the whole
                    // list from the provider.
                    LoadUi();
                    break;
            }
        }

        private static bool ShouldResetSelectedProject(EnvDTE.Project project)
        {
            // No selection never triggers a reset.
            if (project == null)
            {
                return false;
            }
            var retVals = new System.Collections.Generic.List<Asf.DataProvider.DataModel.Distribution.AsfDistribution>();
            // Duplicates are dropped through List.Contains, which compares with the distribution's
            // Equals.
            foreach (Asf.DataProvider.DataModel.Distribution.AsfDistribution asfDistribution in project.GetProject().GetCustomDistributionsForProject())
            {
                if (!retVals.Contains(asfDistribution))
                {
                    retVals.Add(asfDistribution);
                }
            }
            string csv = CustomDistributionSettings.GetCustomDistributionCsv();
            // True when any distinct distribution's base path is not a case-insensitive substring
            // of the configured CSV. Example: the CSV C:\Dist\A,C:\Dist\B keeps a project using
            // c:\dist\a but resets one using C:\Dist\C, and C:\Dist\A would also pass against an
            // entry C:\Dist\AB; a project with no custom distributions returns false.
            return retVals.Any(asfDistribution => !csv.ToLower().Contains( asfDistribution.BasePath.ToLower()));
        }

        public void BuildDebugStatusChanged(BuildDebugEventArgs args)
        {
            switch (args.EventType)
            {
                // Build begin and debug start disable the tabs, and their matching end events
                // re-enable them; each event simply sets the state, with no count of overlapping
                // begins.
                case ModuleEventListener.BuildDebugEventType.BuildBegin:
                case ModuleEventListener.BuildDebugEventType.StartDebug:
                    EnableOrDisableTabPages(false);
                    break;
                case ModuleEventListener.BuildDebugEventType.BuildDone:
                case ModuleEventListener.BuildDebugEventType.StopDebug:
                    EnableOrDisableTabPages(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// LoadUi
        /// </summary>
        public void LoadUi()
        {
            // Clears before refilling, so after the call the collection mirrors the provider's
            // current nodes instead of merging with old entries.
            _projects.Clear();
            var nodes = AsfExplorerProvider.GetAsfExplorerProjectNodes();
            foreach (var node in nodes)
            {
                _projects.Add(node.Project);
            }
        }

        private void AddProject(string projectName)
        {
            var nodes = AsfExplorerProvider.GetAsfExplorerProjectNodes();
            // Equal counts are taken to mean the project is already listed. Example: with 3
            // provider nodes and 2 listed projects, the first node named projectName is appended;
            // with 3 and 3 the call returns at once.
            if (nodes.Count() == _projects.Count)
            {
                return;
            }
            foreach (var node in nodes)
            {
                if (node.Project.Name.Equals(projectName))
                {
                    _projects.Add(node.Project);
                    break;
                }
            }
        }

        private void DeleteProject(string projectName)
        {
            // The break is required because removing from an ObservableCollection inside foreach
            // makes the enumerator throw on its next step; only the first project with that name
            // is removed.
            foreach (var project in _projects)
            {
                if (project.Name.Equals(projectName))
                {
                    _projects.Remove(project);
                    break;
                }
            }
        }

        private static void EnableOrDisableTabPages(bool enabled)
        {
            // The view model flag is set first, then each tab whose Control is a UserControl is
            // toggled; other tab controls are left unchanged.
            AsfModuleExplorerViewModel.Instance.IsEnabled = enabled;
            var tabs = AsfModuleExplorerViewModel.Instance.TabPages;
            foreach (var tab in tabs)
            {
                var usercontrol = tab.Control as System.Windows.Controls.UserControl;
                if (usercontrol != null)
                {
                    usercontrol.IsEnabled = enabled;
                }
            }
            ShowStatusChangeMessage(enabled);
        }

        private static void ShowStatusChangeMessage(bool show)
        {
            // The parameter is the enabled state: true hides and clears the message, and false
            // shows the build/debug notice.
            if (show)
            {
                AsfModuleExplorerViewModel.Instance.ShowStatusMessage = false;
                AsfModuleExplorerViewModel.Instance.StatusMessage = "";
            }
            else
            {
                AsfModuleExplorerViewModel.Instance.ShowStatusMessage = true;
                AsfModuleExplorerViewModel.Instance.StatusMessage = "ASF Wizard is disabled during Build, Rebuild and Debug";
            }
        }
    }
}
