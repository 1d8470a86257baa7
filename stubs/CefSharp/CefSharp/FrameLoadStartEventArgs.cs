// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): a frame starts loading.
using System;

namespace CefSharp
{
    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
