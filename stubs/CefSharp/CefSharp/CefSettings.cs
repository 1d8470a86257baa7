// Stand-in for the IDE (Teltarex Studio host): the embedded Chromium browser library (CefSharp): start settings.
using System.Collections.Generic;

namespace CefSharp
{
    public class CefSettings
    {
        public string BrowserSubprocessPath { get; set; }

        public IDictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
    }
}
