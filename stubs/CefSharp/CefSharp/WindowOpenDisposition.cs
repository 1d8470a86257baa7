// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): how a popup asks to open.
namespace CefSharp
{
    public enum WindowOpenDisposition
    {
        Unknown,
        CurrentTab,
        NewForegroundTab,
        NewBackgroundTab,
        NewPopup,
        NewWindow
    }
}
