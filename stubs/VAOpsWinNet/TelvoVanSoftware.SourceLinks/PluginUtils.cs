// Stand-in for the IDE (Teltarex Studio host): plugin helpers.
namespace TelvoVanSoftware.SourceLinks
{
    public static class PluginUtils
    {
        public static string WrapMarkupInXAML(string markup)
        {
            return "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" + markup + "</TextBlock>";
        }
    }
}
