// Stand-in for the IDE (Teltarex Studio host): one installed version of a component and the pack it comes from.
using System;

namespace Teltarex.Studio.Services.Pack
{
    public interface IComponentContext
    {
        Version ComponentVersion { get; }

        IPackContext PackContext { get; }
    }
}
