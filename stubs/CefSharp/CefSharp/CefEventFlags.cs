// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): input event flags.
using System;

namespace CefSharp
{
    [Flags]
    public enum CefEventFlags
    {
        None = 0,
        ShiftDown = 2,
        ControlDown = 4,
        AltDown = 8
    }
}
