using Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model;
using Teltarex.VsIde.AvrStudio.Asf.Navigator.ModuleExplorer.ModuleSelection.Wizard;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Providers
{
    /// <summary>
    /// IAsfExplorerProvider is a factory interface that builds the <see cref="IAsfExplorerTreeNode">IAsfExplorerTreeNodes</see>
    /// necessary to display all of the Asf components (modules, examples, and related files)
    /// for the given solution.
    /// </summary>
    public interface IAsfExplorerProvider
    {
        /// <summary>
        /// Gets or sets the module selection wizard presenter associated with this IAsfExplorerProvider
        /// </summary>
        IModuleSelectionWizardPresenter Presenter { get; set; }

        /// <summary>
        /// Gets all of the <see cref="AsfExplorerProjectNode">AsfExplorerProjectNodes</see> for the current solution.
        /// </summary>
        /// <returns>The <see cref="AsfExplorerProjectNode">AsfExplorerProjectNodes</see> for the current solution.</returns>
        System.Collections.Generic.IEnumerable<AsfExplorerProjectNode> GetAsfExplorerProjectNodes();

        /// <summary>
        /// Gets all of the <see cref="AsfExplorerModuleNode">AsfExplorerModuleNodes</see> which have no dependencies for the given EnvDTE.Project.
        /// </summary>
        /// <param name="dteProject">EnvDTE.Project the project for which the modules will be retrieved.</param>
        /// <param name="parent">IAsfExplorerTreeNode the parent of these nodes.</param>
        /// <returns>The <see cref="AsfExplorerModuleNode">AsfExplorerModuleNodes</see> for the current solution.</returns>
        System.Collections.Generic.IEnumerable<AsfExplorerModuleNode> GetAsfExplorerTopLevelModuleNodes(EnvDTE.Project dteProject, IAsfExplorerTreeNode parent);

        /// <summary>
        /// Gets all of the <see cref="AsfExplorerDependentModuleNode">AsfExplorerModuleNodes</see> which have dependencies on the given module for the given project.
        /// </summary>
        /// <param name="moduleId">string the moduleId of the containing module.</param>
        /// <param name="contentId">string the contentId of the containing module.</param>
        /// <param name="dteProject">EnvDTE.Project the project for which the modules will be retrieved.</param>
        /// <param name="parent">IAsfExplorerTreeNode the parent of these nodes</param>
        /// <returns>The <see cref="AsfExplorerDependentModuleNode">AsfExplorerModuleNodes</see> for the current solution.</returns>
        System.Collections.Generic.IEnumerable<AsfExplorerDependentModuleNode> GetAsfExplorerDependentModuleNodes(string moduleId, string contentId, EnvDTE.Project dteProject, IAsfExplorerTreeNode parent);

        /// <summary>
        /// Gets all of the <see cref="AsfExplorerItemNode">AsfExplorerItemNodes</see> which are included in the given module.
        /// </summary>
        /// <param name="moduleId">the module's id.</param>
        /// <param name="contentId">the distribution's id.</param>
        /// <param name="projectPath">string the directory path of the project for which the items will be retrieved.</param>
        /// <param name="parent">IAsfExplorerTreeNode the parent of these nodes.</param>
        /// <returns>The <see cref="AsfExplorerItemNode">AsfExplorerItemNodes</see> which are included in the given module.</returns>
        System.Collections.Generic.IEnumerable<AsfExplorerItemNode> GetAsfExplorerAsfItemNodes(string moduleId, string contentId, string projectPath, IAsfExplorerTreeNode parent);
    }
}
