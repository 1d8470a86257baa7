// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): load error codes.
namespace CefSharp
{
    public enum CefErrorCode
    {
        None = 0,
        Failed = -2,
        Aborted = -3,
        ConnectionRefused = -102,
        NameNotResolved = -105
    }
}
