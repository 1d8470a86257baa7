// Stand-in for the IDE (Teltarex Studio host): an MPF reference node.
namespace Microsoft.VisualStudio.Project
{
    public abstract class ReferenceNode : HierarchyNode
    {
    }
}
