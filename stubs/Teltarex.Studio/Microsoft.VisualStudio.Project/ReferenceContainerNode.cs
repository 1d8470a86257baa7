// Stand-in for the IDE (Teltarex Studio host): the MPF "References" node of a project.
using System;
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

        /// <summary>Adds a reference to the project named by the selector data ("{guid}|path").</summary>
        public ReferenceNode AddReferenceFromSelectorData(Microsoft.VisualStudio.Shell.Interop.VSCOMPONENTSELECTORDATA selectorData, string wrapperTool = null)
        {
            Guid projectGuid;
            Guid.TryParse((selectorData.bstrProjRef ?? string.Empty).Split('|')[0], out projectGuid);
            var node = new ProjectReferenceNode(projectGuid);
            AddChild(node);
            return node;
        }
    }
}
