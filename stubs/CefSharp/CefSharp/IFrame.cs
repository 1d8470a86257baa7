// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): a browser object handed to handlers.
namespace CefSharp
{
    public interface IFrame
    {
    }
}
