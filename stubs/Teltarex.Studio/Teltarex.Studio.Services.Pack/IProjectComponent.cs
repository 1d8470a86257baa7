// Stand-in for the IDE (Teltarex Studio host): a pack component used by a project.
using System.Collections.Generic;

namespace Teltarex.Studio.Services.Pack
{
    public interface IProjectComponent
    {
        string CClass { get; }

        string CGroup { get; }

        IEnumerable<IComponentFile> Files { get; }
    }
}
