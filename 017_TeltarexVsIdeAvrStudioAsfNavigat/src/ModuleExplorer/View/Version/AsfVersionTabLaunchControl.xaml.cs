/*
 * Button control that implements the version selector interface only to fill that slot; its load,
 * save and select members do nothing. A click opens the ASF Explorer through a DTE command and,
 * when the first selected project passes the listed checks, points the explorer at that project
 * and switches it to the Version tab.
 */
namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View.Version
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    using Teltarex.Studio.Services;
    using Teltarex.VsIde.AvrStudio.Asf.Common.AppBuilder;
    using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.View;
    using Teltarex.VsIde.AvrStudio.Asf.ProjectManagement.Utilities;
    using global::Asf.Service.Interface;
    using EnvDTE;

    using Microsoft.VisualStudio.Shell;
    using Microsoft.VisualStudio.VSHelp;

    [ExcludeFromCoverage]
    public partial class AsfVersionTabLaunchControl : UserControl, IAsfVersionInfoSelectorControl
    {
        public AsfVersionTabLaunchControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The explorer command runs whenever DTE is available, even if the project checks that
        /// follow fail. The Version tab is selected only for a project that has a programming
        /// language, is not being debugged or built, and whose device ASF supports.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            DTE dte = (DTE)Package.GetGlobalService(typeof(DTE));
            if (dte != null)
            {
                dte.ExecuteCommand("ASF.Explorer", string.Empty);
            }

            if ((ProjectUtilities.GetFirstSelectedProject() != null) &&
                ProjectUtilities.HasProgrammingLanguage() &&
                !ProjectUtilities.IsDebuggingMode() &&
                !ProjectUtilities.IsBuildInProgress() &&
               AppBuilderCompatibility.IsDeviceSupportedByAsf(ProjectUtilities.GetFirstSelectedProject()))
            {
                ModuleExplorerControl.Instance.AsfModuleExplorerViewModel.UiSelectedProject = ProjectUtilities.GetFirstSelectedProject().Name;
                ModuleExplorerControl.Instance.SetSelectedTab("Version");
            }
        }

        /// <summary>
        /// Empty members: this control keeps no version state.
        /// </summary>
        public void Load(Microsoft.VisualStudio.Shell.Interop.IVsProject projectNode)
        {
        }

        public void Save(Microsoft.VisualStudio.Shell.Interop.IVsProject projectNode)
        {
        }

        public void SelectVersionInProject(Microsoft.VisualStudio.Shell.Interop.IVsProject projectNode)
        {
        }

        /// <summary>
        /// Declared for the interface and never raised in this class.
        /// </summary>
        public event EventHandler<EventArgs> VersionChanged;
    }
}
