/*
 * Dashboard page choices; the lowercased name becomes the URL fragment, e.g. #examples.
 */
namespace Teltarex.Acme.ChromiumBrowser
{
    public enum TeltarexStartRoute
    {
        None,
        Config,
        Project,
        Examples
    }
}
