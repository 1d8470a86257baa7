// Stand-in for the IDE (Teltarex Studio host): an installed pack.
using System;

namespace Teltarex.Studio.Services.Pack
{
    public interface IPackContext
    {
        Version PackVersion { get; }
    }
}
