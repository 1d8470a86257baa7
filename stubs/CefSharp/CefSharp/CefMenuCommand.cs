// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): context menu command ids.
namespace CefSharp
{
    public enum CefMenuCommand
    {
        NotFound = -1,
        Back = 100,
        Forward = 101,
        Reload = 102
    }
}
