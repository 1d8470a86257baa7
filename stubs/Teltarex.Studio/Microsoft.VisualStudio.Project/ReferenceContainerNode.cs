// Stand-in for the IDE (Teltarex Studio host): the MPF "References" node of a project.
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.VisualStudio.Project
{
    public class ReferenceContainerNode : HierarchyNode
    {
        public IList<ReferenceNode> EnumReferences()
        {
            return Children.OfType<ReferenceNode>().ToList();
        }
    }
}
