// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): the context menu items.
namespace CefSharp
{
    public interface IMenuModel
    {
        bool Clear();
    }
}
