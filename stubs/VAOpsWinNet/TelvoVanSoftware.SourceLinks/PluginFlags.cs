// Stand-in for the IDE (Teltarex Studio host): how a link plugin is loaded.
using System;

namespace TelvoVanSoftware.SourceLinks
{
    [Flags]
    public enum PluginFlags
    {
        None = 0,
        Debug = 1
    }
}
