// Stand-in for the IDE (Teltarex Studio host): resolves a plugin's name from its file or name.
using System.IO;

namespace TelvoVanSoftware.SourceLinks
{
    public static class PluginNameResolver
    {
        public static string GetPluginName(string plugin, string pluginPaths)
        {
            return Path.GetFileNameWithoutExtension(plugin);
        }
    }
}
