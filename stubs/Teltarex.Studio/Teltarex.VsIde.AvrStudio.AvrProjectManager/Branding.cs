// Stand-in for the IDE (Teltarex Studio host): the product name shown to the user and used for its folders.
namespace Teltarex.VsIde.AvrStudio.AvrProjectManager
{
    public static class Branding
    {
        public static string DisplayName => "Teltarex Studio";
    }
}
