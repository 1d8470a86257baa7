// Stand-in for the IDE (Teltarex Studio host): the settings of a link.
namespace TelvoVanSoftware.SourceLinks
{
    public enum LinkSettings
    {
        Name,
        Enabled,
        PluginName,
        PluginRegex
    }
}
