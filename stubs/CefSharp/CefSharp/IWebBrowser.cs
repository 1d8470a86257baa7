// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): a browser control.
using System;

namespace CefSharp
{
    public interface IWebBrowser : IDisposable
    {
        string Address { get; set; }

        IContextMenuHandler MenuHandler { get; set; }

        ILifeSpanHandler LifeSpanHandler { get; set; }

        event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        event EventHandler<LoadErrorEventArgs> LoadError;
    }
}
