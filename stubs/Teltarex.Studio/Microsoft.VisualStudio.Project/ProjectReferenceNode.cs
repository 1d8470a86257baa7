// Stand-in for the IDE (Teltarex Studio host): an MPF reference to another project of the solution.
using System;

namespace Microsoft.VisualStudio.Project
{
    public class ProjectReferenceNode : ReferenceNode
    {
        public ProjectReferenceNode(Guid referencedProjectGuid)
        {
            ReferencedProjectGuid = referencedProjectGuid;
        }

        public Guid ReferencedProjectGuid { get; }
    }
}
