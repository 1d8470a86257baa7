using EnvDTE;

namespace Teltarex.VsIde.AvrStudio.Asf.Navigator.AsfExplorerBase.Model
{
    using Project = EnvDTE.Project;
    /// <summary>
    /// This the the model at its basic level.
    /// This is extended for each thing we need to present.
    /// </summary>
    public interface IAsfExplorerTreeNode
    {
        /// <summary>
        /// The parent of the node. This is null in case its the top parent.
        /// </summary>
        IAsfExplorerTreeNode Parent { get; set; }

        /// <summary>
        /// The name of this node.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The project this node belongs to.
        /// </summary>
        Project Project { get; }
    }
}
