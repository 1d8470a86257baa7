using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorer.ViewModel;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.ViewModel;
using EnvDTE;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Asf.Service.Interface;
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.Automation
{
    /// <summary>
    /// Provides automation services for the Asf explorer.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), ExcludeFromCoverage]
    public class AsfExplorerAutomation
    {
        /// <summary>
        /// Reference to singleton object.
        /// </summary>
        private static AsfExplorerAutomation _AsfExplorerAutomation = new AsfExplorerAutomation();

        /// <summary>
        /// Constructor (private, because its singleton)
        /// </summary>
        private AsfExplorerAutomation()
        {
            AutomationEnabled = false;
            IsCalledFromTestContext = false;
        }

        /// <summary>
        /// Accesses the singleton object
        /// </summary>
        public static AsfExplorerAutomation Instance
        {
            get { return _AsfExplorerAutomation; }
        }

        /// <summary>
        /// The current model (asf explorer view context)
        /// </summary>
        public AsfExplorerTreeViewModel AsfExplorerTreeViewModel { get; set; }

        /// <summary>
        /// Indicates whether automation is enabled or not.
        /// </summary>
        public bool AutomationEnabled { get; set; }

        /// <summary>
        /// Check whether the module is present.
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <param name="moduleName">module name</param>
        /// <returns>true : success / false : fail</returns>
        public bool IsModulePresent(string projectName, string moduleName)
        {
            if (AsfExplorerTreeViewModel == null)
            {
                return false;
            }
            var project = GetProject(AsfExplorerTreeViewModel, projectName);
            if (project == null)
                return false;
            var module = GetModule(project, moduleName);
            if (module != null)
                return true;
            return false;
        }

        /// <summary>
        /// Check whether the project is present.
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <returns>true : success / false : fail</returns>
        public bool IsProjectPresent(string projectName)
        {
            var project = GetProject(AsfExplorerTreeViewModel, projectName);
            return project != null;
        }

        /// <summary>
        /// Get the project from the project name.
        /// </summary>
        /// <param name="model">asf explorer model object</param>
        /// <param name="projectName">project name</param>
        /// <returns>project</returns>
        private static AsfExplorerProjectTreeViewModel GetProject(AsfExplorerTreeViewModel model, string projectName)
        {
            // A null model or an empty node list gives null, so callers never see an exception
            // here.
            if (model != null && model.ProjectNodes != null && model.ProjectNodes.Count > 0)
            {
                return
                    model.ProjectNodes.FirstOrDefault(node => node.Name == projectName);
            }
            return null;
        }

        /// <summary>
        /// Get the module from the project
        /// </summary>
        /// <param name="project">project</param>
        /// <param name="moduleinfo">module name</param>
        /// <returns>module</returns>
        private static AsfModuleTreeViewModel GetModule(AsfExplorerProjectTreeViewModel project, string moduleinfo)
        {
            // Expansion runs on the UI dispatcher; this thread then sleeps and polls until the
            // project is enabled, so it must not be the UI thread.
            if (project.Children != null)
            {
                LoadChildrenThruUI(project);
                WaitForLoad(project);
                foreach (var item in project.Children)
                {
                    var asfModule = item as AsfModuleTreeViewModel;
                    if (asfModule != null && asfModule.Name == moduleinfo)
                        return asfModule;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the names of all projects.
        /// </summary>
        /// <returns>project list</returns>
        public String GetProjectNames()
        {
            if (AsfExplorerTreeViewModel == null || AsfExplorerTreeViewModel.ProjectNodes == null ||
                AsfExplorerTreeViewModel.ProjectNodes.Count == 0)
            {
                return "";
            }
            var sb = new StringBuilder();
            foreach (var node in AsfExplorerTreeViewModel.ProjectNodes)
            {
                sb.Append(node.Name);
                sb.Append(",");
            }
            // Cuts off the comma added after the last name. For example, A and B give "A,B".
            return sb.ToString(0, sb.Length - 1);
        }

        /// <summary>
        /// Get the names of the modules in the project.
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <returns>module list</returns>
        public String GetModuleNames(string projectName)
        {
            var project = GetProject(AsfExplorerTreeViewModel, projectName);
            // An empty or missing child list returns early, before expansion is asked for.
            if (project == null || project.Children == null || project.Children.Count == 0)
            {
                return "";
            }
            LoadChildrenThruUI(project);
            WaitForLoad(project);
            var sb = new StringBuilder();
            foreach (var item in project.Children)
            {
                var module = item as AsfModuleTreeViewModel;
                if (module != null)
                {
                    sb.Append(module.Name);
                    sb.Append(",");
                }
            }
            // When none of the children are modules the builder stays empty, and cutting the last
            // character would throw, so this guard is needed.
            if (sb.Length > 0)
            {
                return sb.ToString(0, sb.Length - 1);
            }
            return "";
        }

        /// <summary>
        /// Get the names of the files in the module.
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <param name="moduleName">module name</param>
        /// <returns>file list</returns>
        public String GetFileNames(string projectName, string moduleName)
        {
            var project = GetProject(AsfExplorerTreeViewModel, projectName);
            if (project == null)
            {
                return "";
            }
            var module = GetModule(project, moduleName);
            if (module == null || module.Children == null || module.Children.Count == 0)
            {
                return "";
            }
            LoadChildrenThruUI(module);
            // LoadChildrenThruUI returns once the children are loaded; the pause after it only
            // delays the read.
            System.Threading.Thread.Sleep(1000);
            var sb = new StringBuilder();
            foreach (var item in module.Children)
            {
                var fileViewModel = item as AsfItemTreeViewModel;
                if (fileViewModel != null)
                {
                    sb.Append(fileViewModel.Name);
                    sb.Append(",");
                }
            }
            if (sb.Length > 0)
            {
                return sb.ToString(0, sb.Length - 1);
            }
            return "";
        }

        /// <summary>
        /// Get the module item from the module.
        /// </summary>
        /// <param name="module">module</param>
        /// <param name="fileName">file name</param>
        /// <returns>item</returns>
        private static AsfItemTreeViewModel GetModuleItem(AsfModuleTreeViewModel module, string fileName)
        {
            if (module.Children != null)
            {
                LoadChildrenThruUI(module);
                System.Threading.Thread.Sleep(1000);
                foreach (var item in module.Children)
                {
                    var asfItem = item as AsfItemTreeViewModel;
                    if (asfItem != null && asfItem.Name == fileName)
                        return asfItem;
                }
            }
            return null;
        }

        /// <summary>
        /// Load the children.
        /// </summary>
        /// <param name="model">model</param>
        private static void LoadChildrenThruUI(AsfExplorerTreeViewItemViewModel model)
        {
            // Invoke waits until the UI thread has set IsExpanded, which loads the children.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                                                 new Action<AsfExplorerTreeViewItemViewModel>((mod) => { mod.IsExpanded = true; }), model);
        }

        /// <summary>
        ///  Open the file UI level
        /// </summary>
        /// <param name="projectName">project name</param>
        /// <param name="moduleName">module name</param>
        /// <param name="fileName">file name</param>
        /// <returns> file opened</returns>
        public string OpenFile(string projectName, string moduleName, string fileName)
        {
            var project = GetProject(AsfExplorerTreeViewModel, projectName);

            if (project == null)
            {
                return null;
            }

            var module = GetModule(project, moduleName);

            if (module == null)
            {
                return null;
            }

            var item = GetModuleItem(module, fileName);

            if (item == null)
            {
                return null;
            }
            item.OnDoubleClicked.Execute(null);

            return item.ToolTip;

        }

        /// <summary>
        /// Waits until the project is enabled, polling for about two minutes at most.
        /// </summary>
        /// <param name="project">project</param>
        private static void WaitForLoad(AsfExplorerProjectTreeViewModel project)
        {
            // Sleeps once before checking, so the call takes at least one second even when the
            // project is already enabled.
            System.Threading.Thread.Sleep(1000);
            int noOfTimesPolled = 0;
            while (!project.IsEnabled)
            {
                System.Threading.Thread.Sleep(1000);
                noOfTimesPolled++;
                // Stops after 121 one-second polls plus the first second, about two minutes, and
                // returns either way; callers do not learn about the timeout.
                if (noOfTimesPolled > 120)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Reloads the current project.
        /// </summary>
        public void reloadTheProject()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                // Acts on whatever project is selected in the IDE, not on a named project.
                dte.ExecuteCommand("Project.ReloadProject", "");
            }
        }

        /// <summary>
        /// Unload the current project.
        /// </summary>
        public void unloadTheProject()
        {
            var dte = Package.GetGlobalService(typeof(DTE)) as DTE;
            if (dte != null)
            {
                EnvDTE.Project proj = null;
                if (dte.SelectedItems.Count > 0)
                {
                    // DTE collections are 1-based, so Item(1) is the first selected item.
                    proj = dte.SelectedItems.Item(1).Project;
                }
                if (proj != null)
                {
                    var solution = (IVsSolution)Package.GetGlobalService(typeof(SVsSolution));
                    IVsHierarchy selectedHierarchy;
                    // The EnvDTE project is mapped to its hierarchy by unique name, because the
                    // solution service unloads by hierarchy.
                    ErrorHandler.ThrowOnFailure(solution.GetProjectOfUniqueName(proj.UniqueName, out selectedHierarchy));
                    ErrorHandler.ThrowOnFailure(solution.CloseSolutionElement((UInt32)__VSSLNCLOSEOPTIONS.SLNCLOSEOPT_UnloadProject, selectedHierarchy, 0));
                }
            }
        }

        #region ForTestOnly

        /// <summary>
        /// Flag indicating the automation is called via unit test
        /// </summary>
        internal bool IsCalledFromTestContext { get; set; }



        #endregion

    }
}
