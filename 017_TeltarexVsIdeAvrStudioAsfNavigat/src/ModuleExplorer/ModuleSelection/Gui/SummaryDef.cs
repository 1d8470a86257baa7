using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Gui
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// View model behind the summary page of the module selection wizard. It holds the summary rows
    /// shown for the project the wizard was opened on.
    /// </summary>
    public interface ISummaryViewModel
    {
        /// <summary>
        /// Gets or sets the list of summary info
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ViewModel.SummaryInfo> SummaryInfos { get; set; }

        /// <summary>
        /// Gets the project
        /// </summary>
        EnvDTE.Project Project { get; }
    }

    /// <summary>
    /// Enum that defines the different module selection action types
    /// </summary>
    public enum ModuleSelectionAction
    {
        /// <summary>
        /// Adds a module to the project.
        /// </summary>
        AddModule,
        /// <summary>
        /// Removes a module from the project.
        /// </summary>
        RemoveModule,
        /// <summary>
        /// Changes a configuration value without adding or removing a module.
        /// </summary>
        ChangeConfiguration,
    }
}
